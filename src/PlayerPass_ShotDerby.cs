/*
 * Pass state with no behaviour of its own beyond setting its state type.
 */
using UnityEngine;
using StateDictionary;

public class PlayerPass_ShotDerby : PlayerBase_ShotDerby
{
	private void Awake()
	{
		stateType = PlayerState_ShotDerby.ShotDerby_Pass;
	}
}
