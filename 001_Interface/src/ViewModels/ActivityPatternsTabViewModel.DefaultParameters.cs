/*
 * Fills the activity tab's defaults from the residential scenario chosen in the custom settings.
 * ActivityListGenerator first fills an ActivityListParameters object from that scenario and the
 * bathroom settings. Its morning and evening entries for persons 1 to 8 are then matched against
 * the tab's dropdown lists, falling back to the first entry when nothing matches. Durations come
 * from the scenario only for persons within NumberOfPersons whose choice resolved. End times in
 * minutes are split into hour and minute text, and fixed values fill the rest. The duration steps
 * read back choices stored earlier, so block order matters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BusinessObjects;
using BusinessObjects.Model;
using System.Data;
using System.Windows;
using Business.Services;
using Business;
using Core;
using System.Windows.Controls;
using Interface.Views;
using System.Windows.Media.Animation;
using Business.Calculators;
using static Interface.ViewModels.ActivityPatternsTabViewModel;
using System.Windows.Controls.Primitives;

namespace Interface.ViewModels
{
    public partial class ActivityPatternsTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Runs the base defaults, then overwrites the activity tab's keys with scenario-derived
        /// text, but only when the scenario id stored in the custom settings matches a scenario. No
        /// step checks what is already stored under a key before writing it.
        /// </summary>
        protected override void AssignDefaultParameters()
        {
            // The base defaults are assigned first, so the scenario-driven keys set below take
            // precedence over any value the base step wrote under the same name.
            base.AssignDefaultParameters();
            // Both objects live only for this call. The generator writes the scenario's per-person
            // activity data into the parameters object, which is then read by index below and
            // dropped when the method returns.
            ActivityListGenerator _ActivityListGenerator = new ActivityListGenerator();
            ActivityListParameters _ActivityListParameters = new ActivityListParameters();

            // The scenario id is read as an int from the custom settings. It selects which
            // residential scenario supplies every value below.
            int scenarioId = _customSettingsService.GetCustomSetting<int>("ResScenario.ScenarioId");
            // If GetAll returns null, the null-conditional gives a null scenario. If several
            // scenarios share the id, the first one returned is used.
            var ResScenario = _scenarioService.GetAll()?.FirstOrDefault(x => x.ScenarioId == scenarioId);
            // With no matching scenario the method ends here. None of the per-person choices,
            // durations, end times or limits further down are written, not even constant ones such
            // as MaximumBathroomVisits.
            if (ResScenario != null)
            {
                // Fills the parameters object from the scenario and the bathroom setup. The first
                // bathroom is passed as SHOWER1 when the combined bathtub-and-shower setting read
                // with argument 0 is true, otherwise BATHROOM1. A second name is passed only when
                // exactly two bathrooms have showers, picking SHOWER2 or BATHROOM2 from the
                // setting read with argument 1; for any other count it is null. Example: two
                // bathrooms, the first combined and the second not, gives SHOWER1 and BATHROOM2.
                _ActivityListGenerator.AssignActivityDataFromScenario(_ActivityListParameters,
                             ResScenario,
                             _customSettingsService.GetCustomSetting<int>("HouseInformation.NumberOfBathroomsWithShowers"),
                             _customSettingsService.GetCustomSetting<bool>("HouseInformation.BathtubAndShowerCombined", 0) ? "SHOWER1" : "BATHROOM1",
                             _customSettingsService.GetCustomSetting<int>("HouseInformation.NumberOfBathroomsWithShowers") == 2 ?
                                                                            _customSettingsService.GetCustomSetting<bool>("HouseInformation.BathtubAndShowerCombined", 1) ? "SHOWER2" : "BATHROOM2" : null);

                //Initialize the default value for the morning and evening activity type and compartment and checking if the value exists else assigning the first non empty default value
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(1).FormatConstantNames()).Count() == 0)
                    SetDefaultParameter("Person1MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person1MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(1).FormatConstantNames()).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // The person 1 evening choice is taken from position 1 of the evening entries. If
                // no list value equals it, including when the entry is absent and
                // ElementAtOrDefault returns its default, the first list value is stored instead
                // of the unmatched name.
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(1)).Count() == 0)
                    SetDefaultParameter("Person1EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person1EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(1)).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // Person 2 reads position 2 of the morning entries. The matching branch stores the
                // found item's Value, which equals the scenario entry itself, so the Where lookup
                // only confirms that the entry is in the list before storing it.
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(2)).Count() == 0)
                    SetDefaultParameter("Person2MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person2MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(2)).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // The person 2 evening choice follows the same rule. An entry not found among the
                // ActivityTypeAndCompartmentList values, for example a name spelled differently
                // from the dropdown's Value, is replaced by the first dropdown entry rather than
                // kept.
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(2)).Count() == 0)
                    SetDefaultParameter("Person2EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person2EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(2)).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // The person 3 morning choice is filled even when NumberOfPersons is below 3. The
                // person count only gates the durations further down, not these dropdown choices.
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(3)).Count() == 0)
                    SetDefaultParameter("Person3MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person3MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(3)).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // The person 3 evening choice uses position 3 of the evening entries. The test and
                // the else branch must use the same index, or the stored value would differ from
                // the one tested.
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(3)).Count() == 0)
                    SetDefaultParameter("Person3EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person3EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(3)).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // Person 4 morning. If a scenario has entries for only three residents, position 4
                // yields the default from ElementAtOrDefault, and the outcome is normally the
                // first dropdown entry.
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(4)).Count() == 0)
                    SetDefaultParameter("Person4MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person4MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(4)).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // The person 4 evening key name is also read back later by the person 4 evening
                // duration step, so renaming it here means renaming it there too.
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(4)).Count() == 0)
                    SetDefaultParameter("Person4EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person4EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(4)).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // Person 5 morning uses position 5. The Where is evaluated twice, once for Count
                // and once for FirstOrDefault, so the list is scanned twice for each key.
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(5)).Count() == 0)
                    SetDefaultParameter("Person5MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person5MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(5)).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // Person 5 evening choice. A matched item and the fallback both store a Value
                // string, and this key feeds the shower-or-bath duration choice made later for
                // person 5.
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(5)).Count() == 0)
                    SetDefaultParameter("Person5EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person5EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(5)).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // Person 6 morning uses position 6 of the morning entries. The comparison is
                // exact, case-sensitive string equality on Value.
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(6)).Count() == 0)
                    SetDefaultParameter("Person6MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person6MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(6)).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // Person 6 evening. When several dropdown items share the matching Value,
                // FirstOrDefault takes the first one, which stores the same text anyway.
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(6)).Count() == 0)
                    SetDefaultParameter("Person6EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person6EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(6)).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // Person 7 morning uses position 7. An empty but non-null dropdown list gives a
                // count of zero and a null first entry, so null is stored.
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(7)).Count() == 0)
                    SetDefaultParameter("Person7MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person7MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(7)).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // Person 7 evening falls back to the first dropdown entry when position 7 of the
                // evening entries has no match.
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(7)).Count() == 0)
                    SetDefaultParameter("Person7EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person7EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(7)).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // Person 8 morning reads position 8, the highest index used. The tab has no keys
                // beyond Person8, so scenario entries past position 8 are never read.
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(8)).Count() == 0)
                    SetDefaultParameter("Person8MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person8MorningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[0].ElementAtOrDefault(8)).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // Person 8 evening is the last dropdown choice. All sixteen choice keys must be
                // set before the duration blocks below read them back.
                if (ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(8)).Count() == 0)
                    SetDefaultParameter("Person8EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person8EveningActivityTypeAndCompartmentItem", ActivityTypeAndCompartmentList?.Where(x => x.Value == _ActivityListParameters.ActivityTypeAndCompartment[1].ElementAtOrDefault(8)).FirstOrDefault()?.Value);   //To give the default value for dropdown if the name mathes with dropdown list during migration

                // These three scenario-wide keys are written before the per-person blocks and do
                // not depend on them, so they are filled even when NumberOfPersons is zero.
                SetDefaultParameter("ScenarioDefaultShowerDuration", ResScenario.ShowerDuration.ToString()); //Used for Showering Duration and Bathing Duration Prefilled values
                // The bath duration default is stored as the text form of
                // ResScenario.BathDuration. The per-person blocks use the same value for any
                // chosen activity other than the two shower entries.
                SetDefaultParameter("ScenarioDefaultBathDuration", ResScenario.BathDuration.ToString());
                // The time in the bathroom after showering or bathing does not depend on whether a
                // shower or a bath was chosen, unlike the duration.
                SetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                // Reads back the person 1 morning choice stored above and keeps it only if it is
                // still an ActivityTypeAndCompartmentList Value, so selectedItem is either that
                // text or null. This read depends on the selection blocks running first; moved
                // earlier, it would see whatever was stored under the key before this call.
                var selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person1MorningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                // Durations are filled only when person 1 is within the household and has a
                // resolved choice. A null list, a null choice or an empty string all go to the
                // else branch. Example: NumberOfPersons 0 clears person 1's duration keys even
                // though the dropdown choice was set.
                if (NumberOfPersons >= 1 && !string.IsNullOrEmpty(selectedItem))
                {
                    // Only the exact texts for shower #1 and shower #2 select ShowerDuration;
                    // every other non-empty choice, such as a bathtub entry, gets BathDuration.
                    // Example: a scenario with ShowerDuration 10 and BathDuration 20 stores "10"
                    // for a shower #2 choice and "20" for a bathtub choice.
                    SetDefaultParameter("Person1MorningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person1MorningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    // Clearing to null rather than leaving the keys untouched means no earlier
                    // value under these keys survives for an absent person or an unresolved
                    // choice.
                    SetDefaultParameter("Person1MorningActivityDuration", null);
                    SetDefaultParameter("Person1MorningTimeInBathroomAfterActivity", null);
                }
                // The person 1 evening choice is resolved independently of the morning one, so a
                // resident can have a shower duration in the morning and a bath duration in the
                // evening.
                selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person1EveningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                if (NumberOfPersons >= 1 && !string.IsNullOrEmpty(selectedItem))
                {
                    // Example: an evening choice of "Showering - Shower #1" with ShowerDuration 8
                    // stores "8" here, and the after-activity time is stored alongside it.
                    SetDefaultParameter("Person1EveningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person1EveningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    SetDefaultParameter("Person1EveningActivityDuration", null);
                    SetDefaultParameter("Person1EveningTimeInBathroomAfterActivity", null);
                }
                // Helpers are matched on the People number, and an item whose People is null
                // counts as 0. PersonHelpingWithBath[0] holds the morning helpers, indexed by
                // person number. With no match, the first item's People is stored as text, or null
                // if that item has none; a null list makes the test false and stores null. Unlike
                // durations, helper keys are set regardless of NumberOfPersons.
                if (Person1PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(1)).Count() == 0)
                    SetDefaultParameter("Person1MorningPersonHelpingWithBathItem", Person1PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person1MorningPersonHelpingWithBathItem", Person1PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(1)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // The person 1 evening helper uses PersonHelpingWithBath[1]. Example: if the
                // scenario gives 2 and the list holds items with People 0, 2 and 3, "2" is stored;
                // a value of 5, not in the list, stores the first item's "0".
                if (Person1PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(1)).Count() == 0)
                    SetDefaultParameter("Person1EveningPersonHelpingWithBathItem", Person1PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person1EveningPersonHelpingWithBathItem", Person1PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(1)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // Person 2's duration blocks start here. Each person's block checks its own
                // threshold, here NumberOfPersons >= 2, so persons beyond the household size get
                // null durations.
                selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person2MorningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                if (NumberOfPersons >= 2 && !string.IsNullOrEmpty(selectedItem))
                {
                    SetDefaultParameter("Person2MorningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person2MorningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    // Example: with NumberOfPersons 1, this branch runs and clears person 2's
                    // morning duration and after-activity time, even if a shower was chosen.
                    SetDefaultParameter("Person2MorningActivityDuration", null);
                    SetDefaultParameter("Person2MorningTimeInBathroomAfterActivity", null);
                }
                // The person 2 evening choice is read back under its own key and is resolved
                // whatever the morning lookup found.
                selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person2EveningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                if (NumberOfPersons >= 2 && !string.IsNullOrEmpty(selectedItem))
                {
                    SetDefaultParameter("Person2EveningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person2EveningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    SetDefaultParameter("Person2EveningActivityDuration", null);
                    SetDefaultParameter("Person2EveningTimeInBathroomAfterActivity", null);
                }
                // Person 2 helpers are matched against Person2PersonsHelpingWithBathList, a
                // separate list for each person, so each person's valid helper numbers can differ.
                if (Person2PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(2)).Count() == 0)
                    SetDefaultParameter("Person2MorningPersonHelpingWithBathItem", Person2PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person2MorningPersonHelpingWithBathItem", Person2PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(2)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                if (Person2PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(2)).Count() == 0)
                    SetDefaultParameter("Person2EveningPersonHelpingWithBathItem", Person2PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person2EveningPersonHelpingWithBathItem", Person2PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(2)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // Example: with NumberOfPersons 3 and a resolved shower #1 choice, person 3's
                // morning duration is stored as the text of ShowerDuration.
                selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person3MorningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                if (NumberOfPersons >= 3 && !string.IsNullOrEmpty(selectedItem))
                {
                    SetDefaultParameter("Person3MorningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person3MorningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    SetDefaultParameter("Person3MorningActivityDuration", null);
                    SetDefaultParameter("Person3MorningTimeInBathroomAfterActivity", null);
                }
                // Person 3 evening read-back. A choice that fell back to the first dropdown entry
                // still counts as resolved here and gets a duration.
                selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person3EveningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                if (NumberOfPersons >= 3 && !string.IsNullOrEmpty(selectedItem))
                {
                    SetDefaultParameter("Person3EveningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person3EveningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    SetDefaultParameter("Person3EveningActivityDuration", null);
                    SetDefaultParameter("Person3EveningTimeInBathroomAfterActivity", null);
                }
                // The person 3 morning helper comes from position 3 of the morning helper entries
                // and is checked against person 3's own helper list.
                if (Person3PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(3)).Count() == 0)
                    SetDefaultParameter("Person3MorningPersonHelpingWithBathItem", Person3PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person3MorningPersonHelpingWithBathItem", Person3PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(3)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // The person 3 evening helper comes from PersonHelpingWithBath[1] at position 3.
                if (Person3PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(3)).Count() == 0)
                    SetDefaultParameter("Person3EveningPersonHelpingWithBathItem", Person3PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person3EveningPersonHelpingWithBathItem", Person3PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(3)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration

                // Person 4's blocks mirror person 1's. With NumberOfPersons 3, both person 4
                // duration pairs below are cleared to null.
                selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person4MorningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                if (NumberOfPersons >= 4 && !string.IsNullOrEmpty(selectedItem))
                {
                    SetDefaultParameter("Person4MorningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person4MorningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    SetDefaultParameter("Person4MorningActivityDuration", null);
                    SetDefaultParameter("Person4MorningTimeInBathroomAfterActivity", null);
                }
                // Person 4 evening read-back. A null stored choice, from a null or empty dropdown
                // list, leaves selectedItem null and clears the durations.
                selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person4EveningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                if (NumberOfPersons >= 4 && !string.IsNullOrEmpty(selectedItem))
                {
                    SetDefaultParameter("Person4EveningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person4EveningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    SetDefaultParameter("Person4EveningActivityDuration", null);
                    SetDefaultParameter("Person4EveningTimeInBathroomAfterActivity", null);
                }
                // Person 4 helper keys are written even for a three-person household, since only
                // the durations check NumberOfPersons.
                if (Person4PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(4)).Count() == 0)
                    SetDefaultParameter("Person4MorningPersonHelpingWithBathItem", Person4PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person4MorningPersonHelpingWithBathItem", Person4PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(4)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                if (Person4PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(4)).Count() == 0)
                    SetDefaultParameter("Person4EveningPersonHelpingWithBathItem", Person4PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person4EveningPersonHelpingWithBathItem", Person4PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(4)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // For person 5 the threshold rises to 5, so a five-person household is the
                // smallest that keeps these durations.
                selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person5MorningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                if (NumberOfPersons >= 5 && !string.IsNullOrEmpty(selectedItem))
                {
                    SetDefaultParameter("Person5MorningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person5MorningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    SetDefaultParameter("Person5MorningActivityDuration", null);
                    SetDefaultParameter("Person5MorningTimeInBathroomAfterActivity", null);
                }
                // Person 5 evening. Both conditions are needed, so a five-person household with an
                // unresolved evening choice still gets null durations.
                selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person5EveningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                if (NumberOfPersons >= 5 && !string.IsNullOrEmpty(selectedItem))
                {
                    SetDefaultParameter("Person5EveningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person5EveningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    SetDefaultParameter("Person5EveningActivityDuration", null);
                    SetDefaultParameter("Person5EveningTimeInBathroomAfterActivity", null);
                }
                // Person 5 helpers use Person5PersonsHelpingWithBathList and position 5 of both
                // helper entry lists.
                if (Person5PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(5)).Count() == 0)
                    SetDefaultParameter("Person5MorningPersonHelpingWithBathItem", Person5PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person5MorningPersonHelpingWithBathItem", Person5PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(5)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                if (Person5PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(5)).Count() == 0)
                    SetDefaultParameter("Person5EveningPersonHelpingWithBathItem", Person5PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person5EveningPersonHelpingWithBathItem", Person5PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(5)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration

                // The person 6 morning duration needs NumberOfPersons of at least 6 and a choice
                // that still exists in the dropdown list.
                selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person6MorningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                if (NumberOfPersons >= 6 && !string.IsNullOrEmpty(selectedItem))
                {
                    SetDefaultParameter("Person6MorningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person6MorningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    SetDefaultParameter("Person6MorningActivityDuration", null);
                    SetDefaultParameter("Person6MorningTimeInBathroomAfterActivity", null);
                }
                // The person 6 evening read-back follows the same test, with threshold 6.
                selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person6EveningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                if (NumberOfPersons >= 6 && !string.IsNullOrEmpty(selectedItem))
                {
                    SetDefaultParameter("Person6EveningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person6EveningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    SetDefaultParameter("Person6EveningActivityDuration", null);
                    SetDefaultParameter("Person6EveningTimeInBathroomAfterActivity", null);
                }
                // Person 6 helpers. The stored value is the People number as text, for example
                // "1", not an item object.
                if (Person6PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(6)).Count() == 0)
                    SetDefaultParameter("Person6MorningPersonHelpingWithBathItem", Person6PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person6MorningPersonHelpingWithBathItem", Person6PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(6)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                if (Person6PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(6)).Count() == 0)
                    SetDefaultParameter("Person6EveningPersonHelpingWithBathItem", Person6PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person6EveningPersonHelpingWithBathItem", Person6PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(6)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration

                // Person 7 morning. selectedItem is reused from the previous block but reassigned
                // before each test, so every test sees only its own key's choice.
                selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person7MorningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                if (NumberOfPersons >= 7 && !string.IsNullOrEmpty(selectedItem))
                {
                    SetDefaultParameter("Person7MorningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person7MorningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    SetDefaultParameter("Person7MorningActivityDuration", null);
                    SetDefaultParameter("Person7MorningTimeInBathroomAfterActivity", null);
                }
                // Person 7 evening. A household of exactly 7 fills this block but clears person
                // 8's.
                selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person7EveningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                if (NumberOfPersons >= 7 && !string.IsNullOrEmpty(selectedItem))
                {
                    SetDefaultParameter("Person7EveningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person7EveningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    SetDefaultParameter("Person7EveningActivityDuration", null);
                    SetDefaultParameter("Person7EveningTimeInBathroomAfterActivity", null);
                }
                // Person 7 helpers for morning and evening come from position 7 of
                // PersonHelpingWithBath[0] and [1].
                if (Person7PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(7)).Count() == 0)
                    SetDefaultParameter("Person7MorningPersonHelpingWithBathItem", Person7PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person7MorningPersonHelpingWithBathItem", Person7PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(7)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                if (Person7PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(7)).Count() == 0)
                    SetDefaultParameter("Person7EveningPersonHelpingWithBathItem", Person7PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person7EveningPersonHelpingWithBathItem", Person7PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(7)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                // Person 8 morning is the last duration block, and an eight-person household is
                // the only one that fills it.
                selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person8MorningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                if (NumberOfPersons >= 8 && !string.IsNullOrEmpty(selectedItem))
                {
                    SetDefaultParameter("Person8MorningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person8MorningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    SetDefaultParameter("Person8MorningActivityDuration", null);
                    SetDefaultParameter("Person8MorningTimeInBathroomAfterActivity", null);
                }
                selectedItem = ActivityTypeAndCompartmentList?.Where(x => x.Value == GetDefaultParameter("Person8EveningActivityTypeAndCompartmentItem"))?.FirstOrDefault()?.Value;
                if (NumberOfPersons >= 8 && !string.IsNullOrEmpty(selectedItem))
                {
                    SetDefaultParameter("Person8EveningActivityDuration", (selectedItem == "Showering - Shower #1" || selectedItem == "Showering - Shower #2") ? ResScenario.ShowerDuration.ToString() : ResScenario.BathDuration.ToString());
                    //Assigning the default parameters prefilled values
                    SetDefaultParameter("Person8EveningTimeInBathroomAfterActivity", ResScenario.BathroomDurationAfterShowerOrBath.ToString());
                }
                else
                {
                    // For households of fewer than eight, both person 8 evening keys end up null.
                    SetDefaultParameter("Person8EveningActivityDuration", null);
                    SetDefaultParameter("Person8EveningTimeInBathroomAfterActivity", null);
                }
                // Person 8 helpers are the last per-person keys; both read position 8 from the
                // helper entries.
                if (Person8PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(8)).Count() == 0)
                    SetDefaultParameter("Person8MorningPersonHelpingWithBathItem", Person8PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person8MorningPersonHelpingWithBathItem", Person8PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[0].ElementAtOrDefault(8)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                if (Person8PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(8)).Count() == 0)
                    SetDefaultParameter("Person8EveningPersonHelpingWithBathItem", Person8PersonsHelpingWithBathList?.FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration
                else
                    SetDefaultParameter("Person8EveningPersonHelpingWithBathItem", Person8PersonsHelpingWithBathList?.Where(x => x.People.GetValueOrDefault() == _ActivityListParameters.PersonHelpingWithBath[1].ElementAtOrDefault(8)).FirstOrDefault()?.People?.ToString());   //To give the default value for dropdown if the name mathes with dropdown list during migration

                //To assign the prefilled values of the parameters from the scenario and concurrent settings


                SetDefaultParameter("TargetPersonItem", TargetPersonList?.FirstOrDefault()?.People?.ToString());  //Dropdown default value assigned to person1 if available

                // The scenario's morning end time is treated as a minute count and split into
                // hours and minutes. Example: 450 gives floor(7.5) = 7 hours and 450 % 60 = 30
                // minutes.
                SetDefaultParameter("ActivityEndTimesMorningHoursBathroom1", Math.Floor(ResScenario.MorningActivityEndTime / 60.0).ToString());
                // Bathroom 1 minutes are the plain remainder, so 5 past the hour is stored as "5".
                // They are not passed through ToCleanMinutes as the bathroom 2 minutes are.
                SetDefaultParameter("ActivityEndTimesMorningMinutesBathroom1", (ResScenario.MorningActivityEndTime % 60).ToString());
                // Bathroom 2 ends 10 minutes after bathroom 1. It is filled only when
                // IsNumberOfBathroomsWithShowersTwo is true, and is null otherwise. Example: 475
                // becomes 485, giving floor(8.08) = 8 hours.
                SetDefaultParameter("ActivityEndTimesMorningHoursBathroom2", IsNumberOfBathroomsWithShowersTwo ? Math.Floor((ResScenario.MorningActivityEndTime + 10) / 60.0).ToString() : null);
                // The offset is added before taking the remainder, so minutes wrap into the next
                // hour: 475 + 10 = 485, and 485 % 60 = 5, which then goes through ToCleanMinutes.
                SetDefaultParameter("ActivityEndTimesMorningMinutesBathroom2", IsNumberOfBathroomsWithShowersTwo ? ((ResScenario.MorningActivityEndTime + 10) % 60).ToString().ToCleanMinutes() : null);
                // Evening hours subtract 12 after dividing, giving a 12-hour figure. Example: 1290
                // gives 21.5 - 12 = 9.5, floored to 9, with minutes 1290 % 60 = 30.
                SetDefaultParameter("ActivityEndTimesEveningHoursBathroom1", Math.Floor(ResScenario.EveningActivityEndTime / 60.0 - 12).ToString());
                // Evening minutes for bathroom 1 are the raw remainder; minutes need no 12-hour
                // adjustment.
                SetDefaultParameter("ActivityEndTimesEveningMinutesBathroom1", (ResScenario.EveningActivityEndTime % 60).ToString());
                // Evening bathroom 2 also ends 10 minutes later. Example: 1290 + 10 = 1300 gives
                // 21.67 - 12, floored to 9 hours.
                SetDefaultParameter("ActivityEndTimesEveningHoursBathroom2", IsNumberOfBathroomsWithShowersTwo ? Math.Floor((ResScenario.EveningActivityEndTime + 10) / 60.0 - 12).ToString() : null);
                // Evening bathroom 2 minutes: 1300 % 60 = 40, passed through ToCleanMinutes. The
                // value is null when there is only one shower bathroom.
                SetDefaultParameter("ActivityEndTimesEveningMinutesBathroom2", IsNumberOfBathroomsWithShowersTwo ? ((ResScenario.EveningActivityEndTime + 10) % 60).ToString().ToCleanMinutes() : null);

                // A fixed default stored as the text "1", not taken from the scenario. Like the
                // other constants below, it is only written when a scenario was found.
                SetDefaultParameter("TimeBetweenConsecutiveShowersOrBaths", "1"); //Assinging the default values of the Activity Specifications tab-other

                // A fixed limit of 4 bathroom visits, independent of the scenario and the
                // household size.
                SetDefaultParameter("MaximumBathroomVisits", "4");
                // A fixed limit of 15 kitchen sink uses, which is likewise not driven by the
                // scenario.
                SetDefaultParameter("MaximumKitchenSinkUses", "15");
                // The checkbox flags are "1" for persons within NumberOfPersons and an empty
                // string otherwise. Absent persons therefore get empty text here, rather than the
                // null used for their durations.
                SetDefaultParameter("IsPerson1HomeAllDay", NumberOfPersons >= 1 ? "1" : ""); //Assinging the default values is "person is at home all day" checkbox
                SetDefaultParameter("IsPerson2HomeAllDay", NumberOfPersons >= 2 ? "1" : "");
                SetDefaultParameter("IsPerson3HomeAllDay", NumberOfPersons >= 3 ? "1" : "");
                SetDefaultParameter("IsPerson4HomeAllDay", NumberOfPersons >= 4 ? "1" : "");
                // Example: NumberOfPersons 4 ticks persons 1 to 4 and leaves persons 5 to 8 as
                // empty text.
                SetDefaultParameter("IsPerson5HomeAllDay", NumberOfPersons >= 5 ? "1" : "");
                SetDefaultParameter("IsPerson6HomeAllDay", NumberOfPersons >= 6 ? "1" : "");
                SetDefaultParameter("IsPerson7HomeAllDay", NumberOfPersons >= 7 ? "1" : "");
                SetDefaultParameter("IsPerson8HomeAllDay", NumberOfPersons >= 8 ? "1" : "");
                // The away-from-home window starts at hour 8. Hours and minutes are stored under
                // separate keys.
                SetDefaultParameter("AwayFromHomeStartTimeHours", "8");
                // Minutes are written as the two-digit text "00", unlike the end-time minutes
                // above, which come from a numeric remainder.
                SetDefaultParameter("AwayFromHomeStartTimeMinutes", "00");
                // The window ends at hour 6. These are fixed values, not scaled to the household
                // or the scenario.
                SetDefaultParameter("AwayFromHomeEndTimeHours", "6");
                // The end minutes are also the two-digit "00", which completes the away-from-home
                // window defaults.
                SetDefaultParameter("AwayFromHomeEndTimeMinutes", "00");
            }
        }
    }
}
