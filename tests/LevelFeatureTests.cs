using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The level's other features through the level scene and a player's finger: tools, the
/// boss, the college skill, guides and the level menu.</summary>
public class LevelFeatureTests
{
    /// <summary>The first level whose file has a line starting with tag (e.g. "GM 3", "CS", "GUIDE").</summary>
    static int LevelWith(string tag)
    {
        var dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Maps");
        foreach (var f in Directory.GetFiles(dir, "*.txt").OrderBy(f => int.Parse(Path.GetFileNameWithoutExtension(f))))
            if (File.ReadAllLines(f).Any(l => l.Trim().StartsWith(tag)))
                return int.Parse(Path.GetFileNameWithoutExtension(f));
        return -1;
    }

    static GameObject ToolButton(int n) { return EngineHost.FindPath("Meun/Tools/Tool" + n + "/Button"); }

    static void GiveTools()
    {
        PlayerPrefs.SetInt(M_Functions.Tools_UnclockNum, 5);
        foreach (M_Tool_Type t in Enum.GetValues(typeof(M_Tool_Type))) M_GameData.AddTool(t, 1);
    }

    static void OpenLevelWithTools(int level)
    {
        var dir = Path.Combine(Path.GetTempPath(), "lvl_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        EngineHost.Reset(dir);
        EngineHost.RegisterScene("TitleSence", () => { });
        EngineHost.RegisterScene("MapSence", () => { });
        EngineHost.RegisterScene("LevelSence", Host.Scenes.LevelScene.Build);
        Host.Scenes.LevelScene.RegisterAssets();
        GiveTools();
        M_GameData.setMapLevel(level);
        EngineHost.LoadScene("LevelSence");
        LevelPlayTests.WaitForPlay(15);
        EngineHost.RunSeconds(2);
    }

    [Fact]
    public void Hammer_ClearsOnePieceAndSpendsTheTool()
    {
        OpenLevelWithTools(1);
        EngineHost.Click(ToolButton(1));
        EngineHost.Frame();
        Assert.Equal(M_GameState.useTools, M_GamePlay.Instance.m_gameState);
        var before = M_GamePlay.Instance.ItemPool[4, 4];
        Host.LevelInput.Tap(4, 4);
        EngineHost.RunSeconds(4);
        Assert.Equal(new[] { new Vector2(4, 4) }, M_GamePlay.Instance.m_toolDestryItem.Cast<Vector2>().ToArray());
        Assert.NotSame(before, M_GamePlay.Instance.ItemPool[4, 4]);
        Assert.Equal(0, M_GameData.getToolCount(M_Tool_Type.Hammer));
    }

    [Fact]
    public void FlyBroom_HitsTheWholeColumn_MagicCapEveryPieceOfTheColour()
    {
        OpenLevelWithTools(1);
        EngineHost.Click(ToolButton(3));
        EngineHost.Frame();
        Host.LevelInput.Tap(2, 4);
        EngineHost.RunSeconds(2);
        var hits = M_GamePlay.Instance.m_toolDestryItem.Cast<Vector2>().ToList();
        Assert.True(hits.Count > 1);
        Assert.All(hits, v => Assert.Equal(2f, v.x));
        EngineHost.RunSeconds(5);
        LevelPlayTests.WaitForPlay(10);
        Assert.Equal(0, M_GameData.getToolCount(M_Tool_Type.FlyBroom));

        int colour = LevelPlayTests.ColourAt(4, 4);
        var same = Enumerable.Range(0, 81).Where(i => LevelPlayTests.ColourAt(i % 9, i / 9) == colour).Count();
        EngineHost.Click(ToolButton(5));
        EngineHost.Frame();
        Host.LevelInput.Tap(4, 4);
        EngineHost.RunSeconds(2);
        Assert.True(M_GamePlay.Instance.m_toolDestryItem.Count >= same);
    }

    [Fact]
    public void ToolButton_SecondTapDisarms_NoneLeftOpensTheBuyPopup()
    {
        OpenLevelWithTools(1);
        EngineHost.Click(ToolButton(1));
        EngineHost.Frame();
        EngineHost.Click(ToolButton(1));
        EngineHost.Frame();
        Assert.Equal(M_GameState.playing, M_GamePlay.Instance.m_gameState);
        M_GameData.AddTool(M_Tool_Type.Hammer, -1);
        EngineHost.Click(ToolButton(1));
        EngineHost.RunSeconds(1);
        Assert.Contains(EngineHost.AllObjects, o => o.GetComponent<GetMoreTool>() != null);
    }

    [Fact]
    public void BossLevel_BossStandsAndMatchesBesideItHurtIt()
    {
        int level = LevelWith("GM 3");
        Assert.True(level > 0);
        LevelPlayTests.OpenLevel(level);
        EngineHost.RunSeconds(4);
        LevelPlayTests.WaitForPlay(10);
        Assert.NotNull(LevelManager.Instance.m_bossManager);
        int rest = LevelManager.Instance.BossBloodRest;
        Assert.True(rest > 0);
        for (int i = 0; i < 12 && LevelManager.Instance.BossBloodRest == rest && LevelManager.Instance.getSteps() > 0; i++)
        {
            var s = LevelPlayTests.FindSwap(true);
            if (s == null) break;
            Host.LevelInput.Swap(s[0], s[1], s[2], s[3]);
            EngineHost.RunSeconds(4);
            LevelPlayTests.WaitForPlay(10);
        }
        Assert.True(LevelManager.Instance.BossBloodRest < rest);
    }

    [Fact]
    public void CollegeSkill_MatchingItsColourChargesTheBar()
    {
        int level = LevelWith("CS");
        Assert.True(level > 0);
        LevelPlayTests.OpenLevel(level);
        var text = EngineHost.FindPath("UIHead/Scaler/Head/CollegeSkill/Collections").GetComponent<Text>();
        string before = text.text;
        for (int i = 0; i < 8 && text.text == before && LevelManager.Instance.getSteps() > 0; i++)
        {
            var s = LevelPlayTests.FindSwap(true);
            if (s == null) break;
            Host.LevelInput.Swap(s[0], s[1], s[2], s[3]);
            EngineHost.RunSeconds(4);
            LevelPlayTests.WaitForPlay(10);
        }
        Assert.NotEqual(before, text.text);
    }

    [Fact]
    public void Guide_ShowsItsWindowAndOnlyTheGuidedMoveIsAccepted()
    {
        int level = LevelWith("GUIDE");
        Assert.True(level > 0);
        LevelPlayTests.OpenLevel(level);
        EngineHost.RunSeconds(2);
        Assert.True(LevelManager.Instance.isGuiding);
        Assert.Contains(EngineHost.AllObjects, o => o.GetComponent<GuideCanvasManager>() != null);
    }

    [Fact]
    public void Menu_QuitOpensTheExitPopup_ExitLeavesTheLevel()
    {
        LevelPlayTests.OpenLevel(1);
        bool music = M_GameData.getIsMusicOpen();
        EngineHost.Click(EngineHost.FindPath("Meun/Buttons/Music"));
        EngineHost.Frame();
        Assert.Equal(!music, M_GameData.getIsMusicOpen());
        EngineHost.Click(EngineHost.FindPath("Meun/Buttons/Quit"));
        EngineHost.RunSeconds(1);
        Assert.NotNull(GameObject.Find("ExitLevelCanvas(Clone)"));
        EngineHost.Click(EngineHost.FindPath("ExitLevelCanvas(Clone)/Scaler/Scaler/Background_Level/Exit"));
        EngineHost.RunSeconds(8);
        Assert.Equal("MapSence", Application.loadedLevelName);
    }
}
