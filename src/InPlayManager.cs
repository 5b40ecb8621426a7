using UnityEngine;

/// <summary>
/// Holds the court of the game scene: the goal, both teams, the ball, the camera and the in-game UI,
/// and the choices that carry over to the next load of the scene.
/// </summary>
public class InPlayManager : MonoBehaviour
{
	public static InPlayManager Instnace = null;

	public static bool isReStart = false;
	public static bool isMyteam = false;
	public static bool isNext = false;
	public static int nextRound = 0;
	public static StateDictionary.LeagueType restartLeague = StateDictionary.LeagueType.LeagueType_None;
	public static StateDictionary.LeagueType nextLeague = StateDictionary.LeagueType.LeagueType_None;
	public static StateDictionary.GameModeState restartGameMode = StateDictionary.GameModeState.NONE;

	public GoalHoop southGoal;
	public Transform pos_BackBoard;
	public Team north;
	public Team south;
	public Team userTeam;
	public GameViewCamera gameViewCamera;
	public GameObject fence_North;
	public GameObject fence_South;
	public BasketBall ball;
	public GameRule gameRule;
	public UI_InGame root_InGameUI;
	public PlayerInfo ballOwner;
	public GameObject root_ExitPopUp;

	public StateDictionary.LeagueType curLeague = StateDictionary.LeagueType.LeagueType_None;
	public StateDictionary.GameModeState gameMode = StateDictionary.GameModeState.NONE;
	public bool showDebugMode = false;

	void Awake()
	{
		Instnace = this;
	}

	/// <summary>
	/// Lines the user team's players up side by side in front of the team view of the camera,
	/// standing upright and facing it.
	/// </summary>
	public void Tutorial_SetPlayerPosition()
	{
		Vector3 toCamera = gameViewCamera.tutorialPos - gameViewCamera.tutorialLookAt;
		toCamera.y = 0f;
		PlayerInfo[] players = userTeam.player;
		for(int i=0; i<players.Length; ++i)
		{
			players[i].transform.position = gameViewCamera.tutorialLookAt + Vector3.right * ((i - (players.Length - 1) * 0.5f) * 1.5f);
			players[i].transform.forward = toCamera;
		}
	}

	public void Show_ExitPopUp()
	{
		root_ExitPopUp.SetActive(true);
	}

	// Exit PopUp
	public void ButtonDelegate_ExitYes()
	{
		Application.Quit();
	}

	public void ButtonDelegate_ExitNo()
	{
		root_ExitPopUp.SetActive(false);
	}
}
