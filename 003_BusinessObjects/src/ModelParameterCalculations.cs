using System;

namespace BusinessObjects
{
    /// <summary>
    /// Result container for one scenario run. Nothing is initialized here, so every array is null
    /// and every scalar is 0 until the simulation assigns it. The jagged arrays are sized by the
    /// writer, and readers must not assume equal inner lengths. ModelParameters creates one
    /// instance in Calculations and keeps one more per Monte Carlo key pair in
    /// MonteCarloCalculations.
    /// </summary>
    public class ModelParameterCalculations
    {
        /// <summary>
        /// Outdoor and Indoor Air Concentrations for Each Compartment (ug/m3)
        /// </summary>
        public double[][] CompartmentAirConcentrationsUGM3 { get; set; }

        /// <summary>
        /// Concentrations in Sampled Bathroom Will Be Scaled to Those in Sampled Location
        /// </summary>
        /// <remarks>
        /// Concentrations in Sampled Compartment (ug/m3)
        /// </remarks>
        public double[][] CompartmentAirConcentrationsPPB { get; set; }

        /// <summary>
        /// Sampled Areas May Contain a "AveragingTimeCompartment", Which Collects Surrounding
        /// Air Volumes. Different from Actual Surrounding Compartments. Surrounding Compartment
        /// Concentrations Are Averaged and Assigned to the "AveragingTimeCompartment".
        /// </summary>
        /// <remarks>
        /// "AveragingTimeCompartment" Includes Fractional Volumes of All Surrounding Compartments
        /// That Contain Locations with Concentrations
        /// </remarks>
        public double[][] CompartmentAirConcentrationsAveraged { get; set; }

        /// <summary>
        /// Convert State-Specific Compartment Concentrations for Location Person Is In/Activity
        /// </summary>
        public double[][] LocationCompartmentAirConcentrationsUGM3 { get; set; }

        /// <summary>
        /// Convert State-Specific Compartment Concentrations for Location Person Is In/Activity
        /// </summary>
        public double[][] LocationCompartmentAirConcentrationsPPB { get; set; }

        /// <summary>
        /// Concentrations Added by Each Release Mechanism
        /// </summary>
        public double[][] TotalCompartmentContributions { get; set; }

        /// <summary>
        /// Location Where Person is   
        /// </summary>
        public string[][] LocationAtEachTimeStep { get; set; }

        /// <summary>
        /// Concentration Averaging Time Compartment at Each Time Step
        /// </summary>        
        public string[][] AveragingTimeCompartmentAtEachTimeStep { get; set; }

        /// <summary>
        /// Flag to Indicate if Bathroom Door Is Closed at Each Time Step,
        /// (True=Closed; False=Open or No Bathroom in the Model)
        /// </summary>
        public bool[][] BathroomDoorIsClosedAtEachTimeStep { get; set; }

        /// <summary>
        /// Flag to Indicate if BathroomExhaust Fan Is On at Each Time Step,
        /// (True=On; False=Off or No Bathroom in the Model)
        /// </summary>
        public bool[][] BathroomFanIsOnAtEachTimeStep { get; set; }

        /// <summary>
        /// Flag to Indicate if Shower Curtain Is Open at Each Time Step,
        /// (True=Open; False=Closed or No Bathroom in the Model)
        /// </summary>
        public bool[][] ShowerCurtainIsOpenAtEachTimeStep { get; set; }

        /// <summary>
        /// Air Concentration in Shower and Tub Bath Exposure Location
        /// (Only Includes Time When Person Is Taking a Shower or Tub Bath)
        /// </summary>
        public double[] ShowerTubBathExposureAirConcentrationsUGM3 { get; set; }

        /// <summary>
        /// Air Concentration in Shower and Tub Bath Exposure Location
        /// (Only Includes Time When
        /// </summary>
        public double[] BathroomStayAfterShowerTubBathExposureAirConcentrationsUGM3 { get; set; }

        /// <summary>
        /// Air Concentration in Shower and Tub Bath Exposure Location
        /// (Includes All Time in Bathroom, Even
        /// </summary>
        public double[] MainHouseBathroomExposureAirConcentrationsUGM3 { get; set; }

        /// <summary>
        /// Air Concentration in Shower and Tub Bath Exposure Location
        /// (Only Includes Time When Person Is Taking a Shower or Tub Bath)
        /// </summary>
        public double[] ShowerTubBathExposureAirConcentrationsPpb { get; set; }

        /// <summary>
        /// Air Concentration in Shower and Tub Bath Exposure Location
        /// (Only Includes Time When
        /// </summary>
        public double[] BathroomStayAfterShowerTubBathExposureAirConcentrationsPpb { get; set; }

        /// <summary>
        /// Air Concentration in Shower and Tub Bath Exposure Location
        /// (Includes All Time in Bathroom, Even
        /// </summary>
        public double[] MainHouseBathroomExposureAirConcentrationsPpb { get; set; }

        /// <summary>
        /// Building Air Concentration During Shower or Bath
        /// </summary>
        public double[] CommunalShowerExposureAirConcentrationsUGM3 { get; set; }

        /// <summary>
        /// Building Air Concentration During All Times in Bathroom
        /// </summary>
        public double[] CommunalBathroomExposureAirConcentrationsUGM3 { get; set; }

        /// <summary>
        /// Building Air Concentration During All Time Modeled Person is in Building
        /// </summary>
        public double[] MainBuildingExposureAirConcentrationsUGM3 { get; set; }

        /// <summary>
        /// Building Air Concentration During Shower or Bath
        /// </summary>
        public double[] CommunalShowerExposureAirConcentrationsPpb { get; set; }

        /// <summary>
        /// Building Air Concentration During All Times in Bathroom
        /// </summary>
        public double[] CommunalBathroomExposureAirConcentrationsPpb { get; set; }

        /// <summary>
        /// Building Air Concentration During All Time Modeled Person is in Building
        /// </summary>
        public double[] MainBuildingExposureAirConcentrationsPpb { get; set; }

        /// <summary>
        /// Cumulative Inhalation Dose Created by Each Release Mechanism
        /// </summary>
        public double[][][] CompartmentCumulativeInhalationDoses { get; set; }

        /// <summary>
        /// Total Inhalation Dose at End of Each Time Step
        /// </summary>
        public double[][] TotalInhalationDosePerTimeStep { get; set; }

        /// <summary>
        /// Sum of Concentrations in Different Compartments at Time-Averaging for Each Building Visit
        /// </summary>
        public double AvgShowerTubBathExposureConc { get; set; }

        /// <summary>
        /// Sum of Concentrations in Different Compartments at Time-Averaging for Each Building Visit
        /// </summary>
        public double AvgBathroomStayAfterShowerTubBathExposureConc { get; set; }

        /// <summary>
        /// Sum of Concentrations in Different Compartments at Time-Averaging for Each Building Visit
        /// </summary>
        public double AvgMainHouseBathroomExposureConc { get; set; }

        /// <summary>
        /// Outdoor Exposure Air Concentration (ug/m3)
        /// </summary>
        public double AvgOutExposureConc { get; set; }

        /// <summary>
        /// Average Main House Exposure Concentration (ug/m3)
        /// </summary>
        public double AvgMainHouseAllDayExposureConc { get; set; }

        /// <summary>
        /// Sum of Concentrations in Different Compartments at Time-Averaging for Each Building Visit
        /// </summary>
        public double AvgShowerTubBathExposureConcPpb { get; set; }

        /// <summary>
        /// Sum of Concentrations in Different Compartments at Time-Averaging for Each Building Visit
        /// </summary>
        public double AvgBathroomStayAfterShowerTubBathExposureConcPpb { get; set; }

        /// <summary>
        /// Sum of Concentrations in Different Compartments at Time-Averaging for Each Building Visit
        /// </summary>
        public double AvgMainHouseBathroomExposureConcPpb { get; set; }

        /// <summary>
        /// Outdoor Exposure Air Concentration (ppb)
        /// </summary>
        public double AvgOutExposureConcPpb { get; set; }

        /// <summary>
        /// Average Main House Exposure Concentration (ppb)
        /// </summary>
        public double AvgMainHouseAllDayExposureConcPpb { get; set; }

        /// <summary>
        /// Percent of Inhalation Exposure (ug/m3)
        /// From Direct Use of Appliances
        /// </summary>
        public double PercentShowerTubBathExposure { get; set; }

        /// <summary>
        /// Percent of Inhalation Exposure (ug/m3)
        /// From Exposure in Bathroom After Use of Appliances
        /// </summary>
        public double PercentBathroomStayAfterShowerTubBathExposure { get; set; }

        /// <summary>
        /// Percent of Inhalation Exposure (ug/m3)
        /// From Exposure in Bathroom Before and While Not Using Appliances
        /// </summary>
        public double PercentMainHouseBathroomExposure { get; set; }

        /// <summary>
        /// Percent of Inhalation Exposure (ug/m3)
        /// From Outdoor Exposure
        /// </summary>
        public double PercentOutExposure { get; set; }

        /// <summary>
        /// Total Exposure Time During Day in the Model
        /// From Use of Appliances
        /// </summary>
        public double TotalShowerTubBathExposureTime { get; set; }

        /// <summary>
        /// Total Exposure Time During Day in the Model
        /// From Exposure in Bathroom After Use of Appliances
        /// </summary>
        public double TotalBathroomStayAfterShowerTubBathExposureTime { get; set; }

        /// <summary>
        /// Total Exposure Time During Day in the Model
        /// From Exposure in Bathroom Before and While Not Using Appliances
        /// </summary>
        public double TotalMainHouseBathroomExposureTime { get; set; }

        /// <summary>
        /// Total Exposure Time During Day in the Model
        /// From Outdoor Exposure
        /// </summary>
        public double TotalOutExposureTime { get; set; }

        /// <summary>
        /// Sum of Concentrations in Different Compartments at Time-Averaging for Each Building Visit
        /// </summary>
        public double AvgCommunalShowerExposureConc { get; set; }

        /// <summary>
        /// Sum of Concentrations in Different Compartments at Time-Averaging for Each Building Visit
        /// </summary>
        public double AvgCommunalBathroomExposureConc { get; set; }

        /// <summary>
        /// Sum of Concentrations in Different Compartments at Time-Averaging for Each Building Visit
        /// </summary>
        public double AvgMainBuildingExposureConc { get; set; }

        /// <summary>
        /// Sum of Concentrations in Different Compartments at Time-Averaging for Each Building Visit
        /// </summary>
        public double AvgCommunalShowerExposureConcPpb { get; set; }

        /// <summary>
        /// Sum of Concentrations in Different Compartments at Time-Averaging for Each Building Visit
        /// </summary>
        public double AvgCommunalBathroomExposureConcPpb { get; set; }

        /// <summary>
        /// Sum of Concentrations in Different Compartments at Time-Averaging for Each Building Visit
        /// </summary>
        public double AvgMainBuildingExposureConcPpb { get; set; }

        /// <summary>
        /// Percent of Inhalation Exposure (ug/m3)
        /// From Direct Use of Appliances
        /// </summary>
        public double PercentCommunalShowerExposure { get; set; }

        /// <summary>
        /// Percent of Inhalation Exposure (ug/m3)
        /// From Exposure in Bathroom After Use of Appliances
        /// </summary>
        public double PercentCommunalBathroomExposure { get; set; }

        /// <summary>
        /// Percent of Inhalation Exposure (ug/m3)
        /// From Exposure in Bathroom Before and While Not Using Appliances
        /// </summary>
        public double PercentMainBuildingExposure { get; set; }

        /// <summary>
        /// Total Exposure Time During Day in the Model
        /// From Use of Appliances
        /// </summary>
        public double TotalCommunalShowerExposureTime { get; set; }

        /// <summary>
        /// Total Exposure Time During Day in the Model
        /// From Exposure in Bathroom After Use of Appliances
        /// </summary>
        public double TotalCommunalBathroomExposureTime { get; set; }

        /// <summary>
        /// Total Exposure Time During Day in the Model
        /// From Exposure in Bathroom Before and While Not Using Appliances
        /// </summary>
        public double TotalMainBuildingExposureTime { get; set; }

        /// <summary>
        /// Total Water Use by Each Appliance for This Scenario Run
        /// </summary>
        public double[][] ApplianceWaterUse { get; set; }

        /// <summary>
        /// Total Mass Source Rate from Persons/Appliance Use for Single Appliances
        /// </summary>
        public double[][] ApplianceSourceRates { get; set; }

        /// <summary>
        /// Calculated Daily Average Exposure Concentration  (ug/m3)
        /// </summary>
        public double[] AvgDailyExposureConcentrationsUGM3 { get; set; }

        /// <summary>
        /// Calculated Daily Average Exposure Concentration (ppb)
        /// </summary>
        public double[] AvgDailyExposureConcentrationsPPB { get; set; }

        /// <summary>
        /// Daily Average Shower Bathroom Exposure Concentration (mg/m3)
        /// If the time-averaging period is continuous throughout the day,
        /// the daily average concentration is calculated using all of the
        /// shower concentrations; otherwise, time-averaging periods
        /// end at the point of departure and a new time-averaging period
        /// will begin when the person returns to the home.
        /// </summary>
        public double[] AvgShowerBathroomExposureConcentrationUGM3 { get; set; }
    }
}
