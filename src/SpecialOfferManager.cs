/*
 * Shows the special-offer popup with an animated hero and a countdown. It closes through Close,
 * through Buy, or when the offer runs out. Update polls M_GameData.GetSpecialOfferTime every 0.2
 * seconds for the label and keeps the hero frozen for the first 0.5 seconds. Every close path sets
 * isEnd, slides the panel out and plays "huodong_TC" on track 2. If initInMap supplied a
 * MapsManager, it also calls TryStepToNextLevel with false and Ads_AdsRevive. state_End hides the
 * hero once "huodong_TC" ends.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;

public class SpecialOfferManager : MonoBehaviour
{
    private GameObject BuyButton;
    private GameObject ButtonClose;
    private GameObject m_Scaler;

    private SkeletonAnimation m_HeroAnimation;
    private Text m_TextLastTime;

    private bool isEnd = false;

    private MapsManager m_mapManager;

    void Start()
    {
        m_Scaler = transform.FindChild("Scaler").FindChild("Scaler").gameObject;
        UIMovement.GetInstance().UI_MoveIn(m_Scaler);

        ButtonClose = m_Scaler.transform.FindChild("Button_Close").gameObject;
        addListener(ButtonClose);

        BuyButton = m_Scaler.transform.FindChild("BUY").gameObject;
        addListener(BuyButton);

        m_HeroAnimation = m_Scaler.transform.FindChild("Hero").GetComponent<SkeletonAnimation>();
        // state_End is subscribed to the End event, so it runs each time an animation on any track
        // ends.
        m_HeroAnimation.state.End += new Spine.AnimationState.StartEndDelegate(state_End);
        // A timeScale of 0 freezes the hero until Update's waitTime runs out.
        m_HeroAnimation.timeScale = 0;

        m_TextLastTime = m_Scaler.transform.FindChild("Text").GetComponent<Text>();
        m_TextLastTime.text = M_GameData.GetSpecialOfferTime();

        MapSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialOffer_Show);

    }

    private void state_End(Spine.AnimationState state, int trackIndex)
    {
        // Chains animations by the text of the entry that just ended. After "huodong_RC", the
        // looping "huodong_XH" starts on track 1. After "huodong_TC", the hero is hidden. Any
        // other text is ignored.
        switch (state.GetCurrent(trackIndex).ToString())
        {
            case "huodong_RC":
                m_HeroAnimation.state.SetAnimation(1, "huodong_XH", true);
                break;
            case "huodong_TC":
                m_HeroAnimation.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Needed only when the popup is opened from the map. Without it, the close paths skip
    /// TryStepToNextLevel.
    /// </summary>
    public void initInMap(MapsManager m_manager)
    {
        this.m_mapManager = m_manager;
    }

    float refreshTime = 0.2f;
    float waitTime = 0.5f;
    string m_timeUpdate;
    private void Update()
    {
        // At 60 fps, where a frame takes about 0.017 s, the label refreshes roughly every 12
        // frames.
        refreshTime -= Time.deltaTime;
        if (refreshTime < 0)
        {
            refreshTime = 0.2f;
            m_timeUpdate = M_GameData.GetSpecialOfferTime();
            // Null means the offer has expired; the popup then plays the exit animation and
            // closes, once.
            if (m_timeUpdate == null && !isEnd)
            {
                m_TextLastTime.text = "00:00:00";

                isEnd = true;
                UIMovement.GetInstance().UI_MoveOut(m_Scaler);
                m_HeroAnimation.state.SetAnimation(2, "huodong_TC", false);
                if (m_mapManager != null) m_mapManager.TryStepToNextLevel(false, M_VungleAds.Ads_AdsRevive);
            }
            else if (m_timeUpdate != null)
            {
                m_TextLastTime.text = m_timeUpdate;
            }
        }
        // waitTime counts down once from 0.5. On the frame it drops below zero, timeScale is set
        // to 1, and later frames skip this block.
        if (waitTime > 0)
        {
            waitTime -= Time.deltaTime;

            if (waitTime < 0)
            {
                m_HeroAnimation.timeScale = 1;
            }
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
        if (go == ButtonClose)
        {
            isEnd = true;
            UIMovement.GetInstance().UI_MoveOut(m_Scaler);
            m_HeroAnimation.state.SetAnimation(2, "huodong_TC", false);
            if(m_mapManager!=null) m_mapManager.TryStepToNextLevel(false, M_VungleAds.Ads_AdsRevive);
        }
        else if (go == BuyButton)
        {
            // Buy requests Pack_SpecialOffer and then closes at once, the same way Close does.
            Aux_UnityAndroid.Inst.BuyProduct(M_PurchaseID.Pack_SpecialOffer);
            isEnd = true;
            UIMovement.GetInstance().UI_MoveOut(m_Scaler);
            m_HeroAnimation.state.SetAnimation(2, "huodong_TC", false);
            if (m_mapManager != null) m_mapManager.TryStepToNextLevel(false, M_VungleAds.Ads_AdsRevive);
        }

    }
}
