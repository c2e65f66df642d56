/*
 * Parses a leaderboard query result: the leaderboard itself, the current user's score entry, a
 * list of users and a top list, with each entry turned into a LeaderboardScore. FromDictionary
 * sets a property only when its key yields a non-null value, so a missing key keeps the previous
 * value, which is null on a fresh instance. ToDictionary writes all four keys, using null for
 * absent single entries and an empty list for absent lists, so a round trip turns a missing list
 * into an empty one.
 */
using System.Collections.Generic;
using DRAVETIA.Core.Extensions;
using DRAVETIA.MiniJSON;

namespace DRAVETIA.Leaderboard
{
	public class LeaderboardScoreResult : LeaderboardAbstract<LeaderboardScoreResult>
	{

		private const string KEY_LEADERBOARD 	= "leaderboard";
		private const string KEY_CURRENT_USER 	= "user";
		private const string KEY_USER_LIST 		= "user_list";
		private const string KEY_USER_TOP 		= "top";

		public LeaderboardScoreResult () : base ()
		{}

		public Leaderboard CurrentLeaderboard { get; private set; }
		public LeaderboardScore CurrentUser { get; private set; }
		public List <LeaderboardScore> UserList { get; private set; }
		public List <LeaderboardScore> UserTop { get; private set; }

		public override LeaderboardScoreResult FromDictionary (IDictionary<string,object> dictionary)
		{
			if (dictionary != null) {

				var leaderboardDictionary 	= dictionary.GetValueOrDefault <Dictionary<string, object>> (KEY_LEADERBOARD);
				var userDictionary  		= dictionary.GetValueOrDefault <Dictionary<string, object>> (KEY_CURRENT_USER);
				var userList 				= dictionary.GetValueOrDefault <List <object>> (KEY_USER_LIST);
				var userTop 				= dictionary.GetValueOrDefault <List <object>> (KEY_USER_TOP);

				if (leaderboardDictionary != null) {
					CurrentLeaderboard = new Leaderboard ().FromDictionary (leaderboardDictionary);
				}

				if (userDictionary != null) {
					CurrentUser = new LeaderboardScore ().FromDictionary (userDictionary);
				}

				if (userList != null) {
					UserList = new List <LeaderboardScore> ();
					foreach (var userObject in userList) {
						// An item that is not a Dictionary<string,object> becomes null through
						// 'as', and FromDictionary then returns a default LeaderboardScore, so the
						// list still holds one entry per item.
						UserList.Add (new LeaderboardScore ().FromDictionary (userObject as Dictionary<string, object>));
					}
				}

				if (userTop != null) {
					UserTop = new List <LeaderboardScore> ();
					foreach (var userObject in userTop) {
						UserTop.Add (new LeaderboardScore ().FromDictionary (userObject as Dictionary<string, object>));
					}
				}
			}

			return this;
		}

		public override IDictionary<string, object> ToDictionary ()
		{

			var result = base.ToDictionary ();

			result.Add (KEY_LEADERBOARD, (CurrentLeaderboard != null ? CurrentLeaderboard.ToDictionary () : null));
			result.Add (KEY_CURRENT_USER, (CurrentUser != null ? CurrentUser.ToDictionary () : null));

			var userList = new List < IDictionary < string, object >> ();
			if (UserList != null) {
				foreach (var user in UserList) {
					userList.Add (user.ToDictionary ());
				}
			}
			result.Add (KEY_USER_LIST, userList);

			var userTop = new List < IDictionary < string, object >> ();
			if (UserTop != null) {
				foreach (var user in UserTop) {
					userTop.Add (user.ToDictionary ());
				}
			}
			result.Add (KEY_USER_TOP, userTop);

			return result;
		}
	}
}
