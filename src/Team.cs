/*
 * Keeps one side's possession state and per-tick role. Each FixedUpdate derives an action state
 * from possession and ball state: OFFENSE, RACE or DEFENSE. It then rescans the players for the
 * best attacker, the most open player and the closest to the ball. On offense it also runs the
 * game rules and the user team's pass-target markers. HaveBall and LostBall keep this team's owner
 * and InPlayManager's owner in step. The booster, quarter and game-finish methods push effect
 * toggles or wanted AI states to every player in the array.
 */
using UnityEngine;
using System.Collections;
using StateDictionary;
using System.Collections.Generic;

public class Team : MonoBehaviour 
{
	public InPlayManager inPlay;
	/// <summary>
	/// Set by HaveBall and cleared by LostBall or GameFinish; UpdateTeamAction reads it first, so
	/// holding the ball always means OFFENSE.
	/// </summary>
	public bool havingBall;
	public PlayerInfo ballOwner;
	public PlayerInfo passReceiver;
	public Team enemyTeam;
	/// <summary>
	/// Compared with the offense team in Quater_Start, and flips the left/right pass choice for
	/// SOUTH_TEAM in GetPassReceiver_FromButton.
	/// </summary>
	public TeamID team;
	//홈팀인지 어웨이팀인지다 	
	public TeamActionState actionState;
	public PlayerInfo[] player;
	public Transform ourGoal;
	public Transform enemyGoal;

	public PlayerInfo guard;
	public PlayerInfo forward;
	public PlayerInfo center;
	
	public PlayerInfo inBestPositionToAttack; //offensiveDegree가 제일 높은, 공을 잡았을때를 위해.
	public PlayerInfo bestForPassReceiving;	//패스를 받기엔 degree가 제일 높은 사람
	public PlayerInfo mostOpenPlayer;	//제일 자유로운사람
	
	/// <summary>
	/// Reset to 1000 at each UpdateBest call but filled only while defending or racing, so on
	/// offense it stays at 1000.
	/// </summary>
	public float closestDistanceFromBall;
	public float closestDistanceFromBallLanding;
	/// <summary>
	/// Player references here are not reset by UpdateBest; outside DEFENSE or RACE they keep their
	/// last values.
	/// </summary>
	public PlayerInfo closestToTheBall;
	public PlayerInfo closestToTheBall2;
	public PlayerInfo closestToTheBallLandingPosition;
	
	ParticleSystem createdBoosterEffect;
	/// <summary>
	/// Child particle systems of createdBoosterEffect, looked up on the first ChangeBooster call
	/// and reused afterwards.
	/// </summary>
	ParticleSystem[] ps;
	/// <summary>
	/// The state from the previous FixedUpdate, used to detect the single tick on which the team
	/// leaves OFFENSE.
	/// </summary>
	TeamActionState prevActionState;
	/// <summary>
	/// Set by GameFinish; from then on the half-court and offense-time rule checks are skipped.
	/// </summary>
	bool gameFinish;
	
	public GUIText debugText;

	public bool isUserTeam;
	public bool isBooster = false;

	/// <summary>
	/// The two teammates marked as pass targets for the user team; Set_ReceivePlayer keeps them
	/// distinct from the ball owner.
	/// </summary>
	public PlayerInfo receivePlayer_A;
	public PlayerInfo receivePlayer_B;

	public GameObject boosterPrefab;

	/// <summary>
	/// Adds a BoosterEffect to each user-controlled player's animation object on first use and
	/// enables it; disables it on AI players. isBooster lets Change_UserInput carry the effect over
	/// when control moves to another player.
	/// </summary>
	public void BoosterOn()
	{
		isBooster = true;
		for (int i = 0; i < player.Length; i++) 
		{
			if(player[i].curUserInput == true)
			{
				if(player[i].boosterEffect == null)
				{
					player[i].boosterEffect = player[i].animationControl.gameObject.AddComponent<BoosterEffect>();
				}
				player[i].boosterEffect.enabled = true;
			}
			else
			{
				if(player[i].boosterEffect != null)
				{
					player[i].boosterEffect.enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Does nothing until an effect exists. Clears the root and every child particle system before
	/// reparenting, so particles already emitted don't linger when the effect moves to the new
	/// player.
	/// </summary>
	void ChangeBooster(Transform playerTrans)
	{
		if(createdBoosterEffect == null)
		{
			return;
		}

		createdBoosterEffect.Clear();
		if(ps == null)
		{
			ps = createdBoosterEffect.GetComponentsInChildren<ParticleSystem>();
		}
		for (int i = 0; i < ps.Length; i++) 
		{
			ps[i].Clear();
		}
		createdBoosterEffect.transform.parent = playerTrans;
		createdBoosterEffect.transform.localPosition = new Vector3(0.02142724f, 1.07f, -0.09019326f);
	}

	public void BoosterOff()
	{
		// Clearing the flag makes a later Change_UserInput leave the new user player without the
		// effect.
		isBooster = false;
		if(createdBoosterEffect != null)
		{
			createdBoosterEffect.gameObject.SetActive(false);
		}

		for(int i=0; i< player.Length; ++i)
		{
			if(player[i].boosterEffect != null)
			{
				player[i].boosterEffect.enabled = false;
			}
		}
	}

	/// <summary>
	/// Each player gets its team back-reference here, before any Start or FixedUpdate runs. The
	/// state stays JUMP_BALL until the first FixedUpdate replaces it.
	/// </summary>
	void Awake()
	{
		for(int i=0; i<player.Length; ++i)
		{
			player[i].team = this;
		}
		
		actionState = TeamActionState.JUMP_BALL;
	}
	
	void Start()
	{
		// The monitor runs only when a debug label is assigned and the manager's debug mode is on.
		if(debugText && inPlay.showDebugMode)
			StartCoroutine(DebugMonitor());
	}

	/// <summary>
	/// UpdateTeamAction must run before UpdateBest, because UpdateBest's closest-player tracking
	/// depends on the current action state.
	/// </summary>
	void FixedUpdate()
	{
		UpdateTeamAction();
		UpdateBest();	//여기서 ai가 가질 주요 변수들이 계산된다.

		if(actionState == TeamActionState.OFFENSE)
		{
			if(gameFinish == false)
			{
				inPlay.gameRule.GameRule_HalfCourtViolation(this);
				inPlay.gameRule.GameRule_OffenseSecond(this);
			}

			Set_ReceivePlayer();
			if(isUserTeam)
			{
				inPlay.root_InGameUI.VirtualPad_SetOffenseUI(this);
			}
		}
		else
		{
			// Markers are cleared only on the first tick after leaving offense, not on every
			// defensive tick.
			if(prevActionState == TeamActionState.OFFENSE)
			{
				Clear_ReceivePlayer();
			}

			if(isUserTeam == true)
			{
				// The defense pad is shown while the opponent attacks or while a shot is in the
				// air, even though this team isn't marked as on offense then.
				if(enemyTeam.actionState == TeamActionState.OFFENSE || inPlay.ball.state == BallState.SHOOTING_BALL)
				{
					inPlay.root_InGameUI.VirtualPad_SetDefneseUI(this);
				}
			}
		}

		prevActionState = actionState;
	}

	/// <summary>
	/// Finds the first user-controlled player and maps its model color to a team: red to
	/// SOUTH_TEAM, blue to NORTH_TEAM. It then reports that player's position. Any other color
	/// returns without reporting.
	/// </summary>
	public void DefenseFromOffense_ToAndroid()
	{
		for (int i = 0; i < player.Length; i++)
		{
			if(player[i].curUserInput == true)
			{
				TeamID teamID = TeamID.NONE;
				if(player[i].animationControl.modelColor == CharacterModelColor.ModelColor_Red)
				{
					teamID = TeamID.SOUTH_TEAM;
				}
				else if(player[i].animationControl.modelColor == CharacterModelColor.ModelColor_Blue)
				{
					teamID = TeamID.NORTH_TEAM;
				}
				else
				{
					return;
				}
				
				AndroidManager.instnace.DefenseFromOffense_ToAndroid(teamID, player[i].playerPosition);
				break;
			}
		}
	}

	/// <summary>
	/// Works like DefenseFromOffense_ToAndroid, but it picks the first player holding the ball
	/// instead of the user-controlled one.
	/// </summary>
	public void OffenseFromDefense_ToAndroid()
	{
		for (int i = 0; i < player.Length; i++)
		{
			if(player[i].havingBall == true)
			{
				TeamID teamID = TeamID.NONE;
				if(player[i].animationControl.modelColor == CharacterModelColor.ModelColor_Red)
				{
					teamID = TeamID.SOUTH_TEAM;
				}
				else if(player[i].animationControl.modelColor == CharacterModelColor.ModelColor_Blue)
				{
					teamID = TeamID.NORTH_TEAM;
				}
				else
				{
					return;
				}
				
				AndroidManager.instnace.OffenseFromDefense_ToAndroid(teamID, player[i].playerPosition);
				break;
			}
		}
	}

	private void Clear_ReceivePlayer()
	{
		inPlay.root_InGameUI.PlayerText_ClearReceiveTarget();
	}

	/// <summary>
	/// Runs only for the user's team.
	/// </summary>
	public void Set_ReceivePlayer()
	{
		if(inPlay.userTeam != this)
		{
			return;
		}

		//이게 맨 아래로 들어간 이유는, 팀원 중 두명이 receivePlayer일 수 없는 조건경우가 있기 때문이다.
		if(receivePlayer_A == null && receivePlayer_B == null && havingBall == true && ballOwner != null)
		{
			// The owner's position picks the other two. For example, a CENTER owner gives A =
			// forward and B = guard; any other position returns without touching the UI.
			PlayerPosition ownerPos = ballOwner.playerPosition;
			if(ownerPos == PlayerPosition.CENTER)
			{
				receivePlayer_A = forward;
				receivePlayer_B = guard;
			}
			else if(ownerPos == PlayerPosition.FORWARD)
			{
				receivePlayer_A = center;
				receivePlayer_B = guard;
			}
			else if(ownerPos == PlayerPosition.GUARD)
			{
				receivePlayer_A = center;
				receivePlayer_B = forward;
			}
			else
			{
				return;
			}
		}
		else if(receivePlayer_A == ballOwner)
		{
			// The ball went to receiver A. A is replaced by the first array player who is neither
			// the new owner nor B, so the pair stays two distinct non-holders.
			for(int i=0; i< player.Length; ++i)
			{
				if(player[i] != ballOwner && player[i] != receivePlayer_B)
				{
					receivePlayer_A = player[i];
					break;
				}
			}
		}
		else if(receivePlayer_B == ballOwner)
		{
			// Mirrors the case above for receiver B, keeping A fixed.
			for(int i=0; i<player.Length; ++i)
			{
				if(player[i] != ballOwner && player[i] != receivePlayer_A)
				{
					receivePlayer_B = player[i];
					break;
				}
			}
		}

		// Refreshes the on-screen markers over both receivers' heads on every offensive tick,
		// projected through the game view camera.
		inPlay.root_InGameUI.PlayerText_SetReceiveTarget(receivePlayer_A.headBone, receivePlayer_B.headBone, inPlay.gameViewCamera.camera);
	}


	/// <summary>
	/// Splits teammates by x relative to curPlayer. A later array player overwrites an earlier one
	/// on the same side. For example, with cur at x=0 and teammates at x=2 and x=-1, left is the
	/// x=2 player and right is the x=-1 player. On NORTH_TEAM, the A button then returns the x=-1
	/// player. Any button other than A or B gets null.
	/// </summary>
	public PlayerInfo GetPassReceiver_FromButton(UIEventEnum_Action buttonEnum, PlayerInfo curPlayer)
	{
		PlayerInfo left = null;
		PlayerInfo right = null;
		Vector3 curPos = curPlayer.transform.position;

		for(int i=0; i< player.Length; ++i)
		{
			Vector3 checkPos = player[i].transform.position;
			if(player[i] != curPlayer && checkPos.x >= curPos.x)
			{
				left = player[i];
			}
			else if(player[i] != curPlayer && checkPos.x < curPos.x)
			{
				right = player[i];
			}
		}

		if(team == TeamID.SOUTH_TEAM)
		{
			// SOUTH_TEAM swaps the sides so each button keeps its on-screen direction for that
			// team.
			PlayerInfo temp = left;
			left = right;
			right = temp;
		}

		// When both teammates lie on one side, falls back to the nearest teammate and the first
		// other teammate.
		if(left == null || right == null)
		{
			left = curPlayer.nearestTeamMate;
			for(int i=0; i< player.Length; ++i)
			{
				if(player[i] != left && player[i] != curPlayer)
				{
					right = player[i];
					break;
				}
			}
		}
		
		if(buttonEnum == UIEventEnum_Action.UIGameEvent_Abutton)
		{
			return right;
		}
		else if(buttonEnum == UIEventEnum_Action.UIGameEvent_Bbutton)
		{
			return left;
		}
		
		return null;
	}
	
	
	/// <summary>
	/// Waits 0.5 s, then every 0.3 s rewrites the label with each role's AI state and degrees. A
	/// trailing * marks the holder and # a receiver.
	/// </summary>
	IEnumerator  DebugMonitor()
	{
		Debug.Log("sdfsdF");
		yield return new WaitForSeconds(0.5f);
		debugText.gameObject.SetActive(true);
		
		while(true)
		{
			float locationD = 0f;
			float offenD = 0f;
			float openD = 0f;
			float speed = 0f;

			
			debugText.text = "TEAM STATUS : " + gameObject.name + "\n";
			debugText.text += "ACTION STATE : " + actionState + "\n";
			
			// FloorToInt(x*10)/10 truncates to one decimal toward negative infinity: 3.47 becomes
			// 3.4, and -0.25 becomes -0.3.
			locationD = Mathf.FloorToInt(center.locationDegree * 10f) / 10f;
			offenD = Mathf.FloorToInt(center.offensiveDegree * 10f) / 10f;
			openD = Mathf.FloorToInt(center.openDegree * 10f) / 10f;
			speed = Mathf.FloorToInt(center.speed * 10f) / 10f;
			debugText.text += "CENTER : " + center.aiSystem.currentState.name + " : "
				+ "A " + offenD + ", L " + locationD + ", F " + openD + ", S " + speed;
			if (center.havingBall) {
				debugText.text += " *";
			}
			if (center.amIreceiver) {
				debugText.text += " #";
			}
			debugText.text += "\n";

			locationD = Mathf.FloorToInt(forward.locationDegree * 10f) / 10f;
			offenD = Mathf.FloorToInt(forward.offensiveDegree * 10f) / 10f;
			openD = Mathf.FloorToInt(forward.openDegree * 10f) / 10f;
			speed = Mathf.FloorToInt(forward.speed * 10f) / 10f;
			debugText.text += "FORWARD : " + forward.aiSystem.currentState.name + " : "
				+ "A " + offenD + ", L " + locationD + ", F " + openD + ", S " + speed;
			if(forward.havingBall)
			{
				debugText.text += " *";
			}
			if(forward.amIreceiver)
			{
				debugText.text += " #";
			}
			debugText.text += "\n";

			locationD = Mathf.FloorToInt(guard.locationDegree * 10f) / 10f;
			offenD = Mathf.FloorToInt(guard.offensiveDegree * 10f) / 10f;
			openD = Mathf.FloorToInt(guard.openDegree * 10f) / 10f;
			speed = Mathf.FloorToInt(guard.speed * 10f) / 10f;
			debugText.text += "GUARD : " + guard.aiSystem.currentState.name + " : "
				+ "A " + offenD + ", L " + locationD + ", F " + openD + ", S " + speed;
			if(guard.havingBall)
			{
				debugText.text += " *";
			}
			if(guard.amIreceiver)
			{
				debugText.text += " #";
			}

			// The font tracks screen width: 1200 px gives size 20.
			debugText.fontSize = Screen.width / 60;
			
			yield return new WaitForSeconds(0.3f);
		}
	}

	//----------------------------------------------------------------Team selection
	void UpdateTeamAction()
	{
		// Possession comes before ball state. A team without the ball races for it when it is FREE
		// and defends in any other ball state.
		if(havingBall)
		{
			actionState = TeamActionState.OFFENSE;
		}
		else if(inPlay.ball.state == BallState.FREE)
		{
			actionState = TeamActionState.RACE;
		}
		else if(inPlay.ball.state != BallState.FREE)
		{
			actionState = TeamActionState.DEFENSE;
		}
	}

	/// <summary>
	/// inBestPositionToAttack and mostOpenPlayer become the players with the highest
	/// offensiveDegree and openDegree, with the first one kept on ties. The closest-player fields
	/// are tracked only in DEFENSE or RACE.
	/// </summary>
	void UpdateBest()
	{
		int amount = player.Length;
		float offenD = -1000f;
		float openD = -1000f;
		float bestOffenD = 0f;
		closestDistanceFromBall = 1000f;
		float closestDistanceFromBall2 = 1000f;
		closestDistanceFromBallLanding = 1000f;
		mostOpenPlayer = null;
		inBestPositionToAttack = null;
		for(int i=0; i<amount; ++i)
		{
			if(player[i].offensiveDegree > offenD)
			{
				offenD = player[i].offensiveDegree;
				inBestPositionToAttack = player[i];
			}
			if(player[i].openDegree > openD)
			{
				openD = player[i].openDegree;
				mostOpenPlayer = player[i];
			}
			if(actionState == TeamActionState.OFFENSE && player[i].offensiveDegree > bestOffenD)
			{
				bestOffenD = player[i].offensiveDegree;
				inBestPositionToAttack = player[i];
			}
			
			if(actionState == TeamActionState.DEFENSE || actionState == TeamActionState.RACE)
			{
				float dis = Vector3.Distance(inPlay.ball.transform.position, player[i].transform.position);
				//player checker
				if(dis < closestDistanceFromBall)
				{
					// Keeps the two nearest players to the ball. For distances 4, 2, 3, the
					// results are closest = player 1 at 2 and second = player 2 at 3.
					closestDistanceFromBall2 = closestDistanceFromBall;
					closestToTheBall2 = closestToTheBall;
					closestDistanceFromBall = dis;
					closestToTheBall = player[i];
				}
				else if(dis < closestDistanceFromBall2)
				{
					closestDistanceFromBall2 = dis;
					closestToTheBall2 = player[i];
				}
				
				// The landing position is tracked separately from the ball's current position, so
				// a team can head to where a loose ball will come down.
				dis = Vector3.Distance(inPlay.ball.landingPosition, player[i].transform.position);
				if(dis < closestDistanceFromBallLanding)
				{
					closestDistanceFromBallLanding = dis;
					closestToTheBallLandingPosition = player[i];
				}
			}
		}
	
	}

	/// <summary>
	/// Priority order: a non-owner who is both best attacker and most open; then the best attacker
	/// if its openDegree is at least 3.5; then the most open non-owner; finally the owner's nearest
	/// teammate.
	/// </summary>
	public PlayerInfo UpdateBestPassReceiver(PlayerInfo owner)
	{
		if(inBestPositionToAttack != owner && inBestPositionToAttack == mostOpenPlayer)
		{
			return mostOpenPlayer;
		}
		else if(inBestPositionToAttack != owner && inBestPositionToAttack.openDegree >= 3.5f)
		{
			return inBestPositionToAttack;
		}
		else if(mostOpenPlayer != owner)
		{
			return mostOpenPlayer;
		}
		else
		{
			return owner.nearestTeamMate;
		}		
	}

	
	public void HaveBall(PlayerInfo player)
	{
		havingBall = true;
		ballOwner = player;
		// The owner is also published on InPlayManager, and LostBall clears that global value only
		// while it still points at this team's owner.
		inPlay.ballOwner = player;
		player.havingBall = true;
		passReceiver = null;
	}

	public void LostBall()
	{
		// This check keeps the global owner when another team has already taken the ball.
		if(ballOwner == inPlay.ballOwner)
		{
			inPlay.ballOwner = null;
		}
		havingBall = false;
		ballOwner = null;
		// Clears the flag on every player, not just the recorded owner.
		for(int i=0; i<player.Length; ++i)
		{
			player[i].havingBall = false;
		}
	}

	//Start치면 호출(어웨이팀)/ smallRoutine치면 호출됨(홈팀)
	public void Change_UserInput(PlayerInfo targetPlayer)
	{
		// Only targetPlayer switches to user input, and gets the booster effect only while
		// isBooster is set. Every other player switches to AI and loses the effect. If
		// targetPlayer isn't in the array, all players become AI.
		for(int i=0; i<player.Length; ++i)
		{
			if(player[i] == targetPlayer)
			{
				player[i].inputController.ChangeTo_UserInput();

				if(isBooster)
				{
					if(player[i].boosterEffect == null)
					{
						player[i].boosterEffect = player[i].animationControl.gameObject.AddComponent<BoosterEffect>();
					}
					player[i].boosterEffect.enabled = true;
				}
				else
				{
					if(player[i].boosterEffect != null)
					{
						player[i].boosterEffect.enabled = false;
					}
				}
			}
			else
			{
				player[i].inputController.ChangeTo_AI();
				if(player[i].boosterEffect != null)
				{
					player[i].boosterEffect.enabled = false;
				}
			}
		}
	}
	
	public void Quater_End()
	{
		// Pass flags are reset before the players receive the quarter-end AI state.
		Clear();
		
		for(int i=0; i<player.Length; ++i)
		{
			player[i].aiSystem.ChangeAIState_ToWanted(AIState.AISTATE_QUATEREND);
		}
	}

	public bool isOffenseWhenQuaterStart;

	public void Quater_Start(TeamID offenseTeamID)
	{
		// Records whether this team attacks first in the new quarter.
		isOffenseWhenQuaterStart = (team == offenseTeamID);
		for(int i=0; i<player.Length; ++i)
		{
			player[i].aiSystem.ChangeAIState_ToWanted(AIState.AISTATE_QUATERSTART);
		}
	}
	
	public void OffenseTimeOver()
	{
		for(int i=0; i<player.Length; ++i)
		{
			// Every player is sent the backcourt AI state when the offense time runs out.
			player[i].aiSystem.ChangeAIState_ToWanted(AIState.AISTATE_BACKCOURT);
		}
	}

	public bool isWin;

	public void GameFinish(bool isWin)
	{
		// The flag stops the rule checks in FixedUpdate, and LostBall drops possession before the
		// result state is sent.
		gameFinish = true;
		this.isWin = isWin;
		
		LostBall();
		
		for(int i=0; i<player.Length; ++i)
		{
			player[i].aiSystem.ChangeAIState_ToWanted(AIState.AISTATE_RESULT);
		}
	}

	public void Clear()
	{
		for(int i=0; i<player.Length; ++i)
		{
			// Resets pass intent and receiver marks so no pass carries over.
			player[i].shouldPass = false;
			player[i].amIreceiver = false;
		}
	}
	
	public void Set_ShotDerby()
	{
		for(int i=0; i<player.Length; ++i)
		{
			// Hides every player object of this team.
			player[i].gameObject.SetActive(false);
		}
	}

}
