/*
 * Drives level features the way a player meets them, through harness command strings passed to Do
 * (click, tap, swap, wait, show). Open builds a save at a chosen progress, plays from the map into
 * the level and waits until the board takes input. The tests then check game state, save data and
 * UI text. BestSwap uses the board readers of LevelPlayTests (ColourAt, Lines, Pairs, After) to
 * predict the lines a swap makes, and a caller-given score picks among those swaps. The engine
 * world is static and shared, so every test first opens a level and then reads only that level's
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static HostHarness;

/// <summary>The level's other features as a player meets them: the save has the progress, the title,
/// the map marker and the level popup's Play open the level, then clicks on the menu and the header
/// and taps and swaps on the board: tools, the boss, the college skill, guides and the level menu.</summary>
public class LevelFeatureTests
{
    /// <summary>
    /// The tool number and "/Button" are appended to this prefix, so Tools + "1/Button" clicks
    /// Meun/Tools/Tool1/Button.
    /// </summary>
    const string Tools = "click Meun/Tools/Tool";

    /// <summary>A save that has reached lastLevel (its map shown), then title, map marker of level,
    /// Play, and the level running.</summary>
    static string Open(int level, int lastLevel, Action more = null)
    {
        // Levels 1 to 10 lie on map 0 and each later map holds 20 levels. For example, level 13
        // gives map (13 - 11) / 20 + 1 = 1 with first level 11, and level 33 gives map 2 with
        // first level 31.
        int map = level <= 10 ? 0 : (level - 11) / 20 + 1;
        int first = map == 0 ? 1 : 11 + 20 * (map - 1);
        // The second argument is the marker's offset within its map: level 13 gives 13 - 11 = 2,
        // and level 10 gives 10 - 1 = 9.
        string o = HostHarness.PlayFromMap(() =>
        {
            HostHarness.Progress(lastLevel);
            M_GameData.CheckUnlockTools(); // as the wins up to lastLevel did
            for (int m = 1; m <= map; m++) M_GameData.setPreLevelInMap(m, m == 1 ? 10 : 20);
            M_GameData.setMapIndex(map);
            M_GameData.SetLockMap(map + 1);
            // The extra setup runs after the default save changes, so it can override them, as the
            // buy-popup test does when it removes tools unlocked a line earlier.
            if (more != null) more();
        }, level - first);
        // WaitForPlay returns at the first frame whose state is playing, or gives up after seconds
        // * 40 frames.
        LevelPlayTests.WaitForPlay(10);
        // Confirms that the marker offset really led into the intended level.
        Assert.Equal(level, M_GameData.getMapLevel());
        return o;
    }

    /// <summary>
    /// This returns the piece object itself, so tests can use Same or NotSame to tell a moved piece
    /// from one that was cleared and refilled.
    /// </summary>
    static GameObject Piece(int x, int y) { return M_GamePlay.Instance.ItemPool[x, y]; }
    static string Head(string path) { return LevelPlayTests.HeadText(path); }
    /// <summary>
    /// This returns the label text, so counts are compared as strings such as "3".
    /// </summary>
    static string ToolCount(int n) { return EngineHost.FindPath("Meun/Tools/Tool" + n + "/BoneFollower/Text_Count").GetComponent<Text>().text; }

    /// <summary>A swap of plain pieces that lines up three; the best by score(cells of its lines).</summary>
    static int[] BestSwap(Func<List<int[]>, Func<int, int, int>, int> score)
    {
        // ColourAt gives -1 for an empty cell, a non-plain piece or a cell whose floor can't move,
        // so the check below skips any pair that includes one of these.
        Func<int, int, int> c0 = LevelPlayTests.ColourAt;
        int[] best = null; int bestScore = int.MinValue;
        foreach (var p in LevelPlayTests.Pairs())
        {
            if (c0(p[0], p[1]) < 0 || c0(p[2], p[3]) < 0) continue;
            var c = After(p);
            // Lines always includes its origin cell, so a cell that lies in both a row line and a
            // column line appears twice in the list the score sees.
            var cells = LevelPlayTests.Lines(c, p[0], p[1]).Concat(LevelPlayTests.Lines(c, p[2], p[3])).ToList();
            // A swap that makes no line is never scored, so the score function only ever sees real
            // matches.
            if (cells.Count == 0) continue;
            int s = score(cells, c);
            // The comparison is strict, so among tied scores the first pair in Pairs order wins
            // (row by row, right neighbour before upper neighbour).
            if (s > bestScore) { bestScore = s; best = p; }
        }
        // This is null when no swap makes a line, and callers index the result without checking
        // for that.
        return best;
    }

    /// <summary>The colours of the board after the swap s.</summary>
    static Func<int, int, int> After(int[] s) { return LevelPlayTests.After(s, LevelPlayTests.ColourAt); }

    /// <summary>
    /// The fixed four seconds followed by WaitForPlay let the clears and refills finish before any
    /// assertion reads the board.
    /// </summary>
    static void SwapAndSettle(int[] s)
    {
        Do("swap " + s[0] + " " + s[1] + " " + s[2] + " " + s[3], "wait 4");
        LevelPlayTests.WaitForPlay(10);
    }

    // ------------------------------------------------------------------ tools

    [Fact]
    public void Hammer_ArmedByItsButton_ClearsTheTappedPiece_ASecondTapDisarms()
    {
        // Progress 33 unlocks and stocks the tools, and level 1 keeps the board plain.
        Open(1, 33);
        Assert.Equal("3", ToolCount(1));
        // A first click arms the hammer and a second click on the same button disarms it,
        // returning the state to playing.
        Do(Tools + "1/Button");
        Assert.Equal(M_GameState.useTools, M_GamePlay.Instance.m_gameState);
        Assert.Equal(M_Tool_Type.Hammer, M_GamePlay.Instance.m_tool_Type);
        Do(Tools + "1/Button");
        Assert.Equal(M_GameState.playing, M_GamePlay.Instance.m_gameState);

        // The step count is recorded first to show that a tool use spends no step.
        int steps = LevelPlayTests.Steps();
        var before = Piece(4, 4);
        // The third click arms the hammer again, and the tap then aims it at cell (4,4).
        Do(Tools + "1/Button", "tap 4 4", "wait 4");
        // The hit list holds only the tapped cell.
        Assert.Equal(new[] { new Vector2(4, 4) }, M_GamePlay.Instance.m_toolDestryItem.Cast<Vector2>().ToArray());
        Assert.NotSame(before, Piece(4, 4));
        Assert.Equal("2", ToolCount(1));
        Assert.Equal(2, M_GameData.getToolCount(M_Tool_Type.Hammer));
        Assert.Equal(steps, LevelPlayTests.Steps());
    }

    [Fact]
    public void ToolWithNoneLeft_OpensTheBuyPopup_BuysThreeForGold_OrOpensTheShop()
    {
        // The removal goes through Open's extra setup, so it lands after CheckUnlockTools has
        // stocked the tools.
        Open(1, 33, () => M_GameData.AddTool(M_Tool_Type.FlyBroom, -3));
        Assert.Equal(0, M_GameData.getToolCount(M_Tool_Type.FlyBroom));
        int gold = M_GameData.GetPlayerGold();
        // Tool 3 is the fly broom. With none left, its button opens the buy popup priced at 390
        // gold and does not arm the tool.
        string o = Do(Tools + "3/Button", "wait 1", "show");
        Assert.Contains("GetMoreTool(Clone)/Scaler/Scaler/Background_Level/Buy/GoldBar/Text_Count = \"390\"", o);
        Assert.Equal(M_GameState.playing, M_GamePlay.Instance.m_gameState);
        Do("click GetMoreTool(Clone)/Scaler/Scaler/Background_Level/Buy", "wait 2");
        // A purchase takes exactly the shown price and puts three brooms on the button.
        Assert.Equal(gold - 390, M_GameData.GetPlayerGold());
        Assert.Equal("3", ToolCount(3));
        Assert.Null(GameObject.Find("GetMoreTool(Clone)"));

        M_GameData.AddTool(M_Tool_Type.MagicCap, -3);
        // Adding the difference sets the gold to exactly 100, which is below the 390 price seen
        // above.
        M_GameData.AddPlayerGold(100 - M_GameData.GetPlayerGold());
        // With 100 gold, Buy_Sale leads to the gold shop instead, and the assertions below show
        // that nothing was spent or added.
        o = Do(Tools + "5/Button", "wait 1", "click GetMoreTool(Clone)/Scaler/Scaler/Background_Level/Buy_Sale", "wait 1", "show");
        Assert.Contains("Shop(Clone)/Scaler/Scaler/Panel_Gold/Gold_100/Text", o);
        Assert.Equal(100, M_GameData.GetPlayerGold());
        Assert.Equal(0, M_GameData.getToolCount(M_Tool_Type.MagicCap));
    }

    /// <summary>The colour of any piece in the cell (plain or special), else -1.</summary>
    static int AnyColour(int x, int y)
    {
        // Unlike ColourAt, this accepts special pieces and cells that can't move, so the glove
        // search also counts them as line partners.
        var p = Piece(x, y);
        if (p == null) return -1;
        int c = (int)p.GetComponent<ItemManager>().m_Color;
        // Any colour value outside 1 to 7 counts as no colour.
        return c >= 1 && c <= 7 ? c : -1;
    }

    [Fact]
    public void ToolHitLists_GloveSwapsTwo_MirrorReshuffles_BroomTheColumn_CapTheColour()
    {
        // Level 13 is the third marker on map 1, and progress 33 stocks all the tools.
        Open(13, 33);
        var gp = M_GamePlay.Instance;

        // The glove: two plain pieces whose exchange makes no line trade places.
        int[] pair = null;
        // The search stops at x = 7 so that x + 1 stays on the board, and it stops at the first
        // pair found.
        for (int x = 0; x < 8 && pair == null; x++)
            for (int y = 0; y < 9 && pair == null; y++)
            {
                int a = LevelPlayTests.ColourAt(x, y), b = LevelPlayTests.ColourAt(x + 1, y);
                if (a < 0 || b < 0 || a == b) continue;
                // This predicts the board after the exchange, with the two cells' colours traded
                // and every other cell read through AnyColour.
                Func<int, int, int> c = (i, j) => i == x && j == y ? b : i == x + 1 && j == y ? a : AnyColour(i, j);
                if (LevelPlayTests.Lines(c, x, y).Count == 0 && LevelPlayTests.Lines(c, x + 1, y).Count == 0) pair = new[] { x, y };
            }
        Assert.NotNull(pair);
        var p1 = Piece(pair[0], pair[1]);
        var p2 = Piece(pair[0] + 1, pair[1]);
        // Tool 2 is the glove. It takes two taps and then trades the two pieces.
        Do(Tools + "2/Button", "tap " + pair[0] + " " + pair[1], "tap " + (pair[0] + 1) + " " + pair[1], "wait 3");
        // The same objects sit in each other's cells, so the glove moved them rather than
        // recreating them.
        Assert.Same(p2, Piece(pair[0], pair[1]));
        Assert.Same(p1, Piece(pair[0] + 1, pair[1]));
        Assert.Equal("2", ToolCount(2));
        LevelPlayTests.WaitForPlay(10);

        // The mirror: the same plain pieces, put in other cells.
        var cells = new Dictionary<GameObject, Vector2>();
        // Each plain piece on a movable floor is recorded with its cell, keyed by the object, so
        // the positions can be compared after the mirror.
        for (int i = 0; i < 9; i++)
            for (int j = 0; j < 9; j++)
                if (Piece(i, j) != null && Piece(i, j).GetComponent<ItemManager>().ItemType == M_ItemType.Normal && gp.FloorPool[i, j].CanMove)
                    cells[Piece(i, j)] = new Vector2(i, j);
        // Tool 4 is the mirror, applied with one tap.
        Do(Tools + "4/Button", "tap 4 4", "wait 2");
        var moved = new Dictionary<GameObject, Vector2>();
        for (int i = 0; i < 9; i++)
            for (int j = 0; j < 9; j++)
                if (Piece(i, j) != null && cells.ContainsKey(Piece(i, j))) moved[Piece(i, j)] = new Vector2(i, j);
        // Every recorded piece is still on the board, and more than half of them now sit in a
        // different cell.
        Assert.Equal(cells.Count, moved.Count);
        Assert.True(moved.Count(kv => cells[kv.Key] != kv.Value) > cells.Count / 2);
        Assert.Equal("2", ToolCount(4));
        // Six seconds let any lines made by the reshuffle clear before the next tool is used.
        Do("wait 6");
        LevelPlayTests.WaitForPlay(10);

        // The broom: every piece of the column but the special ones.
        var column = Enumerable.Range(0, 9).Where(y => Piece(2, y) != null && Piece(2, y).GetComponent<ItemManager>().ItemType != M_ItemType.Specail)
            .Select(y => new Vector2(2, y)).ToArray();
        // Tool 3 is the broom, tapped in column 2. Its hit list, sorted by row, must match the
        // non-special pieces found there before the tap.
        Do(Tools + "3/Button", "tap 2 4", "wait 2");
        Assert.Equal(column, gp.m_toolDestryItem.Cast<Vector2>().OrderBy(v => v.y).ToArray());
        Do("wait 6");
        LevelPlayTests.WaitForPlay(10);
        Assert.Equal("2", ToolCount(3));

        // The cap: every piece of the tapped piece's colour.
        var colour = Piece(4, 4).GetComponent<ItemManager>().m_Color;
        var same = new List<Vector2>();
        for (int i = 0; i < 9; i++)
            for (int j = 0; j < 9; j++)
                if (Piece(i, j) != null && Piece(i, j).GetComponent<ItemManager>().m_Color == colour) same.Add(new Vector2(i, j));
        Do(Tools + "5/Button", "tap 4 4", "wait 1");
        // The scan goes x then y, so the hit list is sorted the same way before the comparison.
        Assert.Equal(same, gp.m_toolDestryItem.Cast<Vector2>().OrderBy(v => v.x).ThenBy(v => v.y).ToList());
        Do("wait 8");
        Assert.Equal("2", ToolCount(5));
    }

    // ------------------------------------------------------------------ boss

    static readonly int[][] BossBody = { new[] { 3, 6 }, new[] { 4, 6 }, new[] { 5, 6 }, new[] { 3, 7 }, new[] { 5, 7 }, new[] { 3, 8 }, new[] { 4, 8 }, new[] { 5, 8 } };

    /// <summary>
    /// This gives 1 when any line cell lies on a body cell or one step from one (Manhattan distance
    /// of 1 or less), else 0. For example, (2,7) is one step from (3,7). The colour argument is
    /// unused.
    /// </summary>
    static int NearBoss(List<int[]> cells, Func<int, int, int> colour)
    {
        return cells.Any(c => BossBody.Any(b => Math.Abs(b[0] - c[0]) + Math.Abs(b[1] - c[1]) <= 1)) ? 1 : 0;
    }

    [Fact]
    public void BossLevel_TheBossStands_MatchesBesideItHurtIt_ItsBarFalls()
    {
        Open(10, 10);
        LevelPlayTests.WaitForPlay(10);
        Assert.NotNull(LevelManager.Instance.m_bossManager);
        // Both hurt positions sit one step from the body: (2,7) beside (3,7) and (4,5) below
        // (4,6).
        Assert.True(M_GamePlay.Instance.FloorPool[2, 7].isBossHurtPosition);
        Assert.True(M_GamePlay.Instance.FloorPool[4, 5].isBossHurtPosition);
        Assert.Equal(5, LevelManager.Instance.BossBloodRest);
        var s = BestSwap(NearBoss);
        // The score is only 0 or 1 and ties keep the first pair, so BestSwap could return a swap
        // far from the boss. This check rules that out.
        Assert.Equal(1, NearBoss(LineAfter(s), null));
        SwapAndSettle(s);
        Assert.True(LevelManager.Instance.BossBloodRest < 5);
        string o = Do("show UIHead/Scaler/Head/Image_Boss/Bloods");
        // Pip 0's full image is switched off, and pip 4 shows the skill sprite.
        Assert.Contains("Bloods/BossBlood(Clone)[0]/full (off)", o);
        Assert.Contains("Bloods/BossBlood(Clone)[4]/full [blood_skill]", o);
    }

    /// <summary>
    /// This rebuilds the line cells that BestSwap scored for the swap s.
    /// </summary>
    static List<int[]> LineAfter(int[] s)
    {
        var c = After(s);
        return LevelPlayTests.Lines(c, s[0], s[1]).Concat(LevelPlayTests.Lines(c, s[2], s[3])).ToList();
    }

    [Fact]
    public void BossHealth_ShieldInItsSkillPips_SkillHealsOnItsThirdTurns_DeathWinsTheLevel()
    {
        Open(10, 10);
        var lm = LevelManager.Instance;
        // Each HurtBoss removes one pip. The shield stays off at 4 pips and is on at 2 pips, after
        // the next two hurts.
        lm.HurtBoss();
        Assert.Equal(4, lm.BossBloodRest);
        Assert.False(lm.isBossSheild);
        lm.HurtBoss();
        lm.HurtBoss();
        Assert.Equal(2, lm.BossBloodRest);
        Assert.True(lm.isBossSheild);
        // Its turns: every third turn a wounded boss casts, and its "shifa" heals one pip.
        int cast = 0;
        // Six turns are forced by setting isNewTurn. Two casts each heal one pip, taking the boss
        // from 2 to 4 pips and dropping the shield.
        for (int turn = 1; turn <= 6; turn++)
        {
            lm.isNewTurn = true;
            if (lm.IsStartBossSkill()) cast++;
            Do("wait 2");
        }
        Assert.Equal(2, cast);
        Assert.Equal(4, lm.BossBloodRest);
        Assert.False(lm.isBossSheild);
        Assert.Contains("Bloods/BossBlood(Clone)[1]/full\n", Do("show UIHead/Scaler/Head/Image_Boss/Bloods").Replace("\r", ""));
        // Four hurts bring the bar to 0. A fifth hurt leaves it at 0 instead of going below.
        for (int i = 0; i < 4; i++) lm.HurtBoss();
        Assert.Equal(0, lm.BossBloodRest);
        lm.HurtBoss();
        Assert.Equal(0, lm.BossBloodRest);
        // The frames that run after the last hurt mark the boss dead and move the level into its
        // harvest, the win.
        Do("wait 2");
        Assert.True(lm.IsBossDead);
        Assert.True(M_GamePlay.Instance.isPrepareHarvest || M_GamePlay.Instance.isHarvest);
    }

    // ------------------------------------------------------------------ college skill

    [Fact]
    public void CollegeSkill_MatchesOfItsColourChargeTheBar_AFullBarLaunchesTheSkill()
    {
        Open(27, 27); // "CS 9/5/12": untie runes, charged by violet runes, 12 a charge
        var lm = LevelManager.Instance;
        Assert.Equal("0/12", Head("CollegeSkill/Collections"));
        int violet = (int)lm.m_CollegeCollection;
        Assert.Equal((int)M_ItemColor.Color_V, violet);
        // The player lines up violet runes; the bar is read every frame of each turn.
        bool charged = false, launched = false;
        int last = 0;
        // The loop allows up to 20 turns and stops at the launch or when no steps remain.
        for (int turn = 0; turn < 20 && !launched && lm.getSteps() > 0; turn++)
        {
            // The chosen swap is the one whose lines hold the most violet cells.
            var s = BestSwap((cells, c) => cells.Count(p => c(p[0], p[1]) == violet));
            // The swap is sent without a wait so that the loop below can step the frames itself
            // and read the bar on every frame.
            Do("swap " + s[0] + " " + s[1] + " " + s[2] + " " + s[3]);
            for (int f = 0; f < 240; f++)
            {
                EngineHost.Frame();
                int now = int.Parse(Head("CollegeSkill/Collections").Split('/')[0]);
                // A rise in the counter means a charge, and a fall means the full bar was spent on
                // a launch.
                if (now > last) charged = true;
                if (now < last) launched = true;
                last = now;
            }
            LevelPlayTests.WaitForPlay(10);
        }
        Assert.True(charged);
        Assert.True(launched);
        Assert.False(lm.isCollegeSkillLaunching);
        Assert.True(last < 12);
    }

    [Fact]
    public void CollegeSkillCharge_PerPiecePower_FullBarSpendsOneCharge_EachSkillKeepsItsOwn()
    {
        // Level 33 starts on the skill shown with skill_icon_5, with an empty bar.
        Open(33, 33);
        var lm = LevelManager.Instance;
        Assert.Equal("0/12", Head("CollegeSkill/Collections"));
        string icon = "CollegeSkill/SkillType/SkillType_Image";
        Assert.Equal("skill_icon_5", EngineHost.FindPath("UIHead/Scaler/Head/" + icon).GetComponent<Image>().sprite.name);
        lm.CollectBless(7);
        Assert.Equal("7/12", Head("CollegeSkill/Collections"));
        // A header click switches the skill, and each skill keeps its own count. The clicks
        // alternate between the 7 stored for the first skill and the 3 stored for the second.
        Do("click UIHead/Scaler/Head/CollegeSkill");
        Assert.Equal("skill_icon_0", EngineHost.FindPath("UIHead/Scaler/Head/" + icon).GetComponent<Image>().sprite.name);
        Assert.Equal("0/12", Head("CollegeSkill/Collections"));
        lm.CollectBless(3);
        Do("click UIHead/Scaler/Head/CollegeSkill");
        Assert.Equal("7/12", Head("CollegeSkill/Collections"));
        Do("click UIHead/Scaler/Head/CollegeSkill");
        Assert.Equal("3/12", Head("CollegeSkill/Collections"));
        Do("click UIHead/Scaler/Head/CollegeSkill");
        // A full bar launches the ice skill at once and keeps what is over the charge.
        lm.CollectBless(6);
        Do("wait 0.1");
        Assert.True(lm.isCollegeSkillLaunching);
        // Switching is refused while the skill is launching.
        Assert.False(lm.ExchangeCollegeSkill());
        Do("wait 4");
        Assert.False(lm.isCollegeSkillLaunching);
        Assert.Equal("1/12", Head("CollegeSkill/Collections"));
    }

    // ------------------------------------------------------------------ guides

    [Fact]
    public void Guide_ShowsItsWindowHeroAndText_OnlyTheGuidedSwapIsTaken_AndItEnds()
    {
        // Level 3 opens with the swap guide, and its window text appears in the show output.
        string o = Open(3, 3) + Do("show");
        Assert.True(LevelManager.Instance.isGuiding);
        Assert.Contains("GuideCanvas(Clone)/Canvas_Active/Scaler_NO/HeroUI/GuideText/Text = \"Swap two runes to line up three of a kind\"", o);
        Assert.NotNull(EngineHost.FindPath("GuideCanvas(Clone)/Canvas_Active/Scaler_NO/HeroUI/Hero"));
        int steps = LevelPlayTests.Steps();
        // The score is 0 or 1, so BestSwap returns the first line-making swap that keeps clear of
        // rows 0 and 1.
        var s = BestSwap((cells, c) => cells.All(p => p[1] > 1) ? 1 : 0); // a line above the window
        Do("swap " + s[0] + " " + s[1] + " " + s[2] + " " + s[3], "wait 3");
        // A swap other than the guided one spends no step and leaves the guide running.
        Assert.Equal(steps, LevelPlayTests.Steps());
        Assert.True(LevelManager.Instance.isGuiding);
        // The guided swap exchanges (4,1) with (4,0). It costs one step, ends the guide and
        // removes its canvas.
        Do("swap 4 1 4 0", "wait 4");
        Assert.Equal(steps - 1, LevelPlayTests.Steps());
        Assert.False(LevelManager.Instance.isGuiding);
        Assert.Null(GameObject.Find("GuideCanvas(Clone)"));
    }

    [Fact]
    public void TapGuide_EndsOnATapInsideItsWindowOnly()
    {
        Open(9, 9);
        Assert.True(LevelManager.Instance.isGuiding);
        // A tap outside the guide's window leaves the guide on, while a tap at (4,4) inside the
        // window ends it.
        Do("tap 0 0", "wait 1");
        Assert.True(LevelManager.Instance.isGuiding);
        Do("tap 4 4", "wait 2");
        Assert.False(LevelManager.Instance.isGuiding);
        Assert.Null(GameObject.Find("GuideCanvas(Clone)"));
    }

    // ------------------------------------------------------------------ menu

    [Fact]
    public void LevelMenu_MusicAndSound_QuitOpensTheExitPopup_ExitSpendsTheHeartOfABegunLevel()
    {
        Open(2, 2);
        // Both toggles are switched off, and the Music button shows its clear state.
        string o = Do("click Meun/Menu", "click Meun/Buttons/Music", "click Meun/Buttons/Audio", "show Meun/Buttons");
        Assert.False(M_GameData.getIsMusicOpen());
        Assert.False(M_GameData.getIsAudioOpen());
        Assert.Contains("Meun/Buttons/Music (clear)", o);
        Do("click Meun/Buttons/Music");
        Assert.True(M_GameData.getIsMusicOpen());

        // Quit only opens the exit popup, and its close button dismisses it while the level goes
        // on.
        o = Do("click Meun/Buttons/Quit", "wait 1", "show");
        Assert.Contains("ExitLevelCanvas(Clone)/Scaler/Scaler/Background_Level/Exit/Text = \"Exit\"", o);
        Do("click ExitLevelCanvas(Clone)/Scaler/Scaler/Button_Close", "wait 1");
        Assert.Null(GameObject.Find("ExitLevelCanvas(Clone)"));

        // A matching swap begins the level, but the heart count stays at 5 until the player
        // leaves.
        SwapAndSettle(LevelPlayTests.FindSwap(true));
        Assert.Equal(5, M_GameData.getHeart());
        // Exit loads the map scene, and the map header then shows the one spent heart.
        o = Do("click Meun/Buttons/Quit", "wait 1", "click ExitLevelCanvas(Clone)/Scaler/Scaler/Background_Level/Exit", "wait 8", "show");
        Assert.Equal("MapSence", Application.loadedLevelName);
        Assert.Contains("HeadInMap/Scaler/Head/Heart/Heart_Image/Heart_Text = \"4\"", o);
    }

    // ------------------------------------------------------------------ pooled effects

    /// <summary>An intro played on a spawned board effect hands over to its loop and the effect
    /// stays; the ice-break effect goes back to the pool once the ice has broken (level 4).</summary>
    [Fact]
    public void PooledEffects_AnIntroLoopsOn_TheIceBreakGoesBackToThePool()
    {
        // Level 4 opens through OpenLevel in a fresh world, without the save setup that Open does.
        LevelPlayTests.OpenLevel(4);
        var fx = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, Vector3.zero, Quaternion.identity);
        // The spawned effect gets one frame before its intro animation is set.
        EngineHost.Frame();
        fx.GetComponent<MultyExPlosionEffect>().setAnimation("L_ruchang");
        // One second later, track 2 has moved on to the loop, and the effect object still exists.
        EngineHost.RunSeconds(1);
        Assert.True(fx != null);
        Assert.Equal("L_xunhuan", fx.GetComponent<SkeletonAnimation>().state.GetCurrent(2).ToString());

        int ice = M_GamePlay.Instance.FloorPool.Cast<SquareManager>().Count(f => f.isFrozen);
        // The score counts the frozen cells under each swap's lines, so the chosen swap breaks the
        // most ice.
        SwapAndSettle(BestSwap((cells, c) => cells.Count(p => M_GamePlay.Instance.FloorPool[p[0], p[1]].isFrozen)));
        Assert.True(M_GamePlay.Instance.FloorPool.Cast<SquareManager>().Count(f => f.isFrozen) < ice);
        // The search must reach inactive objects, because the breaks are expected to be inactive
        // once back in the pool.
        var breaks = EngineHost.AllObjects.Where(g => g.name == "IceBreak(Clone)").ToList();
        Assert.NotEmpty(breaks);
        Assert.All(breaks, g => Assert.False(g.activeSelf));
    }
}
