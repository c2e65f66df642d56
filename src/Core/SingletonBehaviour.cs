using UnityEngine;

namespace DRAVETIA.Core
{
    /// <summary>
    /// A behaviour with one live instance, kept across scenes.
    /// </summary>
    public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        /// <summary>
        /// The live instance, created on a new GameObject when there is none.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    var gameObject = new GameObject(typeof(T).Name);
                    instance = gameObject.AddComponent<T>();
                    DontDestroyOnLoad(gameObject);
                }
                return instance;
            }
        }
    }
}
