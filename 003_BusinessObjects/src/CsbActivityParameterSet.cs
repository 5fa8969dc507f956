using Accord.Statistics.Distributions.Univariate;
using System.Collections.Generic;

namespace BusinessObjects
{
    /// <summary>
    /// One Collection of Activity Parameters for all Persons Visiting a Facility
    /// Plus Frequency Distribution Grids for Facility Operating Window
    /// </summary>
    public class CsbActivityParameterSet
    {
        /// <summary>
        /// Number of People in the Parameter Set
        /// </summary>
        public int NoOfPersons { get; set; }

        /// <summary>
        /// Arrival Times (Minutes Since Midnight)
        /// </summary>
        /// <remarks>
        /// Periods w/ Different Arrival Rates: Facility Opening Time to Awake Time,
        /// Awake Time to Morning Peak End Time, Morning Peak End Time to Evening Peak Start Time,
        /// Evening Peak Start Time to Asleep Time, and Asleep Time to Facility Close Time
        /// </remarks>
        /// 
        public List<int> ArrivalTimes { get; set; }

        /// <summary>
        /// Time Each Person Will Be in Main Building (Minutes)
        /// </summary>
        public int[] PersonTimeStepsInBuilding { get; set; }

        /// <summary>
        /// Is Person Arrival a Shower or Bath? (Instead of Bathroom-Only)
        /// </summary>
        public List<bool> IsShowerArrival { get; set; }

        /// <summary>
        /// Activity Pattern for One Person
        /// </summary>
        public List<CsbPersonActivityPattern> PersonActivityPatterns { get; set; }

        /// <summary>
        /// Values = List of TimeInterval Floats ("12.1234") and Integers (Time Intervals)
        /// </summary>
        public Dictionary<int, List<TimeDuration>> FacilityUses { get; set; }

        /// <summary>
        /// Values = List of TimeInterval Floats ("12.1234") and Integers (Time Intervals)
        /// </summary>
        public Dictionary<int, List<TimeDuration>> ShowerApplianceUses { get; set; }

        /// <summary>
        /// Values = List of TimeInterval Floats ("12.1234") and Integers (Time Intervals)
        /// </summary>
        public Dictionary<int, List<TimeDuration>> BathroomSinkApplianceUses { get; set; }

        /// <summary>
        /// Values = List of TimeInterval Floats ("12.1234") and Integers (Time Intervals)
        /// </summary>
        public Dictionary<int, List<TimeDuration>> ToiletApplianceUses { get; set; }

        /// <summary>
        /// Distributions of Monte Carlo Input Parameters
        /// </summary>
        public Dictionary<string, MonteCarloParameters> MonteCarloDistributions { get; set; }

        /// <summary>
        /// ID of Person Whose Exposure Should Be Returned by Iteration
        /// </summary>
        public int TargetPersonID { get; set; }

        /// <summary>
        /// If Target Person ID Specified, Pattern for That Person Only; Otherwise, all Persons
        /// </summary>
        public List<CsbPersonActivityPattern> TargetPersonActivityPatterns { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public CsbActivityParameterSet()
        {
            // The lists and dictionaries are created empty here so callers can Add without a null
            // check. PersonTimeStepsInBuilding and TargetPersonActivityPatterns are not created
            // here and stay null until assigned.
            ArrivalTimes = new List<int>();
            IsShowerArrival = new List<bool>();
            PersonActivityPatterns = new List<CsbPersonActivityPattern>();
            // Keyed by parameter name. A second Add with the same name throws, so callers that
            // resample should overwrite by indexer.
            MonteCarloDistributions = new Dictionary<string, MonteCarloParameters>();
            // The four use dictionaries start empty. Each key maps to a list of TimeDuration, and
            // a caller must create that list before adding the first use under a new key.
            FacilityUses = new Dictionary<int, List<TimeDuration>>();
            ShowerApplianceUses = new Dictionary<int, List<TimeDuration>>();
            BathroomSinkApplianceUses = new Dictionary<int, List<TimeDuration>>();
            ToiletApplianceUses = new Dictionary<int, List<TimeDuration>>();
        }
    }
}
