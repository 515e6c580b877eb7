/*
 * Tracks how many hits a collectable can take and hides it once they run out, with separate paths
 * for plain resources, loot boxes and tech resources. Awake records the starting strength so that
 * OnEnable can restore it whenever the object is shown again, and OnDisable plays the destroy
 * effect whenever it is hidden.
 */
using UnityEngine;

public class CollectableGameObject : MonoBehaviour
{
    [EnumFlags]
    [SerializeField]
    public InstrumentType requireInstrumentType = 0;

    public ParticleSystem collectParticle;
    public ParticleSystem destroyParticle;
    public NotificationEvent notificationEvent;

    [Range(0.1f, 10f)]
    public float canvasScaler = 0.1f;
    [Range(0f, 1f)]
    public float techChance;

    public int strengthPoints = 1;
    public int expPoint;
    private int strengthPointsStarting;

    void Awake()
    {
        this.strengthPointsStarting = this.strengthPoints;

        // A zero mask means no instrument was set, so Hand becomes the default requirement.
        if (this.requireInstrumentType == (InstrumentType)0)
        {
            this.requireInstrumentType |= InstrumentType.Hand;
        }
    }

    void OnEnable()
    {
        // Restoring the recorded strength means an object shown again after being hidden starts at
        // full strength.
        this.strengthPoints = this.strengthPointsStarting;
    }

    public void CollectingResource()
    {
        this.strengthPoints--;
        if (collectParticle != null)
            collectParticle.Play();
        // The test is for equality, so the hit that takes strength from 1 to 0 is the one that
        // hides the object.
        if (this.strengthPoints == 0)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void CollectingLootBox()
    {
        this.strengthPoints--;

        if (this.strengthPoints == 0)
        {
        }
    }

    public bool CollectingTechResource()
    {
        this.strengthPoints--;

        if (this.strengthPoints == 0)
        {
            this.gameObject.SetActive(false);
            // The float Random.Range includes both ends, so a techChance of 1 always succeeds. A
            // techChance of 0.3 succeeds on any roll up to 0.3.
            if (techChance >= UnityEngine.Random.Range(0.0f, 1.0f))
            {
                notificationEvent.Raise(NotificationType.CollectTechCoin);
                return true;
            }
            else
            {
                notificationEvent.Raise(NotificationType.TechCoinNotCollected);
                return false;
            }

        }
        return false;
    }
    
    public void OnDisable()
    {
        if (destroyParticle != null)
            destroyParticle.Play();
    }
}
