using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    /// <summary>
    /// Appliance flow rates, volumes and durations for one residential scenario type, kept as
    /// doubles.
    /// </summary>
    public class ResApplianceDetail : BaseEntity
    {
        [Key]
        public int ApplianceDetailId { get; set; }

        public string ScenarioType { get; set; }

        public double FlowRateShower { get; set; }

        public double FlowRateBathsink { get; set; }

        public double FlowRateKitchsink { get; set; }

        public double VolClothwash { get; set; }

        public double VolDishwash { get; set; }

        public double VolBathtub { get; set; }

        public double VolToiletFlush { get; set; }

        public double VolUtilitySink { get; set; }

        public double DurationBathsink { get; set; }

        public double DurationKitchsink { get; set; }

        public double DurationClothwash { get; set; }

        public double DurationDishwash { get; set; }

        public double FanExhaustRate { get; set; }

        /// <summary>
        /// This is a whole-number daily cap on kitchen sink uses, unlike the rates and
        /// volumes around it.
        /// </summary>
        public int MaxKitchenSinkUsesPerDay { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }
    }
}
