/*
 * Turns this object to face the main camera on every frame.
 */
using UnityEngine;

public class LookAtMainCamera : MonoBehaviour
{
    private Transform cameraTransform;


    private void Awake()
    {
        // Camera.main is cached once, so a camera that becomes the main camera later is not
        // followed.
        cameraTransform = Camera.main.transform;
    }

    /// <summary>
    /// Runs after every Update call, so the object faces the camera position from this frame.
    /// </summary>
    private void LateUpdate()
    {
        transform.LookAt(cameraTransform);
    }
}
