/// <summary>
/// Enums of the game that the scripts name without a namespace.
/// </summary>
public enum PlayerState_ShotDerby
{
	/// <summary>
	/// A Shot Derby player's states. BasketBall_Shotderby checks for Shoot and, when the local
	/// player misses, switches to Dribble.
	/// </summary>
	ShotDerby_Dribble,
	ShotDerby_Shoot,
	ShotDerby_Move,
	ShotDerby_Pass,
	ShotDerby_Result,
}

/// <summary>
/// Get_GoalType picks one of these. Oops and Miss are the only values that do not count as a goal.
/// Bank wins over Clean whenever the ball touched the board.
/// </summary>
public enum ShotderbyGoalType
{
	GoalType_Normal,
	GoalType_Clean,
	GoalType_Bank,
	GoalType_Oops,
	GoalType_Miss,
}

public enum SimpleAction
{
	SimpleAction_StartSync,
}

public enum NetworkPacektType
{
	NetworkPacket_StartButton,
	NetworkPacket_MatchInfo,
	NetworkPacket_SyncGameStart,
	NetworkPacket_GameStart,
	NetworkPacket_Shoot,
	NetworkPacket_Move,
	NetworkPacekt_ChangeState,
	NetworkPacekt_SimpleAction,
}

/// <summary>
/// Each value has one row in dailyMissionTable and becomes one daily mission.
/// </summary>
public enum MissionType
{
	Shotderby_SinglePlay,
	Shotderby_MultiPlay,
	Shotderby_MultiWin,
	Shotderby_SingleCleanshot,
	Shotderby_MultiCleanshot,
	Shotderby_SingleBankshot,
	Shotderby_MultiBankshot,
	Shotderby_SingleFeverTime,
	Shotderby_MultiFeverTime,
}

public enum SoundClipType
{
	SoundClipType_AlarmCount,
	SoundClipType_Bosster,
	SoundClipType_Cheer1,
	SoundClipType_ComboFail,
	SoundClipType_ComboOk,
	SoundClipType_Dribble,
	SoundClipType_EndWin,
	SoundClipType_FeverShooting,
	SoundClipType_FeverShootingOk,
	SoundClipType_FeverStart,
	SoundClipType_Shooting,
	SoundClipType_ShottingOk,
	SoundClipType_Start,
}

/// <summary>
/// Local is the default signed-in type. Only GPGS lets the Play Games calls through.
/// </summary>
public enum AccountType
{
	AccountType_GPGS,
	AccountType_Local,
}

public enum UIEventEnum_Action
{
	UIGameEvent_Abutton,
	UIGameEvent_Bbutton,
	UIGameEvent_CbuttonPress,
	UIGameEvent_CbuttonRelese,
	UIGameEvent_DbuttonPress,
	UIGameEvent_DbuttonRelese,
}
