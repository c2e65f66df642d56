/*
 * Contract for converting a T to and from JSON text and string-keyed dictionaries.
 */
using System.Collections.Generic;

namespace DRAVETIA.Core
{
	public interface IJsonSerializable<T> {
		
		T FromJson(string jsonString);

		T FromDictionary(IDictionary<string,object> dictionary);

		IDictionary<string,object> ToDictionary();

		string ToJson();

	}

}
