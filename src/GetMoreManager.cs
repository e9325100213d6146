/*
 * Runs the pop-up that refills lives, with a gold refill, a rewarded video and a close button.
 * Start wires the buttons, prices the refill from the current heart count, slides the panel in and
 * sets up the video button. A click then slides the panel out, buys five hearts and flies the
 * panel toward the map's heart icon, or plays a video. While the video's cooldown runs, a
 * coroutine counts it down once a second and brings the button back when it ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class GetMoreManager : MonoBehaviour {

	public GameObject VideoNotReady;
	public GameObject Shop;
	
	private GameObject Button_Ads;
	private GameObject Button_Close;
	private GameObject Button_RefillLives;
	
	private Transform m_transform;
	private HeadInMap m_headInMap;
	
	private bool isEnd = false;
    [SerializeField]
    private GameObject CD_Ads;
    [SerializeField]
    private Text CDTimer;
    [SerializeField]
    private Text MSG;

	/// <summary>
	/// Seconds left before the heart video is offered again; refreshAdsCDTime decrements it.
	/// </summary>
	private int CDTimeInSeconds = 0;
	private int GoldNeeds = 190;
	[SerializeField] Text Text_Golds;

	// Use this for initialization
	void Start () {
		m_transform = transform.FindChild ("Scaler").FindChild("Scaler");
		Button_Close = m_transform.FindChild ("Button_Close").gameObject;
		Button_RefillLives = m_transform.FindChild ("Background_Level").FindChild ("RefillLives").gameObject;
		Button_Ads = m_transform.FindChild ("Background_Level").FindChild ("AdsButton").gameObject;
		
		addListener (Button_Close);
		addListener (Button_RefillLives);
		addListener( Button_Ads );
		
		Button_RefillLives.transform.FindChild ("GoldBar").FindChild ("Text_Count").GetComponent<Text> ().text = GoldNeeds.ToString();
		
		if (Application.loadedLevelName == "MapSence") {
			// m_headInMap stays null outside the map scene, which is why its uses below sit in
			// empty try/catch blocks.
			m_headInMap = HeadInMap.Instance;
		}
		if (M_GameData.getHeart () > 4) {
			Button_RefillLives.SetActive (false);
		} else {
			Button_RefillLives.SetActive (true);
			int nowHeart = M_GameData.getHeart ();
			// Each missing heart adds 40 gold: 0 hearts cost 200, 2 hearts cost 120 and 4 hearts
			// cost 40.
			GoldNeeds = 200 - nowHeart * 40;
			Text_Golds.text = GoldNeeds.ToString ();
		}
		UIMovement.GetInstance ().UI_MoveIn (m_transform.gameObject);
		
		// With isStart true, the ad button appears without its pop-in scale tween.
		RefreshAdsButton (true);
		
		// Stores this panel on the shared Aux_UnityAndroid instance so that object holds a
		// reference to it.
		Aux_UnityAndroid.Inst.m_moreManager = this;
	}

	private void addListener(GameObject m_obj){
		EventTriggerListener.Get (m_obj).onClick = OnButtonClick;
	}

	void OnButtonClick(GameObject go){
		if (isEnd) {
			return;
		}
		if (Application.loadedLevelName == "MapSence") {
			MapSounds.Instance.PlayAudio (M_Functions.M_AudioName.UI_PushButton);
		} else {
			LevelSounds.Instance.PlayAudio (M_Functions.M_AudioName.UI_PushButton);
		}

		if (go == Button_Close) {
			isEnd = true;
			UIMovement.GetInstance ().UI_MoveOut (m_transform.gameObject);
		} else if (go == Button_RefillLives) {
			if(M_GameData.GetPlayerGold() >= GoldNeeds){
				M_GameData.AddPlayerGold(-GoldNeeds);
				M_GameData.setHeart(5);
				try{
					m_headInMap.checkTime();
				}catch{}

				isEnd = true;
				moveOut ();
			}else{
				Instantiate(Shop,Vector2.zero, Quaternion.identity);
			}
		} else if (go == Button_Ads) {
            if(Aux_UnityAndroid.Inst.hasAdVideo(true))
            {
                Aux_UnityAndroid.Inst.showAdVideo(M_VungleAds.Ads_AddHeart, null, null, null);
            }
            else
            {
                Instantiate(VideoNotReady, Vector2.zero, Quaternion.identity);
            }
			
		}
	}

	void moveOut(){
		transform.FindChild ("Scaler").FindChild ("Curtain").GetComponent<Image> ().color = Color.clear;

		try{
			// Shrinks and spins the panel toward the map's heart icon over 0.5 s and destroys it
			// when the rotation ends. Outside the map scene, only the scale and the rotation run.
			m_transform.DOMove (m_headInMap.m_HeartPos, 0.5f);
		}catch{

		}

		m_transform.DOScale (0f, 0.5f);
		m_transform.DORotate (Vector2.left, 0.5f, RotateMode.Fast).OnComplete (() => {
			Destroy(gameObject);
		});
	}
	
	public void RefreshAdsButton(bool isStart = false)
    {
		CDTimeInSeconds = M_GameData.GetRewardAdsCDTime(AdsCDType.Ads_AddHeart);
		if (CDTimeInSeconds > 0)
		{
			Button_Ads.SetActive(false);
			CD_Ads.SetActive(true);
			MyDotweenAdd.FadeTo(CD_Ads, 1f, 0.3f, Ease.Linear);
            CDTimer.text = M_Functions.IntToTimeType_Hour(CDTimeInSeconds);
			// Stopping first keeps a single countdown running when this method is called again.
			// Stopping by name works because the coroutine is also started by name.
			StopCoroutine("refreshAdsCDTime");
			StartCoroutine("refreshAdsCDTime");
			if(M_GameData.getHeart() >= 5)
			{
				MSG.text = "Your life is full!";
			}
		}
		else
		{
			
			Button_Ads.SetActive(true);
			if(!isStart)
			{
				// From() plays the scale from 0 up to the current size, popping the button in.
				Button_Ads.transform.DOScale(0, 0.5f).SetEase(Ease.InOutElastic).From();
			}
			CD_Ads.SetActive(false);
			if(M_GameData.getHeart() >= 5)
			{
				MSG.text = "Your life is full!";
			}
		}
	}
	
	System.Collections.IEnumerator refreshAdsCDTime()
	{
		while (CDTimeInSeconds > 0)
		{
			yield return new WaitForSeconds(1);
			CDTimeInSeconds--;
            CDTimer.text = M_Functions.IntToTimeType_Hour(CDTimeInSeconds);
		}
		// DOFade here is a CanvasGroup tween, so a CanvasGroup is added when CD_Ads has none.
		if (CD_Ads.GetComponent<CanvasGroup>() == null)
		{
			CD_Ads.AddComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() => {
				CD_Ads.SetActive(false);
			});
		}
		else
		{
			CD_Ads.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() => {
				CD_Ads.SetActive(false);
			});
		}
		// The button comes back only if a video is loaded; otherwise it stays hidden.
		if (Aux_UnityAndroid.Inst.hasAdVideo(true))
		{
			Button_Ads.SetActive(true);
			Button_Ads.transform.DOScale(0, 0.5f).SetEase(Ease.InOutElastic).From();
		}
	}
}
