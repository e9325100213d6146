// The map's side screens (hearts, shop, lucky wheel, special offer, videos, analytics),
// each run through the host; the two paid-purchase tests are the only places a purchase succeeds.
using System.Linq;
using Xunit;
using static HostHarness;

public class SideScreenTests
{
    /// <summary>
    /// Path prefixes for the map header and for the hearts, shop, wheel and reward popups; the
    /// tests append child names to them.
    /// </summary>
    const string Head = "HeadInMap/Scaler/Head";
    const string More = "GetMore(Clone)/Scaler/Scaler/Background_Level";
    const string Shop = "Shop(Clone)/Scaler/Scaler";
    const string Wheel = "TurnTable(Clone)/Scaler/Scaler";
    const string Reward = "PopupReward(Clone)/Scaler/Scaler/Background_Level";

    /// <summary>
    /// Adds up booster slots 1 to 4 and the count of every tool type, so a test can tell that some
    /// item prize arrived without knowing which one the wheel picked.
    /// </summary>
    static int Owned()
    {
        int n = 0;
        for (int i = 1; i <= 4; i++) n += M_GameData.GetPreItem(i);
        foreach (M_Tool_Type t in System.Enum.GetValues(typeof(M_Tool_Type))) n += M_GameData.getToolCount(t);
        return n;
    }

    [Fact]
    public void Hearts_HeaderAndRefillForGold_VideoNotReady()
    {
        // The setup leaves two hearts. The four show commands dump the header, the hearts popup,
        // the not-ready notice and the header after the refill. RefillLives is clicked twice on
        // purpose.
        string o = Run(() => M_GameData.setHeart(2), Guest, "wait 3", "show", "click " + Head + "/Heart", "wait 1", "show",
            "click " + More + "/AdsButton", "wait 1", "show", "click VideoNotReady(Clone)/Scaler/Scaler/Background_Level/Exit",
            "click " + More + "/RefillLives", "click " + More + "/RefillLives", "wait 1", "show");
        // Each chunk after a "> show" marker holds one dump, in order, and Skip(1) drops the text
        // before the first one.
        string[] shows = o.Split("> show").Skip(1).ToArray();
        Assert.Contains(Head + "/Heart/Heart_Image/Heart_Text = \"2\"", shows[0]);
        Assert.DoesNotContain("FULL", shows[0]);
        Assert.Contains(More + "/RefillLives/GoldBar/Text_Count = \"120\"", shows[1]);
        Assert.Contains("VideoNotReady(Clone)/Scaler/Scaler/Background_Level/Exit/Text", shows[2]);
        Assert.Contains(Head + "/Heart/Heart_Text = \"FULL\"", shows[3]);
        Assert.Equal(5, M_GameData.getHeart());
        // Gold starts at 500 here, as the unpaid shop test shows. 380 therefore means exactly one
        // 120 charge, so the second RefillLives click on full hearts costs nothing.
        Assert.Equal(380, M_GameData.GetPlayerGold());
    }

    [Fact]
    public void Shop_UnpaidPurchases_GrantNothing()
    {
        // Picks the 550 gold pack and the no-ads item with no payment made. In between it switches
        // tabs to dump the pack panel and the gold tab.
        string o = Run(Guest, "wait 3", "click " + Head + "/Golds", "wait 1", "click " + Shop + "/Panel_Gold/Gold_550", "wait 1",
            "click " + Shop + "/Background_Level/Tag_Negertive/Tag_Pack", "show " + Shop + "/Panel_Pack",
            "click " + Shop + "/Background_Level/Tag_Negertive/Tag_Gold", "show " + Shop + "/Background_Level",
            "click " + Shop + "/Background_Level/NoAds", "wait 1", "click RemoveAds(Clone)/Scaler/Scaler/Background_Level/Buy", "wait 1");
        Assert.Contains(Shop + "/Panel_Pack/Pack_5/Text = \"Pack 5\"", o);
        Assert.DoesNotContain(Shop + "/Background_Level/Ads", o); // back on the gold tab, still no video ready
        // The store is still asked for both products, yet gold stays at its starting 500 and ads
        // stay on.
        Assert.Contains("iapBuy(com.match3.magic.school.gold550)", AndroidDevice.Calls);
        Assert.Contains("iapBuy(com.match3.magic.school.noad)", AndroidDevice.Calls);
        Assert.Equal(500, M_GameData.GetPlayerGold());
        Assert.True(M_GameData.GetIsPlayAds());
    }

    [Fact]
    public void Wheel_FreeSpin_GrantsThePrize_NextSpinCosts()
    {
        int before = 0, gold = 0;
        // Items and gold are both noted before the spin, since the free prize may be either kind.
        string o = Run(() => { before = Owned(); gold = M_GameData.GetPlayerGold(); },
            Guest, "wait 3", "click HeadInMap/Scaler/TurnRewardButton", "wait 1", "show " + Wheel + "/RewardTable/Button",
            "click " + Wheel + "/RewardTable/Button", "wait 5", "click " + Reward + "/Open", "wait 1", "show");
        Assert.Contains("RewardTable/Button/Text_Free = \"Free\"", o);
        Assert.Contains(Reward + "/Text_Claimed = \"Claimed!\"", o);
        // After the free spin, the same button shows a 50 gold price for the next spin.
        Assert.Contains(Wheel + "/RewardTable/Button/Image_Gold/Text_Gold = \"x50\"", o);
        Assert.True(Owned() > before || M_GameData.GetPlayerGold() > gold);
    }

    [Fact]
    public void SpecialOffer_CountdownAndUnpaidBuy()
    {
        // Clearing the first-show flag keeps the running offer from opening on its own, so only
        // the header button opens it.
        string o = Run(() => { M_GameData.OpenSpecialOffer(); M_GameData.IsfirstSpecialOfferShow = false; },
            Guest, "wait 3", "click HeadInMap/Scaler/SpecialOfferButton", "wait 1", "show",
            "click SpecialOffer(Clone)/Scaler/Scaler/BUY", "wait 1", "show");
        string[] shows = o.Split("> show").Skip(1).ToArray();
        Assert.Matches("SpecialOffer\\(Clone\\)/Scaler/Scaler/Text = \"\\d\\d:\\d\\d:\\d\\d\"", shows[0]);
        // After BUY with no payment the popup is gone, while the offer keeps running and no
        // unlimited lives are granted.
        Assert.DoesNotContain("SpecialOffer(Clone)", shows[1]);
        Assert.Contains("iapBuy(com.match3.magic.school.packspecialoffer)", AndroidDevice.Calls);
        Assert.True(M_GameData.GetSpecialOffer());
        Assert.False(M_GameData.IsLifeUnlimited());
    }

    [Fact]
    public void SpecialOffer_RunningWhenTheMapOpens_ShowsItself()
    {
        // With the first-show flag set, the offer opens as the map loads and the flag is cleared,
        // so it appears only that once.
        string o = Run(() => { M_GameData.OpenSpecialOffer(); M_GameData.IsfirstSpecialOfferShow = true; },
            Guest, "wait 3", "show");
        Assert.Matches("SpecialOffer\\(Clone\\)/Scaler/Scaler/Text = \"\\d\\d:\\d\\d:\\d\\d\"", o);
        Assert.False(M_GameData.IsfirstSpecialOfferShow);
    }

    [Fact]
    public void SpecialOffer_ExpiringWhileOpenAfterAWin_LetsTheMapGoOn()
    {
        // Mimics a return from a won level 2, with level 3 waiting to unlock, while the offer
        // opens itself at the same time.
        Run(() => { Progress(2); UnityEngine.PlayerPrefs.SetInt(M_Functions.LastLevel, 3); M_GameData.setIsOpenNewLevel(true);
            M_GameData.OpenSpecialOffer(); M_GameData.IsfirstSpecialOfferShow = true; }, Guest, "wait 6");
        Assert.NotNull(UnityEngine.GameObject.Find("SpecialOffer(Clone)"));
        // Ending the offer while its popup is open must remove the popup and still let the map
        // open level 3, which is marker index 2 because level 1 sits at 0.
        M_GameData.CloseSpecialOffer();
        string o = Do("wait 3", "click " + Levels + "/Level(Clone)[2]", "wait 1", "show " + Popup + "/LevelInfo");
        Assert.Null(UnityEngine.GameObject.Find("SpecialOffer(Clone)"));
        Assert.Contains(Popup + "/LevelInfo/Text_Level = \"Level 3\"", o);
    }

    [Fact]
    public void RewardedVideos_GrantHeartAndDoubleWheelPrize()
    {
        // With a video ready, watching one from the hearts popup adds one heart, so 2 becomes 3.
        Run(() => { M_GameData.setHeart(2); AndroidDevice.VideoReady = true; },
            Guest, "wait 3", "click " + Head + "/Heart", "wait 1", "click " + More + "/AdsButton", "wait 1",
            "click GetMore(Clone)/Scaler/Scaler/Button_Close", "wait 1");
        Assert.Equal(3, M_GameData.getHeart());
        // Items and gold are summed because the wheel prize may be either.
        int before = Owned() + M_GameData.GetPlayerGold();
        string w = Do("click HeadInMap/Scaler/TurnRewardButton", "wait 1", "click " + Wheel + "/RewardTable/Button",
            "wait 5", "click " + Reward + "/Open_Ads", "wait 1", "show " + Reward + "/Rewards");
        Assert.Matches("Rewards/Text = \"x(2|6|100|300)\"", w);
        Assert.True(Owned() + M_GameData.GetPlayerGold() > before);
    }

    [Fact]
    public void PaidGoldPack_AddsGold()
    {
        // PayNextPurchase lets the next purchase go through: the starting 500 plus the 100 pack
        // gives 600.
        Run(() => AndroidDevice.PayNextPurchase(), Guest, "wait 3", "click " + Head + "/Golds", "wait 1",
            "click " + Shop + "/Panel_Gold/Gold_100", "wait 1");
        Assert.Equal(600, M_GameData.GetPlayerGold());
    }

    [Fact]
    public void PaidNoAds_StopsInterstitials_HidesTheShopButton()
    {
        // After the paid no-ads purchase the shop is dumped, then the map is quit so that any
        // interstitial request would show up in the device calls.
        string o = Run(() => AndroidDevice.PayNextPurchase(), Guest, "wait 3", "click " + Head + "/Golds", "wait 1",
            "click " + Shop + "/Background_Level/NoAds", "wait 1", "click RemoveAds(Clone)/Scaler/Scaler/Background_Level/Buy", "wait 1",
            "show " + Shop, "click Meun/Buttons/Quit", "wait 1");
        Assert.False(M_GameData.GetIsPlayAds());
        // Index 1 is the text after the first "> show", which is the shop dump.
        Assert.DoesNotContain("NoAds", o.Split("> show")[1]);
        Assert.DoesNotContain(AndroidDevice.Calls, c => c.StartsWith("showAdInter"));
    }
}
