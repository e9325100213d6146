/*
 * Runs the pop-up that sells one pre-level booster for gold: 3 units at the normal price or 10 at
 * the sale price. InitItemPark fills in the icon, name, description and both prices from the
 * booster index. Start wires the close and buy buttons and slides the panel in. A purchase shows
 * an interstitial ad, takes the gold, adds the boosters, asks the PopupManager to refresh its
 * display and slides the panel out.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetMorePreItem : MonoBehaviour {
	public GameObject Shop;
	
	private GameObject Button_Close;
	private GameObject Button_Buy;
	private GameObject Button_Buy_Sale;
	
	private Transform m_transform;
	private int m_PreItemIndex = 0;
	public Sprite[] m_items;
	[HideInInspector]
	public PopupManager m_PopupManager;
	private Text m_Text_Discribe;
	
	private bool isEnd = false;
	
	/// <summary>
	/// Indexed by booster type 0..3: entry i prices 3 units, and the matching GoldNeeds_Sale entry
	/// prices 10.
	/// </summary>
	private int[] GoldNeeds = {150,350,250,650};
	private int[] GoldNeeds_Sale = {490,1090,790,1990};

	/// <summary>
	/// These defaults stay in force when InitItemPark gets a type outside 0..3.
	/// </summary>
	private int m_GoldNeedSale = 590;
	private int m_GoldNeed = 190;

	// Use this for initialization
	void Start () {
		m_transform = transform.FindChild ("Scaler").FindChild("Scaler");
		Button_Close = m_transform.FindChild ("Button_Close").gameObject;
		Button_Buy = m_transform.FindChild ("Background_Level").FindChild ("Buy").gameObject;
		Button_Buy_Sale = m_transform.FindChild ("Background_Level").FindChild ("Buy_Sale").gameObject;
		
		addListener (Button_Close);
		addListener (Button_Buy);
		addListener (Button_Buy_Sale);
		
		UIMovement.GetInstance ().UI_MoveIn (m_transform.gameObject);
	}

	/// <summary>
	/// Looks up m_transform itself, so it works when called before Start has run.
	/// </summary>
	public void InitItemPark(int m_Type, PopupManager m_PopUpMan){
		m_PopupManager = m_PopUpMan;
		
		m_transform = transform.FindChild ("Scaler").FindChild ("Scaler");
		Transform m_tra_CurrentItem = m_transform.FindChild ("Background_Level");
		Image icon			= m_tra_CurrentItem.FindChild ("Item").FindChild ("Image").GetComponent<Image> ();
		Text name 			= m_tra_CurrentItem.FindChild ("Item").FindChild ("Text").GetComponent<Text> ();
		m_Text_Discribe 	= m_tra_CurrentItem.FindChild ("Line").FindChild("Text").GetComponent<Text> ();
		
		Transform m_tra_Buy = m_tra_CurrentItem.FindChild ("Buy");
		Image Text_Buy = m_tra_Buy.FindChild ("Text").FindChild ("Image").GetComponent<Image> ();
		
		Transform m_tra_Buy_Sale = m_tra_CurrentItem.FindChild ("Buy_Sale");
		Image Text_Buy_Sale = m_tra_Buy_Sale.FindChild ("Text").FindChild ("Image").GetComponent<Image> ();
		
		
		m_PreItemIndex = m_Type;
		string m_name = string.Empty;
		
		switch (m_Type) {
		case 0:
			icon.sprite = m_items [0];
			Text_Buy.sprite = m_items [0];
			Text_Buy_Sale.sprite = m_items [0];
			m_GoldNeed = GoldNeeds[0];
			m_GoldNeedSale = GoldNeeds_Sale[0];
			m_name = "Bats";
			m_Text_Discribe.text = "Start any level with 3 bats already on the board";
			break;
			
		case 1:
			icon.sprite = m_items [1];
			Text_Buy.sprite = m_items [1];
			Text_Buy_Sale.sprite = m_items [1];
			m_GoldNeed = GoldNeeds[1];
			m_GoldNeedSale = GoldNeeds_Sale[1];
			m_name = "Striped Elements";
			m_Text_Discribe.text = "Start any level with 2 striped elements already on the board";
			break;
			
		case 2:
			icon.sprite = m_items [2];
			Text_Buy.sprite = m_items [2];
			Text_Buy_Sale.sprite = m_items [2];
			m_GoldNeed = GoldNeeds[2];
			m_GoldNeedSale = GoldNeeds_Sale[2];
			m_name = "Fullfill Skill";
			m_Text_Discribe.text = "The college skill will be triggered once when level start";
			break;
			
		case 3:
			icon.sprite = m_items [3];
			Text_Buy.sprite = m_items [3];
			Text_Buy_Sale.sprite = m_items [3];
			m_GoldNeed = GoldNeeds[3];
			m_GoldNeedSale = GoldNeeds_Sale[3];
			m_name = "Lucky Star";
			m_Text_Discribe.text = "Start any level with 1 lucky star already on the board";
			break;
			
		// An unknown type keeps the prefab's sprites, the default prices and an empty name.
		default:
			break;
		}
		
		icon.SetNativeSize ();
		Text_Buy.SetNativeSize ();
		Text_Buy_Sale.SetNativeSize ();
		m_tra_Buy.FindChild ("GoldBar").FindChild ("Text_Count").GetComponent<Text> ().text = m_GoldNeed.ToString();
		m_tra_Buy_Sale.FindChild ("GoldBar").FindChild ("Text_Count").GetComponent<Text> ().text = m_GoldNeedSale.ToString();
		icon.SetNativeSize ();
		name.text = m_name;
	}

	private void addListener(GameObject m_obj){
		EventTriggerListener.Get (m_obj).onClick = OnButtonClick;
	}
	
	private void OnButtonClick(GameObject go){
		// Set after the first close or purchase, so clicks during the slide-out cannot buy twice.
		if (isEnd) {
			return;
		}
		// Always plays the map scene's click sound, while GetMoreManager picks the sound by scene.
		MapSounds.Instance.PlayAudio (M_Functions.M_AudioName.UI_PushButton);
		
		if (go == Button_Close) {
			isEnd = true;
			UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
		} else if (go == Button_Buy) {
			// In test mode, both the gold check and the deduction are skipped.
			if(M_GameData.GetPlayerGold() >= m_GoldNeed ||M_Functions.IsTestMod ){
				Aux_UnityAndroid.Inst.showAdInter("main", null);

				if(!M_Functions.IsTestMod){
					M_GameData.AddPlayerGold(-m_GoldNeed);
				}
				// Stored boosters are numbered from 1, so type 0 is saved as 1.
				M_GameData.AddPreItem(m_PreItemIndex + 1,3);
				m_PopupManager.RefreshPreItems ();
				isEnd = true;
				UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
			}else{
				Instantiate(Shop,Vector2.zero, Quaternion.identity);
			}
		} else if (go == Button_Buy_Sale) {
			if(M_GameData.GetPlayerGold() >= m_GoldNeedSale ||M_Functions.IsTestMod){
				Aux_UnityAndroid.Inst.showAdInter("main", null);
				if(!M_Functions.IsTestMod){
					M_GameData.AddPlayerGold(-m_GoldNeedSale);
				}
				// For example, type 0 costs 490 for 10 boosters here instead of 150 for 3.
				M_GameData.AddPreItem(m_PreItemIndex + 1,10);
				m_PopupManager.RefreshPreItems ();
				isEnd = true;
				UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
			}else{
				Instantiate(Shop,Vector2.zero, Quaternion.identity);
			}
		}
	}
}
