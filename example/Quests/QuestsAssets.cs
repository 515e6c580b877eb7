using UnityEngine;

namespace Example
{
    /// <summary>
    /// The quests area's assets (issue 9, jobs 24-26): the placeholder art the quest rows, the dialog
    /// portraits and the crates use. The quest, dialog and crate data are the base's storages, filled by
    /// the download.
    /// </summary>
    public partial class Assets
    {
        public Sprite manPortrait, womanPortrait, parrotPortrait, jackPortrait, journalPortrait;
        public Sprite commonHighlight, rareHighlight, epicHighlight, legendaryHighlight, defaultQuestIcon, shiningSprite;

        partial void CreateQuestsAssets()
        {
            manPortrait = EngineHost.CreateSprite("dialog_man");
            womanPortrait = EngineHost.CreateSprite("dialog_woman");
            parrotPortrait = EngineHost.CreateSprite("dialog_parrot");
            jackPortrait = EngineHost.CreateSprite("dialog_jack");
            journalPortrait = EngineHost.CreateSprite("dialog_journal");
            commonHighlight = EngineHost.CreateSprite("highlight_common");
            rareHighlight = EngineHost.CreateSprite("highlight_rare");
            epicHighlight = EngineHost.CreateSprite("highlight_epic");
            legendaryHighlight = EngineHost.CreateSprite("highlight_legendary");
            defaultQuestIcon = EngineHost.CreateSprite("quest_default_icon");
            shiningSprite = EngineHost.CreateSprite("shining");
        }
    }
}
