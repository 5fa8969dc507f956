/*
 * Keeps the activity-pattern settings in step with the view. Every editable property reads and
 * writes a keyed entry in the custom settings store, and each setter raises change notifications
 * so that dependent fields refresh. Each of the eight people has one nullable flag, indexed 0 to
 * 7. That flag drives their home-all-day and away-from-home properties and the tab-wide away
 * flag. The derived morning and evening start times are recomputed on every read
 * by running a time validation check over the settings and scenario services.
 * IsScenarioChangeOrReset holds back the cascading notifications during a scenario change or
 * reset.
 */
namespace Interface.ViewModels
{
    using Business.Calculators;
    using Business.Services;
    using Core;
    using ModalDialog;
    using Resources;
    using Resources.Helpers;
    using System.ComponentModel;
    using System.Windows.Input;

    /// <summary>
    /// Represents the view model for the Activity Patterns tab.
    /// </summary>
    public partial class ActivityPatternsTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        #region Properties
        /// <summary>
        /// Tells if you are changing scenarios or not so “TimeBetweenShowers” and its ties don't clip on tab change.
        /// </summary>
        public bool IsScenarioChangeOrReset { get; set; }

        /// <summary>
        /// Gets a value indicating whether person one is enabled or not.
        /// </summary>
        public bool IsPerson1Enabled { get => NumberOfPersons >= 1; }

        /// <summary>
        /// Gets a value indicating whether person two is enabled or not.
        /// </summary>
        public bool IsPerson2Enabled { get => NumberOfPersons >= 2; }

        /// <summary>
        /// Gets the morning minute for bathroom 2
        /// </summary>
        public string ActivityStartTimesMorningMinutesBathroom2
        {
            // Like the other getters, this runs the full validation on each read rather than
            // sharing a result with its hour partner.
            get
            {
                var times = new[] { -999, -999 };
                var shouldDisplay = new[] { false, false };
                var _validationChecks = new Business.Calculators.TimeValidationChecks();

                if (_validationChecks.DoTimeSettingsCauseErrors(_customSettingsService, _scenarioService, 0, "ActivityStartEndTimeValidationTest", times, shouldDisplay)
                    || !shouldDisplay[1])
                {
                    return null;
                }

                // Minute text for the bathroom 2 morning pair, taken from element 1 of the
                // converted array.
                return CalculationHelpers.ConvertMinutesToTimeString(times[1])[1].ToCleanMinutes();
            }
        }

        /// <summary>
        /// Gets the evening hour for bathroom 1
        /// </summary>
        public string ActivityStartTimesEveningHoursBathroom1
        {
            // Evening properties pass slot 1 to the check. For bathroom 1 they read result element
            // 0 and its display flag, while the bathroom 2 evening properties below read element
            // 1.
            get
            {
                var times = new[] { -999, -999 };
                var shouldDisplay = new[] { false, false };
                var _validationChecks = new Business.Calculators.TimeValidationChecks();

                // If the check reports an error or element 0 is not to be displayed, both evening
                // bathroom 1 fields return null together, because they share this condition.
                if (_validationChecks.DoTimeSettingsCauseErrors(_customSettingsService, _scenarioService, 1, "ActivityStartEndTimeValidationTest", times, shouldDisplay)
                    || !shouldDisplay[0])
                {
                    return null;
                }

                // Element 0 of the converted string array is the hour text.
                return CalculationHelpers.ConvertMinutesToTimeString(times[0])[0].ToCleanHours();
            }
        }

        /// <summary>
        /// Gets the evening minute for bathroom 1
        /// </summary>
        public string ActivityStartTimesEveningMinutesBathroom1
        {
            get
            {
                var times = new[] { -999, -999 };
                var shouldDisplay = new[] { false, false };
                var _validationChecks = new Business.Calculators.TimeValidationChecks();

                // Same slot, element and guard as the evening hour above, so the two fields appear
                // or clear together.
                if (_validationChecks.DoTimeSettingsCauseErrors(_customSettingsService, _scenarioService, 1, "ActivityStartEndTimeValidationTest", times, shouldDisplay)
                    || !shouldDisplay[0])
                {
                    return null;
                }

                // Minute text from the same evening time the hour property shows.
                return CalculationHelpers.ConvertMinutesToTimeString(times[0])[1].ToCleanMinutes();
            }
        }

        /// <summary>
        /// Gets the evening hour for bathroom 2
        /// </summary>
        public string ActivityStartTimesEveningHoursBathroom2
        {
            // Element 1 of both arrays feeds the second evening pair. Its guard checks
            // shouldDisplay[1], so this pair can be hidden while the bathroom 1 evening time is
            // shown, or the reverse.
            get
            {
                var times = new[] { -999, -999 };
                var shouldDisplay = new[] { false, false };
                var _validationChecks = new Business.Calculators.TimeValidationChecks();

                if (_validationChecks.DoTimeSettingsCauseErrors(_customSettingsService, _scenarioService, 1, "ActivityStartEndTimeValidationTest", times, shouldDisplay)
                    || !shouldDisplay[1])
                {
                    return null;
                }

                return CalculationHelpers.ConvertMinutesToTimeString(times[1])[0].ToCleanHours();
            }
        }

        /// <summary>
        /// Gets the evening minute for bathroom 2
        /// </summary>
        public string ActivityStartTimesEveningMinutesBathroom2
        {
            get
            {
                var times = new[] { -999, -999 };
                var shouldDisplay = new[] { false, false };
                var _validationChecks = new Business.Calculators.TimeValidationChecks();

                if (_validationChecks.DoTimeSettingsCauseErrors(_customSettingsService, _scenarioService, 1, "ActivityStartEndTimeValidationTest", times, shouldDisplay)
                    || !shouldDisplay[1])
                {
                    return null;
                }

                // Minute part of the same element 1 evening time.
                return CalculationHelpers.ConvertMinutesToTimeString(times[1])[1].ToCleanMinutes();
            }
        }

        /// <summary>
        /// Gets or sets the time between consecutive showers or baths
        /// </summary>
        public string TimeBetweenConsecutiveShowersOrBaths
        {
            // Stored and returned as text exactly as entered. Nothing here parses the value or
            // checks its range.
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.OtherInformation.TimeBetweenConsecutiveShowersOrBaths");
            set
            {
                // The store is written before any notification. When the view re-reads the derived
                // start times in response, their checks therefore run against the new value.
                _customSettingsService.SetCustomSetting("ActivityPatterns.OtherInformation.TimeBetweenConsecutiveShowersOrBaths", value);

                // During a scenario change or reset, only this property is refreshed. Its
                // dependent fields are not recomputed, so this value and its ties do not clip on
                // tab change.
                if (IsScenarioChangeOrReset)
                {
                    NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths));
                }
                else
                {
                    // Outside a reset, the away end hour and all four derived start-time pairs are
                    // refreshed as well, because their displayed values or validation are tied to
                    // this interval.
                    NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths));
                    NotifyTabPropertiesChanged(nameof(AwayFromHomeEndTimeHours));
                    NotifyTabPropertiesChanged(nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1));
                    NotifyTabPropertiesChanged(nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                    NotifyTabPropertiesChanged(nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1));
                    NotifyTabPropertiesChanged(nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum bathroom visits
        /// </summary>
        public string MaximumBathroomVisits
        {
            // Plain text setting. Unlike the away times, this setter writes and notifies even when
            // the value has not changed.
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.OtherInformation.MaximumBathroomVisits");
            set
            {
                _customSettingsService.SetCustomSetting("ActivityPatterns.OtherInformation.MaximumBathroomVisits", value);
                NotifyTabPropertiesChanged(nameof(MaximumBathroomVisits));
            }
        }

        /// <summary>
        /// Gets or sets the maximum kitchen sink uses
        /// </summary>
        public string MaximumKitchenSinkUses
        {
            // Same pattern as the bathroom visits setting: an unconditional write, then a
            // notification for this property only.
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.OtherInformation.MaximumKitchenSinkUses");
            set
            {
                _customSettingsService.SetCustomSetting("ActivityPatterns.OtherInformation.MaximumKitchenSinkUses", value);
                NotifyTabPropertiesChanged(nameof(MaximumKitchenSinkUses));
            }
        }

        /// <summary>
        /// Gets a value indicating whether people are away from home or not.
        /// </summary>
        public bool ArePeopleAwayFromHome
        {
            // && binds tighter than ||, so this is true when any person is both enabled and away.
            // Away already implies enabled, so a stored false for anyone is enough. For example,
            // person 3 stored false with everyone else null or true gives true, and all eight null
            // gives false.
            get => (IsPerson1Enabled && IsPerson1AwayFromHome ||
                IsPerson2Enabled && IsPerson2AwayFromHome ||
                IsPerson3Enabled && IsPerson3AwayFromHome ||
                IsPerson4Enabled && IsPerson4AwayFromHome ||
                IsPerson5Enabled && IsPerson5AwayFromHome ||
                IsPerson6Enabled && IsPerson6AwayFromHome ||
                IsPerson7Enabled && IsPerson7AwayFromHome ||
                IsPerson8Enabled && IsPerson8AwayFromHome);
        }

        /// <summary>
        /// Gets or sets the hours for the away from home start time.
        /// </summary>
        public string AwayFromHomeStartTimeHours
        {
            // Hour text of the shared away-from-home start time; one value applies to everyone
            // marked away.
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeStartTime.Hours");
            set
            {
                // Ordinal string comparison against the stored value. Assigning the same text
                // again causes no write and no notification.
                if (value != AwayFromHomeStartTimeHours)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.HomeOptions.AwayFromHomeStartTime.Hours", value);
                    NotifyTabPropertiesChanged(nameof(AwayFromHomeStartTimeHours));
                    // The minute field is refreshed only when it holds a value. An empty minute
                    // field is therefore not re-queried for errors just because the hour changed.
                    if (AwayFromHomeStartTimeMinutes != null) { NotifyTabPropertiesChanged(nameof(AwayFromHomeStartTimeMinutes)); }
                }
            }
        }

        /// <summary>
        /// Gets or sets the minutes for the away from home start time.
        /// </summary>
        public string AwayFromHomeStartTimeMinutes
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeStartTime.Minutes");
            set
            {
                // Same guard as the hour setter: an unchanged value is not written or announced.
                if (value != AwayFromHomeStartTimeMinutes)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.HomeOptions.AwayFromHomeStartTime.Minutes", value);
                    // A minute change always refreshes the hour field too, so errors shown on the
                    // hour are re-read with the new minutes.
                    NotifyTabPropertiesChanged(nameof(AwayFromHomeStartTimeHours));
                    NotifyTabPropertiesChanged(nameof(AwayFromHomeStartTimeMinutes));
                }
            }
        }

        /// <summary>
        /// Gets or sets the hours for the away from home end time.
        /// </summary>
        public string AwayFromHomeEndTimeHours
        {
            // Hour text of the shared away-from-home end time. The time-between-showers setter
            // also refreshes this field.
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Hours");
            set
            {
                if (value != AwayFromHomeEndTimeHours)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Hours", value);
                    NotifyTabPropertiesChanged(nameof(AwayFromHomeEndTimeHours));
                    // As with the start time, the minutes are re-announced only when they exist.
                    if (AwayFromHomeEndTimeMinutes != null) { NotifyTabPropertiesChanged(nameof(AwayFromHomeEndTimeMinutes)); }
                }
            }
        }

        /// <summary>
        /// Gets or sets the minutes for the away from home end time.
        /// </summary>
        public string AwayFromHomeEndTimeMinutes
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Minutes");
            set
            {
                // Skips the write and the notifications when the text is unchanged.
                if (value != AwayFromHomeEndTimeMinutes)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Minutes", value);
                    NotifyTabPropertiesChanged(nameof(AwayFromHomeEndTimeHours));
                    // Both halves of the end time are re-announced so the view re-reads their
                    // errors together.
                    NotifyTabPropertiesChanged(nameof(AwayFromHomeEndTimeMinutes));
                }
            }
        }

        /// <summary>
        /// Gets or sets the person one is home for whole day value.
        /// </summary>
        public bool IsPerson1HomeAllDay
        {
            // One nullable flag per person, at index 0 for person 1. True means home all day,
            // false means away, and null means neither, which also makes IsPerson1Enabled false.
            // Comparing with == true maps null to false.
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 0) == true;
            set
            {
                // Only a true assignment acts. A false assignment is ignored, and the option is
                // cleared by setting IsPerson1AwayFromHome, which overwrites the same flag. The
                // pair therefore behaves as two mutually exclusive choices.
                if (value)
                {
                    // Cast to bool? so the value is stored as the nullable type the getters read
                    // back.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)true, 0);
                    // Runs after the flag is written, so any reading of the people flags it makes
                    // already includes this change.
                    SetAwayFromHomeTimesToNullIfAllPeopleAreHomeAllDay();

                    // During a scenario change or reset, the store is still updated but the view
                    // is not notified.
                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson1HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson1AwayFromHome));
                        // The away times are announced together with the flags because the helper
                        // call above may have changed them in the store.
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the person one is away from home value.
        /// </summary>
        public bool IsPerson1AwayFromHome
        {
            // Reads the same flag as IsPerson1HomeAllDay. The == false test is true only for a
            // stored false, never for null.
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 0) == false;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)false, 0);
                    // Runs after the flag is set to false. The away time properties are announced
                    // below, so the view shows whatever this call leaves in the store.
                    LoadAwayFromHomeDefaultTimesIfNull();

                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson1HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson1AwayFromHome));
                        // ArePeopleAwayFromHome is re-announced because this person now counts as
                        // away.
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the person two is home for whole day value.
        /// </summary>
        public bool IsPerson2HomeAllDay
        {
            // Person 2 uses index 1. Each later person's index is one less than their number, up
            // to person 8 at index 7.
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 1) == true;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)true, 1);
                    // Same order as person 1: write the flag first, then run the all-home check.
                    SetAwayFromHomeTimesToNullIfAllPeopleAreHomeAllDay();

                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson2HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson2AwayFromHome));
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the person two is away from home value.
        /// </summary>
        public bool IsPerson2AwayFromHome
        {
            // Shares index 1 with IsPerson2HomeAllDay; one stored value answers both getters.
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 1) == false;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)false, 1);
                    // The away-time defaults are loaded before notifying, so the refreshed fields
                    // show them.
                    LoadAwayFromHomeDefaultTimesIfNull();

                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson2HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson2AwayFromHome));
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the person three is home for whole day value
        /// </summary>
        public bool IsPerson3HomeAllDay
        {
            // Person 3, index 2; the logic matches person 1.
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 2) == true;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)true, 2);
                    SetAwayFromHomeTimesToNullIfAllPeopleAreHomeAllDay();

                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson3HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson3AwayFromHome));
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the person three is away from home value.
        /// </summary>
        public bool IsPerson3AwayFromHome
        {
            // Index 2; true only when the stored flag is exactly false.
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 2) == false;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)false, 2);
                    LoadAwayFromHomeDefaultTimesIfNull();

                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson3HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson3AwayFromHome));
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the person four is home for whole day value.
        /// </summary>
        public bool IsPerson4HomeAllDay
        {
            // Person 4, index 3. A null flag leaves both options off and the person disabled.
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 3) == true;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)true, 3);
                    SetAwayFromHomeTimesToNullIfAllPeopleAreHomeAllDay();

                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson4HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson4AwayFromHome));
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the person four is away from home value.
        /// </summary>
        public bool IsPerson4AwayFromHome
        {
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 3) == false;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)false, 3);
                    // Same write-then-default sequence as the other away setters.
                    LoadAwayFromHomeDefaultTimesIfNull();

                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson4HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson4AwayFromHome));
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the person five is home for whole day value.
        /// </summary>
        public bool IsPerson5HomeAllDay
        {
            // Person 5, index 4.
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 4) == true;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)true, 4);
                    SetAwayFromHomeTimesToNullIfAllPeopleAreHomeAllDay();

                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson5HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson5AwayFromHome));
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the person five is away from home value.
        /// </summary>
        public bool IsPerson5AwayFromHome
        {
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 4) == false;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)false, 4);
                    // Loads the away-time defaults for index 4 changes just as for the others; the
                    // away times are shared, not per person.
                    LoadAwayFromHomeDefaultTimesIfNull();

                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson5HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson5AwayFromHome));
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the person six is home for whole day value.
        /// </summary>
        public bool IsPerson6HomeAllDay
        {
            // Person 6, index 5.
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 5) == true;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)true, 5);
                    SetAwayFromHomeTimesToNullIfAllPeopleAreHomeAllDay();

                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson6HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson6AwayFromHome));
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the person six is away from home value.
        /// </summary>
        public bool IsPerson6AwayFromHome
        {
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 5) == false;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)false, 5);
                    // Notifications below are skipped during a scenario change or reset, but the
                    // store is still written.
                    LoadAwayFromHomeDefaultTimesIfNull();

                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson6HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson6AwayFromHome));
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the person seven is home for whole day value.
        /// </summary>
        public bool IsPerson7HomeAllDay
        {
            // Person 7, index 6.
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 6) == true;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)true, 6);
                    SetAwayFromHomeTimesToNullIfAllPeopleAreHomeAllDay();

                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson7HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson7AwayFromHome));
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the person seven is away from home value.
        /// </summary>
        public bool IsPerson7AwayFromHome
        {
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 6) == false;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)false, 6);
                    // Fills the shared away times after this person is marked away.
                    LoadAwayFromHomeDefaultTimesIfNull();

                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson7HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson7AwayFromHome));
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the person eight is home for whole day value.
        /// </summary>
        public bool IsPerson8HomeAllDay
        {
            // Person 8, index 7, the last slot.
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 7) == true;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)true, 7);
                    // Any person turning home all day triggers the all-home check, so the last
                    // person to switch decides whether the away times are cleared.
                    SetAwayFromHomeTimesToNullIfAllPeopleAreHomeAllDay();

                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson8HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson8AwayFromHome));
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the person eight is away from home value.
        /// </summary>
        public bool IsPerson8AwayFromHome
        {
            // Index 7; a stored false here alone is enough to make ArePeopleAwayFromHome true.
            get => _customSettingsService.GetCustomSetting<bool?>("ActivityPatterns.People.IsHomeAllDay", 7) == false;
            set
            {
                if (value)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", (bool?)false, 7);
                    LoadAwayFromHomeDefaultTimesIfNull();

                    if (!IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(IsPerson8HomeAllDay));
                        NotifyTabPropertiesChanged(nameof(IsPerson8AwayFromHome));
                        NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome), nameof(AwayFromHomeStartTimeHours), nameof(AwayFromHomeStartTimeMinutes), nameof(AwayFromHomeEndTimeHours), nameof(AwayFromHomeEndTimeMinutes));
                    }
                }
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Command that displays the activity pattern dialog to conduct large changes to details.
        /// </summary>
#pragma warning disable CA1822 // Mark members as static
        public ICommand ViewActivityPatternCommand => _viewActivityPatternCommand ??=
            new RelayCommand(
                (param) =>
                {
                    // A new dialog view model is built on every execution, so the dialog never
                    // starts with state from an earlier opening. The command's can-execute lambda
                    // always returns true, so the command is never disabled.
                    var activityPatternDialogViewModel = new ActivityPatternDialogViewModel();

                    // The dialog view is constructed around the view model. The cancel callback is
                    // empty, so dismissing the dialog triggers nothing in this tab.
                    var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(
                        new Interface.Views.Dialogs.ActivityPatternDialog(activityPatternDialogViewModel), (cancel) => { });

                    // The view model receives its dialog only after the dialog exists, because the
                    // dialog needs the view model first. This assignment must come before Show so
                    // the view model holds the dialog while it is open.
                    activityPatternDialogViewModel.ModalDialog = modalDialog;

                    // Shown through the main window's modal dialog manager; this tab does not
                    // re-read any of its properties afterwards.
                    modalDialog.Show(true);
                },
                (param) => true);
#pragma warning restore CA1822 // Mark members as static
        #endregion

        #region Performs Actions
        /// <summary>
        /// Gets the error of the given property's name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The error of the given property's name.</returns>
        public string this[
            string propertyName] =>  _validationMessages.ContainsKey(propertyName) ? _validationMessages[propertyName]?.Message : null;
        #endregion
    }
}
