using UnityEngine;
using StateDictionary;

/// <summary>
/// One player of a 3-on-3 team. Each physics step it works out what Team ranks: the nearest
/// teammate, how open it stands, how near the enemy goal, how far from its own goal, and its speed.
/// </summary>
public class PlayerInfo : MonoBehaviour
{
	public Team team;
	public PlayerPosition playerPosition;
	public PlayerAnimation animationControl;
	public AISystem aiSystem;
	public InputController inputController;
	public BoosterEffect boosterEffect;
	public Transform headBone;

	public bool curUserInput = false;
	public bool havingBall = false;
	public bool amIreceiver = false;
	public bool shouldPass = false;

	public PlayerInfo nearestTeamMate;
	public float offensiveDegree;
	public float openDegree;
	public float locationDegree;
	public float speed;

	Vector3 prevPos;
	bool hasPrevPos = false;

	void FixedUpdate()
	{
		Vector3 pos = transform.position;

		nearestTeamMate = Get_Nearest(team.player, out _);
		Get_Nearest(team.enemyTeam.player, out openDegree);
		offensiveDegree = Mathf.Max(0f, 10f - Vector3.Distance(team.enemyGoal.position, pos));
		locationDegree = Vector3.Distance(team.ourGoal.position, pos);

		speed = hasPrevPos ? Vector3.Distance(prevPos, pos) / Time.fixedDeltaTime : 0f;
		prevPos = pos;
		hasPrevPos = true;
	}

	PlayerInfo Get_Nearest(PlayerInfo[] players, out float nearestDis)
	{
		PlayerInfo nearest = null;
		nearestDis = 1000f;
		for(int i=0; i<players.Length; ++i)
		{
			if(players[i] == this)
				continue;
			float dis = Vector3.Distance(players[i].transform.position, transform.position);
			if(dis < nearestDis)
			{
				nearestDis = dis;
				nearest = players[i];
			}
		}
		return nearest;
	}
}

/// <summary>
/// The player's model; modelColor is the colour of its kit.
/// </summary>
public class PlayerAnimation : MonoBehaviour
{
	public CharacterModelColor modelColor;
}

/// <summary>
/// The booster's look on a player: a placeholder whose enabled is the effect.
/// </summary>
public class BoosterEffect : MonoBehaviour
{
}

/// <summary>
/// The player's AI; the match sets the state it wants.
/// </summary>
public class AISystem : MonoBehaviour
{
	public class AIStateInfo
	{
		public string name;
	}

	public AIStateInfo currentState = new AIStateInfo { name = AIState.AISTATE_QUATERSTART.ToString() };

	public void ChangeAIState_ToWanted(AIState wantedState)
	{
		currentState = new AIStateInfo { name = wantedState.ToString() };
	}
}

/// <summary>
/// Switches a player between the user's pad and the AI. While the user has it, the pad's A and B
/// pass the ball and D turns the team's booster on and off.
/// </summary>
public class InputController : MonoBehaviour
{
	public PlayerInfo player;
	bool isListening = false;

	public void ChangeTo_UserInput()
	{
		player.curUserInput = true;
		if(isListening == false)
		{
			UI_GameEvent.Instance.delegate_Action += DelegateAction;
			isListening = true;
		}
	}

	public void ChangeTo_AI()
	{
		player.curUserInput = false;
		if(isListening == true)
		{
			UI_GameEvent.Instance.delegate_Action -= DelegateAction;
			isListening = false;
		}
	}

	void DelegateAction(UIEventEnum_Action action)
	{
		if(action == UIEventEnum_Action.UIGameEvent_Abutton || action == UIEventEnum_Action.UIGameEvent_Bbutton)
		{
			if(player.havingBall == false)
				return;
			PlayerInfo receiver = player.team.GetPassReceiver_FromButton(action, player);
			if(receiver == null)
				return;
			player.shouldPass = true;
			receiver.amIreceiver = true;
			player.team.passReceiver = receiver;
		}
		else if(action == UIEventEnum_Action.UIGameEvent_DbuttonPress)
		{
			player.team.BoosterOn();
		}
		else if(action == UIEventEnum_Action.UIGameEvent_DbuttonRelese)
		{
			player.team.BoosterOff();
		}
	}
}
