/// <summary>
/// Enums of the game that the scripts name as StateDictionary.X.
/// </summary>
namespace StateDictionary
{
	public enum PlayerAnimationState
	{
		None,
		Idle,
		Dribble_Idle,
		Run,
		Shoot,
		Fever_Shoot,
	}

	/// <summary>
	/// Leagues in the order they are reached; the screens compare them with &lt; and &gt;.
	/// </summary>
	public enum LeagueType
	{
		LeagueType_None,
		LeagueType_Village,
		LeagueType_Downtown,
		LeagueType_Championship,
	}

	public enum GameModeState
	{
		NONE,
		SINGLE,
		CAREER,
	}

	public enum TeamName
	{
		TeamName_None,
	}

	public enum UIState
	{
		UIState_LeagueSelect,
	}

	public enum TeamID
	{
		NONE,
		NORTH_TEAM,
		SOUTH_TEAM,
	}

	public enum TeamActionState
	{
		JUMP_BALL,
		OFFENSE,
		DEFENSE,
		RACE,
	}

	public enum BallState
	{
		FREE,
		SHOOTING_BALL,
	}

	public enum PlayerPosition
	{
		GUARD,
		FORWARD,
		CENTER,
	}

	public enum CharacterModelColor
	{
		ModelColor_Red,
		ModelColor_Blue,
	}

	public enum AIState
	{
		AISTATE_QUATERSTART,
		AISTATE_QUATEREND,
		AISTATE_BACKCOURT,
		AISTATE_RESULT,
	}
}
