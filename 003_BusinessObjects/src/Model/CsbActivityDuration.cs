using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    /// <summary>
    /// Shower, Toilet & Bathroom Sink Duration Objects
    /// </summary>
    public class CsbActivityDuration : BaseEntity
    {
        /// <summary>
        /// Sequential ID of Row
        /// </summary>
        [Key]
        public int ActivityDurationID { get; set; }

        /// <summary>
        /// Mean of Shower Duration from Survey Distribution
        /// </summary>
        public decimal ShowerDurationMean { get; set; }

        /// <summary>
        /// Standard Deviation of Shower Duration from Survey Distribution
        /// </summary>
        public decimal ShowerDurationStandardDeviation { get; set; }

        /// <summary>
        /// Average Time in Bathroom Before Shower
        /// </summary>
        public int AverageTimeBeforeShower { get; set; }

        /// <summary>
        /// Average Time in Bathroom After Shower
        /// </summary>
        public int AverageTimeAfterShower { get; set; }

        /// <summary>
        /// Average Time of Bathroom-Only Visit
        /// </summary>
        public int AverageTimeBathroomOnlyVisit { get; set; }

        /// <summary>
        /// Mean of Bathroom Sink Duration from Survey Distribution
        /// </summary>
        public decimal BathroomSinkDurationMean { get; set; }

        /// <summary>
        /// Standard Deviation of Bathroom Sink Duration from Survey Distribution
        /// </summary>
        public decimal BathroomSinkDurationStandardDeviation { get; set; }

        /// <summary>
        /// Date/Time Row Created
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Date/Time Row Last Modified
        /// </summary>
        public DateTime? UpdatedDate { get; set; }
    }
}
