// Stand-in for the game's Android bridge (AndroidManager): prints what it would send to Android.
// The arguments are the game's StateDictionary.TeamID and PlayerPosition, which this project cannot name.
using UnityEngine;

public class AndroidManager
{
	public static readonly AndroidManager instnace = new AndroidManager();

	public void DefenseFromOffense_ToAndroid(object teamID, object position)
	{
		Host.Print("Android: DefenseFromOffense " + teamID + " " + position);
	}

	public void OffenseFromDefense_ToAndroid(object teamID, object position)
	{
		Host.Print("Android: OffenseFromDefense " + teamID + " " + position);
	}
}
