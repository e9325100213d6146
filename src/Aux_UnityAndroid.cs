/*
 * Bridges game code to native ads, analytics, in-app purchases and Facebook login. Each public
 * method either calls the same-named Java method on the Android activity through call, or, when
 * Is4Ios is set, sends a numeric command to MetaUnity. Native results come back through the
 * one-string handler methods (onAdInterClosed, onAdVideoClosed, onIapOk and others), which run the
 * Action callbacks the matching request stored and then clear them. Rewarded videos are tracked by
 * m_CurrentAdsType, which showAdVideo sets and AdsRewarded consumes once, with a daily watch limit
 * kept in PlayerPrefs.
 */
using UnityEngine;
using System;

using System.Collections;
using System.IO;
using DG.Tweening;
using XUPorterJSON;

public class Aux_UnityAndroid : MonoBehaviour
{
    public static Aux_UnityAndroid Inst { get { return Glb<Aux_UnityAndroid>.Inst; } }
    /// <summary>
    /// Page keys that can be passed as the pageTime argument of showAdInter, which itself defaults
    /// to the same "main" string.
    /// </summary>
    public static readonly string PAGE_MAIN = "main";
    public static readonly string PAGE_HOME = "home";
    public static readonly string PAGE_PAUSE = "pause";
    public static readonly string PAGE_EXIT = "exit";
    public static readonly string PAGE_SWITCHIN = "switchin";
    public static readonly string PAGE_APPOUT = "appout";
    public static readonly string PAGE_SUCCESS = "success";
    public static readonly string PAGE_FAIL = "fail";
    /// <summary>
    /// Assigned from outside; AdsRewarded refreshes their ad buttons only when they are non-null.
    /// </summary>
    public GetMoreManager m_moreManager;
    public ShopManager m_shopManager;
    /// <summary>
    /// Reward type of the video last requested in showAdVideo; AdsRewarded pays it out and resets
    /// it to Ads_Null, so a second reward event for the same video pays nothing.
    /// </summary>
    private M_VungleAds m_CurrentAdsType = M_VungleAds.Ads_Null;
    /// <summary>
    /// Source codes for umengBonus_Gold's ID argument, in the order its doc comment lists them.
    /// </summary>
    public static readonly int BonusID_Gold_System = 1;
    public static readonly int BonusID_Gold_Daily = 2;
    public static readonly int BonusID_Gold_GoldPack = 3;
    public static readonly int BonusID_Gold_StarPack = 4;
    public static readonly int BonusID_Gold_WatchAds = 5;

    /// <summary>
    /// Store product IDs that BuyProduct indexes by the integer value of M_PurchaseID, so the entry
    /// order must follow that enum: five gold amounts, the special offer, five packs and the no-ads
    /// item, twelve in all.
    /// </summary>
    public static readonly string[] products_Ids =
    new string[]{ 
        "com.match3.magic.school.gold100",
        "com.match3.magic.school.gold550",
        "com.match3.magic.school.gold1200",
        "com.match3.magic.school.gold2560",
        "com.match3.magic.school.gold6800",
        "com.match3.magic.school.packspecialoffer",
        "com.match3.magic.school.pack1",
        "com.match3.magic.school.pack2",
        "com.match3.magic.school.pack3",
        "com.match3.magic.school.pack4",
        "com.match3.magic.school.pack5",
        "com.match3.magic.school.noad"
    };
    private TilteManager m_titleManager;

    /// <summary>
    /// Cached Facebook avatar, filled by either coroutine at the end of the class and returned by
    /// GetPlayerFacebookPic.
    /// </summary>
    public Sprite m_HeadSprite=null;

    public enum eProduct
    {
        coin1,
        coin2,
        coin3
    }

    /// <summary>
    /// Level events for umengLevel; on Android the integer value (0, 1 or -1) is what reaches Java.
    /// </summary>
    public enum eUmengLevelState
    {
        Start = 0,
        Win = 1,
        Fail = -1
    }

    #region 基础配置

    /// <summary>
    /// Chooses the MetaUnity path over the Android bridge in most methods; as a bool field it
    /// defaults to false.
    /// </summary>
    private bool Is4Ios;
    #endregion

    private AndroidJavaObject _androidObj;

    /// <summary>
    /// Looks up UnityPlayer.currentActivity once and caches it. Off Android the Java class is never
    /// created, so this returns null on each read and both call wrappers do nothing.
    /// </summary>
    private AndroidJavaObject Android
    {
        get
        {
            if (_androidObj == null)
            {
                AndroidJavaClass jc = null;
                if (Application.platform == RuntimePlatform.Android)
                {
                    jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                }
                if (jc == null)
                    return null;
                _androidObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
            return _androidObj;
        }
    }

    /// <summary>
    /// Callbacks stored by the request methods and run by the matching native handlers; a new
    /// request overwrites any callback still pending.
    /// </summary>
    private Action _adInterFuncEnd;

    private Action _adVideoFuncShowOk;
    private Action _adVideoFuncEnd;
    private Action _adVideoFuncCancel;

    private void onMsg(string rawStr)
    {
        Debug.Log(rawStr);
    }

    /// <summary>
    /// Calls a Java method on the activity and returns its result, or default(T) without an
    /// activity, so off Android the bool queries return false and getAdIconKeepRatio returns 0.
    /// </summary>
    public T call<T>(string funcName, params object[] args)
    {
        if (Android == null)
            return default(T);
        return Android.Call<T>(funcName, args);
    }

    public void call(string funcName, params object[] args)
    {
        if (Android == null)
            return;
        Android.Call(funcName, args);
    }


    /// <summary>
    /// On iOS the banner is shown only if IfHasAds(5) is true; otherwise, including every hide
    /// request, the second command is sent.
    /// </summary>
    public void showAdBanner(bool bShow, bool isOnTop = true)
    {
        if (Is4Ios)
        { 
            if (bShow && MetaUnity.GetInstance().IfHasAds(5))
            {
                MetaUnity.GetInstance().invokeMeta(1, string.Empty);
            }
            else
            {
                MetaUnity.GetInstance().invokeMeta(2, string.Empty);
            }
        }
        else
        {
            call("showAdBanner", bShow, isOnTop);
        }
    }


    public float getAdIconKeepRatio()
    {
        return call<float>("getAdIconKeepRatio");
    }

    /// <summary>
    /// Returns whether the request went through: on iOS false only when showing with no icon ad
    /// available, and hiding always reports true; on Android size and position go to Java unchanged
    /// and its answer is returned.
    /// </summary>
    public bool showAdIcon(bool bShow, int width = 0, int height = 0, int x = -1, int y = -1)
    {
        if (Is4Ios)
        {
            if (bShow)
            {
                if (MetaUnity.GetInstance().IfHasAds(4194306))
                { 
                    MetaUnity.GetInstance().invokeMeta(4194307, string.Empty);                    
                    return true;
                }
                else
                { 
                    return false;
                }
            }
            else
            { 
                MetaUnity.GetInstance().invokeMeta(4194308, string.Empty);                                    
                return true;
            }
                        
        }
        if (bShow)
        {
            return call<bool>("showAdIcon", width, height, x, y);
        }
        else
        {
            call("hideAdIcon");
            return true;
        }
    }

    public bool hasAdMore()
    {
        if (Is4Ios)
        {
            return MetaUnity.GetInstance().IfHasAds(5242881);
        }
        return call<bool>("hasAdMore");
    }

    public void showAdMore()
    {
        if (Is4Ios)
        {
            MetaUnity.GetInstance().invokeMeta(5242882, string.Empty);
        }
        call("showAdMore");
    }

    public void showAdSelf()
    {
        call("showAdSelf");
    }

    /// <summary>
    /// Returns false at once, without storing funcEnd, when ads are off, so the callback only runs
    /// after a close event. On iOS it reports true as soon as the command is sent; on Android it
    /// returns Java's answer.
    /// </summary>
    public bool showAdInter(string pageTime = "main", Action funcEnd = null)
    {
        if (!M_GameData.GetIsPlayAds())
        {
            return false;
        }

        _adInterFuncEnd = funcEnd;
        if (Is4Ios)
        {
            MetaUnity.GetInstance().invokeMeta(1048578, MetaUnity.JsonStr("page", pageTime));
            return true;
        }
        return call<bool>("showAdInter", pageTime);
    }

    /// <summary>
    /// Clearing after the call makes each stored callback run at most once.
    /// </summary>
    public void onAdInterClosed(string rawStr)
    {
        if (_adInterFuncEnd != null)
            _adInterFuncEnd();
        _adInterFuncEnd = null;
    }

    public void cancelAdInterHome()
    {
        call("cancelAdInterHome");
    }


    /*
     * rwAdsVideo 的可用总次数
     */

    private int rwAdsVideoLeft
    {
        // Daily budget of rewarded videos in PlayerPrefs: when today's DayOfYear differs from the
        // saved lastPlayDay, the counter is refilled to M_Functions.adVideoMax. Example: saved day
        // 45, today 46, so lastPlayDay becomes 46 and the count resets before it is read.
        get
        {
            int day = System.DateTime.Now.DayOfYear;
            int lastPlayDay = PlayerPrefs.GetInt("lastPlayDay",0);
            if (day != lastPlayDay)
            {
                PlayerPrefs.SetInt("lastPlayDay", day);
                PlayerPrefs.SetInt("rwAdsVideoLeft", M_Functions.adVideoMax);
            }
            return PlayerPrefs.GetInt("rwAdsVideoLeft", M_Functions.adVideoMax); 
        }
        // The setter does not clamp, so the stored count can drop below zero; hasAdVideo treats
        // anything under 1 as used up.
        set { PlayerPrefs.SetInt("rwAdsVideoLeft", value); }
    }

    /// <summary>
    /// With checkDay false the daily limit is skipped and only ad availability is checked.
    /// </summary>
    public bool hasAdVideo(bool checkDay = true)
    {
        if (checkDay && rwAdsVideoLeft < 1)
            return false;

        if (Is4Ios)
        { 
            return MetaUnity.GetInstance().IfHasAds(2097153);
        }
        return call<bool>("hasAdVideo");
    }

    /// <summary>
    /// Records the reward type and callbacks before playback starts, then spends one unit of the
    /// daily budget whether or not a video actually plays.
    /// </summary>
    public void showAdVideo(M_VungleAds m_adsType,Action funcShown = null, Action funcEnd = null, Action funcCancel = null)
    {
        m_CurrentAdsType = m_adsType;

        _adVideoFuncShowOk = funcShown;
        _adVideoFuncEnd = funcEnd;
        _adVideoFuncCancel = funcCancel;

        if (Is4Ios)
        {
            MetaUnity.GetInstance().invokeMeta(2097154, string.Empty);
            float timer = 0;
            // The tween acts as a timer: a dummy float goes from 0 to 1 over adsVideoAwardDelay -
            // 1 seconds, and only on completion is the second MetaUnity command sent.
            DOTween.To(() => timer, x => timer = x, 1f, M_Functions.adsVideoAwardDelay - 1).OnComplete(() =>
            {

                MetaUnity.GetInstance().invokeMeta(2097156, string.Empty);

            });
        }
        else
        {
            call("showAdVideo");
        }
        rwAdsVideoLeft--;
    }

    private void onAdVideoClick(string rawStr)
    {

    }

    /// <summary>
    /// Runs the end callback, drops the shown and cancel callbacks and pays the reward;
    /// _adVideoFuncEnd itself is left in place until the next showAdVideo.
    /// </summary>
    public void onAdVideoClosed(string rawStr)
    {
        Debug.Log("点击广告关闭！");
        if (_adVideoFuncEnd != null)
            _adVideoFuncEnd();

        _adVideoFuncShowOk = null;
        _adVideoFuncCancel = null;

        //关闭回调的时候执行广告奖励，主要解决AdMob在做IOS审查的时候，不调用RewardedVideoAdRewarded的问题
        AdsRewarded();
    }

    /// <summary>
    /// If this and onAdVideoClosed both fire for one video, only the first call pays, because
    /// AdsRewarded resets m_CurrentAdsType.
    /// </summary>
    private void onAdVideoRewarded(string rawStr)
    {
        Debug.Log("广告奖励发放！");
       AdsRewarded();
    }


    /// <summary>
    /// Does nothing when no video type is pending. Otherwise each case grants gold, a life, steps,
    /// tools or pre-level items, or hands off to the wheel popup; then the type is marked obtained
    /// for the map pack popup and reset to Ads_Null.
    /// </summary>
    private void AdsRewarded()
    {
        if (m_CurrentAdsType != M_VungleAds.Ads_Null)
        {
            switch (m_CurrentAdsType)
            {
                case M_VungleAds.Ads_AddGolds:

                    M_GameData.AddPlayerGold(5);
                    M_GameData.resetRewardAdsCDTime(AdsCDType.Ads_AddGold);

                    if (m_shopManager != null)
                    {
                        m_shopManager.RefreshAdsButton(false);
                    }
                    break;

                case M_VungleAds.Ads_AddHeart:
                  
                    M_GameData.AddHeart();   
                    M_GameData.resetRewardAdsCDTime(AdsCDType.Ads_AddHeart);
                    if (m_moreManager != null)
                    {
                        m_moreManager.RefreshAdsButton(false);
                    }
                    // Any exception from checkTime is swallowed so the remaining reward steps and
                    // the reset still run.
                    try{
                        HeadInMap.Instance.checkTime();
                    }
                    catch{}
                    break;

                case M_VungleAds.Ads_AddSteps:

                    LevelManager.Instance.AdsAddStep();
                    break;

                case M_VungleAds.Ads_Pack_Level_6:
                    //一颗炸弹

                    M_GameData.AddPreItem(1, 1);
                    break;

                case M_VungleAds.Ads_Pack_Level_13:
                    //交换、锤子各一个
                    M_GameData.AddTool(M_Tool_Type.Hammer, 1);
                    M_GameData.AddPreItem(2, 1);
                    break;

                case M_VungleAds.Ads_Pack_Level_21:

                    //加时间 交换
                    M_GameData.AddTool(M_Tool_Type.ExchangeItems, 1);
                    M_GameData.AddTool(M_Tool_Type.FlyBroom, 1);
                    M_GameData.AddPreItem(3, 1);
                    break;

                case M_VungleAds.Ads_Pack_Level_29:
                    //全部洗牌，魔法口罩

                    M_GameData.AddTool(M_Tool_Type.ResetAllItems, 1);
                    M_GameData.AddPreItem(4, 1);
                    break;

                case M_VungleAds.Ads_Pack_Level_35:
                    M_GameData.AddTool(M_Tool_Type.MagicCap, 1);
                    break;

                case M_VungleAds.Ads_Pack_Level_49:
                    M_GameData.AddTool(M_Tool_Type.Hammer, 1);
                    M_GameData.AddTool(M_Tool_Type.ExchangeItems, 1);
                    break;

                case M_VungleAds.Ads_Pack_Level_69:
                    M_GameData.AddTool(M_Tool_Type.Hammer, 1);
                    M_GameData.AddPreItem(1, 1);
                    M_GameData.AddPreItem(2, 1);
                    break;

                case M_VungleAds.Ads_Pack_Level_89:
                    M_GameData.AddTool(M_Tool_Type.FlyBroom, 1);
                    M_GameData.AddTool(M_Tool_Type.ResetAllItems, 1);
                    M_GameData.AddPreItem(2, 1);
                    break;

                case M_VungleAds.Ads_Pack_Level_109:
                    M_GameData.AddTool(M_Tool_Type.MagicCap, 1);
                    M_GameData.AddPreItem(1, 1);
                    M_GameData.AddPreItem(4, 1);
                    break;

                // The doubling is left to the wheel popup's OnAdsFinish instead of granting items
                // here.
                case M_VungleAds.Ads_DoubleReward:

                    GameObject t_wheelReward = GameObject.FindGameObjectWithTag("TurnTableReward");
                    t_wheelReward.GetComponent<PopupReward>().OnAdsFinish();

                    break;

                default:
                    break;
            }

            // Runs for every reward type, not only map packs; when no PackBoxPopup object exists,
            // the null lookup throws and the empty catch absorbs it, so the reset below still
            // happens.
            try
            {
                M_GameData.SetPackInMapObtained(m_CurrentAdsType);
                GameObject t_mapPack = GameObject.FindGameObjectWithTag("PackBoxPopup");
                t_mapPack.GetComponent<PopupPackInMap>().AdsComplete();

            }catch{ }
            m_CurrentAdsType = M_VungleAds.Ads_Null;
        }
    }

    private void onAdVideoLoadSucceeded(string rawStr)
    {

    }

    /// <summary>
    /// Runs the shown callback without clearing it.
    /// </summary>
    public void onAdVideoShown(string rawStr)
    {
        if (_adVideoFuncShowOk != null)
            _adVideoFuncShowOk();

    }

    /// <summary>
    /// Runs the cancel callback when no video was found; it is cleared only by onAdVideoClosed or
    /// replaced by the next showAdVideo.
    /// </summary>
    private void onAdVideoNotFound(string rawStr)
    {
        if (_adVideoFuncCancel != null)
            _adVideoFuncCancel();

    }

    /// <summary>
    /// On iOS with a native ad available, the arguments are ignored and a square 90% of screen
    /// width is used. Example for 1080x1920: x 54, y 960 - 540 = 420, width and height 972.
    /// Otherwise the arguments go to call.
    /// </summary>
    public void showAdNative(int width, int height, int x, int y)
    {
        if (Is4Ios && MetaUnity.GetInstance().IfHasAds(3145729))
        { 
            float ymin = Screen.height * 0.5f - Screen.width * 0.5f;
            float xmin = Screen.width * 0.05f;
            float keepWidth = Screen.width * 0.9f;
            float height_Ad = keepWidth;
            MetaUnity.GetInstance().invokeMeta(3145730, MetaUnity.JsonStr("x", xmin, "y", ymin, "width", keepWidth, "height", height_Ad));
        }
        else
        {
            call("showAdNative", width, height, x, y);
        }
    }

    public void hideAdNative()
    {
        if (Is4Ios)
            MetaUnity.GetInstance().invokeMeta(3145731, string.Empty);
        else
            call("hideAdNative");
    }

    /// <summary>
    /// Shows a main-page interstitial when ads are enabled, a check that showAdInter makes again.
    /// </summary>
    private void onScreenUnlock(string rawStr)
    {
        if (M_GameData.GetIsPlayAds())
        {
            showAdInter("main");
        }
    }

    #region 去广告

    /// <summary>
    /// Only cancels the home interstitial on the Java side; the no-ads flag is set in BuyProduct
    /// and RestoreSuccess.
    /// </summary>
    public void removeAds()
    {
        cancelAdInterHome();
    }

    #endregion

    #region 友盟统计

    /// <summary>
    /// On iOS each state maps to its own MetaUnity command carrying the level name; on Android the
    /// name and the enum's integer go to Java.
    /// </summary>
    public void umengLevel(string levelName, eUmengLevelState state)
    {
        if (Is4Ios)
        {
            switch (state)
            {
                case eUmengLevelState.Win:
                    //胜利
                    MetaUnity.GetInstance().invokeMeta(8388613, levelName);
                    break;
                case eUmengLevelState.Start:
                    //开始
                    MetaUnity.GetInstance().invokeMeta(8388612, levelName);
                    break;
                case eUmengLevelState.Fail:
                    //失败
                    MetaUnity.GetInstance().invokeMeta(8388614, levelName);
                    break;
                default:
                    break;
            }
        }
        else
        {
            call("umengLevel", levelName, (int)state);

        }
    }

    /// <summary>
    ///  玩家支付
    /// </summary>
    /// <param name="Product">产品</param>
    public void umengPay(string Product)
    {
        // The Java method called is umengPlayerPay, not a same-named one.
        if (Is4Ios)
            MetaUnity.GetInstance().invokeMeta(8388616, MetaUnity.JsonStr("productName", Product));
        else
        {
            call("umengPlayerPay", Product);
            
        }
    }

    /// <summary>
    ///  游戏内赠送金币
    /// </summary>
    /// <param name="ID">赠送方式，1：系统赠送，2：每日登陆奖励 3：金币包 4：金星包5:看视频</param>
    /// <param name="Golds">赠送数额</param>
    public void umengBonus_Gold(int ID, int Golds)
    {
        // ID should be one of the BonusID_Gold constants declared near the top of the class.
        if (Is4Ios)
            MetaUnity.GetInstance().invokeMeta(8388617, MetaUnity.JsonStr("ID", ID, "golds", Golds));
        else
        {
            call("umengBonus_Gold", ID, Golds);

        }
    }

    /// <summary>
    ///  游戏内购买成功并消耗虚拟币
    /// </summary>
    /// <param name="Name">购买的道具名</param>
    /// <param name="Count">购买的道具数量</param>
    /// <param name="Golds">消耗的Gold</param>
    public void umengGoldCost(string Name, int Count, int Golds)
    {
        if (Is4Ios)
            MetaUnity.GetInstance().invokeMeta(134217744, MetaUnity.JsonStr("name", Name, "count", Count, "costs", Golds));
        else
        {
            call("umengGoldCost", Name, Count, Golds);

        }
    }

    public void umengPlayerLevel(int playerLevel)
    {
        if (Is4Ios)
            MetaUnity.GetInstance().invokeMeta(8388615, playerLevel.ToString());
        else
        {
            call("umengPlayerLevel", playerLevel);
        }
    }

    public void umengEvent_Count(string eventID)
    {
        if (Is4Ios)
            MetaUnity.GetInstance().invokeMeta(8388611, eventID);
        else
        {
            call("umengEvent_Count", eventID);
        }
    }
 
    #endregion

    #region 支付相关

    /// <summary>
    /// Callbacks for the single pending purchase; a new iapBuy replaces them.
    /// </summary>
    private Action _iapFuncOk;
    private Action _iapFuncCancel;

    public void iapBuy(string productId, Action funcOk = null, Action funcCancel = null)
    {
        _iapFuncOk = funcOk;
        _iapFuncCancel = funcCancel;

        if (Is4Ios)
        {
            MetaUnity.GetInstance().invokeMeta(13631490, MetaUnity.JsonStr("productId", productId));            
        }
        else
        {
            call("iapBuy", productId);
        }


    }

    /// <summary>
    /// Runs the success callback, then clears both so a later cancel cannot also fire.
    /// </summary>
    public void onIapOk(string rawStr)
    {

        Debug.Log("iap ok " + rawStr);

        if (_iapFuncOk != null)
            _iapFuncOk();

        _iapFuncOk = null;
        _iapFuncCancel = null;
    }

    /// <summary>
    /// After a cancelled purchase, an interstitial is shown when ads are enabled.
    /// </summary>
    public void onIapCancel(string rawStr)
    {
        Debug.Log("iap cancel " + rawStr);

        if (_iapFuncCancel != null)
            _iapFuncCancel();

        _iapFuncOk = null;
        _iapFuncCancel = null;

        if (M_GameData.GetIsPlayAds())
        {
            showAdInter("main");
        }
    }

    #endregion

    // ReSharper disable once InconsistentNaming
    public void appExit()
    {
        call("appExit");
    }

    public bool isIos()
    {
        return Is4Ios;
    }

    /// <summary>
    /// Purchase restore exists only on iOS; elsewhere this returns at once. RestoreSuccess handles
    /// the result.
    /// </summary>
    public void Restore()
    {
        if (!Is4Ios)
            return;

        MetaUnity.GetInstance().invokeMeta(13631489, string.Empty);
    }
    /// <summary>
    /// Turns ads off, cancels the home interstitial and hides the banner.
    /// </summary>
    public void RestoreSuccess()
    {        
        M_GameData.SetIsPlayAds(false);
        cancelAdInterHome();
        showAdBanner(false, true);

        GameObject t_shopUI = GameObject.Find("Shop(Clone)");
        if (t_shopUI != null)
        {
        }
    }
    
    //购买产品
    public void BuyProduct(M_PurchaseID m_ID)
    {
        // Builds the reward delegate for the product, then starts the purchase; the reward runs
        // only when onIapOk fires. Unlisted IDs leave it null, so the purchase still goes ahead
        // with no reward.
        Action _actionOk = null;
        switch (m_ID)
        {
            case M_PurchaseID.Gold_100:

                _actionOk = delegate
                {
                    M_GameData.AddPlayerGold(100);
                };

                break;
            case M_PurchaseID.Gold_550:

                _actionOk = delegate
                {
                    M_GameData.AddPlayerGold(550);
                };

                break;
            case M_PurchaseID.Gold_1200:

                _actionOk = delegate
                {
                    M_GameData.AddPlayerGold(1200);
                };

                break;
            case M_PurchaseID.Gold_2560:

                _actionOk = delegate
                {
                    M_GameData.AddPlayerGold(2560);
                };

                break;
            case M_PurchaseID.Gold_6800:

                _actionOk = delegate
                {
                    M_GameData.AddPlayerGold(6800);
                };

                break;
            case M_PurchaseID.Pack_SpecialOffer:

                _actionOk = delegate
                {

                    //获得特价礼包（经典配段）

                    M_GameData.AddPlayerGold(599);
                    // Passes 360*10 = 3600; the unit of this stamp is decided by M_GameData.
                    M_GameData.SetUnlimitedLivesTimeStamp(360*10);
                    M_GameData.CloseSpecialOffer();

                    // Map UI is refreshed only when the loaded scene is MapSence.
                    if (Application.loadedLevelName == "MapSence")
                    {
                        HeadInMap.Instance.RefreshSpecialOffer();
                        HeadInMap.Instance.checkTime();
                    }

                };

                break;
            case M_PurchaseID.Pack_1:

                _actionOk = delegate
                {
                    //有一次获得聚宝盆的机会(随机配段)

                    M_GameData.AddPlayerGold(100);
                    M_GameData.AddTool(M_Tool_Type.Hammer, 2);
                    M_GameData.AddTool(M_Tool_Type.ExchangeItems, 1);
                    M_GameData.AddTool(M_Tool_Type.FlyBroom, 1);
                    M_GameData.AddTool(M_Tool_Type.ResetAllItems, 1);
                   
                };

                break;
            case M_PurchaseID.Pack_2:

                _actionOk = delegate
                {
                    //第20关开启

                    M_GameData.AddPlayerGold(200);
                    M_GameData.AddTool(M_Tool_Type.Hammer, 2);
                    M_GameData.AddTool(M_Tool_Type.ExchangeItems, 2);
                    M_GameData.AddTool(M_Tool_Type.FlyBroom, 2);
                    M_GameData.AddTool(M_Tool_Type.ResetAllItems, 2);
                    M_GameData.AddTool(M_Tool_Type.MagicCap, 1);
                   
                };

                break;
            case M_PurchaseID.Pack_3:

                _actionOk = delegate
                {
                    //第30关开启

                    M_GameData.AddPlayerGold(300);
                    M_GameData.AddTool(M_Tool_Type.Hammer, 3);
                    M_GameData.AddTool(M_Tool_Type.ExchangeItems, 3);
                    M_GameData.AddTool(M_Tool_Type.FlyBroom, 3);
                    M_GameData.AddTool(M_Tool_Type.ResetAllItems, 3);
                    M_GameData.AddTool(M_Tool_Type.MagicCap, 2);
                    
                };

                break;
            case M_PurchaseID.Pack_4:

                _actionOk = delegate
                {
                    //第40关开启

                    M_GameData.AddPlayerGold(500);
                    M_GameData.AddTool(M_Tool_Type.Hammer, 5);
                    M_GameData.AddTool(M_Tool_Type.ExchangeItems, 5);
                    M_GameData.AddTool(M_Tool_Type.FlyBroom, 5);
                    M_GameData.AddTool(M_Tool_Type.ResetAllItems, 5);
                    M_GameData.AddTool(M_Tool_Type.MagicCap, 3);

                };

                break;
            case M_PurchaseID.Pack_5:

                _actionOk = delegate
                {
                    //第50关获得,最终大礼包

                    M_GameData.AddPlayerGold(1000);
                    M_GameData.AddTool(M_Tool_Type.Hammer, 9);
                    M_GameData.AddTool(M_Tool_Type.ExchangeItems, 9);
                    M_GameData.AddTool(M_Tool_Type.FlyBroom, 9);
                    M_GameData.AddTool(M_Tool_Type.ResetAllItems, 9);
                    M_GameData.AddTool(M_Tool_Type.MagicCap, 9);
                };

                break;
            case M_PurchaseID.NoAds:

                _actionOk = delegate
                {
                    // Disables ads and, if a shop instance is open under its clone name, refreshes
                    // its no-ads button.
                    M_GameData.SetIsPlayAds(false);
                    GameObject t_shopUI = GameObject.Find("Shop(Clone)");
                    if (t_shopUI != null)
                    {
                        t_shopUI.GetComponent<ShopManager>().refreshNoAdsButton();
                    }

                };

                break;
            default:
                break;
        }

        // The product ID comes from the enum's integer value; a value outside the twelve entries
        // throws IndexOutOfRangeException before any purchase starts.
        iapBuy(products_Ids[(int)m_ID], _actionOk);
    }

    /// <summary>
    /// Keeps the title manager so onFacebookLoggedin can hide its Facebook button later.
    /// </summary>
    public void FBLogin(TilteManager manager)
    {
        m_titleManager = manager;

        call("FBLogin");
    }

    public void FBLogOut(TilteManager manager)
    {
        m_titleManager = manager;

        call("FBLogOut");
    }

    public bool isFBLoggedIn()
    {
        return call<bool>("isFBLoggedIn");      
    }

    public void onFacebookLoggedin()
    {
        if (m_titleManager != null)
        {
            m_titleManager.HideFBButton(true);
        }
    }

    /// <summary>
    /// Saves the ID, then starts downloading the 190x190 avatar, which is also written to disk for
    /// tryGetLocalHeadSprite.
    /// </summary>
    public void SetPlayerFacebookID(string ID)
    {
        M_GameData.SetFBID(ID);

        StartCoroutine(tryGetFBHeadSpriteFromWeb());
    }

    /// <summary>
    /// Returns the cached avatar, or null while starting a load from the saved PNG when an ID is
    /// known, so callers must ask again later. Each call made before the load finishes starts
    /// another coroutine.
    /// </summary>
    public Sprite GetPlayerFacebookPic()
    {
       

        if (m_HeadSprite != null)
        {
            return m_HeadSprite;
        }
        
        if (M_GameData.GetFBID() != string.Empty)
        {
            StartCoroutine(tryGetLocalHeadSprite());             
        }
        return null;
    }

    IEnumerator tryGetLocalHeadSprite()
    {
        string path="";

        if(Application.platform==RuntimePlatform.Android)
            path = "file://"+Application.persistentDataPath +"/"+ M_GameData.GetFBID() + ".png";
        else
            path = "file://" + Application.dataPath + "/" + M_GameData.GetFBID() + ".png";
        
        string filePath = path;
        WWW www = new WWW(filePath);
        yield return www;
    
        // The sprite covers a fixed 190x190 rectangle with its pivot at the zero vector, the
        // bottom-left corner.
        Sprite m_headImg = Sprite.Create(www.texture, new Rect(0, 0,190, 190), new Vector2());
        m_HeadSprite = m_headImg;
    }

    IEnumerator tryGetFBHeadSpriteFromWeb() 
    {       
        // Asks the Graph picture endpoint for 190x190 so the texture matches the fixed sprite
        // rectangle below.
        WWW www = new WWW("https://graph.facebook.com/" + M_GameData.GetFBID() + "/picture?width=" + 190 + "&height=" + 190);

        yield return www;

        Sprite m_headImg = Sprite.Create(www.texture, new Rect(0, 0,190, 190), new Vector2());
        m_HeadSprite = m_headImg;

        Texture2D  newTexture = www.texture;

        // Re-encodes the downloaded texture as PNG for the local cache file.
        byte[] pngData = newTexture.EncodeToPNG();

        try
        {
            //第一个参数为你保存的路径，第二个参数是你要保存每一个字节。
            if (Application.platform == RuntimePlatform.Android)
            {
                File.WriteAllBytes(Application.persistentDataPath + "/" + M_GameData.GetFBID() + ".png", pngData);
                
                Debug.Log("<<<<<<< " + Application.persistentDataPath + "/" + M_GameData.GetFBID() + ".png");
            }
            else
            {
                File.WriteAllBytes(Application.dataPath + "/" + M_GameData.GetFBID() + ".png", pngData);

                Debug.Log("<<<<<<< " + Application.dataPath + "/" + M_GameData.GetFBID() + ".png");
            }
        }
        catch (IOException e)
        {
            print(e);
        }
    }
}
