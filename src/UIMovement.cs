using UnityEngine;
using DG.Tweening;

/// <summary>
/// The popup tweens. A popup's window is "Scaler/Scaler" under its root: UI_MoveIn/UI_MoveOut grow and shrink the window,
/// _Popup drops the outer Scaler in from above the screen and lifts it out, _Paper slides the window in from the left
/// and out to the right. No caller destroys its popup, so a move-out destroys the popup root when it ends
/// (UI_MoveOut and _Paper: the window's grandparent; _Popup: the outer Scaler's parent; UIMoveOut: the object given).
/// </summary>
public class UIMovement
{
	private static UIMovement instance;

	private float MoveTime = 0.4f;
	private float PopupTime = 0.5f;

	public static UIMovement GetInstance()
	{
		if (instance == null)
		{
			instance = new UIMovement();
		}
		return instance;
	}

	public void UI_MoveIn(GameObject target)
	{
		// A popup opened hidden (its outer Scaler switched off after Instantiate) shows when its window moves in.
		target.transform.parent.gameObject.SetActive(true);
		target.transform.DOScale(0f, MoveTime).SetEase(Ease.OutSine).From();
	}

	public void UI_MoveOut(GameObject target)
	{
		GameObject root = target.transform.parent.parent.gameObject;
		target.transform.DOScale(0f, MoveTime).SetEase(Ease.InBack).OnComplete(() => Object.Destroy(root));
	}

	public void UI_MoveIn_Popup(GameObject target)
	{
		UIMoveIn(target, Vector2.up, PopupTime);
	}

	public void UI_MoveOut_Popup(GameObject target)
	{
		UIMoveOut(target, Vector2.up, PopupTime, target.transform.parent.gameObject);
	}

	public void UI_MoveIn_Paper(GameObject target)
	{
		UIMoveIn(target, Vector2.left, PopupTime);
	}

	public void UI_MoveOut_Paper(GameObject target)
	{
		UIMoveOut(target, Vector2.right, PopupTime, target.transform.parent.parent.gameObject);
	}

	/// <summary>Moves the target to where it is from one screen height away in direction.</summary>
	public void UIMoveIn(GameObject target, Vector2 direction, float duration)
	{
		Transform m_transform = target.transform;
		m_transform.DOLocalMove(m_transform.localPosition + (Vector3)(direction * Screen.height), duration).SetEase(Ease.OutQuint).From();
	}

	/// <summary>Moves the target one screen height away in direction, then destroys destroyTarget.</summary>
	public void UIMoveOut(GameObject target, Vector2 direction, float duration, GameObject destroyTarget)
	{
		Transform m_transform = target.transform;
		m_transform.DOLocalMove(m_transform.localPosition + (Vector3)(direction * Screen.height), duration).SetEase(Ease.InBack).OnComplete(() => Object.Destroy(destroyTarget));
	}

	/// <summary>The items grow in one after another, the first one first.</summary>
	public void MoveItems(GameObject[] items)
	{
		for (int i = 0; i < items.Length; i++)
		{
			items[i].transform.DOScale(0f, MoveTime * (1 + i * 0.5f)).SetEase(Ease.OutSine).From();
		}
	}
}
