using System;
using System.Linq;

namespace BusinessObjects
{
    /// <summary>
    /// One Object for One Row to Display in Exposure Table
    /// </summary>
    public class ResultTableExposure
    {
        /// <summary>
        /// One Object Created for Each Location in MainMicroenvironmentModel
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// Length of Time in Location in Each Iteration
        /// </summary>
        public double ExposureTime { get; set; }

        /// <summary>
        /// Calculated Daily Average Exposure from Sources in Location in Each Iteration
        /// </summary>
        public double AvgExposure { get; set; }

        /// <summary>
        /// Calculated Daily Average Exposure from Sources in Location in Each Iteration
        /// </summary>
        public double AvgExposurePpb { get; set; }

        /// <summary>
        /// Calculated Daily Average Exposure from Sources in Location in Each Iteration
        /// </summary>
        public double? Percent { get; set; }
    }
}
