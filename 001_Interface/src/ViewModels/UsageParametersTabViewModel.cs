/*
 * Backs the usage-parameters tab. Nearly every property reads and writes a keyed entry in the
 * shared custom-settings store instead of a field, so that store is the one state shared by the
 * bindings, the defaults and the validation. AssignDefaultParameters derives per-facility defaults
 * from the current scenario's building type, and ResetTab writes those defaults back through the
 * property setters so that the setters' side effects run. Every time-related setter ends in
 * UpdateTimesProperties, which clears or refills dependent open, closed and peak times and then
 * re-announces them all. Exposure groups are stored as parallel indexed settings whose order must
 * match the ExposureGroups list, and ValidationErrorMessage reports at most one time error per
 * evaluation.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Business.Calculators;
using Business.Services;
using BusinessObjects.Model;
using Core;
using Interface.Views.Dialogs;
using ModalDialog;
using Resources.Helpers;

namespace Interface.ViewModels
{
    /// <summary>
    /// The IDataErrorInfo side is the string indexer placed after the commands. It serves messages
    /// kept in the inherited _validationMessages dictionary, keyed by property name.
    /// </summary>
    public class UsageParametersTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        #region Simulation Specific Constants

        /// <summary>
        /// The single store behind every value on this tab. It is taken from
        /// ServiceManager.Instance, so other code holding that instance reads and writes the same
        /// keys, such as CsbScenario.ScenarioId and CsbSimulation.IsFacilityTypeBathroomOnly.
        /// </summary>
        private readonly CustomSettingsService _customSettingsService;
        /// <summary>
        /// Used together with _csbFacilityDetailService to resolve the facility record: stored
        /// scenario id, then scenario, then building type, then facility detail.
        /// AssignDefaultParameters and UpdateTimesProperties both walk this chain.
        /// </summary>
        private readonly CsbScenarioService _scenarioService;
        /// <summary>
        /// Supplies the facility record whose open time, closed time, bathroom visits and shower
        /// percentage become defaults and refill values.
        /// </summary>
        private readonly CsbFacilityDetailService _csbFacilityDetailService;

        #endregion

        /// <summary>
        /// Names handed to the base class through DefaultValidationProperties. The open, closed and
        /// peak time fields are not among them; their errors come from ValidationErrorMessage when
        /// their own names are passed.
        /// </summary>
        readonly string[] _defaultValidationProperties = new[]
        {
            nameof(TimeInBuilding),
            nameof(AverageBathroomVisitsPerPerson),
            nameof(PercentOfPeopleTakingShowers)
        };

        /// <summary>
        /// Returns the same array instance on every call.
        /// </summary>
        public override string[] DefaultValidationProperties => _defaultValidationProperties;

        /// <summary>
        /// True only when every required group is filled and no validation message exists. Time in
        /// building passes with the standard distribution, or with the custom value and a non-empty
        /// entry. The shower percentage counts only when HasCommunalShower is true. Open and closed
        /// time each need hours, minutes and an AM/PM choice unless IsOpenAllDay. Peak times are
        /// not tested here, so they affect completeness only through DoValidationMessagesExist.
        /// Example: custom value chosen with TimeInBuilding empty makes the whole result false.
        /// </summary>
        public override bool IsTabComplete() =>
            (IsTimeInBuildingStandardDistribution || (IsTimeInBuildingCustomValue &&
                                                      !string.IsNullOrEmpty(this.TimeInBuilding))) &&
            !string.IsNullOrEmpty(this.AverageBathroomVisitsPerPerson) &&
            (!HasCommunalShower || !string.IsNullOrEmpty(this.PercentOfPeopleTakingShowers)) &&
            (IsOpenAllDay || (!string.IsNullOrEmpty(this.OpenTimeHours) &&
                              !string.IsNullOrEmpty(this.OpenTimeMinutes) &&
                              !string.IsNullOrEmpty(this.OpenTimeAm))) &&
            (IsOpenAllDay || (!string.IsNullOrEmpty(this.ClosedTimeHours) &&
                              !string.IsNullOrEmpty(this.ClosedTimeMinutes) &&
                              !string.IsNullOrEmpty(this.ClosedTimeAm))) &&
            !DoValidationMessagesExist();

        /// <summary>
        /// Tells the base class that reset clears the whole tab, which matches ResetTab below.
        /// </summary>
        public override bool DoesResetButtonClearAll => true;
        /// <summary>
        /// Disabled only when the tab is entirely blank: no exposure groups, custom
        /// time-in-building off, every listed text field empty, and every AM/PM flag,
        /// closed-part-of-day flag and peak-hours flag false. Any single entry enables the button,
        /// for example one exposure group or a typed open hour. IsOpenAllDay and the peak end
        /// fields are not part of the test.
        /// </summary>
        public override bool IsResetButtonEnabled =>
            !(ExposureGroups.Count() <= 0 && IsTimeInBuildingCustomValue == false &&
            string.IsNullOrEmpty(TimeInBuilding) && string.IsNullOrEmpty(this.AverageBathroomVisitsPerPerson) &&
            string.IsNullOrEmpty(PercentOfPeopleTakingShowers) && IsClosedPartOfTheDay == false &&
            string.IsNullOrEmpty(OpenTimeHours) && string.IsNullOrEmpty(OpenTimeMinutes) && IsOpenTimeAm == false &&
            IsOpenTimePm == false && string.IsNullOrEmpty(ClosedTimeHours) && string.IsNullOrEmpty(ClosedTimeMinutes) &&
            IsClosedTimeAm == false && IsClosedTimePm == false && IsUsagePatternPeakHours == false &&
            string.IsNullOrEmpty(PeakStartTime1Hours) && string.IsNullOrEmpty(PeakStartTime1Minutes) &&
            IsPeakStartTime1Am == false && IsPeakStartTime1Pm == false && string.IsNullOrEmpty(PeakStartTime2Hours) &&
            string.IsNullOrEmpty(PeakStartTime2Minutes) && IsPeakStartTime2Am == false && IsPeakStartTime2Pm == false &&
            string.IsNullOrEmpty(PeakStartTime3Hours) && string.IsNullOrEmpty(PeakStartTime3Minutes) &&
            IsPeakStartTime3Am == false && IsPeakStartTime3Pm == false);

        /// <summary>
        /// Clears exposure groups, then writes stored defaults back through the property setters so
        /// that their side effects run. Choosing open all day or constant usage makes
        /// UpdateTimesProperties wipe the open, closed or peak times. AssignDefaultParameters must
        /// run first, because every value here comes from GetDefaultParameter. Boolean defaults are
        /// stored as lower-case "true"/"false" strings, which is why each one is compared with
        /// "true".
        /// </summary>
        public override Action ResetTab => () =>
        {
            // Reset ExposureGroups
            for (int i = ExposureGroups.Count() - 1; i >= 0; i--)
            {
                // Walks from the last index down and nulls all six settings of each group. On the
                // next load the constructor's scan, which stops at the first empty name, then
                // finds no groups.
                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.Name", (string)null, i);
                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.TotalBodySurfaceArea",
                    (double?)null, i);
                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.HandSurfaceArea",
                    (double?)null, i);
                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.BodyWeight",
                    (double?)null, i);
                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.DailyBreathingRate",
                    (double?)null, i);
                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.ShowerBathroomBreathingRate",
                    (double?)null, i);
            }
            // Clear empties the list but raises nothing for CanAddExposureGroup.
            ExposureGroups.Clear();
            // The self-assignment runs the setter, which raises change notifications for
            // ExposureGroups and CanAddExposureGroup, so the add button re-enables.
            ExposureGroups = ExposureGroups;

            // Average bathroom visits per person
            AverageBathroomVisitsPerPerson = GetDefaultParameter(nameof(AverageBathroomVisitsPerPerson));

            // Percent of people taking showers
            PercentOfPeopleTakingShowers = GetDefaultParameter(nameof(PercentOfPeopleTakingShowers));

            // Notifies even though the setters already notify on change. A setter skips both the
            // write and the notification when the default equals the current value, and this call
            // makes bindings refresh in that case too.
            NotifyTabPropertiesChanged(new string[] {
                nameof(AverageBathroomVisitsPerPerson),
                nameof(PercentOfPeopleTakingShowers)
            });

            // Time in building
            IsOpenAllDay = GetDefaultParameter(nameof(IsOpenAllDay)) == "true";
            // Each of these setters acts only when assigned true, so in this pair only the default
            // that is "true" writes the shared IsClosedPartOfTheDay setting, and the other
            // assignment does nothing. The write runs UpdateTimesProperties, which clears open and
            // closed times when the result is open all day.
            IsClosedPartOfTheDay = GetDefaultParameter(nameof(IsClosedPartOfTheDay)) == "true";

            // Usage Pattern
            IsUsagePatternConstant = GetDefaultParameter(nameof(IsUsagePatternConstant)) == "true";
            // Same radio pattern for the usage mode: only the true default writes.
            // AssignDefaultParameters always makes constant the default, and choosing constant
            // makes UpdateTimesProperties clear all three peak slots, which is how a reset removes
            // peak times.
            IsUsagePatternPeakHours = GetDefaultParameter(nameof(IsUsagePatternPeakHours)) == "true";

            // These four are also raised by UpdateTimesProperties. They are repeated here so that
            // the notification happens even when neither setter wrote anything.
            NotifyTabPropertiesChanged(new string[] {
                nameof(IsOpenAllDay),
                nameof(IsClosedPartOfTheDay),
                nameof(IsUsagePatternConstant),
                nameof(IsUsagePatternPeakHours)
            });

            #region Open & Closed Time

            // Open Time
            OpenTimeHours = GetDefaultParameter(nameof(OpenTimeHours));
            // Each open-time setter calls UpdateTimesProperties, so when IsOpenAllDay is true the
            // value just written is cleared again at once. When the facility closes part of the
            // day, the values stay as written.
            OpenTimeMinutes = GetDefaultParameter(nameof(OpenTimeMinutes));
            // OpenTimeAm, IsOpenTimeAm and IsOpenTimePm all write the same OpenTime.Am setting.
            // The string setter stores first. The two flag setters write only when their value
            // differs, so normally they leave the string's result as it is.
            OpenTimeAm = GetDefaultParameter(nameof(OpenTimeAm));
            // When open all day, the Am setting was just cleared, so a "true" flag default writes
            // it again before the next UpdateTimesProperties clears it.
            IsOpenTimeAm = GetDefaultParameter(nameof(IsOpenTimeAm)) == "true";
            IsOpenTimePm = GetDefaultParameter(nameof(IsOpenTimePm)) == "true";

            // Notifies the open-time names explicitly, covering setters that skipped an unchanged
            // value.
            NotifyTabPropertiesChanged(new string[] {
                nameof(OpenTimeHours),
                nameof(OpenTimeMinutes),
                nameof(OpenTimeAm),
                nameof(IsOpenTimeAm),
                nameof(IsOpenTimePm)
            });

            // Closed Time
            ClosedTimeHours = GetDefaultParameter(nameof(ClosedTimeHours));
            // Mirrors the open-time block under the ClosedTime keys, with the same clearing when
            // open all day.
            ClosedTimeMinutes = GetDefaultParameter(nameof(ClosedTimeMinutes));
            ClosedTimeAm = GetDefaultParameter(nameof(ClosedTimeAm));
            IsClosedTimeAm = GetDefaultParameter(nameof(IsClosedTimeAm)) == "true";
            IsClosedTimePm = GetDefaultParameter(nameof(IsClosedTimePm)) == "true";

            // Notifies the closed-time names explicitly for the same reason as the open-time
            // block.
            NotifyTabPropertiesChanged(new string[] {
                nameof(ClosedTimeHours),
                nameof(ClosedTimeMinutes),
                nameof(ClosedTimeAm),
                nameof(IsClosedTimeAm),
                nameof(IsClosedTimePm),
            });
            #endregion

            #region Time In Building

            // Setting standard distribution to true clears TimeInBuilding. The next two lines
            // write the same shared flag from their own defaults, which AssignDefaultParameters
            // keeps consistent with this one.
            IsTimeInBuildingStandardDistribution = GetDefaultParameter(nameof(IsTimeInBuildingStandardDistribution)) == "true";
            // Assigning false here when the flag is already false is skipped by the change check,
            // so TimeInBuilding is not cleared twice.
            IsTimeInBuildingCustomValue = GetDefaultParameter(nameof(IsTimeInBuildingCustomValue)) == "true";
            // Ignored when the default is empty, because the TimeInBuildingType setter skips null
            // and empty values.
            TimeInBuildingType = GetDefaultParameter(nameof(TimeInBuildingType));
            // AssignDefaultParameters always stores an empty default here, so a reset leaves
            // TimeInBuilding blank even for a custom value.
            TimeInBuilding = GetDefaultParameter(nameof(TimeInBuilding));

            // Raised together because all four read the same stored flag or depend on it.
            NotifyTabPropertiesChanged(new string[] {
                nameof(IsTimeInBuildingStandardDistribution),
                nameof(IsTimeInBuildingCustomValue),
                nameof(TimeInBuildingType),
                nameof(TimeInBuilding)
            });

            #endregion
        };

        /// <summary>
        /// Computes defaults from the facility record of the current scenario's building type and
        /// stores them as strings through SetDefaultParameter for ResetTab to read back. It returns
        /// right after the base call, storing nothing here, when no scenario id is set. The shower
        /// percentage default is empty for bathroom-only facilities. Times are in minutes, and the
        /// facility counts as open all day only when it opens at 0 and closes at 1440.
        /// </summary>
        protected override void AssignDefaultParameters()
        {
            // Runs the base defaults first so that the values set below are added on top of them.
            base.AssignDefaultParameters();

            // The scenario id is read as a nullable int so that an unset id can be told apart and
            // stop the method.
            int? scenarioId = _customSettingsService.GetCustomSetting<int?>("CsbScenario.ScenarioId");
            if(!scenarioId.HasValue)
            {
                // Leaves the defaults from an earlier call, if any, untouched.
                return;
            }

            // Picks the first scenario whose id equals the stored id.
            CsbScenario scenario = _scenarioService.GetAll().Where(x => x.ScenarioId == scenarioId)?.FirstOrDefault();
            // The building type selects the facility record that supplies every number below.
            CsbFacilityDetail csbFacilityDetail = _csbFacilityDetailService.GetCsbFacilityDetailByBuildingType(scenario.BuildingType);

            // Average bathroom visits per person
            SetDefaultParameter(nameof(AverageBathroomVisitsPerPerson), csbFacilityDetail.AverageBathroomVisitsPerPerson.ToString());

            // Percent of people taking showers
            SetDefaultParameter(nameof(PercentOfPeopleTakingShowers), HasCommunalShower ? csbFacilityDetail.PercentOfPeopleTakingShowers.ToString() : string.Empty);

            // Time in building
            var isClosedPartOfTheDay = csbFacilityDetail.FacilityOpenTime != 0 || csbFacilityDetail.FacilityClosedTime != 1440;
            // isClosedPartOfTheDay is true unless the facility opens at 0 and closes at 1440.
            // Example: open 0 and closed 1440 stores "true" for IsOpenAllDay, while open 480 and
            // closed 1440 stores "true" for IsClosedPartOfTheDay. Booleans are lower-cased because
            // bool.ToString gives "True", and ResetTab compares against "true".
            SetDefaultParameter(nameof(IsOpenAllDay), (!isClosedPartOfTheDay).ToString().ToLower());
            // The two defaults are always opposites, so ResetTab's radio setters receive exactly
            // one "true".
            SetDefaultParameter(nameof(IsClosedPartOfTheDay), isClosedPartOfTheDay.ToString().ToLower());

            // Usage Pattern
            SetDefaultParameter(nameof(IsUsagePatternConstant), "true");
            // Constant usage is always the default, so a reset never keeps peak hours.
            SetDefaultParameter(nameof(IsUsagePatternPeakHours), "false");

            // Open and Closed Time
            bool isOpenTimeAm = csbFacilityDetail.FacilityOpenTime < 720 || csbFacilityDetail.FacilityOpenTime >= 1440;
            // A time counts as AM when it is below 720 or at 1440 and above. Example: an opening
            // at 540 is AM, a closing at 1260 is PM, and a closing at 1440 is AM.
            // UpdateTimesProperties applies the same rule when it refills times.
            bool isClosedTimeAm = csbFacilityDetail.FacilityClosedTime < 720 || csbFacilityDetail.FacilityClosedTime >= 1440;

            // Open Time
            SetDefaultParameter(nameof(OpenTimeHours), CalculationHelpers.ConvertMinutesToTimeString(csbFacilityDetail.FacilityOpenTime)[0].ToString().TrimStart('0'));
            // ConvertMinutesToTimeString is called separately for each element. Element 0 feeds
            // the hours field with leading zeros trimmed, so "09" would become "9", and element 1
            // feeds the minutes field unchanged.
            SetDefaultParameter(nameof(OpenTimeMinutes), CalculationHelpers.ConvertMinutesToTimeString(csbFacilityDetail.FacilityOpenTime)[1].ToString());
            // Both the AM/PM string and the two flags are stored, so that ResetTab can pass a
            // default to each of its setters.
            SetDefaultParameter(nameof(OpenTimeAm), isOpenTimeAm ? "AM" : "PM");
            SetDefaultParameter(nameof(IsOpenTimeAm), isOpenTimeAm.ToString().ToLower());
            SetDefaultParameter(nameof(IsOpenTimePm), (!isOpenTimeAm).ToString().ToLower());

            // Closed Time
            SetDefaultParameter(nameof(ClosedTimeHours), CalculationHelpers.ConvertMinutesToTimeString(csbFacilityDetail.FacilityClosedTime)[0].ToString().TrimStart('0'));
            // Closing time uses the same conversion and AM rule as the opening time.
            SetDefaultParameter(nameof(ClosedTimeMinutes), CalculationHelpers.ConvertMinutesToTimeString(csbFacilityDetail.FacilityClosedTime)[1].ToString());
            SetDefaultParameter(nameof(ClosedTimeAm), isClosedTimeAm ? "AM" : "PM");
            SetDefaultParameter(nameof(IsClosedTimeAm), isClosedTimeAm.ToString().ToLower());
            SetDefaultParameter(nameof(IsClosedTimePm), (!isClosedTimeAm).ToString().ToLower());

            // Time in building
            var isTimeInBuildingCustomValue = scenario.BuildingType == "Other Building";
            // Only the "Other Building" type defaults to a custom time-in-building value; every
            // other building type uses the standard distribution.
            SetDefaultParameter(nameof(IsTimeInBuildingStandardDistribution), (!isTimeInBuildingCustomValue).ToString().ToLower());
            SetDefaultParameter(nameof(IsTimeInBuildingCustomValue), isTimeInBuildingCustomValue.ToString().ToLower());
            SetDefaultParameter(nameof(TimeInBuildingType), isTimeInBuildingCustomValue ? "Custom value" : "Standard distribution");
            // The custom value itself always defaults to empty.
            SetDefaultParameter(nameof(TimeInBuilding), string.Empty);
        }

        /// <summary>
        /// Rebuilds the exposure group list from stored names, then computes defaults. The scan
        /// starts at index 0 and stops at the first empty name, so stored groups must stay packed
        /// from index 0. The delete command keeps them packed by shifting later entries down. Only
        /// names go into the list; the other group values stay in the store and are read when a
        /// group is edited.
        /// </summary>
        public UsageParametersTabViewModel(MainWindowViewModel mainWindowViewModel, Action<TabViewModelBase, string[]> UpdateParentBindingProperties,
            Pathway pathway)
            : base(mainWindowViewModel, UpdateParentBindingProperties, pathway)
        {
            // The services must be assigned before the scan and AssignDefaultParameters, because
            // both read the store.
            _customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
            _scenarioService = new CsbScenarioService();
            _csbFacilityDetailService = new CsbFacilityDetailService();

            // The list is built locally and assigned once, so that the setter's notifications fire
            // a single time.
            ObservableCollection<ExposureGroupItem> exposureGroups = new ObservableCollection<ExposureGroupItem>();

            // Example: stored names at indexes 0 and 1 and nothing at 2 give two items. With a
            // name at 2 but none at 1, only index 0 would be loaded.
            for (int i = 0; !string.IsNullOrEmpty(_customSettingsService.GetCustomSetting<string>("CsbUsageParameters.ExposureGroup.Name", i)); i++)
            {
                exposureGroups.Add(new ExposureGroupItem() { Name = _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.ExposureGroup.Name", i) });
            }

            // Assigning through the setter raises both the list notification and the
            // CanAddExposureGroup notification.
            ExposureGroups = exposureGroups;

            // Defaults are computed at construction so that a later ResetTab has values to read.
            AssignDefaultParameters();
        }

        /// <summary>
        /// Reacts to the "ResetUsageParametersTab" message by recomputing defaults and resetting,
        /// but only when a scenario id above 0 is stored. AssignDefaultParameters must come first
        /// because ResetTab reads only stored defaults; in the other order the tab would reset to
        /// defaults computed for an earlier scenario.
        /// </summary>
        public override void ChangeProperty(string propertyName)
        {
            base.ChangeProperty(propertyName);

            // In is a helper from Core used here as a membership test against a one-element list.
            if (propertyName.In(new[]
            {
                "ResetUsageParametersTab",
            }))
            {
                // Read as a plain int here, unlike the nullable read in AssignDefaultParameters;
                // only values above 0 start the reset.
                if (_customSettingsService.GetCustomSetting<int>("CsbScenario.ScenarioId") > 0)
                {
                    AssignDefaultParameters();
                    ResetTab();
                }
            }
        }

        /// <summary>
        /// Holds display items for the groups in the same order as the stored indexes. The commands
        /// below change it in place and then assign it to itself to raise notifications.
        /// </summary>
        private ObservableCollection<ExposureGroupItem> _exposureGroups;
        public ObservableCollection<ExposureGroupItem> ExposureGroups
        {
            get => _exposureGroups;
            set
            {
                _exposureGroups = value;
                NotifyTabPropertiesChanged(nameof(ExposureGroups));
                NotifyTabPropertiesChanged(nameof(CanAddExposureGroup));
            }
        }

        /// <summary>
        /// True with 0 or 1 groups and false at 2. The add command's can-execute always returns
        /// true, so this property is the only place the limit of two is expressed.
        /// </summary>
        public bool CanAddExposureGroup => ExposureGroups.Count < 2;

        /// <summary>
        /// IsTimeInBuildingStandardDistribution and IsTimeInBuildingCustomValue are opposite views
        /// of one stored flag, IsTimeInBuildingConstantValue, so they always read opposite values.
        /// Switching to standard distribution clears TimeInBuilding, because a typed value applies
        /// only to the custom choice.
        /// </summary>
        public bool IsTimeInBuildingStandardDistribution
        {
            get => !_customSettingsService.GetCustomSetting<bool>("CsbUsageParameters.IsTimeInBuildingConstantValue");
            set
            {
                if (value != IsTimeInBuildingStandardDistribution)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.IsTimeInBuildingConstantValue", !value);
                    if (value)
                    {
                        // Delete time in building.
                        TimeInBuilding = null;
                    }

                    // All four related names are raised because they share the one flag and
                    // TimeInBuilding may just have been cleared.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        nameof(IsTimeInBuildingStandardDistribution),
                        nameof(IsTimeInBuildingCustomValue),
                        nameof(TimeInBuildingType),
                        nameof(TimeInBuilding)
                    });
                }
            }
        }
        /// <summary>
        /// The inverse of IsTimeInBuildingStandardDistribution over the same stored flag. Turning
        /// the custom choice off clears TimeInBuilding.
        /// </summary>
        public bool IsTimeInBuildingCustomValue
        {
            get => _customSettingsService.GetCustomSetting<bool>("CsbUsageParameters.IsTimeInBuildingConstantValue");
            set
            {
                if (value != IsTimeInBuildingCustomValue)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.IsTimeInBuildingConstantValue", value);
                    if (!value)
                    {
                        // Delete time in building.
                        TimeInBuilding = null;
                    }

                    NotifyTabPropertiesChanged(new string[]
                    {
                        nameof(IsTimeInBuildingStandardDistribution),
                        nameof(IsTimeInBuildingCustomValue),
                        nameof(TimeInBuildingType),
                        nameof(TimeInBuilding)
                    });
                }
            }
        }

        /// <summary>
        /// The same flag as text, for a selector bound to the two labels. Any non-empty value other
        /// than "Custom value" means standard distribution, and null or empty is ignored. Unlike
        /// the two bool setters, this setter leaves TimeInBuilding as stored.
        /// </summary>
        public string TimeInBuildingType
        {
            get => _customSettingsService.GetCustomSetting<bool>("CsbUsageParameters.IsTimeInBuildingConstantValue") ? "Custom value" : "Standard distribution";
            set
            {
                if (value != TimeInBuildingType && !string.IsNullOrEmpty(value))
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.IsTimeInBuildingConstantValue", value == "Custom value");
                    NotifyTabPropertiesChanged(new string[]
                    {
                        nameof(IsTimeInBuildingStandardDistribution),
                        nameof(IsTimeInBuildingCustomValue),
                        nameof(TimeInBuildingType),
                        nameof(TimeInBuilding)
                    });
                }
            }
        }

        /// <summary>
        /// Kept as raw text so that invalid input can be stored and reported.
        /// ValidationErrorMessage checks it only while the custom choice is on and then requires a
        /// number above 0 and below 24.
        /// </summary>
        public string TimeInBuilding
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.TimeInBuilding");
            set
            {
                if (value != TimeInBuilding)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.TimeInBuilding", value);
                    NotifyTabPropertiesChanged(new string[] { nameof(TimeInBuilding) });
                }
            }
        }

        /// <summary>
        /// Raw text. Validation warns when it is empty and reports an error unless it is a number
        /// above 0.
        /// </summary>
        public string AverageBathroomVisitsPerPerson
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.AverageBathroomVisitsPerPerson");
            set
            {
                if (value != AverageBathroomVisitsPerPerson)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.AverageBathroomVisitsPerPerson", value);
                    NotifyTabPropertiesChanged(new string[] { nameof(AverageBathroomVisitsPerPerson) });
                }
            }
        }

        /// <summary>
        /// Reads as null whenever HasCommunalShower is false, whatever is stored, so validation and
        /// IsTabComplete ignore it for bathroom-only facilities. The setter compares against that
        /// null, so assigning null there does nothing.
        /// </summary>
        public string PercentOfPeopleTakingShowers
        {
            get => HasCommunalShower ? _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PercentOfPeopleTakingShowers") : null;
            set
            {
                if (value != PercentOfPeopleTakingShowers)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PercentOfPeopleTakingShowers", value);
                    NotifyTabPropertiesChanged(new string[] { nameof(PercentOfPeopleTakingShowers) });
                }
            }
        }

        /// <summary>
        /// IsOpenAllDay and IsClosedPartOfTheDay share the nullable IsClosedPartOfTheDay setting:
        /// false means open all day, true means closed part of the day, and unset makes both read
        /// false. Each setter acts only on true, as a radio button does, so assigning false never
        /// changes anything.
        /// </summary>
        public bool IsOpenAllDay
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.IsClosedPartOfTheDay") == false;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.IsClosedPartOfTheDay", (bool?)false);
                    // Clears the open and closed times now that they no longer apply.
                    UpdateTimesProperties();
                }
            }
        }

        /// <summary>
        /// The other half of the radio pair over the same setting.
        /// </summary>
        public bool IsClosedPartOfTheDay
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.IsClosedPartOfTheDay") == true;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.IsClosedPartOfTheDay", (bool?)true);
                    // Refills open and closed times from the facility record if they are fully
                    // empty.
                    UpdateTimesProperties();
                }
            }
        }

        /// <summary>
        /// Hour and minute fields are free text, checked later with IsValidHours and
        /// IsValidMinutes. Every change goes through UpdateTimesProperties so that dependent fields
        /// and notifications stay in step.
        /// </summary>
        public string OpenTimeHours
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.OpenTime.Hours");
            set
            {
                if (this.OpenTimeHours != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.OpenTime.Hours", value);
                    UpdateTimesProperties();
                }
            }
        }

        public string OpenTimeMinutes
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.OpenTime.Minutes");
            set
            {
                if (this.OpenTimeMinutes != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.OpenTime.Minutes", value);
                    UpdateTimesProperties();
                }
            }
        }

        /// <summary>
        /// Maps "AM" to true, "PM" to false and any other value, null included, to unset in the
        /// OpenTime.Am setting, and reads back "AM", "PM" or null. Unlike most setters, it writes
        /// and refreshes without comparing first.
        /// </summary>
        public string OpenTimeAm
        {
            get => IsOpenTimeAm ? "AM" : (IsOpenTimePm ? "PM" : null);
            set
            {
                // The nested conditional needs the bool? cast so that null can be one of the
                // results.
                _customSettingsService.SetCustomSetting("CsbUsageParameters.OpenTime.Am", value == "AM" ? true : (value == "PM" ? (bool?)false : null));
                UpdateTimesProperties();
            }
        }

        /// <summary>
        /// IsOpenTimeAm and IsOpenTimePm read the same nullable setting, so both are false while it
        /// is unset. Setting IsOpenTimeAm to false stores false, which switches the time to PM
        /// instead of clearing it.
        /// </summary>
        public bool IsOpenTimeAm
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.OpenTime.Am") == true;
            set
            {
                if (this.IsOpenTimeAm != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.OpenTime.Am", (bool?)value);
                    UpdateTimesProperties();
                }
            }
        }

        /// <summary>
        /// Setting IsOpenTimePm to true stores false, meaning PM, and setting it to false stores
        /// true, meaning AM.
        /// </summary>
        public bool IsOpenTimePm
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.OpenTime.Am") == false;
            set
            {
                if (this.IsOpenTimePm != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.OpenTime.Am", (bool?)!value);
                    UpdateTimesProperties();
                }
            }
        }

        /// <summary>
        /// Closed time mirrors open time under the ClosedTime keys, with the same text fields,
        /// AM/PM mapping and refresh.
        /// </summary>
        public string ClosedTimeHours
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.ClosedTime.Hours");
            set
            {
                if (this.ClosedTimeHours != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.ClosedTime.Hours", value);
                    UpdateTimesProperties();
                }
            }
        }

        public string ClosedTimeMinutes
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.ClosedTime.Minutes");
            set
            {
                if (this.ClosedTimeMinutes != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.ClosedTime.Minutes", value);
                    UpdateTimesProperties();
                }
            }
        }

        /// <summary>
        /// Same "AM"/"PM"/null mapping as OpenTimeAm, on the ClosedTime.Am setting.
        /// </summary>
        public string ClosedTimeAm
        {
            get => IsClosedTimeAm ? "AM" : (IsClosedTimePm ? "PM" : null);
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.ClosedTime.Am", value == "AM" ? true : (value == "PM" ? (bool?)false : null));
                UpdateTimesProperties();
            }
        }

        public bool IsClosedTimeAm
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.ClosedTime.Am") == true;
            set
            {
                if (this.IsClosedTimeAm != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.ClosedTime.Am", (bool?)value);
                    UpdateTimesProperties();
                }
            }
        }

        public bool IsClosedTimePm
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.ClosedTime.Am") == false;
            set
            {
                if (this.IsClosedTimePm != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.ClosedTime.Am", (bool?)!value);
                    UpdateTimesProperties();
                }
            }
        }

        /// <summary>
        /// Usage-mode radio pair over the nullable IsUsagePatternPeakHours setting: false means
        /// constant, true means peak hours, and unset reads as neither. Choosing constant makes
        /// UpdateTimesProperties clear every peak slot.
        /// </summary>
        public bool IsUsagePatternConstant
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.IsUsagePatternPeakHours") == false;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.IsUsagePatternPeakHours", (bool?)false);
                    UpdateTimesProperties();
                }
            }
        }

        /// <summary>
        /// Choosing peak hours keeps slot 0. UpdateTimesProperties then clears the later slots
        /// unless the earlier periods are filled out.
        /// </summary>
        public bool IsUsagePatternPeakHours
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.IsUsagePatternPeakHours") == true;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.IsUsagePatternPeakHours", (bool?)true);
                    UpdateTimesProperties();
                }
            }
        }

        /// <summary>
        /// Peak periods 1 to 3 use indexes 0 to 2 of the PeakPeriodStartTimes and
        /// PeakPeriodEndTimes settings, each holding hours, minutes and an Am flag.
        /// </summary>
        public string PeakStartTime1Hours
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodStartTimes.Hours", 0);
            set
            {
                if (this.PeakStartTime1Hours != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Hours", value, 0);
                    UpdateTimesProperties();
                }
            }
        }

        public string PeakStartTime1Minutes
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodStartTimes.Minutes", 0);
            set
            {
                if (this.PeakStartTime1Minutes != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Minutes", value, 0);
                    UpdateTimesProperties();
                }
            }
        }

        /// <summary>
        /// Same AM/PM mapping as OpenTimeAm, at index 0.
        /// </summary>
        public string PeakStartTime1Am
        {
            get => IsPeakStartTime1Am ? "AM" : (IsPeakStartTime1Pm ? "PM" : null);
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Am", value == "AM" ? true : (value == "PM" ? (bool?)false : null), 0);
                UpdateTimesProperties();
            }
        }

        /// <summary>
        /// Unlike the open and closed flags, the peak AM/PM flag setters write and refresh even
        /// when the value is unchanged.
        /// </summary>
        public bool IsPeakStartTime1Am
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.PeakPeriodStartTimes.Am", 0) == true;
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Am", (bool?)value, 0);
                UpdateTimesProperties();
            }
        }

        public bool IsPeakStartTime1Pm
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.PeakPeriodStartTimes.Am", 0) == false;
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Am", (bool?)!value, 0);
                UpdateTimesProperties();
            }
        }

        public string PeakEndTime1Hours
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodEndTimes.Hours", 0);
            set
            {
                if (this.PeakEndTime1Hours != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Hours", value, 0);
                    UpdateTimesProperties();
                }
            }
        }

        public string PeakEndTime1Minutes
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodEndTimes.Minutes", 0);
            set
            {
                UpdateTimesProperties();
                if (this.PeakEndTime1Minutes != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Minutes", value, 0);
                    UpdateTimesProperties();
                }
            }
        }

        public string PeakEndTime1Am
        {
            get => IsPeakEndTime1Am ? "AM" : (IsPeakEndTime1Pm ? "PM" : null);
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Am", value == "AM" ? true : (value == "PM" ? (bool?)false : null), 0);
                UpdateTimesProperties();
            }
        }

        public bool IsPeakEndTime1Am
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.PeakPeriodEndTimes.Am", 0) == true;
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Am", (bool?)value, 0);
                UpdateTimesProperties();
            }
        }

        public bool IsPeakEndTime1Pm
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.PeakPeriodEndTimes.Am", 0) == false;
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Am", (bool?)!value, 0);
                UpdateTimesProperties();
            }
        }

        /// <summary>
        /// Period 2 lives at index 1. UpdateTimesProperties clears index 1 while period 1 is not
        /// filled out, so a value typed here is erased at once until all six period 1 fields are
        /// non-empty.
        /// </summary>
        public string PeakStartTime2Hours
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodStartTimes.Hours", 1);
            set
            {
                if (this.PeakStartTime2Hours != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Hours", value, 1);
                    UpdateTimesProperties();
                }
            }
        }

        public string PeakStartTime2Minutes
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodStartTimes.Minutes", 1);
            set
            {
                if (this.PeakStartTime2Minutes != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Minutes", value, 1);
                    UpdateTimesProperties();
                }
            }
        }


        public string PeakStartTime2Am
        {
            get => IsPeakStartTime2Am ? "AM" : (IsPeakStartTime2Pm ? "PM" : null);
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Am", value == "AM" ? true : (value == "PM" ? (bool?)false : null), 1);
                UpdateTimesProperties();
            }
        }

        public bool IsPeakStartTime2Am
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.PeakPeriodStartTimes.Am", 1) == true;
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Am", (bool?)value, 1);
                UpdateTimesProperties();
            }
        }

        public bool IsPeakStartTime2Pm
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.PeakPeriodStartTimes.Am", 1) == false;
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Am", (bool?)!value, 1);
                UpdateTimesProperties();
            }
        }

        public string PeakEndTime2Hours
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodEndTimes.Hours", 1);
            set
            {
                if (this.PeakEndTime2Hours != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Hours", value, 1);
                    UpdateTimesProperties();
                }
            }
        }

        public string PeakEndTime2Minutes
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodEndTimes.Minutes", 1);
            set
            {
                if (this.PeakEndTime2Minutes != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Minutes", value, 1);
                    UpdateTimesProperties();
                }
            }
        }


        public string PeakEndTime2Am
        {
            get => IsPeakEndTime2Am ? "AM" : (IsPeakEndTime2Pm ? "PM" : null);
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Am", value == "AM" ? true : (value == "PM" ? (bool?)false : null), 1);
                UpdateTimesProperties();
            }
        }

        public bool IsPeakEndTime2Am
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.PeakPeriodEndTimes.Am", 1) == true;
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Am", (bool?)value, 1);
                UpdateTimesProperties();
            }
        }

        public bool IsPeakEndTime2Pm
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.PeakPeriodEndTimes.Am", 1) == false;
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Am", (bool?)!value, 1);
                UpdateTimesProperties();
            }
        }

        /// <summary>
        /// Period 3 lives at index 2 and is cleared whenever period 1 or period 2 is not filled
        /// out.
        /// </summary>
        public string PeakStartTime3Hours
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodStartTimes.Hours", 2);
            set
            {
                if (this.PeakStartTime3Hours != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Hours", value, 2);
                    UpdateTimesProperties();
                }
            }
        }

        public string PeakStartTime3Minutes
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodStartTimes.Minutes", 2);
            set
            {
                if (this.PeakStartTime3Minutes != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Minutes", value, 2);
                    UpdateTimesProperties();
                }
            }
        }


        public string PeakStartTime3Am
        {
            get => IsPeakStartTime3Am ? "AM" : (IsPeakStartTime3Pm ? "PM" : null);
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Am", value == "AM" ? true : (value == "PM" ? (bool?)false : null), 2);
                UpdateTimesProperties();
            }
        }

        public bool IsPeakStartTime3Am
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.PeakPeriodStartTimes.Am", 2) == true;
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Am", (bool?)value, 2);
                UpdateTimesProperties();
            }
        }

        public bool IsPeakStartTime3Pm
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.PeakPeriodStartTimes.Am", 2) == false;
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Am", (bool?)!value, 2);
                UpdateTimesProperties();
            }
        }

        public string PeakEndTime3Hours
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodEndTimes.Hours", 2);
            set
            {
                if (this.PeakEndTime3Hours != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Hours", value, 2);
                    UpdateTimesProperties();
                }
            }
        }

        public string PeakEndTime3Minutes
        {
            get => _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.PeakPeriodEndTimes.Minutes", 2);
            set
            {
                if (this.PeakEndTime3Minutes != value)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Minutes", value, 2);
                    UpdateTimesProperties();
                }
            }
        }


        public string PeakEndTime3Am
        {
            get => IsPeakEndTime3Am ? "AM" : (IsPeakEndTime3Pm ? "PM" : null);
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Am", value == "AM" ? true : (value == "PM" ? (bool?)false : null), 2);
                UpdateTimesProperties();
            }
        }

        public bool IsPeakEndTime3Am
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.PeakPeriodEndTimes.Am", 2) == true;
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Am", (bool?)value, 2);
                UpdateTimesProperties();
            }
        }

        public bool IsPeakEndTime3Pm
        {
            get => _customSettingsService.GetCustomSetting<bool?>("CsbUsageParameters.PeakPeriodEndTimes.Am", 2) == false;
            set
            {
                _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Am", (bool?)!value, 2);
                UpdateTimesProperties();
            }
        }

        /// <summary>
        /// True only in peak-hours mode with all six period 1 fields non-empty; it checks that
        /// values are present, not that they are valid. UpdateTimesProperties uses it to decide
        /// whether later periods may keep their values.
        /// </summary>
        public bool IsPeak1StartTimeFilledOut => IsUsagePatternPeakHours &&
            !string.IsNullOrEmpty(PeakStartTime1Hours) && !string.IsNullOrEmpty(PeakStartTime1Minutes) && !string.IsNullOrEmpty(PeakStartTime1Am) &&
            !string.IsNullOrEmpty(PeakEndTime1Hours) && !string.IsNullOrEmpty(PeakEndTime1Minutes) && !string.IsNullOrEmpty(PeakEndTime1Am);

        /// <summary>
        /// The same test for period 2. No such property exists for period 3, because no period
        /// follows it.
        /// </summary>
        public bool IsPeak2StartTimeFilledOut => IsUsagePatternPeakHours &&
                    !string.IsNullOrEmpty(PeakStartTime2Hours) && !string.IsNullOrEmpty(PeakStartTime2Minutes) && !string.IsNullOrEmpty(PeakStartTime2Am) &&
            !string.IsNullOrEmpty(PeakEndTime2Hours) && !string.IsNullOrEmpty(PeakEndTime2Minutes) && !string.IsNullOrEmpty(PeakEndTime2Am);

        /// <summary>
        /// Stores 3 as the last navigated tab index, then raises the inherited
        /// LastNavigatedTabIndex property.
        /// </summary>
        public void ResetLastNavigatedTabIndexToCurrentTabIndex()
        {
            _customSettingsService.SetCustomSetting("LastNavigatedTabIndex", 3);
            NotifyTabPropertiesChanged("LastNavigatedTabIndex");
        }

        /// <summary>
        /// True unless IsFacilityTypeBathroomOnly reads true. It controls the shower percentage in
        /// the defaults, in the getter, in IsTabComplete and in validation.
        /// </summary>
        public bool HasCommunalShower => _customSettingsService.GetCustomSetting<bool>("CsbSimulation.IsFacilityTypeBathroomOnly") == false;

        #region Commands

        /// <summary>
        /// Each command is created on first access and cached in its field. This one opens the
        /// standard exposure groups dialog for viewing only, and its close callback ignores the
        /// result.
        /// </summary>
        private RelayCommand _viewScenarioParametersCommand;
        public ICommand ViewScenarioParametersCommand
        {
            get
            {
                if (_viewScenarioParametersCommand == null)
                    _viewScenarioParametersCommand = new RelayCommand(param =>
                    {
                        StandardExposureGroupsDialogViewModel standardExposureGroupsDialogViewModel = new StandardExposureGroupsDialogViewModel();
                        // The dialog view model receives the dialog handle before Show is called.
                        IModalDialog dialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new StandardExposureGroupsDialog(standardExposureGroupsDialogViewModel), cancel =>
                        {
                        });
                        standardExposureGroupsDialogViewModel.ModalDialog = dialog;
                        dialog.Show(true);
                    }, param => true);
                return _viewScenarioParametersCommand;
            }
        }

        /// <summary>
        /// Same pattern for the example usage-pattern dialog, again with a close callback that does
        /// nothing.
        /// </summary>
        private RelayCommand _viewExampleUsagePatternsCommand;
        public ICommand ViewExampleUsagePatternsCommand
        {
            get
            {
                if (_viewExampleUsagePatternsCommand == null)
                    _viewExampleUsagePatternsCommand = new RelayCommand(param =>
                    {
                        ExampleUsagePatternsDialogViewModel exampleUsagePatternsDialogViewModel = new ExampleUsagePatternsDialogViewModel();
                        IModalDialog dialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new ExampleUsagePatternsDialog(exampleUsagePatternsDialogViewModel), cancel =>
                        {
                        });
                        exampleUsagePatternsDialogViewModel.ModalDialog = dialog;
                        dialog.Show(true);
                    }, param => true);
                return _viewExampleUsagePatternsCommand;
            }
        }

        /// <summary>
        /// Opens an empty exposure group dialog and, when confirmed, appends the group at index
        /// Count. The name is stored as typed and each numeric field is parsed with
        /// double.TryParse, storing null when the text does not parse. Settings are flushed to the
        /// database before the list changes, so the stored entries already exist at the position
        /// the new item takes.
        /// </summary>
        private RelayCommand _addExposureGroupCommand;
        public ICommand AddExposureGroupCommand
        {
            get
            {
                if (_addExposureGroupCommand == null)
                    _addExposureGroupCommand = new RelayCommand(param =>
                    {
                        ExposureGroupDialogViewModel exposureGroupDialogViewModel = new ExposureGroupDialogViewModel(null, null, null, null, null, null);
                        IModalDialog dialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new ExposureGroupDialog(exposureGroupDialogViewModel), cancel =>
                        {
                            if (!cancel)
                            {
                                // Example: with one group at index 0 the new one goes to index 1,
                                // which keeps the indexes packed for the constructor's scan.
                                int index = ExposureGroups.Count;

                                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.Name", exposureGroupDialogViewModel.ExposureGroup, index);
                                // double.TryParse uses the current culture, so whether "1,5"
                                // parses depends on the machine's locale. A blank field stores
                                // null.
                                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.TotalBodySurfaceArea",
                                    double.TryParse(exposureGroupDialogViewModel.TotalBodySurfaceArea, out double doubleResult) ? doubleResult : (double?)null, index);
                                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.HandSurfaceArea",
                                    double.TryParse(exposureGroupDialogViewModel.HandSurfaceArea, out doubleResult) ? doubleResult : (double?)null, index);
                                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.BodyWeight",
                                    double.TryParse(exposureGroupDialogViewModel.BodyWeight, out doubleResult) ? doubleResult : (double?)null, index);
                                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.DailyBreathingRate",
                                    double.TryParse(exposureGroupDialogViewModel.DailyBreathingRate, out doubleResult) ? doubleResult : (double?)null, index);
                                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.ShowerBathroomBreathingRate",
                                    double.TryParse(exposureGroupDialogViewModel.ShowerBathroomBreathingRate, out doubleResult) ? doubleResult : (double?)null, index);
                                _customSettingsService.FlushSettingsToDatabase();

                                // Only the name goes into the list item; the numbers stay in the
                                // store under the same index.
                                ExposureGroups.Add(new ExposureGroupItem()
                                {
                                    Name = exposureGroupDialogViewModel.ExposureGroup
                                });
                                // Add raises a collection change, but only the self-assignment
                                // raises CanAddExposureGroup.
                                ExposureGroups = ExposureGroups;
                            }
                        });
                        exposureGroupDialogViewModel.ModalDialog = dialog;
                        dialog.Show(true);
                    }, param => true);
                return _addExposureGroupCommand;
            }
        }

        /// <summary>
        /// Loads the clicked group's stored values into the dialog by its list position and, when
        /// confirmed, overwrites the same index. Stored doubles are shown through ToString and
        /// parsed again on save, so a field left untouched is saved with the value it showed.
        /// </summary>
        private RelayCommand _editExposureGroupCommand;
        public ICommand EditExposureGroupCommand
        {
            get
            {
                if (_editExposureGroupCommand == null)
                    _editExposureGroupCommand = new RelayCommand(param =>
                    {
                        // The list position is used as the settings index. Add, delete and reset
                        // keep list and store in the same order, which makes the two match.
                        int index = ExposureGroups.IndexOf(param as ExposureGroupItem);
                        // The name is read from the store, not from the list item, so the dialog
                        // shows the stored text.
                        string name = _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.ExposureGroup.Name", index);
                        ExposureGroupDialogViewModel exposureGroupDialogViewModel = new ExposureGroupDialogViewModel(
                            name,
                            _customSettingsService.GetCustomSetting<double?>("CsbUsageParameters.ExposureGroup.TotalBodySurfaceArea", index)?.ToString(),
                            _customSettingsService.GetCustomSetting<double?>("CsbUsageParameters.ExposureGroup.HandSurfaceArea", index)?.ToString(),
                            _customSettingsService.GetCustomSetting<double?>("CsbUsageParameters.ExposureGroup.BodyWeight", index)?.ToString(),
                            _customSettingsService.GetCustomSetting<double?>("CsbUsageParameters.ExposureGroup.DailyBreathingRate", index)?.ToString(),
                            _customSettingsService.GetCustomSetting<double?>("CsbUsageParameters.ExposureGroup.ShowerBathroomBreathingRate", index)?.ToString());

                        // The callback captures index and the dialog view model, so the save goes
                        // to the slot that was opened.
                        IModalDialog dialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new ExposureGroupDialog(exposureGroupDialogViewModel), cancel =>
                        {
                            if (!cancel)
                            {
                                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.Name", exposureGroupDialogViewModel.ExposureGroup, index);
                                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.TotalBodySurfaceArea"
                                        , double.TryParse(exposureGroupDialogViewModel.TotalBodySurfaceArea, out double doubleResult) ? doubleResult : (double?)null, index);
                                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.HandSurfaceArea",
                                    double.TryParse(exposureGroupDialogViewModel.HandSurfaceArea, out doubleResult) ? doubleResult : (double?)null, index);
                                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.BodyWeight",
                                    double.TryParse(exposureGroupDialogViewModel.BodyWeight, out doubleResult) ? doubleResult : (double?)null, index);
                                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.DailyBreathingRate",
                                    double.TryParse(exposureGroupDialogViewModel.DailyBreathingRate, out doubleResult) ? doubleResult : (double?)null, index);
                                _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.ShowerBathroomBreathingRate",
                                    double.TryParse(exposureGroupDialogViewModel.ShowerBathroomBreathingRate, out doubleResult) ? doubleResult : (double?)null, index);
                                // Flushed before the list is updated, as in the add command.
                                _customSettingsService.FlushSettingsToDatabase();

                                // ExposureGroupItem raises no change notification, so the item is
                                // replaced instead of renamed; the remove and insert make the
                                // collection raise a change the view sees.
                                ExposureGroups.RemoveAt(index);
                                ExposureGroups.Insert(index, new ExposureGroupItem()
                                {
                                    Name = exposureGroupDialogViewModel.ExposureGroup
                                });
                                ExposureGroups = ExposureGroups;
                            }
                        });
                        exposureGroupDialogViewModel.ModalDialog = dialog;
                        dialog.Show(true);
                    }, param => true);
                return _editExposureGroupCommand;
            }
        }

        /// <summary>
        /// Deletes by copying each later group's six settings down one index, then nulling the slot
        /// at lastIndex, so stored groups stay packed from index 0. Example: with two groups,
        /// deleting index 0 gives lastIndex 1, copies index 1 to 0 and clears 1. Deleting index 1
        /// gives lastIndex 2, copies the empty index 2 onto 1 and clears 2.
        /// </summary>
        private RelayCommand _deleteExposureGroupCommand;
        public ICommand DeleteExposureGroupCommand
        {
            get
            {
                if (_deleteExposureGroupCommand == null)
                    _deleteExposureGroupCommand = new RelayCommand(param =>
                    {
                        // The clicked item's position is also its settings index.
                        int index = ExposureGroups.IndexOf(param as ExposureGroupItem);
                        // The larger of the last used index and the index after the deleted one,
                        // so the loop below runs at least once.
                        int lastIndex = Math.Max(ExposureGroups.Count - 1, index + 1);

                        // Copies upward in order, so each slot is read before it is overwritten.
                        for (int i = index + 1; i <= lastIndex; i++)
                        {
                            _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.Name", _customSettingsService.GetCustomSetting<string>("CsbUsageParameters.ExposureGroup.Name", i), i - 1);
                            _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.TotalBodySurfaceArea", _customSettingsService.GetCustomSetting<double?>("CsbUsageParameters.ExposureGroup.TotalBodySurfaceArea", i), i - 1);
                            _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.HandSurfaceArea", _customSettingsService.GetCustomSetting<double?>("CsbUsageParameters.ExposureGroup.HandSurfaceArea", i), i - 1);
                            _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.BodyWeight", _customSettingsService.GetCustomSetting<double?>("CsbUsageParameters.ExposureGroup.BodyWeight", i), i - 1);
                            _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.DailyBreathingRate", _customSettingsService.GetCustomSetting<double?>("CsbUsageParameters.ExposureGroup.DailyBreathingRate", i), i - 1);
                            _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.ShowerBathroomBreathingRate", _customSettingsService.GetCustomSetting<double?>("CsbUsageParameters.ExposureGroup.ShowerBathroomBreathingRate", i), i - 1);
                        }

                        // The top slot now holds a duplicate or nothing, and it is cleared so the
                        // constructor's scan ends there.
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.Name", (string)null, lastIndex);
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.TotalBodySurfaceArea", (double?)null, lastIndex);
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.HandSurfaceArea", (double?)null, lastIndex);
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.BodyWeight", (double?)null, lastIndex);
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.DailyBreathingRate", (double?)null, lastIndex);
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.ExposureGroup.ShowerBathroomBreathingRate", (double?)null, lastIndex);

                        // The list item is removed only after the settings have moved, and the
                        // self-assignment raises CanAddExposureGroup.
                        ExposureGroups.RemoveAt(index);
                        ExposureGroups = ExposureGroups;
                    }, param => true);
                return _deleteExposureGroupCommand;
            }
        }

        /// <summary>
        /// IDataErrorInfo indexer for bindings. It returns the stored message for the property, or
        /// null when nothing is stored. An entry without a message, such as the warnings built
        /// below, also gives null.
        /// </summary>
        public string this[string propertyName] => _validationMessages.ContainsKey(propertyName) ? _validationMessages[propertyName]?.Message : null;

        #endregion

        /// <summary>
        /// Returns the validation result for one property name, or null when it passes. The time
        /// checks form one else-if chain over all open, closed and peak fields, and the first
        /// failing check in that order decides. Its error is returned only when propertyName is the
        /// field that check names, so a later time field shows no error while an earlier one is
        /// invalid.
        /// </summary>
        public override ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName)
        {
            ValidationResultTypeAndMessage? validationResultTypeAndMessage = null;

            // Any time-related name enters the whole chain, because whether a field shows an error
            // depends on the other fields.
            if (propertyName == nameof(OpenTimeHours) ||
                propertyName == nameof(OpenTimeMinutes) ||
                propertyName == nameof(OpenTimeAm) ||
                propertyName == nameof(ClosedTimeHours) ||
                propertyName == nameof(ClosedTimeMinutes) ||
                propertyName == nameof(ClosedTimeAm) ||
                propertyName == nameof(IsOpenAllDay) ||
                propertyName == nameof(IsClosedPartOfTheDay) ||
                propertyName == nameof(IsUsagePatternConstant) ||
                propertyName == nameof(IsUsagePatternPeakHours) ||
                propertyName == nameof(PeakStartTime1Hours) ||
                propertyName == nameof(PeakStartTime1Minutes) ||
                propertyName == nameof(PeakStartTime1Am) ||
                propertyName == nameof(PeakEndTime1Hours) ||
                propertyName == nameof(PeakEndTime1Minutes) ||
                propertyName == nameof(PeakEndTime1Am) ||
                propertyName == nameof(PeakStartTime2Hours) ||
                propertyName == nameof(PeakStartTime2Minutes) ||
                propertyName == nameof(PeakStartTime2Am) ||
                propertyName == nameof(PeakEndTime2Hours) ||
                propertyName == nameof(PeakEndTime2Minutes) ||
                propertyName == nameof(PeakEndTime2Am) ||
                propertyName == nameof(PeakStartTime3Hours) ||
                propertyName == nameof(PeakStartTime3Minutes) ||
                propertyName == nameof(PeakStartTime3Am) ||
                propertyName == nameof(PeakEndTime3Hours) ||
                propertyName == nameof(PeakEndTime3Minutes) ||
                propertyName == nameof(PeakEndTime3Am))
            {
                // One shared instance is returned for every plain format error.
                ValidationResultTypeAndMessage generalValidationMessageTimesAre = new ValidationResultTypeAndMessage()
                {
                    ValidationResultType = ValidationResultType.Error,
                    Message = "Please enter a valid time."
                };

                #region Validate Times

                // Validate Times
                // Validate Open Time and Closed Time
                if (!OpenTimeHours.IsValidHours() && !IsOpenAllDay)
                {
                    // Open hours, open minutes, closed hours, closed minutes, open AM/PM and
                    // closed AM/PM are checked in that order, and all are skipped when open all
                    // day. Example: if open hours fail IsValidHours and closed minutes fail
                    // IsValidMinutes, only OpenTimeHours gets an error until its hours pass.
                    if (propertyName == nameof(OpenTimeHours))
                    {
                        validationResultTypeAndMessage = generalValidationMessageTimesAre;
                    }
                }
                else if (!OpenTimeMinutes.IsValidMinutes() && !IsOpenAllDay)
                {
                    if (propertyName == nameof(OpenTimeMinutes))
                    {
                        validationResultTypeAndMessage = generalValidationMessageTimesAre;
                    }
                }
                else if (!ClosedTimeHours.IsValidHours() && !IsOpenAllDay)
                {
                    if (propertyName == nameof(ClosedTimeHours))
                    {
                        validationResultTypeAndMessage = generalValidationMessageTimesAre;
                    }
                }
                else if (!ClosedTimeMinutes.IsValidMinutes() && !IsOpenAllDay)
                {
                    if (propertyName == nameof(ClosedTimeMinutes))
                    {
                        validationResultTypeAndMessage = generalValidationMessageTimesAre;
                    }
                }
                else if (!IsOpenTimeAm && !IsOpenTimePm && !IsOpenAllDay)
                {
                    if (propertyName == nameof(OpenTimeAm))
                    {
                        validationResultTypeAndMessage = generalValidationMessageTimesAre;
                    }
                }
                else if (!IsClosedTimeAm && !IsClosedTimePm && !IsOpenAllDay)
                {
                    if (propertyName == nameof(ClosedTimeAm))
                    {
                        validationResultTypeAndMessage = generalValidationMessageTimesAre;
                    }
                } // Closed time must be after open time.
                else if (!IsOpenAllDay && Functions.AreTimesChronological(OpenTimeHours, OpenTimeMinutes, OpenTimeAm,
                        ClosedTimeHours, ClosedTimeMinutes, ClosedTimeAm, false) == false &&
                         (CalculationHelpers.ConvertTimeStringToMinutes(OpenTimeHours,
                              OpenTimeMinutes, IsOpenTimeAm) != 0 ||
                          CalculationHelpers.ConvertTimeStringToMinutes(ClosedTimeHours,
                              ClosedTimeMinutes, IsClosedTimeAm) != 0))
                {
                    // Reached only when all open and closed parts are well formed. The order check
                    // is skipped when both times convert to 0 minutes, and its error appears only
                    // on ClosedTimeHours.
                    if (propertyName == nameof(ClosedTimeHours))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Error,
                            Message = "Closed time must be after open time."
                        };
                    }
                }
                // Validate Peak Times
                // Start with validating if all the times are valid.
                else if (IsUsagePatternPeakHours)
                {
                    // A peak counts as given when its start hours or start minutes are non-empty;
                    // end fields or AM/PM alone do not count. Each given peak's six fields are
                    // then format-checked, period 1 before period 2 before period 3.
                    bool isPeak1TimeGiven = !string.IsNullOrEmpty(PeakStartTime1Hours) ||
                        !string.IsNullOrEmpty(PeakStartTime1Minutes);
                    bool isPeak2TimeGiven = !string.IsNullOrEmpty(PeakStartTime2Hours) ||
                        !string.IsNullOrEmpty(PeakStartTime2Minutes);
                    bool isPeak3TimeGiven = !string.IsNullOrEmpty(PeakStartTime3Hours) ||
                        !string.IsNullOrEmpty(PeakStartTime3Minutes);

                    // Format errors land on the exact failing field, as in the open and closed
                    // checks.
                    if (isPeak1TimeGiven && !PeakStartTime1Hours.IsValidHours())
                    {
                        if (propertyName == nameof(PeakStartTime1Hours))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak1TimeGiven && !PeakStartTime1Minutes.IsValidMinutes())
                    {
                        if (propertyName == nameof(PeakStartTime1Minutes))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak1TimeGiven && !IsPeakStartTime1Am && !IsPeakStartTime1Pm)
                    {
                        if (propertyName == nameof(PeakStartTime1Am))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak1TimeGiven && !PeakEndTime1Hours.IsValidHours())
                    {
                        if (propertyName == nameof(PeakEndTime1Hours))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak1TimeGiven && !PeakEndTime1Minutes.IsValidMinutes())
                    {
                        if (propertyName == nameof(PeakEndTime1Minutes))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak1TimeGiven && !IsPeakEndTime1Am && !IsPeakEndTime1Pm)
                    {
                        if (propertyName == nameof(PeakEndTime1Am))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak2TimeGiven && !PeakStartTime2Hours.IsValidHours())
                    {
                        if (propertyName == nameof(PeakStartTime2Hours))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak2TimeGiven && !PeakStartTime2Minutes.IsValidMinutes())
                    {
                        if (propertyName == nameof(PeakStartTime2Minutes))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak2TimeGiven && !IsPeakStartTime2Am && !IsPeakStartTime2Pm)
                    {
                        if (propertyName == nameof(PeakStartTime2Am))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak2TimeGiven && !PeakEndTime2Hours.IsValidHours())
                    {
                        if (propertyName == nameof(PeakEndTime2Hours))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak2TimeGiven && !PeakEndTime2Minutes.IsValidMinutes())
                    {
                        if (propertyName == nameof(PeakEndTime2Minutes))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak2TimeGiven && !IsPeakEndTime2Am && !IsPeakEndTime2Pm)
                    {
                        if (propertyName == nameof(PeakEndTime2Am))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak3TimeGiven && !PeakStartTime3Hours.IsValidHours())
                    {
                        if (propertyName == nameof(PeakStartTime3Hours))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak3TimeGiven && !PeakStartTime3Minutes.IsValidMinutes())
                    {
                        if (propertyName == nameof(PeakStartTime3Minutes))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak3TimeGiven && !IsPeakStartTime3Am && !IsPeakStartTime3Pm)
                    {
                        if (propertyName == nameof(PeakStartTime3Am))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak3TimeGiven && !PeakEndTime3Hours.IsValidHours())
                    {
                        if (propertyName == nameof(PeakEndTime3Hours))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak3TimeGiven && !PeakEndTime3Minutes.IsValidMinutes())
                    {
                        if (propertyName == nameof(PeakEndTime3Minutes))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    }
                    else if (isPeak3TimeGiven && !IsPeakEndTime3Am && !IsPeakEndTime3Pm)
                    {
                        if (propertyName == nameof(PeakEndTime3Am))
                        {
                            validationResultTypeAndMessage = generalValidationMessageTimesAre;
                        }
                    } // End time must be after start time
                    else  // All given peaks are filled out with valid values.
                    {
                        #region Validate Peaks Are chronological

                        // Peak Time 1
                        // Validate end time is after start time.
                        if (isPeak1TimeGiven &&
                            Functions.AreTimesChronological(PeakStartTime1Hours, PeakStartTime1Minutes,
                                PeakStartTime1Am, PeakEndTime1Hours, PeakEndTime1Minutes,
                                PeakEndTime1Am, false) == false)
                        {
                            // Once every given peak is well formed, the checks run in this order:
                            // each peak's end after its start; each start and end within operating
                            // hours unless open all day; each later peak after the earlier one;
                            // then no overlap between any pair. End-before-start errors land on
                            // that peak's end hours field.
                            if (propertyName == nameof(PeakEndTime1Hours))
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                                {
                                    ValidationResultType = ValidationResultType.Error,
                                    Message = "End time must be after start time."
                                };
                            }
                        } // Peak Time 2
                        else if (isPeak2TimeGiven &&
                                 Functions.AreTimesChronological(PeakStartTime2Hours, PeakStartTime2Minutes,
                                     PeakStartTime2Am, PeakEndTime2Hours, PeakEndTime2Minutes,
                                     PeakEndTime2Am, false) == false)
                        {

                            if (propertyName == nameof(PeakEndTime2Hours))
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                                {
                                    ValidationResultType = ValidationResultType.Error,
                                    Message = "End time must be after start time."
                                };
                            }
                        }
                        else if (isPeak3TimeGiven &&
                                 Functions.AreTimesChronological(PeakStartTime3Hours, PeakStartTime3Minutes,
                                     PeakStartTime3Am, PeakEndTime3Hours, PeakEndTime3Minutes,
                                     PeakEndTime3Am, false) == false)
                        {
                            if (propertyName == nameof(PeakEndTime3Hours))
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                                {
                                    ValidationResultType = ValidationResultType.Error,
                                    Message = "End time must be after start time."
                                };
                            }
                        } // Validate Peak Times are within Open Time and Closed Time chronologically.
                        else if (!IsOpenAllDay && isPeak1TimeGiven && Functions.IsTimeBetween(OpenTimeHours, OpenTimeMinutes, OpenTimeAm, PeakStartTime1Hours,
                                     PeakStartTime1Minutes, PeakStartTime1Am, ClosedTimeHours, ClosedTimeMinutes,
                                     ClosedTimeAm) == false)
                        {
                            // An operating-hours error goes on the hours field of the start or end
                            // time that falls outside the open and closed times.
                            if (propertyName == nameof(PeakStartTime1Hours))
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                                {
                                    ValidationResultType = ValidationResultType.Error,
                                    Message =
                                        "Peak hours times must be within the operating hours."
                                };
                            }
                        }
                        else if (!IsOpenAllDay && isPeak1TimeGiven && Functions.IsTimeBetween(OpenTimeHours, OpenTimeMinutes, OpenTimeAm, PeakEndTime1Hours,
                                     PeakEndTime1Minutes, PeakEndTime1Am, ClosedTimeHours, ClosedTimeMinutes,
                                     ClosedTimeAm) == false)
                        {
                            if (propertyName == nameof(PeakEndTime1Hours))
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                                {
                                    ValidationResultType = ValidationResultType.Error,
                                    Message =
                                        "Peak hours times must be within the operating hours."
                                };
                            }
                        }
                        else if (!IsOpenAllDay && isPeak2TimeGiven && Functions.IsTimeBetween(OpenTimeHours, OpenTimeMinutes, OpenTimeAm, PeakStartTime2Hours, PeakStartTime2Minutes,
                                     PeakStartTime2Am, ClosedTimeHours, ClosedTimeMinutes, ClosedTimeAm) == false)
                        {
                            if (propertyName == nameof(PeakStartTime2Hours))
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                                {
                                    ValidationResultType = ValidationResultType.Error,
                                    Message =
                                        "Peak hours times must be within the operating hours."
                                };
                            }
                        }
                        else if (!IsOpenAllDay && isPeak2TimeGiven && Functions.IsTimeBetween(OpenTimeHours, OpenTimeMinutes, OpenTimeAm, PeakEndTime2Hours, PeakEndTime2Minutes,
                                     PeakEndTime2Am, ClosedTimeHours, ClosedTimeMinutes, ClosedTimeAm) == false)
                        {
                            if (propertyName == nameof(PeakEndTime2Hours))
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                                {
                                    ValidationResultType = ValidationResultType.Error,
                                    Message =
                                        "Peak hours times must be within the operating hours."
                                };
                            }
                        }
                        else if (!IsOpenAllDay && isPeak3TimeGiven && Functions.IsTimeBetween(OpenTimeHours, OpenTimeMinutes, OpenTimeAm, PeakStartTime3Hours, PeakStartTime3Minutes,
                                     PeakStartTime3Am, ClosedTimeHours, ClosedTimeMinutes, ClosedTimeAm) == false)
                        {
                            if (propertyName == nameof(PeakStartTime3Hours))
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                                {
                                    ValidationResultType = ValidationResultType.Error,
                                    Message =
                                        "Peak hours times must be within the operating hours."
                                };
                            }
                        }
                        else if (!IsOpenAllDay && isPeak3TimeGiven && Functions.IsTimeBetween(OpenTimeHours, OpenTimeMinutes, OpenTimeAm, PeakEndTime3Hours, PeakEndTime3Minutes,
                                     PeakEndTime3Am, ClosedTimeHours, ClosedTimeMinutes, ClosedTimeAm) == false)
                        {
                            if (propertyName == nameof(PeakEndTime3Hours))
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                                {
                                    ValidationResultType = ValidationResultType.Error,
                                    Message =
                                        "Peak hours times must be within the operating hours."
                                };
                            }
                        } // Validate peak periods are in chronological order.
                        else if (isPeak1TimeGiven && isPeak2TimeGiven && Functions.AreTimesChronological(PeakEndTime1Hours, PeakEndTime1Minutes, PeakEndTime1Am, PeakStartTime2Hours,
                                 PeakStartTime2Minutes, PeakStartTime2Am, true) == false)
                        {
                            // Order errors between peaks go on the later peak's start hours field.
                            if (propertyName == nameof(PeakStartTime2Hours))
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                                {
                                    ValidationResultType = ValidationResultType.Error,
                                    Message =
                                        "Peak periods must be chronological."
                                };
                            }
                        }
                        else if (isPeak2TimeGiven && isPeak3TimeGiven && Functions.AreTimesChronological(PeakEndTime2Hours, PeakEndTime2Minutes, PeakEndTime2Am, PeakStartTime3Hours,
                                 PeakStartTime3Minutes, PeakStartTime3Am, true) == false)
                        {
                            if (propertyName == nameof(PeakStartTime3Hours))
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                                {
                                    ValidationResultType = ValidationResultType.Error,
                                    Message =
                                        "Peak periods must be chronological."
                                };
                            }
                        }
                        else if (isPeak1TimeGiven && isPeak3TimeGiven && Functions.AreTimesChronological(PeakEndTime1Hours, PeakEndTime1Minutes, PeakEndTime1Am, PeakStartTime3Hours,
                                 PeakStartTime3Minutes, PeakStartTime3Am, true) == false)
                        {
                            // Period 1 against period 3 has its own order check, reported on
                            // period 3's start hours field.
                            if (propertyName == nameof(PeakStartTime3Hours))
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                                {
                                    ValidationResultType = ValidationResultType.Error,
                                    Message =
                                        "Peak periods must be chronological."
                                };
                            }
                        }
                        else if (isPeak1TimeGiven && isPeak2TimeGiven && Functions.DoTimesOverlap(PeakStartTime1Hours, PeakStartTime1Minutes, PeakStartTime1Am, PeakEndTime1Hours,
                                 PeakEndTime1Minutes, PeakEndTime1Am, PeakStartTime2Hours,
                                 PeakStartTime2Minutes, PeakStartTime2Am, PeakEndTime2Hours, PeakEndTime2Minutes,
                                 PeakEndTime2Am) == true)
                        {
                            // Overlap checks come last and also report on the later period's start
                            // hours field.
                            if (propertyName == nameof(PeakStartTime2Hours))
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                                {
                                    ValidationResultType = ValidationResultType.Error,
                                    Message =
                                        "Peak times cannot overlap with other peak times."
                                };
                            }
                        }
                        else if (isPeak1TimeGiven && isPeak3TimeGiven && Functions.DoTimesOverlap(PeakStartTime1Hours, PeakStartTime1Minutes, PeakStartTime1Am, PeakEndTime1Hours,
                                 PeakEndTime1Minutes, PeakEndTime1Am, PeakStartTime3Hours,
                                 PeakStartTime3Minutes, PeakStartTime3Am, PeakEndTime3Hours, PeakEndTime3Minutes,
                                 PeakEndTime3Am) == true)
                        {
                            if (propertyName == nameof(PeakStartTime3Hours))
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                                {
                                    ValidationResultType = ValidationResultType.Error,
                                    Message =
                                        "Peak times cannot overlap with other peak times."
                                };
                            }
                        }
                        else if (isPeak2TimeGiven && isPeak3TimeGiven && Functions.DoTimesOverlap(PeakStartTime2Hours, PeakStartTime2Minutes, PeakStartTime2Am, PeakEndTime2Hours,
                                 PeakEndTime2Minutes, PeakEndTime2Am, PeakStartTime3Hours,
                                 PeakStartTime3Minutes, PeakStartTime3Am, PeakEndTime3Hours, PeakEndTime3Minutes,
                                 PeakEndTime3Am) == true)
                        {
                            if (propertyName == nameof(PeakStartTime3Hours))
                            {
                                validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                                {
                                    ValidationResultType = ValidationResultType.Error,
                                    Message =
                                        "Peak times cannot overlap with other peak times."
                                };
                            }
                        }
                        #endregion
                    }
                }
                #endregion
            }

            // Non-time fields are checked separately. The time chain above never sets a result for
            // these names, so nothing is overwritten.
            if (propertyName == nameof(TimeInBuilding))
            {
                // Only a custom value is checked. Empty gives a Warning with no message instead of
                // an Error. Otherwise the text must be a double strictly between the bounds, as
                // the message states, so "0" and "24" fail and "8.5" passes.
                if (IsTimeInBuildingCustomValue)
                {
                    if (string.IsNullOrEmpty(TimeInBuilding))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Warning
                        };
                    }
                    else if (!TimeInBuilding.IsValidDouble() || !TimeInBuilding.IsAboveLowerBound(0, false) || !TimeInBuilding.IsBelowUpperBound(24, false))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Error,
                            Message = $"Please enter a valid time each person spends in building{Environment.NewLine}(number number > 0 and number < 24)."
                        };
                    }
                }
            }
            else if (propertyName == nameof(AverageBathroomVisitsPerPerson))
            {
                // Empty gives a Warning with no message. Otherwise the text must be a double above
                // 0, so "0" fails and "2.5" passes.
                if (string.IsNullOrEmpty(AverageBathroomVisitsPerPerson))
                {
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                    {
                        ValidationResultType = ValidationResultType.Warning
                    };
                }
                else if (!AverageBathroomVisitsPerPerson.IsValidDouble() || !AverageBathroomVisitsPerPerson.IsAboveLowerBound(0, false))
                {
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                    {
                        ValidationResultType = ValidationResultType.Error,
                        Message = $"Please enter a valid average bathroom visits per person{Environment.NewLine}(number > 0)."
                    };
                }
            }
            else if (propertyName == nameof(PercentOfPeopleTakingShowers))
            {
                // Checked only with a communal shower. The value must be an integer from 1 to 100
                // inclusive, as the message states, so "0" and "101" fail and "100" passes.
                if (HasCommunalShower)
                {
                    if (string.IsNullOrEmpty(PercentOfPeopleTakingShowers))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Warning
                        };
                    }
                    else if (!PercentOfPeopleTakingShowers.IsValidInt() || !PercentOfPeopleTakingShowers.IsAboveLowerBound(1, true) || !PercentOfPeopleTakingShowers.IsBelowUpperBound(100, true))
                    {
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Error,
                            Message = $"Please enter a valid percent of people taking showers{Environment.NewLine}(integer ≥ 1 and integer ≤ 100)."
                        };
                    }
                }
            }

            return validationResultTypeAndMessage;
        }

        /// <summary>
        /// Normalizes the stored time state after any time-related change, then raises
        /// notifications for every time property and both filled-out flags, because one change can
        /// clear or refill fields the user did not touch. Open all day clears the open and closed
        /// times; otherwise a fully empty open or closed time is refilled from the facility record.
        /// Peak slots are cleared so that a later period can hold values only while each earlier
        /// one is filled out.
        /// </summary>
        private void UpdateTimesProperties()
        {
            if(IsOpenAllDay)
            {
                // Nulling all six entries makes both AM/PM flags for open and closed time read
                // false.
                _customSettingsService.SetCustomSetting("CsbUsageParameters.OpenTime.Hours", (string)null);
                _customSettingsService.SetCustomSetting("CsbUsageParameters.OpenTime.Minutes", (string)null);
                _customSettingsService.SetCustomSetting("CsbUsageParameters.OpenTime.Am", (string)null);
                _customSettingsService.SetCustomSetting("CsbUsageParameters.ClosedTime.Hours", (string)null);
                _customSettingsService.SetCustomSetting("CsbUsageParameters.ClosedTime.Minutes", (string)null);
                _customSettingsService.SetCustomSetting("CsbUsageParameters.ClosedTime.Am", (string)null);
            }
            else
            {
                // Without a scenario id the method returns here, before the peak cleanup and the
                // notifications below run.
                int? scenarioId = _customSettingsService.GetCustomSetting<int?>("CsbScenario.ScenarioId");
                if (!scenarioId.HasValue)
                {
                    return;
                }

                CsbScenario scenario = _scenarioService.GetAll().Where(x => x.ScenarioId == scenarioId)?.FirstOrDefault();
                CsbFacilityDetail csbFacilityDetail = _csbFacilityDetailService.GetCsbFacilityDetailByBuildingType(scenario.BuildingType);

                // Refills only when hours, minutes and AM/PM are all empty, so clearing all three
                // by hand brings back the facility's opening time, while a partly filled time is
                // left for validation to report. The AM rule is the one AssignDefaultParameters
                // uses: below 720 or at least 1440.
                if (string.IsNullOrEmpty(this.OpenTimeHours) && string.IsNullOrEmpty(this.OpenTimeMinutes) && string.IsNullOrEmpty(this.OpenTimeAm))
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.OpenTime.Hours", CalculationHelpers.ConvertMinutesToTimeString(csbFacilityDetail.FacilityOpenTime)[0].ToString().TrimStart('0'));
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.OpenTime.Minutes", CalculationHelpers.ConvertMinutesToTimeString(csbFacilityDetail.FacilityOpenTime)[1].ToString());
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.OpenTime.Am", csbFacilityDetail.FacilityOpenTime < 720 || csbFacilityDetail.FacilityOpenTime >= 1440);
                }

                // The same refill for the closing time, checked independently of the opening time.
                if (string.IsNullOrEmpty(this.ClosedTimeHours) && string.IsNullOrEmpty(this.ClosedTimeMinutes) && string.IsNullOrEmpty(this.ClosedTimeAm))
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.ClosedTime.Hours", CalculationHelpers.ConvertMinutesToTimeString(csbFacilityDetail.FacilityClosedTime)[0].ToString().TrimStart('0'));
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.ClosedTime.Minutes", CalculationHelpers.ConvertMinutesToTimeString(csbFacilityDetail.FacilityClosedTime)[1].ToString());
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.ClosedTime.Am", csbFacilityDetail.FacilityClosedTime < 720 || csbFacilityDetail.FacilityClosedTime >= 1440);
                }
            }

            // In peak mode, slots 1 and 2 are cleared if period 1 is not filled out, and slot 2 if
            // period 2 is not. Example: with period 1 complete and period 2 missing its end
            // minutes, period 3 is wiped and period 2 keeps what was typed. Slot 0 is never
            // cleared while peak mode is on.
            if (IsUsagePatternPeakHours)
            {
                if (!IsPeak1StartTimeFilledOut)
                {
                    for (int i = 1; i < 3; i++)
                    {
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Hours", (string)null, i);
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Minutes", (string)null, i);
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Am", (string)null, i);
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Hours", (string)null, i);
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Minutes", (string)null, i);
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Am", (string)null, i);
                    }
                }
                if (!IsPeak2StartTimeFilledOut)
                {
                    for (int i = 2; i < 3; i++)
                    {
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Hours", (string)null, i);
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Minutes", (string)null, i);
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Am", (string)null, i);
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Hours", (string)null, i);
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Minutes", (string)null, i);
                        _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Am", (string)null, i);
                    }
                }
            }
            else
            {
                // In constant mode all three slots are cleared.
                for (int i = 0; i < 3; i++)
                {
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Hours", (string)null, i);
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Minutes", (string)null, i);
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodStartTimes.Am", (string)null, i);
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Hours", (string)null, i);
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Minutes", (string)null, i);
                    _customSettingsService.SetCustomSetting("CsbUsageParameters.PeakPeriodEndTimes.Am", (string)null, i);
                }
            }

            // Raised as one batch after all writes, so bindings and validation read the final
            // state, including the filled-out flags that decide which peak fields are usable.
            NotifyTabPropertiesChanged(new string[]{
                nameof(OpenTimeHours),
                nameof(OpenTimeMinutes),
                nameof(OpenTimeAm),
                nameof(IsOpenTimeAm),
                nameof(IsOpenTimePm),
                nameof(ClosedTimeHours),
                nameof(ClosedTimeMinutes),
                nameof(ClosedTimeAm),
                nameof(IsClosedTimeAm),
                nameof(IsClosedTimePm),
                nameof(IsOpenAllDay),
                nameof(IsClosedPartOfTheDay),
                nameof(IsUsagePatternConstant),
                nameof(IsUsagePatternPeakHours),
                nameof(PeakStartTime1Hours),
                nameof(PeakStartTime1Minutes),
                nameof(PeakStartTime1Am),
                nameof(IsPeakStartTime1Am),
                nameof(IsPeakStartTime1Pm),
                nameof(PeakEndTime1Hours),
                nameof(PeakEndTime1Minutes),
                nameof(PeakEndTime1Am),
                nameof(IsPeakEndTime1Am),
                nameof(IsPeakEndTime1Pm),
                nameof(PeakStartTime2Hours),
                nameof(PeakStartTime2Minutes),
                nameof(PeakStartTime2Am),
                nameof(IsPeakStartTime2Am),
                nameof(IsPeakStartTime2Pm),
                nameof(PeakEndTime2Hours),
                nameof(PeakEndTime2Minutes),
                nameof(PeakEndTime2Am),
                nameof(IsPeakEndTime2Am),
                nameof(IsPeakEndTime2Pm),
                nameof(PeakStartTime3Hours),
                nameof(PeakStartTime3Minutes),
                nameof(PeakStartTime3Am),
                nameof(IsPeakStartTime3Am),
                nameof(IsPeakStartTime3Pm),
                nameof(PeakEndTime3Hours),
                nameof(PeakEndTime3Minutes),
                nameof(PeakEndTime3Am),
                nameof(IsPeakEndTime3Am),
                nameof(IsPeakEndTime3Pm),
                nameof(IsPeak1StartTimeFilledOut),
                nameof(IsPeak2StartTimeFilledOut),
            });
        }

        /// <summary>
        /// List row for one exposure group. It holds only the name; the numeric values stay in the
        /// store under the same index as the row's position.
        /// </summary>
        public class ExposureGroupItem
        {
            public string Name { get; set; }
        }
    }
}
