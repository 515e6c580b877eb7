/*
 * Builds the quest panel. It waits until the player's quest data and star quest exist, then
 * creates one row for the star quest, one for the current plot quest and one for each regular
 * quest. Each row's callbacks are wired to the sprite, localization and reward lookups on this
 * component. After building, it listens to quest-change events from both the quest list and the
 * plot controller and redraws the rows. Awake registers this component on the shared quest asset
 * and starts the build, and OnParrotClick slides the panel in and out.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class QuestsControllerDisplayer : MonoBehaviour
{
    public float movementSpeed;
    public float xLenght = 0;
    public SpriteAtlasContainer atlases;
    public PlayerQuestsScriptableObject playerQuests;
    public LocalizationDictionary localization;
    public GameObject questDisplayerPrefab;
    public GameObject starQuestDisplayerPrefab;
    public GameObject linearQuestPrefab;
    public Transform container;
    public NotificationEvent notificaton;
    public RewardsStorage rewards; 
    /// <summary>
    /// These highlight frames are picked by the reward's chest rarity in GetReadyHighlight.
    /// </summary>
    public Sprite commonHighlight; 
    public Sprite rareHighlight; 
    public Sprite epicHighlight; 
    public Sprite legendaryHighlight;
    /// <summary>
    /// This icon is the fallback for every sprite lookup that finds nothing and for unknown chest
    /// types.
    /// </summary>
    public Sprite defaultIconForQuests;
    List<QuestDisplayer> displayers;
    StarQuestDisplayer starQuestDisplayer;
    QuestDisplayer plotQuestDisplayer;
    bool isDisplayed = false;
    PlotController plotController;

    private void Awake()
    {
        playerQuests.displayer = this;        
        // Awake cannot wait, so the build is deferred to a coroutine that polls for the quest
        // data.
        StartCoroutine(SetPannel());
    }

    public void OnEnable()
    {
        // When the story has no current quest, the plot row is destroyed. Later null checks then
        // see it as null through Unity's destroyed-object equality.
        if(plotQuestDisplayer != null && plotQuestDisplayer.quest.quest == null)
        {
            Destroy(plotQuestDisplayer.gameObject);
        }
    }

    public void SetQuests()
    {        
        // Each call creates another full set of rows and subscribes OnQuestChange again.
        // ClearDisplays removes the rows but not the subscriptions.
        StartCoroutine(SetPannel());
    }

    public IEnumerator SetPannel()
    {
        // Polls every 0.1 s, and no row is built until both the player quests object and its star
        // quest are set.
        while (playerQuests.playerQuests == null || playerQuests.playerQuests.starQuest.quest == null)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // One frame more, so that PlotController.Start has loaded the plot quest the row binds to.
        yield return null;

        plotController = playerQuests.playerQuests.GetComponent<PlotController>();
        starQuestDisplayer = Instantiate(starQuestDisplayerPrefab, container).GetComponent<StarQuestDisplayer>();
        starQuestDisplayer.quest = playerQuests.playerQuests.starQuest;
        // The row asks this component for sprites, names and rewards through these callbacks
        // instead of holding the lookups itself.
        starQuestDisplayer.getSpriteEvent += GetItemSprite;
        starQuestDisplayer.getRewardEvent += GetReward;
        starQuestDisplayer.getBoxSpriteEvent += GetBoxSprite;
        starQuestDisplayer.getHighlightSpriteEvent += GetReadyHighlight;
        starQuestDisplayer.getlocalizedName += GetLocalizedQuestName;
        starQuestDisplayer.getlocalizedDesc += GetLocalizedQuestDescription;
        starQuestDisplayer.DisplayQuest();
        plotQuestDisplayer = Instantiate(linearQuestPrefab, container).GetComponent<QuestDisplayer>();
        plotQuestDisplayer.quest = plotController.currentQuest;
        plotQuestDisplayer.getItemSpriteEvent += GetItemSprite;
        // Unlike the other rows, the plot row claims its reward through the plot controller.
        plotQuestDisplayer.getRewardEvent += GetPlotReward;
        plotQuestDisplayer.getEnemySpriteEvent += GetEnemySprite;
        plotQuestDisplayer.getBoxSpriteEvent += GetBoxSprite;
        plotQuestDisplayer.getlocalizedName += GetLocalizedQuestName;
        plotQuestDisplayer.getlocalizedDesc += GetLocalizedQuestDescription;
        plotQuestDisplayer.getBuildSpriteEvent += GetBuildSprite;
        plotQuestDisplayer.getHighlightSpriteEvent += GetReadyHighlight;
        plotQuestDisplayer.DisplayQuest();
        displayers = new List<QuestDisplayer>();
        // Row i shows quests[i]. The rows are kept in a list so that OnQuestChange can redraw
        // them.
        for (int i = 0; i < playerQuests.playerQuests.quests.Count; i++)
        {
            displayers.Add(Instantiate(questDisplayerPrefab, container).GetComponent<QuestDisplayer>());
            displayers[i].quest = playerQuests.playerQuests.quests[i];
            displayers[i].getItemSpriteEvent += GetItemSprite;
            displayers[i].getEnemySpriteEvent += GetEnemySprite;
            displayers[i].getBoxSpriteEvent += GetBoxSprite;
            displayers[i].getBuildSpriteEvent += GetBuildSprite;
            displayers[i].getHighlightSpriteEvent += GetReadyHighlight;
            displayers[i].getlocalizedName += GetLocalizedQuestName;
            displayers[i].getlocalizedDesc += GetLocalizedQuestDescription;
            displayers[i].getRewardEvent += GetReward;
            displayers[i].DisplayQuest();
        }
        // Sizes the new rows immediately instead of waiting for the layout pass at the end of the
        // frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(container as RectTransform);
                
        // These subscriptions come last, so no change event reaches OnQuestChange before the list
        // and both special rows exist.
        playerQuests.playerQuests.OnQuestChangeEvent += OnQuestChange;
        plotController.OnQuestChangeEvent += OnQuestChange;        
    }

    public void ClearDisplays()
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed during the loop
        // and every child is visited.
        for (int i = 0; i < container.childCount; i++)
        {
            Destroy(container.GetChild(i).gameObject);
        }
    }

    public void OnParrotClick()
    {
        // The first click moves the panel to x 0 and sets the flag. The next click moves it to
        // -xLenght, so with xLenght 300 it goes to -300.
        float x = isDisplayed ? -xLenght : 0;
        (transform as RectTransform).DOAnchorPosX(x, movementSpeed);
        isDisplayed = !isDisplayed;
    }

    public Sprite GetItemSprite(int id)
    {
        Sprite sprite = atlases.GetItemSpriteById(id);
        return sprite == null ? defaultIconForQuests : sprite;
    }

    public Sprite GetEnemySprite(string enemyName)
    {
        Sprite sprite = atlases.GetEnemySprite(enemyName);
        return sprite == null ? defaultIconForQuests : sprite;
    }

    public Sprite GetBoxSprite(int id)
    {
        // ID 101 always gets the default icon without asking the atlas.
        if (id == 101)
        {
            return defaultIconForQuests;
        }
        Sprite sprite = atlases.GetBoxSprite(id);
        return sprite == null ? defaultIconForQuests : sprite;        
    }

    public Sprite GetBuildSprite(int id)
    {
        Sprite sprite = atlases.GetTechnologySpriteById(id);
        return sprite == null ? defaultIconForQuests : sprite;
        
    }
    
    public Sprite GetReadyHighlight(int id)
    {
        // The chest type of the first reward with this id picks the frame, and any unlisted type
        // falls back to the default icon.
        var reward = rewards.rewards.FirstOrDefault(r => r.id == id);
        switch (reward.chest)
        {
            case RewardChestType.CommonBox:
                return commonHighlight;
            case RewardChestType.RareBox:
                return rareHighlight;
            case RewardChestType.EpicBox:
                return epicHighlight;
            case RewardChestType.LegendaryBox:
                return legendaryHighlight;
            default:
                return defaultIconForQuests;
        }
    }

    public string GetLocalizedQuestName(string name)
    {
        // Missing keys show the fixed fallback text passed in here, and the description lookup
        // below does the same.
        return localization.GetLocalizedValueName(name, "not localized");
    }
    public string GetLocalizedQuestDescription(string name)
    {
        return localization.GetLocalizedValueDescription(name, "not localized");
    }
    
    /// <summary>
    /// Any quest change redraws every displayer, not only the one that changed; rows that removed
    /// themselves are dropped from the list first.
    /// </summary>
    public void OnQuestChange(object sender, EventArgs args)
    {
        displayers.RemoveAll(displayer => displayer == null);
        for (int i = 0; i < displayers.Count; i++)
        {
            displayers[i].DisplayQuest();
        }
        starQuestDisplayer.DisplayQuest();
        // The plot row is gone once the story has no quest.
        if (plotQuestDisplayer != null)
            plotQuestDisplayer.DisplayQuest();
    }

    public void GetReward(object sender, EventArgs args)
    {
        // The type is compared exactly, so only a sender whose runtime type is QuestDisplayer
        // takes this branch. Every other sender is treated as a StarQuestDisplayer.
        if (sender.GetType() == typeof(QuestDisplayer))
        {
            var displayer = sender as QuestDisplayer;
            playerQuests.playerQuests.GetRewardOfSpecificQuest(displayer.quest);
        }
        else
        {
            var starDisplayer = sender as StarQuestDisplayer;
            playerQuests.playerQuests.GetRewardOfSpecificQuest(starDisplayer.quest);
        }
    }

    public void GetPlotReward(object sender, EventArgs args)
    {
        // The plot and star rows are redrawn immediately here, while the other rows wait for a
        // change event.
        plotController.GetReward();
        plotQuestDisplayer.DisplayQuest();
        starQuestDisplayer.DisplayQuest();
    }

    public void DisplayRewardProgress()
    {

    }
}
