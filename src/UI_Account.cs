/*
 * Drives the account panel. On Start it either shows the logged-in state at once, or after 0.2 s
 * tries a Google Play Games login and falls back to a local account if that fails.
 * Account_LoginSuccess hides the pre-login overlay and shows Sign-in only for local accounts. It
 * unlocks achievements on GPGS and refreshes the coin label. The achievement and leaderboard
 * buttons need a GPGS login and start one otherwise.
 */
using UnityEngine;

public class UI_Account : MonoBehaviour 
{
	public GameObject black_BeforeLogin;
	public GameObject button_Signin;
	public GameObject button_Leaderboard;
	public GameObject button_Achievement;
	public UILabel label_Coin;

	public static UI_Account instance;
	public GameObject root_MoreCoin;
	public GameObject root_Mission;

	void Awake()
	{
		// The static instance lets other screens reach this panel, for example to hide it.
		instance = this;
	}

	void OnEnable()
	{
		// A GPGS session never shows the Sign-in button.
		if(Account_Manager.instance.loginedAccountType == AccountType.AccountType_GPGS)
		{
			button_Signin.SetActive(false);
		}
	}

	void Start () 
	{
		Start_Account();
	}

	void Start_Account()
	{
		if(Account_Manager.instance.isLogined == true)
		{
			Account_LoginSuccess();
		}
		else
		{
			// Invoke finds the method by its name string, so renaming DelayLogin breaks this call
			// silently.
			Invoke("DelayLogin", 0.2f);
		}
	}

	void DelayLogin()
	{
		Account_Manager.instance.Login(AccountType.AccountType_GPGS, delegate(bool success)
		{
			if(success == false)
			{
				// The local login passes Account_LoginSuccess directly as its callback, so its
				// success value is ignored.
				Account_Manager.instance.Login(AccountType.AccountType_Local, Account_LoginSuccess);
			}
			else
			{
				Account_LoginSuccess();
			}
		});
	}

	public void Update_CoinLabel()
	{
		Account_GameData gameData = Account_Manager.instance.gameData;
		// The "n0" format adds group separators with no decimals, so 12345 shows as 12,345 in
		// cultures that use a comma.
		label_Coin.text = gameData.coin.ToString("n0");
	}

	void Account_LoginSuccess(bool success = true)
	{
		black_BeforeLogin.SetActive(false);

		if(Account_Manager.instance.loginedAccountType == AccountType.AccountType_Local)
		{
			button_Signin.SetActive(true);
		}
		else if(Account_Manager.instance.loginedAccountType == AccountType.AccountType_GPGS)
		{
			button_Signin.SetActive(false);
			
			// The first achievement is unlocked on every GPGS login. The others depend on the
			// device's local date matching one of the listed days.
			Account_Manager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_1", 1);
			System.DateTime nowTime = System.DateTime.Now;
			if(nowTime.Year == 2014 && nowTime.Month == 10 && nowTime.Day == 31)
			{
				Account_Manager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_2", 1);
			}
			else if(nowTime.Year == 2014 && nowTime.Month == 11 && nowTime.Day == 14)
			{
				Account_Manager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_3", 1);
			}
			else if(nowTime.Year == 2014 && nowTime.Month == 12 && nowTime.Day == 17)
			{
				Account_Manager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_4", 1);
			}
			else if(nowTime.Year == 2015 && nowTime.Month == 1 && nowTime.Day == 9)
			{
				Account_Manager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_5", 1);
			}
			else if(nowTime.Year == 2015 && nowTime.Month == 1 && nowTime.Day == 20)
			{
				Account_Manager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_6", 1);
			}
		}

		Update_CoinLabel();
	}

	public void ButtonDelegate_Achievement()
	{
		if(Account_Manager.instance.loginedAccountType == AccountType.AccountType_GPGS)
		{
			root_Mission.SetActive(true);
		}
		else
		{
			TryLogin_GPGS();
		}
	}

	public void ButtonDelegate_Leaderboard()
	{
		if(Account_Manager.instance.loginedAccountType == AccountType.AccountType_GPGS)
		{
			Account_Manager.instance.ShowLeaderboardUI();
		}
		else
		{	
			TryLogin_GPGS();
		}
	}

	void TryLogin_GPGS()
	{
		// The overlay covers the panel while the login is pending and is removed again on failure.
		black_BeforeLogin.SetActive(true);
		Account_Manager.instance.Login(AccountType.AccountType_GPGS, delegate (bool success) 
		{
			if(success == true)
			{
				Account_LoginSuccess();
			}
			else
			{
				black_BeforeLogin.SetActive(false);
			}
		});
	}

	public void ButtonDelegate_MoreCoin()
	{
		root_MoreCoin.SetActive(true);
		// The coin label refreshes only once the save callback runs.
		Account_Manager.instance.SaveGameData(delegate(bool success) 
		                                      {
			Update_CoinLabel();
		});
	}

	public void ButtonDelegate_Signin()
	{
		TryLogin_GPGS();
	}

	public void SetUI_LeagueSelect(bool sig)
	{
		button_Achievement.SetActive(sig);
		button_Leaderboard.SetActive(sig);
	}

	public void TestCoin()
	{
		// Random.Range with ints excludes the upper bound, so the coin value is between 10 and
		// 9999.
		Account_Manager.instance.gameData.coin = Random.Range(10, 10000);
		Account_Manager.instance.SaveGameData(delegate(bool success) 
		{
			Update_CoinLabel();
		});
	}
}
