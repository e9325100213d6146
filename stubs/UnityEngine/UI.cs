// Stand-in for Unity (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): uGUI's Graphic/Text/Image/Button/ScrollRect,
// the pointer event interfaces with EventTrigger and PointerEventData, and UnityEvent. They hold their values and draw nothing;
// EngineHost.Click delivers the pointer events.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> m_Calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }

		public void Invoke()
		{
			foreach (UnityAction a in m_Calls.ToArray()) a();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		internal static EventSystem s_Current;

		public static EventSystem current { get { return s_Current; } set { s_Current = value; } }
	}

	public class BaseEventData
	{
		readonly EventSystem m_EventSystem;
		bool m_Used;

		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }

		public bool used { get { return m_Used; } }
		public void Use() { m_Used = true; }
		public GameObject selectedObject { get; set; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 delta { get; set; }
		public int clickCount { get; set; }
		public InputButton button { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerEnter { get; set; }
	}

	// The pointer handlers are virtual so that a listener (the game's EventTriggerListener) overrides them.
	public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IUpdateSelectedHandler
	{
		public virtual void OnPointerClick(PointerEventData eventData) { }
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnUpdateSelected(BaseEventData eventData) { }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;
	using UnityEngine.Events;

	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] int m_FontSize = 14;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

		// The RectTransform takes the sprite's size in pixels.
		public void SetNativeSize()
		{
			RectTransform rt = rectTransform;
			if (m_Sprite == null || rt == null) return;
			rt.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!interactable || !isActiveAndEnabled) return;
			m_OnClick.Invoke();
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] RectTransform m_Content;

		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
	}
}
