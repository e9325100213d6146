/*
 * Runs the pop-up that sells one in-level tool for gold: 3 at the normal price or 10 at the sale
 * price. InitItemPark picks the sprite, name, description and prices by M_Tool_Type. Start wires
 * the buttons, looks up HeadInMap in the map scene and slides the panel in. A purchase shows an
 * interstitial ad, takes the gold, adds the tools, calls ReFillTool on the ToolManager and
 * HeadInMap.checkTime, then slides the panel out.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetMoreTool : MonoBehaviour {
	public GameObject Shop;

	private GameObject Button_Close;
	private GameObject Button_Buy;
	private GameObject Button_Buy_Sale;

	private Transform m_transform;
	private HeadInMap m_headInMap;
	private M_Tool_Type m_toolType;
	public Sprite[] m_items;
	[HideInInspector]
	public ToolManager m_toolManager;
	private Text m_Text_Discribe;

	private bool isEnd = false;

	/// <summary>
	/// Ordered Hammer, FlyBroom, MagicCap, ExchangeItems, ResetAllItems, the same order as m_items;
	/// for example, MagicCap costs 690 for 3 and 2090 for 10.
	/// </summary>
	private int[] GoldNeeds = {190,390,690,290,490};
	private int[] GoldNeeds_Sale = {590,1190,2090,890,1490};

	/// <summary>
	/// These defaults are kept when InitItemPark gets a tool type with no case.
	/// </summary>
	private int m_GoldNeedSale = 590;
	private int m_GoldNeed = 190;

	void Start () {
		m_transform = transform.FindChild ("Scaler").FindChild("Scaler");
		Button_Close = m_transform.FindChild ("Button_Close").gameObject;
		Button_Buy = m_transform.FindChild ("Background_Level").FindChild ("Buy").gameObject;
		Button_Buy_Sale = m_transform.FindChild ("Background_Level").FindChild ("Buy_Sale").gameObject;

		addListener (Button_Close);
		addListener (Button_Buy);
		addListener (Button_Buy_Sale);

		// Outside the map scene, m_headInMap stays null, and checkTime below throws into an empty
		// catch.
		if (Application.loadedLevelName == "MapSence") {
			m_headInMap = HeadInMap.Instance;
		}
		
		UIMovement.GetInstance ().UI_MoveIn (m_transform.gameObject);
	}

	/// <summary>
	/// Looks up m_transform itself, so it can run before Start.
	/// </summary>
	public void InitItemPark(M_Tool_Type m_Type, ToolManager m_toolMan){
		m_toolManager = m_toolMan;

		m_transform = transform.FindChild ("Scaler").FindChild ("Scaler");
		Transform m_tra_CurrentItem = m_transform.FindChild ("Background_Level");
		Image icon			= m_tra_CurrentItem.FindChild ("Item").FindChild ("Image").GetComponent<Image> ();
		Text name 			= m_tra_CurrentItem.FindChild ("Item").FindChild ("Text").GetComponent<Text> ();
		m_Text_Discribe 	= m_tra_CurrentItem.FindChild ("Line").FindChild("Text").GetComponent<Text> ();

		Transform m_tra_Buy = m_tra_CurrentItem.FindChild ("Buy");
		Image Text_Buy = m_tra_Buy.FindChild ("Text").FindChild ("Image").GetComponent<Image> ();

		Transform m_tra_Buy_Sale = m_tra_CurrentItem.FindChild ("Buy_Sale");
		Image Text_Buy_Sale = m_tra_Buy_Sale.FindChild ("Text").FindChild ("Image").GetComponent<Image> ();
		

		m_toolType = m_Type;
		string m_name = string.Empty;

		switch (m_Type) {
		case M_Tool_Type.Hammer:
			icon.sprite = m_items [0];
			Text_Buy.sprite = m_items [0];
			Text_Buy_Sale.sprite = m_items [0];
			m_GoldNeed = GoldNeeds[0];
			m_GoldNeedSale = GoldNeeds_Sale[0];
			m_name = "Magic Hammer ";
			m_Text_Discribe.text = "Hammer to collect a single rune";
			break;

		case M_Tool_Type.FlyBroom:
			icon.sprite = m_items [1];
			Text_Buy.sprite = m_items [1];
			Text_Buy_Sale.sprite = m_items [1];
			m_GoldNeed = GoldNeeds[1];
			m_GoldNeedSale = GoldNeeds_Sale[1];
			m_name = "Broomstick ";
			m_Text_Discribe.text = "Collect a whole column of runes";
			break;

		case M_Tool_Type.MagicCap:
			icon.sprite = m_items [2];
			Text_Buy.sprite = m_items [2];
			Text_Buy_Sale.sprite = m_items [2];
			m_GoldNeed = GoldNeeds[2];
			m_GoldNeedSale = GoldNeeds_Sale[2];
			m_name = "Wizard's Hat ";
			m_Text_Discribe.text = "Suck all runes of the same color";
			break;

		case M_Tool_Type.ExchangeItems:
			icon.sprite = m_items [3];
			Text_Buy.sprite = m_items [3];
			Text_Buy_Sale.sprite = m_items [3];
			m_GoldNeed = GoldNeeds[3];
			m_GoldNeedSale = GoldNeeds_Sale[3];
			m_name = "Grip Glove";
			m_Text_Discribe.text = "Grip to exchange two runes";
			break;

		case M_Tool_Type.ResetAllItems:
			icon.sprite = m_items [4];
			Text_Buy.sprite = m_items [4];
			Text_Buy_Sale.sprite = m_items [4];
			m_GoldNeed = GoldNeeds[4];
			m_GoldNeedSale = GoldNeeds_Sale[4];
			m_name = "Refresh Mirror ";
			m_Text_Discribe.text = "Shuffle all normal runes";
			break;
			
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
		if (isEnd) {
			return;
		}
		// Uses the level scene's click sound whichever scene shows the panel.
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

		if (go == Button_Close) {
			isEnd = true;
			UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
		} else if (go == Button_Buy) {
			// In test mode, this button skips both the gold check and the deduction.
			if(M_GameData.GetPlayerGold() >= m_GoldNeed ||M_Functions.IsTestMod ){
				Aux_UnityAndroid.Inst.showAdInter("main", null);

				if(!M_Functions.IsTestMod){
					M_GameData.AddPlayerGold(-m_GoldNeed);
				}
				// Adds 3 of the chosen tool; the sale button below adds 10.
				M_GameData.AddTool(m_toolType ,3);
				m_toolManager.ReFillTool ();

				try{
					m_headInMap.checkTime();
				}catch{

				}

				 // Blocks further clicks while the panel slides out.
				 isEnd = true;
				UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
			}else{
				Instantiate(Shop,Vector2.zero, Quaternion.identity);
			}
		} else if (go == Button_Buy_Sale) {
			// This button has no test-mode bypass, so gold is always checked and taken here.
			if(M_GameData.GetPlayerGold() >= m_GoldNeedSale){
				Aux_UnityAndroid.Inst.showAdInter("main", null);


				M_GameData.AddPlayerGold(-m_GoldNeedSale);
				M_GameData.AddTool(m_toolType ,10);
				m_toolManager.ReFillTool ();

				try{
					m_headInMap.checkTime();
				}catch{
					
				}

				isEnd = true;
				UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
			}else{
				Instantiate(Shop,Vector2.zero, Quaternion.identity);
			}
		}
	}
}
