/*
 * Drives level 1 to a win and level 8 to a loss the way a player would, then checks the popups,
 * step and score texts, stars, gold, hearts and saved progress. Play repeatedly asks ChooseSwap
 * for a pair, passes it to Host.LevelInput.Swap and lets the engine run. It stops once Won is true
 * or the buy-moves popup exists. ChooseSwap scores each neighbouring pair with RunAt, reading the
 * colours as they would be after the swap. WinLevel1 and LoseLevel8 leave the game at the victory
 * or buy-moves popup, and each test continues from there with clicks sent through Do.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static HostHarness;

/// <summary>The end of a level, played from the map as a player does: a win (harvest, victory popup,
/// Close / Next back to the map) and a loss (buy moves, shop, fail popup, Try Again / Close, hearts).</summary>
public class LevelEndTests
{
    const string Victory = "PopupCanvas_Victory(Clone)/Scaler/Scaler";
    const string Buy = "BuyMoves(Clone)/Scaler/Scaler";
    const string Fail = "PopupCanvas_Fail(Clone)/Scaler/Scaler";
    const string Heart = "HeadInMap/Scaler/Head/Heart/Heart_Image/Heart_Text";

    /// <summary>
    /// Returns null when the path resolves to nothing, so a missing popup fails the assertion that
    /// compares it rather than throwing here.
    /// </summary>
    static string Text(string path)
    {
        var go = Program.Resolve(path);
        return go == null ? null : go.GetComponent<Text>().text;
    }

    /// <summary>From the title to level n's popup on the map, then Play.</summary>
    static void PlayFromMap(int level, Action setup)
    {
        // The harness is given level - 1, so level 8 passes 7.
        HostHarness.PlayFromMap(setup, level - 1);
        Assert.Equal("LevelSence", Application.loadedLevelName);
    }

    /// <summary>
    /// Length of the longest same-colour horizontal or vertical line through (x,y) on the 9x9
    /// board, or 0 if it is shorter than three or the colour is not positive (ColourAt gives -1 for
    /// blocked cells). Both h and v count the cell itself: with two equal cells to the left and one
    /// to the right, h is 4 and the result is 4; with h and v both 2 the result is 0.
    /// </summary>
    static int RunAt(int x, int y, Func<int, int, int> c)
    {
        int k = c(x, y), h = 1, v = 1;
        if (k <= 0) return 0;
        for (int i = x - 1; i >= 0 && c(i, y) == k; i--) h++;
        for (int i = x + 1; i < 9 && c(i, y) == k; i++) h++;
        for (int j = y - 1; j >= 0 && c(x, j) == k; j--) v++;
        for (int j = y + 1; j < 9 && c(x, j) == k; j++) v++;
        return Math.Max(h, v) >= 3 ? Math.Max(h, v) : 0;
    }

    /// <summary>A player's swap: the longest line of the goal colours (win) or of the others, kept
    /// to the columns in cols when given (lose).</summary>
    static int[] ChooseSwap(bool win, int[] cols)
    {
        // Goal colours as ints, so they compare directly with ColourAt's values.
        var goals = LevelManager.Instance.m_Collections.Select(g => (int)g).ToArray();
        int[] best = null; int bestScore = 0;
        foreach (var s in LevelPlayTests.Pairs())
        {
            if (LevelPlayTests.ColourAt(s[0], s[1]) < 0 || LevelPlayTests.ColourAt(s[2], s[3]) < 0) continue;
            // With cols given, both cells must be in those columns, so with Outer only vertical
            // pairs and the horizontal pairs 0-1 and 7-8 pass.
            if (cols != null && (!cols.Contains(s[0]) || !cols.Contains(s[2]))) continue;
            var c = LevelPlayTests.After(s, LevelPlayTests.ColourAt);
            int score = 0;
            // k = 0 scores the first cell of the pair and k = 2 the second.
            for (int k = 0; k < 4; k += 2)
            {
                int n = RunAt(s[k], s[k + 1], c);
                // A line of the wanted kind (a goal colour when winning, any other colour when
                // losing) scores 10 per cell and any other line scores 1. A wanted line of three
                // (30) therefore beats two unwanted lines (2), while a pair making only unwanted
                // lines can still win when nothing better exists.
                if (n > 0) score += goals.Contains(c(s[k], s[k + 1])) == win ? 10 * n : 1;
            }
            // The strict comparison keeps the first pair in Pairs order on ties, and pairs making
            // no line score 0 and are never chosen, so null means no pair makes a line.
            if (score > bestScore) { bestScore = score; best = s; }
        }
        return best;
    }

    /// <summary>Swaps until the goals are met (win) or the buy-moves popup opens (lose).</summary>
    static void Play(bool win, int[] cols = null)
    {
        // Caps the attempt at 60 rounds, so a board that never ends the level returns instead of
        // hanging.
        for (int guard = 0; guard < 60; guard++)
        {
            if (Won() || GameObject.Find("BuyMoves(Clone)") != null) return;
            // If no pair inside the given columns makes a line, falls back to the whole board.
            var s = ChooseSwap(win, cols) ?? ChooseSwap(win, null);
            if (s == null) { EngineHost.RunSeconds(2); continue; }
            Host.LevelInput.Swap(s[0], s[1], s[2], s[3]);
            // Lets the swap animate, waits up to 10 seconds for the playing state, then one more
            // second before the next pick.
            EngineHost.RunSeconds(2.5f);
            LevelPlayTests.WaitForPlay(10);
            EngineHost.RunSeconds(1);
        }
    }

    /// <summary>
    /// True from the moment the harvest is being prepared, so Play stops before the harvest spends
    /// the remaining moves.
    /// </summary>
    static bool Won() { return M_GamePlay.Instance.isPrepareHarvest || M_GamePlay.Instance.isHarvest; }

    static void WaitFor(string root, float seconds)
    {
        // Runs up to 40 frames per second asked for (5 seconds is 200 frames), stopping early once
        // the root object exists.
        for (int i = 0; i < seconds * 40 && GameObject.Find(root) == null; i++) EngineHost.Frame();
        Assert.NotNull(GameObject.Find(root));
    }

    /// <summary>Level 1 won from the map: the goal met, the harvest spends the moves left, and the
    /// victory popup shows the level, the score and the stars the header lit.</summary>
    static void WinLevel1()
    {
        PlayFromMap(1, null);
        Play(true);
        Assert.True(Won());
        // Read right after the win and before the harvest, which later brings the step text to 0.
        int stepsLeft = LevelManager.Instance.getSteps();
        Assert.True(stepsLeft > 0);
        WaitFor("PopupCanvas_Victory(Clone)", 60);
        EngineHost.RunSeconds(4);
        Assert.Equal("0", LevelPlayTests.HeadText("StepOrTime/Step_Text"));
        Assert.Equal("Level 1", Text(Victory + "/Background_Level/LevelInfo/Text_Level"));
        int score = LevelManager.Instance.m_scoreInLevel;
        Assert.Equal(M_Functions.commafy(score), Text(Victory + "/Background_Level/Score/Text_ScoreCount"));
        // Counts the lit victory stars, which must also be the stars saved for level 1.
        int stars = EngineHost.AllObjects.Count(g => g.name == "StarVictory(Clone)" && g.activeInHierarchy);
        Assert.InRange(stars, 1, 3);
        Assert.Equal(stars, M_GameData.getLevelStar(1));
        Assert.Equal(score, PlayerPrefs.GetInt(M_Functions.LevelScore + 1, 0));
    }

    [Fact]
    public void Win_CloseReturnsToTheMapWithTheNextLevelOpen()
    {
        WinLevel1();
        // Do runs the click and the wait, and its "show" output is matched as text against the
        // map's scene and labels.
        string map = Do("click " + Victory + "/Button_Close", "wait 8", "show");
        Assert.Contains("scene: MapSence", map);
        Assert.Contains("Level(Clone)[1]/Level/BoneFollower/Text_Level = \"2\"", map);
        Assert.Equal(2, M_GameData.getLastLevel());
        Assert.Equal(M_LevelState.NORMAL_P, M_GameData.getLevelState(2));
        Assert.Equal("5", Text(Heart)); // a won level costs no heart
        Assert.Null(GameObject.Find("PopupCanvas(Clone)"));
    }

    [Fact]
    public void Win_NextOpensTheNextLevelsPopupOnTheMap()
    {
        WinLevel1();
        Do("click " + Victory + "/Background_Level/Next", "wait 10");
        Assert.Equal("MapSence", Application.loadedLevelName);
        Assert.Equal("Level 2", Text(HostHarness.Popup + "/LevelInfo/Text_Level"));
        Assert.Equal("12", Text(HostHarness.Popup + "/Goals/Goal1/Text_Count"));
        Assert.Equal(2, M_GameData.getMapLevel());
    }

    /// <summary>Level 8 (find the key under the ice in columns 3-6) lost from the map with 100 gold,
    /// the player keeping to the outer columns.</summary>
    static readonly int[] Outer = { 0, 1, 7, 8 };

    static void LoseLevel8()
    {
        // Sets the gold to exactly 100 by adding the difference, which is negative when the player
        // holds more.
        PlayFromMap(8, () => { HostHarness.Progress(8); M_GameData.AddPlayerGold(100 - M_GameData.GetPlayerGold()); });
        Play(false, Outer);
        WaitFor("BuyMoves(Clone)", 5);
        Assert.Equal("0", LevelPlayTests.HeadText("StepOrTime/Step_Text"));
        Assert.Equal("0/1", Text(Buy + "/Background_Level/Goals/Goal1/Text_Count"));
        Assert.Equal("80", Text(Buy + "/Background_Level/PlayOn/GoldBar/Text_Count"));
    }

    [Fact]
    public void OutOfSteps_PlayOnBuysFiveMovesThenThePriceDoublesAndShortOfGoldOpensTheShop()
    {
        LoseLevel8();
        // The first revive costs 80 of the 100 gold, leaving 20 and giving five moves.
        Do("click " + Buy + "/Background_Level/PlayOn", "wait 2");
        Assert.Null(GameObject.Find("BuyMoves(Clone)"));
        Assert.Equal("5", LevelPlayTests.HeadText("StepOrTime/Step_Text"));
        Assert.Equal(20, M_GameData.GetPlayerGold());
        Play(false, Outer);
        WaitFor("BuyMoves(Clone)", 5);
        // The second price, 160, is more than the 20 gold held, so PlayOn opens the shop over the
        // popup and spends nothing.
        Assert.Equal("160", Text(Buy + "/Background_Level/PlayOn/GoldBar/Text_Count"));
        Do("click " + Buy + "/Background_Level/PlayOn", "wait 2");
        Assert.NotNull(GameObject.Find("Shop(Clone)"));
        Assert.NotNull(GameObject.Find("BuyMoves(Clone)"));
        Assert.Equal(20, M_GameData.GetPlayerGold());
        Assert.Equal("0", LevelPlayTests.HeadText("StepOrTime/Step_Text"));
        // After the last revive no more moves are offered: the fail popup opens.
        var lm = LevelManager.Instance;
        // Adds 2480 gold for the revives that remain.
        M_GameData.AddPlayerGold(80 * 31);
        // Each pass buys moves, spends them with moveOnce without swapping, then waits for the
        // next buy-moves popup, until ReviveTime reaches MaxReviveTime.
        for (int revive = lm.ReviveTime; revive < M_Functions.MaxReviveTime; revive++)
        {
            Do("click " + Buy + "/Background_Level/PlayOn", "wait 1");
            while (lm.getSteps() > 0)
                lm.moveOnce();
            EngineHost.RunSeconds(2);
        }
        Assert.Null(GameObject.Find("BuyMoves(Clone)"));
        Assert.NotNull(GameObject.Find("PopupCanvas_Fail(Clone)"));
    }

    [Fact]
    public void OutOfSteps_CloseOpensFail_TryAgainReplays_CloseGoesToTheMap_AHeartEachTime()
    {
        LoseLevel8();
        Do("click " + Buy + "/Button_Close", "wait 2");
        Assert.Equal("Level 8", Text(Fail + "/Background_Level/LevelInfo/Text_Level"));
        // Closing the buy-moves popup opens the fail popup and takes one heart, from 5 to 4.
        Assert.Equal(4, M_GameData.getHeart());
        Do("click " + Fail + "/Background_Level/TryAgain", "wait 10");
        Assert.Equal("LevelSence", Application.loadedLevelName);
        // Try Again restarts the level with 28 steps and a zero score.
        Assert.Equal("28", LevelPlayTests.HeadText("StepOrTime/Step_Text"));
        Assert.Equal("Score:0", LevelPlayTests.HeadText("Score/Score_Text"));
        Play(false, Outer);
        WaitFor("BuyMoves(Clone)", 5);
        Assert.Equal("80", Text(Buy + "/Background_Level/PlayOn/GoldBar/Text_Count")); // a new attempt
        Do("click " + Buy + "/Button_Close", "wait 2", "click " + Fail + "/Button_Close", "wait 10");
        Assert.Equal("MapSence", Application.loadedLevelName);
        // The second loss takes another heart, and the last level reached stays 8.
        Assert.Equal("3", Text(Heart));
        Assert.Equal(8, M_GameData.getLastLevel());
    }

    [Fact]
    public void GoalMetOnTheLastMove_IsAWinNotAnOfferOfMoves()
    {
        LevelPlayTests.OpenLevel(1);
        var lm = LevelManager.Instance;
        lm.AddCollection(1, 9);
        // Spends moves without swapping until only one is left.
        while (lm.getSteps() > 1)
            lm.moveOnce();
        var s = ChooseSwap(true, null);
        int goal = (int)lm.m_Collections[0];
        // The chosen swap moves a goal-coloured piece.
        Assert.True(LevelPlayTests.ColourAt(s[0], s[1]) == goal || LevelPlayTests.ColourAt(s[2], s[3]) == goal);
        Host.LevelInput.Swap(s[0], s[1], s[2], s[3]);
        WaitFor("PopupCanvas_Victory(Clone)", 30);
        Assert.Null(GameObject.Find("BuyMoves(Clone)"));
        // The win comes from the last move, so the steps reach 0 without the game being over.
        Assert.False(lm.isGameOver);
        Assert.Equal(0, lm.getSteps());
    }

    /// <summary>The header's score counts up to a gain of ten points; in a challenge only its one
    /// shown star lights and is saved, however high a later score climbs.</summary>
    [Fact]
    public void HeaderScore_CountsUpASmallGain_AChallengeLightsOnlyItsOneStar()
    {
        // A static flag, reset in finally so that later tests in the same world do not play in
        // challenge mode.
        M_GameData.isChallengeMod = true;
        try
        {
            LevelPlayTests.OpenLevel(1);
            var lm = LevelManager.Instance;
            // The scoring coroutine is started directly, and one second lets it count up before
            // the star is checked.
            lm.StartCoroutine(lm.addScore(3000, Vector2.zero, 0));
            EngineHost.RunSeconds(1);
            Assert.Equal(1, M_GameData.getLevelStar(1));
            lm.StartCoroutine(lm.addScore(10, Vector2.zero, 0));
            EngineHost.RunSeconds(1);
            Assert.Equal("Score:" + lm.m_scoreInLevel, LevelPlayTests.HeadText("Score/Score_Text"));
            lm.StartCoroutine(lm.addScore(7000, Vector2.zero, 0));
            EngineHost.RunSeconds(1);
            Assert.Equal(1, M_GameData.getLevelStar(1));
        }
        finally { M_GameData.isChallengeMod = false; }
    }
}
