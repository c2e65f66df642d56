#region using

using System.Collections.Generic;

using DRAVETIA.Core;
using DRAVETIA.Core.Extensions;

#endregion using

namespace DRAVETIA.Leaderboard {
	/// <summary>
	/// Leaderboard config list.
	/// </summary>
	public sealed class LeaderboardConfigList : List<LeaderboardConfig> {

        #region constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="T:DRAVETIA.Leaderboard.LeaderboardConfigList"/> class.
		/// </summary>
		public LeaderboardConfigList () : base () {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:DRAVETIA.Leaderboard.LeaderboardConfigList"/> class.
		/// </summary>
		/// <param name="list">List.</param>
		private LeaderboardConfigList ( List<object> list ) {
            // Elements that are not dictionaries become null through the as cast. They still add
            // an entry with default values instead of being skipped.
            foreach ( var leaderboardRaw in list ) {
               Add ( new LeaderboardConfig ().FromDictionary ( leaderboardRaw as Dictionary<string, object> ) );
            }
        }

        #endregion constructors

        #region functions

		/// <summary>
		/// Froms the dictionary.
		/// </summary>
		/// <returns>The dictionary.</returns>
		/// <param name="dictionary">Dictionary.</param>
		public LeaderboardConfigList FromDictionary ( IDictionary<string, object> dictionary ) {
			throw new System.NotImplementedException ();
		}

		/// <summary>
		/// Gets the json representation.
		/// </summary>
		/// <returns>The json representation.</returns>
		/// <param name="jsonString">Json string.</param>
		public static LeaderboardConfigList FromJson ( string jsonString ) {
            // The JSON root must be an array of leaderboard objects. Unlike the other types, this
            // is static and returns a new list.
            return new LeaderboardConfigList ( jsonString.JsonDeserialize<List<object>> () );
        }

        #endregion functions

    }
}
