using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>LevelManager: the level files it reads, and the goal and end-of-level rules as the level
/// scene plays them.</summary>
public class LevelManagerTests
{
    static LevelManager ReadLevel(int level)
    {
        PlayerPrefs.SetInt("MapLevel", level);
        return new GameObject("LevelManager" + level).AddComponent<LevelManager>();
    }

    [Fact]
    public void EveryLevelFile_ReadsIntoAPlayableLevel()
    {
        HostHarness.NewWorld();
        for (int level = 1; level <= M_Functions.MaxLevel; level++)
        {
            var lm = ReadLevel(level);
            Assert.True(lm.getSteps() > 0, "steps of level " + level);
            Assert.True(lm.isModBoss || (int)lm.m_Collections[0] != 0, "goal of level " + level);
            for (int col = 0; col < 9; col++)
                Assert.InRange(lm.ColumnTopLine[col], 0, 8);
        }
        // Level 10 is a boss at the top of the board; new pieces enter below its body.
        var boss = ReadLevel(10);
        Assert.True(boss.isModBoss);
        Assert.Equal((int)M_SquareState.Boss, boss.map[6 * 9 + 3]);
        Assert.Equal(5, boss.BossBloods);
        Assert.Equal(2, boss.BossSkillBlood);
        Assert.Equal(5, boss.ColumnTopLine[4]);
        Assert.Equal(8, boss.ColumnTopLine[0]);
        Assert.Equal("Beat the Puppet", boss.m_levelGoals);
        // Level 3: an orange goal, stones, the preset pieces of the swap guide.
        var third = ReadLevel(3);
        Assert.Equal(Collections.Item_O, third.m_Collections[0]);
        Assert.Equal((int)M_SquareState.Block1, third.map[4 * 9 + 2]);
        Assert.True(third.isMod_Collect && third.isMod_Guide);
        Assert.Equal(5, third.m_PreLoadItems.Count);
        Assert.Equal(new[] { 0, 1, 2, 0 }, (int[])third.m_PreLoadItems[1]);
    }

    [Fact]
    public void GoalsMet_HarvestsAndShowsVictory()
    {
        LevelPlayTests.OpenLevel(2);
        var lm = LevelManager.Instance;
        Assert.Equal("0/12", LevelPlayTests.HeadText("Condition1/NeedCount"));
        lm.AddCollection(1, 12);
        Assert.True(lm.isCollection1Full);
        Assert.False(M_GamePlay.Instance.isPrepareHarvest);
        lm.AddCollection(2, 12);
        Assert.True(M_GamePlay.Instance.isPrepareHarvest);
        for (int i = 0; i < 40 * 60 && GameObject.Find("PopupCanvas_Victory(Clone)") == null; i++)
            EngineHost.Frame();
        Assert.NotNull(GameObject.Find("PopupCanvas_Victory(Clone)"));
        Assert.Equal(0, lm.getSteps());
        Assert.True(lm.m_scoreInLevel > 0);
    }

    [Fact]
    public void Revives_CostDoublingGoldUpToFiveTimes_ThenTheFailPopupSpendsTheHeart()
    {
        LevelPlayTests.OpenLevel(4);
        var lm = LevelManager.Instance;
        int hearts = M_GameData.getHeart();
        var s = LevelPlayTests.FindSwap(true);
        Host.LevelInput.Swap(s[0], s[1], s[2], s[3]); // the attempt is begun
        EngineHost.RunSeconds(4);
        M_GameData.AddPlayerGold(80 * 31 - M_GameData.GetPlayerGold());
        for (int revive = 0; revive < M_Functions.MaxReviveTime; revive++)
        {
            while (lm.getSteps() > 0)
                lm.moveOnce();
            EngineHost.RunSeconds(2);
            Assert.True(lm.isGameOver);
            int price = 80 << revive;
            Assert.Equal(price.ToString(), EngineHost.FindPath("BuyMoves(Clone)/Scaler/Scaler/Background_Level/PlayOn/GoldBar/Text_Count").GetComponent<Text>().text);
            int gold = M_GameData.GetPlayerGold();
            EngineHost.Click(EngineHost.FindPath("BuyMoves(Clone)/Scaler/Scaler/Background_Level/PlayOn"));
            EngineHost.RunSeconds(1);
            Assert.Equal(gold - price, M_GameData.GetPlayerGold());
            Assert.Equal(5, lm.getSteps());
            Assert.Equal("5", LevelPlayTests.HeadText("StepOrTime/Step_Text"));
            Assert.Equal(M_GameState.playing, M_GamePlay.Instance.m_gameState);
            Assert.Equal(hearts, M_GameData.getHeart());
        }
        Assert.Equal(0, M_GameData.GetPlayerGold());
        while (lm.getSteps() > 0)
            lm.moveOnce();
        EngineHost.RunSeconds(2);
        Assert.Null(GameObject.Find("BuyMoves(Clone)"));
        Assert.NotNull(GameObject.Find("PopupCanvas_Fail(Clone)"));
        Assert.Equal(hearts - 1, M_GameData.getHeart());
    }
}
