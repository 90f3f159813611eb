/*
 * Receives pointer events from the EventSystem and forwards them to the IClickable on the same
 * object. A click is sent on release only if no drag started since the pointer went down.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class InputHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
	IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
{
	protected IClickable target;

	private bool _clickPending = false;

	/// <summary>
	/// Pointer position when it went down; only whether a click is pending is kept. Setting it to
	/// zero cancels the pending click.
	/// </summary>
	protected Vector3 clickDownLoc
	{
		set { _clickPending = value != Vector3.zero; }
	}

	protected virtual void Awake()
	{
		target = GetComponent<IClickable>();
	}

	public virtual void OnPointerDown(PointerEventData evt)
	{
		// Set directly: a press at the screen origin still counts as a pending click.
		_clickPending = true;
		target.ClickDown(evt.position, evt.pointerCurrentRaycast.worldPosition);
	}

	public virtual void OnPointerUp(PointerEventData evt)
	{
		target.ClickUp(evt.position, evt.pointerCurrentRaycast.worldPosition);
	}

	public virtual void OnPointerClick(PointerEventData evt)
	{
		if (!_clickPending)
			return;

		_clickPending = false;
		target.Click(evt.position, evt.pointerCurrentRaycast.worldPosition);
	}

	public virtual void OnBeginDrag(PointerEventData evt)
	{
		clickDownLoc = Vector3.zero;
		target.DragStart(evt.position, evt.pointerCurrentRaycast.worldPosition);
	}

	public virtual void OnDrag(PointerEventData evt)
	{
		target.Drag(evt.position, evt.pointerCurrentRaycast.worldPosition, evt.pointerCurrentRaycast.gameObject);
	}

	public virtual void OnEndDrag(PointerEventData evt)
	{
		target.DragEnd(evt.position, evt.pointerCurrentRaycast.worldPosition, evt.pointerCurrentRaycast.gameObject);
	}

	public virtual void OnScroll(PointerEventData evt)
	{
		target.Scroll(evt.position, evt.pointerCurrentRaycast.worldPosition, evt.scrollDelta);
	}
}
