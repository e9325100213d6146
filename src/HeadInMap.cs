/*
 * Drives a header showing the player's gold, the heart count with a refill countdown or an
 * unlimited-life timer, and the turn-reward and special-offer buttons. Awake stores the latest
 * instance in Instance. Start looks up the children under "Scaler", wires clicks, then runs
 * checkTime and RefreshSpecialOffer, which need those lookups done first. Update counts m_time
 * down and calls checkTime whenever it drops below zero, and checkTime also runs on resume from
 * pause. Clicks on gold, heart, offer and reward spawn the matching dialog prefab at the origin.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

	public class HeadInMap : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake; the last instance to wake replaces any earlier one.
		/// </summary>
		public static HeadInMap Instance = null;

		Transform m_head;
		Transform m_transform;

		Text m_Gold;
		Text m_heart;
		Text m_Timer;
		float m_timeStamp;
		GameObject SpecialOfferButton;
		GameObject TurnRewardButton;
		GameObject LifeUnlimitedImage;
		public GameObject GetMore;
		public GameObject m_SpecialOffer;
		public GameObject m_TurnRewardTable;
		public GameObject Shop;
		GameObject AddHeart_Image;
		GameObject AddGold;
		GameObject AddHeart;

		[HideInInspector]
		public Vector2 m_HeartPos;

		Transform m_HideButton;
		Transform m_ShowButton;
		Transform m_lockedInfo;

		/// <summary>
		/// Seconds left before Update calls checkTime again; starts at 1800 (30 minutes) and is
		/// overwritten by checkTime and ShowHeart.
		/// </summary>
		float m_time = 30 * 60;
		/// <summary>
		/// Display mode set by checkTime: in 0, Update writes m_time as m:ss; in 1 and 2 the label
		/// keeps the text checkTime wrote.
		/// </summary>
		int TimeUnit;
	
		GameObject m_Msg_Count;
		GameObject m_LockedButton;
		GameObject m_MessageButton;
		GameObject m_NoMsgText;
		GameObject m_Curtain;
		GameObject m_Shadow;
		GameObject m_Panels;
	
		Color m_Message_Background = new Color (174 / 255f, 135 / 255f, 219 / 255f);
		Color m_College_Background = new Color (214 / 255f, 145 / 255f, 220 / 255f);
	
		Color m_Message_N_Mix = new Color (137 / 255f, 126 / 255f, 145 / 255f);
		Color m_College_N_Mix = new Color (107 / 255f, 101 / 255f, 129 / 255f);
	
		Color m_Color_Msg_Count_P = new Color (208 / 255f, 248 / 255f, 253 / 255f);
		Color m_Color_Msg_Count_N = new Color (147 / 255f, 140 / 255f, 164 / 255f);
	
		Color m_Color_Msg_Table_P = new Color (255 / 255f, 38 / 255f, 153 / 255f);
		Color m_Color_Msg_Table_N = new Color (123 / 255f, 43 / 255f, 120 / 255f);
	
		Color m_Color_Button_P = new Color (92 / 255f, 54 / 255f, 180 / 255f);
		Color m_Color_Button_N = new Color (52 / 255f, 47 / 255f, 105 / 255f);
	
		Vector2 m_origMsgButtonPos;
		Vector2 m_origClgButtonPos;
		Vector2 m_origButtonsPos;
	
		Text m_Text_Locked;
		Text m_Text_LockedDiscribe;
		Text m_Text_Msg_Count;
		Text m_TitleName;
	
		ArrayList m_MessagesManagers = new ArrayList ();
	
		int LockState = 0;

		/// <summary>
		/// False only while hearts are full, which stops the countdown in Update, so hearts are
		/// then refreshed only by outside checkTime calls or a resume.
		/// </summary>
		bool isTimerStart = true;
		float Scale;

		SkeletonAnimation m_SpinAnimation;
		/// <summary>
		/// Track index for the next SetAnimation on the reward button; grows by one per call and is
		/// never reset.
		/// </summary>
		int Index_Anim;

		void Awake () {
			Instance = this;
		}

		// Use this for initialization
		void Start ()
		{
			
			m_transform = transform.FindChild ("Scaler");
			// Height-to-width ratio relative to 1920x1080 portrait: a 1080x2340 screen gives 2340
			// / 1080 / 1920 * 1080 = 1.21875, and 1080x1920 gives 1.
			Scale = 1f * Screen.height / Screen.width / 1920f * 1080f;


			m_head = m_transform.FindChild ("Head");
			m_Gold = m_head.FindChild ("Golds").FindChild ("Gold_Text").GetComponent<Text> ();
			m_Gold.text  = M_GameData.GetPlayerGold ().ToString();
			m_Timer = m_head.FindChild ("Heart").FindChild ("Heart_Text").GetComponent<Text> ();
			m_heart = m_head.FindChild ("Heart").Find ("Heart_Image").FindChild ("Heart_Text").GetComponent<Text> ();
			LifeUnlimitedImage = m_head.FindChild ("Heart").Find ("Heart_Image").FindChild ("Image").gameObject;
			m_HeartPos = m_heart.transform.position;	
			// Reads 0 when the key is absent.
			m_timeStamp = PlayerPrefs.GetFloat ("TimeStamp", 0);
            SpecialOfferButton = m_transform.FindChild("SpecialOfferButton").gameObject;
            TurnRewardButton = m_transform.FindChild("TurnRewardButton").gameObject;

            // Fetched before RefreshTurnRewardButtonAnimation, which sets its state.
            m_SpinAnimation = TurnRewardButton.GetComponentInChildren<SkeletonAnimation>();
            addListener(TurnRewardButton);

            RefreshTurnRewardButtonAnimation();

			AddHeart_Image = m_head.FindChild ("Heart").FindChild ("Add_button").gameObject;

            AddGold   = m_head.FindChild("Golds").gameObject;
            AddHeart  = m_head.FindChild("Heart").gameObject;
            addListener(AddGold);
            addListener(AddHeart);

			// Needs m_heart, m_Timer, LifeUnlimitedImage and AddHeart_Image, so it runs only after
			// all the lookups above.
			checkTime ();
			RefreshSpecialOffer ();

		}

        // Update is called once per frame
        void Update ()
		{
			if (isTimerStart)
			{
				m_time -= Time.deltaTime;
				
				// After passing zero the countdown is set back to 1800 and checkTime then usually
				// replaces it with a value of its own.
				if (m_time < 0)
				{
					m_time = 30 * 60;
					checkTime ();
				}
				// Minutes:seconds text only in unit 0; seconds are zero-padded, so 65 s shows
				// "1:05".
				if (TimeUnit==0&&isTimerStart) {
					m_Timer.text = (int)m_time / 60 +":"+ ((int)m_time % 60).ToString("00");
					
				}
			}
			
		}



		void OnApplicationPause(bool PauseState) {
			
			// Runs only on resume (PauseState false), so the display is recomputed from M_GameData
			// after the pause; any exception from checkTime is swallowed.
			if (!PauseState) {
			
				try
				{
					checkTime ();
				}
				catch
				{}
			}
		}


	/// <summary>
	/// With unlimited life it hides the heart count, shows the unlimited image and label, and sets
	/// m_time as the delay until the next recheck; otherwise ShowHeart takes over.
	/// </summary>
	public void checkTime ()
	{
		if (M_GameData.IsLifeUnlimited ())
		{
			m_heart.gameObject.SetActive (false);
			LifeUnlimitedImage.SetActive (true);
			AddHeart_Image.SetActive (false);
			m_Timer.text =  M_GameData.GetLifeUnlimitedTime ();
			isTimerStart = true;
			int time = M_GameData.GetLifeUnlimitedTimeLeft ();
			
			// Under an hour, Update shows the remaining seconds itself as m:ss.
			if (time < 60 * 60)
			{
				
				m_time = time;
				
				
				TimeUnit = 0;
			} else if (time < 24 * 60 * 60)
			{
				// For example, 5000 left gives unit 1 and m_time 20, so Update calls checkTime
				// again in 20 s to refresh the label.
				m_time = time % 60;
				
				
				TimeUnit = 1;
			} else
			{
				// For example, 90000 left gives 0, so the recheck happens on the next frame.
				m_time = time % (60 * 60);
				TimeUnit = 2;
				
			}
		} else
		{
			ShowHeart ();
		}
	}

	/// <summary>
	/// UpdateHeart runs before getHeart so the count read is current; a count of 5 is treated as
	/// full, which hides the add button and stops the timer.
	/// </summary>
	void ShowHeart ()
	{
		m_heart.gameObject.SetActive (true);
		LifeUnlimitedImage.SetActive (false);
		M_GameData.UpdateHeart ();
		int heart = M_GameData.getHeart ();
		if (heart == 5)
		{
			m_Timer.text = "FULL";
			isTimerStart = false;
			AddHeart_Image.SetActive (false);
		} else
		{
			isTimerStart = true;
			TimeUnit = 0;
			m_time = M_GameData.getTimer ();
			// For example, getTimer returning 125 shows "2:05".
			m_Timer.text = (int)m_time / 60 +":"+ ((int)m_time % 60).ToString("00");
			AddHeart_Image.SetActive (true);
		}
		m_heart.text = heart.ToString ();
	}


	public void refreshGold ()
	{
		m_Gold.text =  M_GameData.GetPlayerGold().ToString();
	}


    public  void RefreshTurnRewardButtonAnimation() {
        // Each call sets a looping animation on a new, higher track index: "ZP_XH" while
        // GetTurnRewardCosts is above 0, "ZP_XH2" otherwise.
        if( M_GameData.GetTurnRewardCosts() > 0 ) {
            m_SpinAnimation.state.SetAnimation( Index_Anim++, "ZP_XH" ,true);
        } else {
            m_SpinAnimation.state.SetAnimation( Index_Anim++, "ZP_XH2" ,true);
        }
    }


    public void RefreshSpecialOffer() {

	    // The button starts hidden, and the offer flag is read again after GetSpecialOfferTime, so
	    // it shows only if still set after that call.
	    SpecialOfferButton.SetActive (false);

        bool specialOfferHidden = true;

        if (M_GameData.GetSpecialOffer()) {
            M_GameData.GetSpecialOfferTime();
            if (M_GameData.GetSpecialOffer()) {
                SpecialOfferButton.SetActive(true);
                specialOfferHidden = false;
                addListener(SpecialOfferButton);
            }
        }

        if( specialOfferHidden ) {
            // Moves the reward button up 400 local units; the shift adds up on every call that
            // ends with the offer hidden.
            TurnRewardButton.transform.localPosition += Vector3.up * 400f;
        }        
    }

    private void addListener(GameObject m_obj)
    {
        // Every wired object routes to OnButtonClick, which tells them apart by comparing the
        // sender.
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

   void OnButtonClick(GameObject go)
    {
        if (go == AddGold)
        {
            // Dialogs are spawned at the origin with no parent, and no reference to them is kept
            // here.
            GameObject dialog = (GameObject)Instantiate(Shop, Vector2.zero, Quaternion.identity);
        }
        else if (go == AddHeart)
        {
            // The heart button does nothing while life is unlimited.
            if (M_GameData.IsLifeUnlimited())
                return;
            GameObject dialog = (GameObject)Instantiate(GetMore, Vector2.zero, Quaternion.identity);
        }
        else if (go == m_LockedButton)
        {
            switch (LockState)
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    break;
                default:
                    break;
            }
        }
        else if( go == SpecialOfferButton ) {
           GameObject dialog = (GameObject)Instantiate( m_SpecialOffer, Vector2.zero, Quaternion.identity );
        } 
        else if( go == TurnRewardButton ) {
			GameObject dialog = (GameObject)Instantiate( m_TurnRewardTable, Vector2.zero, Quaternion.identity );     
        }
	}

    private Image Image_HonorAchieve;
    private Text Text_StudentCount;
    private Text Text_Achieves;
    private Text Text_Rank1;
    private Text Text_Rank2;
    private Text Text_Rank3;
    private Text Text_Score1;
    private Text Text_Score2;
    private Text Text_Score3;
    public Sprite[] HonorAchieves;
}
