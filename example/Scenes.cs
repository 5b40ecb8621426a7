using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using StateDictionary;

/// <summary>
/// Builds in code what the Unity project holds beside the scripts: the scenes "1. Logo", "2. Game"
/// and the six court scenes, and the Resources prefabs of the Shot Derby players and balls. Art is
/// a blank placeholder: sprites carry only a name. UI positions are pixels from the centre of the
/// screen, under a UI root at the world origin with scale 1.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// What an NGUI button calls when it is clicked: method on target, with arg when it takes one.
	/// </summary>
	public class ButtonLink
	{
		public UIButton button;
		public Component target;
		public string method;
		public object arg;
	}

	/// <summary>
	/// The buttons of the built scenes and what each calls; the tap command reads it.
	/// </summary>
	public static readonly List<ButtonLink> Links = new List<ButtonLink>();

	/// <summary>
	/// The full-screen widgets with a collider of the built scenes, by which a shown popup, panel or
	/// cover keeps touches from what lies beneath it; the tap command reads them.
	/// </summary>
	public static readonly List<UIWidget> Backdrops = new List<UIWidget>();

	// depths of the backdrops: a panel over the lobby, a popup or a screen over the game, the exit
	// question over the pause menu, a cover over everything
	const int PanelDepth = 1, PopupDepth = 2, ExitDepth = 3, CoverDepth = 4;

	public static void RegisterAll()
	{
		Links.Clear();
		Backdrops.Clear();
		Host.RegisterScene("1. Logo", Build_Logo);
		Host.RegisterScene("2. Game", Build_Game);
		foreach(string court in GameLogic_Shotderby.sceneAraay)
		{
			string name = court;
			Host.RegisterScene(name, () => Build_Court(name));
		}
		Host.RegisterPrefab("ShotDerby/Ball", () => Build_Ball("Ball"));
		Host.RegisterPrefab("ShotDerby/Ball_Multi", () => Build_Ball("Ball_Multi"));
		Host.RegisterPrefab("ShotDerby/D_team_center_lod_set", () => Build_Player("D_team_center_lod_set"));
		Host.RegisterPrefab("ShotDerby/D_team_forward_lod_set", () => Build_Player("D_team_forward_lod_set"));
	}

	#region helpers
	static GameObject Obj(GameObject parent, string name, float x, float y, float z = 0f, bool active = true)
	{
		GameObject go = new GameObject(name);
		if(parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		if(active == false)
			go.SetActive(false);
		return go;
	}

	static GameObject Off(GameObject parent, string name)
	{
		return Obj(parent, name, 0f, 0f, 0f, false);
	}

	static T Add<T>(GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	static UISprite Sprite(GameObject parent, string name, float x, float y, string sprite, bool active = true)
	{
		UISprite s = Add<UISprite>(Obj(parent, name, x, y, 0f, active));
		s.spriteName = sprite;
		return s;
	}

	static UILabel Label(GameObject parent, string name, float x, float y, string text, bool active = true)
	{
		UILabel l = Add<UILabel>(Obj(parent, name, x, y, 0f, active));
		l.text = text;
		return l;
	}

	/// <summary>
	/// A button: sprite, UIButton and a 160x60 BoxCollider; clicking it calls method on target.
	/// </summary>
	static UIButton Button(GameObject parent, string name, float x, float y, Component target, string method, object arg = null)
	{
		GameObject go = Obj(parent, name, x, y);
		UISprite s = Add<UISprite>(go);
		s.spriteName = "btn_" + name.ToLowerInvariant();
		s.width = 160;
		s.height = 60;
		UIButton b = Add<UIButton>(go);
		Add<BoxCollider>(go).size = new Vector3(160f, 60f, 1f);
		if(method != null)
			Link(b, target, method, arg);
		return b;
	}

	static void Link(UIButton button, Component target, string method, object arg = null)
	{
		Links.Add(new ButtonLink { button = button, target = target, method = method, arg = arg });
	}

	/// <summary>
	/// Gives a popup, a panel or a cover a blank full-screen widget with a collider at that depth.
	/// </summary>
	static GameObject Backdrop(GameObject go, int depth)
	{
		UIWidget w = Add<UIWidget>(Obj(go, "Backdrop", 0f, 0f));
		w.depth = depth;
		Add<BoxCollider>(w.gameObject).size = new Vector3(Screen.width, Screen.height, 1f);
		Backdrops.Add(w);
		return go;
	}

	/// <summary>
	/// An inactive popup with its backdrop, its text sprite and one button.
	/// </summary>
	static GameObject Popup(GameObject parent, string name, string text, Component target, string method)
	{
		GameObject go = Backdrop(Off(parent, name), PopupDepth);
		Sprite(go, "Text", 0f, 80f, text);
		Button(go, "Check", 0f, -40f, target, method);
		return go;
	}

	/// <summary>
	/// A screen of the 3-on-3 match, which is not in this code: an inactive object with a label.
	/// </summary>
	static GameObject Placeholder(GameObject parent, string name)
	{
		GameObject go = Off(parent, name);
		Label(go, "Text", 0f, 0f, name + " (3-on-3, not in this code)");
		return go;
	}

	/// <summary>
	/// The UI root at the world origin with an orthographic camera that sees one unit per pixel.
	/// </summary>
	static GameObject UIRoot(out Camera cam)
	{
		GameObject root = new GameObject("UI Root");
		Add<UIPanel>(root);
		GameObject camGo = Obj(root, "Camera", 0f, 0f, -1000f);
		cam = Add<Camera>(camGo);
		cam.orthographic = true;
		cam.orthographicSize = Screen.height * 0.5f;
		Add<UICamera>(camGo);
		return root;
	}
	#endregion

	#region 1. Logo
	static void Build_Logo()
	{
		Add<Account_Manager>(new GameObject("Account_Manager"));

		Sound_Manager sound = Add<Sound_Manager>(new GameObject("Sound_Manager"));
		sound.clip_LobbyBGM = AudioClip.Create("LobbyBGM");
		sound.clip_InGameBGM = AudioClip.Create("InGameBGM");
		sound.clip_InGameBGM2 = AudioClip.Create("InGameBGM2");
		sound.clip_InGameBGM3 = AudioClip.Create("InGameBGM3");
		sound.clip_InGameBGMWin = AudioClip.Create("InGameBGMWin");
		sound.clip_InGameBGMFever = AudioClip.Create("InGameBGMFever");
		// one clip per SoundClipType, in the enum's order, named without the prefix
		Array types = Enum.GetValues(typeof(SoundClipType));
		sound.clips_Effect = new AudioClip[types.Length];
		foreach(SoundClipType type in types)
		{
			sound.clips_Effect[(int)type] = AudioClip.Create(type.ToString().Replace("SoundClipType_", ""));
		}

		Camera cam;
		GameObject ui = UIRoot(out cam);
		Add<UI_Logo>(Sprite(ui, "Logo", 0f, 0f, "logo").gameObject);
	}
	#endregion

	#region 2. Game
	static void Build_Game()
	{
		Links.RemoveAll(l => l.button == null);
		Backdrops.RemoveAll(w => w == null);

		// the court: the rim with the board behind it (the court lies on +z), the net, the north
		// end's goal marker, the fences and the 3-on-3 ball
		GameObject managerGo = new GameObject("InPlayManager");
		InPlayManager inPlay = Add<InPlayManager>(managerGo);
		inPlay.gameRule = Add<GameRule>(managerGo);
		inPlay.gameRule.inPlay = inPlay;

		GameObject court = new GameObject("Court");
		inPlay.southGoal = Add<GoalHoop>(Obj(court, "SouthGoal", 0f, 3.05f, 0f));
		inPlay.pos_BackBoard = Obj(court, "BackBoard", 0f, 3.05f, -0.3f).transform;
		Transform northGoal = Obj(court, "NorthGoal", 0f, 3.05f, 28f).transform;
		inPlay.fence_North = Obj(court, "Fence_North", 0f, 0f, 30f);
		inPlay.fence_South = Obj(court, "Fence_South", 0f, 0f, -2f);
		inPlay.ball = Add<BasketBall>(Obj(court, "Ball", 0f, 0.12f, 6f));
		GameObject net = Obj(court, "Net", 0f, 2.85f, 0f);
		SwitchActive netSwitch = Add<SwitchActive>(net);
		netSwitch.ball = inPlay.ball;
		netSwitch.inter = Add<InteractiveCloth>(net);
		netSwitch.goal = inPlay.southGoal;

		// the teams: south (the user's, red) plays towards the north end, north (blue) towards the rim
		inPlay.south = Build_Team(inPlay, "South", TeamID.SOUTH_TEAM, CharacterModelColor.ModelColor_Red, 10f, inPlay.southGoal.transform, northGoal);
		inPlay.north = Build_Team(inPlay, "North", TeamID.NORTH_TEAM, CharacterModelColor.ModelColor_Blue, 16f, northGoal, inPlay.southGoal.transform);
		inPlay.south.enemyTeam = inPlay.north;
		inPlay.north.enemyTeam = inPlay.south;
		inPlay.south.isUserTeam = true;
		inPlay.userTeam = inPlay.south;

		// the game camera looks at the rim from the court
		GameObject camGo = new GameObject("GameViewCamera");
		camGo.tag = "MainCamera";
		camGo.transform.position = new Vector3(0f, 4f, 12f);
		camGo.transform.rotation = Quaternion.LookRotation(inPlay.southGoal.transform.position - camGo.transform.position);
		Add<Camera>(camGo);
		inPlay.gameViewCamera = Add<GameViewCamera>(camGo);
		TweenRotation camTween = Add<TweenRotation>(camGo);
		camTween.duration = 0.15f;
		camTween.enabled = false;

		// the court model shown behind the lobby
		GameObject lobbyCourt = new GameObject("LobbyCourt");

		Camera uiCam;
		GameObject ui = UIRoot(out uiCam);
		Add<UI_GameEvent>(Obj(ui, "GameEvent", 0f, 0f));

		// account panel: coins and the buttons that need sign-in, covered until sign-in answers
		GameObject accountGo = Obj(ui, "Account", 0f, 0f);
		UI_Account account = Add<UI_Account>(accountGo);
		account.label_Coin = Label(accountGo, "Coin", -500f, 320f, "0");
		Button(accountGo, "MoreCoin", -320f, 320f, account, "ButtonDelegate_MoreCoin");
		account.button_Signin = Button(accountGo, "Signin", 140f, 320f, account, "ButtonDelegate_Signin").gameObject;
		account.button_Leaderboard = Button(accountGo, "Leaderboard", 310f, 320f, account, "ButtonDelegate_Leaderboard").gameObject;
		account.button_Achievement = Button(accountGo, "Achievement", 480f, 320f, account, "ButtonDelegate_Achievement").gameObject;
		account.black_BeforeLogin = Backdrop(Sprite(accountGo, "BlackBeforeLogin", 0f, 0f, "black").gameObject, CoverDepth);

		// lobby with its popups
		GameObject lobbyGo = Obj(ui, "Lobby", 0f, 0f);
		UI_Lobby lobby = Add<UI_Lobby>(lobbyGo);
		Sprite(lobbyGo, "Title", 0f, 160f, "title");
		Button(lobbyGo, "Play", -300f, -20f, lobby, "ButtonDelegate_Play");
		Button(lobbyGo, "ShotDerby", 0f, -20f, lobby, "ButtonDelegate_ShotDerby");
		Button(lobbyGo, "MyTeam", 300f, -20f, lobby, "ButtonDelegate_MyTeam");
		Button(lobbyGo, "Tutorial", -300f, -200f, lobby, "ButtonDelegate_Tutorial");
		lobby.button_Sound = Button(lobbyGo, "Sound", 300f, -200f, lobby, "ButtonDelegate_Sound");
		lobby.button_Language = Button(lobbyGo, "Language", 480f, -200f, null, null);
		lobby.root_PopupSelectPlay = Backdrop(Off(lobbyGo, "PopupSelectPlay"), PopupDepth);
		Button(lobby.root_PopupSelectPlay, "Single", -200f, 40f, lobby, "ButtonDelegate_SinglePlay");
		Button(lobby.root_PopupSelectPlay, "Career", 200f, 40f, lobby, "ButtonDelegate_CareerPlay");
		Button(lobby.root_PopupSelectPlay, "Close", 0f, -80f, lobby, "ButtonDelegate_Close");
		lobby.root_PopupCheckCareer = Popup(lobbyGo, "PopupCheckCareer", "txt_need_myteam", lobby, "ButtonDelegate_CheckCareer");
		lobby.root_PopupNeedSign = Popup(lobbyGo, "PopupNeedSign", "txt_need_sign", lobby, "ButtonDelegate_NeedSign");
		lobby.black_BeforeLogin = account.black_BeforeLogin;

		// the 3-on-3 screens the lobby and the league choice open
		lobby.root_MyTeamSelect = Placeholder(ui, "MyTeamSelect");
		lobby.root_SingleTeamSelect = Placeholder(ui, "SingleTeamSelect");
		lobby.root_MyTeam = Placeholder(ui, "MyTeam");
		GameObject careerTeamSelect = Placeholder(ui, "CareerTeamSelect");
		GameObject tutorialGo = Placeholder(ui, "Tutorial");
		Add<UI_Tutorial>(tutorialGo);
		lobby.root_Tutorial = tutorialGo;

		// league choice
		GameObject leagueGo = Off(ui, "LeagueSelect");
		UI_LeagueSelect league = Add<UI_LeagueSelect>(leagueGo);
		league.sprite_League = Sprite(leagueGo, "League", 0f, 80f, "village_league");
		league.sprite_EntryCoin = Sprite(leagueGo, "EntryCoin", 0f, -60f, "entryfee_downtown");
		league.arrow_Left = Button(leagueGo, "Left", -420f, 80f, league, "ButtonDelegate_Left").gameObject;
		league.arrow_Right = Button(leagueGo, "Right", 420f, 80f, league, "ButtonDelegate_Right").gameObject;
		league.button_Enter = Button(leagueGo, "Enter", 0f, -180f, league, "ButtonDelegate_Enter");
		league.root_Unlock = Sprite(leagueGo, "Unlock", 0f, -180f, "locked", false).gameObject;
		Button(leagueGo, "Back", -540f, 240f, league, "ButtonDelegate_Back");
		Button(leagueGo, "Myteam", 540f, 240f, league, "ButtonDelegate_Myteam");
		league.root_PopupCoin = Popup(leagueGo, "PopupCoin", "txt_need_coin", league, "ButtonDelegate_Check");
		league.root_Lobby = lobbyGo;
		league.root_Myteam = lobby.root_MyTeam;
		league.root_CareerTeamSelect = careerTeamSelect;
		league.root_Tutorial = tutorialGo;
		lobby.root_LeagueSelect = leagueGo;

		account.root_Mission = Build_Mission(ui, account);
		account.root_MoreCoin = Build_MoreCoin(ui, account);

		// Shot Derby lobby
		GameObject derbyGo = Off(ui, "ShotDerby");
		UI_ShotDerby derby = Add<UI_ShotDerby>(derbyGo);
		derby.root_AutoScale = Obj(derbyGo, "AutoScale", 0f, 0f);
		Add<UI_AutoScale>(derby.root_AutoScale);
		Sprite(derby.root_AutoScale, "Title", 0f, 160f, "title_shotderby");
		Button(derby.root_AutoScale, "Start", -300f, -20f, derby, "ButtonDelegate_Start");
		derby.button_Connect = Button(derby.root_AutoScale, "Connect", 0f, -20f, derby, "ButtonDelegate_Connect");
		Button(derby.root_AutoScale, "Tutorial", 300f, -20f, derby, "ButtonDelegate_Tutorial");
		Button(derby.root_AutoScale, "Back", -540f, 240f, derby, "ButtonDelegate_Back");
		derby.black = Backdrop(Sprite(derbyGo, "Black", 0f, 0f, "black").gameObject, CoverDepth);
		derby.root_Lobby = lobbyGo;
		derby.root_Court = lobbyCourt;
		lobby.root_ShotDerby = derbyGo;

		// waiting room of the online game
		GameObject roomGo = Off(ui, "WaitingRoom");
		UI_WaitingRoom room = Add<UI_WaitingRoom>(roomGo);
		room.root_Search = Obj(roomGo, "Search", 0f, 0f);
		Sprite(room.root_Search, "Text", 0f, 0f, "txt_searching");
		room.root_Match = Off(roomGo, "Match");
		room.label_Host = Label(room.root_Match, "Host", -300f, 60f, "");
		room.label_Guest = Label(room.root_Match, "Guest", 300f, 60f, "");
		room.button_Start = Button(room.root_Match, "Start", 0f, -120f, room, "ButtonDelegate_Start").gameObject;
		room.root_NetworkError = Popup(roomGo, "NetworkError", "txt_network_error", room, "ButtonDelegate_NetworkErrorCheck");
		Button(roomGo, "Back", -540f, 240f, room, "ButtonDelegate_Back");
		room.ui_Shotderby = derby;
		derby.root_WaitingRoom = room;

		UI_ShotDerbyIngame ingame = Build_ShotDerbyIngame(ui);
		derby.root_ShotDerbyIngame = ingame.gameObject;
		room.root_ShotDerbyIngame = ingame.gameObject;

		inPlay.root_InGameUI = Build_InGame(ui, uiCam);

		inPlay.root_ExitPopUp = Backdrop(Off(ui, "ExitPopUp"), ExitDepth);
		Sprite(inPlay.root_ExitPopUp, "Text", 0f, 80f, "txt_exit");
		Button(inPlay.root_ExitPopUp, "Yes", -120f, -40f, inPlay, "ButtonDelegate_ExitYes");
		Button(inPlay.root_ExitPopUp, "No", 120f, -40f, inPlay, "ButtonDelegate_ExitNo");
	}

	/// <summary>
	/// A team of three (guard, forward, center) side by side at depth z.
	/// </summary>
	static Team Build_Team(InPlayManager inPlay, string name, TeamID id, CharacterModelColor color, float z, Transform ourGoal, Transform enemyGoal)
	{
		Team team = Add<Team>(new GameObject(name));
		team.inPlay = inPlay;
		team.team = id;
		team.ourGoal = ourGoal;
		team.enemyGoal = enemyGoal;
		PlayerPosition[] positions = { PlayerPosition.GUARD, PlayerPosition.FORWARD, PlayerPosition.CENTER };
		team.player = new PlayerInfo[positions.Length];
		for(int i=0; i<positions.Length; ++i)
		{
			GameObject go = Obj(team.gameObject, positions[i].ToString(), (i - 1) * 3f, 0f, z + (i == 1 ? 1f : 0f));
			PlayerInfo p = Add<PlayerInfo>(go);
			p.playerPosition = positions[i];
			p.animationControl = Add<PlayerAnimation>(go);
			p.animationControl.modelColor = color;
			p.aiSystem = Add<AISystem>(go);
			p.inputController = Add<InputController>(go);
			p.inputController.player = p;
			p.headBone = Obj(go, "Head", 0f, 1.8f, 0f).transform;
			team.player[i] = p;
		}
		team.guard = team.player[0];
		team.forward = team.player[1];
		team.center = team.player[2];
		return team;
	}

	/// <summary>
	/// Daily missions and challenges: nine daily rows, one challenge row per achievement.
	/// </summary>
	static GameObject Build_Mission(GameObject ui, UI_Account account)
	{
		GameObject go = Backdrop(Off(ui, "Mission"), PanelDepth);
		UI_Mission mission = Add<UI_Mission>(go);
		mission.ui_Account = account;
		mission.button_Tab = Button(go, "Tab", 0f, 240f, mission, "ButtonDelegate_Tab");
		Button(go, "Back", -540f, 240f, mission, "ButtonDelegate_Back");
		Button(go, "Achievement", 540f, 240f, mission, "ButtonDelegate_Achievement");
		GameObject scroll = Obj(go, "ScrollView", 0f, 140f);
		mission.scrollView = Add<UIScrollView>(scroll);
		mission.root_Daily = Obj(scroll, "Daily", 0f, 0f);
		for(int i=0; i<9; ++i)
			Build_MissionRow(mission.root_Daily, i, mission, "ButtonDelegate_DailyGet");
		mission.root_Challegne = Off(scroll, "Challenge");
		int count = AchievementCount();
		for(int i=0; i<count; ++i)
			Build_MissionRow(mission.root_Challegne, i, mission, "ButtonDelegate_ChallengeGet");
		mission.root_PopupCheck = Popup(go, "PopupCheck", "txt_get_coin", mission, "ButtonDelegate_Check");
		return go;
	}

	static void Build_MissionRow(GameObject parent, int i, UI_Mission mission, string method)
	{
		GameObject row = Obj(parent, "Row" + i, 0f, -100f * i);
		UI_MissionItemInfo info = Add<UI_MissionItemInfo>(row);
		info.label_Desc = Label(row, "Desc", -250f, 0f, "");
		info.label_Progress = Label(row, "Progress", 120f, 0f, "");
		info.label_Coin = Label(row, "Coin", 280f, 0f, "");
		info.button_Get = Button(row, "Get", 470f, 0f, mission, method, info);
	}

	/// <summary>
	/// The number of achievements the Play Games stand-in reads from achievements.txt.
	/// </summary>
	static int AchievementCount()
	{
		string path = Path.Combine(AppContext.BaseDirectory, "achievements.txt");
		if(File.Exists(path) == false)
			return 0;
		int count = 0;
		foreach(string line in File.ReadAllLines(path))
		{
			if(line.Trim().Length > 0 && line.StartsWith("#") == false)
				++count;
		}
		return count;
	}

	/// <summary>
	/// Coins for other games: one entry per game its ButtonDelegate_* methods pay for.
	/// </summary>
	static GameObject Build_MoreCoin(GameObject ui, UI_Account account)
	{
		GameObject go = Backdrop(Off(ui, "MoreCoin"), PanelDepth);
		UI_MoreCoin more = Add<UI_MoreCoin>(go);
		more.ui_Account = account;
		Button(go, "Back", -540f, 240f, more, "ButtonDelegate_Back");
		GameObject scroll = Obj(go, "ScrollView", 0f, 140f);
		more.scrollView = Add<UIScrollView>(scroll);
		string[] games = { "ExtremeRacing", "CannonShooter", "ShootingSoccer", "SoccerWars", "UrbanSkater", "Chess" };
		string[] coins = { "50,000", "25,000", "25,000", "25,000", "50,000", "50,000" };
		for(int i=0; i<games.Length; ++i)
		{
			GameObject item = Obj(scroll, games[i], 0f, -100f * i);
			Sprite(item, "Icon", -400f, 0f, "icon_" + games[i].ToLowerInvariant());
			MoreCoinItemInfo info = new MoreCoinItemInfo();
			info.gameName = games[i];
			info.label_Coin = Label(item, "Coin", 200f, 0f, coins[i]);
			info.button_Coin = Button(item, "Get", 450f, 0f, more, "ButtonDelegate_" + games[i]);
			more.list_ItemInfo.Add(info);
		}
		return go;
	}

	/// <summary>
	/// The Shot Derby game screen. While a game is played no active button lies over the swipe
	/// area (the bottom centre of the screen), so the buttons sit at y -40 or above.
	/// </summary>
	static UI_ShotDerbyIngame Build_ShotDerbyIngame(GameObject ui)
	{
		GameObject go = Off(ui, "ShotDerbyIngame");
		UI_ShotDerbyIngame u = Add<UI_ShotDerbyIngame>(go);

		u.root_SingleMode = Off(go, "SingleMode");
		u.label_BestScore = Label(u.root_SingleMode, "BestScore", -520f, 310f, "0");
		u.label_CurScore = Label(u.root_SingleMode, "CurScore", -520f, 250f, "0");

		u.root_MultiMode = Off(go, "MultiMode");
		u.root_Sync = Sprite(u.root_MultiMode, "Sync", 0f, 0f, "txt_waiting").gameObject;
		u.sprite_LeftPlayer = Sprite(u.root_MultiMode, "LeftPlayer", -560f, 310f, "woman_left");
		u.sprite_RightPlayer = Sprite(u.root_MultiMode, "RightPlayer", 440f, 310f, "man_right");
		u.sprite_GageLeft = Sprite(u.root_MultiMode, "GageLeft", -240f, 310f, "gage_blue");
		u.sprite_GageRight = Sprite(u.root_MultiMode, "GageRight", 240f, 310f, "gage_red");
		u.sprite_GageLeft.fillAmount = 0.5f;
		u.sprite_GageRight.fillAmount = 0.5f;
		u.sprite_Ball = Sprite(u.root_MultiMode, "Ball", 0f, 310f, "ball");

		// time, fever gauge and shot gauge (the bar grows up from the back sprite's position)
		u.label_Time = Label(go, "Time", 0f, 260f, "0.00");
		u.sprite_TimeGage = Sprite(go, "TimeGage", 0f, 230f, "time_gage");
		u.sprite_FeverGageBack = Sprite(go, "FeverGageBack", 0f, 190f, "fever_gage_back");
		u.sprite_FeverGage = Sprite(go, "FeverGage", 0f, 190f, "fever_gage_bar");
		u.sprite_FeverGage.fillAmount = 0f;
		u.sprite_FeverText2 = Sprite(go, "FeverText2", -220f, 190f, "txt_fever");
		GameObject gage = Obj(go, "ShootGage", 560f, 0f);
		u.sprite_GageBack = Sprite(gage, "GageBack", 0f, -250f, "shoot_gage_back");
		u.sprite_GageBack.width = 30;
		u.sprite_GageBack.height = 300;
		u.sprite_Gage = Sprite(gage, "Gage", 0f, -250f, "shoot_gage_bar");
		u.sprite_Gage.fillAmount = 0f;
		u.sprite_Arrow = Sprite(gage, "Arrow", 35f, -250f, "shoot_gage_arrow");

		// texts that pop up during play
		u.sprite_Start = Sprite(go, "Start", 0f, 100f, "txt_start", false);
		u.sprite_GoalType = Sprite(go, "GoalType", 0f, 130f, "nice", false);
		u.sprite_ShootBonus = Sprite(go, "ShootBonus", 0f, 70f, "Clean shot Bonus", false);
		u.sprite_MissItem = Sprite(go, "MissItem", 0f, 10f, "txt_miss_item", false);
		u.sprite_ComboCount1 = Sprite(go, "ComboCount1", -460f, 130f, "1", false);
		u.sprite_ComboCount2 = Sprite(go, "ComboCount2", -400f, 130f, "0", false);
		u.sprite_Combo = Sprite(go, "Combo", -290f, 130f, "txt_combo", false);
		u.sprite_FeverText = Sprite(go, "FeverText", 0f, 100f, "txt_fever_time", false);
		u.root_Fever = Off(go, "Fever");
		u.sprite_FeverTop = Sprite(u.root_Fever, "Top", 0f, 345f, "fever_frame1_top");
		u.sprite_FeverBottom = Sprite(u.root_Fever, "Bottom", 0f, -345f, "fever_frame1_top");
		u.sprite_FeverLeft = Sprite(u.root_Fever, "Left", -625f, 0f, "fever_frame1_left");
		u.sprite_FeverRight = Sprite(u.root_Fever, "Right", 625f, 0f, "fever_frame1_left");

		u.button_Pause = Button(go, "Pause", 560f, 300f, u, "ButtonDelegate_Pause");

		// tutorial: the guide with the swiping hand, and the popup between its steps
		u.root_Tutorial = Off(go, "Tutorial");
		Sprite(u.root_Tutorial, "Text", 0f, 130f, "txt_tutorial_swipe");
		u.tween_Hand = Add<TweenPosition>(Sprite(u.root_Tutorial, "Hand", 0f, -300f, "hand").gameObject);
		u.tween_Hand.from = new Vector3(0f, -300f, 0f);
		u.tween_Hand.to = new Vector3(0f, -100f, 0f);
		u.tween_Hand.duration = 1f;
		u.tween_Hand.enabled = false;
		u.tween_Hand.AddOnFinished(u.FinishTween_Hand);
		u.root_TutorialPopup = Backdrop(Off(go, "TutorialPopup"), PopupDepth);
		u.sprite_TutorialText = Sprite(u.root_TutorialPopup, "Text", 0f, 80f, "txt_tryitagain");
		Button(u.root_TutorialPopup, "Check", 0f, -40f, u, "ButtonDelegate_TutorialPopUp");

		u.root_NetworkError = Popup(go, "NetworkError", "txt_network_error", u, "ButtonDelegate_NetworkErrorCheck");

		u.root_Pause = Backdrop(Off(go, "PauseMenu"), PopupDepth);
		Button(u.root_Pause, "Resume", 0f, 200f, u, "ButtonDelegate_PauseResume");
		Button(u.root_Pause, "Restart", 0f, 120f, u, "ButtonDelegate_PauseRestart");
		Button(u.root_Pause, "Lobby", 0f, 40f, u, "ButtonDelegate_PauseLobby");
		Button(u.root_Pause, "Exit", 0f, -40f, u, "ButtonDelegate_PauseExit");

		// results
		u.root_Result = Backdrop(Off(go, "Result"), PopupDepth);
		u.root_SingleResult = Off(u.root_Result, "SingleResult");
		u.sprite_BestScore = Sprite(u.root_SingleResult, "BestScore", 0f, 230f, "txt_new_record", false);
		u.label_YourScore = Label(u.root_SingleResult, "YourScore", 0f, 160f, "0");
		u.label_YourCoin = Label(u.root_SingleResult, "YourCoin", 0f, 100f, "+0");
		Button(u.root_SingleResult, "Restart", -300f, -40f, u, "ButtonDelegate_SingleRestart");
		Button(u.root_SingleResult, "Mode", 0f, -40f, u, "ButtonDelegate_SingleMode");
		Button(u.root_SingleResult, "Lobby", 300f, -40f, u, "ButtonDelegate_SingleLobby");
		u.root_MultiResut = Off(u.root_Result, "MultiResult");
		u.sprite_MultiResult = Sprite(u.root_MultiResut, "WinLose", 0f, 230f, "text_win");
		u.label_YourScore2 = Label(u.root_MultiResut, "YourScore", 0f, 160f, "0");
		u.label_YourCoin2 = Label(u.root_MultiResut, "YourCoin", 0f, 100f, "+0");
		u.label_CurrentPoint = Label(u.root_MultiResut, "CurrentPoint", -200f, 40f, "0");
		u.label_WinningPoint = Label(u.root_MultiResut, "WinningPoint", 200f, 40f, "0");
		Button(u.root_MultiResut, "Restart", -300f, -40f, u, "ButtonDelegate_MultiRestart");
		Button(u.root_MultiResut, "Mode", 0f, -40f, u, "ButtonDelegate_MultiMode");
		Button(u.root_MultiResut, "Lobby", 300f, -40f, u, "ButtonDelegate_MultiLobby");

		// items of the single game, bought before it starts
		u.root_SingleItem = Off(go, "SingleItem");
		u.label_MyCoin = Label(u.root_SingleItem, "MyCoin", 420f, 220f, "0");
		u.label_ItemDesc = Label(u.root_SingleItem, "ItemDesc", 0f, 200f, "");
		u.sprite_Selected = Sprite(u.root_SingleItem, "Selected", 0f, 0f, "item_selected", false);
		string[] items = { "Point", "Time", "Miss", "Clean" };
		UIButton[] itemButtons = new UIButton[items.Length];
		for(int i=0; i<items.Length; ++i)
		{
			itemButtons[i] = Button(u.root_SingleItem, "Item" + items[i], -360f + 240f * i, 80f, null, null);
			Link(itemButtons[i], u, "ButtonDelegate_Item" + items[i], itemButtons[i].gameObject);
		}
		u.button_ItemPoint = itemButtons[0];
		u.button_ItemTime = itemButtons[1];
		u.button_ItemMiss = itemButtons[2];
		u.button_ItemClean = itemButtons[3];
		u.button_Point = u.button_ItemPoint.gameObject;
		Button(u.root_SingleItem, "Buy", -150f, -40f, u, "ButtonDelegate_ItemBuy");
		Button(u.root_SingleItem, "ItemStart", 150f, -40f, u, "ButtonDelegate_ItemStart");
		u.root_CoinWill = Backdrop(Off(u.root_SingleItem, "CoinWill"), PopupDepth);
		Sprite(u.root_CoinWill, "Text", 0f, 80f, "txt_buy_item");
		Button(u.root_CoinWill, "PopupBuy", -120f, -40f, u, "ButtonDelegate_ItemPopupBuy");
		Button(u.root_CoinWill, "PopupBack", 120f, -40f, u, "ButtonDelegate_ItemPopupBack");
		u.root_CoinScarce = Popup(u.root_SingleItem, "CoinScarce", "txt_need_coin", u, "ButtonDelegate_ItemPopupCheck");
		return u;
	}

	/// <summary>
	/// The 3-on-3 match UI: the virtual pad and its offense and defense buttons.
	/// </summary>
	static UI_InGame Build_InGame(GameObject ui, Camera uiCam)
	{
		GameObject go = Off(ui, "InGame");
		UI_InGame inGame = Add<UI_InGame>(go);
		GameObject stick = Obj(go, "JoyStick", -460f, -200f);
		UI_JoyStick joy = Add<UI_JoyStick>(stick);
		joy.radius = 60f;
		joy.returnSpeed = 10f;
		joy.rootPanel = Add<UIPanel>(go);
		joy.uiCam = uiCam;
		joy.centerPos = Obj(stick, "Center", 0f, 0f).transform;
		UIButton pad = Button(stick, "Pad", 0f, 0f, joy, "Pad_OnPress");
		Link(pad, joy, "Pad_OnDrag");
		Link(pad, joy, "Pad_OnRelese");
		joy.handle = Sprite(stick, "Handle", 0f, 0f, "joystick_handle").transform;
		joy.root_Dice = Sprite(go, "Dice", 0f, 100f, "dice", false).gameObject;
		joy.sprite_BoosterGage = Sprite(go, "BoosterGage", 460f, -330f, "booster_gage");
		joy.sprite_Man = Sprite(go, "BoosterMan", 380f, -330f, "booster_man");
		inGame.joyStick = joy;

		inGame.root_OffenseButton = Obj(go, "OffenseButton", 0f, 0f);
		Button(inGame.root_OffenseButton, "A", 380f, -120f, joy, "ButtonDelegate_Abutton");
		Button(inGame.root_OffenseButton, "B", 550f, -120f, joy, "ButtonDelegate_Bbutton");
		Build_PressButtons(inGame.root_OffenseButton, joy);
		inGame.root_DefenseButton = Off(go, "DefenseButton");
		Build_PressButtons(inGame.root_DefenseButton, joy);
		inGame.text_ReceiveA = Label(go, "ReceiveA", 0f, 0f, "A", false).transform;
		inGame.text_ReceiveB = Label(go, "ReceiveB", 0f, 0f, "B", false).transform;
		return inGame;
	}

	/// <summary>
	/// The C and D buttons, which act on press and on release.
	/// </summary>
	static void Build_PressButtons(GameObject parent, UI_JoyStick joy)
	{
		UIButton c = Button(parent, "C", 380f, -250f, joy, "ButtonDelegate_CbuttonPress");
		Link(c, joy, "ButtonDelegate_CbuttonRelese");
		UIButton d = Button(parent, "D", 550f, -250f, joy, "ButtonDelegate_DbuttonPress");
		Link(d, joy, "ButtonDelegate_DbuttonRelese");
	}
	#endregion

	#region court scenes and prefabs
	/// <summary>
	/// A court scene: its root, found by tag, with the court's texture.
	/// </summary>
	static void Build_Court(string name)
	{
		GameObject root = new GameObject("Root_Court");
		root.tag = "Root_Court";
		Texture2D tex = new Texture2D(4, 4);
		tex.name = name;
		Add<CourtInfo>(root).tex_Court = tex;
	}

	static GameObject Build_Ball(string name)
	{
		GameObject go = new GameObject(name);
		Add<BasketBall_Shotderby>(go);
		Add<Rigidbody>(go).isKinematic = true;
		return go;
	}

	/// <summary>
	/// A Shot Derby player: the animator sits on the root, where the state scripts that
	/// Player_ShotDerby adds get its clips' events.
	/// </summary>
	static GameObject Build_Player(string name)
	{
		GameObject go = new GameObject(name);
		Player_ShotDerby player = Add<Player_ShotDerby>(go);
		PlayerAnimation_ShotDerby ani = Add<PlayerAnimation_ShotDerby>(go);
		Animator animator = Add<Animator>(go);
		animator.AddState("Idle", 2f, true);
		animator.AddState("Dribble_Idle", 0.6f, true, new AnimationEvent { functionName = "AnimationEvent_PlayDribbleSound", time = 0.5f });
		animator.AddState("Run", 0.8f, true);
		animator.AddState("Shoot", 1f, false, new AnimationEvent { functionName = "AnimationEvent_EnableShoot", time = 0.4f });
		animator.AddState("Fever_Shoot", 0.8f, false, new AnimationEvent { functionName = "AnimationEvent_EnableShoot", time = 0.35f });
		ani.animator = animator;
		ani.ballAnimationBone = Obj(go, "BallBone", 0f, 2.2f, 0.3f).transform;
		ani.rightHand = Obj(go, "RightHand", 0.3f, 1.3f, 0.2f).transform;
		ani.player = player;
		player.ani = ani;
		player.ren = Add<SkinnedMeshRenderer>(Obj(go, "Mesh", 0f, 0f));
		player.ballPrefab = ((GameObject)Resources.Load("ShotDerby/Ball")).GetComponent<BasketBall_Shotderby>();
		player.ballPrefab_Multi = ((GameObject)Resources.Load("ShotDerby/Ball_Multi")).GetComponent<BasketBall_Shotderby>();
		return go;
	}
	#endregion
}
