/*
 * Gives a one-time coin reward for each promoted game. Every game button calls GetCoin with a name
 * and amount, then opens that game's store page. GetCoin records the name in the saved
 * getCoinList, adds the coins, saves, disables the row and refreshes the coin label a second
 * later. On enable, rows whose names are already listed are disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MoreCoinItemInfo{
	/// <summary>
	/// Must match the name the button handler passes to GetCoin, or DisableButton cannot find this
	/// row.
	/// </summary>
	public string gameName;
	public UILabel label_Coin;
	public UIButton button_Coin;
}
public class DelayGetCoinInfo{
	public DelayGetCoinInfo(string gameName, int rewardCoin){
		this.gameName = gameName;
		this.rewardCoin = rewardCoin;
	}
	public string gameName;
	public int rewardCoin;
}

public class UI_MoreCoin : MonoBehaviour {
	public UI_Account ui_Account;
	public UIScrollView scrollView;

	public List<MoreCoinItemInfo> list_ItemInfo = new List<MoreCoinItemInfo>();
	private List<DelayGetCoinInfo> list_GetCoinInfo = new List<DelayGetCoinInfo>();
	
	void OnEnable() {
		CheckGetCoinGame();
		scrollView.ResetPosition();
		// list_GetCoinInfo is cleared on each enable.
		list_GetCoinInfo.Clear();
	}

	void OnDisable() {
		Debug.Log("sdf");
		ui_Account.Update_CoinLabel();
		// Cancels a pending delayed label refresh, which is safe here only because the label was
		// just updated above.
		StopAllCoroutines();
	}

	// Find Game From gamdData.getCoinlist
	private void CheckGetCoinGame(){
		List<string> list_Get = Account_Manager.instance.gameData.getCoinList;
		list_ItemInfo.ForEach(x => {
			// Find returns null when the name is absent, so a non-empty result means the reward
			// was already claimed.
			string gameName = list_Get.Find(y => y == x.gameName);
			if(string.IsNullOrEmpty(gameName) == false){
				DisableButton(x.gameName);
			}
		});
	}
	
	private void DisableButton(string gameName){
		MoreCoinItemInfo info = list_ItemInfo.Find(x => x.gameName == gameName);
		if(info == null)
			return;
		
		info.button_Coin.isEnabled = false;
		// The label takes the button's disabled color so the whole row looks inactive.
		info.label_Coin.color = info.button_Coin.disabledColor;
	}
	
	public void ButtonDelegate_Back(){
		ui_Account.Update_CoinLabel();
		gameObject.SetActive(false);
	}
	
	// Extreme Racing
	public void ButtonDelegate_ExtremeRacing(){
		// The store page opens whether or not the reward is granted, since the result of GetCoin
		// is ignored.
		GetCoin("ExtremeRacing", 50000);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.extremeracing");
	}
	// Cannon Shooter
	public void ButtonDelegate_CannonShooter(){
		GetCoin("CannonShooter", 25000);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.cannonshooter");
	}
	// Shooting Soccer
	public void ButtonDelegate_ShootingSoccer(){
		GetCoin("ShootingSoccer", 25000);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.ShootingSoccer");
	}
	// Soccer Wars
	public void ButtonDelegate_SoccerWars(){
		GetCoin("SoccerWars", 25000);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.swars");
	}
	// Urban skater
	public void ButtonDelegate_UrbanSkater(){
		GetCoin("UrbanSkater", 50000);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.streetskater");
	}
	// Chess
	public void ButtonDelegate_Chess(){
		GetCoin("Chess", 50000);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.chessofknight");
	}
	
	private bool GetCoin(string gameName, int coin){
		List<string> list_GetCoin = Account_Manager.instance.gameData.getCoinList;
		
		// A repeat claim returns false and adds no coins.
		string game = list_GetCoin.Find(x => x == gameName);
		if(string.IsNullOrEmpty(game) == false)
		{
			Debug.Log(gameName + " is Already Existed");
			return false;
		}
		
		list_GetCoin.Add(gameName);
		
		Account_Manager.instance.gameData.coin += coin;
		Account_Manager.instance.SaveGameData(null);
		
		DisableButton(gameName);
		// The label refresh waits one second while the store page opens; disabling this object
		// cancels it.
		StartCoroutine(Co_DelayUpdateCoinLabel(1.0f));

		GA_Manager.GA_Event_CoinGet("Download App", coin);
		GA_Manager.Ga_Event_DownloadAppas(gameName);
		return true;
	}
	IEnumerator Co_DelayUpdateCoinLabel(float delayTime){
		yield return new WaitForSeconds(delayTime);
		ui_Account.Update_CoinLabel();
	}

	void OnApplicationPause(bool pauseStatus) {
	}
}
