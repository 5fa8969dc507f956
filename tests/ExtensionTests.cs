/*
 * Checks the number, text and time helpers used by reports and inputs, and the way
 * GlobalSettings.CleanSettings empties report collections. The expected strings, such as "1,000",
 * rely on the invariant culture the constructor sets.
 */
using System.Collections.Generic;
using System.Globalization;
using Business.Calculators;
using Core;
using Xunit;

namespace Tests
{
    public class ExtensionTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every test. The comma
        /// grouping and the dot decimal point in the expected texts rest on it.
        /// </summary>
        public ExtensionTests()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// A value equal to the bound passes only when inclusive is true. Text that is not a
        /// number, including the empty string, never passes.
        /// </summary>
        [Theory]
        [InlineData("0", 0, false, false)]
        [InlineData("0", 0, true, true)]
        [InlineData("0.5", 0, false, true)]
        [InlineData("-1", 0, true, false)]
        [InlineData("abc", 0, true, false)]
        [InlineData("", 0, true, false)]
        public void LowerBoundsAreExclusiveUnlessAsked(string text, double bound, bool inclusive, bool expected)
        {
            Assert.Equal(expected, text.IsAboveLowerBound(bound, inclusive));
        }

        /// <summary>
        /// At the bound, 1 passes only when inclusive is true, while 23.9 is below an exclusive 24.
        /// </summary>
        [Theory]
        [InlineData("1", 1, true, true)]
        [InlineData("1", 1, false, false)]
        [InlineData("24", 24, false, false)]
        [InlineData("23.9", 24, false, true)]
        public void UpperBoundsAreExclusiveUnlessAsked(string text, double bound, bool inclusive, bool expected)
        {
            Assert.Equal(expected, text.IsBelowUpperBound(bound, inclusive));
        }

        /// <summary>
        /// Three significant digits are kept, with trailing zeros padded: 0.01 becomes 0.0100 and
        /// 2.5 becomes 2.50. 99.96 rounds up to 100, and 1000 shows a thousands separator.
        /// </summary>
        [Theory]
        [InlineData(0.01, "0.0100")]
        [InlineData(88.2906, "88.3")]
        [InlineData(2.5, "2.50")]
        [InlineData(75, "75")]
        [InlineData(99.96, "100")]
        [InlineData(1000, "1,000")]
        [InlineData(0.000123456, "0.000123")]
        public void ReportNumbersShowThreeSignificantDigits(double value, string expected)
        {
            Assert.Equal(expected, value.DisplayFormattedNumber());
        }

        /// <summary>
        /// Rounds to the given decimals and drops trailing zeros, so 30 stays 30 and 13.5305
        /// becomes 13.531.
        /// </summary>
        [Theory]
        [InlineData(22.6534375, 4, "22.6534")]
        [InlineData(30, 4, "30")]
        [InlineData(13.5305, 3, "13.531")]
        public void RoundedStringsKeepTheGivenDecimalsWithoutTrailingZeros(double value, int decimals, string expected)
        {
            Assert.Equal(expected, value.ToRoundedString(decimals));
        }

        [Fact]
        public void OtherNumberTextsFollowTheirRules()
        {
            // A null value shows as an empty string.
            Assert.Equal(string.Empty, ((double?)null).DisplayFormattedNumber());
            Assert.Equal("0.313", 0.31303.ToDecimalStringOrScientificNotation(3));
            // Small values switch to scientific notation with three significant digits.
            Assert.Equal("1.23E-5", 0.0000123456.ToDecimalStringOrScientificNotation(3));
            // 0.1 + 0.2 is slightly above 0.3 in binary, yet the export value is exactly 0.3.
            // 1.0E+99 passes through unchanged.
            Assert.Equal(0.3, (0.1 + 0.2).ToPhastExportValue());
            Assert.Equal(1.0E+99, 1.0E+99.ToPhastExportValue());
            // 11, 12 and 13 take "th" even though they end in 1, 2 and 3.
            Assert.Equal(new[] { "1st", "2nd", "3rd", "11th", "12th", "13th", "21st", "95th" }, System.Array.ConvertAll(new[] { 1, 2, 3, 11, 12, 13, 21, 95 }, x => x.ToOrdinal(true)));
            // 450 minutes is 7 hours 30 minutes, and the reverse conversion gives 450 again.
            Assert.Equal("07:30", 450.ToTime());
            Assert.Equal(450, CalculationHelpers.ConvertTimeStringToMinutes("7", "30"));
        }

        [Fact]
        public void CleaningHandsEveryReportOverAndForgetsTheChosenSets()
        {
            var cleaned = new List<object>();
            // The null entry shows that only non-null reports reach the callback.
            GlobalSettings.DefaultReports = new object[] { "default 1", null };
            GlobalSettings.CurrentReports = new object[] { "current 1" };
            // ReportImage keys match by value: a second instance with the same fields finds the
            // entry.
            GlobalSettings.CurrentChartImages.TryAdd(new ReportImage { ScenarioId = 3, IsFanOn = true, ImageNumber = 1 }, "chart.png");

            Assert.True(GlobalSettings.CurrentChartImages.ContainsKey(new ReportImage { ScenarioId = 3, IsFanOn = true, ImageNumber = 1 }));

            // The first flag cleans only the default reports, leaving the current reports and
            // chart images in place.
            GlobalSettings.CleanSettings(true, false, false, cleaned.Add);

            Assert.Equal(new object[] { "default 1" }, cleaned);
            Assert.Empty(GlobalSettings.DefaultReports);
            Assert.Single(GlobalSettings.CurrentReports);
            Assert.Single(GlobalSettings.CurrentChartImages);

            // The other two flags clear the current reports and the chart images. The callback
            // list then holds both reports in cleaning order.
            GlobalSettings.CleanSettings(false, true, true, cleaned.Add);

            Assert.Equal(new object[] { "default 1", "current 1" }, cleaned);
            Assert.Empty(GlobalSettings.CurrentReports);
            Assert.Empty(GlobalSettings.CurrentChartImages);
        }
    }
}
