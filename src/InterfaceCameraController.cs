/*
 * Switches the main camera and this canvas between global-map mode and normal play, depending on
 * whether the current scene is the global map scene. Awake records the camera's rotation so
 * OnDisable can restore it after the map mode sets the rotation to identity.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InterfaceCameraController : MonoBehaviour
{
    public ScenesManager scenesManager;
    string tagUI = "UI";
    string tagMainCamera = "MainCamera";
    string layerPlayer = "Player";
    Quaternion camQuaternion;
    private void Awake()
    {
        Camera cam = GameObject.FindGameObjectWithTag(tagMainCamera).GetComponent<Camera>();
        camQuaternion = cam.gameObject.transform.rotation;
    }
    void Start()
    {
        if (scenesManager.currentScene == scenesManager.globalMapScene)
        {
            ShowMapMode();
        } else {
            DefaultShowMode();
        } 
    }
    private void OnDisable() {
        // Restores the main camera, unless it is already gone.
        if (GameObject.FindGameObjectWithTag(tagMainCamera) != null) {
            Camera cam = GameObject.FindGameObjectWithTag(tagMainCamera).GetComponent<Camera>();
            cam.cullingMask = -1;
            // After this line the camera renders only the UI layer.
            cam.cullingMask = 1 << LayerMask.NameToLayer(tagUI);
            cam.gameObject.transform.rotation = camQuaternion;
        }
    }
    
    public void ShowMapMode()
    {

        var cameraGameObject = GameObject.FindGameObjectWithTag(tagMainCamera);

        Camera cam = cameraGameObject.GetComponent<Camera>();
        cam.gameObject.transform.rotation = Quaternion.identity;
        cam.cullingMask = -1;
        // All layers are rendered except Player, so the character is hidden on the map.
        cam.cullingMask = cam.cullingMask & ~(1 << LayerMask.NameToLayer(layerPlayer));

        Canvas canvas = GetComponent<Canvas>();
        // The canvas is rendered through the main camera, which lets it share the camera's view
        // rather than draw as an overlay.
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.GetComponent<Canvas>().worldCamera = cam;

        // These extra shader channels add normals, a second UV set and tangents to the canvas mesh
        // for map materials that read them.
        canvas.additionalShaderChannels |= AdditionalCanvasShaderChannels.Normal;
        canvas.additionalShaderChannels |= AdditionalCanvasShaderChannels.TexCoord1;
        canvas.additionalShaderChannels |= AdditionalCanvasShaderChannels.Tangent;

    }
    public void DefaultShowMode() {
        Camera cam = GameObject.FindGameObjectWithTag(tagMainCamera).GetComponent<Camera>();
        // All layers are rendered again, the canvas goes back to overlay mode and the camera's
        // follower is reinitialised for gameplay.
        cam.cullingMask = -1;

        Canvas canvas = GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        CameraFollower camFollower = GameObject.FindGameObjectWithTag(tagMainCamera).GetComponent<CameraFollower>();
        camFollower.Init();
    }
    
}
