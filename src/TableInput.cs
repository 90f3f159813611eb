/*
 * Forwards pointer drags made with the panInput button to the target as DragStart, Drag and
 * DragEnd calls. Each call passes the screen position and the raycast's world hit point, and Drag
 * and DragEnd also pass the hit object. Drags with any other button are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/**
 * Derived class of InputHandler that handles mouse input for panning the camera around the table
 */
public class TableInput : InputHandler {
    public PointerEventData.InputButton panInput;
    public PointerEventData.InputButton selectInput;
    private Table _table;

    private Table Table {
        get {
            // The target is cast to Table once and cached. The cast is redone only while the
            // cached reference is null or destroyed, and it throws if the target is not a Table.
            if (!_table) _table = (Table) target;
            return _table;
        }
    }

    public override void OnBeginDrag(PointerEventData evt) {
        if (evt.button == panInput) {
            // The world position comes from the current pointer raycast, which is at the origin
            // when the pointer hits nothing.
            target.DragStart(evt.position, evt.pointerCurrentRaycast.worldPosition);
        }
    }

    public override void OnDrag(PointerEventData evt) {
        if (evt.button == panInput) {
            target.Drag(evt.position, evt.pointerCurrentRaycast.worldPosition,
                evt.pointerCurrentRaycast.gameObject);
        }
    }

    public override void OnEndDrag(PointerEventData evt) {
        if (evt.button == panInput) {
            target.DragEnd(evt.position, evt.pointerCurrentRaycast.worldPosition,
                evt.pointerCurrentRaycast.gameObject);
        }
    }
}
