/*
 * Shows the level-won popup: Start reads the current map level, fills the level number and the
 * score, and lights stars one by one in a coroutine. It also reports a win event, opens the
 * special offer from a set level on and marks the level ended. Close returns to the map, and Next
 * advances the map level when hearts remain. Both load "MapSence" through a LoadingManager that
 * holds this popup. OnDestroy shares the third-close ad counter with the fail popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PopupManager_Victory : MonoBehaviour {
	

	GameObject Star1;
	GameObject Star2;
	GameObject Star3;
	
	GameObject Button_Close;
	GameObject Button_Next;
	
	Transform Part_Level;
	Transform m_transform;
	
	Text Text_Level;
	Text Text_ScoreCount;
	int m_level;
	AsyncOperation async;
	
	bool isEnd = false;
	void Start () 
	{
		m_level = M_GameData.getMapLevel ();

		initCanvas ();

        UIMovement.GetInstance().UI_MoveIn_Popup(transform.FindChild("Scaler").gameObject);
		
		Glb<Aux_UnityAndroid>.Inst.umengLevel("level_" + m_level, Aux_UnityAndroid.eUmengLevelState.Win);
		if (m_level >= M_Functions.SpecialOfferLevel)
			M_GameData.OpenSpecialOffer ();

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.win);
        
        M_GameData.SetLevelEnd(m_level, false);
    }
	
	void initCanvas()
	{
		m_transform = transform.FindChild ("Scaler").FindChild ("Scaler");
		
		Button_Close = m_transform.FindChild ("Button_Close").gameObject;
		Part_Level = m_transform.FindChild ("Background_Level");
		Button_Next = Part_Level.FindChild ("Next").gameObject;
		Star1 = Part_Level.FindChild ("Stars_lighting").FindChild ("Star1").gameObject;
		Star2 = Part_Level.FindChild ("Stars_lighting").FindChild ("Star2").gameObject;
		Star3 = Part_Level.FindChild ("Stars_lighting").FindChild ("Star3").gameObject;
		
		addListener (Button_Close);
		addListener (Button_Next);

		Text_Level = Part_Level.FindChild ("LevelInfo").FindChild ("Text_Level").GetComponent<Text> ();
		Text_ScoreCount = Part_Level.FindChild ("Score").FindChild ("Text_ScoreCount").GetComponent<Text> ();

		InitLevelInfo ();

		// The number of earned stars comes from the level's head UI manager and sets how many
		// stars are animated.
		int lightstar = LevelManager.Instance.m_UIHeadManager.lightStar;
		lightingStar (lightstar);
	}
	
	void lightingStar(int n)
	{
		StartCoroutine (lightingAStar (n));
	}
	
	
	/// <summary>
	/// For n = 2: wait 0.5 s, spawn on Star1, play LightStar+1 after 0.4 s and pause 0.6 s, then do
	/// the same on Star2. For n = 0 nothing is spawned, and for n above 3 the extra stars reuse
	/// Star3.
	/// </summary>
	IEnumerator lightingAStar(int n)
	{
		GameObject target = Star1;
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < n; i++) {
			if(i == 1)
			{
				target = Star2;
			}
			else if(i == 2)
			{
				target = Star3;
			}
			GameObject m_star = ScoreManager.Instance.LightingAVictoryStar (Vector2.zero, target.transform.localRotation);
			m_star.GetComponent<EvaluateAnim> ().setVictoryStar ();
			m_star.transform.parent = target.transform;
            // Local offset under the star slot; -245 + 465 puts it at (-18, 220).
            m_star.transform.localPosition = new Vector2(-18, -245f +465f);
            m_star.transform.localScale = Vector2.one;
			// The enum value is offset by i+1, so each star plays its own sound entry.
			yield return new WaitForSeconds(0.4f);
			LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.LightStar + (i + 1));
			yield return new WaitForSeconds(0.6f);
		}
	}

	void InitLevelInfo()
	{
		Text_Level.text = "Level " + m_level;


		int score = LevelManager.Instance.m_scoreInLevel;

		string p = M_Functions.commafy (score);
		Text_ScoreCount.text = p;
	}

	
	void addListener(GameObject m_obj)
	{
		EventTriggerListener.Get (m_obj).onClick = OnButtonClick;   
	}
	
	void OnButtonClick(GameObject go)
	{	
		if (isEnd)
			return;

		LevelSounds.Instance.PlayAudio (M_Functions.M_AudioName.UI_PushButton);

		if (go == Button_Close) 
		{		
			isEnd = true;
			loadLevel ();
		}
		else if (go == Button_Next)
		{
			M_GameData.UpdateHeart();
			if(M_GameData.getHeart() > 0)
			{
				M_GameData.setMapLevel_Next(m_level);

                // The turn-next flag is skipped when level+10 is a multiple of 20: level 10 (20 %
                // 20 = 0) skips it, and level 11 (21) sets it.
                if((m_level+10) % 20 != 0)
                {
                    M_GameData.setTurnNextLevel(true);
                }
                
				isEnd = true;
				loadLevel ();
			}
			else
			{
				// With no hearts, only a log line is written; isEnd stays false, so the popup
				// still takes clicks.
				Debug.Log ("体力不足");
			}
		}
	}
	
	void loadLevel()
	{
		GameObject m_Loading = Instantiate (M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity)as GameObject;

        m_Loading.GetComponent<LoadingManager> ().startLoading(M_LoadingSence.LoadingFromVictory, M_Functions.RandomLoading, false);

		m_Loading.GetComponent<LoadingManager> ().m_popupManager_Victory = this;
		
	}
	
	public void LoadLevelSence()
	{
		StartCoroutine (loadSence ());
	}
	
	IEnumerator loadSence()
	{
		async = Application.LoadLevelAsync ("MapSence");
		yield return async;
	}
	
	/// <summary>
	/// Adds to the counter shared with the fail popup; on reaching 3 it resets to 0 and shows an
	/// interstitial ad.
	/// </summary>
	void OnDestroy()
	{
		M_Functions.PlayTimes++;
		if (M_Functions.PlayTimes >= 3)
		{
			M_Functions.PlayTimes = 0;
			Glb<Aux_UnityAndroid>.Inst.showAdInter("main", null);
		}
	}
	
	
}
