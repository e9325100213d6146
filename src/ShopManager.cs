/*
 * Runs the shop popup. It has two tabs, gold and pack, plus buttons for buying products, watching
 * a rewarded video for gold and opening the remove-ads popup. Start looks up the child nodes,
 * wires clicks, applies the current tab and ad state, registers itself with Aux_UnityAndroid.Inst
 * and slides the panel in. isGoldPart selects the tab. RefreshAdsButton loads CDTimeInSeconds from
 * saved data, and the refreshAdsCDTime coroutine counts it down each second. Close sets isEnd,
 * after which every click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
public class ShopManager : MonoBehaviour
{
	/// <summary>
	/// When a button here is clicked, its index is cast to M_PurchaseID, so the array order must
	/// follow that enum. Null entries get no listener. Start also reads entries 0 to 4.
	/// </summary>
	public GameObject[] BuyButtons;
	public GameObject VideoNotReady;
	public GameObject RemoveAds;
	private GameObject m_Panel_Gold;
	private GameObject m_Panel_Pack;
	private GameObject ButtonClose;
	private GameObject NoAdsButton;
	private GameObject AdsButton;
	private GameObject m_Scaler;

	[SerializeField]
	private GameObject CD_Ads;
	[SerializeField]
	private Text CDTimer;

	private Transform m_Tag_Positive;
	private Transform m_Tag_Negertive;
	private Image Image_Tag_Gold;
	private Image Image_Tag_Pack;
	private Text Text_Tag_Gold;
	private Text Text_Tag_Pack;

	/// <summary>
	/// ResetShopPart gives the selected tab the Acitve colour pair and the other tab the darker
	/// Hide pair.
	/// </summary>
	private Color Color_Tag_Image_Acitve = new Color(1, 246f / 255, 13f / 255);
	private Color Color_Tag_Image_Hide = new Color(200f / 255, 165f / 255, 9f / 255);

	private Color Color_Tag_Text_Acitve = new Color(252f / 255, 1, 188f / 255);
	private Color Color_Tag_Text_Hide = new Color(218f / 255, 204f / 255, 85f / 255);

	private bool isGoldPart = true;

	private bool isEnd = false;

	private int CDTimeInSeconds = 0;

	void Start()
	{
		m_Scaler = transform.FindChild("Scaler").FindChild("Scaler").gameObject;

		ButtonClose = m_Scaler.transform.FindChild("Button_Close").gameObject;
		addListener(ButtonClose);

		for (int i = 0; i < BuyButtons.Length; i++)
		{
			if (BuyButtons[i] != null)
			{
				addListener(BuyButtons[i]);
			}
		}


		Transform lv = m_Scaler.transform.FindChild("Background_Level");

		AdsButton = lv.FindChild("Ads").gameObject;
		addListener(AdsButton);

		NoAdsButton = lv.FindChild("NoAds").gameObject;
		addListener(NoAdsButton);
		refreshNoAdsButton();

		m_Panel_Gold = m_Scaler.transform.FindChild("Panel_Gold").gameObject;
		m_Panel_Pack = m_Scaler.transform.FindChild("Panel_Pack").gameObject;

		m_Tag_Positive = lv.FindChild("Tag_Positive");
		m_Tag_Negertive = lv.FindChild("Tag_Negertive");

		Image_Tag_Gold = lv.FindChild("Tag_Gold").GetComponent<Image>();
		Image_Tag_Pack = lv.FindChild("Tag_Pack").GetComponent<Image>();

		Text_Tag_Gold = Image_Tag_Gold.transform.FindChild("Text").GetComponent<Text>();
		Text_Tag_Pack = Image_Tag_Pack.transform.FindChild("Text").GetComponent<Text>();

		addListener(Image_Tag_Gold.gameObject);
		addListener(Image_Tag_Pack.gameObject);

		m_Scaler.transform.localPosition = Vector2.zero;

		// Reverses the first five buy buttons before handing them to MoveItems, so temp[0] is
		// BuyButtons[4] and temp[4] is BuyButtons[0].
		GameObject[] temp = new GameObject[5];
		for (int i = 4; i >= 0; i--)
		{
			temp[4 - i] = BuyButtons[i];
		}
		// ResetShopPart needs the panels and tags found above. RefreshAdsButton(true) then sets
		// the ad button without its pop-in scale animation.
		ResetShopPart();
		RefreshAdsButton(true);

		// Registers this instance with Aux_UnityAndroid.Inst, which stores it in its m_shopManager
		// field.
		Aux_UnityAndroid.Inst.m_shopManager = this;

		UIMovement.GetInstance().MoveItems(temp);
		UIMovement.GetInstance().UI_MoveIn(m_Scaler);
	}

	public void refreshNoAdsButton()
	{
		// NoAds is shown only while M_GameData.GetIsPlayAds() returns true.
		NoAdsButton.SetActive(M_GameData.GetIsPlayAds());
	}

	private void ResetShopPart()
	{
		m_Panel_Gold.SetActive(isGoldPart);
		m_Panel_Pack.SetActive(!isGoldPart);

		// The ad and NoAds buttons appear only on the gold tab, the ad button only with no
		// cooldown running and a video ready, as in RefreshAdsButton.
		AdsButton.SetActive(isGoldPart && CDTimeInSeconds <= 0 && Aux_UnityAndroid.Inst.hasAdVideo(true));
		if (!isGoldPart)
		{
			NoAdsButton.SetActive(false);
		}
		else
		{
			refreshNoAdsButton();
		}

		// The selected tab is moved under m_Tag_Positive and placed 24 units lower than the other
		// tab: y is -649 instead of -625. The x value stays 65 for gold and -430 for pack.
		if (isGoldPart)
		{
			Image_Tag_Gold.transform.parent = m_Tag_Positive;
			Image_Tag_Gold.color = Color_Tag_Image_Acitve;
			Text_Tag_Gold.color = Color_Tag_Text_Acitve;
			Image_Tag_Gold.transform.localPosition = new Vector2(65, -649);

			Image_Tag_Pack.transform.parent = m_Tag_Negertive;
			Image_Tag_Pack.color = Color_Tag_Image_Hide;
			Text_Tag_Pack.color = Color_Tag_Text_Hide;
			Image_Tag_Pack.transform.localPosition = new Vector2(-430, -625);
		}
		else
		{
			Image_Tag_Pack.transform.parent = m_Tag_Positive;
			Image_Tag_Pack.color = Color_Tag_Image_Acitve;
			Text_Tag_Pack.color = Color_Tag_Text_Acitve;
			Image_Tag_Pack.transform.localPosition = new Vector2(-430, -649);

			Image_Tag_Gold.transform.parent = m_Tag_Negertive;
			Image_Tag_Gold.color = Color_Tag_Image_Hide;
			Text_Tag_Gold.color = Color_Tag_Text_Hide;
			Image_Tag_Gold.transform.localPosition = new Vector2(65, -625);
		}
	}



	private void addListener(GameObject m_obj)
	{
		EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
	}

	void OnButtonClick(GameObject go)
	{
		if (isEnd)
		{
			return;
		}
		// The click sound comes from MapSounds in the "MapSence" scene and from LevelSounds in any
		// other scene.
		if (Application.loadedLevelName == "MapSence")
		{
			MapSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
		}
		else
		{
			LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
		}
		if (go == ButtonClose)
		{
			isEnd = true;
			UIMovement.GetInstance().UI_MoveOut(m_Scaler);
		}
		else if (go == AdsButton)
		{
		    if (Aux_UnityAndroid.Inst.hasAdVideo(true))
		    {
		        Aux_UnityAndroid.Inst.showAdVideo(M_VungleAds.Ads_AddGolds);
		    }
		    else
		    {
		        Instantiate(VideoNotReady, Vector2.zero, Quaternion.identity);
		    }
        }
		else if (go == NoAdsButton)
		{
			// Spawns a RemoveAds popup; the shop stays open behind it.
			GameObject m_remove = Instantiate(RemoveAds, Vector2.zero, Quaternion.identity) as GameObject;
		}

		else if (go == Image_Tag_Gold.gameObject)
		{
			// Clicking the tab that is already selected does nothing. Clicking the other tab flips
			// isGoldPart and redraws both panels and tags.
			if (isGoldPart)
			{
				return;
			}
			else
			{
				isGoldPart = true;
				ResetShopPart();
			}
		}
		else if (go == Image_Tag_Pack.gameObject)
		{
			if (isGoldPart)
			{
				isGoldPart = false;
				ResetShopPart();
			}
			else
			{
				return;
			}
		}

		// Buy buttons are matched by reference, and the matching position is used as the purchase
		// id; for example, BuyButtons[2] buys (M_PurchaseID)2.
		for (int i = 0; i < BuyButtons.Length; i++)
		{
			if (go == BuyButtons[i])
			{
				Aux_UnityAndroid.Inst.BuyProduct((M_PurchaseID)i);
				break;
			}
		}
	}

	/// <summary>
	/// While a gold-video cooldown is saved, the ad button hides, and the countdown label fades in
	/// and starts ticking. The coroutine is stopped by name first so two countdowns never run at
	/// once. With no cooldown, the button shows only if a video is ready, and it pops in by scale
	/// unless isStart is true.
	/// </summary>
	public void RefreshAdsButton(bool isStart = false)
	{
		CDTimeInSeconds = M_GameData.GetRewardAdsCDTime(AdsCDType.Ads_AddGold);
		if (CDTimeInSeconds > 0)
		{
			AdsButton.SetActive(false);
			CD_Ads.SetActive(true);
			MyDotweenAdd.FadeTo(CD_Ads, 1, 0.3f, Ease.Linear);

			CDTimer.text = M_Functions.IntToTimeType_Hour(CDTimeInSeconds);

			StopCoroutine("refreshAdsCDTime");
			StartCoroutine("refreshAdsCDTime");
		}
		else
		{
			if (Aux_UnityAndroid.Inst.hasAdVideo(true))
			{
				AdsButton.SetActive(true);

				if (!isStart)
				{
					AdsButton.transform.DOScale(0, 0.5f).SetEase(Ease.InOutElastic).From();
				}
				
				CD_Ads.SetActive(false);
				
			}
			else
			{
				AdsButton.SetActive(false);
				CD_Ads.SetActive(false);
			}
		}

	}

	/// <summary>
	/// Lowers CDTimeInSeconds once per second and updates the label; for example, 3 reaches 0 after
	/// about three seconds. It then fades CD_Ads out, adding a CanvasGroup if it has none, and
	/// shows the ad button with its pop-in if a video is ready.
	/// </summary>
	IEnumerator refreshAdsCDTime()
	{
		while (CDTimeInSeconds > 0)
		{
			yield return new WaitForSeconds(1);
			CDTimeInSeconds--;

			CDTimer.text = M_Functions.IntToTimeType_Hour(CDTimeInSeconds);
		}

		if (CD_Ads.GetComponent<CanvasGroup>() == null)
		{
			CD_Ads.AddComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
			{
				CD_Ads.SetActive(false);
			});
		}
		else
		{
			CD_Ads.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
			{
				CD_Ads.SetActive(false);
			});
		}
		if (Aux_UnityAndroid.Inst.hasAdVideo(true))
		{
            AdsButton.SetActive(true);
			AdsButton.transform.DOScale(0, 0.5f).SetEase(Ease.InOutElastic).From();
		}
		

	}

}
