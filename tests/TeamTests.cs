/*
 * Starts the 3-on-3 scene and calls Team and InPlayManager members directly to check ball
 * rankings, possession, passing, the booster, the shot clock, back-court rules and the on-screen
 * pad. Game starts a fresh game with the in-game UI shown or hidden, At puts a player on the floor
 * at x and z, and Step runs one 0.02 s frame so that position-based values refresh. The tests move
 * players, run frames and then read team fields, AI state names and UI objects.
 */
using System.Collections.Generic;
using StateDictionary;
using UnityEngine;
using Xunit;
using A = UIEventEnum_Action;

/// <summary>
/// The 3-on-3 parts of the "2. Game" scene, called as the match would call them. South is the
/// user's team and attacks the north end (z 28); north attacks the rim (z 0); half court is z 14.
/// </summary>
public class TeamTests
{
	static InPlayManager Game(bool ui = false)
	{
		TestGame.Start();
		InPlayManager m = TestGame.Find<InPlayManager>();
		// Tests that tap the pad or read markers pass true; the others keep the UI hidden.
		m.root_InGameUI.gameObject.SetActive(ui);
		return m;
	}

	static void At(PlayerInfo p, float x, float z)
	{
		p.transform.position = new Vector3(x, 0f, z);
	}

	static void Step()
	{
		// One frame of 0.02 s, over which speed is measured.
		Host.Run(0.02f, 0.02f);
	}

	static void States(Team t, string state)
	{
		// Every player of the team must be in AISTATE_ followed by the given name.
		foreach(PlayerInfo p in t.player)
			Assert.Equal("AISTATE_" + state, p.aiSystem.currentState.name);
	}

	[Fact]
	public void PossessionRanksThePlayersAndShowsMarkersAndPadButtons()
	{
		InPlayManager m = Game(true);
		Team s = m.south, n = m.north;
		UI_InGame ui = m.root_InGameUI;
		At(s.guard, -10f, 20f); At(s.forward, 0f, 24f); At(s.center, 6f, 15f); At(n.center, 3f, 12f);
		// The ball is loose at half court and will land at (-10, 18).
		m.ball.transform.position = new Vector3(3f, 0.12f, 14f);
		m.ball.landingPosition = new Vector3(-10f, 0f, 18f);
		Step();
		// Moving the center 0.1 m in one 0.02 s frame gives a speed of 0.1 / 0.02 = 5.
		At(s.center, 6f, 15.1f);
		Step();
		Assert.Equal(TeamActionState.RACE, s.actionState);
		// The center is 3.2 m from the ball, the guard 2 m from the landing spot, the forward
		// nearest the north end at z 24, and the guard far out at x -10 is the most open.
		Assert.Same(s.center, s.closestToTheBall);
		Assert.Same(s.guard, s.closestToTheBallLandingPosition);
		Assert.Same(s.forward, s.inBestPositionToAttack);
		Assert.Same(s.guard, s.mostOpenPlayer);
		Assert.Equal(5f, s.center.speed, 2);
		// At (3, 18) the guard is 4 m from the ball, second to the center's 3.2 m.
		At(s.guard, 3f, 18f);
		Step();
		Assert.Same(s.center, s.closestToTheBall);
		Assert.Same(s.guard, s.closestToTheBall2);

		// North holding the ball shows south the defense pad.
		n.HaveBall(n.center);
		Host.Run(0.05f);
		Assert.Equal(TeamActionState.OFFENSE, n.actionState);
		Assert.True(ui.root_DefenseButton.activeSelf);
		Assert.False(ui.root_OffenseButton.activeSelf);

		n.LostBall();
		// With south's forward on the ball the offense pad shows, and receive markers A and B sit
		// over the center's and the guard's heads. Their UI positions are screen pixels less 640
		// and 360.
		s.HaveBall(s.forward);
		Host.Run(0.05f);
		Assert.Equal(TeamActionState.OFFENSE, s.actionState);
		Assert.Same(s.forward, m.ballOwner);
		Assert.True(ui.root_OffenseButton.activeSelf);
		Assert.False(ui.root_DefenseButton.activeSelf);
		Camera cam = m.gameViewCamera.camera;
		Vector3 a = cam.WorldToScreenPoint(s.center.headBone.position), b = cam.WorldToScreenPoint(s.guard.headBone.position);
		Assert.True(ui.text_ReceiveA.gameObject.activeSelf);
		Assert.Equal(a.x - 640f, ui.text_ReceiveA.position.x, 2);
		Assert.Equal(b.y - 360f, ui.text_ReceiveB.position.y, 2);

		// Returning the ball to north clears the forward's ball and hides the markers.
		n.HaveBall(n.center);
		s.LostBall();
		Host.Run(0.05f);
		Assert.Same(n.center, m.ballOwner);
		Assert.False(s.forward.havingBall);
		Assert.False(ui.text_ReceiveA.gameObject.activeSelf);
		Assert.True(ui.root_DefenseButton.activeSelf);
	}

	[Fact]
	public void PadButtonsPassFromTheUserPlayerAndTheBestReceiverIsPicked()
	{
		InPlayManager m = Game(true);
		Team s = m.south, n = m.north;
		At(s.guard, 2f, 18f); At(s.forward, 0f, 25f); At(s.center, 8f, 20f);
		At(n.guard, 0f, 21f); At(n.forward, -3f, 15f); At(n.center, 3f, 12f);
		Step();
		// The guard becomes the user player and holds the ball.
		s.Change_UserInput(s.guard);
		s.HaveBall(s.guard);
		// B makes the guard pass and picks the forward as the receiver.
		TestGame.Do("tap UI_JoyStick.ButtonDelegate_Bbutton");
		Assert.True(s.guard.shouldPass);
		Assert.True(s.forward.amIreceiver);
		Assert.Same(s.forward, s.passReceiver);

		// only the user player listens to the pad
		s.Clear();
		s.Change_UserInput(s.center);
		TestGame.Do("tap UI_JoyStick.ButtonDelegate_Abutton");
		Assert.False(s.guard.shouldPass);

		// the best placed (forward) is open by 4 m: it gets the pass; by 3 m the most open does
		Assert.Same(s.forward, s.UpdateBestPassReceiver(s.guard));
		// At (0, 22) that gap shrinks to 3 m, so the center at (8, 20), 8.2 m from the guard, is
		// picked instead.
		At(n.guard, 0f, 22f);
		Step();
		Assert.Same(s.center, s.UpdateBestPassReceiver(s.guard));
	}

	[Fact]
	public void BoosterDrainsTheGaugeForTheUserPlayerOnly()
	{
		InPlayManager m = Game(true);
		Team s = m.south;
		UI_JoyStick joy = m.root_InGameUI.joyStick;
		// Five seconds of frames fill the gauge to 0.5.
		Host.Run(5f);
		Assert.Equal(0.5f, joy.boosterGage, 1);

		s.Change_UserInput(s.forward);
		// Holding D for 0.4 s drains 0.2, a rate of 0.5 per second.
		TestGame.Do("tap UI_JoyStick.ButtonDelegate_DbuttonPress", "wait 0.4");
		Assert.True(s.isBooster);
		Assert.True(s.forward.boosterEffect.enabled);
		// Only the user player has a booster effect, and the effect moves along with the user
		// player.
		Assert.Null(s.guard.boosterEffect);
		Assert.Equal(0.3f, joy.boosterGage, 1);

		s.Change_UserInput(s.guard);
		Assert.True(s.guard.boosterEffect.enabled);
		Assert.False(s.forward.boosterEffect.enabled);

		// One more second drains the remaining 0.3, which ends the booster and turns its effect
		// off.
		Host.Run(1f);
		Assert.False(s.isBooster);
		Assert.False(s.guard.boosterEffect.enabled);

		// After release the gauge refills to 0.1 in 1 s, and even that much lets the booster start
		// again until D is released.
		TestGame.Do("tap UI_JoyStick.ButtonDelegate_DbuttonRelese", "wait 1");
		Assert.Equal(0.1f, joy.boosterGage, 1);
		TestGame.Do("tap UI_JoyStick.ButtonDelegate_DbuttonPress");
		Assert.True(s.isBooster);
		TestGame.Do("tap UI_JoyStick.ButtonDelegate_DbuttonRelese");
		Assert.False(s.isBooster);
	}

	[Fact]
	public void MatchFlowSetsTheAIStatesAndShotDerbyHidesThePlayers()
	{
		InPlayManager m = Game();
		Team s = m.south, n = m.north;
		// Both teams are given SOUTH_TEAM as the starter, so south starts on offense and north
		// waits in QUATERSTART.
		s.Quater_Start(TeamID.SOUTH_TEAM);
		n.Quater_Start(TeamID.SOUTH_TEAM);
		Assert.True(s.isOffenseWhenQuaterStart);
		Assert.False(n.isOffenseWhenQuaterStart);
		States(n, "QUATERSTART");
		s.guard.shouldPass = true;
		// Quater_End also cancels a pending pass.
		s.Quater_End();
		States(s, "QUATEREND");
		Assert.False(s.guard.shouldPass);
		// North running out of offense time goes to BACKCOURT.
		n.OffenseTimeOver();
		States(n, "BACKCOURT");

		s.Change_UserInput(s.guard);
		// Each hand-over is reported to Android with the team and one player: the user player when
		// south goes to defense, the ball owner when north goes to offense.
		s.DefenseFromOffense_ToAndroid();
		n.HaveBall(n.center);
		n.OffenseFromDefense_ToAndroid();
		string output = TestGame.Output();
		Assert.Contains("Android: DefenseFromOffense SOUTH_TEAM GUARD", output);
		Assert.Contains("Android: OffenseFromDefense NORTH_TEAM CENTER", output);

		// after the final whistle the rules stop: a ball owner in the back court keeps it
		n.GameFinish(true);
		// GameFinish puts north in RESULT and takes away its ball, and a ball given after that
		// still belongs to north 0.1 s later.
		States(n, "RESULT");
		Assert.False(n.havingBall);
		n.HaveBall(n.center);
		Host.Run(0.1f);
		Assert.True(n.havingBall);

		// Entering Shot Derby from the lobby removes the 3-on-3 players.
		TestGame.Do("tap UI_Lobby.ButtonDelegate_ShotDerby", "tap UI_ShotDerby.ButtonDelegate_Start", "wait 1");
		Assert.NotNull(TestGame.Find<GameLogic_Shotderby>());
		Assert.Null(TestGame.Find<PlayerInfo>());
	}

	[Fact]
	public void PadHandleFollowsTheTouchAndSpringsBack()
	{
		InPlayManager m = Game(true);
		UI_JoyStick joy = m.root_InGameUI.joyStick;
		// The pad centre in screen pixels; touches are placed relative to it.
		Vector3 c = joy.uiCam.WorldToScreenPoint(joy.centerPos.position);
		List<Vector3> moves = new List<Vector3>();
		bool moving = false;
		UI_GameEvent.Instance.delegate_Move += (dir, on) => { moves.Add(dir); moving = on; };

		// A press 100 px to the right pulls the handle only to 60 px and reports a move to the
		// right.
		UICamera.currentTouch = new UICamera.MouseOrTouch { pos = new Vector2(c.x + 100f, c.y) };
		TestGame.Do("tap UI_JoyStick.Pad_OnPress", "wait 0.1");
		Assert.Equal(60f, joy.handle.localPosition.x, 2);
		Assert.Equal(Vector3.right, moves[moves.Count - 1]);
		Assert.True(moving);

		// A drag 30 px up stays inside that limit, so the handle sits at 30 and the move is up.
		UICamera.currentTouch = new UICamera.MouseOrTouch { pos = new Vector2(c.x, c.y + 30f) };
		TestGame.Do("tap UI_JoyStick.Pad_OnDrag", "wait 0.1");
		Assert.Equal(30f, joy.handle.localPosition.y, 2);
		Assert.Equal(Vector3.up, moves[moves.Count - 1]);

		// Release ends the move, and within 1 s the handle springs back to the centre.
		TestGame.Do("tap UI_JoyStick.Pad_OnRelese");
		Assert.False(moving);
		TestGame.Do("wait 1");
		Assert.True(joy.handle.localPosition.magnitude < 0.01f);
	}

	[Fact]
	public void NetClothGoesOffForASpecialShotAndAutoScaleFitsTheScreen()
	{
		InPlayManager m = Game();
		InteractiveCloth cloth = TestGame.Find<SwitchActive>().inter;
		// A special shot or the goal's stand animation each turn the net cloth off, and with both
		// false the cloth comes back on.
		m.ball.isSpecialShoot = true;
		Host.Run(0.1f);
		Assert.False(cloth.enabled);
		m.ball.isSpecialShoot = false;
		m.southGoal.isPlayingStandAni = true;
		Host.Run(0.1f);
		Assert.False(cloth.enabled);
		m.southGoal.isPlayingStandAni = false;
		Host.Run(0.1f);
		Assert.True(cloth.enabled);

		Host.SetScreen(1024, 768);
		TestGame.Do("tap UI_Lobby.ButtonDelegate_ShotDerby");
		Assert.Equal(new Vector3(0.75f, 0.75f, 0.75f), TestGame.Find<UI_AutoScale>().transform.localScale);
	}

	[Fact]
	public void MyTeamFromLeagueSelectLinesTheUserTeamUpBeforeTheCamera()
	{
		TestGame.Start("Ann");
		// Team 1 is the user's team. Play, Career Play and My Team start the match with the
		// tutorial showing.
		Account_Manager.instance.gameData.myTeamID = (TeamName)1;
		TestGame.Do("tap UI_Lobby.ButtonDelegate_Play", "tap UI_Lobby.ButtonDelegate_CareerPlay", "tap UI_LeagueSelect.ButtonDelegate_Myteam");
		Assert.NotNull(TestGame.Find<UI_Tutorial>());
		InPlayManager m = TestGame.Find<InPlayManager>();
		Camera cam = m.gameViewCamera.camera;
		// Each user player must be in front of the camera, with the head below the top of the view
		// and the feet inside it, stand upright and face the camera.
		foreach(PlayerInfo p in m.userTeam.player)
		{
			Vector3 head = cam.WorldToViewportPoint(p.headBone.position), feet = cam.WorldToViewportPoint(p.transform.position);
			Assert.True(head.z > 0f && head.y < 1f && feet.y > 0f && feet.x > 0f && feet.x < 1f);
			Assert.Equal(0f, p.transform.forward.y, 3);
			Assert.True(Vector3.Dot(p.transform.forward, cam.transform.position - p.transform.position) > 0f);
		}
	}

	[Fact]
	public void ShotClockRunsOutOnceAfter12SecondsAndRestartsOnANewPossession()
	{
		InPlayManager m = Game();
		Team s = m.south, n = m.north;
		At(s.guard, -3f, 20f); At(n.center, 3f, 10f);
		// South's guard takes the ball, which starts the 12 s shot clock.
		s.HaveBall(s.guard);
		// frames of a quarter second, as a slow device runs them
		Host.Run(11.75f, 0.25f);
		States(s, "QUATERSTART");
		Host.Run(0.5f, 0.25f);
		States(s, "BACKCOURT");
		// A new quarter start without a new possession does not run the clock out again within 3
		// s.
		s.Quater_Start(TeamID.SOUTH_TEAM);
		Host.Run(3f);
		States(s, "QUATERSTART");

		// the ball goes over to north and back
		s.LostBall(); n.HaveBall(n.center);
		// Half a second with north, then south's new possession counts a fresh 12 s, running out
		// between 11.5 and 12.1 s.
		Host.Run(0.5f);
		n.LostBall(); s.HaveBall(s.guard);
		Host.Run(11.5f);
		States(s, "QUATERSTART");
		Host.Run(0.6f);
		States(s, "BACKCOURT");

		// a shot and the team's own rebound
		s.Quater_Start(TeamID.SOUTH_TEAM);
		// Losing the ball, one frame, and south's own HaveBall start a fresh 12 s, while north's
		// state stays unchanged.
		s.LostBall();
		Step();
		s.HaveBall(s.guard);
		Host.Run(11.5f);
		States(s, "QUATERSTART");
		Host.Run(0.6f);
		States(s, "BACKCOURT");
		States(n, "QUATERSTART");
	}

	[Fact]
	public void APossessionWonInItsOwnHalfIsKeptAndItsShotClockRunsOutOnce()
	{
		InPlayManager m = Game();
		Team s = m.south;
		// a rebound under south's own rim, with the match ball by the south guard
		At(s.guard, 1f, 3f); At(s.center, 0f, 2f);
		// The center at z 2 is deep in south's own half, yet it keeps the ball.
		m.ball.transform.position = new Vector3(1f, 0.12f, 3f);
		s.HaveBall(s.center);
		// The clock runs out once, between 11.9 and 12.1 s, and a quarter start does not repeat
		// it; the center keeps the ball and no exception is logged.
		Host.Run(11.9f);
		Assert.Same(s.center, s.ballOwner);
		States(s, "QUATERSTART");
		Host.Run(0.2f);
		States(s, "BACKCOURT");
		s.Quater_Start(TeamID.SOUTH_TEAM);
		Host.Run(3f);
		States(s, "QUATERSTART");
		Assert.Same(s.center, m.ballOwner);
		Assert.DoesNotContain("Exception", TestGame.Output());
	}

	[Fact]
	public void AnOwnerBackBehindTheHalfCourtLineLosesTheBallToTheNearestDefender()
	{
		InPlayManager m = Game();
		Team s = m.south, n = m.north;
		At(n.center, 3f, 12f);
		m.ball.transform.position = new Vector3(3f, 0.12f, 11f);
		At(s.guard, 7f, 10f);
		// At z 10 the guard starts in south's back court, below half court at z 14.
		s.HaveBall(s.guard);
		Host.Run(0.1f);
		// on the side line, a metre into the front court, then back
		At(s.guard, 7f, 15f);
		// At z 15 the guard is in the front court and keeps the ball.
		Host.Run(0.1f);
		Assert.True(s.guard.havingBall);

		// Back at z 13 the ball goes to north's center at (3, 12), 3.2 m away, and both the team
		// and the match record it as the owner.
		At(s.guard, 0f, 13f);
		Host.Run(0.05f);
		Assert.False(s.havingBall);
		Assert.False(s.guard.havingBall);
		Assert.True(n.center.havingBall);
		Assert.Same(n.center, n.ballOwner);
		Assert.Same(n.center, m.ballOwner);
		Assert.DoesNotContain("Exception", TestGame.Output());
	}

	[Fact]
	public void PassButtonsPickTheReceiverBySideForNorthAndSouth()
	{
		InPlayManager m = Game();
		Team s = m.south, n = m.north;
		// north faces -z, so its right hand is -x; south faces +z, its right hand is +x
		At(n.guard, -3f, 10f); At(n.forward, 0f, 10f); At(n.center, 3f, 10f);
		// From the forward at x 0, A picks the teammate on the passer's right and B the one on the
		// left.
		Assert.Same(n.guard, n.GetPassReceiver_FromButton(A.UIGameEvent_Abutton, n.forward));
		Assert.Same(n.center, n.GetPassReceiver_FromButton(A.UIGameEvent_Bbutton, n.forward));
		At(s.guard, -3f, 20f); At(s.forward, 0f, 20f); At(s.center, 3f, 20f);
		Assert.Same(s.center, s.GetPassReceiver_FromButton(A.UIGameEvent_Abutton, s.forward));
		Assert.Same(s.guard, s.GetPassReceiver_FromButton(A.UIGameEvent_Bbutton, s.forward));
		// A button other than A or B gives no receiver.
		Assert.Null(s.GetPassReceiver_FromButton(A.UIGameEvent_CbuttonPress, s.forward));

		// both teammates on one side: B gives the nearest, A the other
		At(s.guard, 5f, 20f);
		// With the guard at x 5 and the center at x 3, both are on south's right; the center is 3
		// m from the forward and the guard 5 m.
		Step();
		Assert.Same(s.center, s.GetPassReceiver_FromButton(A.UIGameEvent_Bbutton, s.forward));
		Assert.Same(s.guard, s.GetPassReceiver_FromButton(A.UIGameEvent_Abutton, s.forward));
	}
}
