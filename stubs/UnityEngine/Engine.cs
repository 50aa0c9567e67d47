// Stand-in for the Unity engine (not Unity itself): values, time, randomness, logging, the application, stored
// preferences, resources and sound without output; just the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;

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
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }
    }

    public static class Time
    {
        // Seconds of game time since the host started; each frame lasts 1 / Application.targetFrameRate.
        internal static float _now;

        /// <summary>
        /// Unity measures the real length of the last frame, while here every frame is given this
        /// fixed length.
        /// </summary>
        public static float deltaTime { get { return 1f / Application.targetFrameRate; } }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        // max excluded, as Unity's int version.
        public static int Range(int min, int max)
        {
            return max <= min ? min : _random.Next(min, max);
        }

        // max included, as Unity's float version.
        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so this stub never returns max itself, while Unity's float
            // version can.
            return min + (float)_random.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        /// <summary>
        /// This stub starts at 30, which sets deltaTime and the frames Program runs per second. In
        /// Unity the value starts at -1, the platform's default rate.
        /// </summary>
        public static int targetFrameRate = 30;

        /// <summary>
        /// The value is fixed here, while Unity returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version { get { return "1.0.0"; } }

        /// <summary>
        /// The value is always LinuxPlayer here, so PlatformTool.IsAndroid is false. Unity reports
        /// the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        // A folder under $HOME, read anew each time so that a test can point HOME elsewhere.
        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", ".headmaster");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            // This stub only logs the address, while Unity opens it in the system's browser or
            // handler.
            Debug.Log("OpenURL: " + url);
        }
    }

    // Kept as lines of key=value in a file under persistentDataPath, written on Save and, as Unity does on quit,
    // when the process ends.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _file;

        static PlayerPrefs()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => Save();
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (_file != file)
                {
                    _file = file;
                    _values = new Dictionary<string, string>();
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            int split = line.IndexOf('=');
                            _values[Uri.UnescapeDataString(line.Substring(0, split))] = Uri.UnescapeDataString(line.Substring(split + 1));
                        }
                    }
                }
                return _values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
        }

        public static int GetInt(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? int.Parse(value) : 0;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static string GetString(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : "";
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values)
                lines.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
            File.WriteAllLines(_file, lines);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    // Plays no sound: it only keeps the state the scripts read.
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public static class Resources
    {
        // A text table is read from Resources/<path>.json (or .txt) beside the game's assembly; a prefab path gives a blank object.
        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string ext in new[] { ".json", ".txt" })
            {
                if (File.Exists(file + ext))
                    return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ext) };
            }
            if (!path.StartsWith("Prefab/"))
                return null;
            var prefab = new GameObject(Path.GetFileName(path));
            GameObject.All.Remove(prefab);
            return prefab;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }
    }

    public class WWW
    {
        public static string EscapeURL(string s)
        {
            return System.Net.WebUtility.UrlEncode(s);
        }
    }

    public struct NetworkPlayer
    {
        /// <summary>
        /// The address is fixed to loopback here, while Unity's legacy Network.player gives the
        /// machine's own address.
        /// </summary>
        public string ipAddress { get { return "127.0.0.1"; } }
    }

    public class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }
}
