using System.Globalization;

namespace Core
{
    public static class IntExtensions
    {
        /// <summary>
        /// A whole number with group separators, e.g. "1,000".
        /// </summary>
        public static string DisplayFormattedNumber(this int value) => value.ToString("N0", CultureInfo.CurrentCulture);

        /// <summary>
        /// The ordinal of the number, e.g. 1 gives "1st", 12 gives "12th" and 95 gives "95th";
        /// without the number only the suffix ("st", "th").
        /// </summary>
        public static string ToOrdinal(this int value, bool includeNumber)
        {
            string suffix;
            switch (value % 100)
            {
                case 11:
                case 12:
                case 13:
                    suffix = "th";
                    break;
                default:
                    switch (value % 10)
                    {
                        case 1:
                            suffix = "st";
                            break;
                        case 2:
                            suffix = "nd";
                            break;
                        case 3:
                            suffix = "rd";
                            break;
                        default:
                            suffix = "th";
                            break;
                    }
                    break;
            }

            return includeNumber ? value + suffix : suffix;
        }

        /// <summary>
        /// Minutes after midnight as a 24-hour clock time, e.g. 450 gives "07:30".
        /// </summary>
        public static string ToTime(this int minutes) => $"{minutes / 60:00}:{minutes % 60:00}";
    }
}
