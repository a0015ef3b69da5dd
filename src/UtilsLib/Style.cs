/*
 * Named styles, strings and configuration, each read from its data file. A style maps key names to
 * values: colours as "#RRGGBB" or "#RRGGBBAA", images as names (shown as blank placeholder sprites
 * named after the value), text styles as "color" and "size".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

namespace UtilsLib
{
    public class Style
    {
        static Dictionary<string, Style> styles = new Dictionary<string, Style>();
        readonly Dictionary<string, string> infos;

        Style(Dictionary<string, string> pInfos)
        {
            infos = pInfos;
        }

        public static void Load(string pPath)
        {
            styles = new Dictionary<string, Style>();
            foreach (var lStyle in JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(pPath)))
                styles[lStyle.Key] = new Style(lStyle.Value);
        }

        /// <summary>
        /// Returns null when no style has that name.
        /// </summary>
        public static Style GetStyle(string pName)
        {
            return pName != null && styles.TryGetValue(pName, out Style lStyle) ? lStyle : null;
        }

        public bool InfoExist(string pKey)
        {
            return infos.ContainsKey(pKey);
        }

        public string GetString(InfosEnum pKey)
        {
            return infos.TryGetValue(pKey.Value, out string lValue) ? lValue : "";
        }

        /// <summary>
        /// White when the key is missing or not a colour.
        /// </summary>
        public Color GetColor(InfosEnum pKey)
        {
            return ParseColor(GetString(pKey));
        }

        public Sprite GetSprite(InfosEnum pKey)
        {
            string lName = GetString(pKey);
            if (lName == "")
                return null;
            Texture2D lTexture = new Texture2D(1, 1) { name = lName };
            return Sprite.Create(lTexture, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Gives the text the colour and size of the named text style; a missing style changes nothing.
        /// </summary>
        public static void ApplyOnText(string pStyleName, Text pText)
        {
            Style lStyle = GetStyle(pStyleName);
            if (lStyle == null)
                return;
            if (lStyle.infos.TryGetValue("color", out string lColor))
                pText.color = ParseColor(lColor);
            if (lStyle.infos.TryGetValue("size", out string lSize))
                pText.fontSize = int.Parse(lSize, CultureInfo.InvariantCulture);
        }

        static Color ParseColor(string pValue)
        {
            if (!pValue.StartsWith("#") || (pValue.Length != 7 && pValue.Length != 9) || !uint.TryParse(pValue.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint lRgba))
                return Color.white;
            if (pValue.Length == 7)
                lRgba = (lRgba << 8) | 0xFF;
            return new Color((lRgba >> 24) / 255f, ((lRgba >> 16) & 0xFF) / 255f, ((lRgba >> 8) & 0xFF) / 255f, (lRgba & 0xFF) / 255f);
        }
    }

    public static class LanguageManager
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();

        public static void Load(string pPath)
        {
            values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(pPath));
        }

        /// <summary>
        /// Returns the key itself when no string is set for it.
        /// </summary>
        public static string GetValue(string pKey)
        {
            return values.TryGetValue(pKey, out string lValue) ? lValue : pKey;
        }
    }

    public static class Config
    {
        public class ModulesAndOther
        {
            public Dictionary<string, bool> Modules { get; set; } = new Dictionary<string, bool>();
            public OtherConfig Other { get; set; } = new OtherConfig();
        }

        public class OtherConfig
        {
            public bool UseCumulativeHeight { get; set; }
        }

        static ModulesAndOther current = new ModulesAndOther();
        public static OtherConfig Other => current.Other;

        public static void Load(string pPath)
        {
            current = JsonSerializer.Deserialize<ModulesAndOther>(File.ReadAllText(pPath));
        }

        public static bool GetModuleActivation(string pName, bool pDefault)
        {
            return current.Modules.TryGetValue(pName, out bool lActive) ? lActive : pDefault;
        }
    }
}
