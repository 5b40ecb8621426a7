using UnityEngine;
using StateDictionary;

/// <summary>
/// The hoop; isPlayingStandAni is true while its stand animation plays.
/// </summary>
public class GoalHoop : MonoBehaviour
{
	public bool isPlayingStandAni = false;
}

/// <summary>
/// The 3-on-3 match ball: its state, where it will land, and whether a special shot is in the air.
/// </summary>
public class BasketBall : MonoBehaviour
{
	public BallState state = BallState.FREE;
	public Vector3 landingPosition = Vector3.zero;
	public bool isSpecialShoot = false;
}

/// <summary>
/// Sits on the root of a court scene; tex_Court is the court's texture cast on the players.
/// </summary>
public class CourtInfo : MonoBehaviour
{
	public Texture tex_Court;
}

/// <summary>
/// The team tutorial screen; prevUI is the screen it returns to.
/// </summary>
public class UI_Tutorial : MonoBehaviour
{
	public static int prevUI = 0;
}

[System.Serializable]
public class DifficultTableInfo
{
}
