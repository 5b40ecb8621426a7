// Stand-in for the game's ad bridge (AdManager): prints the ad it would show.
using UnityEngine;

public class AdManager
{
	public static readonly AdManager instance = new AdManager();

	public void View_inter_ad()
	{
		Host.Print("Ad: interstitial");
	}
}
