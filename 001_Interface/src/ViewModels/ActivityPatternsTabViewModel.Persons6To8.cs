/*
 * Keeps the morning and evening bathroom plans of residents six to eight in the custom settings
 * service, under one key per field plus a zero-based slot: person 6 uses slot 5, person 7 slot 6
 * and person 8 slot 7. Nothing is cached, so every getter reads the service again, and the
 * selection getters map a stored value back to an item in a list. A setter writes only when the
 * value differs from what is stored. During a scenario change or reset it raises just its own
 * name; otherwise it raises the person's whole morning and evening group plus the shared timing
 * figures, then refreshes the end times. Choosing an activity type cascades into the duration,
 * time-after and helper setters, each of which writes and notifies on its own.
 */
using Business.Services;
using Core;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Interface.ViewModels
{
    public partial class ActivityPatternsTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        #region 6Person
        /// <summary>
        /// Person 6's evening time in the bathroom after the activity, kept as text in slot 5.
        /// Nothing here parses it or checks its range, and null is passed to the service unchanged.
        /// </summary>
        public string Person6EveningTimeInBathroomAfterActivity
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", 5);
            set
            {
                // The current value is read through the getter, so equal assignments write
                // nothing. This is what stops a default set by the activity setter from notifying
                // again when it matches what is already stored. Null and empty text count as
                // different values here.
                if (value != Person6EveningTimeInBathroomAfterActivity)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", value, 5);

                    // On this path only this property is raised. The other bindings, the gap
                    // between baths and the start times are not raised, and the end times are not
                    // refreshed.
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person6EveningTimeInBathroomAfterActivity));
                    }
                    else
                    {
                        // Person 6's morning and evening groups are raised together, so the view
                        // re-reads all eight of this person's bindings whichever one changed.
                        NotifyTabPropertiesChanged(
                            nameof(Person6MorningActivityTypeAndCompartmentItem), nameof(Person6MorningActivityDuration), nameof(Person6MorningTimeInBathroomAfterActivity), nameof(Person6MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person6EveningActivityTypeAndCompartmentItem), nameof(Person6EveningActivityDuration), nameof(Person6EveningTimeInBathroomAfterActivity), nameof(Person6EveningPersonHelpingWithBathItem));
                        // Evening edits raise AwayFromHomeEndTimeHours as well as the gap between
                        // consecutive showers or baths. Morning edits raise only the gap.
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths), nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                        // The end times are refreshed only after every notification above has been
                        // raised.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// The helper is stored as the People number of a PersonItem in slot 5, not as the item
        /// itself.
        /// </summary>
        public PersonItem Person6EveningPersonHelpingWithBathItem
        {
            get
            {
                int? person6EveningPersonHelpingWithBath = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Evening.PersonHelpingWithBath", 5);
                // Matches the stored number against Person6PersonsHelpingWithBathList. If the list
                // is null or has no item with that number, the getter returns null even though a
                // number is stored.
                return Person6PersonsHelpingWithBathList?.Where(x => x.People == person6EveningPersonHelpingWithBath).FirstOrDefault();
            }
            set
            {
                // Compares People numbers, so a different PersonItem instance with the same number
                // writes nothing. Assigning null when the getter already yields null is also
                // skipped, because both sides are null.
                if (value?.People != Person6EveningPersonHelpingWithBathItem?.People)
                {
                    // A null item stores a null number, which the getter maps back to no item.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.PersonHelpingWithBath", value?.People, 5);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person6EveningPersonHelpingWithBathItem));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person6MorningActivityTypeAndCompartmentItem), nameof(Person6MorningActivityDuration), nameof(Person6MorningTimeInBathroomAfterActivity), nameof(Person6MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person6EveningActivityTypeAndCompartmentItem), nameof(Person6EveningActivityDuration), nameof(Person6EveningTimeInBathroomAfterActivity), nameof(Person6EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths), nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        #endregion

        #region 7Person
        /// <summary>
        /// True from seven persons upward. For example, NumberOfPersons 6 gives false, and 7 or 8
        /// gives true.
        /// </summary>
        public bool IsPerson7Enabled => NumberOfPersons >= 7;
        /// <summary>
        /// False whenever person 7 is disabled. Otherwise the result is the In test of the morning
        /// activity Value, which is null when nothing is selected, against the four tub-bath
        /// entries; no showering entry is among them. The activity setter raises this property
        /// after a change.
        /// </summary>
        public bool IsPerson7MorningPersonHelpingWithBathEnabled => IsPerson7Enabled && (Person7MorningActivityTypeAndCompartmentItem?.Value).In("Tub bath - Bathroom #1", "Tub bath - Bathroom #2", "Tub bath - Shower #1", "Tub bath - Shower #2");
        public bool IsPerson7EveningPersonHelpingWithBathEnabled => IsPerson7Enabled && (Person7EveningActivityTypeAndCompartmentItem?.Value).In("Tub bath - Bathroom #1", "Tub bath - Bathroom #2", "Tub bath - Shower #1", "Tub bath - Shower #2");
        /// <summary>
        /// Replacing the list raises only the list. The helper item properties that look up in it
        /// are not raised here, so their bindings keep their old values until something else raises
        /// them.
        /// </summary>
        public List<PersonItem> Person7PersonsHelpingWithBathList { get => _person7PersonsHelpingWithBathList; set { _person7PersonsHelpingWithBathList = value; NotifyTabPropertiesChanged(nameof(Person7PersonsHelpingWithBathList)); } }
        /// <summary>
        /// Person 7's morning activity, kept as the item's Value text in slot 6. The getter maps it
        /// back through ActivityTypeAndCompartmentList and returns null when that list is unset or
        /// does not contain the text.
        /// </summary>
        public GenericItem Person7MorningActivityTypeAndCompartmentItem
        {
            get
            {
                string person7MorningActivityTypeAndCompartment = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 6);
                return ActivityTypeAndCompartmentList?.Where(x => x.Value == person7MorningActivityTypeAndCompartment).FirstOrDefault();
            }
            set
            {
                // Null and empty are treated as the same value, so switching between no item and
                // an item with an empty Value writes nothing.
                if ((value?.Value ?? "") != (Person7MorningActivityTypeAndCompartmentItem?.Value ?? ""))
                {
                    // This write has to come before the dependent fields are reset, because the
                    // duration choice below reads the selection back through the getter.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", value?.Value, 6);

                    // Clearing the activity clears its three dependent fields. Each assignment
                    // goes through its own setter, which writes and notifies only if the stored
                    // value was not already null.
                    if (string.IsNullOrEmpty(value?.Value))
                    {
                        Person7MorningActivityDuration = null;
                        Person7MorningTimeInBathroomAfterActivity = null;
                        Person7MorningPersonHelpingWithBathItem = null;
                    }
                    else
                    {
                        // Shower entries get the default shower duration; every other entry, tub
                        // baths included, gets the default bath duration. For example, "Showering
                        // - Shower #2" stores ScenarioDefaultShowerDuration and "Tub bath - Shower
                        // #1" stores ScenarioDefaultBathDuration. Because the test uses the
                        // getter, a Value that is not in ActivityTypeAndCompartmentList falls to
                        // the bath default.
                        Person7MorningActivityDuration = (Person7MorningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #1" || Person7MorningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #2") ? GetDefaultParameter("ScenarioDefaultShowerDuration") : GetDefaultParameter("ScenarioDefaultBathDuration");
                        Person7MorningTimeInBathroomAfterActivity = GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        // Any earlier helper is dropped on every activity change, even from one
                        // tub bath to another, so the helper must be chosen again.
                        Person7MorningPersonHelpingWithBathItem = null;
                    }

                    // During a scenario change or reset this setter raises nothing itself. Only
                    // the nested setters above raise their own names, and the end times are not
                    // refreshed here.
                    if (IsScenarioChangeOrReset == false)
                    {
                        // The helper-enabled flag depends on the activity that just changed, and
                        // none of the nested value setters raise it, so it is raised here.
                        NotifyTabPropertiesChanged(
                            nameof(IsPerson7MorningPersonHelpingWithBathEnabled));
                        NotifyTabPropertiesChanged(
                            nameof(Person7MorningActivityTypeAndCompartmentItem), nameof(Person7MorningActivityDuration), nameof(Person7MorningTimeInBathroomAfterActivity), nameof(Person7MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person7EveningActivityTypeAndCompartmentItem), nameof(Person7EveningActivityDuration), nameof(Person7EveningTimeInBathroomAfterActivity), nameof(Person7EveningPersonHelpingWithBathItem));
                        // Morning edits raise the gap between consecutive showers or baths but not
                        // AwayFromHomeEndTimeHours.
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths));
                        // Only the morning start times of both bathrooms are raised; morning edits
                        // leave the evening start times alone.
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        // The nested setters above may already have called this when their values
                        // changed, so one activity change can refresh the end times up to four
                        // times.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// Person 7's morning duration text in slot 6. The activity setter sets it to a default, or
        /// to null when the activity is cleared.
        /// </summary>
        public string Person7MorningActivityDuration
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityDuration", 6);
            set
            {
                if (value != Person7MorningActivityDuration)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityDuration", value, 6);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person7MorningActivityDuration));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person7MorningActivityTypeAndCompartmentItem), nameof(Person7MorningActivityDuration), nameof(Person7MorningTimeInBathroomAfterActivity), nameof(Person7MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person7EveningActivityTypeAndCompartmentItem), nameof(Person7EveningActivityDuration), nameof(Person7EveningTimeInBathroomAfterActivity), nameof(Person7EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// Follows the same write-then-notify pattern as the duration. The activity setter fills it
        /// from ScenarioDefaultTimeInBathroomAfterActivity for any chosen activity, shower or bath.
        /// </summary>
        public string Person7MorningTimeInBathroomAfterActivity
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", 6);
            set
            {
                if (value != Person7MorningTimeInBathroomAfterActivity)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", value, 6);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person7MorningTimeInBathroomAfterActivity));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person7MorningActivityTypeAndCompartmentItem), nameof(Person7MorningActivityDuration), nameof(Person7MorningTimeInBathroomAfterActivity), nameof(Person7MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person7EveningActivityTypeAndCompartmentItem), nameof(Person7EveningActivityDuration), nameof(Person7EveningTimeInBathroomAfterActivity), nameof(Person7EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// The helper for person 7's morning bath, kept as a People number in slot 6. The activity
        /// setter resets it to null on every activity change.
        /// </summary>
        public PersonItem Person7MorningPersonHelpingWithBathItem
        {
            get
            {
                int? person7MorningPersonHelpingWithBath = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Morning.PersonHelpingWithBath", 6);
                // Looks up Person7PersonsHelpingWithBathList, so while that list is unset the
                // getter yields null for any stored number.
                return Person7PersonsHelpingWithBathList?.Where(x => x.People == person7MorningPersonHelpingWithBath).FirstOrDefault();
            }
            set
            {
                // The current side comes from the getter. If a number is stored but has no
                // matching item in the list, the getter yields null, so assigning null is skipped
                // and the stored number stays.
                if (value?.People != Person7MorningPersonHelpingWithBathItem?.People)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.PersonHelpingWithBath", value?.People, 6);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person7MorningPersonHelpingWithBathItem));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person7MorningActivityTypeAndCompartmentItem), nameof(Person7MorningActivityDuration), nameof(Person7MorningTimeInBathroomAfterActivity), nameof(Person7MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person7EveningActivityTypeAndCompartmentItem), nameof(Person7EveningActivityDuration), nameof(Person7EveningTimeInBathroomAfterActivity), nameof(Person7EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// The evening counterpart of the morning activity, in slot 6, with the same clearing and
        /// default cascade.
        /// </summary>
        public GenericItem Person7EveningActivityTypeAndCompartmentItem
        {
            get
            {
                string person7EveningActivityTypeAndCompartment = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 6);
                return ActivityTypeAndCompartmentList?.Where(x => x.Value == person7EveningActivityTypeAndCompartment).FirstOrDefault();
            }
            set
            {
                if ((value?.Value ?? "") != (Person7EveningActivityTypeAndCompartmentItem?.Value ?? ""))
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", value?.Value, 6);

                    if (string.IsNullOrEmpty(value?.Value))
                    {
                        Person7EveningActivityDuration = null;
                        Person7EveningTimeInBathroomAfterActivity = null;
                        Person7EveningPersonHelpingWithBathItem = null;
                    }
                    else
                    {
                        // Makes the same shower-or-bath choice as the morning. For example, "Tub
                        // bath - Bathroom #2" gets ScenarioDefaultBathDuration.
                        Person7EveningActivityDuration = (Person7EveningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #1" || Person7EveningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #2") ? GetDefaultParameter("ScenarioDefaultShowerDuration") : GetDefaultParameter("ScenarioDefaultBathDuration");
                        Person7EveningTimeInBathroomAfterActivity = GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        Person7EveningPersonHelpingWithBathItem = null;
                    }

                    // The evening path raises the evening helper flag, AwayFromHomeEndTimeHours
                    // and the evening start times instead of the morning ones.
                    if (IsScenarioChangeOrReset == false)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(IsPerson7EveningPersonHelpingWithBathEnabled));
                        NotifyTabPropertiesChanged(
                            nameof(Person7MorningActivityTypeAndCompartmentItem), nameof(Person7MorningActivityDuration), nameof(Person7MorningTimeInBathroomAfterActivity), nameof(Person7MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person7EveningActivityTypeAndCompartmentItem), nameof(Person7EveningActivityDuration), nameof(Person7EveningTimeInBathroomAfterActivity), nameof(Person7EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths), nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// Person 7's evening duration text. Its edits raise the evening start times and
        /// AwayFromHomeEndTimeHours.
        /// </summary>
        public string Person7EveningActivityDuration
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityDuration", 6);
            set
            {
                if (value != Person7EveningActivityDuration)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityDuration", value, 6);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person7EveningActivityDuration));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person7MorningActivityTypeAndCompartmentItem), nameof(Person7MorningActivityDuration), nameof(Person7MorningTimeInBathroomAfterActivity), nameof(Person7MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person7EveningActivityTypeAndCompartmentItem), nameof(Person7EveningActivityDuration), nameof(Person7EveningTimeInBathroomAfterActivity), nameof(Person7EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths), nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// Person 7's evening time after the activity, in slot 6. Nothing here checks that the text
        /// is numeric.
        /// </summary>
        public string Person7EveningTimeInBathroomAfterActivity
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", 6);
            set
            {
                if (value != Person7EveningTimeInBathroomAfterActivity)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", value, 6);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person7EveningTimeInBathroomAfterActivity));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person7MorningActivityTypeAndCompartmentItem), nameof(Person7MorningActivityDuration), nameof(Person7MorningTimeInBathroomAfterActivity), nameof(Person7MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person7EveningActivityTypeAndCompartmentItem), nameof(Person7EveningActivityDuration), nameof(Person7EveningTimeInBathroomAfterActivity), nameof(Person7EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths), nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// Person 7's evening helper in slot 6, chosen from the same
        /// Person7PersonsHelpingWithBathList as the morning helper.
        /// </summary>
        public PersonItem Person7EveningPersonHelpingWithBathItem
        {
            get
            {
                int? person7EveningPersonHelpingWithBath = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Evening.PersonHelpingWithBath", 6);
                return Person7PersonsHelpingWithBathList?.Where(x => x.People == person7EveningPersonHelpingWithBath).FirstOrDefault();
            }
            set
            {
                if (value?.People != Person7EveningPersonHelpingWithBathItem?.People)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.PersonHelpingWithBath", value?.People, 6);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person7EveningPersonHelpingWithBathItem));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person7MorningActivityTypeAndCompartmentItem), nameof(Person7MorningActivityDuration), nameof(Person7MorningTimeInBathroomAfterActivity), nameof(Person7MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person7EveningActivityTypeAndCompartmentItem), nameof(Person7EveningActivityDuration), nameof(Person7EveningTimeInBathroomAfterActivity), nameof(Person7EveningPersonHelpingWithBathItem));
                        // Like every evening field, a change of helper raises
                        // AwayFromHomeEndTimeHours and the gap, even though only who helps has
                        // changed.
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths), nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        #endregion

        #region 8Person
        /// <summary>
        /// True only at eight persons or more; with seven it is false.
        /// </summary>
        public bool IsPerson8Enabled => NumberOfPersons >= 8;
        /// <summary>
        /// Follows the person 7 rule: false while person 8 is disabled, otherwise the In test of
        /// the morning activity against the four tub-bath entries.
        /// </summary>
        public bool IsPerson8MorningPersonHelpingWithBathEnabled => IsPerson8Enabled && (Person8MorningActivityTypeAndCompartmentItem?.Value).In("Tub bath - Bathroom #1", "Tub bath - Bathroom #2", "Tub bath - Shower #1", "Tub bath - Shower #2");
        public bool IsPerson8EveningPersonHelpingWithBathEnabled => IsPerson8Enabled && (Person8EveningActivityTypeAndCompartmentItem?.Value).In("Tub bath - Bathroom #1", "Tub bath - Bathroom #2", "Tub bath - Shower #1", "Tub bath - Shower #2");
        /// <summary>
        /// Person 8's own helper list. As with person 7, replacing it does not raise the helper
        /// item properties.
        /// </summary>
        public List<PersonItem> Person8PersonsHelpingWithBathList { get => _person8PersonsHelpingWithBathList; set { _person8PersonsHelpingWithBathList = value; NotifyTabPropertiesChanged(nameof(Person8PersonsHelpingWithBathList)); } }
        /// <summary>
        /// Person 8's morning activity in slot 7, with the same cascade as person 7. A shower entry
        /// gets the shower default duration, any other entry gets the bath default, and the helper
        /// is cleared.
        /// </summary>
        public GenericItem Person8MorningActivityTypeAndCompartmentItem
        {
            get
            {
                string person8MorningActivityTypeAndCompartment = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 7);
                return ActivityTypeAndCompartmentList?.Where(x => x.Value == person8MorningActivityTypeAndCompartment).FirstOrDefault();
            }
            set
            {
                if ((value?.Value ?? "") != (Person8MorningActivityTypeAndCompartmentItem?.Value ?? ""))
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", value?.Value, 7);

                    // An empty or null selection clears the duration, the time after and the
                    // helper for person 8's morning.
                    if (string.IsNullOrEmpty(value?.Value))
                    {
                        Person8MorningActivityDuration = null;
                        Person8MorningTimeInBathroomAfterActivity = null;
                        Person8MorningPersonHelpingWithBathItem = null;
                    }
                    else
                    {
                        // The selection is read back through the getter after the write to slot 7.
                        // For example, "Showering - Shower #1" yields
                        // ScenarioDefaultShowerDuration.
                        Person8MorningActivityDuration = (Person8MorningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #1" || Person8MorningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #2") ? GetDefaultParameter("ScenarioDefaultShowerDuration") : GetDefaultParameter("ScenarioDefaultBathDuration");
                        Person8MorningTimeInBathroomAfterActivity = GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        Person8MorningPersonHelpingWithBathItem = null;
                    }

                    if (IsScenarioChangeOrReset == false)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(IsPerson8MorningPersonHelpingWithBathEnabled));
                        NotifyTabPropertiesChanged(
                            nameof(Person8MorningActivityTypeAndCompartmentItem), nameof(Person8MorningActivityDuration), nameof(Person8MorningTimeInBathroomAfterActivity), nameof(Person8MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person8EveningActivityTypeAndCompartmentItem), nameof(Person8EveningActivityDuration), nameof(Person8EveningTimeInBathroomAfterActivity), nameof(Person8EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        // Called last, after the gap and the morning start times of both bathrooms
                        // have been raised.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        #endregion
    }
}
