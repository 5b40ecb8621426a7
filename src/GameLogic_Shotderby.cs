using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameLogic_Shotderby : MonoBehaviour {
	public NetworkHandler_Shotderby networkHandler;

	public static GameLogic_Shotderby instance = null;
	void Awake() { 
		instance = this; 

		goal = InPlayManager.Instnace.southGoal; 
		pos_BackBoard = InPlayManager.Instnace.pos_BackBoard;
		
		groundGoalPos = goal.transform.position;
		groundGoalPos.y = 0f;
		
		InPlayManager.Instnace.north.Set_ShotDerby();
		InPlayManager.Instnace.south.Set_ShotDerby();

		Init_ShootPosArray();

		float bgmRnd = Random.value;
		if( bgmRnd <= 0.33f )      	{ Sound_Manager.PlaySound_InGameBGM (); }
		else if( bgmRnd <= 0.66f )  { Sound_Manager.PlaySound_InGameBGM2(); }
		else                        { Sound_Manager.PlaySound_InGameBGM3(); }
	}
	
	public GoalHoop goal;
	public Transform pos_BackBoard;

	void Init_ShootPosArray() {
		Vector3 dirPlus45  = new Vector3(1f, 0f, 1f).normalized;
		Vector3 dirMinus45 = dirPlus45;
		dirMinus45.x      *= -1f;
		
		Vector3 goalPos    = goal.transform.position; goalPos.y = 0f;
		shootPosArray      = new Vector3[17];
		shootPosArray[ 0]  = goalPos + Vector3.forward * 6.8f;  	shootPosArray[ 1] = goalPos + dirPlus45  * 6.8f; 
		shootPosArray[ 2]  = goalPos + Vector3.right   * 6.65f; 	shootPosArray[ 3] = goalPos + dirMinus45 * 6.8f;
		shootPosArray[ 4]  = goalPos + Vector3.left    * 6.65f; 
		
		shootPosArray[ 5]  = goalPos + Vector3.forward * 5.3f;  	shootPosArray[ 6] = goalPos + dirPlus45  * 5.3f;
		shootPosArray[7]   = goalPos + Vector3.right   * 5.15f;    	shootPosArray[ 8] = goalPos + dirMinus45 * 5.3f;
		shootPosArray[9]   = goalPos + Vector3.left    * 5.15f; 
		
		shootPosArray[10]  = goalPos + Vector3.forward * 3f;    	shootPosArray[11] = goalPos + dirPlus45  * 3f;
		shootPosArray[12]  = goalPos + Vector3.right   * 2.85f; 	shootPosArray[13] = goalPos + dirMinus45 * 3f;
		shootPosArray[14]  = goalPos + Vector3.left    * 2.85f; 
		
		shootPosArray[15]  = goalPos + dirPlus45 					* 1.25f;
		shootPosArray[16]  = goalPos + dirMinus45					* 1.25f;
	}
	#region 슛팅 포지션
	public Vector3[] shootPosArray;
	public int Get_RandomShootPositionIndex( int curPosIndex ) {
		int randomPosIndex = 0;
		while ( true ) {
			randomPosIndex = Random.Range( 0, shootPosArray.Length );
			if( IsMultiMode() == false ) {
				if( randomPosIndex != curPosIndex ) break;
			}
			else {
				if( randomPosIndex != curPosIndex &&
				randomPosIndex != playerEnemy.movePosIndex ) {
						Vector3 dirCur = shootPosArray[randomPosIndex] - groundGoalPos;
						Vector3 dirEne = shootPosArray[playerEnemy.movePosIndex] - groundGoalPos;
						dirCur.Normalize();
						dirEne.Normalize();
						float dot = Vector3.Dot( dirCur, dirEne );

						if( dot <= 0.9f ) break;
					}
			}
		}
		
		return randomPosIndex;
	}
	#endregion

	#region Scene Load
	public static   bool     isRestart          = false;
	public static   bool     isShotderbyUI      = false;
	public static   bool     isMultiRestart     = false;
	public static   string[] sceneAraay         = new string[6] { "2. Game_Village", 
	                                                              "2. Game_Championship", 
	                                                              "Court_City_Night", 
	                                                              "Court_village_Night", 
	                                                              "Court_Beach", 
	                                                              "2. Game_Downtown",
	                                                             } ;

	void OnDisable() {
		Sound_Manager.Stop_BGM2();

		if( networkHandler != null ) {
			networkHandler.delegate_LeftRoom = null;
			networkHandler.LeaveRoom();
		}
		networkHandler = null;
	}
	void OnDestroy(){ instance = null; }
	#endregion

	#region normal variables

	public void Init_SingleMode() {
		if( Random.Range(0f, 1f) <= 0.5f ) { playerHost = LoadModel( "ShotDerby/D_team_center_lod_set" );   }
		else 							   { playerHost = LoadModel( "ShotDerby/D_team_forward_lod_set" );  }
		
		playerHost.curPosIndex = playerHost.movePosIndex = 0;
		playerHost.transform.position = shootPosArray[ 0 ];
		
		Set_Camera( playerHost.transform );
		playerHost.isMe = true;
		playerMe = playerHost;
		
		Account_Manager.instance.IncreamentDailyMission( MissionType.Shotderby_SinglePlay );
	}
	
	
	public void Init_MultiMode() {
		playerHost      = LoadModel( "ShotDerby/D_team_forward_lod_set" );
		playerGuest     = LoadModel( "ShotDerby/D_team_center_lod_set" );
		
		playerHost .movePosIndex  = playerHost .curPosIndex    = 1;
		playerGuest.movePosIndex  = playerGuest.curPosIndex    = 3;
		
		playerHost .transform.position = shootPosArray[ 1 ];
		playerGuest.transform.position = shootPosArray[ 3 ];
		
		if( networkHandler.IsHost() ) {
			playerHost .isMe = true;
			playerMe     = playerHost; 
			playerEnemy  = playerGuest;
			Set_Camera( playerHost.transform );
		}
		else {
			playerGuest.isMe = true;
			playerMe     = playerGuest;
			playerEnemy  = playerHost;
			Set_Camera( playerGuest.transform );
		}
		
		Account_Manager.instance.IncreamentDailyMission( MissionType.Shotderby_MultiPlay );
	}

	private Player_ShotDerby playerHost = null;
	private Player_ShotDerby playerGuest = null;
	public Player_ShotDerby playerMe = null, playerEnemy = null;

	private Player_ShotDerby LoadModel( string modelStr ) {
		GameObject obj   = Resources.Load( modelStr ) as GameObject;
		Player_ShotDerby player = ( Instantiate( obj ) as GameObject ).GetComponent<Player_ShotDerby>();
		player.transform.localEulerAngles = new Vector3( 0f, -180f, 0f );
		player.transform.position = new Vector3( -2f, 0f, -3f );
		
		CourtInfo courtInfo = gameObject.GetComponent<CourtInfo>();
		if( courtInfo != null && courtInfo.tex_Court != null ) {
			Renderer[] children = player.GetComponentsInChildren<Renderer>();
			for( int i = 0 ; i < children.Length ; ++i ) { children[ i ].material.SetTexture( "_ShadowTex", courtInfo.tex_Court ); }
		}
		
		return player;
	}
	

	public Vector3 groundGoalPos;
	public void Set_Camera( Transform parent ) {
		InPlayManager.Instnace.gameViewCamera.enabled = false;
		
		Transform camTransform = InPlayManager.Instnace.gameViewCamera.transform;
		camTransform.parent 		= parent;
		camTransform.localRotation 	= Quaternion.identity;
		camTransform.localScale 	= Vector3.one;
		camTransform.localPosition 	= new Vector3( 0f, 1.050402f, -5.632968f );
		
		camTransform.localEulerAngles = new Vector3( -9.384094f, 0f, 0f );
		
		camTween = camTransform.gameObject.GetComponent<TweenRotation>();
		camTween.AddOnFinished( CamTweenFinish );
	}
	
	private TweenRotation 	camTween 	= null;
	private bool 			isReverse 	= false;
	public void CameraRotate() {
		if( camTween.enabled == false )  camTween.enabled= true;
		camTween.from 	= camTween.transform.localEulerAngles;
		camTween.to 	= camTween.transform.localEulerAngles;
		
		camTween.from.x = -9.384094f;
		camTween.to.x   = -20f;
		camTween.delay  = 0.1f;
		isReverse       = false;
		camTween.PlayForward();
		camTween.ResetToBeginning();
	}
	
	private void CamTweenFinish() {
		if( isReverse == false ) {
			isReverse = true;
			
			camTween.delay = 0.25f;
			camTween.PlayReverse();
		}
		else {
			camTween.enabled = false;
		}
	}
	
	public void StopCamTween() {
		camTween.enabled = false;
		isReverse = false;
	}
	#endregion 

	#region COMBO
	public int comboCount = -1;
	public void Stop_Combo( ) {
		if( comboCount >= 1 && useItemMiss == true ) {
			UI_ShotDerbyIngame.instance.Set_UseMissItem();
			useItemMiss = false;
		}
		else {
			if( comboCount >= 1 ) Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_ComboFail );
			comboCount = -1;
			UI_ShotDerbyIngame.instance.Set_Combo( comboCount );
		}
	}
	#endregion

	#region ITEMS
	public bool useItemPoint = false;
	public bool useItemTime  = false;
	public bool useItemMiss  = false;
	public bool useItemClean = false;
	#endregion

	#region FEVER
	public bool isFeverMode = false;
	private float feverTime = 0f;
	private int curFeverScore = 0;
	#endregion

	#region SCORE
	
	private int curScore = 0;
	private int enemyScore = 0;
	#endregion

	#region TIMER

	public float singleMaxTime = 90f;
	public  void Start_SingleMode() {
		Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_Start );
		if( useItemTime == true ) {
			singleMaxTime = 100f;
		}
		StartCoroutine( Co_ShotderbyTimer() );
	}
	
	public float remainTime = 0;
	private float savedBgmVolume = 0f;
	IEnumerator Co_ShotderbyTimer() {
		remainTime = singleMaxTime;
		bool isAlram = false;
		UI_ShotDerbyIngame.instance.Set_Timer( remainTime , singleMaxTime );
		while( true ) {
			yield return null;
			
			remainTime -= Time.deltaTime;
			UI_ShotDerbyIngame.instance.Set_Timer( remainTime , singleMaxTime );
			if( isAlram == false && remainTime <=5f ) { 
				isAlram = true;
				StartCoroutine( Co_Alram() ); 
			}
			
			if( IsMultiMode() && remainTime <= 0f ) break;
			
			if( isFeverMode ) {
				feverTime -= Time.deltaTime;
				UI_ShotDerbyIngame.instance.Set_Timer( feverTime, 10f );
				if( feverTime <= 0f ) {
					feverTime = 0f;
					isFeverMode = false;
					UI_ShotDerbyIngame.instance.End_FeverMode();
					
					Sound_Manager.SetVolume_BGM( savedBgmVolume );
					Sound_Manager.Stop_BGM2();
				}
			}
			else {
				if( playerMe.currentState.stateType == PlayerState_ShotDerby.ShotDerby_Shoot && playerMe.ball != null )
					continue;
				else if( playerMe.isSwipeStart == true ) 
					continue;
				else {
					if( remainTime <= 0f ) break;
				}
			}
		}
		
		if( IsMultiMode() == false ) { Finish_SingleMode(); }
		else 						 { Finish_MultiMode();  }
	}

	IEnumerator Co_Alram() {
		for( int i = 0 ; i < 5 ; ++i ) {
			yield return new WaitForSeconds( 1f );
			Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_AlarmCount );
		}
	}
	#endregion

	private void Finish_SingleMode() {
		Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_EndWin );
		Sound_Manager.PlaySound_InGameBGMWin();

		playerMe.ChangeToResult();
		int wonCoin = (int)( curScore * 0.4f );
		
		bool isBestRecord = false;
		if( Account_Manager.instance.gameData.shotderbySingleBestScore < curScore ) {
			isBestRecord = true;
			Account_Manager.instance.gameData.shotderbySingleBestScore = curScore;
		}

		Account_Manager.instance.ReportScore_Shotderby( curScore, "YOUR_LEADERBOARD_ID_SINGLE_BEST_SCORE" );
		
		Account_Manager.instance.IncrementCoin( wonCoin );
		GA_Manager.GA_Event_CoinGet("Shotderby Single",wonCoin);
		
		UI_ShotDerbyIngame.instance.Init_SingleResult( curScore , wonCoin, isBestRecord );
	}
	private void Finish_MultiMode() {

		if( isFeverMode ) {
			UI_ShotDerbyIngame.instance.Set_Timer( 0f, 10f );
			feverTime = 0f;
			isFeverMode = false;
			UI_ShotDerbyIngame.instance.End_FeverMode();
			
			Sound_Manager.SetVolume_BGM( savedBgmVolume );
			Sound_Manager.Stop_BGM2();
		}

		Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_EndWin );
		Sound_Manager.PlaySound_InGameBGMWin();

		playerMe.ChangeToResult();
		playerEnemy.ChangeToResult();
		int wonCoin = (int)( curScore * 0.4f );
		
		int result       = 2; // draw
		int earnedPoints = 0;
		if( curScore > enemyScore ) {
			result       = 0; // Win
			earnedPoints = 10;
			Account_Manager.instance.IncreamentDailyMission( MissionType.Shotderby_MultiWin );
		}
		else if( curScore < enemyScore ) {
			result       = 1; // Lose
			earnedPoints = 0;
		}
		else {
			result = 2;
			earnedPoints = 5;
		}
		
		Account_GameData data = Account_Manager.instance.gameData;
		data.shotderbyMultiWinPoint += earnedPoints;
		Account_Manager.instance.ReportScore_Shotderby( data.shotderbyMultiWinPoint, "YOUR_LEADERBOARD_ID_MULTI_VICTORY_POINT" );
		
		Account_Manager.instance.IncrementCoin( wonCoin );
		GA_Manager.GA_Event_CoinGet("Shotderby Multi",wonCoin);
		UI_ShotDerbyIngame.instance.Init_MultiResult( curScore , wonCoin , data.shotderbyMultiWinPoint , earnedPoints, result );
		
		if 		( result == 0) {  // win
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_WIN_01"  , 1, null );
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_WIN_02"  , 1, null );
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_WIN_03"  , 1, null );
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_WIN_04"  , 1, null );
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_WIN_05"  , 1, null );
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_WIN_06"  , 1, null );
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_WIN_07"  , 1, null );
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_WIN_08"  , 1, null );
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_WIN_09"  , 1, null );
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_WIN_10"  , 1, null );
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_WIN_11"  , 1, null );
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_WIN_12"  , 1, null );
			Account_Manager.instance.UnlockAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_WIN_UNLOCK"  , 1, null );
		}
		else if ( result == 1 ) { // lose
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_LOSE_01"  , 1, null );
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_LOSE_02"  , 1, null );
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_LOSE_03"  , 1, null );
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_LOSE_04"  , 1, null );
			Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_LOSE_05"  , 1, null );
		}
		
		if( networkHandler != null ) {
			networkHandler.delegate_LeftRoom = null;
			networkHandler.LeaveRoom();
		}
		networkHandler = null;
	}
	#region NETWORK
	public bool IsMultiMode() { return networkHandler != null; }

	public bool IsHost() { 	if( networkHandler == null ) return false; return networkHandler.IsHost(); }
	#endregion


	public void Set_NetworkHandler( NetworkHandler_Shotderby handler ) { networkHandler = handler; }
	#region MULTI
	public void Start_MultiMode() {
		StartCoroutine( Co_StartSync() );
	}
	
	IEnumerator Co_StartSync() {
		remainTime = 90f;
		UI_ShotDerbyIngame.instance.Set_Timer( remainTime , singleMaxTime );
		yield return new WaitForSeconds(0.5f);
		
		if( networkHandler.isReceivedStartSync == true ) { 	// EnemyStart
			SendPacket_SimpleAction( SimpleAction.SimpleAction_StartSync );		// DO NOT EDIT NO WAIT
			yield return new WaitForSeconds(0.1f);
			SyncStart();
		}
		else {
			SendPacket_SimpleAction( SimpleAction.SimpleAction_StartSync ); 	// DO NOT EDIT NO WAIT
			
			while( true ) {
				if( networkHandler.isReceivedStartSync == true )	{
					SyncStart();
					break;
				}
				yield return null;
			} 
		}
	}

	void SyncStart() {
		UI_ShotDerbyIngame.instance.root_Sync.SetActive( false );
		UI_ShotDerbyIngame.instance.StartGame();
		
		Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_Start );
		StartCoroutine( Co_ShotderbyTimer() );
		StartCoroutine( Co_MultiCharacterAlpha() );
	}
	
	IEnumerator Co_MultiCharacterAlpha() {
		bool isAlpha = false;
		while( true ) {
			yield return new WaitForSeconds( 0.1f );
			if( playerMe.currentState.stateType == PlayerState_ShotDerby.ShotDerby_Move ||
			    playerEnemy.currentState.stateType == PlayerState_ShotDerby.ShotDerby_Move  ) 
			{
				if( isAlpha ) { playerEnemy.ren.enabled = true; isAlpha = false; }
				continue;
			}
			
			if( playerMe.curPosIndex == playerEnemy.curPosIndex ) {
				if( isAlpha == false ) { playerEnemy.ren.enabled = false; isAlpha = true; }
				continue;
			}
			
			Vector3 dir = ( playerMe.transform.position - playerEnemy.transform.position ).normalized;
			float dot = Vector3.Dot( playerMe.transform.forward, dir );
			if( dot >= 0.9f && isAlpha == false ) 		{ playerEnemy.ren.enabled = false; isAlpha = true; }
			else if( dot < 0.9f && isAlpha == true )  	{ playerEnemy.ren.enabled = true; isAlpha = false; }
		}
	}
	#endregion
	

	#region delegateForPlayer
	public void GoalSuccess( Player_ShotDerby player, ShotderbyGoalType goalType, bool isFever, bool isSpecial ) {
		if( IsMultiMode() == false )	GoalSuccess_Single( goalType, isFever, isSpecial ); 
		else {
			GoalSuccess_Multi( player, goalType, isFever, isSpecial ) ;
			UI_ShotDerbyIngame.instance.Set_MultiScore( curScore, enemyScore );
			Debug.Log( "curScore : " + curScore + ", enemyScore : " + enemyScore );
		}
	}
	

	void GoalSuccess_Single( ShotderbyGoalType goalType, bool isFever, bool isSpecial ) {
		if    ( goalType == ShotderbyGoalType.GoalType_Clean ) {
			if( IsMultiMode() == false )  Account_Manager.instance.IncreamentDailyMission( MissionType.Shotderby_SingleCleanshot );
			else 						  Account_Manager.instance.IncreamentDailyMission( MissionType.Shotderby_MultiCleanshot );
		}
		else if( goalType == ShotderbyGoalType.GoalType_Bank  ) {
			if( IsMultiMode() == false )  Account_Manager.instance.IncreamentDailyMission( MissionType.Shotderby_SingleBankshot );
			else 						  Account_Manager.instance.IncreamentDailyMission( MissionType.Shotderby_MultiBankshot );
		}
		
		if( isFever ) Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_FeverShootingOk );
		else		  Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_ShottingOk );
		
		
		Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_Cheer1 );
		
		float score = Calcu_GoalScore( goalType, playerMe.ShootAreaIndex(), isFever, comboCount );
		if( useItemPoint == true ) 	score *= 1.2f;
		if( isSpecial == true ) score *= 2f;
		
		curScore += (int)score;
		UI_ShotDerbyIngame.instance.GoalSuccess_Single( goalType, curScore, isSpecial );
		
		if( isFever == false ) {
			++comboCount;
			UI_ShotDerbyIngame.instance.Set_Combo( comboCount );
			if( comboCount >= 1 ) Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_ComboOk );
			
			curFeverScore += (int)score;
			if( curFeverScore >= 5000 ) {
				curFeverScore = 0;
				feverTime = 10f;
				isFeverMode = true;
				UI_ShotDerbyIngame.instance.Start_FeverMode();
				UI_ShotDerbyIngame.instance.Set_Timer( 10f, 10f );
				Sound_Manager.PlaySound_Effect( SoundClipType.SoundClipType_FeverStart );
				
				savedBgmVolume = Sound_Manager.GetVolume();
				Sound_Manager.SetVolume_BGM( 0f );
				Sound_Manager.PlaySound_InGameBGMFever();
				
				
				if( IsMultiMode() == false ) { //슛더비 싱글 피버타임
					Account_Manager.instance.IncreamentDailyMission( MissionType.Shotderby_SingleFeverTime );		
					Account_Manager.instance.UnlockAchievement( "YOUR_ACHIEVEMENT_ID_SINGLE_FEVER_UNLOCK"  , 1, null );
					Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_SINGLE_FEVER_01"  , 1, null );
					Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_SINGLE_FEVER_02"  , 1, null );
					Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_SINGLE_FEVER_03"  , 1, null );
					Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_SINGLE_FEVER_04"  , 1, null );
					Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_SINGLE_FEVER_05"  , 1, null );
					Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_SINGLE_FEVER_06"  , 1, null );
				}
				else {
					Account_Manager.instance.IncreamentDailyMission( MissionType.Shotderby_MultiFeverTime );	
					Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_FEVER_01"  , 1, null );
					Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_FEVER_02"  , 1, null );
					Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_FEVER_03"  , 1, null );
					Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_FEVER_04"  , 1, null );
					Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_FEVER_05"  , 1, null );
					Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_FEVER_06"  , 1, null );
					Account_Manager.instance.IncrementAchievement( "YOUR_ACHIEVEMENT_ID_MULTI_FEVER_07"  , 1, null );
				}
			}
			else {
				UI_ShotDerbyIngame.instance.Set_FeverGage( curFeverScore / 5000f );
			}
		}
	}
	
	void GoalSuccess_Multi( Player_ShotDerby player, ShotderbyGoalType goalType, bool isFever, bool isSpecial ) {
		if( player.isMe == false ) {
			float score = Calcu_GoalScore( goalType, player.ShootAreaIndex(), isFever, player.enemyComboCount );
			if( isSpecial == true ) score *= 2f;
			enemyScore += (int)score;
			
			return;
		}
		
		GoalSuccess_Single( goalType, isFever, isSpecial );
	}
	

	public int Calcu_GoalScore( ShotderbyGoalType goalType, int areaIndex, bool isFever, int comboCount ) {
		int score = 0;
		if( goalType == ShotderbyGoalType.GoalType_Normal ) {
			score = 500;
			score += (4 - areaIndex) * 100;
			
			if( isFever == true ) 		score *= 3;
		}
		
		else if ( goalType == ShotderbyGoalType.GoalType_Clean ) {
			if( isFever ) {
				score = 1750;
				score += ( 4 - areaIndex ) * 350;
			}
			else {
				score = 750;
				score += ( 4 - areaIndex ) * 100;
			}
		}
		
		else if ( goalType == ShotderbyGoalType.GoalType_Bank )  {
			if( isFever ) {
				score = 2000;
				score += ( 4 - areaIndex ) * 400;
			}
			else {
				score = 1000;
				score += ( 4 - areaIndex ) * 100;
			}
		}
		
		if( isFever == false && comboCount >= 1 ) {
			float fPlus = 0.2f;
			float fPercent =0.9f + fPlus * comboCount;
			
			float fScore = score;
			fScore *= fPercent;
			score = (int)fScore;
		}
		
		return score;
	}
	#endregion

	#region RESULT UI
	public void Result_Restart() {
		isRestart = true;
		Application.LoadLevel( "2. Game" );
	}
	
	public void Result_MultiRestart() {
		isMultiRestart = true;
		Application.LoadLevel( "2. Game" );
	}
	
	public void Result_Lobby() {
		Application.LoadLevel( "2. Game" );
	}
	
	public void Result_Mode() {
		isShotderbyUI = true;
		Application.LoadLevel( "2. Game" );
	}
	#endregion
	


	#region Packet send and get
	public void SendPacket_Shoot( Vector3 goalPos, Vector3 shootPos, bool isFever, bool isSpecial ) {
		NetworkPacket_Base packet = NetworkPacekt_Shotderby.CreatePacket_Shoot( goalPos, shootPos, isFever, comboCount, isSpecial );
		networkHandler.SendPacket( packet, false );
	}
	
	public void SendPacket_Move( int moveIndex ) {
		NetworkPacket_Base packet = NetworkPacekt_Shotderby.CreatePacket_Move( moveIndex );
		networkHandler.SendPacket( packet, false );
	}
	
	public void SendPacket_ChangeState( PlayerState_ShotDerby wantedState ) {
		NetworkPacket_Base packet = NetworkPacekt_Shotderby.CreatePacket_ChangeState( wantedState );
		networkHandler.SendPacket( packet, false );
	}
	
	public void SendPacket_SimpleAction( SimpleAction actionType ) {
		Debug.Log( "SendPacket_SimpleAction : " + actionType.ToString() );
		NetworkPacket_Base packet = NetworkPacekt_Shotderby.CreatePacket_SimpleAction( actionType );
		networkHandler.SendPacket( packet, true );
	}
	#endregion

	#region Packet receive

	public void ReceivePacket_Shoot( Vector3 goalPos, Vector3 shootPos, bool isFever, int enemyComoboCount, bool isSpecial ) {
		playerEnemy.Enemy_ChangeToShoot( goalPos, shootPos, isFever, enemyComoboCount, isSpecial );
	}
	
	public void ReceivePacket_Move( int moveIndex ) {
		playerEnemy.ChangeToMove( moveIndex );
	}
	
	public void ReceivePAcket_ChangeState( PlayerState_ShotDerby wantedState ) {
		playerEnemy.ChangeState( wantedState, false );
	}
	#endregion

	
	public static int SceneLoad_Shoyderby(bool isMulti) {
		int sceneIndex = Random.Range(0, GameLogic_Shotderby.sceneAraay.Length);
		if(isMulti) {
			sceneIndex = 0;
		}
		Application.LoadLevelAdditive(GameLogic_Shotderby.sceneAraay[sceneIndex]);
		return sceneIndex;
	}
}
