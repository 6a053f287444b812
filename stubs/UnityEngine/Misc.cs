// Stand-in for Unity's engine, not Unity: values, logging, PlayerPrefs kept in a file, and the browser
// (Application.OpenURL prints the url).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }
        public static Color yellow { get { return new Color(1f, 0.92f, 0.016f); } }
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGBA(Color color)
        {
            string hex = string.Empty;
            foreach (float v in new[] { color.r, color.g, color.b, color.a })
            {
                hex += ((int)Math.Round(Math.Clamp(v, 0f, 1f) * 255)).ToString("X2");
            }
            return hex;
        }

        // "#RRGGBB" or "#RRGGBBAA"
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.white;
            string hex = htmlString.TrimStart('#');
            // Only six or eight hex digits parse, with or without '#'; Unity also takes #RGB and
            // #RGBA, and without '#' it reads color names such as red.
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex.Length == 6 ? hex + "FF" : hex, NumberStyles.HexNumber, null, out uint v)) return false;
            color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
            return true;
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class PlayerPrefs
    {
        // the file that keeps the values between runs
        public static string path = "PlayerPrefs.json";
        static string loaded;
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values()
        {
            if (loaded != path)
            {
                loaded = path;
                values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
            }
            return values;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value;
            // The whole file is rewritten on every set; Unity keeps changes in memory until
            // PlayerPrefs.Save or the application quits.
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }
}
