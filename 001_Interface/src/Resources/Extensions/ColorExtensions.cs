/*
 * Converts the report builders' System.Drawing colours for WPF (a brush) and for Word (its RGB int).
 */
using System.Windows.Media;

namespace Interface.Extensions
{
    public static class ColorExtensions
    {
        public static SolidColorBrush ToSolidColorBrush(this System.Drawing.Color color)
        {
            return new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        /// <summary>
        /// Word's packed colour: red in the low byte, then green, then blue; blue 255 gives 16711680.
        /// </summary>
        public static int ToRGB(this System.Drawing.Color color)
        {
            return color.R + color.G * 256 + color.B * 65536;
        }
    }
}
