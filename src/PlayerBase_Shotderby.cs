/*
 * Base class for the player's state components. Each state is a behaviour on the player object and
 * is enabled only while active. ChangeState hands control from one state to the next by calling
 * StateAction_Stop, disabling it, enabling the new state and calling StateAction_Start, in that
 * order.
 */
using UnityEngine;

public class PlayerBase_ShotDerby : MonoBehaviour
{
	public Player_ShotDerby player;
	
	public PlayerState_ShotDerby stateType;
	
	public virtual void Callback_FinishAnimation( StateDictionary.PlayerAnimationState state )
	{
		if( state == StateDictionary.PlayerAnimationState.None ) return;
	}
	
	public virtual void StateAction_Start()
	{}
	
	public virtual void StateAction_Stop()
	{}
	
	
	#region

	public static void ChangeState( ref PlayerBase_ShotDerby curState, PlayerBase_ShotDerby newState )
	{
		if( curState != null )
		{
			curState.StateAction_Stop();
			curState.enabled = false;
		}
		// A null newState only stops the old state, and curState keeps referring to it.
		if( newState != null )
		{
			newState.enabled = true;
			newState.StateAction_Start();
			curState = newState;
		}
	}

	public static T AddStateScript<T>( Player_ShotDerby player ) where T : PlayerBase_ShotDerby
	{
		//PlayerState_????라는 script를 넣어준다.
		var state = player.gameObject.AddComponent< T >();
		state.player = player;
		// Starts disabled so that its Update does not run until ChangeState activates it.
		state.enabled = false;

		return state;
	}
	#endregion
}
