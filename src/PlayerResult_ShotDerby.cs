/*
 * Result state that puts the player in the idle animation and hides the ball if one exists.
 */
using UnityEngine;
using StateDictionary;

public class PlayerResult_ShotDerby : PlayerBase_ShotDerby
{
	private void Awake()
	{
		stateType = PlayerState_ShotDerby.ShotDerby_Result;
	}

	public override void StateAction_Start()
	{
		player.ani.Play_StateName( PlayerAnimationState.Idle );

		//공 지우기
		if( player.ball != null )
		{
			player.ball.gameObject.SetActive( false );
		}
	}
}
