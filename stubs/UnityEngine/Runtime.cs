// Stand-in for Unity's runtime services (UnityEngine): time, input, screen, application, prefs, resources, logging.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Starts at a fixed 1/60 second and changes only through the internal setter. In Unity it
        /// is the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get; internal set; } = 1 / 60f;
        public static float time { get; internal set; }
    }

    public enum KeyCode { A, D, E, Q, S, W, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
    }

    /// <summary>Input for the current frame, handed in by the host.</summary>
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static Touch? touch;
        static bool mouseDown, mouseUp;
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Only button 0 is ever reported down or up here, whereas Unity reports the other mouse
        /// buttons as well.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static int touchCount => touch.HasValue ? 1 : 0;
        /// <summary>
        /// The index is ignored, so any index gives the one touch. With no touch, reading Value
        /// throws InvalidOperationException, where Unity throws for an index out of range.
        /// </summary>
        public static Touch GetTouch(int index) => touch.Value;

        public static void Hold(KeyCode key, bool first)
        {
            held.Add(key);
            if (first) down.Add(key);
        }

        public static void Release(KeyCode key) => held.Remove(key);

        // One finger for this frame; its delta is from its previous point.
        public static void SetTouch(TouchPhase phase, Vector2 point)
        {
            var last = phase == TouchPhase.Began ? point : (Vector2)mousePosition;
            touch = new Touch { phase = phase, position = point, deltaPosition = point - last };
            mousePosition = point;
            mouseDown = phase == TouchPhase.Began;
            mouseUp = phase == TouchPhase.Ended;
        }

        internal static void EndFrame()
        {
            down.Clear();
            touch = null;
            mouseDown = mouseUp = false;
        }

        internal static void Clear()
        {
            EndFrame();
            held.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum ScreenOrientation { Portrait, Landscape }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        /// <summary>0 when the density is unknown, as on this host.</summary>
        public static float dpi;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Landscape;
        /// <summary>
        /// Width and height change at once and fullscreen is ignored, while Unity applies a
        /// resolution switch only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string persistentDataPath { get; set; } = Path.GetFullPath("PersistentData");

        public static void LoadLevel(string name) => SceneManager.LoadScene(name);

        // Progress climbs each frame and holds at 0.9 until allowSceneActivation.
        public static AsyncOperation LoadLevelAsync(string name) => Engine.pendingAsync = new AsyncOperation { scene = name };

        public static void Quit()
        {
            Console.WriteLine("[quit]");
            Engine.quit = true;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>Reads an asset bundle from Assets/StreamingAssets, where the app's "!/assets/" path points.</summary>
    public class WWW : YieldInstruction, IDisposable
    {
        public AssetBundle assetBundle { get; }
        public bool isDone => true;

        public WWW(string url)
        {
            var file = url.Substring(url.IndexOf("!/assets/") + "!/assets/".Length);
            File.ReadAllBytes(Path.Combine(Application.dataPath, "StreamingAssets", file));
            Engine.loading = true; // the bundle's model is an asset, not yet awake
            try { assetBundle = new AssetBundle { mainAsset = AssetBundle.reader(Path.GetFileNameWithoutExtension(file)) }; }
            finally { Engine.loading = false; }
        }

        // Nothing to release here: the bundle's bytes are not kept.
        public void Dispose() { }
    }

    public class AssetBundle : Object
    {
        /// <summary>Makes a bundle's main asset by the bundle's name: the host's part.</summary>
        public static Func<string, Object> reader = name => null;
        public Object mainAsset { get; internal set; }
        /// <summary>
        /// Does nothing here, while Unity frees the bundle and, when the argument is true, the
        /// objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    /// <summary>Stored in prefs.txt under persistentDataPath, one key=value a line; read once a folder, written on each set.</summary>
    public static class PlayerPrefs
    {
        static string File => Path.Combine(Application.persistentDataPath, "prefs.txt");
        static string readFrom;
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Read()
        {
            if (readFrom != File)
            {
                readFrom = File;
                prefs = !System.IO.File.Exists(File) ? new Dictionary<string, string>() :
                    System.IO.File.ReadAllLines(File).Where(l => l.Contains('=')).ToDictionary(l => l.Split('=')[0], l => l.Substring(l.IndexOf('=') + 1));
            }
            return prefs;
        }

        public static string GetString(string key) => Read().TryGetValue(key, out var v) ? v : "";
        public static float GetFloat(string key) => float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0;

        public static void SetFloat(string key, float value)
        {
            Read()[key] = value.ToString(CultureInfo.InvariantCulture);
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>Loads from Assets/Resources by name; the file's ending gives the asset's type.</summary>
    public static class Resources
    {
        internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var cached)) return cached;
            var full = Path.Combine(Application.dataPath, "Resources", path);
            var file = Directory.Exists(Path.GetDirectoryName(full)) ? Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            var name = Path.GetFileName(path);
            Object asset = Path.GetExtension(file).ToLowerInvariant() switch
            {
                ".wav" => new AudioClip { length = WavLength(System.IO.File.ReadAllBytes(file)) },
                ".png" or ".jpg" => Texture2D.Decode(System.IO.File.ReadAllBytes(file)),
                ".prefab" => Engine.Prefab(new GameObject(name)),
                ".ttf" => new Font(),
                _ => null,
            };
            if (asset != null) asset.name = name;
            return cache[path] = asset;
        }

        // Data size over byte rate, from the RIFF header.
        static float WavLength(byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28), pos = 12;
            while (pos + 8 <= wav.Length && System.Text.Encoding.ASCII.GetString(wav, pos, 4) != "data")
                pos += 8 + BitConverter.ToInt32(wav, pos + 4);
            return pos + 8 <= wav.Length ? BitConverter.ToInt32(wav, pos + 4) / (float)byteRate : 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
