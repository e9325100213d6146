/*
 * Drives a Spine loading screen. startLoading records which scene change is pending, hides the
 * text, picks a skin and guide text by index, and a frame later plays the entry animation. When
 * the entry animation ends, state_End calls LoadLevelSence on the requesting component, whose
 * public field the spawner must set. StartLoadedSence plays the exit animation, frozen for 0.2 s,
 * and fades the text out. When the exit animation ends, the object is destroyed. The chosen index
 * is kept in M_GameData so the exit can reuse the same skin and text. Update fades the text in
 * after a Spine event and cycles the dots.
 */
using System.Collections;
using System.Collections.Generic;
using Spine;
using UnityEngine.UI;
using UnityEngine;

public class LoadingManager : MonoBehaviour {

	// 整理用的东西
	private int dotCount;
	/// <summary>
	/// The label is text_loading + text_dot + text_progress. text_progress stays empty in this
	/// class, so it reads "Loading" plus a dot pattern.
	/// </summary>
	private string text_loading = "Loading";
	private string text_dot = "   ";
	private string text_progress = string.Empty;
	private string m_text = string.Empty;

	// 动画中用的东西
	private SkeletonAnimation m_animation;

	private Text m_LoadingGuideText;
	private Text m_LoadText;

	private Color m_color_GuideText;
	private Color m_color;

	/// <summary>
	/// While isOut is set, the exit animation stays paused (TimeScale 0) until OutTime runs out.
	/// </summary>
	private bool isOut = false;  // 结束时淡出的时间
	private float OutTime = 0.2f;

	private bool isStartShowText = false;  // 开始loading文字淡入时间
	private bool isStopShowText = false;  // 开始loading文字淡出时间
	/// <summary>
	/// Time left before the next dot step, reset to 0.3 s each step.
	/// </summary>
	private float changeTime = 0.3f;

	private M_LoadingSence m_loadingSence;

	// 各种弹窗
	public PopupManager m_popupManager;
	/// <summary>
	/// Only the reference that matches m_loadingSence is used. The spawner has to assign it before
	/// the entry animation ends, as ExButton does with m_exButton.
	/// </summary>
	public PopupManager_Victory m_popupManager_Victory;
	public PopupManager_Fail m_popupManager_Fail;
	public TilteManager m_titleManager;
	public NextButton m_nextButton;
	public ExButton m_exButton;

	public ExitLevelManager m_exitLevelManager;

	public ChallengeManager m_challengeManager;

	// Use this for initialization
	void Start () 
	{
		// 动画
		m_animation = transform.FindChild ("Scaler").FindChild ("Loading").GetComponent<SkeletonAnimation> ();
		// Spine callbacks: Event starts the text fade-in, and End moves the flow to the next
		// stage.
		m_animation.state.Event += state_Event;
		m_animation.state.End += state_End;

		// 文本
		m_LoadText = transform.FindChild ("Scaler").FindChild ("Text_Loading").GetComponent<Text> ();
		// When startLoading is called right after Instantiate, it runs before Start, so the text
		// already has alpha 0 here and m_color stays transparent.
		m_color = m_LoadText.color;
	}

	/// <summary>
	/// Set by startLoading and passed only to PopupManager_Fail.LoadLevelSence.
	/// </summary>
	private bool loadingArgument = false;

	// 动画结束调用
	void state_End(Spine.AnimationState state, int trackIndex)
	{
		// 入场结束
		if (state.GetCurrent (trackIndex).ToString () == "ruchang" || state.GetCurrent (trackIndex).ToString () == "ruchang2") 
		{
			// Each case hands control back to the component that asked for loading so it can load
			// its scene. The challenge flag in M_GameData is set first for the map and challenge
			// paths.
			switch (m_loadingSence) 
			{
			case M_LoadingSence.LoadingFromMap:
				M_GameData.isChallengeMod = false;
				m_popupManager.LoadLevelSence();

				break;
			case M_LoadingSence.LoadingFromVictory:
				m_popupManager_Victory.LoadLevelSence();

				break;
			case M_LoadingSence.LoadingFromFail:
				m_popupManager_Fail.LoadLevelSence(loadingArgument);

				break;
			case M_LoadingSence.LoadingTitle:
				// Starts a looping animation on track 2 that matches the entry variant, "xunhuan2"
				// after "ruchang2", so the title path keeps moving while its scene loads.
				if( state.GetCurrent(trackIndex).ToString() == "ruchang2" )
				{
					m_animation.state.SetAnimation (2, "xunhuan2", true);
				}
				else
				{
					m_animation.state.SetAnimation (2, "xunhuan", true);
				}
				m_titleManager.LoadLevelSence();

				break;
			case M_LoadingSence.LoadingNextMap:
				m_nextButton.LoadLevelSence();

				break;
			case M_LoadingSence.LoadingExMap:
				m_exButton.LoadLevelSence();

				break;
			case M_LoadingSence.LoadingExitLevel:
				m_exitLevelManager.LoadLevelSence();

				break;
			case M_LoadingSence.LoadingChallenge:
				M_GameData.isChallengeMod = true;
				m_challengeManager.LoadLevelSence();

				break;
			default:
				break;
			}
		} 
		else if (state.GetCurrent (trackIndex).ToString () == "tuichang" || state.GetCurrent (trackIndex).ToString () == "tuichang2") 
		{
			// Destroys the whole loading canvas when the exit animation finishes.
			Destroy(gameObject);
		}
	}

	void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		// The entry animation fires this event when the text should appear, which starts the
		// fade-in in Update.
		if (e.ToString () == "wenzi_ruchang") 
		{
			isStartShowText = true;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// 退场效果
		if (isOut) 
		{
			// Counts down the 0.2 s hold, then sets TimeScale back to 1 so the frozen exit
			// animation plays.
			OutTime -= Time.deltaTime;
			if(OutTime < 0f)
			{
				isOut = false;
				m_animation.state.TimeScale = 1f;
			}
		}

		if (isStartShowText) 
		{
			// Alpha rises over 0.3 s. At 60 fps each frame adds about 0.056, so it reaches 1 after
			// 18 frames. The guide text copies the same alpha.
			m_color.a += Time.deltaTime / 0.3f;
			if(m_color.a >= 1f)
			{
				m_color.a = 1f;
				isStartShowText = false;
			}
			m_LoadText.color = m_color;

			m_color_GuideText.a = m_color.a;
			m_LoadingGuideText.color = m_color_GuideText;
		}

		if (isStopShowText) 
		{
			// If the text is already transparent, nothing is faded and the rest of Update is
			// skipped for this frame.
			if(m_color.a == 0)
				return;
			m_color.a -= Time.deltaTime / 0.3f;
			if(m_color.a <= 0f)
			{
				m_color.a = 0f;
				isStopShowText = false;
			}
			m_LoadText.color = m_color;

			m_color_GuideText.a = m_color.a;
			m_LoadingGuideText.color = m_color_GuideText;
		}
		else
		{
			// The dots advance every 0.3 s, but only while no fade-out is running.
			if (changeTime < 0f) 
			{
				changeTime = 0.3f;
				// dotCount cycles 0, 1, 2, 3, 0, and after 3 it shows blanks again. Each pattern
				// is three characters long, so the label keeps the same length.
				dotCount = (dotCount + 1) % 4;
				switch (dotCount) {
				case 0:
					text_dot = "   ";
					break;
				case 1:
					text_dot = ".  ";
					break;
				case 2:
					text_dot = ".. ";
					break;
				case 3:
					text_dot = "...";
					break;
				default:
					break;
				}
				m_LoadText.text = text_loading + text_dot + text_progress;
			}
			else
			{
				changeTime -= Time.deltaTime;
			}
		}
	}

	// 第一次初始化的时候调用
	public void startLoading(M_LoadingSence m_sence , int m_collegeSkillIndex , bool TorF = false)
	{
		loadingArgument = TorF;

		m_loadingSence = m_sence;

		m_LoadText = transform.FindChild ("Scaler").FindChild ("Text_Loading").GetComponent<Text> ();
		m_color = m_LoadText.color;
		// The text starts invisible and stays so until the "wenzi_ruchang" event fades it in.
		m_color.a = 0f;
		m_LoadText.color = m_color;
		changeTime = 0.3f;

		ChangeSkinAndText (m_collegeSkillIndex);

		// Plays the entry sound through the sound singleton of the current scene, chosen by the
		// scene's name.
		if (Application.loadedLevelName.Equals ("LevelSence")) {
			LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Loading_into);
		} else {
			MapSounds.Instance.PlayAudio(M_Functions.M_AudioName.Loading_into);
		}
	}

	// 换skin和换提示文字
	private void ChangeSkinAndText(int m_collegeSkillIndex)
	{
		// Stores the index so StartLoadedSence can show the same skin and text.
		M_GameData.SetLoadingIndex (m_collegeSkillIndex);

		m_animation = transform.FindChild ("Scaler").FindChild ("Loading").GetComponent<SkeletonAnimation> ();

		m_LoadingGuideText = transform.FindChild ("Scaler").FindChild ("Text_Guide").GetComponent<Text> ();
		// Indices 0 to 11 each have a skin and a guide text. Any other value gets the default
		// text, keeps the current skin and is stored as 100, which picks the
		// "ruchang2"/"tuichang2" animations. For example, 12 becomes 100.
		switch (m_collegeSkillIndex) {
		case 0:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_0;

			m_animation.skeleton.SetSkin(M_Functions.Loading_Skin_0);
			break;
		case 1:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_1;
			
			m_animation.skeleton.SetSkin(M_Functions.Loading_Skin_1);
			break;
		case 2:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_2;
			
			m_animation.skeleton.SetSkin(M_Functions.Loading_Skin_2);
			break;
		case 3:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_3;
			
			m_animation.skeleton.SetSkin(M_Functions.Loading_Skin_3);
			break;
		case 4:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_4;
			
			m_animation.skeleton.SetSkin(M_Functions.Loading_Skin_4);
			break;
		case 5:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_5;
			
			m_animation.skeleton.SetSkin(M_Functions.Loading_Skin_5);
			break;
		case 6:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_6;
			
			m_animation.skeleton.SetSkin(M_Functions.Loading_Skin_6);
			break;
		case 7:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_7;
			
			m_animation.skeleton.SetSkin(M_Functions.Loading_Skin_7);
			break;
		case 8:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_8;
			
			m_animation.skeleton.SetSkin(M_Functions.Loading_Skin_8);
			break;
		case 9:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_9;
			
			m_animation.skeleton.SetSkin(M_Functions.Loading_Skin_9);
			break;
		case 10:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_10;
			
			m_animation.skeleton.SetSkin(M_Functions.Loading_Skin_10);
			break;
		case 11:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_11;
			
			m_animation.skeleton.SetSkin(M_Functions.Loading_Skin_11);
			break;
		default:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_default;
			M_GameData.SetLoadingIndex(100);
			break;
		}

		// Resets the slots after SetSkin so the new skin's attachments are shown.
		m_animation.skeleton.SetSlotsToSetupPose ();

		m_color_GuideText = m_LoadingGuideText.color;
		// Matches the guide text's alpha to the loading text's alpha, which is 0 at this point.
		m_color_GuideText.a = m_color.a;
		m_LoadingGuideText.color = m_color_GuideText;

		// Kept hidden until showAnimation turns it on.
		m_animation.gameObject.SetActive (false);

		StartCoroutine (showAnimation ());
	}
	
	// 动画入口 
	private IEnumerator showAnimation()
	{
		// Yielding a plain value waits one frame before the animation becomes visible.
		yield return 2;

		m_animation.gameObject.SetActive (true);
		if (M_GameData.GetLoadingIndex () == 100) 
		{
			m_animation.state.SetAnimation(trackIndex: 1, animationName: "ruchang2" , loop: false);
		} 
		else 
		{
			m_animation.state.SetAnimation(trackIndex: 1, animationName: "ruchang" , loop: false);
		}
	}

	/// <summary>
	/// Uses the index stored by ChangeSkinAndText. The default case keeps it at 100, so the
	/// "tuichang2" exit is chosen.
	/// </summary>
	public void StartLoadedSence()
	{
		SkeletonAnimation m_anim = transform.FindChild ("Scaler").FindChild ("Loading").GetComponent<SkeletonAnimation> ();
		
		m_LoadingGuideText = transform.FindChild ("Scaler").FindChild ("Text_Guide").GetComponent<Text> ();
		switch (M_GameData.GetLoadingIndex()) {
		case 0:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_0;
			
			m_anim.skeleton.SetSkin(M_Functions.Loading_Skin_0);
			break;
		case 1:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_1;
			
			m_anim.skeleton.SetSkin(M_Functions.Loading_Skin_1);
			break;
		case 2:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_2;
			
			m_anim.skeleton.SetSkin(M_Functions.Loading_Skin_2);
			break;
		case 3:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_3;
			
			m_anim.skeleton.SetSkin(M_Functions.Loading_Skin_3);
			break;
		case 4:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_4;
			
			m_anim.skeleton.SetSkin(M_Functions.Loading_Skin_4);
			break;
		case 5:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_5;
			
			m_anim.skeleton.SetSkin(M_Functions.Loading_Skin_5);
			break;
		case 6:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_6;
			
			m_anim.skeleton.SetSkin(M_Functions.Loading_Skin_6);
			break;
		case 7:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_7;
			
			m_anim.skeleton.SetSkin(M_Functions.Loading_Skin_7);
			break;
		case 8:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_8;
			
			m_anim.skeleton.SetSkin(M_Functions.Loading_Skin_8);
			break;
		case 9:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_9;
			
			m_anim.skeleton.SetSkin(M_Functions.Loading_Skin_9);
			break;
		case 10:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_10;
			
			m_anim.skeleton.SetSkin(M_Functions.Loading_Skin_10);
			break;
		case 11:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_11;
			
			m_anim.skeleton.SetSkin(M_Functions.Loading_Skin_11);
			break;
		default:
			m_LoadingGuideText.text = M_Functions.Loading_GuideText_default;
			
			break;
		}

		m_anim.skeleton.SetSlotsToSetupPose ();

		if (M_GameData.GetLoadingIndex () == 100) 
		{
			// 退场
			m_anim.state.SetAnimation (trackIndex: 1, animationName: "tuichang2", loop: false);
		} else {
			// 退场
			m_anim.state.SetAnimation (trackIndex: 1, animationName: "tuichang", loop: false);
		}
		// The exit starts frozen on its first frame. Update sets TimeScale back to 1 after
		// OutTime.
		m_anim.state.TimeScale = 0f;

		isStopShowText = true;

		isOut = true;

		// Reloads the guide color, because Update writes only its alpha, taken from m_color,
		// during the fade-out.
		m_color_GuideText = m_LoadingGuideText.color;
	}

}
