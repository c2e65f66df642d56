namespace DRAVETIA.Leaderboard
{
	/// <summary>
	/// Whether higher or lower scores rank first; UNKNOWN is the zero default.
	/// </summary>
	public enum LeaderboardSortType {

		UNKNOWN = 0,

		HIGHEST_IS_BETTER = 1,

		LOWEST_IS_BETTER = 2

	}
}
