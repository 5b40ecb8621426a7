using UnityEngine;

/// <summary>
/// The 3-on-3 match UI: the virtual pad with its offense and defense buttons, and the A and B
/// markers over the heads of the two pass receivers.
/// </summary>
public class UI_InGame : MonoBehaviour
{
	public UI_JoyStick joyStick;
	public GameObject root_OffenseButton;
	public GameObject root_DefenseButton;
	public Transform text_ReceiveA;
	public Transform text_ReceiveB;

	void Start()
	{
		joyStick.Start_BoosterGage();
	}

	public void VirtualPad_SetOffenseUI(Team team)
	{
		root_OffenseButton.SetActive(true);
		root_DefenseButton.SetActive(false);
	}

	public void VirtualPad_SetDefneseUI(Team team)
	{
		root_OffenseButton.SetActive(false);
		root_DefenseButton.SetActive(true);
	}

	public void PlayerText_SetReceiveTarget(Transform targetA, Transform targetB, Camera cam)
	{
		Set_Marker(text_ReceiveA, targetA, cam);
		Set_Marker(text_ReceiveB, targetB, cam);
	}

	public void PlayerText_ClearReceiveTarget()
	{
		text_ReceiveA.gameObject.SetActive(false);
		text_ReceiveB.gameObject.SetActive(false);
	}

	/// <summary>
	/// The UI is laid out in pixels from the centre of the screen.
	/// </summary>
	void Set_Marker(Transform marker, Transform target, Camera cam)
	{
		Vector3 screenPos = cam.WorldToScreenPoint(target.position);
		marker.gameObject.SetActive(true);
		marker.position = new Vector3(screenPos.x - Screen.width * 0.5f, screenPos.y - Screen.height * 0.5f, 0f);
	}
}

/// <summary>
/// Hands the virtual pad's moves and button actions on to whoever listens.
/// </summary>
public class UI_GameEvent : MonoBehaviour
{
	public static UI_GameEvent Instance = null;

	public System.Action<Vector3, bool> delegate_Move;
	public System.Action<UIEventEnum_Action> delegate_Action;

	void Awake()
	{
		Instance = this;
	}

	public void DistributeDelegate_Move(Vector3 dir, bool isMove)
	{
		if(delegate_Move != null)
			delegate_Move(dir, isMove);
	}

	public void DistributeDelegate_Action(UIEventEnum_Action action)
	{
		if(delegate_Action != null)
			delegate_Action(action);
	}
}
