using System;
using UnityEngine;

namespace ZalvaTor.Gui.IngameMessage
{
    public static class ColorExtensions
    {
        /// <summary>
        /// The colour as "#RRGGBB", for rich-text colour tags.
        /// </summary>
        public static string ToHex(this Color color)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}", (int)Math.Round(color.r * 255f), (int)Math.Round(color.g * 255f), (int)Math.Round(color.b * 255f));
        }
    }
}
