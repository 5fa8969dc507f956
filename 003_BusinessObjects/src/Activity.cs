using System;

namespace BusinessObjects
{
    /// <summary>
    /// A Bathroom or Shower or Bath or Bathroom Sink or Toilet Appliance
    /// Assigned to an Activity Sequence During an Iteration
    /// </summary>
    public class Activity
    {
        /// <summary>
        /// Parameterless constructor; every string property starts null and StartTime starts at 0.
        /// </summary>
        public Activity() { }

        /// <summary>
        /// Copy constructor. All five properties are copied, and because they are strings and an
        /// int, changing the copy never alters the source. Throws NullReferenceException if
        /// activity is null.
        /// </summary>
        public Activity(Activity activity)
        {
            CompartmentType = activity.CompartmentType;
            StartTime = activity.StartTime;
            AveragingTimeCompartment = activity.AveragingTimeCompartment;
            // IsPersonBathing is a string, not a bool, so it is copied as text and compared as
            // text elsewhere.
            IsPersonBathing = activity.IsPersonBathing;
            ActivityType = activity.ActivityType;
        }

        /// <summary>
        /// Type of Compartment Occupied
        /// </summary>
        public string CompartmentType { get; set; }

        /// <summary>
        /// Total Minutes Since Midnight
        /// </summary>
        public int StartTime { get; set; }

        /// <summary>
        /// Averaging Time Compartment Occupied
        /// </summary>
        public string AveragingTimeCompartment { get; set; }

        /// <summary>
        /// True if the Person Is Taking a Shower or Tub Bath
        /// </summary>
        public string IsPersonBathing { get; set; }

        /// <summary>
        /// Shower, Tub Bath, Bathroom Sink, or Toilet Use
        /// </summary>
        public string ActivityType { get; set; }
    }
}
