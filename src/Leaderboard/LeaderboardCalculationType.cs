/*
 * Kinds of leaderboard score calculation; UNKNOWN is the zero default.
 */
namespace DRAVETIA.Leaderboard
{
	public enum LeaderboardCalculationType {

		UNKNOWN = 0,

		LAST_SCORE = 1,

		HIGH_SCORE = 2,

		INCREMENTAL = 3

	}
}
