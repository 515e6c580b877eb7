/*
 * Builds the interface area's audio clips and sprites through EngineHost and keeps them in public
 * fields of the shared Assets class. A single method, CreateInterfaceAssets, fills every field, so
 * the fields stay null until it has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The interface area's assets (issue 12): the music, the interface and ambient sounds, the
    /// notification and pop-up sprites.
    /// </summary>
    public partial class Assets
    {
        public AudioClip musicTheme;
        public List<AudioClip> ambientSounds;
        public AudioClip openInventoryClip, openBoxClip, closeBoxClip, openCraftClip, openTechClip, closePageClip, dieScreenClip;
        /// <summary>One sprite per NotificationSystem icon, by its field name.</summary>
        public Dictionary<string, Sprite> notificationSprites;
        public Sprite popUpGreen, popUpYellow, popUpGray, goldCoinSprite;

        partial void CreateInterfaceAssets()
        {
            musicTheme = EngineHost.CreateAudioClip("Music_Theme", 180);
            // The ambient list holds two clips, the waves clip first and then the birds clip.
            ambientSounds = new List<AudioClip> { EngineHost.CreateAudioClip("Ambient_Waves", 8), EngineHost.CreateAudioClip("Ambient_Birds", 5) };
            openInventoryClip = EngineHost.CreateAudioClip("UI_OpenInventory", 0.3f);
            openBoxClip = EngineHost.CreateAudioClip("UI_OpenBox", 0.3f);
            closeBoxClip = EngineHost.CreateAudioClip("UI_CloseBox", 0.3f);
            openCraftClip = EngineHost.CreateAudioClip("UI_OpenCraft", 0.3f);
            openTechClip = EngineHost.CreateAudioClip("UI_OpenTech", 0.3f);
            closePageClip = EngineHost.CreateAudioClip("UI_ClosePage", 0.3f);
            dieScreenClip = EngineHost.CreateAudioClip("UI_DieScreen", 1.5f);
            notificationSprites = new Dictionary<string, Sprite>();
            // Keys keep the full field-style name, while each sprite's name drops "Sprite". For
            // example, the key "noSpaceSprite" maps to a sprite named "notification_noSpace".
            foreach (string icon in new[] { "notInstrumentSprite", "lowParameterSprite", "damageSprite", "collectedSprite", "noSpaceSprite",
                "newLevelSprite", "weaponBrokeSprite", "ammoIsOverSprite", "noAmmoSprite", "armorBrokeSprite", "techCollectSprite",
                "noTechCoinSprite", "questCompleteSprite", "deffoultSprite" })
                notificationSprites[icon] = EngineHost.CreateSprite("notification_" + icon.Replace("Sprite", ""));
            popUpGreen = EngineHost.CreateSprite("popup_green");
            popUpYellow = EngineHost.CreateSprite("popup_yellow");
            popUpGray = EngineHost.CreateSprite("popup_gray");
            goldCoinSprite = EngineHost.CreateSprite("gold_coin");
        }
    }
}
