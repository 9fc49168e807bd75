// Stand-in for UnityEngine.EventSystems: EventSystem (current, pointer-over-UI test, drag events to the UI under the pointer), UIBehaviour, BaseRaycaster, event data, drag handler interfaces.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public abstract class BaseRaycaster : UIBehaviour
	{
	}

	public abstract class AbstractEventData
	{
	}

	public class BaseEventData : AbstractEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}

	public interface IEventSystemHandler
	{
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public class EventSystem : UIBehaviour
	{
		private const float kDragThreshold = 10f;

		private static readonly List<EventSystem> eventSystems = new List<EventSystem>();

		private GameObject pointerDrag;
		private bool dragging;
		private Vector2 pressPosition;

		// The first enabled EventSystem; setting it moves a known one to the front, like Unity.
		public static EventSystem current
		{
			get { return eventSystems.Count > 0 ? eventSystems[0] : null; }
			set
			{
				int index = eventSystems.IndexOf(value);
				if (index > 0)
				{
					eventSystems.RemoveAt(index);
					eventSystems.Insert(0, value);
				}
				else if (index < 0)
					Debug.LogError("Failed setting EventSystem.current to unknown EventSystem " + value);
			}
		}

		private void OnEnable()
		{
			eventSystems.Add(this);
		}

		private void OnDisable()
		{
			eventSystems.Remove(this);
		}

		// True when the pointer (a touch by fingerId, else the mouse) is over an active, enabled raycast-target Graphic or
		// Button whose nearest Canvas has an enabled GraphicRaycaster. Layout: screen-space overlay, the root Canvas
		// filling the screen, anchors/pivot/anchoredPosition/sizeDelta/localScale as in Unity, rotation ignored.
		public bool IsPointerOverGameObject(int pointerId)
		{
			Vector2 pointer = Input.mousePosition;
			foreach (Touch touch in Input.touches)
				if (touch.fingerId == pointerId)
					pointer = touch.position;
			return Hit(pointer) != null;
		}

		// The input module's drag part, on the single-touch path: a press picks the nearest enabled IDragHandler from the
		// object under the pointer up through its parents; moving past the threshold begins the drag; releasing ends it.
		// Each event goes to every enabled handler of it on that object.
		private void Update()
		{
			if (current != this)
				return;
			Vector2 pointer = Input.mousePosition;
			if (Input.GetMouseButtonDown(0))
			{
				GameObject hit = Hit(pointer);
				Behaviour handler = hit == null ? null : hit.GetComponentsInParent<IDragHandler>().OfType<Behaviour>().FirstOrDefault(b => b.enabled);
				pointerDrag = handler == null ? null : handler.gameObject;
				dragging = false;
				pressPosition = pointer;
			}
			if (pointerDrag == null)
				return;
			PointerEventData eventData = new PointerEventData(this);
			if (!Input.GetMouseButton(0))
			{
				if (dragging)
					Execute<IEndDragHandler>(h => h.OnEndDrag(eventData));
				pointerDrag = null;
				return;
			}
			if (!dragging && (pointer - pressPosition).sqrMagnitude >= kDragThreshold * kDragThreshold)
			{
				dragging = true;
				Execute<IBeginDragHandler>(h => h.OnBeginDrag(eventData));
			}
			if (dragging)
				Execute<IDragHandler>(h => h.OnDrag(eventData));
		}

		private void Execute<T>(System.Action<T> send)
		{
			foreach (T handler in pointerDrag.GetComponents<T>())
				if (((Behaviour)(object)handler).isActiveAndEnabled)
					send(handler);
		}

		// The topmost (last made) UI target under the point, as IsPointerOverGameObject describes; null if none.
		private static GameObject Hit(Vector2 pointer)
		{
			GameObject hit = null;
			foreach (GameObject go in GameObject.All.ToArray())
			{
				if (go == null || !go.activeInHierarchy)
					continue;
				Graphic graphic = go.GetComponent<Graphic>();
				Button button = go.GetComponent<Button>();
				bool target = (graphic != null && graphic.enabled && graphic.raycastTarget) || (button != null && button.enabled);
				if (!target || !(go.transform is RectTransform))
					continue;
				Canvas canvas = go.GetComponentInParent<Canvas>();
				GraphicRaycaster raycaster = canvas != null ? canvas.GetComponent<GraphicRaycaster>() : null;
				if (raycaster == null || !raycaster.enabled)
					continue;
				Vector2 scale;
				Rect rect = ScreenRect((RectTransform)go.transform, out scale);
				if (rect.width > 0f && rect.height > 0f && rect.Contains(pointer))
					hit = go;
			}
			return hit;
		}

		// The element's rect in screen pixels; scale = screen pixels per unit of its local space.
		internal static Rect ScreenRect(RectTransform rt, out Vector2 scale)
		{
			RectTransform parent = rt.parent as RectTransform;
			if (parent == null && rt.GetComponent<Canvas>() != null)
			{
				scale = Vector2.one;
				return new Rect(0f, 0f, Screen.width, Screen.height);
			}
			Vector2 parentScale = Vector2.one;
			Rect p = new Rect(0f, 0f, Screen.width, Screen.height);
			if (parent != null)
				p = ScreenRect(parent, out parentScale);

			Vector2 aMin = rt.anchorMin, aMax = rt.anchorMax, pivot = rt.pivot, size = rt.sizeDelta, pos = rt.anchoredPosition;
			float sizeX = (aMax.x - aMin.x) * p.width / parentScale.x + size.x;
			float sizeY = (aMax.y - aMin.y) * p.height / parentScale.y + size.y;
			float refX = p.xMin + p.width * (aMin.x + (aMax.x - aMin.x) * pivot.x);
			float refY = p.yMin + p.height * (aMin.y + (aMax.y - aMin.y) * pivot.y);
			float pivotX = refX + pos.x * parentScale.x, pivotY = refY + pos.y * parentScale.y;
			scale = new Vector2(parentScale.x * rt.localScale.x, parentScale.y * rt.localScale.y);
			float w = sizeX * scale.x, h = sizeY * scale.y;
			return new Rect(Mathf.Min(pivotX - pivot.x * w, pivotX + (1f - pivot.x) * w), Mathf.Min(pivotY - pivot.y * h, pivotY + (1f - pivot.y) * h), Mathf.Abs(w), Mathf.Abs(h));
		}
	}
}
