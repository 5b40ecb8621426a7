/*
 * Shoot state. On start it fixes the ball to the animation bone and plays the normal or the fever
 * shot. The animation event AnimationEvent_EnableShoot then frees the ball and launches it on an
 * arc toward player.goalPos, and the finish callback decides what follows. Fever for the local
 * player comes from GameLogic_Shotderby, and for the opponent from enemyFeverMode.
 */
using UnityEngine;
using StateDictionary;

public class PlayerShoot_ShotDerby : PlayerBase_ShotDerby
{
	bool isShootTimingFeverMode = false;

	private void Awake()
	{
		stateType = PlayerState_ShotDerby.ShotDerby_Shoot;
	}

	public override void Callback_FinishAnimation( StateDictionary.PlayerAnimationState state )
	{
		if (state == PlayerAnimationState.Shoot || state == PlayerAnimationState.Fever_Shoot)
		{
			if (player.isMe)
			{
				if (GameLogic_Shotderby.instance.isFeverMode)
				{
					// In fever the local player goes straight back to Dribble for the next shot;
					// otherwise the player settles into idle.
					player.ChangeState(PlayerState_ShotDerby.ShotDerby_Dribble, true);
				}
				else
				{
					player.ani.CrossFade_StateName( PlayerAnimationState.Idle, 0.1f );
				}
			}
			else
			{
				player.ani.CrossFade_StateName( PlayerAnimationState.Idle, 0.1f );
			}
		}
	}

	public override void StateAction_Stop()
	{
		isShootTimingFeverMode = false;
	}

	public override void StateAction_Start()
	{
		//애니매이션 bone에 공을 붙이고
		player.ani.Set_BallToAnimationBone( null );

		var aniState = PlayerAnimationState.Shoot;
		if( player.isMe )
		{
			if( GameLogic_Shotderby.instance.isFeverMode )
			{
				aniState = PlayerAnimationState.Fever_Shoot;
			}
		}
		else 
		{
			if( player.enemyFeverMode )
			{
				aniState = PlayerAnimationState.Fever_Shoot;
			}
		}

		//슛 애니매이션 실행
		player.ani.Play_StateName( aniState );
		if( player.isMe )
		{
			GameLogic_Shotderby.instance.CameraRotate();
		}
		
		transform.forward = player.RotationToGoal();

		// Fever is captured when the shot starts, so the release sound and the ball use the mode
		// the shot began in.
		isShootTimingFeverMode = GameLogic_Shotderby.instance.isFeverMode;
	}
	
	//애니매이션 이벤트
	private void AnimationEvent_EnableShoot()
	{
		//공에서 AddForce
		var ballBase = player.ball;
        var ball = ballBase.gameObject;
		ball.rigidbody.isKinematic = false;//물리 처리 다시 살리고
		ball.transform.parent = null; //부모를 분리한다. animation 재생 속도에 영향을 받지 않도록.
		
		if( player.isMe )
		{
			if( isShootTimingFeverMode )
			{
				Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_FeverShooting );
			}
			else
			{
				Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_Shooting );
			}
			ballBase.ShootRelese( Get_BallVelocity(), isShootTimingFeverMode );
		}
		else
		{
			ballBase.ShootRelese( Get_BallVelocity(), player.enemyFeverMode );	
			if (player.enemySpecial)
			{
				// The opponent's special flag is applied only after the ball has been released.
				ballBase.Set_Special();
			}
		}
	}
	
	Vector3 Get_BallVelocity()
	{
		var ballPos = player.ball.transform.position;
		var goalPos = player.goalPos;

		var destiPos = goalPos - ballPos;
		destiPos.y = 0;
		
		var goalHeight = goalPos.y;
		// The arc rises 0.5 to 2 units above the goal and grows with distance; a ball 5 units away
		// gives 2.0.
		var arcHeight = Mathf.Clamp( destiPos.magnitude * 0.5f - 0.5f, 0.5f, 2.0f );
		var peakHeight = goalHeight + arcHeight; // 골대를 넘는 높이의 포물선.
		var horizonLength = destiPos.magnitude; // 공과 골의 수평거리.

		var gravity = -Physics.gravity.y;
		var fallHeight = peakHeight - goalHeight;
		var riseHeight = peakHeight - ballPos.y;

		// Derived from v² = 2gh. With the goal at 3, the ball at 1, a distance of 5 and g of 9.81,
		// the peak is 5 and vy is about 8.86. The rise takes 0.90 s and the fall 0.64 s, so the
		// horizontal speed is 5 / 1.54 ≈ 3.24.
		var velocityY = Mathf.Sqrt( 2 * gravity * riseHeight ); //y축의 초기 속도량.
		var riseTime = velocityY / gravity;
		var fallTime = Mathf.Sqrt( 2 * fallHeight / gravity );
		var time = riseTime + fallTime;

		var velocityXZ = destiPos.normalized * (horizonLength / time);
		velocityXZ.y = velocityY;

		return velocityXZ;
	}
}
