namespace DRAVETIA.Leaderboard
{
	/// <summary>
	/// Time windows a leaderboard can cover; UNKNOWN is the zero default.
	/// </summary>
	public enum LeaderboardTimePartition {
		
		UNKNOWN = 0,
		
		DAILY = 1,
		
		WEEKLY = 2,
		
		MONTHLY = 3,
		
		WEEKEND = 4,

		UNLIMITED = 5

	}

}
