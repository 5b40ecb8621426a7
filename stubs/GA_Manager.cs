// Stand-in for the game's analytics bridge (GA_Manager): prints each event it would send.
using UnityEngine;

public static class GA_Manager
{
	public static void GA_Screen(string screen)
	{
		Host.Print("GA: Screen " + screen);
	}

	public static void GA_Event_CoinGet(string where, int coin)
	{
		Host.Print("GA: CoinGet " + where + " " + coin);
	}

	public static void GA_Event_CoinUse(string where, int coin)
	{
		Host.Print("GA: CoinUse " + where + " " + coin);
	}

	public static void GA_Event_PlayMode(string mode)
	{
		Host.Print("GA: PlayMode " + mode);
	}

	public static void Ga_Event_DownloadAppas(string app)
	{
		Host.Print("GA: DownloadApp " + app);
	}
}
