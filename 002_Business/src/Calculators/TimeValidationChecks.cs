/*
 * Decides whether the loaded scenario's morning or evening shower and bath settings fail a time
 * validation test. It reads per-person activities, the bathroom count and the end times from the
 * custom settings into a ModelParameters object. ActivityListGenerator then computes start times
 * for one day division (0 morning, 1 evening), and each bathroom's earliest start is recorded into
 * caller-supplied arrays. The start/end test reports whether start times could not be computed or
 * a set end time sits at 0 or 720 minutes, while the away-from-home test reports whether anyone's
 * evening activity starts by the away end time. A failure while reading settings counts as no
 * error, but a missing scenario counts as an error.
 */
using Business.Services;
using BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Business.Calculators
{
    public class TimeValidationChecks
    {
        /// <summary>
        /// Convenience overload that allocates two-slot result arrays, one per bathroom area, with
        /// start times preset to -999 and flags false, and discards them after the call.
        /// </summary>
        public bool DoTimeSettingsCauseErrors(CustomSettingsService customSettingService, ResScenarioService scenarioService, int dayDivision, string timeValidationTestType)
        {
            // Initialize array for storing the first activity start time per area, and the array of control flag variables
            // used to determine if there are any activities if each type, respectively
            int[] areaStartTimes = { -999, -999 };
            bool[] areaActivitiesExist = new bool[2];

            return DoTimeSettingsCauseErrors(customSettingService, scenarioService, dayDivision, timeValidationTestType, areaStartTimes, areaActivitiesExist);
        }

        /// <summary>
        /// areaStartTimes and areaActivitiesExist are filled in place at index bathroom number
        /// minus one, so after the call a caller can read each bathroom's earliest start and
        /// whether it has any activity; both need at least NumberOfBathrooms slots.
        /// </summary>
        public bool DoTimeSettingsCauseErrors(CustomSettingsService customSettingService, ResScenarioService scenarioService, int dayDivision, string timeValidationTestType, int[] areaStartTimes, bool[] areaActivitiesExist)
        {
            // Retrieve the current scenario
            var scenarioId = customSettingService.GetCustomSetting<int>("ResScenario.ScenarioId");
            // The null-conditional makes a null list behave like no matching scenario, which the
            // next check reports as an error (true).
            var currentScenario = scenarioService.GetAll()?.FirstOrDefault(x => x.ScenarioId == scenarioId);

            // Check to ensure the user has loaded a scenario before running validation tests
            if (currentScenario == null) return true;

            // This dictionary is passed to every settings read below; nothing here reads it back.
            var htmlIdAndValidationMessageHelper = new Dictionary<string, string> { };
            var calc = new ActivityListGenerator();
            var modelParameters = new ModelParameters()
            {
                ActivityListParameters = new ActivityListParameters(),
                NoOfPersons = currentScenario.NoOfPersons,
                NumberOfBathrooms = customSettingService.GetCustomSetting<int>("HouseInformation.NumberOfBathroomsWithShowers", htmlIdAndValidationMessageHelper)
            };

            // Retrieve all custom settings and load them into the model parameters object
            try
            {
                // The arrays must be initialized before the per-person loop writes into them at
                // index i.
                calc.InitializeActivityArrays(modelParameters);
                string activityCompartmentString;
                // These flags record whether any person has a morning or evening activity, for the
                // early exit after the settings are read.
                var areMorningActivitiesDefinedAndFlag = false;
                var areEveningActivitiesDefinedAndFlag = false;
                calc.InitializeActivityListParameters(modelParameters.ActivityListParameters, modelParameters.NoOfPersons);

                // Persons are numbered from 1 in the model arrays, while the settings are indexed
                // from 0, hence the i - 1 on every read.
                for (int i = 1; i <= modelParameters.NoOfPersons; i++)
                {
                    // A non-null duration is what marks a person as having a morning activity;
                    // without it, the person's morning slots keep their initialized values.
                    if (customSettingService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityDuration", (i - 1), htmlIdAndValidationMessageHelper) != null)
                    {
                        modelParameters.ActivityListParameters.HasActivity[0][i] = true;

                        activityCompartmentString = customSettingService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", (i - 1), htmlIdAndValidationMessageHelper);
                        // Element 0 of the parsed pair is the activity type, and element 1 is the
                        // location string that later maps to a bathroom.
                        modelParameters.ActivityListParameters.ActivityType[0][i] = ParseActivityTypeAndCompartment(activityCompartmentString)[0];
                        modelParameters.ActivityListParameters.ActivityLocation[0][i] = ParseActivityTypeAndCompartment(activityCompartmentString)[1];

                        // The helper is optional, so the int read runs only when the setting
                        // exists.
                        if (customSettingService.GetCustomSetting<string>("ActivityPatterns.People.Morning.PersonHelpingWithBath", (i - 1), htmlIdAndValidationMessageHelper) != null)
                        {
                            modelParameters.ActivityListParameters.PersonHelpingWithBath[0][i] = customSettingService.GetCustomSetting<int>("ActivityPatterns.People.Morning.PersonHelpingWithBath", (i - 1), htmlIdAndValidationMessageHelper);
                        }

                        modelParameters.ActivityDuration[0][i] = customSettingService.GetCustomSetting<int>("ActivityPatterns.People.Morning.ActivityDuration", (i - 1), htmlIdAndValidationMessageHelper);
                        modelParameters.TimeInBathroomAfterActivity[0][i] = customSettingService.GetCustomSetting<int>("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", (i - 1), htmlIdAndValidationMessageHelper);
                        areMorningActivitiesDefinedAndFlag = true;
                    }
                    // Same steps as the morning block, written to day division 1.
                    if (customSettingService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityDuration", (i - 1), htmlIdAndValidationMessageHelper) != null)
                    {
                        modelParameters.ActivityListParameters.HasActivity[1][i] = true;

                        activityCompartmentString = customSettingService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", (i - 1), htmlIdAndValidationMessageHelper);
                        modelParameters.ActivityListParameters.ActivityType[1][i] = ParseActivityTypeAndCompartment(activityCompartmentString)[0];
                        modelParameters.ActivityListParameters.ActivityLocation[1][i] = ParseActivityTypeAndCompartment(activityCompartmentString)[1];

                        if (customSettingService.GetCustomSetting<string>("ActivityPatterns.People.Evening.PersonHelpingWithBath", (i - 1), htmlIdAndValidationMessageHelper) != null)
                        {
                            modelParameters.ActivityListParameters.PersonHelpingWithBath[1][i] = customSettingService.GetCustomSetting<int>("ActivityPatterns.People.Evening.PersonHelpingWithBath", (i - 1), htmlIdAndValidationMessageHelper);
                        }

                        modelParameters.ActivityDuration[1][i] = customSettingService.GetCustomSetting<int>("ActivityPatterns.People.Evening.ActivityDuration", (i - 1), htmlIdAndValidationMessageHelper);
                        modelParameters.TimeInBathroomAfterActivity[1][i] = customSettingService.GetCustomSetting<int>("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", (i - 1), htmlIdAndValidationMessageHelper);
                        areEveningActivitiesDefinedAndFlag = true;
                    }
                    // Stored inverted: a person who is not home all day is marked as away from
                    // home.
                    modelParameters.ActivityListParameters.PersonIsAwayFromHome[i] = !customSettingService.GetCustomSetting<bool>("ActivityPatterns.People.IsHomeAllDay", (i - 1), htmlIdAndValidationMessageHelper);
                }

                modelParameters.TimeBetweenConsecutiveShowersOrBaths = customSettingService.GetCustomSetting<int>("ActivityPatterns.OtherInformation.TimeBetweenConsecutiveShowersOrBaths", htmlIdAndValidationMessageHelper);
                modelParameters.NumberOfExtraBathroomVisits = customSettingService.GetCustomSetting<int>("ActivityPatterns.OtherInformation.MaximumBathroomVisits", htmlIdAndValidationMessageHelper);
                // The optional values fall back to 1, 5 and 15 when the setting is absent.
                modelParameters.TimeBetweenAdditionalBathroomVisits = customSettingService.GetCustomSetting<int?>("ActivityPatterns.OtherInformation.TimeBetweenAdditionalBathroomVisits", htmlIdAndValidationMessageHelper) ?? 1;
                modelParameters.DurationOfRegularBathroomStay = customSettingService.GetCustomSetting<int?>("ActivityPatterns.OtherInformation.DurationOfRegularBathroomStay", htmlIdAndValidationMessageHelper) ?? 5;
                modelParameters.DurationOfFinalBathroomStay = customSettingService.GetCustomSetting<int?>("ActivityPatterns.OtherInformation.DurationOfFinalBathroomStay", htmlIdAndValidationMessageHelper) ?? 15;
                // One completion time per bathroom, filled by the end-time loop below.
                modelParameters.TimeWhenAllMorningShowersAndBathsAreComplete = new int[modelParameters.NumberOfBathrooms];
                modelParameters.TimeWhenAllEveningShowersAndBathsAreComplete = new int[modelParameters.NumberOfBathrooms];

                // Setup times-away-from-home testing if this is the appropriate time validation test type
                if (timeValidationTestType == "AwayFromHomeEveningValidationTest")
                {
                    // Away times are read only for the away test; otherwise AwayFromHomeStartTime
                    // and AwayFromHomeEndTime keep the values of the new ModelParameters.
                    if (customSettingService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeStartTime.Hours", htmlIdAndValidationMessageHelper) != null)
                    {
                        var awayFromHomeStartTimeHours = customSettingService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeStartTime.Hours", htmlIdAndValidationMessageHelper);
                        var awayFromHomeStartTimeMinutes = customSettingService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeStartTime.Minutes", htmlIdAndValidationMessageHelper);
                        // The start time is converted with the "True" flag, like the morning end
                        // times, and the end time with "False", like the evening end times.
                        modelParameters.AwayFromHomeStartTime = CalculationHelpers.ConvertTimeStringToMinutes(awayFromHomeStartTimeHours, awayFromHomeStartTimeMinutes, "True");
                    }
                    if (customSettingService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Hours", htmlIdAndValidationMessageHelper) != null)
                    {
                        var awayFromHomeEndTimeHours = customSettingService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Hours", htmlIdAndValidationMessageHelper);
                        var awayFromHomeEndTimeMinutes = customSettingService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Minutes", htmlIdAndValidationMessageHelper);
                        modelParameters.AwayFromHomeEndTime = CalculationHelpers.ConvertTimeStringToMinutes(awayFromHomeEndTimeHours, awayFromHomeEndTimeMinutes, "False");
                    }
                }

                // Retrieve activity ending times
                for (int i = 0; i < modelParameters.NumberOfBathrooms; i++)
                {
                    var morningHours = customSettingService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Morning.Hours", i, htmlIdAndValidationMessageHelper);
                    var morningMinutes = customSettingService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Morning.Minutes", i, htmlIdAndValidationMessageHelper);
                    // An unset morning end time becomes 0 minutes.
                    modelParameters.TimeWhenAllMorningShowersAndBathsAreComplete[i] = (morningHours != null && morningMinutes != null) ? CalculationHelpers.ConvertTimeStringToMinutes(morningHours, morningMinutes, "True") : 0;

                    var eveningHours = customSettingService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Evening.Hours", i, htmlIdAndValidationMessageHelper);
                    var eveningMinutes = customSettingService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Evening.Minutes", i, htmlIdAndValidationMessageHelper);
                    // An unset evening end time becomes 12 * 60 = 720 minutes; these two defaults
                    // are the same values that the boundary check further down treats as errors
                    // when they are actually set.
                    modelParameters.TimeWhenAllEveningShowersAndBathsAreComplete[i] = (eveningHours != null && eveningMinutes != null) ? CalculationHelpers.ConvertTimeStringToMinutes(eveningHours, eveningMinutes, "False") : (12 * 60);
                }
                // Make sure user has defined activities before testing for ordering errors
                if ((timeValidationTestType == "ActivityStartEndTimeValidationTest") && (dayDivision == 0) && (areMorningActivitiesDefinedAndFlag == false))
                {
                    // With no activities in the chosen period there is nothing to order, so the
                    // start/end test passes.
                    return false;
                }
                else if ((timeValidationTestType == "ActivityStartEndTimeValidationTest") && (dayDivision == 1) && (areEveningActivitiesDefinedAndFlag == false))
                {
                    return false;
                }
            }
            // Report no error if any model parameters custom settings are missing or invalid
            catch
            {
                // Any exception while reading or converting settings makes the method report no
                // error; this includes a null activity string reaching the parser, where Contains
                // throws.
                return false;
            }

            // problemWithModelParameters drives the start/end test result, and awayPeoplePresent
            // drives the away test result.
            var problemWithModelParameters = false;
            var awayPeoplePresent = false;

            try
            {
                // Fills ActivityStartTime for the chosen division; an exception here falls to the
                // catch below.
                calc.CalculateStartTimesByDayDivision(modelParameters, dayDivision);

                // Create array of first start times for each area. If not needed, then area start time remains
                // at maximum integer
                for (int bathroom = 1; bathroom <= modelParameters.NumberOfBathrooms; bathroom++)
                {
                    // Int32.MaxValue means no activity in this bathroom; for example, person 1 in
                    // SHOWER1 at 400 and person 2 in BATHROOM1 at 380 give bathroom 1 a start of
                    // 380.
                    int areaStartTime = Int32.MaxValue;

                    // Reset before the scan so that a flag left in a caller's array cannot survive
                    // for this bathroom.
                    areaActivitiesExist[bathroom - 1] = false;

                    for (int personNum = 1; personNum <= modelParameters.NoOfPersons; personNum++)
                    {
                        if (modelParameters.ActivityListParameters.HasActivity[dayDivision][personNum])
                        {
                            int areaNum;
                            // Shower and bathroom compartments with the same number share one
                            // area; an empty or unknown location maps to -999 and never matches a
                            // bathroom.
                            switch (modelParameters.ActivityListParameters.ActivityLocation[dayDivision][personNum])
                            {
                                case "SHOWER1":
                                case "BATHROOM1":
                                    areaNum = 1;
                                    break;
                                case "SHOWER2":
                                case "BATHROOM2":
                                    areaNum = 2;
                                    break;
                                default:
                                    areaNum = -999;
                                    break;
                            }

                            if (areaNum == bathroom)
                            {
                                // areaActivitiesExist is set only when a new minimum is found,
                                // which the first match always is unless its start time is
                                // Int32.MaxValue.
                                if (modelParameters.ActivityStartTime[dayDivision][personNum] < areaStartTime)
                                {
                                    areaStartTime = modelParameters.ActivityStartTime[dayDivision][personNum];
                                    areaActivitiesExist[areaNum - 1] = true;
                                }
                            }
                        }
                    }
                    areaStartTimes[bathroom - 1] = areaStartTime;
                }

                // Run the away from home test if it exists for this time validation test type and divisionn
                if (timeValidationTestType == "AwayFromHomeEveningValidationTest")
                {
                    for (int personNum = 1; personNum <= modelParameters.NoOfPersons; personNum++)
                    {
                        // This test always uses evening start times (index 1), whatever
                        // dayDivision is, and a start of 0 is not counted; for example, an away
                        // end time of 300 and an evening start of 250 mark someone as present.
                        if ((modelParameters.ActivityStartTime[1][personNum] <= modelParameters.AwayFromHomeEndTime) && (modelParameters.ActivityStartTime[1][personNum] != 0))
                        {
                            awayPeoplePresent = true;
                        }
                    }
                }
            }
            // Flag the model parameters as invalid if the calculator object returns an error (e.g. an activity cannot
            // fit in the model because of conflicts with anothe start time or the end of the morning or evening period)
            catch
            {
                // In the away test, awayPeoplePresent keeps whatever value it had when the
                // exception hit, because the problem flag is not what that test returns.
                problemWithModelParameters = true;
            }

            // Validate check that the end of the morning activity and end of the evening period is not zero. This will break
            // the validation routine since division by zero results in an error.
            for (int i = 0; i < modelParameters.NumberOfBathrooms; i++)
            {
                // The end times are re-read so that only values the user actually set are checked,
                // not the 0 and 720 defaults used above.
                var morningHours = customSettingService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Morning.Hours", i, htmlIdAndValidationMessageHelper);
                var morningMinutes = customSettingService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Morning.Minutes", i, htmlIdAndValidationMessageHelper);
                if (morningHours != null && morningMinutes != null)
                {
                    // A set morning end time of 0 is an error only when validating the morning.
                    if (CalculationHelpers.ConvertTimeStringToMinutes(morningHours, morningMinutes, "True") == 0 && dayDivision == 0)
                    {
                        problemWithModelParameters = true;
                    }
                }

                var eveningHours = customSettingService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Evening.Hours", i, htmlIdAndValidationMessageHelper);
                var eveningMinutes = customSettingService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Evening.Minutes", i, htmlIdAndValidationMessageHelper);
                if (eveningHours != null && eveningMinutes != null)
                {
                    // A set evening end time of 720 minutes is an error only when validating the
                    // evening.
                    if (CalculationHelpers.ConvertTimeStringToMinutes(eveningHours, eveningMinutes, "False") == (12 * 60) && dayDivision == 1)
                    {
                        problemWithModelParameters = true;
                    }
                }
            }

            // Every test type other than the start/end test returns the away flag, which only the
            // away test can set to true.
            if (timeValidationTestType == "ActivityStartEndTimeValidationTest")
            {
                return problemWithModelParameters;
            }
            else
            {
                return awayPeoplePresent;
            }
        }

        /// <summary>
        /// Helper method to convert activity string (e.g. "Showering; Shower #1") into activity type and compartment strings for use in the model
        /// (e.g. "Shower", "SHOWER1"). String format is activity then compartment, separated by a semicolon and a space.
        /// </summary>
        private string[] ParseActivityTypeAndCompartment(string activityTypeAndCompartment)
        {
            string[] returnArray = new string[2];

            // The first matching substring wins; text that matches neither activity gives an empty
            // type.
            if (activityTypeAndCompartment.Contains("Showering"))
            {
                returnArray[0] = "Shower";
            }
            else if (activityTypeAndCompartment.Contains("Tub bath"))
            {
                returnArray[0] = "BathInTub";
            }
            else
            {
                returnArray[0] = "";
            }

            // The compartment is matched independently of the activity; for example, "Tub bath;
            // Bathroom #2" gives {"BathInTub", "BATHROOM2"}, and an unmatched compartment gives an
            // empty location.
            if (activityTypeAndCompartment.Contains("Shower #1"))
            {
                returnArray[1] = "SHOWER1";
            }
            else if (activityTypeAndCompartment.Contains("Shower #2"))
            {
                returnArray[1] = "SHOWER2";
            }
            else if (activityTypeAndCompartment.Contains("Bathroom #1"))
            {
                returnArray[1] = "BATHROOM1";
            }
            else if (activityTypeAndCompartment.Contains("Bathroom #2"))
            {
                returnArray[1] = "BATHROOM2";
            }
            else
            {
                returnArray[1] = "";
            }

            return returnArray;
        }
    }
}
