using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world, so test classes must not run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The level scene played through the host's scene builder and a player's finger
/// (Host.LevelInput): opening a level, swaps that match and that don't, goals, steps, the end.</summary>
public class LevelPlayTests
{
    /// <summary>A fresh world with the level scene registered and level <paramref name="level"/>
    /// chosen, as the map's Play button leaves it; plays until the board takes input.</summary>
    internal static void OpenLevel(int level)
    {
        HostHarness.NewWorld();
        UnityEngine.Random.InitState(HostHarness.Seed);
        EngineHost.RegisterScene("TitleSence", () => { });
        EngineHost.RegisterScene("MapSence", () => { });
        EngineHost.RegisterScene("LevelSence", Host.Scenes.LevelScene.Build);
        Host.Scenes.LevelScene.RegisterAssets();
        M_GameData.setMapLevel(level);
        PlayerPrefs.SetInt("MapLevel", level);
        EngineHost.LoadScene("LevelSence");
        WaitForPlay(15);
    }

    internal static void WaitForPlay(float seconds)
    {
        for (int i = 0; i < seconds * 40; i++)
        {
            EngineHost.Frame();
            if (M_GamePlay.Instance != null && M_GamePlay.Instance.m_gameState == M_GameState.playing) return;
        }
    }

    internal static int Steps() { return LevelManager.Instance.getSteps(); }

    internal static string HeadText(string path)
    {
        var t = EngineHost.FindPath("UIHead/Scaler/Head/" + path);
        return t == null ? null : t.GetComponent<Text>().text;
    }

    internal static int ColourAt(int x, int y)
    {
        var go = M_GamePlay.Instance.ItemPool[x, y];
        if (go == null) return -1;
        var im = go.GetComponent<ItemManager>();
        if (im.ItemType != M_ItemType.Normal || !M_GamePlay.Instance.FloorPool[x, y].CanMove) return -1;
        return (int)im.m_Color;
    }

    /// <summary>The cells of the lines of three or more through (x,y) when the colours are read from c.</summary>
    internal static List<int[]> Lines(Func<int, int, int> c, int x, int y)
    {
        var r = new List<int[]>();
        int k = c(x, y);
        if (k <= 0) return r;
        var h = new List<int[]> { new[] { x, y } };
        var v = new List<int[]> { new[] { x, y } };
        for (int i = x - 1; i >= 0 && c(i, y) == k; i--) h.Add(new[] { i, y });
        for (int i = x + 1; i < 9 && c(i, y) == k; i++) h.Add(new[] { i, y });
        for (int j = y - 1; j >= 0 && c(x, j) == k; j--) v.Add(new[] { x, j });
        for (int j = y + 1; j < 9 && c(x, j) == k; j++) v.Add(new[] { x, j });
        if (h.Count >= 3) r.AddRange(h);
        if (v.Count >= 3) r.AddRange(v);
        return r;
    }

    /// <summary>Every neighbouring pair {x, y, x2, y2} on the board (right, then up), row by row.</summary>
    internal static IEnumerable<int[]> Pairs()
    {
        for (int y = 0; y < 9; y++)
            for (int x = 0; x < 9; x++)
                foreach (var d in new[] { new[] { 1, 0 }, new[] { 0, 1 } })
                    if (x + d[0] <= 8 && y + d[1] <= 8) yield return new[] { x, y, x + d[0], y + d[1] };
    }

    /// <summary>The colours c reads once the pair s is swapped.</summary>
    internal static Func<int, int, int> After(int[] s, Func<int, int, int> c)
    {
        return (i, j) => i == s[0] && j == s[1] ? c(s[2], s[3]) : i == s[2] && j == s[3] ? c(s[0], s[1]) : c(i, j);
    }

    /// <summary>A neighbouring pair of plain pieces whose exchange makes (or, with want=false,
    /// doesn't make) a line of three.</summary>
    internal static int[] FindSwap(bool want)
    {
        foreach (var s in Pairs())
        {
            if (ColourAt(s[0], s[1]) < 0 || ColourAt(s[2], s[3]) < 0) continue;
            var c = After(s, ColourAt);
            bool makes = Lines(c, s[0], s[1]).Count > 0 || Lines(c, s[2], s[3]).Count > 0;
            if (makes == want) return s;
        }
        return null;
    }

    [Fact]
    public void OpenLevel_ShowsBoardGoalsAndSteps()
    {
        OpenLevel(1);
        Assert.Equal(M_GameState.playing, M_GamePlay.Instance.m_gameState);
        Assert.Null(FindLineOnBoard());
        Assert.Equal(Steps().ToString(), HeadText("StepOrTime/Step_Text"));
        Assert.True(Steps() > 0);
        Assert.Contains("/", HeadText("Condition1/NeedCount"));
        Assert.StartsWith("Score:", HeadText("Score/Score_Text"));
    }

    static int[] FindLineOnBoard()
    {
        for (int y = 0; y < 9; y++)
            for (int x = 0; x < 9; x++)
                if (Lines(ColourAt, x, y).Count > 0) return new[] { x, y };
        return null;
    }

    [Fact]
    public void MatchingSwap_ClearsScoresAndSpendsOneStep()
    {
        OpenLevel(1);
        int steps = Steps();
        var s = FindSwap(true);
        Assert.NotNull(s);
        Host.LevelInput.Swap(s[0], s[1], s[2], s[3]);
        EngineHost.RunSeconds(4);
        WaitForPlay(10);
        Assert.Equal(steps - 1, Steps());
        Assert.Equal((steps - 1).ToString(), HeadText("StepOrTime/Step_Text"));
        Assert.True(LevelManager.Instance.m_scoreInLevel > 0);
        Assert.Null(FindLineOnBoard());
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 9; y++)
                if (M_GamePlay.Instance.FloorPool[x, y].CanMove) Assert.NotNull(M_GamePlay.Instance.ItemPool[x, y]);
    }

    [Fact]
    public void SwapWithoutMatch_SwapsBackAndCostsNoStep()
    {
        OpenLevel(1);
        int steps = Steps();
        var s = FindSwap(false);
        Assert.NotNull(s);
        var a = M_GamePlay.Instance.ItemPool[s[0], s[1]];
        var b = M_GamePlay.Instance.ItemPool[s[2], s[3]];
        Host.LevelInput.Swap(s[0], s[1], s[2], s[3]);
        EngineHost.RunSeconds(2);
        Assert.Equal(steps, Steps());
        Assert.Same(a, M_GamePlay.Instance.ItemPool[s[0], s[1]]);
        Assert.Same(b, M_GamePlay.Instance.ItemPool[s[2], s[3]]);
        Assert.Equal(0, LevelManager.Instance.m_scoreInLevel);
    }

    [Fact]
    public void TapTap_SwapsAsADragDoes()
    {
        OpenLevel(1);
        int steps = Steps();
        var s = FindSwap(true);
        Host.LevelInput.Tap(s[0], s[1]);
        Host.LevelInput.Tap(s[2], s[3]);
        EngineHost.RunSeconds(4);
        WaitForPlay(10);
        Assert.Equal(steps - 1, Steps());
    }
}
