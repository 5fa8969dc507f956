/*
 * Backs the facility information tab by reading and writing every field through the shared custom
 * settings service, so the view model keeps no field values of its own and other screens see edits
 * at once. AssignDefaultParameters builds defaults from the stored scenario, occupant count and
 * the facility detail for the building type. ResetTab and ChangeProperty copy those defaults into
 * the fields. Setters normalize typed text before storing it and raise tab notifications, after
 * which ValidationErrorMessage and IsTabComplete decide whether the tab is finished. Which shower
 * and closed-period fields are required depends on HasCommunalShower and IsClosedPartOfTheDay,
 * both read from settings this tab does not write. Calculator commands open modal dialogs and send
 * accepted results back through the same setters.
 */
using BusinessObjects.Model;
using Business.Calculators;
using Business.Services;
using Core;
using Interface.Views.Dialogs;
using ModalDialog;
using Resources.Helpers;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Interface.ViewModels
{
    /// <summary>
    /// Create a class to handle the data for the facility information input tab 
    /// </summary>
    public class FacilityInformationTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        #region Private Members

        /// <summary>
        /// Shared settings store that holds every field of this tab under a FacilityInformation
        /// key, plus the scenario id, occupant count, facility type and closing-hours flags this
        /// tab only reads.
        /// </summary>
        private readonly CustomSettingsService _customSettingsService;
        /// <summary>
        /// Used to look up the chosen scenario by id so that its building type can select the
        /// facility detail.
        /// </summary>
        private readonly CsbScenarioService _scenarioService;
        /// <summary>
        /// Supplies the open and closed air exchange rates for a building type when defaults are
        /// built.
        /// </summary>
        private readonly CsbFacilityDetailService _csbFacilityDetailService;

        /// <summary>
        /// Each command field starts null and is filled once by its property getter, so the view
        /// always binds to the same command instance.
        /// </summary>
        private RelayCommand _facilityLayoutCommand;
        private RelayCommand _areaVolumesTotalShowerCommand;
        private RelayCommand _areaVolumesTotalBathroomCommand;
        private RelayCommand _airExchangeRatesTotalShowerFacilityOpenCommand;
        private RelayCommand _airExchangeRatesTotalShowerFacilityClosedCommand;
        private RelayCommand _airExchangeRatesTotalBathroomFacilityOpenCommand;
        private RelayCommand _airExchangeRatesTotalBathroomFacilityClosedCommand;
        #endregion

        #region ViewModelBase Overrides 

        /// <summary>
        /// Default validation properties
        /// </summary>
        public override string[] DefaultValidationProperties
        {
            get
            {
                // Each name matches a property name and a case in ValidationErrorMessage; a name
                // listed here without a case there would never produce a message.
                return new string[] { 
                    "NumberOfShowers",
                    "NumberOfToilets",
                    "NumberOfBathroomSinks",
                    "AreaVolumesTotalShower",
                    "AreaVolumesTotalBathroom",
                    "AirExchangeRatesTotalShowerFacilityOpen",
                    "AirExchangeRatesTotalShowerFacilityClosed",
                    "AirExchangeRatesTotalBathroomFacilityOpen",
                    "AirExchangeRatesTotalBathroomFacilityClosed",
                };
            }
        }

        /// <summary>
        /// Is true if and only if all input data required for this tab
        /// are valid
        /// </summary>
        public override bool IsTabComplete()
        {
            // Shower fields count only when HasCommunalShower is true, the closed shower rate only
            // when the shower is also closed part of the day, and the closed bathroom rate only
            // when IsClosedPartOfTheDay is true; toilets, sinks, bathroom volume and the open
            // bathroom rate are always required. A bathroom-only facility with blank shower fields
            // can therefore be complete. Non-empty text is not enough on its own, because any
            // remaining validation message also keeps the tab incomplete.
            return (!(HasCommunalShower) || !string.IsNullOrEmpty(NumberOfShowers))
                && (!string.IsNullOrEmpty(NumberOfToilets))
                && (!string.IsNullOrEmpty(NumberOfBathroomSinks))
                && (!(HasCommunalShower) || !string.IsNullOrEmpty(AreaVolumesTotalShower))
                && (!string.IsNullOrEmpty(AreaVolumesTotalBathroom))
                && (!(HasCommunalShower) || !string.IsNullOrEmpty(AirExchangeRatesTotalShowerFacilityOpen))
                && (!(HasCommunalShowerAndIsClosedPartOfTheDay) || !string.IsNullOrEmpty(AirExchangeRatesTotalShowerFacilityClosed))
                && (!string.IsNullOrEmpty(AirExchangeRatesTotalBathroomFacilityOpen))
                && (!(IsClosedPartOfTheDay) || !string.IsNullOrEmpty(AirExchangeRatesTotalBathroomFacilityClosed))
                && !DoValidationMessagesExist();
        }

        /// <summary>
        /// Does the reset button reset all values or just one tab?
        /// </summary>
        public override bool DoesResetButtonClearAll
        {
            get
            {
                // The reset action below assigns only this tab's nine fields.
                return false;
            }
        }

        /// <summary>
        /// Determines the reset button is enabled
        /// </summary>
        public override bool IsResetButtonEnabled
        {
            get
            {
                // Compares stored text with default text exactly, so the button is enabled as soon
                // as any field differs as a string. For example, a stored volume of "12.0" against
                // a default of "12" counts as changed even though the numbers are equal, because
                // the volume setter keeps plain decimal text as typed.
                return (this.NumberOfShowers != this.GetDefaultParameter("NumberOfShowers") ||
                    this.NumberOfToilets != this.GetDefaultParameter("NumberOfToilets") ||
                    this.NumberOfBathroomSinks != this.GetDefaultParameter("NumberOfBathroomSinks") ||
                    this.AreaVolumesTotalShower != this.GetDefaultParameter("AreaVolumesTotalShower") ||
                    this.AreaVolumesTotalBathroom != this.GetDefaultParameter("AreaVolumesTotalBathroom") ||
                    this.AirExchangeRatesTotalShowerFacilityOpen != this.GetDefaultParameter("AirExchangeRatesTotalShowerFacilityOpen") ||
                    this.AirExchangeRatesTotalShowerFacilityClosed != this.GetDefaultParameter("AirExchangeRatesTotalShowerFacilityClosed") ||
                    this.AirExchangeRatesTotalBathroomFacilityOpen != this.GetDefaultParameter("AirExchangeRatesTotalBathroomFacilityOpen") ||
                    this.AirExchangeRatesTotalBathroomFacilityClosed != this.GetDefaultParameter("AirExchangeRatesTotalBathroomFacilityClosed"));
            }
        }

        /// <summary>
        /// Resetting all the tab's properties
        /// when the reset button is clicked
        /// </summary>
        public override Action ResetTab
        {
            get
            {
                // A new delegate is returned on each read; ChangeProperty invokes it right after
                // rebuilding the defaults.
                return () =>
                {
                    // The flag is true while the nine assignments below run and their
                    // notifications fire, and false again once they finish.
                    this.IsScenarioChangeOrReset = true;

                    int? scenarioId = _customSettingsService.GetCustomSetting<int?>("CsbScenario.ScenarioId");
                    CsbScenario scenario = _scenarioService.GetAll().Where(x => x.ScenarioId == scenarioId).FirstOrDefault();

                    // Copies the defaults last built by AssignDefaultParameters without
                    // recalculating them, so a caller that needs fresh defaults must rebuild them
                    // first, as ChangeProperty does. Each assignment goes through its setter,
                    // which normalizes the text and notifies only when the value differs from what
                    // is stored.
                    this.NumberOfShowers = this.GetDefaultParameter("NumberOfShowers");
                    this.NumberOfToilets = this.GetDefaultParameter("NumberOfToilets");
                    this.NumberOfBathroomSinks = this.GetDefaultParameter("NumberOfBathroomSinks");
                    this.AreaVolumesTotalShower = this.GetDefaultParameter("AreaVolumesTotalShower");
                    this.AreaVolumesTotalBathroom = this.GetDefaultParameter("AreaVolumesTotalBathroom");
                    this.AirExchangeRatesTotalShowerFacilityOpen = this.GetDefaultParameter("AirExchangeRatesTotalShowerFacilityOpen");
                    this.AirExchangeRatesTotalShowerFacilityClosed = this.GetDefaultParameter("AirExchangeRatesTotalShowerFacilityClosed");
                    this.AirExchangeRatesTotalBathroomFacilityOpen = this.GetDefaultParameter("AirExchangeRatesTotalBathroomFacilityOpen");
                    this.AirExchangeRatesTotalBathroomFacilityClosed = this.GetDefaultParameter("AirExchangeRatesTotalBathroomFacilityClosed");

                    this.IsScenarioChangeOrReset = false;
                };
            }
        }

        /// <summary>
        /// Assign values to default Parameters
        /// </summary>
        protected override void AssignDefaultParameters()
        {
            // Base defaults are set first, so any scenario-based value below with the same name
            // replaces them; with no scenario id stored, only the base defaults remain.
            base.AssignDefaultParameters();

            // The id is read as a nullable int; a null id skips every scenario-based default
            // below.
            int? scenarioId = _customSettingsService.GetCustomSetting<int?>("CsbScenario.ScenarioId");

            // if there is an existing valid scenario, then look at what is in the database
            if (scenarioId != null && scenarioId.HasValue)
            {
                // The occupant count drives every appliance count and compartment volume that
                // follows.
                int numberOfPersons = _customSettingsService.GetCustomSetting<int>("HouseholdScenarios.NumberOfPersons");
                CsbScenario scenario = _scenarioService.GetAll().Where(x => x.ScenarioId == scenarioId).FirstOrDefault();
                // Air exchange rates come from the facility detail for the scenario's building
                // type, not from the occupant count.
                CsbFacilityDetail facilityDetail = _csbFacilityDetailService.GetCsbFacilityDetailByBuildingType(scenario.BuildingType);

                CsbFacilityDataGenerator cfdg = new CsbFacilityDataGenerator();

                // Shower defaults are empty strings when HasCommunalShower is false, which matches
                // ValidationErrorMessage and IsTabComplete ignoring those fields. Appliance counts
                // are stored as plain integer text, the same form the count setters produce.
                SetDefaultParameter("NumberOfShowers", this.HasCommunalShower ? cfdg.GetApplianceCount(numberOfPersons, "FACILITYSHOWER").ToString() : string.Empty);
                SetDefaultParameter("NumberOfToilets", cfdg.GetApplianceCount(numberOfPersons, "FACILITYTOILET").ToString());
                SetDefaultParameter("NumberOfBathroomSinks", cfdg.GetApplianceCount(numberOfPersons, "FACILITYBATHSINK").ToString());
                // Both volumes pass through RoundToSignificantDigits(4) before conversion to text;
                // the shower volume stays empty without a communal shower.
                SetDefaultParameter("AreaVolumesTotalShower", HasCommunalShower ? cfdg.GetCompartmentVolume(numberOfPersons, "Vcs").RoundToSignificantDigits(4).ToString() : string.Empty);
                SetDefaultParameter("AreaVolumesTotalBathroom", cfdg.GetCompartmentVolume(numberOfPersons, "Vcb").RoundToSignificantDigits(4).ToString());
                // Rates are cast to double and formatted with ToRoundedString(4), the same call
                // the setters use when they shorten exponent-form input, so defaults and shortened
                // typed values share one form.
                SetDefaultParameter("AirExchangeRatesTotalShowerFacilityOpen", (this.HasCommunalShower) ? ((double)facilityDetail.AirExchangeRateShowerOpen).ToRoundedString(4) : string.Empty);
                SetDefaultParameter("AirExchangeRatesTotalBathroomFacilityOpen", ((double)facilityDetail.AirExchangeRateBathroomOpen).ToRoundedString(4));
                // Closed-period defaults are empty unless the facility is closed part of the day,
                // and the shower one also needs a communal shower. For example, a bathroom-only
                // facility closed part of the day gets a closed bathroom rate but an empty closed
                // shower rate.
                SetDefaultParameter("AirExchangeRatesTotalShowerFacilityClosed", (this.HasCommunalShowerAndIsClosedPartOfTheDay) ? ((double)facilityDetail.AirExchangeRateShowerClosed).ToRoundedString(4) : string.Empty);
                SetDefaultParameter("AirExchangeRatesTotalBathroomFacilityClosed", (this.IsClosedPartOfTheDay) ? ((double)facilityDetail.AirExchangeRateBathroomClosed).ToRoundedString(4) : string.Empty);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for a FacilityInformationTabViewModel
        /// </summary>
        public FacilityInformationTabViewModel(MainWindowViewModel mainWindowViewModel, Action<TabViewModelBase, string[]> UpdateParentBindingProperties, Pathway pathway)
            : base(mainWindowViewModel, UpdateParentBindingProperties, pathway)
        {
            // Services are assigned before AssignDefaultParameters runs, because that call reads
            // settings and queries both data services.
            _customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
            _scenarioService = new CsbScenarioService();
            _csbFacilityDetailService = new CsbFacilityDetailService();

            // Only the defaults are built here; field values already in settings stay as they are
            // until a reset copies the defaults in.
            this.AssignDefaultParameters();

            this.IsResetCallFromAnotherScreen = false;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Change the value of property for the given property name
        /// </summary>
        /// <param name="propertyName"></param>
        public override void ChangeProperty(string propertyName)
        {
            // Base handling runs first for every property name; the branches below add only this
            // tab's reactions.
            base.ChangeProperty(propertyName);

            // A reset request from another screen is carried out only when a positive scenario id
            // is stored; otherwise none of the later branches match that name, so nothing changes.
            // Defaults are rebuilt before ResetTab so it copies values for the current scenario
            // and occupancy. IsResetCallFromAnotherScreen is true only for the length of that
            // reset.
            if (propertyName.In("ResetFacilityInformationTab") && _customSettingsService.GetCustomSetting<int>("CsbScenario.ScenarioId") > 0)
            {
                this.AssignDefaultParameters();
                this.IsResetCallFromAnotherScreen = true;
                this.ResetTab();
                this.IsResetCallFromAnotherScreen = false;
            }
            else if (propertyName.In("HasCommunalShower"))
            {
                // Reset defaults if the default value is changed
                this.AssignDefaultParameters();
                // Only the four shower fields are replaced, so toilets, sinks and bathroom values
                // keep any user edits. Switching to bathroom-only blanks the shower fields;
                // switching back fills them with fresh defaults.
                this.NumberOfShowers = this.GetDefaultParameter("NumberOfShowers");
                this.AreaVolumesTotalShower = this.GetDefaultParameter("AreaVolumesTotalShower");
                this.AirExchangeRatesTotalShowerFacilityOpen = this.GetDefaultParameter("AirExchangeRatesTotalShowerFacilityOpen");
                this.AirExchangeRatesTotalShowerFacilityClosed = this.GetDefaultParameter("AirExchangeRatesTotalShowerFacilityClosed");
                // The derived HasCommunalShowerAndIsClosedPartOfTheDay is notified too, because it
                // has no setter that would raise its own change when HasCommunalShower flips.
                this.NotifyTabPropertiesChanged(new string[] {
                    "NumberOfShowers",
                    "AreaVolumesTotalShower",
                    "AirExchangeRatesTotalShowerFacilityOpen",
                    "AirExchangeRatesTotalShowerFacilityClosed",
                    "HasCommunalShowerAndIsClosedPartOfTheDay"
                });
            }
            else if (propertyName.In("IsClosedPartOfTheDay", "IsOpenAllDay"))
            {
                // Reset defaults if the default value is changed
                this.AssignDefaultParameters();
                // A change in opening hours replaces only the two closed-period rates. They become
                // empty when the facility is now open all day and receive fresh defaults when it
                // closes part of the day.
                this.AirExchangeRatesTotalBathroomFacilityClosed = this.GetDefaultParameter("AirExchangeRatesTotalBathroomFacilityClosed");
                this.AirExchangeRatesTotalShowerFacilityClosed = this.GetDefaultParameter("AirExchangeRatesTotalShowerFacilityClosed");
                // IsClosedPartOfTheDay is notified here as well, so bindings on it refresh even
                // when the change arrived under the IsOpenAllDay name.
                this.NotifyTabPropertiesChanged(new string[] {
                    "IsClosedPartOfTheDay",
                    "HasCommunalShowerAndIsClosedPartOfTheDay",
                    "AirExchangeRatesTotalBathroomFacilityClosed",
                    "AirExchangeRatesTotalShowerFacilityClosed"
                });
            }
        }
        #endregion

        #region Tab Properties

        /// <summary>
        /// ResetTab sets this to true for the length of a reset and back to false afterwards.
        /// </summary>
        public bool IsScenarioChangeOrReset { get; set; }
        /// <summary>
        /// True only while ChangeProperty runs a reset requested from another screen; the
        /// constructor starts it as false.
        /// </summary>
        public bool IsResetCallFromAnotherScreen { get; set; }

        /// <summary>
        /// Indicates whether the number of bathrooms with showers is changed
        /// recently or not
        /// </summary>
        public bool IsNumberOfBathroomsWithShowersChange { get; set; }

        /// <summary>
        /// Number of Showers property
        /// </summary>
        public string NumberOfShowers
        {
            get
            {
                // Nothing is cached here: every read goes to the shared settings, so a value
                // written elsewhere under the same key appears on the next read.
                return _customSettingsService.GetCustomSetting<string>("FacilityInformation.NumberOfShowers");
            }
            set
            {
                // The comparison uses the raw text before normalization, so typing "07" over a
                // stored "7" still enters the block, stores "7" again and notifies.
                if (value != this.NumberOfShowers)
                {
                    int valueInt;
                    // int.TryParse with default styles accepts surrounding white space and a sign,
                    // so " 12 " is stored as "12". Text that is not a whole number, such as "3.5"
                    // or "abc", is stored as an empty string, which ValidationErrorMessage then
                    // reports.
                    if (int.TryParse(value, out valueInt))
                    {
                        value = valueInt.ToString();
                    }
                    else
                    {
                        value = string.Empty;
                    }

                    _customSettingsService.SetCustomSetting("FacilityInformation.NumberOfShowers", value);
                    // The setting is written before the notification, so listeners that read the
                    // property during the notification get the new text.
                    this.NotifyTabPropertiesChanged("NumberOfShowers");
                }
            }
        }

        /// <summary>
        /// Number of Toilets property
        /// </summary>
        public string NumberOfToilets
        {
            get
            {
                return _customSettingsService.GetCustomSetting<string>("FacilityInformation.NumberOfToilets");
            }
            set
            {
                if (value != this.NumberOfToilets)
                {
                    int valueInt;
                    // Same rule as NumberOfShowers: for example, "+04" is stored as "4" and "4.0"
                    // is stored as an empty string.
                    if (int.TryParse(value, out valueInt))
                    {
                        value = valueInt.ToString();
                    }
                    else
                    {
                        value = string.Empty;
                    }

                    _customSettingsService.SetCustomSetting("FacilityInformation.NumberOfToilets", value);
                    this.NotifyTabPropertiesChanged("NumberOfToilets");
                }
            }
        }

        /// <summary>
        /// Number of Bathroom Sinks property
        /// </summary>
        public string NumberOfBathroomSinks
        {
            get
            {
                return _customSettingsService.GetCustomSetting<string>("FacilityInformation.NumberOfBathroomSinks");
            }
            set
            {
                if (value != this.NumberOfBathroomSinks)
                {
                    int valueInt;
                    // A null value also fails the parse, so what this setter stores is never null:
                    // it is always an integer string or an empty string.
                    if (int.TryParse(value, out valueInt))
                    {
                        value = valueInt.ToString();
                    }
                    else
                    {
                        value = string.Empty;
                    }

                    _customSettingsService.SetCustomSetting("FacilityInformation.NumberOfBathroomSinks", value);
                    this.NotifyTabPropertiesChanged("NumberOfBathroomSinks");
                }
            }
        }

        /// <summary>
        /// Shower total area property
        /// </summary>
        public string AreaVolumesTotalShower
        {
            get
            {
                return _customSettingsService.GetCustomSetting<string>("FacilityInformation.CompartmentVolumes.CommunalShower");
            }
            set
            {
                if (value != this.AreaVolumesTotalShower)
                {
                    double valueDouble;

                    // Unlike the count setters, text that does not parse as a double is stored
                    // exactly as typed, so an entry such as "12a" stays visible and
                    // ValidationErrorMessage flags it.
                    if (double.TryParse(value, out valueDouble))
                    {
                        // Parsed input is rewritten only when it contains an "e" in either case,
                        // which marks exponent notation, and its 4-digit and 5-digit rounded
                        // strings differ. Plain decimal text such as "123.456" is always kept as
                        // typed, while an exponent form is replaced by its ToRoundedString(4)
                        // text.
                        if (valueDouble.ToRoundedString(4) != valueDouble.ToRoundedString(5)
                            && (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1
                                && !(value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) == -1)))
                        {
                            value = valueDouble.ToRoundedString(4);
                        }
                    }

                    _customSettingsService.SetCustomSetting("FacilityInformation.CompartmentVolumes.CommunalShower", value);
                    this.NotifyTabPropertiesChanged("AreaVolumesTotalShower");
                }
            }
        }

        /// <summary>
        /// Bathroom total area property
        /// </summary>
        public string AreaVolumesTotalBathroom
        {
            get
            {
                return _customSettingsService.GetCustomSetting<string>("FacilityInformation.CompartmentVolumes.CommunalBathroom");
            }
            set
            {
                if (value != this.AreaVolumesTotalBathroom)
                {
                    double valueDouble;

                    if (double.TryParse(value, out valueDouble))
                    {
                        // Same rule as the shower volume: only exponent-form input whose 4-digit
                        // and 5-digit roundings differ is shortened, so the stored value can carry
                        // less precision than the number typed.
                        if (valueDouble.ToRoundedString(4) != valueDouble.ToRoundedString(5)
                            && (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1
                                && !(value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) == -1)))
                        {
                            value = valueDouble.ToRoundedString(4);
                        }
                    }

                    _customSettingsService.SetCustomSetting("FacilityInformation.CompartmentVolumes.CommunalBathroom", value);
                    this.NotifyTabPropertiesChanged("AreaVolumesTotalBathroom");
                }
            }
        }

        /// <summary>
        /// Total air exchange rate for Shower when facility is open property
        /// </summary>
        public string AirExchangeRatesTotalShowerFacilityOpen
        {
            get
            {
                return _customSettingsService.GetCustomSetting<string>("FacilityInformation.AirExchangeRates.CommunalShowerOpen");
            }
            set
            {
                if (value != this.AirExchangeRatesTotalShowerFacilityOpen)
                {
                    double valueDouble;

                    // Air exchange rates follow the volume rule: unparsable text is kept as typed
                    // for validation, and only exponent-form input is shortened.
                    if (double.TryParse(value, out valueDouble))
                    {
                        if (valueDouble.ToRoundedString(4) != valueDouble.ToRoundedString(5)
                            && (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1
                                && !(value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) == -1)))
                        {
                            value = valueDouble.ToRoundedString(4);
                        }
                    }

                    _customSettingsService.SetCustomSetting("FacilityInformation.AirExchangeRates.CommunalShowerOpen", value);
                    this.NotifyTabPropertiesChanged("AirExchangeRatesTotalShowerFacilityOpen");
                }
            }
        }

        /// <summary>
        /// Total air exchange rate for Shower when facility is closed property
        /// </summary>
        public string AirExchangeRatesTotalShowerFacilityClosed
        {
            get
            {
                return _customSettingsService.GetCustomSetting<string>("FacilityInformation.AirExchangeRates.CommunalShowerClosed");
            }
            set
            {
                if (value != this.AirExchangeRatesTotalShowerFacilityClosed)
                {
                    double valueDouble;

                    // Defaults leave this empty when there is no closed shower period; an empty
                    // string fails the parse and is stored unchanged.
                    if (double.TryParse(value, out valueDouble))
                    {
                        if (valueDouble.ToRoundedString(4) != valueDouble.ToRoundedString(5)
                            && (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1
                            && !(value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) == -1)))
                        {
                            value = valueDouble.ToRoundedString(4);
                        }
                    }

                    _customSettingsService.SetCustomSetting("FacilityInformation.AirExchangeRates.CommunalShowerClosed", value);
                    this.NotifyTabPropertiesChanged("AirExchangeRatesTotalShowerFacilityClosed");
                }
            }
        }

        /// <summary>
        /// Total air exchange rate for Bathroom when facility is open property
        /// </summary>
        public string AirExchangeRatesTotalBathroomFacilityOpen
        {
            get
            {
                return _customSettingsService.GetCustomSetting<string>("FacilityInformation.AirExchangeRates.CommunalBathroomOpen");
            }
            set
            {
                if (value != this.AirExchangeRatesTotalBathroomFacilityOpen)
                {
                    double valueDouble;
                    // The parse uses the current culture, so the decimal separator accepted here
                    // depends on the machine's regional settings.
                    if (double.TryParse(value, out valueDouble))
                    {
                        if (valueDouble.ToRoundedString(4) != valueDouble.ToRoundedString(5)
                            && (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1
                                && !(value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) == -1)))
                        {
                            value = valueDouble.ToRoundedString(4);
                        }
                    }

                    _customSettingsService.SetCustomSetting("FacilityInformation.AirExchangeRates.CommunalBathroomOpen", value);
                    this.NotifyTabPropertiesChanged("AirExchangeRatesTotalBathroomFacilityOpen");
                }
            }
        }

        /// <summary>
        /// Total air exchange rate for Bathroom when facility is closed property
        /// </summary>
        public string AirExchangeRatesTotalBathroomFacilityClosed
        {
            get
            {
                return _customSettingsService.GetCustomSetting<string>("FacilityInformation.AirExchangeRates.CommunalBathroomClosed");
            }
            set
            {
                if (value != this.AirExchangeRatesTotalBathroomFacilityClosed)
                {
                    double valueDouble;
                    // Like the closed shower rate, this is empty by default for a facility open
                    // all day, and the empty text is stored as is.
                    if (double.TryParse(value, out valueDouble))
                    {
                        if (valueDouble.ToRoundedString(4) != valueDouble.ToRoundedString(5)
                            && (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1
                                && !(value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) == -1)))
                        {
                            value = valueDouble.ToRoundedString(4);
                        }
                    }

                    _customSettingsService.SetCustomSetting("FacilityInformation.AirExchangeRates.CommunalBathroomClosed", value);
                    this.NotifyTabPropertiesChanged("AirExchangeRatesTotalBathroomFacilityClosed");
                }
            }
        }

        public bool HasCommunalShower
        {
            get
            {
                // A communal shower is assumed unless the simulation setting marks the facility as
                // bathroom only. There is no setter here; the tab reacts to changes in
                // ChangeProperty when "HasCommunalShower" is passed.
                return !(_customSettingsService.GetCustomSetting<bool>("CsbSimulation.IsFacilityTypeBathroomOnly"));
            }
        }

        public bool IsClosedPartOfTheDay
        {
            get
            {
                // Only read here, to decide whether the closed-period rates get defaults,
                // validation and a place in the completeness check.
                return _customSettingsService.GetCustomSetting<bool>("CsbUsageParameters.IsClosedPartOfTheDay");
            }
        }

        public bool HasCommunalShowerAndIsClosedPartOfTheDay
        {
            get
            {
                // Controls the closed shower rate in defaults, validation and completeness; a
                // bathroom-only facility gives false here even when it closes part of the day.
                return (HasCommunalShower && IsClosedPartOfTheDay);
            }
        }

        public ICommand FacilityLayoutCommand
        {
            get
            {
                // Built once and cached; the second lambda makes the command always executable.
                // The dialog only shows an example layout, so its close callback does nothing with
                // the result.
                return _facilityLayoutCommand ?? (_facilityLayoutCommand =
                    new RelayCommand(param =>
                    {
                        ExampleFacilityLayoutDialogViewModel createDialog = new ExampleFacilityLayoutDialogViewModel();
                        IModalDialog modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new ExampleFacilityLayoutDialog(createDialog),
                            cancel =>
                            {

                            });

                        // The view model receives its dialog before Show(true) is called, so it
                        // holds the dialog for the whole time it is open.
                        createDialog.ModalDialog = modalDialog;
                        modalDialog.Show(true);
                    }, param => true));
            }
        }

        public ICommand AreaVolumesTotalShowerCommand
        {
            get
            {
                // Each run creates a new calculator view model, so every dialog starts from a
                // fresh instance.
                return _areaVolumesTotalShowerCommand ?? (_areaVolumesTotalShowerCommand =
                    new RelayCommand(param =>
                    {
                        // Show the Calculate Compartment Volume Dialog
                        CalculateCompartmentVolumeDialogViewModel createDialog = new CalculateCompartmentVolumeDialogViewModel();
                        IModalDialog modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(
                            new CalculateCompartmentVolumeDialog(createDialog),
                            cancel =>
                            {
                                // The callback's flag is true when the dialog was cancelled. The
                                // volume is taken only when it was not cancelled and
                                // IsSaveAvailable is true, and it goes through the
                                // AreaVolumesTotalShower setter, so it is normalized, stored and
                                // notified like typed input.
                                if (!cancel)
                                {
                                    if (createDialog.IsSaveAvailable)
                                    {
                                        //save button is available only if a valid volume is calculated
                                        this.AreaVolumesTotalShower = createDialog.Volume;
                                    }
                                }
                            });

                        createDialog.ModalDialog = modalDialog;

                        modalDialog.Show(true);
                    }, param => true));
            }
        }

        public ICommand AreaVolumesTotalBathroomCommand
        {
            get
            {
                return _areaVolumesTotalBathroomCommand ?? (_areaVolumesTotalBathroomCommand =
                    new RelayCommand(param =>
                    {
                        // Show the Calculate Compartment Volume Dialog
                        CalculateCompartmentVolumeDialogViewModel createDialog = new CalculateCompartmentVolumeDialogViewModel();
                        IModalDialog modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(
                            new CalculateCompartmentVolumeDialog(createDialog),
                            cancel =>
                            {
                                // Same acceptance rule as the shower volume dialog, writing the
                                // result to the bathroom volume instead.
                                if (!cancel)
                                {
                                    if (createDialog.IsSaveAvailable)
                                    {
                                        //save button is available only if a valid volume is calculated
                                        this.AreaVolumesTotalBathroom = createDialog.Volume;
                                    }
                                }
                            });

                        createDialog.ModalDialog = modalDialog;

                        modalDialog.Show(true);
                    }, param => true));
            }
        }

        public ICommand AirExchangeRatesTotalShowerFacilityOpenCommand
        {
            get
            {
                return _airExchangeRatesTotalShowerFacilityOpenCommand ?? (_airExchangeRatesTotalShowerFacilityOpenCommand =
                    new RelayCommand(param =>
                    {
                        // Show the Calculate Air Exchange Rate Dialog
                        CalculateAirExchangeRateDialogViewModel createDialog = new CalculateAirExchangeRateDialogViewModel();
                        IModalDialog modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(
                            new CalculateAirExchangeRateDialog(createDialog),
                            cancel =>
                            {
                                // The calculated rate goes through the setter as text, so an
                                // exponent-form result gets the same 4-digit shortening as typed
                                // input.
                                if (!cancel)
                                {
                                    if (createDialog.IsSaveAvailable)
                                    {
                                        //save button is available only if a valid air exchange rate is calculated
                                        this.AirExchangeRatesTotalShowerFacilityOpen = createDialog.AirExchangeRate;
                                    }
                                }
                            });

                        createDialog.ModalDialog = modalDialog;

                        modalDialog.Show(true);
                    }, param => true));
            }
        }

        public ICommand AirExchangeRatesTotalShowerFacilityClosedCommand
        {
            get
            {
                return _airExchangeRatesTotalShowerFacilityClosedCommand ?? (_airExchangeRatesTotalShowerFacilityClosedCommand =
                    new RelayCommand(param =>
                    {
                        // Show the Calculate Air Exchange Rate Dialog
                        CalculateAirExchangeRateDialogViewModel createDialog = new CalculateAirExchangeRateDialogViewModel();
                        IModalDialog modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(
                            new CalculateAirExchangeRateDialog(createDialog),
                            cancel =>
                            {
                                // Only an accepted, saveable result overwrites the closed shower
                                // rate; cancelling leaves the stored value untouched.
                                if (!cancel)
                                {
                                    if (createDialog.IsSaveAvailable)
                                    {
                                        //save button is available only if a valid air exchange rate is calculated
                                        this.AirExchangeRatesTotalShowerFacilityClosed = createDialog.AirExchangeRate;
                                    }
                                }
                            });

                        createDialog.ModalDialog = modalDialog;

                        modalDialog.Show(true);
                    }, param => true));
            }
        }

        public ICommand AirExchangeRatesTotalBathroomFacilityOpenCommand
        {
            get
            {
                return _airExchangeRatesTotalBathroomFacilityOpenCommand ?? (_airExchangeRatesTotalBathroomFacilityOpenCommand =
                    new RelayCommand(param =>
                    {
                        // Show the Calculate Air Exchange Rate Dialog
                        CalculateAirExchangeRateDialogViewModel createDialog = new CalculateAirExchangeRateDialogViewModel();
                        IModalDialog modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(
                            new CalculateAirExchangeRateDialog(createDialog),
                            cancel =>
                            {
                                // Writes the accepted result to the open bathroom rate through its
                                // setter.
                                if (!cancel)
                                {
                                    if (createDialog.IsSaveAvailable)
                                    {
                                        //save button is available only if a valid air exchange rate is calculated
                                        this.AirExchangeRatesTotalBathroomFacilityOpen = createDialog.AirExchangeRate;
                                    }
                                }
                            });

                        createDialog.ModalDialog = modalDialog;

                        modalDialog.Show(true);
                    }, param => true));
            }
        }

        public ICommand AirExchangeRatesTotalBathroomFacilityClosedCommand
        {
            get
            {
                return _airExchangeRatesTotalBathroomFacilityClosedCommand ?? (_airExchangeRatesTotalBathroomFacilityClosedCommand =
                    new RelayCommand(param =>
                    {
                        // Show the Calculate Air Exchange Rate Dialog
                        CalculateAirExchangeRateDialogViewModel createDialog = new CalculateAirExchangeRateDialogViewModel();
                        IModalDialog modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(
                            new CalculateAirExchangeRateDialog(createDialog),
                            cancel =>
                            {
                                // Writes the accepted result to the closed bathroom rate; a
                                // cancelled dialog changes nothing.
                                if (!cancel)
                                {
                                    if (createDialog.IsSaveAvailable)
                                    {
                                        //save button is available only if a valid air exchange rate is calculated
                                        this.AirExchangeRatesTotalBathroomFacilityClosed = createDialog.AirExchangeRate;
                                    }
                                }
                            });

                        createDialog.ModalDialog = modalDialog;

                        modalDialog.Show(true);
                    }, param => true));
            }
        }
        #endregion

        #region IDataErrorInfo

        public string this[string propertyName]
        {
            get
            {
                // Returns the stored message for the property, or null when the property has no
                // entry or its entry is null. WPF reads this indexer when a binding validates
                // through IDataErrorInfo.
                return _validationMessages.ContainsKey(propertyName) ?
                    _validationMessages[propertyName]?.Message : null;
            }
        }

        /// <summary>
        /// Validate when the property value is changed
        /// </summary>
        /// <param name="propertyName">Changed property</param>
        /// <returns>(Error) Message of applicable. Otherwise empty</returns>
        public override ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName)
        {
            // Null means no problem; every message produced below is a warning, and names without
            // a case return null.
            ValidationResultTypeAndMessage? result = null;

            switch (propertyName)
            {
                case "NumberOfShowers":
                    {
                        // The shower count is checked only when there is a communal shower, so the
                        // empty value a bathroom-only facility receives raises no warning.
                        if (this.HasCommunalShower)
                        {
                            // Three tests in order: blank or white space, not a valid int, and
                            // failing IsAboveLowerBound(0, false). Because the setter stores
                            // non-integers as empty, typing "abc" is caught by the first test.
                            if (string.IsNullOrEmpty(this.NumberOfShowers?.Trim()) || !this.NumberOfShowers.IsValidInt() || !this.NumberOfShowers.IsAboveLowerBound(0, false))
                            {
                                result = new ValidationResultTypeAndMessage()
                                {
                                    Message = "Please enter a valid number of showers.",
                                    ValidationResultType = ValidationResultType.Warning,
                                };
                            }
                        }
                    }
                    break;
                case "NumberOfToilets":
                    {
                        // Toilets are checked whatever the shower settings are, matching
                        // IsTabComplete, where they are always required.
                        if (string.IsNullOrEmpty(this.NumberOfToilets?.Trim()) || !this.NumberOfToilets.IsValidInt() || !this.NumberOfToilets.IsAboveLowerBound(0, false))
                        {
                            result = new ValidationResultTypeAndMessage()
                            {
                                Message = "Please enter a valid number of toilets.",
                                ValidationResultType = ValidationResultType.Warning,
                            };
                        }
                    }
                    break;
                case "NumberOfBathroomSinks":
                    {
                        if (string.IsNullOrEmpty(this.NumberOfBathroomSinks?.Trim()) || !this.NumberOfBathroomSinks.IsValidInt() || !this.NumberOfBathroomSinks.IsAboveLowerBound(0, false))
                        {
                            result = new ValidationResultTypeAndMessage()
                            {
                                Message = "Please enter a valid number of bathroom sinks.",
                                ValidationResultType = ValidationResultType.Warning,
                            };
                        }
                    }
                    break;
                case "AreaVolumesTotalShower":
                    {
                        if (this.HasCommunalShower)
                        {
                            // Volumes are tested with IsValidDouble instead of IsValidInt. Because
                            // the volume setter keeps unparsable text, an entry such as "12a" is
                            // caught by that test rather than by the blank test.
                            if (string.IsNullOrEmpty(this.AreaVolumesTotalShower?.Trim()) || !this.AreaVolumesTotalShower.IsValidDouble() || !this.AreaVolumesTotalShower.IsAboveLowerBound(0, false))
                            {
                                result = new ValidationResultTypeAndMessage()
                                {
                                    Message = "Please enter a valid total shower area volume.",
                                    ValidationResultType = ValidationResultType.Warning,
                                };
                            }
                        }
                    }
                    break;
                case "AreaVolumesTotalBathroom":
                    {
                        if (string.IsNullOrEmpty(this.AreaVolumesTotalBathroom?.Trim()) || !this.AreaVolumesTotalBathroom.IsValidDouble() || !this.AreaVolumesTotalBathroom.IsAboveLowerBound(0, false))
                        {
                            result = new ValidationResultTypeAndMessage()
                            {
                                Message = "Please enter a valid total bathroom area volume.",
                                ValidationResultType = ValidationResultType.Warning,
                            };
                        }
                    }
                    break;
                case "AirExchangeRatesTotalShowerFacilityOpen":
                    {
                        if (this.HasCommunalShower)
                        {
                            if (string.IsNullOrEmpty(this.AirExchangeRatesTotalShowerFacilityOpen?.Trim()) || !this.AirExchangeRatesTotalShowerFacilityOpen.IsValidDouble() || !this.AirExchangeRatesTotalShowerFacilityOpen.IsAboveLowerBound(0, false))
                            {
                                result = new ValidationResultTypeAndMessage()
                                {
                                    Message = "Please enter a valid air exchange rate.",
                                    ValidationResultType = ValidationResultType.Warning,
                                };
                            }
                        }
                    }
                    break;
                case "AirExchangeRatesTotalShowerFacilityClosed":
                    {
                        // Checked only when there is a communal shower and the facility also
                        // closes part of the day, the same condition its default and the
                        // completeness check use.
                        if (this.HasCommunalShowerAndIsClosedPartOfTheDay)
                        {
                            if (string.IsNullOrEmpty(this.AirExchangeRatesTotalShowerFacilityClosed?.Trim()) || !this.AirExchangeRatesTotalShowerFacilityClosed.IsValidDouble() || !this.AirExchangeRatesTotalShowerFacilityClosed.IsAboveLowerBound(0, false))
                            {
                                result = new ValidationResultTypeAndMessage()
                                {
                                    Message = "Please enter a valid air exchange rate.",
                                    ValidationResultType = ValidationResultType.Warning,
                                };
                            }
                        }
                    }
                    break;
                case "AirExchangeRatesTotalBathroomFacilityOpen":
                    {
                        if (string.IsNullOrEmpty(this.AirExchangeRatesTotalBathroomFacilityOpen?.Trim()) || !this.AirExchangeRatesTotalBathroomFacilityOpen.IsValidDouble() || !this.AirExchangeRatesTotalBathroomFacilityOpen.IsAboveLowerBound(0, false))
                        {
                            result = new ValidationResultTypeAndMessage()
                            {
                                Message = "Please enter a valid air exchange rate.",
                                ValidationResultType = ValidationResultType.Warning,
                            };
                        }
                    }
                    break;
                case "AirExchangeRatesTotalBathroomFacilityClosed":
                    {
                        // A facility open all day skips this check, so its empty closed bathroom
                        // rate raises no warning.
                        if (this.IsClosedPartOfTheDay)
                        {
                            if (string.IsNullOrEmpty(this.AirExchangeRatesTotalBathroomFacilityClosed?.Trim()) || !this.AirExchangeRatesTotalBathroomFacilityClosed.IsValidDouble() || !this.AirExchangeRatesTotalBathroomFacilityClosed.IsAboveLowerBound(0, false))
                            {
                                result = new ValidationResultTypeAndMessage()
                                {
                                    Message = "Please enter a valid air exchange rate.",
                                    ValidationResultType = ValidationResultType.Warning,
                                };
                            }
                        }
                    }
                    break;

                // Any other property name, including the flags this tab only reads, produces no
                // message.
                default:
                    break;
            }

            return result;
        }
        #endregion
    }
}
