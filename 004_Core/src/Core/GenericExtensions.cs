using System.Linq;

namespace Core
{
    public static class GenericExtensions
    {
        /// <summary>
        /// Whether the value equals one of the given values, e.g. "b".In("a", "b") is true.
        /// </summary>
        public static bool In<T>(this T value, params T[] values) => values.Contains(value);
    }
}
