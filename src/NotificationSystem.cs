/*
 * Shows queued on-screen notices. A caller sets text, count and notificationType, then calls
 * SetText, which builds a localized message and picks a sprite for that type; SendMessage then
 * instantiates a message prefab under a parent container and appends it to messagesList.
 * FixedUpdate ages only the oldest message and destroys it after timeMessageLive seconds, so
 * messages leave one at a time in the order they arrived. The no-tool, no-space and no-ammo types
 * are throttled: SetText clears a flag when it shows one, and a coroutine sets the flag back after
 * that type's delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class NotificationSystem : MonoBehaviour
{
    /// <summary>
    /// Acts as both input and output: callers put a resource, parameter or level value here before
    /// calling SetText, which replaces it with the finished message that SendMessage displays.
    /// </summary>
    [HideInInspector]
    public string text;
    [HideInInspector]
    public NotificationType notificationType;
    /// <summary>
    /// Item quantity, read only by the Collecting case as the leading number of the message.
    /// </summary>
    [HideInInspector]
    public int count;

    public LocalizationDictionary localizationDictionary;
    /// <summary>
    /// Container that receives each instantiated message; SendMessage casts it to RectTransform, so
    /// it has to be a UI element.
    /// </summary>
    public Transform parrentTransform;
    /// <summary>
    /// Prefab for one message; its root needs a NotificationContainer component, whose text and
    /// icon SendMessage fills.
    /// </summary>
    public Transform transformMessage; 
    
    /// <summary>
    /// Messages on screen in creation order; index 0 is the oldest and the only one FixedUpdate
    /// times.
    /// </summary>
    private List<NotMessage> messagesList = new List<NotMessage>();
    public float timeMessageLive = 1f;
    /// <summary>
    /// Age of the message at index 0 only; reset to zero whenever that message is removed.
    /// </summary>
    private float timer = 0f;

    public Sprite notInstrumentSprite;
    /// <summary>
    /// This and each later Message string is passed to localizationDictionary as a lookup key
    /// rather than shown directly, with "not localized" as the second argument.
    /// </summary>
    public string MessageNoEnoughtInstrument = "You do not have the right tool!";
    /// <summary>
    /// Seconds during which further tool notices are dropped, not queued, after one is shown.
    /// </summary>
    public float timerNoEnoughtInstrument = 1f;
    private bool canPullMessageNoEnoughtInstrument = true;
    private Coroutine coroutineNoEnoughtInstrument;

    public Sprite lowParameterSprite;
    public string MessageLowLevelParameter = "You have a low level of ";

    public Sprite damageSprite;
    public string MessageDamage ="You got damage from ";

    public Sprite collectedSprite;
    public string MessageCollectedResource = " collected";

    public Sprite noSpaceSprite;
    public string MessageNoSpaceInInventory = "No enough space in Inventory!";
    public float timerNoSpaceInInventory = 3f;
    private bool canPullMessageNoSpaceInInventory = true;
    private Coroutine coroutineNoSpaceInInventory;

    public Sprite newLevelSprite;
    public string MessageNewLevel = "You new LVL - ";

    public Sprite weaponBrokeSprite;
    public string MessageWeaponBroke = "Your weapon is broken - ";

    public Sprite ammoIsOverSprite;
    public string MessageAmmoOver = "Your ammo is over - ";

    public Sprite noAmmoSprite;
    public string MessageNoAmmo = "You don't have ammo";
    public float timerNoAmmo = 1f;
    private bool canPullMessageNoAmmo = true;
    private Coroutine coroutineNoAmmo;

    public Sprite armorBrokeSprite;
    public string MessageArmorBroke = "Your equipement is broken - ";

    public Sprite techCollectSprite;
    public string MessageTechCoinCollect = "You collect tech coin";

    public Sprite noTechCoinSprite;
    public string MessageNoTechCoin = "No tech coin";

    public Sprite questCompleteSprite;
    public string MessageQuestComplete = "Quest complete";

    public Sprite deffoultSprite;
    /// <summary>
    /// Set by SetText just before each SendMessage call, which copies it onto the new message icon.
    /// </summary>
    private Sprite currentSprite;

    private bool isSprited;

    /// <summary>
    /// The re-arming coroutines stop when this object is disabled, so the flags are re-armed here.
    /// </summary>
    private void OnEnable()
    {
        canPullMessageNoEnoughtInstrument = true;
        canPullMessageNoAmmo = true;
        canPullMessageNoSpaceInInventory = true;
    }

    private void FixedUpdate()
    {
        if (messagesList.Count > 0)
        {
            var item = messagesList[0];
            // With three messages created together and timeMessageLive of 1, they vanish at about
            // 1, 2 and 3 seconds, because each starts aging only after the one ahead of it is
            // destroyed.
            if (timer < timeMessageLive)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the timer
                // counts in physics steps.
                timer += Time.deltaTime;
            }
            else
            {
                // The entry leaves the list before its object is destroyed and the timer is reset,
                // so the next message starts a full lifetime from now.
                messagesList.Remove(messagesList[0]);
                Destroy(item.transform.gameObject);
                timer = 0f;
                isSprited = false;
            }
        }
    }
    /// <summary>
    /// Reads text, count and notificationType, so all three are set before calling; each case turns
    /// them into a localized message and sprite, then calls SendMessage once, or not at all while a
    /// throttled type is blocked.
    /// </summary>
    public void SetText()
    {
        switch (notificationType)
        {
            case NotificationType.NoInstrument:
                if (canPullMessageNoEnoughtInstrument == true)
                {
                    // The flag is cleared before showing, so repeats during the delay are ignored
                    // until the coroutine started below sets it back.
                    canPullMessageNoEnoughtInstrument = false;
                    text = localizationDictionary.GetLocalizedValueName(MessageNoEnoughtInstrument, "not localized");
                    currentSprite = notInstrumentSprite;
                    SendMessage();
                    coroutineNoEnoughtInstrument = StartCoroutine(MessageNoInstrumentTimerCoroutine());
                }
                break;

            case NotificationType.Collecting:
                    // Example: count 3 and text holding a wood key give "3 x " plus the localized
                    // wood name, a space and the localized collected suffix.
                    text = count + " x " + localizationDictionary.GetLocalizedValueName(text, "not localized") + " " + localizationDictionary.GetLocalizedValueName(MessageCollectedResource, "not localized");
                    currentSprite = collectedSprite;
                    SendMessage();
                break;

            case NotificationType.NoSpaceInInventory:
                
                if (canPullMessageNoSpaceInInventory == true)
                {
                    canPullMessageNoSpaceInInventory = false;
                    text = localizationDictionary.GetLocalizedValueName(MessageNoSpaceInInventory, "not localized");
                    currentSprite = noSpaceSprite;
                    SendMessage();
                    coroutineNoSpaceInInventory = StartCoroutine(MessageNoSpaceInInventoryCoroutine());
                }
                break;

            case NotificationType.NewLevel:
                    // Here text is appended as it is, without localization or a separating space,
                    // after the localized prefix.
                    text = localizationDictionary.GetLocalizedValueName(MessageNewLevel, "not localized") + text;
                    currentSprite = newLevelSprite;
                    SendMessage();
                break;

            case NotificationType.LowLevelParameter:
                    // This case and the three after it localize both the fixed prefix and the
                    // caller's text, joined by one added space.
                    text = localizationDictionary.GetLocalizedValueName(MessageLowLevelParameter, "not localized") + " " + localizationDictionary.GetLocalizedValueName(text, "not localized");
                    currentSprite = lowParameterSprite;
                    SendMessage();
                break;

            case NotificationType.DamageFromParameter:
                    text = localizationDictionary.GetLocalizedValueName(MessageDamage, "not localized") + " " + localizationDictionary.GetLocalizedValueName(text, "not localized");
                    currentSprite = damageSprite;
                    SendMessage();
                break;
            case NotificationType.WeaponBroke:
                    text = localizationDictionary.GetLocalizedValueName(MessageWeaponBroke, "not localized") + " " + localizationDictionary.GetLocalizedValueName(text, "not localized");
                    currentSprite = weaponBrokeSprite;
                    SendMessage();
                break;

            case NotificationType.ArmorBroke:
                    text = localizationDictionary.GetLocalizedValueName(MessageArmorBroke , "not localized") + " " + localizationDictionary.GetLocalizedValueName(text, "not localized");
                    currentSprite = armorBrokeSprite;
                    SendMessage();
                break;

            case NotificationType.AmmoIsOver:
                    text = localizationDictionary.GetLocalizedValueName(MessageAmmoOver, "not localized") + " " + localizationDictionary.GetLocalizedValueName(text, "not localized");
                    currentSprite = ammoIsOverSprite;
                    SendMessage();
                break;

            case NotificationType.CollectTechCoin:
                // This case and the two after it ignore the incoming text and show only their
                // fixed localized message.
                text = localizationDictionary.GetLocalizedValueName(MessageTechCoinCollect, "not localized");
                currentSprite = techCollectSprite;
                SendMessage();
                break;

            case NotificationType.TechCoinNotCollected:
                text = localizationDictionary.GetLocalizedValueName(MessageNoTechCoin, "not localized");
                currentSprite = noTechCoinSprite;
                SendMessage();
                break;

            case NotificationType.CompleteQuest:
                text = localizationDictionary.GetLocalizedValueName(MessageQuestComplete, "not localized");
                currentSprite = questCompleteSprite;
                SendMessage();
                break;

            case NotificationType.NoAmmo:
                if (canPullMessageNoAmmo == true)
                {
                    canPullMessageNoAmmo = false;
                    text = localizationDictionary.GetLocalizedValueName(MessageNoAmmo, "not localized");
                    currentSprite = noAmmoSprite;
                    SendMessage();
                    coroutineNoAmmo = StartCoroutine(MessageNoAmmoCoroutine());
                }
                break;
            // Shows the caller's text unchanged, without localization, using noSpaceSprite.
            case NotificationType.Deffoult:
                currentSprite = noSpaceSprite;
                SendMessage();
                break;
        }
    }
    /// <summary>
    /// Creates the on-screen message from text and currentSprite; it is the only place items join
    /// messagesList.
    /// </summary>
    private void SendMessage()
    {

        var notificationItem = Instantiate(transformMessage.gameObject, parrentTransform);
        // Rebuilds the parent's layout at once after the new child is added, rather than waiting
        // for the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)parrentTransform);
        var container = notificationItem.GetComponent<NotificationContainer>();
        container.messageText.text = text;

        container.iconImage.sprite = currentSprite;

        // Appended at the end, so FixedUpdate expires messages in the order they were sent.
        messagesList.Add(new NotMessage(notificationItem.transform));
    }

    /// <summary>
    /// Re-arms the tool notice after timerNoEnoughtInstrument seconds; the coroutines stop if this
    /// object is disabled, and OnEnable re-arms their flags.
    /// </summary>
    IEnumerator MessageNoInstrumentTimerCoroutine()
    {
        yield return new WaitForSeconds(timerNoEnoughtInstrument);
        canPullMessageNoEnoughtInstrument = true;
    }
    /// <summary>
    /// Same re-arming pattern for the no-ammo notice, using timerNoAmmo.
    /// </summary>
    IEnumerator MessageNoAmmoCoroutine()
    {
        yield return new WaitForSeconds(timerNoAmmo);
        canPullMessageNoAmmo = true;
    }
    /// <summary>
    /// Same pattern for the inventory notice, whose default delay of 3 seconds is longer than the
    /// other two.
    /// </summary>
    IEnumerator MessageNoSpaceInInventoryCoroutine()
    {
        yield return new WaitForSeconds(timerNoSpaceInInventory);
        canPullMessageNoSpaceInInventory = true;
    }

}
