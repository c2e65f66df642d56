// Stand-in for the Unity engine: Unity is not rebuilt here, this only lets the SDK's code run.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    /// <summary>
    /// How the device reaches the internet.
    /// </summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    /// <summary>
    /// The platforms a player runs on.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WSAPlayerX64 = 19
    }

    /// <summary>
    /// The running application.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// A folder kept across starts: here "persistentData" beside the host program, created on first use.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                return Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "persistentData")).FullName;
            }
        }

        /// <summary>
        /// How the device reaches the internet; this machine is on a local network.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// The platform the host runs on.
        /// </summary>
        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }
    }

    /// <summary>
    /// What the device reports of itself.
    /// </summary>
    public static class SystemInfo
    {
        /// <summary>
        /// The operating system's name and version.
        /// </summary>
        public static string operatingSystem => RuntimeInformation.OSDescription;

        /// <summary>
        /// The device's model: here the machine's name.
        /// </summary>
        public static string deviceModel => System.Environment.MachineName;
    }

    /// <summary>
    /// Logs to the console.
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// Logs a message.
        /// </summary>
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Logs a warning.
        /// </summary>
        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }
}
