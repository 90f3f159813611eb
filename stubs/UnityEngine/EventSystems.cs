// Stand-in for UnityEngine.EventSystems' pointer interfaces and event data (headless; Commands sends the events).
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

	public struct RaycastResult
	{
		public Vector3 worldPosition;
		public GameObject gameObject { get; set; }
	}

	public class PointerEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public Vector2 position { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public InputButton button { get; set; }
		public Vector2 scrollDelta { get; set; }

		public PointerEventData() { }
	}
}
