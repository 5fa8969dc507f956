using System;

namespace BusinessObjects
{
    /// <summary>
    /// A Building Visit Made Up Of a Bathroom Stay Before a Shower or Bath,
    /// the Shower or Bath Itself, a Bathroom Stay After the Shower or Bath,
    /// and Possibly a Bathroom-Only Visit Without a Shower or Bath
    /// </summary>
    public class CsbPersonActivityPattern
    {
        /// <summary>
        /// ID of person in arrival pattern
        /// </summary>
        public int PersonID { get; set; }

        /// <summary>
        /// ID of facility arrival for person
        /// </summary>
        public int ArrivalID { get; set; }

        /// <summary>
        /// True if Activity Pattern Was Generated Successfully
        /// </summary>
        public bool PatternGeneratedSuccessfully { get; set; }

        /// <summary>
        /// True if the person took a shower
        /// False if Person is only using the Bathroom
        /// </summary>
        public bool HasShower { get; set; }

        /// <summary>
        /// Time Person Arrives at Facility (Minutes Since Midnight)
        /// </summary>
        public int FacilityArrivalTime { get; set; }

        /// <summary>
        /// Minutes in Bathroom Before the Shower or Bath
        /// </summary>
        public int TimeInBathroomBeforeShower { get; set; }

        /// <summary>
        /// Duration of the Shower or Bath
        /// </summary>
        public int ShowerDuration { get; set; }

        /// <summary>
        /// Original of Sampled Shower Duration Value (Has Decimal Points)
        /// </summary>
        public double SampledShowerDuration { get; set; }

        /// <summary>
        /// Time Person Begins Shower or Bath (Minutes Since Midnight)
        /// </summary>
        public int ShowerStartTime { get; set; }

        /// <summary>
        /// Time in Locker Room After the Shower or Bath (Minutes Since Midnight)
        /// </summary>
        public int StartTimeInLockerRoomAfterShower { get; set; }

        /// <summary>
        /// Minutes in Bathroom After the Shower or Bath
        /// </summary>
        public int TimeInBathroomAfterShower { get; set; }

        /// <summary>
        /// Duration of Bathroom-Only Visit Without a Shower or Tub Bath
        /// </summary>
        public int BathroomOnlyVisitDuration { get; set; }

        /// <summary>
        /// Time Person Uses the Toilet After the Shower or Bath
        /// </summary>
        public int ToiletStartTime { get; set; }

        /// <summary>
        /// Duration of Toilet Use
        /// </summary>
        public int ToiletDuration { get; set; }

        /// <summary>
        /// Original of Sampled Toilet Duration Value (Has Decimal Points)
        /// </summary>
        public double SampledToiletDuration { get; set; }

        /// <summary>
        /// Time Person Uses the Bathroom Sink
        /// </summary>
        public int BathroomSinkStartTime { get; set; }

        /// <summary>
        /// Duration of Bathroom Sink Use
        /// </summary>
        public int BathroomSinkDuration { get; set; }

        /// <summary>
        /// Original of Sampled Bathroom Sink Duration Value (Has Decimal Points)
        /// </summary>
        public double SampledBathroomSinkDuration
        { get; set; }

        /// <summary>
        /// Time Person Leaves the Building
        /// </summary>
        public int TimeInBuilding { get; set; }

        /// <summary>
        /// Time Person Leaves the Facility (Minutes Since Midnight)
        /// </summary>
        public int FacilityExitTime { get; set; }

        /// <summary>
        /// Reason Pattern Generation Failed
        /// </summary>
        public string ReasonForFailure { get; set; }         
    }
}
