/*
 * Exposes the fifth and sixth household members' morning and evening bathing choices as bindable
 * properties that read and write one shared custom-settings store, keyed by a setting name plus an
 * index of 4 for the fifth member and 5 for the sixth. Every setter first compares the incoming
 * value with what the store already holds and does nothing when they match, so rebinding the same
 * value causes no write and no refresh. When IsScenarioChangeOrReset is true a setter raises only
 * its own property name. Otherwise it refreshes all of that member's morning and evening fields,
 * the shared timing fields and the bathroom start times of the same period, then calls
 * UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled. Changing an activity type also rewrites
 * its duration, after-activity time and helper through their own setters, so one choice can set
 * off several refresh rounds.
 */
using System.Collections.Generic;
using System.Linq;
using Business;
using Business.Services;
using Core;

namespace Interface.ViewModels {
    public partial class ActivityPatternsTabViewModel : TabViewModelBase, System.ComponentModel.IDataErrorInfo {

        #region Public - Person 5 Settings

        /// <summary>
        /// Minutes are kept as a string, exactly as the store returns them, so the bound text is
        /// never parsed or validated here.
        /// </summary>
        public string Person5MorningTimeInBathroomAfterActivity {
            // The setting name is shared by every household member; only the trailing index, 4
            // here, keeps the fifth member's value apart from the others.
            get { return _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", 4); }
            set {
                // The comparison is ordinal string equality, so null and an empty string count as
                // different and switching between them still writes to the store.
                if (value != Person5MorningTimeInBathroomAfterActivity) {
                    // The store is written before any notification is raised, so every getter that
                    // bindings re-read afterwards already sees the new value.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", value, 4);

                    // During a scenario change or reset many settings are loaded one after
                    // another, so only this property is refreshed and the wider recalculation is
                    // skipped until loading is done.
                    if (IsScenarioChangeOrReset) {
                        NotifyTabPropertiesChanged(nameof(Person5MorningTimeInBathroomAfterActivity));
                    }
                    else {
                        // Both of the fifth member's morning and evening groups are raised,
                        // because a change to either period can alter what the other period and
                        // the shared timing fields show.
                        NotifyTabPropertiesChanged(nameof(Person5MorningActivityTypeAndCompartmentItem),
                            nameof(Person5MorningActivityDuration), nameof(Person5MorningTimeInBathroomAfterActivity),
                            nameof(Person5MorningPersonHelpingWithBathItem));
                        // The evening group is raised from a morning setter as well, so the fifth
                        // member's evening fields re-read the store after any morning edit.
                        NotifyTabPropertiesChanged(nameof(Person5EveningActivityTypeAndCompartmentItem),
                            nameof(Person5EveningActivityDuration), nameof(Person5EveningTimeInBathroomAfterActivity),
                            nameof(Person5EveningPersonHelpingWithBathItem));
                        // The gap between consecutive showers or baths depends on every member's
                        // durations, so it is re-read after each change. Morning setters leave
                        // AwayFromHomeEndTimeHours alone; only the evening setters raise it.
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths));

                        // Only the morning start times for bathrooms 1 and 2 are raised here;
                        // evening setters raise the evening set instead.
                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesMorningHoursBathroom1),
                            nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2),
                            nameof(ActivityStartTimesMorningMinutesBathroom2));

                        // This runs last, after the store write and all notifications, so the end
                        // times it updates are based on the values just saved.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the stored helper number to an entry of Person5PersonsHelpingWithBathList, so
        /// the combo box shows the matching list item rather than a bare number.
        /// </summary>
        public PersonItem Person5MorningPersonHelpingWithBathItem {
            get {
                // The helper is stored as a nullable int; null means nobody helps with the bath.
                var person5MorningPersonHelpingWithBath = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Morning.PersonHelpingWithBath", 4);

                // The result is null when the list is null, when nothing is stored, or when the
                // stored number matches no entry's People, for example if the stored value is 3
                // but the list holds only 1 and 2.
                return Person5PersonsHelpingWithBathList?.Where(x => x.People == person5MorningPersonHelpingWithBath)?.FirstOrDefault();
            }
            set {
                // Helpers are compared by their People number, not by reference, so picking an
                // equal item from a rebuilt list does not write again. Two nulls compare equal, so
                // clearing an already empty helper does nothing.
                if (value?.People != Person5MorningPersonHelpingWithBathItem?.People) {
                    // A null item stores null, which is how the activity-type setters clear the
                    // helper.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.PersonHelpingWithBath", value?.People, 4);

                    // Like the other setters, a scenario change or reset refreshes only this
                    // property and leaves the wider recalculation alone.
                    if (IsScenarioChangeOrReset) {
                        NotifyTabPropertiesChanged(nameof(Person5MorningPersonHelpingWithBathItem));
                    }
                    else {
                        NotifyTabPropertiesChanged(nameof(Person5MorningActivityTypeAndCompartmentItem),
                            nameof(Person5MorningActivityDuration), nameof(Person5MorningTimeInBathroomAfterActivity),
                            nameof(Person5MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person5EveningActivityTypeAndCompartmentItem),
                            nameof(Person5EveningActivityDuration), nameof(Person5EveningTimeInBathroomAfterActivity),
                            nameof(Person5EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths));

                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesMorningHoursBathroom1),
                            nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2),
                            nameof(ActivityStartTimesMorningMinutesBathroom2));

                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// Selecting an evening activity for the fifth member stores its text value and then resets
        /// the duration, the time in the bathroom afterwards and the helper to match the new
        /// choice.
        /// </summary>
        public GenericItem Person5EveningActivityTypeAndCompartmentItem {
            get {
                var person5EveningActivityTypeAndCompartment = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 4);

                // The stored text is matched against ActivityTypeAndCompartmentList, so a stored
                // value that is not in the list shows as no selection.
                return ActivityTypeAndCompartmentList?.Where(x => x.Value == person5EveningActivityTypeAndCompartment)?.FirstOrDefault();
            }
            set {
                // Both sides are folded to an empty string, so null and "" count as the same "no
                // activity" state and moving between them writes nothing.
                if ((value?.Value ?? "") != (Person5EveningActivityTypeAndCompartmentItem?.Value ?? "")) {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", value?.Value, 4);

                    // Clearing the activity clears all three dependent fields through their
                    // setters, each of which saves a null and raises its own refresh when that
                    // field held a value.
                    if (string.IsNullOrEmpty(value?.Value)) {
                        Person5EveningActivityDuration = null;
                        Person5EveningTimeInBathroomAfterActivity = null;
                        Person5EveningPersonHelpingWithBathItem = null;
                    }
                    else {
                        // The choice is read back through the getter, not from value, so a value
                        // missing from ActivityTypeAndCompartmentList reads as null here and takes
                        // the bath default. Only the two "Showering" entries get the shower
                        // duration; every tub-bath entry gets the bath duration.
                        Person5EveningActivityDuration = (Person5EveningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #1" || Person5EveningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #2") ? GetDefaultParameter("ScenarioDefaultShowerDuration") : GetDefaultParameter("ScenarioDefaultBathDuration");
                        // The after-activity time is reset to the scenario default on every change
                        // of activity type, so any earlier user entry is replaced.
                        Person5EveningTimeInBathroomAfterActivity = GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        // The helper is cleared even when the new choice is a tub bath, so the
                        // user must pick a helper again after switching activities.
                        Person5EveningPersonHelpingWithBathItem = null;
                    }

                    // The dependent setters above have already stored their values and raised
                    // their own refreshes, so this block adds only the type-level refreshes.
                    // During a scenario change or reset nothing further is raised, not even this
                    // property itself.
                    if (!IsScenarioChangeOrReset) {
                        // Switching to or from a tub bath changes whether the helper field may be
                        // edited, so this flag is raised first.
                        NotifyTabPropertiesChanged(nameof(IsPerson5EveningPersonHelpingWithBathEnabled));

                        NotifyTabPropertiesChanged(nameof(Person5MorningActivityTypeAndCompartmentItem),
                            nameof(Person5MorningActivityDuration), nameof(Person5MorningTimeInBathroomAfterActivity),
                            nameof(Person5MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person5EveningActivityTypeAndCompartmentItem),
                            nameof(Person5EveningActivityDuration), nameof(Person5EveningTimeInBathroomAfterActivity),
                            nameof(Person5EveningPersonHelpingWithBathItem));
                        // Evening changes also refresh AwayFromHomeEndTimeHours, which the morning
                        // setters never raise.
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths),
                            nameof(AwayFromHomeEndTimeHours));

                        // Evening start times for both bathrooms are raised because the evening
                        // activity and its duration can move them.
                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesEveningHoursBathroom1),
                            nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2),
                            nameof(ActivityStartTimesEveningMinutesBathroom2));

                        // The end-time update also runs once for each dependent setter that
                        // changed above, so one type change can trigger it up to four times.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// Pre-filled by the evening activity-type setter from a scenario default parameter, and
        /// set to null when that activity is cleared.
        /// </summary>
        public string Person5EveningActivityDuration {
            get { return _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityDuration", 4); }
            set {
                // Setting the same text again does nothing, which is what keeps the type setter's
                // default assignment from raising a refresh when the duration already equals the
                // default.
                if (value != Person5EveningActivityDuration) {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityDuration", value, 4);

                    if (IsScenarioChangeOrReset) {
                        NotifyTabPropertiesChanged(nameof(Person5EveningActivityDuration));
                    }
                    else {
                        NotifyTabPropertiesChanged(nameof(Person5MorningActivityTypeAndCompartmentItem),
                            nameof(Person5MorningActivityDuration), nameof(Person5MorningTimeInBathroomAfterActivity),
                            nameof(Person5MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person5EveningActivityTypeAndCompartmentItem),
                            nameof(Person5EveningActivityDuration), nameof(Person5EveningTimeInBathroomAfterActivity),
                            nameof(Person5EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths),
                            nameof(AwayFromHomeEndTimeHours));

                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesEveningHoursBathroom1),
                            nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2),
                            nameof(ActivityStartTimesEveningMinutesBathroom2));

                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// Reset to the scenario default whenever the fifth member's evening activity type changes
        /// to a non-empty value.
        /// </summary>
        public string Person5EveningTimeInBathroomAfterActivity {
            get { return _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", 4); }
            set {
                if (value != Person5EveningTimeInBathroomAfterActivity) {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", value, 4);

                    if (IsScenarioChangeOrReset) {
                        NotifyTabPropertiesChanged(nameof(Person5EveningTimeInBathroomAfterActivity));
                    }
                    else {
                        NotifyTabPropertiesChanged(nameof(Person5MorningActivityTypeAndCompartmentItem),
                            nameof(Person5MorningActivityDuration), nameof(Person5MorningTimeInBathroomAfterActivity),
                            nameof(Person5MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person5EveningActivityTypeAndCompartmentItem),
                            nameof(Person5EveningActivityDuration), nameof(Person5EveningTimeInBathroomAfterActivity),
                            nameof(Person5EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths),
                            nameof(AwayFromHomeEndTimeHours));

                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesEveningHoursBathroom1),
                            nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2),
                            nameof(ActivityStartTimesEveningMinutesBathroom2));

                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// Same lookup and write rules as the morning helper, but against the evening setting name.
        /// </summary>
        public PersonItem Person5EveningPersonHelpingWithBathItem {
            get {
                var person5EveningPersonHelpingWithBath = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Evening.PersonHelpingWithBath", 4);

                // Matching is by People number; the first match wins if the list holds duplicates,
                // and a missing match shows as no helper.
                return Person5PersonsHelpingWithBathList?.Where(x => x.People == person5EveningPersonHelpingWithBath)?.FirstOrDefault();
            }
            set {
                // The type setter always assigns null here, so this write happens only when a
                // helper was stored before.
                if (value?.People != Person5EveningPersonHelpingWithBathItem?.People) {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.PersonHelpingWithBath", value?.People, 4);

                    if (IsScenarioChangeOrReset) {
                        NotifyTabPropertiesChanged(nameof(Person5EveningPersonHelpingWithBathItem));
                    }
                    else {
                        NotifyTabPropertiesChanged(nameof(Person5MorningActivityTypeAndCompartmentItem),
                            nameof(Person5MorningActivityDuration), nameof(Person5MorningTimeInBathroomAfterActivity),
                            nameof(Person5MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person5EveningActivityTypeAndCompartmentItem),
                            nameof(Person5EveningActivityDuration), nameof(Person5EveningTimeInBathroomAfterActivity),
                            nameof(Person5EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths),
                            nameof(AwayFromHomeEndTimeHours));

                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesEveningHoursBathroom1),
                            nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2),
                            nameof(ActivityStartTimesEveningMinutesBathroom2));

                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        #endregion

        #region Public - Person 6 Settings

        /// <summary>
        /// The sixth member's fields count as present only when NumberOfPersons is at least 6; with
        /// 5 people, every Person6 flag below is false.
        /// </summary>
        public bool IsPerson6Enabled => NumberOfPersons >= 6;

        /// <summary>
        /// The helper field may be edited only when the sixth member exists and the morning
        /// activity is one of the four tub-bath entries; showering never enables it.
        /// </summary>
        public bool IsPerson6MorningPersonHelpingWithBathEnabled => IsPerson6Enabled && (Person6MorningActivityTypeAndCompartmentItem?.Value).In("Tub bath - Bathroom #1", "Tub bath - Bathroom #2", "Tub bath - Shower #1", "Tub bath - Shower #2");
        /// <summary>
        /// The evening flag follows the same rule, but reads the evening activity instead of the
        /// morning one.
        /// </summary>
        public bool IsPerson6EveningPersonHelpingWithBathEnabled => IsPerson6Enabled && (Person6EveningActivityTypeAndCompartmentItem?.Value).In("Tub bath - Bathroom #1", "Tub bath - Bathroom #2", "Tub bath - Shower #1", "Tub bath - Shower #2");

        /// <summary>
        /// Both Person6 helper getters resolve their stored People numbers against this list, so
        /// replacing it can change which item each shows.
        /// </summary>
        public List<PersonItem> Person6PersonsHelpingWithBathList {
            get { return _person6PersonsHelpingWithBathList; }
            // Every assignment raises the change, even when the same list is assigned again. Only
            // this property's name is raised, not the helper items that look up in it.
            set { _person6PersonsHelpingWithBathList = value; NotifyTabPropertiesChanged(nameof(Person6PersonsHelpingWithBathList)); }
        }

        /// <summary>
        /// Same flow as the fifth member's evening activity type, but for the sixth member's
        /// morning and with store index 5.
        /// </summary>
        public GenericItem Person6MorningActivityTypeAndCompartmentItem {
            get {
                var person6MorningActivityTypeAndCompartment = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 5);

                return ActivityTypeAndCompartmentList?.Where(x => x.Value == person6MorningActivityTypeAndCompartment)?.FirstOrDefault();
            }
            set {
                // Null and empty compare equal here, so clearing an already empty selection does
                // not touch the store.
                if ((value?.Value ?? "") != (Person6MorningActivityTypeAndCompartmentItem?.Value ?? "")) {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", value?.Value, 5);

                    // Clearing the morning activity also clears its duration, after-activity time
                    // and helper, each through its own setter.
                    if (string.IsNullOrEmpty(value?.Value)) {
                        Person6MorningActivityDuration = null;
                        Person6MorningTimeInBathroomAfterActivity = null;
                        Person6MorningPersonHelpingWithBathItem = null;
                    }
                    else {
                        // Reads the just-saved choice back through the getter; only "Showering -
                        // Shower #1" and "Showering - Shower #2" map to the shower default, and
                        // anything else, including a value not found in the list, gets the bath
                        // default.
                        Person6MorningActivityDuration = (Person6MorningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #1" || Person6MorningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #2") ? GetDefaultParameter("ScenarioDefaultShowerDuration") : GetDefaultParameter("ScenarioDefaultBathDuration");
                        Person6MorningTimeInBathroomAfterActivity = GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        Person6MorningPersonHelpingWithBathItem = null;
                    }

                    // This block runs only outside a scenario change or reset; in that case the
                    // dependent setters have still stored their defaults, but each raised only its
                    // own property.
                    if (!IsScenarioChangeOrReset) {
                        // Raised first so the helper control's enabled state follows the new
                        // activity type before the other fields refresh.
                        NotifyTabPropertiesChanged(nameof(IsPerson6MorningPersonHelpingWithBathEnabled));

                        NotifyTabPropertiesChanged(nameof(Person6MorningActivityTypeAndCompartmentItem),
                            nameof(Person6MorningActivityDuration), nameof(Person6MorningTimeInBathroomAfterActivity),
                            nameof(Person6MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person6EveningActivityTypeAndCompartmentItem),
                            nameof(Person6EveningActivityDuration), nameof(Person6EveningTimeInBathroomAfterActivity),
                            nameof(Person6EveningPersonHelpingWithBathItem));
                        // Morning changes for the sixth member refresh only the gap between
                        // showers or baths, not AwayFromHomeEndTimeHours.
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths));

                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesMorningHoursBathroom1),
                            nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2),
                            nameof(ActivityStartTimesMorningMinutesBathroom2));

                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// The stored duration is a string and is not parsed here; a default parameter overwrites
        /// it each time the morning activity type changes to a non-empty value.
        /// </summary>
        public string Person6MorningActivityDuration {
            get { return _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityDuration", 5); }
            set {
                if (value != Person6MorningActivityDuration) {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityDuration", value, 5);

                    if (IsScenarioChangeOrReset) {
                        NotifyTabPropertiesChanged(nameof(Person6MorningActivityDuration));
                    }
                    else {
                        NotifyTabPropertiesChanged(nameof(Person6MorningActivityTypeAndCompartmentItem),
                            nameof(Person6MorningActivityDuration), nameof(Person6MorningTimeInBathroomAfterActivity),
                            nameof(Person6MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person6EveningActivityTypeAndCompartmentItem),
                            nameof(Person6EveningActivityDuration), nameof(Person6EveningTimeInBathroomAfterActivity),
                            nameof(Person6EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths));

                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesMorningHoursBathroom1),
                            nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2),
                            nameof(ActivityStartTimesMorningMinutesBathroom2));

                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// Written by the morning type setter from ScenarioDefaultTimeInBathroomAfterActivity, or
        /// set to null when the activity is cleared.
        /// </summary>
        public string Person6MorningTimeInBathroomAfterActivity {
            get { return _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", 5); }
            set {
                if (value != Person6MorningTimeInBathroomAfterActivity) {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", value, 5);

                    if (IsScenarioChangeOrReset) {
                        NotifyTabPropertiesChanged(nameof(Person6MorningTimeInBathroomAfterActivity));
                    }
                    else {
                        NotifyTabPropertiesChanged(nameof(Person6MorningActivityTypeAndCompartmentItem),
                            nameof(Person6MorningActivityDuration), nameof(Person6MorningTimeInBathroomAfterActivity),
                            nameof(Person6MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person6EveningActivityTypeAndCompartmentItem),
                            nameof(Person6EveningActivityDuration), nameof(Person6EveningTimeInBathroomAfterActivity),
                            nameof(Person6EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths));

                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesMorningHoursBathroom1),
                            nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2),
                            nameof(ActivityStartTimesMorningMinutesBathroom2));

                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// Stored under the morning helper setting name with index 5 and resolved against
        /// Person6PersonsHelpingWithBathList.
        /// </summary>
        public PersonItem Person6MorningPersonHelpingWithBathItem {
            get {
                var person6MorningPersonHelpingWithBath = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Morning.PersonHelpingWithBath", 5);

                // If Person6PersonsHelpingWithBathList is null or has no entry with the stored
                // People number, no helper is shown, although the number stays in the store.
                return Person6PersonsHelpingWithBathList?.Where(x => x.People == person6MorningPersonHelpingWithBath)?.FirstOrDefault();
            }
            set {
                if (value?.People != Person6MorningPersonHelpingWithBathItem?.People) {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.PersonHelpingWithBath", value?.People, 5);

                    if (IsScenarioChangeOrReset) {
                        NotifyTabPropertiesChanged(nameof(Person6MorningPersonHelpingWithBathItem));
                    }
                    else {
                        NotifyTabPropertiesChanged(nameof(Person6MorningActivityTypeAndCompartmentItem),
                            nameof(Person6MorningActivityDuration), nameof(Person6MorningTimeInBathroomAfterActivity),
                            nameof(Person6MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person6EveningActivityTypeAndCompartmentItem),
                            nameof(Person6EveningActivityDuration), nameof(Person6EveningTimeInBathroomAfterActivity),
                            nameof(Person6EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths));

                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesMorningHoursBathroom1),
                            nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2),
                            nameof(ActivityStartTimesMorningMinutesBathroom2));

                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// The sixth member's evening activity type uses the same store-then-reset flow as the
        /// morning one, but raises the evening start times and AwayFromHomeEndTimeHours.
        /// </summary>
        public GenericItem Person6EveningActivityTypeAndCompartmentItem {
            get {
                var person6EveningActivityTypeAndCompartment = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 5);

                return ActivityTypeAndCompartmentList?.Where(x => x.Value == person6EveningActivityTypeAndCompartment)?.FirstOrDefault();
            }
            set {
                // Blank values are folded to an empty string, so null and "" are the same choice
                // and switching between them writes nothing.
                if ((value?.Value ?? "") != (Person6EveningActivityTypeAndCompartmentItem?.Value ?? "")) {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", value?.Value, 5);

                    if (string.IsNullOrEmpty(value?.Value)) {
                        Person6EveningActivityDuration = null;
                        Person6EveningTimeInBathroomAfterActivity = null;
                        Person6EveningPersonHelpingWithBathItem = null;
                    }
                    else {
                        // Example: choosing "Showering - Shower #2" gives
                        // ScenarioDefaultShowerDuration, while "Tub bath - Bathroom #1" gives
                        // ScenarioDefaultBathDuration.
                        Person6EveningActivityDuration = (Person6EveningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #1" || Person6EveningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #2") ? GetDefaultParameter("ScenarioDefaultShowerDuration") : GetDefaultParameter("ScenarioDefaultBathDuration");
                        Person6EveningTimeInBathroomAfterActivity = GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        Person6EveningPersonHelpingWithBathItem = null;
                    }

                    if (!IsScenarioChangeOrReset) {
                        NotifyTabPropertiesChanged(nameof(IsPerson6EveningPersonHelpingWithBathEnabled));

                        NotifyTabPropertiesChanged(nameof(Person6MorningActivityTypeAndCompartmentItem),
                            nameof(Person6MorningActivityDuration), nameof(Person6MorningTimeInBathroomAfterActivity),
                            nameof(Person6MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person6EveningActivityTypeAndCompartmentItem),
                            nameof(Person6EveningActivityDuration), nameof(Person6EveningTimeInBathroomAfterActivity),
                            nameof(Person6EveningPersonHelpingWithBathItem));
                        // As with every evening setter, the away-from-home end hour is refreshed
                        // together with the gap between showers or baths.
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths),
                            nameof(AwayFromHomeEndTimeHours));

                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesEveningHoursBathroom1),
                            nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2),
                            nameof(ActivityStartTimesEveningMinutesBathroom2));

                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// Set to a default by the evening type setter; a manual edit here keeps the activity type
        /// and refreshes both of the sixth member's periods.
        /// </summary>
        public string Person6EveningActivityDuration {
            get { return _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityDuration", 5); }
            set {
                if (value != Person6EveningActivityDuration) {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityDuration", value, 5);

                    if (IsScenarioChangeOrReset) {
                        NotifyTabPropertiesChanged(nameof(Person6EveningActivityDuration));
                    }
                    else {
                        NotifyTabPropertiesChanged(nameof(Person6MorningActivityTypeAndCompartmentItem),
                            nameof(Person6MorningActivityDuration), nameof(Person6MorningTimeInBathroomAfterActivity),
                            nameof(Person6MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person6EveningActivityTypeAndCompartmentItem),
                            nameof(Person6EveningActivityDuration), nameof(Person6EveningTimeInBathroomAfterActivity),
                            nameof(Person6EveningPersonHelpingWithBathItem));
                        // Because this is an evening value, the evening timing fields are raised;
                        // the morning start times are left alone.
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths),
                            nameof(AwayFromHomeEndTimeHours));

                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesEveningHoursBathroom1),
                            nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2),
                            nameof(ActivityStartTimesEveningMinutesBathroom2));

                        // Called only outside a scenario change or reset, after the store write
                        // and all notifications, so end times use the saved duration.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        #endregion
    }
}
