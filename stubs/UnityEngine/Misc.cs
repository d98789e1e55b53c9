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
        public static Rect safeArea { get { return new Rect { height = height }; } }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn Phone"; } }
        public static string deviceName { get { return Environment.MachineName; } }
    }

    /// <summary>Only named by the game's own Finger; no touch input reaches this machine.</summary>
    public enum TouchPhase { }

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
        public float speed = 1;

        /// <summary>Stand-in extra: the state last played, for printing.</summary>
        public string CurrentState { get; private set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { CurrentState = stateName; }

        /// <summary>Parameters only steer the drawn animation: nothing here reads them.</summary>
        public void SetBool(string name, bool value) { }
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
        /// <summary>Particles are only drawn: nothing to do here.</summary>
        public void Play() { }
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
        public Sprite(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    /// <summary>A device with no other apps: the game's one query, getLaunchIntentForPackage, answers "not installed".</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) { }

        /// <summary>getPackageManager gives a package manager; getLaunchIntentForPackage gives null (not installed).</summary>
        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "getPackageManager") return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
            return default(T);
        }

        /// <summary>The one static field the game reads, currentActivity.</summary>
        public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject("android.app.Activity"); }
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
