/*
 * Shows a reward-pack popup on the map, laid out for one ad pack id, and reports the result to the
 * map when it closes. Start does nothing, so InitPack must be called after the popup is created.
 * InitPack finds the child nodes, sets the treasure sprites and layout for the given M_VungleAds
 * value, wires both buttons and slides the panel in. The Open button plays a rewarded video for
 * that id, and AdsComplete marks the pack as claimed. Closing passes isClaimed and the id to
 * MapsManager.TryStepToNextLevel, and isEnd then makes every later click do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPackInMap : MonoBehaviour
{
    /// <summary>
    /// Each of these is the child "Image" overlay of a treasure. InitPack hides all three, and
    /// AdsComplete shows all three once the pack is claimed.
    /// </summary>
    private GameObject Treasure1_Claim;
    private GameObject Treasure2_Claim;
    private GameObject Treasure3_Claim;

    private GameObject Text_Clainmed;
    private GameObject Button_Close;
    private GameObject Button_Open;

    private Transform Treasure1;
    private Transform Treasure2;
    private Transform Treasure3;

    private Transform m_transform;

    private MapsManager m_mapsManager;

    /// <summary>
    /// Set when Close is pressed. OnButtonClick then returns at once, so the slide-out and the
    /// TryStepToNextLevel call run only once.
    /// </summary>
    private bool isEnd = false;

    /// <summary>
    /// Sprite pools that InitPack indexes per pack. m_preItems needs at least 4 entries and m_tools
    /// at least 5 for every listed pack to find its sprites.
    /// </summary>
    public Sprite[] m_preItems;
    public Sprite[] m_tools;


    private M_VungleAds m_adsId;

    public GameObject VideoNotReady;

    /// <summary>
    /// Stays false until AdsComplete runs, and is passed to TryStepToNextLevel when the popup
    /// closes.
    /// </summary>
    private bool isClaimed;

    private void Start()
    {
    }

    public void InitPack(MapsManager m_manager, M_VungleAds m_adsIndex)
    {
        this.m_adsId = m_adsIndex;

        m_transform = transform.FindChild("Scaler").FindChild("Scaler");

        Transform trans_lv = m_transform.FindChild("Background_Level");


        Treasure1 = trans_lv.FindChild("Treasure1");
        Treasure2 = trans_lv.FindChild("Treasure2");
        Treasure3 = trans_lv.FindChild("Treasure3");

        Treasure1_Claim = Treasure1.FindChild("Image").gameObject;
        Treasure2_Claim = Treasure2.FindChild("Image").gameObject;
        Treasure3_Claim = Treasure3.FindChild("Image").gameObject;
        Treasure1_Claim.SetActive(false);
        Treasure2_Claim.SetActive(false);
        Treasure3_Claim.SetActive(false);

        this.m_mapsManager = m_manager;

        // index records how many treasures the pack shows, from 1 to 3, and picks the layout in
        // the second switch. An id not listed here keeps 0.
        int index = 0;
        switch (m_adsId)
        {
            case M_VungleAds.Ads_Pack_Level_6:
                index = 1;
                Treasure2.GetComponent<Image>().sprite = m_preItems[0];
                break;
            case M_VungleAds.Ads_Pack_Level_13:
                index = 2;
                Treasure1.GetComponent<Image>().sprite = m_tools[0];
                Treasure2.GetComponent<Image>().sprite = m_preItems[1];
                break;
            case M_VungleAds.Ads_Pack_Level_21:
                index = 3;
                Treasure1.GetComponent<Image>().sprite = m_tools[1];
                Treasure2.GetComponent<Image>().sprite = m_tools[2];
                Treasure3.GetComponent<Image>().sprite = m_preItems[2];
                break;
            case M_VungleAds.Ads_Pack_Level_29:
                index = 2;
                Treasure1.GetComponent<Image>().sprite = m_tools[3];
                Treasure2.GetComponent<Image>().sprite = m_preItems[3];
                break;
            case M_VungleAds.Ads_Pack_Level_35:
                index = 1;
                Treasure2.GetComponent<Image>().sprite = m_tools[4];
                break;
            case M_VungleAds.Ads_Pack_Level_49:
                index = 2;
                Treasure1.GetComponent<Image>().sprite = m_tools[0];
                Treasure2.GetComponent<Image>().sprite = m_tools[2];
                break;
            case M_VungleAds.Ads_Pack_Level_69:
                index = 3;
                Treasure1.GetComponent<Image>().sprite = m_preItems[0];
                Treasure2.GetComponent<Image>().sprite = m_preItems[1];
                Treasure3.GetComponent<Image>().sprite = m_tools[0];
                break;
            case M_VungleAds.Ads_Pack_Level_89:
                index = 3;
                Treasure1.GetComponent<Image>().sprite = m_tools[2];
                Treasure2.GetComponent<Image>().sprite = m_preItems[1];
                Treasure3.GetComponent<Image>().sprite = m_tools[3];
                break;
            case M_VungleAds.Ads_Pack_Level_109:
                index = 3;
                Treasure1.GetComponent<Image>().sprite = m_preItems[0];
                Treasure2.GetComponent<Image>().sprite= m_preItems[3];
                Treasure3.GetComponent<Image>().sprite = m_tools[4];
                break;
            default:
                break;
        }
        // SetNativeSize runs after the sprite swaps so each image takes the pixel size of its
        // current sprite.
        Treasure1.GetComponent<Image>().SetNativeSize();
        Treasure2.GetComponent<Image>().SetNativeSize();
        Treasure3.GetComponent<Image>().SetNativeSize();
        // With one treasure, only Treasure2 stays, at its prefab position. With two, Treasure3 is
        // hidden and the pair moves left: Treasure1 by 100 units and Treasure2 by 200. With zero,
        // all three are hidden.
        switch (index)
        {
            case 1:
                Treasure1.gameObject.SetActive(false);
                Treasure3.gameObject.SetActive(false);
                break;
            case 2:
                Treasure3.gameObject.SetActive(false);
                Treasure1.localPosition += Vector3.left * 100.0f;
                Treasure2.localPosition += Vector3.left * 200.0f;
                break;
            case 3:
                break;
            default:
                Treasure1.gameObject.SetActive(false);
                Treasure2.gameObject.SetActive(false);
                Treasure3.gameObject.SetActive(false);
                break;
        }

        Button_Close = m_transform.FindChild("Button_Close").gameObject;
        Button_Open = trans_lv.FindChild("Open").gameObject;

        addListener(Button_Close);
        addListener(Button_Open);

        // Text_Claimed starts hidden and appears only after AdsComplete.
        Text_Clainmed = m_transform.FindChild("Background_Level").FindChild("Text_Claimed").gameObject;
        Text_Clainmed.SetActive(false);


        UIMovement.GetInstance().UI_MoveIn(m_transform.gameObject);
    }

    /// <summary>
    /// Turns on all three claim overlays, however many treasures are visible; an overlay under a
    /// hidden treasure stays invisible because its parent is inactive. Open is removed so the video
    /// can't be started again, and isClaimed is reported when the popup closes.
    /// </summary>
    public void AdsComplete()
    {
        Treasure1_Claim.SetActive(true);
        Treasure2_Claim.SetActive(true);
        Treasure3_Claim.SetActive(true);

        Button_Open.SetActive(false);

        Text_Clainmed.SetActive(true);
        isClaimed = true;
    }

    private void addListener(GameObject m_obj)
    {
        // Assigning onClick with = replaces any handler already set on that object instead of
        // adding another.
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    void OnButtonClick(GameObject go)
    {
        if (isEnd)
		{
			return;
		}
		MapSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
		
		if (go == Button_Close)
		{
			isEnd = true;
			UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
			m_mapsManager.TryStepToNextLevel(isClaimed, m_adsId);
		}
		else if (go == Button_Open)
		{
		    // The video is shown with this popup's m_adsId. If no video is ready, a VideoNotReady
		    // object is spawned instead and the popup stays open.
		    if (Aux_UnityAndroid.Inst.hasAdVideo(true))
		    {
		        Aux_UnityAndroid.Inst.showAdVideo(m_adsId);
		    }
		    else
		    {
		        Instantiate(VideoNotReady, Vector2.zero, Quaternion.identity);
		    }
        }
    }



}
