/*
 * Turns scenario settings and database rows into one ModelParameters object for a communal shower
 * and bathroom facility, runs a parallel Monte Carlo simulation against it, and reduces the
 * sampled values to percentiles and per-age-group result tables. SetModelParameters fills the
 * object, taking each facility, usage, appliance and duration value from user settings when the
 * report is compared to measured data and from database rows or CsbFacilityDataGenerator
 * otherwise. It then derives arrival rates, usage patterns and lognormal parameters in that order.
 * RunMonteCarloSimulation must come after it. It prepopulates shared concurrent collections, runs
 * the iterations in parallel and computes statistics from those collections. It then builds output
 * tables and sums arrival counts, and drops the large collections unless IsTest is set.
 */
using Business.Calculators;
using Business.ParameterAssignments;
using BusinessObjects;
using BusinessObjects.Model;
using Core;
using Core.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Business.Services
{
    /// <summary>
    /// Service whose DbContext and GetAll come from BaseService&lt;CsbScenario&gt;. It holds no
    /// fields of its own, so every method communicates only through the ModelParameters object
    /// passed in, and each call rebuilds the parts of that object it owns.
    /// </summary>
    public class CsbReportService : BaseService<CsbScenario>, ICsbReportService
    {
        /// <summary>
        /// Passes the connection flag straight to BaseService; this class adds no other
        /// construction logic.
        /// </summary>
        public CsbReportService(bool shouldOpenPersistentConnection)
            : base(shouldOpenPersistentConnection)
        {
        }

        /// <summary>
        /// Parameterless form used when no choice is made: it always asks the base service to open
        /// a persistent connection.
        /// </summary>
        public CsbReportService()
            : this(shouldOpenPersistentConnection: true)
        {
        }

        /// <summary>
        /// Builds a new ModelParameters for the out argument on every call, so nothing from an
        /// earlier object survives. reportType decides where values come from and whether this is a
        /// default scenario. parametersAreForComparisonOnly, like the
        /// ResidentialOutputWithMeasuredData report type, skips the arrival-rate, usage-pattern and
        /// lognormal steps, leaving those fields unset. Database lookups use DbContext, so the
        /// service connection must be usable.
        /// </summary>
        public void SetModelParameters(
            ICustomSettingsService customSettingsService, 
            Dictionary<string, string> overrideSettings, 
            out ModelParameters parameters, 
            ReportType reportType, 
            bool parametersAreForComparisonOnly)
        {
            // True for both measured-data report types. Nearly every facility, usage, appliance
            // and activity value below then comes from settings; otherwise it comes from the
            // database or the facility data generator. Only the chosen branch of each ternary is
            // evaluated, so database rows are dereferenced only on the default branch.
            bool reportIsComparedToMeasuredData = reportType == ReportType.EmpiricalOutputWithMeasuredData || reportType == ReportType.ResidentialOutputWithMeasuredData;

            // DermalParameters is instantiated here, so it already exists when the chemical
            // assignment calls below receive the parameters.
            parameters = new ModelParameters
            {
                DermalParameters = new DermalParameters()
            };
            
            // Only DefaultOutput counts as the default scenario; both measured-data types and any
            // other report type leave it false.
            parameters.IsDefaultScenario = reportType == ReportType.DefaultOutput;
            parameters.IsResidentialPathway = false;
            // These two flags are fixed for this service whatever the scenario: never a
            // residential pathway, always the communal shower and bathroom scenario, even when the
            // scenario itself has no shower.
            parameters.IsCommunalShowerBathroomScenario = true;
           // Test indicator?
            parameters.IsTest = customSettingsService.GetCustomSetting<bool?>("CsbSimulation.IsTest", overrideSettings) ?? false;

            // Scenario parameters
            parameters.NoOfPersons = customSettingsService.GetCustomSetting<int>("HouseholdScenarios.NumberOfPersons", overrideSettings); 

            // Monte Carlo parameters
            parameters.NumberOfMonteCarloIterations = customSettingsService.GetCustomSetting<int?>("CsbSimulation.NumberOfMonteCarloIterations", overrideSettings) ?? 1000; 

            // General assignments run before any minute-to-step conversion below, each of which
            // multiplies by parameters.TimeStepsPerMinute.
            GeneralParameterAssignments generalParameterAssigner = new GeneralParameterAssignments();
            generalParameterAssigner.SetStateName(customSettingsService, overrideSettings, parameters);
            generalParameterAssigner.SetTimeSteps(parameters);
            generalParameterAssigner.SetMonteCarloSimulationSettings(customSettingsService, overrideSettings, parameters);

            // Chemical parameters
            bool preferMeasuredDataIfAvailable = reportType == ReportType.EmpiricalOutputWithMeasuredData;
            // The CAS number is the only input passed to the chemical database lookup below.
            string casNumber = customSettingsService.GetCustomSetting<string>("Contaminant.CasNumber", overrideSettings);

            // The database lookup runs first on this instance, and the Set calls that follow work
            // on the same instance. preferMeasuredDataIfAvailable is true only for
            // EmpiricalOutputWithMeasuredData, not for ResidentialOutputWithMeasuredData, even
            // though both count as measured-data reports above.
            ChemicalParameterAssignments chemParams = new ChemicalParameterAssignments();
            chemParams.GetChemicalParametersFromDatabase(DbContext, casNumber);
            chemParams.SetAvailableExposureRoutes(customSettingsService, overrideSettings, parameters, preferMeasuredDataIfAvailable);
            chemParams.SetGeneralParameters(customSettingsService, overrideSettings, parameters, preferMeasuredDataIfAvailable);
            chemParams.SetInhalationParameters(parameters, preferMeasuredDataIfAvailable);
            chemParams.SetDermalParameters(customSettingsService, overrideSettings, parameters, preferMeasuredDataIfAvailable);
            chemParams.SetChemicalConcentrations(customSettingsService, overrideSettings, parameters);

            // Facility parameters
            // Scenario Parameters
            int scenarioId = customSettingsService.GetCustomSetting<int>("CsbScenario.ScenarioId", overrideSettings);
            // If no scenario matches ScenarioId, FirstOrDefault yields null. The next line then
            // throws NullReferenceException, because scenario is used without a check.
            CsbScenario scenario = GetAll().FirstOrDefault(s => s.ScenarioId == scenarioId);
            // Everything later in this method reads parameters.CsbScenario. The local scenario is
            // used only for the counts and the database filters by BuildingType.
            parameters.CsbScenario = new CsbScenario(scenario);

            // A shower adds one of each: 4 compartments instead of 3, 2 variable-concentration
            // compartments instead of 1, and 3 appliance types instead of 2.
            parameters.NumberOfCompartments = scenario.HasCommunalShower ? 4 : 3;
            parameters.NumberOfCompartmentsWithVariableConcentrations = scenario.HasCommunalShower ? 2 : 1;
            parameters.NumberOfApplianceTypes = scenario.HasCommunalShower ? 3 : 2;

            if (scenario.HasCommunalShower)
            {
                // These group names become key suffixes such as "_PersonsWhoShower" in every
                // result collection and statistic built later. Renaming one changes all of those
                // keys together.
                parameters.FacilityUserGroups = new string[] { "PersonsWhoShower", "PersonsWhoDontShower" };
            }
            else
            {
                // Without a shower, only the non-shower group exists, so every per-group loop
                // later runs once.
                parameters.FacilityUserGroups = new string[] { "PersonsWhoDontShower" };
            }

            // Facility Parameters
            CsbFacilityDetail csbFacilityDetail = DbContext.CsbFacilityDetails.Where(x => x.BuildingType == scenario.BuildingType).FirstOrDefault();

            // Each residence time is 60 divided by an air exchange rate; for example, a rate of 4
            // gives 15. A zero rate makes double division return infinity rather than throw. On
            // the default branch a missing facility row for the building type throws
            // NullReferenceException.
            parameters.ResidenceTimes = new Dictionary<string, double>
            {
               { "Rcb_o", (reportIsComparedToMeasuredData ? (60 / customSettingsService.GetCustomSetting<double>("FacilityInformation.AirExchangeRates.CommunalBathroomOpen", overrideSettings)) : (60 / (double)csbFacilityDetail.AirExchangeRateBathroomOpen)) }, 
               { "Rcb_c", (reportIsComparedToMeasuredData ? (60 / customSettingsService.GetCustomSetting<double>("FacilityInformation.AirExchangeRates.CommunalBathroomClosed", overrideSettings)) : (60 / (double)csbFacilityDetail.AirExchangeRateBathroomClosed)) } 
            };

            // Shower residence times exist only with a shower, so code reading "Rcs_o" or "Rcs_c"
            // must check HasCommunalShower first.
            if (parameters.CsbScenario.HasCommunalShower)
            {
                parameters.ResidenceTimes.Add("Rcs_o", (reportIsComparedToMeasuredData ? (60 / customSettingsService.GetCustomSetting<double>("FacilityInformation.AirExchangeRates.CommunalShowerOpen", overrideSettings)) : (60 / (double)csbFacilityDetail.AirExchangeRateShowerOpen)));
                parameters.ResidenceTimes.Add("Rcs_c", (reportIsComparedToMeasuredData ? (60 / customSettingsService.GetCustomSetting<double>("FacilityInformation.AirExchangeRates.CommunalShowerClosed", overrideSettings)) : (60 / (double)csbFacilityDetail.AirExchangeRateShowerClosed)));
            }

            // Usage Parameters
            parameters.AverageBathroomVisitsPerPerson = reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<double>("CsbUsageParameters.AverageBathroomVisitsPerPerson", overrideSettings) : csbFacilityDetail.AverageBathroomVisitsPerPerson;
            // Read as a percentage from either source and then divided by 100, so 75 becomes 0.75.
            // CalculateResultStatistics later compares this fraction with exactly 1.
            parameters.PercentOfPeopleTakingShowers = reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<double>("CsbUsageParameters.PercentOfPeopleTakingShowers", overrideSettings) : csbFacilityDetail.PercentOfPeopleTakingShowers;
            parameters.PercentOfPeopleTakingShowers /= 100;

            // A constant time in the building can only be chosen in measured-data reports; default
            // reports always use the percentile table of exposure factors.
            parameters.IsTimeInBuildingConstantValue = reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<bool>("CsbUsageParameters.IsTimeInBuildingConstantValue", overrideSettings) : false;
            if (!parameters.IsTimeInBuildingConstantValue)
            {
                // Keyed by percentile, so the list stays sorted by percentile. SortedList.Add
                // throws ArgumentException if two exposure-factor rows for the building type share
                // a percentile.
                parameters.ExposureFactors = new SortedList<double, double>();
                List<CsbExposureFactor> csbExposureFactors = DbContext.CsbExposureFactors.Where(x => x.BuildingType == scenario.BuildingType).ToList();
                foreach (CsbExposureFactor exposure in csbExposureFactors)
                {
                    parameters.ExposureFactors.Add(
                        exposure.Percentile,
                        exposure.MinutesPerDay);
                }
            }
            else
            {
                // ExposureFactors is left unset on this branch, so consumers must check
                // IsTimeInBuildingConstantValue.
                parameters.TimeInBuilding = customSettingsService.GetCustomSetting<double>("CsbUsageParameters.TimeInBuilding", overrideSettings);
            }

            // Opening hours come from settings only for measured-data reports; default reports use
            // the facility row's minute values.
            if (reportIsComparedToMeasuredData)
            {
                // When the facility closes for part of the day, each time is three strings: hours,
                // minutes and an AM/PM marker. CalculationHelpers.ConvertTimeStringToMinutes turns
                // them into minutes, which are scaled to time steps; for example, 480 minutes at 2
                // steps per minute gives step 960.
                if (customSettingsService.GetCustomSetting<bool>("CsbUsageParameters.IsClosedPartOfTheDay", overrideSettings))
                {
                    parameters.FacilityIsOpenAllDay = false;
                    string openTimeHours = customSettingsService.GetCustomSetting<string>("CsbUsageParameters.OpenTime.Hours", overrideSettings);
                    string openTimeMinutes = customSettingsService.GetCustomSetting<string>("CsbUsageParameters.OpenTime.Minutes", overrideSettings);
                    string openTimeAmPm = customSettingsService.GetCustomSetting<string>("CsbUsageParameters.OpenTime.Am", overrideSettings);
                    parameters.FacilityOpenTimeStep = CalculationHelpers.ConvertTimeStringToMinutes(openTimeHours, openTimeMinutes, openTimeAmPm) * parameters.TimeStepsPerMinute;

                    string closedTimeHours = customSettingsService.GetCustomSetting<string>("CsbUsageParameters.ClosedTime.Hours", overrideSettings);
                    string closedTimeMinutes = customSettingsService.GetCustomSetting<string>("CsbUsageParameters.ClosedTime.Minutes", overrideSettings);
                    string closedTimeAmPm = customSettingsService.GetCustomSetting<string>("CsbUsageParameters.ClosedTime.Am", overrideSettings);
                    parameters.FacilityClosedTimeStep = CalculationHelpers.ConvertTimeStringToMinutes(closedTimeHours, closedTimeMinutes, closedTimeAmPm) * parameters.TimeStepsPerMinute;
                }
                else
                {
                    // Open all day means steps 0 through 1440 minutes' worth of steps, for example
                    // 2880 at 2 steps per minute.
                    parameters.FacilityIsOpenAllDay = true;
                    parameters.FacilityOpenTimeStep = 0;
                    parameters.FacilityClosedTimeStep = 1440 * parameters.TimeStepsPerMinute;
                }
            }
            else 
            {
                // Database times are in minutes and are scaled like the settings values. The
                // all-day flag is true only for exactly 0 and 1440.
                parameters.FacilityOpenTimeStep = csbFacilityDetail.FacilityOpenTime * parameters.TimeStepsPerMinute;
                parameters.FacilityClosedTimeStep = csbFacilityDetail.FacilityClosedTime * parameters.TimeStepsPerMinute;
                parameters.FacilityIsOpenAllDay = (csbFacilityDetail.FacilityOpenTime == 0) && (csbFacilityDetail.FacilityClosedTime == 1440) ? true : false;
            }
            // set closing time if it is 0
            parameters.FacilityClosedTimeStep = parameters.FacilityClosedTimeStep == 0 ? 1440 * parameters.TimeStepsPerMinute : parameters.FacilityClosedTimeStep;

            // Appliance Parameters
            CsbApplianceDetail csbApplianceDetail = DbContext.CsbApplianceDetails.FirstOrDefault();

            // Appliance values use the first CsbApplianceDetails row, with no building-type
            // filter. The setting keys must match the stored names exactly as written here.
            parameters.ApplianceParameters = new Dictionary<string, double>
            {
                { "VPFft", reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.BathroomCompartmentParameters.ToiletVolumePerFlush", overrideSettings) : (double)csbApplianceDetail.VolToiletFlush },
                { "WFRfbs", reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkFlowRate", overrideSettings) : (double)csbApplianceDetail.FlowRateBathsink }
            };

            // The shower flow rate key "WFRfs" exists only with a shower.
            if (parameters.CsbScenario.HasCommunalShower)
            {
                parameters.ApplianceParameters.Add("WFRfs", reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.ShowerCompartmentParameters.ShowerFlowRate", overrideSettings) : (double)csbApplianceDetail.FlowRateShower);
            }

            // One generator supplies default appliance counts, compartment volumes and exhaust or
            // supply rates, all sized from NoOfPersons. It then derives airflow parameters from
            // the filled object.
            CsbFacilityDataGenerator csbFacilityDataGenerator = new CsbFacilityDataGenerator();

            // Appliance Type Counts
            parameters.FacilityApplianceTypeCounts = new Dictionary<string, int>
            {
                { "FACILITYTOILET", reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<int>("FacilityInformation.NumberOfToilets", overrideSettings) : csbFacilityDataGenerator.GetApplianceCount(parameters.NoOfPersons, "FACILITYTOILET") },
                { "FACILITYBATHSINK", reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<int>("FacilityInformation.NumberOfBathroomSinks", overrideSettings) : csbFacilityDataGenerator.GetApplianceCount(parameters.NoOfPersons, "FACILITYBATHSINK") }
            };
            // Shower count is added only with a shower, so the line after the next one reads
            // "FACILITYSHOWER" only under the same condition.
            if (parameters.CsbScenario.HasCommunalShower)
            {
                parameters.FacilityApplianceTypeCounts.Add("FACILITYSHOWER", reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<int>("FacilityInformation.NumberOfShowers", overrideSettings) : csbFacilityDataGenerator.GetApplianceCount(parameters.NoOfPersons, "FACILITYSHOWER"));
            }

            // Max Number of Persons
            parameters.FacilityMaxNumberOfPersons = parameters.FacilityApplianceTypeCounts["FACILITYBATHSINK"] + parameters.FacilityApplianceTypeCounts["FACILITYTOILET"];
            // Maximum occupancy is one person per appliance; for example, 4 toilets, 3 sinks and 2
            // showers allow 9 people.
            parameters.FacilityMaxNumberOfPersons += parameters.CsbScenario.HasCommunalShower ? parameters.FacilityApplianceTypeCounts["FACILITYSHOWER"] : 0;

            // Compartment Volumes
            parameters.Volumes = new Dictionary<string, double>
            {
                { "Vcb", reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<double>("FacilityInformation.CompartmentVolumes.CommunalBathroom", overrideSettings) * 1000 : csbFacilityDataGenerator.GetCompartmentVolume(parameters.NoOfPersons, "Vcb").RoundToSignificantDigits(4) * 1000 }
            };

            // Both volumes are multiplied by 1000. Generator volumes are first rounded to 4
            // significant digits, so 12.3456 becomes 12.35 and then 12350.
            if (parameters.CsbScenario.HasCommunalShower)
            {
                parameters.Volumes.Add("Vcs", reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<double>("FacilityInformation.CompartmentVolumes.CommunalShower", overrideSettings) * 1000 : csbFacilityDataGenerator.GetCompartmentVolume(parameters.NoOfPersons, "Vcs").RoundToSignificantDigits(4) * 1000);
            }

            // Appliance Exhaust and Supply Rates
            parameters.ApplianceParameters.Add("CBTER", (reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.ExhaustFanParameters.CommunalBathroomTotalExhaustRate", overrideSettings) : csbFacilityDataGenerator.GetAirExhaustOrSupplyRate(parameters.NoOfPersons, "CBTER", parameters.CsbScenario.HasCommunalShower).RoundToSignificantDigits(4)));
            // "CBTER" and "OASR" are always added and "CSTER" only with a shower. Generator values
            // are rounded to 4 significant digits and told whether a shower exists.
            // "ApplianceParameters" already holds "VPFft" and "WFRfbs", and Add throws if a key
            // repeats.
            parameters.ApplianceParameters.Add("OASR", (reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.SupplyAirParameters.OutdoorAirSupplyRate", overrideSettings) : csbFacilityDataGenerator.GetAirExhaustOrSupplyRate(parameters.NoOfPersons, "OASR", parameters.CsbScenario.HasCommunalShower).RoundToSignificantDigits(4)));

            if (parameters.CsbScenario.HasCommunalShower)
            {
                parameters.ApplianceParameters.Add("CSTER", (reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.ExhaustFanParameters.CommunalShowerTotalExhaustRate", overrideSettings) : csbFacilityDataGenerator.GetAirExhaustOrSupplyRate(parameters.NoOfPersons, "CSTER", parameters.CsbScenario.HasCommunalShower).RoundToSignificantDigits(4)));
            }

            // Runs after counts, volumes, residence times and exhaust or supply rates are all in
            // place, so it receives them.
            csbFacilityDataGenerator.CalculateFacilityAirflowParameters(parameters);

            // Activity Duration Parameters
            CsbActivityDuration csbActivityDuration = DbContext.CsbActivityDurations.FirstOrDefault();

            // Activity durations use the first CsbActivityDurations row on the default branch,
            // with no building-type filter.
            parameters.ShowerDurationMean = reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<double>("CsbActivityDurationParameters.ShowerDurationMean", overrideSettings) : (double)csbActivityDuration.ShowerDurationMean;
            parameters.ShowerDurationStandardDeviation = reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<double>("CsbActivityDurationParameters.ShowerDurationStandardDeviation", overrideSettings) : (double)csbActivityDuration.ShowerDurationStandardDeviation;

            // Time before a shower is read as an int from either source. Its standard deviation is
            // fixed at one fifth of the mean; for example, a mean of 10 gives 2.
            parameters.TimeBeforeShowerMean = reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<int>("CsbActivityDurationParameters.AverageTimeBeforeShower", overrideSettings) : (int)csbActivityDuration.AverageTimeBeforeShower;
            parameters.TimeBeforeShowerStandardDeviation = parameters.TimeBeforeShowerMean / 5;

            // The same one-fifth rule is used for time after a shower.
            parameters.TimeAfterShowerMean = reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<int>("CsbActivityDurationParameters.AverageTimeAfterShower", overrideSettings) : (int)csbActivityDuration.AverageTimeAfterShower;
            parameters.TimeAfterShowerStandardDeviation = parameters.TimeAfterShowerMean / 5;

            // The same one-fifth rule is used for a bathroom-only visit.
            parameters.TimeForBathroomOnlyVisitMean = reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<int>("CsbActivityDurationParameters.AverageTimeBathroomOnlyVisit", overrideSettings) : (int)csbActivityDuration.AverageTimeBathroomOnlyVisit;
            parameters.TimeForBathroomOnlyVisitStandardDeviation = parameters.TimeForBathroomOnlyVisitMean / 5;

            // Unlike the three visit times above, sink duration takes its standard deviation from
            // data rather than from a ratio. These values feed the lognormal reparameterization
            // below.
            parameters.BathroomSinkDurationMean = reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<double>("CsbActivityDurationParameters.BathroomSinkDurationMean", overrideSettings) : (double)csbActivityDuration.BathroomSinkDurationMean;
            parameters.BathroomSinkDurationStandardDeviation = reportIsComparedToMeasuredData ? customSettingsService.GetCustomSetting<double>("CsbActivityDurationParameters.BathroomSinkDurationStandardDeviation", overrideSettings) : (double)csbActivityDuration.BathroomSinkDurationStandardDeviation;
            
            // Usage Patterns Parameters
            parameters.PeakPeriodStartTimes = new double[3];
            // Both arrays always have three slots, which caps peak periods at three. Unused slots
            // stay 0.
            parameters.PeakPeriodEndTimes = new double[3];
            
            // If start time not NULL, then do calculations (note that the end time should also be populated)
            for (int i = 0; i < 3; i++)
            {
                // A peak counts only when its start-hours setting at index i exists, and its end
                // time is then read without a check. The arrival-rate and pattern methods read
                // slots 0 through NumberOfPeakPeriods - 1. Peaks therefore have to be supplied
                // from index 0 without gaps; a lone peak at index 1 would be counted but read from
                // slot 0.
                if (customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodStartTimes.Hours", i, overrideSettings) != null)
                {
                    parameters.NumberOfPeakPeriods++;
                    string openTimeHours = customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodStartTimes.Hours", i, overrideSettings);
                    string openTimeMinutes = customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodStartTimes.Minutes", i, overrideSettings);
                    string openTimeAmPm = customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodStartTimes.Am", i, overrideSettings);
                    // The start is scaled to steps like the opening times, and later methods
                    // compare it with FacilityOpenTimeStep and FacilityClosedTimeStep.
                    var startTime = CalculationHelpers.ConvertTimeStringToMinutes(openTimeHours, openTimeMinutes, openTimeAmPm) * parameters.TimeStepsPerMinute;
                    parameters.PeakPeriodStartTimes[i] = startTime;

                    // Get the end time
                    string closedTimeHours = customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodEndTimes.Hours", i, overrideSettings);
                    string closedTimeMinutes = customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodEndTimes.Minutes", i, overrideSettings);
                    string closedTimeAmPm = customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodEndTimes.Am", i, overrideSettings);
                    // The end time uses the same conversion. Later arithmetic assumes each start
                    // comes before its end and the peaks are in time order.
                    var endTime = CalculationHelpers.ConvertTimeStringToMinutes(closedTimeHours, closedTimeMinutes, closedTimeAmPm) * parameters.TimeStepsPerMinute;
                    parameters.PeakPeriodEndTimes[i] = endTime;
                }
            }

            // Calculate Maximum Arrival Rate if this is not just for a comparison report.  
            if (!parametersAreForComparisonOnly && reportType != ReportType.ResidentialOutputWithMeasuredData)
            {
                // Order matters: CreateUsagePatternList reads MaximumArrivalRate from the first
                // call. The lognormal step needs the duration means and standard deviations set
                // above.
                CalculateMaximumArrivalRate(parameters);
                CreateUsagePatternList(parameters);
                GetNaturalLogGeomParametersForLognormalDistributions(parameters);
            }

            // Get Age Groups
            parameters.AgeGroups = new List<BusinessObjects.Model.AgeGroup>();
            // Default list, used for any building type other than School, Daycare or Office.
            // Matching is by exact AgeGroupDescription text, so a wording change in the database
            // drops the group silently.
            string[] justOrComboAgeGroups = new string[]
            {
                "Birth to < 1 year", 
                "1 to < 2 years", 
                "2 to < 6 years", 
                "6 to < 11 years", 
                "11 to < 16 years", 
                "16 to < 21 years", 
                "Adult",
                "Pregnant & breastfeeding women"
            };
            // Offices keep only worker groups.
            string[] justWorkers = new string[]
            {
                "Full-time worker",
                "Part-time worker"
            };
            // Daycares keep the three youngest child groups plus workers.
            string[] daycareWorkers = new string[]
            {
                "Birth to < 1 year",
                "1 to < 2 years",
                "2 to < 6 years",
                "Full-time worker",
                "Part-time worker"
            };
            // Schools keep grade-band child groups plus educators and workers.
            string[] schoolAgeGroups = new string[]
            {
                "Pre-Kindergarten (3 to < 5 years)",
                "Kindergarten (5 to < 6 years)",
                "Elementary school 1st - 5th grades (6 to < 11 years)",
                "Middle school 6th - 8th grades (11 to < 14 years)",
                "High school 9th - 10th grades (14 to < 16 years)",
                "High school 11th - 12th grades (16 to < 18 years)",
                "Full-time educator",
                "Part-time educator",
                "Full-time worker",
                "Part-time worker"
            };

            // Groups keep the database order. Each kept group is a new AgeGroup built from the
            // row, and its description becomes a key prefix in the dose collections and result
            // tables.
            foreach (BusinessObjects.Model.AgeGroup ag in DbContext.AgeGroups)
            {
                // BuildingType is compared case-sensitively with the three literals; anything
                // else, including null, falls to the default list.
                switch (parameters.CsbScenario.BuildingType)
                {
                    case "School":
                        if (schoolAgeGroups.Contains(ag.AgeGroupDescription))
                        {
                            parameters.AgeGroups.Add(new BusinessObjects.Model.AgeGroup(ag));
                        }
                        break;
                    case "Daycare":
                        if (daycareWorkers.Contains(ag.AgeGroupDescription))
                        { 
                            parameters.AgeGroups.Add(new BusinessObjects.Model.AgeGroup(ag));
                        } 
                        break;
                    case "Office":
                        if (justWorkers.Contains(ag.AgeGroupDescription))
                        {
                            parameters.AgeGroups.Add(new BusinessObjects.Model.AgeGroup(ag));
                        }
                        break;
                    default:
                        if (justOrComboAgeGroups.Contains(ag.AgeGroupDescription))
                        {
                            parameters.AgeGroups.Add(new BusinessObjects.Model.AgeGroup(ag));
                        }
                        break;
                }
            }

            // Any last minute changes to age groups or params to account for comparison
            for (int i = 0; i <= 1; i++)
            {
                // Up to two custom exposure groups, at indexes 0 and 1, are appended with
                // AgeGroupId one more than the current count; with 8 groups the first gets 9.
                // Their numeric fields can be null, and BuildMonteCarloOutputObjects calls .Value
                // on them, which then throws InvalidOperationException. A name equal to an
                // existing group would collide in every keyed collection.
                if (customSettingsService.GetCustomSetting<string>("CsbUsageParameters.ExposureGroup.Name", i, overrideSettings) != null)
                {
                    parameters.AgeGroups.Add(new BusinessObjects.Model.AgeGroup
                    {
                        AgeGroupId = parameters.AgeGroups.Count() + 1,
                        AgeGroupDescription = customSettingsService.GetCustomSetting<string>("CsbUsageParameters.ExposureGroup.Name", i, overrideSettings),
                        TotalBodySurfaceArea = customSettingsService.GetCustomSetting<decimal?>("CsbUsageParameters.ExposureGroup.TotalBodySurfaceArea", i, overrideSettings),
                        BodyWeight = customSettingsService.GetCustomSetting<decimal?>("CsbUsageParameters.ExposureGroup.BodyWeight", i, overrideSettings),
                        DailyBreathingRate = customSettingsService.GetCustomSetting<decimal?>("CsbUsageParameters.ExposureGroup.DailyBreathingRate", i, overrideSettings),
                        ShowerBathroomBreathingRate = customSettingsService.GetCustomSetting<decimal?>("CsbUsageParameters.ExposureGroup.ShowerBathroomBreathingRate", i, overrideSettings),
                        HandSurfaceArea = customSettingsService.GetCustomSetting<decimal?>("CsbUsageParameters.ExposureGroup.HandSurfaceArea", i, overrideSettings),
                    });
                }
            }
        }

        /// <summary>
        /// Finds the peak arrival rate so that the piecewise-linear curve from
        /// CreateUsagePatternList integrates to the daily visit count. Ramps from or to zero at
        /// opening and closing average half the peak, and the dip to half between peaks averages
        /// 0.75. For example, 300 visits, open at step 0, close at 600 and one peak from 200 to 300
        /// give 300 / (100 + 100 + 150) ≈ 0.857 per step.
        /// </summary>
        public void CalculateMaximumArrivalRate(ModelParameters parameters)
        {
            // Total visits per day is persons times average visits; for example, 100 people at 3
            // visits each gives 300.
            double numberOfBathroomVisitsPerDay = parameters.NoOfPersons * parameters.AverageBathroomVisitsPerPerson;
            // -1 remains only if NumberOfPeakPeriods is outside 0 to 3, which SetModelParameters
            // cannot produce because its loop runs three times.
            parameters.MaximumArrivalRate = -1;
            double openTime;
            double closedTime;
            if (parameters.NumberOfPeakPeriods == 0)
            {
                openTime = parameters.FacilityOpenTimeStep;
                closedTime = parameters.FacilityClosedTimeStep;
                // With no peaks the rate is flat: 300 visits over steps 0 to 600 gives 0.5. If
                // opening and closing steps are equal, double division yields infinity instead of
                // throwing.
                parameters.MaximumArrivalRate = numberOfBathroomVisitsPerDay / (closedTime - openTime);
            }
            else if (parameters.NumberOfPeakPeriods == 1)
            {
                openTime = parameters.FacilityOpenTimeStep;
                double firstPeakPeriodStartTime = parameters.PeakPeriodStartTimes[0];
                double firstPeakPeriodEndTime = parameters.PeakPeriodEndTimes[0];
                closedTime = parameters.FacilityClosedTimeStep;
                // The opening ramp and closing ramp each count half, and the peak counts in full.
                parameters.MaximumArrivalRate = numberOfBathroomVisitsPerDay
                / (
                (0.5 * (firstPeakPeriodStartTime - openTime))
                + (firstPeakPeriodEndTime - firstPeakPeriodStartTime)
                + (0.5 * (closedTime - firstPeakPeriodEndTime))
               );
            }
            else if (parameters.NumberOfPeakPeriods == 2)
            {
                openTime = parameters.FacilityOpenTimeStep;
                double firstPeakPeriodStartTime = parameters.PeakPeriodStartTimes[0];
                double firstPeakPeriodEndTime = parameters.PeakPeriodEndTimes[0];
                double secondPeakPeriodStartTime = parameters.PeakPeriodStartTimes[1];
                double secondPeakPeriodEndTime = parameters.PeakPeriodEndTimes[1];
                closedTime = parameters.FacilityClosedTimeStep;
                // The gap between peaks counts 0.75 because the rate falls linearly to half the
                // peak at the midpoint and rises back.
                parameters.MaximumArrivalRate = numberOfBathroomVisitsPerDay
                /
                (
                   (0.5 * (firstPeakPeriodStartTime - openTime))
                   + (firstPeakPeriodEndTime - firstPeakPeriodStartTime)
                   + (0.75 * (secondPeakPeriodStartTime - firstPeakPeriodEndTime))
                   + (secondPeakPeriodEndTime - secondPeakPeriodStartTime)
                   + (0.5 * (closedTime - secondPeakPeriodEndTime))
                );
            }
            else if (parameters.NumberOfPeakPeriods == 3)
            {
                openTime = parameters.FacilityOpenTimeStep;
                double firstPeakPeriodStartTime = parameters.PeakPeriodStartTimes[0];
                double firstPeakPeriodEndTime = parameters.PeakPeriodEndTimes[0];
                double secondPeakPeriodStartTime = parameters.PeakPeriodStartTimes[1];
                double secondPeakPeriodEndTime = parameters.PeakPeriodEndTimes[1];
                double thirdPeakPeriodStartTime = parameters.PeakPeriodStartTimes[2];
                double thirdPeakPeriodEndTime = parameters.PeakPeriodEndTimes[2];
                closedTime = parameters.FacilityClosedTimeStep;
                // Three peaks add a second 0.75-weighted gap, with the same opening and closing
                // halves.
                parameters.MaximumArrivalRate = numberOfBathroomVisitsPerDay
                /
                (
                   (0.5 * (firstPeakPeriodStartTime - openTime))
                   + (firstPeakPeriodEndTime - firstPeakPeriodStartTime)
                   + (0.75 * (secondPeakPeriodStartTime - firstPeakPeriodEndTime))
                   + (secondPeakPeriodEndTime - secondPeakPeriodStartTime)
                   + (0.75 * (thirdPeakPeriodStartTime - secondPeakPeriodEndTime))
                   + (thirdPeakPeriodEndTime - thirdPeakPeriodStartTime)
                   + (0.5 * (closedTime - thirdPeakPeriodEndTime))
                );
            }
        }

        /// <summary>
        /// Replaces UsagePatterns with segments that each carry start and end times and start and
        /// end rates: 1, 3, 6 or 9 segments for 0 to 3 peaks. Any other count leaves the list
        /// empty. Times are cast to int, so fractional steps are truncated. The weights in
        /// CalculateMaximumArrivalRate assume exactly this shape.
        /// </summary>
        public void CreateUsagePatternList(ModelParameters parameters)
        {
            parameters.UsagePatterns = new List<BusinessObjects.UsagePattern>();
            // Between two peaks the rate dips to half the peak, which is the trough value used by
            // both gap segments.
            double secondaryArrivalRate = 0.5 * parameters.MaximumArrivalRate;

            int newInterval;
            if (parameters.NumberOfPeakPeriods == 0)
            { 
                // No peaks: one flat segment at the maximum rate for the whole opening period.
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern 
                    {
                        StartTime = (int)parameters.FacilityOpenTimeStep, 
                        EndTime = (int)parameters.FacilityClosedTimeStep, 
                        StartArrivalRate = parameters.MaximumArrivalRate,
                        EndArrivalRate = parameters.MaximumArrivalRate 
                    }
                );
            }
            else if (parameters.NumberOfPeakPeriods == 1)
            {
                // The first segment always ramps from 0 at opening to the peak rate at the first
                // peak start.
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern 
                    {
                        StartTime = (int)parameters.FacilityOpenTimeStep,
                        EndTime = (int)parameters.PeakPeriodStartTimes[0],
                        StartArrivalRate = 0,
                        EndArrivalRate = parameters.MaximumArrivalRate
                    }
                );
                // Each peak segment holds the maximum rate constant.
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = (int)parameters.PeakPeriodStartTimes[0],
                        EndTime = (int)parameters.PeakPeriodEndTimes[0],
                        StartArrivalRate = parameters.MaximumArrivalRate,
                        EndArrivalRate = parameters.MaximumArrivalRate
                    }
                );
                // The last segment always ramps from the peak rate back to 0 at closing.
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = (int)parameters.PeakPeriodEndTimes[0],
                        EndTime = (int)parameters.FacilityClosedTimeStep,
                        StartArrivalRate = parameters.MaximumArrivalRate,
                        EndArrivalRate = 0
                    }
                );
            }
            else if (parameters.NumberOfPeakPeriods == 2)
            {
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = (int)parameters.FacilityOpenTimeStep,
                        EndTime = (int)parameters.PeakPeriodStartTimes[0],
                        StartArrivalRate = 0,
                        EndArrivalRate = parameters.MaximumArrivalRate
                    }
                );
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = (int)parameters.PeakPeriodStartTimes[0],
                        EndTime = (int)parameters.PeakPeriodEndTimes[0],
                        StartArrivalRate = parameters.MaximumArrivalRate,
                        EndArrivalRate = parameters.MaximumArrivalRate
                    }
                );
                // The gap is split at its midpoint; for example, peak 1 ending at step 300 and
                // peak 2 starting at 500 give 400. The rate falls to the trough there and climbs
                // back.
                newInterval = (int)((parameters.PeakPeriodStartTimes[1] + parameters.PeakPeriodEndTimes[0]) / 2);
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = (int)parameters.PeakPeriodEndTimes[0],
                        EndTime = newInterval,
                        StartArrivalRate = parameters.MaximumArrivalRate,
                        EndArrivalRate = secondaryArrivalRate
                    }
                );
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = newInterval,
                        EndTime = (int)parameters.PeakPeriodStartTimes[1],
                        StartArrivalRate = secondaryArrivalRate,
                        EndArrivalRate = parameters.MaximumArrivalRate
                    }
                );
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = (int)parameters.PeakPeriodStartTimes[1],
                        EndTime = (int)parameters.PeakPeriodEndTimes[1],
                        StartArrivalRate = parameters.MaximumArrivalRate,
                        EndArrivalRate = parameters.MaximumArrivalRate
                    }
                );
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = (int)parameters.PeakPeriodEndTimes[1],
                        EndTime = (int)parameters.FacilityClosedTimeStep,
                        StartArrivalRate = parameters.MaximumArrivalRate,
                        EndArrivalRate = 0
                    }
                );
            }
            else if (parameters.NumberOfPeakPeriods == 3)
            {
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = (int)parameters.FacilityOpenTimeStep,
                        EndTime = (int)parameters.PeakPeriodStartTimes[0],
                        StartArrivalRate = 0,
                        EndArrivalRate = parameters.MaximumArrivalRate
                    }
                );
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = (int)parameters.PeakPeriodStartTimes[0],
                        EndTime = (int)parameters.PeakPeriodEndTimes[0],
                        StartArrivalRate = parameters.MaximumArrivalRate,
                        EndArrivalRate = parameters.MaximumArrivalRate
                    }
                );
                // Same construction as the two-peak case for the first gap; the second gap below
                // reuses newInterval.
                newInterval = (int)((parameters.PeakPeriodStartTimes[1] + parameters.PeakPeriodEndTimes[0]) / 2);
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = (int)parameters.PeakPeriodEndTimes[0],
                        EndTime = newInterval,
                        StartArrivalRate = parameters.MaximumArrivalRate,
                        EndArrivalRate = secondaryArrivalRate
                    }
                );
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = newInterval,
                        EndTime = (int)parameters.PeakPeriodStartTimes[1],
                        StartArrivalRate = secondaryArrivalRate,
                        EndArrivalRate = parameters.MaximumArrivalRate
                    }
                );
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = (int)parameters.PeakPeriodStartTimes[1],
                        EndTime = (int)parameters.PeakPeriodEndTimes[1],
                        StartArrivalRate = parameters.MaximumArrivalRate,
                        EndArrivalRate = parameters.MaximumArrivalRate
                    }
                );
                // The second gap's midpoint overwrites newInterval after the first gap's segments
                // have already copied the old value.
                newInterval = (int)((parameters.PeakPeriodStartTimes[2] + parameters.PeakPeriodEndTimes[1]) / 2);
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = (int)parameters.PeakPeriodEndTimes[1],
                        EndTime = newInterval,
                        StartArrivalRate = parameters.MaximumArrivalRate,
                        EndArrivalRate = secondaryArrivalRate
                    }
                );
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = newInterval,
                        EndTime = (int)parameters.PeakPeriodStartTimes[2],
                        StartArrivalRate = secondaryArrivalRate,
                        EndArrivalRate = parameters.MaximumArrivalRate
                    }
                );
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = (int)parameters.PeakPeriodStartTimes[2],
                        EndTime = (int)parameters.PeakPeriodEndTimes[2],
                        StartArrivalRate = parameters.MaximumArrivalRate,
                        EndArrivalRate = parameters.MaximumArrivalRate
                    }
                );
                // Closing ramp after the third peak, matching the 0.5 weight in the three-peak
                // arrival-rate formula.
                parameters.UsagePatterns.Add(
                    new BusinessObjects.UsagePattern
                    {
                        StartTime = (int)parameters.PeakPeriodEndTimes[2],
                        EndTime = (int)parameters.FacilityClosedTimeStep,
                        StartArrivalRate = parameters.MaximumArrivalRate,
                        EndArrivalRate = 0
                    }
                );
            }
        }

        /// <summary>
        /// Converts the arithmetic mean and standard deviation of shower and sink durations into
        /// natural-log geometric parameters for lognormal sampling. It needs the four duration
        /// inputs set earlier in SetModelParameters and writes four fields.
        /// </summary>
        public void GetNaturalLogGeomParametersForLognormalDistributions(ModelParameters parameters)
        {
            MonteCarloCalculations monteCarloCalculations = new MonteCarloCalculations();

            parameters.ShowerDurationLogGeometricMean = monteCarloCalculations.ReparameterizeArithmeticMeanToNaturalLogarithmOfTheGeometricMeanForLognormalDistribution(parameters.ShowerDurationMean, parameters.ShowerDurationStandardDeviation);
            parameters.ShowerDurationLogGeometricStandardDeviation = monteCarloCalculations.ReparameterizeArithmeticStDevToNaturalLogarithmOfTheGeometricStDevForLognormalDistribution(parameters.ShowerDurationMean, parameters.ShowerDurationStandardDeviation);
            parameters.BathroomSinkDurationLogGeometricMean = monteCarloCalculations.ReparameterizeArithmeticMeanToNaturalLogarithmOfTheGeometricMeanForLognormalDistribution(parameters.BathroomSinkDurationMean, parameters.BathroomSinkDurationStandardDeviation);
            parameters.BathroomSinkDurationLogGeometricStandardDeviation = monteCarloCalculations.ReparameterizeArithmeticStDevToNaturalLogarithmOfTheGeometricStDevForLognormalDistribution(parameters.BathroomSinkDurationMean, parameters.BathroomSinkDurationStandardDeviation);
        }

        /// <summary>
        /// Needs a fully built ModelParameters from SetModelParameters, including usage patterns.
        /// Progress runs from about 0 to 0.8 during the iterations, then 0.825 to 0.975 through the
        /// statistics steps, with 0.9 and 0.95 reported in between.
        /// </summary>
        public void RunMonteCarloSimulation(ModelParameters parameters, Action<double> updateUiProgressAction)
        {
            int maxDegreeOfParallelism = parameters.ParallelOptions.MaxDegreeOfParallelism;

            // Set up storage objects and collections
            InitializeMonteCarloResultCollectionObjects(parameters); 
            // Initial progress is 1/(N+1) of 0.8; for 1000 iterations that is about 0.0008.
            updateUiProgressAction?.Invoke(1.0 / (parameters.NumberOfMonteCarloIterations + 1) * 0.8);

            int numberOfFinishedMonteCarloIterations = 0;

            // Iterations share only the parameters object and its concurrent collections. Each
            // creates its own calculation model and activity generator, so those objects are never
            // shared between threads. ParallelOptions also carries the MaxDegreeOfParallelism used
            // to size the collections.
            Parallel.For(0, parameters.NumberOfMonteCarloIterations, parameters.ParallelOptions, mcIteration =>
            {
                CsbModelCalculations calculationModel = new CsbModelCalculations();
                CsbActivityPatternGenerator generator = new CsbActivityPatternGenerator();

                // A fresh activity pattern is generated per iteration and passed to the three
                // calculation calls, which all receive the same mcIteration index.
                CsbActivityParameterSet csbActivityParameters = generator.CreateCsbActivityPattern(parameters);
                ModelParameterCalculations modelParameterCalculations = calculationModel.RunConcentrationCalculations(parameters, mcIteration, csbActivityParameters);
                calculationModel.StoreActivityPatternSummaryData(parameters, mcIteration, modelParameterCalculations, csbActivityParameters);
                calculationModel.CalculateResults(parameters, mcIteration, modelParameterCalculations, csbActivityParameters);

                // The counter is incremented atomically but read again without synchronization.
                // Progress calls come from worker threads and can arrive slightly out of order.
                // After the last iteration the value is (N+1)/(N+1) × 0.8 = 0.8.
                Interlocked.Increment(ref numberOfFinishedMonteCarloIterations);
                updateUiProgressAction?.Invoke(((double)(numberOfFinishedMonteCarloIterations + 1) / (double)(parameters.NumberOfMonteCarloIterations + 1)) * 0.8);
            });

            // Statistics must come before BuildMonteCarloOutputObjects, which reads the CTE and
            // RME keys these calls add. Table 1 statistics already null SampledUsageValues when
            // IsTest is false.
            SetSimulationResultStatistics(parameters, updateUiProgressAction);
            updateUiProgressAction?.Invoke(0.9);
            SetTable1SummaryStatistics(parameters, updateUiProgressAction);
            updateUiProgressAction?.Invoke(0.95);

            BuildMonteCarloOutputObjects(parameters);
            // Arrival totals are summed after the parallel loop, once every per-iteration entry is
            // complete.
            SetSimulationFacilityArrivalStatistics(parameters);

            // Reduce memory load
            if (!parameters.IsTest)
            {
                // Outside tests these collections are released, so callers that need raw samples
                // afterwards must set IsTest. Concentration and dermal-dose collections are kept.
                parameters.SampledUsageValues = null;
                parameters.MonteCarloInhalationDoses = null;
                parameters.MonteCarloExposureTimes = null;
            }
        }

        /// <summary>
        /// Creates a fresh statistics dictionary, so it must run before
        /// BuildMonteCarloOutputObjects and must not run twice on one result. Each key yields
        /// "_CTE" and "_RME" entries through CalculateResultStatistics.
        /// </summary>
        public void SetSimulationResultStatistics(ModelParameters parameters, Action<double> updateUiProgressAction)
        {
            parameters.SimulationResultStatistics = new Dictionary<string, double>();

            // Inhalation Concentrations
            foreach (var resultKey in parameters.MonteCarloInhalationConcentrations.Keys)
            {
                // OrderBy is deferred, so the sort happens when CalculateResultStatistics
                // enumerates the sequence.
                var orderedData = parameters.MonteCarloInhalationConcentrations[resultKey].OrderBy(x => x);
                // Average daily concentration keys keep their name without a suffix, so
                // BuildMonteCarloOutputObjects can find
                // "AverageDailyExposureConcentration_UGM3_<group>_CTE". Compartment keys get
                // "_InhalationConcentration".
                var resultID = resultKey + (resultKey.Contains("AverageDailyExposureConcentration_UGM3") ? "" : "_InhalationConcentration");

                CalculateResultStatistics(resultID, orderedData, parameters);
            }
            updateUiProgressAction?.Invoke(0.825);

            // Exposure Times
            foreach (var resultKey in parameters.MonteCarloExposureTimes.Keys)
            {
                var orderedData = parameters.MonteCarloExposureTimes[resultKey].OrderBy(x => x);
                var resultID = resultKey + "_ExposureTime";

                CalculateResultStatistics(resultID, orderedData, parameters);
            }
            updateUiProgressAction?.Invoke(0.85);

            // Inhalation & Dermal Doses
            foreach (var userGroup in parameters.FacilityUserGroups)
            {
                foreach (var ageGroup in parameters.AgeGroups)
                {
                    // Indexer lookups assume InitializeMonteCarloResultCollectionObjects created a
                    // bag for every age group and user group; otherwise KeyNotFoundException is
                    // thrown.
                    var orderedInhalationDoseData = parameters.MonteCarloInhalationDoses[ageGroup.AgeGroupDescription + "_" + userGroup].OrderBy(x => x);
                    var inhalationDoseResultID = ageGroup.AgeGroupDescription + "_" + userGroup + "_InhalationDose";

                    CalculateResultStatistics(inhalationDoseResultID, orderedInhalationDoseData, parameters);

                    var orderedDermalDoseData = parameters.MonteCarloDermalDoses[ageGroup.AgeGroupDescription + "_" + userGroup].OrderBy(x => x);
                    var dermalDoseResultID = ageGroup.AgeGroupDescription + "_" + userGroup + "_DermalDose";

                    CalculateResultStatistics(dermalDoseResultID, orderedDermalDoseData, parameters);
                }
            }
            updateUiProgressAction?.Invoke(0.875);

            // Maximum Dermal Doses object
            foreach (var userGroup in parameters.FacilityUserGroups)
            {
                // The "MaximumDose_" entry per user group is summarized alongside the per-age
                // doses.
                var orderedDermalDoseData = parameters.MonteCarloDermalDoses["MaximumDose_" + userGroup].OrderBy(x => x);
                var dermalDoseResultID = "MaximumDose_" + userGroup;

                CalculateResultStatistics(dermalDoseResultID, orderedDermalDoseData, parameters);
            }
        }

        /// <summary>
        /// Adds "_CTE" (50th percentile) and "_RME" (95th percentile) entries by nearest rank:
        /// index = round(p × n) − 1, floored at 0. For n = 1000 the indexes are 499 and 949.
        /// Math.Round rounds halves to even, so n = 1 gives index 0 for both, and n = 3 gives 1 and
        /// 2. Dictionary.Add throws if resultID was already used.
        /// </summary>
        public void CalculateResultStatistics(string resultID, IOrderedEnumerable<float> sortedData, ModelParameters parameters)
        {
            var includeStatistic = sortedData.Count() > 0;
            // When everyone showers, the non-shower group of a shower facility is reported as
            // zeros even if it has samples.
            if (parameters.PercentOfPeopleTakingShowers == 1 && resultID.Contains("PersonsWhoDontShower") && parameters.CsbScenario.HasCommunalShower)
            {
                includeStatistic = false;
            }

            if (includeStatistic)
            {
                // CTE = 50th percentile
                var index = Math.Max(0, (int)Math.Round(0.5 * sortedData.Count()) - 1);
                parameters.SimulationResultStatistics.Add(resultID + "_CTE", sortedData.ElementAt(index));

                // 95th Percentile
                index = Math.Max(0, (int)Math.Round(0.95 * sortedData.Count()) - 1);
                parameters.SimulationResultStatistics.Add(resultID + "_RME", sortedData.ElementAt(index));
            }
            else
            {
                // CTE 
                parameters.SimulationResultStatistics.Add(resultID + "_CTE", 0); 

                // 95th Percentile
                parameters.SimulationResultStatistics.Add(resultID + "_RME", 0); 
            }
        }

        /// <summary>
        /// Reports mean, 50th and 95th percentiles of sampled usage values per user group, using
        /// the same nearest-rank index as CalculateResultStatistics. Empty bags give zeros. It
        /// reads SampledUsageValues, so it must run before that collection is nulled.
        /// </summary>
        public void SetTable1SummaryStatistics(ModelParameters parameters, Action<double> updateUiProgressAction)
        {
            Dictionary<string, IOrderedEnumerable<float>> sortedSampledValues = new Dictionary<string, IOrderedEnumerable<float>>();
            foreach (var sampledKey in parameters.SampledUsageValues.Keys)
            {
                // Sorted views are built once per key and enumerated lazily by Average and
                // ElementAt below.
                sortedSampledValues[sampledKey] = parameters.SampledUsageValues[sampledKey].OrderBy(x => x);
            }

            parameters.UsageSummaryStatistics = new Dictionary<string, double>();

            int index;
            updateUiProgressAction?.Invoke(0.925);

            // SampledTimeInFacility, SampledBathroomSinkUseDuration, SampledTimeInBuilding
            foreach (string userGroup in parameters.FacilityUserGroups)
            {
                // These three usage types are summarized for every user group whether or not a
                // shower exists.
                foreach (string resultsType in new string[] { "SampledTimeInFacility", "SampledBathroomSinkUseDuration", "SampledTimeInBuilding" })
                {
                    string resultKey = resultsType + "_" + userGroup;
                    // Count is taken from the unsorted bag, and the same count sizes the
                    // percentile indexes below.
                    if (parameters.SampledUsageValues[resultKey].Count() > 0)
                    {
                        // Mean Value
                        parameters.UsageSummaryStatistics.Add(resultKey + "_Mean", sortedSampledValues[resultKey].Average());

                        // 50th Percentile
                        index = Math.Max(0, (int)Math.Round(0.5 * parameters.SampledUsageValues[resultKey].Count()) - 1);
                        parameters.UsageSummaryStatistics.Add(resultKey + "_50th", sortedSampledValues[resultKey].ElementAt(index));

                        // 95th Percentile
                        index = Math.Max(0, (int)Math.Round(0.95 * parameters.SampledUsageValues[resultKey].Count()) - 1);
                        parameters.UsageSummaryStatistics.Add(resultKey + "_95th", sortedSampledValues[resultKey].ElementAt(index));
                    }
                    else
                    {
                        // Mean Value
                        parameters.UsageSummaryStatistics.Add(resultKey + "_Mean", 0);

                        // 50th Percentile
                        parameters.UsageSummaryStatistics.Add(resultKey + "_50th", 0);

                        // 95th Percentile
                        parameters.UsageSummaryStatistics.Add(resultKey + "_95th", 0);
                    }
                }
            }
            updateUiProgressAction?.Invoke(0.95);

            // SampledShowerDurations 
            if (parameters.CsbScenario.HasCommunalShower)
            {
                // Shower-duration bags exist for every user group but are summarized only when the
                // facility has a shower.
                foreach (string userGroup in parameters.FacilityUserGroups)
                {
                    foreach (string resultsType in new string[] { "SampledShowerDurations" })
                    {
                        string resultKey = resultsType + "_" + userGroup;

                        if (parameters.SampledUsageValues[resultKey].Count() > 0)
                        {
                            // Mean Value
                            parameters.UsageSummaryStatistics.Add(resultKey + "_Mean", sortedSampledValues[resultKey].Average());

                            // 50th Percentile
                            index = Math.Max(0, (int)Math.Round(0.5 * parameters.SampledUsageValues[resultKey].Count()) - 1);
                            parameters.UsageSummaryStatistics.Add(resultKey + "_50th", sortedSampledValues[resultKey].ElementAt(index));

                            // 95th Percentile
                            index = Math.Max(0, (int)Math.Round(0.95 * parameters.SampledUsageValues[resultKey].Count()) - 1);
                            parameters.UsageSummaryStatistics.Add(resultKey + "_95th", sortedSampledValues[resultKey].ElementAt(index));
                        }
                        else
                        {
                            // Mean Value
                            parameters.UsageSummaryStatistics.Add(resultKey + "_Mean", 0);

                            // 50th Percentile
                            parameters.UsageSummaryStatistics.Add(resultKey + "_50th", 0);

                            // 95th Percentile
                            parameters.UsageSummaryStatistics.Add(resultKey + "_95th", 0);
                        }
                    }
                }
            }
            updateUiProgressAction?.Invoke(0.975);

            // Reduce memory load
            if (!parameters.IsTest)
            {
                // Keys are copied to a list first. Each bag is replaced with null before the
                // dictionary itself is dropped, and only outside tests.
                var keysToRemove = parameters.SampledUsageValues.Keys.ToList();
                foreach (var key in keysToRemove)
                {
                    parameters.SampledUsageValues[key] = null;
                }
                parameters.SampledUsageValues = null;
            }
        }

        /// <summary>
        /// Builds one table set per "CTE_&lt;group&gt;" and "RME_&lt;group&gt;" key, with one
        /// ResultTable per age-group description. Adding a second group with the same description
        /// throws ArgumentException. It reads statistics keys from SetSimulationResultStatistics,
        /// so that must run first.
        /// </summary>
        public void BuildMonteCarloOutputObjects(ModelParameters parameters)
        {
            parameters.MonteCarloResultTables = new Dictionary<string, Dictionary<string, ResultTable>>();

            foreach (var userGroup in parameters.FacilityUserGroups)
            {
                foreach (var resultType in new string[] { "CTE", "RME" })
                {
                    parameters.MonteCarloResultTables.Add(resultType + "_" + userGroup, new Dictionary<string, ResultTable>());
                    foreach (var ageGroup in parameters.AgeGroups)
                    {
                        parameters.MonteCarloResultTables[resultType + "_" + userGroup].Add(
                            ageGroup.AgeGroupDescription,
                            new ResultTable
                            {
                                TotalBodySurfaceArea = (double)ageGroup.TotalBodySurfaceArea.Value,
                                BodyWeight = (double)ageGroup.BodyWeight.Value,
                                DailyBreathingRate = (double)ageGroup.DailyBreathingRate.Value,
                                ShowerBathroomBreathingRate = (double)ageGroup.ShowerBathroomBreathingRate.Value,
                                HandSurfaceArea = (double)ageGroup.HandSurfaceArea.Value,
                                AgeGroupName = ageGroup.AgeGroupDescription
                            }
                        );

                        // The concentration is the same for every age group in a user group; only
                        // the doses differ per age group.
                        var resultID = "AverageDailyExposureConcentration_UGM3_" + userGroup + "_" + resultType;
                        var avgExposureConc = parameters.SimulationResultStatistics[resultID];
                        parameters.MonteCarloResultTables[resultType + "_" + userGroup][ageGroup.AgeGroupDescription].AvgInhalationConcentration = avgExposureConc;
                        // The µg/m³ value is also converted to ppb using the chemical's
                        // MolecularWeight, set by the chemical assignments.
                        parameters.MonteCarloResultTables[resultType + "_" + userGroup][ageGroup.AgeGroupDescription].AvgInhalationConcentrationPpb = UnitConversions.ConvertUGM3ToPpb(avgExposureConc, parameters.MolecularWeight);

                        resultID = ageGroup.AgeGroupDescription + "_" + userGroup + "_InhalationDose_" + resultType;
                        var avgInhalationDose = parameters.SimulationResultStatistics[resultID];
                        parameters.MonteCarloResultTables[resultType + "_" + userGroup][ageGroup.AgeGroupDescription].AvgInhalationDose = avgInhalationDose;

                        resultID = ageGroup.AgeGroupDescription + "_" + userGroup + "_DermalDose_" + resultType;
                        var avgDermalDose = parameters.SimulationResultStatistics[resultID];
                        parameters.MonteCarloResultTables[resultType + "_" + userGroup][ageGroup.AgeGroupDescription].AvgDermalDose = avgDermalDose;

                        // The combined dose is the sum of the inhalation and dermal values at the
                        // same statistic, CTE or RME, not a percentile of summed samples.
                        parameters.MonteCarloResultTables[resultType + "_" + userGroup][ageGroup.AgeGroupDescription].AvgInhalationDermalPlusDose = avgInhalationDose + avgDermalDose;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new dictionary holding only seven settings: scenario ID, four contaminant
        /// values, the CAS number and person count. Each is read as a string through the service
        /// with the current overrides applied. The caller's dictionary is not changed.
        /// </summary>
        public void AssignOverrideSettingsForDefaultParameters(
            ICustomSettingsService customSettingsService,
            Dictionary<string, string> overrideSettings,
            out Dictionary<string, string> overrideSettingsForDefaultParameters)
        {
            overrideSettingsForDefaultParameters = new Dictionary<string, string>
            {
                { "CsbScenario.ScenarioId", customSettingsService.GetCustomSetting<string>("CsbScenario.ScenarioId", overrideSettings) },
                { "Contaminant.Name", customSettingsService.GetCustomSetting<string>("Contaminant.Name", overrideSettings) },
                { "Contaminant.CasNumber", customSettingsService.GetCustomSetting<string>("Contaminant.CasNumber", overrideSettings) },
                { "Contaminant.ConcentrationInWaterInUgL", customSettingsService.GetCustomSetting<string>("Contaminant.ConcentrationInWaterInUgL", overrideSettings) },
                { "Contaminant.ConcentrationInAirInUgL", customSettingsService.GetCustomSetting<string>("Contaminant.ConcentrationInAirInUgL", overrideSettings) },
                { "Contaminant.ConcentrationInMainBuildingInUgL", customSettingsService.GetCustomSetting<string>("Contaminant.ConcentrationInMainBuildingInUgL", overrideSettings) },

                { "HouseholdScenarios.NumberOfPersons", customSettingsService.GetCustomSetting<string>("HouseholdScenarios.NumberOfPersons", overrideSettings) }
        };
        }

        /// <summary>
        /// Replaces every Monte Carlo collection on parameters. The first constructor argument is
        /// the concurrency level and the second a capacity hint only. Every key later read by
        /// indexer in the statistics methods is created here.
        /// </summary>
        public void InitializeMonteCarloResultCollectionObjects(ModelParameters parameters)
        {
            int maxDegreeOfParallelism = parameters.ParallelOptions.MaxDegreeOfParallelism;
            // Matches NumberOfCompartmentsWithVariableConcentrations from SetModelParameters: 2
            // with a shower, 1 without.
            int iOfCompartmentsWithVarConcs = parameters.CsbScenario.HasCommunalShower ? 2 : 1;
            // The shared compartment label changes with the scenario, so result keys read "Locker
            // Room and Bathroom_<group>" or "Bathroom_<group>".
            string commonAreaDesc = parameters.CsbScenario.HasCommunalShower ? "Locker Room and Bathroom" : "Bathroom";

            // Set up storage objects for Monte Carlo results
            parameters.MonteCarloInhalationConcentrations = new ConcurrentDictionary<string, ConcurrentBag<float>>(maxDegreeOfParallelism, 6 * iOfCompartmentsWithVarConcs);
            parameters.MonteCarloInhalationDoses = new ConcurrentDictionary<string, ConcurrentBag<float>>(maxDegreeOfParallelism, parameters.AgeGroups.Count() * iOfCompartmentsWithVarConcs);
            parameters.MonteCarloDermalDoses = new ConcurrentDictionary<string, ConcurrentBag<float>>(maxDegreeOfParallelism, ((parameters.AgeGroups.Count() + 1) * iOfCompartmentsWithVarConcs));
            parameters.SampledUsageValues = new ConcurrentDictionary<string, ConcurrentBag<float>>(maxDegreeOfParallelism, 6 * iOfCompartmentsWithVarConcs);
            parameters.MonteCarloExposureTimes = new ConcurrentDictionary<string, ConcurrentBag<float>>();

            // Prepopulate Dictionaries to avoid issues with parallel operations
            foreach (var userGroup in parameters.FacilityUserGroups)
            {
                // This key has no "_InhalationConcentration" suffix added later, which keeps it
                // matching the lookup in BuildMonteCarloOutputObjects.
                parameters.MonteCarloInhalationConcentrations.TryAdd("AverageDailyExposureConcentration_UGM3_" + userGroup, new ConcurrentBag<float>());
                foreach (BusinessObjects.Model.AgeGroup ag in parameters.AgeGroups)
                {
                    parameters.MonteCarloDermalDoses.TryAdd(ag.AgeGroupDescription + "_" + userGroup, new ConcurrentBag<float>());
                    parameters.MonteCarloInhalationDoses.TryAdd(ag.AgeGroupDescription + "_" + userGroup, new ConcurrentBag<float>());
                }
                parameters.MonteCarloDermalDoses.TryAdd("MaximumDose_" + userGroup, new ConcurrentBag<float>());

                parameters.SampledUsageValues.TryAdd("SampledShowerDurations_" + userGroup, new ConcurrentBag<float>());
                parameters.SampledUsageValues.TryAdd("SampledTimeInFacility_" + userGroup, new ConcurrentBag<float>());
                parameters.SampledUsageValues.TryAdd("SampledBathroomSinkUseDuration_" + userGroup, new ConcurrentBag<float>());
                parameters.SampledUsageValues.TryAdd("SampledTimeInBuilding_" + userGroup, new ConcurrentBag<float>());

                // Concentrations and exposure times get the same compartment keys. Exposure times
                // also track time away from the building.
                parameters.MonteCarloInhalationConcentrations.TryAdd(commonAreaDesc + "_" + userGroup, new ConcurrentBag<float>());
                parameters.MonteCarloInhalationConcentrations.TryAdd("Main Building_" + userGroup, new ConcurrentBag<float>());
                parameters.MonteCarloExposureTimes.TryAdd(commonAreaDesc + "_" + userGroup, new ConcurrentBag<float>());
                parameters.MonteCarloExposureTimes.TryAdd("Main Building_" + userGroup, new ConcurrentBag<float>());
                parameters.MonteCarloExposureTimes.TryAdd("Away from Building_" + userGroup, new ConcurrentBag<float>());

                if (parameters.CsbScenario.HasCommunalShower) 
                {
                    // TryAdd leaves existing keys untouched, so the two repeated keys change
                    // nothing; only the shower-area entries are new.
                    parameters.MonteCarloInhalationConcentrations.TryAdd(commonAreaDesc + "_" + userGroup, new ConcurrentBag<float>());
                    parameters.MonteCarloInhalationConcentrations.TryAdd("Main Building_" + userGroup, new ConcurrentBag<float>());
                    parameters.MonteCarloInhalationConcentrations.TryAdd("Shower area_" + userGroup, new ConcurrentBag<float>());
                    
                    parameters.MonteCarloExposureTimes.TryAdd("Shower area_" + userGroup, new ConcurrentBag<float>());
                }
            }

            // One statistics object per iteration index from 0 to N−1, each with 9 rejection-code
            // counters. SetSimulationFacilityArrivalStatistics reads exactly these indexes.
            parameters.IterationFacilityArrivalStatistics = new ConcurrentDictionary<int, CsbArrivalStatistics>(maxDegreeOfParallelism, parameters.NumberOfMonteCarloIterations);
            for (int i = 0; i < parameters.NumberOfMonteCarloIterations; i++)
            {
                parameters.IterationFacilityArrivalStatistics[i] = new CsbArrivalStatistics();
                parameters.IterationFacilityArrivalStatistics[i].nRejectionCodes = new int[9];
            }

        }

        /// <summary>
        /// Sums each per-iteration counter and each of the 9 rejection codes into one simulation
        /// total. Outside tests it then nulls every entry and the dictionary, so it can run only
        /// once per simulation.
        /// </summary>
        public void SetSimulationFacilityArrivalStatistics(ModelParameters parameters)
        {
            parameters.SimulationFacilityArrivalStatistics = new CsbArrivalStatistics();
            parameters.SimulationFacilityArrivalStatistics.nRejectionCodes = new int[9];
            for (int i = 0; i < parameters.NumberOfMonteCarloIterations; i++)
            {
                parameters.SimulationFacilityArrivalStatistics.nIterationsWithArrivals += parameters.IterationFacilityArrivalStatistics[i].nIterationsWithArrivals;
                parameters.SimulationFacilityArrivalStatistics.nIterationsWithoutArrivals += parameters.IterationFacilityArrivalStatistics[i].nIterationsWithoutArrivals;
                parameters.SimulationFacilityArrivalStatistics.nArrivals += parameters.IterationFacilityArrivalStatistics[i].nArrivals;
                parameters.SimulationFacilityArrivalStatistics.nSuccessfulArrivals += parameters.IterationFacilityArrivalStatistics[i].nSuccessfulArrivals;
                parameters.SimulationFacilityArrivalStatistics.nRejectedArrivals += parameters.IterationFacilityArrivalStatistics[i].nRejectedArrivals;
                // The loop length comes from the 9-slot total array, matching the 9 slots
                // allocated per iteration.
                for (int j = 0; j < parameters.SimulationFacilityArrivalStatistics.nRejectionCodes.Length; j++)
                {
                    parameters.SimulationFacilityArrivalStatistics.nRejectionCodes[j] += parameters.IterationFacilityArrivalStatistics[i].nRejectionCodes[j];
                }

                if (!parameters.IsTest)
                {
                    // Each entry is released right after being added to the totals, which keeps
                    // peak memory lower for large iteration counts.
                    parameters.IterationFacilityArrivalStatistics[i].nRejectionCodes = null;
                    parameters.IterationFacilityArrivalStatistics[i] = null;
                }
            }
            if (!parameters.IsTest)
            {
                parameters.IterationFacilityArrivalStatistics = null;
            }
        }
    }
}
