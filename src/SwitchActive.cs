/*
 * Runs a coroutine that checks every frame. While the ball's special shoot is on, it disables the
 * InteractiveCloth. Otherwise it re-enables the cloth only when the hoop's stand animation isn't
 * playing.
 */
using UnityEngine;
using System.Collections;

public class SwitchActive : MonoBehaviour 
{
	public BasketBall ball;
	public InteractiveCloth inter;
	public GoalHoop goal;
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(Co_SwitchActive());
	}

	IEnumerator Co_SwitchActive()
	{
		while(true)
		{
			if(ball.isSpecialShoot)
			{
				inter.enabled = false;
			}
			else if(goal.isPlayingStandAni == false)
			{
				inter.enabled = true;
			}

			yield return null;
		}
	}
}
