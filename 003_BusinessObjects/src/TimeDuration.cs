using System;

namespace BusinessObjects
{
    /// <summary>
    /// One Timed Use of a Facility or Appliance
    /// </summary>
    public class TimeDuration
    {
        /// <summary>
        /// Original of Sampled Duration Value (Has Decimal Points)
        /// </summary>
        public double SampledDuration { get; set; }

        /// <summary>
        /// Start Time of the Use
        /// </summary>
        public int StartTime { get; set; }

        /// <summary>
        /// Duration of the Use
        /// </summary>
        public int Duration { get; set; }

        /// <summary>
        /// End Time of the Use
        /// </summary>
        public int EndTime { get; set; }
    }
}
