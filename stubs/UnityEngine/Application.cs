// Stand-in for UnityEngine.Application, Screen, Input and KeyCode (Unity is not here).
using System;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>Raised for each Debug log line.</summary>
        public static event LogCallback logMessageReceived;
        internal static void Logged(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static string identifier { get; set; } = "com.lorlero.game";
        public static bool isEditor => false;
        public static void OpenURL(string url) => Console.Error.WriteLine("[url] " + url);
        /// <summary>OnApplicationQuit on every live script; the host stops when Engine.HasQuit.</summary>
        public static void Quit() => Engine.Quit();
    }

    /// <summary>A 1080 x 1920 portrait phone screen.</summary>
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static Rect safeArea => new Rect(0, 0, width, height);
    }

    public static class Input
    {
        /// <summary>True during the frame after Engine.PressKey(key).</summary>
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }
}
