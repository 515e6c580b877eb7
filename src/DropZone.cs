using UnityEngine.EventSystems;

// Attach to dropzone.
// Handles objects dropped onto it.
public class DropZone : UnityEngine.MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    // For the object being dropped.
    public void OnDrop(PointerEventData eventData)
    {
    }

    // When dragged object enters the dropZone
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Plain hovers with nothing dragged are ignored.
        if (eventData.pointerDrag == null)
            return;

        DraggableObject draggable = eventData.pointerDrag.GetComponent<DraggableObject>();
        if (draggable != null)
        {
            // Marks this zone as where the dragged object should land.
            draggable.expectedParent = transform;
        }
    }

    // When dragged object leaves the dropZone.
    public void OnPointerExit(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null)
            return;

        DraggableObject draggable = eventData.pointerDrag.GetComponent<DraggableObject>();
        if (draggable != null)
        {
            // Leaving the zone clears the target.
            draggable.expectedParent = null;
        }
    }

}
