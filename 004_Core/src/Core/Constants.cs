using System;

namespace Core
{
    /// <summary>
    /// Constants used throughout the application.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// The local app folder name.
        /// </summary>
        public const string ApplicationDirectory = "NORLABEXShowerModel";

        /// <summary>
        /// The documents folder name.
        /// </summary>
        public const string DocumentsDirectory = "Documents";

        /// <summary>
        /// The database folder name.
        /// </summary>
        public const string DatabaseDirectory = "Database";

        /// <summary>
        /// The special images folder name.
        /// </summary>
        public const string SpecialImagesDirectory = "SpecialImages";

        /// <summary>
        /// The name of the template database file.
        /// </summary>
        public const string DatabaseTemplateFilename = "DatabaseTemplate";

        /// <summary>
        /// The user database filename without extension.
        /// </summary>
        public const string DatabaseFilename = "ShowerModel";

        /// <summary>
        /// The database file extension.
        /// </summary>
        public const string DatabaseExtension = "showermodel";

        /// <summary>
        /// The database file extension.
        /// </summary>
        public const string DatabasePhastExtension = "showermodelphastexport";

        /// <summary>
        /// The exported database file extension.
        /// </summary>
        public const string DatabaseExportExtension = "accdb";

        /// <summary>
        /// The(Figure 3) Activity Pattern Diagram filename without extension.
        /// </summary>
        public const string Figure3ImageFilename = "ActivityPatternDiagram";

        /// <summary>
        /// The number of significant figures to be applied in all decimal conversions, unless otherwise specified.
        /// </summary>
        public const int DefaultDecimalSignificantFigures = 2;

        /// <summary>
        /// The full report identifier.
        /// </summary>
        public const string FullReport = "FullReport";

        /// <summary>
        /// The Excel file extension.
        /// </summary>
        public const string ExcelExtension = "xlsx";

        /// <summary>
        /// The Word file extension.
        /// </summary>
        public const string WordExtension = "docx";

        /// <summary>
        /// The JSON file extension.
        /// </summary>
        public const string JsonExtension = "json";

        /// <summary>
        /// Fractional release value for the appliance type Shower
        /// </summary>
        public const string FractionalReleaseShower = "Fs";

        /// <summary>
        /// Fractional release value for the appliance type Bath Tub
        /// </summary>
        public const string FractionalReleaseBathTub = "Fbt";

        /// <summary>
        /// Fractional release value for the appliance type Bath Sink
        /// </summary>
        public const string FractionalReleaseBathSink = "Fbs";

        /// <summary>
        /// Fractional release value for the appliance type Toilet
        /// </summary>
        public const string FractionalReleaseToilet = "Ft";

        /// <summary>
        /// Fractional release value for the appliance type Clothes Washer
        /// </summary>
        public const string FractionalReleaseClothesWasher = "Fcw";

        /// <summary>
        /// Fractional release value for the appliance type Dish Washer
        /// </summary>
        public const string FractionalReleaseDishWasher = "Fdw";

        /// <summary>
        /// Fractional release value for the appliance type Kitchen Sink
        /// </summary>
        public const string FractionalReleaseKitchenSink = "Fks";

        /// <summary>
        /// Henry's Law constant for the entire exposure scenario.
        /// </summary>
        public const string HenrysLawConstant = "HLC";

        // Shower 1

        /// <summary>
        /// Flow rate for bath-type 1 shower.
        /// </summary>
        public const string FlowRateShower1 = "WFRs1";

        /// <summary>
        /// Volume of bath-type 1 bathtub.
        /// </summary>
        public const string VolumeBathTub1 = "Vbt1";

        /// <summary>
        /// Flow rate during bath-type 1 bathtub filling.
        /// </summary>
        public const string FlowRateBathSink1 = "WFRbs1";

        /// <summary>
        /// Volume per flush of toilets of bath-type 1.
        /// </summary>
        public const string VolumePerFlushToilet1 = "VPFt1";

        // Shower 2

        /// <summary>
        /// Flow rate for bath-type 2 shower.
        /// </summary>
        public const string FlowRateShower2 = "WFRs2";

        /// <summary>
        /// Volume of bath-type 2 bathtub.
        /// </summary>
        public const string VolumeBathTub2 = "Vbt2";

        /// <summary>
        /// Flow rate during bath-type 2 bathtub filling.
        /// </summary>
        public const string FlowRateBathSink2 = "WFRbs2";

        /// <summary>
        /// Volume per flush of toilets of bath-type 2.
        /// </summary>
        public const string VolumePerFlushToilet2 = "VPFt2";

        // Kitchen sink

        /// <summary>
        /// For utility sink, the amount of water used per person (for kitchen sinks, assumes same amount used per person).
        /// </summary>
        public const string UtilitySinkVolumeUserPerPerson = "Vus";

        // Clothes washer / dish washer

        /// <summary>
        /// Volume of water per cycle of a clothes washer.
        /// </summary>
        public const string VolumePerCycleClothesWasher = "VPCcw";

        /// <summary>
        /// Volume of water per cycle of a dish washer.
        /// </summary>
        public const string VolumePerCycleDishWasher = "VPCdw";

        // Facility appliances

        /// <summary>
        /// Flow rate for kitchen sink
        /// </summary>
        public const string FlowRateKitchenSink = "WFRks";

        /// <summary>
        /// Flow rate for facility shower
        /// </summary>
        public const string FlowRateFacilityShower = "WFRfs";

        /// <summary>
        /// Volume of water per flush of the facility toilet
        /// </summary>
        public const string VolumePerFlushFacilityToilet = "VPFft";

        /// <summary>
        /// Flow rate for facility bath sink
        /// </summary>
        public const string FlowRateFacilityBathSink = "WFRfbs";

        // Durations

        public const string DurationBathSink1 = "Dbs1";
        /// <summary>
        /// Duration keys follow the short-code pattern of the keys above.
        /// </summary>
        public const string DurationBathSink2 = "Dbs2";

        public const string DurationClothesWasher = "Dcw";

        public const string DurationDishWasher = "Ddw";

        public const string DurationKitchenSink = "Dks";

        /// <summary>
        /// Key name and value are identical here.
        /// </summary>
        public const string MaxKitchenSinkUsesPerDay = "MaxKitchenSinkUsesPerDay";

        // Bathroom environment
        public const string BathroomFanWhenBathroomsAreOccupied = "BathroomFanWhenBathroomsAreOccupied";

        public const string BathroomDoorWhenBathroomsAreOccupied = "BathroomDoorWhenBathroomsAreOccupied";

        // Inter-compartmental

        public const string BathTub1Location = "BathTub1Location";
        public const string BathTub2Location = "BathTub2Location";
        public const string ExhaustFan1Location = "ExhaustFan1Location";
        public const string ExhaustFan2Location = "ExhaustFan2Location";
        public const string ClothesWasherLocation = "ClothesWasherLocation";

        // Volumes

        // Shower 1

        /// <summary>
        /// Bath-type 1 shower volume
        /// </summary>
        public const string VolumeShower1 = "Vs1";

        /// <summary>
        /// Bath_type 1 total bathroom volume
        /// </summary>
        public const string VolumeTotalBathroom1 = "Vtb1";

        /// <summary>
        /// Bath-type 1 bathroom volume
        /// </summary>
        public const string VolumeBathroom1 = "Vb1";

        // Shower 2

        /// <summary>
        /// Bath-type 2 shower volume
        /// </summary>
        public const string VolumeShower2 = "Vs2";

        /// <summary>
        /// Bath-type 2 total bathroom volume
        /// </summary>
        public const string VolumeTotalBathroom2 = "Vtb2";

        /// <summary>
        /// Bath_type 2 bathroom volume
        /// </summary>
        public const string VolumeBathroom2 = "Vb2";

        /// <summary>
        /// Total house volume
        /// </summary>
        public const string VolumeTotalHouse = "Vth";

        /// <summary>
        /// Main house volume
        /// </summary>
        public const string VolumeMainHouse = "Vmh";

        /// <summary>
        /// Communal shower volume
        /// </summary>
        public const string VolumeCommunalShower = "Vcs";

        /// <summary>
        /// Communal bathroom volume
        /// </summary>
        public const string VolumeCommunalBathroom = "Vcb";

        // Residence times

        // Shower 1

        /// <summary>
        /// Bath-type 1 Shower compartment residence time
        /// </summary>
        public const string ResidenceTimeShower1 = "Rs1";

        /// <summary>
        /// Bath-type 1 Bathroom compartment residence time (taking shower)
        /// </summary>
        public const string ResidenceTimeBathroom1 = "Rb1";

        // Shower 2

        /// <summary>
        /// Bath-type 2 Shower compartment residence time
        /// </summary>
        public const string ResidenceTimeShower2 = "Rs2";

        /// <summary>
        /// Bath-type 2 Bathroom compartment residence time (taking shower)
        /// </summary>
        public const string ResidenceTimeBathroom2 = "Rb2";

        /// <summary>
        /// House residence time
        /// </summary>
        public const string ResidenceTimeHouse = "Rh";

        /// <summary>
        /// Communal shower open residence time
        /// </summary>
        public const string ResidenceTimeCommunalShowerOpen = "Rcs_o";

        /// <summary>
        /// Communal shower closed residence time
        /// </summary>
        public const string ResidenceTimeCommunalShowerClosed = "Rcs_c";

        /// <summary>
        /// Communal bathroom open residence time
        /// </summary>
        public const string ResidenceTimeCommunalBathroomOpen = "Rcb_o";

        /// <summary>
        /// Communal bathroom closed residence time
        /// </summary>
        public const string ResidenceTimeCommunalBathroomClosed = "Rcb_c";

        // Fans

        /// <summary>
        /// Exhaust fan 1 flow rate
        /// </summary>
        public const string FanExhaustRate1 = "EF1";

        /// <summary>
        /// Exhaust fan 2 flow rate
        /// </summary>
        public const string FanExhaustRate2 = "EF2";

        /// <summary>
        /// Short-code key, in the style of EF1 and EF2 above.
        /// </summary>
        public const string CommunalBathroomTotalExhaustRate = "CBTER";

        public const string CommunalShowerTotalExhaustRate = "CSTER";

        public const string OutdoorAirSupplyRate = "OASR";

        // Airflows

        /// <summary>
        /// Airflow from shower to bathroom
        /// </summary>
        public const string AirflowShowerToBathroom = "Qsb";

        /// <summary>
        /// Airflow from bathroom to shower
        /// </summary>
        public const string AirflowBathroomToShower = "Qbs";

        /// <summary>
        /// Airflow from shower to outdoors/away from house
        /// </summary>
        public const string AirflowShowerToOutdoors = "Qso";

        /// <summary>
        /// Airflow from bathroom to outdoors/away from house
        /// </summary>
        public const string AirflowBathroomToOutdoors = "Qbo";

        /// <summary>
        /// Airflow from outdoors/away from house to bathroom
        /// </summary>
        public const string AirflowOutdoorsToBathroom = "Qob";

        /// <summary>
        /// Airflow from bathroom to main building
        /// </summary>
        public const string AirflowBathroomToMainBuilding = "Qbm";

        /// <summary>
        /// Airflow from main building to bathroom
        /// </summary>
        public const string AirflowMainBuildingToBathroom = "Qmb";

        /// <summary>
        /// Summed airflow keys; the suffix tells whether the sum is of flows out of or into a
        /// compartment.
        /// </summary>
        public const string TotalAirflowOutOfShower = "SumQs_out";
        public const string TotalAirflowBathroomToShower = "SumQbs_in";
        public const string TotalAirflowOutOfBathroom = "SumQb_out";
        public const string TotalAirflowShowerToBathroom = "SumQsb_in";
        public const string TotalAirflowMainBuildingToBathroom = "SumQmb_in";
        public const string TotalAirflowOutdoorsToBathroom = "SumQob_in";

        // Appliances

        public const string ApplianceTypeShower1 = "SHOWER1";
        public const string ApplianceTypeBathTub1 = "BATHTUB1";
        public const string ApplianceTypeBathSink1 = "BATHSINK1";
        public const string ApplianceTypeToilet1 = "TOILET1";
        public const string ApplianceTypeShower2 = "SHOWER2";
        public const string ApplianceTypeBathTub2 = "BATHTUB2";
        public const string ApplianceTypeBathSink2 = "BATHSINK2";
        public const string ApplianceTypeToilet2 = "TOILET2";
        public const string ApplianceTypeClothesWasher = "CLOTHESWASHER";
        public const string ApplianceTypeDishWasher = "DISHWASHER";
        public const string ApplianceTypeKitchenSink = "KITCHENSINK";
        public const string ApplianceTypeFacilityShower = "FACILITYSHOWER";
        public const string ApplianceTypeFacilityToilet = "FACILITYTOILET";
        public const string ApplianceTypeFacilityBathSink = "FACILITYBATHSINK";

        // Appliance array sizes

        public const int ApplianceClothesWasherIndex = 0;
        public const int ApplianceDishWasherIndex = 1;
        public const int ApplianceKitchenSinkIndex = 2;
        public const int ApplianceUtilitySinkIndex = 3;
        public const int ApplianceShower1Index = 4;
        public const int ApplianceBathTub1Index = 5;
        public const int ApplianceBathSink1Index = 6;
        public const int ApplianceToilet1Index = 7;
        public const int ApplianceShower2Index = 8;
        public const int ApplianceBathTub2Index = 9;
        public const int ApplianceBathSink2Index = 10;
        public const int ApplianceToilet2Index = 11;

        // Facility Appliances
        public const int ApplianceFacilityToiletIndex = 0;
        public const int ApplianceFacilityBathroomSinkIndex = 1;
        public const int ApplianceFacilityShowerIndex = 2;

        // Compartment array sizes

        public const int Shower1Index = 0;
        public const int Bathroom1Index = 1;
        public const int MainHouseIndex = 2;
        public const int OutsideIndex = 3;
        public const int Shower2Index = 4;
        public const int Bathroom2Index = 5;

        // Facility Compartments
        public const int CommunalBathroomIndex = 0;
        public const int CommunalShowerIndex = 1;

        // Exhaust fan array size

        public const int DoorFanBathroom1Index = 0;
        public const int DoorFanBathroom2Index = 1;

        // Air Flow array size

        /// <summary>
        /// Index for the first exposre scenario
        /// </summary>
        public const int Area1Index = 0;

        /// <summary>
        /// Index for the second exposure scenario
        /// </summary>
        public const int Area2Index = 1;

        // Unilateral array size

        public const int MorningIndex = 0;
        public const int EveningIndex = 1;
        /// <summary>
        /// DayDivisions is the slot count for arrays indexed by MorningIndex and EveningIndex. It
        /// must stay one more than the highest of those indexes.
        /// </summary>
        public const int DayDivisions = 2;

        /// <summary>
        /// Compartment keys reuse some appliance key values; "SHOWER1" is both ApplianceTypeShower1
        /// and CompartmentShower1. A lookup by string alone cannot tell which kind is meant.
        /// </summary>
        public const string CompartmentShower1 = "SHOWER1";
        public const string CompartmentBathroom1 = "BATHROOM1";
        public const string CompartmentShower2 = "SHOWER2";
        public const string CompartmentBathroom2 = "BATHROOM2";
        public const string CompartmentMainHouse = "MAINHOUSE";
        public const string CompartmentOutside = "OUTSIDE";

        public const string CompartmentShowerTbl = "Shower";
        public const string CompartmentBathroomTbl = "Bathroom";
        public const string CompartmentMainHouseTbl = "Main House";
        public const string CompartmentOutsideTbl = "Away from House";

        public const string CompartmentCommunalShower = "Shower area";
        public const string CompartmentLockerRoomBathroom = "Locker Room and Bathroom";

        public const string CompartmentCommunalBathroom = "Bathroom";
        public const string CompartmentMainBuilding = "Main Building";
        public const string CompartmentOutsideMainBuilding = "Away from Building";

        // Hourly Activity Pattern

        public const string ActivityShower = "Shower";
        public const string ActivityBathroomVisitAfterShowerOrBath = "BathroomVisitAfterShowerOrBath";
        public const string ActivityBathInTub = "BathInTub";
        public const string ActivityAdditionalBathroomVisit = "AdditionalBathroomVisit";
        public const string ActivityOutside = "Outside";
        public const string ActivityPersonHelpingBather = "PersonHelpingBather";
        public const string ActivityMainHouse = "MainHouse";
        public const string ActivityTimeInBathroomAfterHelpingWithBath = "TimeInBathroomAfterHelpingWithBath";

        // Averaging Times
        public const string AveragingTimeCompartmentMainHouseBathroom = "MHB";
        public const string AveragingTimeCompartmentShowerTubBath = "SB";
        public const string AveragingTimeCompartmentBathroomStayAfterShowerTubBath = "BSASTB";
        public const string AveragingTimeOutside = "O";

        // Age groups

        public const string AgeGroup = "Exposure Group";
        public const string AgeGroup1 = "Birth to < 1 year";
        public const string AgeGroup2 = "1 to < 2 years";
        public const string AgeGroup3 = "2 to < 6 years";
        public const string AgeGroup4 = "6 to < 11 years";
        public const string AgeGroup5 = "11 to < 16 years";
        public const string AgeGroup6 = "16 to < 21 years";
        public const string AgeGroup7 = "Adult";
        public const string AgeGroup8 = "Pregnant & breastfeeding women";
        public const string AgeGroup9 = "Pre-Kindergarten (3 to < 5 years)";
        public const string AgeGroup10 = "Kindergarten (5 to < 6 years)";
        public const string AgeGroup11 = "Elementary school 1st - 5th grades (6 to < 11 years)";
        public const string AgeGroup12 = "Middle school 6th - 8th grades (11 to < 14 years)";
        public const string AgeGroup13 = "High school 9th - 10th grades (14 to < 16 years)";
        public const string AgeGroup14 = "High school 11th - 12th grades (16 to < 18 years)";
        public const string AgeGroup15 = "Full-time educator";
        public const string AgeGroup16 = "Part-time educator";
        public const string AgeGroup17 = "Full-time worker";
        public const string AgeGroup18 = "Part-time worker";

        // User Inputs
        public const string NumberOfBathrooms = "NumberOfBathrooms";
        public const string TargetPerson = "TargetPerson";
        public const string AddedAgeGroups = "AddedAgeGroups";
        public const string ModifiedScenario = "ModifiedScenario";
        public const string ChemicalType = "ChemicalType";
        public const string MolecularWeight = "MolecularWeight";
        public const string DermalPermeabilityCoefficient = "DermalPermeabilityCoefficient";
        public const string FractionAbsorbed = "FractionAbsorbed";
        public const string FractionAbsorbedInGastrointestinalTract = "FractionAbsorbedInGITract";
        public const string CoeffRatioB = "CoeffRatioB";
        public const string TauEvent = "TauEvent";
        public const string TStar = "TStar";

        // Chemical table names
        public const string AllChemicalProperties = "AllChemicalProperties";

        /// <summary>
        /// Water concentration units. Micro and cube symbols are non-ASCII, so the text must keep
        /// the file's encoding.
        /// </summary>
        public const string UnitUgL = "µg/L";
        public const string UnitNgL = "ng/L";
        public const string UnitMgL = "mg/L";

        public const string UnitPpt = "ppt";

        public const string UnitPpb = "ppb";

        public const string UnitPpm = "ppm";

        public const string UnitUgm3 = "µg/m³";
        public const string UnitNgm3 = "ng/m³";
        public const string UnitMgm3 = "mg/m³";

        public const string UnitUgKgPerDay = "µg/kg/day";
        /// <summary>
        /// Unit wrapped in parentheses.
        /// </summary>
        public const string UnitDay = "(µg/kg/day)";
        /// <summary>
        /// Same text as InvalidNumberOutput.
        /// </summary>
        public const string NotCalculated = "NC";

        public const string ActivityTypeAndCompartmentShoweringShower1 = "Showering - Shower #1";
        public const string ActivityTypeAndCompartmentShoweringShower2 = "Showering - Shower #2";
        public const string ActivityTypeAndCompartmentTubBathShower1 = "Tub bath - Shower #1";
        public const string ActivityTypeAndCompartmentTubBathShower2 = "Tub bath - Shower #2";
        public const string ActivityTypeAndCompartmentTubBathBathroom1 = "Tub bath - Bathroom #1";
        public const string ActivityTypeAndCompartmentTubBathBathroom2 = "Tub bath - Bathroom #2";

        public const string MostHighlyExposedTargetPerson = "Most highly exposed person";

        public const string ExposureRouteInhalation = "Inhalation";

        public const string ExposureRouteDermal = "Dermal";

        public const string ExposureRouteInhalationAndDermal = "Inhalation and Dermal";

        public const string ExposureRouteNone = "None";

        public const string ExposureRoute = "ExposureRoute";

        public const string ActivityStartEndTimeValidationTest = "ActivityStartEndTimeValidationTest";

        public const string AwayFromHomeEveningValidationTest = "AwayFromHomeEveningValidationTest";

        // these are parameters for the Distribution
        public const string Minimum = "Minimum";

        public const string Maximum = "Maximum";

        public const string Mean = "Mean";

        public const string StandardDeviation = "StandardDeviation";

        public const string Theta = "Theta";

        public const string K_gamma = "K_gamma";

        public const string NumberOfPersonsInHousehold = "NumberOfPersonsInHousehold";

        public const string IsMorningFlag = "IsMorningFlag";

        // sampled variables
        public const string SampledShowerDurations = "SampledShowerDurations";

        public const string SampledTimeInLockerRoomBeforeShower = "SampledTimeInLockerRoomBeforeShower";

        public const string SampledTimeInLockerRoomAfterShower = "SampledTimeInLockerRoomAfterShower";

        public const string SampledNumberOfFacilityVisits = "SampledNumberOfFacilityVisits";

        public const string SampledNumberOfFacilityVisitsWithAShower = "SampledNumberOfFacilityVisitsWithAShower";

        public const string SampledTimeInFacility = "SampledTimeInFacility";

        public const string SampledNumberOfBathroomOnlyVisits = "SampledNumberOfBathroomOnlyVisits";

        public const string SampledBathroomSinkUseDuration = "SampledBathroomSinkUseDuration";

        public const string SampledTimeInBuilding = "SampledTimeInBuilding";

        /// <summary>
        /// User input for Showering Activity Type - Shower1 & Shower2, BathroomShowerTub1	& BathroomShowerTub2,  BathroomStayShowerTub1 & BathroomStayShowerTub2,  Location  = Shower1, BathroomShowerTub1, or BathroomStayShowerTub1 
        /// </summary>
        public const string AverageDailyExposureConcentration_UGM3 = "AverageDailyExposureConcentration_UGM3";

        public const string DermalDose = "DermalDose";
        public const string InhalationDose = "InhalationDose";
        public const string InhalationConcentration = "InhalationConcentration";

        public const string ExposureTime = "ExposureTime";
        public const string ExposurePercent = "ExposurePercent";
        public const string MaximumDose = "MaximumDose";

        /// <summary>
        /// Report Statement
        /// </summary>
        public const string Title = "NORLABEX SHOWER Model";
        public const string Statement = "MRLs, RfDs, RfCs, and CSFs are available in NORLABEX's public health assessment site tool (PHAST). The average daily doses do not include oral exposure from drinking tapwater.";

        /// <summary>
        /// Default number of threads to use when multi-threading simulation for reports.
        /// </summary>
        public const int DefaultReportThreads = 1000;

        /// <summary>
        /// The title of the dialog box when hovering over the picture on the main menu screen.
        /// </summary>
        public static readonly string LogoTooltipTitle = "NORLABEX SHOWER Model Logo";

        /// <summary>
        /// The description of the dialog box when hovering over the picture on the main menu screen.
        /// </summary>
        public static readonly string LogoTooltipDescription = "A drawing showing a faucet with a large drop of water from which the chemical trichloroethylene is evaporating into the air.";

        public const string Table3And4LocationOutsideHouse = "Away from house";

        public static readonly string Table3And4LocationShower = "Shower";

        public static readonly string Table3And4LocationBathroomStayShower = "Bathroom after shower";

        public static readonly string Table3And4LocationTubBath = "Tub bath";

        public static readonly string Table3And4LocationBathroomStayTubBath = "Bathroom after tub bath";

        public static readonly string Table3And4LocationShowerTubBath = "Shower/tub bath";

        public static readonly string Table3And4LocationBathroomStayShowerTubBath = "Bathroom after shower/tub bath";

        public static readonly string Table3And4LocationMainHouse = "Main house with additional bathroom visits";

        public static readonly string Table3And4LocationMainHouseAllDay = "Main house (all day)";

        // Building types
        public const string BuildingTypeSchool = "School";
        public const string BuildingTypeDaycare = "Daycare";
        public const string BuildingTypeOffice = "Office";
        public const string BuildingTypeDormBarracks = "Dorm or Barracks";
        public const string BuildingTypeGym = "Commercial Gym";
        public const string BuildingTypeOther = "Other Building";

        public const string PersonsWhoShower = "PersonsWhoShower";
        public const string PersonsWhoDontShower = "PersonsWhoDontShower";

        // Used to track rejections
        public const string RejectionCode0 = "Insufficient time in bathroom to use toilet and sink";
        public const string RejectionCode1 = "Facility visit overlapped with an earlier visit";
        public const string RejectionCode2 = "Facility visit ended after midnight";
        public const string RejectionCode3 = "Part of the facility visit occurred when the facility was closed";
        public const string RejectionCode4 = "The facility was already at maximum occupancy";
        public const string RejectionCode5 = "A shower was not available";
        public const string RejectionCode6 = "A toilet was not available";
        public const string RejectionCode7 = "A bathroom sink was not available";
        public const string RejectionCode8 = "Total facility visit time was greater than total time in building";

        public const string ExponentialDistribution = "ExponentialDistribution";

        public const string UniformDistribution = "UniformDistribution";

        public const string NormalDistribution = "NormalDistribution";

        public const string LognormalDistribution = "LognormalDistribution";

        public const string GammaDistribution = "GammaDistribution";

        public const string Bootstrap = "Bootstrap";

        public const string CumulativeDensityFunction = "CumulativeDensityFunction";

        public const string RateParameter = "RateParameter";

        public const string AvgDailyExposure = "Average daily exposure";
        public const string AvgDailyConcentration = "Average Daily Exposure Concentration for Target Person";
        public const string AvgDailyDose = "Average Daily Human Doses";

        public const string LkTblUnitsWaterConc = "UNITS_WATER_CONC";
        public const string LkTblUnitsAirConc = "UNITS_AIR_CONC";
        public const string LkTblStates = "STATES";

        // Used to determine which cell in the "States" column of Excel report To merge.
        // Need to merge the cell that starts with "Other", such as "Other (NY)"
        public const int LkOtherStateId = 83;

        /// <summary>
        /// Placeholder text that the Functions footnote helpers search for and replace. Changing it
        /// changes what those helpers match.
        /// </summary>
        public const string FootnoteSymbolIndicator = "[FOOTNOTE SYMBOL]";
        /// <summary>
        /// Same text as NotCalculated.
        /// </summary>
        public const string InvalidNumberOutput = "NC";

        public const string OrganicChemicalType = "Organic";
        public const string InorganicChemicalType = "Inorganic";
        public const string ConcentrationInWaterInUgL = "ConcentrationInWaterInUgL";
        public const string ShowerDurationAllPeople = "ShowerDurationAllPeople";

        public const string ShowerDuration = "ShowerDuration";

        public const string BathroomSinkDuration = "BathroomSinkDuration";

        public const string ToiletDuration = "ToiletDuration";

        public const string TimeInBathroomBeforeShower = "TimeInBathroomBeforeShower";

        public const string TimeInBathroomAfterShower = "TimeInBathroomAfterShower";

        public const string TimeInBathroomForBathroomOnlyVisit = "TimeInBathroomForBathroomOnlyVisit";

        public const string TimeInBuilding = "TimeInBuilding";

        public const string IsTimeInBuildingConstantValue = "IsTimeInBuildingConstantValue";

        public const string LastActivityEndTime = "LastActivityEndTime";

        public const string MaximumAdditionalBathroomVisits = "MaximumAdditionalBathroomVisits";

        public const string BathroomSinkUseDuration = "BathroomSinkUseDuration";

        public const string KitchenSinkUseDuration = "KitchenSinkUseDuration";

        public const string MaximumKitchenSinkUses = "MaximumKitchenSinkUses";

        public const string AverageBathroomVisitsPerPerson = "AverageBathroomVisitsPerPerson";

        public const string PercentOfPeopleTakingShowers = "PercentOfPeopleTakingShowers";

        public const string TimeBetweenConsecutiveShowersOrBaths = "TimeBetweenConsecutiveShowersOrBaths";

        public const string FacilityIsOpenAllDay = "FacilityIsOpenAllDay";

        public const string FacilityOpenTimeStep = "FacilityOpenTimeStep";

        public const string FacilityClosedTimeStep = "FacilityClosedTimeStep";

        public const string ShowerDurationMean = "ShowerDurationMean";

        public const string ShowerDurationStandardDeviation = "ShowerDurationStandardDeviation";

        public const string TimeBeforeShowerMean = "TimeBeforeShowerMean";

        public const string TimeAfterShowerMean = "TimeAfterShowerMean";

        public const string TimeForBathroomOnlyVisitMean = "TimeForBathroomOnlyVisitMean";

        public const string BathroomSinkDurationMean = "BathroomSinkDurationMean";

        public const string BathroomSinkDurationStandardDeviation = "BathroomSinkDurationStandardDeviation";

        public const string InterarrivalTimeDuration = "InterarrivalTimeDuration";

        public const string InterarrivalTimeAcceptance = "InterarrivalTimeAcceptance";

        public const string TimeInBuildingStartTime = "TimeInBuildingStartTime";

        public const string ArrivalTimeAssociatedWithStartTime = "ArrivalTimeAssociatedWithStartTime";

        public const string PersonID = "PersonID";

        public const string ShowerActivityPattern = "ShowerActivityPattern";

        public const string CentralTendencyExposure = "CTE";

        public const string ReasonableMaximumExposure = "RME";
    }

    /// <summary>
    /// This class holds code that is generic and doesn't fit in a class specific category.
    /// </summary>
    public class Functions
    {
        public static string GetNoteSymbolIndicator(int index)
        {
            // Symbols cycle through five marks and the mark repeats once per full cycle. Index 0
            // gives "*", 4 gives "¶", 5 gives "**" because Math.Ceiling(6 / 5d) = 2, and 9 gives
            // "¶¶". The index is expected to be zero or more: -1 gives an empty string, and -6 or
            // lower makes new string throw on a negative count.
            var multiplier = (int)Math.Ceiling((index + 1) / 5d);

            return (index % 5) switch
            {
                1 => new string('†', multiplier),
                2 => new string('‡', multiplier),
                3 => new string('§', multiplier),
                4 => new string('¶', multiplier),
                _ => new string('*', multiplier),
            };
        }

        /// <summary>
        /// Replaces each FootnoteSymbolIndicator marker, left to right, with the next symbol in
        /// sequence starting at startingCount. Pass the total from CountFootnoteSymbolIndicators on
        /// earlier text so numbering continues across several pieces of text. A null text throws.
        /// </summary>
        public static string ReplaceFootnoteSymbolIndicators(string text, int startingCount = 0)
        {
            var currentCount = startingCount;

            // The loop ends because no replacement symbol contains the marker text, so each pass
            // removes one marker.
            while (text.Contains(Constants.FootnoteSymbolIndicator))
            {
                var firstIndex = text.IndexOf(Constants.FootnoteSymbolIndicator);

                text = text.Substring(0, firstIndex) + Functions.GetNoteSymbolIndicator(currentCount) + text.Substring(firstIndex + Constants.FootnoteSymbolIndicator.Length);

                currentCount++;
            }

            return text;
        }

        /// <summary>
        /// Splitting on the marker yields one more piece than there are non-overlapping markers.
        /// Text with no marker gives 0.
        /// </summary>
        public static int CountFootnoteSymbolIndicators(string text) => text.Split(new string[] { Constants.FootnoteSymbolIndicator }, StringSplitOptions.None).Length - 1;

        /// <summary>
        /// Gets the tooltip text for a given InvokableHTMLBox.
        /// </summary>
        /// <param name="tooltipTitle">The box tooltip title.</param>
        /// <param name="tooltipDescription">The box tooltip description.</param>
        /// <returns>The tooltip text.</returns>
        public static string BuildBoxTooltip(string tooltipTitle, string tooltipDescription)
        {
            // A blank line separates title and description only when both are present. With only
            // one present, that part is returned alone.
            if (string.IsNullOrEmpty(tooltipTitle) && string.IsNullOrEmpty(tooltipDescription))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(tooltipTitle))
            {
                return tooltipDescription;
            }

            return string.IsNullOrEmpty(tooltipDescription) ? tooltipTitle : tooltipTitle + Environment.NewLine + Environment.NewLine + tooltipDescription;
        }

        /// <summary>
        /// Converts the specified hour and minute to a value representing the number of minutes since midnight. Because the model runs over a 24 hour period (from midnight to 11:59 PM), this value will
        /// always be between 0 and 1440 (inclusive).
        /// </summary>
        /// <param name="hours">The hour component of the time to convert.</param>
        /// <param name="minutes">The minute component of the time to convert.</param>
        /// <param name="am">Whether the specified hour and minute occurs in the AM or PM (PM means to add 12 hours).</param>
        /// <param name="isMidnightNextDay">Whether the time being converted is representing midnight the next day. This, by default, is the same as midnight or 0 but will convert to 1440 minutes.</param>
        /// <returns>The time in minutes represented by the hour, minute, and AM/PM designation, or null if any or all of the info is invalid.</returns>
        protected static int? TimeInMinutes(string hours, string minutes, string am, bool isMidnightNextDay)
        {
            if (hours.IsValidHours())
            {
                var numHours = Int32.Parse(hours);

                if (minutes.IsValidMinutes())
                {
                    var numMinutes = Int32.Parse(minutes);

                    if ((am == "AM") || (am == "PM"))
                    {
                        // Converts to a 24-hour count. 12 AM maps to hour 0 and 12 PM to hour 12.
                        // For example, 12:30 AM = 30, 1:15 PM = (12 + 1) * 60 + 15 = 795, and
                        // 11:59 PM = 1439. The AM/PM test is exact and case-sensitive, so "am"
                        // yields null.
                        int minutesFromMidnight = ((am == "AM" ? 0 : 12) + (numHours == 12 ? 0 : numHours)) * 60 + numMinutes;

                        // Only an end-of-range midnight is moved to 1440. This lets 12:00 AM close
                        // a span that runs to the end of the day, while 12:00 AM as a start stays
                        // 0.
                        if (isMidnightNextDay && (minutesFromMidnight == 0))
                        {
                            minutesFromMidnight = 1440;
                        }

                        return minutesFromMidnight;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Indicates whether the specified "to" time occurs after the specified "from" time.
        /// </summary>
        /// <param name="fromHours">The hour component of the time to convert.</param>
        /// <param name="fromMinutes">The minute component of the time to convert.</param>
        /// <param name="fromAm">Whether the specified hour and minute occurs in the AM or PM (PM means to add 12 hours).</param>
        /// <param name="toHours">The hour component of the time to convert.</param>
        /// <param name="toMinutes">The minute component of the time to convert.</param>
        /// <param name="toAm">Whether the specified hour and minute occurs in the AM or PM (PM means to add 12 hours).</param>
        /// <param name="areEqualTimesChronological">Whether times that have the same value are chronological or not. True to treat equal times as chronological, false to not.</param>
        /// <returns>True if the times are chronological, false if they are not, or null if any of the info is invalid.</returns>
        public static bool? AreTimesChronological(
            string fromHours,
            string fromMinutes,
            string fromAm,
            string toHours,
            string toMinutes,
            string toAm,
            bool areEqualTimesChronological) =>
            TimeInMinutes(fromHours, fromMinutes, fromAm, false) is { } timeInMinutes1 &&
            TimeInMinutes(toHours, toMinutes, toAm, true) is { } timeInMinutes2 ?
            (!areEqualTimesChronological ? timeInMinutes2 > timeInMinutes1 : timeInMinutes2 >= timeInMinutes1) :
            (bool?)null;

        /// <summary>
        /// Indicates if the specified time occurs after the specified before time and before the specified after time.
        /// </summary>
        /// <param name="beforeHours">The before hour component of the time to convert.</param>
        /// <param name="beforeMinutes">The before minute component of the time to convert.</param>
        /// <param name="beforeAm">Whether the specified hour and minute occurs in the AM or PM (PM means to add 12 hours).</param>
        /// <param name="betweenHours">The between hour component of the time to convert.</param>
        /// <param name="betweenMinutes">The between minute component of the time to convert.</param>
        /// <param name="betweenAm">Whether the specified hour and minute occurs in the AM or PM (PM means to add 12 hours).</param>
        /// <param name="afterHours">The after hour component of the time to convert.</param>
        /// <param name="afterMinutes">The after minute component of the time to convert.</param>
        /// <param name="afterAm">Whether the specified hour and minute occurs in the AM or PM (PM means to add 12 hours).</param>
        /// <returns>True if the specified time occurs after the before time and before the after time, false if not, or null if any/all time info is invalid.</returns>
        public static bool? IsTimeBetween(
            string beforeHours,
            string beforeMinutes,
            string beforeAm,
            string betweenHours,
            string betweenMinutes,
            string betweenAm,
            string afterHours,
            string afterMinutes,
            string afterAm)
        {
            // The before time is read as a start (midnight = 0) and the after time as an end
            // (midnight = 1440). So 12:00 AM to 12:00 AM spans the whole day rather than giving
            // equal bounds.
            int? beforeInMinutes = Functions.TimeInMinutes(beforeHours, beforeMinutes, beforeAm, false);
            int? afterInMinutes = Functions.TimeInMinutes(afterHours, afterMinutes, afterAm, true);

            // When both bounds convert to the same minute, both comparisons below become strict.
            // Otherwise both are inclusive, so a time equal to either bound counts as between.
            bool isMidnightNextDay = beforeInMinutes == afterInMinutes;

            // Here the between time is the "to" side and is read as an end, so a between time of
            // 12:00 AM counts as 1440.
            bool? isTimeAfterBeforeTime = Functions.AreTimesChronological(
                beforeHours,
                beforeMinutes,
                beforeAm,
                betweenHours,
                betweenMinutes,
                betweenAm,
                !isMidnightNextDay);

            // Here the between time is the "from" side and is read as a start, so a between time
            // of 12:00 AM counts as 0.
            bool? isTimeBeforeAfterTime = Functions.AreTimesChronological(
                betweenHours,
                betweenMinutes,
                betweenAm,
                afterHours,
                afterMinutes,
                afterAm,
                !isMidnightNextDay);

            return isTimeAfterBeforeTime.HasValue && isTimeBeforeAfterTime.HasValue ? isTimeAfterBeforeTime.Value && isTimeBeforeAfterTime.Value : (bool?)null;
        }

        public static bool? DoTimesOverlap(
            string fromHours1, string fromMinutes1, string fromAm1, string toHours1, string toMinutes1, string toAm1,
            string fromHours2, string fromMinutes2, string fromAm2, string toHours2, string toMinutes2, string toAm2)
        {
            // Starts are read with midnight = 0 and ends with midnight = 1440, so a span ending at
            // 12:00 AM runs to the end of the day.
            int? timeInMinutes1From = TimeInMinutes(fromHours1, fromMinutes1, fromAm1, false);
            int? timeInMinutes1To = TimeInMinutes(toHours1, toMinutes1, toAm1, true);
            int? timeInMinutes2From = TimeInMinutes(fromHours2, fromMinutes2, fromAm2, false);
            int? timeInMinutes2To = TimeInMinutes(toHours2, toMinutes2, toAm2, true);
            
            // Spans are compared as half-open ranges, so spans that only touch do not overlap. For
            // example, 8:00–9:00 AM and 9:00–10:00 AM give 540 < 540, which is false. Any
            // unparseable time gives null.
            return timeInMinutes1From.HasValue && timeInMinutes1To.HasValue && timeInMinutes2From.HasValue && timeInMinutes2To.HasValue ?
                timeInMinutes2From < timeInMinutes1To && timeInMinutes1From < timeInMinutes2To :
                (bool?)null;
        }
    }
}
