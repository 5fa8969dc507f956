/*
 * Maps per-time-step compartment labels to numeric indices and converts between 12-hour clock
 * strings and minutes since midnight. The two time conversions are inverses: the "True"/"False" AM
 * flag produced by ConvertMinutesToTimeString is the same form that ConvertTimeStringToMinutes
 * parses back.
 */
namespace Business.Calculators
{
    using System;

    public static class CalculationHelpers
    {
        /// <summary>
        /// Reads only the label at position timeStep. Any label outside the six listed gives -1,
        /// and a timeStep outside the array throws IndexOutOfRangeException.
        /// </summary>
        public static int GetCompartmentIndex(string[] compartmentArray, int timeStep)
        {
            int compartment = -1;

            switch (compartmentArray[timeStep])
            {
                case "SHOWER1":
                    compartment = 0;
                    break;
                case "BATHROOM1":
                    compartment = 1;
                    break;
                case "MAINHOUSE":
                    compartment = 2;
                    break;
                case "OUTSIDE":
                    compartment = 3;
                    break;
                case "SHOWER2":
                    compartment = 4;
                    break;
                case "BATHROOM2":
                    compartment = 5;
                    break;
            }

            return compartment;
        }

        public static int ConvertTimeStringToMinutes(string hourString, string minuteString, string isAmString = "True")
        {
            int hours = (int)Convert.ChangeType(hourString, typeof(int));
            int minutes = (int)Convert.ChangeType(minuteString, typeof(int));
            // Convert.ChangeType to bool accepts "True"/"False" in any letter case and throws
            // FormatException on other text.
            bool isAm = (bool)Convert.ChangeType(isAmString, typeof(bool));

            // Hour 12 is folded to 0 before the PM offset, so "12","05",AM gives 5 and
            // "12","05",PM gives 5 + 720 = 725.
            int timeInMinutes = ((hours == 12 ? 0 : hours) * 60) + minutes;
            timeInMinutes = isAm ? timeInMinutes : timeInMinutes + 720;

            return timeInMinutes;
        }

        public static int ConvertTimeStringToMinutes(string hourString, string minuteString, bool isAm)
        {
            // Turns the bool into the string form so both overloads share one parsing path.
            return ConvertTimeStringToMinutes(hourString, minuteString, isAm ? "True" : "False");
        }

        public static string[] ConvertMinutesToTimeString(int timeInMinutes)
        {
            string[] timeString = new string[3]; // hours, minutes, isAM
            // For example, 725 gives hour 12, minutes "05" and AM flag "False", which round-trips
            // to 725.
            int hour = (int)Math.Floor(((double)timeInMinutes) / 60);
            // Midnight hour 0 and noon hour 12 both display as "12".
            if (hour == 0 || hour == 12)
            {
                timeString[0] = "12";
            }
            else if (hour > 11)
            {
                timeString[0] = (hour - 12).ToString();
            }
            else
            {
                timeString[0] = hour.ToString();
            }

            if (timeString[0].Length == 1)
            {
                timeString[0] = "0" + timeString[0];
            }

            timeString[1] = (timeInMinutes % 60).ToString();

            if (timeString[1].Length == 1)
            {
                timeString[1] = "0" + timeString[1];
            }

            // The flag is written with bool.ToString, giving "True" or "False", which
            // ConvertTimeStringToMinutes accepts directly.
            if (timeInMinutes < 720)
            {
                timeString[2] = true.ToString();
            }
            else
            {
                timeString[2] = false.ToString();
            }

            return timeString;
        }
    }
}
