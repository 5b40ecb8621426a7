/*
 * Lets the player pick among Village, Downtown and Championship leagues. When a restart or
 * next-league flag is set, OnEnable passes straight to career team select; otherwise it opens on
 * the league matching the saved cleared round. Left and right step one league at a time, and each
 * SetLeague_ method sets the sprite, the entry-fee icon, the lock overlay and the arrows. Enter
 * charges a one-time fee for a league beyond the saved one, stores it, then passes curLeague to
 * InPlayManager and opens team select.
 */
using UnityEngine;

public class UI_LeagueSelect : MonoBehaviour {
	public UIButton button_Enter;

	public UISprite sprite_League;
	public UISprite sprite_EntryCoin;
	public GameObject arrow_Left;
	public GameObject arrow_Right;
	public GameObject root_Lobby;
	public GameObject root_Myteam;
	public GameObject root_PopupCoin;
	public GameObject root_CareerTeamSelect;
	public GameObject root_Unlock;

	/// <summary>
	/// All the greater-than and less-than comparisons against the saved league rely on the enum's
	/// declared order.
	/// </summary>
	private StateDictionary.LeagueType curLeague;
	private int clearRound;

	public GameObject root_Tutorial;

	private void OnEnable() {
		// Consumes restartLeague by resetting it to None and hides this screen; returning here
		// also skips the SetUI_LeagueSelect call.
		if(InPlayManager.isReStart){
			InPlayManager.Instnace.curLeague = InPlayManager.restartLeague;
			InPlayManager.restartLeague = StateDictionary.LeagueType.LeagueType_None;
			gameObject.SetActive(false);
			root_CareerTeamSelect.SetActive(true);
			return;
		}
		else{
			UI_Account.instance.SetUI_LeagueSelect(false);
		}
		curLeague = Account_Manager.instance.gameData.curLeague;
		clearRound = Account_Manager.instance.gameData.curRound;
		
		if(InPlayManager.isNext == true){
			// A queued next league is used only if the account has already reached it; otherwise
			// every next-league flag is cleared and the normal screen is shown.
			if(InPlayManager.nextLeague <= Account_Manager.instance.gameData.curLeague){
				InPlayManager.Instnace.curLeague = InPlayManager.nextLeague;
				gameObject.SetActive(false);
				root_CareerTeamSelect.SetActive(true);
				InPlayManager.nextLeague = StateDictionary.LeagueType.LeagueType_None;
				return;
			}
			else{
				InPlayManager.isNext = false;
				InPlayManager.nextRound = 0;
				InPlayManager.nextLeague = StateDictionary.LeagueType.LeagueType_None;
			}
		}

		// For example, clearRound 7 opens on Downtown and 11 or more on Championship; these
		// thresholds match the minRound values passed to Set_Unlock.
		if(clearRound >= 11){
			SetLeague_Championship();
		}
		else if(clearRound >= 6){
			SetLeague_Downtown();
		}
		else{
			SetLeague_Village();
		}
	}
	
	public void ButtonDelegate_Left(){
		if(curLeague == StateDictionary.LeagueType.LeagueType_Downtown){
			SetLeague_Village();
		}
		else if(curLeague == StateDictionary.LeagueType.LeagueType_Championship){
			SetLeague_Downtown();
		}
	}
	
	public void ButtonDelegate_Right(){
		if(curLeague == StateDictionary.LeagueType.LeagueType_Village){
			SetLeague_Downtown();
		}
		else if(curLeague == StateDictionary.LeagueType.LeagueType_Downtown){
			SetLeague_Championship();
		}
	}
	
	/// <summary>
	/// Village has no fee and no lock, so it always shows the Enter button.
	/// </summary>
	private void SetLeague_Village(){
		curLeague = StateDictionary.LeagueType.LeagueType_Village;
		sprite_League.spriteName = "village_league";
		sprite_EntryCoin.enabled = false;
		root_Unlock.SetActive(false);
		button_Enter.gameObject.SetActive(true);
		arrow_Left.SetActive(false);
		arrow_Right.SetActive(true);
	}
	private void SetLeague_Downtown(){
		curLeague = StateDictionary.LeagueType.LeagueType_Downtown;
		sprite_League.spriteName = "downtown_league";
		sprite_EntryCoin.enabled = true;
		sprite_EntryCoin.spriteName = "entryfee_downtown";
		Set_Unlock(6);
		arrow_Left.SetActive(true);
		arrow_Right.SetActive(true);
	}
	private void SetLeague_Championship(){
		curLeague = StateDictionary.LeagueType.LeagueType_Championship;
		sprite_League.spriteName = "championship_league";
		sprite_EntryCoin.enabled = true;
		sprite_EntryCoin.spriteName = "entryfee_championship";
		Set_Unlock(11);
		arrow_Left.SetActive(true);
		arrow_Right.SetActive(false);
	}

	/// <summary>
	/// When clearRound is below minRound, the lock overlay replaces Enter; for example, clearRound
	/// 8 leaves Championship (11) locked. The fee icon is hidden for any league from Downtown up
	/// that the account already holds.
	/// </summary>
	private void Set_Unlock(int minRound){
		if(clearRound >= minRound){
			root_Unlock.SetActive(false);
			button_Enter.gameObject.SetActive(true);
		}
		else{
			root_Unlock.SetActive(true);
			button_Enter.gameObject.SetActive(false);
		}

		if(curLeague <= Account_Manager.instance.gameData.curLeague 
		   && curLeague >= StateDictionary.LeagueType.LeagueType_Downtown){
			sprite_EntryCoin.enabled = false;
		}
	}
	
	// Back
	public void ButtonDelegate_Back(){
		gameObject.SetActive(false);
		UI_Account.instance.SetUI_LeagueSelect(true);
		root_Lobby.SetActive(true);
	}
	// Enter
	public void ButtonDelegate_Enter(){
		// Only a league above the saved one costs coins: 50000 for Downtown and 100000 for
		// Championship. With 60000 coins, Championship shows the coin popup and returns with
		// nothing changed.
		if(curLeague > Account_Manager.instance.gameData.curLeague){
			int entryCoin = 0;
			if(curLeague == StateDictionary.LeagueType.LeagueType_Downtown){
				entryCoin = 50000;
			}
			else if(curLeague == StateDictionary.LeagueType.LeagueType_Championship){
				entryCoin = 100000;
			}
			
			if(Account_Manager.instance.gameData.coin < entryCoin){
				root_PopupCoin.SetActive(true);
				return;
			}
			// Raising the saved league makes later entries to this league free and hides its fee
			// icon.
			Account_Manager.instance.gameData.curLeague = curLeague;
			Account_Manager.instance.gameData.coin -= entryCoin;
			Account_Manager.instance.SaveGameData(null);
			UI_Account.instance.Update_CoinLabel();

			GA_Manager.GA_Event_CoinUse("Enter League",  entryCoin);
		}
		
		InPlayManager.Instnace.curLeague = curLeague;
		gameObject.SetActive(false);
		root_CareerTeamSelect.SetActive(true);
	}
	// Myeam
	public void ButtonDelegate_Myteam(){
		// Moves players and switches to the tutorial camera before showing the tutorial; prevUI
		// stores this screen's state as an int.
		InPlayManager.Instnace.Tutorial_SetPlayerPosition();
		InPlayManager.Instnace.gameViewCamera.Set_TutorialCam();
		UI_Tutorial.prevUI = (int)StateDictionary.UIState.UIState_LeagueSelect;
		gameObject.SetActive(false);
		root_Tutorial.SetActive(true);
	}
	
	// Root_Popup
	public void ButtonDelegate_Check(){
		// Only hides the insufficient-coin popup; the selection stays as it was.
		root_PopupCoin.SetActive(false);
	}
}
