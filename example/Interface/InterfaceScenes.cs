using UnityEngine;

namespace Example
{
    /// <summary>
    /// The interface area's scene objects (issue 12): the main camera's depth-texture, no-fog and music
    /// settings in the boot scene; an ambient point sound and a sign facing the camera in each island.
    /// </summary>
    public partial class Scenes
    {
        partial void AddInterfaceBoot(BootScene boot)
        {
            GameObject cam = boot.cameraFollower.gameObject;
            cam.AddComponent<DepthTexture>();
            cam.AddComponent<NoFogCamera>();
            cam.GetComponent<MusicSoundManager>().musicClip = assets.musicTheme;
        }

        partial void AddInterfaceContent(LevelScene level)
        {
            if (level.name == GlobalMap) return;

            GameObject sound = Make.At(new GameObject("AmbientSound", typeof(MeshRenderer), typeof(AudioSource), typeof(PointSoundManager)), 5, 0, 10);
            sound.GetComponent<PointSoundManager>().pointSounds = new System.Collections.Generic.List<AudioClip>(assets.ambientSounds);

            // A world-space sign over the way to the map, turned to the camera (LookAtMainCamera).
            GameObject sign = Make.At(new GameObject("MapSign", typeof(RectTransform), typeof(Canvas), typeof(LookAtMainCamera)), 0, 2, -18);
            sign.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            Make.Localized(sign, "Label", "_map_select_location", assets.localizationDictionary);
        }
    }
}
