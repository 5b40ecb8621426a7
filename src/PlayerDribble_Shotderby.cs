/*
 * Dribble state that turns an upward swipe by the local player into a shot. A touch in the lower
 * screen area starts the swipe, and its length drives the shoot gauge. When the swipe ends, its
 * length and angle become a landing point, which goes to the player's shoot state and, in
 * multiplayer, to the opponent. Get_CleanDis gives the swipe length needed for each area; it
 * places the gauge mark and decides how far the shot flies.
 */
using UnityEngine;

public class PlayerDribble_Shotderby : PlayerBase_ShotDerby
{
	float screenHeight, fullSwipeHeight;
	bool isDown = false;
	float swipeStartTime = 0;
	Vector3 swipeStartPos = Vector3.zero;
	Vector3 swipeEndPos = Vector3.zero;
	
	private void Awake()
	{
		stateType = PlayerState_ShotDerby.ShotDerby_Dribble;
		
		//swipe 관련
		screenHeight = Screen.height;
		// A swipe covering 66% of the screen height counts as full strength; on a 1000-pixel
		// screen that is 660 pixels.
		fullSwipeHeight = screenHeight * 0.66f;
	}
	
	public override void StateAction_Start()
	{
		transform.forward = player.RotationToGoal();
		player.ani.Play_StateName( StateDictionary.PlayerAnimationState.Dribble_Idle );
		player.Create_Ball();
		Init_Variable();

		if( player.isMe )
		{
			UI_ShotDerbyIngame.instance.Init_ShootGage( Get_CleanDis() );
		}

		if( GameLogic_ShotderbyTutorial.instance != null )
		{
			UI_ShotDerbyIngame.instance.tween_Hand.gameObject.SetActive( true );
			UI_ShotDerbyIngame.instance.FinishTween_Hand();
		}

		player.isSwipeStart = false;
	}
	
	public override void StateAction_Stop()
	{
		Init_Variable();

		player.isSwipeStart = false;
	}
	
	private void Init_Variable()
	{
		isDown = false;
		swipeStartTime = 0;
		swipeStartPos = Vector3.zero;
		swipeEndPos = Vector3.zero;
	}

	private void Update()
	{
		//me에서만
		if( !player.isMe ) return;

		Check_Swipe();
	}
	
	private void Check_Swipe()
	{
		if( !isDown )
		{
			isDown = Check_SwipeStart();
		}
		else if( isDown )
		{
			if( Check_SwipeEnd() )
			{
				player.isSwipeStart = false;

				isDown = false;
				
				Swipe();
			}
		}
	}
	
	private bool Check_SwipeStart()
	{
		//swipe 걸린시간 체크 시작
		if( Input.GetMouseButtonDown(0) )
		{
			// 터치 위치가 유효한 범위에 있는지?
			var gameViewCameraTransform = InPlayManager.Instnace.gameViewCamera.transform;
			var mousePos = gameViewCameraTransform.camera.ScreenToViewportPoint(Input.mousePosition);
			// Touches count only inside the viewport band x 0.16 to 0.86, y 0 to 0.34, and only
			// when not over a UI element.
			if( 0.16f <= mousePos.x && mousePos.x <= 0.86f && 0f <= mousePos.y && mousePos.y <= 0.34f &&
			   !UICamera.Raycast(Input.mousePosition) )
			{
				swipeStartTime = Time.realtimeSinceStartup;
				swipeStartPos = Input.mousePosition;

				if( GameLogic_ShotderbyTutorial.instance != null )
				{
					UI_ShotDerbyIngame.instance.tween_Hand.gameObject.SetActive( false );
				}

				// 터치 중인 상태를 저장
				player.isSwipeStart = true;

				return true;
			}
		}

		return false;
	}
	
	private bool Check_SwipeEnd()
	{
		swipeEndPos = Input.mousePosition;
		
		// Upward drag divided by the full swipe height, clamped to 0–1; for example, 330 pixels on
		// a 660-pixel full swipe gives 0.5.
		var ratio = Mathf.Clamp( (swipeEndPos.y - swipeStartPos.y) / fullSwipeHeight, 0f, 1f );
		// Read before the gauge is updated, so it holds the highest ratio reached so far; the
		// gauge only grows.
		var gageRate = UI_ShotDerbyIngame.instance.sprite_Gage.fillAmount;
		
		if( player.isMe && ratio >= gageRate )
		{
			UI_ShotDerbyIngame.instance.Set_ShootGage( ratio );
		}
		
		// The swipe ends after 0.5 seconds, on release, or as soon as the finger slides back below
		// its best height.
		if( Time.realtimeSinceStartup - swipeStartTime >= 0.5f || 
		   Input.GetMouseButtonUp(0) || ratio < gageRate )
		{
			// A downward swipe is flattened so that its vertical part is zero rather than
			// negative.
			if( swipeEndPos.y < swipeStartPos.y )
			{
				swipeEndPos.y = swipeStartPos.y;
			}
			return true;
		}
		return false;
	}
	
	//골대에 싯팅하지 않더라도 속도와 방향으로 골을 기대해볼 수 있다라는 점에서 기존 방법(무조건 골에 꽂히는, 그래서 종류가 많아지는 모델) 같은 방법과 다른 방식이라고 생각했습니다.
	private void Swipe()
	{
		var swipeDir = new Vector3( swipeEndPos.x - swipeStartPos.x, 0f, swipeEndPos.y - swipeStartPos.y );
		var goalPos = GameLogic_Shotderby.instance.goal.transform.position;
		var destiPos = Vector3.zero;
		
		//갈 수 있는 사정거리 매칭 ( 일정거리 + 스와이프의 강도 ) 
		var destiRange = player.RotationToGoal().magnitude;
		var ratio = Mathf.Clamp( swipeDir.z / fullSwipeHeight, 0f, 1f );

		var cleanDis = Get_CleanDis();

		// Each ratio unit past the area's clean value adds 3 units of range. With cleanDis 0.5 and
		// ratio 0.7 the shot grows by 0.6, while a ratio exactly at cleanDis keeps the base range.
		var addRange = (ratio - cleanDis) * 3f;
		destiRange += addRange;

		swipeDir.Normalize();
		
		//내적을 이용하여 전방방향과 싯팅 방향사이의 라디안 각도를 얻어올 수 있다	
		var dot = Vector3.Dot( Vector3.forward, swipeDir );

		var viewAng = 50f;
		// Swipes within 6 degrees of straight up snap to dead ahead.
		if( dot >= Mathf.Cos( 6f * Mathf.Deg2Rad ) )
		{
			swipeDir = Vector3.forward;
		}
		else
		{
			var rate = 1f;
			int shootAreaIndex = player.ShootAreaIndex();
			// Lower area indexes shrink the sideways deviation more: the divisor is 2 for index 3
			// or higher, 4 for index 2 and 6 otherwise.
			if( shootAreaIndex >= 3 )
			{
				rate = 2f;
			}
			else if( shootAreaIndex == 2 )
			{
				rate = 4f;
			}
			else
			{
				rate = 6f;
			}
			
			var angle = Mathf.Clamp( Mathf.Acos( dot ) * Mathf.Rad2Deg, 1f, viewAng );
			// The angle is clamped to 1–50 degrees and then reduced; a 25-degree swipe in area 2
			// becomes (25 - 1) / 4 = 6 degrees off center, on the side the swipe went.
			var angle2 = (angle - 1f) / rate;
			
			var cos = Mathf.Cos( angle2 * Mathf.Deg2Rad );
			var sin = Mathf.Sin( angle2 * Mathf.Deg2Rad );
			
			//Left, Right
			var x = sin;
			
			//Up
			var y = cos;
			
			if( swipeDir.x >= 0 )
			{
				swipeDir.x = x;
			}
			else 
			{
				swipeDir.x = -x;
			}
			
			swipeDir.z = y;

			swipeDir.Normalize();
		}
		
		//월드 방향에 맞추기
		var worldDir = transform.TransformDirection( swipeDir ).normalized;
		
		destiPos = transform.position + (worldDir * destiRange);

		destiPos.y = goalPos.y;

		// With useItemClean, a 10% roll replaces the landing point with the goal position itself.
		if( GameLogic_Shotderby.instance.useItemClean && Random.value <= 0.1f ) destiPos = goalPos;

		player.ChangeToShoot( destiPos );

		if( GameLogic_Shotderby.instance.IsMultiMode() )
			GameLogic_Shotderby.instance.SendPacket_Shoot( destiPos, transform.position, GameLogic_Shotderby.instance.isFeverMode, player.ball.isSpecial );
	}


	/// <summary>
	/// Maps the area index to the ratio that yields the base range: 4 gives 0.375, 3 gives 0.5, 2
	/// gives 0.625 and any other index 0.75.
	/// </summary>
	private float Get_CleanDis()
	{
		int shootAreaIndex = player.ShootAreaIndex();
		float cleanDis = 0f;

		if( shootAreaIndex == 4 )
		{
			cleanDis = 0.375f;
		}
		else if( shootAreaIndex == 3 )
		{
			cleanDis = 0.5f;
		}
		else if( shootAreaIndex == 2 )
		{
			cleanDis = 0.625f;
		}
		else 
		{
			cleanDis = 0.75f;
		}

		return cleanDis;
	}
}
