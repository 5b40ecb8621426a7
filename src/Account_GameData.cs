using System.Collections.Generic;

/// <summary>
/// The player's saved data. Account_Manager keeps it in PlayerPrefs.
/// </summary>
[System.Serializable]
public class Account_GameData
{
	public int coin = 0;
	public StateDictionary.LeagueType curLeague = StateDictionary.LeagueType.LeagueType_Village;
	public int curRound = 0;
	public StateDictionary.TeamName myTeamID = StateDictionary.TeamName.TeamName_None;
	public bool tutorialComplete = false;
	public int shotderbySingleBestScore = 0;
	public int shotderbyMultiWinPoint = 0;

	/// <summary>
	/// The day (yyyy-MM-dd) the daily missions were made for.
	/// </summary>
	public string dailyMissionDay = string.Empty;
	public List<Account_Mission> dailyMissionList = new List<Account_Mission>();
	/// <summary>
	/// Games and achievements whose coins were already paid.
	/// </summary>
	public List<string> getCoinList = new List<string>();
}

/// <summary>
/// One daily mission: counted up to rewardCount, then its coins can be taken once.
/// </summary>
[System.Serializable]
public class Account_Mission
{
	public MissionType missionType;
	public string displayeStr = string.Empty;
	public int curCount = 0;
	public int rewardCount = 1;
	public int rewardCoin = 0;
	public bool isReward = false;
}
