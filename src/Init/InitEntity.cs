/*
 * Holds the init service's response fields (an enforcement flag, an error flag and three
 * timestamps) and converts them to and from dictionaries and JSON. FromJson deserializes with
 * MiniJSON and passes the resulting dictionary to FromDictionary, while ToJson goes the other way
 * through ToDictionary. Because this is a struct, the From methods build and return a new value
 * instead of filling the receiver, so callers must use the returned InitEntity.
 */
using System;
using System.Collections.Generic;
using DRAVETIA.Core;
using DRAVETIA.Core.Extensions;
using DRAVETIA.MiniJSON;

namespace DRAVETIA.Init
{
    /// <summary>
    /// Init Entity
    /// </summary>
    public struct InitEntity : IJsonSerializable<InitEntity>
    {
        //json keys
        private const string KEY_ENFORCEMENT = "enforcement";
        private const string KEY_HAS_ERRORS = "hasErrors";
        private const string KEY_LASTUPDATE = "lastUpdate";
        private const string KEY_UPDATED_POLICY = "updatedPolicy";
        private const string KEY_UPDATED_TERMS = "updatedTerms";

        /// <summary>
        /// enforcement error value
        /// </summary>
        public bool Enforcement;
        /// <summary>
        /// whether the initialization had errors
        /// </summary>
        public bool HasErrors;
        /// <summary>
        /// last sdk update
        /// </summary>
        public DateTime LastUpdate;
        /// <summary>
        /// last privacy policy update
        /// </summary>
        public DateTime UpdatedPolicy;
        /// <summary>
        /// last terms and conditions update
        /// </summary>
        public DateTime UpdatedTerms; 

        /// <summary>
        /// Missing booleans default to false. Each date string is parsed with DateTime.Parse under
        /// the current culture, which throws on text it cannot read.
        /// </summary>
        public InitEntity FromDictionary(IDictionary<string, object> dictionary)
        {
            return new InitEntity
            {
                Enforcement = dictionary.GetValueOrDefault(KEY_ENFORCEMENT, false),
                HasErrors = dictionary.GetValueOrDefault(KEY_HAS_ERRORS, false),
                LastUpdate = DateTime.Parse(dictionary.GetValueOrDefault(KEY_LASTUPDATE, "")),
                UpdatedPolicy = DateTime.Parse(dictionary.GetValueOrDefault(KEY_UPDATED_POLICY, "")),
                UpdatedTerms = DateTime.Parse(dictionary.GetValueOrDefault(KEY_UPDATED_TERMS, ""))
            };
        }

        public InitEntity FromJson(string jsonString)
        {
            // The 'as' cast yields null when the top level of the JSON is not an object.
            return FromDictionary(Json.Deserialize(jsonString) as IDictionary<string, object>);
        }

        public IDictionary<string, object> ToDictionary()
        {
            
            var dictionary = new Dictionary<string, object>();

            dictionary.Add(KEY_ENFORCEMENT, Enforcement);
            dictionary.Add(KEY_HAS_ERRORS, HasErrors);
            // Dates are added as DateTime values, not the strings that FromDictionary reads.
            dictionary.Add(KEY_LASTUPDATE, LastUpdate);
            dictionary.Add(KEY_UPDATED_POLICY, UpdatedPolicy);
            dictionary.Add(KEY_UPDATED_TERMS, UpdatedTerms);

            return dictionary;
        }

        public string ToJson()
        {
            return ToDictionary().ToJson();
        }
    }
}
