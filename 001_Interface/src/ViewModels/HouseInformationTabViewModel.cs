/*
 * Backs the house-information tab. No inputs are kept in fields: every value is read from and
 * written to the shared custom-settings store. Per-bathroom choices sit at index 0 for bathroom 1
 * and index 1 for bathroom 2. AssignDefaultParameters builds a default table from the selected
 * scenario and the first house-details row, and ResetTab writes those defaults back through the
 * property setters. The setters store text, rebuild dependent volumes and send change
 * notifications to related fields and other tabs by name. IsScenarioChangeOrReset must be raised
 * around bulk writes so each setter notifies only itself. Calculator dialogs feed their results
 * through the same setters, and ValidationErrorMessage checks ranges, that each compartment's
 * volume is larger than the one it contains, and that derived air flows between compartments are
 * not negative.
 */
using Business.Services;
using Core;
using Interface.Views.Dialogs;
using ModalDialog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ViewModelBase = Resources.ViewModelBase;
using HelperClasses = Resources.Helpers;
using BusinessObjects.Model;

namespace Interface.ViewModels
{
    /// <summary>
    /// Implements IDataErrorInfo through the indexer in the Validation region, which answers from
    /// messages cached in _validationMessages. The per-property rules live in
    /// ValidationErrorMessage. Reset, completeness and default handling are supplied to the base
    /// tab class through the overrides in the Tab Specific region.
    /// </summary>
    public class HouseInformationTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Holds every value on this tab. Getters read it and setters write it. An optional third
        /// argument selects the bathroom slot: 0 for bathroom 1 and 1 for bathroom 2. Keys with no
        /// slot argument, such as the washer location and the volumes, hold a single value. It is
        /// taken from the shared instance in the constructor.
        /// </summary>
        private readonly CustomSettingsService _customSettingsService;
        /// <summary>
        /// Used only to look up the scenario whose id is stored under ResScenario.ScenarioId. The
        /// bathroom-count default comes from that scenario.
        /// </summary>
        private readonly ResScenarioService _scenarioService;
        /// <summary>
        /// Its DbContext supplies the first ResHouseDetails row, which provides every default
        /// volume and air exchange rate used by AssignDefaultParameters.
        /// </summary>
        private readonly ResReportService _reportService;
        /// <summary>
        /// The command fields start null. Each is created on the first read of its property and
        /// then cached, so bindings always receive the same command instance.
        /// </summary>
        private HelperClasses.RelayCommand _houseLayoutCommand;
        private HelperClasses.RelayCommand _compartmentVolumesMainHouseCommand;
        private HelperClasses.RelayCommand _compartmentVolumesBathroom1Command;
        private HelperClasses.RelayCommand _compartmentVolumesShower1Command;
        private HelperClasses.RelayCommand _compartmentVolumesBathroom2Command;
        private HelperClasses.RelayCommand _compartmentVolumesShower2Command;
        private HelperClasses.RelayCommand _airExchangeRatesMainHouseCommand;
        private HelperClasses.RelayCommand _airExchangeRatesBathroom1Command;
        private HelperClasses.RelayCommand _airExchangeRatesShower1Command;
        private HelperClasses.RelayCommand _airExchangeRatesBathroom2Command;
        private HelperClasses.RelayCommand _airExchangeRatesShower2Command;
        /// <summary>
        /// Backing store for the selectable bathroom counts. The constructor fills it with the
        /// items 1 and 2 before anything reads the count.
        /// </summary>
        private List<NumberOfBathroomsWithShowersItem> _numberOfBathroomsWithShowersList;

        #endregion

        #region Tab Specific

        public override string[] DefaultValidationProperties => new[] { "NumberOfBathroomsWithShowers" };

        /// <summary>
        /// The tab is complete only when all of these hold: a count is chosen; each present
        /// bathroom has one tub option and one fan option set; the washer is in the main house or
        /// bathroom 1, or in bathroom 2 when there are two bathrooms; every volume and rate text
        /// for the present compartments is non-empty; and no validation message exists. A slot
        /// never written reads null, so both radio options are false and the tab stays incomplete.
        /// Example: one bathroom with the washer stored as BATHROOM2 fails the washer clause.
        /// </summary>
        public override bool IsTabComplete() =>
                NumberOfBathroomsWithShowers != null &&
                (IsBathtubAndShowerSeparate1 || IsBathtubAndShowerCombined1) &&
                ((NumberOfBathroomsWithShowers.Value == 1) || (IsBathtubAndShowerSeparate2 || IsBathtubAndShowerCombined2)) &&
                (IsExhaustFanLocationBathroom1 || IsExhaustFanLocationShower1) &&
                ((NumberOfBathroomsWithShowers.Value == 1) || (IsExhaustFanLocationBathroom2 || IsExhaustFanLocationShower2)) &&
                (IsClothesWasherLocationMainHouse || IsClothesWasherLocationBathroom1 || (NumberOfBathroomsWithShowers.Value == 2 && IsClothesWasherLocationBathroom2)) &&
                !string.IsNullOrEmpty(CompartmentVolumesMainHouse) &&
                !string.IsNullOrEmpty(CompartmentVolumesBathroom1) &&
                !string.IsNullOrEmpty(CompartmentVolumesShower1) &&
                !string.IsNullOrEmpty(AirExchangeRatesMainHouse) &&
                !string.IsNullOrEmpty(AirExchangeRatesBathroom1) &&
                !string.IsNullOrEmpty(AirExchangeRatesShower1) &&
                ((NumberOfBathroomsWithShowers.Value == 1) || (
                        !string.IsNullOrEmpty(CompartmentVolumesBathroom2) &&
                        !string.IsNullOrEmpty(CompartmentVolumesShower2) &&
                        !string.IsNullOrEmpty(AirExchangeRatesBathroom2) &&
                        !string.IsNullOrEmpty(AirExchangeRatesShower2)
                 )) &&
                !DoValidationMessagesExist();

        /// <summary>
        /// Reset does not blank the fields. ResetTab restores the scenario defaults built in
        /// AssignDefaultParameters.
        /// </summary>
        public override bool DoesResetButtonClearAll => false;

        /// <summary>
        /// Enabled as soon as any field differs from its default. The expected value for each
        /// bathroom-2 field depends on the default count, not the current one. Example: with a
        /// default count of "1", the expected IsBathtubAndShowerCombined2 is ("true" == null),
        /// which is false. The expected bathroom-2 volumes and rates are null. This matches what
        /// ResetTab leaves behind after the count setter cleared slot 1.
        /// </summary>
        public override bool IsResetButtonEnabled
        {
            get
            {
                // The count default is mapped through the list, so a default that matches no item
                // gives null. That null equals a null current selection, so the clause then holds.
                return !(
                    NumberOfBathroomsWithShowers?.Value == (NumberOfBathroomsWithShowersList.Where(x => x.Value == GetDefaultParameter("NumberOfBathroomsWithShowers")?.ToInt())?.FirstOrDefault()?.Value) &&
                    IsBathtubAndShowerCombined1 == (GetDefaultParameter("IsBathtubAndShowerCombined1") == "true") &&
                    IsBathtubAndShowerCombined2 == (GetDefaultParameter("IsBathtubAndShowerCombined2") == (GetDefaultParameter("NumberOfBathroomsWithShowers") == "2" ? "true" : null)) &&
                    IsExhaustFanLocationBathroom1 == (GetDefaultParameter("IsExhaustFanLocationBathroom1") == "true") &&
                    IsExhaustFanLocationBathroom2 == (GetDefaultParameter("IsExhaustFanLocationBathroom2") == (GetDefaultParameter("NumberOfBathroomsWithShowers") == "2" ? "true" : null)) &&
                    IsClothesWasherLocationMainHouse == (GetDefaultParameter("IsClothesWasherLocationMainHouse") == "true") &&
                    CompartmentVolumesMainHouse == GetDefaultParameter("CompartmentVolumesMainHouse") &&
                    CompartmentVolumesBathroom1 == GetDefaultParameter("CompartmentVolumesBathroom1") &&
                    CompartmentVolumesShower1 == GetDefaultParameter("CompartmentVolumesShower1") &&
                    CompartmentVolumesBathroom2 == (GetDefaultParameter("NumberOfBathroomsWithShowers") == "2" ? GetDefaultParameter("CompartmentVolumesBathroom2") : null) &&
                    CompartmentVolumesShower2 == (GetDefaultParameter("NumberOfBathroomsWithShowers") == "2" ? GetDefaultParameter("CompartmentVolumesShower2") : null) &&
                    AirExchangeRatesMainHouse == GetDefaultParameter("AirExchangeRatesMainHouse") &&
                    AirExchangeRatesBathroom1 == GetDefaultParameter("AirExchangeRatesBathroom1") &&
                    AirExchangeRatesShower1 == GetDefaultParameter("AirExchangeRatesShower1") &&
                    AirExchangeRatesBathroom2 == (GetDefaultParameter("NumberOfBathroomsWithShowers") == "2" ? GetDefaultParameter("AirExchangeRatesBathroom2") : null) &&
                    AirExchangeRatesShower2 == (GetDefaultParameter("NumberOfBathroomsWithShowers") == "2" ? GetDefaultParameter("AirExchangeRatesShower2") : null));
            }
        }

        /// <summary>
        /// Writes every default back through its property setter, so storage and exponent handling
        /// run exactly as for typed input. The flag raised first makes each setter notify only its
        /// own property. The grouped notifications below then refresh both options of each radio
        /// pair and the location labels once.
        /// </summary>
        public override Action ResetTab => () =>
        {
            IsScenarioChangeOrReset = true;
            int? scenarioId = _customSettingsService.GetCustomSetting<int?>("ResScenario.ScenarioId");
            var scenario = _scenarioService.GetAll().Where(x => x.ScenarioId == scenarioId)?.FirstOrDefault();
            // The count must be assigned first. Its setter clears or seeds the bathroom-2 slot,
            // and IsNumberOfBathroomsWithShowersTwo, used in the lines below, reads the newly
            // stored count.
            NumberOfBathroomsWithShowers = NumberOfBathroomsWithShowersList.Where(x => x.Value == GetDefaultParameter("NumberOfBathroomsWithShowers")?.ToInt())?.FirstOrDefault();

            // Only the first option of each radio pair is assigned, and the setters ignore false.
            // Example: with one bathroom, the bathroom-2 comparison is "true" == null, which is
            // false. The store is then left as the count setter left it.
            IsBathtubAndShowerCombined1 = GetDefaultParameter("IsBathtubAndShowerCombined1") == "true";
            IsBathtubAndShowerCombined2 = GetDefaultParameter("IsBathtubAndShowerCombined2") == (IsNumberOfBathroomsWithShowersTwo ? "true" : null);
            // These are needed because, with the reset flag raised, the setter above notified only
            // its own name. Without them the partner option and the location labels would show
            // stale state.
            NotifyTabPropertiesChanged(nameof(IsBathtubAndShowerSeparate2), nameof(IsBathtubAndShowerCombined2));
            NotifyTabPropertiesChanged("Bathtub1Location", "Bathtub2Location");

            IsExhaustFanLocationBathroom1 = GetDefaultParameter("IsExhaustFanLocationBathroom1") == "true";
            IsExhaustFanLocationBathroom2 = GetDefaultParameter("IsExhaustFanLocationBathroom2") == (IsNumberOfBathroomsWithShowersTwo ? "true" : null);
            NotifyTabPropertiesChanged(nameof(IsExhaustFanLocationBathroom2), nameof(IsExhaustFanLocationShower2));
            NotifyTabPropertiesChanged("ExhaustFan1Location", "ExhaustFan2Location");

            // Assigning true rebuilds all volumes from defaults. The volume lines below then
            // overwrite them with the plain defaults anyway.
            IsClothesWasherLocationMainHouse = GetDefaultParameter("IsClothesWasherLocationMainHouse") == "true";
            NotifyTabPropertiesChanged("ClothesWasherLocation");
            CompartmentVolumesMainHouse = GetDefaultParameter("CompartmentVolumesMainHouse");
            CompartmentVolumesBathroom1 = GetDefaultParameter("CompartmentVolumesBathroom1");
            CompartmentVolumesShower1 = GetDefaultParameter("CompartmentVolumesShower1");
            // In a one-bathroom house the second-bathroom volumes and rates become null.
            // IsTabComplete and validation then skip them, and IsResetButtonEnabled expects null
            // there.
            CompartmentVolumesBathroom2 = IsNumberOfBathroomsWithShowersTwo ? GetDefaultParameter("CompartmentVolumesBathroom2") : null;
            CompartmentVolumesShower2 = IsNumberOfBathroomsWithShowersTwo ? GetDefaultParameter("CompartmentVolumesShower2") : null;
            AirExchangeRatesMainHouse = GetDefaultParameter("AirExchangeRatesMainHouse");
            AirExchangeRatesBathroom1 = GetDefaultParameter("AirExchangeRatesBathroom1");
            AirExchangeRatesShower1 = GetDefaultParameter("AirExchangeRatesShower1");
            AirExchangeRatesBathroom2 = IsNumberOfBathroomsWithShowersTwo ? GetDefaultParameter("AirExchangeRatesBathroom2") : null;
            AirExchangeRatesShower2 = IsNumberOfBathroomsWithShowersTwo ? GetDefaultParameter("AirExchangeRatesShower2") : null;

            // IsResetCallFromAnotherScreen is true only while ChangeProperty runs this action. The
            // appliance and activity-pattern reset notifications are therefore sent only for a
            // reset started on this tab.
            if (!IsResetCallFromAnotherScreen)
            {
                //appliances tab and activity pattern tab reset, because those values calculated based on user input
                NotifyTabPropertiesChanged("ResetApplianceParametersTab", "ResetActivityPatternTab");
            }

            // Lowered last, so later user edits again send the full set of dependent
            // notifications.
            IsScenarioChangeOrReset = false;
        };

        /// <summary>
        /// Rebuilds the default table and must run before any GetDefaultParameter read; the
        /// constructor calls it once. ChangeProperty reruns it before a cross-tab reset, so the
        /// defaults follow whichever scenario id is stored at that moment. Booleans are stored as
        /// the text "true" and numbers as ToRoundedString(3) text. Later comparisons against these
        /// defaults are therefore plain string equality.
        /// </summary>
        protected override void AssignDefaultParameters()
        {
            base.AssignDefaultParameters();

            int? scenarioId = _customSettingsService.GetCustomSetting<int?>("ResScenario.ScenarioId");
            var scenario = _scenarioService.GetAll().Where(x => x.ScenarioId == scenarioId)?.FirstOrDefault();
            // Takes the first house-details row. With an empty table, report is null and the first
            // volume line below throws.
            var report = _reportService.DbContext.ResHouseDetails.FirstOrDefault();
            // The scenario's NumberOfBathrooms is matched against the list. With no scenario the
            // value is 0, which matches no item, so the default becomes null. Example: a scenario
            // with 2 bathrooms stores "2" as the default.
            SetDefaultParameter("NumberOfBathroomsWithShowers", NumberOfBathroomsWithShowersList?.Where(x => x.Value == ( scenario?.NumberOfBathrooms ?? 0 ))?.FirstOrDefault()?.Value.ToString());

            SetDefaultParameter("IsBathtubAndShowerCombined1", "true");
            SetDefaultParameter("IsBathtubAndShowerCombined2", "true");

            SetDefaultParameter("IsExhaustFanLocationBathroom1", "true");
            SetDefaultParameter("IsExhaustFanLocationBathroom2", "true");

            SetDefaultParameter("IsClothesWasherLocationMainHouse", "true");

            SetDefaultParameter("CompartmentVolumesMainHouse", report.VolumeHouse.ToRoundedString(3));
            SetDefaultParameter("CompartmentVolumesBathroom1", report.VolumeBathroom.ToRoundedString(3));
            SetDefaultParameter("CompartmentVolumesShower1", report.VolumeShower.ToRoundedString(3));
            SetDefaultParameter("CompartmentVolumesBathroom2", report.VolumeBathroom.ToRoundedString(3));
            // Bathroom 2 and shower 2 have no separate source. They reuse bathroom 1's and shower
            // 1's volume defaults, and the rate defaults below do the same.
            SetDefaultParameter("CompartmentVolumesShower2", report.VolumeShower.ToRoundedString(3));

            SetDefaultParameter("AirExchangeRatesMainHouse", report.AirExchangeRateHouse.ToRoundedString(3));
            SetDefaultParameter("AirExchangeRatesBathroom1", report.AirExchangeRateBathroom.ToRoundedString(3));
            SetDefaultParameter("AirExchangeRatesShower1", report.AirExchangeRateShower.ToRoundedString(3));
            SetDefaultParameter("AirExchangeRatesBathroom2", report.AirExchangeRateBathroom.ToRoundedString(3));
            SetDefaultParameter("AirExchangeRatesShower2", report.AirExchangeRateShower.ToRoundedString(3));
        }

        /// <summary>
        /// The list must be assigned before NumberOfBathroomsWithShowers is touched, because both
        /// its getter and its setter search it. If no count is stored, the first item (one
        /// bathroom) is written. That runs the setter's one-bathroom clean-up before any defaults
        /// exist. Defaults are built afterwards, and the from-another-screen flag is lowered.
        /// </summary>
        public HouseInformationTabViewModel(MainWindowViewModel mainWindowViewModel, Action<TabViewModelBase, string[]> UpdateParentBindingProperties, Pathway pathway) : base(mainWindowViewModel, UpdateParentBindingProperties, pathway)
        {
            _customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
            _scenarioService = new ResScenarioService();
            _reportService = new ResReportService();

            NumberOfBathroomsWithShowersList = new List<NumberOfBathroomsWithShowersItem>()
            {
                new NumberOfBathroomsWithShowersItem() { Name = "1", Value = 1 },
                new NumberOfBathroomsWithShowersItem() { Name = "2", Value = 2 }
            };

            if (NumberOfBathroomsWithShowers == null)
            {
                NumberOfBathroomsWithShowers = NumberOfBathroomsWithShowersList.ElementAtOrDefault(0);
            }

            AssignDefaultParameters();
            IsResetCallFromAnotherScreen = false;
        }

        /// <summary>
        /// Receives cross-tab messages by property name. A "ResetHouseInformationTab" message acts
        /// only when the stored scenario id is above 0. It refreshes the defaults, then runs
        /// ResetTab with IsResetCallFromAnotherScreen raised so the reset skips its appliance and
        /// activity-pattern notifications. The flag is lowered again afterwards.
        /// </summary>
        public override void ChangeProperty(string propertyName)
        {
            base.ChangeProperty(propertyName);

            if (propertyName.In(new[] { "ResetHouseInformationTab" }) && _customSettingsService.GetCustomSetting<int>("ResScenario.ScenarioId") > 0)
            {
                AssignDefaultParameters();
                IsResetCallFromAnotherScreen = true;
                ResetTab.Invoke();
                IsResetCallFromAnotherScreen = false;
            }
        }

        #endregion

        #region House Information Tab Specific

        /// <summary>
        /// Raised by ResetTab for the duration of its bulk writes. While it is set, setters notify
        /// only their own property, not dependent fields or other tabs, and the count setter skips
        /// its cross-tab block.
        /// </summary>
        public bool IsScenarioChangeOrReset { get; set; }
        /// <summary>
        /// True only while ChangeProperty drives ResetTab.
        /// </summary>
        public bool IsResetCallFromAnotherScreen { get; set; }
        /// <summary>
        /// Raised while the count setter runs. The tub setters it calls then skip their own
        /// ResetActivityPatternTab notification, and the count setter sends that notification once
        /// at its end when no reset is running.
        /// </summary>
        public bool IsNumberOfBathroomsWithShowersChange { get; set; }

        public List<NumberOfBathroomsWithShowersItem> NumberOfBathroomsWithShowersList
        {
            get => _numberOfBathroomsWithShowersList;
            set
            {
                _numberOfBathroomsWithShowersList = value;
                NotifyTabPropertiesChanged(nameof(NumberOfBathroomsWithShowersList));
            }
        }
        /// <summary>
        /// The selection is never stored as an object. The getter maps the stored integer back to a
        /// list item, so the list must contain every value that can be stored: a stored value with
        /// no matching item makes First throw. A null stored value means no count is chosen.
        /// </summary>
        public NumberOfBathroomsWithShowersItem NumberOfBathroomsWithShowers
        {
            get
            {
                int? numberOfBathroomsWithShowers = _customSettingsService.GetCustomSetting<int?>("HouseInformation.NumberOfBathroomsWithShowers");

                return numberOfBathroomsWithShowers != null ? NumberOfBathroomsWithShowersList.Where(x => x.Value == numberOfBathroomsWithShowers).First() : null;
            }
            set
            {
                // The wait cursor covers the cascade of setting writes, nested setters and
                // notifications below. It is cleared only at the end of the setter.
                Mouse.OverrideCursor = Cursors.Wait;
                IsNumberOfBathroomsWithShowersChange = true;
                // value?.Value stores null when the selection is cleared. Neither branch below
                // then runs, and only the cross-tab notifications follow.
                _customSettingsService.SetCustomSetting("HouseInformation.NumberOfBathroomsWithShowers", value?.Value);

                NotifyTabPropertiesChanged(nameof(NumberOfBathroomsWithShowers), nameof(IsNumberOfBathroomsWithShowersTwo));

                // clear previously defined input variables
                if(NumberOfBathroomsWithShowers?.Value == 1)
                {
                    // Reads the count back through the getter, which already returns the new
                    // value. Going to one bathroom wipes the bathroom-2 choices so they cannot
                    // count toward completion. Each radio group is cleared only when one of its
                    // options is currently set.
                    if (IsBathtubAndShowerSeparate2 || IsBathtubAndShowerCombined2)
                    {
                        // Writing null to slot 1 makes both IsBathtubAndShowerSeparate2 and
                        // IsBathtubAndShowerCombined2 read false.
                        _customSettingsService.SetCustomSetting("HouseInformation.BathtubAndShowerCombined", default(bool?), 1);
                        NotifyTabPropertiesChanged(nameof(IsBathtubAndShowerSeparate2));
                        NotifyTabPropertiesChanged(nameof(IsBathtubAndShowerCombined2));

                        // The bathtub volume at slot 1 is cleared directly in the store. The names
                        // for the second bathtub's flow rate, volume and location are then
                        // notified by string.
                        _customSettingsService.SetCustomSetting("ApplicanceParameters.BathtubParameters.BathtubVolume", (string)null, 1);
                        NotifyTabPropertiesChanged("Bathtub2FlowRate");
                        NotifyTabPropertiesChanged("Bathtub2Volume");

                        NotifyTabPropertiesChanged("Bathtub2Location");
                    }

                    if (IsExhaustFanLocationBathroom2 || IsExhaustFanLocationShower2)
                    {
                        // Null at slot 1 makes both bathroom-2 fan options read false.
                        _customSettingsService.SetCustomSetting("HouseInformation.ExhaustFanInBathroom", default(bool?), 1);
                        NotifyTabPropertiesChanged(nameof(IsExhaustFanLocationBathroom2));
                        NotifyTabPropertiesChanged(nameof(IsExhaustFanLocationShower2));
                        NotifyTabPropertiesChanged("ExhaustFan2Location");
                    }

                    // The washer setting has no slot. It is cleared only when it points at
                    // bathroom 2, which leaves no washer option selected, so IsTabComplete stays
                    // false until the user picks again.
                    if(IsClothesWasherLocationBathroom2)
                    {
                        _customSettingsService.SetCustomSetting("HouseInformation.ClothesWasherLocation", (string)null);
                        NotifyTabPropertiesChanged(nameof(IsClothesWasherLocationMainHouse));
                        NotifyTabPropertiesChanged(nameof(IsClothesWasherLocationBathroom1));
                        NotifyTabPropertiesChanged(nameof(IsClothesWasherLocationBathroom2));

                        NotifyTabPropertiesChanged("ClothesWasherLocation");
                    }

                    // These go through the setters, so each null is stored and notified.
                    // Validation treats the null bathroom-2 fields as optional in a one-bathroom
                    // house.
                    CompartmentVolumesBathroom2 = null;
                    CompartmentVolumesShower2 = null;
                    AirExchangeRatesBathroom2 = null;
                    AirExchangeRatesShower2 = null;

                    // Appliance and activity-time entries at slot 1 are cleared directly in the
                    // store, without any setter. Only the string notifications sent near the end
                    // of this setter refresh them, and those are skipped during a reset.
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkFlowRate", (string)null, 1);
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkDurationPerUse", (string)null, 1);
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.BathroomCompartmentParameters.ToiletVolumePerFlush", (string)null, 1);
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ExhaustFanParameters.ExhaustFanFlowRate", (string)null, 1);
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.BathtubParameters.BathtubVolume", (string)null, 1);
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ShowerCompartmentParameters.ShowerFlowRate", (string)null, 1);

                    _customSettingsService.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Morning.Hours", (string)null, 1);
                    _customSettingsService.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Morning.Minutes", (string)null, 1);
                    _customSettingsService.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Evening.Hours", (string)null, 1);
                    _customSettingsService.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Evening.Minutes", (string)null, 1);
                }
                else if(NumberOfBathroomsWithShowers?.Value == 2)
                {
                    // Switching to two bathrooms seeds slot 1 with the combined tub and the
                    // bathroom fan location. The Combined2 setter recomputes every volume,
                    // including bathroom 2's layout-based volume. The plain defaults assigned
                    // right after then replace the bathroom-2 and shower-2 volumes, and the rates
                    // take bathroom 1's defaults.
                    IsBathtubAndShowerCombined2 = true;
                    IsExhaustFanLocationBathroom2 = true;
                    CompartmentVolumesBathroom2 = GetDefaultParameter("CompartmentVolumesBathroom2");
                    CompartmentVolumesShower2 = GetDefaultParameter("CompartmentVolumesShower2");
                    AirExchangeRatesBathroom2 = GetDefaultParameter("AirExchangeRatesBathroom2");
                    AirExchangeRatesShower2 = GetDefaultParameter("AirExchangeRatesShower2");
                }

                // During a reset these cross-tab notifications are skipped. ResetTab decides
                // separately which of them to send.
                if (!IsScenarioChangeOrReset)
                {
                    //activity pattern tab reset, because of activities will reset
                    NotifyTabPropertiesChanged("ActivityTypeAndCompartmentList");

                    // Sends one notification per index, from Person1 through Person8.
                    for (int i = 1; i <= 8; i++)
                    {
                        NotifyTabPropertiesChanged($"Person{i}MorningActivityTypeAndCompartmentItem");
                    }

                    NotifyTabPropertiesChanged("Bathroom2SinkFlowRate", "Bathroom2SinkDurationPerUse");
                    NotifyTabPropertiesChanged("Toilet2VolumePerFlush");
                    NotifyTabPropertiesChanged("ExhaustFan2FlowRate");
                    NotifyTabPropertiesChanged("Shower2FlowRate");

                    NotifyTabPropertiesChanged("Bathtub1Volume");
                    NotifyTabPropertiesChanged("Bathtub2Volume");

                    NotifyTabPropertiesChanged("ExhaustFan1FlowRate", "ExhaustFan2FlowRate");

                    NotifyTabPropertiesChanged("ActivityEndTimesMorningHoursBathroom2", "ActivityEndTimesMorningMinutesBathroom2", "ActivityEndTimesEveningHoursBathroom2", "ActivityEndTimesEveningMinutesBathroom2");

                    NotifyTabPropertiesChanged("ResetApplianceParametersTab", "ResetActivityPatternTab");
                }

                // The flag and the cursor are restored only after every nested setter and
                // notification has run.
                IsNumberOfBathroomsWithShowersChange = false;
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// False when no count is chosen, because null?.Value == 2 evaluates to false.
        /// </summary>
        public bool IsNumberOfBathroomsWithShowersTwo => NumberOfBathroomsWithShowers?.Value == 2;

        /// <summary>
        /// Separate and Combined are two views of one nullable bool at the bathroom's slot: false
        /// means separate, true means combined, null means neither. Only assigning true does
        /// anything. Assigning false is ignored, so the partner setter alone changes the store.
        /// </summary>
        public bool IsBathtubAndShowerSeparate1
        {
            get => _customSettingsService.GetCustomSetting<bool?>("HouseInformation.BathtubAndShowerCombined", 0) == false;
            set
            {
                if (value == true)
                {
                    // The choice is stored before the volumes are recomputed, because
                    // GetBathroom1VolumeBasedOnHouseLayout reads this setting. The main-house and
                    // shower volumes return to plain defaults and the bathroom volumes take the
                    // layout increments, so volumes entered earlier are replaced.
                    _customSettingsService.SetCustomSetting<bool?>("HouseInformation.BathtubAndShowerCombined", false, 0);
                    CompartmentVolumesMainHouse = GetDefaultParameter("CompartmentVolumesMainHouse");
                    CompartmentVolumesBathroom1 = GetBathroom1VolumeBasedOnHouseLayout();
                    CompartmentVolumesShower1 = GetDefaultParameter("CompartmentVolumesShower1");
                    if (IsNumberOfBathroomsWithShowersTwo)
                    {
                        CompartmentVolumesBathroom2 = GetBathroom2VolumeBasedOnHouseLayout();
                        CompartmentVolumesShower2 = GetDefaultParameter("CompartmentVolumesShower2");
                    }
                    // During a reset only this property is notified, and ResetTab refreshes the
                    // pair and the label itself. Otherwise the pair, the tub location label and
                    // all five volumes are notified. The activity tab is also told to reset,
                    // unless the bathroom-count setter is driving this call.
                    if(IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsBathtubAndShowerSeparate1));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(IsBathtubAndShowerSeparate1), nameof(IsBathtubAndShowerCombined1));
                        NotifyTabPropertiesChanged("Bathtub1Location");
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesMainHouse), nameof(CompartmentVolumesBathroom1), nameof(CompartmentVolumesShower1), nameof(CompartmentVolumesBathroom2), nameof(CompartmentVolumesShower2));
                        if(!IsNumberOfBathroomsWithShowersChange)
                        {
                           NotifyTabPropertiesChanged("ResetActivityPatternTab");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as IsBathtubAndShowerSeparate1 but stores true. Picking either tub option for
        /// either bathroom rebuilds all five volumes the same way.
        /// </summary>
        public bool IsBathtubAndShowerCombined1
        {
            get => _customSettingsService.GetCustomSetting<bool?>("HouseInformation.BathtubAndShowerCombined", 0) == true;
            set
            {
                if (value == true)
                {
                    _customSettingsService.SetCustomSetting<bool?>("HouseInformation.BathtubAndShowerCombined", true, 0);
                    CompartmentVolumesMainHouse = GetDefaultParameter("CompartmentVolumesMainHouse");
                    CompartmentVolumesBathroom1 = GetBathroom1VolumeBasedOnHouseLayout();
                    CompartmentVolumesShower1 = GetDefaultParameter("CompartmentVolumesShower1");
                    if (IsNumberOfBathroomsWithShowersTwo)
                    {
                        CompartmentVolumesBathroom2 = GetBathroom2VolumeBasedOnHouseLayout();
                        CompartmentVolumesShower2 = GetDefaultParameter("CompartmentVolumesShower2");
                    }
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsBathtubAndShowerCombined1));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(IsBathtubAndShowerSeparate1), nameof(IsBathtubAndShowerCombined1));
                        NotifyTabPropertiesChanged("Bathtub1Location");
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesMainHouse), nameof(CompartmentVolumesBathroom1), nameof(CompartmentVolumesShower1), nameof(CompartmentVolumesBathroom2), nameof(CompartmentVolumesShower2));
                        if (!IsNumberOfBathroomsWithShowersChange)
                        {
                            NotifyTabPropertiesChanged("ResetActivityPatternTab");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bathroom 2 counterpart, writing slot 1. It still rewrites the main-house, bathroom-1 and
        /// shower-1 volumes from defaults, so edits to those are replaced too. Bathroom 2's volumes
        /// are rebuilt only when two bathrooms are selected.
        /// </summary>
        public bool IsBathtubAndShowerSeparate2
        {
            get => _customSettingsService.GetCustomSetting<bool?>("HouseInformation.BathtubAndShowerCombined", 1) == false;
            set
            {
                if (value == true)
                {
                    _customSettingsService.SetCustomSetting<bool?>("HouseInformation.BathtubAndShowerCombined", false, 1);
                    CompartmentVolumesMainHouse = GetDefaultParameter("CompartmentVolumesMainHouse");
                    CompartmentVolumesBathroom1 = GetBathroom1VolumeBasedOnHouseLayout();
                    CompartmentVolumesShower1 = GetDefaultParameter("CompartmentVolumesShower1");
                    if (IsNumberOfBathroomsWithShowersTwo)
                    {
                        CompartmentVolumesBathroom2 = GetBathroom2VolumeBasedOnHouseLayout();
                        CompartmentVolumesShower2 = GetDefaultParameter("CompartmentVolumesShower2");
                    }
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsBathtubAndShowerSeparate2));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(IsBathtubAndShowerSeparate2), nameof(IsBathtubAndShowerCombined2));
                        NotifyTabPropertiesChanged("Bathtub2Location");
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesMainHouse), nameof(CompartmentVolumesBathroom1), nameof(CompartmentVolumesShower1), nameof(CompartmentVolumesBathroom2), nameof(CompartmentVolumesShower2));
                        if (!IsNumberOfBathroomsWithShowersChange)
                        {
                            NotifyTabPropertiesChanged("ResetActivityPatternTab");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Also invoked by the count setter when switching to two bathrooms.
        /// IsNumberOfBathroomsWithShowersChange is true then, so the activity reset notification is
        /// left to that setter.
        /// </summary>
        public bool IsBathtubAndShowerCombined2
        {
            get => _customSettingsService.GetCustomSetting<bool?>("HouseInformation.BathtubAndShowerCombined", 1) == true;
            set
            {
                if (value == true)
                {
                    _customSettingsService.SetCustomSetting<bool?>("HouseInformation.BathtubAndShowerCombined", true, 1);
                    CompartmentVolumesMainHouse = GetDefaultParameter("CompartmentVolumesMainHouse");
                    CompartmentVolumesBathroom1 = GetBathroom1VolumeBasedOnHouseLayout();
                    CompartmentVolumesShower1 = GetDefaultParameter("CompartmentVolumesShower1");
                    if (IsNumberOfBathroomsWithShowersTwo)
                    {
                        CompartmentVolumesBathroom2 = GetBathroom2VolumeBasedOnHouseLayout();
                        CompartmentVolumesShower2 = GetDefaultParameter("CompartmentVolumesShower2");
                    }
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsBathtubAndShowerCombined2));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(IsBathtubAndShowerSeparate2), nameof(IsBathtubAndShowerCombined2));
                        NotifyTabPropertiesChanged("Bathtub2Location");
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesMainHouse), nameof(CompartmentVolumesBathroom1), nameof(CompartmentVolumesShower1), nameof(CompartmentVolumesBathroom2), nameof(CompartmentVolumesShower2));
                        if (!IsNumberOfBathroomsWithShowersChange)
                        {
                            NotifyTabPropertiesChanged("ResetActivityPatternTab");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Slot 0 of ExhaustFanInBathroom holds the bathroom 1 fan location: true for the bathroom,
        /// false for the shower, null for neither. Unlike the tub and washer choices, it changes no
        /// volumes, only notifications.
        /// </summary>
        public bool IsExhaustFanLocationBathroom1
        {
            get => _customSettingsService.GetCustomSetting<bool?>("HouseInformation.ExhaustFanInBathroom", 0) == true;
            set
            {
                if (value == true)
                {
                    _customSettingsService.SetCustomSetting<bool?>("HouseInformation.ExhaustFanInBathroom", true, 0);
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsExhaustFanLocationBathroom1));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(IsExhaustFanLocationBathroom1), nameof(IsExhaustFanLocationShower1));
                        NotifyTabPropertiesChanged("ExhaustFan1Location");
                    }
                }
            }
        }

        /// <summary>
        /// Tests value directly rather than value == true, which behaves identically for a bool.
        /// Assigning false is ignored here as well.
        /// </summary>
        public bool IsExhaustFanLocationShower1
        {
            get => _customSettingsService.GetCustomSetting<bool?>("HouseInformation.ExhaustFanInBathroom", 0) == false;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting<bool?>("HouseInformation.ExhaustFanInBathroom", false, 0);
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsExhaustFanLocationShower1));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(IsExhaustFanLocationBathroom1), nameof(IsExhaustFanLocationShower1));
                        NotifyTabPropertiesChanged("ExhaustFan1Location");
                    }
                }
            }
        }

        /// <summary>
        /// Bathroom 2 counterpart on slot 1. The count setter sets it to true when switching to two
        /// bathrooms and writes null on switching to one.
        /// </summary>
        public bool IsExhaustFanLocationBathroom2
        {
            get => _customSettingsService.GetCustomSetting<bool?>("HouseInformation.ExhaustFanInBathroom", 1) == true;
            set
            {
                if (value == true)
                {
                    _customSettingsService.SetCustomSetting<bool?>("HouseInformation.ExhaustFanInBathroom", true, 1);
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsExhaustFanLocationBathroom2));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(IsExhaustFanLocationBathroom2), nameof(IsExhaustFanLocationShower2));
                        NotifyTabPropertiesChanged("ExhaustFan2Location");
                    }
                }
            }
        }

        /// <summary>
        /// Stores false at slot 1, meaning the bathroom 2 fan is in the shower.
        /// </summary>
        public bool IsExhaustFanLocationShower2
        {
            get => _customSettingsService.GetCustomSetting<bool?>("HouseInformation.ExhaustFanInBathroom", 1) == false;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting<bool?>("HouseInformation.ExhaustFanInBathroom", false, 1);
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsExhaustFanLocationShower2));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(IsExhaustFanLocationBathroom2), nameof(IsExhaustFanLocationShower2));
                        NotifyTabPropertiesChanged("ExhaustFan2Location");
                    }
                }
            }
        }

        /// <summary>
        /// The washer location is one string setting with no slot. Storing MAINHOUSE therefore
        /// makes the other two getters read false, so the three options exclude each other. Any
        /// selection rebuilds all volumes, because a washer adds the layout increment to whichever
        /// bathroom holds it.
        /// </summary>
        public bool IsClothesWasherLocationMainHouse
        {
            get => _customSettingsService.GetCustomSetting<string>("HouseInformation.ClothesWasherLocation") == "MAINHOUSE";
            set
            {
                if (value == true)
                {
                    _customSettingsService.SetCustomSetting("HouseInformation.ClothesWasherLocation", "MAINHOUSE");
                    CompartmentVolumesMainHouse = GetDefaultParameter("CompartmentVolumesMainHouse");
                    CompartmentVolumesBathroom1 = GetBathroom1VolumeBasedOnHouseLayout();
                    CompartmentVolumesShower1 = GetDefaultParameter("CompartmentVolumesShower1");
                    if (IsNumberOfBathroomsWithShowersTwo)
                    {
                        CompartmentVolumesBathroom2 = GetBathroom2VolumeBasedOnHouseLayout();
                        CompartmentVolumesShower2 = GetDefaultParameter("CompartmentVolumesShower2");
                    }
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsClothesWasherLocationMainHouse));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(IsClothesWasherLocationMainHouse), nameof(IsClothesWasherLocationBathroom1), nameof(IsClothesWasherLocationBathroom2));
                        NotifyTabPropertiesChanged("ClothesWasherLocation");
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesMainHouse), nameof(CompartmentVolumesBathroom1), nameof(CompartmentVolumesShower1), nameof(CompartmentVolumesBathroom2), nameof(CompartmentVolumesShower2));
                    }
                }
            }
        }

        /// <summary>
        /// Storing BATHROOM1 makes GetBathroom1VolumeBasedOnHouseLayout add its washer increment.
        /// Example: a default that parses to 10 with a combined tub becomes 12.265344 before
        /// ToRoundedString(3).
        /// </summary>
        public bool IsClothesWasherLocationBathroom1
        {
            get => _customSettingsService.GetCustomSetting<string>("HouseInformation.ClothesWasherLocation") == "BATHROOM1";
            set
            {
                if (value == true)
                {
                    _customSettingsService.SetCustomSetting("HouseInformation.ClothesWasherLocation", "BATHROOM1");
                    CompartmentVolumesMainHouse = GetDefaultParameter("CompartmentVolumesMainHouse");
                    CompartmentVolumesBathroom1 = GetBathroom1VolumeBasedOnHouseLayout();
                    CompartmentVolumesShower1 = GetDefaultParameter("CompartmentVolumesShower1");
                    if (IsNumberOfBathroomsWithShowersTwo)
                    {
                        CompartmentVolumesBathroom2 = GetBathroom2VolumeBasedOnHouseLayout();
                        CompartmentVolumesShower2 = GetDefaultParameter("CompartmentVolumesShower2");
                    }
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsClothesWasherLocationBathroom1));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(IsClothesWasherLocationMainHouse), nameof(IsClothesWasherLocationBathroom1), nameof(IsClothesWasherLocationBathroom2));
                        NotifyTabPropertiesChanged("ClothesWasherLocation");
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesMainHouse), nameof(CompartmentVolumesBathroom1), nameof(CompartmentVolumesShower1), nameof(CompartmentVolumesBathroom2), nameof(CompartmentVolumesShower2));
                    }
                }
            }
        }

        /// <summary>
        /// Bathroom 2 is accepted here even with one bathroom selected. IsTabComplete, however,
        /// counts it only when two bathrooms are chosen.
        /// </summary>
        public bool IsClothesWasherLocationBathroom2
        {
            get => _customSettingsService.GetCustomSetting<string>("HouseInformation.ClothesWasherLocation") == "BATHROOM2";
            set
            {
                if (value == true)
                {
                    _customSettingsService.SetCustomSetting("HouseInformation.ClothesWasherLocation", "BATHROOM2");
                    CompartmentVolumesMainHouse = GetDefaultParameter("CompartmentVolumesMainHouse");
                    CompartmentVolumesBathroom1 = GetBathroom1VolumeBasedOnHouseLayout();
                    CompartmentVolumesShower1 = GetDefaultParameter("CompartmentVolumesShower1");
                    if (IsNumberOfBathroomsWithShowersTwo)
                    {
                        CompartmentVolumesBathroom2 = GetBathroom2VolumeBasedOnHouseLayout();
                        CompartmentVolumesShower2 = GetDefaultParameter("CompartmentVolumesShower2");
                    }
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsClothesWasherLocationBathroom2));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(IsClothesWasherLocationMainHouse), nameof(IsClothesWasherLocationBathroom1), nameof(IsClothesWasherLocationBathroom2));
                        NotifyTabPropertiesChanged("ClothesWasherLocation");
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesMainHouse), nameof(CompartmentVolumesBathroom1), nameof(CompartmentVolumesShower1), nameof(CompartmentVolumesBathroom2), nameof(CompartmentVolumesShower2));
                    }
                }
            }
        }

        /// <summary>
        /// Stores the text exactly as entered, so partial or invalid input is kept for validation
        /// to report. Assigning the current text does nothing, which stops repeated assignments
        /// from re-sending notifications.
        /// </summary>
        public string CompartmentVolumesMainHouse
        {
            get => _customSettingsService.GetCustomSetting<string>("HouseInformation.CompartmentVolumes.MainHouse");
            set
            {
                // set value
                if (value != CompartmentVolumesMainHouse)
                {
                    // Scientific-notation input is rewritten when three things hold: the text
                    // parses, it contains an e in any case, and its ToRoundedString(4) and
                    // ToRoundedString(5) texts differ. The ToRoundedString(4) text is then stored
                    // instead. Text without an e is stored unchanged, as is text that does not
                    // parse, and null skips parsing and is stored as null.
                    double endValue;
                    if (double.TryParse(value, out endValue))
                    {
                        if (endValue.ToRoundedString(4) != endValue.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = endValue.ToRoundedString(4);
                        }
                    }
                    _customSettingsService.SetCustomSetting("HouseInformation.CompartmentVolumes.MainHouse", value);

                    // Outside a reset, all five rates are notified too, because the main-house
                    // flow balance uses this volume.
                    if(IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesMainHouse));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesMainHouse));
                        NotifyTabPropertiesChanged(nameof(AirExchangeRatesMainHouse), nameof(AirExchangeRatesBathroom1), nameof(AirExchangeRatesShower1), nameof(AirExchangeRatesBathroom2), nameof(AirExchangeRatesShower2));
                    }
                }
            }
        }

        /// <summary>
        /// Besides itself, this notifies the main-house volume, whose validation compares it with
        /// the bathroom volumes. It also notifies all rates, because their flow checks use it.
        /// </summary>
        public string CompartmentVolumesBathroom1
        {
            get => _customSettingsService.GetCustomSetting<string>("HouseInformation.CompartmentVolumes.Bathroom1");
            set
            {
                // set value
                if (value != CompartmentVolumesBathroom1)
                {
                    double endValue;
                    if (double.TryParse(value, out endValue))
                    {
                        if (endValue.ToRoundedString(4) != endValue.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = endValue.ToRoundedString(4);
                        }
                    }
                    _customSettingsService.SetCustomSetting("HouseInformation.CompartmentVolumes.Bathroom1", value);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesBathroom1));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesBathroom1));
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesMainHouse));
                        NotifyTabPropertiesChanged(nameof(AirExchangeRatesMainHouse), nameof(AirExchangeRatesBathroom1), nameof(AirExchangeRatesShower1), nameof(AirExchangeRatesBathroom2), nameof(AirExchangeRatesShower2));
                    }
                }
            }
        }

        /// <summary>
        /// Bathroom 1 is notified as well, because bathroom 1's validation requires it to exceed
        /// this shower volume.
        /// </summary>
        public string CompartmentVolumesShower1
        {
            get => _customSettingsService.GetCustomSetting<string>("HouseInformation.CompartmentVolumes.Shower1");
            set
            {
                // set value
                if (value != CompartmentVolumesShower1)
                {
                    double endValue;
                    if (double.TryParse(value, out endValue))
                    {
                        if (endValue.ToRoundedString(4) != endValue.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = endValue.ToRoundedString(4);
                        }
                    }
                    _customSettingsService.SetCustomSetting("HouseInformation.CompartmentVolumes.Shower1", value);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesShower1));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesShower1));
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesBathroom1));
                        NotifyTabPropertiesChanged(nameof(AirExchangeRatesMainHouse), nameof(AirExchangeRatesBathroom1), nameof(AirExchangeRatesShower1), nameof(AirExchangeRatesBathroom2), nameof(AirExchangeRatesShower2));
                    }
                }
            }
        }

        /// <summary>
        /// Same role for bathroom 2. It matters to validation only when two bathrooms are selected,
        /// where the main house must exceed the sum of both bathrooms.
        /// </summary>
        public string CompartmentVolumesBathroom2
        {
            get => _customSettingsService.GetCustomSetting<string>("HouseInformation.CompartmentVolumes.Bathroom2");
            set
            {
                // set value
                if (value != CompartmentVolumesBathroom2)
                {
                    double endValue;
                    if (double.TryParse(value, out endValue))
                    {
                        if (endValue.ToRoundedString(4) != endValue.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = endValue.ToRoundedString(4);
                        }
                    }
                    _customSettingsService.SetCustomSetting("HouseInformation.CompartmentVolumes.Bathroom2", value);


                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesBathroom2));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesBathroom2));
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesMainHouse));
                        NotifyTabPropertiesChanged(nameof(AirExchangeRatesMainHouse), nameof(AirExchangeRatesBathroom1), nameof(AirExchangeRatesShower1), nameof(AirExchangeRatesBathroom2), nameof(AirExchangeRatesShower2));
                    }
                }
            }
        }

        /// <summary>
        /// Notifies bathroom 2 because bathroom 2's validation requires it to exceed this shower
        /// volume.
        /// </summary>
        public string CompartmentVolumesShower2
        {
            get => _customSettingsService.GetCustomSetting<string>("HouseInformation.CompartmentVolumes.Shower2");
            set
            {
                // set value
                if (value != CompartmentVolumesShower2)
                {
                    double endValue;
                    if (double.TryParse(value, out endValue))
                    {
                        if (endValue.ToRoundedString(4) != endValue.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = endValue.ToRoundedString(4);
                        }
                    }
                    _customSettingsService.SetCustomSetting("HouseInformation.CompartmentVolumes.Shower2", value);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesShower2));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesShower2));
                        NotifyTabPropertiesChanged(nameof(CompartmentVolumesBathroom2));
                        NotifyTabPropertiesChanged(nameof(AirExchangeRatesMainHouse), nameof(AirExchangeRatesBathroom1), nameof(AirExchangeRatesShower1), nameof(AirExchangeRatesBathroom2), nameof(AirExchangeRatesShower2));
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same storage and exponent handling as the volume setters. Every rate change
        /// notifies all five rates: the main-house check combines all of them, and each bathroom
        /// check pairs a bathroom with its shower.
        /// </summary>
        public string AirExchangeRatesMainHouse
        {
            get => _customSettingsService.GetCustomSetting<string>("HouseInformation.AirExchangeRates.MainHouse");
            set
            {
                // set value
                if (value != AirExchangeRatesMainHouse)
                {
                    double endValue;
                    if (double.TryParse(value, out endValue))
                    {
                        if (endValue.ToRoundedString(4) != endValue.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = endValue.ToRoundedString(4);
                        }
                    }
                    _customSettingsService.SetCustomSetting("HouseInformation.AirExchangeRates.MainHouse", value);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(AirExchangeRatesMainHouse));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(AirExchangeRatesMainHouse), nameof(AirExchangeRatesBathroom1), nameof(AirExchangeRatesShower1), nameof(AirExchangeRatesBathroom2), nameof(AirExchangeRatesShower2));
                    }
                }
            }
        }

        /// <summary>
        /// A change here can flip the bathroom 1 flow check, and the same value also enters the
        /// main-house balance.
        /// </summary>
        public string AirExchangeRatesBathroom1
        {
            get => _customSettingsService.GetCustomSetting<string>("HouseInformation.AirExchangeRates.Bathroom1");
            set
            {
                // set value
                if (value != AirExchangeRatesBathroom1)
                {
                    double endValue;
                    if (double.TryParse(value, out endValue))
                    {
                        if (endValue.ToRoundedString(4) != endValue.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = endValue.ToRoundedString(4);
                        }
                    }
                    _customSettingsService.SetCustomSetting("HouseInformation.AirExchangeRates.Bathroom1", value);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(AirExchangeRatesBathroom1));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(AirExchangeRatesMainHouse), nameof(AirExchangeRatesBathroom1), nameof(AirExchangeRatesShower1), nameof(AirExchangeRatesBathroom2), nameof(AirExchangeRatesShower2));
                    }
                }
            }
        }

        /// <summary>
        /// Shower 1's rate feeds both the bathroom 1 check and the main-house balance, although its
        /// own validation checks only the range.
        /// </summary>
        public string AirExchangeRatesShower1
        {
            get => _customSettingsService.GetCustomSetting<string>("HouseInformation.AirExchangeRates.Shower1");
            set
            {
                // set value
                if (value != AirExchangeRatesShower1)
                {
                    double endValue;
                    if (double.TryParse(value, out endValue))
                    {
                        if (endValue.ToRoundedString(4) != endValue.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = endValue.ToRoundedString(4);
                        }
                    }
                    _customSettingsService.SetCustomSetting("HouseInformation.AirExchangeRates.Shower1", value);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(AirExchangeRatesShower1));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(AirExchangeRatesMainHouse), nameof(AirExchangeRatesBathroom1), nameof(AirExchangeRatesShower1), nameof(AirExchangeRatesBathroom2), nameof(AirExchangeRatesShower2));
                    }
                }
            }
        }

        /// <summary>
        /// Enters the bathroom 2 check and the two-bathroom main-house balance. Both are evaluated
        /// only when two bathrooms are selected.
        /// </summary>
        public string AirExchangeRatesBathroom2
        {
            get => _customSettingsService.GetCustomSetting<string>("HouseInformation.AirExchangeRates.Bathroom2");
            set
            {
                // set value
                if (value != AirExchangeRatesBathroom2)
                {
                    double endValue;
                    if (double.TryParse(value, out endValue))
                    {
                        if (endValue.ToRoundedString(4) != endValue.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = endValue.ToRoundedString(4);
                        }
                    }
                    _customSettingsService.SetCustomSetting("HouseInformation.AirExchangeRates.Bathroom2", value);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(AirExchangeRatesBathroom2));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(AirExchangeRatesMainHouse), nameof(AirExchangeRatesBathroom1), nameof(AirExchangeRatesShower1), nameof(AirExchangeRatesBathroom2), nameof(AirExchangeRatesShower2));
                    }
                }
            }
        }

        /// <summary>
        /// Shower 2 counterpart. Null after a switch to one bathroom, and not validated then.
        /// </summary>
        public string AirExchangeRatesShower2
        {
            get => _customSettingsService.GetCustomSetting<string>("HouseInformation.AirExchangeRates.Shower2");
            set
            {
                // set value
                if (value != AirExchangeRatesShower2)
                {
                    double endValue;
                    if (double.TryParse(value, out endValue))
                    {
                        if (endValue.ToRoundedString(4) != endValue.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = endValue.ToRoundedString(4);
                        }
                    }
                    _customSettingsService.SetCustomSetting("HouseInformation.AirExchangeRates.Shower2", value);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(AirExchangeRatesShower2));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(nameof(AirExchangeRatesMainHouse), nameof(AirExchangeRatesBathroom1), nameof(AirExchangeRatesShower1), nameof(AirExchangeRatesBathroom2), nameof(AirExchangeRatesShower2));
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the bathroom 1 default and adds 2.265344 once for a separate tub and once
        /// for a washer in bathroom 1, then formats with ToRoundedString(3). Example: a default of
        /// 9 with both gives 9 + 2.265344 + 2.265344 = 13.530688 before formatting. The layout
        /// settings must be stored before the call, and the defaults must already exist.
        /// </summary>
        private string GetBathroom1VolumeBasedOnHouseLayout()
        {
            double volume = GetDefaultParameter("CompartmentVolumesBathroom1").ToDouble();

            if (IsBathtubAndShowerSeparate1)
            {
                volume += 2.265344;
            }

            if (IsClothesWasherLocationBathroom1)
            {
                volume += 2.265344;
            }

            return volume.ToRoundedString(3);
        }
        /// <summary>
        /// Same computation for bathroom 2. It reads the tub choice at slot 1 and the BATHROOM2
        /// washer location, starting from the bathroom 2 default.
        /// </summary>
        private string GetBathroom2VolumeBasedOnHouseLayout()
        {
            double volume = GetDefaultParameter("CompartmentVolumesBathroom2").ToDouble();

            if (IsBathtubAndShowerSeparate2)
            {
                volume += 2.265344;
            }

            if (IsClothesWasherLocationBathroom2)
            {
                volume += 2.265344;
            }

            return volume.ToRoundedString(3);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Opens the layout dialog. Its close callback ignores the result, so nothing on this tab
        /// changes, and the command can always execute.
        /// </summary>
        public ICommand HouseLayoutCommand
        {
            get
            {
                if (_houseLayoutCommand == null)
                {
                    _houseLayoutCommand = new HelperClasses.RelayCommand((object param) =>
                    {
                        var houseLayoutDialogViewModel = new HouseLayoutDialogViewModel();
                        var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new HouseLayoutDialog(houseLayoutDialogViewModel), cancel =>
                        {
                            // no saving
                        });
                        houseLayoutDialogViewModel.ModalDialog = modalDialog;
                        modalDialog.Show(true);
                    }, param => true);
                }
                return _houseLayoutCommand;
            }
        }

        #region dialog with input volume

        /// <summary>
        /// Opens the volume calculator. On close, the dialog's Volume text is written through the
        /// property setter only when the dialog was not cancelled and IsSaveAvailable holds. The
        /// result therefore gets the same exponent handling, storage and notifications as typed
        /// input.
        /// </summary>
        public ICommand CompartmentVolumesMainHouseCommand
        {
            get
            {
                if (_compartmentVolumesMainHouseCommand == null)
                {
                    _compartmentVolumesMainHouseCommand = new HelperClasses.RelayCommand((object param) =>
                    {
                        var calculateCompartmentVolumeDialogViewModel = new CalculateCompartmentVolumeDialogViewModel();
                        var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new CalculateCompartmentVolumeDialog(calculateCompartmentVolumeDialogViewModel), cancel =>
                        {
                            if (!cancel && calculateCompartmentVolumeDialogViewModel.IsSaveAvailable)
                            {
                                CompartmentVolumesMainHouse = calculateCompartmentVolumeDialogViewModel.Volume;
                            }
                        });
                        // The dialog is assigned to its view model before Show(true), so the view
                        // model holds the dialog reference while it is shown.
                        calculateCompartmentVolumeDialogViewModel.ModalDialog = modalDialog;
                        modalDialog.Show(true);
                    }, param => true);
                }
                return _compartmentVolumesMainHouseCommand;
            }
        }

        /// <summary>
        /// Same pattern, with the result going to the bathroom 1 volume.
        /// </summary>
        public ICommand CompartmentVolumesBathroom1Command
        {
            get
            {
                if (_compartmentVolumesBathroom1Command == null)
                {
                    _compartmentVolumesBathroom1Command = new HelperClasses.RelayCommand((object param) =>
                    {
                        var calculateCompartmentVolumeDialogViewModel = new CalculateCompartmentVolumeDialogViewModel();
                        var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new CalculateCompartmentVolumeDialog(calculateCompartmentVolumeDialogViewModel), cancel =>
                        {
                            if (!cancel && calculateCompartmentVolumeDialogViewModel.IsSaveAvailable)
                            {
                                CompartmentVolumesBathroom1 = calculateCompartmentVolumeDialogViewModel.Volume;
                            }
                        });
                        calculateCompartmentVolumeDialogViewModel.ModalDialog = modalDialog;
                        modalDialog.Show(true);
                    }, param => true);
                }
                return _compartmentVolumesBathroom1Command;
            }
        }

        /// <summary>
        /// Same pattern, with the result going to the shower 1 volume.
        /// </summary>
        public ICommand CompartmentVolumesShower1Command
        {
            get
            {
                if (_compartmentVolumesShower1Command == null)
                {
                    _compartmentVolumesShower1Command = new HelperClasses.RelayCommand((object param) =>
                    {
                        var calculateCompartmentVolumeDialogViewModel = new CalculateCompartmentVolumeDialogViewModel();
                        var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new CalculateCompartmentVolumeDialog(calculateCompartmentVolumeDialogViewModel), cancel =>
                        {
                            if (!cancel && calculateCompartmentVolumeDialogViewModel.IsSaveAvailable)
                            {
                                CompartmentVolumesShower1 = calculateCompartmentVolumeDialogViewModel.Volume;
                            }
                        });
                        calculateCompartmentVolumeDialogViewModel.ModalDialog = modalDialog;
                        modalDialog.Show(true);
                    }, param => true);
                }
                return _compartmentVolumesShower1Command;
            }
        }

        /// <summary>
        /// Same pattern for the bathroom 2 volume. The command is available even with one bathroom
        /// selected.
        /// </summary>
        public ICommand CompartmentVolumesBathroom2Command
        {
            get
            {
                if (_compartmentVolumesBathroom2Command == null)
                {
                    _compartmentVolumesBathroom2Command = new HelperClasses.RelayCommand((object param) =>
                    {
                        var calculateCompartmentVolumeDialogViewModel = new CalculateCompartmentVolumeDialogViewModel();
                        var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new CalculateCompartmentVolumeDialog(calculateCompartmentVolumeDialogViewModel), cancel =>
                        {
                            if (!cancel && calculateCompartmentVolumeDialogViewModel.IsSaveAvailable)
                            {
                                CompartmentVolumesBathroom2 = calculateCompartmentVolumeDialogViewModel.Volume;
                            }
                        });
                        calculateCompartmentVolumeDialogViewModel.ModalDialog = modalDialog;
                        modalDialog.Show(true);
                    }, param => true);
                }
                return _compartmentVolumesBathroom2Command;
            }
        }

        /// <summary>
        /// Same pattern for the shower 2 volume.
        /// </summary>
        public ICommand CompartmentVolumesShower2Command
        {
            get
            {
                if (_compartmentVolumesShower2Command == null)
                {
                    _compartmentVolumesShower2Command = new HelperClasses.RelayCommand((object param) =>
                    {
                        var calculateCompartmentVolumeDialogViewModel = new CalculateCompartmentVolumeDialogViewModel();
                        var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new CalculateCompartmentVolumeDialog(calculateCompartmentVolumeDialogViewModel), cancel =>
                        {
                            if (!cancel && calculateCompartmentVolumeDialogViewModel.IsSaveAvailable)
                            {
                                CompartmentVolumesShower2 = calculateCompartmentVolumeDialogViewModel.Volume;
                            }
                        });
                        calculateCompartmentVolumeDialogViewModel.ModalDialog = modalDialog;
                        modalDialog.Show(true);
                    }, param => true);
                }
                return _compartmentVolumesShower2Command;
            }
        }

        #endregion

        #region dialog with multiple inputs

        /// <summary>
        /// Opens the air-exchange calculator. Its AirExchangeRate string goes through the rate
        /// setter under the same rule: not cancelled and IsSaveAvailable.
        /// </summary>
        public ICommand AirExchangeRatesMainHouseCommand
        {
            get
            {
                if (_airExchangeRatesMainHouseCommand == null)
                {
                    _airExchangeRatesMainHouseCommand = new HelperClasses.RelayCommand((object param) =>
                    {
                        var calculateAirExchangeRateDialogViewModel = new CalculateAirExchangeRateDialogViewModel();
                        var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new CalculateAirExchangeRateDialog(calculateAirExchangeRateDialogViewModel), cancel =>
                        {
                            if (!cancel && calculateAirExchangeRateDialogViewModel.IsSaveAvailable)
                            {
                                AirExchangeRatesMainHouse = calculateAirExchangeRateDialogViewModel.AirExchangeRate;
                            }
                        });
                        calculateAirExchangeRateDialogViewModel.ModalDialog = modalDialog;
                        modalDialog.Show(true);
                    }, param => true);
                }
                return _airExchangeRatesMainHouseCommand;
            }
        }

        /// <summary>
        /// Same pattern, with the result going to the bathroom 1 rate.
        /// </summary>
        public ICommand AirExchangeRatesBathroom1Command
        {
            get
            {
                if (_airExchangeRatesBathroom1Command == null)
                {
                    _airExchangeRatesBathroom1Command = new HelperClasses.RelayCommand((object param) =>
                    {
                        var calculateAirExchangeRateDialogViewModel = new CalculateAirExchangeRateDialogViewModel();
                        var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new CalculateAirExchangeRateDialog(calculateAirExchangeRateDialogViewModel), cancel =>
                        {
                            if (!cancel && calculateAirExchangeRateDialogViewModel.IsSaveAvailable)
                            {
                                AirExchangeRatesBathroom1 = calculateAirExchangeRateDialogViewModel.AirExchangeRate;
                            }
                        });
                        calculateAirExchangeRateDialogViewModel.ModalDialog = modalDialog;
                        modalDialog.Show(true);
                    }, param => true);
                }
                return _airExchangeRatesBathroom1Command;
            }
        }

        /// <summary>
        /// Same pattern, with the result going to the shower 1 rate.
        /// </summary>
        public ICommand AirExchangeRatesShower1Command
        {
            get
            {
                if (_airExchangeRatesShower1Command == null)
                {
                    _airExchangeRatesShower1Command = new HelperClasses.RelayCommand((object param) =>
                    {
                        var calculateAirExchangeRateDialogViewModel = new CalculateAirExchangeRateDialogViewModel();
                        var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new CalculateAirExchangeRateDialog(calculateAirExchangeRateDialogViewModel), cancel =>
                        {
                            if (!cancel && calculateAirExchangeRateDialogViewModel.IsSaveAvailable)
                            {
                                AirExchangeRatesShower1 = calculateAirExchangeRateDialogViewModel.AirExchangeRate;
                            }
                        });
                        calculateAirExchangeRateDialogViewModel.ModalDialog = modalDialog;
                        modalDialog.Show(true);
                    }, param => true);
                }
                return _airExchangeRatesShower1Command;
            }
        }

        /// <summary>
        /// Same pattern, with the result going to the bathroom 2 rate.
        /// </summary>
        public ICommand AirExchangeRatesBathroom2Command
        {
            get
            {
                if (_airExchangeRatesBathroom2Command == null)
                {
                    _airExchangeRatesBathroom2Command = new HelperClasses.RelayCommand((object param) =>
                    {
                        var calculateAirExchangeRateDialogViewModel = new CalculateAirExchangeRateDialogViewModel();
                        var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new CalculateAirExchangeRateDialog(calculateAirExchangeRateDialogViewModel), cancel =>
                        {
                            if (!cancel && calculateAirExchangeRateDialogViewModel.IsSaveAvailable)
                            {
                                AirExchangeRatesBathroom2 = calculateAirExchangeRateDialogViewModel.AirExchangeRate;
                            }
                        });
                        calculateAirExchangeRateDialogViewModel.ModalDialog = modalDialog;
                        modalDialog.Show(true);
                    }, param => true);
                }
                return _airExchangeRatesBathroom2Command;
            }
        }

        /// <summary>
        /// Same pattern, with the result going to the shower 2 rate.
        /// </summary>
        public ICommand AirExchangeRatesShower2Command
        {
            get
            {
                if (_airExchangeRatesShower2Command == null)
                {
                    _airExchangeRatesShower2Command = new HelperClasses.RelayCommand((object param) =>
                    {
                        var calculateAirExchangeRateDialogViewModel = new CalculateAirExchangeRateDialogViewModel();
                        var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new CalculateAirExchangeRateDialog(calculateAirExchangeRateDialogViewModel), cancel =>
                        {
                            if (!cancel && calculateAirExchangeRateDialogViewModel.IsSaveAvailable)
                            {
                                AirExchangeRatesShower2 = calculateAirExchangeRateDialogViewModel.AirExchangeRate;
                            }
                        });
                        calculateAirExchangeRateDialogViewModel.ModalDialog = modalDialog;
                        modalDialog.Show(true);
                    }, param => true);
                }
                return _airExchangeRatesShower2Command;
            }
        }

        #endregion

        #endregion

        #region Validation

        /// <summary>
        /// Answers from the cached results in _validationMessages. An unlisted property, or a
        /// cached result with no Message, yields null. The Warnings created below carry no Message,
        /// so an empty required field gives null text here even though its Warning result exists.
        /// </summary>
        public new string this[string propertyName] => _validationMessages.ContainsKey(propertyName) ? _validationMessages[propertyName]?.Message : null;

        /// <summary>
        /// Returns one of three things: null when the property passes or is not listed below; a
        /// message-less Warning for an empty required field; or an Error with text. Only the
        /// currently stored strings are inspected. Bathroom-2 fields are checked only when two
        /// bathrooms are selected, so in a one-bathroom house they never fail.
        /// </summary>
        public override ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName)
        {
            ValidationResultTypeAndMessage? validationResultTypeAndMessage = null;

            switch (propertyName)
            {
                // Only a missing selection is reported, and only as a Warning with no text.
                case nameof(NumberOfBathroomsWithShowers):
                    // NumberOfBathroomsWithShowers
                    if (NumberOfBathroomsWithShowers == null)
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                    }
                    break;
                // The checks form an else-if chain, so the first failure wins: empty, then
                // unparseable or not above 0, then nesting. With one bathroom, bathroom 1 must be
                // smaller than the house; with two, the sum of both must be. Example: house 300
                // with bathrooms 150 and 150 gives 300 >= 300, an error.
                case nameof(CompartmentVolumesMainHouse):
                    // Main House Volume
                    if (string.IsNullOrEmpty(CompartmentVolumesMainHouse?.Trim()))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                    }
                    else if (!CompartmentVolumesMainHouse.IsValidDouble() || !CompartmentVolumesMainHouse.IsAboveLowerBound(0))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Please enter a valid total house volume{Environment.NewLine}(number > 0)." };
                    }
                    else if (CompartmentVolumesBathroom1.IsValidDouble() && !IsNumberOfBathroomsWithShowersTwo)
                    {
                        if (CompartmentVolumesBathroom1.ToDouble() >= CompartmentVolumesMainHouse.ToDouble())
                        {
                            validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Total house volume must be greater than{Environment.NewLine}total bathroom 1 volume in a one-bathroom house." };
                        }
                    }
                    else if (CompartmentVolumesBathroom1.IsValidDouble() && CompartmentVolumesBathroom2.IsValidDouble() && IsNumberOfBathroomsWithShowersTwo)
                    {
                        if ((CompartmentVolumesBathroom1.ToDouble() + CompartmentVolumesBathroom2.ToDouble()) >= CompartmentVolumesMainHouse.ToDouble())
                        {
                            validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Total house volume must be greater than the{Environment.NewLine}sum of the bathroom volumes in a two-bathroom house." };
                        }
                    }
                    break;
                // Bathroom 1 must be strictly larger than shower 1. Example: both set to 5 is an
                // error. When shower 1 is not a valid double, only bathroom 1's own range is
                // checked.
                case nameof(CompartmentVolumesBathroom1):
                    // Bathroom 1 Volume
                    if (string.IsNullOrEmpty(CompartmentVolumesBathroom1?.Trim()))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                    }
                    else if (!CompartmentVolumesBathroom1.IsValidDouble() || !CompartmentVolumesBathroom1.IsAboveLowerBound(0))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Please enter a valid total bathroom 1 volume{Environment.NewLine}(number > 0)." };
                    }
                    else if (CompartmentVolumesShower1.IsValidDouble())
                    {
                        if (CompartmentVolumesShower1.ToDouble() >= CompartmentVolumesBathroom1.ToDouble())
                        {
                            validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Total bathroom 1 volume must be greater than shower 1 volume." };
                        }
                    }
                    break;
                // Only presence and range are checked here. Shower 1's relation to bathroom 1 is
                // reported on the bathroom 1 field.
                case nameof(CompartmentVolumesShower1):
                    // Shower 1 Volume
                    if (string.IsNullOrEmpty(CompartmentVolumesShower1?.Trim()))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                    }
                    else if (!CompartmentVolumesShower1.IsValidDouble() || !CompartmentVolumesShower1.IsAboveLowerBound(0))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Please enter a valid shower 1 volume{Environment.NewLine}(number > 0)." };
                    }
                    break;
                // Every branch is gated on two bathrooms, so a null or invalid bathroom 2 volume
                // in a one-bathroom house passes.
                case nameof(CompartmentVolumesBathroom2):
                    // Bathroom 2 Volume
                    if (IsNumberOfBathroomsWithShowersTwo && string.IsNullOrEmpty(CompartmentVolumesBathroom2?.Trim()))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                    }
                    else if (IsNumberOfBathroomsWithShowersTwo && (!CompartmentVolumesBathroom2.IsValidDouble() || !CompartmentVolumesBathroom2.IsAboveLowerBound(0)))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Please enter a valid total bathroom 2 volume{Environment.NewLine}(number > 0)." };
                    }
                    else if (IsNumberOfBathroomsWithShowersTwo && CompartmentVolumesShower2.IsValidDouble())
                    {
                        if (CompartmentVolumesShower2.ToDouble() >= CompartmentVolumesBathroom2.ToDouble())
                        {
                            validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Total bathroom 2 volume must be greater than shower 2 volume." };
                        }
                    }
                    break;
                // Checks range only, and only with two bathrooms.
                case nameof(CompartmentVolumesShower2):
                    // Shower 2 Volume
                    if (IsNumberOfBathroomsWithShowersTwo && string.IsNullOrEmpty(CompartmentVolumesShower2?.Trim()))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                    }
                    else if (IsNumberOfBathroomsWithShowersTwo && (!CompartmentVolumesShower2.IsValidDouble() || !CompartmentVolumesShower2.IsAboveLowerBound(0)))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Please enter a valid shower 2 volume{Environment.NewLine}(number > 0)." };
                    }
                    break;
                // A rate of 0 is accepted: the second argument to IsAboveLowerBound is true,
                // matching the ≥ 0 message.
                case nameof(AirExchangeRatesMainHouse):
                    // Main House Air Exchange Rate
                    if (string.IsNullOrEmpty(AirExchangeRatesMainHouse?.Trim()))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                    }
                    else if (!AirExchangeRatesMainHouse.IsValidDouble() || !AirExchangeRatesMainHouse.IsAboveLowerBound(0, true))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Please enter a valid main house air exchange rate{Environment.NewLine}(number ≥ 0)." };
                    }
                    // The balance check is a separate if, not part of the chain above. It runs
                    // whenever all involved texts are valid doubles, and when it fails its message
                    // replaces any range error set above.
                    if (!IsNumberOfBathroomsWithShowersTwo)
                    {
                        if (CompartmentVolumesBathroom1.IsValidDouble() && CompartmentVolumesShower1.IsValidDouble() && CompartmentVolumesMainHouse.IsValidDouble() && AirExchangeRatesBathroom1.IsValidDouble() && AirExchangeRatesShower1.IsValidDouble() && AirExchangeRatesMainHouse.IsValidDouble())
                        {
                            // Each flow is volume / (60 / rate), which equals volume × rate / 60.
                            // A rate of 0 gives 60/0 = +∞ and a flow of 0, not an exception.
                            // Example: shower 2 at rate 10 gives 2/6 = 0.333; bathroom 10 at 3
                            // gives 8/20 = 0.4; house 300 at 0.5 gives 290/120 = 2.417. Since
                            // 2.417 ≥ 0.4 - 0.333 the check passes, whereas a house rate of 0
                            // gives 0 < 0.067 and fails.
                            double firstFlowrateValue = CompartmentVolumesShower1.ToDouble() / (60 / AirExchangeRatesShower1.ToDouble());
                            double secondFlowrateValue = (CompartmentVolumesBathroom1.ToDouble() - CompartmentVolumesShower1.ToDouble()) / (60 / AirExchangeRatesBathroom1.ToDouble());
                            double thirdFlowrateValue = (CompartmentVolumesMainHouse.ToDouble() - CompartmentVolumesBathroom1.ToDouble()) / (60 / AirExchangeRatesMainHouse.ToDouble());
                            if (thirdFlowrateValue < secondFlowrateValue - firstFlowrateValue)
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Volume and air exchange rate settings for{Environment.NewLine}the main house, bathroom and shower result in{Environment.NewLine}a negative flowrate of air between the{Environment.NewLine}main house and the outdoors, which is not{Environment.NewLine}physically meaningful. Increase the air exchange{Environment.NewLine}rate for the main house or the shower or{Environment.NewLine}decrease the air exchange rate for the bathroom." };
                            }
                        }
                    }
                    else
                    {
                        if (CompartmentVolumesBathroom1.IsValidDouble() && CompartmentVolumesShower1.IsValidDouble() && CompartmentVolumesMainHouse.IsValidDouble() && CompartmentVolumesBathroom2.IsValidDouble() && CompartmentVolumesShower2.IsValidDouble() && AirExchangeRatesBathroom1.IsValidDouble() && AirExchangeRatesShower1.IsValidDouble() && AirExchangeRatesMainHouse.IsValidDouble() && AirExchangeRatesBathroom2.IsValidDouble() && AirExchangeRatesShower2.IsValidDouble())
                        {
                            // The house term subtracts both bathroom volumes and must cover both
                            // bathroom-minus-shower differences. Example: two copies of the
                            // bathroom and shower above, with house 300 at 0.5, give (300 - 10 -
                            // 10)/120 = 2.333 against 0.067 + 0.067 = 0.133, which passes.
                            double firstFlowrateValue = CompartmentVolumesShower1.ToDouble() / (60 / AirExchangeRatesShower1.ToDouble());
                            double secondFlowrateValue = (CompartmentVolumesBathroom1.ToDouble() - CompartmentVolumesShower1.ToDouble()) / (60 / AirExchangeRatesBathroom1.ToDouble());
                            double thirdFlowrateValue = CompartmentVolumesShower2.ToDouble() / (60 / AirExchangeRatesShower2.ToDouble());
                            double fourthFlowrateValue = (CompartmentVolumesBathroom2.ToDouble() - CompartmentVolumesShower2.ToDouble()) / (60 / AirExchangeRatesBathroom2.ToDouble());
                            double fifthFlowrateValue = (CompartmentVolumesMainHouse.ToDouble() - CompartmentVolumesBathroom1.ToDouble() - CompartmentVolumesBathroom2.ToDouble()) / (60 / AirExchangeRatesMainHouse.ToDouble());
                            if (fifthFlowrateValue < secondFlowrateValue - firstFlowrateValue + fourthFlowrateValue - thirdFlowrateValue)
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Volume and air exchange rate settings for{Environment.NewLine}the main house, bathrooms and showers result in{Environment.NewLine}a negative flowrate of air between the{Environment.NewLine}main house and the outdoors, which is not{Environment.NewLine}physically meaningful. Increase the air exchange{Environment.NewLine}rate for the main house or the showers or{Environment.NewLine}decrease the air exchange rate for the bathrooms." };
                            }
                        }
                    }
                    break;
                case nameof(AirExchangeRatesBathroom1):
                    // Bathroom 1 Air Exchange Rate
                    if (string.IsNullOrEmpty(AirExchangeRatesBathroom1?.Trim()))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                    }
                    else if (!AirExchangeRatesBathroom1.IsValidDouble() || !AirExchangeRatesBathroom1.IsAboveLowerBound(0, true))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Please enter a valid bathroom 1 air exchange rate{Environment.NewLine}(number ≥ 0)." };
                    }
                    // This runs whatever the range checks above found, but only when all four
                    // texts parse. It fails when the bathroom-minus-shower flow is below the
                    // shower's flow. Example: shower 2 at 10 gives 0.333, and bathroom 10 at 2
                    // gives 8/30 = 0.267, which is an error; a bathroom rate of 3 gives 0.4 and
                    // passes.
                    if (CompartmentVolumesBathroom1.IsValidDouble() && CompartmentVolumesShower1.IsValidDouble() && AirExchangeRatesBathroom1.IsValidDouble() && AirExchangeRatesShower1.IsValidDouble())
                    {
                        double firstFlowrateValue = CompartmentVolumesShower1.ToDouble() / (60 / AirExchangeRatesShower1.ToDouble());
                        double secondFlowrateValue = (CompartmentVolumesBathroom1.ToDouble() - CompartmentVolumesShower1.ToDouble()) / (60 / AirExchangeRatesBathroom1.ToDouble());
                        if (secondFlowrateValue < firstFlowrateValue)
                        {
                            validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Volume and air exchange rate settings for{Environment.NewLine}bathroom 1 and shower 1 result in a negative{Environment.NewLine}flowrate of air between bathroom 1 and the{Environment.NewLine}main house, which is not physically meaningful.{Environment.NewLine}Increase the air exchange rate for bathroom 1{Environment.NewLine}or decrease the air exchange rate for shower 1." };
                        }
                    }
                    break;
                // Only range is checked here. The flow effects of shower 1's rate are reported on
                // bathroom 1's rate and on the main-house rate.
                case nameof(AirExchangeRatesShower1):
                    // Shower 1 Air Exchange Rate
                    if (string.IsNullOrEmpty(AirExchangeRatesShower1?.Trim()))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                    }
                    else if (!AirExchangeRatesShower1.IsValidDouble() || !AirExchangeRatesShower1.IsAboveLowerBound(0, true))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Please enter a valid shower 1 air exchange rate{Environment.NewLine}(number ≥ 0)." };
                    }
                    break;
                // Bathroom 2 mirror of the bathroom 1 rate rules. Every part is gated on two
                // bathrooms, so the null values left after switching to one bathroom pass.
                case nameof(AirExchangeRatesBathroom2):
                    // Bathroom 2 Air Exchange Rate
                    if (IsNumberOfBathroomsWithShowersTwo && string.IsNullOrEmpty(AirExchangeRatesBathroom2?.Trim()))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                    }
                    else if (IsNumberOfBathroomsWithShowersTwo && (!AirExchangeRatesBathroom2.IsValidDouble() || !AirExchangeRatesBathroom2.IsAboveLowerBound(0, true)))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Please enter a valid bathroom 2 air exchange rate{Environment.NewLine}(number ≥ 0)." };
                    }
                    if (IsNumberOfBathroomsWithShowersTwo)
                    {
                        if (CompartmentVolumesBathroom2.IsValidDouble() && CompartmentVolumesShower2.IsValidDouble() && AirExchangeRatesBathroom2.IsValidDouble() && AirExchangeRatesShower2.IsValidDouble())
                        {
                            // Same flow formula applied to bathroom 2 and shower 2. As with
                            // bathroom 1, a passing result leaves any earlier range Warning or
                            // Error in place.
                            double firstFlowrateValue = CompartmentVolumesShower2.ToDouble() / (60 / AirExchangeRatesShower2.ToDouble());
                            double secondFlowrateValue = (CompartmentVolumesBathroom2.ToDouble() - CompartmentVolumesShower2.ToDouble()) / (60 / AirExchangeRatesBathroom2.ToDouble());
                            if (secondFlowrateValue < firstFlowrateValue)
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Volume and air exchange rate settings for{Environment.NewLine}bathroom 2 and shower 2 result in a negative{Environment.NewLine}flowrate of air between bathroom 2 and the{Environment.NewLine}main house, which is not physically meaningful.{Environment.NewLine}Increase the air exchange rate for bathroom 2{Environment.NewLine}or decrease the air exchange rate for shower 2." };
                            }
                        }
                    }
                    break;
                // Checks range only, and only with two bathrooms selected.
                case nameof(AirExchangeRatesShower2):
                    // Shower 2 Air Exchange Rate
                    if (IsNumberOfBathroomsWithShowersTwo && string.IsNullOrEmpty(AirExchangeRatesShower2?.Trim()))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                    }
                    else if (IsNumberOfBathroomsWithShowersTwo && (!AirExchangeRatesShower2.IsValidDouble() || !AirExchangeRatesShower2.IsAboveLowerBound(0, true)))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = $"Please enter a valid shower 2 air exchange rate{Environment.NewLine}(number ≥ 0)." };
                    }
                    break;
            }

            // A null result means the property has no issue.
            return validationResultTypeAndMessage;
        }

        #endregion

        /// <summary>
        /// One entry in the count selector. Name is the displayed text, and Value is the integer
        /// stored in the settings and compared throughout; the constructor creates exactly the
        /// values 1 and 2.
        /// </summary>
        public class NumberOfBathroomsWithShowersItem
        {
            public string Name { get; set; } // number of bathrooms with showers

            public int Value { get; set; }
        }
    }
}
