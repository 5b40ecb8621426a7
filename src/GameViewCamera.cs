using UnityEngine;

/// <summary>
/// The game camera. Set_TutorialCam puts it on the team view used by the My Team screen.
/// </summary>
public class GameViewCamera : MonoBehaviour
{
	public Vector3 tutorialPos = new Vector3(0f, 1.6f, 4f);
	public Vector3 tutorialLookAt = new Vector3(0f, 0f, 0f);

	public void Set_TutorialCam()
	{
		transform.parent = null;
		transform.position = tutorialPos;
		transform.rotation = Quaternion.LookRotation(tutorialLookAt + Vector3.up - tutorialPos);
	}
}
