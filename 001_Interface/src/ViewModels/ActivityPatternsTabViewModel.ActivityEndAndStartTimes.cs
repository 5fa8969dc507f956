/*
 * Decides which bathing end-time inputs the activity-pattern tab turns on, stores those end times,
 * and derives the matching start times. The Enabled flags check the eight person slots. An input
 * is on when any enabled person's morning or evening choice names that bathroom's shower or tub.
 * End times are separate hour and minute strings in the custom settings service, one key per
 * period and unit, with index 0 for bathroom 1 and index 1 for bathroom 2. Each end-time setter
 * writes through, then notifies the dependent start-time and away-from-home fields. The start-time
 * getters store nothing; each one re-runs the shared time validation and reads the computed
 * minutes from it.
 */
namespace Interface.ViewModels
{
    using System.ComponentModel;
    using Business.Calculators;
    using Core;

    public partial class ActivityPatternsTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        #region Shower / Bath Times

        /// <summary>
        /// True when at least one enabled person's evening choice is one of the three bathroom 1
        /// labels. The ?. chain plus == true makes a missing item or value count as false rather
        /// than throwing. A disabled person is skipped before the label is checked at all. Unlike
        /// the bathroom 2 flags there is no bathroom-count gate, so bathroom 1 can qualify in any
        /// household.
        /// </summary>
        public bool ActivityEndTimesEveningBathroom1Enabled =>
            (IsPerson1Enabled && Person1EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true) ||
            (IsPerson2Enabled && Person2EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true) ||
            (IsPerson3Enabled && Person3EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true) ||
            (IsPerson4Enabled && Person4EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true) ||
            (IsPerson5Enabled && Person5EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true) ||
            (IsPerson6Enabled && Person6EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true) ||
            (IsPerson7Enabled && Person7EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true) ||
            (IsPerson8Enabled && Person8EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true);

        /// <summary>
        /// Same check over morning choices with the bathroom 2 labels, but ANDed with
        /// IsNumberOfBathroomsWithShowersTwo. A household set to one bathroom therefore gets false
        /// even if a person still holds a bathroom 2 choice. Example: person 3 enabled with "Tub
        /// bath - Shower #2" in the morning gives true only when two bathrooms are set.
        /// </summary>
        public bool ActivityEndTimesMorningBathroom2Enabled => IsNumberOfBathroomsWithShowersTwo &&
                                                               ((IsPerson1Enabled && Person1MorningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true) ||
                                                               (IsPerson2Enabled && Person2MorningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true) ||
                                                               (IsPerson3Enabled && Person3MorningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true) ||
                                                               (IsPerson4Enabled && Person4MorningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true) ||
                                                               (IsPerson5Enabled && Person5MorningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true) ||
                                                               (IsPerson6Enabled && Person6MorningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true) ||
                                                               (IsPerson7Enabled && Person7MorningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true) ||
                                                               (IsPerson8Enabled && Person8MorningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true));

        /// <summary>
        /// Evening counterpart of the flag above: it needs two bathrooms and at least one enabled
        /// person whose evening choice is a bathroom 2 label.
        /// </summary>
        public bool ActivityEndTimesEveningBathroom2Enabled => IsNumberOfBathroomsWithShowersTwo &&
                                                               ((IsPerson1Enabled && Person1EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true) ||
                                                               (IsPerson2Enabled && Person2EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true) ||
                                                               (IsPerson3Enabled && Person3EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true) ||
                                                               (IsPerson4Enabled && Person4EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true) ||
                                                               (IsPerson5Enabled && Person5EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true) ||
                                                               (IsPerson6Enabled && Person6EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true) ||
                                                               (IsPerson7Enabled && Person7EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true) ||
                                                               (IsPerson8Enabled && Person8EveningActivityTypeAndCompartmentItem?.Value?.In("Showering - Shower #2", "Tub bath - Shower #2", "Tub bath - Bathroom #2") == true));

        #region Activity End times

        /// <summary>
        /// Note that this setting is used to as the First shower start time for both Showers and Baths, 
        /// and the appropriate duration for the End time.
        /// Note that this setting is also used with the next setting, for the First time away from home.
        /// </summary>
        public string ActivityEndTimesMorningHoursBathroom1
        {
            // Index 0 selects the bathroom 1 slot of the shared morning-hours setting. The
            // bathroom 2 property reads index 1 of the same key, so the two must keep their
            // indexes apart.
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Morning.Hours", 0);
            set
            {
                // Comparing with the stored value first means assigning the same text again writes
                // nothing and raises no notifications.
                if (value != ActivityEndTimesMorningHoursBathroom1)
                {
                    // The value is stored as given, with no parsing or range check here. Whether
                    // it forms a usable time is decided later by the validation the start-time
                    // getters run.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Morning.Hours", value, 0);

                    // During a scenario change or reset only this property is refreshed. On that
                    // path the minutes field, the gap between showers, the away-from-home time and
                    // the start times get no notification from this setter.
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesMorningHoursBathroom1" });
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesMorningHoursBathroom1" });
                        // Hours and minutes are two halves of one time, so the minutes field is
                        // re-notified too and its binding re-reads it with the new hours in place.
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesMorningMinutesBathroom1" });
                        NotifyTabPropertiesChanged(new[] { "TimeBetweenConsecutiveShowersOrBaths" });
                        NotifyTabPropertiesChanged(new[] { "AwayFromHomeStartTimeHours" });
                        // All four morning start times are raised, not just bathroom 1's. Every
                        // start-time getter re-runs one validation over all the settings, so an
                        // edit to one bathroom's end time can shift or blank either bathroom's
                        // start.
                        NotifyTabPropertiesChanged(new[] { "ActivityStartTimesMorningHoursBathroom1", "ActivityStartTimesMorningMinutesBathroom1", "ActivityStartTimesMorningHoursBathroom2", "ActivityStartTimesMorningMinutesBathroom2" });
                    }
                }
            }
        }

        public string ActivityEndTimesMorningMinutesBathroom1
        {
            // Minutes live under their own key at index 0, separate from the hours string, so a
            // time is only complete when both halves are set.
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Morning.Minutes", 0);
            set
            {
                if (value != ActivityEndTimesMorningMinutesBathroom1)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Morning.Minutes", value, 0);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesMorningMinutesBathroom1" });
                    }
                    else
                    {
                        // Unlike the hours setter, this does not re-notify the hours field. The
                        // rest of the dependent list matches the hours setter.
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesMorningMinutesBathroom1" });
                        NotifyTabPropertiesChanged(new[] { "TimeBetweenConsecutiveShowersOrBaths" });
                        NotifyTabPropertiesChanged(new[] { "AwayFromHomeStartTimeHours" });
                        NotifyTabPropertiesChanged(new[] { "ActivityStartTimesMorningHoursBathroom1", "ActivityStartTimesMorningMinutesBathroom1", "ActivityStartTimesMorningHoursBathroom2", "ActivityStartTimesMorningMinutesBathroom2" });
                    }
                }
            }
        }

        public string ActivityEndTimesMorningHoursBathroom2
        {
            // Index 1 is the bathroom 2 slot of the same morning-hours key that the bathroom 1
            // property reads at index 0.
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Morning.Hours", 1);
            set
            {
                if (value != ActivityEndTimesMorningHoursBathroom2)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Morning.Hours", value, 1);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesMorningHoursBathroom2" });
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesMorningHoursBathroom2" });
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesMorningMinutesBathroom2" });
                        NotifyTabPropertiesChanged(new[] { "TimeBetweenConsecutiveShowersOrBaths" });
                        NotifyTabPropertiesChanged(new[] { "AwayFromHomeStartTimeHours" });
                        // A bathroom 2 edit still refreshes bathroom 1's start times, since both
                        // come out of the same validation call.
                        NotifyTabPropertiesChanged(new[] { "ActivityStartTimesMorningHoursBathroom1", "ActivityStartTimesMorningMinutesBathroom1", "ActivityStartTimesMorningHoursBathroom2", "ActivityStartTimesMorningMinutesBathroom2" });
                    }
                }
            }
        }

        public string ActivityEndTimesMorningMinutesBathroom2
        {
            // Bathroom 2 morning minutes, index 1 of the shared morning-minutes key.
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Morning.Minutes", 1);
            set
            {
                if (value != ActivityEndTimesMorningMinutesBathroom2)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Morning.Minutes", value, 1);

                    // Same reset check as the other setters; only the qualifier this. differs.
                    if (this.IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesMorningMinutesBathroom2" });
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesMorningMinutesBathroom2" });
                        NotifyTabPropertiesChanged(new[] { "TimeBetweenConsecutiveShowersOrBaths" });
                        NotifyTabPropertiesChanged(new[] { "AwayFromHomeStartTimeHours" });
                        NotifyTabPropertiesChanged(new[] { "ActivityStartTimesMorningHoursBathroom1", "ActivityStartTimesMorningMinutesBathroom1", "ActivityStartTimesMorningHoursBathroom2", "ActivityStartTimesMorningMinutesBathroom2" });
                    }
                }
            }
        }

        public string ActivityEndTimesEveningHoursBathroom1
        {
            // Evening end times use their own Evening keys but the same 0/1 bathroom indexing as
            // the morning ones.
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Evening.Hours", 0);
            set
            {
                if (value != ActivityEndTimesEveningHoursBathroom1)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Evening.Hours", value, 0);

                    if (this.IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesEveningHoursBathroom1" });
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesEveningHoursBathroom1" });
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesEveningMinutesBathroom1" });
                        NotifyTabPropertiesChanged(new[] { "TimeBetweenConsecutiveShowersOrBaths" });
                        // Evening edits notify AwayFromHomeEndTimeHours, where morning edits
                        // notify AwayFromHomeStartTimeHours. They refresh the four evening start
                        // times instead of the morning ones.
                        NotifyTabPropertiesChanged(new[] { "AwayFromHomeEndTimeHours" });
                        NotifyTabPropertiesChanged(new[] { "ActivityStartTimesEveningHoursBathroom1", "ActivityStartTimesEveningMinutesBathroom1", "ActivityStartTimesEveningHoursBathroom2", "ActivityStartTimesEveningMinutesBathroom2" });
                    }
                }
            }
        }

        public string ActivityEndTimesEveningMinutesBathroom1
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Evening.Minutes", 0);
            set
            {
                if (value != ActivityEndTimesEveningMinutesBathroom1)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Evening.Minutes", value, 0);

                    if (this.IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesEveningMinutesBathroom1" });
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesEveningMinutesBathroom1" });
                        NotifyTabPropertiesChanged(new[] { "TimeBetweenConsecutiveShowersOrBaths" });
                        NotifyTabPropertiesChanged(new[] { "AwayFromHomeEndTimeHours" });
                        NotifyTabPropertiesChanged(new[] { "ActivityStartTimesEveningHoursBathroom1", "ActivityStartTimesEveningMinutesBathroom1", "ActivityStartTimesEveningHoursBathroom2", "ActivityStartTimesEveningMinutesBathroom2" });
                    }
                }
            }
        }

        public string ActivityEndTimesEveningHoursBathroom2
        {
            // Bathroom 2 evening hours, index 1 of the evening-hours key.
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Evening.Hours", 1);
            set
            {
                if (value != ActivityEndTimesEveningHoursBathroom2)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Evening.Hours", value, 1);

                    if (this.IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesEveningHoursBathroom2" });
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesEveningHoursBathroom2" });
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesEveningMinutesBathroom2" });
                        NotifyTabPropertiesChanged(new[] { "TimeBetweenConsecutiveShowersOrBaths" });
                        // As with bathroom 1, the evening away-from-home end time and the evening
                        // start times of both bathrooms are re-read after a bathroom 2 edit.
                        NotifyTabPropertiesChanged(new[] { "AwayFromHomeEndTimeHours" });
                        NotifyTabPropertiesChanged(new[] { "ActivityStartTimesEveningHoursBathroom1", "ActivityStartTimesEveningMinutesBathroom1", "ActivityStartTimesEveningHoursBathroom2", "ActivityStartTimesEveningMinutesBathroom2" });
                    }
                }
            }
        }

        public string ActivityEndTimesEveningMinutesBathroom2
        {
            // Bathroom 2 evening minutes, index 1 of the evening-minutes key.
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Evening.Minutes", 1);
            set
            {
                if (value != ActivityEndTimesEveningMinutesBathroom2)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Evening.Minutes", value, 1);

                    if (this.IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesEveningMinutesBathroom2" });
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(new[] { "ActivityEndTimesEveningMinutesBathroom2" });
                        NotifyTabPropertiesChanged(new[] { "TimeBetweenConsecutiveShowersOrBaths" });
                        // Minutes setters notify the same dependents as the hours setters, apart
                        // from the paired field.
                        NotifyTabPropertiesChanged(new[] { "AwayFromHomeEndTimeHours" });
                        NotifyTabPropertiesChanged(new[] { "ActivityStartTimesEveningHoursBathroom1", "ActivityStartTimesEveningMinutesBathroom1", "ActivityStartTimesEveningHoursBathroom2", "ActivityStartTimesEveningMinutesBathroom2" });
                    }
                }
            }
        }

        #endregion

        #region Activity Start times


        /// <summary>
        /// Derived and read-only: each read builds fresh arrays with one slot per bathroom, then
        /// asks the validation whether the current time settings conflict. It returns null when
        /// they conflict, or when the bathroom 1 slot was not flagged as changed. In that case the
        /// field shows blank and the -999 starting value is never converted.
        /// </summary>
        public string ActivityStartTimesMorningHoursBathroom1
        {
            get
            {
                var times = new[] { -999, -999 };
                var changed = new[] { false, false };
                var validationProcessor = new TimeValidationChecks();
                // The third argument is 0 in every start-time getter here, for both bathrooms. The
                // times and changed arrays are passed in to be filled by the call and are read
                // afterwards. The || short-circuits, so changed[0] is only checked when no errors
                // were reported.
                if (validationProcessor.DoTimeSettingsCauseErrors(_customSettingsService,
                        _scenarioService,
                        0,
                        "ActivityStartEndTimeValidationTest",
                        times,
                        changed) ||
                    changed[0] == false)
                {
                    return null;
                }

                // times[0] holds bathroom 1's start as a count of minutes. The conversion returns
                // parts, and element 0 is taken as the hours text.
                return CalculationHelpers.ConvertMinutesToTimeString(times[0])[0].ToCleanHours();
            }
        }

        /// <summary>
        /// Runs the whole validation again, separately from the hours getter, so hours and minutes
        /// are each computed from the settings as they stand at their own read.
        /// </summary>
        public string ActivityStartTimesMorningMinutesBathroom1
        {
            get
            {
                var times = new[] { -999, -999 };
                var changed = new[] { false, false };
                var validationProcessor = new TimeValidationChecks();
                if (validationProcessor.DoTimeSettingsCauseErrors(_customSettingsService,
                        _scenarioService,
                        0,
                        "ActivityStartEndTimeValidationTest",
                        times,
                        changed) ||
                    changed[0] == false)
                {
                    return null;
                }

                // Same bathroom 1 minute count as the hours getter, but element 1 of the converted
                // parts is taken as the minutes text.
                return CalculationHelpers.ConvertMinutesToTimeString(times[0])[1].ToCleanMinutes();
            }
        }

        /// <summary>
        /// Bathroom 2 uses the second slot of both arrays. It is blank unless changed[1] came back
        /// true, so the same call can give bathroom 2 a time while bathroom 1 stays blank, or the
        /// reverse.
        /// </summary>
        public string ActivityStartTimesMorningHoursBathroom2
        {
            get
            {
                var times = new[] { -999, -999 };
                var changed = new[] { false, false };
                var validationProcessor = new TimeValidationChecks();
                if (validationProcessor.DoTimeSettingsCauseErrors(_customSettingsService,
                        _scenarioService,
                        0,
                        "ActivityStartEndTimeValidationTest",
                        times,
                        changed) ||
                    changed[1] == false)
                {
                    return null;
                }

                // times[1] holds bathroom 2's start in minutes, and element 0 of its converted
                // parts gives the hours.
                return CalculationHelpers.ConvertMinutesToTimeString(times[1])[0].ToCleanHours();
            }
        }

        #endregion


        #endregion
    }
}
