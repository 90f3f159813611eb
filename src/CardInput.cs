/*
 * Turns pointer drag events into the target's drag calls, keeping the grab point under the
 * pointer. The card is hidden from raycasts while it is dragged.
 */
using UnityEngine;
using UnityEngine.EventSystems;
 
public class CardInput : InputHandler
{
    private Vector3 _clickOffset = Vector3.zero;

    public const int ignoreRaycastLayer = 2;
    public const int interactableLayer = 0;

    public override void OnBeginDrag(PointerEventData evt)
    {
        target.DragStart(evt.position, evt.pointerCurrentRaycast.worldPosition + _clickOffset);
        // Horizontal offset from the grab point to the object: a card at x 2 grabbed at x 2.5
        // gives -0.5. DragStart itself still receives the zero offset left by the previous drag.
        _clickOffset = transform.position - evt.pointerCurrentRaycast.worldPosition;
        _clickOffset.y = 0;
        // Layer 2 is Unity's Ignore Raycast layer, so the raycast reports what lies beneath the
        // card.
        gameObject.layer = ignoreRaycastLayer;
        clickDownLoc = Vector3.zero;
    }

    public override void OnDrag(PointerEventData evt)
    {

        target.Drag(evt.position, evt.pointerCurrentRaycast.worldPosition + _clickOffset, evt.pointerCurrentRaycast.gameObject);
    }

    public override void OnEndDrag(PointerEventData evt)
    {
        target.DragEnd(evt.position, evt.pointerCurrentRaycast.worldPosition + _clickOffset, evt.pointerCurrentRaycast.gameObject);
        _clickOffset = Vector3.zero;
        gameObject.layer = interactableLayer;
    }
}
