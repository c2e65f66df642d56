// Stand-in for the Unity engine: Unity is not rebuilt here, this only lets the SDK's code run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object.
    /// </summary>
    public class Object
    {
        /// <summary>
        /// Keeps the object when a new scene loads; this stand-in has no scenes.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    /// <summary>
    /// A part attached to a GameObject.
    /// </summary>
    public class Component : Object
    {
        /// <summary>
        /// The GameObject this component is attached to.
        /// </summary>
        public GameObject gameObject { get; internal set; }
    }

    /// <summary>
    /// A component whose Unity messages (Awake, OnApplicationPause...) are called by name.
    /// </summary>
    public class Behaviour : Component
    {
    }

    /// <summary>
    /// A scripted behaviour that can run coroutines.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Starts a coroutine: it runs to its first yield at once, then on each frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutine.Start(this, routine);
        }

        /// <summary>
        /// Stops the coroutine started with this enumerator.
        /// </summary>
        public void StopCoroutine(IEnumerator routine)
        {
            Coroutine.Stop(this, routine);
        }

        /// <summary>
        /// Stops the given coroutine.
        /// </summary>
        public void StopCoroutine(Coroutine routine)
        {
            routine?.Finish();
        }
    }

    /// <summary>
    /// An object of the scene that holds components.
    /// </summary>
    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        /// <summary>
        /// Creates a GameObject with the given name.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The object's name.
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Adds a component of type T and calls its Awake message.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            Invoke(component, "Awake", new object[0]);
            return component;
        }

        /// <summary>
        /// Calls the named message on every behaviour of this object.
        /// </summary>
        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        /// <summary>
        /// Calls the named message with the given value on every behaviour of this object.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var component in components.ToArray())
            {
                Invoke(component, methodName, value == null ? new object[0] : new[] { value });
            }
        }

        private static void Invoke(Component component, string methodName, object[] arguments)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var type = component.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(methodName, flags | BindingFlags.DeclaredOnly);
                if (method != null && method.GetParameters().Length == arguments.Length)
                {
                    method.Invoke(component, arguments);
                    return;
                }
            }
        }
    }
}
