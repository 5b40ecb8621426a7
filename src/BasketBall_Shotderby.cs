using UnityEngine;

/// <summary>
/// The Shot Derby ball. Once shot it flies with its Rigidbody, bounces off the backboard, and
/// decides the shot where it comes down through the rim's height; then it reports once and is
/// destroyed shortly after.
/// </summary>
public class BasketBall_Shotderby : MonoBehaviour
{
	public Player_ShotDerby player;
	public bool isSpecial = false;

	// sizes in metres: the rim's inner radius, the ball's radius, and the backboard's face, measured
	// from the rim's centre and height
	public float rimRadius = 0.23f;
	public float ballRadius = 0.12f;
	public float boardDistance = 0.3f;
	public float boardHalfWidth = 0.9f;
	public float boardBottom = -0.15f;
	public float boardTop = 1.05f;
	public float boardBounce = 0.6f;

	bool isFever = false;
	bool isShoot = false;
	bool touchBoard = false;
	Vector3 prevPos;
	Vector3 shootPos;

	public void Set_Special()
	{
		isSpecial = true;
	}

	public void ShootRelese(Vector3 velocity, bool isFever)
	{
		this.isFever = isFever;
		rigidbody.isKinematic = false;
		rigidbody.velocity = velocity;
		prevPos = transform.position;
		shootPos = player.transform.position;
		touchBoard = false;
		isShoot = true;
	}

	void FixedUpdate()
	{
		if( isShoot == false ) return;

		Vector3 goalPos = GameLogic_Shotderby.instance.goal.transform.position;
		Vector3 pos = transform.position;

		Check_BackBoard( goalPos, pos );

		// decides where the ball comes down through the rim's height
		if( prevPos.y >= goalPos.y && pos.y < goalPos.y && rigidbody.velocity.y < 0f )
		{
			float rate = (prevPos.y - goalPos.y) / (prevPos.y - pos.y);
			Vector3 crossPos = Vector3.Lerp( prevPos, pos, rate );
			crossPos.y = goalPos.y;
			isShoot = false;
			Report( Get_GoalType( Vector3.Distance( crossPos, goalPos ) ) );
		}
		prevPos = transform.position;
	}

	/// <summary>
	/// The board faces the court; a ball that reaches its face bounces back and loses its sideways
	/// speed.
	/// </summary>
	void Check_BackBoard( Vector3 goalPos, Vector3 pos )
	{
		Vector3 boardPos = GameLogic_Shotderby.instance.pos_BackBoard.position;
		Vector3 normal = goalPos - boardPos;
		normal.y = 0f;
		normal.Normalize();
		Vector3 side = new Vector3( normal.z, 0f, -normal.x );
		Vector3 boardFace = goalPos - normal * boardDistance;

		Vector3 velocity = rigidbody.velocity;
		float normalSpeed = Vector3.Dot( velocity, normal );
		float height = pos.y - goalPos.y;
		if( Vector3.Dot( pos - boardFace, normal ) < ballRadius && normalSpeed < 0f &&
		   Mathf.Abs( Vector3.Dot( pos - boardFace, side ) ) <= boardHalfWidth && boardBottom <= height && height <= boardTop )
		{
			velocity = normal * (-normalSpeed * boardBounce) + Vector3.up * velocity.y;
			rigidbody.velocity = velocity;
			pos += normal * (ballRadius - Vector3.Dot( pos - boardFace, normal ));
			transform.position = pos;
			touchBoard = true;
		}
	}

	ShotderbyGoalType Get_GoalType( float distance )
	{
		if( distance <= rimRadius )
		{
			if( touchBoard ) return ShotderbyGoalType.GoalType_Bank;
			if( distance <= rimRadius - ballRadius ) return ShotderbyGoalType.GoalType_Clean;
			return ShotderbyGoalType.GoalType_Normal;
		}
		if( distance <= rimRadius + ballRadius || touchBoard ) return ShotderbyGoalType.GoalType_Oops;
		return ShotderbyGoalType.GoalType_Miss;
	}

	void Report( ShotderbyGoalType goalType )
	{
		bool isGoal = goalType != ShotderbyGoalType.GoalType_Oops && goalType != ShotderbyGoalType.GoalType_Miss;

		if( GameLogic_ShotderbyTutorial.instance != null )
		{
			if( isGoal ) GameLogic_ShotderbyTutorial.instance.GoalSuccess( goalType );
			else         GameLogic_ShotderbyTutorial.instance.GoalFail();
		}
		else if( isGoal )
		{
			// the shot scores from where it was shot: the opponent's move is sent when its ball comes
			// down on its own side, so here it may already be running to its next spot
			Vector3 playerPos = player.transform.position;
			player.transform.position = shootPos;
			GameLogic_Shotderby.instance.GoalSuccess( player, goalType, isFever, isSpecial );
			player.transform.position = playerPos;
			// a fever ball that comes down after the fever has ended must not leave its shooter
			// waiting for it in the shoot state
			bool waits = GameLogic_Shotderby.instance.isFeverMode == false && player.ball == this &&
				player.currentState.stateType == PlayerState_ShotDerby.ShotDerby_Shoot;
			if( player.isMe && (isFever == false || waits) )
				player.ChangeToMove( GameLogic_Shotderby.instance.Get_RandomShootPositionIndex( player.curPosIndex ) );
		}
		else if( player.isMe )
		{
			UI_ShotDerbyIngame.instance.Set_GoalTypeText( goalType, false );
			GameLogic_Shotderby.instance.Stop_Combo();
			if( player.currentState.stateType == PlayerState_ShotDerby.ShotDerby_Shoot )
				player.ChangeState( PlayerState_ShotDerby.ShotDerby_Dribble, true );
		}

		if( player.ball == this )
			player.ball = null;
		Destroy( gameObject, 1f );
	}
}
