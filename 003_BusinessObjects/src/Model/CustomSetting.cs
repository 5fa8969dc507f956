/*
 * Saves user settings as name and value text pairs, one row per Name. SettingName builds the
 * stored name, adding an index for repeated items. Identifiers collects every known name as nested
 * string constants, whose nesting mostly mirrors the key text, so callers can write a setting name
 * as a dotted path. Every value is stored as a string whatever its meaning, so callers must format
 * it on write and parse it on read.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    public class CustomSetting : BaseEntity
    {
        /// <summary>
        /// Returns the name unchanged when index is null, and otherwise appends the index in square
        /// brackets. For example, SettingName("Site.Name", 2) gives "Site.Name[2]", and
        /// SettingName("Site.Name", null) gives "Site.Name". Index 0 still gets brackets,
        /// "Site.Name[0]", because only null skips them. Each indexed form is a different Name, so
        /// it is saved as a separate row.
        /// </summary>
        public static string SettingName(string name, int? index)
        {
            if (index == null)
            {
                return name;
            }
            else
            {
                return string.Format("{0}[{1}]", name, index);
            }
        }

        /// <summary>
        /// Name is the primary key, so saving two values under the same name cannot give two rows.
        /// Indexed names from SettingName count as different keys.
        /// </summary>
        [Key]
        public string Name { get; set; }

        /// <summary>
        /// Numbers, flags and times are all kept here as text.
        /// </summary>
        public string Value { get; set; }


        /// <summary>
        /// Most constants hold their own path below Identifiers, joined by dots, for example
        /// ActivityPatterns.People.Morning.ActivityDuration. The two appliance schedule groups and
        /// ResScenario.IsBathroomFanOn do not follow this. Changing any string changes the stored
        /// key, and rows saved under the old text are then no longer found by it.
        /// </summary>
        public static class Identifiers
        {
            /// <summary>
            /// These four keys sit at the top level with no group prefix.
            /// </summary>
            public const string Version = "Version";

            public const string LastNavigatedTabIndex = "LastNavigatedTabIndex";

            public const string Notes = "Notes";

            public const string Pathway = "Pathway";

            /// <summary>
            /// Keys for the daily activity pattern: end times, time away from home, bathroom and
            /// sink limits, and morning and evening activities.
            /// </summary>
            public static class ActivityPatterns
            {
                /// <summary>
                /// Unlike the other keys here, this is a static field, not a const.
                /// </summary>
                public static string TargetPerson = "ActivityPatterns.TargetPerson";

                /// <summary>
                /// Each end time is split into separate Hours and Minutes keys, so one time takes
                /// two rows. Unlike the appliance and facility times, these have no Am key.
                /// </summary>
                public static class ActivityEndTimes
                {
                    public static class Evening
                    {
                        public const string Hours = "ActivityPatterns.ActivityEndTimes.Evening.Hours";

                        public const string Minutes = "ActivityPatterns.ActivityEndTimes.Evening.Minutes";
                    }

                    public static class Morning
                    {
                        public const string Hours = "ActivityPatterns.ActivityEndTimes.Morning.Hours";

                        public const string Minutes = "ActivityPatterns.ActivityEndTimes.Morning.Minutes";
                    }
                }
                /// <summary>
                /// The away-from-home start and end times are also each split into Hours and
                /// Minutes rows.
                /// </summary>
                public static class HomeOptions
                {
                    public static class AwayFromHomeEndTime
                    {
                        public const string Hours = "ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Hours";

                        public const string Minutes = "ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Minutes";
                    }

                    public static class AwayFromHomeStartTime
                    {
                        public const string Hours = "ActivityPatterns.HomeOptions.AwayFromHomeStartTime.Hours";

                        public const string Minutes = "ActivityPatterns.HomeOptions.AwayFromHomeStartTime.Minutes";
                    }
                }

                /// <summary>
                /// Intervals, counts and durations for bathroom, shower and kitchen sink use, each
                /// stored under its own key.
                /// </summary>
                public static class OtherInformation
                {
                    public const string TimeBetweenConsecutiveShowersOrBaths = "ActivityPatterns.OtherInformation.TimeBetweenConsecutiveShowersOrBaths";

                    public const string MaximumBathroomVisits = "ActivityPatterns.OtherInformation.MaximumBathroomVisits";

                    public const string MaximumKitchenSinkUses = "ActivityPatterns.OtherInformation.MaximumKitchenSinkUses";

                    public const string TimeBetweenAdditionalBathroomVisits = "ActivityPatterns.OtherInformation.TimeBetweenAdditionalBathroomVisits";

                    public const string DurationOfRegularBathroomStay = "ActivityPatterns.OtherInformation.DurationOfRegularBathroomStay";

                    public const string DurationOfFinalBathroomStay = "ActivityPatterns.OtherInformation.DurationOfFinalBathroomStay";
                }

                /// <summary>
                /// IsHomeAllDay is one flag for the group, while Morning and Evening each hold the
                /// same four activity keys. Only the Morning or Evening segment differs between the
                /// two sets of key text.
                /// </summary>
                public static class People
                {
                    public const string IsHomeAllDay = "ActivityPatterns.People.IsHomeAllDay";
                    public static class Evening
                    {
                        public const string ActivityTypeAndCompartment = "ActivityPatterns.People.Evening.ActivityTypeAndCompartment";

                        public const string ActivityDuration = "ActivityPatterns.People.Evening.ActivityDuration";

                        public const string TimeInBathroomAfterActivity = "ActivityPatterns.People.Evening.TimeInBathroomAfterActivity";

                        public const string PersonHelpingWithBath = "ActivityPatterns.People.Evening.PersonHelpingWithBath";
                    }

                    public static class Morning
                    {
                        public const string ActivityTypeAndCompartment = "ActivityPatterns.People.Morning.ActivityTypeAndCompartment";

                        public const string ActivityDuration = "ActivityPatterns.People.Morning.ActivityDuration";

                        public const string TimeInBathroomAfterActivity = "ActivityPatterns.People.Morning.TimeInBathroomAfterActivity";

                        public const string PersonHelpingWithBath = "ActivityPatterns.People.Morning.PersonHelpingWithBath";
                    }
                }
            }

            /// <summary>
            /// The group name is used as spelled, and every key below starts with this same
            /// spelling, so correcting it would change every stored appliance key.
            /// </summary>
            public static class ApplicanceParameters
            {
                /// <summary>
                /// Sink flow, sink duration and toilet flush volume for the bathroom compartment.
                /// </summary>
                public static class BathroomCompartmentParameters
                {
                    public const string BathroomSinkFlowRate = "ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkFlowRate";

                    public const string BathroomSinkDurationPerUse = "ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkDurationPerUse";

                    public const string ToiletVolumePerFlush = "ApplicanceParameters.BathroomCompartmentParameters.ToiletVolumePerFlush";
                }

                public static class BathtubParameters
                {
                    public const string BathtubVolume = "ApplicanceParameters.BathtubParameters.BathtubVolume";
                }

                /// <summary>
                /// Washer volume and cycle duration per cycle. The washer start time is held
                /// separately in ClothesWasherStartTimes.
                /// </summary>
                public static class ClothesWasherParameters
                {
                    public const string ClothesWasherVolumePerCycle = "ApplicanceParameters.ClothesWasherParameters.ClothesWasherVolumePerCycle";

                    public const string ClothesWasherCycleDuration = "ApplicanceParameters.ClothesWasherParameters.ClothesWasherCycleDuration";
                }

                /// <summary>
                /// The class is named ClothesWasherStartTimes, but its key text uses
                /// ClothesWasherSchedule. The stored rows follow the string, not the class name. A
                /// start time is split over Hours, Minutes and Am rows.
                /// </summary>
                public static class ClothesWasherStartTimes
                {
                    public const string Hours = "ApplicanceParameters.ClothesWasherSchedule.Hours";

                    public const string Minutes = "ApplicanceParameters.ClothesWasherSchedule.Minutes";

                    public const string Am = "ApplicanceParameters.ClothesWasherSchedule.Am";
                }

                /// <summary>
                /// As with the washer, the key text says DishwasherSchedule although the class says
                /// DishwasherStartTimes. The time is split over three rows in the same way.
                /// </summary>
                public static class DishwasherStartTimes
                {
                    public const string Hours = "ApplicanceParameters.DishwasherSchedule.Hours";

                    public const string Minutes = "ApplicanceParameters.DishwasherSchedule.Minutes";

                    public const string Am = "ApplicanceParameters.DishwasherSchedule.Am";
                }

                /// <summary>
                /// One fan rate for the house bathroom plus separate total exhaust rates for the
                /// communal bathroom and communal shower.
                /// </summary>
                public static class ExhaustFanParameters
                {
                    public const string ExhaustFanFlowRate = "ApplicanceParameters.ExhaustFanParameters.ExhaustFanFlowRate";

                    public const string CommunalBathroomTotalExhaustRate = "ApplicanceParameters.ExhaustFanParameters.CommunalBathroomTotalExhaustRate";

                    public const string CommunalShowerTotalExhaustRate = "ApplicanceParameters.ExhaustFanParameters.CommunalShowerTotalExhaustRate";
                }

                /// <summary>
                /// Kitchen sink, utility sink and dishwasher figures grouped under the main house
                /// compartment. The dishwasher volume and duration live here, not beside its
                /// start-time keys.
                /// </summary>
                public static class MainHouseCompartmentParameters
                {
                    public const string KitchenSinkFlowRate = "ApplicanceParameters.MainHouseCompartmentParameters.KitchenSinkFlowRate";

                    public const string KitchenSinkDurationPerUse = "ApplicanceParameters.MainHouseCompartmentParameters.KitchenSinkDurationPerUse";

                    public const string UtilitySinkVolumeUserPerPerson = "ApplicanceParameters.MainHouseCompartmentParameters.UtilitySinkVolumeUserPerPerson";

                    public const string DishwasherVolumePerCycle = "ApplicanceParameters.MainHouseCompartmentParameters.DishwasherVolumePerCycle";

                    public const string DishwasherCycleDuration = "ApplicanceParameters.MainHouseCompartmentParameters.DishwasherCycleDuration";
                }

                public static class ShowerCompartmentParameters
                {
                    public const string ShowerFlowRate = "ApplicanceParameters.ShowerCompartmentParameters.ShowerFlowRate";
                }

                public static class SupplyAirParameters
                {
                    public const string OutdoorAirSupplyRate = "ApplicanceParameters.SupplyAirParameters.OutdoorAirSupplyRate";
                }
            }

            /// <summary>
            /// Each of the three concentrations, in water, in air and in the main building, has
            /// four keys: the value, the value in ug/L, the raw text as typed, and a unit id. These
            /// are four separate rows per medium.
            /// </summary>
            public static class Contaminant
            {
                public const string Name = "Contaminant.Name";

                public const string CasNumber = "Contaminant.CasNumber";

                public const string Synonyms = "Contaminant.Synonyms";

                /// <summary>
                /// The search mode is stored next to the name, CAS number and synonyms.
                /// </summary>
                public const string SearchMode = "Contaminant.SearchMode";

                public const string ConcentrationInWater = "Contaminant.ConcentrationInWater";

                public const string ConcentrationInWaterInUgL = "Contaminant.ConcentrationInWaterInUgL";

                public const string ConcentrationInWaterRawText = "Contaminant.ConcentrationInWaterRawText";

                public const string WaterUnitId = "Contaminant.WaterUnitId";

                public const string ConcentrationInAir = "Contaminant.ConcentrationInAir";

                public const string ConcentrationInAirInUgL = "Contaminant.ConcentrationInAirInUgL";

                public const string ConcentrationInAirRawText = "Contaminant.ConcentrationInAirRawText";

                public const string AirUnitId = "Contaminant.AirUnitId";

                public const string ConcentrationInMainBuilding = "Contaminant.ConcentrationInMainBuilding";

                public const string ConcentrationInMainBuildingInUgL = "Contaminant.ConcentrationInMainBuildingInUgL";

                public const string ConcentrationInMainBuildingRawText = "Contaminant.ConcentrationInMainBuildingRawText";

                public const string MainBuildingUnitId = "Contaminant.MainBuildingUnitId";

                /// <summary>
                /// One ppb flag and one exposure-route key serve the whole contaminant.
                /// </summary>
                public const string AreUnitsPpb = "Contaminant.AreUnitsPpb";

                public const string ExposureRoutesAvailable = "Contaminant.ExposureRoutesAvailable";
            }

            /// <summary>
            /// Shower and bathroom sink durations each get a mean and a standard deviation. The
            /// other three keys are single average times around showers and bathroom-only visits.
            /// </summary>
            public static class CsbActivityDurationParameters
            {
                public const string ShowerDurationMean = "CsbActivityDurationParameters.ShowerDurationMean";

                public const string ShowerDurationStandardDeviation = "CsbActivityDurationParameters.ShowerDurationStandardDeviation";

                public const string AverageTimeBeforeShower = "CsbActivityDurationParameters.AverageTimeBeforeShower";

                public const string AverageTimeAfterShower = "CsbActivityDurationParameters.AverageTimeAfterShower";

                public const string AverageTimeBathroomOnlyVisit = "CsbActivityDurationParameters.AverageTimeBathroomOnlyVisit";

                public const string BathroomSinkDurationMean = "CsbActivityDurationParameters.BathroomSinkDurationMean";

                public const string BathroomSinkDurationStandardDeviation = "CsbActivityDurationParameters.BathroomSinkDurationStandardDeviation";
            }

            /// <summary>
            /// This holds the selected CsbScenario's ScenarioId as text.
            /// </summary>
            public static class CsbScenario
            {
                public const string ScenarioId = "CsbScenario.ScenarioId";
            }

            /// <summary>
            /// These keys belong to the shared-facility simulation. Each building-type constant
            /// here holds its own key text, so each flag is saved in its own stored row.
            /// </summary>
            public static class CsbSimulation
            {
                public const string IsCustom = "CsbSimulation.IsCustom";

                public const string IsFacilityTypeBathroomOnly = "CsbSimulation.IsFacilityTypeBathroomOnly";

                public const string IsCommercialGym = "CsbSimulation.IsCommercialGym";

                public const string IsCommercialDaycare = "CsbSimulation.IsCommercialDaycare";

                public const string IsDormOrBarracks = "CsbSimulation.IsDormOrBarracks";

                public const string IsOffice = "CsbSimulation.IsOffice";

                public const string IsSchool = "CsbSimulation.IsSchool";

                public const string IsOther = "CsbSimulation.IsOther";

                /// <summary>
                /// The iteration count and parallelism limit are stored as text like every other
                /// value, so readers must parse them before use.
                /// </summary>
                public const string NumberOfMonteCarloIterations = "CsbSimulation.NumberOfMonteCarloIterations";

                public const string MaxDegreeOfParallelism = "CsbSimulation.MaxDegreeOfParallelism";

                public const string IsTest = "CsbSimulation.IsTest";
            }

            /// <summary>
            /// Building use, time in building, visits and shower share, plus the open, closed and
            /// peak-period times and one exposure group.
            /// </summary>
            public static class CsbUsageParameters
            {
                public const string OtherBuildingType = "CsbUsageParameters.OtherBuildingType";

                public const string IsTimeInBuildingConstantValue = "CsbUsageParameters.IsTimeInBuildingConstantValue";

                public const string TimeInBuilding = "CsbUsageParameters.TimeInBuilding";

                public const string AverageBathroomVisitsPerPerson = "CsbUsageParameters.AverageBathroomVisitsPerPerson";

                public const string PercentOfPeopleTakingShowers = "CsbUsageParameters.PercentOfPeopleTakingShowers";

                public const string IsUsagePatternPeakHours = "CsbUsageParameters.IsUsagePatternPeakHours";

                public const string IsClosedPartOfTheDay = "CsbUsageParameters.IsClosedPartOfTheDay";

                /// <summary>
                /// Closed, open, peak start and peak end times each take three rows: Hours, Minutes
                /// and Am.
                /// </summary>
                public static class ClosedTime
                {
                    public const string Hours = "CsbUsageParameters.ClosedTime.Hours";

                    public const string Minutes = "CsbUsageParameters.ClosedTime.Minutes";

                    public const string Am = "CsbUsageParameters.ClosedTime.Am";
                }

                /// <summary>
                /// The same six exposure-group keys appear under FacilityInformation and
                /// HouseholdScenarios with different prefixes. These are the description and five
                /// measures that AgeGroup holds, so each copy is saved separately.
                /// </summary>
                public static class ExposureGroup
                {
                    public const string Name = "CsbUsageParameters.ExposureGroup.Name";

                    public const string TotalBodySurfaceArea = "CsbUsageParameters.ExposureGroup.TotalBodySurfaceArea";

                    public const string HandSurfaceArea = "CsbUsageParameters.ExposureGroup.HandSurfaceArea";

                    public const string BodyWeight = "CsbUsageParameters.ExposureGroup.BodyWeight";

                    public const string DailyBreathingRate = "CsbUsageParameters.ExposureGroup.DailyBreathingRate";

                    public const string ShowerBathroomBreathingRate = "CsbUsageParameters.ExposureGroup.ShowerBathroomBreathingRate";
                }

                public static class OpenTime
                {
                    public const string Hours = "CsbUsageParameters.OpenTime.Hours";

                    public const string Minutes = "CsbUsageParameters.OpenTime.Minutes";

                    public const string Am = "CsbUsageParameters.OpenTime.Am";
                }

                public static class PeakPeriodEndTimes
                {
                    public const string Hours = "CsbUsageParameters.PeakPeriodEndTimes.Hours";

                    public const string Minutes = "CsbUsageParameters.PeakPeriodEndTimes.Minutes";

                    public const string Am = "CsbUsageParameters.PeakPeriodEndTimes.Am";
                }

                public static class PeakPeriodStartTimes
                {
                    public const string Hours = "CsbUsageParameters.PeakPeriodStartTimes.Hours";

                    public const string Minutes = "CsbUsageParameters.PeakPeriodStartTimes.Minutes";

                    public const string Am = "CsbUsageParameters.PeakPeriodStartTimes.Am";
                }
            }

            /// <summary>
            /// Fixture counts plus communal shower and bathroom figures. Each of those two rooms
            /// has an open and a closed air exchange rate, but only one volume.
            /// </summary>
            public static class FacilityInformation
            {
                public const string NumberOfShowers = "FacilityInformation.NumberOfShowers";

                public const string NumberOfToilets = "FacilityInformation.NumberOfToilets";

                public const string NumberOfBathroomSinks = "FacilityInformation.NumberOfBathroomSinks";

                public static class AirExchangeRates
                {
                    public const string CommunalShowerOpen = "FacilityInformation.AirExchangeRates.CommunalShowerOpen";

                    public const string CommunalShowerClosed = "FacilityInformation.AirExchangeRates.CommunalShowerClosed";

                    public const string CommunalBathroomOpen = "FacilityInformation.AirExchangeRates.CommunalBathroomOpen";

                    public const string CommunalBathroomClosed = "FacilityInformation.AirExchangeRates.CommunalBathroomClosed";
                }

                public static class CompartmentVolumes
                {
                    public const string CommunalShower = "FacilityInformation.CompartmentVolumes.CommunalShower";

                    public const string CommunalBathroom = "FacilityInformation.CompartmentVolumes.CommunalBathroom";
                }

                public static class ExposureGroup
                {
                    public const string Name = "FacilityInformation.ExposureGroup.Name";

                    public const string TotalBodySurfaceArea = "FacilityInformation.ExposureGroup.TotalBodySurfaceArea";

                    public const string HandSurfaceArea = "FacilityInformation.ExposureGroup.HandSurfaceArea";

                    public const string BodyWeight = "FacilityInformation.ExposureGroup.BodyWeight";

                    public const string DailyBreathingRate = "FacilityInformation.ExposureGroup.DailyBreathingRate";

                    public const string ShowerBathroomBreathingRate = "FacilityInformation.ExposureGroup.ShowerBathroomBreathingRate";
                }
            }

            /// <summary>
            /// AirExchangeRates and CompartmentVolumes use the same five names: MainHouse, then
            /// Bathroom1, Shower1, Bathroom2 and Shower2. This gives each compartment a rate key
            /// and a volume key.
            /// </summary>
            public static class HouseInformation
            {
                public const string NumberOfBathroomsWithShowers = "HouseInformation.NumberOfBathroomsWithShowers";

                public const string BathtubAndShowerCombined = "HouseInformation.BathtubAndShowerCombined";

                public const string ExhaustFanInBathroom = "HouseInformation.ExhaustFanInBathroom";

                public const string ClothesWasherLocation = "HouseInformation.ClothesWasherLocation";

                public static class AirExchangeRates
                {
                    public const string MainHouse = "HouseInformation.AirExchangeRates.MainHouse";

                    public const string Bathroom1 = "HouseInformation.AirExchangeRates.Bathroom1";

                    public const string Shower1 = "HouseInformation.AirExchangeRates.Shower1";

                    public const string Bathroom2 = "HouseInformation.AirExchangeRates.Bathroom2";

                    public const string Shower2 = "HouseInformation.AirExchangeRates.Shower2";
                }

                public static class CompartmentVolumes
                {
                    public const string MainHouse = "HouseInformation.CompartmentVolumes.MainHouse";

                    public const string Bathroom1 = "HouseInformation.CompartmentVolumes.Bathroom1";

                    public const string Shower1 = "HouseInformation.CompartmentVolumes.Shower1";

                    public const string Bathroom2 = "HouseInformation.CompartmentVolumes.Bathroom2";

                    public const string Shower2 = "HouseInformation.CompartmentVolumes.Shower2";
                }
            }

            /// <summary>
            /// The person count and an exposure group with the same six fields as the other two
            /// exposure-group blocks.
            /// </summary>
            public static class HouseholdScenarios
            {
                public const string NumberOfPersons = "HouseholdScenarios.NumberOfPersons";

                public static class ExposureGroup
                {
                    public const string Name = "HouseholdScenarios.ExposureGroup.Name";

                    public const string TotalBodySurfaceArea = "HouseholdScenarios.ExposureGroup.TotalBodySurfaceArea";

                    public const string HandSurfaceArea = "HouseholdScenarios.ExposureGroup.HandSurfaceArea";

                    public const string BodyWeight = "HouseholdScenarios.ExposureGroup.BodyWeight";

                    public const string DailyBreathingRate = "HouseholdScenarios.ExposureGroup.DailyBreathingRate";

                    public const string ShowerBathroomBreathingRate = "HouseholdScenarios.ExposureGroup.ShowerBathroomBreathingRate";
                }
            }

            public static class ResScenario
            {
                public const string ScenarioId = "ResScenario.ScenarioId";
                /// <summary>
                /// The constant is named IsBathroomFanOn, but its stored text is
                /// ResScenario.IsFanOn, so renaming the constant leaves saved rows alone.
                /// </summary>
                public const string IsBathroomFanOn = "ResScenario.IsFanOn";

                public const string IsBathroomDoorOpen = "ResScenario.IsBathroomDoorOpen";

                public const string DoOtherScenariosExist = "ResScenario.DoOtherScenariosExist";

                public const string ScenarioParametersOnly = "ResScenario.ScenarioParametersOnly";
            }

            /// <summary>
            /// ResSimulation has only an IsCustom key, while CsbSimulation has many keys.
            /// </summary>
            public static class ResSimulation
            {
                public const string IsCustom = "ResSimulation.IsCustom";
            }

            /// <summary>
            /// Site details, with StateId, State and OtherState kept as three separate keys.
            /// </summary>
            public static class Site
            {
                public const string Name = "Site.Name";

                public const string Address = "Site.Address";

                public const string City = "Site.City";

                public const string StateId = "Site.StateId";

                public const string State = "Site.State";

                public const string OtherState = "Site.OtherState";

                public const string Zip = "Site.Zip";
            }
        }
    }
}
