// Stand-in for the Unity engine's value types, time, input, screen, camera, physics, animation,
// audio, settings and the other engine services that the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static readonly Vector3 zero = new Vector3(0, 0, 0);
        public static readonly Vector3 one = new Vector3(1, 1, 1);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public static readonly Quaternion identity = new Quaternion { w = 1 };
    }

    public static class Mathf
    {
        public static int Max(int a, int b)
        {
            return Math.Max(a, b);
        }

        public static int Min(int a, int b)
        {
            return Math.Min(a, b);
        }

        public static float Clamp01(float value)
        {
            return Math.Clamp(value, 0f, 1f);
        }
    }

    public static class Random
    {
        internal static System.Random Source = new System.Random();

        /// <summary>An int from min (included) up to max (excluded).</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : Source.Next(min, max);
        }
    }

    public static class Time
    {
        internal static long Frames;

        /// <summary>Game time in seconds: 50 frames a second.</summary>
        internal static double Now
        {
            get { return Frames / 50.0; }
        }

        public static float time
        {
            get { return (float)Now; }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1080 by 1920 here. Unity reports the actual window or display
        /// size.
        /// </summary>
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public enum TouchPhase
    {
        Began,
        Ended
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The mouse and keys, as Player sets them for each frame; there are no touches.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool Down;
        internal static bool Up;
        internal static string Key;

        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds: no touch " + index);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && Up;
        }

        public static bool GetKeyDown(string name)
        {
            // Any name is accepted here and simply compared. Unity throws an ArgumentException for
            // a key name it does not know.
            return Key == name;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        float UnitsPerPixel
        {
            get { return 2 * orthographicSize / Screen.height; }
        }

        /// <summary>The ray from a screen pixel along +z, through the camera's orthographic view.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Ray(new Vector3(eye.x + (position.x - Screen.width / 2f) * UnitsPerPixel, eye.y + (position.y - Screen.height / 2f) * UnitsPerPixel, eye.z), new Vector3(0, 0, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / UnitsPerPixel + Screen.width / 2f, (position.y - eye.y) / UnitsPerPixel + Screen.height / 2f, position.z - eye.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>Hits the nearest enabled box, of an active object, whose x/y extent holds the ray's.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            // Only BoxColliders are tested, and the ray is taken to point along +z whatever its
            // direction. Unity casts along the given direction against every kind of collider.
            hit = new RaycastHit
            {
                collider = Object.FindObjectsOfType<BoxCollider>()
                    .Where(b => b.enabled && b.Holds(ray.origin))
                    .OrderBy(b => b.transform.position.z + b.center.z)
                    .FirstOrDefault()
            };
            return hit.collider != null;
        }
    }

    public class Collider : Behaviour
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Holds(Vector3 point)
        {
            Vector3 middle = transform.position + center;
            return Math.Abs(point.x - middle.x) <= size.x / 2 && Math.Abs(point.y - middle.y) <= size.y / 2 && middle.z >= point.z;
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    /// <summary>Plays named clips on game time; a queued clip starts when the playing one ends.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip[] clips = new AnimationClip[0];
        private double mEnd = -1;

        public bool isPlaying
        {
            get { return Time.Now < mEnd; }
        }

        public AnimationClip GetClip(string name)
        {
            return clips.FirstOrDefault(c => c.name == name);
        }

        public bool Play(string name)
        {
            AnimationClip clip = GetClip(name);
            if (clip != null)
            {
                mEnd = Time.Now + clip.length;
            }
            return clip != null;
        }

        public void PlayQueued(string name)
        {
            AnimationClip clip = GetClip(name);
            if (clip != null)
            {
                mEnd = (isPlaying ? mEnd : Time.Now) + clip.length;
            }
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Prints each sound played and the music started or stopped.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Player.Log("music: started " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
            Player.Log("music: stopped " + clip.name);
        }

        public void PlayOneShot(AudioClip sound)
        {
            Player.Log("sound: " + sound.name);
        }
    }

    /// <summary>Kept in a file: PLAYERPREFS_FILE names it, else PlayerPrefs.txt in the working folder.</summary>
    public static class PlayerPrefs
    {
        public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";
        static Dictionary<string, string> Values;

        static Dictionary<string, string> Load()
        {
            if (Values == null)
            {
                Values = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
            }
            return Values;
        }

        internal static void Forget()
        {
            Values = null;
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Load().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Load()[key] = value;
            // Each SetString rewrites the whole file at once. Unity writes PlayerPrefs to disk on
            // Save or when the application quits.
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static void DeleteAll()
        {
            Load().Clear();
            File.Delete(FilePath);
        }
    }

    public static class QualitySettings
    {
        public static float shadowDistance = 150;
    }

    public static class Application
    {
        internal static bool QuitAsked;

        public static void Quit()
        {
            QuitAsked = true;
        }

        public static void OpenURL(string url)
        {
            Player.Log("open url: " + url);
        }
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static Logger logger = new Logger();

        public static void Log(object message)
        {
            if (logger.logEnabled)
            {
                Console.WriteLine(message);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public enum LoadSceneMode
    {
        Single
    }

    /// <summary>Holds the scene builders by index; a load takes effect at the end of the frame.</summary>
    public static class SceneManager
    {
        internal static Dictionary<int, Action> Builders = new Dictionary<int, Action>();
        static int Pending = -1;

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void AddScene(int buildIndex, Action builder)
        {
            Builders[buildIndex] = builder;
        }

        public static void LoadScene(int buildIndex)
        {
            Pending = buildIndex;
        }

        internal static void LoadPending()
        {
            int index = Pending;
            if (index < 0)
            {
                return;
            }
            Pending = -1;
            foreach (GameObject gameObject in GameObject.Live().Where(g => g.transform.parent == null && !g.Kept))
            {
                gameObject.DestroyTree();
            }
            int first = GameObject.All.Count;
            Behaviour.Ready = false;
            Builders[index]();
            Behaviour.Ready = true;
            foreach (GameObject gameObject in GameObject.All.Skip(first).ToArray())
            {
                foreach (Behaviour behaviour in gameObject.Components.OfType<Behaviour>().ToArray())
                {
                    Behaviour.Refresh(behaviour);
                }
            }
            if (sceneLoaded != null)
            {
                sceneLoaded(new Scene { buildIndex = index }, LoadSceneMode.Single);
            }
        }

        internal static void Reset()
        {
            Builders.Clear();
            Pending = -1;
            sceneLoaded = null;
        }
    }
}
