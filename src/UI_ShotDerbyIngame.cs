using UnityEngine;
using System.Collections;

/// <summary>
/// 슛더비 인게임 ui 컨트롤러
/// </summary>
public class UI_ShotDerbyIngame : MonoBehaviour 
{
	public static UI_ShotDerbyIngame instance = null;
	
	#region 공통 ui
	
	public GameObject root_SingleMode = null;
	public GameObject root_MultiMode = null;
	
	public GameObject root_Sync = null;
	
	// 시작 스프라이트용
	public UISprite sprite_Start = null;
	
	// 튜토리얼
	public GameObject root_Tutorial = null;
	public GameObject root_TutorialPopup = null;
	public UISprite sprite_TutorialText = null;
	public TweenPosition tween_Hand = null;
	
	/// <summary>
	/// 네트워크 에러 체크
	/// </summary>
	public GameObject root_NetworkError = null;
	/// <summary>
	/// 슛 게이지 (차오르는거)
	/// </summary>
	public UISprite sprite_Gage = null;
	/// <summary>
	/// 슛 게이지 (바 배경 및 검사 화살표)
	/// </summary>
	public UISprite sprite_GageBack = null;
	/// <summary>
	/// 슛 게이지 (검사 화살표)
	/// </summary>
	public UISprite sprite_Arrow = null;
	/// <summary>
	/// good, nice 등 텍스트
	/// </summary>
	public UISprite sprite_GoalType = null;
	/// <summary>
	/// 남은 시간 갱신 막대
	/// </summary>
	public UISprite sprite_TimeGage = null;
	
	/// <summary>
	/// fever: 색깔 반전 갱신 막대
	/// </summary>
	public UISprite sprite_FeverGage = null;
	/// <summary>
	/// fever: FEVER 텍스트
	/// </summary>
	public UISprite sprite_FeverText = null;
	
	/// <summary>
	/// combo: combo? 텍스트
	/// </summary>
	public UISprite sprite_Combo = null;
	
	/// <summary>
	/// miss에 대한 miss item 텍스트
	/// </summary>
	public UISprite sprite_MissItem = null;
	
	/// <summary>
	/// bonus shoot에 대한 Goal type
	/// </summary>
	public UISprite sprite_ShootBonus = null;
	
	/// <summary>
	/// combo 숫자 (첫째 자리)
	/// </summary>
	public UISprite sprite_ComboCount1 = null;
	/// <summary>
	/// combo 숫자 (둘째 자리)
	/// </summary>
	public UISprite sprite_ComboCount2 = null;

	/// <summary>
	/// 최고점수
	/// </summary>
	public UILabel label_BestScore = null;
	/// <summary>
	/// 현재 점수
	/// </summary>
	public UILabel label_CurScore = null;

	/// <summary>
	/// 남은 시간 초 수
	/// </summary>
	public UILabel label_Time = null;

	/// <summary>
	/// fever 배경
	/// 가두리/ 플레이어 머리위로 펼쳐지는 머리좁은 텍스트(fever) / 그 아래 게이지바 / 플레이어 썸네일
	/// fever 텍스트, 게이지바 배경
	/// </summary>
	public GameObject root_Fever = null;
	public UISprite sprite_FeverTop = null;
	public UISprite sprite_FeverBottom = null;
	public UISprite sprite_FeverLeft= null;
	public UISprite sprite_FeverRight = null;
	public UISprite sprite_FeverGageBack = null;
	public UISprite sprite_FeverText2 = null;
	
	public UISprite sprite_LeftPlayer = null;
	public UISprite sprite_RightPlayer = null;
	public UISprite sprite_GageLeft = null;
	public UISprite sprite_GageRight = null;
	public UISprite sprite_Ball = null;
	private IEnumerator coBallMove = null;
	
	public UIButton button_Pause = null;
	
	#endregion
	
	#region single mode UI
	
	#region Result
	
	public GameObject root_Result = null;
	public GameObject root_SingleResult = null;
	public GameObject root_MultiResut = null;
	
	/// <summary>
	/// 싱글 모드 결과 점수
	/// </summary>
	public UILabel label_YourScore = null;
	/// <summary>
	/// 싱글 모드 결과 보상
	/// </summary>
	public UILabel label_YourCoin = null;
	/// <summary>
	/// 최고점수 갱신 문구
	/// </summary>
	public UISprite sprite_BestScore = null;
	
	/// <summary>
	/// 멀티모드 승, 패 표시 스프라이트
	/// </summary>
	public UISprite sprite_MultiResult = null;
	/// <summary>
	/// 멀티모드 결과 점수
	/// </summary>
	public UILabel label_YourScore2 = null;
	/// <summary>
	/// 멀티 모드 결과 보상
	/// </summary>
	public UILabel label_YourCoin2 = null;
	/// <summary>
	/// 현재 포인트
	/// </summary>
	public UILabel label_CurrentPoint = null;
	/// <summary>
	/// 획득 포인트
	/// </summary>
	public UILabel label_WinningPoint = null;
	
	#endregion
	
	#region Pause
	
	/// <summary>
	/// Pause 팝업창
	/// </summary>
	public GameObject root_Pause = null;
	
	#endregion
	
	#region Item
	
	public UISprite sprite_Selected = null;
	/// <summary>
	/// 예비로 소유 코인
	/// </summary>
	public UILabel label_MyCoin = null;
	/// <summary>
	/// 예비로 아이템 설명
	/// </summary>
	public UILabel label_ItemDesc = null;
	/// <summary>
	/// 싱글모드 아이템 팝업
	/// </summary>
	public GameObject root_SingleItem = null;
	/// <summary>
	/// 코인 구매 팝업창
	/// </summary>
	public GameObject root_CoinWill = null;
	/// <summary>
	/// 코인 부족 팝업창
	/// </summary>
	public GameObject root_CoinScarce = null;
	
	public GameObject button_Point = null;
	public UIButton button_ItemPoint = null;
	public UIButton button_ItemTime = null;
	public UIButton button_ItemMiss = null;
	public UIButton button_ItemClean = null;
	
	int curSelectedItem = 0;
	
	#endregion
	
	#endregion
	
	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		if( GameLogic_Shotderby.instance.IsMultiMode() )
		{
			// In multiplayer the opponent-left callback is hooked up every time this UI is
			// enabled, and the item popup is never shown.
			GameLogic_Shotderby.instance.networkHandler.delegate_LeftRoom = NetworkDelegate_LeftRoom;
			root_SingleItem.SetActive(false);
		}
		else
			ItemInit();
	}

	#region 싱글 모드 ui

	/// <summary>
	/// 싱글모드 초기화
	/// </summary>
	public void Init_SingleMode()
	{
		root_SingleMode.SetActive(true);
		root_SingleItem.SetActive(true);
		
		label_BestScore.text = Account_Manager.instance.gameData.shotderbySingleBestScore.ToString();
		label_CurScore.text = "0";
	}

	public void Init_TutorialMode()
	{
		root_SingleMode.SetActive(true);
		root_SingleItem.SetActive(false);
		
		label_BestScore.text = "0";
		label_CurScore.text = "0";
	}

	/// <summary>
	/// 시작 스프라이트 활성화
	/// </summary>
	public void StartGame()
	{		
		sprite_Start.gameObject.SetActive(true);
		StartCoroutine(Co_DelayDeActive(sprite_Start.gameObject, 1f));
	}

	/// <summary>
	/// 튜토리얼 팝업
	/// </summary>
	public void Init_TutorialPopUp(int step)
	{
		if( step == 0 )
		{
			root_Tutorial.SetActive(true);
		}
		else
		{
			root_TutorialPopup.SetActive(true);
			if( step == 1 )
			{
				sprite_TutorialText.spriteName = "txt_tryitagain";
			}
			else if( step == 2 )
			{
				sprite_TutorialText.spriteName = "txt_popup_Congratulations";
			}
			else if( step == 3 )
			{
				sprite_TutorialText.spriteName = "txt_needtosuccess";
			}
			else if( step == 4 )
			{
				sprite_TutorialText.spriteName = "txt_ready_to_challenge";
			}
			sprite_TutorialText.MakePixelPerfect();
		}
	}

	public void ButtonDelegate_TutorialPopUp()
	{
		root_TutorialPopup.SetActive(false);
		GameLogic_ShotderbyTutorial.instance.ButtonDelegate_TutorialPopUp();
	}

	public void FinishTween_Hand()
	{
		tween_Hand.ResetToBeginning();
		tween_Hand.PlayForward();
	}

	/// <summary>
	/// 상대가 방을 나갔을 때 네트워크 에러 팝업을 띄운다.
	/// </summary>
	private void NetworkDelegate_LeftRoom()
	{
		// 방 나가기 체크여도 스코어 갱신 네트워크 통신에서 버벅거리면서 hold로 넘어가버릴 수 있기 때문에 한 번 체크..
		if (this == null)		// this 자체의 유효성을 넣어줘야 한다.
			return;
		
		// In the last 10 seconds a leaving opponent is treated as the normal end of the match, so
		// no error popup is shown.
		if( GameLogic_Shotderby.instance != null && GameLogic_Shotderby.instance.remainTime <= 10f)
			return;

		Debug.Log ("NetworkDelegate_LeftRoom");
		root_NetworkError.SetActive(true);
	}

	public void ButtonDelegate_NetworkErrorCheck()
	{
		root_NetworkError.SetActive(false);		
		// The whole game scene is reloaded, which resets all shot derby state.
		Application.LoadLevel("2. Game");
	}

	/// <summary>
	/// 슛을 쏠 때 H/L
	/// </summary>
	/// <param name="cleanRate"> 1일수록 bottom으로 내려간다.</param>
	public void Init_ShootGage(float cleanRate)
	{
		// fillrate 초기화
		sprite_Gage.fillAmount = 0f;
		
		// 아래 위 좌표를 바탕으로 샷 깨끗이 할 확률이 바뀐다.
		// 가장 top
		float height = sprite_GageBack.localSize.y;
		
		// 100%일때 들어가야하는 비율 산정
		height *= cleanRate;
		
		// localPosition의 y값이 최종 값
		Vector3 pos = sprite_Arrow.transform.localPosition;
		// The arrow sits at the back sprite's y plus height times cleanRate. For example, a height
		// of 200 and a rate of 0.3 give an offset of 60.
		pos.y = sprite_GageBack.transform.localPosition.y + height;
		
		sprite_Arrow.transform.localPosition = pos;
	}

	/// <summary>
	/// bonus 슛의 종류를 출력한다.
	/// </summary>
	public void Set_ShootBonusText(ShotderbyGoalType goalType)
	{
		if( goalType == ShotderbyGoalType.GoalType_Bank )
		{
			sprite_ShootBonus.spriteName = "bank shot Bonus";			
		}
		else if( goalType == ShotderbyGoalType.GoalType_Clean )
		{
			sprite_ShootBonus.spriteName = "Clean shot Bonus";
		}
		else
		{
			// Goal types other than bank and clean show no bonus text.
			return;		
		}
		sprite_ShootBonus.gameObject.SetActive(true);
		sprite_ShootBonus.MakePixelPerfect();
		StartCoroutine(Co_DelayDeActive(sprite_ShootBonus.gameObject, 1.5f));		
	}

	/// <summary>
	/// 슛 게이지 갱신
	/// </summary>
	public void Set_ShootGage(float curRate)
	{
		sprite_Gage.fillAmount = curRate;
	}

	/// <summary>
	/// fever 게이지바 갱신
	/// </summary>
	public void Set_FeverGage(float curRate)
	{
		sprite_FeverGage.fillAmount = curRate;
	}

	/// <summary>
	/// miss 아이템을 사용중일 때 미스샷에 사용한 경우 공지
	/// </summary>
	public void Set_UseMissItem()
	{
		sprite_MissItem.gameObject.SetActive(true);
		StartCoroutine(Co_DelayDeActive(sprite_MissItem.gameObject, 1.5f));
	}

	/// <summary>
	/// combo 숫자 표시
	/// </summary>
	public void Set_Combo(int comboCount)
	{
		if( comboCount <= 0 )
		{
			sprite_Combo.gameObject.SetActive(false);			
			sprite_ComboCount1.gameObject.SetActive(false);
			sprite_ComboCount2.gameObject.SetActive(false);
		}
		else
		{
			// Sprites are switched on only at 1 and at 10, when the count is counted up one at a
			// time. Jumping straight to 11 would leave the second digit hidden.
			if( comboCount == 1 )
			{
				sprite_Combo.gameObject.SetActive(true);
				sprite_ComboCount1.gameObject.SetActive(true);
			}
			else if( comboCount == 10 )
			{
				sprite_ComboCount2.gameObject.SetActive(true);
			}			
			

			if( comboCount <= 9 )
			{
				sprite_ComboCount1.spriteName = comboCount.ToString();

				// combo 스프라이트를 combo count 뒤로 위치시킨다.
				Vector3 pos = sprite_ComboCount1.transform.localPosition + new Vector3(170f, 0f, 0f);
				sprite_Combo.transform.localPosition = pos;

				sprite_ComboCount1.MakePixelPerfect();
			}
			else
			{
				// Only two digits fit. At 100 or more, first becomes 10 or more, which looks up a
				// sprite name with two characters.
				int first = comboCount / 10;
				int second = comboCount % 10;

				sprite_ComboCount1.spriteName = first.ToString();
				sprite_ComboCount2.spriteName = second.ToString();

				// 두 자리 숫자와 겹치지 않도록 
				Vector3 pos = sprite_ComboCount1.transform.localPosition + new Vector3(60f, 0f, 0f);
				sprite_ComboCount2.transform.localPosition = pos;
				
				// combo 스프라이트를 combo count 뒤로 위치시킨다.
				pos = sprite_ComboCount1.transform.localPosition + new Vector3(230f, 0f, 0f);
				sprite_Combo.transform.localPosition = pos;

				sprite_ComboCount1.MakePixelPerfect();
				sprite_ComboCount2.MakePixelPerfect();
			}
		}
	}

	/// <summary>
	/// fever 모드 시작
	/// </summary>
	public void Start_FeverMode()
	{
		// fever 게이지
		Set_FeverGage(1f);
		

		// fever 텍스트 팝업
		sprite_FeverText.gameObject.SetActive(true);
		root_Fever.SetActive(true);
		StartCoroutine(Co_DelayDeActive(sprite_FeverText.gameObject, 1f));

		// fever 게이지 및 배경
		StartCoroutine("Co_FeverEffect");
	}

	IEnumerator Co_FeverEffect()
	{
		sprite_FeverText2.spriteName = "txt_fever1";
		sprite_FeverGageBack.spriteName = "fever_gage_back_full1";
		sprite_FeverGage.spriteName = "fever_gage_bar_full1";
		
		float switchTime = 0.25f;		
		while(true)
		{
			// Every 0.25 s the frame and bar sprites swap between set 1 and set 2, so one full
			// blink takes 0.5 s.
			yield return new WaitForSeconds(switchTime);
			
			sprite_FeverTop.spriteName = "fever_frame2_top";
			sprite_FeverBottom.spriteName = "fever_frame2_top";
			sprite_FeverLeft.spriteName = "fever_frame2_left";
			sprite_FeverRight.spriteName = "fever_frame2_left";
			
			sprite_FeverGageBack.spriteName = "fever_gage_back_full1";
			sprite_FeverGage.spriteName = "fever_gage_bar_full1";
			
			yield return new WaitForSeconds(switchTime);
			
			sprite_FeverTop.spriteName = "fever_frame1_top";
			sprite_FeverBottom.spriteName = "fever_frame1_top";
			sprite_FeverLeft.spriteName = "fever_frame1_left";
			sprite_FeverRight.spriteName = "fever_frame1_left";
			
			sprite_FeverGageBack.spriteName = "fever_gage_back_full1";
			sprite_FeverGage.spriteName = "fever_gage_bar_full2";
		}
	}

	public void End_FeverMode()
	{
		// fever 효과 끄기
		StopCoroutine("Co_FeverEffect");
		sprite_FeverTop.spriteName = "fever_frame2_top";
		sprite_FeverBottom.spriteName = "fever_frame2_top";
		sprite_FeverLeft.spriteName = "fever_frame2_left";
		sprite_FeverRight.spriteName = "fever_frame2_left";
		sprite_FeverGageBack.spriteName = "fever_gage_back";
		sprite_FeverText2.spriteName = "txt_fever";
		sprite_FeverGage.spriteName = "fever_gage_bar";
		root_Fever.SetActive(false);		
		
		// fever 게이지 종료		
		Set_FeverGage(0f);
	}
	
	/// <summary>
	/// good/bad || nice || bonus shoot 등
	/// goal
	/// </summary>
	public void GoalSuccess_Single(ShotderbyGoalType goalType, int curScore, bool isSpecial)
	{
		// 점수표시
		Set_GoalTypeText(goalType, isSpecial);

		// bonus shoot
		Set_ShootBonusText(goalType);

		// 스코어
		label_CurScore.text = curScore.ToString();
	}

	/// <summary>
	/// 골 종류
	/// </summary>
	public void Set_GoalTypeText(ShotderbyGoalType goalType, bool isSpecial)
	{
		sprite_GoalType.gameObject.SetActive(true);
		
		// Special takes priority over every goal type. Any type not listed shows as "nice".
		if( isSpecial )
			sprite_GoalType.spriteName = "txt_speacial_bonus";
		else if( goalType == ShotderbyGoalType.GoalType_Bank )
			sprite_GoalType.spriteName = "bank Shot";
		else if( goalType == ShotderbyGoalType.GoalType_Clean )
            sprite_GoalType.spriteName = "clean Shot";
        else if (goalType == ShotderbyGoalType.GoalType_Oops)
            sprite_GoalType.spriteName = "oops";
		else if( goalType == ShotderbyGoalType.GoalType_Miss )
			sprite_GoalType.spriteName = "miss";
		else
            sprite_GoalType.spriteName = "nice";

		sprite_GoalType.MakePixelPerfect();
		
		StartCoroutine(Co_DelayDeActive(sprite_GoalType.gameObject, 1f));
	}

	/// <summary>
	/// 플레이 타임을 갱신해준다
	/// </summary>
	public void Set_Timer(float curTime, float maxTime)
	{
		curTime = Mathf.Clamp(curTime, 0f, maxTime);
		
		label_Time.text = string.Format("{0:0.00}", curTime);
		// curTime is already clamped to the range 0 to maxTime. When maxTime is 0, the division
		// gives NaN instead of a fraction.
		sprite_TimeGage.fillAmount = Mathf.Clamp(curTime / maxTime, 0f, 1f);
	}

	/// <summary>
	/// 잠시 후 오브젝트 끄기
	/// </summary>
	private IEnumerator Co_DelayDeActive(GameObject obj, float t)
	{
		yield return new WaitForSeconds(t);
		obj.SetActive(false);
	}

	#endregion

	#region Multi Mode UI
	/// <summary>
	/// 멀티모드 초기화
	/// </summary>
	public void Init_MultiMode()
	{
		// 시작시에 동기화 완료되기 전까지 일시정지창 보이면 안된다.
		root_MultiMode.SetActive(true);
		// The pause button stays hidden here until both players are in sync, so neither side can
		// pause during the handshake.
		button_Pause.gameObject.SetActive(false);
		
		Init_PlayerSprite();
	}

	/// <summary>
	/// 방장 여부에 따라 플레이어 이미지와 게이지 색을 설정한다
	/// </summary>
	public void Init_PlayerSprite()
	{
		bool isHost = GameLogic_Shotderby.instance.IsHost();
		
		if( isHost )
		{
			sprite_LeftPlayer.spriteName = "woman_left";
			sprite_RightPlayer.spriteName = "man_right";
			sprite_GageLeft.spriteName = "gage_blue";
			sprite_GageRight.spriteName = "gage_red";
		}
		else
		{
			sprite_LeftPlayer.spriteName = "man_left";
			sprite_RightPlayer.spriteName = "woman_right";
			sprite_GageLeft.spriteName = "gage_red";
			sprite_GageRight.spriteName = "gage_blue";
		}
	}
		
	/// <summary>
	/// 점수를 전달하면 공이 왔다갔다한다.
	/// </summary>
	public void Set_MultiScore(int myScore, int enemyScore)
	{
		// Both scores get 5000 added so the bar starts at the middle and early points move it only
		// a little. For example, 1000 against 0 gives 6000 / 11000, about 0.55.
		float initScore = 5000f;
		
		float fMyScore = myScore + initScore;
		float fEnemyScore = enemyScore + initScore;
		float totalScore = fMyScore + fEnemyScore;
		
		// 백분율 1%도 안되는 상황..
		if( totalScore <= 0f )
			return;
		
		// 두 값이 같으면 중앙에 공이 딱 멈춰준다.
		if( fMyScore == fEnemyScore )
		{
			if( coBallMove != null )
				StopCoroutine(coBallMove);
			Set_BallGage(0.5f);
			return;
		}
		
		// A running animation is stopped so two coroutines do not pull the bar in opposite ways.
		if( coBallMove != null )
			StopCoroutine(coBallMove);
		
		coBallMove = Co_BallMove(fMyScore, totalScore);
		StartCoroutine(coBallMove);
	}
	
	IEnumerator Co_BallMove(float fMyScore, float totalScore)
	{
		float targetValue = fMyScore / totalScore;
		float curValue = sprite_GageLeft.fillAmount;
		
		// 점수가 떨어져 뒤로 가거나 올라가서 앞으로 가거나
		float dirValue = 0f;
		if( curValue < targetValue )
			dirValue = 1f;
		else
			dirValue = -1f;
		
		while( true )
		{
			// The bar moves 0.1 of its full width per second, and the ball turns 180 degrees per
			// second opposite to that motion.
			curValue += Time.deltaTime * 0.1f * dirValue;
			
			// 나아가는 쪽이면서 타겟밸류 넘어갔으면 타겟의 범위 안에서만 노닐게 한다.
			if( dirValue < 0f && curValue < targetValue )
				curValue = targetValue;
			else if( dirValue > 0f && curValue > targetValue )
				curValue = targetValue;
			
			Set_BallGage(curValue);
			
			// 공을 굴린다.
			sprite_Ball.transform.Rotate(0f, 0f, 360f * 0.5f * Time.deltaTime * dirValue * -1f);
			
			yield return null;
			
			// The check comes after the yield, so the frame that reaches the target is still drawn
			// before the loop ends.
			if( (dirValue < 0f && curValue <= targetValue) || 
			   (dirValue > 0f && curValue >= targetValue) )
				break;
		}
	}
	
	/// <summary>
	/// 게이지바와 공 위치
	/// </summary>
	void Set_BallGage(float amount)
	{
		sprite_GageLeft.fillAmount = amount;
		sprite_GageRight.fillAmount = 1f - sprite_GageLeft.fillAmount;
		
		float factor = sprite_GageLeft.fillAmount - 0.5f;
		Vector3 ballPos = sprite_Ball.transform.localPosition;
		// Going from fill 0 to fill 1 moves the ball x from -480 to 480, with 0 at the center.
		ballPos.x = 960f * factor;
		sprite_Ball.transform.localPosition = ballPos;
	}	
	#endregion

	#region result

	/// <summary>
	/// 싱글 모드 결과 출력
	/// </summary>
	public void Init_SingleResult(int score, int coin, bool isBest)
	{
		root_Result.SetActive(true);
		root_SingleResult.SetActive(true);
		
		label_YourScore.text = score.ToString("n0");
		label_YourCoin.text = "+" + coin.ToString("n0");
		
		sprite_BestScore.gameObject.SetActive(isBest);
		
		AdManager.instance.View_inter_ad();
	}
	
	public void ButtonDelegate_SingleRestart()
	{
		GameLogic_Shotderby.instance.Result_Restart();
	}

	public void ButtonDelegate_SingleMode()
	{
		GameLogic_Shotderby.instance.Result_Mode();
	}

	public void ButtonDelegate_SingleLobby()
	{
		GameLogic_Shotderby.instance.Result_Lobby();
	}
	
	/// <summary>
	/// 멀티 모드 결과 ui 출력
	/// </summary>
	/// <param name="result">0: win, 1: lose, 2: draw</param>
	public void Init_MultiResult(int score, int coin, int curPoint, int winPoint, int result)
	{
		root_Result.SetActive(true);
		root_MultiResut.SetActive(true);
		
		if( result == 0 )
			sprite_MultiResult.spriteName = "text_win";
		else if( result == 1 )
			sprite_MultiResult.spriteName = "text_lose";
		else if( result == 2 )
			sprite_MultiResult.spriteName = "text_draw";
		sprite_MultiResult.MakePixelPerfect();
		
		label_YourScore2.text = score.ToString("n0");
		label_YourCoin2.text = "+" + coin.ToString("n0");
		
		label_CurrentPoint.text = curPoint.ToString("n0");
		label_WinningPoint.text = winPoint.ToString("n0");
		
		AdManager.instance.View_inter_ad();
	}
	
	public void ButtonDelegate_MultiRestart()
	{
		GameLogic_Shotderby.instance.Result_MultiRestart();
	}
	
	public void ButtonDelegate_MultiMode()
	{
		GameLogic_Shotderby.instance.Result_Mode();
	}
	
	public void ButtonDelegate_MultiLobby()
	{
		GameLogic_Shotderby.instance.Result_Lobby();
	}
	
	#endregion

	#region Pause

	public void ButtonDelegate_Pause()
	{
		// A timeScale of 0 freezes deltaTime-driven play and WaitForSeconds. Every exit from pause
		// sets it back to 1.
		Time.timeScale = 0f;
		root_Pause.SetActive(true);
	}
	public void ButtonDelegate_PauseResume()
	{
		Time.timeScale = 1f;
		root_Pause.SetActive(false);
	}
	public void ButtonDelegate_PauseRestart()
	{
		Time.timeScale = 1f;
		GameLogic_Shotderby.instance.Result_Restart();
	}
	public void ButtonDelegate_PauseLobby()
	{
		Time.timeScale = 1f;
		GameLogic_Shotderby.instance.Result_Lobby();
	}
	public void ButtonDelegate_PauseExit()
	{
		InPlayManager.Instnace.Show_ExitPopUp();
	}

	
	#endregion

	#region Item

	void ItemInit()
	{
		label_MyCoin.text = UI_Account.instance.label_Coin.text;		
		// The first item is preselected so curSelectedItem and the highlight always match the
		// description shown.
		ButtonDelegate_ItemPoint(button_Point);
	}

	public void ButtonDelegate_ItemPoint(GameObject button)
	{
		ItemSelect(button, "More Points for\neach shot made", 0);
	}
	
	public void ButtonDelegate_ItemTime(GameObject button)
	{
		ItemSelect(button, "More play time\ngained", 1);
	}
	
	public void ButtonDelegate_ItemMiss(GameObject button)
	{
		ItemSelect(button, "Maintain \ncombination  streak\nfor one time", 2);
	}
	
	public void ButtonDelegate_ItemClean(GameObject button)
	{
		ItemSelect(button, "More clean shot\npossibility", 3);
	}
	
	void ItemSelect(GameObject button, string desc, int type)
	{
		label_ItemDesc.text = desc;
		curSelectedItem = type;
		
		if( sprite_Selected.gameObject.activeSelf == false )
		{
			sprite_Selected.gameObject.SetActive(true);
		}
		// The highlight is parented to the chosen button and centered on it, so it follows that
		// button's layout.
		sprite_Selected.transform.parent = button.transform;
		sprite_Selected.transform.localPosition = Vector3.zero;
	}

	public void ButtonDelegate_ItemStart()
	{
		root_SingleItem.SetActive(false);
		StartGame();
		GameLogic_Shotderby.instance.Start_SingleMode();
	}
	
	public void ButtonDelegate_ItemBuy()
	{
		// After a purchase curSelectedItem is -1, so pressing Buy again does nothing until an item
		// is chosen.
		if( curSelectedItem < 0 || curSelectedItem > 3 )
			return;
		
		root_CoinWill.SetActive(true);
	}
	
	public void ButtonDelegate_ItemPopupBuy()
	{
		int myCoin = Account_Manager.instance.Get_CurCoin();
		// 아이템 당 가격
		int itemPrice = 10000;
		
		root_CoinWill.SetActive(false);
		
		// Every item costs 10000 coins. The coins are taken off before the item flag is set, and
		// each item's button is disabled so it can be bought only once per game.
		if( myCoin >= itemPrice )
		{
			// 코인 차감하고..
			Account_Manager.instance.IncrementCoin(-itemPrice);
			
			// 코인 갱신
			UI_Account.instance.Update_CoinLabel();
			label_MyCoin.text = UI_Account.instance.label_Coin.text;
			
			// 아이템 종류를 구분해서
			if( curSelectedItem == 0 )
			{
				GameLogic_Shotderby.instance.useItemPoint = true;
				GA_Manager.GA_Event_CoinUse("More Points", itemPrice);
				button_ItemPoint.isEnabled = false;
			}
			else if( curSelectedItem == 1 )
			{
				GameLogic_Shotderby.instance.useItemTime = true;
				GA_Manager.GA_Event_CoinUse("More Time", itemPrice);
				button_ItemTime.isEnabled = false;
			}
			else if( curSelectedItem == 2 )
			{
				GameLogic_Shotderby.instance.useItemMiss = true;
				GA_Manager.GA_Event_CoinUse("Maintain Combo", itemPrice);
				button_ItemMiss.isEnabled = false;
			}
			else if( curSelectedItem == 3 )
			{
				GameLogic_Shotderby.instance.useItemClean = true;
				GA_Manager.GA_Event_CoinUse("More Clean Shot", itemPrice);
				button_ItemClean.isEnabled = false;
			}
			curSelectedItem = -1;
			sprite_Selected.gameObject.SetActive(false);
		}
		// 코인 부족
		else
		{
			root_CoinScarce.SetActive(true);
		}		
	}
	
	public void ButtonDelegate_ItemPopupBack()
	{
		root_CoinWill.SetActive(false);
	}
	
	public void ButtonDelegate_ItemPopupCheck()
	{
		root_CoinScarce.SetActive(false);
	}
	#endregion
}
