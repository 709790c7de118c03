// Stand-in for the Unity engine: time, logging, the application, its saved preferences, the device, input,
// camera, textures, sprites and audio.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message)
        {
            Console.WriteLine("ERROR: " + message);
            Engine.Errors.Add(message?.ToString());
        }
    }

    // Settings: STANDIN_DATA_PATH (the data folder), STANDIN_DEVICE_ID (the device id), STANDIN_SCREEN ("1080x1920").
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("STANDIN_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-standin");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            // This stub only logs and raises a flag, unlike Unity, where Quit closes the player.
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// This stub only logs the URL, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, JsonElement> values;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        internal static void Forget() => loadedFrom = null;

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Every set writes the file at once, unlike Unity, which keeps changes in memory until
            // Save or quit.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
        public static void Save() => File.WriteAllText(loadedFrom, JsonSerializer.Serialize(Values));
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("STANDIN_DEVICE_ID");
                return string.IsNullOrEmpty(id) ? File.ReadAllText("/etc/machine-id").Trim() : id;
            }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        static int Size(int index)
        {
            string setting = Environment.GetEnvironmentVariable("STANDIN_SCREEN");
            return int.Parse((string.IsNullOrEmpty(setting) ? "1080x1920" : setting).Split('x')[index]);
        }

        public static int width => Size(0);
        public static int height => Size(1);
        /// <summary>
        /// This stub only stores the value, unlike Unity, which passes it to the device.
        /// </summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Whether the Camera component is enabled is not checked, unlike Unity, which returns only
        /// an enabled camera.
        /// </summary>
        public static Camera main =>
            Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
    }

    public class Texture2D : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Format, mip chain and the linear flag are ignored and no pixels are kept, unlike Unity's
        /// texture.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// Pivot and pixels per unit are dropped, unlike Unity, whose sprite keeps both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect };
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    // Plays nothing; isPlaying holds until the clip's length has passed in game time, or until Stop when it loops.
    // A source with a clip starts when its object becomes active, unless playOnAwake is off.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool mute;
        public bool playOnAwake = true;
        public bool loop;
        bool playing;
        double endsAt;

        void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        public void Play() => PlayDelayed(0);

        public void PlayDelayed(float delay)
        {
            playing = true;
            endsAt = Engine.time + delay + (clip == null ? 0 : clip.length);
        }

        public void Stop() => playing = false;
        public bool isPlaying => playing && clip != null && (loop || Engine.time < endsAt);
    }

    // Reads a local file ("file://…") as the old WWW class does.
    public class WWW : AsyncOperation, IDisposable
    {
        public byte[] bytes { get; }
        public string error { get; }

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Cannot read " + url;
            Engine.Track(this);
        }

        // Width and height come from the PNG header; other files leave the texture as it is.
        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (bytes == null || bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return;
            texture.width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
            texture.height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
        }

        public void Dispose() { }
    }
}
