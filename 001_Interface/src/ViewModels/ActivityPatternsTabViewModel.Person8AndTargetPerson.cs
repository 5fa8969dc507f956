/*
 * Exposes one occupant's morning and evening bathing settings, plus the tab's choice lists and
 * target person, as bindable properties. None of the setting properties keeps a backing field:
 * each one reads and writes a custom setting through _customSettingsService, so that service is
 * the only shared state. Each setter skips values that have not changed, stores the new value, and
 * then raises change notices for the related morning or evening fields, the time between
 * consecutive showers or baths, and the bathroom start times. It then calls the end-time refresh.
 * While IsScenarioChangeOrReset is true, only the property itself is announced and the refresh is
 * skipped. Choosing an activity type cascades into the duration, time-after and helper setters.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static BusinessObjects.Model.CustomSetting;
using Core;

namespace Interface.ViewModels
{
    public partial class ActivityPatternsTabViewModel :
        TabViewModelBase,
        IDataErrorInfo
    {
        /// <summary>
        /// The evening activity choice for the occupant stored under index 7. The getter maps the
        /// stored string back to a list entry, so it returns null when
        /// ActivityTypeAndCompartmentList is null or holds no entry with that value.
        /// </summary>
        public GenericItem Person8EveningActivityTypeAndCompartmentItem
        {
            get
            {
                // Every Person8 property in this class passes index 7 with its setting key, so the
                // evening and morning keys are shared across occupants and told apart only by this
                // index.
                var setting = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 7);
                // FirstOrDefault picks the first match, so if the list holds two items with the
                // same Value, only the first can ever be returned.
                return ActivityTypeAndCompartmentList?.Where(x => x.Value == setting).FirstOrDefault();
            }
            set
            {
                // Null and empty are treated as equal, so clearing a selection that was already
                // blank neither stores anything nor fires any cascade.
                if ((value?.Value ?? "") !=
                    (Person8EveningActivityTypeAndCompartmentItem?.Value ?? ""))
                {
                    // The value is stored before the defaults are chosen because the check below
                    // reads the choice back through the getter. If the new value is missing from
                    // the list, that read gives null and the bath default is used.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", value?.Value, 7);
                    
                    // Clearing the activity also clears its duration, time after and helper. Each
                    // of those setters raises its own notices and refreshes end times whenever its
                    // value actually changes.
                    if (string.IsNullOrEmpty(value?.Value))
                    {
                        Person8EveningActivityDuration = null;
                        Person8EveningTimeInBathroomAfterActivity = null;
                        Person8EveningPersonHelpingWithBathItem = null;
                    }
                    else
                    {
                        // Only the two Showering choices take the shower default, and every other
                        // non-empty choice takes the bath default. For example, "Tub bath - Shower
                        // #1" gets ScenarioDefaultBathDuration even though it uses a shower
                        // compartment.
                        Person8EveningActivityDuration = 
                            Person8EveningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #1" ||
                            Person8EveningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #2"
                                ? GetDefaultParameter("ScenarioDefaultShowerDuration")
                                : GetDefaultParameter("ScenarioDefaultBathDuration");
                        // Any new non-empty choice overwrites a duration or time-after value the
                        // user typed earlier with the scenario defaults.
                        Person8EveningTimeInBathroomAfterActivity =
                            GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        // The helper is reset on every non-empty change, so a helper picked for
                        // the previous activity does not carry over to the new one.
                        Person8EveningPersonHelpingWithBathItem = null;
                    }

                    // During a scenario change or reset, this setter raises no notices at all, not
                    // even for itself, and skips the end-time refresh. The nested setters above
                    // still announce their own properties.
                    if (!IsScenarioChangeOrReset)
                    {
                        // Whether the helper selector is enabled depends on the choice just
                        // stored, so it is announced first.
                        NotifyTabPropertiesChanged(nameof(IsPerson8EveningPersonHelpingWithBathEnabled));
                        NotifyTabPropertiesChanged(
                            nameof(Person8MorningActivityTypeAndCompartmentItem),
                            nameof(Person8MorningActivityDuration),
                            nameof(Person8MorningTimeInBathroomAfterActivity),
                            nameof(Person8MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person8EveningActivityTypeAndCompartmentItem),
                            nameof(Person8EveningActivityDuration),
                            nameof(Person8EveningTimeInBathroomAfterActivity),
                            nameof(Person8EveningPersonHelpingWithBathItem));
                        // Evening changes also announce AwayFromHomeEndTimeHours. The morning
                        // setters below leave it out and announce only
                        // TimeBetweenConsecutiveShowersOrBaths.
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths),
                            nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesEveningHoursBathroom1),
                            nameof(ActivityStartTimesEveningMinutesBathroom1),
                            nameof(ActivityStartTimesEveningHoursBathroom2),
                            nameof(ActivityStartTimesEveningMinutesBathroom2));
                        // Runs last so that it sees every value stored above, including any
                        // defaults filled in by the cascade.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// True when at least one enabled occupant's morning choice is one of the three options for
        /// Shower #1 or Bathroom #1. The `== true` turns a null choice or a null result into false,
        /// so an occupant with no choice never enables this.
        /// </summary>
        public bool ActivityEndTimesMorningBathroom1Enabled =>
            (IsPerson1Enabled && Person1MorningActivityTypeAndCompartmentItem?.Value?
                .In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true) ||
            (IsPerson2Enabled && Person2MorningActivityTypeAndCompartmentItem?.Value?
                .In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true) ||
            (IsPerson3Enabled && Person3MorningActivityTypeAndCompartmentItem?.Value?
                .In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true) ||
            (IsPerson4Enabled && Person4MorningActivityTypeAndCompartmentItem?.Value?
                .In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true) ||
            (IsPerson5Enabled && Person5MorningActivityTypeAndCompartmentItem?.Value?
                .In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true) ||
            (IsPerson6Enabled && Person6MorningActivityTypeAndCompartmentItem?.Value?
                .In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true) ||
            (IsPerson7Enabled && Person7MorningActivityTypeAndCompartmentItem?.Value?
                .In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true) ||
            (IsPerson8Enabled && Person8MorningActivityTypeAndCompartmentItem?.Value?
                .In("Showering - Shower #1", "Tub bath - Shower #1", "Tub bath - Bathroom #1") == true);
        /// <summary>
        /// A duration held as a string, so the change check is an ordinal string compare: "10" and
        /// "10.0" count as different and both get stored.
        /// </summary>
        public string Person8EveningActivityDuration
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityDuration", 7);
            set
            {
                if (value != Person8EveningActivityDuration)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityDuration", value, 7);

                    // In this mode only this property is announced; the related fields, start
                    // times and end-time refresh are left to whatever drives the scenario change
                    // or reset.
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(Person8EveningActivityDuration));
                    }
                    else
                    {
                        // Both the morning and evening groups are announced, even for an evening
                        // edit, so every field shown for this occupant rebinds together.
                        NotifyTabPropertiesChanged(
                            nameof(Person8MorningActivityTypeAndCompartmentItem),
                            nameof(Person8MorningActivityDuration),
                            nameof(Person8MorningTimeInBathroomAfterActivity),
                            nameof(Person8MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person8EveningActivityTypeAndCompartmentItem),
                            nameof(Person8EveningActivityDuration),
                            nameof(Person8EveningTimeInBathroomAfterActivity),
                            nameof(Person8EveningPersonHelpingWithBathItem));
                        // The evening start times for both bathrooms are announced because this
                        // value feeds into when the following activities can begin.
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths),
                            nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesEveningHoursBathroom1),
                            nameof(ActivityStartTimesEveningMinutesBathroom1),
                            nameof(ActivityStartTimesEveningHoursBathroom2),
                            nameof(ActivityStartTimesEveningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// Follows the same store-then-notify pattern as the evening duration and is also filled
        /// from a scenario default whenever a new evening activity is chosen.
        /// </summary>
        public string Person8EveningTimeInBathroomAfterActivity
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", 7);
            set
            {
                // Compared as raw strings, so assigning null over an empty stored value, or the
                // reverse, counts as a change.
                if (value != Person8EveningTimeInBathroomAfterActivity)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", value, 7);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(Person8EveningTimeInBathroomAfterActivity));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person8MorningActivityTypeAndCompartmentItem),
                            nameof(Person8MorningActivityDuration),
                            nameof(Person8MorningTimeInBathroomAfterActivity),
                            nameof(Person8MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person8EveningActivityTypeAndCompartmentItem),
                            nameof(Person8EveningActivityDuration),
                            nameof(Person8EveningTimeInBathroomAfterActivity),
                            nameof(Person8EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths),
                            nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesEveningHoursBathroom1),
                            nameof(ActivityStartTimesEveningMinutesBathroom1),
                            nameof(ActivityStartTimesEveningHoursBathroom2),
                            nameof(ActivityStartTimesEveningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// The evening bath helper, stored as the nullable People number of a PersonItem rather
        /// than as the item itself.
        /// </summary>
        public PersonItem Person8EveningPersonHelpingWithBathItem
        {
            get
            {
                // A missing setting reads as null, and the lookup then matches only an entry whose
                // People is also null.
                var setting = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Evening.PersonHelpingWithBath", 7);
                return Person8PersonsHelpingWithBathList?.Where(x => x.People == setting).FirstOrDefault(); ;
            }
            set
            {
                // Lifted int? comparison: null against null is equal and skips the write, while
                // null against a number counts as a change.
                if (value?.People != Person8EveningPersonHelpingWithBathItem?.People)
                {
                    // Passing null clears the stored helper; the activity type setter relies on
                    // this when it resets the helper.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.PersonHelpingWithBath", value?.People, 7);
                    
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(Person8EveningPersonHelpingWithBathItem));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person8MorningActivityTypeAndCompartmentItem),
                            nameof(Person8MorningActivityDuration),
                            nameof(Person8MorningTimeInBathroomAfterActivity),
                            nameof(Person8MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person8EveningActivityTypeAndCompartmentItem),
                            nameof(Person8EveningActivityDuration),
                            nameof(Person8EveningTimeInBathroomAfterActivity),
                            nameof(Person8EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths),
                            nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesEveningHoursBathroom1),
                            nameof(ActivityStartTimesEveningMinutesBathroom1),
                            nameof(ActivityStartTimesEveningHoursBathroom2),
                            nameof(ActivityStartTimesEveningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// Morning counterpart of the evening duration. It announces the morning start times for
        /// both bathrooms instead of the evening ones, and does not announce
        /// AwayFromHomeEndTimeHours.
        /// </summary>
        public string Person8MorningActivityDuration
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityDuration", 7);
            set
            {
                if (value != Person8MorningActivityDuration)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityDuration", value, 7);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(Person8MorningActivityDuration));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person8MorningActivityTypeAndCompartmentItem),
                            nameof(Person8MorningActivityDuration),
                            nameof(Person8MorningTimeInBathroomAfterActivity),
                            nameof(Person8MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person8EveningActivityTypeAndCompartmentItem),
                            nameof(Person8EveningActivityDuration),
                            nameof(Person8EveningTimeInBathroomAfterActivity),
                            nameof(Person8EveningPersonHelpingWithBathItem));
                        // Unlike the evening setters, the morning ones do not touch
                        // AwayFromHomeEndTimeHours.
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesMorningHoursBathroom1),
                            nameof(ActivityStartTimesMorningMinutesBathroom1),
                            nameof(ActivityStartTimesMorningHoursBathroom2),
                            nameof(ActivityStartTimesMorningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// The time spent in the bathroom after the morning activity, kept as a string under index
        /// 7, with the same change check and notice pattern as the morning duration.
        /// </summary>
        public string Person8MorningTimeInBathroomAfterActivity
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", 7);
            set
            {
                if (value != Person8MorningTimeInBathroomAfterActivity)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", value, 7);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(Person8MorningTimeInBathroomAfterActivity));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person8MorningActivityTypeAndCompartmentItem),
                            nameof(Person8MorningActivityDuration),
                            nameof(Person8MorningTimeInBathroomAfterActivity),
                            nameof(Person8MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person8EveningActivityTypeAndCompartmentItem),
                            nameof(Person8EveningActivityDuration),
                            nameof(Person8EveningTimeInBathroomAfterActivity),
                            nameof(Person8EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesMorningHoursBathroom1),
                            nameof(ActivityStartTimesMorningMinutesBathroom1),
                            nameof(ActivityStartTimesMorningHoursBathroom2),
                            nameof(ActivityStartTimesMorningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// The morning helper, resolved from the same Person8PersonsHelpingWithBathList as the
        /// evening helper, so the two choices always come from one candidate list.
        /// </summary>
        public PersonItem Person8MorningPersonHelpingWithBathItem
        {
            get
            {
                var setting = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Morning.PersonHelpingWithBath", 7);
                return Person8PersonsHelpingWithBathList?.Where(x => x.People == setting).FirstOrDefault(); ;
            }
            set
            {
                // With the list null, the getter returns null, so any non-null value counts as a
                // change and gets stored.
                if (value?.People != Person8MorningPersonHelpingWithBathItem?.People)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.PersonHelpingWithBath", value?.People, 7);
                    
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(Person8MorningPersonHelpingWithBathItem));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person8MorningActivityTypeAndCompartmentItem),
                            nameof(Person8MorningActivityDuration),
                            nameof(Person8MorningTimeInBathroomAfterActivity),
                            nameof(Person8MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person8EveningActivityTypeAndCompartmentItem),
                            nameof(Person8EveningActivityDuration),
                            nameof(Person8EveningTimeInBathroomAfterActivity),
                            nameof(Person8EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesMorningHoursBathroom1),
                            nameof(ActivityStartTimesMorningMinutesBathroom1),
                            nameof(ActivityStartTimesMorningHoursBathroom2),
                            nameof(ActivityStartTimesMorningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// The shared source for every activity choice lookup. The item getters search this list on
        /// each read, so replacing it changes what they return without touching any stored setting.
        /// </summary>
        public List<GenericItem> ActivityTypeAndCompartmentList
        {
            get => _activityTypeAndCompartmentList;
            set
            {
                // Stored as given, without a copy, so a later change to the same list object is
                // seen by the lookups but raises no notice.
                _activityTypeAndCompartmentList = value;
                NotifyTabPropertiesChanged(nameof(ActivityTypeAndCompartmentList));
                // ResetActivityPatternTab is announced too, so anything bound to it is
                // re-evaluated once the choices change.
                NotifyTabPropertiesChanged("ResetActivityPatternTab");
            }
        }
        /// <summary>
        /// Replacing the candidate list re-resolves the target person against it and writes the
        /// result back through TargetPersonItem.
        /// </summary>
        public List<PersonItem> TargetPersonList
        {
            get => _targetPersonList;
            set
            {
                _targetPersonList = value;
                // Uses an Identifiers key with no index, so the target person is a single setting
                // rather than one per occupant.
                var targetPerson = _customSettingsService.GetCustomSetting<int?>(Identifiers.ActivityPatterns.TargetPerson);
                // If the stored person is absent from the new list, this assigns null, and the
                // setter then overwrites the stored setting with null. For example, a stored 3
                // with a new list of People 1 and 2 leaves no target person.
                TargetPersonItem = TargetPersonList?.Where(x => x.People == targetPerson).FirstOrDefault();
                NotifyTabPropertiesChanged(nameof(TargetPersonList));
                NotifyTabPropertiesChanged("ResetActivityPatternTab");
            }
        }
        /// <summary>
        /// The getter recomputes the match from storage on every read, so it stays in step with
        /// TargetPersonList without a backing field.
        /// </summary>
        public PersonItem TargetPersonItem
        {
            get
            {
                var targetPerson = _customSettingsService.GetCustomSetting<int?>(Identifiers.ActivityPatterns.TargetPerson);
                // Returns null when the list is unset, even though a target person may still be
                // stored.
                return TargetPersonList?.Where(x => x.People == targetPerson).FirstOrDefault(); ;
            }
            set
            {   
                // No change check here: every assignment writes the setting and raises a notice,
                // including the write-back made from the TargetPersonList setter.
                _customSettingsService.SetCustomSetting(Identifiers.ActivityPatterns.TargetPerson, value?.People);
                NotifyTabPropertiesChanged(nameof(TargetPersonItem));
            }
        }
    }
}
