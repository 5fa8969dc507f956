using System;
using System.Collections.Generic;
using System.Globalization;

namespace Core
{
    public static class StringExtensions
    {
        /// <summary>
        /// Display names of the compartment and activity constants, as the activity labels show them.
        /// </summary>
        private static readonly Dictionary<string, string> ConstantDisplayNames = new Dictionary<string, string>
        {
            { Constants.ActivityShower, "Showering" },
            { Constants.ActivityBathInTub, "Tub bath" },
            { Constants.CompartmentShower1, "Shower #1" },
            { Constants.CompartmentShower2, "Shower #2" },
            { Constants.CompartmentBathroom1, "Bathroom #1" },
            { Constants.CompartmentBathroom2, "Bathroom #2" },
        };

        /// <summary>
        /// An hour of a 12-hour clock, 1 to 12.
        /// </summary>
        public static bool IsValidHours(this string value) => int.TryParse(value?.Trim(), out var hours) && hours >= 1 && hours <= 12;

        /// <summary>
        /// A minute of an hour, 0 to 59.
        /// </summary>
        public static bool IsValidMinutes(this string value) => int.TryParse(value?.Trim(), out var minutes) && minutes >= 0 && minutes <= 59;

        /// <summary>
        /// The whole number the text holds, or 0 when it holds none.
        /// </summary>
        public static int ToValidInt(this string value) => value.ToValidNullableInt() ?? 0;

        public static int? ToValidNullableInt(this string value) => int.TryParse(value?.Trim(), out var result) ? result : (int?)null;

        /// <summary>
        /// The number the text holds, or 0 when it holds none.
        /// </summary>
        public static double ToValidDouble(this string value) => value.ToValidNullableDouble() ?? 0;

        public static double? ToValidNullableDouble(this string value) => double.TryParse(value?.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out var result) ? result : (double?)null;

        /// <summary>
        /// The display name of an activity or compartment constant, e.g. "Shower" gives "Showering"
        /// and "SHOWER1" gives "Shower #1"; any other text is returned as it is.
        /// </summary>
        public static string FormatConstantNames(this string value) => value != null && ConstantDisplayNames.TryGetValue(value, out var name) ? name : value;

        /// <summary>
        /// A valid hour written with two digits, e.g. "8" gives "08"; other text is returned as it is.
        /// </summary>
        public static string ToCleanHours(this string value) => value.IsValidHours() ? int.Parse(value.Trim()).ToString("00") : value;

        /// <summary>
        /// A valid minute written with two digits, e.g. "5" gives "05"; other text is returned as it is.
        /// </summary>
        public static string ToCleanMinutes(this string value) => value.IsValidMinutes() ? int.Parse(value.Trim()).ToString("00") : value;

        public static bool IsValidInt(this string value) => value.ToValidNullableInt().HasValue;

        public static bool IsValidDouble(this string value) => value.ToValidNullableDouble().HasValue;

        /// <summary>
        /// A number, or no text at all (for fields that may stay empty).
        /// </summary>
        public static bool IsValidDoubleOrEmpty(this string value) => string.IsNullOrWhiteSpace(value) || value.IsValidDouble();

        /// <summary>
        /// Whether the text is a number above the bound, or at it too when inclusive; e.g. "0" is
        /// above 0 only when inclusive. Text that is no number is not.
        /// </summary>
        public static bool IsAboveLowerBound(this string value, double bound, bool inclusive = false) => value.ToValidNullableDouble() is double number && (inclusive ? number >= bound : number > bound);

        /// <summary>
        /// Whether the text is a number below the bound, or at it too when inclusive. Text that is
        /// no number is not.
        /// </summary>
        public static bool IsBelowUpperBound(this string value, double bound, bool inclusive = false) => value.ToValidNullableDouble() is double number && (inclusive ? number <= bound : number < bound);

        public static double ToDouble(this string value) => value.ToValidDouble();

        public static int ToInt(this string value) => value.ToValidInt();

        public static string CapitalizeFirstCharacter(this string value) => string.IsNullOrEmpty(value) ? value : char.ToUpper(value[0]) + value.Substring(1);

        /// <summary>
        /// A number as the user typed it (trimmed), not reformatted or rounded, for reports that
        /// quote the entered value.
        /// </summary>
        public static string DisplayOriginalNumber(this string value) => value?.Trim();

        /// <summary>
        /// Puts em dashes in place of spaced hyphens, e.g. "1st - 5th grades" gives
        /// "1st — 5th grades"; hyphens within words stay.
        /// </summary>
        public static string SetEmDashes(this string value) => value?.Replace(" - ", " \u2014 ");

        /// <summary>
        /// The first <paramref name="length"/> characters of the text, or all of a shorter text.
        /// </summary>
        public static string Truncate(this string value, int length) => value == null || value.Length <= length ? value : value.Substring(0, length);

        /// <summary>
        /// The text with every occurrence of each given string removed, e.g. markup tags.
        /// </summary>
        public static string RemoveStrings(this string value, string[] strings)
        {
            foreach (var s in strings)
            {
                value = value?.Replace(s, string.Empty);
            }

            return value;
        }
    }
}
