/*
 * Drives the game's account, lobby, league, mission, more-coin and sound screens through the
 * TestGame harness and checks what they print, show and save. Each test starts a run with
 * TestGame.Start, with or without a player name. It sends taps and waits with TestGame.Do and
 * reads the printed log with TestGame.Output or the screen listing with Show. Saved state carries
 * across runs: a test changes Data or taps, saves, then starts again with the second argument true
 * to check what the next run keeps. OpenLeagueSelect and OpenMissions build the common starting
 * points.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class AccountTests
{
	/// <summary>
	/// Reads through Account_Manager.instance on every access, so after a test starts the game
	/// again it reaches the data of the current run.
	/// </summary>
	static Account_GameData Data
	{
		get { return Account_Manager.instance.gameData; }
	}

	/// <summary>
	/// The screen as the show command prints it.
	/// </summary>
	static string Show()
	{
		// The first Output call takes whatever earlier steps printed, so the returned text holds
		// only the listing that show writes.
		TestGame.Output();
		TestGame.Do("show");
		return TestGame.Output();
	}

	/// <summary>
	/// Reads the coin label text, not Data.coin; the two can differ while the label is still
	/// updating, as the more-coin test shows.
	/// </summary>
	static string Coin()
	{
		return TestGame.Find<UI_Account>().label_Coin.text;
	}

	/// <summary>
	/// A run whose saved data holds a team, the cleared rounds and the coins, signed in as Ann, on
	/// the league select (Play, then Career).
	/// </summary>
	static void OpenLeagueSelect(int round, int coin)
	{
		// The first run only creates the save; the fields are set on it and written with
		// SaveGameData, and the second Start, with true, loads them.
		TestGame.Start("Ann");
		Data.myTeamID = (StateDictionary.TeamName)1;
		Data.curRound = round;
		Data.coin = coin;
		Account_Manager.instance.SaveGameData(null);
		TestGame.Start("Ann", true);
		// With Ann signed in, Play then Career goes to the league select instead of the need-sign
		// popup that an anonymous run gets.
		TestGame.Do("tap UI_Lobby.ButtonDelegate_Play", "tap UI_Lobby.ButtonDelegate_CareerPlay");
	}

	static void OpenMissions()
	{
		TestGame.Do("tap UI_Account.ButtonDelegate_Achievement", "wait 0.1");
	}

	[Fact]
	public void SplashReportsItselfAndLoadsTheGameAfterHalfASecond()
	{
		TestGame.Start();
		// Captures the time stamp printed with the splash screen report and requires the level
		// load on the next printed line; the stamp must fall between 0.5 and 0.6 seconds.
		Match m = Regex.Match(TestGame.Output(), @"\[\s*([\d.]+)\] GA: Screen Screen_Splash\n.*LoadLevel: 2\. Game");
		Assert.True(m.Success);
		Assert.InRange(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 0.5f, 0.6f);
		Assert.Null(TestGame.Find<UI_Logo>());
	}

	[Fact]
	public void AccountPanelSignsInWithPlayGamesOrFallsBackToALocalAccount()
	{
		// Invariant culture makes the coin label use commas as group separators, which the
		// "1,234,567" check expects.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		TestGame.Start("Ann");
		Data.coin = 1234567;
		Account_Manager.instance.SaveGameData(null);
		TestGame.Start("Ann", true);
		UI_Account account = TestGame.Find<UI_Account>();
		// With the name Ann given, sign-in goes through Play Games, so the sign-in button and the
		// pre-login cover stay hidden.
		Assert.Equal(AccountType.AccountType_GPGS, Account_Manager.instance.loginedAccountType);
		Assert.False(account.black_BeforeLogin.activeSelf);
		Assert.False(account.button_Signin.activeSelf);
		Assert.Equal("1,234,567", Coin());
		TestGame.Do("tap UI_Account.ButtonDelegate_Leaderboard");
		Assert.Contains("Play Games: leaderboards of Ann", TestGame.Output());
		OpenMissions();
		Assert.NotNull(TestGame.Find<UI_Mission>());

		// Starting with no name makes the Play Games sign-in fail; the game still logs in with a
		// local account and offers the sign-in button.
		TestGame.Start();
		account = TestGame.Find<UI_Account>();
		Assert.Contains("sign-in refused", TestGame.Output());
		Assert.True(Account_Manager.instance.isLogined);
		Assert.Equal(AccountType.AccountType_Local, Account_Manager.instance.loginedAccountType);
		Assert.False(account.black_BeforeLogin.activeSelf);
		Assert.True(account.button_Signin.activeSelf);
		// For a local account each of these buttons tries Play Games again and is refused: no
		// leaderboard is printed, no mission popup opens and the cover stays hidden.
		foreach(string button in new[] { "Leaderboard", "Achievement", "Signin" })
		{
			TestGame.Do("tap UI_Account.ButtonDelegate_" + button, "wait 0.1");
			string said = TestGame.Output();
			Assert.Contains("sign-in refused", said);
			Assert.DoesNotContain("leaderboards of", said);
			Assert.Null(TestGame.Find<UI_Mission>());
			Assert.False(account.black_BeforeLogin.activeSelf);
		}
	}

	[Fact]
	public void LobbyOpensItsPopupsAndScreensAndIgnoresEarlyTaps()
	{
		TestGame.Start();
		TestGame.Do("tap UI_Lobby.ButtonDelegate_Play");
		Assert.Contains("PopupSelectPlay/Single", Show());
		TestGame.Do("tap UI_Lobby.ButtonDelegate_Close");
		Assert.DoesNotContain("PopupSelectPlay", Show());

		TestGame.Do("tap UI_Lobby.ButtonDelegate_MyTeam");
		Assert.Contains("PopupCheckCareer/Check", Show());
		TestGame.Do("tap UI_Lobby.ButtonDelegate_CheckCareer", "tap UI_Lobby.ButtonDelegate_Tutorial", "wait 0.1");
		Assert.NotNull(TestGame.Find<UI_MoreCoin>());
		TestGame.Do("tap UI_MoreCoin.ButtonDelegate_Back");

		// Career without Play Games: the need-sign popup, whose button signs in and reloads the game
		TestGame.Do("tap UI_Lobby.ButtonDelegate_Play", "tap UI_Lobby.ButtonDelegate_CareerPlay");
		Assert.Contains("PopupNeedSign/Check", Show());
		TestGame.Do("tap UI_Lobby.ButtonDelegate_NeedSign", "wait 0.1");
		Assert.Contains("sign-in refused", TestGame.Output());
		Assert.False(TestGame.Find<UI_Account>().black_BeforeLogin.activeSelf);
		// From here on the Play Games sign-in succeeds for Ann, so the need-sign button logs in
		// through Play Games and the game level is loaded again.
		Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER", "Ann");
		TestGame.Do("tap UI_Lobby.ButtonDelegate_Play", "tap UI_Lobby.ButtonDelegate_CareerPlay", "tap UI_Lobby.ButtonDelegate_NeedSign", "wait 0.1");
		Assert.Contains("LoadLevel: 2. Game", TestGame.Output());
		Assert.Equal(AccountType.AccountType_GPGS, Account_Manager.instance.loginedAccountType);

		// the reloaded lobby ignores taps in its first half second
		TestGame.Do("tap UI_Lobby.ButtonDelegate_Play", "tap UI_Lobby.ButtonDelegate_Tutorial");
		Assert.DoesNotContain("PopupSelectPlay", Show());
		Assert.Null(TestGame.Find<UI_MoreCoin>());
		// After half a second the same taps work, and the career path reaches the team select,
		// which replaces the lobby.
		TestGame.Do("wait 0.5", "tap UI_Lobby.ButtonDelegate_Play", "tap UI_Lobby.ButtonDelegate_CareerPlay");
		Assert.Contains("GA: PlayMode Career", TestGame.Output());
		Assert.Contains("MyTeamSelect/Text", Show());
		Assert.Null(TestGame.Find<UI_Lobby>());

		TestGame.Start();
		// Single play sets the game mode to SINGLE and opens its own team select.
		TestGame.Do("tap UI_Lobby.ButtonDelegate_Play", "tap UI_Lobby.ButtonDelegate_SinglePlay");
		Assert.Contains("SingleTeamSelect/Text", Show());
		Assert.Equal(StateDictionary.GameModeState.SINGLE, InPlayManager.Instnace.gameMode);
		Assert.Null(TestGame.Find<UI_Lobby>());
	}

	[Fact]
	public void LeagueSelectMovesBetweenLeaguesHidesLockedOnesAndAsksForCoins()
	{
		// Round 7 with 10000 coins opens on the downtown league, which shows an entry fee;
		// championship is still locked at this round.
		OpenLeagueSelect(7, 10000);
		UI_LeagueSelect league = TestGame.Find<UI_LeagueSelect>();
		Assert.Equal("downtown_league", league.sprite_League.spriteName);
		Assert.True(league.sprite_EntryCoin.enabled);
		TestGame.Do("tap UI_LeagueSelect.ButtonDelegate_Right");
		Assert.Equal("championship_league", league.sprite_League.spriteName);
		Assert.False(league.button_Enter.gameObject.activeSelf);
		Assert.True(league.root_Unlock.activeSelf);
		// Two lefts from championship reach village, the first league, where the left arrow is
		// hidden.
		TestGame.Do("tap UI_LeagueSelect.ButtonDelegate_Left", "tap UI_LeagueSelect.ButtonDelegate_Left");
		Assert.Equal("village_league", league.sprite_League.spriteName);
		Assert.False(league.arrow_Left.activeSelf);
		// Entering downtown here shows the coin popup and neither takes coins nor changes the
		// saved league.
		TestGame.Do("tap UI_LeagueSelect.ButtonDelegate_Right", "tap UI_LeagueSelect.ButtonDelegate_Enter");
		Assert.True(league.root_PopupCoin.activeSelf);
		Assert.Equal(10000, Data.coin);
		Assert.Equal(StateDictionary.LeagueType.LeagueType_Village, Data.curLeague);

		// Check closes the popup, and Back leaves the league select for the lobby.
		TestGame.Do("tap UI_LeagueSelect.ButtonDelegate_Check", "tap UI_LeagueSelect.ButtonDelegate_Back");
		Assert.Null(TestGame.Find<UI_LeagueSelect>());
		Assert.NotNull(TestGame.Find<UI_Lobby>());
		Assert.True(TestGame.Find<UI_Account>().button_Leaderboard.activeSelf);
	}

	[Fact]
	public void EnteringAHigherLeagueTakesItsFeeOnce()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Round 12 with 150000 coins opens on the championship league, whose fee of 100000 leaves
		// 50000, shown as 50,000.
		OpenLeagueSelect(12, 150000);
		Assert.Equal("championship_league", TestGame.Find<UI_LeagueSelect>().sprite_League.spriteName);
		TestGame.Do("tap UI_LeagueSelect.ButtonDelegate_Enter");
		Assert.Contains("CoinUse Enter League 100000", TestGame.Output());
		Assert.Equal("50,000", Coin());
		Assert.Contains("CareerTeamSelect/Text", Show());
		Assert.Equal(StateDictionary.LeagueType.LeagueType_Championship, InPlayManager.Instnace.curLeague);

		// the next run: the league is paid for
		TestGame.Start("Ann", true);
		Assert.Equal(StateDictionary.LeagueType.LeagueType_Championship, Data.curLeague);
		TestGame.Do("tap UI_Lobby.ButtonDelegate_Play", "tap UI_Lobby.ButtonDelegate_CareerPlay");
		// The entry coin icon is hidden for the saved league; entering again prints no CoinUse
		// line and keeps 50000.
		Assert.False(TestGame.Find<UI_LeagueSelect>().sprite_EntryCoin.enabled);
		TestGame.Do("tap UI_LeagueSelect.ButtonDelegate_Enter");
		Assert.Equal(50000, Data.coin);
		Assert.Equal(StateDictionary.LeagueType.LeagueType_Championship, InPlayManager.Instnace.curLeague);
		Assert.DoesNotContain("CoinUse", TestGame.Output());
	}

	[Fact]
	public void MissionsListTheDayAndTheAchievementsAndPayAChallengeOnce()
	{
		TestGame.Start("Ann");
		OpenMissions();
		// The daily tab is shown first: row 0 is the Shot Derby count with target 3, and row 8,
		// the last of nine, cannot be collected yet.
		string daily = Show();
		Assert.Contains("Daily/Row0/Desc: label \"Play Shot Derby 3 times\"", daily);
		Assert.Contains("Daily/Row0/Progress: label \"(0/3)\"", daily);
		Assert.Contains("Daily/Row8/Get: button disabled", daily);

		TestGame.Do("tap UI_Mission.ButtonDelegate_Tab");
		string challenge = Show();
		// Row 0 of the challenge tab is already complete at 1/1 for Ann; collecting it pays 1000
		// coins and records its id in getCoinList.
		Assert.Contains("Challenge/Row0/Progress: label \"(1/1)\"", challenge);
		Assert.Contains("Challenge/Row0/Get: button enabled", challenge);
		Assert.Contains("Challenge/Row3/Progress: label \"(0/5)\"", challenge);
		TestGame.Do("tap UI_Mission.ButtonDelegate_ChallengeGet UI_MissionItemInfo:0");
		Assert.Equal(1000, Data.coin);
		Assert.Contains("YOUR_ACHIEVEMENT_ID_1", Data.getCoinList);
		// After the reward popup is closed with Check, a second tap finds the button disabled and
		// pays nothing.
		TestGame.Do("tap UI_Mission.ButtonDelegate_Check", "tap UI_Mission.ButtonDelegate_ChallengeGet UI_MissionItemInfo:0");
		Assert.Contains("the button is disabled", TestGame.Output());
		Assert.Equal(1000, Data.coin);

		TestGame.Start("Ann", true);
		OpenMissions();
		TestGame.Do("tap UI_Mission.ButtonDelegate_Tab");
		// In the next run the row shows the done sprite, and the Achievement button prints the
		// Play Games list with that achievement unlocked.
		Assert.Contains("Challenge/Row0/Get: sprite btn_done", Show());
		TestGame.Do("tap UI_Mission.ButtonDelegate_Achievement");
		Assert.Contains("Play Games:   YOUR_ACHIEVEMENT_ID_1 - Sign in with Google Play Games - unlocked", TestGame.Output());
	}

	[Fact]
	public void DailyMissionIsCountedUpToItsTargetAndPaidOnce()
	{
		TestGame.Start("Ann");
		// Four increments against a target of 3: the count stops at 3, and the next daily mission
		// stays at 0.
		for(int i=0; i<4; ++i)
			Account_Manager.instance.IncreamentDailyMission(MissionType.Shotderby_SinglePlay);
		TestGame.Start("Ann", true);
		Assert.Equal(3, Data.dailyMissionList[0].curCount);
		Assert.Equal(0, Data.dailyMissionList[1].curCount);
		OpenMissions();
		Assert.Contains("Daily/Row0/Progress: label \"(3/3)\"", Show());
		// Collecting pays 1000 coins once; isReward is saved, so the next run shows the row done
		// and disabled.
		TestGame.Do("tap UI_Mission.ButtonDelegate_DailyGet UI_MissionItemInfo:0", "tap UI_Mission.ButtonDelegate_Check");
		Assert.Equal(1000, Data.coin);
		TestGame.Do("tap UI_Mission.ButtonDelegate_DailyGet UI_MissionItemInfo:0");
		Assert.Contains("the button is disabled", TestGame.Output());

		TestGame.Start("Ann", true);
		Assert.Equal(1000, Data.coin);
		Assert.True(Data.dailyMissionList[0].isReward);
		OpenMissions();
		string screen = Show();
		Assert.Contains("Daily/Row0/Get: sprite btn_done", screen);
		Assert.Contains("Daily/Row0/Get: button disabled", screen);
	}

	[Fact]
	public void DailyListIsKeptForTheDayAndMadeAnewOnANewDay()
	{
		TestGame.Start();
		// The day key is the local date written as yyyy-MM-dd.
		string today = DateTime.Now.ToString("yyyy-MM-dd");
		Assert.Equal(today, Data.dailyMissionDay);
		// A new list holds one mission per MissionType value, in the order Enum.GetValues returns
		// them.
		Assert.Equal(Enum.GetValues(typeof(MissionType)), Data.dailyMissionList.ConvertAll(x => x.missionType).ToArray());
		Data.dailyMissionList[0].curCount = 2;
		Account_Manager.instance.SaveGameData(null);
		TestGame.Start(null, true);
		Assert.Equal(2, Data.dailyMissionList[0].curCount);

		// A past day in the save makes the next run build a fresh list of nine for today, with
		// counts back at 0.
		Data.dailyMissionDay = "2000-01-01";
		Account_Manager.instance.SaveGameData(null);
		TestGame.Start(null, true);
		Assert.Equal(today, Data.dailyMissionDay);
		Assert.Equal(9, Data.dailyMissionList.Count);
		Assert.Equal(0, Data.dailyMissionList[0].curCount);
	}

	[Fact]
	public void MoreCoinsPaysEachGameOnceAlsoInTheNextRun()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string[] games = { "ExtremeRacing", "CannonShooter", "ShootingSoccer", "SoccerWars", "UrbanSkater", "Chess" };
		TestGame.Start();
		TestGame.Do("tap UI_Account.ButtonDelegate_MoreCoin");
		TestGame.Output();
		foreach(string game in games)
		{
			// Each game is tapped twice: the first tap opens its store page once and pays, and the
			// second finds the button disabled.
			TestGame.Do("tap UI_MoreCoin.ButtonDelegate_" + game, "tap UI_MoreCoin.ButtonDelegate_" + game);
			string said = TestGame.Output();
			Assert.Single(Regex.Matches(said, "OpenURL: https://play.google.com/store/apps/details"));
			Assert.Contains("the button is disabled", said);
		}
		// Data.coin holds the whole 225000 at once, while the label still reads 0 and shows the
		// sum only after a one-second wait.
		Assert.Equal(225000, Data.coin);
		Assert.Equal("0", Coin());
		TestGame.Wait(1f);
		Assert.Equal("225,000", Coin());

		TestGame.Start(null, true);
		TestGame.Do("tap UI_Account.ButtonDelegate_MoreCoin");
		// In the next run every button stays disabled, so no game pays twice.
		foreach(MoreCoinItemInfo item in TestGame.Find<UI_MoreCoin>().list_ItemInfo)
			Assert.False(item.button_Coin.isEnabled);
		Assert.Equal(225000, Data.coin);
	}

	[Fact]
	public void SoundButtonFlipsTheSettingThatTheNextRunKeeps()
	{
		TestGame.Start();
		// With no saved setting, the lobby music plays at start.
		Assert.Contains("sound: LobbyBGM", TestGame.Output());
		TestGame.Do("tap UI_Lobby.ButtonDelegate_Sound");
		Assert.Equal("btn_sound_off", TestGame.Find<UI_Lobby>().button_Sound.normalSprite);
		// Turning sound off stores 0 under the Sound key; the default of 1 passed to GetFloat
		// would show if nothing had been stored.
		Assert.Equal(0f, PlayerPrefs.GetFloat("Sound", 1));

		TestGame.Start(null, true);
		// With the setting off, the next run plays no sound and keeps the off sprite; turning it
		// on again makes the following run play the music.
		Assert.DoesNotContain("sound:", TestGame.Output());
		Assert.Equal("btn_sound_off", TestGame.Find<UI_Lobby>().button_Sound.normalSprite);
		TestGame.Do("tap UI_Lobby.ButtonDelegate_Sound");
		Assert.Equal("btn_sound_on", TestGame.Find<UI_Lobby>().button_Sound.normalSprite);

		TestGame.Start(null, true);
		Assert.Contains("sound: LobbyBGM", TestGame.Output());
	}
}
