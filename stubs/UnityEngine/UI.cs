// Stand-in for UnityEngine.UI: Graphic/Image/Text, Selectable/Button/Slider/Scrollbar, ScrollRect, Canvas, CanvasGroup, CanvasScaler, GraphicRaycaster.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		[SerializeField] private bool m_overrideSorting = false;
		[SerializeField] private int m_sortingOrder = 0;
		[SerializeField] private string m_sortingLayerName = "Default";

		public bool overrideSorting { get { return m_overrideSorting; } set { m_overrideSorting = value; } }
		public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }
		public string sortingLayerName { get { return m_sortingLayerName; } set { m_sortingLayerName = value; } }
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] private float m_alpha = 1f;

		public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_color = new Color(1f, 1f, 1f, 1f);
		[SerializeField] private bool m_raycastTarget = true;

		public Color color { get { return m_color; } set { m_color = value; } }
		public bool raycastTarget { get { return m_raycastTarget; } set { m_raycastTarget = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_sprite;
		[SerializeField] private float m_fillAmount = 1f;

		public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
		public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_text = "";

		public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_interactable = true;

		public bool interactable { get { return m_interactable; } set { m_interactable = value; } }
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] private ButtonClickedEvent m_onClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_onClick; } set { m_onClick = value; } }
	}

	public class Slider : Selectable
	{
		[SerializeField] private float m_minValue = 0f;
		[SerializeField] private float m_maxValue = 1f;
		[SerializeField] private float m_value = 0f;

		public float value { get { return m_value; } set { m_value = Mathf.Clamp(value, m_minValue, m_maxValue); } }
	}

	public class Scrollbar : Selectable
	{
		[SerializeField] private float m_value = 0f;

		public float value { get { return m_value; } set { m_value = Mathf.Clamp01(value); } }
	}

	// Follows a drag as Unity's content does, 1:1 with the pointer: the normalized positions move against it by its travel
	// over the width (height) by which the content outgrows the ScrollRect's rect (the content's transform stays put).
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler
	{
		[SerializeField] private RectTransform m_content;
		[SerializeField] private bool m_horizontal = true;
		[SerializeField] private bool m_vertical = true;
		[SerializeField] private float m_horizontalNormalizedPosition = 0f;
		[SerializeField] private float m_verticalNormalizedPosition = 1f;

		public RectTransform content { get { return m_content; } set { m_content = value; } }
		public bool horizontal { get { return m_horizontal; } set { m_horizontal = value; } }
		public bool vertical { get { return m_vertical; } set { m_vertical = value; } }
		public float horizontalNormalizedPosition { get { return m_horizontalNormalizedPosition; } set { m_horizontalNormalizedPosition = value; } }
		public float verticalNormalizedPosition { get { return m_verticalNormalizedPosition; } set { m_verticalNormalizedPosition = value; } }

		private Vector2 m_PointerLast;

		void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
		{
			m_PointerLast = Input.mousePosition;
		}

		void IDragHandler.OnDrag(PointerEventData eventData)
		{
			Vector2 scale, moved = (Vector2)Input.mousePosition - m_PointerLast;
			m_PointerLast = Input.mousePosition;
			Rect view = EventSystem.ScreenRect((RectTransform)transform, out scale), content = EventSystem.ScreenRect(m_content, out scale);
			if (m_horizontal && content.width > view.width)
				m_horizontalNormalizedPosition -= moved.x / (content.width - view.width);
			if (m_vertical && content.height > view.height)
				m_verticalNormalizedPosition -= moved.y / (content.height - view.height);
		}
	}

	public class CanvasScaler : UIBehaviour
	{
		[SerializeField] private Vector2 m_referenceResolution = new Vector2(800f, 600f);
		[SerializeField] private float m_matchWidthOrHeight = 0f;

		public Vector2 referenceResolution { get { return m_referenceResolution; } set { m_referenceResolution = value; } }
		public float matchWidthOrHeight { get { return m_matchWidthOrHeight; } set { m_matchWidthOrHeight = value; } }
	}

	public class GraphicRaycaster : BaseRaycaster
	{
	}
}
