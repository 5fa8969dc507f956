/*
 * Orders dot-separated version strings by comparing their parts as integers from left to right, so
 * "1.10" sorts after "1.9", unlike plain string order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Interface.Helpers
{
    public class RawApplicationVersionComparer : IComparer<string>
    {
        private int[] RawVersionComponents(string rawVersion) => rawVersion.Split('.').Select(component => RawVersionComponentValue(component)).ToArray();

        private int RawVersionComponentValue(string rawVersion)
        {
            // A part that isn't an integer, such as "beta" or an empty part, counts as 0, because
            // TryParse leaves result at 0 on failure.
            int.TryParse(rawVersion, out int result);

            return result;
        }

        /// <summary>
        /// componentIndex must be below the number of dot-separated parts, or the array access
        /// throws.
        /// </summary>
        public int GetRawVersionComponentValue(string rawVersion, int componentIndex) => RawVersionComponents(rawVersion)[componentIndex];

        public int Compare(string rawVersion1, string rawVersion2)
        {
            if (rawVersion1 == rawVersion2)
            {
                return 0;
            }

            int[] raw1Components = RawVersionComponents(rawVersion1);
            int[] raw2Components = RawVersionComponents(rawVersion2);

            for (int index = 0; index < Math.Max(raw1Components.Length, raw2Components.Length); ++index)
            {
                // Missing parts count as 0, so "1.2" equals "1.2.0", and "1.2" against "1.2.1"
                // returns -1 at index 2.
                int raw1Component = (raw1Components.Length <= index) ? 0 : raw1Components[index];
                int raw2Component = (raw2Components.Length <= index) ? 0 : raw2Components[index];

                if (raw1Component > raw2Component)
                {
                    return 1;
                }

                if (raw1Component < raw2Component)
                {
                    return -1;
                }
            }

            return 0;
        }
    }
}
