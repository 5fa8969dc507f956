/*
 * Keeps the activity-pattern tab's dropdown lists and their selections in step with the house and
 * household settings whenever a property change is reported. ChangeProperty builds the shower and
 * tub list from the bathroom count and the stored combined-tub flags. It then restores each of up
 * to eight persons' morning and evening choices from stored settings, falling back to the first
 * entry when a stored value is not in the new list. It also builds each person's list of helpers
 * from the other persons, builds the target-person list and restores its stored selection, and
 * resets the tab on request once initial loading is over. All stored values come from
 * _customSettingsService, read by key and, for per-person or per-bathroom keys, by a zero-based
 * index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BusinessObjects.Model;
using Core;

namespace Interface.ViewModels
{
    public partial class ActivityPatternsTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Called with the name of a changed property, and each block below reacts only to its own
        /// names. One call may therefore rebuild the activity list, restore selections, rebuild one
        /// helper list, rebuild the target list or reset the tab. Base handling runs first, before
        /// any of this tab's own lists are touched.
        /// </summary>
        public override void ChangeProperty(string propertyName)
        {
            base.ChangeProperty(propertyName);
            // The list depends on the bathroom count and on the tub and shower layout of each
            // bathroom. A change to any of these names, or a request for the list itself, rebuilds
            // it from scratch.
            if (propertyName.In("ActivityTypeAndCompartmentList", "IsBathtubAndShowerSeparate1", "IsBathtubAndShowerCombined1", "IsBathtubAndShowerSeparate2", "IsBathtubAndShowerCombined2"))
            {
                // Shower #1 is always offered. The blank first entry is what every selection below
                // falls back to when its stored choice is missing from the list.
                var comboList = new List<GenericItem>
                {
                    new GenericItem { Text = "", Value = "" },
                    new GenericItem { Text = "Showering - Shower #1", Value = "Showering - Shower #1" }
                };
                // Shower #2 is offered only when the house has two bathrooms with showers, and the
                // second tub entry below uses the same test.
                if (IsNumberOfBathroomsWithShowersTwo)
                {
                    comboList.Add(new GenericItem { Text = "Showering - Shower #2", Value = "Showering - Shower #2" });
                }

                // The first tub entry reads the stored flag at index 0, not a view-model property.
                // When that flag is false the tub is named by bathroom; otherwise it is named by
                // the shower it shares.
                if ((!_customSettingsService.GetCustomSetting<bool>("HouseInformation.BathtubAndShowerCombined", 0)))
                {
                    comboList.Add(new GenericItem { Text = "Tub bath - Bathroom #1", Value = "Tub bath - Bathroom #1" });
                }
                else
                {
                    comboList.Add(new GenericItem { Text = "Tub bath - Shower #1", Value = "Tub bath - Shower #1" });
                }

                // The second tub entry needs two bathrooms with showers and reads the flag at
                // index 1. With one bathroom neither branch adds anything, so the list ends at
                // three entries: blank, Shower #1 and one tub bath.
                if (IsNumberOfBathroomsWithShowersTwo && (!_customSettingsService.GetCustomSetting<bool>("HouseInformation.BathtubAndShowerCombined", 1)))
                {
                    comboList.Add(new GenericItem { Text = "Tub bath - Bathroom #2", Value = "Tub bath - Bathroom #2" });
                }
                else
                {
                    if (IsNumberOfBathroomsWithShowersTwo)
                    {
                        comboList.Add(new GenericItem { Text = "Tub bath - Shower #2", Value = "Tub bath - Shower #2" });
                    }
                }

                // For example, with two bathrooms where the first is not combined and the second
                // is combined, the list becomes: blank, Shower #1, Shower #2, Tub bath - Bathroom
                // #1, Tub bath - Shower #2.
                ActivityTypeAndCompartmentList = comboList;
            }
            // When the list itself was the changed property, this runs after the rebuild above.
            // Selections are therefore matched against the fresh entries, not the old ones.
            if (propertyName == "ActivityTypeAndCompartmentList")
            {
                // Stored choices are read by index, from index 0 for person 1 to index 7 for
                // person 8, for both morning and evening. All sixteen are read even when the
                // household has fewer persons.
                var activityTypeAndCompartmentMorning1Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 0);
                var activityTypeAndCompartmentEvening1Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 0);
                var activityTypeAndCompartmentMorning2Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 1);
                var activityTypeAndCompartmentEvening2Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 1);
                var activityTypeAndCompartmentMorning3Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 2);
                var activityTypeAndCompartmentEvening3Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 2);
                var activityTypeAndCompartmentMorning4Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 3);
                var activityTypeAndCompartmentEvening4Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 3);
                var activityTypeAndCompartmentMorning5Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 4);
                var activityTypeAndCompartmentEvening5Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 4);
                var activityTypeAndCompartmentMorning6Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 5);
                var activityTypeAndCompartmentEvening6Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 5);
                var activityTypeAndCompartmentMorning7Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 6);
                var activityTypeAndCompartmentEvening7Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 6);
                var activityTypeAndCompartmentMorning8Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 7);
                var activityTypeAndCompartmentEvening8Value = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 7);
                // A stored value the current list lacks matches nothing, for instance a
                // second-bathroom choice after the house drops to one bathroom. In that case the
                // person falls back to the first entry, the blank one. If the list is null, the
                // count coalesces to 0 and the null-conditional FirstOrDefault leaves the
                // selection null.
                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning1Value)).Count() ?? 0) == 0)
                {
                    Person1MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    // Matching is by the string Value. The entries built above have distinct
                    // values, so FirstOrDefault picks the single match.
                    Person1MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning1Value)).FirstOrDefault();
                }

                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening1Value)).Count() ?? 0) == 0)
                {
                    Person1EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    Person1EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening1Value)).FirstOrDefault();
                }

                // The same match-or-fallback rule repeats for each remaining person and time of
                // day. Each block must compare against the variable read for that person's own
                // index and time of day, or one person would be given another's choice.
                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning2Value)).Count() ?? 0) == 0)
                {
                    Person2MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    Person2MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning2Value)).FirstOrDefault();
                }

                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening2Value)).Count() ?? 0) == 0)
                {
                    Person2EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    Person2EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening2Value)).FirstOrDefault();
                }

                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning3Value)).Count() ?? 0) == 0)
                {
                    Person3MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    Person3MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning3Value)).FirstOrDefault();
                }

                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening3Value)).Count() ?? 0) == 0)
                {
                    Person3EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    Person3EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening3Value)).FirstOrDefault();
                }

                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning4Value)).Count() ?? 0) == 0)
                {
                    Person4MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    Person4MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning4Value)).FirstOrDefault();
                }

                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening4Value)).Count() ?? 0) == 0)
                {
                    Person4EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    Person4EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening4Value)).FirstOrDefault();
                }

                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning5Value)).Count() ?? 0) == 0)
                {
                    Person5MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    Person5MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning5Value)).FirstOrDefault();
                }

                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening5Value)).Count() ?? 0) == 0)
                {
                    Person5EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    Person5EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening5Value)).FirstOrDefault();
                }

                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning6Value)).Count() ?? 0) == 0)
                {
                    Person6MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    Person6MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning6Value)).FirstOrDefault();
                }

                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening6Value)).Count() ?? 0) == 0)
                {
                    Person6EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    Person6EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening6Value)).FirstOrDefault();
                }

                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning7Value)).Count() ?? 0) == 0)
                {
                    Person7MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    Person7MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning7Value)).FirstOrDefault();
                }

                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening7Value)).Count() ?? 0) == 0)
                {
                    Person7EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    Person7EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening7Value)).FirstOrDefault();
                }

                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning8Value)).Count() ?? 0) == 0)
                {
                    Person8MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    Person8MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentMorning8Value)).FirstOrDefault();
                }

                if ((ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening8Value)).Count() ?? 0) == 0)
                {
                    Person8EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.FirstOrDefault();
                }
                else
                {
                    Person8EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList?.Where(x => (x.Value == activityTypeAndCompartmentEvening8Value)).FirstOrDefault();
                }
            }

            // The property name carries the person number, so at most one i can match per call.
            // Only persons 1 through NumberOfPersons are checked, so a request for a
            // higher-numbered person's helper list is ignored.
            for (var i = 1; i <= NumberOfPersons; i++)
            {
                if (propertyName == $"Person{i}PersonsHelpingWithBathList")
                {
                    // The blank entry, with People null, lets a person have no helper.
                    var comboList = new List<PersonItem> { new PersonItem { Name = "", People = null } };
                    for (var j = 1; j <= NumberOfPersons; j++)
                    {
                        // A person is never listed as their own helper. With three persons and i =
                        // 2, the list is blank, Person 1 and Person 3, with People holding 1 and
                        // 3.
                        if (j != i)
                        {
                            comboList.Add(new PersonItem { Name = "Person " + j.ToString(), People = j });
                        }
                    }
                    // Only cases 1 to 8 exist. If NumberOfPersons is above 8, a list built for a
                    // higher i is assigned to nothing.
                    switch (i)
                    {
                        case 1:
                            Person1PersonsHelpingWithBathList = comboList;
                            break;
                        case 2:
                            Person2PersonsHelpingWithBathList = comboList;
                            break;
                        case 3:
                            Person3PersonsHelpingWithBathList = comboList;
                            break;
                        case 4:
                            Person4PersonsHelpingWithBathList = comboList;
                            break;
                        case 5:
                            Person5PersonsHelpingWithBathList = comboList;
                            break;
                        case 6:
                            Person6PersonsHelpingWithBathList = comboList;
                            break;
                        case 7:
                            Person7PersonsHelpingWithBathList = comboList;
                            break;
                        case 8:
                            Person8PersonsHelpingWithBathList = comboList;
                            break;
                    }
                }
            }

            if (propertyName == "TargetPersonList")
            {
                // Read as a nullable int, so a stored null can be matched against the first entry
                // below, whose People is also null.
                var targetPersonItemPeople = _customSettingsService.GetCustomSetting<int?>(CustomSetting.Identifiers.ActivityPatterns.TargetPerson);
                // This entry is both the match for a null stored target and the fallback when the
                // stored person is not in the list.
                var comboList = new List<PersonItem> { new PersonItem { Name = "Most Highly Exposed Person", People = null }  };
                // People holds the person's number starting at 1. With NumberOfPersons = 3, the
                // list is the first entry plus Person 1, Person 2 and Person 3.
                for (var i = 1; i <= NumberOfPersons; i++)
                {
                    if (NumberOfPersons >= i)
                    {
                        comboList.Add(new PersonItem { Name = "Person " + i.ToString(), People = i });
                    }
                }
                // The list is assigned before the selection, so the lookups below search the new
                // entries.
                TargetPersonList = comboList;
                // Nullable equality treats null == null as true, so a null stored target selects
                // the first entry. A stored 5 with only three persons matches nothing and also
                // falls back to the first entry.
                if ((TargetPersonList?.Where(x => (x.People == targetPersonItemPeople)).Count() ?? 0) == 0)
                {
                    TargetPersonItem = TargetPersonList?.FirstOrDefault();
                }
                else
                {
                    TargetPersonItem = TargetPersonList?.Where(x => (x.People == targetPersonItemPeople)).FirstOrDefault();
                }

            }
            // Reset requests are ignored while the tab is still in its initial load.
            if (!_isInitialLoad)
            {
                // A reset also requires a stored scenario id above zero; with an id of 0 or less
                // the request does nothing. When accepted, AssignDefaultParameters always runs
                // before ResetTab.
                if ((propertyName.In("ResetActivityPatternTab")) && (_customSettingsService.GetCustomSetting<int>("ResScenario.ScenarioId") > 0))
                {
                    AssignDefaultParameters();
                    ResetTab();
                }
            }
        }
    }
}
