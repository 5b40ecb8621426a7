/*
 * Drives one shot-derby player through a set of state objects kept in a dictionary keyed by the
 * state enum. Awake builds one state script per enum value and Start enters Dribble. The public
 * ChangeTo methods switch states through ChangeState, which hands off to
 * PlayerBase_ShotDerby.ChangeState. In multi mode the local player (isMe) sends move and optional
 * state packets through GameLogic_Shotderby, while Enemy_ChangeToShoot applies a shot received for
 * the other side. The class also spawns the ball on the animation bone, measures the distance to
 * the goal and offers a rotation coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// player 스크립트
/// </summary>
public class Player_ShotDerby : MonoBehaviour 
{
	/// <summary>
	/// Filled once in Awake; ChangeState silently ignores any enum value that was not added here.
	/// </summary>
	private Dictionary<PlayerState_ShotDerby, PlayerBase_ShotDerby> stateDic = new Dictionary<PlayerState_ShotDerby, PlayerBase_ShotDerby>();
	/// <summary>
	/// Stays null until Start enters Dribble, so ChangeToMove, which reads stateType, must not run
	/// before then.
	/// </summary>
	public PlayerBase_ShotDerby currentState = null;

	public PlayerAnimation_ShotDerby ani = null;
	
    public Vector3 goalPos = Vector3.zero;
    /// <summary>
    /// 현재 위치에서 골대 방향의 벡터를 구한다.
    /// </summary>
    /// <returns></returns>
    public Vector3 RotationToGoal()
    {
        Vector3 dir = GameLogic_Shotderby.instance.goal.transform.position;
        dir.y = 0f;
        // Only the goal's height is zeroed, so the player's own y still enters the result, which
        // is the offset from the player to the goal.
        return dir - transform.position;        
    }

    /// <summary>
    /// 현재 위치를 기준으로 골 방향의 벡터를 구한다.
    /// 그리고 거리를 기준으로 슛을 쏠 때 이펙트 표현 타입을 설정한다.
    /// </summary>
    /// <returns></returns>
    public int ShootAreaIndex()
    {
        float fMagnitude = RotationToGoal().magnitude;
        int playerBGIndex = 0;
        // Closer shots get higher indices. For example, a distance of 2.0 fails the 1.3 test and
        // passes the 3.1 test, giving 3, while anything beyond 5.4 gives 1.
        if (fMagnitude <= 1.3f)
            playerBGIndex = 4;
        else if (fMagnitude <= 3.1f)
            playerBGIndex = 3;
        else if (fMagnitude <= 5.4f)
            playerBGIndex = 2;
        else 
            playerBGIndex = 1;

        return playerBGIndex;
    }

    public int curPosIndex = -1;
    /// <summary>
    /// 이동할 위치값을 담아놓을 변수
    /// </summary>
    public int movePosIndex = -1;
    /// <summary>
    /// 슛 성공 후 이동으로 전환.. 이동전까지 animation blending 시간을 확보할 시간 필요
    /// </summary>
    /// <param name="moveIndex"> 이동할 label의 index</param>
    public void ChangeToMove(int moveIndex)
    {
		// 이동으로 가기 전에 게임 끝남
        if( currentState.stateType != PlayerState_ShotDerby.ShotDerby_Shoot || GameLogic_Shotderby.instance.remainTime <= 0f )
            return;

        // Moves are accepted only from the Shoot state and only while time remains. The index is
        // stored before the switch, so it is already set when Move is entered.
        movePosIndex = moveIndex;
        ChangeState(PlayerState_ShotDerby.ShotDerby_Move);
        // Only the local player sends the move packet; the opposing player object, with isMe
        // false, never does.
        if( isMe && GameLogic_Shotderby.instance.IsMultiMode())
            GameLogic_Shotderby.instance.SendPacket_Move( movePosIndex );
    }    

    public void ChangeToResult()
    {
        ChangeState(PlayerState_ShotDerby.ShotDerby_Result);
    }

	public void ChangeToShoot(Vector3 goalPos)
	{
		// 그 위치에서 에니메이션만 바꿔줌
		this.goalPos = goalPos;
		ChangeState(PlayerState_ShotDerby.ShotDerby_Shoot);
	}

	public void Enemy_ChangeToShoot(Vector3 goalPos, Vector3 shootPos, bool isFever, int enemyComoboCount, bool isSpecial)
	{
		enemyFeverMode = isFever;
		// Position, goal point, fever, combo and special flag are all applied before the state
		// switch, so they already hold the received values when Shoot is entered.
		transform.position = shootPos;
		
		this.goalPos = goalPos;
		enemyComboCount = enemyComoboCount;
		enemySpecial = isSpecial;
		ChangeState(PlayerState_ShotDerby.ShotDerby_Shoot);
	}
	
    public void ChangeState(PlayerState_ShotDerby enumType, bool isSend = false)
    {
        if( stateDic.ContainsKey(enumType ) == false)
            return;

        PlayerBase_ShotDerby.ChangeState(ref currentState, stateDic[enumType]);

        // Sending is opt-in: the ChangeTo methods here call without isSend, so only callers that
        // pass true broadcast the new state.
        if( isSend && GameLogic_Shotderby.instance.IsMultiMode())
            GameLogic_Shotderby.instance.SendPacket_ChangeState(enumType);
    }

    void Awake()
    {
        // Must run before Start, which switches into Dribble through this dictionary.
        MakeStateDic();

        
    }

    /// <summary>
    /// state script들 생성
    /// </summary>
    private void MakeStateDic()
    {
        AddStateDic<PlayerDribble_Shotderby>(PlayerState_ShotDerby.ShotDerby_Dribble);
        AddStateDic<PlayerShoot_ShotDerby>(PlayerState_ShotDerby.ShotDerby_Shoot);
        AddStateDic<PlayerMove_ShotDerby>(PlayerState_ShotDerby.ShotDerby_Move);
        AddStateDic<PlayerPass_ShotDerby>(PlayerState_ShotDerby.ShotDerby_Pass);
        AddStateDic<PlayerResult_ShotDerby>(PlayerState_ShotDerby.ShotDerby_Result);
    }

    private void AddStateDic<T>(PlayerState_ShotDerby enumType) where T : PlayerBase_ShotDerby
    {
        // Each state script is created through AddStateScript with this player; adding the same
        // enum twice would make Dictionary.Add throw.
        stateDic.Add(enumType, PlayerBase_ShotDerby.AddStateScript<T>(this));
    }

    void Start()
    {
        ChangeState(PlayerState_ShotDerby.ShotDerby_Dribble);        
    }

    
    public bool isMe = false;
    
    public bool isSwipeStart = false;

    public BasketBall_Shotderby ball = null;
    public BasketBall_Shotderby ballPrefab = null;
    public BasketBall_Shotderby ballPrefab_Multi = null;
    public SkinnedMeshRenderer ren;
    
    /// <summary>
    /// Create_Ball
    /// </summary>
    public void Create_Ball()
    {
        // An object already parented to the ball bone means a ball is held, so no second ball is
        // spawned.
        if( ani.ballAnimationBone.childCount >= 1 )
            return;

        BasketBall_Shotderby pre = null;
        if( GameLogic_Shotderby.instance.IsMultiMode())
            pre = ballPrefab_Multi;
        else
            pre = ballPrefab;

        ball = Instantiate(pre, ani.ballAnimationBone.position, Quaternion.identity) as BasketBall_Shotderby;

        ball.player = this;
        ani.Set_BallToAnimationBone(ball.gameObject);

        // Counts only balls of the local player outside the tutorial; the 5th, 10th, 15th and so
        // on are made special.
        if( isMe && GameLogic_ShotderbyTutorial.instance == null )
        {
            createBallCount++;
            if( createBallCount % 5 == 0 )
                ball.Set_Special();
        }
    }    

    private int createBallCount = 0;

    public bool enemyFeverMode = false;
    public int enemyComboCount = 0;
    public bool enemySpecial = false;


	#region MoveRotation
	
	public IEnumerator Co_Rotate(Quaternion start, Quaternion desti, float time, float speed)
    {
		float t = 0f;
		while( true )
        {
			// With time 1 and speed 2, t grows by about twice the frame time each frame and
			// reaches 1 after roughly half a second, ending the loop once the final rotation is
			// applied.
			t = Mathf.Clamp(t + (Time.deltaTime * speed), 0f, 1f) / time;
			transform.rotation = Quaternion.Lerp(start, desti, t);
			
			if( t >= 1f )
			break;
			
			yield return null;
		}
	}
	
	#endregion
}
