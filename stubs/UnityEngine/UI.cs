// Stand-in for Unity (UnityEngine.UI, UnityEngine.EventSystems): uGUI's Graphic/Text/Image/ScrollRect, and the pointer click
// interface with EventTrigger and PointerEventData. They hold their values and draw nothing; EngineHost.Click delivers the clicks.

namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

	public class PointerEventData { }

	// The click handler is virtual so that a listener (the game's EventTriggerListener) overrides it.
	public class EventTrigger : MonoBehaviour, IPointerClickHandler
	{
		public virtual void OnPointerClick(PointerEventData eventData) { }
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : Graphic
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
	public class ScrollRect : MonoBehaviour
	{
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] RectTransform m_Content;

		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
	}
}
