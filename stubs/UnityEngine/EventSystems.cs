// Stand-in for UnityEngine.EventSystems' pointer interfaces and event data (headless; Commands sends the events).
namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IScrollHandler { void OnScroll(PointerEventData eventData); }

	public struct RaycastResult
	{
		public Vector3 worldPosition;
		public GameObject gameObject { get; set; }
	}

	public class PointerEventData
	{
		/// <summary>
		/// Unlike Unity's InputButton, this stub has no Middle value; only Left and Right exist.
		/// </summary>
		public enum InputButton { Left = 0, Right = 1 }

		public Vector2 position { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public InputButton button { get; set; }
		public Vector2 scrollDelta { get; set; }
	}
}
