using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The game's save data and the rules on it, kept in PlayerPrefs under the key names of
/// M_Functions. Times are Unix seconds (M_Functions.GetTimeStampToInt64), stored as text.
/// The static fields only live for the session and survive scene loads.
/// </summary>
public static class M_GameData
{
	public class MessageInfo
	{
		public string Type;
		public string Message;
		public string ReQuestID;
		public string FBID;
		public string Name;
	}

	//Session flags
	public static bool isChallengeMod = false;
	public static bool isModGrow = false;
	public static bool IsfirstSpecialOfferShow = true;
	public static bool[] m_PreItemUse = new bool[4];
	static int LoadingIndex = M_Functions.RandomLoading;

	//Hearts: at most 5, one comes back every 30 minutes
	const int MaxHeart = 5;
	const int HeartRecoverTime = 30 * 60;
	const string UnlimitedLivesEnd = "March3_UnlimitedLivesEnd";

	//Progress gates: the level that must be reached to unlock each tool (in the level menu's
	//order, whose guides end on levels 9, 18, 21, 25, 32) and each pre-level item slot.
	static readonly int[] ToolUnlockLevels = { 9, 18, 21, 25, 32 };
	static readonly M_Tool_Type[] ToolUnlockOrder = { M_Tool_Type.Hammer, M_Tool_Type.ExchangeItems, M_Tool_Type.FlyBroom, M_Tool_Type.ResetAllItems, M_Tool_Type.MagicCap };
	const int ToolsGivenOnUnlock = 3;
	static readonly int[] PreItemUnlockLevels = { 6, 13, 21, 29 };
	const string PreItemCount = "March3_PreItem";
	const string PreItemUnlock = "March3_PreItemUnlock";

	//Gold a new player starts with
	const int StartGold = 500;

	//Lucky wheel: 8 slots, 10 reward types, the cost rises by 50 a spin and is free again after each local noon
	const int TurnSlots = 8;
	const int TurnRewardTypes = 10;
	const int TurnCostStep = 50;
	const string TurnRewardCosts = "March3_TurnRewardCosts";
	const string TurnRewardTime = "March3_TurnRewardTime";
	const string TurnReward = "March3_TurnReward";
	const string TurnRareRewardPos = "March3_TurnRareRewardPos";

	//Special offer
	const int SpecialOfferTime = 24 * 3600;
	const string SpecialOfferEnd = "March3_SpecialOfferEnd";

	const string IsPlayAds = "March3_IsPlayAds";
	const string RewardAdsTime = "March3_RewardAdsTime";
	const string PackInMap = "March3_PackInMap";
	const string Message = "March3_Message";

	//Helpers that unlock the next map
	const int MapUnlockHelperCount = 3;

	//Map markers config: Resources/MapLevels.txt
	const string MapLevelsFile = "MapLevels";

	static long Now()
	{
		return M_Functions.GetTimeStampToInt64();
	}

	static long GetTime(string key)
	{
		return long.Parse(PlayerPrefs.GetString(key, "0"));
	}

	static void SetTime(string key, long time)
	{
		PlayerPrefs.SetString(key, time.ToString());
	}

	static bool GetBool(string key, bool defaultValue)
	{
		return M_Functions.IntToBool(PlayerPrefs.GetInt(key, M_Functions.BoolToInt(defaultValue)));
	}

	static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, M_Functions.BoolToInt(value));
	}

	#region Level progress
	public static int getLastLevel()
	{
		return PlayerPrefs.GetInt(M_Functions.LastLevel, 1);
	}

	public static int getMapLevel()
	{
		return PlayerPrefs.GetInt(M_Functions.MapLevel, 1);
	}

	public static void setMapLevel(int level)
	{
		PlayerPrefs.SetInt(M_Functions.MapLevel, level);
	}

	public static void setMapLevel_Next(int level)
	{
		if (level < M_Functions.MaxLevel)
		{
			setMapLevel(level + 1);
		}
	}

	/// <summary>
	/// A level never marked yet is locked (_N); it is a boss marker when its level file says
	/// "GM 3" (Beat the Puppet).
	/// </summary>
	public static M_LevelState getLevelState(int level)
	{
		int state = PlayerPrefs.GetInt(M_Functions.LevelState + level, -1);
		if (state < 0)
		{
			// The first level is open from the start; every other level waits for the win before it.
			if (level == 1)
			{
				return isBossLevel(level) ? M_LevelState.BOSS_P : M_LevelState.NORMAL_P;
			}
			return isBossLevel(level) ? M_LevelState.BOSS_N : M_LevelState.NORMAL_N;
		}
		return (M_LevelState)state;
	}

	public static void setLevelState(int level, M_LevelState state)
	{
		PlayerPrefs.SetInt(M_Functions.LevelState + level, (int)state);
	}

	static bool isBossLevel(int level)
	{
		TextAsset file = Resources.Load("Maps/" + level) as TextAsset;
		if (file == null)
		{
			return false;
		}
		string[] lines = file.text.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < lines.Length; i++)
		{
			if (lines[i].StartsWith("GM"))
			{
				string[] temp = lines[i].Replace("GM", string.Empty).Trim().Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				if (temp.Length > 0 && int.Parse(temp[0].Trim()) == 3)
				{
					return true;
				}
			}
		}
		return false;
	}

	public static int getLevelStar(int level)
	{
		return PlayerPrefs.GetInt(M_Functions.Level + level, 0);
	}

	public static void setLevelStar(int level, int star)
	{
		PlayerPrefs.SetInt(M_Functions.Level + level, star);
	}

	/// <summary>
	/// Keeps the best score of the level.
	/// </summary>
	public static void SetLevelScore(int level, int score)
	{
		if (score > PlayerPrefs.GetInt(M_Functions.LevelScore + level, 0))
		{
			PlayerPrefs.SetInt(M_Functions.LevelScore + level, score);
		}
	}

	/// <summary>
	/// The end of a level. A lost level that was begun costs its heart. Winning the last level
	/// reached opens the next one (up to MaxLevel + 1, "all done") for the map to show, and
	/// unlocks the tools that level reaches.
	/// </summary>
	public static void SetLevelEnd(int level, bool isFail)
	{
		if (isFail)
		{
			chargeHeartUse();
		}
		else
		{
			setHeartUse(false);
			if (level == getLastLevel() && level <= M_Functions.MaxLevel)
			{
				PlayerPrefs.SetInt(M_Functions.LastLevel, level + 1);
				setIsOpenNewLevel(true);
				CheckUnlockTools();
			}
		}
	}

	public static bool getIsOpenNewLevel()
	{
		return GetBool(M_Functions.IsOpenNewLevel, false);
	}

	public static void setIsOpenNewLevel(bool value)
	{
		SetBool(M_Functions.IsOpenNewLevel, value);
	}

	public static bool getTurnNextLevel()
	{
		return GetBool(M_Functions.IsTrunNextLevel, false);
	}

	public static void setTurnNextLevel(bool value)
	{
		SetBool(M_Functions.IsTrunNextLevel, value);
	}

	public static int getMapIndex()
	{
		return PlayerPrefs.GetInt(M_Functions.MapIndex, 0);
	}

	public static void setMapIndex(int index)
	{
		PlayerPrefs.SetInt(M_Functions.MapIndex, index);
	}

	public static int getPreLevelInMap(int mapIndex)
	{
		return PlayerPrefs.GetInt(M_Functions.PreLevelInMap + mapIndex, 0);
	}

	/// <summary>The given map starts after the previous map's start plus the count passed in (the
	/// previous map's level count): map 1 after 10, map 2 after 30.</summary>
	public static void setPreLevelInMap(int mapIndex, int level)
	{
		PlayerPrefs.SetInt(M_Functions.PreLevelInMap + mapIndex, getPreLevelInMap(mapIndex - 1) + level);
	}

	/// <summary>
	/// The level markers of one map from Resources/MapLevels.txt, in level order. One line per
	/// level: "map/level/x/y" (map index from 0, level number from 1, the marker's local position
	/// on the map).
	/// </summary>
	public static ArrayList ReadMapLevels(M_FightMaps map)
	{
		ArrayList levels = new ArrayList();
		TextAsset file = Resources.Load(MapLevelsFile) as TextAsset;
		string[] lines = file.text.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < lines.Length; i++)
		{
			string[] temp = lines[i].Trim().Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
			if (temp.Length < 4 || int.Parse(temp[0].Trim()) != (int)map)
			{
				continue;
			}
			M_Functions.MapLevelData data = new M_Functions.MapLevelData();
			data.MapName = map.ToString();
			data.MapIndex = map;
			data.LevelIndex = int.Parse(temp[1].Trim());
			data.LevelPos = new Vector2(float.Parse(temp[2].Trim()), float.Parse(temp[3].Trim()));
			int n = 0;
			while (n < levels.Count && ((M_Functions.MapLevelData)levels[n]).LevelIndex < data.LevelIndex)
			{
				n++;
			}
			levels.Insert(n, data);
		}
		return levels;
	}

	public static M_Functions.WinnerInfo getWinnerInfo(int level)
	{
		M_Functions.WinnerInfo info = new M_Functions.WinnerInfo();
		info.Name = PlayerPrefs.GetString(M_Functions.WinnerName + level, M_Functions.DefaultUserName);
		info.score = PlayerPrefs.GetInt(M_Functions.WinnerScore + level, 0);
		info.WinnerFBID = PlayerPrefs.GetString(M_Functions.WinnerFBID + level, string.Empty);
		info.Time = PlayerPrefs.GetString(M_Functions.WinnerTime + level, string.Empty);
		info.College = (M_CollegeName)PlayerPrefs.GetInt(M_Functions.WinnerCollege + level, 0);
		return info;
	}

	public static int GetLoadingIndex()
	{
		return LoadingIndex;
	}

	public static void SetLoadingIndex(int index)
	{
		LoadingIndex = index;
	}
	#endregion

	#region Hearts
	/// <summary>
	/// Hearts that are left; with unlimited lives all of them.
	/// </summary>
	public static int getHeart()
	{
		if (IsLifeUnlimited())
		{
			return MaxHeart;
		}
		return PlayerPrefs.GetInt(M_Functions.HeartLeft, MaxHeart);
	}

	public static void setHeart(int heart)
	{
		UpdateHeart();
		saveHeart(heart);
	}

	public static void AddHeart()
	{
		UpdateHeart();
		saveHeart(PlayerPrefs.GetInt(M_Functions.HeartLeft, MaxHeart) + 1);
	}

	/// <summary>
	/// Saves the count (0..5). The 30-minute cycle starts when the count drops below full.
	/// </summary>
	static void saveHeart(int heart)
	{
		heart = Math.Max(0, Math.Min(MaxHeart, heart));
		if (heart < MaxHeart && PlayerPrefs.GetInt(M_Functions.HeartLeft, MaxHeart) >= MaxHeart)
		{
			SetTime(M_Functions.TimeStamp, Now());
		}
		PlayerPrefs.SetInt(M_Functions.HeartLeft, heart);
	}

	/// <summary>
	/// Charges the heart of a level that was begun and then left, and adds the hearts that came
	/// back since the saved time stamp (one per 30 minutes).
	/// </summary>
	public static void UpdateHeart()
	{
		chargeHeartUse();
		int heart = PlayerPrefs.GetInt(M_Functions.HeartLeft, MaxHeart);
		if (heart >= MaxHeart)
		{
			return;
		}
		long stamp = GetTime(M_Functions.TimeStamp);
		long now = Now();
		if (stamp > now)
		{
			stamp = now;
		}
		long back = (now - stamp) / HeartRecoverTime;
		if (back > 0)
		{
			heart = (int)Math.Min(MaxHeart, heart + back);
			stamp += back * HeartRecoverTime;
			PlayerPrefs.SetInt(M_Functions.HeartLeft, heart);
		}
		SetTime(M_Functions.TimeStamp, stamp);
	}

	/// <summary>
	/// Seconds until the next heart comes back; 0 when full.
	/// </summary>
	public static float getTimer()
	{
		if (PlayerPrefs.GetInt(M_Functions.HeartLeft, MaxHeart) >= MaxHeart)
		{
			return 0;
		}
		long left = GetTime(M_Functions.TimeStamp) + HeartRecoverTime - Now();
		return Math.Max(0, Math.Min(HeartRecoverTime, left));
	}

	/// <summary>
	/// Set on the first swap of a level: the attempt costs a heart unless the level is won.
	/// </summary>
	public static void setHeartUse(bool used)
	{
		SetBool(M_Functions.HeartUse, used);
	}

	static void chargeHeartUse()
	{
		if (!GetBool(M_Functions.HeartUse, false))
		{
			return;
		}
		setHeartUse(false);
		if (IsLifeUnlimited())
		{
			return;
		}
		saveHeart(PlayerPrefs.GetInt(M_Functions.HeartLeft, MaxHeart) - 1);
	}

	public static bool IsLifeUnlimited()
	{
		return GetLifeUnlimitedTimeLeft() > 0;
	}

	public static string GetLifeUnlimitedTime()
	{
		return M_Functions.IntToTimeType_Hour(GetLifeUnlimitedTimeLeft());
	}

	public static int GetLifeUnlimitedTimeLeft()
	{
		long left = GetTime(UnlimitedLivesEnd) - Now();
		return left > 0 ? (int)left : 0;
	}

	/// <summary>
	/// Unlimited lives for the given seconds from now, added to any time still left.
	/// </summary>
	public static void SetUnlimitedLivesTimeStamp(int seconds)
	{
		SetTime(UnlimitedLivesEnd, Now() + GetLifeUnlimitedTimeLeft() + seconds);
	}
	#endregion

	#region Gold, tools and pre-level items
	public static int GetPlayerGold()
	{
		return PlayerPrefs.GetInt(M_Functions.PlayerGold, StartGold);
	}

	public static void AddPlayerGold(int gold)
	{
		PlayerPrefs.SetInt(M_Functions.PlayerGold, GetPlayerGold() + gold);
	}

	public static int getToolCount(M_Tool_Type type)
	{
		return PlayerPrefs.GetInt(M_Functions.Tools_Count + (int)type, 0);
	}

	public static void AddTool(M_Tool_Type type, int count)
	{
		PlayerPrefs.SetInt(M_Functions.Tools_Count + (int)type, getToolCount(type) + count);
	}

	public static void UseTool(M_Tool_Type type)
	{
		if (getToolCount(type) > 0)
		{
			AddTool(type, -1);
		}
	}

	public static int getToolUnlockNum()
	{
		return PlayerPrefs.GetInt(M_Functions.Tools_UnclockNum, 0);
	}

	/// <summary>
	/// Unlocks the tools the last level reached has come to; each new tool comes with 3 to try.
	/// </summary>
	public static void CheckUnlockTools()
	{
		int unlocked = getToolUnlockNum();
		while (unlocked < ToolUnlockLevels.Length && getLastLevel() >= ToolUnlockLevels[unlocked])
		{
			AddTool(ToolUnlockOrder[unlocked], ToolsGivenOnUnlock);
			unlocked++;
		}
		PlayerPrefs.SetInt(M_Functions.Tools_UnclockNum, unlocked);
	}

	/// <summary>
	/// Pre-level items, index 1..4 (M_PreItem_Type).
	/// </summary>
	public static int GetPreItem(int index)
	{
		return PlayerPrefs.GetInt(PreItemCount + index, 0);
	}

	public static void AddPreItem(int index, int count)
	{
		PlayerPrefs.SetInt(PreItemCount + index, GetPreItem(index) + count);
	}

	public static void UsePreItem(int index)
	{
		if (GetPreItem(index) > 0)
		{
			AddPreItem(index, -1);
		}
	}

	public static int GetPreItemUnlock()
	{
		return PlayerPrefs.GetInt(PreItemUnlock, 0);
	}

	public static void CheckPreitem()
	{
		int unlocked = GetPreItemUnlock();
		while (unlocked < PreItemUnlockLevels.Length && getLastLevel() >= PreItemUnlockLevels[unlocked])
		{
			unlocked++;
		}
		PlayerPrefs.SetInt(PreItemUnlock, unlocked);
	}
	#endregion

	#region Maps and helpers
	/// <summary>
	/// Number of unlocked maps: map i is open when i is below it.
	/// </summary>
	public static int GetLockMap()
	{
		return PlayerPrefs.GetInt(M_Functions.LockMap, 1);
	}

	public static void SetLockMap(int map)
	{
		PlayerPrefs.SetInt(M_Functions.LockMap, map);
	}

	public static void UnlockMap()
	{
		if (GetLockMap() <= M_Functions.MaxMapIndex)
		{
			SetLockMap(GetLockMap() + 1);
		}
	}

	public static int GetMapUnlockHelperCount()
	{
		return MapUnlockHelperCount;
	}

	/// <summary>
	/// Helpers got so far towards unlocking the next map.
	/// </summary>
	public static int GetHelper()
	{
		int count = 0;
		for (int i = 0; i < MapUnlockHelperCount; i++)
		{
			if (GetMapUnlockInfo(i).isGetHelp)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// The helper slots belong to the map being unlocked (the current LockMap), so every map starts
	/// with empty slots.
	/// </summary>
	static string helperKey(int index)
	{
		return M_Functions.HelperInLevel + GetLockMap() + "_" + index;
	}

	public static M_MapUnlockHelperInfo GetMapUnlockInfo(int index)
	{
		string key = helperKey(index);
		M_MapUnlockHelperInfo info = new M_MapUnlockHelperInfo();
		info.isGetHelp = GetBool(key + "_GetHelp", false);
		info.isBought = GetBool(key + "_Bought", false);
		info.HelperFBID = PlayerPrefs.GetString(key + "_FBID", string.Empty);
		info.HelperName = PlayerPrefs.GetString(key + "_Name", string.Empty);
		return info;
	}

	/// <summary>
	/// Puts the helper into the first empty slot; with all slots taken it is not kept.
	/// </summary>
	public static void SetMapUnlockInfo(M_MapUnlockHelperInfo info)
	{
		for (int i = 0; i < MapUnlockHelperCount; i++)
		{
			if (!GetMapUnlockInfo(i).isGetHelp)
			{
				string key = helperKey(i);
				SetBool(key + "_GetHelp", info.isGetHelp);
				SetBool(key + "_Bought", info.isBought);
				PlayerPrefs.SetString(key + "_FBID", info.HelperFBID == null ? string.Empty : info.HelperFBID);
				PlayerPrefs.SetString(key + "_Name", info.HelperName == null ? string.Empty : info.HelperName);
				return;
			}
		}
	}

	/// <summary>
	/// True while the map's pack has not been obtained.
	/// </summary>
	public static bool GetPackInMap(M_VungleAds pack)
	{
		return !GetBool(PackInMap + (int)pack, false);
	}

	public static void SetPackInMapObtained(M_VungleAds pack)
	{
		SetBool(PackInMap + (int)pack, true);
	}
	#endregion

	#region Messages, account
	/// <summary>
	/// Removes the message with the same request id from the saved list (MessageCount entries).
	/// </summary>
	public static void DeleteMessage(MessageInfo message)
	{
		int count = PlayerPrefs.GetInt(M_Functions.MessageCount, 0);
		int found = -1;
		for (int i = 0; i < count && found < 0; i++)
		{
			if (PlayerPrefs.GetString(Message + i + "_ReQuestID", string.Empty) == message.ReQuestID)
			{
				found = i;
			}
		}
		if (found < 0)
		{
			return;
		}
		string[] fields = { "_Type", "_Message", "_ReQuestID", "_FBID", "_Name" };
		for (int i = found; i < count - 1; i++)
		{
			foreach (string field in fields)
			{
				PlayerPrefs.SetString(Message + i + field, PlayerPrefs.GetString(Message + (i + 1) + field, string.Empty));
			}
		}
		PlayerPrefs.SetInt(M_Functions.MessageCount, count - 1);
	}

	public static string GetFBID()
	{
		return PlayerPrefs.GetString(M_Functions.FBID, string.Empty);
	}

	public static void SetFBID(string id)
	{
		PlayerPrefs.SetString(M_Functions.FBID, id);
	}

	public static string GetUserName()
	{
		return PlayerPrefs.GetString(M_Functions.UserName, M_Functions.DefaultUserName);
	}

	public static bool GetIsCollegeActive()
	{
		return GetBool(M_Functions.IsCollegeActive, true);
	}
	#endregion

	#region Sound
	public static bool getIsMusicOpen()
	{
		return GetBool(M_Functions.IsMusicOpen, true);
	}

	public static void setIsMusicOpen(bool value)
	{
		SetBool(M_Functions.IsMusicOpen, value);
	}

	public static bool getIsAudioOpen()
	{
		return GetBool(M_Functions.IsAudioOpen, true);
	}

	public static void setIsAudioOpen(bool value)
	{
		SetBool(M_Functions.IsAudioOpen, value);
	}
	#endregion

	#region Ads, special offer, lucky wheel
	/// <summary>
	/// False once NoAds is bought (the purchase callback sets it).
	/// </summary>
	public static bool GetIsPlayAds()
	{
		return GetBool(IsPlayAds, true);
	}

	public static void SetIsPlayAds(bool value)
	{
		SetBool(IsPlayAds, value);
	}

	/// <summary>
	/// Seconds left before the reward video of this kind may be watched again.
	/// </summary>
	public static int GetRewardAdsCDTime(AdsCDType type)
	{
		long last = GetTime(RewardAdsTime + (int)type);
		if (last == 0)
		{
			return 0;
		}
		long left = last + M_Functions.AdsCDTimeInSeconds - Now();
		return left > 0 ? (int)left : 0;
	}

	public static void resetRewardAdsCDTime(AdsCDType type)
	{
		SetTime(RewardAdsTime + (int)type, Now());
	}

	public static bool GetSpecialOffer()
	{
		return GetTime(SpecialOfferEnd) > 0;
	}

	/// <summary>
	/// Time left of the offer as hh:mm:ss; null once it has run out, which ends the offer.
	/// </summary>
	public static string GetSpecialOfferTime()
	{
		long end = GetTime(SpecialOfferEnd);
		if (end <= 0)
		{
			return null;
		}
		long left = end - Now();
		if (left <= 0)
		{
			CloseSpecialOffer();
			return null;
		}
		return M_Functions.IntToTimeType_Hour((int)left);
	}

	/// <summary>
	/// Starts an offer of 24 hours unless one is running.
	/// </summary>
	public static void OpenSpecialOffer()
	{
		if (GetSpecialOfferTime() == null)
		{
			SetTime(SpecialOfferEnd, Now() + SpecialOfferTime);
		}
	}

	public static void CloseSpecialOffer()
	{
		SetTime(SpecialOfferEnd, 0);
	}

	/// <summary>
	/// Cost of the next spin: free for the first spin after each local noon (a day before the next
	/// noon of M_Functions.GetNextNoonTime, the free-spin notification's time), then 50 more for
	/// each spin.
	/// </summary>
	public static int GetTurnRewardCosts()
	{
		if (GetTime(TurnRewardTime) < Now() + M_Functions.GetNextNoonTime() - 24 * 3600)
		{
			return 0;
		}
		return PlayerPrefs.GetInt(TurnRewardCosts, 0);
	}

	public static void AddTurnRewardCosts()
	{
		PlayerPrefs.SetInt(TurnRewardCosts, GetTurnRewardCosts() + TurnCostStep);
		SetTime(TurnRewardTime, Now());
	}

	/// <summary>
	/// The reward (M_RewardType) on each of the 8 slots; slot 0 holds the rare prize. The wheel is
	/// drawn once from 8 different reward types and kept.
	/// </summary>
	public static int GetTurnReward(int pos)
	{
		if (PlayerPrefs.GetInt(TurnReward + pos, -1) < 0)
		{
			makeTurnTable();
		}
		return PlayerPrefs.GetInt(TurnReward + pos, 0);
	}

	/// <summary>
	/// The slot where the rare prize (slot 0's reward) is drawn.
	/// </summary>
	public static int GetRareRewardPos()
	{
		if (PlayerPrefs.GetInt(TurnRareRewardPos, -1) < 0)
		{
			makeTurnTable();
		}
		return PlayerPrefs.GetInt(TurnRareRewardPos, 0);
	}

	static void makeTurnTable()
	{
		int[] rewards = new int[TurnRewardTypes];
		for (int i = 0; i < TurnRewardTypes; i++)
		{
			rewards[i] = i;
		}
		for (int i = TurnRewardTypes - 1; i > 0; i--)
		{
			int j = M_Functions.RandomInt(i + 1);
			int temp = rewards[i];
			rewards[i] = rewards[j];
			rewards[j] = temp;
		}
		for (int i = 0; i < TurnSlots; i++)
		{
			PlayerPrefs.SetInt(TurnReward + i, rewards[i]);
		}
		PlayerPrefs.SetInt(TurnRareRewardPos, M_Functions.RandomInt(TurnSlots));
	}

	/// <summary>
	/// The slot the wheel stops on: the rare slot has 1 chance in 22, each other slot 3.
	/// </summary>
	public static int GetARandomReward()
	{
		int rarePos = GetRareRewardPos();
		int roll = M_Functions.RandomInt(1 + 3 * (TurnSlots - 1));
		if (roll == 0)
		{
			return rarePos;
		}
		int pos = (roll - 1) / 3;
		if (pos >= rarePos)
		{
			pos++;
		}
		return pos;
	}
	#endregion
}
