/*
 * Waits half a second after Start, logs the splash screen to analytics, then loads the "2. Game"
 * scene.
 */
using UnityEngine;

public class UI_Logo : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Invoke("Invoke_Delay", 0.5f);
	}

	private void Invoke_Delay(){
		GA_Manager.GA_Screen("Screen_Splash");
		
		ChangeScene();
	}
	
	private void ChangeScene(){
		Application.LoadLevel("2. Game");
	}
}
