/*
 * Plays Ann's game against a second program, Peer, which speaks the room's framed TCP protocol on
 * loopback port 47391 from its own background thread. Start points the game's room at that port
 * and opens the Shot Derby lobby. Match then takes both sides through the waiting room and the
 * start sync, so a test that calls it begins inside a running 90-second match. Until steps game
 * frames while the peer's thread collects packets, and Saw gathers the game's log text into a
 * static buffer that Start clears.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	/// <summary>
	/// The other program, Pat, on the room's port in the stand-in's frames (kind: 1 hello,
	/// 2 reliable, 4 bye; a 4-byte big-endian length; the data): it hosts or joins, sends packets
	/// and keeps those the game sends.
	/// </summary>
	class Peer : IDisposable
	{
		/// <summary>
		/// Set only when the peer hosts; Run takes the first connection from it.
		/// </summary>
		TcpListener server;
		/// <summary>
		/// Connected in the constructor when joining, or accepted in Run when hosting; Fill and
		/// Write both use its stream.
		/// </summary>
		TcpClient client;
		/// <summary>
		/// Every frame read after the header loop starts, in arrival order, with hello frames kept
		/// as null. It is locked because Run adds on the peer thread while Got reads on the test
		/// thread.
		/// </summary>
		List<NetworkPacket_Base> got = new List<NetworkPacket_Base>();
		/// <summary>
		/// Set by Run once the loop ends, whether by a bye frame, the end of the stream or an
		/// exception; volatile so that Until's polling on the test thread sees the write.
		/// </summary>
		public volatile bool left;

		public Peer(bool host)
		{
			// A hosting peer listens before the game is told to join. A joining peer connects at
			// once, so the game's listener must already be up.
			if(host)
			{
				server = new TcpListener(IPAddress.Loopback, 47391);
				server.Start();
			}
			else
				client = new TcpClient("127.0.0.1", 47391);
			// The thread is a background thread, so a peer still blocked in Accept or Read does
			// not keep the test process alive.
			new Thread(Run) { IsBackground = true }.Start();
		}

		void Run()
		{
			try
			{
				// When hosting, this blocks until the game connects, after the constructor has
				// already returned.
				client = client ?? server.AcceptTcpClient();
				client.NoDelay = true;
				// The hello frame carries the peer's display name as UTF-8.
				Write(1, Encoding.UTF8.GetBytes("Pat"));
				byte[] head = new byte[5];
				// One 5-byte header is read per frame. The loop stops at the end of the stream or
				// at a kind 4 frame, whose body is never read.
				while(Fill(head) && head[0] != 4)
				{
					// The body length is header bytes 1 to 4 taken big-endian: 00 00 01 2C gives a
					// 300-byte body.
					byte[] data = new byte[head[1] << 24 | head[2] << 16 | head[3] << 8 | head[4]];
					Fill(data);
					// A hello is stored as null so that Got skips it; a body that does not
					// deserialize to a NetworkPacket_Base is also stored as null.
					lock(got)
						got.Add(head[0] == 1 ? null : NetworkHandler_Shotderby.ByteArrayToObject(data) as NetworkPacket_Base);
				}
			}
			catch(Exception)
			{
			}
			// Reached after a bye, after the end of the stream, or after any exception, including
			// the stream closing under Dispose.
			left = true;
		}

		bool Fill(byte[] b)
		{
			// Keeps reading until the buffer is full, because a TCP read can return fewer bytes
			// than asked; returns false as soon as Read reports 0 or less.
			for(int n = 0, r = 1; n < b.Length; n += r)
				if((r = client.GetStream().Read(b, n, b.Length - n)) <= 0)
					return false;
			return true;
		}

		void Write(byte kind, byte[] data)
		{
			// Frame layout is the kind byte, four length bytes, then the body.
			byte[] f = new byte[5 + data.Length];
			f[0] = kind;
			f[3] = (byte)(data.Length >> 8);
			f[4] = (byte)data.Length;
			data.CopyTo(f, 5);
			// The lock keeps the hello sent from the Run thread and sends from the test thread
			// from interleaving on the one stream.
			lock(this)
				client.GetStream().Write(f, 0, f.Length);
		}

		public void Send(NetworkPacket_Base packet)
		{
			Write(2, NetworkHandler_Shotderby.ObjectToByteArray(packet));
		}

		/// <summary>
		/// Returns the latest packet of the given type that the game sent, or null if there is
		/// none. A packet without data, such as StartButton, is returned itself as T; otherwise its
		/// data bytes are deserialized, so T must be the payload class.
		/// </summary>
		public T Got<T>(NetworkPacektType type) where T : class
		{
			lock(got)
			{
				NetworkPacket_Base p = got.FindLast(x => x != null && x.packetType == type);
				return p == null ? null : p.data == null ? p as T : NetworkHandler_Shotderby.ByteArrayToObject(p.data) as T;
			}
		}

		public void Dispose()
		{
			// Closing both ends is what the game sees as the opponent leaving; Run then ends and
			// sets left.
			server?.Stop();
			client?.Close();
		}
	}

	/// <summary>
	/// Log text gathered since the last Start, so text collected by any earlier Saw call still
	/// counts.
	/// </summary>
	static string seen;

	static bool Saw(string text)
	{
		seen += TestGame.Output();
		return seen.Contains(text);
	}

	/// <summary>
	/// Steps frames while the network answers on its own threads, at most 5 s.
	/// </summary>
	static void Until(Func<bool> done)
	{
		// Each pass runs one 0.02 s game frame and sleeps 1 ms so that the peer thread can work;
		// the 5 s limit is wall-clock time, not game time.
		for(Stopwatch w = Stopwatch.StartNew(); !done() && w.ElapsedMilliseconds < 5000; Thread.Sleep(1))
			Host.Run(0.02f);
		// Checks once more, so a timeout fails the test here rather than at a later assertion.
		Assert.True(done());
	}

	static void Start(bool keepPrefs = false)
	{
		// Set before TestGame.Start, so the game's room uses the port that Peer listens on or
		// connects to.
		Environment.SetEnvironmentVariable("PLAY_GAMES_ROOM_PORT", "47391");
		TestGame.Start("Ann", keepPrefs);
		seen = "";
		TestGame.Do("tap UI_Lobby.ButtonDelegate_ShotDerby", "wait 0.2");
	}

	/// <summary>
	/// Ann's game against Pat, started on both sides; Ann hosts or joins Pat's room.
	/// </summary>
	static Peer Match(bool annHosts, bool keepPrefs = false)
	{
		Start(keepPrefs);
		// When Ann joins, Pat must be listening before Connect is tapped; when Ann hosts, Pat
		// connects only after the tap has opened her room.
		Peer pat = annHosts ? null : new Peer(true);
		TestGame.Do("tap UI_ShotDerby.ButtonDelegate_Connect");
		pat = pat ?? new Peer(false);
		// Ann's MatchInfo reaching Pat shows that both ends are connected.
		Until(() => pat.Got<NetworkPacket_MatchInfo>(NetworkPacektType.NetworkPacket_MatchInfo) != null);
		// Only the host's Start begins the match: Ann taps it when she hosts, and otherwise Pat
		// sends the StartButton packet.
		if(annHosts)
		{
			Until(() => UI_WaitingRoom.instance.root_Match.activeSelf);
			TestGame.Do("tap UI_WaitingRoom.ButtonDelegate_Start");
		}
		else
			pat.Send(NetworkPacekt_Shotderby.CreatePacket_Base(NetworkPacektType.NetworkPacket_StartButton));
		// The game's SimpleAction shows it has loaded the court and is waiting for the sync.
		Until(() => pat.Got<NetworkPacekt_SimpleAction>(NetworkPacektType.NetworkPacekt_SimpleAction) != null);
		// After a second with no StartSync, the sync cover is still up and the clock still reads
		// 90.
		TestGame.Wait(1f);
		Assert.True(UI_ShotDerbyIngame.instance.root_Sync.activeSelf);
		Assert.Equal(90f, GameLogic_Shotderby.instance.remainTime);
		pat.Send(NetworkPacekt_Shotderby.CreatePacket_SimpleAction(SimpleAction.SimpleAction_StartSync));
		Until(() => UI_ShotDerbyIngame.instance.sprite_Start.gameObject.activeSelf);
		return pat;
	}

	static Account_GameData Data()
	{
		return Account_Manager.instance.gameData;
	}

	[Fact]
	public void ConnectOpensTheWaitingRoomOnlyForAPlayGamesAccount()
	{
		TestGame.Start();
		TestGame.Do("tap UI_Lobby.ButtonDelegate_ShotDerby", "wait 0.2", "tap UI_ShotDerby.ButtonDelegate_Connect");
		// A start without a name leaves Connect disabled, so no waiting room opens.
		Assert.Contains("the button is disabled", TestGame.Output());
		Assert.True(UI_WaitingRoom.instance == null);

		Start();
		TestGame.Do("tap UI_ShotDerby.ButtonDelegate_Connect", "wait 1");
		Assert.True(UI_WaitingRoom.instance.root_Search.activeSelf);
		Assert.True(Saw("waiting for an opponent on port 47391"));
		TestGame.Do("tap UI_WaitingRoom.ButtonDelegate_Back");
		Assert.True(UI_WaitingRoom.instance == null);
		Assert.True(Saw("left the room"));
		Assert.True(UI_ShotDerby.instance.gameObject.activeSelf);
	}

	[Fact]
	public void TheWaitingRoomShowsBothNamesAndAnOpponentLeavingShowsTheError()
	{
		Start();
		using(Peer pat = new Peer(true))
		{
			TestGame.Do("tap UI_ShotDerby.ButtonDelegate_Connect");
			// Pat hosts here, so Ann's MatchInfo gives her name as the joining player.
			Until(() => pat.Got<NetworkPacket_MatchInfo>(NetworkPacektType.NetworkPacket_MatchInfo) != null);
			Assert.Equal("Ann", pat.Got<NetworkPacket_MatchInfo>(NetworkPacektType.NetworkPacket_MatchInfo).displayName);
			UI_WaitingRoom room = UI_WaitingRoom.instance;
			// Pat's MatchInfo fills the room: the host's name goes to label_Host and the joiner's
			// to label_Guest, and the joiner gets no Start button.
			pat.Send(NetworkPacekt_Shotderby.CreatePacket_MatchInfo("Pat"));
			Until(() => room.root_Match.activeSelf);
			Assert.Equal("Pat", room.label_Host.text);
			Assert.Equal("Ann", room.label_Guest.text);
			Assert.False(room.button_Start.activeSelf);

			// Closing Pat while the room is open brings up the network error, and its check button
			// removes the room.
			pat.Dispose();
			Until(() => room.root_NetworkError.activeSelf);
			TestGame.Do("tap UI_WaitingRoom.ButtonDelegate_NetworkErrorCheck");
			Assert.True(UI_WaitingRoom.instance == null);
		}
	}

	[Fact]
	public void TheHostsStartLoadsCourtZeroWithHostAndGuestOnTheirSpots()
	{
		using(Peer pat = Match(true))
		{
			// Ann hosted, so her Start tap is what sent Pat this packet.
			Assert.NotNull(pat.Got<NetworkPacket_Base>(NetworkPacektType.NetworkPacket_StartButton));
			UI_WaitingRoom room = UI_ShotDerby.instance.root_WaitingRoom;
			Assert.Equal("Ann", room.label_Host.text);
			Assert.Equal("Pat", room.label_Guest.text);
			Assert.True(Saw("LoadLevelAdditive: 2. Game_Village"));

			GameLogic_Shotderby logic = GameLogic_Shotderby.instance;
			// The host plays the forward on spot 1 and the guest plays the center on spot 3; the
			// camera is parented to the user's own player.
			Assert.StartsWith("D_team_forward", logic.playerMe.name);
			Assert.StartsWith("D_team_center", logic.playerEnemy.name);
			Assert.Equal(logic.shootPosArray[1], logic.playerMe.transform.position);
			Assert.Equal(logic.shootPosArray[3], logic.playerEnemy.transform.position);
			Assert.Equal(logic.playerMe.transform, InPlayManager.Instnace.gameViewCamera.transform.parent);
			// Ten seconds of play take the clock from 90 to 80, checked with one second of slack
			// either way.
			TestGame.Wait(10f);
			Assert.InRange(logic.remainTime, 79f, 81f);
		}
	}

	[Fact]
	public void TheOpponentsShotIsReplayedToTheSameScoreThoughItRunsOnBeforeItsBallComesDown()
	{
		using(Peer pat = Match(false))
		{
			GameLogic_Shotderby logic = GameLogic_Shotderby.instance;
			Assert.StartsWith("D_team_center", logic.playerMe.name);
			Assert.Equal(logic.shootPosArray[3], logic.playerMe.transform.position);
			Assert.Equal(logic.shootPosArray[1], logic.playerEnemy.transform.position);

			// This swipe scores 1050. Ann's run to a new spot sends Pat a Move, and the left gauge
			// passes half while she leads.
			TestGame.Do("swipe 640 40 640 396 0.2");
			Until(() => pat.Got<NetworkPacekt_Move>(NetworkPacektType.NetworkPacket_Move) != null);
			Assert.True(Saw("curScore : 1050, enemyScore : 0"));
			Assert.True(UI_ShotDerbyIngame.instance.sprite_GageLeft.fillAmount > 0.5f);

			// my own shot as Pat's; Pat runs on before its ball comes down here
			NetworkPacekt_Shoot shot = pat.Got<NetworkPacekt_Shoot>(NetworkPacektType.NetworkPacket_Shoot);
			// Ann shot from spot 3, so Pat resends the same velocity and start point as his own
			// shot.
			Assert.Equal(logic.shootPosArray[3], new Vector3(shot.posX, shot.posY, shot.posZ));
			pat.Send(NetworkPacekt_Shotderby.CreatePacket_Shoot(new Vector3(shot.x, shot.y, shot.z), new Vector3(shot.posX, shot.posY, shot.posZ), false, 0, false));
			// Pat moves to spot 16 while his ball is still in the air, and the replayed shot must
			// still land and score the same 1050.
			Until(() => logic.playerEnemy.ball.transform.parent == null);
			pat.Send(NetworkPacekt_Shotderby.CreatePacket_Move(16));
			Until(() => Saw("curScore : 1050, enemyScore : 1050"));
			// After 2 s Pat is dribbling on spot 16, and with 1050 points each the gauge sits at
			// exactly half.
			TestGame.Wait(2f);
			Assert.Equal(16, logic.playerEnemy.curPosIndex);
			Assert.Equal(PlayerState_ShotDerby.ShotDerby_Dribble, logic.playerEnemy.currentState.stateType);
			Assert.Equal(0.5f, UI_ShotDerbyIngame.instance.sprite_GageLeft.fillAmount);

			// a fever shot, then Pat runs to my spot: it is hidden there
			pat.Send(NetworkPacekt_Shotderby.CreatePacket_Shoot(new Vector3(0f, 3.05f, 0f), logic.shootPosArray[16], true, 0, false));
			Until(() => logic.playerEnemy.ball.transform.parent == null);
			pat.Send(NetworkPacekt_Shotderby.CreatePacket_Move(logic.playerMe.curPosIndex));
			Until(() => Saw("curScore : 1050, enemyScore : 2800"));
			TestGame.Wait(3f);
			Assert.False(logic.playerEnemy.ren.enabled);
		}
	}

	[Fact]
	public void AtZeroADrawGivesFivePointsAndRestartOpensTheWaitingRoom()
	{
		using(Peer pat = Match(true))
		{
			// Neither side scores, so the match ends at zero as a 0 to 0 draw.
			TestGame.Wait(90f);
			UI_ShotDerbyIngame ui = UI_ShotDerbyIngame.instance;
			Assert.Equal("text_draw", ui.sprite_MultiResult.spriteName);
			Assert.Equal("5", ui.label_WinningPoint.text);
			Assert.Equal(5, Data().shotderbyMultiWinPoint);
			Assert.True(Saw("score 5 submitted to YOUR_LEADERBOARD_ID_MULTI_VICTORY_POINT"));
			// The draw's points are saved and submitted, and the match counts once toward the
			// multiplayer daily mission.
			Assert.Equal(1, Data().dailyMissionList.Find(m => m.missionType == MissionType.Shotderby_MultiPlay).curCount);
			// The connection closes after the result, and because the match is over no network
			// error is shown.
			Until(() => pat.left);
			Assert.False(ui.root_NetworkError.activeSelf);

			// Restart reloads "2. Game" and goes straight back into the room search.
			TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_MultiRestart", "wait 0.5");
			Assert.True(UI_WaitingRoom.instance.root_Search.activeSelf);
			Assert.True(Saw("LoadLevel: 2. Game"));
		}
	}

	[Fact]
	public void AWinGivesTenPointsAndALossNoneWithTheMatchScoreAndCoins()
	{
		using(Peer pat = Match(false))
		{
			// Ann joins, scores one 1050 shot and leads 1050 to 0 when the clock runs out.
			TestGame.Do("swipe 640 40 640 396 0.2", "wait 90");
			UI_ShotDerbyIngame ui = UI_ShotDerbyIngame.instance;
			Assert.Equal("text_win", ui.sprite_MultiResult.spriteName);
			Assert.Equal("1,050", ui.label_YourScore2.text);
			// Coins are 40% of the score: 1050 × 0.4 = 420, shown as +420 and added to a balance
			// of 0.
			Assert.Equal("+420", ui.label_YourCoin2.text);
			Assert.Equal(new[] { "10", "10" }, new[] { ui.label_CurrentPoint.text, ui.label_WinningPoint.text });
			Assert.Equal(420, Data().coin);
			TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_MultiMode", "wait 0.5");
			Assert.True(UI_ShotDerby.instance.gameObject.activeSelf);
		}
		// keepPrefs keeps the 10 points won above, and this time Ann hosts.
		using(Peer pat = Match(true, true))
		{
			// As the guest Pat stands on spot 3, and his one shot puts him 1050 ahead.
			pat.Send(NetworkPacekt_Shotderby.CreatePacket_Shoot(new Vector3(0f, 3.05f, 0f), GameLogic_Shotderby.instance.shootPosArray[3], false, 0, false));
			Until(() => Saw("curScore : 0, enemyScore : 1050"));
			TestGame.Wait(90f);
			UI_ShotDerbyIngame ui = UI_ShotDerbyIngame.instance;
			Assert.Equal("text_lose", ui.sprite_MultiResult.spriteName);
			// A loss earns 0 points, so the saved total stays at 10.
			Assert.Equal(new[] { "0", "10", "0" }, new[] { ui.label_YourScore2.text, ui.label_CurrentPoint.text, ui.label_WinningPoint.text });
			Assert.Equal(10, Data().shotderbyMultiWinPoint);
		}
	}

	[Fact]
	public void AnOpponentLeavingShowsTheErrorOnlyBeforeTheLastTenSeconds()
	{
		using(Peer pat = Match(false))
		{
			// After 30 s, with 60 left, Pat's leaving shows the error, and its check reloads "2.
			// Game" into the main lobby.
			TestGame.Wait(30f);
			pat.Dispose();
			Until(() => UI_ShotDerbyIngame.instance.root_NetworkError.activeSelf);
			TestGame.Do("tap UI_ShotDerbyIngame.ButtonDelegate_NetworkErrorCheck", "wait 0.5");
			Assert.True(Saw("LoadLevel: 2. Game"));
			Assert.NotNull(TestGame.Find<UI_Lobby>());
		}
		using(Peer pat = Match(true))
		{
			// After 81 s only 9 remain: the room reports the leave but no error is shown, and 10 s
			// later the 0 to 0 match ends as a draw.
			TestGame.Wait(81f);
			pat.Dispose();
			Until(() => Saw("OnLeftRoom"));
			TestGame.Wait(10f);
			Assert.False(UI_ShotDerbyIngame.instance.root_NetworkError.activeSelf);
			Assert.Equal("text_draw", UI_ShotDerbyIngame.instance.sprite_MultiResult.spriteName);
		}
	}
}
