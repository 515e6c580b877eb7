using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The interface area's parts of the UI prefab (issue 12, jobs 31-35): the top tabs' Show* calls,
    /// the HUD's settings, shop and gold buttons, the settings panel, the shop panel with the free-coin
    /// ad, the notifications and the craft badge, the pop-up's widgets, the interface sounds, the FPS
    /// counter and the buttons' click animation. PopUpController and AppodealManager are the base's, on
    /// the UI root (their code finds InterfaceController and each other there); other areas wire their
    /// ad and pop-up buttons to them.
    /// </summary>
    public partial class Prefabs
    {
        /// <summary>Paths under the UI root of the parts tests and other areas find on the live interface.</summary>
        public const string SettingsPath = "SettingsPanel", HudSettings = "MainGameInterface/SettingsButton",
            HudShop = "MainGameInterface/ShopButton", HudGold = "MainGameInterface/GoldButton", BadgePath = "MainGameInterface/CraftBadge",
            ShopItemsTab = "BackDeffInterface/ShopPanel/ItemsTabButton", ShopGoldTab = "BackDeffInterface/ShopPanel/GoldTabButton",
            ShopItems = "BackDeffInterface/ShopPanel/ItemsPanel", ShopCoins = "BackDeffInterface/ShopPanel/CoinPanel",
            FreeCoin = "BackDeffInterface/ShopPanel/CoinPanel/FreeCoinButton", Messages = "Notifications/Messages", PopUpPath = "PopUp";

        /// <summary>The top tabs in SelectByIndex order, each with its InterfaceController call.</summary>
        public static readonly string[] TopTabs = { "QuestsTab", "ShopTab", "TechTab", "CraftTab", "InventoryTab" };

        partial void AddInterfacePanels(InterfaceController ui)
        {
            Assets a = assets;
            GameObject root = ui.gameObject;
            GameObject hud = ui.mainGameInterface.gameObject;
            PopUpController popUp = root.GetComponent<PopUpController>();
            AppodealManager ads = root.GetComponent<AppodealManager>();
            ButtonClickAnimation click = root.AddComponent<ButtonClickAnimation>();
            click.onClickScale = 0.9f;
            click.toScaleTime = 0.05f;
            click.fromScaleTime = 0.05f;

            InterfaceSoundManager sounds = root.GetComponent<InterfaceSoundManager>();
            sounds.openInventoryClip = a.openInventoryClip;
            sounds.openBoxClip = a.openBoxClip;
            sounds.closeBoxClip = a.closeBoxClip;
            sounds.openCraftClip = a.openCraftClip;
            sounds.openTechClip = a.openTechClip;
            sounds.closePageClip = a.closePageClip;
            sounds.dieScreenClip = a.dieScreenClip;

            UnityEngine.Events.UnityAction[] shows = { ui.ShowQuestPannel, ui.ShowShopPannel, ui.ShowTechPannel, ui.ShowCraftPannel, ui.ShowInventory };
            for (int i = 0; i < shows.Length; i++)
                ui.topButtons.transform.GetChild(i).GetComponent<Button>().onClick.AddListener(shows[i]);

            SettingsController settings = SettingsPanel(root);
            Animated(click, Make.Button(hud, "SettingsButton", settings.ShowSettings));
            Animated(click, Make.Button(hud, "ShopButton", ui.ShowShopPannel));
            Animated(click, Make.Button(hud, "GoldButton", ui.ShowShopGoldPannel));
            ShopPanel(ui, ads, click);
            Notifications(root);
            CraftBadge(hud);
            PopUp(ui, popUp);

            Text fps = Make.Text(root, "FPS");
            fps.gameObject.AddComponent<FPSDisplay>().fpsText = fps;
        }

        private static Button Animated(ButtonClickAnimation click, Button button)
        {
            UnityEventTools.AddObjectPersistentListener(button.onClick, click.AnimateButtonClick, button.gameObject);
            return button;
        }

        /// <summary>The settings panel (boot.md J22): its controller on the panel itself, which it shows and hides.</summary>
        private SettingsController SettingsPanel(GameObject root)
        {
            Assets a = assets;
            LocalizationDictionary dict = a.localizationDictionary;
            GameObject panel = Make.Hidden(root, SettingsPath, typeof(RectTransform), typeof(Image), typeof(SettingsController));
            SettingsController s = panel.GetComponent<SettingsController>();
            s.localizationDictionary = dict;
            s.statsSO = a.playerStatsSO;
            s.settingsPanel = panel.transform;
            Make.Localized(panel, "Title", "_settings_title", dict);
            Make.Localized(panel, "NameLabel", "_settings_name", dict);
            s.inputField = Make.Child<InputField>(panel, "NameInput");
            s.inputField.textComponent = Make.Text(s.inputField.gameObject, "Text");
            Make.Localized(panel, "LanguageLabel", "_settings_language", dict);
            s.dropdown = Make.Child<Dropdown>(panel, "LanguageDropdown");
            s.dropdown.captionText = Make.Text(s.dropdown.gameObject, "Label");
            UnityEventTools.AddVoidPersistentListener(s.dropdown.onValueChanged, s.LanguageSelect);
            s.soundButtonText = Make.Text(Make.Button(panel, "SoundButton", s.Sound).gameObject, "Label");
            s.musicButtonText = Make.Text(Make.Button(panel, "MusicButton", s.Music).gameObject, "Label");
            s.idText = Make.Text(panel, "IdText");
            Make.Localized(Make.Button(panel, "CopyIdButton", s.CopyID).gameObject, "Label", "_settings_copy_id", dict);
            Make.Localized(Make.Button(panel, "ConfirmButton", s.Confirm).gameObject, "Label", "_settings_confirm", dict);
            return s;
        }

        /// <summary>
        /// The shop (boot.md J27): an items tab and the gold tab (ShopDisplay.ShowCoin), buy buttons for the
        /// catalog's products (ShopDisplay.Buy → PurchaseManager) and the free-coin video (AppodealManager.CoinVideo).
        /// </summary>
        private void ShopPanel(InterfaceController ui, AppodealManager ads, ButtonClickAnimation click)
        {
            GameObject shop = ui.shopPanel.gameObject;
            ShopDisplay display = shop.AddComponent<ShopDisplay>();
            GameObject items = Make.Child(shop, "ItemsPanel", typeof(RectTransform));
            GameObject coins = Make.Hidden(shop, "CoinPanel", typeof(RectTransform));
            display.coinPanel = coins;
            display.otherPanels.Add(items);

            Button itemsTab = Make.Button(shop, "ItemsTabButton");
            UnityEventTools.AddBoolPersistentListener(itemsTab.onClick, coins.SetActive, false);
            UnityEventTools.AddBoolPersistentListener(itemsTab.onClick, items.SetActive, true);
            Make.Button(shop, "GoldTabButton", display.ShowCoin);

            BuyButton(items, display, click, "tech_10", "10 tech coins", "1.99");
            BuyButton(items, display, click, "big_bag", "Big bag", "2.99");
            BuyButton(coins, display, click, "gold_100", "100 gold", "0.99");
            BuyButton(coins, display, click, "gold_550", "550 gold", "4.99");
            Animated(click, Make.Button(coins, "FreeCoinButton", ads.CoinVideo));
            Make.Image(coins, "CoinIcon", assets.goldCoinSprite);
        }

        private static void BuyButton(GameObject tab, ShopDisplay display, ButtonClickAnimation click, string productId, string title, string price)
        {
            Button b = Animated(click, Make.Button(tab, "Buy_" + productId));
            UnityEventTools.AddStringPersistentListener(b.onClick, display.Buy, productId);
            Make.Text(b.gameObject, "Title", title);
            Make.Text(b.gameObject, "Price", price);
        }

        /// <summary>The toasts (combat.md J14): NotificationSystem with its listener on one always-active object.</summary>
        private void Notifications(GameObject root)
        {
            Assets a = assets;
            GameObject go = Make.Child(root, "Notifications", typeof(RectTransform), typeof(NotificationSystem), typeof(NotificationEventListener));
            NotificationSystem system = go.GetComponent<NotificationSystem>();
            system.localizationDictionary = a.localizationDictionary;
            system.parrentTransform = Make.Child(go, "Messages", typeof(RectTransform)).transform;
            system.timeMessageLive = 2f;
            foreach (KeyValuePair<string, Sprite> icon in a.notificationSprites)
                Make.Set(system, icon.Key, icon.Value);

            GameObject message = EngineHost.CreatePrefab("NotificationMessage", typeof(RectTransform), typeof(Image), typeof(NotificationContainer));
            NotificationContainer container = message.GetComponent<NotificationContainer>();
            container.backImage = message.GetComponent<Image>();
            container.iconImage = Make.Image(message, "Icon");
            container.messageText = Make.Text(message, "Message");
            system.transformMessage = message.transform;

            NotificationEventListener listener = go.GetComponent<NotificationEventListener>();
            listener.Event = a.notificationEvent;
            listener.Response.AddListener(system.SetText);
        }

        /// <summary>The "crafted items ready" badge (combat.md J15); active at start so that its Start subscribes.</summary>
        private void CraftBadge(GameObject hud)
        {
            GameObject badge = Make.Child(hud, "CraftBadge", typeof(RectTransform), typeof(Image), typeof(NotificationIcon));
            NotificationIcon icon = badge.GetComponent<NotificationIcon>();
            icon.craft = assets.craftQContrSO;
            icon.countText = Make.Text(badge, "Count");
        }

        /// <summary>
        /// The shared pop-up's widgets (boot.md J24, J25) in the base's hidden panel: confirm and cancel are
        /// shown by the opening call; the close (X) button is always there. The craft queue, the technologies and the selected item are other areas'
        /// panels, built before this hook.
        /// </summary>
        private void PopUp(InterfaceController ui, PopUpController p)
        {
            Assets a = assets;
            GameObject panel = p.popUp.gameObject;
            panel.transform.SetAsLastSibling();
            p.popUpSubject = Make.Text(panel, "Subject");
            p.popUpDescription = Make.Text(panel, "Description");
            p.iconImage = Make.Image(panel, "Icon");
            p.icon = p.iconImage.transform;
            GameObject confirm = Make.Button(panel, "ConfirmButton", p.ConfirmButton).gameObject;
            confirm.SetActive(false);
            p.confirmButton = confirm.transform;
            p.confirmButtonText = Make.Text(confirm, "Label");
            p.coinCount = Make.Hidden(confirm, "CoinCount", typeof(RectTransform)).transform;
            p.coinCountText = Make.Text(p.coinCount.gameObject, "Count");
            p.coinImage = Make.Hidden(confirm, "CoinImage", typeof(Image)).transform;
            p.coinImage.GetComponent<Image>().sprite = a.goldCoinSprite;
            GameObject cancel = Make.Button(panel, "CancelButton", p.CanselButton).gameObject;
            cancel.SetActive(false);
            p.canselButton = cancel.transform;
            p.cansecButtonText = Make.Text(cancel, "Label");
            Make.Button(panel, "CloseButton", p.Close);
            p.greenSprite = a.popUpGreen;
            p.yellowSprite = a.popUpYellow;
            p.graySprite = a.popUpGray;
            p.craft = ui.GetComponentInChildren<CraftQueueDisplayer>(true);
            p.technologiesDisplay = ui.GetComponentInChildren<TechnologiesDisplay>(true);
            p.selectedItemController = ui.GetComponentInChildren<SelectedItemController>(true);
        }
    }
}
