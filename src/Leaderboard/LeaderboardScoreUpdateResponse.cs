/*
 * The server's reply to a score update: the leaderboard id, the user's position and score before
 * and after, and the user. FromDictionary reads every field when the dictionary is non-null and
 * otherwise leaves the instance unchanged, and ToDictionary writes the same keys back.
 */
using System.Collections.Generic;
using DRAVETIA.Core.Extensions;
using DRAVETIA.MiniJSON;

namespace DRAVETIA.Leaderboard
{
	public class LeaderboardScoreUpdateResponse : LeaderboardAbstract<LeaderboardScoreUpdateResponse>
	{

		private const string KEY_LEADERBOARD_ID = "leaderboard_id";
		private const string KEY_POSITION_NEW = "new_position";
		private const string KEY_POSITION_PREV = "previous_position";
		private const string KEY_SCORE_NEW = "new_score";
		private const string KEY_SCORE_PREV = "previous_score";
		private const string KEY_USER = "user";

		public LeaderboardScoreUpdateResponse () : base ()
		{}

		public long LeaderboardId { get; private set; }
		public long PositionNew { get; private set; }
		public long PositionPrev { get; private set; }
		public long ScoreNew { get; private set; }
		public long ScorePrev { get; private set; }
		public LeaderboardUser CurrentUser { get; private set; }

		public override LeaderboardScoreUpdateResponse FromDictionary (IDictionary<string,object> dictionary)
		{
			if (dictionary != null) {
				LeaderboardId = dictionary.GetValueOrDefault<long> (KEY_LEADERBOARD_ID);
				PositionNew = dictionary.GetValueOrDefault<long> (KEY_POSITION_NEW);
				PositionPrev = dictionary.GetValueOrDefault<long> (KEY_POSITION_PREV);
				ScoreNew = dictionary.GetValueOrDefault<long> (KEY_SCORE_NEW);
				ScorePrev = dictionary.GetValueOrDefault<long> (KEY_SCORE_PREV);
				// Inside this branch CurrentUser is always replaced with a new LeaderboardUser,
				// even when the user key is absent.
				CurrentUser = new LeaderboardUser ().FromDictionary (dictionary.GetValueOrDefault<Dictionary<string,object>> (KEY_USER));
			}

			return this;
		}

		public override IDictionary<string, object> ToDictionary ()
		{

			var result = base.ToDictionary ();

			result.Add (KEY_LEADERBOARD_ID, LeaderboardId);
			result.Add (KEY_POSITION_NEW, PositionNew);
			result.Add (KEY_POSITION_PREV, PositionPrev);
			result.Add (KEY_SCORE_NEW, ScoreNew);
			result.Add (KEY_SCORE_PREV, ScorePrev);
			// Requires CurrentUser, which is null on an instance never filled from a non-null
			// dictionary.
			result.Add (KEY_USER, CurrentUser.ToDictionary ());
			return result;
		}

	}
}
