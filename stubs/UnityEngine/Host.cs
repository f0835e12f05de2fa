// Host API of the engine stand-in (not Unity's): loads a scene built in code, marks assets, hands
// them to Resources, runs frames and feeds touches, keys, pause and quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static int ScreenWidth = 960;
        public static int ScreenHeight = 640;
        public static float FrameTime = 1f / 60f;
        public static string PlayerPrefsPath;
        public static Action<string> LoadLevelHandler;
        public static Action<string> Output = Console.WriteLine;
        public static readonly List<string> Errors = new List<string>();

        static List<(FieldInfo field, object value)> s_statics;

        internal static void Print(string line) { Output?.Invoke(line); }

        internal static void Error(string line)
        {
            Errors.Add(line);
            Print(line);
        }

        internal static void Exception(Exception e) { Error("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

        /// <summary>Drops every object, timer, input and pref, and puts the game's static fields back.</summary>
        public static void Reset(int seed = 0)
        {
            Engine.Clear();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Resources.s_assets.Clear();
            PlayerPrefs.Load(PlayerPrefsPath);
            Errors.Clear();
            Random.seed = seed;
            RestoreStatics();
        }

        static void RestoreStatics()
        {
            if (s_statics == null)
            {
                s_statics = new List<(FieldInfo, object)>();
                HashSet<string> seen = new HashSet<string>();
                Queue<Assembly> queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
                while (queue.Count > 0)
                {
                    Assembly asm = queue.Dequeue();
                    if (!seen.Add(asm.GetName().Name) || asm.IsDynamic)
                        continue;
                    foreach (AssemblyName reference in asm.GetReferencedAssemblies())
                        if (!seen.Contains(reference.Name) && !reference.Name.StartsWith("System") && !reference.Name.StartsWith("Microsoft"))
                            try { queue.Enqueue(Assembly.Load(reference)); } catch (Exception) { }
                    if (asm != typeof(Host).Assembly && Array.Find(asm.GetReferencedAssemblies(), r => r.Name == typeof(Host).Assembly.GetName().Name) == null)
                        continue;
                    foreach (Type type in asm.GetTypes())
                    {
                        if (type.ContainsGenericParameters || type.Namespace == "UnityEngine")
                            continue;
                        foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (!f.IsLiteral && !f.IsInitOnly)
                                s_statics.Add((f, f.GetValue(null)));
                    }
                }
                return;
            }
            foreach ((FieldInfo field, object value) in s_statics)
            {
                if (value is IList list && !list.IsFixedSize)
                    list.Clear();
                field.SetValue(null, value);
            }
        }

        /// <summary>Creates every object inside build, then sends Awake and OnEnable to the active ones.</summary>
        public static void LoadScene(Action build)
        {
            Engine.s_suspend++;
            try
            {
                build();
            }
            finally
            {
                Engine.s_suspend--;
            }
            Engine.AwakeScene();
        }

        /// <summary>Makes the object and its children an asset: no messages, not found by Find*.</summary>
        public static GameObject MarkAsset(GameObject go)
        {
            Engine.MarkAsset(go);
            return go;
        }

        public static void AddResource(string path, Object asset) { Resources.s_assets[path] = asset; }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
                Engine.Frame(FrameTime);
        }

        public static void RunSeconds(float seconds) { RunFrames(Mathf.CeilToInt(seconds / FrameTime)); }

        /// <summary>Puts a finger down at position, or moves it there when it is already down.</summary>
        public static void Touch(int fingerId, Vector2 position)
        {
            int index = Input.s_touches.FindIndex(t => t.fingerId == fingerId);
            if (index < 0)
            {
                Input.s_touches.Add(new Touch { fingerId = fingerId, position = position, phase = TouchPhase.Began, tapCount = 1 });
                return;
            }
            Touch touch = Input.s_touches[index];
            touch.deltaPosition = position - touch.position;
            touch.position = position;
            touch.phase = touch.phase == TouchPhase.Began ? TouchPhase.Began : TouchPhase.Moved;
            Input.s_touches[index] = touch;
        }

        public static void Release(int fingerId)
        {
            int index = Input.s_touches.FindIndex(t => t.fingerId == fingerId);
            if (index < 0)
                return;
            Touch touch = Input.s_touches[index];
            touch.phase = TouchPhase.Ended;
            touch.deltaPosition = Vector2.zero;
            Input.s_touches[index] = touch;
        }

        /// <summary>Presses the key for the next frame (GetKeyDown and GetKey).</summary>
        public static void PressKey(KeyCode key) { Input.s_down.Add(key); }

        public static void Pause(bool paused) { Engine.Broadcast("OnApplicationPause", paused, true); }

        /// <summary>Sends OnApplicationQuit, destroys the scene and writes PlayerPrefs.</summary>
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
            List<GameObject> roots = Engine.s_objects.FindAll(go => go.transform.parent == null);
            foreach (GameObject go in roots)
                Engine.Deactivate(go);
            foreach (GameObject go in roots)
                Engine.Destroy(go);
            Engine.ProcessDestroys();
            PlayerPrefs.Save();
        }
    }
}
