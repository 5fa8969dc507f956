/*
 * Lets the user pick a building type, a facility layout (bathroom only, or with a communal
 * shower), a default or custom simulation, and the number of facility users. None of this is kept
 * in fields: every property reads and writes the shared custom-settings store. The chosen scenario
 * is held only as a stored scenario id, and building type and layout are both derived from that
 * one scenario. Changing a building type or layout looks up the scenario that matches both choices
 * and stores its id. The view then gets change notices for every property that depends on it.
 * Validation of the users count and the other-building name goes through the tab base class and
 * IDataErrorInfo.
 */
using BusinessObjects.Model;
using Business.Services;
using Core;
using Interface.Helpers;
using Interface.Views;
using Interface.Views.Dialogs;
using ModalDialog;
using Resources.Helpers;
using System;
using System.Linq;
using System.Windows.Input;

namespace Interface.ViewModels
{
    /// <summary>
    /// Each boolean pair below backs a radio-button style choice: setters act only on true, so
    /// unchecking one option never writes anything, and the checked option does the work.
    /// </summary>
    public class CsbSimulationTypeTabViewModel : TabViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        #region Services

        /// <summary>
        /// This is the shared settings store from ServiceManager, so any other view model reading
        /// the same keys sees this tab's choices immediately.
        /// </summary>
        private readonly CustomSettingsService _customSettingsService;
        /// <summary>
        /// This scenario service is created per view model and is queried afresh on every scenario
        /// lookup.
        /// </summary>
        private readonly CsbScenarioService _scenarioService;

        #endregion Services

        #region Constructor

        /// <summary>
        /// Restores the saved scenario and simulation type, pushing them through the property
        /// setters so their side effects run on load.
        /// </summary>
        public CsbSimulationTypeTabViewModel(MainWindowViewModel mainWindowViewModel, Action<TabViewModelBase, string[]> UpdateParentBindingProperties, TabViewModelBase.Pathway pathway)
            : base(mainWindowViewModel, UpdateParentBindingProperties, pathway)
        {
            // Initialize services.
            _customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
            // Must be created before any property access below, because every getter depends on
            // it.
            _scenarioService = new CsbScenarioService();

            // Initialize properties from saved settings.
            // Default to office building without shower.
            int? scenarioId = _customSettingsService.GetCustomSetting<int?>("CsbScenario.ScenarioId");
            // If no saved id exists, the scenario with id 9 is used. A saved id that matches no
            // scenario yields null, and the setter then stores a null id. The setter also clears
            // the other-building name unless the restored scenario is of type "Other Building".
            SelectedScenario = scenarioId != null
                ? _scenarioService.GetAll().Where(x => x.ScenarioId == scenarioId).FirstOrDefault()
                : _scenarioService.GetAll().Where(x => x.ScenarioId == 9).FirstOrDefault(); // Office building without shower.

            // The nullable read tells "never saved" apart from a saved false; only the null case
            // falls back to a default simulation.
            bool? isCustom = _customSettingsService.GetCustomSetting<bool?>("CsbSimulation.IsCustom");
            if (isCustom != null)
            {
                // Only whichever of these two setters receives true writes the setting; the one
                // receiving false does nothing.
                IsSimulationTypeDefault = !isCustom.Value;
                IsSimulationTypeCustom = isCustom.Value;
            }
            else
            {
                // With no saved value this stores IsCustom = false, so later non-nullable reads
                // find an explicit value.
                IsSimulationTypeDefault = true;
                IsSimulationTypeCustom = false;
            }
        }

        #endregion Constructor

        #region Scenario Properties

        /// <summary>
        /// Backed only by the stored id: each get re-reads the id and searches GetAll() for the
        /// scenario with that id, returning null when no id is stored or none matches.
        /// </summary>
        public CsbScenario SelectedScenario
        {
            get
            {
                int? scenarioId = _customSettingsService.GetCustomSetting<int?>("CsbScenario.ScenarioId");
                return scenarioId != null
                    ? _scenarioService.GetAll().Where(x => x.ScenarioId == scenarioId).FirstOrDefault()
                    : null;
            }
            set
            {
                // Setting null stores a null id, leaving the tab with no scenario, so every
                // building-type and layout getter returns false.
                _customSettingsService.SetCustomSetting("CsbScenario.ScenarioId", value?.ScenarioId);

                NotifyTabPropertiesChanged(nameof(IsBuildingTypeSchool));
                NotifyTabPropertiesChanged(nameof(IsBuildingTypeDaycare));
                NotifyTabPropertiesChanged(nameof(IsBuildingTypeOffice));
                NotifyTabPropertiesChanged(nameof(IsBuildingTypeDormOrBarracks));
                NotifyTabPropertiesChanged(nameof(IsBuildingTypeCommercialGym));
                NotifyTabPropertiesChanged(nameof(IsBuildingTypeOther));
                NotifyTabPropertiesChanged(nameof(IsBuildingTypeNotOther));
                NotifyTabPropertiesChanged(nameof(OtherBuildingType));
                NotifyTabPropertiesChanged(nameof(IsFacilityTypeBoth));
                NotifyTabPropertiesChanged(nameof(IsFacilityTypeBathroom));
                NotifyTabPropertiesChanged(nameof(BuildingTypeAllowsCommunalShower));

                // The free-text name is wiped whenever the new scenario is not "Other Building",
                // including when it is null, so a stale name never carries over to another type.
                if (!IsBuildingTypeOther)
                {
                    OtherBuildingType = null;
                }

                NotifyTabPropertiesChanged(nameof(SelectedScenario));
                // These reset properties are passed after every scenario change because the choice
                // affects those other tabs.
                NotifyTabPropertiesChanged("ResetUsageParametersTab", "ResetFacilityInformationTab", "ResetApplianceParametersTab", "ResetActivityDurationsTab");
            }
        }

        #endregion Scenario Properties

        #region Building Type Properties

        /// <summary>
        /// Each building-type getter compares SelectedScenario.BuildingType with a fixed string, so
        /// exactly one of them is true when a scenario is set and none when it is null.
        /// </summary>
        public bool IsBuildingTypeSchool
        {
            get => SelectedScenario?.BuildingType == "School";
            set
            {
                if (value)
                {
                    // Keeps the current layout: for example, with a shower layout selected,
                    // choosing School picks the School scenario whose HasCommunalShower is true.
                    // If no such pairing exists, FirstOrDefault gives null and the selection is
                    // cleared.
                    SelectedScenario = _scenarioService.GetAll().Where(x => x.BuildingType == "School" && x.HasCommunalShower == IsFacilityTypeBoth).FirstOrDefault();
                    NotifyTabPropertiesChanged(nameof(SelectedScenario), nameof(BuildingTypeAllowsCommunalShower));
                }
            }
        }

        public bool IsBuildingTypeDaycare
        {
            get => SelectedScenario?.BuildingType == "Daycare";
            set
            {
                if (value)
                {
                    SelectedScenario = _scenarioService.GetAll().Where(x => x.BuildingType == "Daycare" && x.HasCommunalShower == IsFacilityTypeBoth).FirstOrDefault();
                    NotifyTabPropertiesChanged(nameof(SelectedScenario), nameof(BuildingTypeAllowsCommunalShower));

                    // Daycare then forces the bathroom-only layout, which re-selects the Daycare
                    // scenario without a communal shower. This matches
                    // BuildingTypeAllowsCommunalShower being false for Daycare.
                    IsFacilityTypeBathroom = true;
                    NotifyTabPropertiesChanged(nameof(IsFacilityTypeBathroom), nameof(IsFacilityTypeBoth));
                }
            }
        }

        public bool IsBuildingTypeOffice
        {
            get => SelectedScenario?.BuildingType == "Office";
            set
            {
                if (value)
                {
                    SelectedScenario = _scenarioService.GetAll().Where(x => x.BuildingType == "Office" && x.HasCommunalShower == IsFacilityTypeBoth).FirstOrDefault();
                    NotifyTabPropertiesChanged(nameof(SelectedScenario), nameof(BuildingTypeAllowsCommunalShower));
                }
            }
        }

        public bool IsBuildingTypeDormOrBarracks
        {
            get => SelectedScenario?.BuildingType == "Dorm or Barracks";
            set
            {
                if (value)
                {
                    SelectedScenario = _scenarioService.GetAll().Where(x => x.BuildingType == "Dorm or Barracks" && x.HasCommunalShower == IsFacilityTypeBoth).FirstOrDefault();
                    NotifyTabPropertiesChanged(nameof(SelectedScenario), nameof(BuildingTypeAllowsCommunalShower));                    
                }
            }
        }

        public bool IsBuildingTypeCommercialGym
        {
            get => SelectedScenario?.BuildingType == "Commercial Gym";
            set
            {
                if (value)
                {
                    SelectedScenario = _scenarioService.GetAll().Where(x => x.BuildingType == "Commercial Gym" && x.HasCommunalShower == IsFacilityTypeBoth).FirstOrDefault();
                    NotifyTabPropertiesChanged(nameof(SelectedScenario), nameof(BuildingTypeAllowsCommunalShower));
                }
            }
        }

        public bool IsBuildingTypeOther
        {
            get => SelectedScenario?.BuildingType == "Other Building";
            set
            {
                if (value)
                {
                    // Same lookup as the other building types, with the current layout kept.
                    SelectedScenario = _scenarioService.GetAll().Where(x => x.BuildingType == "Other Building" && x.HasCommunalShower == IsFacilityTypeBoth).FirstOrDefault();
                    NotifyTabPropertiesChanged(nameof(SelectedScenario), nameof(BuildingTypeAllowsCommunalShower));

                    // Set simulation type to custom.
                    bool isCustom = true;
                    // Choosing "Other Building" also switches to a custom simulation. Only the
                    // custom setter, which receives true, writes the setting.
                    IsSimulationTypeDefault = !isCustom;
                    IsSimulationTypeCustom = isCustom;
                    NotifyTabPropertiesChanged(nameof(IsSimulationTypeDefault), nameof(IsSimulationTypeCustom));                    
                }
            }
        }

        /// <summary>
        /// Also true when no scenario is selected.
        /// </summary>
        public bool IsBuildingTypeNotOther => !IsBuildingTypeOther;

        #endregion Building Type Properties

        #region Building Type Properties

        /// <summary>
        /// False only for Daycare; with no scenario selected it is true.
        /// </summary>
        public bool BuildingTypeAllowsCommunalShower { get => !IsBuildingTypeDaycare; }

        /// <summary>
        /// Stored under a usage-parameters key, so the name is shared with whichever code reads
        /// that key.
        /// </summary>
        public string OtherBuildingType
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.OtherBuildingType");
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.OtherBuildingType", value);
                NotifyTabPropertiesChanged(nameof(OtherBuildingType));
            }
        }

        public bool IsSimulationTypeDefault
        {
            // Reads the stored flag as a non-nullable bool, so default and custom are always exact
            // opposites of one stored value.
            get => !_customSettingsService.GetCustomSetting<bool>("CsbSimulation.IsCustom");
            set
            {
                if (value)
                {
                    // Writes !value, which is false here, so choosing default stores IsCustom =
                    // false.
                    _customSettingsService.SetCustomSetting("CsbSimulation.IsCustom", !value);
                    NotifyTabPropertiesChanged(nameof(IsSimulationTypeDefault), nameof(IsSimulationTypeCustom));

                    // Default for a certain chemical that only works for custom simulations.
                    NotifyTabPropertiesChanged("IsEditChemicalEnabled", "IsAddChemicalEnabled");
                }
            }
        }

        public bool IsSimulationTypeCustom
        {
            get => _customSettingsService.GetCustomSetting<bool>("CsbSimulation.IsCustom");
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("CsbSimulation.IsCustom", value);
                    NotifyTabPropertiesChanged(nameof(IsSimulationTypeDefault), nameof(IsSimulationTypeCustom));

                    // Default for a certain chemical that only works for custom simulations.
                    NotifyTabPropertiesChanged("IsEditChemicalEnabled", "IsAddChemicalEnabled");
                }
            }
        }

        /// <summary>
        /// False when no scenario is selected; the layout is derived from the scenario, not from
        /// the IsFacilityTypeBathroomOnly setting written below.
        /// </summary>
        public bool IsFacilityTypeBoth
        {
            get => SelectedScenario?.HasCommunalShower ?? false;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("CsbSimulation.IsFacilityTypeBathroomOnly", !value);
                    // Looks up the scenario with the same building type but a communal shower. The
                    // current scenario is read before the assignment, so its building type is the
                    // old one.
                    SelectedScenario = _scenarioService.GetAll().Where(x => x.BuildingType == SelectedScenario.BuildingType && x.HasCommunalShower == value).FirstOrDefault();
                    NotifyTabPropertiesChanged(nameof(SelectedScenario));
                    NotifyTabPropertiesChanged("HasCommunalShower", "IsBuildingTypeSelectedAndHasCommunalShower");
                }
            }
        }

        public bool IsFacilityTypeBathroom
        {
            // Compares a nullable bool with false, so a missing scenario gives false rather than
            // true.
            get => SelectedScenario?.HasCommunalShower == false;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("CsbSimulation.IsFacilityTypeBathroomOnly", value);
                    // Mirror of IsFacilityTypeBoth: it finds the same-building scenario with
                    // HasCommunalShower equal to !value, which is false here.
                    SelectedScenario = _scenarioService.GetAll().Where(x => x.BuildingType == SelectedScenario.BuildingType && x.HasCommunalShower == !value).FirstOrDefault();
                    NotifyTabPropertiesChanged(nameof(SelectedScenario));
                    NotifyTabPropertiesChanged("HasCommunalShower", "IsBuildingTypeSelectedAndHasCommunalShower");
                }
            }
        }

        /// <summary>
        /// Number of people using the facility.
        /// </summary>
        public string FacilityNumberOfPeople
        {
            // Shares its settings key with the household scenarios, so both read and write the
            // same stored count.
            get => _customSettingsService.GetCustomSetting<string>("HouseholdScenarios.NumberOfPersons");
            set
            {
                // The first comparison skips all work when the raw input is unchanged.
                if (value != FacilityNumberOfPeople)
                {
                    // Only allow a valid value.
                    if (double.TryParse(value, out double doubleValue))
                    {
                        // Normalises numbers through double: "007" is stored as "7" and "2.50" as
                        // "2.5". Non-integers still get through here and are rejected by
                        // validation.
                        value = doubleValue.ToString();
                    }
                    else
                    {
                        // Text that does not parse, such as "abc", is stored as an empty string,
                        // which validation reports as a warning.
                        value = string.Empty;
                    }

                    // The second comparison avoids writing and notifying when the normalised text
                    // equals the stored one. For example, typing "7.0" over a stored "7" becomes
                    // "7" and changes nothing.
                    if (value != FacilityNumberOfPeople)
                    {
                        _customSettingsService.SetCustomSetting("HouseholdScenarios.NumberOfPersons", value);
                        NotifyTabPropertiesChanged(nameof(FacilityNumberOfPeople));
                        NotifyTabPropertiesChanged("ResetUsageParametersTab", "ResetFacilityInformationTab", "ResetApplianceParametersTab", "ResetActivityDurationsTab");
                    }
                }
            }
        }

        #endregion Building Type Properties

        #region Other Commands

        /// <summary>
        /// Created lazily on first access and reused afterwards.
        /// </summary>
        private RelayCommand _facilityLayoutCommand;
        public ICommand FacilityLayoutCommand
        {
            get
            {
                if (_facilityLayoutCommand == null)
                    _facilityLayoutCommand = new RelayCommand(param =>
                    {
                        // Opens the example layout dialog; CanExecute always returns true, and the
                        // close callback returns on cancel and does nothing otherwise.
                        var viewModel = new ExampleFacilityLayoutDialogViewModel();
                        var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new ExampleFacilityLayoutDialog(viewModel), cancel =>
                        {
                            if (cancel) { return; }
                        });
                        // The dialog view model is given its modal dialog before Show, so it holds
                        // that reference once the dialog is showing.
                        viewModel.ModalDialog = modalDialog;
                        modalDialog.Show(true);
                    }, param => true);
                return _facilityLayoutCommand;
            }
        }

        #endregion Other Commands

        #region Override Methods

        /// <summary>
        /// Names the properties run through ValidationErrorMessage.
        /// </summary>
        public override string[] DefaultValidationProperties => new string[] { nameof(OtherBuildingType), nameof(FacilityNumberOfPeople) };
        /// <summary>
        /// IDataErrorInfo hook: returns the stored message for a property, or null when it has
        /// none. Warnings built below carry no message, so they show no text here.
        /// </summary>
        public string this[string propertyName] => !_validationMessages.ContainsKey(propertyName) ? null : _validationMessages[propertyName]?.Message;

        public override bool IsTabComplete()
        {
            // The tab is complete only if, besides this selection check, DoValidationMessagesExist
            // reports no messages.
            return (IsSimulationTypeDefault || IsSimulationTypeCustom || IsFacilityTypeBoth || IsFacilityTypeBathroom) && !DoValidationMessagesExist();
        }

        public override bool DoesResetButtonClearAll { get => false; }
        public override bool IsResetButtonEnabled => IsSimulationTypeDefault || IsSimulationTypeCustom || IsFacilityTypeBoth || IsFacilityTypeBathroom;
        /// <summary>
        /// Writes the raw settings directly, bypassing the scenario and simulation setters. Their
        /// side effects, such as clearing the other-building name, do not run, and so the two
        /// notification calls at the end are needed.
        /// </summary>
        public override Action ResetTab => () =>
        {
            _customSettingsService.SetCustomSetting("CsbSimulation.IsCustom", false);
            _customSettingsService.SetCustomSetting("CsbSimulation.IsFacilityTypeBathroomOnly", false);

            // Default to office building without shower.
            _customSettingsService.SetCustomSetting("CsbScenario.ScenarioId", 9);
            // Goes through the setter, so an empty string is stored and the other tabs' reset
            // properties are passed only if the count actually changed.
            FacilityNumberOfPeople = string.Empty;

            NotifyTabPropertiesChanged(nameof(SelectedScenario), nameof(IsSimulationTypeDefault), nameof(IsSimulationTypeCustom), nameof(IsFacilityTypeBoth), nameof(IsFacilityTypeBathroom), "HasCommunalShower", nameof(BuildingTypeAllowsCommunalShower));
            NotifyTabPropertiesChanged(nameof(IsBuildingTypeSchool), nameof(IsBuildingTypeDaycare), nameof(IsBuildingTypeOffice), nameof(IsBuildingTypeDormOrBarracks), nameof(IsBuildingTypeCommercialGym), nameof(IsBuildingTypeOther), nameof(IsBuildingTypeNotOther), nameof(OtherBuildingType));
        };

        /// <summary>
        /// Returns null when the property is valid or is not one of the two checked here.
        /// </summary>
        public override ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName)
        {
            ValidationResultTypeAndMessage? validationResultTypeAndMessage = default(ValidationResultTypeAndMessage?);

            // Only a null or empty name triggers the warning, and only while "Other Building" is selected.
            if (propertyName == nameof(OtherBuildingType))
            {
                // Make sure there's a building type.
                if (IsBuildingTypeOther && string.IsNullOrEmpty(OtherBuildingType))
                {
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                    {
                        ValidationResultType = ValidationResultType.Warning,
                    };
                }
            }
            else if (propertyName == nameof(FacilityNumberOfPeople))
            {
                // A missing count is only a warning with no message, while a malformed one is an
                // error.
                if (string.IsNullOrEmpty(FacilityNumberOfPeople))
                {
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                    {
                        ValidationResultType = ValidationResultType.Warning,
                    };
                }
                else if (!FacilityNumberOfPeople.IsValidInt() || !FacilityNumberOfPeople.IsAboveLowerBound(0, false) || !FacilityNumberOfPeople.IsBelowUpperBound(1000, true))
                {
                    // Raised for input such as "2.5", "0" or "1001". The message states the
                    // accepted range: an integer above 0 and at most 1,000.
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                    {
                        ValidationResultType = ValidationResultType.Error,
                        Message = "Please enter a valid number of facility users" + Environment.NewLine + "(integer > 0 and ≤ 1,000).",
                    };
                }
            }

            return validationResultTypeAndMessage;
        }

        #endregion Override Methods
    }
}
