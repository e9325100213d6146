/*
 * Checks the save-data rules of M_GameData as they are kept in PlayerPrefs, with most tests
 * starting from a fresh world. Hearts, map sizes, unlocks, tools, the wheel's cost and the text
 * helpers are each exercised through their public getters and setters. Time passing is simulated
 * by MoveBack, which rewrites a stored Unix-seconds stamp before the code that reads it runs.
 */
using System;
using UnityEngine;
using Xunit;

// The save-data rules, through M_GameData over PlayerPrefs in a fresh folder.
public class M_GameDataTests
{
	static void FreshSave()
	{
		HostHarness.NewWorld();
	}

	// Moves a saved Unix-seconds time stamp back, as if that much time had passed.
	static void MoveBack(string key, long seconds)
	{
		// A missing key reads as 0. For example, a stamp of 5000 moved back 3700 seconds becomes
		// 1300.
		PlayerPrefs.SetString(key, (long.Parse(PlayerPrefs.GetString(key, "0")) - seconds).ToString());
	}

	static void WinLastLevel()
	{
		// Winning the current last level moves progress on by one, as the later tests rely on.
		M_GameData.SetLevelEnd(M_GameData.getLastLevel(), false);
	}

	[Fact]
	public void AHeartIsSpentOnlyForABegunLevelThatIsLostOrLeft()
	{
		FreshSave();
		Assert.Equal(5, M_GameData.getHeart());

		// Without setHeartUse, a loss costs nothing.
		M_GameData.SetLevelEnd(1, true);             // lost before the first swap
		Assert.Equal(5, M_GameData.getHeart());

		M_GameData.setHeartUse(true);                // first swap, then lost
		M_GameData.SetLevelEnd(1, true);
		M_GameData.UpdateHeart();
		Assert.Equal(4, M_GameData.getHeart());

		M_GameData.setHeartUse(true);                // won
		M_GameData.SetLevelEnd(1, false);
		M_GameData.UpdateHeart();
		Assert.Equal(4, M_GameData.getHeart());

		// With no SetLevelEnd call, UpdateHeart alone spends the heart of a level that was begun
		// and then left.
		M_GameData.setHeartUse(true);                // left the level, back on the map
		M_GameData.UpdateHeart();
		Assert.Equal(3, M_GameData.getHeart());
	}

	[Fact]
	public void HeartsComeBackOneEveryHalfHourUpToFive()
	{
		FreshSave();
		for (int i = 0; i < 3; i++)
		{
			M_GameData.setHeartUse(true);
			M_GameData.SetLevelEnd(1, true);
		}
		// Three losses take the hearts from 5 to 2 and start a half-hour timer. The range allows
		// for the seconds the test itself takes.
		Assert.Equal(2, M_GameData.getHeart());
		Assert.InRange(M_GameData.getTimer(), 1795, 1800);

		// Moving back 3700 seconds covers two half hours, so the hearts go from 2 to 4, and the
		// 100 seconds over leave 1700 on the timer.
		MoveBack(M_Functions.TimeStamp, 2 * 1800 + 100);
		M_GameData.UpdateHeart();
		Assert.Equal(4, M_GameData.getHeart());
		Assert.InRange(M_GameData.getTimer(), 1695, 1700);

		// Ten hours would return many more hearts than needed, but the count stops at 5 and the
		// timer drops to 0.
		MoveBack(M_Functions.TimeStamp, 10 * 3600);
		M_GameData.UpdateHeart();
		Assert.Equal(5, M_GameData.getHeart());
		Assert.Equal(0, M_GameData.getTimer());
	}

	[Fact]
	public void WinningTheLastLevelOpensTheNextOnlyOnce()
	{
		FreshSave();
		Assert.Equal(1, M_GameData.getLastLevel());
		M_GameData.SetLevelEnd(1, false);
		Assert.Equal(2, M_GameData.getLastLevel());
		Assert.True(M_GameData.getIsOpenNewLevel());

		M_GameData.setIsOpenNewLevel(false);
		M_GameData.SetLevelEnd(1, false);            // a replay of an earlier level
		M_GameData.SetLevelEnd(2, true);             // the last level lost
		Assert.Equal(2, M_GameData.getLastLevel());
		Assert.False(M_GameData.getIsOpenNewLevel());
	}

	[Fact]
	public void MapsHoldTenThenTwentyLevelsInOrder()
	{
		FreshSave();
		Assert.Equal(10, M_GameData.ReadMapLevels((M_FightMaps)0).Count);
		var map1 = M_GameData.ReadMapLevels((M_FightMaps)1);
		Assert.Equal(20, map1.Count);
		Assert.Equal(11, ((M_Functions.MapLevelData)map1[0]).LevelIndex);
		// Map 3's last level is 10 + 20 * 3 = 70.
		Assert.Equal(70, ((M_Functions.MapLevelData)M_GameData.ReadMapLevels((M_FightMaps)3)[19]).LevelIndex);
	}

	[Fact]
	public void ToolsAndPreItemsUnlockByProgressAndCountDown()
	{
		FreshSave();
		M_GameData.CheckUnlockTools();
		M_GameData.CheckPreitem();
		Assert.Equal(0, M_GameData.getToolUnlockNum());
		Assert.Equal(0, M_GameData.GetPreItemUnlock());

		// Reaching level 9 unlocks one tool and one pre-item.
		while (M_GameData.getLastLevel() < 9)
			WinLastLevel();
		M_GameData.CheckPreitem();
		Assert.Equal(1, M_GameData.getToolUnlockNum());
		Assert.Equal(1, M_GameData.GetPreItemUnlock());

		int hammers = M_GameData.getToolCount(M_Tool_Type.Hammer);
		Assert.True(hammers > 0);
		// Using one hammer and adding 10 leaves a net gain of 9.
		M_GameData.UseTool(M_Tool_Type.Hammer);
		M_GameData.AddTool(M_Tool_Type.Hammer, 10);
		Assert.Equal(hammers + 9, M_GameData.getToolCount(M_Tool_Type.Hammer));
		// Using a tool with none left keeps the count at 0, not below.
		M_GameData.UseTool(M_Tool_Type.MagicCap);
		Assert.Equal(0, M_GameData.getToolCount(M_Tool_Type.MagicCap));

		// The three paints are read back at index 3, so using one leaves 2.
		M_GameData.AddPreItem((int)M_PreItem_Type.Add_Paint, 3);
		M_GameData.UsePreItem(3);
		Assert.Equal(2, M_GameData.GetPreItem(3));
		M_GameData.UsePreItem(1);
		Assert.Equal(0, M_GameData.GetPreItem(1));
	}

	[Fact]
	public void TheWheelIsFreeAfterNoonThenCostsMoreEachSpin()
	{
		FreshSave();
		Assert.Equal(0, M_GameData.GetTurnRewardCosts());
		M_GameData.AddTurnRewardCosts();
		int first = M_GameData.GetTurnRewardCosts();
		Assert.True(first > 0);
		M_GameData.AddTurnRewardCosts();
		Assert.True(M_GameData.GetTurnRewardCosts() > first);

		// Moving the stamp back 25 hours resets the spin cost to free.
		MoveBack("March3_TurnRewardTime", 25 * 3600);
		Assert.Equal(0, M_GameData.GetTurnRewardCosts());
	}

	[Fact]
	public void Commafy_PadsEachLowerGroupToThreeDigits()
	{
		Assert.Equal("1,000,000", M_Functions.commafy(1000000));
		// Lower groups keep their leading zeros, as the 067 shows.
		Assert.Equal("12,345,067", M_Functions.commafy(12345067));
	}

	[Fact]
	public void TextHelpers_KeepStoredTextWithNullDefault_AndEncodeEmoji()
	{
		FreshSave();
		Assert.Equal("abc", new object[] { "abc" }.getVal<string>(0, null));
		GameObject go = new GameObject("data");
		go.setUserdata("abc");
		Assert.Equal("abc", go.getUserdata<string>(null));
		// Each character becomes its Unicode code point, joined with hyphens: A is 65 and U+1F600
		// is 128512. Number2Chinese reverses this.
		Assert.Equal("65-128512", M_Functions.Chinese2Number("A\U0001F600"));
		Assert.Equal("A\U0001F600", M_Functions.Number2Chinese("65-128512"));
	}
}
