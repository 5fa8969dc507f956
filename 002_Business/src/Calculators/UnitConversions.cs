/*
 * Static conversions that bring water and air concentrations to µg/L, with
 * GetConcentrationInMicrogramPerLiter choosing the conversion from a unit string. Air ppm, ppb and
 * ppt values use a molecular weight and 24.45, the molar volume in liters of an ideal gas at 25 °C
 * and 1 atm.
 */
using System;

namespace Business.Calculators
{
    public static class UnitConversions
    {
        public static double ConvertUGM3ToPpb(double valInUgm3, double mwt)
        {
            return (valInUgm3 * 24.450) / mwt;
        }

        public static double ConvertNanogramPerLiterToMicrogramPerLiter(double valInNgL)
        {
            return valInNgL / 1000;
        }

        public static double ConvertMilligramPerLiterToMicrogramPerLiter(double valInMgL)
        {
            return valInMgL * 1000;
        }

        /// <summary>
        /// Water ppt is treated as ng/L and water ppm as mg/L, so each scales by 1000.
        /// </summary>
        public static double ConvertPptToMicrogramPerLiter(double valInPpt)
        {
            return valInPpt / 1000;
        }

        public static double ConvertPpmToMicrogramPerLiter(double valInPpm)
        {
            return valInPpm * 1000;
        }

        /// <summary>
        /// One cubic meter is 1000 L, so this divides by 1000 for the mass and by another 1000 for
        /// the volume.
        /// </summary>
        public static double ConvertNGM3ToMicrogramPerLiter(double valInNgm3)
        {
            return valInNgm3 / 1000000;
        }

        public static double ConvertUGM3ToMicrogramPerLiter(double valInUgm3)
        {
            return valInUgm3 / 1000;
        }

        /// <summary>
        /// mg/m³ and µg/L are numerically equal, because the two factors of 1000 cancel.
        /// </summary>
        public static double ConvertMGM3ToMicrogramPerLiter(double valInMgm3)
        {
            return valInMgm3 / 1;
        }

        public static double ConvertUGM3ToMilligramPerMeterCube(double valInUgm3)
        {
            return valInUgm3 / 1000;
        }

        /// <summary>
        /// ppb times the molecular weight over 24.45 gives µg/m³; for example, 10 ppb at 78 g/mol
        /// is about 31.9 µg/m³, or 0.0319 µg/L.
        /// </summary>
        public static double ConvertPpbToMicrogramPerLiter(double valInPpb, double mwt)
        {
            var convertedValue = (valInPpb * mwt) / 24.45;
            return ConvertUGM3ToMicrogramPerLiter(convertedValue);
        }

        public static double ConvertPpmToMicrogramPerLiter(double valInPpm, double mwt)
        {
            var convertedValue = (valInPpm * mwt) / 24.45;
            return ConvertMGM3ToMicrogramPerLiter(convertedValue);
        }

        /// <summary>
        /// Air ppt is first scaled to ppb and then follows the ppb path.
        /// </summary>
        public static double ConvertPptToMicrogramPerLiter(double valInPpt, double mwt)
        {
            var convertedValue = valInPpt / 1000;
            return ConvertPpbToMicrogramPerLiter(convertedValue, mwt);
        }

        public static double ConvertLiterPerDayToGalPerDay(double valInLDay)
        {
            return valInLDay / 3.78;
        }

        public static double GetConcentrationInMicrogramPerLiter(string unit, double val, bool isAir, double? mwt)
        {
            // Air ppm, ppb and ppt values all need a molecular weight.
            if (isAir && (unit == "ppm" || unit == "ppb" || unit == "ppt") && !mwt.HasValue)
                throw new Exception("Missing molecular weight. Unable to convert specified unit to ug/L");

            // Normalizing "m3" to "m³" lets either spelling match the cubic-meter cases.
            switch (ConvertDatabaseUnitsToDisplayUnits(unit))
            {
                case "ng/L":
                    return ConvertNanogramPerLiterToMicrogramPerLiter(val);
                case "mg/L":
                    return ConvertMilligramPerLiterToMicrogramPerLiter(val);
                case "ppt":
                    return isAir ? ConvertPptToMicrogramPerLiter(val, mwt.Value) : ConvertPptToMicrogramPerLiter(val);
                case "ppm":
                    return isAir ? ConvertPpmToMicrogramPerLiter(val, mwt.Value) : ConvertPpmToMicrogramPerLiter(val);
                case "ppb":
                    // Water ppb is treated as already being in µg/L.
                    return isAir ? ConvertPpbToMicrogramPerLiter(val, mwt.Value) : val;
                case "ng/m³":
                    return ConvertNGM3ToMicrogramPerLiter(val);
                case "µg/m³":
                    return ConvertUGM3ToMicrogramPerLiter(val);
                case "mg/m³":
                    return ConvertMGM3ToMicrogramPerLiter(val);
                // Unrecognized units, including µg/L itself, come back unchanged.
                default:
                    return val;
            }
        }

        public static string ConvertDatabaseUnitsToDisplayUnits(string units)
        {
            return units.Replace("m3", "m³");
        }

        public static string ConvertDisplayUnitsToDatabaseUnits(string units)
        {
            return units.Replace("m³", "m3");
        }
    }
}
