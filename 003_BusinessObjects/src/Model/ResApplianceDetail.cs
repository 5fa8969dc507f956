using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    /// <summary>
    /// Appliance flow rates, volumes and durations for one residential scenario type, kept as
    /// decimals.
    /// </summary>
    public class ResApplianceDetail : BaseEntity
    {
        [Key]
        public int ApplianceDetailId { get; set; }

        public string ScenarioType { get; set; }

        public decimal FlowRateShower { get; set; }

        public decimal FlowRateBathsink { get; set; }

        public decimal FlowRateKitchsink { get; set; }

        public decimal VolClothwash { get; set; }

        public decimal VolDishwash { get; set; }

        public decimal VolBathtub { get; set; }

        public decimal VolToiletFlush { get; set; }

        public decimal VolUtilitySink { get; set; }

        public decimal DurationBathsink { get; set; }

        public decimal DurationKitchsink { get; set; }

        public decimal DurationClothwash { get; set; }

        public decimal DurationDishwash { get; set; }

        public decimal FanExhaustRate { get; set; }

        /// <summary>
        /// This is a whole-number daily cap on kitchen sink uses, unlike the decimal rates and
        /// volumes around it.
        /// </summary>
        public int MaxKitchenSinkUsesPerDay { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }
    }
}
