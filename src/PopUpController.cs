/*
 * Drives one shared confirmation pop-up. Each opening method activates the panel, records
 * popUpState, fills the subject and description from the same localization key, and enables only
 * the buttons and coin display that state needs; the no-space version is opened by the
 * Inventory.OnNoSpace event rather than called directly. ConfirmButton and CanselButton act on the
 * recorded popUpState and then call Close, which hides the panel together with both buttons and
 * the coin display, so the next opening begins with them hidden. Gold checks happen when the
 * pop-up opens: if the player cannot pay, the confirm button stays hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpController : MonoBehaviour
{
    /// <summary>
    /// Root of the panel; the other Transforms below are parts each opener switches on as needed.
    /// </summary>
    public Transform popUp;
    public Transform canselButton;
    public Text cansecButtonText;
    public Transform confirmButton;
    public Text confirmButtonText;
    public Transform coinCount;
    public Text coinCountText;
    public Transform coinImage;
    public Text popUpSubject;
    public Text popUpDescription;
    public Sprite greenSprite;
    public Sprite yellowSprite;
    public Sprite graySprite;
    public Transform icon;
    public Image iconImage;
    public CraftQueueDisplayer craft;
    public LocalizationDictionary localizationDictionary;
    public PlayerStatsSO playerStatsSO;

    /// <summary>
    /// Localization keys; each is used for both the subject name and the description.
    /// </summary>
    public string deleteConfirmSubject;
    public string spendGoldConfirmSubject;
    public string noSpaceSubject;
    public string energyGetSubject;
    public string techCoinGetSubject;

    /// <summary>
    /// Gold price of a full refill from zero power; AddEnergy charges the missing fraction of it.
    /// </summary>
    public int goldCoinPriceEwnwrgy = 25;
    /// <summary>
    /// Computed in AddEnergy and charged in ConfirmButton, so the player pays the amount shown when
    /// the pop-up opened.
    /// </summary>
    private int energyCost;

    public string confirmText;
    public string cancelText;
    public string showVideoText;

    /// <summary>
    /// Written by every opener and read by both buttons to decide what they do.
    /// </summary>
    private PopUpState popUpState;
    public TechnologiesDisplay technologiesDisplay;

    public SelectedItemController selectedItemController;

    void Start()
    {
        popUp.gameObject.SetActive(false);
        // Inventory.OnNoSpace is reached through the type, so the handler is removed in OnDestroy;
        // otherwise the event would keep calling this destroyed controller.
        Inventory.OnNoSpace += Inventory_OnNoSpace;
    }
    private void OnDestroy()
    {
        Inventory.OnNoSpace -= Inventory_OnNoSpace;
    }
    /// <summary>
    /// Offers only the confirm button, which in this state just closes the panel.
    /// </summary>
    private void Inventory_OnNoSpace()
    {
        popUp.gameObject.SetActive(true);
        popUpState = PopUpState.NoSpace;
        popUpSubject.text = localizationDictionary.GetLocalizedValueName(noSpaceSubject, "not localized");
        popUpDescription.text = localizationDictionary.GetLocalizedValueDescription(noSpaceSubject, "not localized");
        confirmButton.gameObject.SetActive(true);
        confirmButtonText.text = localizationDictionary.GetLocalizedValueName(confirmText, "not localized");
    }
    public void AddEnergy()
    {
        popUp.gameObject.SetActive(true);
        popUpState = PopUpState.EnergyGet;
        popUpSubject.text = localizationDictionary.GetLocalizedValueName(energyGetSubject, "not localized");
        popUpDescription.text = localizationDictionary.GetLocalizedValueDescription(energyGetSubject, "not localized");
        // At or above maximum power no button is enabled, so only the text is shown.
        if(playerStatsSO.playerManager.currentPlayerStats.playerCurrentPower < playerStatsSO.playerManager.currentPlayerStats.playerMaximumPower)
        {
            // The float casts avoid integer division. Example: power 40 of 100 with price 25 gives
            // (1 - 0.4) * 25 = 15; power 99 gives 0.25, rounded up to 1.
            energyCost = Mathf.CeilToInt((1 - ((float)playerStatsSO.playerManager.currentPlayerStats.playerCurrentPower / (float)playerStatsSO.playerManager.currentPlayerStats.playerMaximumPower)) * goldCoinPriceEwnwrgy);
            // When the player has too little gold only the cancel button appears, offering the
            // video instead.
            if (energyCost <= playerStatsSO.playerManager.currentPlayerStats.goldCoin)
            {
                confirmButton.gameObject.SetActive(true);
                confirmButtonText.text = localizationDictionary.GetLocalizedValueName(confirmText, "not localized");
                coinCount.gameObject.SetActive(true);
                coinCountText.text = energyCost.ToString();
                coinImage.gameObject.SetActive(true);
                LayoutRebuilder.ForceRebuildLayoutImmediate(confirmButton.GetComponent<RectTransform>());
            }
            // Labeled with showVideoText; CanselButton starts the energy video in this state.
            canselButton.gameObject.SetActive(true);
            cansecButtonText.text = localizationDictionary.GetLocalizedValueName(showVideoText, "not localized");
        }
        
        
    }

    /// <summary>
    /// Confirm here opens the gold shop panel; the coin count is hidden because nothing is charged.
    /// </summary>
    public void AddTechCoin()
    {
        popUp.gameObject.SetActive(true);
        popUpState = PopUpState.TechCoinGet;
        popUpSubject.text = localizationDictionary.GetLocalizedValueName(techCoinGetSubject, "not localized");
        popUpDescription.text = localizationDictionary.GetLocalizedValueDescription(techCoinGetSubject, "not localized");

        confirmButton.gameObject.SetActive(true);
        confirmButtonText.text = localizationDictionary.GetLocalizedValueName(confirmText, "not localized");
        coinCount.gameObject.SetActive(false);
        canselButton.gameObject.SetActive(true);
        cansecButtonText.text = localizationDictionary.GetLocalizedValueName(cancelText, "not localized");
        LayoutRebuilder.ForceRebuildLayoutImmediate(confirmButton.GetComponent<RectTransform>());

    }
    /// <summary>
    /// Build and Craft differ only in the state recorded, which decides what confirm triggers;
    /// _gold is the price shown, and with less gold than that no button is enabled.
    /// </summary>
    public void Build(int _gold)
    {
        popUp.gameObject.SetActive(true);
        popUpState = PopUpState.SpendBuildingConfirm;
        popUpSubject.text = localizationDictionary.GetLocalizedValueName(spendGoldConfirmSubject, "not localized");
        popUpDescription.text = localizationDictionary.GetLocalizedValueDescription(spendGoldConfirmSubject, "not localized");
        if (playerStatsSO.playerManager.currentPlayerStats.goldCoin >= _gold)
        {
            confirmButton.gameObject.SetActive(true);
            confirmButtonText.text = localizationDictionary.GetLocalizedValueName(confirmText, "not localized");
            coinCount.gameObject.SetActive(true);
            coinCountText.text = _gold.ToString();
            coinImage.gameObject.SetActive(true);
            canselButton.gameObject.SetActive(true);
            cansecButtonText.text = localizationDictionary.GetLocalizedValueName(cancelText, "not localized");
            LayoutRebuilder.ForceRebuildLayoutImmediate(confirmButton.GetComponent<RectTransform>());
        }

       

    }
    public void Craft(int _gold)
    {
        popUp.gameObject.SetActive(true);
        popUpState = PopUpState.SpendCraftConfirm;
        popUpSubject.text = localizationDictionary.GetLocalizedValueName(spendGoldConfirmSubject, "not localized");
        popUpDescription.text = localizationDictionary.GetLocalizedValueDescription(spendGoldConfirmSubject, "not localized");
        if (playerStatsSO.playerManager.currentPlayerStats.goldCoin >= _gold)
        {
            confirmButton.gameObject.SetActive(true);
            confirmButtonText.text = localizationDictionary.GetLocalizedValueName(confirmText, "not localized");
            coinCount.gameObject.SetActive(true);
            coinCountText.text = _gold.ToString();
            coinImage.gameObject.SetActive(true);
            canselButton.gameObject.SetActive(true);
            cansecButtonText.text = localizationDictionary.GetLocalizedValueName(cancelText, "not localized");
            LayoutRebuilder.ForceRebuildLayoutImmediate(confirmButton.GetComponent<RectTransform>());
        }
    }
    public void DeleteItem()
    {
        popUp.gameObject.SetActive(true);
        popUpState = PopUpState.DeleteConfirm;
        popUpSubject.text = localizationDictionary.GetLocalizedValueName(deleteConfirmSubject, "not localized");
        popUpDescription.text = localizationDictionary.GetLocalizedValueDescription(deleteConfirmSubject, "not localized");
        confirmButton.gameObject.SetActive(true);
        confirmButtonText.text = localizationDictionary.GetLocalizedValueName(confirmText, "not localized");
        canselButton.gameObject.SetActive(true);
        cansecButtonText.text = localizationDictionary.GetLocalizedValueName(cancelText, "not localized");
    }
    /// <summary>
    /// Runs the action for the recorded state; the build, craft and delete actions live in the
    /// referenced controllers, and every state ends in Close.
    /// </summary>
    public void ConfirmButton()
    {
        switch (popUpState)
        {
            case PopUpState.DeleteConfirm:
                selectedItemController.DeleteSelectedItemConfirmed();
                break;
            case PopUpState.SpendBuildingConfirm:
                technologiesDisplay.ImmediatlyBuildConfirmed();
                break;
            case PopUpState.SpendCraftConfirm:
                craft.OnSkipButtonClick();
                break;
            case PopUpState.NoSpace:
                break;
            case PopUpState.EnergyGet:
                // Passes the negated missing power: at 40 of 100 this is -60, and the gold change
                // is minus energyCost, 15 in the same example.
                playerStatsSO.playerManager.ChangePlayerPower(-1 * ( playerStatsSO.playerManager.currentPlayerStats.playerMaximumPower - playerStatsSO.playerManager.currentPlayerStats.playerCurrentPower));
                playerStatsSO.ChangeGoldCoin(-1 * energyCost);
                break;

            case PopUpState.TechCoinGet:
                // InterfaceController has to sit on this same GameObject.
                GetComponent<InterfaceController>().ShowShopGoldPannel();
                break;
        }
        Close();
    }
    /// <summary>
    /// Cancel only does work in the energy state, where the button offers a video; every other
    /// state just closes.
    /// </summary>
    public void CanselButton()
    {
        switch (popUpState)
        {
            case PopUpState.DeleteConfirm:
                break;
            case PopUpState.SpendBuildingConfirm:
                break;
            case PopUpState.SpendCraftConfirm:
                break;
            case PopUpState.NoSpace:
                break;
            case PopUpState.EnergyGet:
                // AppodealManager has to sit on this same GameObject for the energy video to
                // start.
                GetComponent<AppodealManager>().EnergyVideo();
                break;
            case PopUpState.TechCoinGet:
                break;
        }
        Close();
    }
    /// <summary>
    /// Hides the panel and every optional element but leaves their texts, so each opener rewrites
    /// the labels it shows.
    /// </summary>
    public void Close()
    {
        popUp.gameObject.SetActive(false);
        confirmButton.gameObject.SetActive(false);
        coinImage.gameObject.SetActive(false);
        canselButton.gameObject.SetActive(false);
        coinCount.gameObject.SetActive(false);
    }
}
