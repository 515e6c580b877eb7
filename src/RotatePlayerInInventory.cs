/*
 * Turns the inventory camera around its parent's position about the world up axis as the pointer
 * is dragged sideways, using only horizontal movement.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RotatePlayerInInventory : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public TransformSO cameraTransform;
    public float difference = 0;
    public Vector3 prevPoint = new Vector3();
    public float speed;
    public void OnBeginDrag(PointerEventData eventData)
    {
        difference = 0;
        prevPoint = eventData.position;
    }
    public void OnDrag(PointerEventData eventData)
    {
        // Angle in degrees: moving from x 100 to 110 with speed 0.5 gives -(100 - 110) * 0.5 = 5.
        cameraTransform.transform.RotateAround(cameraTransform.transform.parent.position, Vector3.up, -(prevPoint.x - eventData.position.x) * speed);
        prevPoint = eventData.position;
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        difference = 0;
        prevPoint = Vector3.zero;
    }
}
