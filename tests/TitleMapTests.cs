// The title and map scenes and the way into a level, each run through the host.
using System.Linq;
using Host;
using Xunit;
using static HostHarness;

public class TitleMapTests
{
    [Fact]
    public void Launch_ShowsLoggedOutButtons_AndSchedulesNotifications()
    {
        // With no Guest step the run stays on the title scene, logged out.
        string o = Run("show");
        Assert.Contains("scene: TitleSence", o);
        Assert.Contains("Canvas/Scaler/FBButton/Text = \"Log in\"", o);
        Assert.Contains("Canvas/Scaler/GuestButton/Text = \"Guest\"", o);
        Assert.DoesNotContain("PlayButton", o);
        // Launch must leave local notifications with ids 4 and 2 pending.
        Assert.Contains(LocalNotification.Pending, n => n.Id == 4);
        Assert.Contains(LocalNotification.Pending, n => n.Id == 2);
    }

    [Fact]
    public void Guest_LoadsTheMap_WithLevelOneOpen()
    {
        // A fresh guest save shows only the first level marker.
        string o = Run(Guest, "wait 3", "show");
        Assert.Contains("scene: MapSence", o);
        Assert.Contains(Levels + "/Level(Clone)[0]/Level/BoneFollower/Text_Level = \"1\"", o);
        Assert.DoesNotContain("Text_Level = \"2\"", o);
    }

    [Fact]
    public void SignInThenOut_SwapsButtons_WithToasts()
    {
        // Signs in and dumps, then signs out and dumps again. The short waits keep each toast on
        // screen for its dump.
        string o = Run("click Canvas/Scaler/FBButton", "wait 0.5", "show", "wait 1",
            "click Canvas/Scaler/FBLogOutButton", "wait 0.5", "show");
        // Splitting on the logout click separates the sign-in part and its dump from everything
        // after it.
        string[] parts = o.Split("> click Canvas/Scaler/FBLogOutButton");
        Assert.Contains("Toast(Clone)/Scaler/Text = \"Login successed!\"", parts[0]);
        Assert.Contains("Canvas/Scaler/PlayButton/Text", parts[0]);
        Assert.Contains("Toast(Clone)/Scaler/Text = \"Logout successed!\"", parts[1]);
        Assert.Contains("Canvas/Scaler/FBButton/Text", parts[1]);
        // Logging out clears the stored id to the empty string.
        Assert.Equal("", M_GameData.GetFBID());
        // The avatar request fails (no network) yet hands back a placeholder, kept as <FBID>.png.
        Assert.DoesNotContain("Exception", o);
        Assert.Single(System.IO.Directory.GetFiles(UnityEngine.Application.persistentDataPath, "*.png"));
    }

    [Fact]
    public void EscapeOnTitle_Quits()
    {
        // Escape on the title must end the game and reach the device's exit call.
        string o = Run("key Escape");
        Assert.Contains("(the game quit)", o);
        Assert.Contains("appExit()", AndroidDevice.Calls);
    }

    [Fact]
    public void Map_ShowsReachedLevels_Stars_AndThePlayerMarker()
    {
        // Three levels are reached, with three stars on level 1 and one star on level 2. Marker
        // index n holds level n + 1.
        string o = Run(() => { Progress(3); M_GameData.setLevelStar(1, 3); M_GameData.setLevelStar(2, 1); },
            Guest, "wait 3", "show " + Levels);
        Assert.Contains("Level(Clone)[2]/Level/BoneFollower/Text_Level = \"3\"", o);
        Assert.DoesNotContain("Text_Level = \"4\"", o);
        Assert.Contains("Level(Clone)[0]/Level/Star3/StarImg", o);
        Assert.Contains("Level(Clone)[1]/Level/Star1/StarImg", o);
        // Level 2 shows only its first star, and the Step marker sits on level 3, the last level
        // reached.
        Assert.DoesNotContain("Level(Clone)[1]/Level/Star2", o);
        Assert.Contains("Level(Clone)[2]/Step", o);
    }

    [Fact]
    public void WonLevel_NextMarkerUnlocksToItsPicture_AndLeavesAsUnlocked_ClipsPlayedAreRemoved()
    {
        // Mimics a return from winning level 2 so that level 3 unlocks. The six-second wait lets
        // the unlock finish before the marker is dumped with its picture.
        string o = Run(() => { Progress(2); UnityEngine.PlayerPrefs.SetInt(M_Functions.LastLevel, 3); M_GameData.setIsOpenNewLevel(true); },
            Guest, "wait 6", "show " + Levels + "/Level(Clone)[2]");
        Assert.Contains(Levels + "/Level(Clone)[2]/Level/LevelImg [level_img]", o);
        // Children of MapSounds are the clips in play. After the shop round trip and two seconds,
        // the count must be back to this value, with no leftover clip objects.
        int sounds = MapSounds.Instance.transform.childCount;
        Do("click HeadInMap/Scaler/Head/Golds", "wait 1", "click Shop(Clone)/Scaler/Scaler/Button_Close", "wait 2");
        Assert.Equal(sounds, MapSounds.Instance.transform.childCount);

        // the boss marker 30, once unlocked, leaves with the unlocked boss's exit clip when the map closes
        Run(() => { Progress(29); UnityEngine.PlayerPrefs.SetInt(M_Functions.LastLevel, 30); M_GameData.setIsOpenNewLevel(true);
            M_GameData.setPreLevelInMap(1, 10); M_GameData.setMapIndex(1); }, Guest, "wait 6");
        // The marker's Spine animation state, whose Start event fires as each new entry begins.
        var stone = UnityEngine.EngineHost.FindPath(Levels).transform.GetChild(19).Find("Level").GetComponent<LevelInMap>().m_AStone.state;
        string exit = null;
        // Records the entry that starts on track 3, the track the exit clip is compared on.
        stone.Start += (state, track) => { if (track == 3) exit = state.GetCurrent(3).ToString(); };
        // Leaving the map must start the boss exit clip on that marker.
        Do("click Maps/Scaler/Panel/MapChild/map_Level/ExMap", "wait 2");
        Assert.Equal(M_Functions.Level_BOSS_P_out, exit);
    }

    [Fact]
    public void PackPopup_OneRewardShowsInTheMiddleSlot()
    {
        Run(Guest, "wait 3");
        MapsManager maps = UnityEngine.EngineHost.FindPath("Maps").GetComponent<MapsManager>();
        // Builds the pack popup directly from the prefab held by the maps manager and gives it the
        // level 35 pack.
        var pack = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(maps.PackPopup, UnityEngine.Vector2.zero, UnityEngine.Quaternion.identity);
        pack.GetComponent<PopupPackInMap>().InitPack(maps, M_VungleAds.Ads_Pack_Level_35);
        string o = Do("wait 1", "show PackPopup(Clone)/Scaler/Scaler/Background_Level");
        // A single reward lands in the middle slot, Treasure2, and Treasure1 is left out.
        Assert.Contains("Background_Level/Treasure2 [tool_MagicCap]", o);
        Assert.DoesNotContain("Treasure1", o);
    }

    [Fact]
    public void MapGuide_ReinitialisedOneCellWindow_EndsOnATapInIt_OtherModesOnAnyTap()
    {
        Run(Guest, "wait 3");
        string nextPath = "Maps/Scaler/Panel/MapChild/map_Level/NextMapButton";
        UnityEngine.GameObject next = UnityEngine.EngineHost.FindPath(nextPath);
        // EndMod 1 is the mode under test that must end only on a tap inside the window.
        var info = new M_GuideInfo { GuideText = "Tap here", WindowScale = UnityEngine.Vector2.one, FingerMod = 1, EndMod = 1 };
        // a window one cell wide whose centre is 0.3 cell right of the button's
        info.WindowPos = (UnityEngine.Vector2)(next.transform.position / 160) + UnityEngine.Vector2.one * 4 + new UnityEngine.Vector2(0.3f, 0);
        info.FingerStartPos = info.WindowPos;
        var guide = NewGuide(next, info);
        // Exchanging in the same info re-initialises the guide, and the guide must still work
        // afterwards.
        guide.ExchangeGuide(info);
        Do("wait 2");
        var finger = guide.m_Finger.transform.Find("Finger").GetComponent<SkeletonAnimation>().state;
        Assert.Equal(1, Enumerable.Range(0, 256).Count(i => finger.GetCurrent(i) != null)); // one press/release clip at a time
        // The one-cell window reaches from 0.2 cell left to 0.8 cell right of the button's centre,
        // so a click on the button lands inside it.
        Do("click " + nextPath, "wait 1");
        Assert.Null(UnityEngine.GameObject.Find("GuideInMap(Clone)"));

        // With EndMod 3 and FingerMod 0, a fresh guide must end on a tap on the dimmed image.
        info.EndMod = 3;
        info.FingerMod = 0;
        NewGuide(next, info);
        Do("click GuideInMap(Clone)/Canvas_Active/Scaler_NO/Image_Active", "wait 1");
        Assert.Null(UnityEngine.GameObject.Find("GuideInMap(Clone)"));
    }

    [Fact]
    public void LevelGuide_ExchangedToAnotherEndMode_EndsOnATapOnTheDimmedArea()
    {
        // Playing level 2 with three levels reached starts that level with its guide running.
        PlayFromMap(() => Progress(3), 2);
        Assert.True(LevelManager.Instance.isGuiding);
        var guide = UnityEngine.GameObject.Find("GuideCanvas(Clone)").GetComponent<GuideCanvasManager>();
        // Switching the running guide to EndMod 3 must let a tap on the dimmed area end it.
        guide.ExchangeGuide(new M_GuideInfo { GuideText = "Tap anywhere", WindowPos = new UnityEngine.Vector2(4, 4), WindowScale = UnityEngine.Vector2.one, EndMod = 3 });
        Do("click GuideCanvas(Clone)/Canvas_Active/Scaler_NO/Image_Active", "wait 1");
        Assert.False(LevelManager.Instance.isGuiding);
    }

    static GuideInMapManager NewGuide(UnityEngine.GameObject next, M_GuideInfo info)
    {
        // Clones the guide prefab held by the next-map button and initialises it with the given
        // info.
        var g = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(next.GetComponent<NextButton>().m_GuideCavas, UnityEngine.Vector2.zero, UnityEngine.Quaternion.identity);
        var guide = g.GetComponent<GuideInMapManager>();
        guide.InitGuideCanvas(info);
        return guide;
    }

    [Fact]
    public void TapOpenLevel_ShowsItsGoals()
    {
        // Marker 1 is level 2, which has two goals of 12 each and no boss.
        string o = Run(() => Progress(3), Guest, "wait 3", "click " + Levels + "/Level(Clone)[1]", "wait 1", "show " + Popup);
        Assert.Contains(Popup + "/LevelInfo/Text_Level = \"Level 2\"", o);
        Assert.Contains(Popup + "/Goals/Goal1/Text_Count = \"12\"", o);
        Assert.Contains(Popup + "/Goals/Goal2/Text_Count = \"12\"", o);
        Assert.DoesNotContain("Goal3/Text_Count", o);
        Assert.DoesNotContain(Popup + "/Goals/Image_Boss", o);

        // level 17's goal is a dragon egg, the last goal icon (CIN type 13)
        o = Run(() => { Progress(17); M_GameData.setPreLevelInMap(1, 10); M_GameData.setMapIndex(1); }, Guest, "wait 3",
            "click " + Levels + "/Level(Clone)[6]", "wait 1", "show " + Popup + "/Goals");
        Assert.Contains(Popup + "/Goals/Goal1/Text_Count = \"1\"", o);
    }

    [Fact]
    public void Boosters_BuyWithGold_ThenToggle()
    {
        // The same slot click first opens the buy popup, and after buying it toggles the booster
        // on.
        string slot = "click " + Popup + "/PreItems/PreItems1";
        string o = Run(() => Progress(7), Guest, "wait 3", "click " + Levels + "/Level(Clone)[6]", "wait 1",
            slot, "wait 1", "show", "click GetMorePreItem(Clone)/Scaler/Scaler/Background_Level/Buy", "wait 1",
            slot, "show " + Popup + "/PreItems/PreItems1");
        Assert.Contains("GetMorePreItem(Clone)/Scaler/Scaler/Background_Level/Item/Text = \"Bats\"", o);
        Assert.Contains("PreItems1/Bottom/Text = \"3\"", o);
        Assert.Contains("PreItems1/Active", o);
        // Gold starts at 500, so 350 puts the booster price at 150.
        Assert.Equal(350, M_GameData.GetPlayerGold());
        Assert.True(M_GameData.m_PreItemUse[0]);
    }

    [Fact]
    public void Boosters_ShortOfGold_OpenTheShop()
    {
        // Adding 100 minus the current gold leaves exactly 100, which is below the 150 price.
        string o = Run(() => { Progress(7); M_GameData.AddPlayerGold(100 - M_GameData.GetPlayerGold()); },
            Guest, "wait 3", "click " + Levels + "/Level(Clone)[6]", "wait 1", "click " + Popup + "/PreItems/PreItems1", "wait 1",
            "click GetMorePreItem(Clone)/Scaler/Scaler/Background_Level/Buy", "wait 1", "show");
        // Short of gold, Buy opens the shop at its gold panel and grants no booster.
        Assert.Contains("Shop(Clone)/Scaler/Scaler/Panel_Gold/Gold_100/Text", o);
        Assert.Equal(0, M_GameData.GetPreItem(1));
    }

    [Fact]
    public void Play_WithAHeart_LoadsTheLevel()
    {
        // Marker 1 is level 2, and Play with hearts left loads the level scene and records level
        // 2.
        string o = Run(() => Progress(2), Guest, "wait 3", "click " + Levels + "/Level(Clone)[1]", "wait 1",
            "click " + Popup + "/Play", "wait 3", "show");
        Assert.Contains("scene: LevelSence", o);
        Assert.Equal(2, M_GameData.getMapLevel());
    }

    [Fact]
    public void Play_WithNoHeart_OpensTheHeartsPopup()
    {
        Run(() => Progress(2), Guest, "wait 3", "click " + Levels + "/Level(Clone)[1]", "wait 1");
        // Hearts drop to zero after the info popup is open, so Play meets an empty heart count.
        M_GameData.setHeart(0);
        string o = Do("click " + Popup + "/Play", "wait 1", "show");
        Assert.Contains("scene: MapSence", o);
        // The refill costs 200 with five hearts missing, against 120 with three missing in the
        // hearts test. Both figures fit 40 gold per heart.
        Assert.Contains("GetMore(Clone)/Scaler/Scaler/Background_Level/RefillLives/GoldBar/Text_Count = \"200\"", o);
    }

    [Fact]
    public void NextMap_UnlocksThenChanges_AndExMapGoesBack()
    {
        string next = "click Maps/Scaler/Panel/MapChild/map_Level/NextMapButton";
        // With level 11 reached, the first NextMapButton click unlocks the next map and shows a
        // guide, the second click moves there, and ExMap comes back.
        string o = Run(() => Progress(11), Guest, "wait 3", next, "wait 3", "show", next, "wait 5", "show",
            "click Maps/Scaler/Panel/MapChild/map_Level/ExMap", "wait 4", "show");
        string[] shows = o.Split("> show").Skip(1).ToArray();
        Assert.Contains("GuideInMap(Clone)/Canvas_Active/Scaler_NO/HeroUI/GuideText/Text = \"Let's start new adventure\"", shows[0]);
        // On the second map marker 0 is level 11, and back on the first map marker 9 is level 10.
        Assert.Contains(Levels + "/Level(Clone)[0]/Level/BoneFollower/Text_Level = \"11\"", shows[1]);
        Assert.Contains(Levels + "/Level(Clone)[9]/Level/BoneFollower/Text_Level = \"10\"", shows[2]);
        Assert.Equal(0, M_GameData.getMapIndex());
        // The map index returns to 0, while two maps stay unlocked.
        Assert.Equal(2, M_GameData.GetLockMap());
        // The third map numbers on from the first two (10 + 20 levels).
        Progress(32);
        M_GameData.SetLockMap(3);
        // Two next-map clicks step from the first map through the second to the third, whose
        // marker 0 is level 31.
        o = Do(next, "wait 5", next, "wait 5", "show");
        Assert.Contains(Levels + "/Level(Clone)[0]/Level/BoneFollower/Text_Level = \"31\"", o);
    }

    [Fact]
    public void Menu_MusicAndSoundKeptInTheSave_QuitGoesToTitle()
    {
        // A fresh data folder lets a second boot read the same save.
        string folder = NewDataFolder();
        // Music and Audio are each toggled once, and "(clear)" in the dump marks them as off.
        string o = Run(folder, (System.Action)null, Guest, "wait 3", "click Meun/Menu", "click Meun/Buttons/Music", "click Meun/Buttons/Audio",
            "show Meun/Buttons", "click Meun/Buttons/Quit", "wait 1", "show");
        Assert.Contains("Meun/Buttons/Music (clear)", o);
        Assert.Contains("Meun/Buttons/Audio (clear)", o);
        Assert.Contains("scene: TitleSence", o.Split("> click Meun/Buttons/Quit")[1]);
        // Booting again from the folder reloads the save, and both settings must still be off.
        Program.Boot(folder);
        Assert.False(M_GameData.getIsMusicOpen());
        Assert.False(M_GameData.getIsAudioOpen());
    }
}
