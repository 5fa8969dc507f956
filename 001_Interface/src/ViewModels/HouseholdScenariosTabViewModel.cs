/*
 * Manages the household-scenario tab: household size, the default scenario for that size, bathroom
 * fan and door states, and up to two exposure groups. Every value is read from and written to the
 * shared custom settings store rather than kept in fields, so other tabs see the same data.
 * Setting the household size starts a chain of steps: it picks a default scenario, which may reset
 * fan and door defaults, then clears or defaults per-person activity settings slot by slot. It
 * also raises change notices so other tabs refresh. Exposure groups are stored as indexed settings
 * that must stay contiguous from index 0. The export command writes one scenario's parameters to a
 * Word document on a background STA thread behind a cancellable progress dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Business.Services;
using BusinessObjects.Model;
using Core;
using Interface.Helpers;
using Interface.Helpers.Report;
using Interface.Views.Dialogs;
using ModalDialog;
using ModalDialog.Dialogs;
using Resources.Helpers;

namespace Interface.ViewModels
{
    /// <summary>
    /// Validation goes through the base class's message store. The indexer below exposes it to WPF
    /// through IDataErrorInfo, and ValidationErrorMessage supplies the per-property rule.
    /// </summary>
    public class HouseholdScenariosTabViewModel: TabViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// The shared store behind every property of this tab; values written here are the ones
        /// other tabs and the report generator read back.
        /// </summary>
        private readonly CustomSettingsService _customSettingsService;
        /// <summary>
        /// Scenario rows are fetched from this service on every read of ResScenarios and
        /// SelectedScenario; nothing is cached here.
        /// </summary>
        private readonly ResScenarioService _scenarioService;

        private RelayCommand _viewScenarioParametersCommand;
        private RelayCommand _addExposureGroupCommand;
        private RelayCommand _editExposureGroupCommand;
        private RelayCommand _deleteExposureGroupCommand;

        /// <summary>
        /// Holds the base name of the last exported scenario document, before a uniqueness suffix
        /// is added.
        /// </summary>
        public string Filename;

        /// <summary>
        /// Only the household size takes part in default validation; see ValidationErrorMessage for
        /// the rule applied to it.
        /// </summary>
        public override string[] DefaultValidationProperties => new[] { "NumberOfPersons" };

        /// <summary>
        /// The tab counts as complete only once the household size, fan state and door state are
        /// all chosen and no validation message is pending. A null fan or door setting means
        /// neither radio button is checked.
        /// </summary>
        public override bool IsTabComplete()
        {
            return IsNumberOfPersonsSelected
                   && _customSettingsService.GetCustomSetting<bool?>("ResScenario.IsFanOn").HasValue
                   && _customSettingsService.GetCustomSetting<bool?>("ResScenario.IsBathroomDoorOpen").HasValue
                   && !DoValidationMessagesExist();
        }

        public override bool DoesResetButtonClearAll { get { return true; } }

        /// <summary>
        /// Reset becomes available as soon as any one of the tab's inputs holds a value, including
        /// a single exposure group.
        /// </summary>
        public override bool IsResetButtonEnabled
        {
            get
            {
                return IsNumberOfPersonsSelected
                       || IsScenarioSelected 
                       || _customSettingsService.GetCustomSetting<bool?>("ResScenario.IsFanOn").HasValue
                       || _customSettingsService.GetCustomSetting<bool?>("ResScenario.IsBathroomDoorOpen").HasValue
                       || ExposureGroups.Count() > 0;
            }
        }

        public override Action ResetTab
        {
            get
            {
                // Clearing the household size runs the whole NumberOfPersons setter. That clears
                // the scenario, the fan and door states, and every person slot's activity
                // settings, so this one assignment resets most of the tab.
                return () =>
                       {
                           NumberOfPersons = null;
                           //Clear exposure group data. We do this in reverse order to avoid setting the exposure groups to empty in custom settings before setting them with legal values
                           for (var i = ExposureGroups.Count() - 1; i >= 0; i--)
                           {
                               _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.Name", (string) null, i);
                               _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.TotalBodySurfaceArea", (double?) null, i);
                               _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.HandSurfaceArea", (double?) null, i);
                               _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.BodyWeight", (double?) null, i);
                               _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.DailyBreathingRate", (double?) null, i);
                               _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.ShowerBathroomBreathingRate", (double?) null, i);
                           }
                           // The indexed settings are already blank at this point, so the
                           // in-memory list can be emptied without leaving stale entries behind.
                           ExposureGroups.Clear();
                           ExposureGroups = ExposureGroups; //Call the accessor to trigger property changed events
                       };
            }
        }

        public HouseholdScenariosTabViewModel(MainWindowViewModel mainWindowViewModel, Action<TabViewModelBase, string[]> UpdateParentBindingProperties, Pathway pathway): base(mainWindowViewModel, UpdateParentBindingProperties, pathway)
        {
            // The settings service is shared through the service manager so that this tab reads
            // and writes the same store as the rest of the window.
            _customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
            _scenarioService = new ResScenarioService();

            // Offers household sizes 1 to 8; the per-person loop in the NumberOfPersons setter
            // uses the same upper bound of 8.
            NumberOfPersonsList = new List<NumberOfPersonsItem>
            {
                new NumberOfPersonsItem{ Name = "1-Person Household", Value = 1},
                new NumberOfPersonsItem{ Name = "2-Person Household", Value = 2},
                new NumberOfPersonsItem{ Name = "3-Person Household", Value = 3},
                new NumberOfPersonsItem{ Name = "4-Person Household", Value = 4},
                new NumberOfPersonsItem{ Name = "5-Person Household", Value = 5},
                new NumberOfPersonsItem{ Name = "6-Person Household", Value = 6},
                new NumberOfPersonsItem{ Name = "7-Person Household", Value = 7},
                new NumberOfPersonsItem{ Name = "8-Person Household", Value = 8},
            };

            // Rebuilds the group list from stored settings by reading names at index 0, 1, 2 and
            // so on, stopping at the first empty name. For example, names stored at 0 and 1 with
            // nothing at 2 give two items. This is why deletion shifts later groups down instead
            // of leaving a gap.
            var loadedExposureGroups = new ObservableCollection<ExposureGroupItem>();
            for (var i = 0; !string.IsNullOrEmpty(_customSettingsService.GetCustomSetting<string>("HouseholdScenarios.ExposureGroup.Name", i)); i++)
            {
                // Only the name is loaded into the item; the numeric fields stay in settings and
                // are read again when the group is edited.
                loadedExposureGroups.Add(new ExposureGroupItem{ Name = _customSettingsService.GetCustomSetting<string>("HouseholdScenarios.ExposureGroup.Name", i)});
            }
            ExposureGroups = loadedExposureGroups;
        }

        private List<NumberOfPersonsItem> _numberOfPersonsList;
        public List<NumberOfPersonsItem> NumberOfPersonsList
        {
            get { return _numberOfPersonsList; }
            set
            {
                _numberOfPersonsList = value;
                NotifyTabPropertiesChanged("NumberOfPersonsList");
            }
        }

        /// <summary>
        /// Set for the length of the NumberOfPersons setter so that the SelectedScenario setter it
        /// calls skips raising the cross-tab reset notices; the size setter raises them itself once
        /// its per-person loop has finished.
        /// </summary>
        private bool _isNumberOfPersonsChange;
        public bool IsNumberOfPersonsChange
        {
            get { return _isNumberOfPersonsChange; }
            set { _isNumberOfPersonsChange = value; }
        }

        /// <summary>
        /// Raised to true only for the length of the SelectedScenario setter and lowered again
        /// before that setter returns.
        /// </summary>
        private bool _isScenarioChange;
        public bool IsScenarioChange
        {
            get { return _isScenarioChange; }
            set { _isScenarioChange = value; }
        }

        public NumberOfPersonsItem NumberOfPersons
        {
            get
            {
                // Maps the stored integer back to the matching list entry, so the combo box gets
                // the same instance it offered; with no stored value the result is null.
                var numberOfPersons = _customSettingsService.GetCustomSetting<int?>("HouseholdScenarios.NumberOfPersons");
                return !numberOfPersons.HasValue ? null : NumberOfPersonsList.Where(x => x.Value == numberOfPersons).First();
            }
            set
            {
                // The wait cursor covers the whole cascade below and is cleared only on the
                // setter's last line.
                Mouse.OverrideCursor = Cursors.Wait;

                IsNumberOfPersonsChange = true;
                // A null item stores a null count; code below treats that as a household of 0
                // people.
                _customSettingsService.SetCustomSetting("HouseholdScenarios.NumberOfPersons", value?.Value);
                NotifyTabPropertiesChanged("NumberOfPersons");

                //Set scenario to default per selected number of people
                NotifyTabPropertiesChanged("IsNumberOfPersonsSelected");
                // ResScenarios is refreshed before the scenario is assigned so that a bound list
                // already holds the new household size's scenarios when the selection changes.
                NotifyTabPropertiesChanged("ResScenarios");

                if (value?.Value != null)
                {
                    // Uses the same filter as ResScenarios and takes the first match, so the
                    // default scenario is always one the list offers; with no match the scenario
                    // becomes null and the fan and door settings are cleared.
                    SelectedScenario = ResScenarios.Where(x => x.NoOfPersons == value.Value && x.ScenarioType == "CTE" && x.ScenarioCode != "REF")?.FirstOrDefault();
                }
                else
                {
                    SelectedScenario = null;
                }

                for(var i = 1; i <= 8; i++)//code for "There are [] people who are bathing or showering in the enclosed bathroom(s)." question
                {
                    NotifyTabPropertiesChanged(string.Format("IsPerson{0}Enabled", i));
                    NotifyTabPropertiesChanged($"Person{i}PersonsHelpingWithBathList");
                    // Slots 1 up to the new count are kept and tidied here. Every slot above it is
                    // wiped in the block further down. For example, going from 5 to 3 people keeps
                    // slots 1 to 3 and clears slots 4 to 8, at settings indices 3 to 7, since
                    // settings are zero-based and i starts at 1.
                    if (i <= (value?.Value ?? 0))
                    {
                        var isHomeAllDay = _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", i - 1);
                        //IsHomeAllDay wasn't set if (1) user had already been through the activity pattern tab for this index, (2) the increase in the number of people was from a non-blank value, and (3) the user went through the appliances tab before navigating to the activity pattern tab.
                        if (!isHomeAllDay.HasValue)
                        {
                            // A person added by raising the household size defaults to being home
                            // all day; an existing value is left untouched.
                            _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", true, i - 1);
                            NotifyTabPropertiesChanged($"IsPerson{i}HomeAllDay");
                            NotifyTabPropertiesChanged($"IsPerson{i}AwayFromHome");
                        }

                        // An existing helper choice is kept only when it equals one of the two
                        // tub-bath entries; any other stored value is cleared and its binding
                        // notified. A null value is left alone.
                        if (_customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.PersonHelpingWithBath", i - 1) != null)
                        {
                            if(!_customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.PersonHelpingWithBath", i - 1).In("Tub bath - Bathroom #1", "Tub bath - Bathroom #2"))
                            {
                                _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.PersonHelpingWithBath", (int?) null, i - 1);
                                NotifyTabPropertiesChanged($"Person{i}MorningPersonHelpingWithBathItem");
                            }
                        }
                        if (_customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.PersonHelpingWithBath", i - 1) != null)
                        {
                            if (!_customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.PersonHelpingWithBath", i - 1).In("Tub bath - Bathroom #1", "Tub bath - Bathroom #2"))
                            {
                                _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.PersonHelpingWithBath", (int?) null, i - 1);
                                NotifyTabPropertiesChanged($"Person{i}EveningPersonHelpingWithBathItem");
                            }
                        }
                    }
                    NotifyTabPropertiesChanged($"IsPerson{i}MorningPersonHelpingWithBathEnabled");
                    NotifyTabPropertiesChanged($"IsPerson{i}EveningPersonHelpingWithBathEnabled");

                    // Every morning and evening activity field, the notes display and the
                    // home-all-day flag are cleared for slots beyond the household size. With a
                    // null size all eight slots are cleared.
                    if (i > (value?.Value ?? 0))
                    {
                        //Reset parameter values for morning
                        _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", (string) null, i - 1);
                        NotifyTabPropertiesChanged("Person" + i + "MorningActivityTypeAndCompartmentItem");

                        _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityDuration", (string) null, i - 1);
                        NotifyTabPropertiesChanged("Person" + i + "MorningActivityDuration");

                        _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", (string) null, i - 1);
                        NotifyTabPropertiesChanged("Person" + i + "MorningTimeInBathroomAfterActivity");

                        _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.PersonHelpingWithBath", (int?) null, i - 1);
                        NotifyTabPropertiesChanged("Person" + i + "MorningPersonHelpingWithBathItem");

                        //Reset notes for morning
                        NotifyTabPropertiesChanged("Person" + i + "MorningNotes");
                        NotifyTabPropertiesChanged("Person" + i + "MorningNotesButtonText");
                        NotifyTabPropertiesChanged("Person" + i + "MorningNotesButtonButtonType");
                        
                        //Reset parameter values for evening
                        _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", (string) null, i - 1);
                        NotifyTabPropertiesChanged("Person" + i + "EveningActivityTypeAndCompartmentItem");

                        _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityDuration", (string) null, i - 1);
                        NotifyTabPropertiesChanged("Person" + i + "EveningActivityDuration");

                        _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", (string) null, i - 1);
                        NotifyTabPropertiesChanged("Person" + i + "EveningTimeInBathroomAfterActivity");

                        _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.PersonHelpingWithBath", (int?) null, i - 1);
                        NotifyTabPropertiesChanged("Person" + i + "EveningPersonHelpingWithBathItem");

                        //Reset notes for evening
                        NotifyTabPropertiesChanged("Person" + i + "EveningNotes");
                        NotifyTabPropertiesChanged("Person" + i + "EveningNotesButtonText");
                        NotifyTabPropertiesChanged("Person" + i + "EveningNotesButtonButtonType");

                        //Reset home all day value
                        _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?) null, i - 1);
                        NotifyTabPropertiesChanged($"IsPerson{i}HomeAllDay");
                        NotifyTabPropertiesChanged($"IsPerson{i}AwayFromHome");
                    }
                }

                // These notices let lists and end-time fields that depend on the number of people
                // recompute from the updated settings.
                NotifyTabPropertiesChanged("ActivityTypeAndCompartmentList");
                NotifyTabPropertiesChanged("ActivityEndTimesMorningHoursBathroom2",
                    "ActivityEndTimesMorningMinutesBathroom2",
                    "ActivityEndTimesEveningHoursBathroom2",
                    "ActivityEndTimesEveningMinutesBathroom2");

                NotifyTabPropertiesChanged("TargetPersonList");

                // Raises change notices for the other tabs' reset properties; the SelectedScenario
                // setter skips this while the flag is up, so the notices fire once, after all
                // settings have changed.
                NotifyTabPropertiesChanged("ResetHouseInformationTab",
                    "ResetApplianceParametersTab",
                    "ResetActivityPatternTab",
                    "ResetActivityDurationsTab");

                // Lowered only after the scenario assignment above, so that assignment ran with
                // the flag still up.
                IsNumberOfPersonsChange = false;

                ResetLastNavigatedTabIndexToCurrentTabIndex();

                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// True exactly when a stored household size maps to a list entry.
        /// </summary>
        public bool IsNumberOfPersonsSelected { get { return NumberOfPersons != null; } }

        private ObservableCollection<ExposureGroupItem> _exposureGroups;
        public ObservableCollection<ExposureGroupItem> ExposureGroups
        {
            get { return _exposureGroups; }
            set
            {
                // Each assignment, including reassigning the same instance, re-raises both
                // ExposureGroups and CanAddExposureGroup. The commands below rely on that after
                // changing the collection in place.
                _exposureGroups = value;
                NotifyTabPropertiesChanged("ExposureGroups");
                NotifyTabPropertiesChanged("CanAddExposureGroup");
            }
        }

        public bool CanAddExposureGroup
        {
            get
            {
                // True while fewer than two groups exist; the add command itself does not check
                // this.
                return ExposureGroups.Count < 2;
            }
        }

        public List<ResScenario> ResScenarios
        {
            get
            {
                // Returns only typical (CTE) scenarios for the selected household size and leaves
                // out the REF scenario code. With no size selected it returns null rather than an
                // empty list.
                if (IsNumberOfPersonsSelected)
                {
                    return _scenarioService.GetAll().Where(x => x.NoOfPersons == NumberOfPersons.Value && x.ScenarioType == "CTE" && x.ScenarioCode != "REF").ToList();
                }
                else
                {
                    return null;
                }
            }
        }

        public bool IsScenarioSelected { get { return SelectedScenario != null; } }

        public ResScenario SelectedScenario
        {
            get
            {
                // A stored scenario id counts only while a household size is selected; once the
                // size is cleared this returns null even if an id is still stored.
                var scenarioId = _customSettingsService.GetCustomSetting<int?>("ResScenario.ScenarioId");
                return scenarioId.HasValue && IsNumberOfPersonsSelected ? _scenarioService.GetAll().Where(x => x.ScenarioId == scenarioId).FirstOrDefault() : null;
            }
            set
            {
                Mouse.OverrideCursor = Cursors.Wait;

                IsScenarioChange = true;

                // The three branches: a null value clears fan and door; a value chosen while no
                // scenario was stored defaults the fan to off and the door to closed; a change
                // between two scenarios keeps the user's existing fan and door choices.
                if (value == null)//if user changes the # of people to a blank value
                {
                    _customSettingsService.SetCustomSetting("ResScenario.IsFanOn", default(bool?));
                    NotifyTabPropertiesChanged("IsBathroomFanOn");
                    NotifyTabPropertiesChanged("IsBathroomFanOff");
                    NotifyTabPropertiesChanged("ExhaustFan1FlowRate",
                                                "ExhaustFan2FlowRate");

                    _customSettingsService.SetCustomSetting("ResScenario.IsBathroomDoorOpen", default(bool?));
                    NotifyTabPropertiesChanged("IsBathroomDoorOpen");
                    NotifyTabPropertiesChanged("IsBathroomDoorClosed");
                }
                else if (SelectedScenario == null)//if user changes the # of people from a nonblank value to another nonblank value and the new value is blank for the exhaust fan rate and/or bathroom door state, reset those options to default values
                {
                    // These two setters write the fan and door settings and notify their own
                    // dependants before the scenario id is stored.
                    IsBathroomFanOff = true;
                    IsBathroomDoorClosed = true;
                    _customSettingsService.SetCustomSetting("ResScenario.ScenarioId", value?.ScenarioId);//need to set scenario back after setting IsFanOn and IsBathroomDoorOpen as those setters have knock-on effects
                }
                // Stores the new id in every branch; a null value stores a null id.
                _customSettingsService.SetCustomSetting("ResScenario.ScenarioId", value?.ScenarioId);
                NotifyTabPropertiesChanged("SelectedScenario");
                NotifyTabPropertiesChanged("IsScenarioSelected");

                // When called from the NumberOfPersons setter, the reset notices are left to that
                // setter so they are raised only once.
                if (!IsNumberOfPersonsChange)
                {
                    NotifyTabPropertiesChanged("ResetHouseInformationTab",
                    "ResetApplianceParametersTab",
                    "ResetActivityPatternTab",
                    "ResetActivityDurationsTab");
                }

                // The scenario setter also records the fixed last-navigated tab index that the
                // size setter records.
                ResetLastNavigatedTabIndexToCurrentTabIndex();
                IsScenarioChange = false;
                
                Mouse.OverrideCursor = null;
            }
        }

        public bool IsBathroomFanOn
        {
            // The fan On and Off properties share one nullable setting: true means on, false means
            // off and null means neither. Both getters return false when the setting is null.
            get { return _customSettingsService.GetCustomSetting<bool?>("ResScenario.IsFanOn") == true; }
            set
            {
                // Assigning false does nothing, so when a radio button is unchecked the value
                // written by its partner is not overwritten. The exhaust fan flow-rate properties
                // are notified because they depend on this choice.
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ResScenario.IsFanOn", true);
                    NotifyTabPropertiesChanged("IsBathroomFanOn");
                    NotifyTabPropertiesChanged("IsBathroomFanOff");
                    NotifyTabPropertiesChanged("ExhaustFan1FlowRate",
                                                "ExhaustFan2FlowRate");
                }
            }
        }

        public bool IsBathroomFanOff
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ResScenario.IsFanOn") == false; }
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ResScenario.IsFanOn", false);
                    NotifyTabPropertiesChanged("IsBathroomFanOn");
                    NotifyTabPropertiesChanged("IsBathroomFanOff");
                    NotifyTabPropertiesChanged("ExhaustFan1FlowRate",
                                                "ExhaustFan2FlowRate");
                }
            }
        }

        public bool IsBathroomDoorOpen
        {
            // Same pattern as the fan pair, using one nullable door setting: true for open, false
            // for closed, null for unset.
            get { return _customSettingsService.GetCustomSetting<bool?>("ResScenario.IsBathroomDoorOpen") == true; }
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ResScenario.IsBathroomDoorOpen", true);
                    NotifyTabPropertiesChanged("IsBathroomDoorOpen");
                    NotifyTabPropertiesChanged("IsBathroomDoorClosed");
                }
            }
        }

        public bool IsBathroomDoorClosed
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ResScenario.IsBathroomDoorOpen") == false; }
            set
            {
                // As with the fan, only a true assignment writes, so unchecking the other radio
                // button leaves the stored state intact.
                if(value)
                {
                    _customSettingsService.SetCustomSetting("ResScenario.IsBathroomDoorOpen", false);
                    NotifyTabPropertiesChanged("IsBathroomDoorOpen");
                    NotifyTabPropertiesChanged("IsBathroomDoorClosed");
                }
            }
        }

        public void ResetLastNavigatedTabIndexToCurrentTabIndex()
        {
            // Always writes the fixed value 3 and notifies, whatever tab was visited before; both
            // the size and scenario setters call it after their changes.
            _customSettingsService.SetCustomSetting("LastNavigatedTabIndex", 3);
            NotifyTabPropertiesChanged("LastNavigatedTabIndex");
        }

        public ICommand ViewScenarioParametersCommand
        {
            get
            {
                // The command is created on first access and reused afterwards, so its closure is
                // built once.
                _viewScenarioParametersCommand = _viewScenarioParametersCommand
                                                 ?? (new RelayCommand(param =>
                {
                    // The export runs only when a scenario id is stored; otherwise the command
                    // does nothing.
                    if (_customSettingsService.GetCustomSetting<string>("ResScenario.ScenarioId") != null)
                    {
                        var cancellationTokenSource = new CancellationTokenSource();
                        var cancellationToken = cancellationTokenSource.Token;
                        ReportBuilder reportBuilder = null;

                        Mouse.OverrideCursor = Cursors.Wait;
                        var id = _customSettingsService.GetCustomSetting<string>("ResScenario.ScenarioId");
                        // The document name is built from the stored id; for id 12 the base name
                        // is Scenario12_BuiltInParameters, which GetUniqueFilenameInPath then
                        // makes unique in the temporary directory with a docx extension.
                        Filename = "Scenario" + id + "_BuiltInParameters";
                        var filename = Core.Utilities.Files.GetUniqueFilenameInPath(Core.Utilities.Files.GetTemporaryDirectory(), Filename, "docx", false);
                        var savedPath = System.IO.Path.Combine(Core.Utilities.Files.GetTemporaryDirectory(), filename);
                        // Cancelling the dialog signals the token, and if the builder already
                        // exists its CleanUp is queued on the UI dispatcher. Because the lambda
                        // captures the variable, it sees the builder assigned further down.
                        var progressDialog = _mainWindowViewModel.ModalDialogManager.CreateProgressModalDialog("Exporting Word...", cancel =>
                        {
                            if (cancel)
                            {
                                cancellationTokenSource.Cancel();
                                Application.Current.Dispatcher.BeginInvoke(new Action(() => { Mouse.OverrideCursor = null; }));
                                if(reportBuilder != null) Application.Current.Dispatcher.BeginInvoke(new Action(() => { reportBuilder.CleanUp(); }));
                            }
                        }, "Cancel", true);
                        progressDialog.Show();

                        var watch = Stopwatch.StartNew();

                        // These overrides make the report cover only the stored scenario's
                        // parameters and not treat it as one of several scenarios.
                        var overrideSettings = new Dictionary<string, string>
                        {
                            { "ResScenario.ScenarioId", id },
                            { "ResScenario.DoOtherScenariosExist", "false" },
                            { "ResScenario.ScenarioParametersOnly", "true" },
                        };
                        var reportData = new[]
                        {

                            new ResReportData {OverrideSettings = overrideSettings}.Initialize(),
                        };
                        // Report units follow the contaminant setting: ppb when that flag is true,
                        // mg/m3 otherwise.
                        var units = ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("Contaminant.AreUnitsPpb") ? Units.Ppb : Units.Mg_M3;
                        // Progress callbacks from the builder are routed through UIAction so that
                        // the dialog's percentage is updated through the main window.
                        reportBuilder = new ReportBuilderWord(savedPath, percentComplete => _mainWindowViewModel.UIAction(new Action(() => ((Progress) progressDialog.Content).SetPercentComplete(percentComplete))));

                        var reportGenerator = new ResReportGenerator
                        {
                            IsPreview = false,
                            AllReports = reportData,
                            Builder = reportBuilder,
                            Units = units,
                            ChartImages = Core.GlobalSettings.CurrentChartImages.ToDictionary(x => x.Key, x => x.Value),
                            FigureImages = Core.GlobalSettings.CurrentFigureImages.ToDictionary(x => x.Key, x => x.Value),
                        };

                           
                            try
                            {
                                // The task starts with the cancellation token. The handler-level
                                // exception catches swallow cancellation only; generation errors
                                // are caught inside the thread.
                                Task.Run(() =>
                                {
                                    try
                                    {
                                        // Generation runs on its own background thread set to the
                                        // STA apartment. Being a background thread, it does not
                                        // keep the process alive on exit.
                                        var thread = new Thread(() =>
                                        {

                                            // The cancel check happens once, before generation
                                            // starts; cancelling after this point relies on the
                                            // dialog's CleanUp call instead.
                                            if (!cancellationToken.IsCancellationRequested)
                                            {
                                                try
                                                {
                                                    reportGenerator.GenerateReport();
                                                    Console.WriteLine("Word generated in {0} seconds", watch.Elapsed.TotalSeconds);
                                                    watch.Stop();
                                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        // On success the document is opened and the cursor
                                                        // reset, both queued on the UI dispatcher.
                                                        FileActions.TryOpenFile(savedPath);
                                                        Mouse.OverrideCursor = null;
                                                    }));
                                                }
                                                catch (Exception e)
                                                {
                                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        Mouse.OverrideCursor = null;
                                                        // A failure message appears only when the user did
                                                        // not cancel, so a cancelled export ends without an
                                                        // error box.
                                                        if (!cancellationToken.IsCancellationRequested) MessageBox.Show(e.Message, @"Word Export Issues:", MessageBoxButton.OK, MessageBoxImage.Hand);
                                                    }));
                                                }
                                            }
                                        })
                                        { IsBackground = true };
                                        thread.SetApartmentState(ApartmentState.STA);
                                        thread.Start();
                                        // Join blocks the task until generation finishes or fails,
                                        // so the progress dialog is closed only after that
                                        // outcome.
                                        thread.Join();

                                        progressDialog.Close();
                                    }
                                    catch (OperationCanceledException) { }
                                }, cancellationToken);
                            }
                            catch (OperationCanceledException) { }
                        }
                }));
                return _viewScenarioParametersCommand;
            }
        }

        public ICommand AddExposureGroupCommand
        {
            get
            {
                _addExposureGroupCommand = _addExposureGroupCommand
                                                  ?? (new RelayCommand(param =>
                {
                    // A dialog with all six fields empty is used for a new group.
                    var exposureGroupDialogViewModel = new ExposureGroupDialogViewModel(null, null, null, null, null, null);
                    var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new ExposureGroupDialog(exposureGroupDialogViewModel), cancel =>
                    {
                        if (!cancel)
                        {
                            // The new group takes the next free index, equal to the current count;
                            // for example, with one group stored, the new one is written at index
                            // 1. That keeps the stored names contiguous for the constructor's load
                            // loop.
                            var exposureGroupIndex = ExposureGroups.Count;
                            _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.Name", exposureGroupDialogViewModel.ExposureGroup, exposureGroupIndex);
                            // Each numeric field is parsed with double.TryParse; text that does
                            // not parse, including empty text, is stored as null instead of
                            // failing.
                            _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.TotalBodySurfaceArea", double.TryParse(exposureGroupDialogViewModel.TotalBodySurfaceArea, out var totalBodySurfaceArea) ? (double?)totalBodySurfaceArea : null, exposureGroupIndex);
                            _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.HandSurfaceArea", double.TryParse(exposureGroupDialogViewModel.HandSurfaceArea, out var handSurfaceArea) ? (double?) handSurfaceArea : null, exposureGroupIndex);
                            _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.BodyWeight", double.TryParse(exposureGroupDialogViewModel.BodyWeight, out var bodyWeight) ? (double?) bodyWeight : null, exposureGroupIndex);
                            _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.DailyBreathingRate", double.TryParse(exposureGroupDialogViewModel.DailyBreathingRate, out var dailyBreathingRate) ? (double?) dailyBreathingRate : null, exposureGroupIndex);
                            _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.ShowerBathroomBreathingRate", double.TryParse(exposureGroupDialogViewModel.ShowerBathroomBreathingRate, out var showerBathroomBreathingRate) ? (double?) showerBathroomBreathingRate : null, exposureGroupIndex);
                            // The settings are written to the database as soon as the dialog is
                            // accepted.
                            _customSettingsService.FlushSettingsToDatabase();

                            // The in-memory item is added after the settings are written, so list
                            // position and settings index match.
                            ExposureGroups.Add(new ExposureGroupItem{Name = exposureGroupDialogViewModel.ExposureGroup});
                            ExposureGroups = ExposureGroups; //Call the accessor to trigger property changed events
                        }
                    });
                    exposureGroupDialogViewModel.ModalDialog = modalDialog;
                    modalDialog.Show();
                }));
                return _addExposureGroupCommand;
            }
        }

        public ICommand EditExposureGroupCommand
        {
            get
            {
                _editExposureGroupCommand = _editExposureGroupCommand
                                                  ?? (new RelayCommand(param =>
                {
                    // The clicked item's list position is used as its settings index, which holds
                    // because the list is built and kept in settings order.
                    var exposureGroupIndex = ExposureGroups.IndexOf(param as ExposureGroupItem);
                    // The dialog is prefilled with the stored values; numbers are converted to
                    // text, and unset values arrive as null.
                    var exposureGroupDialogViewModel = new ExposureGroupDialogViewModel(
                        _customSettingsService.GetCustomSetting<string>("HouseholdScenarios.ExposureGroup.Name", exposureGroupIndex),
                        _customSettingsService.GetCustomSetting<double?>("HouseholdScenarios.ExposureGroup.TotalBodySurfaceArea", exposureGroupIndex)?.ToString(),
                        _customSettingsService.GetCustomSetting<double?>("HouseholdScenarios.ExposureGroup.HandSurfaceArea", exposureGroupIndex)?.ToString(),
                        _customSettingsService.GetCustomSetting<double?>("HouseholdScenarios.ExposureGroup.BodyWeight", exposureGroupIndex)?.ToString(),
                        _customSettingsService.GetCustomSetting<double?>("HouseholdScenarios.ExposureGroup.DailyBreathingRate", exposureGroupIndex)?.ToString(),
                        _customSettingsService.GetCustomSetting<double?>("HouseholdScenarios.ExposureGroup.ShowerBathroomBreathingRate", exposureGroupIndex)?.ToString());
                    var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new ExposureGroupDialog(exposureGroupDialogViewModel), cancel =>
                    {
                        if (!cancel)
                        {
                            // The same parse-or-null rule as the add command applies, overwriting
                            // the settings at the same index.
                            _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.Name", exposureGroupDialogViewModel.ExposureGroup, exposureGroupIndex);
                            _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.TotalBodySurfaceArea", double.TryParse(exposureGroupDialogViewModel.TotalBodySurfaceArea, out var totalBodySurfaceArea) ? (double?)totalBodySurfaceArea : null, exposureGroupIndex);
                            _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.HandSurfaceArea", double.TryParse(exposureGroupDialogViewModel.HandSurfaceArea, out var handSurfaceArea) ? (double?)handSurfaceArea : null, exposureGroupIndex);
                            _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.BodyWeight", double.TryParse(exposureGroupDialogViewModel.BodyWeight, out var bodyWeight) ? (double?)bodyWeight : null, exposureGroupIndex);
                            _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.DailyBreathingRate", double.TryParse(exposureGroupDialogViewModel.DailyBreathingRate, out var dailyBreathingRate) ? (double?)dailyBreathingRate : null, exposureGroupIndex);
                            _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.ShowerBathroomBreathingRate", double.TryParse(exposureGroupDialogViewModel.ShowerBathroomBreathingRate, out var showerBathroomBreathingRate) ? (double?)showerBathroomBreathingRate : null, exposureGroupIndex);
                            _customSettingsService.FlushSettingsToDatabase();

                            // The item is replaced at the same position so that list order
                            // continues to match the settings indices.
                            ExposureGroups.RemoveAt(exposureGroupIndex);
                            ExposureGroups.Insert(exposureGroupIndex, new ExposureGroupItem { Name = exposureGroupDialogViewModel.ExposureGroup });
                            ExposureGroups = ExposureGroups; //Call the accessor to trigger property changed events
                        }
                    });
                    exposureGroupDialogViewModel.ModalDialog = modalDialog;
                    modalDialog.Show();
                }));
                
                return _editExposureGroupCommand;
            }
        }

        public ICommand DeleteExposureGroupCommand
        {
            get
            {
                _deleteExposureGroupCommand = _deleteExposureGroupCommand
                                                  ?? (new RelayCommand(param =>
                {
                    // The clicked item's position is the settings index of the group being
                    // removed.
                    var index = ExposureGroups.IndexOf(param as ExposureGroupItem);
                    // lastIndex is the highest slot that gets overwritten, and it is always at
                    // least one above the removed index. With two groups: deleting index 0 gives
                    // lastIndex 1, so slot 1 moves to 0 and slot 1 is blanked; deleting index 1
                    // gives lastIndex 2, so the empty slot 2 is copied onto 1 and slot 2 is
                    // blanked.
                    var lastIndex = Math.Max(ExposureGroups.Count - 1, index + 1);
                    //loop through the exposure groups and redo all settings due to indices changing after removing an item
                    for (var i = index + 1; i <= lastIndex; i++)
                    {
                        // Each later group's six settings are copied one index down.
                        _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.Name", _customSettingsService.GetCustomSetting<string>("HouseholdScenarios.ExposureGroup.Name", i), i - 1);
                        _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.TotalBodySurfaceArea", _customSettingsService.GetCustomSetting<double?>("HouseholdScenarios.ExposureGroup.TotalBodySurfaceArea", i), i - 1);
                        _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.HandSurfaceArea", _customSettingsService.GetCustomSetting<double?>("HouseholdScenarios.ExposureGroup.HandSurfaceArea", i), i - 1);
                        _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.BodyWeight", _customSettingsService.GetCustomSetting<double?>("HouseholdScenarios.ExposureGroup.BodyWeight", i), i - 1);
                        _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.DailyBreathingRate", _customSettingsService.GetCustomSetting<double?>("HouseholdScenarios.ExposureGroup.DailyBreathingRate", i), i - 1);
                        _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.ShowerBathroomBreathingRate", _customSettingsService.GetCustomSetting<double?>("HouseholdScenarios.ExposureGroup.ShowerBathroomBreathingRate", i), i - 1);
                    }
                    //reset the last setting to a blank value (e.g., in the original list there were three settings => we just moved three settings down one index and need to reset the index 2 settings to blank values)
                    _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.Name", (string) null, lastIndex);
                    _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.TotalBodySurfaceArea", (double?) null, lastIndex);
                    _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.HandSurfaceArea", (double?) null, lastIndex);
                    _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.BodyWeight", (double?) null, lastIndex);
                    _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.DailyBreathingRate", (double?) null, lastIndex);
                    _customSettingsService.SetCustomSetting("HouseholdScenarios.ExposureGroup.ShowerBathroomBreathingRate", (double?) null, lastIndex);

                    // The item is removed only after the settings have been shifted, leaving the
                    // list and the stored indices aligned.
                    ExposureGroups.RemoveAt(index);
                    ExposureGroups = ExposureGroups; //Call the accessor to trigger property changed events
                }));
                return _deleteExposureGroupCommand;
            }
        }

        public string this[string propertyName]
        {
            get
            {
                // Returns the base class's stored message for the property, or null when there is
                // none, which WPF treats as no error.
                return !_validationMessages.ContainsKey(propertyName) ? null : _validationMessages[propertyName]?.Message;
            }
        }

        public override ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName)
        {
            ValidationResultTypeAndMessage? validationResultTypeAndMessage = null; 

            if (propertyName == "NumberOfPersons")
            {
                // A missing household size yields a Warning with no message text; every other
                // property, and a chosen size, yields null.
                if (NumberOfPersons == null)
                {
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                    {
                        ValidationResultType = ValidationResultType.Warning
                    };
                }
            }
            return validationResultTypeAndMessage;
        }

        /// <summary>
        /// Pairs a display name with the household size that is stored in settings.
        /// </summary>
        public class NumberOfPersonsItem
        {
            public string Name { get; set; }
            public int Value { get; set; }
        }

        /// <summary>
        /// Holds only the group name shown in the list; the group's numbers live in the indexed
        /// settings.
        /// </summary>
        public class ExposureGroupItem
        {
            public string Name { get; set; }
        }
    }
}
