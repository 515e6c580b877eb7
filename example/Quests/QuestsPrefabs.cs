/*
 * Adds the quests area to the interface prefab through the AddQuestsPanels hook. It first builds
 * the quest row, crate text and shining prefabs as separate objects, then the HUD drawer, toggle,
 * parrot and crates button, the dialog panel on the UI root, and the crates panel inside the
 * quests screen. The drawer and crates builders read the prefab fields set at the start, so that
 * order is required. The path constants match the child names created here, and the crates panel
 * and the root's ad manager component are given references to each other.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The quests area's parts of the UI prefab (issue 9, jobs 24-26; analysis/craft.md section 6):
    /// on the HUD the sliding quest panel with its toggle, the parrot and the crates button with its
    /// badge; the dialog panel (active in the prefab: its Awake subscribes, then hides it); in the
    /// quests screen (InterfaceController.questsPannel) the crates panel with its slots, roulette,
    /// preview and buttons. The row, text and glow prefabs are built once here.
    /// </summary>
    public partial class Prefabs
    {
        /// <summary>Paths under the UI root of the parts tests find on the live interface.</summary>
        public const string QuestsDrawerPath = "MainGameInterface/QuestsDrawer", QuestsTogglePath = "MainGameInterface/QuestsToggle",
            ParrotPath = "MainGameInterface/Parrot", CratesButtonPath = "MainGameInterface/CratesButton",
            CrateBadgePath = "MainGameInterface/CratesButton/CrateBadge", DialogPanelPath = "DialogPanel",
            CratesPanelPath = "BackDeffInterface/QuestsPannel/CratesPanel";
        /// <summary>
        /// Cell i is placed i × RouletteCellWidth to the right: with 5 cells of width 168 they
        /// start at x = 0, 168, 336, 504 and 672.
        /// </summary>
        public const int CrateSlots = 4, RouletteCells = 5;
        public const float RouletteCellWidth = 168;

        /// <summary>
        /// Set at the start of AddQuestsPanels. The drawer and crates panel take references to
        /// them, so both builders must run after that point or they receive null.
        /// </summary>
        public GameObject questRow, starQuestRow, plotQuestRow, crateItemText, shining;

        /// <summary>
        /// Called from UserInterface after the shared panels are built, so mainGameInterface and
        /// questsPannel are already set.
        /// </summary>
        partial void AddQuestsPanels(InterfaceController ui)
        {
            GameObject root = ui.gameObject;
            GameObject hud = ui.mainGameInterface.gameObject;
            // questRow and plotQuestRow are both QuestDisplayer rows that differ only in name; the
            // star row gets StarQuestDisplayer instead.
            questRow = BuildQuestRow("QuestRow", true);
            plotQuestRow = BuildQuestRow("PlotQuestRow", true);
            starQuestRow = BuildQuestRow("StarQuestRow", false);
            crateItemText = EngineHost.CreatePrefab("CrateItemText", typeof(RectTransform), typeof(Text));
            shining = EngineHost.CreatePrefab("Shining", typeof(RectTransform), typeof(Image));
            shining.GetComponent<Image>().sprite = assets.shiningSprite;

            // Built before the toggle because the toggle's handler is the drawer's OnParrotClick.
            QuestsControllerDisplayer drawer = BuildQuestsDrawer(hud);
            Make.Button(hud, "QuestsToggle", drawer.OnParrotClick);
            // The ParrotController goes on the Parrot image's own GameObject and reads
            // plotQuestsSO.
            Make.Image(hud, "Parrot", assets.parrotPortrait).gameObject.AddComponent<ParrotController>().plotQuestsSO = assets.plotQuestsSO;
            // The crates button opens the quests screen, which holds the crates panel; its badge
            // reads its count from plotQuestsSO.
            Button crates = Make.Button(hud, "CratesButton", ui.ShowQuestPannel);
            GameObject badge = Make.Child(crates.gameObject, "CrateBadge", typeof(RectTransform), typeof(Image), typeof(ChestCountDisplayer));
            ChestCountDisplayer count = badge.GetComponent<ChestCountDisplayer>();
            count.plotSO = assets.plotQuestsSO;
            count.countText = Make.Text(badge, "Count");

            // Parented to the UI root, not the HUD, and created with Make.Child rather than
            // Make.Hidden.
            BuildDialogPanel(root);
            AllRewardsDisplayer rewards = BuildCratesPanel(ui.questsPannel.gameObject);
            // A two-way link: the crates panel holds the ad manager and the ad manager holds the
            // crates panel.
            AppodealManager ads = root.GetComponent<AppodealManager>();
            rewards.appodealManager = ads;
            ads.rewardsDisplayer = rewards;
        }

        /// <summary>A quest row prefab: QuestDisplayer (daily and plot rows) or StarQuestDisplayer.</summary>
        private GameObject BuildQuestRow(string name, bool daily)
        {
            GameObject row = EngineHost.CreatePrefab(name, typeof(RectTransform), typeof(Image));
            Image slider = Make.Image(row, "Slider");
            // fillAmount only affects an Image whose type is Filled, so without this line the
            // slider would not show progress.
            slider.type = Image.Type.Filled;
            Image reward = Make.Image(row, "RewardImage");
            Image highlight = Make.Hidden(row, "HighlightIfDone", typeof(Image)).GetComponent<Image>();
            Text questName = Make.Text(row, "QuestName");
            Text description = Make.Text(row, "QuestDescription");
            Text progress = Make.Text(row, "ProgressText");
            // Star rows return here with six references and never get the TargetImage or
            // StarReward children.
            if (!daily)
            {
                StarQuestDisplayer star = row.AddComponent<StarQuestDisplayer>();
                star.sliderImage = slider;
                star.rewardImage = reward;
                star.highlightIfDone = highlight;
                star.questName = questName;
                star.questDescription = description;
                star.progressText = progress;
                return row;
            }
            QuestDisplayer q = row.AddComponent<QuestDisplayer>();
            // TargetImage and StarReward exist only on daily and plot rows.
            q.targetImage = Make.Image(row, "TargetImage");
            q.sliderImage = slider;
            q.rewardImage = reward;
            q.highlightIfDone = highlight;
            q.questName = questName;
            q.questDescription = description;
            q.starReward = Make.Text(row, "StarReward");
            q.progressText = progress;
            return row;
        }

        /// <summary>The HUD's quest panel, slid in and out by its toggle; its Awake builds the rows.</summary>
        private QuestsControllerDisplayer BuildQuestsDrawer(GameObject hud)
        {
            Assets a = assets;
            GameObject panel = Make.Child(hud, "QuestsDrawer", typeof(RectTransform), typeof(Image), typeof(QuestsControllerDisplayer));
            QuestsControllerDisplayer d = panel.GetComponent<QuestsControllerDisplayer>();
            d.movementSpeed = 0.3f;
            // The start position below is -xLenght, so this one value is both the slide distance
            // and the hidden offset: 420 puts the drawer 420 units left.
            d.xLenght = 420;
            ((RectTransform)panel.transform).anchoredPosition = new Vector2(-d.xLenght, 0);   // slid out until the toggle shows it
            d.atlases = a.atlases;
            d.playerQuests = a.questsController;
            d.localization = a.localizationDictionary;
            d.questDisplayerPrefab = questRow;
            d.starQuestDisplayerPrefab = starQuestRow;
            d.linearQuestPrefab = plotQuestRow;
            // The rows are placed into this child container.
            d.container = Make.Child(panel, "Rows", typeof(RectTransform)).transform;
            d.notificaton = a.notificationEvent;
            d.rewards = a.rewardsStorage;
            d.commonHighlight = a.commonHighlight;
            d.rareHighlight = a.rareHighlight;
            d.epicHighlight = a.epicHighlight;
            d.legendaryHighlight = a.legendaryHighlight;
            d.defaultIconForQuests = a.defaultQuestIcon;
            return d;
        }

        /// <summary>The story's dialog panel: two portraits with their bubbles (hidden until a phrase shows them) and Continue.</summary>
        private void BuildDialogPanel(GameObject root)
        {
            Assets a = assets;
            // DialogPanelPath doubles as the child's name, so the constant and the created object
            // always agree.
            GameObject panel = Make.Child(root, DialogPanelPath, typeof(RectTransform), typeof(Image), typeof(DialogDisplayer));
            DialogDisplayer d = panel.GetComponent<DialogDisplayer>();
            d.plot = a.plotQuestsSO;
            d.localization = a.localizationDictionary;
            d.manSprite = a.manPortrait;
            d.womanSprite = a.womanPortrait;
            d.parrotSprite = a.parrotPortrait;
            d.jackSprite = a.jackPortrait;
            d.journalSprite = a.journalPortrait;
            // Both portraits and both bubbles start hidden; each portrait is a 200 by 300 Image
            // made by DialogPortrait.
            d.playerImage = DialogPortrait(panel, "PlayerImage");
            d.playerBubble = Make.Hidden(panel, "PlayerBubble", typeof(RectTransform), typeof(Image)).transform;
            d.playerText = Make.Text(d.playerBubble.gameObject, "PlayerText");
            d.otherSpeakerImage = DialogPortrait(panel, "OtherSpeakerImage");
            d.otherspeakerBubble = Make.Hidden(panel, "OtherSpeakerBubble", typeof(RectTransform), typeof(Image)).transform;
            d.otherSpeakerText = Make.Text(d.otherspeakerBubble.gameObject, "OtherSpeakerText");
            // Show and hide each take 0.5.
            d.ShowTime = 0.5f;
            d.HideTime = 0.5f;
            Make.Button(panel, "ContinueButton", d.OnContinueButtonPress);
        }

        private static Image DialogPortrait(GameObject panel, string name)
        {
            // A hidden Image child, resized just below to 200 by 300.
            GameObject go = Make.Hidden(panel, name, typeof(RectTransform), typeof(Image));
            ((RectTransform)go.transform).sizeDelta = new Vector2(200, 300);
            return go.GetComponent<Image>();
        }

        /// <summary>
        /// The crates screen: a slot per crate kind, the roulette's cells side by side, the open, ad and
        /// next buttons (the next one as AfterAdWached does it: spin, one button, interaction), the preview.
        /// </summary>
        private AllRewardsDisplayer BuildCratesPanel(GameObject questsPannel)
        {
            Assets a = assets;
            GameObject panel = Make.Child(questsPannel, "CratesPanel", typeof(RectTransform), typeof(AllRewardsDisplayer));
            AllRewardsDisplayer r = panel.GetComponent<AllRewardsDisplayer>();
            r.atlases = a.atlases;
            r.plotQuestsSO = a.plotQuestsSO;
            r.itemsStorage = a.itemsStorage;
            // shinigPrefab receives the Shining prefab whose Image was given shiningSprite in
            // AddQuestsPanels.
            r.shinigPrefab = shining;

            GameObject slots = Make.Child(panel, "Crates", typeof(RectTransform));
            r.rewardsContainer = slots.transform;
            // Creates Crate0 to Crate3 under Crates; each RewardDisplayer uses its slot's own
            // Image as the background.
            for (int i = 0; i < CrateSlots; i++)
            {
                GameObject slot = Make.Child(slots, "Crate" + i, typeof(RectTransform), typeof(Image), typeof(RewardDisplayer));
                RewardDisplayer d = slot.GetComponent<RewardDisplayer>();
                d.backgroundImage = slot.GetComponent<Image>();
                d.mainImage = Make.Image(slot, "MainImage");
                d.countText = Make.Text(slot, "Count");
                d.highlightTransform = Make.Hidden(slot, "Highlight", typeof(Image)).transform;
            }

            GameObject roulette = Make.Child(panel, "Roulette", typeof(RectTransform));
            r.rouletteItemsContainer = roulette.transform;
            for (int i = 0; i < RouletteCells; i++)
            {
                // Cell0 to Cell4 are placed side by side under Roulette, each with an item image
                // and a count.
                GameObject cell = Make.Child(roulette, "Cell" + i, typeof(RectTransform), typeof(ItemInRewardDisplayer));
                ((RectTransform)cell.transform).anchoredPosition = new Vector2(i * RouletteCellWidth, 0);
                ItemInRewardDisplayer c = cell.GetComponent<ItemInRewardDisplayer>();
                c.ItemImage = Make.Image(cell, "ItemImage");
                c.countText = Make.Text(cell, "Count");
            }

            r.openCrateButton = Make.Button(panel, "OpenButton", r.Spin);
            r.openWithAdButton = Make.Button(panel, "OpenWithAdButton", r.OnWatchWithAdButtonClick);
            // The next button's three handlers are passed in this order: Spin, then
            // ActivateOneButton, then SetButtonsInteraction.
            r.openNextButton = Make.Button(panel, "OpenNextButton", r.Spin, r.ActivateOneButton, r.SetButtonsInteraction);
            // Only the open button starts visible; the ad and next buttons start inactive.
            r.openWithAdButton.gameObject.SetActive(false);
            r.openNextButton.gameObject.SetActive(false);

            GameObject info = Make.Child(panel, "CrateInfo", typeof(RectTransform), typeof(CanvasGroup), typeof(ItemsInCrateDisplayer));
            // One statement both stores the preview component in r.itemsInCrateDisplayer and keeps
            // it as p for the assignments below.
            ItemsInCrateDisplayer p = r.itemsInCrateDisplayer = info.GetComponent<ItemsInCrateDisplayer>();
            p.canvasGroup = info.GetComponent<CanvasGroup>();
            // Each rarity name gets a value and a colour, assigned in pairs from legendary down to
            // common.
            p.legendaryValue = 10;
            p.epicValue = 20;
            p.rareValue = 30;
            p.commonValue = 101;
            p.legendaryColor = new Color(1f, 0.6f, 0f);
            p.epicColor = new Color(0.6f, 0.2f, 0.9f);
            p.rareColor = new Color(0.2f, 0.4f, 1f);
            p.commonColor = Color.white;
            p.crateNameText = Make.Text(info, "CrateName");
            p.crateDescriptionText = Make.Text(info, "CrateDescription");
            p.itemsTextsContainer = Make.Child(info, "Items", typeof(RectTransform)).transform;
            // crateItemText is the prefab built at the start of AddQuestsPanels.
            p.textPrefab = crateItemText;
            p.rewardsStorage = a.rewardsStorage;
            p.items = a.itemsStorage;
            p.localization = a.localizationDictionary;
            return r;
        }
    }
}
