/*
 * Drives the main title screen. Start unloads unused assets, logs the screen and calls Start_UI,
 * which sets the sound button sprite and, if a flag from InPlayManager or GameLogic_Shotderby is
 * set, jumps straight to restart, My Team, career or Shot Derby, checked in that order. Buttons
 * move between screens by deactivating this object and activating a target root.
 */
using UnityEngine;

public class UI_Lobby : MonoBehaviour {

	public GameObject root_MyTeamSelect;
	public GameObject root_SingleTeamSelect;
	public GameObject root_LeagueSelect;
	public GameObject root_Tutorial;
	public GameObject root_PopupSelectPlay; 
	public GameObject root_MyTeam;
	public GameObject root_ShotDerby;
	public GameObject root_PopupCheckCareer;
	public GameObject root_PopupNeedSign;
 	public GameObject black_BeforeLogin;
	public UIButton button_Sound;
	public UIButton button_Language;

	/// <summary>
	/// Real time when Start_UI finished; Play and Tutorial ignore taps in the next 0.5 s.
	/// </summary>
	private float enableButtonFromSplash;

	private void Awake() {
	}
	
	// Use this for initialization
	void Start () {
		Resources.UnloadUnusedAssets();

		GA_Manager.GA_Screen("Screen_MainTitle");
		
		Start_UI();
	}

	private void Start_UI(){
		Localization.language = "English";
		// A missing key defaults to 1, so the button shows as on; SetVolume only changes the
		// sprite.
		float sound = PlayerPrefs.GetFloat("Sound", 1);
		SetVolume(sound);

		if(InPlayManager.isReStart == false)
			Sound_Manager.PlaySound_LobbyBGM();
		
		// Only the first matching flag is acted on.
		if(InPlayManager.isReStart == true){
			ButtonDelegate_Play();
		}
		else if(InPlayManager.isMyteam == true){
			ButtonDelegate_MyTeam();
		}
		else if(InPlayManager.isNext == true){
			ButtonDelegate_CareerPlay();
		}
		else if(GameLogic_Shotderby.isRestart == true || GameLogic_Shotderby.isShotderbyUI == true || GameLogic_Shotderby.isMultiRestart == true){
			ButtonDelegate_ShotDerby();
		}
		enableButtonFromSplash = Time.realtimeSinceStartup;
	}

	// Play
	private void ButtonDelegate_Play(){
		// The restart path returns before the 0.5 s guard, so the call from Start_UI is never
		// ignored, and it clears restartGameMode to NONE.
		if(InPlayManager.isReStart == true){
			if(InPlayManager.restartGameMode == StateDictionary.GameModeState.SINGLE){
				ButtonDelegate_SinglePlay();
			}
			else if(InPlayManager.restartGameMode == StateDictionary.GameModeState.CAREER){
				ButtonDelegate_CareerPlay();
			}
			InPlayManager.restartGameMode = StateDictionary.GameModeState.NONE;
			return;
		}

		// For example, a tap 0.3 s after Start_UI is dropped.
		if(Time.realtimeSinceStartup - enableButtonFromSplash <= 0.5f){
			return;
		}
		root_PopupSelectPlay.SetActive(true);
	}
	// My Team
	public void ButtonDelegate_MyTeam(){
		// Without a chosen team there is nothing to show, so a popup asks for career first.
		if(Account_Manager.instance.gameData.myTeamID == StateDictionary.TeamName.TeamName_None){
			root_PopupCheckCareer.SetActive(true);
			return;
		}

		gameObject.SetActive(false);
		root_MyTeam.SetActive(true);
	}
	// Close_Button
	public void ButtonDelegate_Close(){
		root_PopupSelectPlay.SetActive(false);
	}
	// Single
	public void ButtonDelegate_SinglePlay(){
		GA_Manager.GA_Event_PlayMode("Single");
		InPlayManager.Instnace.gameMode = StateDictionary.GameModeState.SINGLE;
		root_PopupSelectPlay.SetActive(false);
		gameObject.SetActive(false);
		root_SingleTeamSelect.SetActive(true);
	}
	// Career
	public void ButtonDelegate_CareerPlay(){
		// Career needs a Google Play Games login; any other account type gets the sign-in popup
		// instead.
		if(Account_Manager.instance.loginedAccountType != AccountType.AccountType_GPGS){
			root_PopupSelectPlay.SetActive(false);
			root_PopupNeedSign.SetActive(true);
			return;
		}

		GA_Manager.GA_Event_PlayMode("Career");
		InPlayManager.Instnace.gameMode = StateDictionary.GameModeState.CAREER;
		root_PopupSelectPlay.SetActive(false);
		gameObject.SetActive(false);

		// A player with no team goes to team selection first, otherwise straight to league select.
		if(Account_Manager.instance.gameData.myTeamID == StateDictionary.TeamName.TeamName_None){
			root_MyTeamSelect.SetActive(true);
		}
		else{
			root_LeagueSelect.SetActive(true);
		}
	}
	// Shot Derby
	public void ButtonDelegate_ShotDerby(){
		root_PopupSelectPlay.SetActive(false);
		gameObject.SetActive(false);
		root_ShotDerby.SetActive(true);
	}

	// Check_NeedCareer_PopUp
	public void ButtonDelegate_CheckCareer(){
		root_PopupCheckCareer.SetActive(false);
	}

	// Check Need Sign for Career
	public void ButtonDelegate_NeedSign(){
		root_PopupNeedSign.SetActive(false);
		black_BeforeLogin.SetActive(true);
		// On success the "2. Game" scene is reloaded; on failure the black cover is removed so the
		// lobby is usable again.
		Account_Manager.instance.Login(AccountType.AccountType_GPGS, (success)=>{
			if(success){
				Application.LoadLevel("2. Game");
			}
			else{
				black_BeforeLogin.SetActive(false);
			}
		});
	}

	// Sound
	public void ButtonDelegate_Sound(){
		// Any stored value above zero switches to off, otherwise to on;
		// Sound_Manager.SwitchVolume_All applies the change.
		float sound = PlayerPrefs.GetFloat("Sound", 1);
		if(sound > 0)
			SetVolume(0);
		else
			SetVolume(1);

		Sound_Manager.SwitchVolume_All();
	}
	private void SetVolume(float vol){
		if(vol > 0){
			button_Sound.normalSprite = "btn_sound_on";
		}
		else{
			button_Sound.normalSprite = "btn_sound_off";
		}
	}

	public void ButtonDelegate_Tutorial(){
		if(Time.realtimeSinceStartup - enableButtonFromSplash <= 0.5f){
			return;
		}
		// The Tutorial button opens the more-coin screen through UI_Account.
		UI_Account.instance.ButtonDelegate_MoreCoin();
	}

	public void ButtonDelegate_GameDataInit(){
	}
}
