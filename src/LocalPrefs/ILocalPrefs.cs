namespace DRAVETIA.LocalPrefs
{
	/// <summary>
	/// Typed key-value store. Save writes modified entries to disk, so Set calls may not persist
	/// until it runs; call Save after values that must survive. Getters return their default for a
	/// missing key, so HasKey is the only way to tell a stored value equal to the default from no
	/// entry. DeleteAll clears every entry in the store, not only those one caller wrote.
	/// </summary>
	internal interface ILocalPrefs {

		/// <summary>
		/// Returns an int that has been stored previously, if any.
		/// </summary>
		/// <param name="key">A key that identifies the stored value.</param>
		/// <param name="defaultValue">A default value the method returns if no stored value can be found for the given <paramref name="key"/>.</param>
		int GetInt(string key, int defaultValue = 0);

		/// <summary>
		/// Returns a float that has been stored previously, if any.
		/// </summary>
		/// <param name="key">A key that identifies the stored value.</param>
		/// <param name="defaultValue">A default value the method returns if no stored value can be found for the given <paramref name="key"/>.</param>
		float GetFloat(string key, float defaultValue = 0f);

		/// <summary>
		/// Returns a string that has been stored previously, if any.
		/// </summary>
		/// <param name="key">A key that identifies the stored value.</param>
		/// <param name="defaultValue">A default value the method returns if no stored value can be found for the given <paramref name="key"/>.</param>
		string GetString(string key, string defaultValue = "");

		/// <summary>
		/// Saves an int value identified by the <paramref name="key"/> to the player preferences.
		/// </summary>
		/// <param name="key">A key to identify the value <paramref name="value"/> in subsequent invocations of <see cref="GetInt"/>.</param>
		/// <param name="value">The int value to store.</param>
		void SetInt(string key, int value);

		/// <summary>
		/// Saves a float value identified by the <paramref name="key"/> to the player preferences.
		/// </summary>
		/// <param name="key">A key to identify the value <paramref name="value"/> in subsequent invocations of <see cref="GetFloat"/>.</param>
		/// <param name="value">The float value to store.</param>
		void SetFloat(string key, float value);

		/// <summary>
		/// Saves a string value identified by the <paramref name="key"/> to the player preferences.
		/// </summary>
		/// <param name="key">A key to identify the value <paramref name="value"/> in subsequent invocations of <see cref="GetString"/>.</param>
		/// <param name="value">The string value to store.</param>
		void SetString(string key, string value);

		/// <summary>
		/// Returns true if an entry identified by <paramref name="key"/> is present in the player preferences.
		/// </summary>
		/// <param name="key">A key that identifies the stored value.</param>
		/// <returns><c>true</c> if an entry identified by <paramref name="key"/> is present in the player preferences.</returns>
		bool HasKey(string key);

		/// <summary>
		/// Removes entry from the player preferences.
		/// </summary>
		/// <param name="key">A key that identifies the stored value.</param>
		void DeleteKey(string key);

		/// <summary>
		/// Removes all entries in the player preferences.
		/// </summary>
		void DeleteAll();

		/// <summary>
		/// Writes all modified preferences to disk.
		/// </summary>
		/// <param name="force">If <c>true</c>, the data is written to disk immediately.</param>
		void Save(bool force = false);

	}

}
