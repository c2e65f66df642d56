#region using

using System.Collections;
using System.Collections.Generic;

using DRAVETIA.Core;
using DRAVETIA.Core.Extensions;

#endregion using

namespace DRAVETIA.Leaderboard {
	/// <summary>
	/// Leaderboard config properties class.
	/// </summary>
	public class LeaderboardConfigProperties : LeaderboardAbstract<LeaderboardConfigProperties>, IJsonSerializable<LeaderboardConfigProperties> {
		#region constants

		/// <summary>
		/// The KEY for the JSON file when reading auto start tag.
		/// </summary>
		public const string KEY_AUTOSTART = "start_now";

		/// <summary>
		/// The KEY for the JSON file when reading calculation tag.
		/// </summary>
		public const string KEY_CALCULATION_TYPE = "mechanism";

		/// <summary>
		/// The KEY for the JSON file when reading closed during tag.
		/// </summary>
		public const string KEY_CLOSED_DURING = "keep_closed_during";

		/// <summary>
		/// The KEY for the JSON file when reading sort tag.
		/// </summary>
		public const string KEY_SORT_TYPE = "type";

		/// <summary>
		/// The KEY for the JSON file when reading timer partition tag.
		/// </summary>
		public const string KEY_TIMER_PARTITION = "time_partition";

		/// <summary>
		/// The KEY for the JSON file when reading ranking top count tag.
		/// </summary>
		public const string KEY_TOP_RANKING_COUNT = "top_ranking_count";

		/// <summary>
		/// The KEY for the JSON file when reading user ranking next count tag.
		/// </summary>
		public const string KEY_USER_RANKING_NEXT_COUNT = "user_ranking_next_count";

		/// <summary>
		/// The KEY for the JSON file when reading user ranking prev count tag.
		/// </summary>
		public const string KEY_USER_RANKING_PREV_COUNT = "user_ranking_previous_count";

        #endregion constants

        #region properties

		/// <summary>
		/// Auto start the leaderboard.
		/// </summary>
		/// <value><c>true</c> if auto start; otherwise, <c>false</c>.</value>
		public bool AutoStart {
			get;
			private set;
		}

		/// <summary>
		/// Calulation Type (AVERAGE, TOP_N).
		/// </summary>
		/// <value>The type of the calculation.</value>
		public LeaderboardCalculationType CalculationType {
			get;
			private set;
		}

		/// <summary>
		/// How long mantain the leaderboard open.
		/// </summary>
		/// <value>The closed during.</value>
		public string ClosedDuring {
			get;
			private set;
		}

		/// <summary>
		/// Sort type (HIGH, LOW).
		/// </summary>
		/// <value>The type of the sort.</value>
		public LeaderboardSortType SortType {
			get;
			private set;
		}

		/// <summary>
		/// Time partition of the leadboard.
		/// </summary>
		/// <value>The timer partition.</value>
		public LeaderboardTimePartition TimerPartition {
			get;
			private set;
		}

		/// <summary>
		/// Sum of the quantity of the upper scores (only if calculation is "TOP_N").
		/// </summary>
		/// <value>The top ranking count.</value>
		public long TopRankingCount {
			get;
			private set;
		}

		/// <summary>
		/// Quantity of the next scores on the leaderboard for the user.
		/// </summary>
		/// <value>The user ranking next count.</value>
		public long UserRankingNextCount {
			get;
			private set;
		}

		/// <summary>
		/// Quantity of the previous scores on the leaderboard for the user.
		/// </summary>
		/// <value>The user ranking previous count.</value>
		public long UserRankingPrevCount {
			get;
			private set;
		} 

        #endregion properties

		#region functions

		/// <summary>
		/// Gets a Leaderboard Config Properties from a given IDictionary.
		/// </summary>
		/// <returns>The Leaderboard Config instance converted.</returns>
		/// <param name="dictionary">The Dictionary.</param>
		public override LeaderboardConfigProperties FromDictionary ( IDictionary<string, object> dictionary ) {
            // A null dictionary leaves all defaults: AutoStart false, counts 0, ClosedDuring null,
            // and enums at their default values.
            if ( dictionary != null ) {

                // Several JSON keys differ from the property names: start_now for AutoStart,
                // mechanism for CalculationType, and type for SortType.
                AutoStart = dictionary.GetValueOrDefault<bool> ( KEY_AUTOSTART );
                // ClosedDuring is kept as the raw string and is never parsed.
                ClosedDuring = dictionary.GetValueOrDefault<string> ( KEY_CLOSED_DURING );
                TopRankingCount = dictionary.GetValueOrDefault<long> ( KEY_TOP_RANKING_COUNT );
                UserRankingNextCount = dictionary.GetValueOrDefault<long> ( KEY_USER_RANKING_NEXT_COUNT );
                UserRankingPrevCount = dictionary.GetValueOrDefault<long> ( KEY_USER_RANKING_PREV_COUNT );
                // The three enum keys must hold non-null strings. Each is upper-cased before
                // lookup, so a lower-case value such as "high" becomes "HIGH" first.
                CalculationType = dictionary.GetValueOrDefault<string> ( KEY_CALCULATION_TYPE ).ToUpperInvariant ().GetEnumFromString<LeaderboardCalculationType> ();
                SortType = dictionary.GetValueOrDefault<string> ( KEY_SORT_TYPE ).ToUpperInvariant ().GetEnumFromString<LeaderboardSortType> ();
                TimerPartition = dictionary.GetValueOrDefault<string> ( KEY_TIMER_PARTITION ).ToUpperInvariant ().GetEnumFromString<LeaderboardTimePartition> ();

            }
            return this;
        }

		/// <summary>
		/// Gets the dictionary representation.
		/// </summary>
		/// <returns>The dictionary representation.</returns>
		public override IDictionary<string, object> ToDictionary () {
            IDictionary<string, object> dictionary = base.ToDictionary ();
            dictionary.Add ( KEY_AUTOSTART, AutoStart );
            // Enums are written lower-case, the inverse of the upper-casing in FromDictionary, so
            // a round trip keeps the same values.
            dictionary.Add ( KEY_CALCULATION_TYPE, CalculationType.ToString ().ToLowerInvariant () );
            dictionary.Add ( KEY_CLOSED_DURING, ClosedDuring );
            dictionary.Add ( KEY_SORT_TYPE, SortType.ToString ().ToLowerInvariant () );
            dictionary.Add ( KEY_TIMER_PARTITION, TimerPartition.ToString ().ToLowerInvariant () );
            // Counts are written as long, matching how FromDictionary reads them.
            dictionary.Add ( KEY_TOP_RANKING_COUNT, TopRankingCount );
            dictionary.Add ( KEY_USER_RANKING_NEXT_COUNT, UserRankingNextCount );
            dictionary.Add ( KEY_USER_RANKING_PREV_COUNT, UserRankingPrevCount );
            return dictionary;
        }

        #endregion functions

    }
}
