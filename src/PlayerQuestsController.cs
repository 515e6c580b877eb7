/*
 * Keeps the player's daily quest slots (three when first created) and a separate star-points slot,
 * advancing them from gameplay events and saving them to PlayerPrefs. Awake subscribes OnEventCall
 * to build, inventory and enemy-death events, then LoadData restores saved slots or fills fresh
 * ones from QuestStorage. Each event adds its value to every quest of the event's kind whose key
 * matches. Claiming a finished quest through GetRewardOfSpecificQuest grants a reward chest and
 * star points, then rolls a replacement less than five levels from the player's level.
 * OnQuestChangeEvent tells listeners to redraw after such changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
[Serializable]
public class PlayerQuestsController : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key for the JSON that SaveQuests writes and LoadData reads.
    /// </summary>
    private string saveKey = "QuestsData";
    /// <summary>
    /// Raised through OnAnyQuestChange after event progress and after a reward claim.
    /// </summary>
    public event EventHandler OnQuestChangeEvent;

    public QuestStorage questStorage;
    public RewardsStorage rewardsStorage;

    /// <summary>
    /// LoadData puts this controller on the asset, so other objects can reach it there.
    /// </summary>
    public PlayerQuestsScriptableObject questsController;

    /// <summary>
    /// Daily quest slots. LoadData and InitQuests replace the whole list, and a slot is removed
    /// when a claim finds no replacement quest.
    /// </summary>
    public List<QuestController> quests;

    /// <summary>
    /// Separate slot for a StarPointsQuest. Its progress is the sum of the star points of quests
    /// claimed since the slot was last cleared.
    /// </summary>
    public QuestController starQuest;

    public Inventory inventory;

    public PlayerManager playerManager;

    public RestorableObjects restorableObjects;

    private PlayerRewards playerRewards;
    private DateTime currentTime = DateTime.MinValue;
    private DateTime lastTime = DateTime.MinValue;
    private string ulrStr = GameManager.webAddress;

    /// <summary>
    /// Number of slots InitQuests creates, and the cap that AddNewDailyQuest fills up to.
    /// </summary>
    private const int QuestsCount = 3;
    private Coroutine getCurrentTimeCoroutine;
    private Coroutine getLastTimeCoroutine;

    private const int cooldown = 60;
    private int currentCooldown;
    private PlayerTechnologies technologies;
    public PlotController plotController;
    private void Awake()
    {
        GetComponent<PlayerTechnologies>().onBuildEvent += OnEventCall;

        // PlotController must be on the same GameObject, because CheckReadyOrLearnedBuilds reads
        // its restorableObjects.
        plotController = GetComponent<PlotController>();
        restorableObjects = plotController.restorableObjects;

        technologies = GetComponent<PlayerTechnologies>();
        playerRewards = GetComponent<PlayerRewards>();

        // inventory is an inspector reference, so it has to be assigned before Awake runs.
        inventory.questEvent += OnEventCall;
        PlayerAnimationsEvents[] animations = GetComponentsInChildren<PlayerAnimationsEvents>();

        foreach (var item in animations)
        {
            // Every child animation component reports kills, so a kill from any of them advances
            // kill quests.
            item.OnEnemyDeadEvent += OnEventCall;
        }
        // LoadData needs questStorage and questsController assigned, and a PlayerManager on this
        // GameObject when a saved quest is missing.
        LoadData();
    }

    private void Start()
    {
    }

    /// <summary>
    /// Shared handler for every quest event. questType picks the quest kind, and each case casts
    /// args to the matching subclass to read its key, so the sender must pair questType with the
    /// right args class.
    /// </summary>
    public void OnEventCall(object sender, EventArgs args)
    {
        var questArgs = args as QuestEventArgs;
        switch (questArgs.questType)
        {
            case QuestType.Collect:
                {
                    var collectArgs = questArgs as CollectQuestEventArgs;

                    // GetType is compared exactly, so only CollectQuest itself matches and not any
                    // subclass. The loop advances every matching slot, not only the first one.
                    var foundQuests = quests.Where(quest => quest.quest.GetType() == typeof(CollectQuest)).ToList();

                    // Returning here also skips OnAnyQuestChange, so no change event fires when no
                    // quest of this kind is held.
                    if (foundQuests == null || foundQuests.Count == 0)
                    {
                        return;
                    }

                    for (int i = 0; i < foundQuests.Count; i++)
                    {
                        var reallyFoundQuest = foundQuests[i].quest as CollectQuest;

                        if (reallyFoundQuest.itemID == collectArgs.itemID)
                        {
                            // Example: progress 3 plus value 2 reaches countToDo 5, so the
                            // completion notice is raised. Progress is not capped at countToDo.
                            foundQuests[i].progress += collectArgs.value;
                            if (foundQuests[i].progress >= reallyFoundQuest.countToDo)
                            {
                                foundQuests[i].CheckChanges();
                                inventory.notificationEvent.Raise(NotificationType.CompleteQuest);
                            }
                        }
                    }
                }
                break;
            case QuestType.Kill:
                {
                    // Kill quests match on enemy type alone.
                    var killArgs = questArgs as KillQuestEventArgs;

                    var foundQuests = quests.Where(quest => quest.quest.GetType() == typeof(KillQuest)).ToList();

                    if (foundQuests == null || foundQuests.Count == 0)
                    {
                        return;
                    }

                    for (int i = 0; i < foundQuests.Count; i++)
                    {
                        var reallyFoundQuest = foundQuests[i].quest as KillQuest;

                        if (reallyFoundQuest.enemy == killArgs.enemyType)
                        {
                            foundQuests[i].progress += killArgs.value;
                            if (foundQuests[i].progress >= reallyFoundQuest.countToDo)
                            {
                                foundQuests[i].CheckChanges();
                                inventory.notificationEvent.Raise(NotificationType.CompleteQuest);
                            }
                        }
                    }
                }
                break;
            case QuestType.Craft:
                {
                    var craftArgs = questArgs as CraftQuestEventArgs;

                    var foundQuests = quests.Where(quest => quest.quest.GetType() == typeof(CraftQuest)).ToList();

                    if (foundQuests == null || foundQuests.Count == 0)
                    {
                        return;
                    }

                    for (int i = 0; i < foundQuests.Count; i++)
                    {
                        var reallyFoundQuest = foundQuests[i].quest as CraftQuest;

                        if (reallyFoundQuest.itemID == craftArgs.itemID)
                        {
                            foundQuests[i].progress += craftArgs.value;
                            if (foundQuests[i].progress >= reallyFoundQuest.countToDo)
                            {
                                foundQuests[i].CheckChanges();
                                inventory.notificationEvent.Raise(NotificationType.CompleteQuest);
                            }
                        }
                    }
                }
                break;
            case QuestType.Learn:
                {

                    // Learn and Build events share TechQuestEventArgs, so questType alone decides
                    // which quest kind advances.
                    var learnArgs = questArgs as TechQuestEventArgs;

                    var foundQuests = quests.Where(quest => quest.quest.GetType() == typeof(LearnTechnologyQuest)).ToList();

                    if (foundQuests == null || foundQuests.Count == 0)
                    {
                        return;
                    }


                    for (int i = 0; i < foundQuests.Count; i++)
                    {
                        var reallyFoundQuest = foundQuests[i].quest as LearnTechnologyQuest;
                        if (reallyFoundQuest.technologyID == learnArgs.techID)
                        {
                            foundQuests[i].progress += learnArgs.value;
                            if (foundQuests[i].progress >= reallyFoundQuest.countToDo)
                            {
                                foundQuests[i].CheckChanges();
                                inventory.notificationEvent.Raise(NotificationType.CompleteQuest);
                            }
                        }
                    }
                }
                break;
            case QuestType.Build:
                {
                    var buildArgs = questArgs as TechQuestEventArgs;

                    var foundQuests = quests.Where(quest => quest.quest.GetType() == typeof(BuildTechnologyQuest)).ToList();

                    if (foundQuests == null || foundQuests.Count == 0)
                    {
                        return;
                    }


                    for (int i = 0; i < foundQuests.Count; i++)
                    {
                        var reallyFoundQuest = foundQuests[i].quest as BuildTechnologyQuest;
                        if (reallyFoundQuest.technologyID == buildArgs.techID)
                        {
                            foundQuests[i].progress += buildArgs.value;
                            if (foundQuests[i].progress >= reallyFoundQuest.countToDo)
                            {
                                foundQuests[i].CheckChanges();
                                inventory.notificationEvent.Raise(NotificationType.CompleteQuest);
                            }
                        }
                    }
                }
                break;
            case QuestType.Restore:
                {
                    var restoreArgs = questArgs as RestoreObjectQuestEventArgs;

                    var foundQuests = quests.Where(quest => quest.quest.GetType() == typeof(RestoreObjectQuest)).ToList();

                    if (foundQuests == null || foundQuests.Count == 0)
                    {
                        return;
                    }

                    for (int i = 0; i < foundQuests.Count; i++)
                    {
                        var reallyFoundQuest = foundQuests[i].quest as RestoreObjectQuest;
                        // Object names are compared by exact, case-sensitive string equality.
                        if (reallyFoundQuest.objectToRestore == restoreArgs.ObjectName)
                        {
                            foundQuests[i].progress += restoreArgs.value;
                            if (foundQuests[i].progress >= reallyFoundQuest.countToDo)
                            {
                                foundQuests[i].CheckChanges();
                                inventory.notificationEvent.Raise(NotificationType.CompleteQuest);
                            }
                        }
                    }
                }
                break;
            case QuestType.OpenCrate:
                {
                    // OpenCrate reads only the base args, so every open-crate quest gains the
                    // value.
                    var foundQuests = quests.Where(quest => quest.quest.GetType() == typeof(OpenCrateQuest)).ToList();

                    if (foundQuests == null || foundQuests.Count == 0)
                    {
                        return;
                    }

                    for (int i = 0; i < foundQuests.Count; i++)
                    {
                        var reallyFoundQuest = foundQuests[i].quest as OpenCrateQuest;

                        foundQuests[i].progress += questArgs.value;
                        if (foundQuests[i].progress >= reallyFoundQuest.countToDo)
                        {
                            foundQuests[i].CheckChanges();
                            inventory.notificationEvent.Raise(NotificationType.CompleteQuest);
                        }
                    }
                }
                break;
        }
        // Reached after any case that found quests of its kind, even if none matched the key, and
        // for quest types with no case here.
        OnAnyQuestChange();
    }

    /// <summary>
    /// Completes quests whose goal current state already meets. A learn quest completes when its
    /// technology is learned, built or being built, a build quest when it is built, and a restore
    /// quest when that object's build is done. CompleteQuest only sets progress, so no notice or
    /// change event is raised here.
    /// </summary>
    public void CheckReadyOrLearnedBuilds()
    {
        for (int i = 0; i < quests.Count; i++)
        {
            var quest = quests[i];
            if (quest.quest.GetType() == typeof(LearnTechnologyQuest))
            {
                var technologyID = (quest.quest as LearnTechnologyQuest).technologyID;
                if (technologies.DoYouHaveThisLearning(technologyID) || technologies.DoYouHaveThisBuilding(technologyID) || technologies.BuildingInProgress(technologyID))
                {
                    quest.CompleteQuest();
                    Debug.Log("You know what");
                }
            }
            else if (quest.quest.GetType() == typeof(BuildTechnologyQuest))
            {
                if (technologies.DoYouHaveThisBuilding((quest.quest as BuildTechnologyQuest).technologyID))
                {
                    quest.CompleteQuest();
                }
            }
            else if (quest.quest.GetType() == typeof(RestoreObjectQuest))
            {
                if (restorableObjects.IsBuildDone((quest.quest as RestoreObjectQuest).objectToRestore))
                {
                    quest.CompleteQuest();
                }
            }
        }
    }

    public void OnAnyQuestChange()
    {
        if (OnQuestChangeEvent != null)
        {
            OnQuestChangeEvent(this, new EventArgs());
        }
    }

    /// <summary>
    /// Stores each slot and the star slot as a questID plus the QuestController's own JSON, all
    /// wrapped in one AllQuestControllersData string under saveKey.
    /// </summary>
    public void SaveQuests()
    {
        // Does nothing until LoadData or InitQuests has set up both the daily slots and the star
        // slot.
        if (quests == null || starQuest == null)
        {
            return;
        }
        AllQuestControllersData data = new AllQuestControllersData();
        data.questsData = new List<QuestControllerData>();
        data.googleID = "10";

        for (int i = 0; i < quests.Count; i++)
        {
            QuestControllerData questData = new QuestControllerData();
            questData.questID = quests[i].quest.questID;
            // LoadData uses only the progress from this JSON. It replaces the quest with the
            // storage entry for the saved questID.
            questData.questControllerData = JsonUtility.ToJson(quests[i]);
            data.questsData.Add(questData);
        }


        QuestControllerData starQuestData = new QuestControllerData();
        starQuestData.questID = starQuest.quest.questID;
        starQuestData.questControllerData = JsonUtility.ToJson(starQuest);
        data.starQuest = starQuestData;

        PlayerPrefs.SetString(saveKey, JsonUtility.ToJson(data));
    }
    /// <summary>
    /// With a saved string, rebuilds slots from it. Without one, fills three new slots from
    /// storage. Either way, it ends by registering this controller on questsController.
    /// </summary>
    public void LoadData()
    {
        string json = PlayerPrefs.GetString(saveKey, string.Empty);
        AllQuestControllersData allQuestsData = JsonUtility.FromJson<AllQuestControllersData>(json);

        if (json != string.Empty)
        {
            // Reloading storage creates new Quest objects, and the slots below point into that
            // fresh list.
            questStorage.LoadData();

            quests = new List<QuestController>();

            for (int i = 0; i < allQuestsData.questsData.Count; i++)
            {
                quests.Add(new QuestController());
                quests[i] = JsonUtility.FromJson<QuestController>(allQuestsData.questsData[i].questControllerData);

                var foundQuest = questStorage.quests.FirstOrDefault(q => q.questID == allQuestsData.questsData[i].questID);
                // A saved questID that storage no longer has is replaced by a random daily quest
                // within level range. The candidate must not already be held by any slot in the
                // list so far. Example: at player level 10, quest levels 6 to 14 qualify.
                if (foundQuest == null)
                {
                    var playerLevel = this.GetComponent<PlayerManager>().currentPlayerStats.playerCurrentLevel;
                    var availableQuests = questStorage.quests.Where(q => q.GetType() != typeof(StarPointsQuest)
                                                            && this.quests.TrueForAll(someController => someController.QuestID != q.questID)
                                                            && q.level < playerLevel + 5
                                                            && q.level > playerLevel - 5).ToList();

                    // The int overload of Random.Range excludes its upper bound, so it yields an
                    // index from 0 to Count-1.
                    quests[i].quest = availableQuests[UnityEngine.Random.Range(0, availableQuests.Count)];
                }
                else
                {
                    quests[i].quest = foundQuest;
                }
            }

            starQuest = JsonUtility.FromJson<QuestController>(allQuestsData.starQuest.questControllerData);
            // The saved star quest is kept only if it still exists and is still a StarPointsQuest.
            // Otherwise the first StarPointsQuest in storage is used, or null if there is none.
            var foundStarQuest = questStorage.quests.FirstOrDefault(q => q.questID == allQuestsData.starQuest.questID && q.GetType() == typeof(StarPointsQuest));
            if (foundStarQuest == null)
            {
                starQuest.quest = questStorage.quests.FirstOrDefault(q => q.GetType() == typeof(StarPointsQuest));
            }
            else
            {
                starQuest.quest = foundStarQuest;
            }
        }
        else
        {
            // InitQuests must run first so that there are empty slots to fill.
            InitQuests();

            questStorage.LoadData();

            for (int i = 0; i < quests.Count; i++)
            {
                // Fresh slots take storage entries by index. The first QuestsCount stored quests
                // become the starting quests, whatever their kind or level.
                quests[i].quest = questStorage.quests[i];
            }

            // The second reload gives the star slot a Quest object separate from the ones just
            // placed in the daily slots.
            questStorage.LoadData();

            starQuest.quest = questStorage.quests.FirstOrDefault(q => q.GetType() == typeof(StarPointsQuest));
        }
        questsController.playerQuests = this;
    }
    /// <summary>
    /// Replaces every slot with an empty controller whose quest is null and progress is 0. The
    /// caller fills them afterwards.
    /// </summary>
    public void InitQuests()
    {
        quests = new List<QuestController>();

        for (int i = 0; i < QuestsCount; i++)
        {
            quests.Add(new QuestController());
        }
        starQuest = new QuestController();

    }
    /// <summary>
    /// Claims a finished quest and ignores unfinished ones. It adds the quest's star points to the
    /// star slot and one chest of its rewardID to the player. It then rerolls the star quest, or
    /// refills this daily slot.
    /// </summary>
    public void GetRewardOfSpecificQuest(QuestController quest)
    {
        if (!quest.IsDone)
        {
            return;
        }

        // Points are added even when the claimed quest is the star quest itself. UpdateStarQuest
        // then clears that slot's progress.
        starQuest.progress += quest.quest.starPoints;

        playerRewards.AddReward(quest.quest.rewardID);

        var isStarQuest = quest.quest.GetType() == typeof(StarPointsQuest);
        if (isStarQuest)
        {
            UpdateStarQuest();
        }
        else
        {
            var playerLevel = this.GetComponent<PlayerManager>().currentPlayerStats.playerCurrentLevel;
            // The star-type test equals isStarQuest, which is false here, so only daily quests
            // remain. The list is built before ClearQuest, so the claimed quest is still excluded
            // and cannot be rolled again.
            var availableQuests = questStorage.quests.Where(q => (q.GetType() == typeof(StarPointsQuest)) == isStarQuest
                                                    && this.quests.TrueForAll(someController => someController.quest.questID != q.questID)
                                                    && q.level < playerLevel + 5
                                                    && q.level > playerLevel - 5).ToList();

            // Progress resets to 0 together with the new quest; with no quest left to roll, the
            // slot is dropped.
            quest.ClearQuest();
            if (availableQuests.Count > 0)
                quest.quest = availableQuests[UnityEngine.Random.Range(0, availableQuests.Count)];
            else
                this.quests.Remove(quest);
        }
        // Rechecks current state, so a newly rolled learn, build or restore quest whose goal is
        // already met completes at once.
        CheckReadyOrLearnedBuilds();
        OnAnyQuestChange();
    }
    /// <summary>
    /// Adds one slot only when fewer than QuestsCount exist. The slot gets a random daily quest
    /// within level range that no slot holds.
    /// </summary>
    public void AddNewDailyQuest()
    {
        if (quests.Count >= QuestsCount)
        {
            return;
        }

        var playerLevel = this.GetComponent<PlayerManager>().currentPlayerStats.playerCurrentLevel;

        questStorage.LoadData();
        var allQuests = questStorage.quests.Where(q => q.GetType() != typeof(StarPointsQuest)
                              && quests.TrueForAll(someController => someController.quest.questID != q.questID)
                              && q.level < playerLevel + 5
                              && q.level > playerLevel - 5).ToList();

        QuestController quest = new QuestController();
        quest.quest = allQuests[UnityEngine.Random.Range(0, allQuests.Count)];

        quests.Add(quest);

        // While slots are still below QuestsCount, each call starts another TimerToGetQuest
        // coroutine.
        if (quests.Count < QuestsCount)
        {
            StartCoroutine(TimerToGetQuest());
        }
    }

    /// <summary>
    /// Rerolls a slot in place and resets its progress; quests in other slots and the current one
    /// are excluded. With no other quest to roll, the slot keeps its quest.
    /// </summary>
    public void ChangeQuest(QuestController quest)
    {
        var playerLevel = this.GetComponent<PlayerManager>().currentPlayerStats.playerCurrentLevel;

        questStorage.LoadData();

        var allQuests = questStorage.quests.Where(q => q.GetType() != typeof(StarPointsQuest)
                                                            && quests.TrueForAll(someController => someController.quest.questID != q.questID)
                                                            && q.level < playerLevel + 5
                                                            && q.level > playerLevel - 5).ToList();
        // This check comes before ClearQuest, so a reroll with no candidates leaves the slot and
        // its progress untouched.
        if (allQuests.Count == 0) return;

        quest.ClearQuest();
        quest.quest = allQuests[UnityEngine.Random.Range(0, allQuests.Count)];
    }

    /// <summary>
    /// Rerolls the star slot from every StarPointsQuest in storage, with no level filter, and
    /// resets its progress. Only daily-slot IDs are excluded, so the current star quest can be
    /// picked again.
    /// </summary>
    public void UpdateStarQuest()
    {
        questStorage.LoadData();

        var allQuests = questStorage.quests.Where((q) => q.GetType() == typeof(StarPointsQuest)
                              && quests.TrueForAll(someController => someController.quest.questID != q.questID)).ToList();

        starQuest.ClearQuest();
        starQuest.quest = allQuests[UnityEngine.Random.Range(0, allQuests.Count)];
    }

    private void OnApplicationPausea(bool pause)
    {
    }

    public void OnDestroy()
    {
    }
    private void OnDisable()
    {
    }

    /// <summary>
    /// Yields a one-second wait forever. It runs until it is stopped or the GameObject is
    /// deactivated or destroyed.
    /// </summary>
    public IEnumerator TimerToGetQuest()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
        }
    }
    public void OnApplicationPause(bool pause)
    {

    }
}
