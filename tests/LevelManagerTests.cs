using UnityEngine;
using Xunit;

/// <summary>LevelManager: the level files it reads.</summary>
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
}
