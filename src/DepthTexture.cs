/*
 * Makes this object's camera render a depth texture, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DepthTexture : MonoBehaviour {

    Camera cam;

    void Start()
    {
        cam = GetComponent<Camera>();
        cam.depthTextureMode = DepthTextureMode.Depth;
    }
}
