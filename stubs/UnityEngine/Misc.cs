// Stand-in for UnityEngine's small services, components and assets: Debug, Application, Screen, Camera, Animator, Sprite, scenes, Android bridge (Unity engine is not on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { EngineLoop.Log(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Log("Error: " + message); }
    }

    public static class Application
    {
        public static void OpenURL(string url) { EngineLoop.Log("OpenURL " + url); }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn Phone"; } }
        public static string deviceName { get { return Environment.MachineName; } }
    }

    public enum KeyCode { None = 0, Space = 32, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return false; }
    }

    public class Camera : Behaviour
    {
        private static Camera first;
        public float fieldOfView = 60;

        public Camera() { if (first == null) first = this; }

        /// <summary>The first camera made; one is created when there is none.</summary>
        public static Camera main
        {
            get
            {
                if (first == null) first = new GameObject("Main Camera").AddComponent<Camera>();
                return first;
            }
        }

        public float aspect { get { return Screen.width / (float)Screen.height; } }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            if (destroyed) throw new UnityException("A camera of an unloaded scene was used.");
            return position;
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float speed = 1;

        /// <summary>Stand-in extra: the state last played, for printing.</summary>
        public string CurrentState { get; private set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { CurrentState = stateName; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
    }

    public class Animation : Behaviour
    {
        /// <summary>Stand-in extra: the clip last played, for printing.</summary>
        public string CurrentClip { get; private set; }

        public bool Play(string animation)
        {
            CurrentClip = animation;
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class MeshRenderer : Renderer { }

    /// <summary>A blank placeholder sprite; only its name means anything.</summary>
    public class Sprite : Object
    {
        public Rect rect;
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() { return text; }
    }

    /// <summary>A device with no other apps: package queries answer "not installed".</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T Call<T>(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "getPackageManager": return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
                case "getLaunchIntentForPackage": return default(T);
            }
            EngineLoop.Log("AndroidJava " + className + "." + methodName);
            return default(T);
        }

        public void Call(string methodName, params object[] args) { EngineLoop.Log("AndroidJava " + className + "." + methodName); }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
            EngineLoop.Log("AndroidJava " + className + "." + fieldName);
            return default(T);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        private readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        /// <summary>A blank sprite named as asked (the same one each time).</summary>
        public Sprite GetSprite(string name)
        {
            if (!sprites.TryGetValue(name, out Sprite s)) sprites[name] = s = new Sprite(name);
            return s;
        }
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
        private static string active = "SampleScene";

        /// <summary>Stand-in extra: builds the named scene (registered by the player).</summary>
        public static Action<string> Loader;

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        public static void LoadScene(string sceneName)
        {
            active = sceneName;
            Loader?.Invoke(sceneName);
        }
    }
}
