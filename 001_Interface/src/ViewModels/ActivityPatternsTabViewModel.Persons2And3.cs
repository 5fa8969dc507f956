/*
 * Exposes the second and third person's morning and evening bathroom choices as bindable
 * properties whose values live only in the custom settings service. The same key strings are used
 * for both people, with setting index 1 for the second person and 2 for the third. Each getter
 * reads the stored value; for selections it then looks up the matching entry in a list held on the
 * view model. Each setter writes only when the value really changes. Outside a scenario change or
 * reset, a write refreshes the person's whole morning and evening group, the gap between showers
 * or baths and the affected start times, then calls
 * UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Business.Services;
using Core;

namespace Interface.ViewModels
{
    public partial class ActivityPatternsTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// The second person's morning bath helper is stored as the chosen item's People number
        /// under setting index 1, not as the item itself.
        /// </summary>
        public PersonItem Person2MorningPersonHelpingWithBathItem
        {
            get
            {
                // The stored number may be null when no helper has been chosen, or after the
                // activity type setter cleared it.
                int? value = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Morning.PersonHelpingWithBath", 1);
                List<PersonItem> person2PersonsHelpingWithBathList = this.Person2PersonsHelpingWithBathList;
                // Without a loaded helper list nothing can be matched, so the getter yields null
                // even when a number is stored.
                if (person2PersonsHelpingWithBathList == null)
                {
                    return null;
                }
                // Takes the first item whose People equals the stored number. When none matches,
                // FirstOrDefault yields null, so a stored number missing from the current list
                // reads back as no selection.
                IEnumerable<PersonItem> source = person2PersonsHelpingWithBathList.Where(x => x.People == value);
                if (source == null)
                {
                    return null;
                }
                return source.FirstOrDefault<PersonItem>();
            }
            set
            {
                int? people = value?.People;
                // The old value comes from the getter, so it is the stored number as matched
                // against the current list, not the raw setting; a stored number with no list
                // entry counts as null here.
                int? people2 = Person2MorningPersonHelpingWithBathItem?.People;
                // The pair counts as unchanged only when both are null or both hold the same
                // number. For example, an old null and a new 0 both give 0 from GetValueOrDefault,
                // but their null checks differ, so the write still happens.
                if (!(people.GetValueOrDefault() == people2.GetValueOrDefault() & people != null == (people2 != null)))
                {
                    CustomSettingsService customSettingsService = _customSettingsService;
                    string key = "ActivityPatterns.People.Morning.PersonHelpingWithBath";
                    // The value written is the new item's People number, or null when the
                    // selection is cleared; people2 is reused here only to hold that null.
                    int? value2;
                    if (value == null)
                    {
                        people2 = null;
                        value2 = people2;
                    }
                    else
                    {
                        value2 = value.People;
                    }
                    customSettingsService.SetCustomSetting<int?>(key, value2, 1);
                    // During a scenario change or reset, only this property is refreshed and the
                    // end-time update is skipped.
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "Person2MorningPersonHelpingWithBathItem"
                        });
                        return;
                    }
                    // Both the morning and the evening group of the second person are refreshed,
                    // not just the property that changed.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person2MorningActivityTypeAndCompartmentItem",
                        "Person2MorningActivityDuration",
                        "Person2MorningTimeInBathroomAfterActivity",
                        "Person2MorningPersonHelpingWithBathItem"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person2EveningActivityTypeAndCompartmentItem",
                        "Person2EveningActivityDuration",
                        "Person2EveningTimeInBathroomAfterActivity",
                        "Person2EveningPersonHelpingWithBathItem"
                    });
                    // Morning setters refresh only the gap between consecutive showers or baths;
                    // the evening setters also refresh AwayFromHomeEndTimeHours.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "TimeBetweenConsecutiveShowersOrBaths"
                    });
                    // Only the morning start times for both bathrooms are refreshed, matching the
                    // morning slot this setter writes.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "ActivityStartTimesMorningHoursBathroom1",
                        "ActivityStartTimesMorningMinutesBathroom1",
                        "ActivityStartTimesMorningHoursBathroom2",
                        "ActivityStartTimesMorningMinutesBathroom2"
                    });
                    // Runs after the write and the notifications, so it sees the helper just
                    // stored; it is reached only outside a scenario change or reset.
                    UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                }
            }
        }

        /// <summary>
        /// The second person's evening activity type and compartment is stored as the item's Value
        /// string under setting index 1.
        /// </summary>
        public GenericItem Person2EveningActivityTypeAndCompartmentItem
        {
            get
            {
                // May be null or empty when no type is chosen; either case matches no list entry,
                // so the getter yields null.
                string value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 1);
                List<GenericItem> activityTypeAndCompartmentList = this.ActivityTypeAndCompartmentList;
                if (activityTypeAndCompartmentList == null)
                {
                    return null;
                }
                // Matches on the Value string, so a stored string that is absent from
                // ActivityTypeAndCompartmentList reads back as null.
                IEnumerable<GenericItem> source = activityTypeAndCompartmentList.Where(x => x.Value == value);
                if (source == null)
                {
                    return null;
                }
                return source.FirstOrDefault<GenericItem>();
            }
            set
            {
                // Null and empty are treated alike: both sides are turned into an empty string, so
                // clearing an already empty selection writes nothing and starts no cascade.
                string b = value?.Value ?? "";
                string value2 = Person2EveningActivityTypeAndCompartmentItem?.Value;
                if (!(b == ((value2 != null) ? value2 : "")))
                {
                    // The new value is written before the defaults below are chosen, because that
                    // branch re-reads the property through its getter.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", value?.Value, 1);
                    // Clearing the type also clears the dependent duration, time after and helper.
                    // Each goes through its own setter, which does its own notifications and
                    // end-time update outside reset whenever its value changes.
                    if (string.IsNullOrEmpty(value?.Value))
                    {
                        Person2EveningActivityDuration = null;
                        Person2EveningTimeInBathroomAfterActivity = null;
                        Person2EveningPersonHelpingWithBathItem = null;
                    }
                    else
                    {
                        string activityDurationDefaultParam;
                        // The re-read getter returns the item just stored only if its Value is in
                        // the list; otherwise it yields null and the bath default is used. Either
                        // shower entry takes the shower default and every other type takes the
                        // bath default; for example, 'Tub bath - Bathroom #1' gets
                        // ScenarioDefaultBathDuration.
                        if (!(Person2EveningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #1"))
                        {
                            string value4 = Person2EveningActivityTypeAndCompartmentItem?.Value;
                            activityDurationDefaultParam = ((value4 == "Showering - Shower #2") ? GetDefaultParameter("ScenarioDefaultShowerDuration") : GetDefaultParameter("ScenarioDefaultBathDuration"));
                        }
                        else
                        {
                            activityDurationDefaultParam = GetDefaultParameter("ScenarioDefaultShowerDuration");
                        }
                        // Assigning a default overwrites any duration or time after entered
                        // earlier for this slot, and the helper is always cleared on a type
                        // change, even between two tub bath types.
                        Person2EveningActivityDuration = activityDurationDefaultParam;
                        Person2EveningTimeInBathroomAfterActivity = GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        Person2EveningPersonHelpingWithBathItem = null;
                    }
                    // During a scenario change or reset this setter raises nothing of its own;
                    // only the nested setters above notify their own properties then.
                    if (!IsScenarioChangeOrReset)
                    {
                        // IsPerson2EveningPersonHelpingWithBathEnabled is announced first so
                        // bindings re-read the helper's enabled state after the type change.
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "IsPerson2EveningPersonHelpingWithBathEnabled"
                        });
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "Person2MorningActivityTypeAndCompartmentItem",
                            "Person2MorningActivityDuration",
                            "Person2MorningTimeInBathroomAfterActivity",
                            "Person2MorningPersonHelpingWithBathItem"
                        });
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "Person2EveningActivityTypeAndCompartmentItem",
                            "Person2EveningActivityDuration",
                            "Person2EveningTimeInBathroomAfterActivity",
                            "Person2EveningPersonHelpingWithBathItem"
                        });
                        // Evening changes refresh AwayFromHomeEndTimeHours as well as the gap
                        // between consecutive showers or baths.
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "TimeBetweenConsecutiveShowersOrBaths",
                            "AwayFromHomeEndTimeHours"
                        });
                        // Only the evening start times for both bathrooms are refreshed, matching
                        // the evening slot this setter writes.
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "ActivityStartTimesEveningHoursBathroom1",
                            "ActivityStartTimesEveningMinutesBathroom1",
                            "ActivityStartTimesEveningHoursBathroom2",
                            "ActivityStartTimesEveningMinutesBathroom2"
                        });
                        // Outside reset, this can be the last of several end-time updates for one
                        // type change, because each nested setter that changed its value already
                        // ran one.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// The second person's evening duration is kept as a raw string under setting index 1;
        /// nothing here parses it or checks its range.
        /// </summary>
        public string Person2EveningActivityDuration
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityDuration", 1);
            set
            {
                // This is a plain string comparison, so '15' and '15.0' count as different and
                // both cause a write and a full refresh.
                if (value != Person2EveningActivityDuration)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityDuration", value, 1);
                    // In reset mode only this property is refreshed and no end-time update runs;
                    // the activity type setter relies on this when it assigns defaults during a
                    // reset.
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "Person2EveningActivityDuration"
                        });
                        return;
                    }
                    // A duration change refreshes both of the second person's groups, so any
                    // displayed value derived from them is re-read.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person2MorningActivityTypeAndCompartmentItem",
                        "Person2MorningActivityDuration",
                        "Person2MorningTimeInBathroomAfterActivity",
                        "Person2MorningPersonHelpingWithBathItem"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person2EveningActivityTypeAndCompartmentItem",
                        "Person2EveningActivityDuration",
                        "Person2EveningTimeInBathroomAfterActivity",
                        "Person2EveningPersonHelpingWithBathItem"
                    });
                    // The gap and away-from-home end hour are refreshed because this is an evening
                    // value.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "TimeBetweenConsecutiveShowersOrBaths",
                        "AwayFromHomeEndTimeHours"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "ActivityStartTimesEveningHoursBathroom1",
                        "ActivityStartTimesEveningMinutesBathroom1",
                        "ActivityStartTimesEveningHoursBathroom2",
                        "ActivityStartTimesEveningMinutesBathroom2"
                    });
                    // Start and end times depend on this duration, so the end-time update follows
                    // every real change outside reset.
                    UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                }
            }
        }

        /// <summary>
        /// The second person's time in the bathroom after the evening activity is stored as a
        /// string under setting index 1.
        /// </summary>
        public string Person2EveningTimeInBathroomAfterActivity
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", 1);
            set
            {
                // Assigning null over a stored value writes null, which the activity type setter
                // does when a type is cleared; null over null is no change.
                if (value != Person2EveningTimeInBathroomAfterActivity)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", value, 1);
                    // During reset only this property is announced, so dependent start and end
                    // times are not recalculated here.
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "Person2EveningTimeInBathroomAfterActivity"
                        });
                        return;
                    }
                    // Both groups of the second person are refreshed, the same batch the duration
                    // setter raises.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person2MorningActivityTypeAndCompartmentItem",
                        "Person2MorningActivityDuration",
                        "Person2MorningTimeInBathroomAfterActivity",
                        "Person2MorningPersonHelpingWithBathItem"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person2EveningActivityTypeAndCompartmentItem",
                        "Person2EveningActivityDuration",
                        "Person2EveningTimeInBathroomAfterActivity",
                        "Person2EveningPersonHelpingWithBathItem"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "TimeBetweenConsecutiveShowersOrBaths",
                        "AwayFromHomeEndTimeHours"
                    });
                    // Only the evening start times change with this evening value.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "ActivityStartTimesEveningHoursBathroom1",
                        "ActivityStartTimesEveningMinutesBathroom1",
                        "ActivityStartTimesEveningHoursBathroom2",
                        "ActivityStartTimesEveningMinutesBathroom2"
                    });
                    // The end-time update runs only after the new value is stored and announced.
                    UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                }
            }
        }

        /// <summary>
        /// The second person's evening bath helper is stored as a People number under setting index
        /// 1, and looked up in the same helper list as the morning helper.
        /// </summary>
        public PersonItem Person2EveningPersonHelpingWithBathItem
        {
            get
            {
                int? value = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Evening.PersonHelpingWithBath", 1);
                List<PersonItem> person2PersonsHelpingWithBathList = this.Person2PersonsHelpingWithBathList;
                if (person2PersonsHelpingWithBathList == null)
                {
                    return null;
                }
                // Returns the first list item with the stored People number, or null when the list
                // has none.
                IEnumerable<PersonItem> source = person2PersonsHelpingWithBathList.Where(x => x.People == value);
                if (source == null)
                {
                    return null;
                }
                return source.FirstOrDefault<PersonItem>();
            }
            set
            {
                int? people = value?.People;
                int? people2 = Person2EveningPersonHelpingWithBathItem?.People;
                // This uses the same nullable comparison as the morning helper: no change when
                // both sides are null or both hold the same number.
                if (!(people.GetValueOrDefault() == people2.GetValueOrDefault() & people != null == (people2 != null)))
                {
                    CustomSettingsService customSettingsService = _customSettingsService;
                    string key = "ActivityPatterns.People.Evening.PersonHelpingWithBath";
                    int? value2;
                    // Clearing the selection stores null rather than removing the setting.
                    if (value == null)
                    {
                        people2 = null;
                        value2 = people2;
                    }
                    else
                    {
                        value2 = value.People;
                    }
                    customSettingsService.SetCustomSetting<int?>(key, value2, 1);
                    // The activity type setter assigns null here on every type change; during
                    // reset that assignment only refreshes this property.
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "Person2EveningPersonHelpingWithBathItem"
                        });
                        return;
                    }
                    // Outside reset, both groups, the gap, the away-from-home end hour and the
                    // evening start times are refreshed, in the same order as the other evening
                    // setters.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person2MorningActivityTypeAndCompartmentItem",
                        "Person2MorningActivityDuration",
                        "Person2MorningTimeInBathroomAfterActivity",
                        "Person2MorningPersonHelpingWithBathItem"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person2EveningActivityTypeAndCompartmentItem",
                        "Person2EveningActivityDuration",
                        "Person2EveningTimeInBathroomAfterActivity",
                        "Person2EveningPersonHelpingWithBathItem"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "TimeBetweenConsecutiveShowersOrBaths",
                        "AwayFromHomeEndTimeHours"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "ActivityStartTimesEveningHoursBathroom1",
                        "ActivityStartTimesEveningMinutesBathroom1",
                        "ActivityStartTimesEveningHoursBathroom2",
                        "ActivityStartTimesEveningMinutesBathroom2"
                    });
                    // Recalculated last, after all notifications have gone out.
                    UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                }
            }
        }
        /// <summary>
        /// True for three or more persons. With a NumberOfPersons of 2 it is false, and so are both
        /// third-person helper flags below.
        /// </summary>
        public bool IsPerson3Enabled => NumberOfPersons >= 3;

        /// <summary>
        /// True only when person three exists and GenericExtensions.In reports the selected morning
        /// type among the four tub bath entries. The activity type setter announces this flag after
        /// a type change.
        /// </summary>
        public bool IsPerson3MorningPersonHelpingWithBathEnabled
        {
            get => IsPerson3Enabled && GenericExtensions.In<string>(Person3MorningActivityTypeAndCompartmentItem?.Value, new string[]
            {
                "Tub bath - Bathroom #1",
                "Tub bath - Bathroom #2",
                "Tub bath - Shower #1",
                "Tub bath - Shower #2"
            });
        }

        /// <summary>
        /// Same rule for the evening type: person three must exist and the type must be one of the
        /// four tub bath entries.
        /// </summary>
        public bool IsPerson3EveningPersonHelpingWithBathEnabled
        {
            get => IsPerson3Enabled && GenericExtensions.In<string>(Person3EveningActivityTypeAndCompartmentItem?.Value, new string[]
            {
                "Tub bath - Bathroom #1",
                "Tub bath - Bathroom #2",
                "Tub bath - Shower #1",
                "Tub bath - Shower #2"
            });
        }

        /// <summary>
        /// The candidate helpers for the third person are kept in a field; both third-person helper
        /// getters look up their stored numbers in this list.
        /// </summary>
        public List<PersonItem> Person3PersonsHelpingWithBathList
        {
            get => _person3PersonsHelpingWithBathList;
            set
            {
                // Notifies on every assignment, even of the same list. Only the list is announced,
                // so bound helper selections are not re-read when the list is replaced.
                _person3PersonsHelpingWithBathList = value;
                NotifyTabPropertiesChanged(new string[]
                {
                    "Person3PersonsHelpingWithBathList"
                });
            }
        }

        /// <summary>
        /// The third person's morning activity type is stored as the item's Value string under
        /// setting index 2, sharing its key with the second person.
        /// </summary>
        public GenericItem Person3MorningActivityTypeAndCompartmentItem
        {
            get 
            {
                // Index 2 keeps this value apart from the second person's setting under the same
                // key.
                string value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 2);
                List<GenericItem> activityTypeAndCompartmentList = this.ActivityTypeAndCompartmentList;
                if (activityTypeAndCompartmentList == null)
                {
                    return null;
                }
                // A stored string that does not match any Value in the list reads back as null.
                IEnumerable<GenericItem> source = activityTypeAndCompartmentList.Where(x => x.Value == value);
                if (source == null)
                {
                    return null;
                }
                return source.FirstOrDefault<GenericItem>();
            }
            set
            {
                // Old and new values are compared after turning null into an empty string, so null
                // and empty count as the same selection.
                string b = value?.Value ?? "";
                string value2 = Person3MorningActivityTypeAndCompartmentItem?.Value;
                if (!(b == ((value2 != null) ? value2 : "")))
                {
                    // Written first so the getter used below sees the new type.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", value?.Value, 2);
                    // An empty or null type clears the duration, time after and helper through
                    // their setters, each of which may run its own refresh and end-time update.
                    if (string.IsNullOrEmpty(value?.Value))
                    {
                        Person3MorningActivityDuration = null;
                        Person3MorningTimeInBathroomAfterActivity = null;
                        Person3MorningPersonHelpingWithBathItem = null;
                    }
                    else
                    {
                        string activityDurationDefaultParam;
                        // Both shower entries take ScenarioDefaultShowerDuration. Every other
                        // type, including a stored value not found in the list, takes
                        // ScenarioDefaultBathDuration.
                        if (!(Person3MorningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #1"))
                        {
                            string value4 = Person3MorningActivityTypeAndCompartmentItem?.Value;
                            activityDurationDefaultParam = ((value4 == "Showering - Shower #2") ? GetDefaultParameter("ScenarioDefaultShowerDuration") : GetDefaultParameter("ScenarioDefaultBathDuration"));
                        }
                        else
                        {
                            activityDurationDefaultParam = GetDefaultParameter("ScenarioDefaultShowerDuration");
                        }
                        // These assignments replace whatever the user had entered for this slot,
                        // and the helper is reset even if the new type is still a tub bath.
                        Person3MorningActivityDuration = activityDurationDefaultParam;
                        Person3MorningTimeInBathroomAfterActivity = GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        Person3MorningPersonHelpingWithBathItem = null;
                    }
                    // During reset the type setter itself announces nothing; the nested setters
                    // have already refreshed their own properties.
                    if (!IsScenarioChangeOrReset)
                    {
                        // The helper enabled flag depends on this type through the tub bath check,
                        // so it is refreshed first.
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "IsPerson3MorningPersonHelpingWithBathEnabled"
                        });
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "Person3MorningActivityTypeAndCompartmentItem",
                            "Person3MorningActivityDuration",
                            "Person3MorningTimeInBathroomAfterActivity",
                            "Person3MorningPersonHelpingWithBathItem"
                        });
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "Person3EveningActivityTypeAndCompartmentItem",
                            "Person3EveningActivityDuration",
                            "Person3EveningTimeInBathroomAfterActivity",
                            "Person3EveningPersonHelpingWithBathItem"
                        });
                        // A morning change refreshes only the gap, not AwayFromHomeEndTimeHours.
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "TimeBetweenConsecutiveShowersOrBaths"
                        });
                        // The morning start times for both bathrooms follow the new type and its
                        // defaults.
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "ActivityStartTimesMorningHoursBathroom1",
                            "ActivityStartTimesMorningMinutesBathroom1",
                            "ActivityStartTimesMorningHoursBathroom2",
                            "ActivityStartTimesMorningMinutesBathroom2"
                        });
                        // Runs once more after the nested setters, so the end times reflect the
                        // type together with its new defaults.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// The third person's morning duration is a raw string under setting index 2, with no
        /// parsing or range check here.
        /// </summary>
        public string Person3MorningActivityDuration
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityDuration", 2);
            set
            {
                // Ordinal string comparison: any textual difference counts as a change.
                if (value != Person3MorningActivityDuration)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityDuration", value, 2);
                    // In reset mode only this property is announced and the cascade stops.
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "Person3MorningActivityDuration"
                        });
                        return;
                    }
                    // Outside reset, both of the third person's groups are refreshed.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person3MorningActivityTypeAndCompartmentItem",
                        "Person3MorningActivityDuration",
                        "Person3MorningTimeInBathroomAfterActivity",
                        "Person3MorningPersonHelpingWithBathItem"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person3EveningActivityTypeAndCompartmentItem",
                        "Person3EveningActivityDuration",
                        "Person3EveningTimeInBathroomAfterActivity",
                        "Person3EveningPersonHelpingWithBathItem"
                    });
                    // Morning values refresh only the gap between consecutive showers or baths.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "TimeBetweenConsecutiveShowersOrBaths"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "ActivityStartTimesMorningHoursBathroom1",
                        "ActivityStartTimesMorningMinutesBathroom1",
                        "ActivityStartTimesMorningHoursBathroom2",
                        "ActivityStartTimesMorningMinutesBathroom2"
                    });
                    // The end-time update follows every real change to the morning duration
                    // outside reset.
                    UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                }
            }
        }

        /// <summary>
        /// The third person's morning time in the bathroom after the activity is stored as a string
        /// under setting index 2.
        /// </summary>
        public string Person3MorningTimeInBathroomAfterActivity
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", 2);
            set
            {
                // Null over null is no change; any other difference is written.
                if (value != Person3MorningTimeInBathroomAfterActivity)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", value, 2);
                    // During reset only this property is announced.
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "Person3MorningTimeInBathroomAfterActivity"
                        });
                        return;
                    }
                    // The refresh batch matches the other third-person morning setters, so any one
                    // of them leaves the whole tab consistent.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person3MorningActivityTypeAndCompartmentItem",
                        "Person3MorningActivityDuration",
                        "Person3MorningTimeInBathroomAfterActivity",
                        "Person3MorningPersonHelpingWithBathItem"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person3EveningActivityTypeAndCompartmentItem",
                        "Person3EveningActivityDuration",
                        "Person3EveningTimeInBathroomAfterActivity",
                        "Person3EveningPersonHelpingWithBathItem"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "TimeBetweenConsecutiveShowersOrBaths"
                    });
                    // Morning start times for both bathrooms are refreshed because this value can
                    // shift them.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "ActivityStartTimesMorningHoursBathroom1",
                        "ActivityStartTimesMorningMinutesBathroom1",
                        "ActivityStartTimesMorningHoursBathroom2",
                        "ActivityStartTimesMorningMinutesBathroom2"
                    });
                    // The end-time update runs after the new value is stored.
                    UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                }
            }
        }

        /// <summary>
        /// The third person's morning bath helper is stored as a People number under setting index
        /// 2 and matched against Person3PersonsHelpingWithBathList.
        /// </summary>
        public PersonItem Person3MorningPersonHelpingWithBathItem
        {
            get
            {
                int? value = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Morning.PersonHelpingWithBath", 2);
                // If that list has not been assigned, the getter yields null regardless of the
                // stored number.
                List<PersonItem> person3PersonsHelpingWithBathList = this.Person3PersonsHelpingWithBathList;
                if (person3PersonsHelpingWithBathList == null)
                {
                    return null;
                }
                // The first item with a matching People number wins; with no match the result is
                // null.
                IEnumerable<PersonItem> source = person3PersonsHelpingWithBathList.Where(x => x.People == value);
                if (source == null)
                {
                    return null;
                }
                return source.FirstOrDefault<PersonItem>();
            }
            set
            {
                int? people = value?.People;
                int? people2 = Person3MorningPersonHelpingWithBathItem?.People;
                // The values count as unchanged only when both are null or both hold the same
                // number; old null against new 0 is still a change.
                if (!(people.GetValueOrDefault() == people2.GetValueOrDefault() & people != null == (people2 != null)))
                {
                    CustomSettingsService customSettingsService = _customSettingsService;
                    string key = "ActivityPatterns.People.Morning.PersonHelpingWithBath";
                    int? value2;
                    // A cleared selection is stored as null.
                    if (value == null)
                    {
                        people2 = null;
                        value2 = people2;
                    }
                    else
                    {
                        value2 = value.People;
                    }
                    // Index 2 writes the third person's value, leaving the second person's morning
                    // helper under the same key untouched.
                    customSettingsService.SetCustomSetting<int?>(key, value2, 2);
                    // The activity type setter assigns null here on every type change; during
                    // reset that assignment only refreshes this property.
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "Person3MorningPersonHelpingWithBathItem"
                        });
                        return;
                    }
                    // Outside reset, both third-person groups, the gap and the morning start times
                    // are refreshed, followed by the end-time update.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person3MorningActivityTypeAndCompartmentItem",
                        "Person3MorningActivityDuration",
                        "Person3MorningTimeInBathroomAfterActivity",
                        "Person3MorningPersonHelpingWithBathItem"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person3EveningActivityTypeAndCompartmentItem",
                        "Person3EveningActivityDuration",
                        "Person3EveningTimeInBathroomAfterActivity",
                        "Person3EveningPersonHelpingWithBathItem"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "TimeBetweenConsecutiveShowersOrBaths"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "ActivityStartTimesMorningHoursBathroom1",
                        "ActivityStartTimesMorningMinutesBathroom1",
                        "ActivityStartTimesMorningHoursBathroom2",
                        "ActivityStartTimesMorningMinutesBathroom2"
                    });
                    // Recalculated last, after all notifications.
                    UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                }
            }
        }

        /// <summary>
        /// The third person's evening activity type is stored as the item's Value string under
        /// setting index 2.
        /// </summary>
        public GenericItem Person3EveningActivityTypeAndCompartmentItem
        {
            get
            {
                string value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 2);
                List<GenericItem> activityTypeAndCompartmentList = this.ActivityTypeAndCompartmentList;
                if (activityTypeAndCompartmentList == null)
                {
                    return null;
                }
                // Matches on Value; a string missing from the list reads back as null.
                IEnumerable<GenericItem> source = activityTypeAndCompartmentList.Where(x => x.Value == value);
                if (source == null)
                {
                    return null;
                }
                return source.FirstOrDefault<GenericItem>();
            }
            set
            {
                // Null and empty are both treated as no selection, so switching between them
                // writes nothing.
                string b = value?.Value ?? "";
                string value2 = Person3EveningActivityTypeAndCompartmentItem?.Value;
                if (!(b == ((value2 != null) ? value2 : "")))
                {
                    // Stored before the branch below re-reads it through the getter.
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", value?.Value, 2);
                    // Clearing the type clears the duration, time after and helper through their
                    // setters.
                    if (string.IsNullOrEmpty(value?.Value))
                    {
                        Person3EveningActivityDuration = null;
                        Person3EveningTimeInBathroomAfterActivity = null;
                        Person3EveningPersonHelpingWithBathItem = null;
                    }
                    else
                    {
                        string activityDurationDefaultParam;
                        // 'Showering - Shower #1' and 'Showering - Shower #2' take the shower
                        // default; any other type, or an unmatched one, takes the bath default.
                        if (!(Person3EveningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #1"))
                        {
                            string value4 = Person3EveningActivityTypeAndCompartmentItem?.Value;
                            activityDurationDefaultParam = ((value4 == "Showering - Shower #2") ? GetDefaultParameter("ScenarioDefaultShowerDuration") : GetDefaultParameter("ScenarioDefaultBathDuration"));
                        }
                        else
                        {
                            activityDurationDefaultParam = GetDefaultParameter("ScenarioDefaultShowerDuration");
                        }
                        // The new defaults overwrite the slot's earlier duration and time after,
                        // and the helper is always cleared.
                        Person3EveningActivityDuration = activityDurationDefaultParam;
                        Person3EveningTimeInBathroomAfterActivity = GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        Person3EveningPersonHelpingWithBathItem = null;
                    }
                    // Nothing is announced by this setter during a scenario change or reset.
                    if (!IsScenarioChangeOrReset)
                    {
                        // The evening helper enabled flag follows the tub bath check on this type,
                        // so it is refreshed first.
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "IsPerson3EveningPersonHelpingWithBathEnabled"
                        });
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "Person3MorningActivityTypeAndCompartmentItem",
                            "Person3MorningActivityDuration",
                            "Person3MorningTimeInBathroomAfterActivity",
                            "Person3MorningPersonHelpingWithBathItem"
                        });
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "Person3EveningActivityTypeAndCompartmentItem",
                            "Person3EveningActivityDuration",
                            "Person3EveningTimeInBathroomAfterActivity",
                            "Person3EveningPersonHelpingWithBathItem"
                        });
                        // Evening changes refresh AwayFromHomeEndTimeHours along with the gap.
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "TimeBetweenConsecutiveShowersOrBaths",
                            "AwayFromHomeEndTimeHours"
                        });
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "ActivityStartTimesEveningHoursBathroom1",
                            "ActivityStartTimesEveningMinutesBathroom1",
                            "ActivityStartTimesEveningHoursBathroom2",
                            "ActivityStartTimesEveningMinutesBathroom2"
                        });
                        // After the nested setters' own updates, this final call works on the type
                        // and its defaults together.
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// The third person's evening duration is stored as a raw string under setting index 2.
        /// </summary>
        public string Person3EveningActivityDuration
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityDuration", 2);
            set
            {
                // Compared as strings, so any textual difference is written.
                if (value != Person3EveningActivityDuration)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityDuration", value, 2);
                    // In reset mode only this property is refreshed and the end-time update is
                    // skipped.
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "Person3EveningActivityDuration"
                        });
                        return;
                    }
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person3MorningActivityTypeAndCompartmentItem",
                        "Person3MorningActivityDuration",
                        "Person3MorningTimeInBathroomAfterActivity",
                        "Person3MorningPersonHelpingWithBathItem"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person3EveningActivityTypeAndCompartmentItem",
                        "Person3EveningActivityDuration",
                        "Person3EveningTimeInBathroomAfterActivity",
                        "Person3EveningPersonHelpingWithBathItem"
                    });
                    // Evening values refresh the away-from-home end hour as well as the gap.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "TimeBetweenConsecutiveShowersOrBaths",
                        "AwayFromHomeEndTimeHours"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "ActivityStartTimesEveningHoursBathroom1",
                        "ActivityStartTimesEveningMinutesBathroom1",
                        "ActivityStartTimesEveningHoursBathroom2",
                        "ActivityStartTimesEveningMinutesBathroom2"
                    });
                    // The end-time update follows every real change outside reset.
                    UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                }
            }
        }

        /// <summary>
        /// The third person's time in the bathroom after the evening activity is stored as a string
        /// under setting index 2.
        /// </summary>
        public string Person3EveningTimeInBathroomAfterActivity
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", 2);
            set
            {
                // Null over null is no change; the activity type setter writes null here when a
                // type is cleared.
                if (value != Person3EveningTimeInBathroomAfterActivity)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", value, 2);
                    // During reset only this property is announced.
                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(new string[]
                        {
                            "Person3EveningTimeInBathroomAfterActivity"
                        });
                        return;
                    }
                    // Outside reset, the batch matches the other third-person evening setters.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person3MorningActivityTypeAndCompartmentItem",
                        "Person3MorningActivityDuration",
                        "Person3MorningTimeInBathroomAfterActivity",
                        "Person3MorningPersonHelpingWithBathItem"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "Person3EveningActivityTypeAndCompartmentItem",
                        "Person3EveningActivityDuration",
                        "Person3EveningTimeInBathroomAfterActivity",
                        "Person3EveningPersonHelpingWithBathItem"
                    });
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "TimeBetweenConsecutiveShowersOrBaths",
                        "AwayFromHomeEndTimeHours"
                    });
                    // The evening start times for both bathrooms follow this value.
                    NotifyTabPropertiesChanged(new string[]
                    {
                        "ActivityStartTimesEveningHoursBathroom1",
                        "ActivityStartTimesEveningMinutesBathroom1",
                        "ActivityStartTimesEveningHoursBathroom2",
                        "ActivityStartTimesEveningMinutesBathroom2"
                    });
                    // Recalculated last, after the value is stored and every notification has gone
                    // out.
                    UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                }
            }
        }
    }
}
