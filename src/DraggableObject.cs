using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The draggable icon of an item view. While dragged it follows the pointer; the DropZone under
/// the pointer sets expectedParent. Dropped on another item view, that view's slot receives this
/// one's (MergeSlots on the receiving slot, which swaps, stacks or equips), and both views redraw.
/// OnDragEvent is raised with DragEventArgs(true) at the start and (false) at the end.
/// </summary>
public class DraggableObject : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public event EventHandler OnDragEvent;

    public BaseInventoryItemView displayer;
    [HideInInspector] public Transform expectedParent;

    private bool dragging;
    private Vector3 startPosition;

    /// <summary>
    /// Empty and locked slots cannot be dragged.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        dragging = false;
        if (displayer == null || displayer.itemSlot == null || displayer.itemSlot.IsEmpty || !displayer.itemSlot.available)
            return;

        dragging = true;
        expectedParent = null;
        startPosition = transform.position;

        if (OnDragEvent != null)
        {
            OnDragEvent(this, new DragEventArgs(true));
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!dragging)
            return;

        transform.position = new Vector3(eventData.position.x, eventData.position.y, startPosition.z);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!dragging)
            return;

        dragging = false;
        transform.position = startPosition;

        if (expectedParent != null)
        {
            BaseInventoryItemView target = expectedParent.GetComponent<BaseInventoryItemView>();
            if (target != null && target != displayer && target.itemSlot != null)
            {
                // The receiving slot raises the event, so its owner sees itself as the sender.
                target.itemSlot.MergeSlots(displayer.itemSlot);
                displayer.DisplayItem();
                target.DisplayItem();
            }
        }
        expectedParent = null;

        if (OnDragEvent != null)
        {
            OnDragEvent(this, new DragEventArgs(false));
        }
    }
}
