namespace DRAVETIA.Leaderboard
{
	/// <summary>
	/// Lifecycle states of a leaderboard; UNKNOWN is the zero default.
	/// </summary>
	public enum LeaderboardStatus {

		UNKNOWN = 0,

		OPENED = 1,

		CLOSED = 2,

		FINISHED = 3

	}

}
