// Stand-in for the Unity engine's Application, Debug and AudioSource.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Only raises quitting. Unlike Unity's Application.Quit, the program keeps running.
        /// </summary>
        public static void Quit() { quitting?.Invoke(); }

        public static void LoadLevel(int index) { Debug.Log("Loading level " + index); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
    }
}
