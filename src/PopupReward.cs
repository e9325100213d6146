/*
 * Shows the prize from a wheel spin and lets the player take it once, either plainly or doubled
 * after a rewarded video. InitRewardPopup wires the buttons and fills the icons and counts. Each
 * claim path ends in OpenReward and a single RewardClaimed call on the TurnTableManager, and
 * isReward marks that a claim has started so Close does not claim again. isEnd blocks clicks after
 * closing, and isPlayingAds blocks them while a video plays.
 */
using UnityEngine;

public class PopupReward : MonoBehaviour
{

    GameObject Rewards_Claim;
    GameObject Text_Clainmed;

    GameObject Button_Close;
    GameObject Button_Open;
    GameObject Button_OpenAds;

    Transform Rewards;

    UnityEngine.UI.Image Image_Icon;
    UnityEngine.UI.Image Image_IconAds;
    UnityEngine.UI.Image Image_Reward;
    UnityEngine.UI.Text Text_Reward;
    UnityEngine.UI.Text Text_Count;
    UnityEngine.UI.Text Text_CountAds;

    Transform m_transform;
    TurnTableManager m_TurnTableManager;

    bool isEnd;
    bool isPlayingAds;

    public GameObject VideoNotReady;

    int m_Count;

    /// <summary>
    /// Must be called right after instantiation, because the button listeners and widget references
    /// are only set up here.
    /// </summary>
    public void InitRewardPopup(TurnTableManager manager, Sprite sprite, int Count)
    {
        m_TurnTableManager = manager;
        m_Count = Count;

        m_transform = transform.FindChild("Scaler").FindChild("Scaler");
        Transform m_Background = m_transform.FindChild("Background_Level");

        Button_Close = m_transform.FindChild("Button_Close").gameObject;
        Button_Open = m_Background.FindChild("Open").gameObject;
        Button_OpenAds = m_Background.FindChild("Open_Ads").gameObject;

        addListener(Button_Close);
        addListener(Button_Open);
        addListener(Button_OpenAds);

        Text_Clainmed = m_Background.FindChild("Text_Claimed").gameObject;
        Text_Clainmed.SetActive(false);

        Transform m_Rewards = m_Background.FindChild("Rewards");
        Image_Reward = m_Rewards.GetComponent<UnityEngine.UI.Image>();
        Rewards_Claim = m_Rewards.FindChild("Image").gameObject;
        Rewards_Claim.SetActive(false);
        Text_Reward = m_Rewards.FindChild("Text").GetComponent<UnityEngine.UI.Text>();

        Image_Icon = Button_Open.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>();
        Image_IconAds = Button_OpenAds.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>();

        Text_Count = Button_Open.transform.FindChild("Text_Count").GetComponent<UnityEngine.UI.Text>();
        Text_CountAds = Button_OpenAds.transform.FindChild("Text_Count").GetComponent<UnityEngine.UI.Text>();

        Text_Reward.text = "x" + Count;
        Text_Count.text = "x" + Count;
        // The ads button advertises twice the count, which OnAdsFinish later grants; a Count of 3
        // shows x6.
        Text_CountAds.text = "x" + Count * 2;
        Image_Reward.sprite = sprite;
        Image_Reward.SetNativeSize();

        Image_Icon.sprite = sprite;
        Image_Icon.SetNativeSize();

        Image_IconAds.sprite = sprite;
        Image_IconAds.SetNativeSize();

        UIMovement.GetInstance().UI_MoveIn(m_transform.gameObject);
    }

    void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    bool isReward;
    bool isClaimed;

    void OnButtonClick(GameObject go)
    {
        if (isEnd || isPlayingAds)
            return;

        MapSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        if(go == Button_Close)
        {
            
            isEnd = true;

            // Closing without claiming still grants the single reward, so the wheel's isRotating
            // is cleared even if the player just closes.
            if (!isReward)
            {
                OpenReward();
                m_TurnTableManager.RewardClaimed(false);
            }

            UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
        }

        if(go == Button_OpenAds)
        {
            if (Glb<Aux_UnityAndroid>.Inst.hasAdVideo(true))
            {
                // isReward is set before the video plays, so the reward is left to OnAdsFinish and
                // Close will not grant the single amount.
                isReward = true;

                Glb<Aux_UnityAndroid>.Inst.showAdVideo(M_VungleAds.Ads_DoubleReward, null, null, null);

                isPlayingAds = true;
            }
            else
            {
                Instantiate(VideoNotReady, Vector2.zero, Quaternion.identity);
            }
        }

        if(go == Button_Open)
        {
            // Open does not set isEnd, so the popup stays up until Close; the hidden buttons and
            // isReward stop a second claim.
            isReward = true;

            OpenReward();
            m_TurnTableManager.RewardClaimed(false);
        }
    }

    /// <summary>
    /// Finishes the doubled claim: RewardClaimed(true) doubles the count on the manager side, and
    /// the label here shows the same doubled number.
    /// </summary>
    public void OnAdsFinish()
    {
        OpenReward();
        Text_Reward.text = "x" + m_Count * 2;

        isPlayingAds = false;

        m_TurnTableManager.RewardClaimed(true);
    }

    /// <summary>
    /// Swaps the offer buttons for the claimed state; it grants nothing itself.
    /// </summary>
    void OpenReward()
    {
        Text_Clainmed.SetActive(true);
        Button_Open.SetActive(false);
        Button_OpenAds.SetActive(false);
        Rewards_Claim.SetActive(true);


    }


}
