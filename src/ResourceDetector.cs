/*
 * Periodically finds the nearest resource collider within a radius, places a highlight canvas over
 * it, and announces which tool button to show. Update counts delay down and calls SetClosestTarget
 * every requestFrequency seconds unless scannerIsInactive. That pause lifts itself once the
 * selected resource is gone or inactive. SetClosestTarget keeps the current target unless another
 * is closer by more than deltaDistance. It then raises SetButtonEvent with one instrument that
 * stands for the required tool family.
 */
using System;
using UnityEngine;

public class ResourceDetector : MonoBehaviour
{
    public event EventHandler SetButtonEvent;
    public PlayerStatsSO playerStatsSO;

    [Tooltip("Radius where we detecting resources")]
    private float radius;

    [SerializeField]
    [Tooltip("Canvas object with wich we want to hightlight our resource")]
    private GameObject highlightCanvasPrefab;
    [Tooltip("Canvas object with wich we want to hightlight our resource")]
    private Transform highlighTransform;

    [SerializeField]
    [EnumFlags]
    [Tooltip("Instruments wich player have")]
    public InstrumentType instruments;

    [Tooltip("Varible to call SetClosest target")]
    private float delay;

    [Tooltip("Current selected resource")]
    public Transform currentResource;

    public bool scannerIsInactive;

    [Tooltip("Resources Mask")]
    public LayerMask mask;

    [Range(0.01f, 1f)]
    [Tooltip("How often we want to check enable resources in radius")]
    public float requestFrequency = 0.01f;

    public Vector3 offset = new Vector3(0, 0.5f, 0);
    [Tooltip("Vatible used for not to jump between two close targets")]
    private float deltaDistance = 0.5f;
    [Tooltip("Default vector3 to not use constructor often")]
    private Vector3 vector3One = Vector3.one;

    /// <summary>
    /// Each mask joins the stone and iron variants, so one bitwise AND matches either tier.
    /// </summary>
    InstrumentType Axe = InstrumentType.StoneAxe | InstrumentType.IronAxe;
    InstrumentType Hoe = InstrumentType.StoneHoe | InstrumentType.IronHoe;
    InstrumentType Pickaxe = InstrumentType.StonePickaxe | InstrumentType.IronPickaxe;

    void Start()
    {
        // The radius comes from the current player stats at Start, so later stat changes do not
        // reach it.
        radius = playerStatsSO.playerManager.currentPlayerStats.playerDetectResourceRadius;
        delay = requestFrequency;
        // Hand is always added to the player's instruments.
        instruments = instruments | InstrumentType.Hand;

        // A single highlight instance is created and reused, shown or hidden as targets change.
        highlighTransform = Instantiate(highlightCanvasPrefab).transform;
    }

    void Update()
    {
        delay -= Time.deltaTime;

        //if scanner is inactive dont call checking
        if (scannerIsInactive)
        {
            // While the scanner is paused, the countdown is held at its full value.
            delay = requestFrequency;
        }

        //check if the selected resource was disable and set current = false (to call highlight active in next)
        if (scannerIsInactive && currentResource == null || scannerIsInactive && !currentResource.gameObject.activeInHierarchy)
        {
            scannerIsInactive = false;
        }

        //and call check resources if charge is over
        if (!scannerIsInactive && delay <= 0)
        {
            SetClosestTarget();
            delay = requestFrequency;
        }
    }

    public void SetClosestTarget()
    {
        Collider[] targets = Physics.OverlapSphere(transform.position, radius, mask);

        if (targets != null && targets.Length > 0)
        {
            // The scan starts from the existing target when it is still active and its layer bit
            // is set in mask; otherwise it starts from the first hit.
            Transform closest = currentResource == null || !currentResource.gameObject.activeInHierarchy || (mask.value & (1 << currentResource.gameObject.layer)) == 0 ? targets[0].transform : currentResource;
            for (int i = 0; i < targets.Length; i++)
            {
                // Hysteresis: if the current target is at 2.0 and another is at 1.7, then 1.7 +
                // 0.5 = 2.2 is not below 2.0, so the target stays; another at 1.4 gives 1.9 and
                // wins.
                if (Vector3.Distance(targets[i].transform.position, transform.position) + deltaDistance < Vector3.Distance(closest.transform.position, transform.position))
                {
                    closest = targets[i].transform;
                }
            }

            currentResource = closest.transform;

            highlighTransform.gameObject.SetActive(true);
            highlighTransform.position = currentResource.position + offset;

            CollectableGameObject collectable = currentResource.GetComponent<CollectableGameObject>();

            // Checks run in order: Hand by exact match, then the axe, hoe and pickaxe families,
            // each reported by its iron variant; if none matches, no button event is raised.
            if (collectable.requireInstrumentType == InstrumentType.Hand)
            {
                InvokeButton(InstrumentType.Hand, true);
            }
            else if ((collectable.requireInstrumentType & Axe) != 0)
            {
                InvokeButton(InstrumentType.IronAxe, true);
            }
            else if ((collectable.requireInstrumentType & Hoe) != 0)
            {
                InvokeButton(InstrumentType.IronHoe, true);
            }
            else if ((collectable.requireInstrumentType & Pickaxe) != 0)
            {
                InvokeButton(InstrumentType.IronPickaxe, true);

            }

            if (collectable != null)
            {
                // The highlight size follows the resource's canvasScaler.
                highlighTransform.localScale = vector3One * collectable.canvasScaler;
            }
        }
        else
        {
            // Nothing is in range: the button is hidden, the target is dropped, and the highlight
            // is reset and hidden.
            InvokeButton(InstrumentType.Hand, false);
            currentResource = null;
            highlighTransform.localScale = vector3One;
            highlighTransform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Wraps the instrument and its visibility flag in CollectButtonEventArgs for subscribers.
    /// </summary>
    public void InvokeButton(InstrumentType instrument, bool active)
    {
        if (SetButtonEvent != null)
        {
            SetButtonEvent.Invoke(this, new CollectButtonEventArgs(instrument, active));
        }
    }
}
