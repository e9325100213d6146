/*
 * Shows one helper slot on the map-unlock screen and lets the player buy it with gold. initFriend
 * finds the child widgets, then shows either the helper's state or a gold price. A locked slot
 * takes two clicks: the first reveals the confirm button, and the second spends the gold, saves
 * the slot as bought, runs initFriend again and calls UnlockMap on m_unlockMapManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Friends_InUnlockMap : MonoBehaviour {
	private Transform m_transform;
	public Image	m_Image_Head;
	public Image	m_Image_Player;
	public Image	m_Image_Full;
	private GameObject	m_GoldBar;
	private GameObject	m_Helper_Name;
	private GameObject	m_Button_Confirm;
	private Text	m_Text_GoldCount;
	private Text	m_Text_Name;
	private int GoldNeed = 300;

	/// <summary>
	/// Set by the first click the player can afford; the next click performs the purchase.
	/// </summary>
	private bool isConfirming = false;
	private bool isUnlocked = false;

	public GameObject m_ShopCanvas;

	[HideInInspector]
	public UnlockMapManager m_unlockMapManager;

	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Looks up its children on every call, so it works before Start and again after a purchase.
	/// </summary>
	public void initFriend(M_MapUnlockHelperInfo m_HelperInfo){
		m_transform = transform;
		m_Image_Full = m_transform.FindChild ("Image_Full").GetComponent<Image> ();
		m_Button_Confirm = m_transform.FindChild ("Button_Confirm").gameObject;
		m_Button_Confirm.SetActive (false);

		m_Helper_Name = m_transform.FindChild ("Helper_Name").gameObject;
		m_Text_Name = m_Helper_Name.transform.FindChild ("Text_Name").GetComponent<Text> ();
		m_GoldBar = m_transform.FindChild ("GoldBar").gameObject;
		m_Text_GoldCount = m_GoldBar.transform.FindChild ("Text").GetComponent<Text> ();

		if (m_HelperInfo.isGetHelp == true) {
			isUnlocked = true;
			m_Image_Full.enabled = true;
			if (m_HelperInfo.isBought == true) {
				m_Helper_Name.SetActive (false);
				m_GoldBar.SetActive (false);
				m_Image_Head.enabled = true;
			} else {
				m_Helper_Name.SetActive (true);
				m_Text_Name.text = m_HelperInfo.HelperName;
				m_GoldBar.SetActive (false);
				m_Image_Head.enabled = false;
			}
		} else {
			m_Helper_Name.SetActive (false);
			m_Image_Full.enabled = false;
			m_Image_Head.enabled = false;
			m_GoldBar.SetActive (true);
			// The price grows with GetLockMap and is clamped to 20..100: 5 gives 40, 2 gives 10
			// and is raised to 20, and 15 gives 140 and is cut to 100.
			GoldNeed = M_GameData.GetLockMap()*10-10;
			if (GoldNeed > 100) {
				GoldNeed = 100;
			}else if(GoldNeed < 20){
				GoldNeed = 20;
			}
			m_Text_GoldCount.text = GoldNeed.ToString ();
            // The whole slot receives the clicks, and only a locked slot registers the listener.
            addListener (gameObject);
		}
	}

	private void ChangeImage( Sprite m_PlayerHead){
		this.m_Image_Player.sprite = m_PlayerHead;
	}

	private void addListener(GameObject m_obj){
		EventTriggerListener.Get (m_obj).onClick = OnButtonClick;
	}

	private void OnButtonClick(GameObject go){
		// After a purchase, initFriend has set isUnlocked, so further clicks do nothing.
		if (isUnlocked) {
			return;
		}
		if (go = gameObject) {
			if (isConfirming == false) {
				if (M_GameData.GetPlayerGold () >= GoldNeed) {
					m_Button_Confirm.SetActive (true);
					m_GoldBar.SetActive (false);

					isConfirming = true;
				} else {
					Instantiate (m_ShopCanvas, Vector2.zero, Quaternion.identity);
				}
			} else {
				// Gold is checked again here because it can change between the first and the
				// second click.
				if (M_GameData.GetPlayerGold () >= GoldNeed) {
					Debug.Log ("增加一个解锁位哦！");
					M_GameData.AddPlayerGold (-GoldNeed);

					M_MapUnlockHelperInfo m_MapUnlockInfo = new M_MapUnlockHelperInfo ();
					m_MapUnlockInfo.isBought = true;
					m_MapUnlockInfo.isGetHelp = true;
					M_GameData.SetMapUnlockInfo (m_MapUnlockInfo);

					initFriend (m_MapUnlockInfo);
					m_unlockMapManager.UnlockMap ();
				} else {
					Instantiate (m_ShopCanvas, Vector2.zero, Quaternion.identity);
				}
			}
		}
	}
}
