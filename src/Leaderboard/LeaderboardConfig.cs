#region using

using System;
using System.Collections.Generic;
using System.Globalization;

using DRAVETIA.Core;
using DRAVETIA.Core.Extensions;

#endregion using

namespace DRAVETIA.Leaderboard {
	/// <summary>
	/// Leaderboard config class.
	/// </summary>
	public class LeaderboardConfig : LeaderboardAbstract<LeaderboardConfig>, IJsonSerializable<LeaderboardConfig> {

		#region constants

		/// <summary>
		/// The string for the datetime format used in the JSON response.
		/// </summary>
		private const string DATETIME_FORMAT = "yyyy-MM-dd";

		/// <summary>
		/// The KEY for the JSON file when reading the "close_date" tag.
		/// </summary>
		public const string KEY_CLOSING_DATE = "close_date";

		/// <summary>
		/// Represents the name of the JSON config id tag.
		/// </summary>
		public const string KEY_CONFIG_ID = "config_id";

		/// <summary>
		/// Represents the name of the JSON config Arbitrary data tag.
		/// </summary>
		public const string KEY_DATA = "data";

		/// <summary>
		/// Represents the name of the JSON config id tag.
		/// </summary>
		public const string KEY_ID = "id";

		/// <summary>
		/// Represents the name of the JSON config name tag.
		/// </summary>
		public const string KEY_NAME = "name";

		/// <summary>
		/// Represents the name of the JSON config opening datetime tag.
		/// </summary>
		public const string KEY_OPENING_DATE = "open_date";

		/// <summary>
		/// Represents the name of the JSON properties tag.
		/// </summary>
		public const string KEY_PROPERTIES = "properties";

		/// <summary>
		/// Represents the name of the JSON score type tag.
		/// </summary>
		public const string KEY_SCORE_TYPE = "score_type";

		/// <summary>
		/// Represents the name of the JSON status tag.
		/// </summary>
		public const string KEY_STATUS = "status";

        #endregion constants

        #region properties

		/// <summary>
		/// Datetime of the closing day.
		/// </summary>
		/// <value>The closing date.</value>
		public DateTime ClosingDate {
			get;
			private set;
		}

		/// <summary>
		/// Id of the config file.
		/// </summary>
		/// <value>The config identifier.</value>
		public long ConfigId {
			get;
			private set;
		}

		/// <summary>
		/// Arbitrary data of the leaderboard.
		/// </summary>
		/// <value>The data.</value>
		public Dictionary<string, object> Data {
			get;
			private set;
		}

		/// <summary>
		/// Leaderboard ID.
		/// </summary>
		/// <value>The identifier.</value>
		public long Id {
			get;
			private set;
		}

		/// <summary>
		/// Name of the Leaderboard.
		/// </summary>
		/// <value>The name.</value>
		public string Name {
			get;
			private set;
		}

		/// <summary>
		/// Datetime of the opening day.
		/// </summary>
		/// <value>The opening date.</value>
		public DateTime OpeningDate {
			get;
			private set;
		}

		/// <summary>
		/// Properties of the leaderboard calculation.
		/// </summary>
		/// <value>The properties.</value>
		public LeaderboardConfigProperties Properties {
			get;
			private set;
		}

		/// <summary>
		/// Type of the score (decimal or integer).
		/// </summary>
		/// <value>The type of the score.</value>
		public string ScoreType {
			get;
			private set;
		}

		/// <summary>
		/// Status of the leaderboard.
		/// </summary>
		/// <value>The status.</value>
		public LeaderboardStatus Status {
			get;
			private set;
		} 

        #endregion properties

		#region functions

		/// <summary>
		/// Gets a Leaderboard from a given IDictionary.
		/// </summary>
		/// <returns>The Leaderboard instance converted.</returns>
		/// <param name="dictionary">The Dictionary.</param>
		public override LeaderboardConfig FromDictionary ( IDictionary<string, object> dictionary ) {
            // A null dictionary leaves every property as it was and returns this instance.
            if ( dictionary != null ) {

                ConfigId = dictionary.GetValueOrDefault<long> ( KEY_CONFIG_ID );
                // Data is kept as the raw nested dictionary and is not parsed further.
                Data = dictionary.GetValueOrDefault<Dictionary<string, object>> ( KEY_DATA );
                Id = dictionary.GetValueOrDefault<long> ( KEY_ID );
                Name = dictionary.GetValueOrDefault<string> ( KEY_NAME );
                ScoreType = dictionary.GetValueOrDefault<string> ( KEY_SCORE_TYPE );
                string closingDate = dictionary.GetValueOrDefault<string> ( KEY_CLOSING_DATE );
                string openingDate = dictionary.GetValueOrDefault<string> ( KEY_OPENING_DATE );
                // Dates must be exactly yyyy-MM-dd in invariant culture, or ParseExact throws
                // FormatException. A null value gives default(DateTime), 0001-01-01.
                ClosingDate = closingDate == null ? default ( DateTime ) : DateTime.ParseExact ( closingDate, DATETIME_FORMAT, CultureInfo.InvariantCulture );
                OpeningDate = openingDate == null ? default ( DateTime ) : DateTime.ParseExact ( openingDate, DATETIME_FORMAT, CultureInfo.InvariantCulture );
                // Properties is always replaced with a new instance; if the nested dictionary is
                // null it keeps its defaults.
                Properties = new LeaderboardConfigProperties ().FromDictionary ( dictionary.GetValueOrDefault<Dictionary<string, object>> ( KEY_PROPERTIES ) );
                // The status must be a non-null string because it is upper-cased before the enum
                // lookup. ToDictionary writes it back lower-case.
                Status = dictionary.GetValueOrDefault<string> ( KEY_STATUS ).ToUpperInvariant ().GetEnumFromString<LeaderboardStatus> ();
            }
            return this;
        }

		/// <summary>
		/// Gets the dictionary representation.
		/// </summary>
		/// <returns>The dictionary representation.</returns>
		public override IDictionary<string, object> ToDictionary () {
            IDictionary<string, object> dictionary = base.ToDictionary ();
            // An unset date is written as 0001-01-01 rather than omitted, so a null date does not
            // round-trip to null.
            dictionary.Add ( KEY_CLOSING_DATE, ClosingDate.ToString ( DATETIME_FORMAT, CultureInfo.InvariantCulture ) );
            dictionary.Add ( KEY_CONFIG_ID, ConfigId );
            dictionary.Add ( KEY_DATA, Data );
            dictionary.Add ( KEY_ID, Id );
            dictionary.Add ( KEY_NAME, Name );
            dictionary.Add ( KEY_OPENING_DATE, OpeningDate.ToString ( DATETIME_FORMAT, CultureInfo.InvariantCulture ) );
            // Needs Properties and ScoreType set, which only happens after FromDictionary with a
            // non-null dictionary. On a fresh instance they are null and this throws.
            dictionary.Add ( KEY_PROPERTIES, Properties.ToDictionary () );
            dictionary.Add ( KEY_SCORE_TYPE, ScoreType.ToString ().ToLowerInvariant () );
            dictionary.Add ( KEY_STATUS, Status.ToString ().ToLowerInvariant () );
            return dictionary;
        }

        #endregion functions

    }
}
