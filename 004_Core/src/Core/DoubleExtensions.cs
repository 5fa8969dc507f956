using System;
using System.Globalization;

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

        /// <summary>
        /// Significant digits of a number in the export file: enough to keep the value and drop
        /// the binary noise of the arithmetic, so 0.1 + 0.2 is written as 0.3.
        /// </summary>
        private const int PhastExportSignificantDigits = 15;

        /// <summary>
        /// Significant digits of a number shown in a report.
        /// </summary>
        private const int DisplaySignificantDigits = 3;

        /// <summary>
        /// Rounds to the given number of decimals (midpoints away from zero) and drops trailing
        /// zeros, e.g. 22.65344 to 4 decimals gives "22.6534" and 30 gives "30".
        /// </summary>
        public static string ToRoundedString(this double value, int decimals) => Math.Round(value, decimals, MidpointRounding.AwayFromZero).ToString(CultureInfo.CurrentCulture);

        /// <summary>
        /// A number for a report: whole numbers in full with group separators ("1,000"), other
        /// numbers to three significant digits with their trailing zeros (0.01 gives "0.0100",
        /// 88.29 gives "88.3").
        /// </summary>
        public static string DisplayFormattedNumber(this double value)
        {
            var rounded = value.RoundToSignificantDigits(DisplaySignificantDigits);
            if (rounded % 1 == 0 || double.IsNaN(rounded) || double.IsInfinity(rounded))
            {
                return rounded.ToString("N0", CultureInfo.CurrentCulture);
            }

            var decimals = DisplaySignificantDigits - 1 - (int)Math.Floor(Math.Log10(Math.Abs(rounded)));
            return rounded.ToString("N" + decimals, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// As for a number; no value gives an empty text.
        /// </summary>
        public static string DisplayFormattedNumber(this double? value) => value.HasValue ? value.Value.DisplayFormattedNumber() : string.Empty;

        /// <summary>
        /// The number to the given significant digits, written as a decimal, or in scientific
        /// notation when it is below 0.0001 or at least 10000 (e.g. 0.313 or 1.23E-5 to 3 digits).
        /// </summary>
        public static string ToDecimalStringOrScientificNotation(this double value, int significantDigits)
        {
            var rounded = value.RoundToSignificantDigits(significantDigits);
            var magnitude = Math.Abs(rounded);
            if (rounded != 0 && (magnitude < 0.0001 || magnitude >= 10000))
            {
                return rounded.ToString("0." + new string('0', significantDigits - 1) + "E+0", CultureInfo.CurrentCulture);
            }

            return rounded.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The value as the export file carries it, to <see cref="PhastExportSignificantDigits"/>.
        /// </summary>
        public static double ToPhastExportValue(this double value) => double.Parse(value.ToString("G" + PhastExportSignificantDigits, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture);

        public static double? ToPhastExportValue(this double? value) => value?.ToPhastExportValue();

        public static decimal? ToPhastExportValue(this decimal? value) => value.HasValue ? decimal.Parse(value.Value.ToString("G" + PhastExportSignificantDigits, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture) : (decimal?)null;
    }
}
