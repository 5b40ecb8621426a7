/*
 * Move state that takes a player to the shooting spot at movePosIndex. It first turns toward the
 * spot, then runs there in a straight line at a fixed speed and updates curPosIndex on arrival.
 * For the local player the camera is detached and slid behind the new spot facing the goal, and
 * that camera coroutine switches to Dribble once the run has ended. The remote player switches to
 * Dribble as soon as it arrives.
 */
using UnityEngine;
using System.Collections;
using StateDictionary;

public class PlayerMove_ShotDerby : PlayerBase_ShotDerby
{
	//측정용 변수
	float destiDis;
	float curDis;
	
	Vector3 startPos = Vector3.zero;
	Vector3 destiPos = Vector3.zero;
	Vector3 moveDir = Vector3.zero;
	/// <summary>
	/// World units per second along the path.
	/// </summary>
	float moveSpeed = 7.0f;

	bool isMove = false;
	/// <summary>
	/// Ensures the camera coroutine starts only once per move.
	/// </summary>
	bool isCo = false;

	private void Awake()
	{
		stateType = PlayerState_ShotDerby.ShotDerby_Move;
	}

	public override void StateAction_Start()
	{
		startPos = transform.position;
		destiPos = GameLogic_Shotderby.instance.shootPosArray[player.movePosIndex];

		moveDir = (destiPos - startPos);
		destiDis = moveDir.magnitude;
		curDis = 0;
		
		isMove = false;
		isCo = false;
		moveDir.Normalize();

		// Running starts only after this rotation finishes, because Update waits for isMove.
		StartCoroutine( Co_RotateMoveDir() );
	}

	public override void StateAction_Stop()
	{
		// Even an interrupted move snaps to the destination and records it as the current spot.
		transform.position = destiPos;
		player.curPosIndex = player.movePosIndex;

		startPos = Vector3.zero;
		destiPos = Vector3.zero;
		moveDir = Vector3.zero;
		destiDis = 0;
		curDis = 0f;

		isMove = false;

		isCo = false;
		
		StopAllCoroutines();
	}

	IEnumerator Co_RotateMoveDir()
	{
		if( player.isMe )
		{
			GameLogic_Shotderby.instance.StopCamTween();
			// Detached so the camera no longer moves with its parent while the player turns and
			// runs.
			InPlayManager.Instnace.gameViewCamera.transform.parent = null;
		}
		
		yield return StartCoroutine( player.Co_Rotate( transform.rotation, Quaternion.LookRotation( moveDir ), 1, 100 ) );
		isMove = true;
		player.ani.Play_StateName( PlayerAnimationState.Run );
	}

	void Update()
	{
		if( !isMove ) return;

		curDis += moveSpeed * Time.deltaTime;
		
		// Once past 30% of the distance, the local player's camera starts sliding to its new
		// place.
		if( player.isMe && !isCo && curDis > destiDis * 0.3f )
		{
			isCo = true;
			StartCoroutine( Co_RotateGoalDir2(1.3f) );
		}

		if( curDis >= destiDis )
		{
			curDis = destiDis;
			FinishMove();
		}
		else
		{
			// The position is rebuilt from the start point each frame rather than stepped, so it
			// stays on the straight line.
			transform.position = startPos + (moveDir * curDis);
		}
	}
	
	//애니매이션 이벤트
	private void AnimationEvent_PlayStepSound()
	{
	}

	private void FinishMove()
	{
		transform.position = destiPos;
		player.curPosIndex = player.movePosIndex;

		isMove = false;

		if( player.isMe )
		{
			// The local player only idles here; Co_RotateGoalDir2 changes to Dribble after it sees
			// isMove turn false.
			player.ani.Play_StateName( PlayerAnimationState.Idle );
		}
		else
		{
			player.ChangeState( PlayerState_ShotDerby.ShotDerby_Dribble, false );
		}
		transform.forward = player.RotationToGoal();
	}
	
	IEnumerator Co_RotateGoalDir()
	{
		player.ani.Play_StateName( PlayerAnimationState.Idle );
		yield return StartCoroutine( player.Co_Rotate( transform.rotation, Quaternion.LookRotation( player.RotationToGoal() ), 1, 100 ) );
		player.ChangeState( PlayerState_ShotDerby.ShotDerby_Dribble, false );
	}

	//기획이 바뀐 카메라 로직
	IEnumerator Co_RotateGoalDir2( float speed )
	{
		var camTrans = InPlayManager.Instnace.gameViewCamera.transform;
		var endGoalDir = GameLogic_Shotderby.instance.goal.transform.position - destiPos;
		endGoalDir.y = 0;
		endGoalDir.Normalize();

		// The final camera yaw looks from the spot toward the goal, with a fixed pitch offset
		// added.
		var endRotation = Quaternion.Euler( Quaternion.LookRotation( endGoalDir ).eulerAngles + new Vector3( -9.384094f, 0f, 0f ) );

		var moveStartPos = camTrans.position;
		// The camera target is a fixed offset behind the spot in that rotation, keeping the
		// camera's current height.
		var moveEndPos = destiPos + (endRotation * new Vector3( 0, 1.050402f, -5.632968f ));
		moveEndPos.y = camTrans.position.y;

		float moveRate = 0;

		while( true )
		{
			// speed is progress per second, so 1.3 finishes the slide in about 0.77 seconds; the
			// camera re-aims at the goal every frame while moving.
			moveRate = Mathf.Clamp( moveRate + RealTime.deltaTime * speed, 0, 1 );
			camTrans.position = Vector3.Lerp( moveStartPos, moveEndPos, moveRate );
			
			var toGoal = GameLogic_Shotderby.instance.goal.transform.position;
			toGoal -= camTrans.position;
			toGoal.y = 0;
			camTrans.rotation = Quaternion.Euler( Quaternion.LookRotation( toGoal ).eulerAngles + new Vector3( -9.384094f, 0f, 0f ) );

			if( moveRate >= 1 )
			{
				moveRate = 0;
				break;
			}

			yield return null;
		}

		// Waits for the run to finish, so Dribble never starts mid-run.
		while( isMove )
		{
			yield return null;
		}

		player.ChangeState( PlayerState_ShotDerby.ShotDerby_Dribble, false );
	}
}
