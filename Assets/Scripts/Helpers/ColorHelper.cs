using System.Globalization;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class ColorHelper
    {
        /// <summary>
        /// Reads "RRGGBB" or "RRGGBBAA", with or without a leading '#'. Alpha is opaque when not
        /// given.
        /// </summary>
        public static Color HexToColor(string hex)
        {
            hex = hex.TrimStart('#');

            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;

            return new Color32(r, g, b, a);
        }
    }
}
