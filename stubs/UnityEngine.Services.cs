// Stand-in for the Unity engine (not Unity's code): log, application, saved settings, textures and audio.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            EngineLoop.Log(message.ToString());
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>Reports the address; nothing is opened.</summary>
        public static void OpenURL(string url)
        {
            EngineLoop.Log("open: " + url);
        }
    }

    /// <summary>Kept in memory; loaded from and saved to the file that the start program names.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        static string file;

        public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static void Save()
        {
            if (file != null) File.WriteAllLines(file, ints.Select(p => p.Key + "=" + p.Value));
        }

        /// <summary>Empties the store and reads the file, when there is one.</summary>
        public static void Load(string path)
        {
            file = path;
            ints.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] kv = line.Split('=');
                if (kv.Length == 2 && int.TryParse(kv[1], out int value)) ints[kv[0]] = value;
            }
        }
    }

    public class Texture2D : Object
    {
        readonly Color32[] pixels;
        readonly int width;

        public Texture2D(int width, int height)
        {
            this.width = width;
            pixels = new Color32[width * height];
        }

        /// <summary>y counts from the bottom row.</summary>
        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        /// <summary>Bottom row first, each row left to right.</summary>
        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;

        public void PlayOneShot(AudioClip clip)
        {
            EngineLoop.Log("sound: " + clip.name);
        }
    }

    public class Animator : Behaviour
    {
        // No animation is drawn here, so the parameters go nowhere.
        public void SetBool(string name, bool value)
        {
        }
    }
}
