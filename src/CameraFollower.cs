/*
 * Places the camera at a configured start point and, once the player is loaded, keeps it at a
 * fixed offset from the player every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraFollower : MonoBehaviour
{
    Transform target;                            // Object that this camera will follow
    public Vector3SO targetPosition;             // Start transform
    Vector3 currentVelocity = Vector3.zero;

    [Range(0f, 100f)]
    public float smoothness;
    public Vector3SO Offset;                     // Offset of camera position
    public Vector3SO Rotation;                   // Rotation of camera

    private string playerTag = "Player";

    void Start()
    {
        Init();
    }

    public void Init()
    {
        transform.rotation = Quaternion.Euler(Rotation.value);
        transform.position = targetPosition.value + Offset.value;
    }

    void Update()
    {
        if (target != null)
        {
            // The position is set directly: a target at (2,0,5) with an offset of (0,10,-8) puts
            // the camera at (2,10,-3). The rotation stays as Init set it.
            transform.position = target.position + Offset.value;
        }
    }

    public void OnPlayerWasLoaded()
    {
        target = GameObject.FindGameObjectWithTag(playerTag).transform;
    }
}
