using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    /// <summary>
    /// Appliance Information for Time-Weighted Exposure Modeling
    /// </summary>
    public class ApplianceTimes : BaseEntity
    {
        /// <summary>
        /// Start Time of Appliance Use (Time Steps Since Midnight)
        /// </summary>
        public int ApplianceStartTime { get; set; }

        /// <summary>
        /// "ClothesWasher," "Bathsink," "KitchenSink," "Shower,"
        /// "Dishwasher," "Bathtub," "Toilet
        /// </summary>
        public string ApplianceType { get; set; }

        /// <summary>
        /// Appliance Use Duration (Minutes)
        /// </summary>
        public double? ApplianceDuration { get; set; }

        /// <summary>
        /// null if Appliance Is In a Main Building Room
        /// # of Time Steps in Exposure Site Pairs if ApplianceStartTime Is In a Bathroom; 
        /// a Bathroom Stay Begins Preceding ApplianceStartTime, Follows ApplianceStartTime (Bath, Shower, or Toilet), or Is Between ApplianceStartTime and the Next Appliance Start Time (Bathsink).
        /// </summary>
        public int? BathroomStay { get; set; }

        /// <summary>
        /// Person ID
        /// </summary>
        public int? PersonID { get; set; }
    }
}
