#region using

using System.Collections;
using System.Collections.Generic;

using DRAVETIA.Core;
using DRAVETIA.Core.Extensions;

#endregion using

namespace DRAVETIA.Leaderboard {
	/// <summary>
	/// Leaderboard class.
	/// </summary>
	public class Leaderboard : LeaderboardConfig, IJsonSerializable<Leaderboard> {
		#region constants

		/// <summary>
		/// The KEY for the JSON file when readin "time_left_to_close" tag.
		/// </summary>
		private const string KEY_TIME_LEFT_CLOSE = "time_left_to_close";

		/// <summary>
		/// The KEY for the JSON file when readin "time_left_to_finish" tag.
		/// </summary>
		private const string KEY_TIME_LEFT_FINISH = "time_left_to_finish";

        #endregion constants

		#region properties

		/// <summary>
		/// The time left to close.
		/// </summary>
		/// <value>The time left clossing the leaderboard.</value>
		public long TimeLeftClose {
			get;
			private set;
		}

		/// <summary>
		/// The time left to finish.
		/// </summary>
		/// <value>The time left finishing the leaderboard.</value>
		public long TimeLeftFinish {
			get;
			private set;
		} 

        #endregion properties

		#region functions

		/// <summary>
		/// Gets a Leaderboard Config from a given IDictionary.
		/// </summary>
		/// <returns>The Leaderboard Config instance converted.</returns>
		/// <param name="dictionary">The Dictionary.</param>
		public new Leaderboard FromDictionary ( IDictionary<string, object> dictionary ) {
            // Hides the base method rather than overriding it, so a call through a
            // LeaderboardConfig reference skips the two time fields. A null dictionary leaves the
            // instance unchanged and still returns it.
            if ( dictionary != null ) {
                // Base config fields are filled first; the time keys are then read from the same
                // dictionary.
                base.FromDictionary ( dictionary );
                TimeLeftClose = dictionary.GetValueOrDefault<long> ( KEY_TIME_LEFT_CLOSE );
                TimeLeftFinish = dictionary.GetValueOrDefault<long> ( KEY_TIME_LEFT_FINISH );
            }
            return this;
        }

		/// <summary>
		/// Gets the dictionary representation.
		/// </summary>
		/// <returns>The dictionary representation.</returns>
		public new IDictionary<string, object> ToDictionary () {
            IDictionary<string, object> dictionary = base.ToDictionary ();
            // Add throws on a duplicate key, so these keys must stay distinct from every key the
            // base writes.
            dictionary.Add ( KEY_TIME_LEFT_CLOSE, TimeLeftClose );
            dictionary.Add ( KEY_TIME_LEFT_FINISH, TimeLeftFinish );
            return dictionary;
        }

		/// <summary>
		/// Gets the json representation.
		/// </summary>
		/// <returns>The json representation.</returns>
		public new string ToJson () {
            // Redeclared because the base ToJson calls the virtual ToDictionary, which resolves to
            // LeaderboardConfig's override and would omit the time keys.
            return ToDictionary ().ToJson ();
        }

		/// <summary>
		/// Fromes the json.
		/// </summary>
		/// <returns>The json.</returns>
		/// <param name="jsonString">Json string.</param>
		public new Leaderboard FromJson ( string jsonString ) {
            // Likewise the base FromJson reaches LeaderboardConfig.FromDictionary, so without this
            // the time fields would not be read.
            return FromDictionary ( jsonString.JsonDeserialize<IDictionary<string, object>> () );
        }
		#endregion functions

	}
}
