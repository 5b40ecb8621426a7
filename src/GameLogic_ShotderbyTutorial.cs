/*
 * Runs the shot derby tutorial as a three-step sequence on top of GameLogic_Shotderby, whose
 * playerMe must be set before Init_Tutorial runs. Goal and miss callbacks each wait one second,
 * then choose the next popup from tutorialStep. Once a bank shot completes it, the popup button
 * hands play to normal single mode and removes this component.
 */
using UnityEngine;
using System.Collections;

public class GameLogic_ShotderbyTutorial : MonoBehaviour {
	public static GameLogic_ShotderbyTutorial instance;
	void Awake() { instance = this; }
	void OnDisable() { instance = null; }
	
	private int tutorialStep = 0;
	private Player_ShotDerby playerMe;
	public void Init_Tutorial() {
		playerMe = GameLogic_Shotderby.instance.playerMe;
		// Index 10 is the closest front spot, 3 units straight out from the goal.
		Vector3 startPlace = GameLogic_Shotderby.instance.shootPosArray[10];
		playerMe.transform.position = startPlace;
		tutorialStep = 0;
		
		UI_ShotDerbyIngame.instance.Init_TutorialMode();
		UI_ShotDerbyIngame.instance.Init_TutorialPopUp( tutorialStep );
	}

	public void GoalSuccess( ShotderbyGoalType goalType  ) {
		Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_ShottingOk );
		Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_Cheer1 );

		UI_ShotDerbyIngame.instance.GoalSuccess_Single( goalType , 0, false );
		
		StartCoroutine( Co_GoalSuccess( goalType ) );
	}

	IEnumerator Co_GoalSuccess( ShotderbyGoalType goalType ) {
		yield return new WaitForSeconds( 1f );
		// Step 0 advances on any goal type; only the next step requires a bank shot to finish.
		if( tutorialStep == 0 ) {
			UI_ShotDerbyIngame.instance.tween_Hand.to = new Vector3( 350f, 100f, 0f );
			tutorialStep = 1;
			playerMe.movePosIndex = 16;
			playerMe.ChangeState( PlayerState_ShotDerby.ShotDerby_Move, false );
			UI_ShotDerbyIngame.instance.Init_TutorialPopUp( 2 );
		}
		else if( goalType == ShotderbyGoalType.GoalType_Bank ) { 
			tutorialStep = 2;
			UI_ShotDerbyIngame.instance.Init_TutorialPopUp( 4 );
			Account_Manager.instance.gameData.tutorialComplete = true;
			Account_Manager.instance.SaveGameData( null );
		}
		else {
			UI_ShotDerbyIngame.instance.Init_TutorialPopUp( 3 );
			playerMe.ChangeState( PlayerState_ShotDerby.ShotDerby_Dribble, false );
		}
	}

	public void GoalFail(   ) {
		StartCoroutine( Co_GoalFail( ) );
	}

	IEnumerator Co_GoalFail(   ) {
		yield return new WaitForSeconds( 1f );
		playerMe.ChangeState( PlayerState_ShotDerby.ShotDerby_Dribble, false );
		if( tutorialStep == 0 ) { 
			UI_ShotDerbyIngame.instance.Init_TutorialPopUp( 1 );
		}
		else if ( tutorialStep == 1 ) {
			UI_ShotDerbyIngame.instance.Init_TutorialPopUp( 3 );
		}		
	}

	public void ButtonDelegate_TutorialPopUp() {
		// Popup presses before step 2 do nothing, so the tutorial only closes after the bank goal.
		if( tutorialStep == 2 ) {
			UI_ShotDerbyIngame.instance.Init_SingleMode();
			UI_ShotDerbyIngame.instance.Set_FeverGage( 0f );
			UI_ShotDerbyIngame.instance.root_Tutorial.SetActive( false );
			playerMe.curPosIndex = playerMe.movePosIndex = 0;
			playerMe.transform.position = GameLogic_Shotderby.instance.shootPosArray[ 0 ];
			GameLogic_Shotderby.instance.Set_Camera( playerMe.transform );
			// Destroy takes effect at the end of the frame, so the state change below still runs.
			Destroy( this );
			playerMe.ChangeState( PlayerState_ShotDerby.ShotDerby_Dribble, false );
		}
	}
}
