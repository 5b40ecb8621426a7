// Stand-in for the Play Games plug-in's BasicApi.Achievement: one achievement and its progress.
namespace GooglePlayGames.BasicApi
{
	public class Achievement
	{
		public string Id { get; set; }
		public string Description { get; set; }
		public int CurrentSteps { get; set; }
		// 0 for an achievement that is simply unlocked.
		public int TotalSteps { get; set; }
		public bool IsUnlocked { get; set; }
		public int rewardCoin { get; set; }

		public bool IsIncremental
		{
			get { return TotalSteps > 0; }
		}

		public Achievement Copy()
		{
			return (Achievement)MemberwiseClone();
		}

		public override string ToString()
		{
			string p = IsIncremental ? CurrentSteps + "/" + TotalSteps : (IsUnlocked ? "unlocked" : "locked");
			return Id + " - " + Description + " - " + p + (IsIncremental && IsUnlocked ? ", unlocked" : "");
		}
	}
}
