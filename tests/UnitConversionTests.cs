/*
 * Checks that GetConcentrationInMicrogramPerLiter converts fixed water and air values to µg/L, and
 * that it refuses air ppb without a molecular weight.
 */
using Business.Calculators;
using Xunit;

namespace Tests
{
    public class UnitConversionTests
    {
        /// <summary>
        /// Compared to five decimals. For example, 5000 ng/L gives 5, and air at 31.9 µg/m3 gives
        /// 0.0319 because a cubic metre holds 1000 litres.
        /// </summary>
        [Theory]
        [InlineData("ng/L", 5000, false, null, 5)]
        [InlineData("mg/L", 0.5, false, null, 500)]
        [InlineData("ppb", 7, false, null, 7)]
        [InlineData("µg/m3", 31.9, true, null, 0.0319)]
        [InlineData("ppb", 10, true, 78.11, 0.031946)]
        [InlineData("ppt", 10000, true, 78.11, 0.031946)]
        public void ConcentrationsAreBroughtToMicrogramsPerLiter(string unit, double value, bool isAir, double? molecularWeight, double expected)
        {
            Assert.Equal(expected, UnitConversions.GetConcentrationInMicrogramPerLiter(unit, value, isAir, molecularWeight), 5);
        }

        [Fact]
        public void AirPpbWithoutMolecularWeightIsRefused()
        {
            // ThrowsAny accepts any exception type, including derived ones.
            Assert.ThrowsAny<System.Exception>(() => UnitConversions.GetConcentrationInMicrogramPerLiter("ppb", 1, true, null));
        }
    }
}
