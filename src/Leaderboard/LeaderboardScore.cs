/*
 * One user's entry on a leaderboard (total score, position, leaderboard id and the user), filled
 * from a server dictionary and written back to one.
 */
using System.Collections.Generic;
using DRAVETIA.Core.Extensions;
using DRAVETIA.MiniJSON;

namespace DRAVETIA.Leaderboard
{
	public class LeaderboardScore : LeaderboardAbstract<LeaderboardScore>
	{

		private const string KEY_TOTAL_SCORE	= "total_score";
		private const string KEY_POSITION 		= "position";
		private const string KEY_USER 			= "user";
		private const string KEY_LEADERBOARD_ID = "leaderboard_id";

		public LeaderboardScore () : base ()
		{}

		public long TotalScore	{ get; private set; }
		public long Position 	{ get; private set; }
		public LeaderboardUser CurrentUser { get; private set; }
		public long LeaderboardId 	{ get; private set; }

		public override LeaderboardScore FromDictionary (IDictionary<string,object> dictionary)
		{
			// A null dictionary leaves every property as it was.
			if (dictionary == null)
				return this;

			// The total is read as a double and the cast truncates toward zero, so 12.9 becomes
			// 12.
			TotalScore 		= (long)dictionary.GetValueOrDefault<double> (KEY_TOTAL_SCORE);
			Position 		= dictionary.GetValueOrDefault<long> (KEY_POSITION);
			LeaderboardId 	= dictionary.GetValueOrDefault<long> (KEY_LEADERBOARD_ID);
			// A new LeaderboardUser is built even when the user lookup yields null; its
			// FromDictionary then leaves its fields at their defaults.
			CurrentUser 	= new LeaderboardUser ().FromDictionary ( dictionary.GetValueOrDefault<Dictionary<string, object>>(KEY_USER) );
			return this;
		}

		public override IDictionary<string, object> ToDictionary ()
		{

			var result = base.ToDictionary ();

			result.Add (KEY_TOTAL_SCORE, TotalScore);
			result.Add (KEY_POSITION, Position);
			result.Add (KEY_USER, (CurrentUser != null ? CurrentUser.ToDictionary () : null));
			result.Add (KEY_LEADERBOARD_ID, LeaderboardId);
			return result;
		}
	}
}
