/*
 * Sets up one message row from an M_GameData.MessageInfo. Its Type picks which icon is shown,
 * heart or unlock, and the button label; Message fills the description, or shows "(Empty!)" when
 * it is the empty string. A button click then acts by Type. A received heart adds a heart,
 * refreshes the HeadInMap timer and deletes the message. A received level records unlock help with
 * the sender's FBID and name, unlocks the NextButton and deletes the message. The two ask types
 * only store the request ID. The callbacks delete the message when given M_Functions.Success.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class MessageItemManager : MonoBehaviour {

	private M_GameData.MessageInfo m_messageInfo;
	private HeadInMap m_headInMap;

	private GameObject Type_Heart;	// 赠送爱心

	private GameObject Type_Unlock;  // 解锁场景

	private GameObject Button;		// 按钮

	private Text Text_Discribe;		// 描述
	private Text Text_Button;		// 按钮上写的字

	private Transform m_transform;

	private string m_RequestID;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void InitMessageItem( M_GameData.MessageInfo message , HeadInMap headInMapScript)
	{
		m_messageInfo = message;
		m_headInMap = headInMapScript;

		m_transform = transform;

		Type_Heart = m_transform.FindChild ("Type_Heart").gameObject;
		Type_Unlock = m_transform.FindChild ("Type_Unlock").gameObject;
		Button = m_transform.FindChild ("Button").gameObject;
		
		Text_Discribe = m_transform.FindChild ("Text_Discribe").GetComponent<Text> ();
		Text_Button = Button.transform.FindChild ("Text_Button").GetComponent<Text> ();

		// 初始化文本
		switch (m_messageInfo.Type) 
		{
		// An unknown Type leaves both icons and the button text as they are in the prefab.
		case "AskForLive":
			Type_Unlock.SetActive(false);
			Type_Heart.SetActive(true);
			Text_Button.text = "SEND";
			break;
		case "ReciveLive":
			Type_Unlock.SetActive(false);
			Type_Heart.SetActive(true);
			Text_Button.text = "GOT IT";
			break;
		case "AskForLevel":
			Type_Unlock.SetActive(true);
			Type_Heart.SetActive(false);
			Text_Button.text = "SEND";
			break;
		case "ReciveLevel":
			Type_Unlock.SetActive(true);
			Type_Heart.SetActive(false);
			Text_Button.text = "GOT IT";
			break;
		default:
			break;
		}

		if (m_messageInfo.Message == string.Empty) 
		{
			Text_Discribe.text = "(Empty!)";
		}
		else 
		{
			Text_Discribe.text = m_messageInfo.Message;
		}
		// The listener is added only after the fields above are set, because OnButtonClick reads
		// Button and m_messageInfo.
		addListener (Button);
	}

	void addListener(GameObject m_obj)
	{
		EventTriggerListener.Get (m_obj).onClick = OnButtonClick;
	}
	
	private void OnButtonClick(GameObject go)
	{
		// 点击按钮
		if (go == Button) 
		{
			switch (m_messageInfo.Type) 
			{
			case "AskForLive":
				// Only stores the request ID. This type does not delete the message here.
				m_RequestID = m_messageInfo.ReQuestID;
				break;
			case "ReciveLive":
				M_GameData.AddHeart();
				m_headInMap.checkTime();
				// The message is deleted after the heart is added and the timer is refreshed.
				M_GameData.DeleteMessage(m_messageInfo);
				break;
			case "AskForLevel":
				m_RequestID = m_messageInfo.ReQuestID;
				break;
			case "ReciveLevel":
				Debug.Log ("增加一个解锁位哦！");
				M_GameData.SetMapUnlockInfo(new M_MapUnlockHelperInfo
				                            {
					isBought = false,
					isGetHelp = true,
					HelperFBID = m_messageInfo.FBID,
					HelperName = m_messageInfo.Name,
				});
				// Needs an object tagged "NextButton" with a NextButton component in the loaded
				// scene.
				GameObject.FindGameObjectWithTag("NextButton").GetComponent<NextButton>().Unlock();
				M_GameData.DeleteMessage(m_messageInfo);
				break;
			default:
				break;
			}
		}
	}

	// 数据成功或失败回调函数
	private void AskForLiveCallBack(string isSuccess)
	{
		if (isSuccess == M_Functions.Success) 
		{
			M_GameData.DeleteMessage(m_messageInfo);
		}
	}
	
	// 数据成功或失败回调函数
	private void AskForLevelCallBack(string isSuccess)
	{
		if (isSuccess == M_Functions.Success) 
		{
			M_GameData.DeleteMessage(m_messageInfo);
		}
	}
}
