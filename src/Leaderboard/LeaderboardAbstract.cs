using System.Collections.Generic;

using DRAVETIA.Core;
using DRAVETIA.Core.Extensions;

namespace DRAVETIA.Leaderboard {
	/// <summary>
	/// Abstract leaderboard.
	/// </summary>
	public abstract class LeaderboardAbstract<T> : IJsonSerializable<T> where T : LeaderboardAbstract<T> {

        #region functions

		/// <summary>
		/// Fromes the json.
		/// </summary>
		/// <returns>The json.</returns>
		/// <param name="jsonString">Json string.</param>
		public virtual T FromJson ( string jsonString ) {
            // Subclasses only need to override FromDictionary; this deserializes and dispatches to
            // it virtually.
            return FromDictionary ( jsonString.JsonDeserialize<IDictionary<string, object>> () );
        }

		/// <summary>
		/// Froms the dictionary.
		/// </summary>
		/// <returns>The dictionary.</returns>
		/// <param name="dictionary">Dictionary.</param>
		public virtual T FromDictionary ( IDictionary<string, object> dictionary ) {
			// Every subclass must override this, or FromJson throws.
			throw new System.NotImplementedException ();
		}

		/// <summary>
		/// Gets the dictionary representation.
		/// </summary>
		/// <returns>The dictionary representation.</returns>
		public virtual IDictionary<string, object> ToDictionary () {
			// A fresh, empty dictionary on each call. Overrides add their keys to it, so keys must
			// not repeat across levels.
			return new Dictionary<string, object> ();
		}

		/// <summary>
		/// Gets the json representation.
		/// </summary>
		/// <returns>The json representation.</returns>
		public virtual string ToJson () {
            return ToDictionary ().ToJson ();
        }

        #endregion functions

    }
}
