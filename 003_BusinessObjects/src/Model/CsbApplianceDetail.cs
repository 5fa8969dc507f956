using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    /// <summary>
    /// Appliance Flow Rates
    /// </summary>
    public class CsbApplianceDetail : BaseEntity
    {
        /// <summary>
        /// Sequential ID of Row
        /// </summary>
        [Key]
        public int ApplianceDetailId { get; set; }

        /// <summary>
        /// Shower Flow Rate (Liters/Minute)
        /// </summary>
        public decimal FlowRateShower { get; set; }

        /// <summary>
        /// Bathsink Flow Rate (Liters/Minute)
        /// </summary>
        public decimal FlowRateBathsink { get; set; }

        /// <summary>
        /// Volume of Water after One Toilet Flush (Liters)
        /// </summary>
        public decimal VolToiletFlush { get; set; }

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
