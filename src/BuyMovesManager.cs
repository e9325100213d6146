/*
 * Shows the pay-to-continue panel when a level needs a revive. Start builds the view from
 * LevelManager state: either boss blood icons or up to three goal slots. It also prices the revive
 * in gold and slides the panel in. A click on Close or PlayOn ends the offer, and the isEnd flag
 * makes the first accepted click final so later taps are ignored. A paid revive deducts gold,
 * calls Revive on the level and tweens the panel toward the level's step position before
 * destroying it, while a short balance only opens the shop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BuyMovesManager : MonoBehaviour {

	public GameObject Shop; 

	GameObject Button_Close, Button_PlayOn;
	Transform Goals, GoalBoss, BossBloods, m_TextDetail, m_transform;
	private LevelManager m_levelManager;
	/// <summary>
	/// Base price; Start doubles it once per earlier revive.
	/// </summary>
	private int GoldNeeds = 80;
	void Start () {

        
		m_transform = transform.FindChild("Scaler").FindChild("Scaler");
		Transform tempLevel = m_transform.FindChild("Background_Level");
		Button_Close = m_transform.FindChild("Button_Close").gameObject;
        Button_PlayOn = tempLevel.FindChild("PlayOn").gameObject;
		addListener(Button_Close);
		addListener(Button_PlayOn);
		m_levelManager = LevelManager.Instance;
        // Price doubles with each revive: ReviveTime 0 gives 80, 1 gives 160, 2 gives 320. It is
        // computed once here, so the label and the later gold check agree.
        GoldNeeds = GoldNeeds * (int)Mathf.Pow(2,m_levelManager.ReviveTime);
        Button_PlayOn.transform.FindChild("GoldBar").FindChild("Text_Count").GetComponent<Text>().text =GoldNeeds.ToString();
		m_TextDetail = tempLevel.FindChild("Text_Detail");
		Goals = tempLevel.FindChild("Goals");
		GoalBoss = tempLevel.FindChild("GoalBoss");
		if (m_levelManager.isModBoss)
		{
			Goals.gameObject.SetActive(false);
			BossBloods = GoalBoss.FindChild("Bloods");
			int allBloods = m_levelManager.BossBloods;
			int restBlood = m_levelManager.BossBloodRest;
			// Icons are 83 units apart and centred on the parent: with 3 bloods X is 83, so they
			// sit at -83, 0 and 83.
			float X = (allBloods - 1) / 2f * 83f;  
			for (int i = 0; i < allBloods; i++) {
				Transform child = (Transform)Instantiate( m_levelManager.m_BossBlood , Vector2.zero, Quaternion.identity);
				child.parent = BossBloods;
				child.localPosition = new Vector2(-X + 83 * i,0);
				BloodManager manager = child.GetComponent<BloodManager>();
				// The last BossSkillBlood icons in the row are marked as skill bloods.
				if (i < allBloods - m_levelManager.BossSkillBlood)
					manager.SetSkillBlood(false);
				else
					manager.SetSkillBlood(true);
				// Leading icons stand for blood already lost: with 5 bloods and 2 left, indices 0
				// to 2 are damaged.
				if (i < allBloods - restBlood)
				{
					manager._DoDamage();
				}
			}
		}
		else
		{
			GoalBoss.gameObject.SetActive(false);
			UIHeadManager m_UIHeadManager = m_levelManager.m_UIHeadManager;

			M_Functions.LevelTarget m_target = new M_Functions.LevelTarget();

			// 1 ==level_target_1
			m_target = m_UIHeadManager.GetLevelTarget(1);
			// A NeedCount of 0 marks an unused target; the chain stops at the first such target
			// and hides the slots after it.
			if (m_target.NeedCount == 0)
			{
				Goals.gameObject.SetActive(false);
			}
			else
			{
				initTarget(Goals.FindChild("Goal1"), m_target);

				// 2 == level_target_2
				m_target = m_UIHeadManager.GetLevelTarget(2);
				if (m_target.NeedCount == 0)
				{
					Goals.FindChild("Goal2").gameObject.SetActive(false);
					Goals.FindChild("Goal3").gameObject.SetActive(false);
					// With only one goal it is shifted 300 units right; with two, the branch below
					// shifts them 100 and 200.
					Goals.FindChild("Goal1").localPosition += Vector3.right * 300f;
				}
				else
				{
					initTarget(Goals.FindChild("Goal2"), m_target);

					// 3 == level_target_3
					m_target = m_UIHeadManager.GetLevelTarget(3);
					if (m_target.NeedCount == 0)
					{
						Goals.FindChild("Goal3").gameObject.SetActive(false);
						Goals.FindChild("Goal1").localPosition += Vector3.right * 100f;
						Goals.FindChild("Goal2").localPosition += Vector3.right * 200f;
					}
					else
					{
						initTarget(Goals.FindChild("Goal3"), m_target);
					}
				}
			}
		}
		UIMovement.GetInstance().UI_MoveIn_Paper(m_transform.gameObject);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Revive_Show);
	}

	private void initTarget(Transform target,M_Functions.LevelTarget targetInfo)
	{
		Image image = target.FindChild("Target").GetComponent<Image>();
		image.sprite = targetInfo.m_TargetSprite;
		image.SetNativeSize();
		image.transform.localRotation = targetInfo.ImageRotation;
		target.FindChild("Text_Count").GetComponent<Text>().text = targetInfo.OwnCount + "/" + targetInfo.NeedCount;
		// A met target (own count at least the needed count) gets the completed colours and loses
		// Image_Leak; an unmet one loses Image_Full instead.
		if (targetInfo.OwnCount >= targetInfo.NeedCount)
		{
			target.FindChild("Text_Count").GetComponent<Text>().color = new Color(0.04705882238f,0.5411764979f,0.2196078449f);
			target.FindChild("Image").GetComponent<Image>().color = new Color(0.4313725531f,0.862745104f,0.08235293627f);
			target.FindChild("Image_Leak").gameObject.SetActive(false);

		}
		else
		{
			target.FindChild("Image_Full").gameObject.SetActive(false);
		}
	}

	private void addListener(GameObject m_obj)
	{
		EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
	}
	private bool isEnd;
	private void OnButtonClick(GameObject go)
	{
		// Set once a choice is accepted, so a repeated tap cannot charge gold twice or restart the
		// move-out.
		if (isEnd)
			return;
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
		if (go == Button_Close)
		{
			m_levelManager.ReviveTime = M_Functions.MaxReviveTime;   ///在点击close结束的时候复位
			M_GamePlay.Instance.m_gameState = M_GameState.playing;
			isEnd = true;
			UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
		}
		else if (go == Button_PlayOn)
		{
            // Without enough gold the shop opens and isEnd stays false, so the player can press
            // PlayOn again at the same price.
            if(M_GameData.GetPlayerGold()>= GoldNeeds )
            {
                M_GameData.AddPlayerGold(-GoldNeeds);
                m_levelManager.Revive();
                moveOut();
                isEnd = true;
            }
            else
            {
                Instantiate(Shop,new Vector2(0,0),Quaternion.identity);
            }
           
          
		}
	}
	private void moveOut()
	{
		transform.FindChild("Scaler").FindChild("Curtain").GetComponent<Image>().color =Color.clear;
		// All three tweens last 0.5 s; when the scale tween completes, the whole panel object is
		// destroyed, not just the scaler.
		m_transform.DOMove(m_levelManager.m_StepPos,.5f);
		m_transform.DORotate(Vector2.left,.5f);
		m_transform.DOScale(Vector2.zero,.5f).OnComplete(() =>{
			Destroy(gameObject);
		});
	}
}
