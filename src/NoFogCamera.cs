/*
 * Turns scene fog off only while this camera renders, then restores the fog setting captured at
 * Start.
 */
using UnityEngine;

public class NoFogCamera : MonoBehaviour {
    private bool doWeHaveFogInScene;

    private void Start() {
        doWeHaveFogInScene = RenderSettings.fog;
    }

    private void OnPreRender() {
        RenderSettings.fog = false;
    }

    private void OnPostRender() {
        RenderSettings.fog = doWeHaveFogInScene;
    }
}
