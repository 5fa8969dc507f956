/*
 * Converts a System.Drawing colour into Word's packed WdColor value.
 */
using Microsoft.Office.Interop.Word;
using System.Drawing;

namespace Interface.Helpers;

public static class WordColorExtensions {
    /// <summary>
    /// Red fills the low byte, then green, then blue; blue 255 gives 16711680.
    /// </summary>
    public static WdColor ToWdColor(this Color color) => (WdColor)(color.R + color.G * 256 + color.B * 65536);

}
