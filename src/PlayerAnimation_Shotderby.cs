/*
 * Drives a player's Animator by enum state and reports back when the current animation nears its
 * end. Play_StateName and CrossFade_StateName record curState and play the matching hash from a
 * static table built once from the enum. On every physics step the base layer is checked, and the
 * owning player's current state receives Callback_FinishAnimation. The class also moves the ball
 * between the animation bone and the right hand, making it kinematic so that it follows its
 * parent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//기존 PlayerAnimation에 아래 기능만 추가버전
//공 소유여부에 따른 셋팅 기능

public class PlayerAnimation_ShotDerby : MonoBehaviour
{
	/// <summary>
	/// Shared by all instances and filled on the first Awake; it holds a key for every enum value
	/// except None.
	/// </summary>
	static Dictionary<StateDictionary.PlayerAnimationState, int> stateHashDic = null;
	
	public Animator animator;
	public Transform ballAnimationBone;
	public Transform rightHand;
	public Player_ShotDerby player;

	private void Awake()
	{
		InitStateHash ();
	}
	
	//공을 animationBone위치로 옮긴다
	public void Set_BallToAnimationBone( GameObject ball = null )
	{
		if( null == ball )
			ball = player.ball.gameObject;
		
		if( !ball.rigidbody.isKinematic )
		{
			ball.rigidbody.velocity = Vector3.zero;
		}
		ball.rigidbody.isKinematic = true;
		// Zero local position and rotation pin the ball exactly on the bone, so the shoot
		// animation carries it.
		ball.transform.parent = ballAnimationBone;
		ball.transform.localPosition = Vector3.zero;
		ball.transform.localEulerAngles = Vector3.zero;
	}
	
	//공을 default위치(오른손)로 옮긴다
	public void Set_BallToDefaultBone( GameObject ball = null )
	{
		if( null == ball )
			ball = player.ball.gameObject;
		
		if( !ball.rigidbody.isKinematic )
		{
			ball.rigidbody.velocity = Vector3.zero;
		}
		ball.rigidbody.isKinematic = true;
		ball.transform.parent = rightHand;
		// Unlike the animation-bone case, only the position is reset; the ball keeps its current
		// local rotation in the hand.
		ball.transform.localPosition = new Vector3( -0.04152321f, 0.1442939f, 0.001636573f );
	}
	
	private void AnimationEvent_EnableShoot()
	{}
	
	private void AnimationEvent_EnablePass()
	{}
	
	private void AnimationEvent_PlayDribbleSound()
	{
		Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_Dribble );
	}
	
	private int GetStateHash( StateDictionary.PlayerAnimationState state )
	{
		// None has no entry, so looking it up throws KeyNotFoundException.
		return stateHashDic[ state ];
	}
	
	private void InitStateHash()
	{
		if( null == stateHashDic )
		{
			stateHashDic = new Dictionary<StateDictionary.PlayerAnimationState, int>();
			
			foreach( StateDictionary.PlayerAnimationState item in Enum.GetValues( typeof( StateDictionary.PlayerAnimationState ) ) )
			{
				if( item == StateDictionary.PlayerAnimationState.None )
				{
					continue;
				}
				// Hashes the full path "Base." plus the enum name, so each enum value needs a
				// state of the same name in the Animator layer named Base.
				int hash = Animator.StringToHash( "Base." + item.ToString() );
				stateHashDic.Add( item, hash );
			}
		}
	}
	
	public StateDictionary.PlayerAnimationState curState;
	
	public StateDictionary.PlayerAnimationState GetCurState()
	{
		return curState;
	}
	
	public bool IsCurState( StateDictionary.PlayerAnimationState state )
	{
		return curState == state;
	}
	
	public void Play_StateName( StateDictionary.PlayerAnimationState state, bool isDoublecheck = false  )
	{
		// With isDoublecheck, a request for the state already recorded is ignored rather than
		// restarting it.
		if( isDoublecheck && IsCurState( state ) ) return;
		
		curState = state;
		animator.Play( GetStateHash( state ) );
	}
	
	public void CrossFade_StateName( StateDictionary.PlayerAnimationState state, float transitionDuration, bool isDoublecheck = false  )
	{
		if( isDoublecheck && IsCurState( state ) )  return;
		
		curState = state;
		// Crossfades on layer 0, starting the target state at normalized time 0.
		animator.CrossFade( GetStateHash( state ), transitionDuration, 0, 0.0f );
	}
	
	private void FixedUpdate()
	{
		Check_FinishAnimation( 0, curState );
	}
	
	private void Check_FinishAnimation( int layerIndex, StateDictionary.PlayerAnimationState state )
	{
		var anistateinfos = animator.GetCurrentAnimationClipState(layerIndex);
		var aniinfo = animator.GetCurrentAnimatorStateInfo(layerIndex);
		
		foreach (AnimationInfo anistateinfo in anistateinfos) 
		{
			if (anistateinfo.weight < 1f)
				continue;
			//애니메이션 95% 넘어가면 끝났다고 판단함.
			if (aniinfo.normalizedTime >= 0.95f && null != player.currentState)
			{
				player.currentState.Callback_FinishAnimation( state );
				break;
			}
		}
	}
}
