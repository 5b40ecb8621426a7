/*
 * Drives an on-screen joystick and a booster gauge. Pressing the pad starts a per-frame coroutine
 * that measures the touch's offset from the pad center in screen pixels, clamps it to radius,
 * moves the handle and sends the normalized direction to UI_GameEvent; releasing sends a zero move
 * and springs the handle back to the center. The A, B and C buttons forward enum actions, while
 * the D button drains boosterGage for as long as it is held. Start_BoosterGage must be called
 * before the gauge refills, draws its fill or tints sprite_Man.
 */
using UnityEngine;
using System.Collections;

public class UI_JoyStick : MonoBehaviour {

	/// <summary>
	/// Caps the touch distance in screen pixels and is also used directly as the handle's
	/// localPosition offset, so both share one unit.
	/// </summary>
	public float radius = 10f;
	public float returnSpeed = 10f;
	public UIPanel rootPanel;
	public Transform centerPos;

	public Transform handle;
	public Camera uiCam;
	/// <summary>
	/// Set on press and drag and cleared on release; Co_CheckMove reads it every frame and does
	/// nothing while it is null.
	/// </summary>
	private UICamera.MouseOrTouch pressedTouch = null;
	public GameObject root_Dice;

	// Use this for initialization
	void Start () {
	
	}
	
	// Booster Gage // Init
	public float boosterGage;
	private bool isBoosterPress = false;
	public UISprite sprite_BoosterGage;
	public UISprite sprite_Man;
	public void Start_BoosterGage(){
		StartCoroutine(Co_BoosterGage());
		StartCoroutine(Co_BossterColor());
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Waits activeTime seconds of unscaled RealTime, so pausing timeScale does not delay it, then
	/// sets root_Dice active to sig.
	/// </summary>
	IEnumerator Co_DiceActie(float activeTime, bool sig){
		float time = 0;
		while(true){
			yield return null;
			time += RealTime.deltaTime;
			if(time >= activeTime){
				break;
			}
		}
		root_Dice.SetActive(sig);
	}

	// Pad Events -------------------------------
	#region Pad Event
	public void Pad_OnPress(){
		// Stopped before starting so a second press never leaves two copies running; string-based
		// Start/Stop is needed because StopCoroutine by name only matches coroutines started by
		// name. A spring-back still running from the last release is stopped too.
		StopCoroutine("Co_ReturnCenter");
		StopCoroutine("Co_CheckMove");
		StartCoroutine("Co_CheckMove");
		this.pressedTouch = UICamera.currentTouch;
	}
	public void Pad_OnRelese(){
		if(UI_GameEvent.Instance != null){
			UI_GameEvent.Instance.DistributeDelegate_Move(Vector3.zero, false);
		}
		StopCoroutine("Co_CheckMove");
		StopCoroutine("Co_ReturnCenter");
		StartCoroutine("Co_ReturnCenter");
		this.pressedTouch = null;
	}
	public void Pad_OnDrag(){
		this.pressedTouch = UICamera.currentTouch;
	}
	#endregion
	
	IEnumerator Co_CheckMove(){
		while(true){
			if(pressedTouch != null){
				// Both points are brought into screen pixels; for example, a viewport center of
				// (0.5, 0.5) on a 1920x1080 screen becomes (960, 540).
				Vector3 touchPos = new Vector3(pressedTouch.pos.x, pressedTouch.pos.y, 0);
				Vector3 center = uiCam.WorldToViewportPoint(centerPos.position);
				center.x *= Screen.width;
				center.y *= Screen.height;
				center.z = 0;
				
				Vector3 dir = touchPos - center;
				float dis = Mathf.Clamp((dir).magnitude, 0f, radius);
				// Acts as a one-pixel dead zone: a touch within 1 px of the center neither moves
				// the handle nor sends a move, so the handle keeps its last position.
				if(dis > 1.0f){
					dir.Normalize();
					handle.localPosition = (dir * dis);
					if(UI_GameEvent.Instance != null){
						// Listeners get only a unit direction; how far the handle is pushed is not
						// passed on.
						UI_GameEvent.Instance.DistributeDelegate_Move(dir, true);
					}
				}
			}
			yield return null;
		}
	}
	IEnumerator Co_ReturnCenter(){
		while(true){
			// Eases toward zero and ends once the offset is under 0.01, so the coroutine ends by
			// itself instead of running forever.
			handle.localPosition = NGUIMath.SpringLerp(handle.localPosition, Vector3.zero, returnSpeed, Time.deltaTime * 2);
			yield return null;
			if(handle.localPosition.magnitude < 0.01f)
				break;
		}
	}
	
	// Button Delegate ---------------------------
	#region Button Delegate
	public void ButtonDelegate_Abutton(){
		if(UI_GameEvent.Instance != null){
			UI_GameEvent.Instance.DistributeDelegate_Action(UIEventEnum_Action.UIGameEvent_Abutton);
		}
	}
	public void ButtonDelegate_Bbutton(){
		if(UI_GameEvent.Instance != null){
			UI_GameEvent.Instance.DistributeDelegate_Action(UIEventEnum_Action.UIGameEvent_Bbutton);
		}
	}
	public void ButtonDelegate_CbuttonPress(){
		if(UI_GameEvent.Instance != null){
			UI_GameEvent.Instance.DistributeDelegate_Action(UIEventEnum_Action.UIGameEvent_CbuttonPress);
		}
	}
	public void ButtonDelegate_CbuttonRelese(){
		if(UI_GameEvent.Instance != null){
			UI_GameEvent.Instance.DistributeDelegate_Action(UIEventEnum_Action.UIGameEvent_CbuttonRelese);
		}
	}
	public void ButtonDelegate_DbuttonPress(){
		// Restarting clears any drain still in progress, so repeated presses never run two drains
		// at once.
		StopCoroutine("Co_BoosterPress");
		StartCoroutine("Co_BoosterPress");
	}
	public void ButtonDelegate_DbuttonRelese(){
		StopCoroutine("Co_BoosterPress");
		isBoosterPress = false;
		if(UI_GameEvent.Instance != null){
			UI_GameEvent.Instance.DistributeDelegate_Action(UIEventEnum_Action.UIGameEvent_DbuttonRelese);
		}
	}
	
	
	/// <summary>
	/// With an empty gauge nothing is sent at all. Draining at 0.5 per second means a full gauge
	/// lasts 2 seconds, after which the release action is sent here. isBoosterPress stays true
	/// until the D button is released, so refill waits for that.
	/// </summary>
	IEnumerator Co_BoosterPress(){
		if(boosterGage > 0.0f){
			if(UI_GameEvent.Instance != null){
				UI_GameEvent.Instance.DistributeDelegate_Action(UIEventEnum_Action.UIGameEvent_DbuttonPress);
			}
		}
		else{
			yield break;
		}

		// The sound plays only when more than 0.1 of the gauge is left, so a nearly empty boost is
		// silent.
		if(boosterGage > 0.1f){
			Sound_Manager.PlaySound_Effect(SoundClipType.SoundClipType_Bosster);
		}

		isBoosterPress = true;
		float timeCo = 0.5f;
		while(true){
			yield return null;
			boosterGage -= Time.deltaTime * timeCo;
			if(boosterGage <= 0.0f)
				break;
		}
		
		if(UI_GameEvent.Instance != null){
			UI_GameEvent.Instance.DistributeDelegate_Action(UIEventEnum_Action.UIGameEvent_DbuttonRelese);
		}
	}
	
	IEnumerator Co_BoosterGage(){
		// Refills at 0.1 per second, so 0 to 1 takes 10 seconds. fillAmount is set before the
		// skip, so the bar keeps updating while draining.
		float timeCo = 0.1f;
		while(true){
			yield return null;

			sprite_BoosterGage.fillAmount = boosterGage;
			if(isBoosterPress == true){
				continue;
			}
			boosterGage = Mathf.Clamp(boosterGage + Time.deltaTime * timeCo, 0.0f, 1.0f);
		}
	}

	IEnumerator Co_BossterColor(){
		Color blue = new Color(71 / 255f, 211 / 255f, 253 / 255f);
		Color red = new Color(255 / 255f, 86 / 255f, 25 / 255f);
		while(true){
			yield return null;
			// Blue while any gauge remains, red at zero or below.
			if(boosterGage > 0.0f){
				sprite_Man.color = blue;
			}
			else{
				sprite_Man.color = red;
			}
		}
	}

	#endregion
}
