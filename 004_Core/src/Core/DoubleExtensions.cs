using System;

namespace Core
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// Rounds to the given number of significant digits, e.g. 0.0123456 to 4 digits gives 0.01235.
        /// </summary>
        public static double RoundToSignificantDigits(this double value, int digits)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
            {
                return value;
            }

            var decimals = digits - 1 - (int)Math.Floor(Math.Log10(Math.Abs(value)));
            if (decimals >= 0 && decimals <= 15)
            {
                return Math.Round(value, decimals);
            }

            if (decimals < 0)
            {
                var factor = Math.Pow(10, -decimals);
                return Math.Round(value / factor) * factor;
            }

            var scale = Math.Pow(10, decimals);
            return Math.Round(value * scale) / scale;
        }
    }
}
