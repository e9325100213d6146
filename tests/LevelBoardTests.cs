using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The board through the level scene and a player's finger: special pieces made and fired,
/// the hint, the reshuffle, the obstacles of each level type, and MarchManager's match finding.
/// Levels 49 (stripe, cross, bat), 52 (five) and 22 (a board with no move) preload their first
/// pieces for these rules; the other levels are played from their seeded boards.</summary>
public class LevelBoardTests
{
    static M_GamePlay Game { get { return M_GamePlay.Instance; } }

    /// <summary>The two-letter code `show` prints for cell (x,y) of the pieces grid.</summary>
    static string Cell(int x, int y) { return Grid("  " + y + " ").Substring(x * 3, 2); }

    /// <summary>The code `show` prints for cell (x,y) of the floor grid.</summary>
    static string Floor(int x, int y) { return Grid("  f" + y + " ").Substring(x * 3, 2); }

    static string Grid(string prefix)
    {
        return Host.LevelInput.Board().Split('\n').First(l => l.StartsWith(prefix)).Substring(prefix.Length);
    }

    static int Count(string code)
    {
        int n = 0;
        for (int y = 0; y < 9; y++)
            for (int x = 0; x < 9; x++)
                if (Cell(x, y).Contains(code)) n++;
        return n;
    }

    /// <summary>A swap, then play until the board takes input again (at least 2 s), then 1 s more.</summary>
    static void Play(int x1, int y1, int x2, int y2)
    {
        Host.LevelInput.Swap(x1, y1, x2, y2);
        for (int f = 0; f < 40 * 20 && !(f > 80 && Game.m_gameState == M_GameState.playing); f++)
            EngineHost.Frame();
        EngineHost.RunSeconds(1);
    }

    static void Play(int[] s) { Play(s[0], s[1], s[2], s[3]); }

    static void RunUntil(Func<bool> done, float seconds)
    {
        for (int f = 0; f < seconds * 40 && !done(); f++)
            EngineHost.Frame();
    }

    static List<GameObject> Pieces(Func<int, int, bool> where)
    {
        var l = new List<GameObject>();
        for (int y = 0; y < 9; y++)
            for (int x = 0; x < 9; x++)
                if (where(x, y) && Game.ItemPool[x, y] != null) l.Add(Game.ItemPool[x, y]);
        return l;
    }

    static ItemManager Item(int x, int y)
    {
        return x < 0 || y < 0 || x > 8 || y > 8 || Game.ItemPool[x, y] == null ? null : Game.ItemPool[x, y].GetComponent<ItemManager>();
    }

    /// <summary>The colour a line of three reads at (x,y): pieces, specials, bottles and dragons; 0 none.</summary>
    static int LineColour(int x, int y)
    {
        if (x < 0 || y < 0 || x > 8 || y > 8) return 0;
        var im = Item(x, y);
        if (im == null || (int)im.ItemType >= 7 && im.ItemType != M_ItemType.Dragon) return 0;
        int c = (int)im.m_Color;
        return c >= 1 && c <= 7 || c >= 13 && c <= 15 ? c : 0;
    }

    /// <summary>A swap of two movable pieces whose lines take in a cell where hit(x,y) holds, or
    /// (next) a cell beside one; null if none.</summary>
    static int[] SwapHitting(Func<int, int, bool> hit, bool next = false)
    {
        Func<int, int, bool> target = next ? (i, j) => hit(i + 1, j) || hit(i - 1, j) || hit(i, j + 1) || hit(i, j - 1) : hit;
        foreach (var s in LevelPlayTests.Pairs())
        {
            int x = s[0], y = s[1], x2 = s[2], y2 = s[3];
            if (LineColour(x, y) == 0 || LineColour(x2, y2) == 0 || !Game.FloorPool[x, y].CanMove || !Game.FloorPool[x2, y2].CanMove) continue;
            var c = LevelPlayTests.After(s, LineColour);
            if (LevelPlayTests.Lines(c, x, y).Concat(LevelPlayTests.Lines(c, x2, y2)).Any(p => target(p[0], p[1]))) return s;
        }
        return null;
    }

    static bool On(int x, int y, Func<SquareManager, bool> f) { return x >= 0 && y >= 0 && x < 9 && y < 9 && f(Game.FloorPool[x, y]); }
    static bool Is(int x, int y, GameObject go) { return x >= 0 && y >= 0 && x < 9 && y < 9 && go != null && Game.ItemPool[x, y] == go; }

    // ------------------------------------------------------------------ specials

    [Fact]
    public void FourCrossAndSquare_MakeTheirSpecials_MatchingOneFiresIt()
    {
        LevelPlayTests.OpenLevel(49);
        // Four blue in a row: a column stripe where the swap ended; lined up with two blues it
        // clears its whole column.
        Play(2, 1, 2, 2);
        Assert.Equal("B|", Cell(2, 1));
        // The column's pieces once the blue at (1,2) has come in for the green at (2,2).
        var column = Pieces((x, y) => x == 2 && y != 2 || x == 1 && y == 2);
        int score = LevelManager.Instance.m_scoreInLevel;
        Play(1, 2, 2, 2);
        Assert.All(column, p => Assert.True(p == null));
        Assert.True(LevelManager.Instance.m_scoreInLevel >= score + 600);
        // A red T: the cross at the joint; lined up again it clears the 3x3 around it.
        Play(5, 0, 5, 1);
        Assert.Equal("R+", Cell(5, 1));
        var square = Pieces((x, y) => Math.Abs(x - 5) <= 1 && y <= 2);
        Play(4, 2, 5, 2);
        Assert.All(square, p => Assert.True(p == null));
        // Four orange in a square: a bat, which falls to the empty cell below; lined up it flies
        // off to a target.
        Play(8, 2, 8, 3);
        Assert.Equal("O#", Cell(8, 1));
        var bat = Game.ItemPool[8, 1];
        score = LevelManager.Instance.m_scoreInLevel;
        Play(8, 1, 7, 1);
        RunUntil(() => bat == null, 5);
        Assert.True(bat == null);
        Assert.Equal(0, Count("#"));
        Assert.True(LevelManager.Instance.m_scoreInLevel > score);
    }

    [Fact]
    public void FiveInARow_MakesTheFive_SwappingItClearsThePartnersColour()
    {
        LevelPlayTests.OpenLevel(52);
        Play(2, 1, 2, 2);
        Assert.Equal("5*", Cell(2, 1));
        var colour = Item(2, 2).m_Color;
        var five = Game.ItemPool[2, 1];
        var sameColour = Pieces((x, y) => Item(x, y).ItemType == M_ItemType.Normal && Item(x, y).m_Color == colour);
        Assert.True(sameColour.Count > 5);
        Host.LevelInput.Swap(2, 1, 2, 2);
        RunUntil(() => five == null && sameColour.All(p => p == null), 15);
        Assert.True(five == null);
        Assert.All(sameColour, p => Assert.True(p == null));
    }

    [Fact]
    public void SquareSwappedWithACross_FliesOff_AndBothCellsAreEmptied()
    {
        LevelPlayTests.OpenLevel(1);
        UnityEngine.Object.Destroy(Game.ItemPool[4, 4]);
        UnityEngine.Object.Destroy(Game.ItemPool[3, 4]);
        var square = Game.CreateSquareItem(new Vector2(4, 4), M_ItemColor.Color_B);
        var cross = Game.CreateCrossItem(new Vector2(3, 4), M_ItemColor.Color_R);
        EngineHost.Frame();
        Host.LevelInput.Swap(4, 4, 3, 4);
        bool stale = false;
        for (int f = 0; f < 40 * 5; f++)
        {
            EngineHost.Frame();
            stale |= cross == null && Enumerable.Range(0, 81).Any(i => ReferenceEquals(Game.ItemPool[i % 9, i / 9], cross));
        }
        Assert.True(cross == null);
        Assert.False(stale);
    }

    [Fact]
    public void HintAfterAPause_BoardWithoutAMoveReshuffles()
    {
        LevelPlayTests.OpenLevel(1);
        Assert.Equal(0, Count("!"));
        EngineHost.RunSeconds(4);
        var hinted = new List<string>();
        for (int y = 0; y < 9; y++)
            for (int x = 0; x < 9; x++)
                if (Cell(x, y)[1] == '!') hinted.Add(Cell(x, y));
        Assert.True(hinted.Count >= 3);
        Assert.Single(hinted.Distinct());

        LevelPlayTests.OpenLevel(22);
        Assert.Null(LevelPlayTests.FindSwap(true));
        var before = Pieces((x, y) => true).ToDictionary(p => p, p => p.transform.localPosition);
        EngineHost.Frame();
        Assert.Equal(M_GameState.waitToReset, Game.m_gameState);
        LevelPlayTests.WaitForPlay(15);
        Assert.Equal(M_GameState.playing, Game.m_gameState);
        Assert.Contains(before.Keys, p => p != null && p.transform.localPosition != before[p]);
        Assert.NotNull(LevelPlayTests.FindSwap(true));
    }

    // ------------------------------------------------------------------ obstacles

    [Fact]
    public void IceStonesBooksAndLocks_LoseALayerToAMatch()
    {
        // Ice (level 4): a match on frozen cells breaks their ice.
        LevelPlayTests.OpenLevel(4);
        int ice = Game.FloorPool.Cast<SquareManager>().Count(f => f.isFrozen);
        Play(SwapHitting((x, y) => On(x, y, f => f.isFrozen)));
        Assert.True(Game.FloorPool.Cast<SquareManager>().Count(f => f.isFrozen) < ice);

        // Stones (level 6): a match beside a big stone leaves a smaller one.
        LevelPlayTests.OpenLevel(6);
        Func<int, int, bool> big = (x, y) => On(x, y, f => f.SquareState == M_SquareState.Block2);
        Assert.Equal("s2", Floor(1, 4));
        Assert.Equal("St", Cell(1, 4));
        Play(SwapHitting(big, true));
        Assert.Contains("s1", Enumerable.Range(0, 9).Select(x => Floor(x, 4)));

        // Books (level 12): a match beside a one-layer book opens it and it flies to the goal.
        LevelPlayTests.OpenLevel(12);
        Assert.Equal("0/5", LevelPlayTests.HeadText("Condition1/NeedCount"));
        var books = Pieces((x, y) => On(x, y, f => f.SquareState == M_SquareState.Book1));
        Play(SwapHitting((x, y) => On(x, y, f => f.SquareState == M_SquareState.Book1), true));
        RunUntil(() => books.Any(b => b == null) && LevelPlayTests.HeadText("Condition1/NeedCount") != "0/5", 5);
        Assert.Contains(books, b => b == null);
        Assert.NotEqual("0/5", LevelPlayTests.HeadText("Condition1/NeedCount"));

        // Rope locks (level 7): a match through a tied piece unties it and the piece stays.
        LevelPlayTests.OpenLevel(7);
        Assert.Equal("l1", Floor(4, 4));
        var tied = Pieces((x, y) => On(x, y, f => f.SquareState == M_SquareState.Lock1));
        Play(SwapHitting((x, y) => On(x, y, f => f.SquareState == M_SquareState.Lock1)));
        int untied = tied.Count(p => p != null && !Enumerable.Range(0, 81).Any(i => Is(i % 9, i / 9, p) && Game.FloorPool[i % 9, i / 9].SquareState == M_SquareState.Lock1));
        Assert.True(untied >= 1);
        Assert.All(tied, p => Assert.True(p != null));
    }

    [Fact]
    public void BombBoxesBottlesAndGifts_CountDownFillAndOpen()
    {
        // Bomb boxes (level 14): each move counts them down; a match beside one clears it.
        LevelPlayTests.OpenLevel(14);
        Assert.Equal(2, Count("Bx"));
        var bombs = Pieces((x, y) => Item(x, y).ItemType == M_ItemType.BombBox);
        Assert.All(bombs, b => Assert.Equal("10", b.transform.Find("Power/Text").GetComponent<TextMesh>().text));
        Play(SwapHitting((x, y) => Item(x, y) != null && Item(x, y).ItemType == M_ItemType.BombBox, true));
        Assert.Equal(1, Count("Bx"));
        var left = bombs.Single(b => b != null);
        Assert.Equal("9", left.transform.Find("Power/Text").GetComponent<TextMesh>().text);

        // Magic bottle (level 15): each match with it fills it a stage; the third bursts it and
        // clears the board.
        LevelPlayTests.OpenLevel(15);
        var bottle = Game.ItemPool[4, 6];
        Assert.Equal("M0", Cell(4, 6));
        int score = 0;
        for (int move = 0; move < 12 && bottle != null; move++)
        {
            var s = SwapHitting((x, y) => Is(x, y, bottle)) ?? LevelPlayTests.FindSwap(true);
            score = LevelManager.Instance.m_scoreInLevel;
            Play(s);
            if (move == 0) Assert.Contains("M1", Enumerable.Range(0, 81).Select(i => Cell(i % 9, i / 9)));
        }
        Assert.True(bottle == null);
        Assert.True(LevelManager.Instance.m_scoreInLevel - score > 1000);

        // Santa gift (level 16): three matches beside it open it, and it turns pieces into stripes.
        LevelPlayTests.OpenLevel(16);
        var gift = Game.ItemPool[4, 4];
        Assert.Equal("Gf", Cell(4, 4));
        int stripes = Count("|") + Count("-");
        for (int move = 0; move < 8 && Count("|") + Count("-") <= stripes; move++)
            Play(SwapHitting((x, y) => Is(x, y, gift), true) ?? LevelPlayTests.FindSwap(true));
        Assert.True(Count("|") + Count("-") > stripes);
        Assert.Equal("Gf", Cell(4, 4));
    }

    [Fact]
    public void NewSpecialPieces_ServeTheThirdGoalOnceTheFirstIsDone()
    {
        // Level 28 collects specials; here its first goal is done and a third one is open.
        LevelPlayTests.OpenLevel(28);
        var lm = LevelManager.Instance;
        lm.SpecialNeeds[0] = 0;
        lm.m_Collections[2] = Collections.Specail_P;
        lm.SpecialNeeds[2] = 5;
        var seen = new HashSet<GameObject>();
        for (int move = 0; move < 12 && lm.SpecialNeeds[2] == 5; move++)
        {
            Play(LevelPlayTests.FindSwap(true));
            seen.UnionWith(Pieces((x, y) => Item(x, y) != null && Item(x, y).ItemType == M_ItemType.Specail));
        }
        Assert.True(lm.SpecialNeeds[2] < 5);
        Assert.Equal(0, lm.SpecialNeeds[1]);
        Assert.Contains(seen, p => p.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_specail_Pos3);
        // a third-slot piece, once collected, counts for the third goal, not the first
        string first = LevelPlayTests.HeadText("Condition1/NeedCount");
        MoveEffectManager.Instance.SpecialCollect(seen.First(p => p != null && p.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_specail_Pos3), 0f);
        EngineHost.RunSeconds(2);
        Assert.Equal("1/0", LevelPlayTests.HeadText("Condition3/NeedCount"));
        Assert.Equal(first, LevelPlayTests.HeadText("Condition1/NeedCount"));
    }

    [Fact]
    public void DragonEggsGrassAndScorchedEarth()
    {
        // Dragon eggs (level 17): three eggs in a row become one bare egg; three hatched dragons
        // in a row send one to the goal.
        LevelPlayTests.OpenLevel(17);
        Assert.Equal(3, Count("D1"));
        Play(4, 5, 4, 4);
        Assert.Equal(0, Count("D1"));
        Assert.Equal("D2", Cell(4, 4));
        Assert.Equal(3, Count("D3"));
        Play(7, 2, 7, 1);
        RunUntil(() => LevelPlayTests.HeadText("Condition1/NeedCount") == "1/1", 5);
        Assert.Equal("1/1", LevelPlayTests.HeadText("Condition1/NeedCount"));

        // Magic grass (level 19): after a move, goal-colour pieces on the grass are worth 2.
        LevelPlayTests.OpenLevel(19);
        Play(LevelPlayTests.FindSwap(true));
        var onGrass = Pieces((x, y) => Game.FloorPool[x, y].SquareState == M_SquareState.MagicGrass && Item(x, y).ItemType == M_ItemType.Normal
            && LevelManager.Instance.checkCollectionColor(Item(x, y).m_Color) > 0);
        Assert.NotEmpty(onGrass);
        Assert.All(onGrass, p => Assert.Equal("2", p.transform.Find("Item/Corner(Clone)/CornerText").GetComponent<TextMesh>().text));

        // Scorched earth (level 20): it scorches the pieces on it, which no line takes; a match
        // beside a scorched piece clears it.
        LevelPlayTests.OpenLevel(20);
        var scorched = Pieces((x, y) => Cell(x, y) == "Sc");
        Assert.NotEmpty(scorched);
        Assert.All(scorched, p => Assert.Equal("sc", Floor((int)p.transform.localPosition.x / 160 + 4, (int)p.transform.localPosition.y / 160 + 4)));
        Play(SwapHitting((x, y) => scorched.Any(p => Is(x, y, p)), true));
        Assert.Contains(scorched, p => p == null);
    }

    // ------------------------------------------------------------------ match finding

    /// <summary>Level 1's pieces recoloured to (x + 3y) mod 5, which has no line, no square and no
    /// move; then the cells given are painted yellow (a colour none of them has).</summary>
    static bool Match(params int[] cells)
    {
        for (int y = 0; y < 9; y++)
            for (int x = 0; x < 9; x++)
                Item(x, y).m_Color = (M_ItemColor)((x + 3 * y) % 5 + 1);
        for (int i = 0; i < cells.Length; i += 2)
            Item(cells[i], cells[i + 1]).m_Color = M_ItemColor.Color_Y;
        return MarchManager.Instance.checkMatch(true);
    }

    static int[] Cells(System.Collections.ArrayList points)
    {
        return points.Cast<Vector2>().OrderBy(p => p.y).ThenBy(p => p.x).SelectMany(p => new[] { (int)p.x, (int)p.y }).ToArray();
    }

    [Fact]
    public void MarchManager_FindsLinesCrossesAndSquares()
    {
        LevelPlayTests.OpenLevel(1);
        Assert.False(Match());
        Assert.Empty(Game.m_wholeMarch);

        Assert.True(Match(3, 4, 4, 4, 5, 4));
        Assert.Equal(new[] { 3, 4, 4, 4, 5, 4 }, Cells(Game.m_wholeMarch));
        Assert.Empty(Game.m_ItemPoint_All);

        Assert.True(Match(0, 0, 1, 0, 2, 0, 3, 0));
        Assert.Equal(8, Cells(Game.m_wholeMarch).Length);
        Assert.Single(Game.m_ItemPoint_FourMarchRow);
        Assert.Empty(Game.m_ItemPoint_FourMarchColumn);

        Assert.True(Match(8, 5, 8, 6, 8, 7, 8, 8));
        Assert.Single(Game.m_ItemPoint_FourMarchColumn);

        Assert.True(Match(2, 3, 3, 3, 4, 3, 5, 3, 6, 3));
        Assert.Equal(new[] { 4, 3 }, Cells(Game.m_ItemPoint_FiveMarch));
        Assert.Empty(Game.m_ItemPoint_FourMarchRow);

        // T: the joint.
        Assert.True(Match(4, 6, 5, 6, 6, 6, 5, 5, 5, 4));
        Assert.Equal(new[] { 5, 6 }, Cells(Game.m_ItemPoint_CrossMarch));
        Assert.Equal(5, Cells(Game.m_wholeMarch).Length / 2);

        Assert.True(Match(6, 1, 7, 1, 6, 2, 7, 2));
        Assert.Single(Game.m_ItemPoint_SquareMarch);
        Assert.Equal(4, Cells(Game.m_wholeMarch).Length / 2);

        // Two apart in a row, or a diagonal, is no match.
        Assert.False(Match(0, 8, 1, 8, 3, 8, 4, 7, 5, 6));
    }

    [Fact]
    public void Hint_OnTheEdgeBesideATiedPiece()
    {
        LevelPlayTests.OpenLevel(1);
        // Green, orange, red and violet as (x + 2y) mod 4, which has no move; then blue at (4,1),
        // (4,2) above the bottom-edge cell (4,0) and at (5,0),(6,0) beside it, (5,0) tied: moving
        // (4,1) down lines up the bottom row.
        for (int y = 0; y < 9; y++)
            for (int x = 0; x < 9; x++)
                Item(x, y).m_Color = (M_ItemColor)((x + 2 * y) % 4 + 2);
        foreach (var c in new[] { new[] { 4, 1 }, new[] { 4, 2 }, new[] { 5, 0 }, new[] { 6, 0 } })
            Item(c[0], c[1]).m_Color = M_ItemColor.Color_B;
        Game.FloorPool[5, 0].setState(M_SquareState.Lock1);
        var hint = MarchManager.Instance.findNextMove().Cast<GameObject>().ToList();
        Assert.Equal(3, hint.Count);
        Assert.All(new[] { Game.ItemPool[4, 1], Game.ItemPool[5, 0], Game.ItemPool[6, 0] }, p => Assert.Contains(p, hint));
    }

    [Fact]
    public void MarchManager_FindsTheLastFreeTarget_AndSkipsABlastOfNothing()
    {
        LevelPlayTests.OpenLevel(1);
        var all = Enumerable.Range(0, 81).Select(i => new Vector2(i % 9, i / 9)).ToList();
        // One cell left untargeted, or one piece left on the board: the random tries and then the
        // full scan find it, wherever it is.
        var board = (GameObject[,])Game.ItemPool.Clone();
        Assert.False(MarchManager.Instance.checkMatch(true)); // the game now holds its list of matched cells
        foreach (var free in all.Where(p => Item((int)p.x, (int)p.y) != null && Item((int)p.x, (int)p.y).ItemType == M_ItemType.Normal))
        {
            MarchManager.Instance.UseredTarget = new System.Collections.ArrayList(all.Where(p => p != free).ToList());
            Assert.Equal(free, MarchManager.Instance.FindSquareMarchTarget(1));
            MarchManager.Instance.UseredTarget.Clear();
            Game.m_wholeMarch.Clear();
            foreach (var p in all) Game.ItemPool[(int)p.x, (int)p.y] = p == free ? board[(int)p.x, (int)p.y] : null;
            Assert.Equal(free, MarchManager.Instance.FindSquareMarchTarget(1));
            Assert.False(LevelManager.Instance.NoMoreTarget);
            Array.Copy(board, Game.ItemPool, 81);
            Game.m_wholeMarch.Clear();
        }
        // An empty cell in the exclusion list blasts nothing.
        var pair = new System.Collections.ArrayList { new Vector2(1, 1) };
        Assert.Empty(MarchManager.Instance.checkMultyExplosion(null, new Vector2(1, 1), pair, false));
    }

    // ------------------------------------------------------------------ demo board

    [Fact]
    public void ItemCreator_DropsEachItemIntoItsCell()
    {
        HostHarness.NewWorld();
        var floor = EngineHost.NewPrefab("Floor");
        floor.AddComponent<RectTransform>();
        var piece = new GameObject("Piece");
        piece.AddComponent<RectTransform>();
        var item = new GameObject("Item", typeof(Animation));
        item.transform.parent = piece.transform;
        item.GetComponent<Animation>().AddClip(new AnimationClip("ItemDrop", 0.3f), "ItemDrop");
        EngineHost.AsPrefab(piece);
        var creator = new GameObject("Creator").AddComponent<ItemCreator>();
        creator.m_Floors = new[] { floor, floor };
        creator.m_Items = new[] { piece };
        EngineHost.RunSeconds(6);
        var cells = Enumerable.Range(0, creator.transform.childCount).Select(i => creator.transform.GetChild(i))
            .Where(t => t.name == "Piece(Clone)").Select(t => t.localPosition).ToList();
        Assert.Equal(81, cells.Count);
        Assert.Equal(81, cells.Select(p => (Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y))).Distinct()
            .Count(c => c.Item1 % 160 == 0 && c.Item2 % 160 == 0 && Math.Abs(c.Item1) <= 640 && Math.Abs(c.Item2) <= 640));
    }
}
