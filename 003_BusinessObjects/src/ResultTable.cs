using System;
using System.Linq;

namespace BusinessObjects
{
    /// <summary>
    /// One Object for One Age Group Row to Display in Uncertainty Table
    /// </summary>
    public class ResultTable
    {
        /// <summary>
        /// One Row for Each Age Group: Adult Conventional, 6-17 Year-Old DermalPlus,
        /// and 6-17 Year-Old All Default Postfixes: Conventional or DermalPlus
        /// </summary>
        /// <remarks>
        /// AgeGroupName is Due to a Unique Name in the Table; When Defined, Another AgeGroup
        /// with the Same Name Can Be Uploaded
        /// </remarks>
        public string AgeGroupName { get; set; }

        /// <summary>
        /// Calculated Inhalation Exposure (mg/m3)
        /// </summary>
        public double? AvgInhalationConcentration { get; set; }

        /// <summary>
        /// Calculated Inhalation Exposure (ppb by Volume)
        /// </summary>
        public double? AvgInhalationConcentrationPpb { get; set; }

        /// <summary>
        /// Calculated Inhalation Dose (mg/kg-day)
        /// </summary>
        public double? AvgInhalationDose { get; set; }

        /// <summary>
        /// Calculated Dermal Dose (mg/kg-day)
        /// </summary>
        public double? AvgDermalDose { get; set; }

        /// <summary>
        /// Calculated from Inhalation + Dermal Doses
        /// </summary>
        public double? AvgInhalationDermalPlusDose { get; set; }

        /// <summary>
        /// (m2)>>> 0.319 for Chlorine SF=0.47 and OF=1.47; From Objects.csv                
        /// </summary>
        public double TotalBodySurfaceArea { get; set; }

        /// <summary>
        /// (Kg)>>> 25.537 - 30.831
        /// </summary>
        public double BodyWeight { get; set; }

        /// <summary>
        /// (m3/day); #<<< Lookup Based On Age Group Index
        /// </summary>
        public double DailyBreathingRate { get; set; }

        /// <summary>
        /// Breathing Rate While Dermal Exposure Occurs
        /// </summary>
        public double ShowerBathroomBreathingRate { get; set; }

        /// <summary>
        /// Hand 2 Head WB = 0.0841 m2
        /// </summary>
        public double HandSurfaceArea { get; set; }        
    }
}
