// Stand-in for UnityEngine.UI's graphics and controls (headless: no drawing; Button clicks come from Commands).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] private Color m_Color = new Color(1f, 1f, 1f, 1f);

		public Color color { get => m_Color; set => m_Color = value; }
	}

	public class Image : Graphic { }

	public class RawImage : Graphic
	{
		[SerializeField] private Texture m_Texture;

		public Texture texture { get => m_Texture; set => m_Texture = value; }
	}

	public class Selectable : MonoBehaviour
	{
		[SerializeField] private bool m_Interactable = true;

		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick => m_OnClick;

		public void OnPointerClick(PointerEventData eventData)
		{
			// eventData is ignored here, so any pointer button clicks; Unity's Button responds
			// only to the left button.
			if (interactable && enabled && gameObject.activeInHierarchy)
				m_OnClick.Invoke();
		}
	}
}
