/*
 * Fills a level challenge popup. ChallengeLevel must be called with a level number to look up the
 * UI elements and show the stored record holder's name, score, head image, college badge and days
 * held. It also decides whether the challenge button is live and reads the level's map text for a
 * college skill index. Pressing the live button sets challenge mode, stores the level in
 * PlayerPrefs and spawns a loading canvas that is handed this instance. LoadLevelSence then loads
 * LevelSence asynchronously.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ChallengeManager : MonoBehaviour {

	Transform m_Scaler, m_transform;
	int m_level;
	Text Text_Name, Text_Score, Text_Level, Text_Discribe, Text_HoldDays;
	GameObject Button_Challenge, Button_Close;
	Image Img_Head, Img_WinnerCollege;
	public Sprite[] m_Colleges;
	AsyncOperation async = null;
	public GameObject LoadingImg;
	GameObject m_loadingImg;
	private Color Color_Button = new Color(0.4431372582912445f, 0.521568638086319f, 0.5490196347236633f);
	private Color Color_Text = new Color(0.521568638086319f, 0.64313727617263793f, 0.6549019813537598f);
	/// <summary>
	/// Keeps RandomLoading unless the level's map file has a CS line.
	/// </summary>
	int collegeSkillIndex = M_Functions.RandomLoading;

	void Start () {
        Glb<Aux_UnityAndroid>.Inst.showAdInter("main", null);
	}

    void Update()
    {
        
    }

	public void ChallengeLevel(int n)
	{
		m_level = n;
		m_Scaler = transform.FindChild("Scaler");
		m_transform = m_Scaler.FindChild("Background_Level");
		M_Functions.WinnerInfo m_winerInfo = M_GameData.getWinnerInfo(m_level);
		Transform tempChild = m_transform.FindChild("WinnerInfo");
		Text_Name = tempChild.FindChild("Text_Name").GetComponent<Text>();
		Text_Score = tempChild.FindChild("Line").FindChild("Text").GetComponent<Text>();
		Text_Level = m_transform.FindChild("Line").FindChild("Text_Level").GetComponent<Text>();
		Text_Discribe = m_transform.FindChild("Line").FindChild("Text_Discribe").GetComponent<Text>();
		Text_HoldDays = tempChild.FindChild("TimeTag").FindChild("Text_Day").GetComponent<Text>();
		Text_Name.text = m_winerInfo.Name;
		Text_Score.text = M_Functions.commafy(m_winerInfo.score);
		Text_Level.text = "Level " + m_level;
		Text_Discribe.text = M_Functions.Text_Challenge;
		Img_Head = tempChild.FindChild("Head").GetComponent<Image>();
		// Uses a cached head sprite for the level when the map source has one; otherwise the
		// prefab's head stays.
		if (MapSource.Instance != null && MapSource.Instance.HeadImgs[m_level] != null)
		{
			Img_Head.sprite = MapSource.Instance.HeadImgs[m_level];
		}
		Button_Close = transform.FindChild("Scaler").FindChild("Button_Close").gameObject;
		addListener(Button_Close);
		Img_WinnerCollege = tempChild.FindChild("WinnerCollege").GetComponent<Image>();
		// The college enum value indexes m_Colleges directly, so the array order must follow that
		// enum.
		Img_WinnerCollege.sprite = m_Colleges[(int)m_winerInfo.College];
		Img_WinnerCollege.SetNativeSize();

		int aSpanDays = 0;
		// Time is parsed as a numeric timestamp string in seconds; the listed placeholder values
		// leave the count at 0.
		if (m_winerInfo.Time != null && m_winerInfo.Time != string.Empty && m_winerInfo.Time != "None" && m_winerInfo.Time != "0" )
		{
			int oldTimeStamp = int.Parse(m_winerInfo.Time);
			int newTimeStamp = int.Parse(M_Functions.GetTimeStamp());
			// Integer division drops partial days: a gap of 200000 seconds is 55 hours, giving 2.
			aSpanDays = (newTimeStamp - oldTimeStamp) / 3600 / 24;
		}
		Text_HoldDays.text = aSpanDays.ToString();


		Button_Challenge = m_transform.FindChild("Challenge").gameObject;
		// The button gets a listener and loses its lock only when the level has 3 stars and the
		// college is active. Otherwise it is greyed, its clicks are never handled, and the
		// description says why.
		if (M_GameData.getLevelStar(n) < 3)
		{
			Button_Challenge.GetComponent<Image>().color = Color_Button;
			Button_Challenge.transform.FindChild("Text").GetComponent<Text>().color = Color_Text;
			Text_Discribe.text = "You should get 3 stars in this level first";
		}
		else if (!M_GameData.GetIsCollegeActive())
		{
			Button_Challenge.GetComponent<Image>().color = Color_Button;
			Button_Challenge.transform.FindChild("Text").GetComponent<Text>().color = Color_Text;
			Text_Discribe.text = "The collegecraft will be reopened on the first day of next month";
		}
		else
		{
			Button_Challenge.transform.FindChild("Lock").gameObject.SetActive(false);
			addListener(Button_Challenge);
		}
		
		UIMovement.GetInstance().UIMoveIn(m_Scaler.gameObject,Vector2.up,1);

		//自动设置技能
		{
			// Each line starting with CS gives the skill index from its first slash-separated
			// field, so "CS 4/2" yields 4. A later CS line overrides an earlier one, and Replace
			// strips every CS in the line, not just the prefix.
			TextAsset file = Resources.Load("Maps/" + m_level.ToString()) as TextAsset;
			string StrAllInfo = file.text;
			string[] AllInfos = StrAllInfo.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0, j = AllInfos.Length; i < j; i++)
			{
				
				string TempStr = AllInfos[i];
				////collegecraft 
				if (TempStr.StartsWith("CS"))
				{
					string AllInfo = TempStr.Replace("CS", string.Empty).Trim();
					string[] TempInfos = AllInfo.Split(new string[] { "/" }, System.StringSplitOptions.RemoveEmptyEntries);
					if (TempInfos.Length > 0)
					{
						collegeSkillIndex = int.Parse(TempInfos[0].Trim());
					}
				}
			}
		}

    
	}

	private void changeHeadImg(Sprite NewImg)
	{
		Debug.Log("获取到头像并更新！");
		if (MapSource.Instance != null)
		{
			MapSource.Instance.HeadImgs[m_level] = NewImg;
		}
		Img_Head.sprite = NewImg;
		if (m_loadingImg != null)
		{
			Destroy(m_loadingImg);
		}
	}
	private void addListener(GameObject m_obj)
	{
		EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
	}
	private void OnButtonClick(GameObject go)
	{
		if (go == Button_Close)
		{
			UIMovement.GetInstance().UIMoveOut(m_Scaler.gameObject,Vector2.up,.8f,gameObject);
		}
		else if (go == Button_Challenge)
		{
			M_GameData.isChallengeMod = true;
			PlayerPrefs.SetInt("MapLevel",m_level );	
            loadLevel();

		}
	}
    private void loadLevel()
    {
        GameObject newLoading = (GameObject)Instantiate(MapSource.Instance.m_LoadingCanvas, new Vector2(0, 0), Quaternion.identity);
        // collegeSkillIndex is read at click time, so the value parsed in ChallengeLevel is the
        // one passed on.
        newLoading.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingChallenge, collegeSkillIndex, false);
        newLoading.GetComponent<LoadingManager>().m_challengeManager = this;
    }
    

    public void LoadLevelSence()
    {
        StartCoroutine(loadSence());
    }
    IEnumerator loadSence()
    {
        async = Application.LoadLevelAsync("LevelSence");
        // Yielding the AsyncOperation resumes the coroutine only after the scene has loaded.
        yield return async;
    }

}
