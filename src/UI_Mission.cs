/*
 * Shows missions on two tabs that share one toggle button: daily missions from saved game data,
 * and challenges from Google Play Games achievements loaded by Account_Manager. Each tab fills its
 * pre-placed UI_MissionItemInfo rows once per activation, and OnDisable clears the flags so the
 * next opening fills them again. Get buttons add rewardCoin, mark the reward claimed (isReward for
 * daily, the achievement ID in getCoinList for challenges), save and refresh the coin label.
 */
using UnityEngine;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;

/// <summary>
/// One row's widgets; achievementID is set only for challenge rows and is the key
/// ButtonDelegate_ChallengeGet looks up.
/// </summary>
public class UI_MissionItemInfo : MonoBehaviour {
	public UILabel	label_Coin;
	public UILabel	label_Desc;
	public UILabel	label_Progress;
	public UIButton button_Get;

	[HideInInspector]public string achievementID;
}

public class UI_Mission : MonoBehaviour {
	public UI_Account ui_Account;
	public UIButton button_Tab;
	public UIScrollView scrollView;

	public GameObject root_Daily;
	public GameObject root_Challegne;
	public GameObject root_PopupCheck;

	private bool isDaily = false;
	/// <summary>
	/// Taken from Account_Manager in Init_Challenge and null until the challenge tab has been
	/// opened.
	/// </summary>
	private Dictionary<string, Achievement> dic_Achievement;
	private bool initDaily = false;
	private bool initChallenge = false;

	/// <summary>
	/// On the first activation OnEnable runs before Start, and Start resets initDaily, so the daily
	/// rows are filled twice.
	/// </summary>
	void OnEnable() {
		TabSet_Daily();
	}

	// Use this for initialization
	void Start () {
		initDaily = false;
		TabSet_Daily();
	}

	void OnDisable() {
		initDaily = false;
		initChallenge = false;
	}
	
	public void ButtonDelegate_Tab(){
		if(isDaily == true){
			TabSet_Challenge();
		}
		else{
			TabSet_Daily();
		}
	}

	private void TabSet_Daily(){
		// The one tab button's collider is moved and resized for each tab, so its tap area changes
		// along with the sprite.
		BoxCollider bCollider = button_Tab.collider as BoxCollider;
		bCollider.center = new Vector3(74.9f, 13.1f,0);
		bCollider.size =  new Vector3(201.8f, 52.88f, 0);
		button_Tab.normalSprite = "tab_daily";
		isDaily = true;
		root_Daily.SetActive(true);
		root_Challegne.SetActive(false);
		// Resets the scroll to the start of the list that was just made visible.
		scrollView.ResetPosition();

		if(initDaily == false){
			Init_Daily();
			initDaily = true;
		}
	}
	private void TabSet_Challenge(){
		BoxCollider bCollider = button_Tab.collider as BoxCollider;
		bCollider.center = new Vector3(-116.5f, 13.1f, 0);
		bCollider.size =  new Vector3(146.5f, 52.88f, 0);
		button_Tab.normalSprite = "tab_challenge";
		isDaily = false;
		root_Daily.SetActive(false);
		root_Challegne.SetActive(true);
		scrollView.ResetPosition();

		if(initChallenge == false){
			Init_Challenge();
			initChallenge = true;
		}
	}

	private void Init_Daily(){
		List<Account_Mission> accountMission = Account_Manager.instance.gameData.dailyMissionList;
		UI_MissionItemInfo[] arr_Info = root_Daily.GetComponentsInChildren<UI_MissionItemInfo>();

		// Rows and missions are paired by index and filling stops at the shorter list; with 5 rows
		// and 3 missions, rows 3 and 4 stay unchanged.
		for(int i=0;i<arr_Info.Length;i++){
			if(i >= accountMission.Count)
				return;
			
			Account_Mission mission = accountMission[i];
			// N0 groups thousands with no decimals, e.g. 25000 becomes "25,000" in an
			// English-style culture.
			arr_Info[i].label_Coin.text = string.Format("{0:N0}", mission.rewardCoin);
			arr_Info[i].label_Desc.text = mission.displayeStr;
			arr_Info[i].label_Progress.text = "(" + mission.curCount + "/" + mission.rewardCount + ")";
			// Complete and unclaimed enables Get; claimed shows the done sprite disabled; anything
			// else is just disabled.
			if(mission.curCount >= mission.rewardCount
			   && mission.isReward == false){
					arr_Info[i].button_Get.isEnabled = true;
			}
			else if(mission.isReward == true){
				arr_Info[i].button_Get.normalSprite = "btn_done";
				arr_Info[i].button_Get.isEnabled = false;
			}
			else{
				arr_Info[i].button_Get.isEnabled = false;
			}
		}

	}

	private void Init_Challenge(){
		// The achievements are loaded before the dictionary is read.
		Account_Manager.instance.LoadAchievment();
		dic_Achievement = Account_Manager.instance.dic_Achievement;

		UI_MissionItemInfo[] arr_Info = root_Challegne.GetComponentsInChildren<UI_MissionItemInfo>();

		int index = 0;
		foreach(Achievement mission in dic_Achievement.Values){
			if(index >= arr_Info.Length){
				break;
			}

			arr_Info[index].label_Coin.text = string.Format("{0:N0}", mission.rewardCoin);
			arr_Info[index].label_Desc.text = mission.Description;
			arr_Info[index].achievementID = mission.Id;

			// A TotalSteps of 0 marks a non-incremental achievement, so progress is shown as 0/1
			// or 1/1 from IsUnlocked.
			if(mission.TotalSteps == 0){
				if(mission.IsUnlocked){
					arr_Info[index].label_Progress.text = "(1/1)";
				}
				else{
					arr_Info[index].label_Progress.text = "(0/1)";
				}
			}
			else{
				arr_Info[index].label_Progress.text = "(" + mission.CurrentSteps + "/" + mission.TotalSteps + ")";
			}

			// Claimed means the ID is present in getCoinList, the same saved list UI_MoreCoin
			// fills with game names.
			bool isGet = Account_Manager.instance.gameData.getCoinList.Find(x => x == mission.Id) == null ? false : true;
			// Claimable when an incremental achievement has reached its total, or a standard one
			// is unlocked, and it is not yet claimed.
			if(mission.TotalSteps != 0
			   && mission.CurrentSteps >= mission.TotalSteps
			   && isGet == false){
				arr_Info[index].button_Get.isEnabled = true;
			}
			else if(mission.TotalSteps == 0
			        && mission.IsUnlocked == true
			        && isGet == false){
				arr_Info[index].button_Get.isEnabled = true;
			}
			else if(isGet == true){
				arr_Info[index].button_Get.normalSprite = "btn_done";
				arr_Info[index].button_Get.isEnabled = false;
			}
			else{
				arr_Info[index].button_Get.isEnabled = false;
			}
			index++;
		}
	}

	// Achivement
	public void ButtonDelegate_Achievement(){
		Account_Manager.instance.ShowAchievementsUI();
	}

	// Daily
	public void ButtonDelegate_DailyGet(UI_MissionItemInfo info){
		Debug.Log("ButtonDelegate_DailyGet");

		List<Account_Mission> list_Mission = Account_Manager.instance.gameData.dailyMissionList;
		// The mission is found by its shown description, so if two missions share text, the first
		// one is credited.
		Account_Mission mission = list_Mission.Find(x => x.displayeStr == info.label_Desc.text);

		if(mission != null){
			info.button_Get.isEnabled = false;
			info.button_Get.normalSprite = "btn_done";
			// Marked claimed before saving, so a reload shows it as done.
			mission.isReward = true;
			Account_Manager.instance.gameData.coin += mission.rewardCoin;
			Account_Manager.instance.SaveGameData(null);
			ui_Account.Update_CoinLabel();

			GA_Manager.GA_Event_CoinGet("Daily Mission", mission.rewardCoin);
			root_PopupCheck.SetActive(true);
		}
	}
	// Challenge
	public void ButtonDelegate_ChallengeGet(UI_MissionItemInfo info){
		Debug.Log("ButtonDelegate_ChallengeGet");

		// An ID not in the dictionary, including an unset one, is ignored.
		if(dic_Achievement.ContainsKey(info.achievementID) == false){
			return;
		}

		Achievement mission = dic_Achievement[info.achievementID];
		Account_Manager.instance.gameData.getCoinList.Add(info.achievementID);
		Account_Manager.instance.gameData.coin += mission.rewardCoin;
		Account_Manager.instance.SaveGameData(null);
		info.button_Get.isEnabled = false;
		info.button_Get.normalSprite = "btn_done";
		ui_Account.Update_CoinLabel();

		GA_Manager.GA_Event_CoinGet("Challenge Mission",  mission.rewardCoin);
		root_PopupCheck.SetActive(true);
	}
	
	public void ButtonDelegate_Back(){
		root_PopupCheck.SetActive(false);
		// Hiding triggers OnDisable, so both tabs are filled again next time.
		gameObject.SetActive(false);
	}

	public void ButtonDelegate_Check(){
		root_PopupCheck.SetActive(false);
	}
}
