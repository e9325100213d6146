/*
 * Fills one list entry for a fight map. It finds the text and image elements under the "Map_Paper"
 * child, sets the map's sprite, name and a hand-set offset for the head image, then writes the
 * score and rank. A click on the entry only logs the stored map index.
 */
using UnityEngine.UI;
using UnityEngine;

public class CollegeItemManager : MonoBehaviour {

	private Text m_MapRate;
	private Text m_MapRank;
	private Text m_mapName;

	private Image m_MapImage;

	private Transform m_transform;

	private int mapIndex;

	public Sprite[] m_sprites;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// MapIndex indexes m_sprites and is also cast to M_FightMaps, so the sprite array has to
	/// follow the same order as that enum.
	/// </summary>
	public void InitCollegeItem( int MapIndex , int rank ,  int Score)
	{
		mapIndex = MapIndex;

		m_transform = transform.FindChild ("Map_Paper");

		m_mapName = m_transform.FindChild ("Text_MapName").GetComponent<Text> ();
		
		m_MapRate = m_transform.FindChild ("Text_HoldLevel").GetComponent<Text> ();
		m_MapRank = m_transform.FindChild ("Head_table").FindChild ("Text").GetComponent<Text> ();
		
		m_MapImage = m_transform.FindChild ("Head_table").FindChild ("Head").GetComponent<Image> ();

		m_MapImage.sprite = m_sprites [mapIndex];
		// SetNativeSize resizes the image to its sprite's own pixel size, and the per-map
		// positions below are set to suit that size.
		m_MapImage.SetNativeSize ();

		// 设置地名
		string m_stringMapName  = string.Empty;
		// A map value not listed here leaves the name empty and keeps the image's prefab position.
		switch ((M_FightMaps)MapIndex) 
		{
		case M_FightMaps.LuxPelneNex:
			m_stringMapName = M_Functions.LuxPelneNex;
			m_MapImage.transform.localPosition = new Vector2(-6f , 45f);
			break;
		case M_FightMaps.SchoolCeremony:
			m_stringMapName = M_Functions.SchoolCeremony;
			m_MapImage.transform.localPosition = new Vector2(-18f , 22f);
			break;
		case M_FightMaps.ChristmasParty:
			m_stringMapName = M_Functions.ChristmasParty;
			m_MapImage.transform.localPosition = new Vector2(-13f , 34f);
			break;
		case M_FightMaps.FinalMagicQuiz:
			m_stringMapName = M_Functions.FinalMagicQuiz;
			m_MapImage.transform.localPosition = new Vector2(-15f , 22f);
			break;
		case M_FightMaps.ForbiddenForest:
			m_stringMapName = M_Functions.ForbiddenForest;
			m_MapImage.transform.localPosition = new Vector2(-15f , 17f);
			break;
		case M_FightMaps.PrankToyShop:
			m_stringMapName = M_Functions.PrankToyShop;
			m_MapImage.transform.localPosition = new Vector2(-4f , 10f);
			break;
		default:
			break;
		}
		m_mapName.text = m_stringMapName;

		// 刷新比例
		string m_max = "/20";
		// Map 0 is scored out of 10 and every other map out of 20. For example, Score 7 shows
		// "7/10" on map 0 and "7/20" on map 3.
		if (mapIndex == 0) 
			m_max = "/10";
		m_MapRate.text = Score + m_max;

		// 刷新排名
		m_MapRank.text = rank + string.Empty;
	}

	void addListener(GameObject m_obj)
	{
		EventTriggerListener.Get (m_obj).onClick = OnButtonClick;
	}

	private void OnButtonClick(GameObject go)
	{
		// Reacts only when the clicked object is this entry's own root object.
		if (go == gameObject) 
		{
			Debug.Log ("<<<<<<<<<< 尝试跳转到map:" + mapIndex);
		}
	}
}
