using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Click helper for UI objects: EventTriggerListener.Get(go).onClick = handler calls handler(go) when go is clicked.
/// </summary>
public class EventTriggerListener : EventTrigger
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	/// <summary>The listener on go, added on first use.</summary>
	public static EventTriggerListener Get(GameObject go)
	{
		EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
		if (listener == null)
		{
			listener = go.AddComponent<EventTriggerListener>();
		}
		return listener;
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}
}
