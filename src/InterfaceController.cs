/*
 * Switches the game's screens by turning a fixed set of inspector-assigned panel transforms on and
 * off. Most Show methods set every panel they know about to an explicit state, so the result does
 * not depend on which screen was open before. They also select a tab on topButtons and play a
 * sound through the InterfaceSoundManager on the same GameObject. Some of them set the
 * InterfaceCameraController mode as well. Awake stores this instance in the ICSO asset.
 * CloseButton plays close sounds based on which panels are still active, then returns to either
 * the global map or the main HUD depending on scenesManager.currentScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterfaceController : MonoBehaviour
{
    /// <summary>
    /// Shared asset; Awake writes this controller into its interfaceController field.
    /// </summary>
    public InterfaceControllerSO ICSO;
    public ScenesManager scenesManager;
    public Transform mainGameInterface;
    public Transform backDeffInterface;
    public Transform equipment;
    public Transform inventory;
    public Transform box;
    public Transform restorableObject;
    public Transform CraftPannel;
    public Transform technologiesPanel;
    public Transform globalMapInterface;
    public Transform loadingNewScene;
    public Transform closeButton;
    public Transform playerChestTransform;
    public Transform shopPanel;
    public Transform questsPannel;
    /// <summary>
    /// Tab bar whose SelectByIndex value identifies each screen: 0 quests, 1 shop, 2 technologies,
    /// 3 craft, 4 inventory, box, restorable object and player chest.
    /// </summary>
    public SelectedButtonController topButtons;
    public Transform deathScreen;
    public Transform dieTextString;
    public Text dieText;

    public PlayerStatsSO playerStatsSO;

    /// <summary>
    /// Passed as the lookup key for the first half of the death message in ShowDieScreen.
    /// </summary>
    private string dieSuffix = "_dead_you_dead";
    public LocalizationDictionary localizationDictionary;

    /// <summary>
    /// Both helpers are taken from components on this GameObject in Awake; if either is missing,
    /// the Show methods that call it throw.
    /// </summary>
    private InterfaceCameraController cameraController;
    private InterfaceSoundManager soundManager;


    void Awake()
    {
        // Assigned in Awake, which Unity runs before any Start, so objects reading ICSO in their
        // Start already see this controller.
        ICSO.interfaceController = this;
        soundManager = gameObject.GetComponent<InterfaceSoundManager>();
        cameraController       = GetComponent<InterfaceCameraController>();
    }
    //Change interface ------------------------------------------------------
    public void ShowMainUI()
    {
        // Only three transforms change here; the inner panels keep whatever state they had until
        // the next Show method sets them.
        backDeffInterface.gameObject.SetActive(false);
        globalMapInterface.gameObject.SetActive(false);
        mainGameInterface.gameObject.SetActive(true);
    }
    public void ShowInventory()
    {
        // Resets the camera from the map mode that ShowGlobalMap sets.
        cameraController.DefaultShowMode();

        questsPannel.gameObject.SetActive(false);

        backDeffInterface.gameObject.SetActive(true);
        equipment.gameObject.SetActive(true);                 
        inventory.gameObject.SetActive(true);
        box.gameObject.SetActive(false);
        restorableObject.gameObject.SetActive(false);
        CraftPannel.gameObject.SetActive(false);
        technologiesPanel.gameObject.SetActive(false);
        shopPanel.gameObject.SetActive(false);
        globalMapInterface.gameObject.SetActive(false);
        loadingNewScene.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(true);
        topButtons.gameObject.SetActive(true);
        // Index 4 is shared by the inventory, box, restorable object and player chest screens, so
        // they all highlight the same tab.
        topButtons.SelectByIndex(4);
        playerChestTransform.gameObject.SetActive(false);

        soundManager.OpenInventory();
    }

    public void ShowQuestPannel()
    {
        // This screen shows the quest panel on the backdrop with equipment and inventory hidden,
        // and it plays the same opening sound as the inventory.
        questsPannel.gameObject.SetActive(true);

        backDeffInterface.gameObject.SetActive(true);
        equipment.gameObject.SetActive(false);
        inventory.gameObject.SetActive(false);
        box.gameObject.SetActive(false);
        restorableObject.gameObject.SetActive(false);
        CraftPannel.gameObject.SetActive(false);
        technologiesPanel.gameObject.SetActive(false);
        shopPanel.gameObject.SetActive(false);
        globalMapInterface.gameObject.SetActive(false);
        loadingNewScene.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(true);
        topButtons.gameObject.SetActive(true);
        topButtons.SelectByIndex(0);
        playerChestTransform.gameObject.SetActive(false);
        soundManager.OpenInventory();
    }

    public void ShowBox()
    {
        cameraController.DefaultShowMode();

        questsPannel.gameObject.SetActive(false);

        backDeffInterface.gameObject.SetActive(true);
        equipment.gameObject.SetActive(false);
        // The inventory stays visible next to the box while equipment is hidden.
        inventory.gameObject.SetActive(true);
        box.gameObject.SetActive(true);
        restorableObject.gameObject.SetActive(false);
        CraftPannel.gameObject.SetActive(false);
        technologiesPanel.gameObject.SetActive(false);
        shopPanel.gameObject.SetActive(false);
        globalMapInterface.gameObject.SetActive(false);
        loadingNewScene.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(true);
        topButtons.gameObject.SetActive(true);
        topButtons.SelectByIndex(4);
        playerChestTransform.gameObject.SetActive(false);
        soundManager.OpenBox();
    }

    /// <summary>
    /// Death screen: hides the main HUD, the open panels, the close button and the top bar so the
    /// player cannot navigate away from it.
    /// </summary>
    public void ShowDieScreen()
    {
        questsPannel.gameObject.SetActive(false);

        mainGameInterface.gameObject.SetActive(false);
        backDeffInterface.gameObject.SetActive(true);
        equipment.gameObject.SetActive(false);
        inventory.gameObject.SetActive(false);
        box.gameObject.SetActive(false);
        restorableObject.gameObject.SetActive(false);
        // The killer value from playerStatsSO.playerManager is itself used as a localization key,
        // so the message reads as prefix, space, killer name and "!". For example, lookups
        // returning "X" and "Y" give "X Y!". A null playerManager makes this line throw.
        dieText.text = localizationDictionary.GetLocalizedValueName(dieSuffix, "not localized") + " " + localizationDictionary.GetLocalizedValueName(playerStatsSO.playerManager.killer, "not localized") +"!";
        // Rebuilds the layout of the text row once the new message is assigned.
        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)dieTextString);
        CraftPannel.gameObject.SetActive(false);
        // The death screen is the only content panel turned on. topButtons and closeButton are
        // turned off further down, so no tab or close action is reachable from here.
        deathScreen.gameObject.SetActive(true);
        technologiesPanel.gameObject.SetActive(false);
        shopPanel.gameObject.SetActive(false);
        globalMapInterface.gameObject.SetActive(false);
        loadingNewScene.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(false);
        topButtons.gameObject.SetActive(false);
        playerChestTransform.gameObject.SetActive(false);
        soundManager.DieScreen();
    }

    /// <summary>
    /// This restores the HUD and hides the death screen without playing a sound. topButtons is not
    /// changed here, so it stays hidden from ShowDieScreen until another Show method turns it on
    /// again.
    /// </summary>
    public void HideDieScreen()
    {
        questsPannel.gameObject.SetActive(false);

        mainGameInterface.gameObject.SetActive(true);
        backDeffInterface.gameObject.SetActive(false);
        equipment.gameObject.SetActive(false);
        inventory.gameObject.SetActive(false);
        box.gameObject.SetActive(false);
        deathScreen.gameObject.SetActive(false);
        restorableObject.gameObject.SetActive(false);
        CraftPannel.gameObject.SetActive(false);
        technologiesPanel.gameObject.SetActive(false);
        shopPanel.gameObject.SetActive(false);
        globalMapInterface.gameObject.SetActive(false);
        loadingNewScene.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(false);
        playerChestTransform.gameObject.SetActive(false);
    }

    public void ShowRestorableObject()
    {
        questsPannel.gameObject.SetActive(false);

        // The main HUD stays active under the backdrop, and the inventory is shown beside the
        // restorable object panel. No sound is played for this screen.
        mainGameInterface.gameObject.SetActive(true);
        backDeffInterface.gameObject.SetActive(true);
        equipment.gameObject.SetActive(false);
        inventory.gameObject.SetActive(true);
        box.gameObject.SetActive(false);
        deathScreen.gameObject.SetActive(false);
        CraftPannel.gameObject.SetActive(false);
        restorableObject.gameObject.SetActive(true);
        technologiesPanel.gameObject.SetActive(false);
        shopPanel.gameObject.SetActive(false);
        globalMapInterface.gameObject.SetActive(false);
        loadingNewScene.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(true);
        topButtons.gameObject.SetActive(true);
        topButtons.SelectByIndex(4);
        playerChestTransform.gameObject.SetActive(false);
    }

    public void ShowCraftPannel()
    {
        questsPannel.gameObject.SetActive(false);

        mainGameInterface.gameObject.SetActive(true);
        backDeffInterface.gameObject.SetActive(true);
        equipment.gameObject.SetActive(false);
        inventory.gameObject.SetActive(false);
        box.gameObject.SetActive(false);
        deathScreen.gameObject.SetActive(false);
        CraftPannel.gameObject.SetActive(true);
        restorableObject.gameObject.SetActive(false);
        technologiesPanel.gameObject.SetActive(false);
        shopPanel.gameObject.SetActive(false);
        globalMapInterface.gameObject.SetActive(false);
        loadingNewScene.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(true);
        topButtons.gameObject.SetActive(true);
        // Index 3 marks the craft tab.
        topButtons.SelectByIndex(3);
        playerChestTransform.gameObject.SetActive(false);
        soundManager.OpenCraft();
    }

    public void ShowTechPannel()
    {
        questsPannel.gameObject.SetActive(false);

        mainGameInterface.gameObject.SetActive(true);
        backDeffInterface.gameObject.SetActive(true);
        equipment.gameObject.SetActive(false);
        inventory.gameObject.SetActive(false);
        box.gameObject.SetActive(false);
        deathScreen.gameObject.SetActive(false);
        CraftPannel.gameObject.SetActive(false);
        restorableObject.gameObject.SetActive(false);
        technologiesPanel.gameObject.SetActive(true);
        shopPanel.gameObject.SetActive(false);
        globalMapInterface.gameObject.SetActive(false);
        loadingNewScene.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(true);
        topButtons.gameObject.SetActive(true);
        // Index 2 marks the technologies tab.
        topButtons.SelectByIndex(2);
        playerChestTransform.gameObject.SetActive(false);
        soundManager.OpenTech();
    }

    public void ShowShopPannel()
    {
        questsPannel.gameObject.SetActive(false);

        mainGameInterface.gameObject.SetActive(true);
        backDeffInterface.gameObject.SetActive(true);
        equipment.gameObject.SetActive(false);
        inventory.gameObject.SetActive(false);
        box.gameObject.SetActive(false);
        deathScreen.gameObject.SetActive(false);
        CraftPannel.gameObject.SetActive(false);
        restorableObject.gameObject.SetActive(false);
        technologiesPanel.gameObject.SetActive(false);
        shopPanel.gameObject.SetActive(true);        
        globalMapInterface.gameObject.SetActive(false);
        loadingNewScene.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(true);
        topButtons.gameObject.SetActive(true);
        topButtons.SelectByIndex(1);
        playerChestTransform.gameObject.SetActive(false);
        // The shop reuses the technologies opening sound.
        soundManager.OpenTech();
    }
    public void ShowShopGoldPannel()
    {
        questsPannel.gameObject.SetActive(false);

        mainGameInterface.gameObject.SetActive(true);
        backDeffInterface.gameObject.SetActive(true);
        equipment.gameObject.SetActive(false);
        inventory.gameObject.SetActive(false);
        box.gameObject.SetActive(false);
        deathScreen.gameObject.SetActive(false);
        CraftPannel.gameObject.SetActive(false);
        restorableObject.gameObject.SetActive(false);
        technologiesPanel.gameObject.SetActive(false);
        // The panel is activated before ShowCoin is called, so ShopDisplay runs on an active
        // object. shopPanel must carry a ShopDisplay component or the next line throws.
        shopPanel.gameObject.SetActive(true);
        shopPanel.gameObject.GetComponent<ShopDisplay>().ShowCoin();
        globalMapInterface.gameObject.SetActive(false);
        loadingNewScene.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(true);
        topButtons.gameObject.SetActive(true);
        // Both shop entry points select the same tab, index 1.
        topButtons.SelectByIndex(1);
        playerChestTransform.gameObject.SetActive(false);
        soundManager.OpenTech();
    }

    public void ShowGlobalMap()
    {        
        // Switches the camera into map mode; ShowInventory and ShowBox switch it back with
        // DefaultShowMode.
        cameraController.ShowMapMode();

        questsPannel.gameObject.SetActive(false);

        // Only these transforms are changed; closeButton, topButtons and the inner panels are left
        // as they were.
        mainGameInterface.gameObject.SetActive(false);
        backDeffInterface.gameObject.SetActive(false);
        deathScreen.gameObject.SetActive(false);
        globalMapInterface.gameObject.SetActive(true);
        loadingNewScene.gameObject.SetActive(false);
        playerChestTransform.gameObject.SetActive(false);
        
    }

    public void ShowLoadingScreen()
    {
        questsPannel.gameObject.SetActive(false);

        mainGameInterface.gameObject.SetActive(false);
        backDeffInterface.gameObject.SetActive(true);
        equipment.gameObject.SetActive(false);
        inventory.gameObject.SetActive(false);
        box.gameObject.SetActive(false);
        deathScreen.gameObject.SetActive(false);
        CraftPannel.gameObject.SetActive(false);
        restorableObject.gameObject.SetActive(false);
        technologiesPanel.gameObject.SetActive(false);
        shopPanel.gameObject.SetActive(false);
        globalMapInterface.gameObject.SetActive(false);
        // The backdrop stays on with only the loading panel inside it, and the close and tab
        // buttons are hidden so neither can be pressed during loading.
        loadingNewScene.gameObject.SetActive(true);
        closeButton.gameObject.SetActive(false);
        topButtons.gameObject.SetActive(false);
        playerChestTransform.gameObject.SetActive(false);
    }
    public void ShowPlayerChest() {
        questsPannel.gameObject.SetActive(false);

        mainGameInterface.gameObject.SetActive(true);
        backDeffInterface.gameObject.SetActive(true);
        equipment.gameObject.SetActive(false);
        inventory.gameObject.SetActive(true);
        box.gameObject.SetActive(false);
        deathScreen.gameObject.SetActive(false);
        CraftPannel.gameObject.SetActive(false);
        restorableObject.gameObject.SetActive(false);
        technologiesPanel.gameObject.SetActive(false);
        shopPanel.gameObject.SetActive(false);
        globalMapInterface.gameObject.SetActive(false);
        loadingNewScene.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(true);
        topButtons.gameObject.SetActive(true);
        topButtons.SelectByIndex(4);
        // This uses the box layout but shows the player chest instead of the box, keeps the main
        // HUD active, and plays the box opening sound.
        playerChestTransform.gameObject.SetActive(true);
        soundManager.OpenBox();
    }

    public void CloseButton()
    {
        // The sound checks run before the screen switch below, because that switch changes the
        // active states they read. Both sounds play if panels from both groups are active.
        if (inventory.gameObject.activeInHierarchy || box.gameObject.activeInHierarchy) {
            soundManager.CloseBox();
        }
        if (technologiesPanel.gameObject.activeInHierarchy || CraftPannel.gameObject.activeInHierarchy || shopPanel.gameObject.activeInHierarchy) {
            soundManager.ClosePage();
        }

        // Compares the current scene with the global map scene so that closing on the map returns
        // to the map rather than to the main HUD.
        if(scenesManager.currentScene == scenesManager.globalMapScene)
        {
            ShowGlobalMap();
        }
        else
        {
            ShowMainUI();            
        }
    }

}
