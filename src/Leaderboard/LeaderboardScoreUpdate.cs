/*
 * A score submission (leaderboard id, score, user and a UTC timestamp), serialized with the
 * timestamp written as text in a fixed format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DRAVETIA.Core.Extensions;
using DRAVETIA.MiniJSON;

namespace DRAVETIA.Leaderboard
{
	public class LeaderboardScoreUpdate : LeaderboardAbstract<LeaderboardScoreUpdate>
	{
		/// <summary>
		/// 'T' and 'Z' are literal characters in this pattern, so the text carries no real offset;
		/// the constructor's DateTime.UtcNow is what keeps the value in UTC.
		/// </summary>
		private const string DATETIME_FORMAT 	= "yyyy-MM-ddTHH:mm:ssZ";

		private const string KEY_LEADERBOARD_ID = "leaderboard_id";
		private const string KEY_SCORE 			= "score";
		private const string KEY_USER 			= "user";
		private const string KEY_TIMESTAMP 		= "ts";

		public long LeaderboardId;
		public long Score;
		public LeaderboardUser CurrentUser;
		public DateTime TimeStamp;

		public LeaderboardScoreUpdate ()
		{ 
			this.TimeStamp = DateTime.UtcNow; 
		}

		public override LeaderboardScoreUpdate FromDictionary (IDictionary<string,object> dictionary)
		{
			if (dictionary == null)
				return this;

			// Unlike its sibling parsers, this method throws from ParseExact when ts is not text
			// in DATETIME_FORMAT, after LeaderboardId and Score have already been assigned.
			LeaderboardId 	= dictionary.GetValueOrDefault<long> (KEY_LEADERBOARD_ID);
			Score 			= dictionary.GetValueOrDefault<long> (KEY_SCORE);

			// parse datetime
			TimeStamp = DateTime.ParseExact (
				dictionary.GetValueOrDefault<string> (KEY_TIMESTAMP),
				DATETIME_FORMAT,
				CultureInfo.InvariantCulture);

			// current user
			CurrentUser = new LeaderboardUser ().FromDictionary (
				dictionary.GetValueOrDefault<Dictionary<string,object>> (KEY_USER)
			);

			return this;
		}

		public override IDictionary<string, object> ToDictionary ()
		{

			var result = base.ToDictionary ();
			result.Add (KEY_LEADERBOARD_ID, LeaderboardId);
			result.Add (KEY_SCORE, Score);
			// CurrentUser is dereferenced directly, so it must be set before serializing.
			result.Add (KEY_USER, CurrentUser.ToDictionary ());
			result.Add (KEY_TIMESTAMP, TimeStamp.ToString (DATETIME_FORMAT, CultureInfo.InvariantCulture));
			return result;
		}
	}
}
