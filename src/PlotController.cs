/*
 * Tracks a single current plot quest, advances it from gameplay events, and steps through the
 * ordered quest list in plotStorage. Awake subscribes OnEventCall to technology builds, inventory
 * quest events and enemy-death animation events. Start then loads saved state, completes quests
 * the player has already satisfied, and notifies listeners. OnEventCall matches event args against
 * the current quest's concrete type and target, adds progress, and calls CheckChanges once
 * countToDo is reached. GetReward pays stars and the reward, shows a dialog, and swaps in the next
 * quest from the list. Most paths finish by raising OnQuestChangeEvent so listeners can refresh.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
/// <summary>
/// Signature of the showDialog event; the Dialog passed on can be null when a FirstOrDefault lookup
/// finds no match.
/// </summary>
public delegate void PlayDialogDelegate(Dialog dialog);
public class PlotController : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key that LoadData reads an AllQuestControllersData JSON string from.
    /// </summary>
    public static string SaveKey = "QuestsData";
    /// <summary>
    /// Holds the active quest and its progress; LoadData may replace this whole object with one
    /// deserialized from the save.
    /// </summary>
    public QuestController currentQuest;
    /// <summary>
    /// The list order is the plot order: quests[0] is the first quest, and GetReward moves to the
    /// following index.
    /// </summary>
    public QuestStorage plotStorage;
    public RestorableObjects restorableObjects;
    public PlotQuestsSO plotQuestsSO;
    public RewardsStorage rewardsStorage;
    public DialogsStorage dialogs;
    public Inventory inventory;
    public PlayerTechnologies technologies;
    public event System.EventHandler OnQuestChangeEvent;

    /// <summary>
    /// Raised only through ShowDialog; with no subscribers, dialogs are dropped.
    /// </summary>
    public event PlayDialogDelegate showDialog;
    PlayerQuestsController playerQuestsController;
    PlayerRewards playerRewards;

    /// <summary>
    /// The PlayerTechnologies, PlayerQuestsController and PlayerRewards components are read from
    /// this same GameObject; GetComponent returns null if one is absent.
    /// </summary>
    void Awake()
    {
        GetComponent<PlayerTechnologies>().onBuildEvent += OnEventCall;

        playerQuestsController = GetComponent<PlayerQuestsController>();
        playerRewards = GetComponent<PlayerRewards>();

        inventory.questEvent += OnEventCall;

        // Every PlayerAnimationsEvents in the children reports enemy deaths, so kill progress
        // comes from all of them.
        PlayerAnimationsEvents[] playerAnimationsEvents = GetComponentsInChildren<PlayerAnimationsEvents>();

        foreach (var animationsEvents in playerAnimationsEvents)
        {
            animationsEvents.OnEnemyDeadEvent += OnEventCall;
        }

        // Registers this instance on the shared asset so objects that only hold the asset can
        // reach the controller.
        plotQuestsSO.plotController = this;
    }
    private void Start()
    {
        //check if there is save for quest if there is - load
        LoadData();

        //when quest data loading - we must check state of this quest targets
        //because player can already have done it before,
        //for example there can be quest "build workbench" and
        //player was can build it yesterday
        //we need to check this
        //and call completing state of quest
        CheckQuestIsDone();

        // Listeners get one refresh after loading, even if no quest changed.
        OnAnyQuestChange();
    }

    //dunamic event 
    //listens everything, need to validate value for current quest
    //and increase progress toward its target
    public void OnEventCall(object sender, System.EventArgs args)
    {
        // No active quest, for example after the last plot quest was cleared, so events are
        // ignored.
        if (currentQuest.quest == null)
        {
            return;
        }

        // The base args carry questType, which picks the branch; each branch recasts args to its
        // own subclass to read the target.
        var questArgs = args as QuestEventArgs;

        switch (questArgs.questType)
        {
            case QuestType.Collect:
                var collectQuestEventArgs = args as CollectQuestEventArgs;
                //check if this quest type is this event type

                if (currentQuest.quest.GetType() != typeof(CollectQuest))
                {
                    return;
                }
                var collectQuest = currentQuest.quest as CollectQuest;

                if (collectQuest.itemID == collectQuestEventArgs.itemID)
                {
                    // Progress is not capped. Example: itemID 5, countToDo 10, progress 8, event
                    // value 3 gives 11, which is at least 10, so CheckChanges runs and a
                    // completion notification is raised.
                    currentQuest.progress += collectQuestEventArgs.value;
                    if (currentQuest.progress >= collectQuest.countToDo)
                    {
                        currentQuest.CheckChanges();
                        inventory.notificationEvent.Raise(NotificationType.CompleteQuest);
                    }
                }

                break;

            case QuestType.Kill:

                var killQuestEventArgs = args as KillQuestEventArgs;
                //check if this quest type is this event type

                if (currentQuest.quest.GetType() != typeof(KillQuest))
                {
                    return;
                }
                var killQuest = currentQuest.quest as KillQuest;

                if (killQuest.enemy == killQuestEventArgs.enemyType)
                {
                    currentQuest.progress += killQuestEventArgs.value;
                    if (currentQuest.progress >= killQuest.countToDo)
                    {
                        currentQuest.CheckChanges();
                        inventory.notificationEvent.Raise(NotificationType.CompleteQuest);
                    }
                }

                break;

            case QuestType.Craft:

                var craftQuestEventArgs = args as CraftQuestEventArgs;
                //check if this quest type is this event type

                if (currentQuest.quest.GetType() != typeof(CraftQuest))
                {
                    return;
                }
                var craftQuest = currentQuest.quest as CraftQuest;

                if (craftQuest.itemID == craftQuestEventArgs.itemID)
                {
                    currentQuest.progress += craftQuestEventArgs.value;
                    if (currentQuest.progress >= craftQuest.countToDo)
                    {
                        currentQuest.CheckChanges();
                        inventory.notificationEvent.Raise(NotificationType.CompleteQuest);
                    }
                }

                break;

            case QuestType.Learn:

                // Learn and Build events share TechQuestEventArgs and differ only by questType, so
                // the quest's concrete type decides which branch applies.
                var learnQuestEventArgs = args as TechQuestEventArgs;
                //check if this quest type is this event type

                if (currentQuest.quest.GetType() != typeof(LearnTechnologyQuest))
                {
                    return;
                }
                var learnTechnologyQuest = currentQuest.quest as LearnTechnologyQuest;

                if (learnTechnologyQuest.technologyID == learnQuestEventArgs.techID)
                {
                    currentQuest.progress += learnQuestEventArgs.value;
                    if (currentQuest.progress >= learnTechnologyQuest.countToDo)
                    {
                        currentQuest.CheckChanges();
                        inventory.notificationEvent.Raise(NotificationType.CompleteQuest);
                    }
                }

                break;

            case QuestType.Build:

                var buildQuestEventArgs = args as TechQuestEventArgs;
                //check if this quest type is this event type

                if (currentQuest.quest.GetType() != typeof(BuildTechnologyQuest))
                {
                    return;
                }
                var buildTechnologyQuest = currentQuest.quest as BuildTechnologyQuest;

                if (buildTechnologyQuest.technologyID == buildQuestEventArgs.techID)
                {
                    currentQuest.progress += buildQuestEventArgs.value;
                    if (currentQuest.progress >= buildTechnologyQuest.countToDo)
                    {
                        currentQuest.CheckChanges();
                        inventory.notificationEvent.Raise(NotificationType.CompleteQuest);
                    }
                }
                break;

            case QuestType.OpenCrate:

                var openCrateQuestEventArgs = args as QuestEventArgs;
                //check if this quest type is this event type

                if (currentQuest.quest.GetType() != typeof(OpenCrateQuest))
                {
                    return;
                }
                var openCrateQuest = currentQuest.quest as OpenCrateQuest;

                // Crate quests have no target to match, so any OpenCrate event adds progress.
                currentQuest.progress += openCrateQuestEventArgs.value;
                if (currentQuest.progress >= openCrateQuest.countToDo)
                {
                    currentQuest.CheckChanges();
                    inventory.notificationEvent.Raise(NotificationType.CompleteQuest);
                }
                break;

            case QuestType.Restore:

                var restoreQuestEventArgs = args as RestoreObjectQuestEventArgs;
                //check if this quest type is this event type

                if (currentQuest.quest.GetType() != typeof(RestoreObjectQuest))
                {
                    return;
                }
                var restoreObjectQuest = currentQuest.quest as RestoreObjectQuest;

                // Restore targets are matched by object name string.
                if (restoreObjectQuest.objectToRestore == restoreQuestEventArgs.ObjectName)
                {
                    currentQuest.progress += restoreQuestEventArgs.value;
                    if (currentQuest.progress >= restoreObjectQuest.countToDo)
                    {
                        currentQuest.CheckChanges();
                        inventory.notificationEvent.Raise(NotificationType.CompleteQuest);
                    }
                }

                break;

            case QuestType.Speak:

                var speakQuestEventArgs = args as SpeakQuestEventArgs;
                //check if this quest type is this event type

                if (currentQuest.quest.GetType() != typeof(SpeakQuest))
                {
                    return;
                }
                var speakQuest = currentQuest.quest as SpeakQuest;

                // Speak targets are matched by comparing the speaker.
                if (speakQuest.speaker == speakQuestEventArgs.speaker)
                {
                    currentQuest.progress += speakQuestEventArgs.value;
                    if (currentQuest.progress >= speakQuest.countToDo)
                    {
                        currentQuest.CheckChanges();
                        inventory.notificationEvent.Raise(NotificationType.CompleteQuest);
                    }
                }
                break;

            default:
                break;
        }

        // Reached only when the quest type matched the event or the switch fell to default; the
        // type-mismatch returns above skip this notification.
        OnAnyQuestChange();
    }

    public void OnAnyQuestChange()
    {
        // The null check avoids invoking an event that has no subscribers.
        if (OnQuestChangeEvent != null)
        {
            OnQuestChangeEvent(this, new System.EventArgs());
        }
    }

    public void GetReward()
    {
        // Rewards are paid only for a quest whose IsDone is true; otherwise nothing changes.
        if (!currentQuest.IsDone)
        {
            return;
        }

        // Star points from the finished quest feed the separate star quest's progress in
        // PlayerQuestsController.
        playerQuestsController.starQuest.progress += currentQuest.quest.starPoints;

        playerRewards.AddReward(currentQuest.quest.rewardID);

        // The dialog is looked up by the finished quest's ID; a missing entry sends null to the
        // listeners.
        ShowDialog(dialogs.beginQuestDialogs.FirstOrDefault(dialog => dialog.questID == currentQuest.quest.questID));

        int currentQuestID = currentQuest.quest.questID;
        // IndexOf gives -1 for a quest not in the list, which makes this 0; the > 0 test below
        // treats that as having no next quest.
        int nextQuestIndex = plotStorage.quests.IndexOf(currentQuest.quest) + 1;
        Debug.Log(nextQuestIndex);
        Debug.Log(plotStorage.quests.Contains(currentQuest.quest));
        Quest nextQuest = null;

        // Example: with 3 quests and the current one at index 2, nextQuestIndex is 3, Count is not
        // greater than 3, so nextQuest stays null and the completion message is shown.
        if (plotStorage.quests.Count > nextQuestIndex && nextQuestIndex > 0)
        {
            Debug.Log("gives you quest with index " + nextQuestIndex);
            nextQuest = plotStorage.quests[nextQuestIndex];
        }

        // The quest is cleared before the next one is assigned, so in the null case it stays
        // cleared and later events and checks return early.
        currentQuest.ClearQuest();

        if (nextQuest == null)
        {
            inventory.notificationEvent.Raise("You have complete all quests", NotificationType.Deffoult);
            OnAnyQuestChange();
            return;
        }

        currentQuest.quest = nextQuest;

        // The new quest may already be satisfied, for example a technology learnt earlier, so it
        // is checked right away.
        CheckQuestIsDone();
        OnAnyQuestChange();
    }

    /// <summary>
    /// if quest is technology or restore quest
    /// check saved progress for current quest
    /// and mark it as done
    /// </summary>
    public void CheckQuestIsDone()
    {
        if (currentQuest.quest == null)
        {
            return;
        }

        // These are exact type comparisons via GetType, so subclasses of these quest types do not
        // match.
        if (currentQuest.quest.GetType() == typeof(LearnTechnologyQuest))
        {
            int techID = (currentQuest.quest as LearnTechnologyQuest).technologyID;

            // A learn quest also counts as done if the technology is already built or its building
            // is in progress.
            if (technologies.DoYouHaveThisLearning(techID) || technologies.DoYouHaveThisBuilding(techID) || technologies.BuildingInProgress(techID))
            {
                currentQuest.CompleteQuest();
            }
        }
        else if (currentQuest.quest.GetType() == typeof(BuildTechnologyQuest))
        {
            int techID = (currentQuest.quest as BuildTechnologyQuest).technologyID;

            // A build quest needs the finished building; an in-progress build does not count.
            if (technologies.DoYouHaveThisBuilding(techID))
            {
                currentQuest.CompleteQuest();
            }

        }
        else if (currentQuest.quest.GetType() == typeof(RestoreObjectQuest))
        {
            // Restore completion asks RestorableObjects whether the named object's build is done.
            if (restorableObjects.IsBuildDone((currentQuest.quest as RestoreObjectQuest).objectToRestore))
            {
                currentQuest.CompleteQuest();
            }
        }
    }

    public void LoadData()
    {
        // PlayerPrefs.GetString returns an empty string when the key is absent, which routes to
        // the new-player branch below.
        string questData = PlayerPrefs.GetString(SaveKey);

        // The storage is loaded before any indexing into plotStorage.quests below.
        plotStorage.LoadData();

        if (questData != string.Empty)
        {
            var data = JsonUtility.FromJson<AllQuestControllersData>(questData).plotQuest;

            // A save with no plot controller data is handled like a new player: intro dialog and
            // first quest. The saver writes questID 999 and no data once the story is finished.
            if (string.IsNullOrEmpty(data.questControllerData))
            {
                if (data.questID == 999)
                {
                    // Story finished: the controller is cleared, so no quest is active and events
                    // are ignored.
                    currentQuest.ClearQuest();
                    return;
                }
                // The dialog with id -1 is shown before the first quest is assigned.
                var dialog = dialogs.beginQuestDialogs.FirstOrDefault(dial => dial.id == -1);
                ShowDialog(dialog);

                currentQuest.quest = plotStorage.quests[0];
                currentQuest.progress = 0;
                return;
            }

            // Replaces the whole controller object with the saved one; the quest reference is then
            // resolved by the separately stored questID.
            currentQuest = JsonUtility.FromJson<QuestController>(data.questControllerData);

            // If no quest in the storage has the saved ID, quest becomes null and OnEventCall
            // ignores all events.
            currentQuest.quest = plotStorage.quests.FirstOrDefault(q => q.questID == data.questID);
        }
        else
        {
            var dialog = dialogs.beginQuestDialogs.FirstOrDefault(dial => dial.id == -1);
            ShowDialog(dialog);
            currentQuest.quest = plotStorage.quests[0];
            currentQuest.progress = 0;
        }
    }
    /// <summary>
    /// Each of the pause, focus, quit, destroy and disable hooks below calls this method.
    /// </summary>
    public void SaveData()
    {
    }

    public IEnumerator UploadPlotQuest()
    {

        yield break;
    }

    /// <summary>
    /// Forwards the dialog to subscribers; the null check skips the call when none are attached.
    /// </summary>
    public void ShowDialog(Dialog dialog)
    {
        if (showDialog != null)
            showDialog(dialog);
    }

    /// <summary>
    /// Unity calls this on both pausing and resuming, and calls the focus hook on both gaining and
    /// losing focus, so SaveData runs on each transition.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        SaveData();
    }
    private void OnApplicationFocus(bool focus)
    {
        SaveData();
    }
    void OnApplicationQuit()
    {
        SaveData();
    }
    void OnDestroy()
    {
        SaveData();
    }
    private void OnDisable()
    {
        SaveData();
    }
}
