using UnityEngine;
using DG.Tweening;

/// <summary>
/// A tool played on the board (the M_GamePlay.m_Tool prefab). Made without an Init call, it plays the launch of
/// M_GamePlay's current tool where it was put: the hammer and the broom hand back with LaunchTool when their launch
/// ends and go; the magic cap hands back when it is in, then loops until StopMagicCap; the mirror's top part only plays
/// (its LaunchTool was already called), as do the parts given to InitToolAnimation. The exchange glove holds a piece
/// (InitExhangeHand), carries it to the other piece's place and puts it in that cell (StartExchange); the second glove
/// then calls stopEchangeHand, which sends the first one away (StopExchangeHand).
/// </summary>
public class ToolAnimation : MonoBehaviour
{
	private SkeletonAnimation m_animation;
	private bool isInit;
	private GameObject m_item;

	private SkeletonAnimation Anim
	{
		get
		{
			if (m_animation == null)
			{
				m_animation = GetComponent<SkeletonAnimation>();
				m_animation.state.Complete += state_Complete;
			}
			return m_animation;
		}
	}

	void Start()
	{
		if (isInit)
		{
			return;
		}
		switch (M_GamePlay.Instance.m_tool_Type)
		{
			case M_Tool_Type.Hammer:
				Anim.state.SetAnimation(0, M_Functions.Tool_Hammer_Launch, false);
				break;
			case M_Tool_Type.FlyBroom:
				Anim.state.SetAnimation(0, M_Functions.Tool_FlyBroom_Launch, false);
				break;
			case M_Tool_Type.MagicCap:
				Anim.state.SetAnimation(0, M_Functions.Tool_MagicCap_Launch_In, false);
				break;
			case M_Tool_Type.ResetAllItems:
				Anim.state.SetAnimation(0, M_Functions.Tool_Mirror_Launch_Top, false);
				break;
		}
	}

	public void InitToolAnimation(string animName)
	{
		isInit = true;
		Anim.state.SetAnimation(0, animName, false);
	}

	public void InitExhangeHand(GameObject target)
	{
		isInit = true;
		m_item = target;
		Anim.state.SetAnimation(0, M_Functions.Tool_Hand_Launch_In, false);
		Anim.state.AddAnimation(0, M_Functions.Tool_Hand_Launch_Loop, true, 0);
	}

	/// <summary>Carries the held piece to pos (the other piece's world position) during the glove's move-in.</summary>
	public void StartExchange(Vector3 pos, bool isFirst)
	{
		Anim.state.SetAnimation(0, M_Functions.Tool_Hand_Move_In, false);
		Anim.state.AddAnimation(0, M_Functions.Tool_Hand_Move_Loop, true, 0);
		float time = Anim.state.getDuration(M_Functions.Tool_Hand_Move_In);
		ItemManager item = m_item.GetComponent<ItemManager>();
		item.AnimState = M_ItemAnimState.exchange;
		transform.DOMove(transform.position + pos - m_item.transform.position, time).SetEase(Ease.InOutBack);
		m_item.transform.DOMove(pos, time).SetEase(Ease.InOutBack).OnComplete(() =>
		{
			float unit = M_GamePlay.Instance.UnitScale;
			int col = Mathf.RoundToInt(m_item.transform.localPosition.x / unit) + 4;
			int row = Mathf.RoundToInt(m_item.transform.localPosition.y / unit) + 4;
			M_GamePlay.Instance.ItemPool[col, row] = m_item;
			item.AnimState = M_ItemAnimState.stay;
			M_Functions.SetItemLayer(m_item, row, item.ItemType);
			if (!isFirst)
			{
				M_GamePlay.Instance.stopEchangeHand();
				StopExchangeHand();
			}
		});
	}

	public void StopExchangeHand()
	{
		Anim.state.SetAnimation(0, M_Functions.Tool_Hand_Move_Out, false);
	}

	public void StopMagicCap()
	{
		Anim.state.SetAnimation(0, M_Functions.Tool_MagicCap_Launch_Out, false);
	}

	void state_Complete(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		string animName = state.GetCurrent(trackIndex).ToString();
		if (animName == M_Functions.Tool_Hammer_Launch || animName == M_Functions.Tool_FlyBroom_Launch)
		{
			M_GamePlay.Instance.LaunchTool();
			Destroy(gameObject);
		}
		else if (animName == M_Functions.Tool_MagicCap_Launch_In)
		{
			M_GamePlay.Instance.LaunchTool();
			state.SetAnimation(0, M_Functions.Tool_MagicCap_Launch_Loop, true);
		}
		else if (animName == M_Functions.Tool_MagicCap_Launch_Out || animName == M_Functions.Tool_Hand_Move_Out
			|| animName == M_Functions.Tool_Mirror_Launch_Top || animName == M_Functions.Tool_Mirror_Launch_Middle || animName == M_Functions.Tool_Mirror_Launch_Bottom)
		{
			Destroy(gameObject);
		}
	}
}
