/*
 * Keeps the morning and evening bathroom activity of the third to fifth household member in a
 * custom settings store. Each value is saved under a shared key plus a zero-based person index: 2
 * for the third person, 3 for the fourth and 4 for the fifth. Getters read the stored value on
 * every call, and list-backed fields resolve it to the matching item of a bound list. Setters
 * write only on a real change, then raise notices for the whole activity table, the gap between
 * showers and the bathroom start times, and finally recompute end times. Picking an activity type
 * fills in or clears the duration, the time spent afterwards and the helper by running their
 * setters in turn.
 */
using Business.Services;
using Core;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Interface.ViewModels
{
    public partial class ActivityPatternsTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        // 3rd Person's Evening Activity
        public PersonItem Person3EveningPersonHelpingWithBathItem
        {
            get
            {
                // The setting holds only the helper's People number, and index 2 selects the third
                // person's slot under the shared evening key.
                var person3EveningPersonHelpingWithBath = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Evening.PersonHelpingWithBath", 2);
                // The result is null when the list is unset or has no entry with the stored
                // number, so a stored helper reads back empty until a list holding that number is
                // assigned.
                var result = Person3PersonsHelpingWithBathList?.Where(x => x.People == person3EveningPersonHelpingWithBath).FirstOrDefault();
                return result;
            }
            set
            {
                // Only the People number is compared, so assigning another item with the same
                // number is ignored. Assigning null when nothing is stored is ignored as well.
                var person3EveningPersonHelpingWithBath = value?.People;
                if (person3EveningPersonHelpingWithBath != Person3EveningPersonHelpingWithBathItem?.People)
                {
                    // A null value stores null, which clears the saved helper for the third
                    // person.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.PersonHelpingWithBath", value?.People, 2);

                    // Update View
                    if (IsScenarioChangeOrReset)
                    {
                        // During a scenario change or reset, only this property is announced and
                        // end times are not recomputed.
                        NotifyTabPropertiesChanged(nameof(Person3EveningPersonHelpingWithBathItem));
                    }
                    else
                    {
                        // Outside a reset, the third person's whole morning and evening rows are
                        // re-read so the table shows what was just stored.
                        NotifyTabPropertiesChanged(nameof(Person3MorningActivityTypeAndCompartmentItem), nameof(Person3MorningActivityDuration), nameof(Person3MorningTimeInBathroomAfterActivity), nameof(Person3MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person3EveningActivityTypeAndCompartmentItem), nameof(Person3EveningActivityDuration), nameof(Person3EveningTimeInBathroomAfterActivity), nameof(Person3EveningPersonHelpingWithBathItem));
                        // Evening setters also refresh the away-from-home end hour, while the
                        // morning setters below leave it out.
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths), nameof(AwayFromHomeEndTimeHours));
                        // Only the evening start times are refreshed, because this field belongs
                        // to the evening activity.
                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1),nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                        // Runs last, after every notice above has gone out.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        // 4th Person Activity
        public bool IsPerson4Enabled {
            get {
                // With NumberOfPersons at 3 this returns false, and with 4 or more it returns
                // true. Every fourth-person helper flag below is gated on it.
                return NumberOfPersons >= 4;
            }
        }
        public bool IsPerson4MorningPersonHelpingWithBathEnabled
        {
            get
            {
                // This is true only for a household of at least four whose morning choice passes
                // the In check against the four tub bath entries. When nothing is selected, the
                // null-conditional hands null to In, and a shower choice is not among the listed
                // entries.
                var result = IsPerson4Enabled && (Person4MorningActivityTypeAndCompartmentItem?.Value).In("Tub bath - Bathroom #1",
                                                                                                        "Tub bath - Bathroom #2",
                                                                                                        "Tub bath - Shower #1",
                                                                                                        "Tub bath - Shower #2");
                return result;
            }
        }

        public bool IsPerson4EveningPersonHelpingWithBathEnabled
        {
            get
            {
                // Same rule as the morning flag, applied to the evening choice, so each half of
                // the day can enable the helper field on its own.
                var result = IsPerson4Enabled && (Person4EveningActivityTypeAndCompartmentItem?.Value).In("Tub bath - Bathroom #1",
                                                                                                        "Tub bath - Bathroom #2",
                                                                                                        "Tub bath - Shower #1",
                                                                                                        "Tub bath - Shower #2");
                return result;
            }
        }

        public List<PersonItem> Person4PersonsHelpingWithBathList
        {
            get
            {
                return _person4PersonsHelpingWithBathList;
            }
            set
            {
                // Replacing the list changes what both fourth-person helper getters resolve to. A
                // stored number that is missing from the new list reads back as null, while the
                // setting itself keeps it.
                _person4PersonsHelpingWithBathList = value;
                // Only the list is announced here, and the morning and evening helper items are
                // not re-raised.
                NotifyTabPropertiesChanged(nameof(Person4PersonsHelpingWithBathList));
            }
        }

        public GenericItem Person4MorningActivityTypeAndCompartmentItem
        {
            get
            {
                // Index 3 is the fourth person's slot, and what is stored is the item's Value
                // text, not the item.
                var person4MorningActivityTypeAndCompartment = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 3);
                // The result is null if the list is unset or no entry carries the stored text.
                var result = ActivityTypeAndCompartmentList?.Where(x => x.Value == person4MorningActivityTypeAndCompartment).FirstOrDefault();
                return result;
            }
            set
            {
                // Null and empty count as the same blank choice, so blanking an already blank
                // activity neither writes nor cascades.
                if ((value?.Value ?? "") != (Person4MorningActivityTypeAndCompartmentItem?.Value ?? ""))
                {
                    // This is written before the defaults below, because the duration default
                    // re-reads the activity through the getter.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", value?.Value, 3);

                    // Blank activity in Morning/Evening then remove all morning/evening activity information
                    if (string.IsNullOrEmpty(value?.Value))
                    {
                        // Blank activity 
                        Person4MorningActivityDuration = null;
                        // Each of these assignments runs its own setter, so a field that actually
                        // changes sends its own notices and, outside a reset, recomputes end times
                        // itself.
                        Person4MorningTimeInBathroomAfterActivity = null;
                        Person4MorningPersonHelpingWithBathItem = null;

                    }
                    else
                    {
                        // Manually trigger Activity Duration and Time in Bathroom After Activity updates to occur outside activity status to ensure activity end time updates do not occur until both values have been updated and revalidated
                        Person4MorningActivityDuration = Person4MorningActivityTypeAndCompartmentItem?.Value =="Showering - Shower #1" || Person4MorningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #2" ? GetDefaultParameter("ScenarioDefaultShowerDuration") : GetDefaultParameter("ScenarioDefaultBathDuration");
                        // The duration above gets the shower default only for the two Showering
                        // entries as read back by the getter. Every other choice, tub baths
                        // included, gets the bath default, as does a value absent from the list,
                        // which reads back as null. The time spent afterwards always gets its
                        // scenario default.
                        Person4MorningTimeInBathroomAfterActivity = GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        // The helper is cleared on every non-blank change. For example, moving
                        // from "Tub bath - Bathroom #1" to "Tub bath - Bathroom #2" drops the
                        // chosen helper.
                        Person4MorningPersonHelpingWithBathItem = null;

                    }

                    // Update View
                    if (!IsScenarioChangeOrReset)
                    {
                        // Person Helping With Bath Text Control Visibility
                        NotifyTabPropertiesChanged(nameof(IsPerson4MorningPersonHelpingWithBathEnabled));

                        // Update Activities Table
                        NotifyTabPropertiesChanged(nameof(Person4MorningActivityTypeAndCompartmentItem), nameof(Person4MorningActivityDuration), nameof(Person4MorningTimeInBathroomAfterActivity), nameof(Person4MorningPersonHelpingWithBathItem));
                        // The evening row is refreshed as well, so both halves of the fourth
                        // person's table stay in step.
                        NotifyTabPropertiesChanged(nameof(Person4EveningActivityTypeAndCompartmentItem), nameof(Person4EveningActivityDuration), nameof(Person4EveningTimeInBathroomAfterActivity), nameof(Person4EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths));
                        // Only the morning start times are refreshed, since the morning activity
                        // changed.
                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1),nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        // Unlike the other setters, this one raises no notice at all during a
                        // scenario change or reset, not even its own name.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        public string Person4MorningActivityDuration
        {
            get
            {
                // Returns the raw stored text, or whatever the store yields when nothing has been
                // set.
                var result = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityDuration", 3);
                return result;
            }
            set
            {

                // This is a plain string comparison, so null and empty differ here: setting ""
                // over null writes and notifies.
                if (value != Person4MorningActivityDuration)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityDuration", value, 3);

                    // Update View
                    if (IsScenarioChangeOrReset)
                    {
                        // During a scenario change or reset, only the duration itself is
                        // refreshed.
                        NotifyTabPropertiesChanged(nameof(Person4MorningActivityDuration));
                    }
                    else
                    {
                        // Update Activities Table
                        NotifyTabPropertiesChanged(nameof(Person4MorningActivityTypeAndCompartmentItem), nameof(Person4MorningActivityDuration), nameof(Person4MorningTimeInBathroomAfterActivity), nameof(Person4MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person4EveningActivityTypeAndCompartmentItem), nameof(Person4EveningActivityDuration), nameof(Person4EveningTimeInBathroomAfterActivity), nameof(Person4EveningPersonHelpingWithBathItem));
                        // The gap between consecutive showers or baths depends on the durations,
                        // so it is re-read after every change.
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1),nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        // The end times follow from the new duration, so they are recomputed after
                        // the notices.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        public string Person4MorningTimeInBathroomAfterActivity
        {
            get
            {
                // This is the same key family as the duration, with index 3 for the fourth
                // person's morning.
                var result = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", 3);
                return result;
            }
            set
            {
                // An unchanged value, including null over null during the blank-activity cascade,
                // returns without writing or notifying.
                if (value != Person4MorningTimeInBathroomAfterActivity)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", value, 3);

                    // Update View
                    if (IsScenarioChangeOrReset)
                    {
                        // This reset path keeps the recompute out, just as the duration setter
                        // does.
                        NotifyTabPropertiesChanged(nameof(Person4MorningTimeInBathroomAfterActivity));
                    }
                    else
                    {
                        // Update Activities Table
                        NotifyTabPropertiesChanged(nameof(Person4MorningActivityTypeAndCompartmentItem), nameof(Person4MorningActivityDuration), nameof(Person4MorningTimeInBathroomAfterActivity), nameof(Person4MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person4EveningActivityTypeAndCompartmentItem), nameof(Person4EveningActivityDuration), nameof(Person4EveningTimeInBathroomAfterActivity), nameof(Person4EveningPersonHelpingWithBathItem));
                        // The morning version leaves out the away-from-home end hour, which only
                        // evening setters refresh.
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1),nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        // Time spent afterwards shifts the end times as well, so they are rebuilt
                        // here.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        public PersonItem Person4MorningPersonHelpingWithBathItem
        {
            get
            {
                // This reads a nullable number, so an unset helper gives null and matches no list
                // entry below.
                var person4MorningPersonHelpingWithBath = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Morning.PersonHelpingWithBath", 3);
                // The result is looked up in the fourth person's own helper list, not the third
                // person's.
                var result = Person4PersonsHelpingWithBathList?.Where(x => x.People == person4MorningPersonHelpingWithBath).FirstOrDefault();
                return result;
            }
            set
            {
                var person4MorningPersonHelpingWithBath = value?.People;
                // The comparison is by number, so reassigning the same helper through a fresh list
                // item changes nothing.
                if (person4MorningPersonHelpingWithBath != Person4MorningPersonHelpingWithBathItem?.People)
                {
                    // Null clears the saved helper, which the activity-type setter relies on when
                    // it resets the helper.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.PersonHelpingWithBath", value?.People, 3);

                    // Update View
                    if (IsScenarioChangeOrReset)
                    {
                        // Only this property is announced during a reset.
                        NotifyTabPropertiesChanged(nameof(Person4MorningPersonHelpingWithBathItem));
                    }
                    else
                    {
                        // Update Activities Table
                        NotifyTabPropertiesChanged(nameof(Person4MorningActivityTypeAndCompartmentItem), nameof(Person4MorningActivityDuration), nameof(Person4MorningTimeInBathroomAfterActivity), nameof(Person4MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person4EveningActivityTypeAndCompartmentItem), nameof(Person4EveningActivityDuration), nameof(Person4EveningTimeInBathroomAfterActivity), nameof(Person4EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths));
                        // A helper change still refreshes the morning start times and end times,
                        // because the code makes no difference between this field and the timed
                        // ones.
                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1),nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        // This recompute runs even though the helper holds no time value of its
                        // own.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        public GenericItem Person4EveningActivityTypeAndCompartmentItem
        {
            get
            {
                // The fourth person's evening choice is kept under the evening key at index 3,
                // separate from the morning one.
                var person4EveningActivityTypeAndCompartment = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 3);
                var result = ActivityTypeAndCompartmentList?.Where(x => x.Value == person4EveningActivityTypeAndCompartment).FirstOrDefault();
                return result;
            }
            set
            {
                // As with the morning choice, null and empty both count as blank, so the cascade
                // runs only on a real change.
                if ((value?.Value ?? "") != (Person4EveningActivityTypeAndCompartmentItem?.Value ?? ""))
                {
                    // This is stored first so that the default duration below can read the new
                    // choice back through the getter.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", value?.Value, 3);

                    // Blank activity in Morning/Evening then remove all morning/evening activity information
                    if (string.IsNullOrEmpty(value?.Value))
                    {
                        // Blank activity 
                        Person4EveningActivityDuration = null;
                        // Blanking the evening activity clears all three dependent evening values,
                        // each through its own setter.
                        Person4EveningTimeInBathroomAfterActivity = null;
                        Person4EveningPersonHelpingWithBathItem = null;

                    }
                    else
                    {
                        // Manually trigger Activity Duration and Time in Bathroom After Activity updates to occur outside activity status to ensure activity end time updates do not occur until both values have been updated and revalidated
                        Person4EveningActivityDuration = Person4EveningActivityTypeAndCompartmentItem?.Value =="Showering - Shower #1" || Person4EveningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #2" ? GetDefaultParameter("ScenarioDefaultShowerDuration") : GetDefaultParameter("ScenarioDefaultBathDuration");
                        // The bath default covers every non-shower choice, so the duration
                        // assigned above takes the shower default only for "Showering - Shower #1"
                        // or "#2".
                        Person4EveningTimeInBathroomAfterActivity = GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        // Clearing the helper here means a tub bath always starts without a helper
                        // until one is picked again.
                        Person4EveningPersonHelpingWithBathItem = null;

                    }

                    // Update View
                    if (!IsScenarioChangeOrReset)
                    {
                        // Person Helping With Bath Text Control Visibility
                        NotifyTabPropertiesChanged(nameof(IsPerson4EveningPersonHelpingWithBathEnabled));

                        // Update Activities Table
                        NotifyTabPropertiesChanged(nameof(Person4MorningActivityTypeAndCompartmentItem), nameof(Person4MorningActivityDuration), nameof(Person4MorningTimeInBathroomAfterActivity), nameof(Person4MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person4EveningActivityTypeAndCompartmentItem), nameof(Person4EveningActivityDuration), nameof(Person4EveningTimeInBathroomAfterActivity), nameof(Person4EveningPersonHelpingWithBathItem));
                        // Evening changes also re-read the away-from-home end hour, which the
                        // morning setter does not.
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths), nameof(AwayFromHomeEndTimeHours));
                        // The evening start times for both bathrooms are refreshed.
                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1),nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                        // During a reset neither the notices nor this recompute happen, and the
                        // helper flag is left stale until refreshed elsewhere.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        public string Person4EveningActivityDuration
        {
            get
            {
                // This is the evening duration slot for index 3, stored as text.
                var result = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityDuration", 3);
                return result;
            }
            set
            {
                // Null and "" are distinct values here, unlike in the activity-type setter.
                if (value != Person4EveningActivityDuration)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityDuration", value, 3);

                    // Update View
                    if (IsScenarioChangeOrReset)
                    {
                        // Only the duration is announced while a scenario change or reset is in
                        // progress.
                        NotifyTabPropertiesChanged(nameof(Person4EveningActivityDuration));
                    }
                    else
                    {
                        // Update Activities Table
                        NotifyTabPropertiesChanged(nameof(Person4MorningActivityTypeAndCompartmentItem), nameof(Person4MorningActivityDuration), nameof(Person4MorningTimeInBathroomAfterActivity), nameof(Person4MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person4EveningActivityTypeAndCompartmentItem), nameof(Person4EveningActivityDuration), nameof(Person4EveningTimeInBathroomAfterActivity), nameof(Person4EveningPersonHelpingWithBathItem));
                        // The away-from-home end hour is refreshed with the gap, as for every
                        // evening field.
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths), nameof(AwayFromHomeEndTimeHours));
                        // This refreshes the evening start times only.
                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1),nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                        // End times are rebuilt after the new evening duration has been announced.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        public string Person4EveningTimeInBathroomAfterActivity
        {
            get
            {
                // This is the fourth person's evening time spent in the bathroom after the
                // activity, stored as text.
                var result = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", 3);
                return result;
            }
            set
            {
                // Identical text causes no write, so repeated defaults from the cascade do not
                // recompute end times again.
                if (value != Person4EveningTimeInBathroomAfterActivity)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", value, 3);

                    // Update View
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(Person4EveningTimeInBathroomAfterActivity));
                    }
                    else
                    {
                        // Update Activities Table
                        NotifyTabPropertiesChanged(nameof(Person4MorningActivityTypeAndCompartmentItem), nameof(Person4MorningActivityDuration), nameof(Person4MorningTimeInBathroomAfterActivity), nameof(Person4MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person4EveningActivityTypeAndCompartmentItem), nameof(Person4EveningActivityDuration), nameof(Person4EveningTimeInBathroomAfterActivity), nameof(Person4EveningPersonHelpingWithBathItem));
                        // This follows the same evening pattern, with the away-from-home hour
                        // included.
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths), nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1),nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                        // End times move with the time spent afterwards.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        public PersonItem Person4EveningPersonHelpingWithBathItem
        {
            get
            {
                // Unset storage yields null, so the getter below finds no helper.
                var person4EveningPersonHelpingWithBath = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Evening.PersonHelpingWithBath", 3);
                // The lookup uses the same fourth-person list as the morning helper, so both read
                // from one set of choices.
                var result = Person4PersonsHelpingWithBathList?.Where(x => x.People == person4EveningPersonHelpingWithBath).FirstOrDefault();
                return result;
            }
            set
            {
                var person4EveningPersonHelpingWithBath = value?.People;
                // Only a different People number counts as a change.
                if (person4EveningPersonHelpingWithBath != Person4EveningPersonHelpingWithBathItem?.People)
                {
                    // This stores the number, or null to clear, in the evening slot at index 3.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.PersonHelpingWithBath", value?.People, 3);

                    // Update View
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(nameof(Person4EveningPersonHelpingWithBathItem));
                    }
                    else
                    {
                        // Update Activities Table
                        NotifyTabPropertiesChanged(nameof(Person4MorningActivityTypeAndCompartmentItem), nameof(Person4MorningActivityDuration), nameof(Person4MorningTimeInBathroomAfterActivity), nameof(Person4MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person4EveningActivityTypeAndCompartmentItem), nameof(Person4EveningActivityDuration), nameof(Person4EveningTimeInBathroomAfterActivity), nameof(Person4EveningPersonHelpingWithBathItem));
                        // Even a helper change refreshes the evening timing values and the
                        // away-from-home hour.
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths), nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1),nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                        // This recomputes end times after a helper change, the same as after the
                        // timed fields.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        // 5th Person Activity
        public bool IsPerson5Enabled
        {
            get
            {
                // This returns true only when NumberOfPersons is 5 or more. For example, a
                // household of 4 keeps the fifth person's controls disabled.
                return NumberOfPersons >= 5;
            }
        }
        public bool IsPerson5MorningPersonHelpingWithBathEnabled
        {
            get
            {
                // The fifth person's morning helper field opens only for the four tub bath entries
                // and a household of at least five.
                var result = IsPerson5Enabled && (Person5MorningActivityTypeAndCompartmentItem?.Value).In("Tub bath - Bathroom #1",
                                                                                                        "Tub bath - Bathroom #2",
                                                                                                        "Tub bath - Shower #1",
                                                                                                        "Tub bath - Shower #2");
                return result;
            }
        }

        public bool IsPerson5EveningPersonHelpingWithBathEnabled
        {
            get
            {
                // This is the evening twin of the flag above, gated the same way on
                // IsPerson5Enabled.
                var result = IsPerson5Enabled && (Person5EveningActivityTypeAndCompartmentItem?.Value).In("Tub bath - Bathroom #1",
                                                                                                        "Tub bath - Bathroom #2",
                                                                                                        "Tub bath - Shower #1",
                                                                                                        "Tub bath - Shower #2");
                return result;
            }
        }

        public List<PersonItem> Person5PersonsHelpingWithBathList
        {
            get
            {
                return _person5PersonsHelpingWithBathList;
            }
            set
            {
                // A new list can leave a stored helper number without a match, so that helper then
                // reads back as null.
                _person5PersonsHelpingWithBathList = value;
                // Only the list name is raised, and the fifth person's helper items are not
                // re-announced here.
                NotifyTabPropertiesChanged(nameof(Person5PersonsHelpingWithBathList));
            }
        }

        public GenericItem Person5MorningActivityTypeAndCompartmentItem
        {
            get
            {
                // Index 4 selects the fifth person's slot under the shared morning key.
                var person5MorningActivityTypeAndCompartment = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 4);
                // This resolves the stored text against the same activity list that the fourth
                // person uses.
                var result = ActivityTypeAndCompartmentList?.Where(x => x.Value == person5MorningActivityTypeAndCompartment).FirstOrDefault();
                return result;
            }
            set
            {
                // Null and empty are treated alike, so only a real change of choice triggers the
                // cascade.
                if ((value?.Value ?? "") != (Person5MorningActivityTypeAndCompartmentItem?.Value ?? ""))
                {
                    // This is stored before the defaults so that the getter used by the duration
                    // default sees the new choice.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", value?.Value, 4);

                    // Blank activity in Morning/Evening then remove all morning/evening activity information
                    if (string.IsNullOrEmpty(value?.Value))
                    {
                        // Blank activity 
                        Person5MorningActivityDuration = null;
                        // A blank choice wipes the fifth person's morning duration, time spent
                        // afterwards and helper.
                        Person5MorningTimeInBathroomAfterActivity = null;
                        Person5MorningPersonHelpingWithBathItem = null;

                    }
                    else
                    {
                        // Manually trigger Activity Duration and Time in Bathroom After Activity updates to occur outside activity status to ensure activity end time updates do not occur until both values have been updated and revalidated
                        Person5MorningActivityDuration = Person5MorningActivityTypeAndCompartmentItem?.Value =="Showering - Shower #1" || Person5MorningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #2" ? GetDefaultParameter("ScenarioDefaultShowerDuration") : GetDefaultParameter("ScenarioDefaultBathDuration");
                        // As for the fourth person, the duration above is the shower default only
                        // for the two Showering entries, and the bath default otherwise. The time
                        // spent afterwards always gets the scenario default.
                        Person5MorningTimeInBathroomAfterActivity = GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        // The helper is reset on every non-blank change, so a new tub bath needs a
                        // helper picked again.
                        Person5MorningPersonHelpingWithBathItem = null;

                    }

                    // Update View
                    if (!IsScenarioChangeOrReset)
                    {
                        // Person Helping With Bath Text Control Visibility
                        NotifyTabPropertiesChanged(nameof(IsPerson5MorningPersonHelpingWithBathEnabled));

                        // Update Activities Table
                        NotifyTabPropertiesChanged(nameof(Person5MorningActivityTypeAndCompartmentItem), nameof(Person5MorningActivityDuration), nameof(Person5MorningTimeInBathroomAfterActivity), nameof(Person5MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person5EveningActivityTypeAndCompartmentItem), nameof(Person5EveningActivityDuration), nameof(Person5EveningTimeInBathroomAfterActivity), nameof(Person5EveningPersonHelpingWithBathItem));
                        // The gap between showers is refreshed, but the morning path leaves the
                        // away-from-home hour untouched.
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths));
                        // Only the morning start times are re-read.
                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1),nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        // End times are recomputed once the notices above have gone out, and never
                        // during a scenario change or reset.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        public string Person5MorningActivityDuration
        {
            get
            {
                // This is the fifth person's morning duration text at index 4.
                var result = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityDuration", 4);
                return result;
            }
            set
            {
                // This is a plain string check, so a default that equals the current text writes
                // nothing and raises nothing.
                if (value != Person5MorningActivityDuration)
                {
                    // The store is written before any notice, so the re-read values below already
                    // hold the new duration.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityDuration", value, 4);

                    // Update View
                    if (IsScenarioChangeOrReset)
                    {
                        // Only the duration is announced during a reset, and end times are left
                        // alone.
                        NotifyTabPropertiesChanged(nameof(Person5MorningActivityDuration));
                    }
                    else
                    {
                        // Update Activities Table
                        NotifyTabPropertiesChanged(nameof(Person5MorningActivityTypeAndCompartmentItem), nameof(Person5MorningActivityDuration), nameof(Person5MorningTimeInBathroomAfterActivity), nameof(Person5MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(nameof(Person5EveningActivityTypeAndCompartmentItem), nameof(Person5EveningActivityDuration), nameof(Person5EveningTimeInBathroomAfterActivity), nameof(Person5EveningPersonHelpingWithBathItem));
                        // The gap between consecutive showers or baths is re-read because it
                        // depends on this duration.
                        NotifyTabPropertiesChanged(nameof(TimeBetweenConsecutiveShowersOrBaths));
                        // The morning start times for both bathrooms are refreshed.
                        NotifyTabPropertiesChanged(nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1),nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        // The new duration changes the fifth person's morning end time, so end
                        // times are rebuilt last.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
    }
}
