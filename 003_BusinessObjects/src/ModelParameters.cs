using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using BusinessObjects.Model;
namespace BusinessObjects
{
    /// <summary>
    /// Scenario input and result holder shared across the whole run. Only Calculations and
    /// MonteCarloCalculations are created at construction; every other collection is null until
    /// assigned. The ConcurrentDictionary and ConcurrentBag members accept adds from parallel
    /// iterations. The plain Dictionary and List members have no such guarantee, so they must not
    /// be written from several threads at once.
    /// </summary>
    public class ModelParameters
    {
        #region STATE PARAMETERS

        /// <summary>
        /// State/Territory/Island Where the Facility is Located
        /// </summary>
        public string StateName { get; set; }

        /// <summary>
        /// Chemical Name/Synonym
        /// </summary>
        public string ContaminantName { get; set; }

        /// <summary>
        /// Flag to Indicate State Has a Custom Chemical
        /// </summary>
        public bool CustomContaminant { get; set; }

        /// <summary>
        /// Chemical Concentration in Tap Water (ug/L)
        /// </summary>
        public double ConcentrationInWater { get; set; }

        /// <summary>
        /// Chemical Concentration Outdoor Air Concentration (ug/m3)
        /// </summary>
        /// <remarks>
        /// Both an Air Concentration and Concentration in Shower Water Are Assigned to
        /// Each Location
        /// </remarks>        
        public double ConcentrationInAir { get; set; }

        /// <summary>
        /// Chemical Concentration Outdoor Air Concentration (ug/m3)
        /// </summary>
        /// <remarks>
        /// Both an Air Concentration and Concentration in Shower Water Are Assigned to
        /// Each Location
        /// </remarks>        
        public double ConcentrationInMainBuilding { get; set; }

        /// <summary>
        /// Molecular Weight (g/mol)
        /// </summary>
        public double MolecularWeight { get; set; }

        /// <summary>
        /// Non Halogenated VOC or Halogenated VOC
        /// </summary>
        public string ChemicalType { get; set; }
        #endregion

        #region MODELING PARAMETERS

        /// <summary>
        /// Number of Time Steps in One Minute
        /// </summary>
        public double TimeStepsPerMinute { get; set; }

        /// <summary>
        /// Duration of Time Step (Decimal for Number of Time Steps Per Minute)
        /// </summary>
        public double TimeStep { get; set; }

        /// <summary>
        /// Total Number of Time Steps Model will Run
        /// </summary>
        public int NumberOfTimeSteps { get; set; }

        /// <summary>
        /// Fractional Volatilization Release of Chemical From Each Source Mechanism
        /// </summary>
        public Dictionary<string, double> FractionalReleases { get; set; }
        
        /// <summary>
        /// Henry's Law Constant at the Water Temperature
        /// </summary>
        public double HenrysLawConstant { get; set; }

        /// <summary>
        /// Default Assumptions or Calculated Availability of Each Chemical Source Appliances
        /// </summary>
        public Dictionary<string, double>
            ApplianceParameters { get; set; }

        /// <summary>
        /// Default Assumptions or Calculated Availability of Each Chemical Source Appliances
        /// </summary>
        public Dictionary<string, double> Volumes
            { get; set; }

        /// <summary>
        /// Default Assumptions or Calculated Availability of Each Chemical Source Appliances
        /// </summary>
        public Dictionary<string, double> ResidenceTimes
            { get; set; }

        /// <summary>
        /// Flag to Indicate if Door Is Closed (True=Closed; False=Open or No Door in the Model
        /// </summary>
        public bool IsDoorClosed { get; set; }

        /// <summary>
        /// Flag to Indicate if Exhaust Fan Is On (True=On; False=Off or No Fan in the Model
        /// </summary>
        public bool IsFanOn { get; set; }

        /// <summary>
        /// Only the Costing Tab Is Enabled for User to Enter Price Per Gallon/Liter Data; Appliances 
        /// and Compartments Can be Altered. Chemicals Can Be Added by the User, But All Model Parameters 
        /// Based on the Chemical Volatility that Affects Concentrations, Exposures, and Doses Are Disabled.
        /// </summary>
        public bool ScenarioParametersOnly { get; set; }

        /// <summary>
        /// Number of Bathrooms in the Building
        /// </summary>
        /// <remarks>
        /// This Property Includes All Concentration-Sampled Bathrooms. It
        /// Also Includes Appliance and Fixture Availability for All Bathrooms in the Building
        /// </remarks>
        public int NumberOfBathrooms { get; set; }

        /// <summary>
        /// Number of Different Compartments in the Model
        /// </summary>
        public int NumberOfCompartments { get; set; }

        /// <summary>
        /// Number of Showers and Tub and Bathroom Fixtures and Toilets in the Facility
        /// </summary>
        public int NumberOfAppliances { get; set; }

        /// <summary>
        /// Number of Showers, Bathtubs, Bathroom Sinks, and Toilets
        /// </summary>
        public Dictionary<string, int> FacilityApplianceTypeCounts { get; set; }

        /// <summary>
        /// Maximum Number of Persons to Be Arriving to the Facility on Any Day
        /// </summary>
        public int FacilityMaxNumberOfPersons { get; set; }

        /// <summary>
        /// Number of Persons Matches the Number of Rows in the ActivityLists Array
        /// </summary>
        public int NoOfPersons { get; set; }

        /// <summary>
        /// Index for the One Person in NoOfPersons People Living in the Building
        /// Whose Exposure Results Should Be Returned
        /// </summary>
        public int TargetPersonID { get; set; }

        /// <summary>
        /// "Selected Person in Facility," "Most Highly Exposed Person in Facility, or
        /// "Most Highly Exposed Person in Each Iteration"
        /// </summary>
        public string UserSelectionForTargetPerson { get; set; }

        /// <summary>
        /// If CSB Shower/Toilet/Bathroom Sink Scenario Is Selected and No PersonID Is Selected,
        /// This Is the PersonID With the Greatest Inhalation Exposure for the Single Iteration
        /// (Monte Carlo Iteration Version Assigned to CSBActivityParameterSets). If PersonID Is
        /// Selected, the Update Method Resets the Index to That Person ID.
        /// </summary>
        public int MostHighlyExposedPersonID { get; set; }

        /// <summary>
        /// Total Number of Iterations over the Specified Long-Term Exposure Period.
        /// Included to Even Out Minimum and Maximum Concentrations over the Time Period(s).
        /// 0 if not Solving Initial Value Concentrations
        /// </summary>
        public int NumberOfIterationsToSolveInitialValueProblem { get; set; }

        /// <summary>
        /// "Inhalation Only," "Dermal Only," "Ingestion of Water Only," or "Ingestion of Water with Staggered Dishwasher Starts (One Hour Intervals)"
        /// </summary>
        public string ExposureRoutesAvailable { get; set; }

        #endregion

        #region OTHER COMPARTMENTS / APPLIANCES

        /// <summary>
        /// Initial Value of NumberOfClothesWasherUses is the User Input, Then It Is Set Equal
        /// to the Length of ClothesWasherStartTimes in CalculateModelInput_CommonWaterDeliverySite
        /// </summary>
        public int NumberOfClothesWasherUses { get; set; }

        /// <summary>
        /// Sorted List of Clothes Washer Start Times (Time Steps Since Midnight)
        /// </summary>
        public int[] ClothesWasherStartTimes { get; set; }

        /// <summary>
        ///  Initial Value of NumberDishwasherUses is the User Input, Then It Is Set Equal
        ///  to the Length of DishwasherStartTimes in CalculateModelInput_CommonWaterDeliverySite
        /// </summary>
        public int NumberOfDishwasherUses { get; set; }

        /// <summary>
        /// Sorted List of Dishwasher Start Times (Time Steps Since Midnight)
        /// </summary>
        public int[] DishwasherStartTimes { get; set; }

        /// <summary>
        /// Scaled Sampling Location for Common Water Delivery Sites
        /// </summary>
        public string ClothesWasherLocation { get; set; }

        /// <summary>
        /// Nehalem and Grayland
        /// </summary>
        public string BathTub1Location { get; set; }

        /// <summary>
        /// Empty for Nehalem; "Multiple Locations" for Grayland
        /// </summary>
        public string BathTub2Location { get; set; }

        /// <summary>
        /// Nehalem and Grayland
        /// </summary>
        public string ExhaustFan1Location { get; set; }

        /// <summary>
        /// Empty for Nehalem; "Multiple Locations" for Grayland
        /// </summary>        
        public string ExhaustFan2Location { get; set; }

        /// <summary>
        /// Breathing Rate (15th Percentile of Adult Male)
        /// </summary>
        public double BreathingRate { get; set; }

        /// <summary>
        /// 25th Percentile of Adult Male
        /// </summary>
        public double BodyWeight { get; set; }

        /// <summary>
        /// Appliance Use Information for Time-Weighted Exposure Modeling
        /// </summary>
        public List<ApplianceTimes> ApplianceUses { get; set; }

        /// <summary>
        /// Calculated Daily Average Exposure Concentration (mg/m3)
        /// </summary>
        public double TargetPersonAvgDailyExposureConcentration { get; set; }

        /// <summary>
        /// Input of User
        /// </summary>
        public int MaxKitchenSinkUsesPerDay { get; set; }

        /// <summary>
        /// Set in CalculateModelInput_CommonWaterDeliverySite Equal
        /// to MaxKitchenSinkUsesPerDay Divided by Number of Compartments
        /// In Building (SamplingLocation)
        /// </summary>
        public double[] MainHouseSinksWeightingMultiplier { get; set; }

        /// <summary>
        /// Not a Database Field; Calculation Field Assigned with ParameterTarget.TargetAveragedPpb
        /// </summary>
        public double TargetPersonAvgDailyExposureConcentrationPpb { get; set; }

        /// <summary>
        /// Instance of Dermal Uptake Parameters Each Time Step
        /// </summary>
        public DermalParameters DermalParameters { get; set; }

        /// <summary>
        /// Array of Observable Collections of Result Table Data Objects
        /// </summary>
        public ObservableCollection<ResultTable>[] ResultTables { get; set; }
        #endregion

        /// <summary>
        /// Dictionary of Dictionary of Collections of Result Table Data Objects
        /// First Dictionary Key = "Shower", "Toilet", "Bathroom Lavatory Hot" "Dishwashing," or "LaundryWashing"
        /// Second Dictionary Key = "OutdoorConcentration"/"AttenuationFactor"/"HotWaterHeatingConcentration"/
        /// "VaporExtrusion"/"AveragedDilution"
        /// </summary>
        public Dictionary<string, Dictionary<string, ResultTable>> MonteCarloResultTables { get; set; }

        /// <summary>
        /// Vapor-Liquid Partition Coefficient (ResScenario or CoEmmModel Uses Another Class)
        /// </summary>
        public ResScenario ResScenario { get; set; }

        /// <summary>
        /// Co-Encountered Microenvironment Model
        /// </summary>
        public CsbScenario CsbScenario { get; set; }

        /// <summary>
        /// Main Activities for Selected Person
        /// </summary>
        public List<Activity> TargetPersonActivityList { get; set; }

        /// <summary>
        /// Concatenated MainActivitiesText for Target Person
        /// </summary>
        public string TargetPersonMainActivitiesText { get; set; }

        /// <summary>
        /// Main Activities for All People
        /// </summary>
        public Dictionary<int, List<Activity>> ActivityListsForAllPeople { get; set; }

        /// <summary>
        /// Age Group Data (E.g., Height, Age, Body Weight)
        /// </summary>
        public List<AgeGroup> AgeGroups { get; set; }

        /// <summary>
        /// Dictionary with Cumulative and Percentile Exposure Values
        /// </summary>
        public SortedList<double,double> ExposureFactors { get; set; }

        /// <summary>
        /// True is Default Parameter State Selected (Enables PHAST File to Be Imported)
        /// </summary>
        public bool IsDefaultScenario { get; set; }

        /// <summary>
        /// True if Model Is in Shower and Bathroom Scenario (Shower and Tub Bath, Bathroom Sink, Toilet Uses)
        /// </summary>
        public bool IsCommunalShowerBathroomScenario { get; set; }

        /// <summary>
        /// True if Model Is in Shower and Bathroom Scenario and Located in Model Group A
        /// </summary>
        public bool IsResidentialPathway { get; set; }

        /// <summary>
        /// Estimation Parameters for Residential Scenario
        /// </summary>
        public ActivityListParameters ActivityListParameters { get; set; }

        /// <summary>
        /// Default Value is 60
        /// </summary>
        public int TimeBetweenConsecutiveShowersOrBaths { get; set; }

        /// <summary>
        /// Time Between the End of One Bathroom Visit and the Beginning of the Next Visit
        /// </summary>
        /// <remarks>
        /// Default Value is 240
        /// </remarks>        
        public int TimeBetweenAdditionalBathroomVisits { get; set; }

        /// <summary>
        /// Duration of a Regular Bathroom Stay (Time Spent in Bathroom Before Showering Includes Toileting
        /// and Bathroom Sink Use and Is Invariant in the Calculations. Time Spent After the Shower,
        /// Tub Bath, or Toilet Use Is Treated the Same.)
        /// </summary>
        /// <remarks>
        /// Default Value is 15 Minutes
        /// </remarks> 
        public int DurationOfRegularBathroomStay { get; set; }

        /// <summary>
        /// Duration of a Bathroom-Only Visit (A Bathroom Visit in Which There Is No Shower, Tub
        /// Bath, or Toilet Use).
        /// </summary>
        /// <remarks>
        /// Default Value is 8 Minutes
        /// </remarks>
        public int DurationOfFinalBathroomStay { get; set; }

        /// <summary>
        /// When All Showers and Bathroom-Only Are Done (Continue or End of Model)
        /// </summary>
        public int[] TimeWhenAllMorningShowersAndBathsAreComplete { get; set; }

        /// <summary>
        /// Time in Evening to Perform Evening-Only Showers or Baths
        /// </summary>
        public int[] TimeWhenAllEveningShowersAndBathsAreComplete { get; set; }

        /// <summary>
        /// Default Value Is 0.69267
        /// </summary>
        public int[] NumberOfActivitiesInArea1 { get; set; }

        /// <summary>
        /// Default Value Is 0.076255
        /// </summary>
        public int[] NumberOfActivitiesInArea2 { get; set; }

        /// <summary>
        /// Duration of Each Visit Exclusive of the Bathroom Stay at Its End
        /// </summary>
        public int[][] ActivityDuration { get; set; }

        /// <summary>
        /// Time Spent in Bathroom After a Shower or Tub Bath, or Bathroom Visit, or Toilet Use
        /// </summary>
        public int[][] TimeInBathroomAfterActivity { get; set; }

        /// <summary>
        /// Each Bathroom Visit, Matching the Duration
        /// </summary>
        public int[][] ActivityOrderArea1 { get; set; }

        /// <summary>
        /// Each Bathroom Visit, in the Facility Where There Are No Cooccurring Uses
        /// </summary>
        public int[][] ActivityOrderArea2 { get; set; }

        /// <summary>
        /// All Visits
        /// </summary>
        public int[][] ActivityStartTime { get; set; }

        /// <summary>
        /// Parent-Helper or Nonhelper
        /// </summary>
        public string[][] ActivityNotes { get; set; }

        /// <summary>
        /// End Result Is a Collection of 1-Minute Time Steps When Each Person Is Away
        /// </summary>
        public int[][] MinutesAreaIsOccupied { get; set; }

        /// <summary>
        /// End Result Is a Collection of 1-Minute Time Steps When Each Person Is Away
        /// </summary>
        public int[][] MinutesPersonIsOccupied { get; set; }

        /// <summary>
        /// True when Helper
        /// </summary>
        public bool[] PersonHelpsOtherPersonWithBath { get; set; }

        /// <summary>
        /// Away Time is Between the Start of One Visit and the Start of the Next (Morning or Evening)
        /// </summary>
        public int AwayFromHomeStartTime { get; set; }

        /// <summary>
        /// Away Time Is Between the Start of One Visit and the Start of the Next (Morning or Evening)
        /// </summary>
        public int AwayFromHomeEndTime { get; set; }

        /// <summary>
        /// Additional, Bathroom-Only Visits
        /// </summary>
        public int NumberOfExtraBathroomVisits { get; set; }

        /// <summary>
        /// Start of the averaging window. It is paired with AveragingEndTime and uses the same time
        /// unit.
        /// </summary>
        public int AveragingStartTime { get; set; }

        /// <summary>
        /// End of the averaging window, read together with AveragingStartTime.
        /// </summary>
        public int AveragingEndTime { get; set; }

        /// <summary>
        /// Arithmetic mean of shower duration, kept beside the log-scale pair below.
        /// </summary>
        public double ShowerDurationMean { get; set; }

        public double ShowerDurationStandardDeviation { get; set; }

        /// <summary>
        /// Log-scale counterpart of the arithmetic mean and standard deviation. Both forms are held
        /// so either a normal or a lognormal distribution can be built.
        /// </summary>
        public double ShowerDurationLogGeometricMean { get; set; }

        public double ShowerDurationLogGeometricStandardDeviation { get; set; }

        /// <summary>
        /// Mean and standard deviation pairs for the times before the shower, after the shower, and
        /// for bathroom-only visits.
        /// </summary>
        public double TimeBeforeShowerMean { get; set; }

        public double TimeBeforeShowerStandardDeviation { get; set; }

        public double TimeAfterShowerMean { get; set; }

        public double TimeAfterShowerStandardDeviation { get; set; }

        public double TimeForBathroomOnlyVisitMean { get; set; }

        public double TimeForBathroomOnlyVisitStandardDeviation { get; set; }

        /// <summary>
        /// Bathroom sink duration, held in both arithmetic and log-scale form like the shower
        /// duration.
        /// </summary>
        public double BathroomSinkDurationMean { get; set; }

        public double BathroomSinkDurationStandardDeviation { get; set; }

        public double BathroomSinkDurationLogGeometricMean { get; set; }

        public double BathroomSinkDurationLogGeometricStandardDeviation { get; set; }

        /// <summary>
        /// Facility User Is in the Main House for a Minimum Amount of Time; Constant for 8-16 Year-Old
        /// </summary>
        public double TimeInBuilding { get; set; }           

        /// <summary>
        /// When true, TimeInBuilding is used as a fixed value rather than sampled.
        /// </summary>
        public bool IsTimeInBuildingConstantValue { get; set; }

        /// <summary>
        /// Case Switch Statements Return Different Patterns
        /// Referred to as Usage Patterns in Document
        /// </summary>
        public List<UsagePattern> UsagePatterns { get; set; }

        /// <summary>
        /// Default Value from CPIEM: 96%
        /// </summary>
        public double PercentOfPeopleTakingShowers { get; set; }        

        /// <summary>
        /// Expected bathroom visits per person; a fractional value is allowed.
        /// </summary>
        public double AverageBathroomVisitsPerPerson { get; set; }

        /// <summary>
        /// Lower bound on the gap between one person's bathroom visits.
        /// </summary>
        public double MinimumTimeBetweenBathroomVisits { get; set; }

        /// <summary>
        /// When true, the open and closed time steps below do not bound the day.
        /// </summary>
        public bool FacilityIsOpenAllDay { get; set; }

        /// <summary>
        /// A double, so the opening point may fall between whole time steps.
        /// </summary>
        public double FacilityOpenTimeStep { get; set; }

        /// <summary>
        /// Closing point, in the same unit as FacilityOpenTimeStep.
        /// </summary>
        public double FacilityClosedTimeStep { get; set; }

        /// <summary>
        /// Only Counts That Need to Have Variable Shower/Tub Bath/Bathroom Sink/Toilet Airflows
        /// </summary>
        public int NumberOfCompartmentsWithVariableConcentrations { get; set; }

        /// <summary>
        /// 15 in CSBConstants
        /// </summary>
        public int NumberOfApplianceTypes { get; set; }        

        /// <summary>
        /// Facility-Wide Peak Periods
        /// </summary>
        public int NumberOfPeakPeriods { get; set; }

        /// <summary>
        /// Start of each peak period, paired by index with PeakPeriodEndTimes.
        /// </summary>
        public double[] PeakPeriodStartTimes { get; set; }

        /// <summary>
        /// End of each peak period, read at the same index as PeakPeriodStartTimes.
        /// </summary>
        public double[] PeakPeriodEndTimes { get; set; }        

        /// <summary>
        /// People Arrival at Facility Per Some Unit of Time
        /// </summary>
        public double MaximumArrivalRate { get; set; }

        /// <summary>
        /// Airflow is in Reference to a Compartment + the Outside Intake
        /// Facility Is Open
        /// </summary>
        public Dictionary<string, double>
            AirflowsFacilityOpen { get; set; }

        /// <summary>
        /// Airflow is in Reference to a Compartment + the Outside Intake
        /// Facility Is Closed
        /// </summary>
        public Dictionary<string, double>
            AirflowsFacilityClosed { get; set; }


        /// <summary>
        /// Full Scenario Name
        /// </summary>
        public string[] FacilityUserGroups { get; set; }

        /// <summary>
        /// Monte Carlo Iteration Count
        /// </summary>
        public int NumberOfMonteCarloIterations { get; set; }

        /// <summary>
        /// One List Item for Each Monte Carlo Iteration
        /// </summary>
        public List<CsbActivityParameterSet> CsbActivityParametersSets { get; set; }

        /// <summary>
        /// Usage Parameter Values Used for All Iterations
        /// </summary>
        public ConcurrentDictionary<string, ConcurrentBag<float>> SampledUsageValues
        { get; set; }

        /// <summary>
        /// Key: LocationName_ExposureType
        /// Inner Collection: Monte Carlo Iteration Concentrations
        /// Saved with MonteCarloResult before First SimulationResult CSV File Created
        /// </summary>
        public ConcurrentDictionary<string, ConcurrentBag<float>> MonteCarloInhalationConcentrations
            { get; set; }

        /// <summary>
        /// Dermal Dose for Each PersonIteration for Each Exposure Route
        /// </summary>
        /// <remarks>
        /// Key: PersonID_Iteration
        /// Inner Collection: Monte Carlo Iteration Doses
        /// Saved with MonteCarloResult before First SimulationResult CSV File Created
        /// </remarks>
        public ConcurrentDictionary<string, ConcurrentBag<float>> MonteCarloDermalDoses
        { get; set; }

        /// <summary>
        /// Inhalation Dose for Each PersonIteration for Each Exposure Route
        /// </summary>
        /// <remarks>
        /// Key: LocationName_ExposureType
        /// Inner Collection: Monte Carlo Iteration Doses
        /// Saved with MonteCarloResult before First SimulationResult CSV File Created
        /// </remarks>
        public ConcurrentDictionary<string, ConcurrentBag<float>> MonteCarloInhalationDoses
        { get; set; }

        /// <summary>
        /// Cumulative Daily Time a Person Spends in Each Category Within a Monte Carlo Iteration
        /// </summary>
        /// <remarks>
        /// For Enabling Table 8: Personal Exposure Time in Different Locations
        /// </remarks>
        public ConcurrentDictionary<string, ConcurrentBag<float>> MonteCarloExposureTimes
        { get; set; }

        /// <summary>
        /// Inhalation Dose Results by Exposure Route
        /// </summary>
        /// <remarks>
        /// 5% CI: "Min"; 95% CI: "Max"; String Key = Center Tendencies/Percentiles
        /// SimulationResultStatistics.Add("Minimum" + " " +
        ///    metricType + " " + exposureRoute, minValue);
        /// </remarks>
        public Dictionary<string, double> SimulationResultStatistics
        { get; set; }

        /// <summary>
        /// Within a Long Term Exposure Domain, Which Iterations Had Arrivals
        /// </summary>
        /// <remarks>
        /// Key is the Iteration Number
        /// </remarks>        
        public ConcurrentDictionary<int, CsbArrivalStatistics>
            IterationFacilityArrivalStatistics
        { get; set; }

        /// <summary>
        /// Key to Dictionary with Iteration Data - 
        /// Iteration #, No of Successful Arrivals, No of Failed Arrivals
        /// </summary>
        public CsbArrivalStatistics
            SimulationFacilityArrivalStatistics
        { get; set; }

        /// <summary>
        /// Usage Summary Results
        /// </summary>
        public Dictionary<string, double>
            UsageSummaryStatistics
        { get; set; }
             
        /// <summary>
        /// Default Values
        /// </summary>
        public System.Threading.Tasks.ParallelOptions ParallelOptions { get; set; }

        /// <summary>
        /// True if RunSimulation Called from MockModelParameters
        /// </summary>
        public bool IsTest { get; set; }

        /// <summary>
        /// Calculated Values for the Scenario Run
        /// </summary>
        public ModelParameterCalculations Calculations = new ModelParameterCalculations();

        /// <summary>
        /// Calculated Values for Each Monte Carlo Key Pair
        /// </summary>
        public Dictionary<Tuple<string, string>, ModelParameterCalculations> MonteCarloCalculations = new Dictionary<Tuple<string, string>, ModelParameterCalculations>();
    }  
}
