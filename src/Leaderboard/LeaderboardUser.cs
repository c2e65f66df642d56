/*
 * A leaderboard participant (user id, level, nickname and a free-form data dictionary), read from
 * and written to dictionaries.
 */
using System.Collections.Generic;
using DRAVETIA.Core.Extensions;
using DRAVETIA.MiniJSON;

namespace DRAVETIA.Leaderboard
{
	public class LeaderboardUser : LeaderboardAbstract<LeaderboardUser>
	{

		private const string KEY_FR_USER_ID = "fr_user_id";
		private const string KEY_LEVEL = "level";
		private const string KEY_NICKNAME = "nickname";
		private const string KEY_DATA = "data";

		public string CytaToUserId;
		public long Level;
		public string Nickname;
		public Dictionary<string,object> Data;

		public LeaderboardUser () : base ()
		{}

		public override LeaderboardUser FromDictionary (IDictionary<string,object> dictionary)
		{
			// A null dictionary leaves the fields unchanged, which the other leaderboard classes
			// rely on when their user key is absent.
			if (dictionary != null) {
				CytaToUserId 	= dictionary.GetValueOrDefault<string> (KEY_FR_USER_ID);
				Level 				= dictionary.GetValueOrDefault<long> (KEY_LEVEL);
				Nickname 			= dictionary.GetValueOrDefault<string> (KEY_NICKNAME);

				var userData = dictionary.GetValueOrDefault<Dictionary<string,object>>(KEY_DATA);
				// Data is replaced only when the key yields a dictionary, so an earlier value
				// survives a reply that lacks it.
				if(userData != null){
					Data = userData;
				}
			}
			return this;
		}

		public override IDictionary<string, object> ToDictionary ()
		{

			var result = base.ToDictionary ();
			result.Add (KEY_FR_USER_ID, CytaToUserId);
			result.Add (KEY_LEVEL, Level);
			result.Add (KEY_NICKNAME, Nickname);
			// Data may still be null here.
			result.Add (KEY_DATA, Data);
			return result;
		}
	}
}
