/*
 * Reads the application's resources from code and converts brushes: to and from hex colour text,
 * and to the System.Drawing colour the report builders use.
 */
using System.Windows;
using System.Windows.Media;

namespace Resources.Extensions
{
    public static class StaticResource
    {
        /// <summary>
        /// The application resource stored under the key; throws when there is none.
        /// </summary>
        public static T Get<T>(string key)
        {
            return (T)Application.Current.FindResource(key);
        }

        /// <summary>
        /// Sets the brush's colour from text such as "#E0E0E0" or "#80E0E0E0" and returns the brush.
        /// </summary>
        public static SolidColorBrush FromHex(this SolidColorBrush brush, string hex)
        {
            brush.Color = (Color)ColorConverter.ConvertFromString(hex);
            return brush;
        }

        /// <summary>
        /// The brush's colour, alpha included, as a System.Drawing colour.
        /// </summary>
        public static System.Drawing.Color ToColor(this SolidColorBrush brush)
        {
            return System.Drawing.Color.FromArgb(brush.Color.A, brush.Color.R, brush.Color.G, brush.Color.B);
        }
    }
}
