/*
 * Controls the shot-derby lobby, whose buttons start single play, the tutorial or the multiplayer
 * waiting room, or return to the main lobby. OnEnable reads static restart flags on
 * GameLogic_Shotderby, so a restart from the result screen goes straight into the requested mode.
 * Single play and the tutorial both run through Co_ChangeScene, which attaches the game logic to
 * the court root and swaps the lobby UI for the in-game UI.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 슛더비 lobby UI 컨트롤러
/// </summary>
public class UI_ShotDerby : MonoBehaviour 
{
	public static UI_ShotDerby instance = null;
	public GameObject black = null;
	public GameObject root_ShotDerbyIngame = null;
	
	public UIButton button_Connect = null;

	public UI_WaitingRoom root_WaitingRoom = null;

    public GameObject root_Lobby = null;
    public GameObject root_Court = null;
    public GameObject root_AutoScale = null;

	void Awake()
	{
		// The last instance to run Awake becomes the shared reference.
		instance = this;
	}
	
	void OnEnable()
	{
		UI_Account.instance.SetUI_LeagueSelect(false);

		if( GameLogic_Shotderby.isRestart )
		{
			// Each flag is cleared before acting on it, so a restart happens once per request.
			GameLogic_Shotderby.isRestart = false;
			ButtonDelegate_Start();
		}
		else if( GameLogic_Shotderby.isMultiRestart )
		{
			GameLogic_Shotderby.isMultiRestart = false;
			black.SetActive(false);
			ButtonDelegate_Connect();
		}
		else
		{
			GameLogic_Shotderby.isShotderbyUI = false;
			black.SetActive(false);
		}

		// 멀티모드 버튼 활성/비활성
		button_Connect.isEnabled = Account_Manager.instance.loginedAccountType == AccountType.AccountType_GPGS;
	}
	
	/// <summary>
	/// 싱글 모드 버튼
	/// </summary>
	public void ButtonDelegate_Start()
	{
		GA_Manager.GA_Event_PlayMode("ShotDerby Single");
		StartCoroutine(Co_ChangeScene(false));
	}

	IEnumerator Co_ChangeScene(bool isTutorialButton)
	{
		// 게임환경 음악을 멈춘다.
		// 이 후에는 bgm이 나오지 않는다.
		Sound_Manager.Stop_BGM();
		
		// The returned index decides the fence handling below.
		int sceneIndex = GameLogic_Shotderby.SceneLoad_Shoyderby(false);
		
		// Waits one frame, so the tag lookup and the InPlayManager access below run on the next
		// frame.
		yield return null;
		
		// 씬 바꿔주기
		GameObject root = GameObject.FindWithTag("Root_Court");
		GameLogic_Shotderby logic = root.AddComponent<GameLogic_Shotderby>();
		logic.Init_SingleMode();

		// Every court scene but sceneAraay[5] hides the fences; at 5 they stay as they are.
		if( sceneIndex != 5 )
		{	
			InPlayManager.Instnace.fence_North.SetActive(false);
			InPlayManager.Instnace.fence_South.SetActive(false);
		}
		InPlayManager.Instnace.ball.gameObject.SetActive(false);
		
		root_Court.SetActive(false);
		
		// 인게임 ui 켜기
		gameObject.SetActive(false);
		UI_Account.instance.gameObject.SetActive(false);
		root_ShotDerbyIngame.SetActive(true);
		// The tutorial is also forced when the account has not completed it, even from the Start
		// button.
		if( isTutorialButton || Account_Manager.instance.gameData.tutorialComplete == false )
		{
			GameLogic_ShotderbyTutorial tutorial = root.AddComponent<GameLogic_ShotderbyTutorial>();
			tutorial.Init_Tutorial();			
		}
		else
		{
			UI_ShotDerbyIngame.instance.Init_SingleMode();
		}		
	}

	/// <summary>
	/// 멀티모드 버튼
	/// </summary>
	public void ButtonDelegate_Connect()
	{
		GA_Manager.GA_Event_PlayMode("ShotDerby Multi");
		root_WaitingRoom.gameObject.SetActive(true);
	}

	/// <summary>
	/// 슛더비 해제
	/// </summary>
	public void ButtonDelegate_Back()
	{
		// Hides this lobby and shows the main lobby again, restoring league selection that
		// OnEnable turned off.
		gameObject.SetActive(false);		
		root_Lobby.SetActive(true);
		UI_Account.instance.SetUI_LeagueSelect(true);
	}

	/// <summary>
	/// tutorial
	/// </summary>
	public void ButtonDelegate_Tutorial()
	{
		GA_Manager.GA_Event_PlayMode("ShotDerby Single");
		StartCoroutine(Co_ChangeScene(true));
	}
}
