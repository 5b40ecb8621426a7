/*
 * Keeps one account object alive across scene loads, loads the saved game data from PlayerPrefs
 * when it wakes, and writes it back after every coin or mission change. The data is stored as a
 * byte array, Base64 encoded into one PlayerPrefs string, and unreadable data is replaced by new
 * data. Daily missions are rebuilt from a fixed table whenever the local date changes. Play Games
 * calls do anything only after Login has signed in with the GPGS account; otherwise they return at
 * once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// The account: sign-in, the saved game data, coins, daily missions, and the achievements and
/// leaderboards of Play Games. One object, kept across scene loads.
/// </summary>
public class Account_Manager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last object to wake owns this reference.
	/// </summary>
	public static Account_Manager instance = null;

	/// <summary>
	/// Null only until Awake runs LoadGameData, which always leaves an object here.
	/// </summary>
	public Account_GameData gameData = null;
	public AccountType loginedAccountType = AccountType.AccountType_Local;
	public bool isLogined = false;
	/// <summary>
	/// Keyed by achievement Id and filled by LoadAchievment.
	/// </summary>
	public Dictionary<string, Achievement> dic_Achievement = new Dictionary<string, Achievement>();

	const string GAMEDATA_KEY = "GameData";

	/// <summary>
	/// The daily missions: one per type, with its text, target count and reward coin.
	/// </summary>
	static readonly Account_Mission[] dailyMissionTable = new Account_Mission[]
	{
		new Account_Mission { missionType = MissionType.Shotderby_SinglePlay, displayeStr = "Play Shot Derby 3 times", rewardCount = 3, rewardCoin = 1000 },
		new Account_Mission { missionType = MissionType.Shotderby_MultiPlay, displayeStr = "Play online Shot Derby 2 times", rewardCount = 2, rewardCoin = 2000 },
		new Account_Mission { missionType = MissionType.Shotderby_MultiWin, displayeStr = "Win online Shot Derby once", rewardCount = 1, rewardCoin = 3000 },
		new Account_Mission { missionType = MissionType.Shotderby_SingleCleanshot, displayeStr = "Make 10 clean shots", rewardCount = 10, rewardCoin = 1000 },
		new Account_Mission { missionType = MissionType.Shotderby_MultiCleanshot, displayeStr = "Make 10 clean shots online", rewardCount = 10, rewardCoin = 2000 },
		new Account_Mission { missionType = MissionType.Shotderby_SingleBankshot, displayeStr = "Make 5 bank shots", rewardCount = 5, rewardCoin = 1500 },
		new Account_Mission { missionType = MissionType.Shotderby_MultiBankshot, displayeStr = "Make 5 bank shots online", rewardCount = 5, rewardCoin = 2500 },
		new Account_Mission { missionType = MissionType.Shotderby_SingleFeverTime, displayeStr = "Reach fever time", rewardCount = 1, rewardCoin = 1500 },
		new Account_Mission { missionType = MissionType.Shotderby_MultiFeverTime, displayeStr = "Reach fever time online", rewardCount = 1, rewardCoin = 2500 },
	};

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		// Activated here, before Login can call Authenticate.
		PlayGamesPlatform.Activate();
		LoadGameData();
	}

	#region game data
	void LoadGameData()
	{
		gameData = null;
		string saved = PlayerPrefs.GetString(GAMEDATA_KEY, string.Empty);
		if(string.IsNullOrEmpty(saved) == false)
		{
			try
			{
				using(MemoryStream ms = new MemoryStream(Convert.FromBase64String(saved)))
				{
					// The "as" cast yields null when the stored object is not Account_GameData,
					// and that case falls through to fresh data below.
					gameData = new BinaryFormatter().Deserialize(ms) as Account_GameData;
				}
			}
			catch(Exception e)
			{
				// Bad Base64 or a broken stream lands here. gameData stays null and is replaced
				// below, so the saved progress is dropped without notice.
				Debug.Log("LoadGameData failed : " + e.Message);
			}
		}
		if(gameData == null)
		{
			gameData = new Account_GameData();
		}
		// This may rebuild the missions and save straight away, even on the first start.
		Check_DailyMission();
	}

	public void SaveGameData(Action<bool> callback)
	{
		// LoadGameData reads these bytes back with BinaryFormatter, so both sides must use the
		// same encoding.
		byte[] data = NetworkHandler_Shotderby.ObjectToByteArray(gameData);
		PlayerPrefs.SetString(GAMEDATA_KEY, Convert.ToBase64String(data));
		PlayerPrefs.Save();
		// The callback always gets true; nothing here reports a failed write.
		if(callback != null)
		{
			callback(true);
		}
	}

	public void IncrementCoin(int coin)
	{
		// The amount is added as given, so a negative value spends coins. Each change is saved at
		// once.
		gameData.coin += coin;
		SaveGameData(null);
	}

	public int Get_CurCoin()
	{
		return gameData.coin;
	}
	#endregion

	#region daily mission
	/// <summary>
	/// Makes the daily missions anew when the saved ones are of another day.
	/// </summary>
	void Check_DailyMission()
	{
		// The local date as text. Missions roll over at local midnight, and the dates are compared
		// as exact strings.
		string today = DateTime.Now.ToString("yyyy-MM-dd");
		if(gameData.dailyMissionDay == today)
			return;

		gameData.dailyMissionDay = today;
		// Each row is copied into a new object so that progress never writes into the static
		// table. The copies start with curCount 0 and isReward false, so the previous day's
		// progress and unclaimed rewards are lost.
		gameData.dailyMissionList = new List<Account_Mission>();
		for(int i=0; i<dailyMissionTable.Length; ++i)
		{
			Account_Mission row = dailyMissionTable[i];
			gameData.dailyMissionList.Add(new Account_Mission { missionType = row.missionType, displayeStr = row.displayeStr, rewardCount = row.rewardCount, rewardCoin = row.rewardCoin });
		}
		SaveGameData(null);
	}

	public void IncreamentDailyMission(MissionType missionType)
	{
		// The date is checked first so that a count made after midnight goes into the new day's
		// list.
		Check_DailyMission();
		Account_Mission mission = gameData.dailyMissionList.Find(x => x.missionType == missionType);
		// Counts stop at rewardCount. Shotderby_SinglePlay has a rewardCount of 3, so a fourth
		// play returns here without saving. A type with no row returns here too.
		if(mission == null || mission.curCount >= mission.rewardCount)
			return;

		mission.curCount++;
		SaveGameData(null);
	}
	#endregion

	#region login
	public void Login(AccountType accountType, Action<bool> callback)
	{
		// A local sign-in always succeeds at once.
		if(accountType == AccountType.AccountType_Local)
		{
			loginedAccountType = AccountType.AccountType_Local;
			isLogined = true;
			callback(true);
			return;
		}

		PlayGamesPlatform.Instance.Authenticate(delegate(bool success)
		{
			if(success)
			{
				loginedAccountType = AccountType.AccountType_GPGS;
				isLogined = true;
			}
			// On failure, the earlier account type and isLogined stay as they were.
			callback(success);
		});
	}

	bool IsLogined_GPGS()
	{
		// Every Play Games call below is gated on this check.
		return isLogined && loginedAccountType == AccountType.AccountType_GPGS;
	}
	#endregion

	#region achievement, leaderboard
	public void ReportScore_Shotderby(int score, string leaderboardID)
	{
		if(IsLogined_GPGS() == false)
			return;
		PlayGamesPlatform.Instance.SubmitScore(score, leaderboardID, null);
	}

	public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
	{
		// When the account is not signed in to Play Games, the callback is never invoked.
		if(IsLogined_GPGS() == false)
			return;
		PlayGamesPlatform.Instance.IncrementAchievement(achievementID, steps, callback);
	}

	public void UnlockAchievement(string achievementID, int steps, Action<bool> callback = null)
	{
		if(IsLogined_GPGS() == false)
			return;
		PlayGamesPlatform.Instance.UnlockAchievement(achievementID, callback);
	}

	/// <summary>
	/// Fills dic_Achievement before it returns.
	/// </summary>
	public void LoadAchievment()
	{
		if(IsLogined_GPGS() == false)
			return;
		PlayGamesPlatform.Instance.LoadAchievements(delegate(Achievement[] achievements)
		{
			// A fresh dictionary is built in the callback and swapped in whole. If an Id appears
			// twice, the last entry is kept.
			dic_Achievement = new Dictionary<string, Achievement>();
			for(int i=0; i<achievements.Length; ++i)
			{
				dic_Achievement[achievements[i].Id] = achievements[i];
			}
		});
	}

	public void ShowLeaderboardUI()
	{
		if(IsLogined_GPGS() == false)
			return;
		PlayGamesPlatform.Instance.ShowLeaderboardUI();
	}

	public void ShowAchievementsUI()
	{
		if(IsLogined_GPGS() == false)
			return;
		PlayGamesPlatform.Instance.ShowAchievementsUI();
	}
	#endregion
}
