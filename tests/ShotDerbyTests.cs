/*
 * Plays single-player Shot Derby through taps and swipes on the live UI: the tutorial, item
 * purchases, scoring, combos, special balls, fever, pause and the result screen. Enter starts a
 * fresh game as Ann with a fixed random seed, a tutorial flag and a coin balance. Shoot swipes a
 * chosen distance around the clean distance for the player's spot and reads the goal type back
 * from the sprite the UI shows. Logic and UI fetch the singletons on every use, so they always
 * follow the current instance.
 */
using UnityEngine;
using Xunit;

public class ShotDerbyTests
{
	static GameLogic_Shotderby Logic { get { return GameLogic_Shotderby.instance; } }
	static UI_ShotDerbyIngame UI { get { return UI_ShotDerbyIngame.instance; } }

	/// <summary>
	/// Opens the Shot Derby lobby and presses Start (or Tutorial); with tutorialDone the item screen
	/// comes, and with start the game begins.
	/// </summary>
	static void Enter(bool tutorialDone, int coin = 0, string button = "ButtonDelegate_Start", bool start = true)
	{
		TestGame.Start("Ann");
		// Seeding makes UnityEngine.Random's draws repeat from run to run.
		Random.seed = 7;
		Account_Manager.instance.gameData.tutorialComplete = tutorialDone;
		Account_Manager.instance.gameData.coin = coin;
		// Saved before the lobby opens, so the Shot Derby screens read these values.
		Account_Manager.instance.SaveGameData(null);
		// Without the tutorial flag, the Start button leads into the tutorial rather than the item
		// screen.
		TestGame.Do("tap UI_Lobby.ButtonDelegate_ShotDerby", "wait 0.2", "tap UI_ShotDerby." + button, "wait 1");
		if(tutorialDone && start)
			TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_ItemStart", "wait 0.5");
	}

	/// <summary>
	/// Waits for the player to dribble, then swipes straight up to its gauge's arrow (the clean
	/// distance of its spot) plus offset, and waits for the ball to come down.
	/// </summary>
	static ShotderbyGoalType Shoot(float offset)
	{
		// Waits at most 100 frames of 0.1 s, which is 10 s of game time, for the player to be
		// dribbling.
		for(int i = 0; i < 100 && Logic.playerMe.currentState.stateType != PlayerState_ShotDerby.ShotDerby_Dribble; ++i)
			Host.Run(0.1f);
		// Clean swipe length by shooting area, as a share of the swipe span; for area 0 the length
		// comes from offset alone.
		float[] cleanDis = { 0f, 0.75f, 0.625f, 0.5f, 0.375f };
		// The span is 0.66 of the screen height. On a 720-pixel screen, area 1 with offset 0 gives
		// 0.75 × 720 × 0.66 = 356.4 px, a swipe from y 40 to y 396.4.
		float dy = (cleanDis[Logic.playerMe.ShootAreaIndex()] + offset) * Screen.height * 0.66f;
		// Cleared first, so a name left by the previous shot is not read as this shot's result.
		UI.sprite_GoalType.spriteName = "";
		TestGame.Do("swipe 640 40 640 " + (40f + dy) + " 0.2", "wait 2.5");
		string[] names = { "nice", "clean Shot", "bank Shot", "oops", "miss" };
		// The names follow the enum's order, so an index casts straight to its ShotderbyGoalType;
		// an empty or unknown name counts as a normal goal.
		int type = System.Array.IndexOf(names, UI.sprite_GoalType.spriteName);
		return type < 0 ? ShotderbyGoalType.GoalType_Normal : (ShotderbyGoalType)type;
	}

	[Fact]
	public void TutorialTeachesTheShotAndTheBankShotThenHandsOverToTheItems()
	{
		Enter(false);
		Assert.NotNull(GameLogic_ShotderbyTutorial.instance);
		// The tutorial starts on spot 10 with the hand hint showing and no item screen.
		Assert.Equal(Logic.shootPosArray[10], Logic.playerMe.transform.position);
		Assert.True(UI.tween_Hand.gameObject.activeInHierarchy);
		Assert.False(UI.root_SingleItem.activeSelf);

		// each of the tutorial's popups is closed before the next swipe
		Shoot(-0.3f);
		// A swipe 0.3 short of the clean distance fails and asks for another try.
		Assert.Equal("txt_tryitagain", UI.sprite_TutorialText.spriteName);
		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_TutorialPopUp");
		// An exact clean shot passes the first lesson, and 2 s later the player stands on spot 16.
		Shoot(0f);
		Assert.Equal("txt_popup_Congratulations", UI.sprite_TutorialText.spriteName);
		Host.Run(2f);
		Assert.Equal(Logic.shootPosArray[16], Logic.playerMe.transform.position);
		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_TutorialPopUp");
		// A swipe 0.05 short is not the shot this lesson asks for, so the tutorial stays
		// incomplete.
		Shoot(-0.05f);
		Assert.Equal("txt_needtosuccess", UI.sprite_TutorialText.spriteName);
		Assert.False(Account_Manager.instance.gameData.tutorialComplete);
		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_TutorialPopUp");
		// A swipe 0.15 past the clean distance is the bank shot, which completes the tutorial and
		// sets the flag.
		Shoot(0.15f);
		Assert.Equal("txt_ready_to_challenge", UI.sprite_TutorialText.spriteName);
		Assert.True(Account_Manager.instance.gameData.tutorialComplete);

		// Closing the last popup removes the tutorial logic and hands over to the item screen on
		// spot 0.
		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_TutorialPopUp", "wait 0.5");
		Assert.Null(GameLogic_ShotderbyTutorial.instance);
		Assert.True(UI.root_SingleItem.activeInHierarchy);
		Assert.Equal(Logic.shootPosArray[0], Logic.playerMe.transform.position);
	}

	[Fact]
	public void ItemsAreBoughtOnceForTenThousandCoinsAndTooFewCoinsShowTheCoinPopup()
	{
		// 15000 coins pay for one 10000-coin item and leave 5000, too few for a second.
		Enter(true, 15000, start: false);
		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_ItemTime", "tap UI_ShotDerbyIngame.ButtonDelegate_ItemBuy", "tap UI_ShotDerbyIngame.ButtonDelegate_ItemPopupBuy");
		Assert.Equal(5000, Account_Manager.instance.Get_CurCoin());
		Assert.Equal("5,000", UI.label_MyCoin.text);
		Assert.True(Logic.useItemTime);
		// A bought item's button is disabled, so the same item cannot be bought twice.
		Assert.False(UI.button_ItemTime.isEnabled);

		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_ItemMiss", "tap UI_ShotDerbyIngame.ButtonDelegate_ItemBuy", "tap UI_ShotDerbyIngame.ButtonDelegate_ItemPopupBuy");
		// With only 5000 coins the second purchase opens the coin-short popup and changes nothing.
		Assert.True(UI.root_CoinScarce.activeSelf);
		Assert.False(Logic.useItemMiss);
		Assert.Equal(5000, Account_Manager.instance.Get_CurCoin());

		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_ItemPopupCheck", "tap UI_ShotDerbyIngame.ButtonDelegate_ItemStart", "wait 1");
		Assert.False(UI.root_SingleItem.activeSelf);
		// The time item starts the clock at 100 instead of 90, so about 99 remain one second in.
		Assert.InRange(Logic.remainTime, 98.5f, 99.5f);
	}

	[Fact]
	public void SingleGameScoresGoalsWithCombosRunsToNewSpotsAndEndsInTheResult()
	{
		Enter(true);
		// A clean shot from the starting spot scores 1050.
		Assert.Equal(ShotderbyGoalType.GoalType_Clean, Shoot(0f));
		Assert.Equal("1050", UI.label_CurScore.text);
		Host.Run(2f);
		// A goal sends the player away from spot 0.
		Assert.NotEqual(0, Logic.playerMe.curPosIndex);
		// Read before the shot, because the score depends on the area the ball is shot from.
		int area = Logic.playerMe.ShootAreaIndex();
		Assert.Equal(ShotderbyGoalType.GoalType_Normal, Shoot(-0.05f));
		// A goal is scored with the combo count from before the shot: 0 after the first goal,
		// which this goal raises to 1.
		Assert.Equal((1050 + Logic.Calcu_GoalScore(ShotderbyGoalType.GoalType_Normal, area, false, 0)).ToString(), UI.label_CurScore.text);
		Assert.Equal(1, Logic.comboCount);
		Assert.True(UI.sprite_Combo.gameObject.activeSelf);

		int before = Logic.playerMe.curPosIndex;
		// Neither an oops nor a miss moves the player, and the miss resets the combo to -1 and
		// hides its sprite.
		Assert.Equal(ShotderbyGoalType.GoalType_Oops, Shoot(-0.1f));
		Assert.Equal(ShotderbyGoalType.GoalType_Miss, Shoot(-0.3f));
		Assert.Equal(-1, Logic.comboCount);
		Assert.False(UI.sprite_Combo.gameObject.activeSelf);
		Assert.Equal(before, Logic.playerMe.curPosIndex);

		string score = UI.label_CurScore.text;
		// Running 90 s reaches the result. Coins are the score × 0.4, truncated, so a score of
		// 2500 gives +1,000, and the first score becomes the best.
		Host.Run(90f);
		Assert.True(UI.root_SingleResult.activeInHierarchy);
		Assert.Equal(int.Parse(score).ToString("n0"), UI.label_YourScore.text);
		Assert.Equal("+" + ((int)(int.Parse(score) * 0.4f)).ToString("n0"), UI.label_YourCoin.text);
		Assert.Equal((int)(int.Parse(score) * 0.4f), Account_Manager.instance.Get_CurCoin());
		Assert.Equal(int.Parse(score), Account_Manager.instance.gameData.shotderbySingleBestScore);
		Assert.True(UI.sprite_BestScore.gameObject.activeSelf);
		Assert.Contains("YOUR_LEADERBOARD_ID_SINGLE_BEST_SCORE", TestGame.Output());
	}

	[Fact]
	public void TheMissItemKeepsTheComboOnceEveryFifthBallIsSpecialAndFeverComesAt5000Points()
	{
		// 10000 coins buy exactly the miss item.
		Enter(true, 10000, start: false);
		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_ItemMiss", "tap UI_ShotDerbyIngame.ButtonDelegate_ItemBuy", "tap UI_ShotDerbyIngame.ButtonDelegate_ItemPopupBuy", "tap UI_ShotDerbyIngame.ButtonDelegate_ItemStart");
		// Two clean goals put the combo at 1. The miss item absorbs the next miss and shows its
		// icon, and the miss after that resets the combo.
		Shoot(0f);
		Shoot(0f);
		Assert.Equal(ShotderbyGoalType.GoalType_Miss, Shoot(-0.3f));
		Assert.Equal(1, Logic.comboCount);
		Assert.True(UI.sprite_MissItem.gameObject.activeSelf);
		Shoot(-0.3f);
		Assert.Equal(-1, Logic.comboCount);

		// Four balls have been shot, so the fifth is special: a clean special goal counts double,
		// scored with the combo at -1.
		Assert.True(Logic.playerMe.ball.isSpecial);
		int score = int.Parse(UI.label_CurScore.text);
		int expected = 2 * Logic.Calcu_GoalScore(ShotderbyGoalType.GoalType_Clean, Logic.playerMe.ShootAreaIndex(), false, -1);
		Shoot(0f);
		Assert.Equal("txt_speacial_bonus", UI.sprite_GoalType.spriteName);
		Assert.Equal(score + expected, int.Parse(UI.label_CurScore.text));

		// Clean goals follow until fever starts at 5000 points, with eight shots at most.
		for(int i = 0; i < 8 && Logic.isFeverMode == false; ++i)
			Shoot(0f);
		Assert.True(Logic.isFeverMode);
		Assert.True(UI.root_Fever.activeSelf);

		// a fever ball shot just before the fever ends comes down after it: it scores as a fever
		// ball and its shooter runs on to another spot, where the next swipe makes a shot
		while(float.Parse(UI.label_Time.text) > 0.6f)
			Host.Run(1f / 60f);
		// The loop above steps 1/60 s frames until the time label reads 0.6 or less, and the
		// player must be dribbling by then. The expected score is taken with fever on and the
		// current combo, and the goal must still earn it once fever has ended.
		Assert.Equal(PlayerState_ShotDerby.ShotDerby_Dribble, Logic.playerMe.currentState.stateType);
		int spot = Logic.playerMe.curPosIndex;
		score = int.Parse(UI.label_CurScore.text);
		expected = Logic.Calcu_GoalScore(ShotderbyGoalType.GoalType_Clean, Logic.playerMe.ShootAreaIndex(), true, Logic.comboCount);
		Assert.Equal(ShotderbyGoalType.GoalType_Clean, Shoot(0f));
		Assert.False(Logic.isFeverMode);
		Assert.False(UI.root_Fever.activeSelf);
		Assert.Equal(score + expected, int.Parse(UI.label_CurScore.text));
		// The shooter has moved to a new spot, and a clean shot from there still adds points.
		Assert.NotEqual(spot, Logic.playerMe.curPosIndex);
		score = int.Parse(UI.label_CurScore.text);
		Assert.Equal(ShotderbyGoalType.GoalType_Clean, Shoot(0f));
		Assert.True(int.Parse(UI.label_CurScore.text) > score);
	}

	[Fact]
	public void PauseStopsTheClockAndItsButtonsResumeExitRestartAndLeave()
	{
		Enter(true);
		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_Pause");
		float left = Logic.remainTime;
		Host.Run(3f);
		// The clock holds still through 3 s of paused frames.
		Assert.Equal(left, Logic.remainTime);
		// Exit asks first: No closes the question and leaves the game paused, Yes quits
		GameObject exitPopUp = TestGame.Find<InPlayManager>().root_ExitPopUp;
		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_PauseExit");
		Assert.True(exitPopUp.activeSelf);
		TestGame.Do("tap InPlayManager.ButtonDelegate_ExitNo");
		Assert.False(exitPopUp.activeSelf);
		Assert.True(UI.root_Pause.activeSelf);
		Assert.Equal(left, Logic.remainTime);
		// Yes only marks the host as quitting and logs the call while the game keeps running, so
		// the test then closes the popup and resumes.
		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_PauseExit", "tap InPlayManager.ButtonDelegate_ExitYes");
		Assert.True(Host.Quitting);
		Assert.Contains("Application.Quit", TestGame.Output());
		TestGame.Do("tap InPlayManager.ButtonDelegate_ExitNo", "tap UI_ShotDerbyIngame.ButtonDelegate_PauseResume", "wait 1");
		// One second of play after resuming takes at least 0.9 s off the clock.
		Assert.True(Logic.remainTime < left - 0.9f);

		// Restart from pause puts the time scale back to 1 and reopens the item screen.
		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_Pause", "tap UI_ShotDerbyIngame.ButtonDelegate_PauseRestart", "wait 1");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(UI.root_SingleItem.activeInHierarchy);

		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_ItemStart", "tap UI_ShotDerbyIngame.ButtonDelegate_Pause", "tap UI_ShotDerbyIngame.ButtonDelegate_PauseLobby", "wait 1");
		Assert.True(TestGame.Find<UI_Lobby>().gameObject.activeInHierarchy);
		// Going back to the lobby from pause removes the Shot Derby logic.
		Assert.Null(GameLogic_Shotderby.instance);
	}

	[Fact]
	public void AShownCoverOrPopupKeepsTapsAndSwipesFromWhatLiesBeneathIt()
	{
		// Only 0.6 s of start-up runs, so the black cover shown before login still lies over the
		// lobby and takes the tap.
		TestGame.Start("Ann", seconds: 0.6f);
		TestGame.Do("tap UI_Lobby.ButtonDelegate_ShotDerby");
		Assert.Contains("the button is covered by UI Root/Account/BlackBeforeLogin", TestGame.Output());
		Assert.Null(TestGame.Find<UI_ShotDerby>());

		Enter(true);
		// The pause menu covers the Pause button and the swipe, and the exit popup then covers the
		// pause menu's Resume.
		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_Pause", "swipe 640 40 640 396 0.2", "tap UI_ShotDerbyIngame.ButtonDelegate_Pause",
			"tap UI_ShotDerbyIngame.ButtonDelegate_PauseExit", "tap UI_ShotDerbyIngame.ButtonDelegate_PauseResume");
		string output = TestGame.Output();
		Assert.Contains("ButtonDelegate_Pause: the button is covered by UI Root/ShotDerbyIngame/PauseMenu", output);
		Assert.Contains("ButtonDelegate_PauseResume: the button is covered by UI Root/ExitPopUp", output);
		TestGame.Do("tap InPlayManager.ButtonDelegate_ExitNo", "tap UI_ShotDerbyIngame.ButtonDelegate_PauseResume", "wait 3");
		Assert.Equal(1f, Time.timeScale);
		// No shooting sound three seconds after resuming shows that the covered swipe made no
		// shot.
		Assert.DoesNotContain("sound: Shooting", TestGame.Output());
	}

	[Fact]
	public void ResultRestartKeepsTheBestScoreAndModeOpensTheShotDerbyLobby()
	{
		Enter(true);
		Shoot(0f);
		// 91 s runs past the 90 s clock to the result.
		Host.Run(91f);
		int best = Account_Manager.instance.gameData.shotderbySingleBestScore;
		Assert.True(best > 0);

		// A second game with no shot scores 0; it shows no best-score marker and leaves the saved
		// best unchanged.
		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_SingleRestart", "wait 1.5", "tap UI_ShotDerbyIngame.ButtonDelegate_ItemStart");
		Host.Run(91f);
		Assert.Equal("0", UI.label_YourScore.text);
		Assert.False(UI.sprite_BestScore.gameObject.activeSelf);
		Assert.Equal(best, Account_Manager.instance.gameData.shotderbySingleBestScore);

		// Mode leaves the game for the Shot Derby lobby.
		TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_SingleMode", "wait 1.5");
		Assert.True(TestGame.Find<UI_ShotDerby>().gameObject.activeInHierarchy);
		Assert.Null(GameLogic_Shotderby.instance);
	}
}
