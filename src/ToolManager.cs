/*
 * Runs one tool button: it shows the tool's count or an add icon, plays Spine loops for empty,
 * normal and active states, and switches M_GamePlay into and out of tool use. InitButtonTool sets
 * the type, scale and position, subscribes to the animation end event and slides the button in
 * from the right. A click either opens the item pack dialog when the count is zero or toggles this
 * tool active, and except when deactivating it returns every sibling ToolManager to rest.
 * ReFillTool plays a one-shot supply animation, after which state_End or the Update countdown
 * restores the idle loop.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class ToolManager : MonoBehaviour
{
	SkeletonAnimation m_animation;
	Transform m_transform;
	Vector2 m_origPos;
	float m_origScale = 1f;
	int m_origLayer;

	/// <summary>
	/// Delay added per position threshold in moveIn; at 0.2 s the stagger is at most 0.8 s.
	/// </summary>
	float waitTime = 0.2f;

	GameObject Text_Count;
	GameObject Image_Add;
	GameObject Button_Tool;
	M_Tool_Type m_toolType;
	MeshRenderer m_renderer;
	public GameObject m_ItemPark;

	/// <summary>
	/// True while this tool is raised and in use; a second click on it clears it.
	/// </summary>
	bool isActive;

	/// <summary>
	/// Next Spine track index for ReFillTool and playAnimation; starts at 1 and only grows.
	/// </summary>
	int index = 1;

	M_GamePlay m_gamePlay;

	void Start ()
	{
		
		// InitButtonTool fetches this component too, so it does not depend on Start having run.
		m_animation = GetComponent<SkeletonAnimation> ();
		
		Button_Tool = transform.FindChild ("Button").gameObject;
		addListener (Button_Tool);

		m_renderer = GetComponent<MeshRenderer> ();
		// Resting sorting order; activation raises it by 5 and ReBackTool restores it.
		m_origLayer =m_renderer.sortingOrder;

		// Cached here and read by OnButtonClick for every state check.
		m_gamePlay = M_GamePlay.Instance;

	}



	GameObject m_ToolImage;
	Text m_ToolText;

	// Update is called once per frame
	void Update ()
	{

		// Only the hammer, broom and cap supply animations are timed here: after 1.7 s
		// ResetAnimation restores the idle loop. The timer is rewound only after it fires, so an
		// interrupted countdown carries over to the next supply.
		if (m_animation.AnimationName == M_Functions.Tool_MagicCap_Supply ||
		    m_animation.AnimationName == M_Functions.Tool_FlyBroom_Supply ||
		    m_animation.AnimationName == M_Functions.Tool_Hammer_Supply)
		{
			if (time < 0)
			{
				ResetAnimation ();
				time = 1.7f;
			} else
			{
				time -=  Time.deltaTime;
			}
		}
    }

	float time = 1.7f;

	public void InitButtonTool (M_Tool_Type m_type)
	{
		m_toolType = m_type;
		m_animation = GetComponent<SkeletonAnimation> ();
		// Subscribed on each call; whenever any of the five supply animations ends, ResetAnimation
		// runs.
		m_animation.state.End += new Spine.AnimationState.StartEndDelegate (state_End);
		m_transform = this.transform;
		m_origPos = m_transform.localPosition;
		Text_Count = m_transform.FindChild ("BoneFollower").FindChild ("Text_Count").gameObject;
		Image_Add = m_transform.FindChild ("BoneFollower").FindChild ("Image").gameObject;
		// Width-to-height ratio capped at 0.62, turned into a scale of 1080 / (1920 * width):
		// 1080x1920 gives 1, 1080x2340 gives about 1.22, and any wider screen gives about 0.91.
		float width = 1f * Screen.width / Screen.height;
		width = width > 0.62f ? 0.62f : width;
		m_origScale = 1f / (   width/ 1080f * 1920f);
		m_transform.localScale = Vector2.one * m_origScale;
		// The saved position is rescaled too: with factor 1.25, (400, -800) becomes (320, -1000).
		m_origPos.y *= m_origScale;
		m_origPos.x /= m_origScale;
		m_transform.localPosition = m_origPos;
		// Runs after Text_Count and Image_Add are found, since it uses both.
		ResetAnimation ();
        // Starts 1500 units to the right; moveIn then tweens it back to m_origPos.
        m_transform.localPosition = m_origPos + Vector2.right * 1500;
        StartCoroutine (moveIn());

    }

	void state_End (Spine.AnimationState state, int trackIndex)
	{
		// Compares the ended track's entry text with the five supply names, so hand and mirror
		// refills also return to the idle loop.
		if (state.GetCurrent (trackIndex).ToString () == M_Functions.Tool_MagicCap_Supply ||
		    state.GetCurrent (trackIndex).ToString () == M_Functions.Tool_FlyBroom_Supply ||
		    state.GetCurrent (trackIndex).ToString () == M_Functions.Tool_Hammer_Supply ||
		    state.GetCurrent (trackIndex).ToString () == M_Functions.Tool_Hand_Supply || 
		    state.GetCurrent (trackIndex).ToString () == M_Functions.Tool_Mirror_Supply)
		{
			ResetAnimation ();
			
		}
	}


	IEnumerator moveIn ()
	{
		// Each threshold the x position exceeds adds one wait: x 600 waits 0.8 s, x 100 waits 0.4
		// s, x -200 none, so buttons further right start later before the 0.8 s tween.
		float posX = m_origPos.x;
		if (posX > 500)
		{
			yield return new WaitForSeconds (waitTime);
		}
		if (posX > 250)
		{
			yield return new WaitForSeconds (waitTime);
		}
		if (posX > 50)
		{
			yield return new WaitForSeconds (waitTime);
		}
		if (posX > -150)
		{
			yield return new WaitForSeconds (waitTime);
		}
		transform.DOLocalMove (m_origPos, 0.8f).SetEase (Ease.InOutBack);
		
	}

	void addListener (GameObject m_obj)
	{
		EventTriggerListener.Get (m_obj).onClick = OnButtonClick;
	}

	void OnButtonClick (GameObject go)
	{

		// Clicks are ignored unless the game is playing or already using a tool.
		if (m_gamePlay.m_gameState != M_GameState.playing &&
		    m_gamePlay.m_gameState != M_GameState.useTools)
			return;

		if (go == Button_Tool)
		{

			// With nothing left, the item pack dialog opens for this tool and receives this
			// manager.
			if (M_GameData.getToolCount (m_toolType) <= 0)
			{
				GameObject dialog = (GameObject)Instantiate (m_ItemPark, Vector2.zero, Quaternion.identity);
				dialog.GetComponent <GetMoreTool> ().InitItemPark (m_toolType, this);
			} else
			{

				// A second click cancels: the hand tool's exchange is stopped, the game returns to
				// playing and the button goes back to rest.
				if (isActive)
				{
					isActive = false;
					//关闭道具交换手动画 刷新棋盘

					if (m_toolType == M_Tool_Type.ExchangeItems)
					{
						m_gamePlay.stopEchangeHand ();
					}

					M_GamePlay.Instance.m_gameState = M_GameState.playing;
					ReBackTool ();
					return;
				}
				isActive = true;
				string animationString = String.Empty;
				switch (m_toolType)
				{
				case M_Tool_Type.Hammer:
					animationString = M_Functions.Tool_Hammer_Loop_Active;
					break;
				case M_Tool_Type.FlyBroom:
					animationString = M_Functions.Tool_FlyBroom_Loop_Active;
					break;
				case M_Tool_Type.MagicCap:
					animationString = M_Functions.Tool_MagicCap_Loop_Active;
					break;
				case M_Tool_Type.ExchangeItems:
					animationString = M_Functions.Tool_Hand_Loop_Active;
					break;
				case M_Tool_Type.ResetAllItems:
					animationString = M_Functions.Tool_Mirror_Loop_Active;
					break;
				}
				// For a type outside the five cases the string stays empty, so only isActive
				// changes.
				if (animationString != String.Empty)
				{
					// M_GamePlay learns which tool is armed before it is switched to useTools.
					m_gamePlay.m_tool_Type = m_toolType;
					m_gamePlay.m_gameState = M_GameState.useTools;
					m_animation.AnimationName = animationString;
					m_animation.loop = true;
					// Drawn 5 orders above rest, raised 120 units and scaled 1.2 times while
					// active.
					m_renderer.sortingOrder = m_origLayer + 5;
					transform.DOLocalMoveY (m_origPos.y + 120, 0.3f).SetEase (Ease.InOutBack);
					transform.DOScale (m_origScale * 1.2f, 0.3f).SetEase (Ease.InOutBack);
					
				}
				
				
			}	





			// Reached after opening the dialog or activating, not after the early return on
			// cancel; every other ToolManager under the same parent goes back to rest, so only
			// this one can stay raised.
			ToolManager[] Tools = m_transform.parent.GetComponentsInChildren<ToolManager> ();

			for (int i = 0; i < Tools.Length; i++)
			{
				if (Tools [i] != this)
					Tools [i].ReBackTool ();
			} 


		} 
	}

	public void ReBackTool ()
	{
        // The order taken in Start is put back, 0 included; before Start there is nothing to put back.
        if (m_renderer != null)
        {
            m_renderer.sortingOrder = m_origLayer;
        }


        ResetAnimation ();
		// Cleared here too, so a sibling reset this way needs only one click to activate again.
		isActive = false;
		transform.DOLocalMoveY (m_origPos.y, 0.3f).SetEase (Ease.InOutBack);
		transform.DOScale (m_origScale,0.3f).SetEase (Ease.InOutBack);
	}

	public void ReFillTool ()
	{
		string animationString = String.Empty;
		switch (m_toolType)
		{
		case M_Tool_Type.Hammer:
			animationString = M_Functions.Tool_Hammer_Supply;
			break;
		case M_Tool_Type.FlyBroom:
			animationString = M_Functions.Tool_FlyBroom_Supply;
			break;
		case M_Tool_Type.MagicCap:
			animationString = M_Functions.Tool_MagicCap_Supply;
			break;
		case M_Tool_Type.ExchangeItems:
			animationString = M_Functions.Tool_Hand_Supply;
			break;
		case M_Tool_Type.ResetAllItems:
			animationString = M_Functions.Tool_Mirror_Supply;
			break;
		}
		
		if (animationString != String.Empty)
		{
			
			// Played unlooped on a new, higher track each time; its end then reaches state_End.
			m_animation.state.SetAnimation (index++, animationString, false);
		}
	}

	IEnumerator playAnimation (string AnimName, bool isLoop)
	{
		// Waits one frame, then sets the animation on the same growing track index.
		yield return 0;
		m_animation.state.SetAnimation (index++, AnimName, isLoop);
	}

	void ResetAnimation ()
	{
		// A count of zero or below counts as empty: the add icon replaces the number and the
		// Loop_Empty variant is chosen.
		bool hasEmpty = M_GameData.getToolCount (m_toolType) <= 0 ? true : false;
		if (hasEmpty)
		{
			Text_Count.SetActive (false);
			Image_Add.SetActive (true);
		} else
		{
			Text_Count.SetActive (true);
			Image_Add.SetActive (false);
			Text_Count.GetComponent<Text> ().text = M_GameData.getToolCount (m_toolType).ToString ();
		}
		
		string animationString = String.Empty;
		switch (m_toolType)
		{
		case M_Tool_Type.Hammer:
			if (hasEmpty)
			{
				animationString = M_Functions.Tool_Hammer_Loop_Empty;
			} else
			{
				animationString = M_Functions.Tool_Hammer_Loop_Normal;
			}
			break;
		case M_Tool_Type.FlyBroom:
			if (hasEmpty)
			{
				animationString = M_Functions.Tool_FlyBroom_Loop_Empty;
			} else
			{
				animationString = M_Functions.Tool_FlyBroom_Loop_Normal;
			}
			break;
		case M_Tool_Type.MagicCap:
			if (hasEmpty)
			{
				animationString = M_Functions.Tool_MagicCap_Loop_Empty;
			} else
			{
				animationString = M_Functions.Tool_MagicCap_Loop_Normal;
			}
			break;
		case M_Tool_Type.ExchangeItems:
			
			if (hasEmpty)
			{
				animationString = M_Functions.Tool_Hand_Loop_Empty;
			} else
			{
				animationString = M_Functions.Tool_Hand_Loop_Normal;
			}
			break;
		case M_Tool_Type.ResetAllItems:
			
			if (hasEmpty)
			{
				animationString = M_Functions.Tool_Mirror_Loop_Empty;
			} else
			{
				animationString = M_Functions.Tool_Mirror_Loop_Normal;
			}
			break;
		}
		if (animationString != String.Empty)
		{
			// Sets the base animation name and looping directly, unlike ReFillTool, which goes
			// through numbered tracks.
			m_animation.AnimationName = animationString;
			m_animation.loop = true;
		}
		
	}
}
