/*
 * Shows the map-unlock popup and the friends who have helped unlock the map. Start wires Close and
 * AskFriends and shows AskFriends only while M_GameData.getHeart() is above zero. It then slides
 * the panel in and creates one Friends_InUnlockMap view per saved helper, giving each a reference
 * back to this manager. UnlockMap unlocks m_nextButton and closes the popup once enough helpers
 * are recorded. Close sets isEnd so later clicks do nothing.
 */
using UnityEngine;
using System.Collections;

public class UnlockMapManager : MonoBehaviour
{
    
    public GameObject Shop;
    public GameObject Friends_InUnlockMap;

    private GameObject Button_Close;
    private GameObject Button_AskFriends;
    private Transform m_transform;
    

    private HeadInMap m_headInMap;

    private Transform m_FriendNeeds;

    [HideInInspector]
    public NextButton m_nextButton;

    private bool isEnd = false;

    private int GoldNeeds = 190;

    private ArrayList m_Help_Friends = new ArrayList();

    

    /// <summary>
    /// Slots for helper views, from right to left. Start indexes this array by helper, so the saved
    /// helper count must be at most three.
    /// </summary>
    private Vector2[] m_FriendsPoses = new Vector2[] { new Vector2(265, -27), new Vector2(-50, -27), new Vector2(-365, -27) };

    void Start()
    {
        m_transform = transform.FindChild("Scaler").FindChild("Scaler");

        Button_Close = m_transform.FindChild("Button_Close").gameObject;
        Button_AskFriends = m_transform.FindChild("Background_Level").FindChild("AskFriends").gameObject;

        addListener(Button_Close);
        addListener(Button_AskFriends);

        if (Application.loadedLevelName == "MapSence")
        {
            m_headInMap = HeadInMap.Instance;
        }

        if (M_GameData.getHeart() > 0)
        {

            Button_AskFriends.SetActive(true);
        }
        else
        {
            Button_AskFriends.SetActive(false);
        }
        UIMovement.GetInstance().UI_MoveIn(m_transform.gameObject);

        m_FriendNeeds = m_transform.FindChild("Background_Level").FindChild("FriendNeeds");

        for (int i = 0, m_count = M_GameData.GetMapUnlockHelperCount(); i < m_count; i++)
        {
            GameObject m_FriendView = Instantiate(Friends_InUnlockMap, Vector2.zero, Quaternion.identity) as GameObject;
            // Setting transform.parent keeps the object's world values, so local position, scale
            // and rotation are reset afterwards to fit the FriendNeeds layout.
            m_FriendView.transform.parent = m_FriendNeeds;
            m_FriendView.transform.localPosition = m_FriendsPoses[i];
            m_FriendView.transform.localScale = Vector2.one;
            // A 180 degree turn about y mirrors the view, with a 3.75 degree tilt about z on top.
            m_FriendView.transform.localRotation = Quaternion.Euler(0, 180, 3.75f);

            m_FriendView.GetComponent<Friends_InUnlockMap>().initFriend(M_GameData.GetMapUnlockInfo(i));
            m_FriendView.GetComponent<Friends_InUnlockMap>().m_unlockMapManager = this;
        }
    }

    private void addListener(GameObject m_obj)
    {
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
            Close();
        }
        else if (go == Button_AskFriends)
        {
        }

    }

    /// <summary>
    /// m_nextButton must be set before this runs. The popup closes only when GetHelper() reaches
    /// GetMapUnlockHelperCount(); for example, it closes at 3 of 3 and stays open at 2 of 3.
    /// </summary>
    public void UnlockMap()
    {
        m_nextButton.Unlock();
        if (M_GameData.GetHelper() >= M_GameData.GetMapUnlockHelperCount())
        {
            Close();
        }
    }

    private void Close()
    {
        isEnd = true;
        UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
    }
}
