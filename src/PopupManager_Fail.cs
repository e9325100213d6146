/*
 * Shows the level-failed popup: Start reads the current map level, wires Close and Try Again,
 * reports a fail event for "level_<n>", marks the level ended and plays the lose sound. Close goes
 * back to the map, and Try Again replays the level when hearts remain. Both start a loading canvas
 * that holds a reference to this popup, and LoadLevelSence then picks the scene. OnDestroy shares
 * a counter with the victory popup and shows an interstitial ad on every third close.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PopupManager_Fail : MonoBehaviour {

	public GameObject m_GetMovesPopup;
	
	GameObject Button_Close;
	GameObject Button_TryAgain;
	
	Transform Part_Level;
	Transform m_transform;
	
	Text Text_Level;
	int m_level;
	AsyncOperation async;
	
	bool isEnd = false;
	void Start () 
	{
		m_level = M_GameData.getMapLevel ();

		initCanvas ();

        UIMovement.GetInstance().UI_MoveIn_Popup(transform.FindChild("Scaler").gameObject);

        Glb<Aux_UnityAndroid>.Inst.umengLevel("level_" + m_level, Aux_UnityAndroid.eUmengLevelState.Fail);

        M_GameData.SetLevelEnd(m_level, true);

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Lose);
    }

	
	void initCanvas()
	{
		m_transform = transform.FindChild ("Scaler").FindChild ("Scaler");
		
		Button_Close = m_transform.FindChild ("Button_Close").gameObject;
		Part_Level = m_transform.FindChild ("Background_Level");
		Button_TryAgain = Part_Level.FindChild ("TryAgain").gameObject;
		
		addListener (Button_Close);
		addListener (Button_TryAgain);
		
		Text_Level = Part_Level.FindChild ("LevelInfo").FindChild ("Text_Level").GetComponent<Text> ();

		InitLevelInfo ();

		// The star count drops to 0 only when the failed level is the last level returned by
		// getLastLevel.
		if(m_level == M_GameData.getLastLevel())
			M_GameData.setLevelStar(m_level, 0);
	}
	
	void InitLevelInfo()
	{
		Text_Level.text = "Level " + m_level;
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
			loadLevel (false);
		}
		else if (go == Button_TryAgain)
		{
			M_GameData.UpdateHeart();
			if(M_GameData.getHeart() > 0)
			{
				isEnd = true;
				loadLevel (true);
			}
			else
			{
				// With no hearts, the moves popup opens and isEnd stays false, so this popup still
				// takes clicks.
				Instantiate(m_GetMovesPopup, Vector2.zero , Quaternion.identity);
			}


		}
	}

	void loadLevel(bool isReplay)
	{
		GameObject m_Loading = Instantiate (M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity)as GameObject;
		
		m_Loading.GetComponent<LoadingManager> ().startLoading(M_LoadingSence.LoadingFromFail, M_Functions.RandomLoading, isReplay);

		m_Loading.GetComponent<LoadingManager> ().m_popupManager_Fail = this;

	}

	public void LoadLevelSence(bool isReplay)
	{
		StartCoroutine (loadSence (isReplay));
	}

	/// <summary>
	/// isReplay reloads "LevelSence"; otherwise the player returns to "MapSence".
	/// </summary>
	IEnumerator loadSence(bool isReplay)
	{
		string Name = "MapSence";
		if (isReplay)
			Name = "LevelSence";

		async = Application.LoadLevelAsync (Name);
		yield return async;
	}

	/// <summary>
	/// M_Functions.PlayTimes also counts victory popup closes; for example, fail, win, fail gives
	/// 3, which shows an ad and resets the count to 0.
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
