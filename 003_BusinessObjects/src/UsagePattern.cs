namespace BusinessObjects
{
    /// <summary>
    /// Indiviudual Row of Information about a Usage Pattern
    /// </summary>
    public class UsagePattern
    {
        /// <summary>
        /// Parameterless constructor; all times and rates start at 0.
        /// </summary>
        public UsagePattern() { }

        /// <summary>
        /// Copy constructor covering all four fields. Every field is a value type, so the copy is
        /// fully independent of the source. Throws NullReferenceException if the argument is null.
        /// </summary>
        public UsagePattern(UsagePattern usagePatternTimePeriod)
        {
            StartTime = usagePatternTimePeriod.StartTime;
            EndTime = usagePatternTimePeriod.EndTime;
            StartArrivalRate = usagePatternTimePeriod.StartArrivalRate;
            EndArrivalRate = usagePatternTimePeriod.EndArrivalRate;
        }

        /// <summary>
        /// Start Time in Minutes Since Midnight
        /// </summary>
        public int StartTime { get; set; }

        /// <summary>
        /// End Time in Minutes Since Midnight
        /// </summary>
        public int EndTime { get; set; }

        /// <summary>
        /// Facility Arrival Rate Per Hour (Integer Part of NoOfArrivalsIn360Minutes)
        /// </summary>
        public double StartArrivalRate { get; set; }

        /// <summary>
        /// Facility Arrival Rate Per Hour (In Awake Periods, Same as StartArrivalRate)
        /// </summary>
        public double EndArrivalRate { get; set; }
    }
}
