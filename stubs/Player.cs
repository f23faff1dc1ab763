// Stand-in for the part of the Unity player that starts a scene, runs its frames and feeds it
// input: the game's start and the tests drive it with one call per player action.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>Everything the stand-ins printed since the last Reset.</summary>
        public static readonly StringBuilder Output = new StringBuilder();
        static List<Action> Pending = new List<Action>();
        static bool Started;
        public static bool Ended { get; private set; }

        public static void Log(string line)
        {
            Console.WriteLine(line);
            Output.AppendLine(line);
        }

        /// <summary>Runs an answer of a service at the end of this frame.</summary>
        internal static void Later(Action action)
        {
            Pending.Add(action);
        }

        /// <summary>Clears all stand-in state, as a fresh process would have it; the PlayerPrefs file stays.</summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in GameObject.All)
            {
                gameObject.Destroyed = true;
                gameObject.Components.ForEach(c => c.Destroyed = true);
            }
            GameObject.All.Clear();
            MonoBehaviour.ResetAll();
            SceneManager.Reset();
            PlayerPrefs.Forget();
            Behaviour.Ready = false;
            Time.Frames = 0;
            Input.Down = Input.Up = false;
            Input.Key = null;
            Input.mousePosition = Vector3.zero;
            Random.Source = new System.Random();
            QualitySettings.shadowDistance = 150;
            Debug.logger.logEnabled = true;
            Application.QuitAsked = false;
            Social.Scores.Clear();
            AdSettings.FailLoads = false;
            RewardBasedVideoAd.Instance = new RewardBasedVideoAd();
            UnityPurchasing.Owned.Clear();
            UnityPurchasing.Paying = false;
            Pending.Clear();
            Output.Clear();
            Started = false;
            Ended = false;
        }

        /// <summary>Runs the game's BeforeSceneLoad methods, then loads scene 0 and runs its first frame.</summary>
        public static void Start()
        {
            if (Started)
            {
                return;
            }
            Started = true;
            Assembly game = SceneManager.Builders[0].Method.DeclaringType.Assembly;
            foreach (MethodInfo method in game.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                var attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                // Only BeforeSceneLoad methods run here, whereas Unity also runs the
                // AfterSceneLoad ones, its default, once the first scene has loaded.
                if (attribute != null && attribute.loadType == RuntimeInitializeLoadType.BeforeSceneLoad)
                {
                    method.Invoke(null, null);
                }
            }
            SceneManager.LoadScene(0);
            SceneManager.LoadPending();
            Frame();
        }

        /// <summary>One frame of 1/50 s: Start where due, Update, FixedUpdate, due Invokes, coroutines, then a pending scene load.</summary>
        public static void Frame()
        {
            Start();
            Time.Frames++;
            MonoBehaviour[] behaviours = GameObject.Live().SelectMany(g => g.Components).OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                StartIfDue(behaviour);
            }
            // Each frame calls Update and then FixedUpdate exactly once, unlike Unity, which runs
            // FixedUpdate zero or more times a frame on its own fixed step, before Update.
            foreach (string message in new[] { "Update", "FixedUpdate" })
            {
                foreach (MonoBehaviour behaviour in behaviours)
                {
                    StartIfDue(behaviour);
                    if (behaviour.Enabled)
                    {
                        behaviour.Call(message);
                    }
                }
            }
            MonoBehaviour.RunInvokes();
            Coroutine.RunAll();
            Action[] answers = Pending.ToArray();
            Pending.Clear();
            foreach (Action answer in answers)
            {
                answer();
            }
            SceneManager.LoadPending();
            Input.Down = Input.Up = false;
            Input.Key = null;
            if (Application.QuitAsked)
            {
                Quit();
            }
        }

        /// <summary>Start comes before a behaviour's first Update, also for one enabled during this frame.</summary>
        static void StartIfDue(MonoBehaviour behaviour)
        {
            if (behaviour.Enabled && !behaviour.Started)
            {
                behaviour.Started = true;
                behaviour.Call("Start");
            }
        }

        public static void Wait(float seconds)
        {
            // A second is always 50 frames here, not wall-clock time, and the count is rounded
            // half to even: 0.03 s gives 1.5, which rounds to 2 frames, but 0.01 s gives 0.5,
            // which rounds to 0.
            for (int i = 0; i < Math.Round(seconds * 50); i++)
            {
                Frame();
            }
        }

        /// <summary>Finds an object by its path from the root; a segment "#N" picks the N-th child.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            Transform found = GameObject.Live().Where(g => g.transform.parent == null && g.name == parts[0]).Select(g => g.transform).FirstOrDefault();
            foreach (string part in parts.Skip(1))
            {
                if (found == null)
                {
                    break;
                }
                found = part.StartsWith("#") ? found.Children.ElementAtOrDefault(int.Parse(part.Substring(1))) : found.Find(part);
            }
            return found == null ? null : found.gameObject;
        }

        public static void Click(string path)
        {
            GameObject target = Find(path);
            Button button = target == null ? null : target.GetComponent<Button>();
            if (button == null)
            {
                Log("click " + path + ": no such button");
            }
            else if (!target.activeInHierarchy)
            {
                Log("click " + path + ": not shown");
            }
            else if (!button.interactable)
            {
                Log("click " + path + ": not pressable");
            }
            else
            {
                // The click calls onClick directly, without the pointer events that a real touch
                // would send through Unity's event system.
                button.onClick.Invoke();
            }
            Frame();
        }

        /// <summary>The mouse goes down on the object's screen point for one frame and up the next.</summary>
        public static void Tap(string path)
        {
            GameObject target = Find(path);
            if (target == null)
            {
                Log("tap " + path + ": no such object");
                return;
            }
            Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
            Input.Down = true;
            Frame();
            Input.Up = true;
            Frame();
        }

        /// <summary>The mouse goes down mid-screen, moves dx pixels over five frames and goes up.</summary>
        public static void Drag(float dx)
        {
            Input.mousePosition = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
            Input.Down = true;
            Frame();
            for (int i = 0; i < 5; i++)
            {
                Input.mousePosition.x += dx / 5;
                Frame();
            }
            Input.Up = true;
            Frame();
        }

        public static void Key(string name)
        {
            Input.Key = name;
            Frame();
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in GameObject.Live().SelectMany(g => g.Components).OfType<MonoBehaviour>().Where(b => b.Awoken))
            {
                behaviour.Call(message, args);
            }
        }

        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
            Frame();
        }

        public static void Quit()
        {
            Application.QuitAsked = false;
            Broadcast("OnApplicationQuit");
            Ended = true;
        }

        /// <summary>What the screen shows: texts, buttons, images and the world objects that can be tapped.</summary>
        public static string ScreenText()
        {
            var screen = new StringBuilder();
            foreach (GameObject root in GameObject.Live().Where(g => g.transform.parent == null))
            {
                Describe(root.transform, root.name, screen);
            }
            return screen.ToString();
        }

        static void Describe(Transform transform, string path, StringBuilder screen)
        {
            if (!transform.gameObject.activeSelf)
            {
                return;
            }
            foreach (Component component in transform.gameObject.Components)
            {
                if (component is Text)
                {
                    screen.AppendLine("text " + path + ": " + ((Text)component).text);
                }
                else if (component is Button)
                {
                    screen.AppendLine("button " + path + (((Button)component).interactable ? "" : " (not pressable)"));
                }
                else if (component is Image)
                {
                    Sprite sprite = ((Image)component).sprite;
                    screen.AppendLine("image " + path + ": " + (sprite == null ? "none" : sprite.name));
                }
                else if (component is Collider && ((Collider)component).enabled && Camera.main != null)
                {
                    Vector3 point = Camera.main.WorldToScreenPoint(transform.position);
                    screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "tap {0} at {1:0},{2:0}", path, point.x, point.y));
                }
            }
            foreach (Transform child in transform.Children)
            {
                bool unique = transform.Children.Count(c => c.name == child.name) == 1;
                Describe(child, path + "/" + (unique ? child.name : "#" + child.GetSiblingIndex()), screen);
            }
        }

        /// <summary>Reads one command a line until quit or the end of input, which quits.</summary>
        public static void Run(TextReader input)
        {
            Start();
            string line;
            while (!Ended && (line = input.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                string argument = words.Length > 1 ? words[1].Trim() : "";
                try
                {
                    switch (words[0])
                    {
                        case "click": Click(argument); break;
                        case "tap": Tap(argument); break;
                        case "drag": Drag(float.Parse(argument, CultureInfo.InvariantCulture)); break;
                        case "key": Key(argument); break;
                        case "wait": Wait(float.Parse(argument, CultureInfo.InvariantCulture)); break;
                        case "pause": Pause(true); break;
                        case "resume": Pause(false); break;
                        case "quit": Quit(); break;
                        case "screen": Console.Write(ScreenText()); break;
                        case "": break;
                        default: Log("commands: click PATH, tap PATH, drag DX, key NAME, wait SECONDS, pause, resume, screen, quit"); break;
                    }
                }
                catch (Exception e)
                {
                    Log("error: " + e);
                }
            }
            if (!Ended)
            {
                Quit();
            }
        }
    }
}
