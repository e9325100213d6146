/*
 * Lazily created, hidden ad singleton that survives scene loads. PlayAds stores the requested ad
 * type in m_CurrentAdsType. IsAdsReady reports the isAdsReady flag, which starts false. Log lines
 * are written only in test mode.
 */
using System;
using UnityEngine;

/// <summary>
/// Vungle广告初始化，播放
/// </summary>
public class VungleAds : MonoBehaviour
{
    //显示广告的不同类型
    private M_VungleAds m_CurrentAdsType;
    public long LastAdsTime;
    //广告是否有库存
    private bool isAdsReady = false;
    private static VungleAds instance = null;
    /// <summary>
    /// Prefix for every log line written by DebugLog.
    /// </summary>
    string logTag = "com.blast.fever.pelnenex.free";

    private string WinAppId = "vungleTest";
    private string IOSAppID = "Test_iOS";
    private string AndroidAppID = "YOUR_ANDROID_APP_ID";

    public static VungleAds GetInstance()
    {
        if (instance == null)
        {
            GameObject m_temp = new GameObject("VungleGO");
            m_temp.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(m_temp);
            instance = m_temp.AddComponent<VungleAds>();
        }
        return instance;
    }

    /// <summary>
    /// 初始化vungle广告
    /// </summary>
    public void InitVungle()
    {
        // Logs only when test mode is on, then hooks up the event handlers.
        DebugLog("Initializing the Vungle SDK");
        initializeEventHandlers();
    }


    /// <summary>
    /// 播放Vungle广告
    /// </summary>
    /// <param name="m_AdsType">广告播放类型</param>
    public void PlayAds(M_VungleAds m_AdsType)
    {
        // The type is stored before the readiness check, so it is recorded even when no ad is
        // ready.
        this.m_CurrentAdsType = m_AdsType;
        if (isAdsReady)
        {
        }
    }

    /// <summary>
    /// 广告准备好没
    /// </summary>
    /// <returns></returns>
    public bool IsAdsReady()
    {
        if (this.isAdsReady)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 广告窗口状态，打开和关闭
    /// </summary>
    /// <param name="pauseStatus"></param>
    void OnApplicationPause(bool pauseStatus)
    {
    }
    //******广告加载接口↑

    //*******事件接口
    /// <summary>
    /// 关联广告播放的各种事件
    /// </summary>
    void initializeEventHandlers()
    {
    }

    //********打印log日志
    private void DebugLog(string message)
    {
        if (M_Functions.IsTestMod)
        {
            // Each line is logTag, today's date with a midnight time, ": " and the message;
            // nothing is written unless M_Functions.IsTestMod is true.
            Debug.Log(logTag + DateTime.Today + ": " + message);
        }
    }
}
