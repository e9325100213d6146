/*
 * Drives the level-start popup on the map: InitLevel stores the level number, and initCanvas finds
 * every widget by child name under "Scaler/Scaler" and fills it in. Goal slots, goal text, boss
 * and hard styling and the loading skill index come from the lines of the text asset
 * "Maps/<level>". Pre-item slots take their unlock state and stock from M_GameData, and clicking
 * one flips its entry in the shared M_GameData.m_PreItemUse array. Play checks hearts, saves
 * "MapLevel" to PlayerPrefs and spawns a loading canvas whose LoadingManager gets this popup. The
 * scene load starts in LoadLevelSence and getProgress reports it; isEnd blocks further clicks once
 * closing or loading has begun.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour {
    
	GameObject Image_Boss;
	GameObject Button_Close;
	GameObject Button_Play;
	Transform Part_Level;
	Transform Goal1_Transform;
	Transform Goal2_Transform;
	Transform Goal3_Transform;
	/// <summary>
	/// The inner "Scaler" transform, which is the root for all the child lookups in initCanvas.
	/// </summary>
	Transform m_transform;
	
	Text Text_Level;
	Text Text_Count1;
	Text Text_Count2;
	Text Text_Count3;
	Text Text_GoalInfo;
	Image Image_Target1;
	Image Image_Target2;
	Image Image_Target3;

	int m_level;
	Sprite[] m_Sprites;
	/// <summary>
	/// Pre-item colours: the count badge uses m_Color_Count when stock is above zero and
	/// m_Color_Add when it is zero; the slot background uses m_Color_Active when unlocked and
	/// m_Color_Lock when locked.
	/// </summary>
	Color m_Color_Count = new Color (1f, 38f / 255f, 153f / 255f);
	Color m_Color_Add = new Color (1f / 255f, 171f / 255f, 5f / 255f);
	Color m_Color_Lock = new Color (118f / 255f, 118f / 255f, 118f / 255f);
	Color m_Color_Active = new Color (215f / 255f, 80f / 255f, 156f / 255f);

	AsyncOperation async;
	/// <summary>
	/// One entry per pre-item slot, filled by RefreshPreItems; OnButtonClick finds the clicked
	/// slot's 0-based index by comparing against these.
	/// </summary>
	GameObject[] GO_PreItems = new GameObject[4];
	public GameObject GetMore;
	/// <summary>
	/// Slots 1 through this value are unlocked and clickable; for example, 2 unlocks slots 1 and 2
	/// and locks 3 and 4.
	/// </summary>
	int UnlockedPreItems;
	public GameObject m_GetMorePreItem;
	
	/// <summary>
	/// Set once Close or a successful Play is handled, so that later clicks return before any sound
	/// or action.
	/// </summary>
	bool isEnd = false;

    Text Text_Goals;
    Image Image_Type;
    Image Image_Paper;
    Image Image_Line;

    /// <summary>
    /// Starts from M_Functions.RandomLoading and is replaced by the first field of a "CS" line in
    /// the level file; it is passed to the loading manager.
    /// </summary>
    int collegeSkillIndex = M_Functions.RandomLoading;
    public Sprite type_Hard;
    
    /// <summary>
    /// Palette for hard levels; the boss palette below takes precedence when both flags are set.
    /// </summary>
    Color Color_Goals_Hard = new Color(246f / 255f, 169f / 255f, 77f / 255f);
    Color Color_Text_Hard = new Color(131f / 255f, 62f / 255f, 7f / 255f);
    Color Color_Image_Hard = new Color(185f / 255f, 98f / 255f, 28f / 255f);

    Color Color_Text_BOSS = new Color(114f/255f, 16f/255f, 71f/255f);
    Color Color_Image_BOSS = new Color(183f / 255f, 38f / 255f, 103f / 255f);
    Color Color_Goals_BOSS = new Color(1f, 125f/255f, 165f / 255f);

    /// <summary>
    /// Must be called right after the popup is created, because initCanvas registers the button
    /// listeners and fills every widget that clicks rely on.
    /// </summary>
    public void InitLevel(int n)
	{
		m_level = n;
		initCanvas ();
        UIMovement.GetInstance().UI_MoveIn_Popup(transform.FindChild("Scaler").gameObject);
	}
	
	void initCanvas()
	{
		m_transform = transform.FindChild ("Scaler").FindChild ("Scaler");
		
		Button_Close = m_transform.FindChild ("Button_Close").gameObject;
		Part_Level = m_transform.FindChild ("Background_Level");
		Button_Play = Part_Level.FindChild ("Play").gameObject;
		
		addListener (Button_Close);
		addListener (Button_Play);
		
		Goal1_Transform = Part_Level.FindChild ("Goals").FindChild ("Goal1");
		Goal2_Transform = Part_Level.FindChild ("Goals").FindChild ("Goal2");
		Goal3_Transform = Part_Level.FindChild ("Goals").FindChild ("Goal3");
		Image_Boss = Part_Level.FindChild ("Goals").FindChild ("Image_Boss").gameObject;
		
		Text_Level = Part_Level.FindChild ("LevelInfo").FindChild ("Text_Level").GetComponent<Text> ();
		
		Text_Count1 = Goal1_Transform.FindChild ("Text_Count").GetComponent<Text> ();
		Text_Count2 = Goal2_Transform.FindChild ("Text_Count").GetComponent<Text> ();
		Text_Count3 = Goal3_Transform.FindChild ("Text_Count").GetComponent<Text> ();
		Text_GoalInfo = Part_Level.FindChild ("Goals").FindChild ("Text_GoalInfo").GetComponent<Text> ();

		Image_Target1 = Goal1_Transform.FindChild ("Target").GetComponent<Image> ();
		Image_Target2 = Goal2_Transform.FindChild ("Target").GetComponent<Image> ();
		Image_Target3 = Goal3_Transform.FindChild ("Target").GetComponent<Image> ();
		
		// Stars are hidden from the top down: a level_Star of 2 hides only Star3, and 0 hides all
		// three.
		int level_Star = M_GameData.getLevelStar (m_level);
		Transform top = Part_Level.FindChild ("Stars_lighting");
		
		if (level_Star < 3)
			top.FindChild ("Star3").GetComponent<Image> ().enabled = false;
		if (level_Star < 2)
			top.FindChild ("Star2").GetComponent<Image> ().enabled = false;
		if (level_Star < 1)
			top.FindChild ("Star1").GetComponent<Image> ().enabled = false;


        Text_Goals = Part_Level.FindChild("Goals").FindChild("Line").FindChild("Text_head").GetComponent<Text>();
        Image_Paper = Part_Level.FindChild("Goals").GetComponent<Image>();
        Image_Line = Part_Level.FindChild("Goals").FindChild("Line").GetComponent<Image>();
        Image_Type = Part_Level.FindChild("Goals").FindChild("Image_Type").GetComponent<Image>();


        // Runs after the lookups above, because it writes into the goal texts, images and
        // goal-panel colours found there.
        InitLevelInfo ();

        // A fresh four-slot array clears any earlier pre-item selection, so RefreshPreItems shows
        // every "Active" overlay off when the popup opens.
        M_GameData.m_PreItemUse = new bool[4];
        RefreshPreItems();
    }

	
	/// <summary>
	/// Public so that it can be run again after stock changes; because addListener assigns rather
	/// than adds, calling it again does not stack click handlers.
	/// </summary>
	public void RefreshPreItems()
	{
		UnlockedPreItems = M_GameData.GetPreItemUnlock ();
		Transform PreItems = Part_Level.FindChild ("PreItems");
		// Slot children are named "PreItems1" to "PreItems4"; i is 1-based for names and
		// GetPreItem, and i-1 indexes the arrays.
		for (int i = 1; i <= 4; i++) {
			Transform Item = PreItems.FindChild ("PreItems" + i);
			GO_PreItems[i-1] = Item.gameObject;

			Image bg = Item.GetComponent<Image> ();

			Image count_bg = Item.FindChild ("Bottom").GetComponent<Image> ();

			Text count = Item.FindChild ("Bottom").FindChild ("Text").GetComponent<Text> ();
			
			GameObject add_image = Item.FindChild ("Bottom").FindChild ("Image").gameObject;
			
			GameObject Part_item = Item.FindChild ("Item").gameObject;
			
			GameObject Part_Lock = Item.FindChild ("Lock").gameObject;
			
			GameObject active = Item.FindChild ("Active").gameObject;

			if (M_GameData.m_PreItemUse[i-1])
				active.SetActive(true);
			else
				active.SetActive (false);
			
			// Only unlocked slots get a click listener, so a locked slot never reaches
			// OnButtonClick.
			if(i <= UnlockedPreItems)
			{
				addListener(GO_PreItems[i-1]);
				bg.color = m_Color_Active;
				Part_Lock.SetActive(false);
				Part_item.SetActive(true);
				count_bg.gameObject.SetActive (true);
				int n = M_GameData.GetPreItem(i);
				// With stock above zero, the badge shows the number; at zero it hides the number
				// and shows the add image instead.
				if(n > 0)
				{
					count.gameObject.SetActive(true);
					count.text = n.ToString ();
					add_image.SetActive(false);
					count_bg.color = m_Color_Count;
				}
				else
				{
					count.gameObject.SetActive(false);
					add_image.SetActive(true);
					count_bg.color = m_Color_Add;
				}
			}
			else
			{
				bg.color = m_Color_Lock;
				Part_Lock.SetActive(true);
				Part_item.SetActive(false);
				count_bg.gameObject.SetActive (false);
			}
		}
	}
	
	void InitLevelInfo()
	{
		Text_Level.text = "Level " + m_level;
		
		m_Sprites = MapSource.Instance.m_collections;

		// The level file is read as lines with keys "CIN1", "CIN2", "CIN3", "GM", "CS" and "HARD";
		// lines matching none of these are ignored.
		TextAsset ta = Resources.Load("Maps/"+m_level) as TextAsset;
		
		string str = ta.text;
		
		string[] levelInfo = str.Split(new string[]{"\n"}, System.StringSplitOptions.RemoveEmptyEntries);

        bool isBoss = false;
        bool isHard = false;
        
		// The order of lines matters: the "CIN3" zero case reads whether Goal2 is still active,
		// which depends on a "CIN2" line handled before it.
		foreach(string s in levelInfo)
		{
			if(s.StartsWith("CIN1"))
			{
				string t = s.Replace("CIN1", string.Empty).Trim();
				
				string[] m_goal = t.Split(new string[]{"/"}, System.StringSplitOptions.RemoveEmptyEntries);
				
				// The first "/" field is the sprite index into m_Sprites; zero means no goals, so
				// all three slots are hidden.
				if(int.Parse(m_goal[0].Trim()) != 0)
				{
                    Image_Target1.sprite = m_Sprites[int.Parse(m_goal[0].Trim())];
                    Image_Target1.SetNativeSize();
                    
                    float size = 1;
                    // SetNativeSize runs first, then indices 8, 9 and 10 shrink to 0.4, 0.6 and
                    // 0.7; 8 and 9 also tilt by -60 degrees. Any other index keeps scale 1.
                    switch (int.Parse(m_goal[0].Trim()))
                    {
                        case 8:
                            size = 0.4f;
                            Image_Target1.transform.localRotation = Quaternion.Euler(0, 0, -60f);
                            // "+=" moves the image relative to its prefab position, so the offset
                            // is added once for each matching line.
                            Image_Target1.transform.localPosition += Vector3.up * 10;
                            break;
                        case 9:
                            size = 0.6f;
                            Image_Target1.transform.localRotation = Quaternion.Euler(0, 0, -60f);
                            Image_Target1.transform.localPosition += Vector3.up * 15;
                            break;
                        case 10:
                            size = 0.7f;
                            Image_Target1.transform.localPosition += Vector3.down * 15;
                            break;
                        default:
                            break;
                    }
                    Image_Target1.transform.localScale = Vector2.one * size;
					
					
					// The shown count is the second field plus the third; for example, "CIN1
					// 5/10/2" shows sprite 5 with a count of 12.
					Text_Count1.text = (int.Parse(m_goal[1].Trim()) + int.Parse(m_goal[2].Trim())).ToString();
				}
				else
				{
					Goal1_Transform.gameObject.SetActive(false);
					Goal2_Transform.gameObject.SetActive(false);
					Goal3_Transform.gameObject.SetActive(false);
				}
			}
			else if(s.StartsWith("CIN2"))
			{
				string t = s.Replace("CIN2", string.Empty).Trim();
				
				string[] m_goal = t.Split(new string[]{"/"}, System.StringSplitOptions.RemoveEmptyEntries);



                if (int.Parse(m_goal[0].Trim()) != 0)
                {
                    Image_Target2.sprite = m_Sprites[int.Parse(m_goal[0].Trim())];
                    Image_Target2.SetNativeSize();

                    float size = 1;
                    switch (int.Parse(m_goal[0].Trim()))
                    {
                        case 8:
                            size = 0.4f;
                            Image_Target2.transform.localRotation = Quaternion.Euler(0, 0, -60f);
                            Image_Target2.transform.localPosition += Vector3.up * 10;
                            break;
                        case 9:
                            size = 0.6f;
                            Image_Target2.transform.localRotation = Quaternion.Euler(0, 0, -60f);
                            Image_Target2.transform.localPosition += Vector3.up * 15;
                            break;
                        case 10:
                            size = 0.7f;
                            Image_Target2.transform.localPosition += Vector3.down * 15;
                            break;
                        default:
                            break;
                    }
                    Image_Target2.transform.localScale = Vector2.one * size;
					
					Text_Count2.text = (int.Parse(m_goal[1].Trim()) + int.Parse(m_goal[2].Trim())).ToString();
				}
				else
				{
					// With no second goal, only Goal1 remains, and it is moved right by 300.
					Goal2_Transform.gameObject.SetActive(false);
					Goal3_Transform.gameObject.SetActive(false);
					Vector3 pos = Goal1_Transform.localPosition;
					pos.x += 300;
					Goal1_Transform.localPosition = pos;
				}
			}
			else if(s.StartsWith("CIN3"))
			{
				string t = s.Replace("CIN3", string.Empty).Trim();
				
				string[] m_goal = t.Split(new string[]{"/"}, System.StringSplitOptions.RemoveEmptyEntries);
				
				if(int.Parse(m_goal[0].Trim()) != 0)
				{
                    Image_Target3.sprite = m_Sprites[int.Parse(m_goal[0].Trim())];
                    Image_Target3.SetNativeSize();

                    float size = 1;
                    switch (int.Parse(m_goal[0].Trim()))
                    {
                        case 8:
                            size = 0.4f;
                            Image_Target3.transform.localRotation = Quaternion.Euler(0, 0, -60f);
                            Image_Target3.transform.localPosition += Vector3.up * 10;
                            break;
                        case 9:
                            size = 0.6f;
                            Image_Target3.transform.localRotation = Quaternion.Euler(0, 0, -60f);
                            Image_Target3.transform.localPosition += Vector3.up * 15;
                            break;
                        case 10:
                            size = 0.7f;
                            Image_Target3.transform.localPosition += Vector3.down * 15;
                            break;
                        default:
                            break;
                    }
                    Image_Target3.transform.localScale = Vector2.one * size;
					
					Text_Count3.text = (int.Parse(m_goal[1].Trim()) + int.Parse(m_goal[2].Trim())).ToString();
				}
				else
				{
					// With no third goal, Goal1 and Goal2 each move right by 150 when Goal2 is
					// visible. If Goal2 was already hidden, Goal1 stays where the CIN2 branch put
					// it.
					Goal3_Transform.gameObject.SetActive(false);
					Vector3 pos = Goal1_Transform.localPosition;
					if(Goal2_Transform.gameObject.activeSelf)
						pos.x += 150;
					Goal1_Transform.localPosition = pos;
					
					pos = Goal2_Transform.localPosition;
					pos.x += 150;
					Goal2_Transform.localPosition = pos;
				}
			}
			else if(s.StartsWith("GM"))
			{
				string t = s.Replace("GM", string.Empty).Trim();
				
				// Modes 1 to 4 set the goal text and mode 3 also sets isBoss; any other value
				// leaves the text as it was.
				switch(int.Parse(t))
				{
				case 1:
					Text_GoalInfo.text = "Collect magic runes";
					break;
				case 2:
					Text_GoalInfo.text = "Drop the pumpkins";
					break;
				case 3:
					Text_GoalInfo.text = "Beat the Puppet";
					isBoss = true;
					break;
				case 4:
					Text_GoalInfo.text = "Find the key";
					break;
				}
				
				
				if(isBoss)
				{
					Image_Boss.SetActive(true);
				}
				else
				{
					Image_Boss.SetActive(false);
				}
			}
            else if (s.StartsWith("CS"))
            {
                string t = s.Replace("CS", string.Empty).Trim();

                string[] new_s = t.Split(new string[] { "/" }, System.StringSplitOptions.RemoveEmptyEntries);
                if (new_s.Length > 0)
                {
                    collegeSkillIndex = int.Parse(new_s[0].Trim());
                }
            }
            else if (s.StartsWith("HARD"))
            {
                string t = s.Replace("HARD", string.Empty).Trim();

                string[] new_s = t.Split(new string[] { "/" }, System.StringSplitOptions.RemoveEmptyEntries);
                if (new_s.Length > 0)
                {
                    // Only a first field of exactly "1" marks the level as hard.
                    if (new_s[0] == "1")
                        isHard = true;
                }
            }
		}

        // Boss wins over hard; a boss level keeps Image_Type with its prefab sprite, and a normal
        // level hides it.
        if(isBoss)
        {
            Text_Goals.color = Color_Goals_BOSS;
            Text_GoalInfo.color = Color_Text_BOSS;
            Image_Line.color = Color_Text_BOSS;
            Image_Paper.color = Color_Image_BOSS;
        }
        else if(isHard)
        {
            Text_Goals.color = Color_Goals_Hard;
            Text_GoalInfo.color = Color_Text_Hard;
            Image_Line.color = Color_Text_Hard;
            Image_Paper.color = Color_Image_Hard;
            Image_Type.sprite = type_Hard;
            Image_Type.SetNativeSize();
        }
        else
        {
            Image_Type.gameObject.SetActive(false);
        }
    }
	
	void Update () 
	{
		
	}

	/// <summary>
	/// Assigning onClick replaces any earlier handler on this object, so every registered widget
	/// routes through OnButtonClick.
	/// </summary>
	void addListener(GameObject m_obj)
	{
		EventTriggerListener.Get (m_obj).onClick = OnButtonClick;   
	}
	
	void OnButtonClick(GameObject go)
	{	
		if (isEnd)
			return;
		
		MapSounds.Instance.PlayAudio (M_Functions.M_AudioName.UI_PushButton);

		if (go == Button_Close) 
		{		
			isEnd = true;
			UIMovement.GetInstance().UI_MoveOut_Popup(transform.FindChild("Scaler").gameObject);
		}
		else if (go == Button_Play)
		{
			// Hearts are refreshed before they are checked; with none left, the GetMore popup
			// opens and this popup stays usable, because isEnd remains false.
			M_GameData.UpdateHeart();
			if(M_GameData.getHeart() > 0)
			{
				PlayerPrefs.SetInt("MapLevel",m_level);

				loadLevel();

				isEnd = true;
			}
			else
			{
				Instantiate(GetMore, Vector2.zero , Quaternion.identity);
			}
		}

		// Runs for every click, including Close and Play, but it only acts when the clicked object
		// is one of the four slot objects.
		for (int j = 0; j < 4; j++) {
			GameObject item = GO_PreItems [j];
			if(go == item)
			{
				// With stock, a click toggles the shared selection flag and its overlay; with
				// none, it opens the buy popup for 0-based slot j and passes this popup to it.
				if(M_GameData.GetPreItem(j+1) > 0)
				{
					M_GameData.m_PreItemUse[j] = !M_GameData.m_PreItemUse[j]; 
					if(M_GameData.m_PreItemUse[j])
						item.transform.FindChild("Active").gameObject.SetActive(true);
					else
						item.transform.FindChild("Active").gameObject.SetActive(false);
				}
				else
				{
					Debug.Log("没有该元件了，需要购买");
					GameObject PreItem_popup = Instantiate (m_GetMorePreItem, Vector2.zero, Quaternion.identity)as GameObject;
					PreItem_popup.GetComponent<GetMorePreItem>().InitItemPark(j, this);
				}
			}
		}
	}

	/// <summary>
	/// The loading manager gets this popup, whose public loading entry points are LoadLevelSence
	/// and getProgress.
	/// </summary>
	void loadLevel()
	{
		GameObject m_Loading = Instantiate (MapSource.Instance.m_LoadingCanvas, Vector2.zero, Quaternion.identity)as GameObject;
		
		m_Loading.GetComponent<LoadingManager> ().startLoading(M_LoadingSence.LoadingFromMap, collegeSkillIndex, false);
		
		m_Loading.GetComponent<LoadingManager> ().m_popupManager = this;
	}

	public void LoadLevelSence()
	{
		StartCoroutine (loadSence ());
	}
	
	IEnumerator loadSence()
	{
		async = Application.LoadLevelAsync ("LevelSence");
		yield return async;
	}

	/// <summary>
	/// Returns 0 until loadSence has started; after that, the async progress is scaled to a whole
	/// percent, so 0.45 becomes 45.
	/// </summary>
	public int getProgress()
	{
		int progress = 0;
		if (async != null)
			progress = (int)(async.progress * 100);
		return progress;
	}
}
