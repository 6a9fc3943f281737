// Plain stand-in for the Unity player loop and its static services (Time, Input, Random, Debug,
// SceneManager). Engine holds the few calls by which a host plays Unity's part: scenes, frames, keys, mouse.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Forgets every object, scene and room, so a new host starts from nothing.</summary>
        public static void Reset()
        {
            foreach (GameObject g in GameObject._all.ToArray())
                Object.Destroy(g);
            SceneManagement.SceneManager._scenes.Clear();
            Input._pressed = Input._down = null;
            Input.mousePosition = Vector3.zero;
            Photon.Pun.PhotonNetwork.Reset();
        }

        /// <summary>Scenes take build indexes in the order they are added.</summary>
        public static void AddScene(string name, Action build) => SceneManagement.SceneManager._scenes.Add((name, build));

        public static void PressKey(KeyCode key) => Input._pressed = key;

        public static void MoveMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

        /// <summary>Network callbacks, then Start where due, Update and LateUpdate.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
            Input._down = Input._pressed;
            Input._pressed = null;
            Photon.Pun.PhotonNetwork.Dispatch();
            foreach (Behaviour b in Live(false))
            {
                b._started = true;
                b.Send("Start");
            }
            foreach (Behaviour b in Live(true))
                b.Send("Update");
            foreach (Behaviour b in Live(true))
                b.Send("LateUpdate");
        }

        private static IEnumerable<Behaviour> Live(bool started)
        {
            // A snapshot, checked again before each call, since a call may destroy or load.
            foreach (Behaviour b in Object.FindObjectsOfType<Behaviour>())
            {
                if (b != null && b.enabled && b._awoken && b._started == started && b.gameObject.activeInHierarchy)
                    yield return b;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        E,
        O
    }

    public static class Input
    {
        internal static KeyCode? _pressed, _down;
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => _down == key;
    }

    public static class Random
    {
        private static readonly System.Random _random = new();

        public static int Range(int minInclusive, int maxExclusive) => _random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static List<(string name, Action build)> _scenes = new();
        internal static bool _loading;
        private static Scene _active;

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(string sceneName) => LoadScene(_scenes.FindIndex(s => s.name == sceneName));

        /// <summary>Destroys the scene's objects but the kept ones, builds the new scene, then wakes it.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (GameObject g in GameObject._all.ToArray())
            {
                if (g.transform.parent == null && !g._kept)
                    Object.Destroy(g);
            }
            _active = new Scene { name = _scenes[sceneBuildIndex].name };
            // Serialized fields are set while building, before any Awake, as Unity's loader does.
            _loading = true;
            _scenes[sceneBuildIndex].build();
            _loading = false;
            foreach (GameObject g in GameObject._all.ToArray())
            {
                if (g.activeInHierarchy)
                    g.Wake(true);
            }
        }
    }
}
