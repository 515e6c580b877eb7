/*
 * Builds a flat disc mesh made of triangle sectors around the object and shows a fraction of it as
 * a health ring, with each vertex dropped onto ground found by downward raycasts. Start must run
 * first: it counts the sectors, fills verts with the full unit circle, and builds the triangles
 * and UVs once. After that, ShowHP and the plus or minus helpers turn a value into an angle.
 * GenerateCircle then restores or collapses entries of setVerts, the array handed to the mesh, and
 * samples the heights again.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class CircleMessGenerator : MonoBehaviour
{

    public float angleToGen;
    public float upOffset;
    [Range(0, 100)]
    public int hpPercent = 100;

    [Range(1,90)]
    public float stepDegrees = 1;

    public LayerMask mask;

    public MeshRenderer meshRenderer;
    public MeshFilter meshFilter;

    int[] tris;
    /// <summary>
    /// Full unit circle in local XZ, never changed after Start: index 0 is the centre and rim point
    /// i sits at i*stepDegrees degrees.
    /// </summary>
    Vector3[] verts;
    Vector3[] setVerts;
    Vector2[] uv;
    /// <summary>
    /// Number of sectors drawn now; GenerateCircle compares the new count with it to choose between
    /// growing and shrinking.
    /// </summary>
    int currentSectors;
    int sectors;
    Mesh mesh;
    int vetrsCount;
    Vector3 down;
    Vector3 up;
    RaycastHit hit;
    float scale = 1.9f;

    void Start()
    {
        down = Vector3.down;
        up = Vector3.up;
        sectors = 0;
        float a = 360;
        // Counts 360 rounded up to whole steps: stepDegrees 1 gives 360 sectors, and stepDegrees 7
        // gives 52.
        while (a > 0)
        {
            sectors += 1;
            a -= stepDegrees;
        }
       
        meshFilter.sharedMesh = mesh = new Mesh();
        meshFilter.sharedMesh.MarkDynamic();
        currentSectors = sectors;
        vetrsCount = sectors + 1;
        tris = new int[sectors * 3];
        // Centre plus sectors+1 rim points, so the last sector has its closing edge.
        verts = new Vector3[sectors + 2];
        setVerts = new Vector3[sectors + 2];
        verts[0] = Vector3.zero;
        setVerts[0] = Vector3.zero;
        uv = new Vector2[verts.Length];
        float angle = 0;

        for (int i = 0; i < vetrsCount; i++)
        {
            angle = Mathf.PI * stepDegrees * i / 180;
            verts[i + 1].z = setVerts[i + 1].z = Mathf.Sin(angle);
            verts[i + 1].x = setVerts[i + 1].x = Mathf.Cos(angle);
        }
        SetTris();
        CalcUVs();
        mesh.vertices = setVerts;
        mesh.triangles = tris;
        mesh.uv = uv;
    }

    public void ShowHP(int currentHP, int maxHP)
    {
       
        // For example, 75 of 100 gives 270 degrees, three quarters of the ring.
        angleToGen = ((float)currentHP / maxHP) * 360;
        GenerateCircle(angleToGen);
    }

    void FixedUpdate()
    {
    
    }

    public void MinusTen()
    {
        // Held at 0, so repeated calls give an empty ring.
        hpPercent = Mathf.Max(hpPercent - 10, 0);
        ShowHP(hpPercent, 100);

    }

    public void PlusTen()
    {
        // There is no upper limit here, but the ring stops at full because GenerateCircle clamps
        // the angle to 360.
        hpPercent += 10;
        ShowHP(hpPercent, 100);
    }
    public void Set100()
    {
        hpPercent = 100;
        ShowHP(hpPercent, 100);
    }

    public void UpdateCircleHeight()
    {
        SetHeight();
        mesh.vertices = setVerts;
    }

    public void GenerateCircle(float angle)
    {
        angle = Mathf.Abs(angle);
        angle = Mathf.Clamp(angle, 0, 360);
        angleToGen = angle;
        sectors = 0;
        // Rounds up the same way as Start, so half a ring at stepDegrees 1 gives 180 sectors.
        while (angle > 0)
        {
            sectors += 1;
            angle -= stepDegrees;
        }

        // Same sector count, so only the heights need refreshing.
        if (currentSectors == sectors)
        { UpdateCircleHeight(); return;
        }
        if (sectors > currentSectors)
        {
            AddVerts();
          
        }
        else
        {
            CutVerts();
        }
        currentSectors = sectors;
        UpdateCircleHeight();
    }
    public void CutVerts()
    {
        // Moves every rim point past index sectors+1 onto the centre, so the unused triangles have
        // zero area and draw nothing.
        for (int i = vetrsCount; i > sectors +1 ; i--)
        {
            setVerts[i] = setVerts[0];
        }
    }
    public void AddVerts()
    {
        // Restores the centre and the first sectors+1 rim points from verts with y set to zero;
        // points beyond them stay collapsed, and SetHeight fills in y afterwards.
        for (int i = 0; i < sectors + 2; i++)
        {
            setVerts[i].z = verts[i].z;
            setVerts[i].x = verts[i].x;
            setVerts[i].y = 0;

        }
    }
    public void CalcUVs()
    {
        for (int i = 0; i < uv.Length; i++)
        {
            // The centre maps to (0.51, 0.5), and the rim point at 0 degrees to about (1.04, 0.5),
            // since radius 1 divided by scale 1.9 is about 0.53.
            uv[i] = new Vector2(verts[i].x / scale + 0.51f, verts[i].z / scale + 0.5f);
        }
    }
    public void SetHeight()
    {
        Vector3 pos = transform.position;

        for (int i = 0; i < verts.Length; i++)
        {
            // Each ray starts one unit above a full-circle point and reaches four units down,
            // covering ground from 1 above to 3 below the object; on a miss, y keeps its old
            // value. The object's rotation and scale are not applied to the offsets.
            if (Physics.Raycast(pos + verts[i] + up, down, out hit, 4, mask))
            {
                setVerts[i].y = hit.point.y - pos.y + upOffset;
            }
        }
    }

    public void SetTris()
    {
        int t = 0, v = 0;

        // Triangle k joins the centre, rim k+2 and rim k+1; this order winds clockwise seen from
        // above, so the face points up.
        for (t = 0; t < tris.Length; t += 3)
        {

            tris[t] = 0;
            tris[t + 2] = v + 1;
            tris[t + 1] = v + 2;
            v = v + 1;

        }
    }

    public void OnValidate()
    {

    }

    public void OnDisable()
    {
    }
}
