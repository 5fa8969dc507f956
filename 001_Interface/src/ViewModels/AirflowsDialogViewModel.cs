/*
 * Turns the airflow results held in CsbReportData into display text for a dialog that pairs an
 * open-facility airflow diagram with a closed-facility one. Flows between compartments come from
 * the report's open and closed airflow dictionaries. Outdoor exhaust and supply rates are read
 * straight from the shared custom settings. The bathroom-only setting, inverted into
 * HasCommunalShower, picks the diagram images once in the constructor and picks the labels and
 * introduction wording on every read. Each value getter shows an equal pair of flows as a positive
 * number, formats it, and substitutes "NA" where a compartment or the closed period does not
 * apply.
 */
using Business.Services;
using Core;
using Interface.Helpers.Report;
using ModalDialog;
using System;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Interface.ViewModels
{
    public class AirflowsDialogViewModel : DialogViewModelBase
    {
        public IModalDialog ModalDialog { get; set; }

        /// <summary>
        /// Taken from the ServiceManager singleton, so every instance reads the same settings
        /// store; the properties backed by settings query it on each get rather than caching.
        /// </summary>
        private readonly CustomSettingsService _customSettingsService;

        private readonly CsbReportData _csbReportData;

        // This will be displayed in the UI since the models have negative airflow rates for directionality purposes,
        // but we want to show the user that the airflow is the same when they are both negative.
        private double _openQsb { get { _csbReportData.Parameters.AirflowsFacilityOpen.TryGetValue("Qsb", out double value); return value; } }
        /// <summary>
        /// Like the rest of this group, the getter re-reads the dictionary on each access. When a
        /// key is absent, TryGetValue returns false and leaves value at 0, so a missing airflow
        /// shows as 0 rather than raising an error.
        /// </summary>
        private double _closedQsb { get { _csbReportData.Parameters.AirflowsFacilityClosed.TryGetValue("Qsb", out double value); return value; } }
        private double _openQbs { get { _csbReportData.Parameters.AirflowsFacilityOpen.TryGetValue("Qbs", out double value); return value; } }
        private double _closedQbs { get { _csbReportData.Parameters.AirflowsFacilityClosed.TryGetValue("Qbs", out double value); return value; } }
        private double _openQbm { get { _csbReportData.Parameters.AirflowsFacilityOpen.TryGetValue("Qbm", out double value); return value; } }
        private double _closedQbm { get { _csbReportData.Parameters.AirflowsFacilityClosed.TryGetValue("Qbm", out double value); return value; } }
        private double _openQmb { get { _csbReportData.Parameters.AirflowsFacilityOpen.TryGetValue("Qmb", out double value); return value; } }
        private double _closedQmb { get { _csbReportData.Parameters.AirflowsFacilityClosed.TryGetValue("Qmb", out double value); return value; } }

        /// <summary>
        /// The service must be assigned before the image names are chosen, because
        /// HasCommunalShower reads it; the report data stored here is only read later by the
        /// airflow getters.
        /// </summary>
        public AirflowsDialogViewModel(CsbReportData csbReportData) 
        { 
            _customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
            _csbReportData = csbReportData;

            // When the bathroom-only setting is true, HasCommunalShower is false and both names
            // resolve to model-1 images, for example model-1-compartment-facility-open; otherwise
            // the model-2 images are used. The choice is fixed for the dialog's lifetime.
            string closedImageName = !HasCommunalShower ? "model-1-compartment-facility-closed" : "model-2-compartment-facility-closed";
            string openImageName = !HasCommunalShower ? "model-1-compartment-facility-open" : "model-2-compartment-facility-open";

            // A relative pack URI into the DravaTro assembly's resources, so a PNG with exactly
            // this name must be compiled into that assembly under Images/Airflows.
            OpenImageSource = new BitmapImage(new Uri($"/DravaTro;component/Images/Airflows/{openImageName}.png", UriKind.Relative));
            // Both image properties are get-only and set once here, so these constructor
            // notifications are the only change signals they ever raise.
            NotifyDialogPropertiesChanged(nameof(OpenImageSource));

            ClosedImageSource = new BitmapImage(new Uri($"/DravaTro;component/Images/Airflows/{closedImageName}.png", UriKind.Relative));
            NotifyDialogPropertiesChanged(nameof(ClosedImageSource));
        }

        public BitmapImage OpenImageSource { get; }
        public BitmapImage ClosedImageSource { get; }
        /// <summary>
        /// Negation of the bathroom-only flag. True selects the two-compartment wording and gates
        /// the Qsb, Qbs and Qso values.
        /// </summary>
        public bool HasCommunalShower => !_customSettingsService.GetCustomSetting<bool>("CsbSimulation.IsFacilityTypeBathroomOnly");
        public bool IsClosedPartOfTheDay => _customSettingsService.GetCustomSetting<bool>("CsbUsageParameters.IsClosedPartOfTheDay");
        /// <summary>
        /// Rebuilt from scratch on each read. The conditional fragments switch between
        /// shower-area-and-locker-room phrasing and bathroom-only phrasing, and each pair of "\n"
        /// marks a paragraph break.
        /// </summary>
        public string IntroductionText 
        {
            get
            {
                string message = "";

                message = "The images below show the direction of positive airflow in the SHOWER model governing equations when the facility is open and closed. ";

                message += $"When the facility is open, the building’s heating, ventilation, and air conditioning (HVAC) system is on and supplies air from the outdoors directly into the facility, and exhaust fans in the {(HasCommunalShower ? "shower area and locker room" : "bathroom")} vent air directly to the outdoors. ";

                message += "When the facility is closed, the building's HVAC system and the facility exhaust fans are off, such that no air exchange occurs directly with the outdoors. ";

                message += "\n" + "\n";

                message += "The numeric values of the airflow rates reported beneath the figures are calculated using the airflow, volume, and air exchange rate data entered on the Appliance Parameters and Facility Information screens. ";

                message += "Positive values mean that air is flowing in the direction shown in the figure, from the tail to the head of each arrow. Negative values mean that air is flowing in the opposite direction and that air moves from the head to the tail of the arrow.";

                message += "\n" + "\n";

                message += $"In default scenarios, when the facility is open, {(HasCommunalShower ? "the values of the 'airflow from shower area to locker room and bathroom' and 'airflow from locker room and bathroom to main building' parameters are negative" : "the value of the 'airflow from bathroom to main building' parameter is negative")}. ";

                message += $"Because {(HasCommunalShower ? "these parameters are" : "this parameter is")} negative, air flows from the main building into the {(HasCommunalShower ? "locker room and from the locker room into the shower" : "bathroom")}, but does not flow in the other direction. ";

                message += $"As a result, if default parameters are used, contaminants released in the facility do not flow into the main building when the facility is open. ";

                message += "When the facility is closed, however, the facility exhaust fans are off and air exchange occurs with the main building. ";

                message += "Because the main building contaminant concentration is modeled as a constant, any change in the main building contaminant concentration resulting from contaminated air flowing out of the facility is ignored.";

                return message;
            }
        }

        /// <summary>
        /// The labels come in pairs of opposite directions, matching the arrow pairs in the
        /// diagrams; each switches its compartment names on HasCommunalShower.
        /// </summary>
        public string AirflowTextShowerToBathroom => HasCommunalShower ? "Airflow from shower area to locker room and bathroom" : "Airflow from shower to bathroom";
        public string AirflowTextBathroomToShower => HasCommunalShower ? "Airflow from locker room and bathroom to shower area" : "Airflow from bathroom to shower";
        public string AirflowTextBathroomToMainBuilding => HasCommunalShower ? "Airflow from locker room and bathroom to main building" : "Airflow from bathroom to main building";
        public string AirflowTextMainBuildingToBathroom => HasCommunalShower ? "Airflow from main building to locker room and bathroom" : "Airflow from main building to bathroom";
        public string AirflowTextShowerToOutdoors => HasCommunalShower ? "Airflow from shower area to outdoors" : "Airflow from shower to outdoors";
        public string AirflowTextBathroomToOutdoors => HasCommunalShower ? "Airflow from locker room and bathroom to outdoors" : "Airflow from bathroom to outdoors";
        public string AirflowTextOutdoorsToBathroom => HasCommunalShower ? "Airflow from outdoors to locker room and bathroom" : "Airflow from outdoors to bathroom";
        /// <summary>
        /// Worked example: open Qsb = -5 and Qbs = -5 are equal, so both getters show 5. With Qsb =
        /// -5 and Qbs = 3 they differ, and Qsb stays -5. The test is exact double equality, and two
        /// missing keys both read as 0 and show 0.
        /// </summary>
        public string OpenQsb 
        {
            get
            {
                double value = _openQsb;

                // The specific case when model 1 is closed and Qsb is negative.
                // The actual helper numbers have Qsb = Qbs = -Q_EXH_SH, but we want to show it as positive in the UI
                value = (value == _openQbs) ? Math.Abs(value) : value;

                // In the bathroom-only model this flow is still read, but it is replaced by "NA".
                var formattedValue = HasCommunalShower ? value.DisplayFormattedNumber() : "NA";
                return formattedValue;
            }
        }
        public string ClosedQsb 
        {
            get
            {
                double value = _closedQsb;

                // The specific case when model 1 is closed and Qsb is negative.
                // The actual helper numbers have Qsb = Qbs = -Q_EXH_SH, but we want to show it as positive in the UI
                value = (value == _closedQbs) ? Math.Abs(value) : value;

                // Closed values need both the two-compartment model and a closed part of the day;
                // if either is false the result is "NA".
                var formattedValue = (HasCommunalShower && IsClosedPartOfTheDay) ? value.DisplayFormattedNumber() : "NA";
                return formattedValue;
            } 
        }
        public string OpenQbs 
        { 
            get 
            {
                double value = _openQbs;

                // The specific case when model 1 is closed and Qbs is negative.
                // The actual helper numbers have Qsb = Qbs = -Q_EXH_SH, but we want to show it as positive in the UI
                value = (value == _openQsb) ? Math.Abs(value) : value;

                // Mirrors OpenQsb with the roles swapped, so the pair always shows the same
                // magnitude when the stored values match.
                var formattedValue = HasCommunalShower ? value.DisplayFormattedNumber() : "NA"; 
                return formattedValue; 
            } 
        }
        public string ClosedQbs
        {
            get
            {
                double value = _closedQbs;

                // The specific case when model 1 is closed and Qbs is negative.
                // The actual helper numbers have Qsb = Qbs = -Q_EXH_SH, but we want to show it as positive in the UI
                value = (value == _closedQsb) ? Math.Abs(value) : value;

                var formattedValue = (HasCommunalShower && IsClosedPartOfTheDay) ? value.DisplayFormattedNumber() : "NA";
                return formattedValue;
            }
        }
        public string OpenQbm
        {
            get 
            {
                double value = _openQbm;

                // The specific case when model 1 is closed and Qbm is negative.
                // The actual helper numbers have Qbm = Qmb = -Q_MM, but we want to show it as positive in the UI
                value = (value == _openQmb) ? Math.Abs(value) : value;

                // Unlike the shower flows, the flow from bathroom to main building is shown in
                // both facility models and has no "NA" case while the facility is open.
                var formattedValue = value.DisplayFormattedNumber();
                return formattedValue;
            }
        }
        public string ClosedQbm
        {
            get
            {
                double value = _closedQbm;

                // The specific case when model 1 is closed and Qbm is negative.
                // The actual helper numbers have Qbm = Qmb = -Q_MM, but we want to show it as positive in the UI
                value = (value == _closedQmb) ? Math.Abs(value) : value;

                // Only the closed-period switch gates this value, because the link to the main
                // building exists in both models.
                var formattedValue = IsClosedPartOfTheDay ? value.DisplayFormattedNumber() : "NA";
                return formattedValue;
            }
        }
        public string OpenQmb {
            get 
            {
                double value = _openQmb;

                // The specific case when model 1 is closed and Qmb is negative.
                // The actual helper numbers have Qbm = Qmb = -Q_MM, but we want to show it as positive in the UI
                value = (value == _openQbm) ? Math.Abs(value) : value;

                var formattedValue = value.DisplayFormattedNumber();
                return formattedValue;
            }
        }
        public string ClosedQmb
        {
            get 
            {
                double value = _closedQmb;

                // The specific case when model 1 is closed and Qmb is negative.
                // The actual helper numbers have Qbm = Qmb = -Q_MM, but we want to show it as positive in the UI
                value = (value == _closedQbm) ? Math.Abs(value) : value;

                var formattedValue = IsClosedPartOfTheDay ? value.DisplayFormattedNumber() : "NA";
                return formattedValue;
            }
        }
        public string OpenQso
        {
            get 
            {
                // Outdoor flows bypass the report dictionaries and read the exhaust and supply
                // settings directly, so these keys must match the stored setting names exactly as
                // written.
                var formattedValue = HasCommunalShower ? _customSettingsService.GetCustomSetting<double>("ApplicanceParameters.ExhaustFanParameters.CommunalShowerTotalExhaustRate").DisplayFormattedNumber() : "NA";
                return formattedValue;
            }
        }
        public string OpenQbo
        {
            get
            {
                // The bathroom exhaust rate is shown for both models, so it has no "NA" branch.
                var formattedValue = _customSettingsService.GetCustomSetting<double>("ApplicanceParameters.ExhaustFanParameters.CommunalBathroomTotalExhaustRate").DisplayFormattedNumber();
                return formattedValue;
            }
        }
        /// <summary>
        /// Only open-period outdoor values are exposed, matching the introduction's statement that
        /// no outdoor air exchange happens while the facility is closed.
        /// </summary>
        public string OpenQob => _customSettingsService.GetCustomSetting<double>("ApplicanceParameters.SupplyAirParameters.OutdoorAirSupplyRate").DisplayFormattedNumber();
    }
}
