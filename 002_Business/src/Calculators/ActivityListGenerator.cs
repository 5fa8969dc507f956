/*
 * Turns a household scenario into a minute-by-minute bathroom schedule and the water-using
 * appliance events that follow from it. Persons are numbered from 1, so every per-person array is
 * one slot larger and index 0 is unused. The outer index 0 or 1 selects the morning or evening
 * half of a 1440-minute day, and the evening half starts at minute 720. The methods read each
 * other's results through the parameters objects, so they run in this order: allocate the arrays,
 * assign each person's shower or bath and its location, pack start times into shared bathroom and
 * person occupancy grids, build each person's sorted timeline with help given, time away and extra
 * bathroom visits, then derive the time-sorted appliance list. The occupancy grids are written by
 * the start-time step and are then rebuilt and extended by the timeline step.
 */
using BusinessObjects;
using BusinessObjects.Model;
using Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Business.Calculators
{
    /// <summary>
    /// Has no fields of its own; every method reads and writes arrays on the ModelParameters or
    /// ActivityListParameters it is given, so one call's results reach the next only through those
    /// objects.
    /// </summary>
    public class ActivityListGenerator
    {
        /// <summary>
        /// Allocates the per-person and per-bathroom arrays that the start-time and timeline
        /// methods write into, replacing any earlier contents with new zero-filled arrays. It has
        /// to run before those methods, because they index these arrays directly.
        /// </summary>
        public void InitializeActivityArrays(ModelParameters parameters)
        {

            // One extra slot lets persons be indexed 1..NoOfPersons; with 3 persons the arrays
            // have length 4 and index 0 is never filled.
            int maxPersons = parameters.NoOfPersons + 1;
            // The outer dimension of 2 is the day division: 0 for morning and 1 for evening,
            // matching the 0 and 720 minute offsets used in AssignStartTime.
            parameters.ActivityDuration = new int[2][];
            parameters.TimeInBathroomAfterActivity = new int[2][];
            parameters.ActivityOrderArea1 = new int[2][];
            parameters.ActivityOrderArea2 = new int[2][];
            parameters.ActivityStartTime = new int[2][];
            parameters.NumberOfActivitiesInArea1 = new int[2];
            parameters.NumberOfActivitiesInArea2 = new int[2];
            for (int i = 0; i < 2; i++)
            {
                parameters.ActivityDuration[i] = new int[maxPersons];
                parameters.TimeInBathroomAfterActivity[i] = new int[maxPersons];
                parameters.ActivityOrderArea1[i] = new int[maxPersons];
                parameters.ActivityOrderArea2[i] = new int[maxPersons];
                parameters.ActivityStartTime[i] = new int[maxPersons];
            }
            parameters.PersonHelpsOtherPersonWithBath = new bool[maxPersons];

            // Curtain flags are kept per time step, not per minute, so their length is
            // NumberOfTimeSteps; BuildActivityPatternTimeList converts minutes to step indices
            // with TimeStepsPerMinute.
            parameters.Calculations.ShowerCurtainIsOpenAtEachTimeStep = new bool[parameters.NumberOfBathrooms][];
            parameters.MinutesAreaIsOccupied = new int[parameters.NumberOfBathrooms][];
            for (int i = 0; i < parameters.NumberOfBathrooms; i++)
            {
                parameters.Calculations.ShowerCurtainIsOpenAtEachTimeStep[i] = new bool[parameters.NumberOfTimeSteps];
                // One entry for each minute of the day, where 1 marks the bathroom as taken;
                // bathroom 1 is row 0 and bathroom 2 is row 1.
                parameters.MinutesAreaIsOccupied[i] = new int[1440];
            }

            // Row 0 is left null and only persons 1..NoOfPersons get a minute grid, so only those
            // IDs can be booked as a person or a helper in AssignStartTime.
            parameters.MinutesPersonIsOccupied = new int[maxPersons][];
            for (int personID = 1; personID <= parameters.NoOfPersons; personID++)
            {
                parameters.MinutesPersonIsOccupied[personID] = new int[1440];
            }
        }

        /// <summary>
        /// Allocates the per-division, per-person assignment arrays. Strings start null, bools
        /// false and helpers 0, so a person with no activity in a division keeps a null type and
        /// location and helper 0; the later helper matching depends on this, because person IDs
        /// start at 1.
        /// </summary>
        public void InitializeActivityListParameters(ActivityListParameters activityListParameters, int numberOfPersons)
        {
            int maxPersons = numberOfPersons + 1;

            activityListParameters.HasActivity = new bool[2][];
            activityListParameters.ActivityType = new string[2][];
            activityListParameters.ActivityLocation = new string[2][];
            activityListParameters.PersonHelpingWithBath = new int[2][];
            activityListParameters.ActivityTypeAndCompartment = new string[2][];
            for (int i = 0; i < 2; i++)
            {
                activityListParameters.HasActivity[i] = new bool[maxPersons];
                activityListParameters.ActivityType[i] = new string[maxPersons];
                activityListParameters.ActivityLocation[i] = new string[maxPersons];
                activityListParameters.PersonHelpingWithBath[i] = new int[maxPersons];
                activityListParameters.ActivityTypeAndCompartment[i] = new string[maxPersons];
            }
            activityListParameters.PersonIsAwayFromHome = new bool[maxPersons];
        }

        /// <summary>
        /// Decides, from the scenario's shower and bath timing, who showers or bathes in the
        /// morning or evening, in which location, and who helps each bather. It reinitializes the
        /// arrays first, so any earlier assignment is discarded. bathTub2Location is only read when
        /// numberOfBathrooms is 2.
        /// </summary>
        public void AssignActivityDataFromScenario(ActivityListParameters activityListParameters, ResScenario scenario, int numberOfBathrooms, string bathTub1Location, string bathTub2Location = "")
        {
            int numberOfPersons = scenario.NoOfPersons;
            InitializeActivityListParameters(activityListParameters, numberOfPersons);

            // For the split timings, persons 1..numberOfShowers take the morning shower. A value
            // of 0 sends everyone to the evening, and a value at or above the person count leaves
            // nobody in the evening.
            int numberOfShowers = scenario.NumberOfMorningShowers;

            string showerBathTiming = scenario.ShowerBathTiming;
            // Declared outside the loop, so a person who matches none of the cases below (more
            // than two bathrooms, or an ID above 8 with two bathrooms) keeps the previous person's
            // values, or empty strings if it is person 1.
            string bathroomType = "";
            string bathtubType = "";

            for (int personID = 1; personID <= numberOfPersons; personID++)
            {
                // default to dont have an activity
                activityListParameters.HasActivity[0][personID] = false;
                // Both divisions start with no activity; the timing switch below turns on at most
                // one activity per division.
                activityListParameters.HasActivity[1][personID] = false;

                // With one bathroom every person uses SHOWER1 and the first bathtub location.
                if (numberOfBathrooms == 1)
                {
                    bathroomType = RESPolicyConstants.SHOWER1;
                    bathtubType = bathTub1Location;
                }
                else if (numberOfBathrooms == 2)
                {
                    // With two bathrooms the split depends on both the person's ID and the
                    // household size, and lower IDs go to the first bathroom. Example with 4
                    // persons: 1 and 2 get SHOWER1, 3 gets SHOWER2 (4 <= 5) and 4 gets SHOWER2 (4
                    // <= 6). With 8 persons and a timing other than morning showers: 1 to 5 get
                    // SHOWER1 and 6 to 8 get SHOWER2.
                    switch (personID)
                    {
                        case 1:
                            bathroomType = RESPolicyConstants.SHOWER1;
                            bathtubType = bathTub1Location;
                            break;
                        case 2:
                            // Person 2 goes to the second bathroom only in a two-person household.
                            if (numberOfPersons == 2)
                            {
                                bathroomType = RESPolicyConstants.SHOWER2;
                                bathtubType = bathTub2Location;
                                break;
                            }
                            else
                            {
                                bathroomType = RESPolicyConstants.SHOWER1;
                                bathtubType = bathTub1Location;
                                break;
                            }
                        case 3:
                            if (numberOfPersons <= 5)
                            {
                                bathroomType = RESPolicyConstants.SHOWER2;
                                bathtubType = bathTub2Location;
                                break;
                            }
                            else
                            {
                                bathroomType = RESPolicyConstants.SHOWER1;
                                bathtubType = bathTub1Location;
                                break;
                            }
                        case 4:
                            // With morning-only showers and 7 persons, person 4 moves to the
                            // second bathroom, which gives a 3 to 4 split between the bathrooms.
                            if (numberOfPersons <= 6 ||
                                ((showerBathTiming == RESPolicyConstants.MORNING_SHOWERS) && (numberOfPersons == 7)))
                            {
                                bathroomType = RESPolicyConstants.SHOWER2;
                                bathtubType = bathTub2Location;
                                break;
                            }
                            else
                            {
                                bathroomType = RESPolicyConstants.SHOWER1;
                                bathtubType = bathTub1Location;
                                break;
                            }
                        case 5:
                            // Person 5 uses the second bathroom in every household of up to 7
                            // persons, and in larger households too when the timing is
                            // morning-only showers.
                            if (numberOfPersons <= 7 || (showerBathTiming == RESPolicyConstants.MORNING_SHOWERS))
                            {
                                bathroomType = RESPolicyConstants.SHOWER2;
                                bathtubType = bathTub2Location;
                                break;
                            }
                            else
                            {
                                bathroomType = RESPolicyConstants.SHOWER1;
                                bathtubType = bathTub1Location;
                                break;
                            }
                        case 6:
                        case 7:
                        case 8:
                            bathroomType = RESPolicyConstants.SHOWER2;
                            bathtubType = bathTub2Location;
                            break;
                    }
                }


                // Index 0 of each array is the morning activity and index 1 the evening one. A
                // timing string that matches no case leaves the person with no activity in either
                // division.
                switch (showerBathTiming)
                {
                        // Morning showers.
                        // Each person takes a shower in the morning
                    case RESPolicyConstants.MORNING_SHOWERS:
                        {
                            // Only the morning division gets an activity here.
                            activityListParameters.HasActivity[0][personID] = true;
                            activityListParameters.ActivityType[0][personID] = RESPolicyConstants.SHOWER_ACTIVITY;
                            activityListParameters.ActivityLocation[0][personID] = bathroomType;
                            break;
                        }
                        // Morning and evening showers.
                        // People with ID 1 to numberOfShowers take showers in the morning; those with higher ID take showers in the evening
                    case RESPolicyConstants.MORNING_AND_EVENING_SHOWERS:
                        {
                            // Example: 5 persons with numberOfShowers 2 gives persons 1 and 2 a
                            // morning shower and persons 3 to 5 an evening shower.
                            if (personID <= numberOfShowers)
                            {
                                activityListParameters.HasActivity[0][personID] = true;
                                activityListParameters.ActivityType[0][personID] = RESPolicyConstants.SHOWER_ACTIVITY;
                                activityListParameters.ActivityLocation[0][personID] = bathroomType;
                            }
                            else
                            {
                                activityListParameters.HasActivity[1][personID] = true;
                                activityListParameters.ActivityType[1][personID] = RESPolicyConstants.SHOWER_ACTIVITY;
                                activityListParameters.ActivityLocation[1][personID] = bathroomType;
                            }
                            break;
                        }
                        // Morning showers and evening baths.
                        // People with ID 1 to numberOfShowers take showers in the morning.
                        // People with ID numberOfShowers + 1 to numberOfPersons take baths in the evening, with a helper where helpers are used.
                    case RESPolicyConstants.MORNING_SHOWERS_EVENING_BATHS_NO_HELPERS:
                    case RESPolicyConstants.MORNING_SHOWERS_EVENING_BATHS_WITH_HELPERS:
                        {
                            if (personID <= numberOfShowers)
                            {
                                activityListParameters.HasActivity[0][personID] = true;
                                activityListParameters.ActivityType[0][personID] = RESPolicyConstants.SHOWER_ACTIVITY;
                                activityListParameters.ActivityLocation[0][personID] = bathroomType;
                            }
                            else
                            {
                                // Evening bathers use the bathtub location, not the shower
                                // location chosen above.
                                activityListParameters.HasActivity[1][personID] = true;
                                activityListParameters.ActivityType[1][personID] = RESPolicyConstants.BATH_ACTIVITY;
                                activityListParameters.ActivityLocation[1][personID] = bathtubType;
                            }

                            // Helpers apply only to evening bathers; morning showerers keep helper
                            // 0.
                            if (showerBathTiming == RESPolicyConstants.MORNING_SHOWERS_EVENING_BATHS_WITH_HELPERS)
                            {
                                if (personID > numberOfShowers)
                                {
                                    activityListParameters.ActivityType[1][personID] = RESPolicyConstants.BATH_ACTIVITY;
                                    activityListParameters.ActivityLocation[1][personID] = bathtubType;
                                    // With two persons the helper is always person 1. Otherwise
                                    // the last three IDs, other than person 2, are helped by
                                    // person 2 and any other bathers by person 1. Example: 6
                                    // persons means IDs 4 to 6 get helper 2.
                                    if (numberOfPersons == 2)
                                    {
                                        activityListParameters.PersonHelpingWithBath[1][personID] = 1;
                                    }
                                    else if (personID > numberOfPersons - 3 && personID != 2)
                                    {
                                        activityListParameters.PersonHelpingWithBath[1][personID] = 2;
                                    }
                                    else
                                    {
                                        activityListParameters.PersonHelpingWithBath[1][personID] = 1;
                                    }
                                }
                            }
                            break;
                        }
                        // Each person takes a shower in the morning and in the evening.
                    case RESPolicyConstants.MULTIPLE_DAILY_SHOWERS:
                        {
                            activityListParameters.HasActivity[0][personID] = true;
                            activityListParameters.ActivityType[0][personID] = RESPolicyConstants.SHOWER_ACTIVITY;
                            activityListParameters.ActivityLocation[0][personID] = bathroomType;

                            activityListParameters.HasActivity[1][personID] = true;
                            activityListParameters.ActivityType[1][personID] = RESPolicyConstants.SHOWER_ACTIVITY;
                            activityListParameters.ActivityLocation[1][personID] = bathroomType;

                            break;
                        }
                        // Each person takes a bath in the evening.
                    case RESPolicyConstants.EVENING_BATHS:
                        {
                            activityListParameters.HasActivity[1][personID] = true;
                            activityListParameters.ActivityType[1][personID] = RESPolicyConstants.BATH_ACTIVITY;
                            // The bathtub location comes from the caller. It has to be one of the
                            // shower or bathroom constants for AssignStartTime and the timeline
                            // methods to map it to a bathroom.
                            activityListParameters.ActivityLocation[1][personID] = bathtubType;

                            break;
                        }
                }
            }


            // Builds a display label from type and location for each division that has an
            // activity. Divisions without one keep a null label, and every division that has an
            // activity also has a type and location set above.
            for (int personID = 1; personID <= numberOfPersons; personID++)
            {
                for (int i = 0; i < 2; i++)
                {
                    if (activityListParameters.HasActivity[i][personID])
                    {
                        activityListParameters.ActivityTypeAndCompartment[i][personID] = $"{activityListParameters.ActivityType[i][personID].FormatConstantNames()} - {activityListParameters.ActivityLocation[i][personID].FormatConstantNames()}";
                    }
                }

            }

            // Nobody is marked away from home here; BuildActivityPatternTimeList adds an outside
            // period only for persons whose flag is true.
            for (int personID = 1; personID <= numberOfPersons; personID++)
            {
                activityListParameters.PersonIsAwayFromHome[personID] = false;
            }

        }

        // --------------------------------------------------
        #region Activity start times calculations

        public void CalculateActivityStartTimes(ModelParameters parameters)
        {
            // Morning is placed before evening. Each division searches for free minutes only
            // within its own half of the day.
            for (int dayDivision = 0; dayDivision < 2; dayDivision++)
            {
                CalculateStartTimesByDayDivision(parameters, dayDivision);
            }
        }

        /// <summary>
        /// Schedules one division, visiting persons from the highest ID down. AssignStartTime packs
        /// each activity backwards from the completion time, so the first person placed ends
        /// closest to it and each later person is pushed earlier. A bath whose helper has a higher
        /// ID is skipped on the bather's own turn and placed right after the helper. Every other
        /// activity, including a bath whose helper has an equal or lower ID or no helper (0), is
        /// placed on its own turn.
        /// </summary>
        public void CalculateStartTimesByDayDivision(ModelParameters parameters, int dayDivision)
        {
            // Calculate activity order, setting up call order.
            for (int personID = parameters.NoOfPersons; personID > 0; personID--)
            {
                if (parameters.ActivityListParameters.HasActivity[dayDivision][personID])
                {
                    // Example: bather 1 with helper 2 fails this test and waits for person 2's
                    // turn; bather 5 with helper 2 passes and is placed on its own turn.
                    if (parameters.ActivityListParameters.ActivityType[dayDivision][personID] != RESPolicyConstants.BATH_ACTIVITY
                        || personID >= parameters.ActivityListParameters.PersonHelpingWithBath[dayDivision][personID])
                    {
                        AssignStartTime(parameters, dayDivision, personID);
                    }
                }

                // After personID is placed, any bathers with a lower ID whom personID helps are
                // placed immediately. Example with 3 persons where bather 1 is helped by 2: the
                // order is 3, then 2, then 1, and nothing happens on person 1's own turn.
                for (int i = parameters.NoOfPersons; i > 0; i--)
                {
                    if (parameters.ActivityListParameters.HasActivity[dayDivision][i])
                    {
                        if (parameters.ActivityListParameters.ActivityType[dayDivision][i] == RESPolicyConstants.BATH_ACTIVITY)
                        {
                            if (parameters.ActivityListParameters.PersonHelpingWithBath[dayDivision][i] == personID && i < personID)
                            {
                                AssignStartTime(parameters, dayDivision, i);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds each person's timeline for the day. Each entry places the person in a compartment
        /// from its StartTime until the next entry's start. It relies on start times and durations
        /// already set in the parameters. Along the way it resets and sets the shower curtain flags
        /// and PersonHelpsOtherPersonWithBath, rebuilds MinutesAreaIsOccupied from the showers and
        /// baths alone, and then adds extra bathroom visits where they fit both the person's
        /// timeline and the bathroom grid. The dictionary is keyed by person ID 1..NoOfPersons.
        /// </summary>
        public Dictionary<int, List<Activity>> BuildActivityPatternTimeList(ResScenario scenario, ModelParameters parameters)
        {
            var personActivityTimeListDictionary = new Dictionary<int, List<Activity>>();

            int numberOfPersons = parameters.NoOfPersons;
            int durationOfRegularBathroomStay = parameters.DurationOfRegularBathroomStay;
            int durationOfFinalBathroomStay = parameters.DurationOfFinalBathroomStay;
            int numberOfBathrooms = parameters.NumberOfBathrooms;

            // Scenario parameters.
            string showerBathTiming = scenario.ShowerBathTiming;
            int numberOfMorningShowers = scenario.NumberOfMorningShowers;

            // Parameters used by algorithm.
            int numberOfBathroomVisitsToFollow = 0;
            // Holds two things in turn: the location read while counting activities per bathroom,
            // and then the bathroom that a person's extra visits go to.
            string areaToCheckForAdditionalResidentBathroomUse;

            // INITIALIZATIONS
            for (int personID = 1; personID <= numberOfPersons; personID++)
            {
                // Cleared first, because below it is only ever set to true, never back to false.
                parameters.PersonHelpsOtherPersonWithBath[personID] = false;
            }

            // All curtain flags are cleared before the helper pass marks bath windows as open.
            for (int i = 0; i < parameters.NumberOfBathrooms; i++)
            {
                for (int j = 0; j < parameters.NumberOfTimeSteps; j++)
                {
                    parameters.Calculations.ShowerCurtainIsOpenAtEachTimeStep[i][j] = false;
                }
            }

            // -------------------
            for (int personID = 1; personID <= numberOfPersons; personID++)
            {

                // Every timeline starts with the person in the main house at minute 0, so every
                // later entry has one before it.
                var activityList = new List<Activity>
                {
                    new Activity
                    {
                        CompartmentType = RESPolicyConstants.MAINHOUSE,
                        StartTime = 0,
                        AveragingTimeCompartment = "MHB",
                    }
                };

                for (int dayDivision = 0; dayDivision < 2; dayDivision++)
                {
                    // A shower or bath adds three entries: the activity itself, the bathroom stay
                    // after it, and the return to the main house.
                    if (parameters.ActivityListParameters.HasActivity[dayDivision][personID])
                    {
                        int activityStartTime = parameters.ActivityStartTime[dayDivision][personID];
                        int activityDuration = parameters.ActivityDuration[dayDivision][personID];
                        int bathroomStayDuration = parameters.TimeInBathroomAfterActivity[dayDivision][personID];
                        string activityLocation = parameters.ActivityListParameters.ActivityLocation[dayDivision][personID];
                        string activityType = parameters.ActivityListParameters.ActivityType[dayDivision][personID];

                        AddShowerOrBath(ref activityList, activityStartTime, activityDuration, bathroomStayDuration, activityLocation, activityType);

                    }

                    // Scans every person for a bath that personID helps with in this division.
                    // Persons without a helper hold 0, and IDs start at 1, so they never match.
                    for (int otherPersonID = 1; otherPersonID <= numberOfPersons; otherPersonID++)
                    {
                        if (parameters.ActivityListParameters.PersonHelpingWithBath[dayDivision][otherPersonID] == personID)
                        {
                            int activityStartTime = parameters.ActivityStartTime[dayDivision][otherPersonID];
                            int activityDuration = parameters.ActivityDuration[dayDivision][otherPersonID];
                            int bathroomStayDuration = parameters.TimeInBathroomAfterActivity[dayDivision][otherPersonID];

                            string activityLocation = parameters.ActivityListParameters.ActivityLocation[dayDivision][otherPersonID];

                            string bathroom;
                            // Only BATHROOM1 and SHOWER1 map to the first bathroom; any other
                            // location, including an empty one, is treated as the second.
                            if ((parameters.ActivityListParameters.ActivityLocation[dayDivision][otherPersonID] == RESPolicyConstants.BATHROOM1) || (parameters.ActivityListParameters.ActivityLocation[dayDivision][otherPersonID] == RESPolicyConstants.SHOWER1))
                            {
                                bathroom = RESPolicyConstants.BATHROOM1;
                            }
                            else
                            {
                                bathroom = RESPolicyConstants.BATHROOM2;
                            }

                            // The helper's entries reuse the bather's start, duration and bathroom
                            // stay, so the two timelines line up minute for minute.
                            AddTimeHelpingWithBath(ref activityList, activityStartTime, activityDuration, bathroomStayDuration, bathroom);

                            // keep the shower curtain open while helping with the bath
                            if (activityLocation == RESPolicyConstants.SHOWER1 || activityLocation == RESPolicyConstants.SHOWER2)
                            {

                                // Minutes are converted to curtain step indices, and the int cast
                                // drops any fraction. Example with a TimeStepsPerMinute of 2,
                                // start 1100 and duration 15: steps 2200 to 2229 are set, which
                                // covers the bath but not the bathroom stay after it.
                                int startTimeIndex = (int)(activityStartTime * parameters.TimeStepsPerMinute);
                                int endTimeIndex = (int)((activityStartTime + activityDuration) * parameters.TimeStepsPerMinute) ;

                                for (int j = startTimeIndex; j < endTimeIndex; j++)
                                {
                                    // SHOWER1 selects curtain row 0 and SHOWER2 selects row 1.
                                    parameters.Calculations.ShowerCurtainIsOpenAtEachTimeStep[activityLocation == RESPolicyConstants.SHOWER1 ? 0 : 1][j] = true;
                                }

                            }

                            // Set for each bath helped with, so a person who helps in both
                            // divisions stays true.
                            parameters.PersonHelpsOtherPersonWithBath[personID] = true;
                        }
                    }

                }


                if (parameters.ActivityListParameters.PersonIsAwayFromHome[personID])
                {
                    // The outside period runs from AwayFromHomeStartTime to AwayFromHomeEndTime,
                    // and every absent person gets the same window.
                    int activityStartTime = parameters.AwayFromHomeStartTime;
                    int awayDuration = parameters.AwayFromHomeEndTime - activityStartTime;

                    AddTimeAwayFromHouse(activityStartTime, awayDuration, ref activityList);

                }

                // Entries were appended by division and then by bath helped with, so they are
                // sorted by StartTime here. LINQ OrderBy is stable, so entries with the same start
                // keep the order in which they were appended.
                activityList = activityList.OrderBy(x => x.StartTime).ToList();
                // The dictionary receives a list of new Activity objects built from the sorted
                // entries, not the working list itself.
                personActivityTimeListDictionary.Add(personID, new List<Activity>(activityList.ConvertAll(activity => new Activity(activity))));
            }


            // The grid left by AssignStartTime also includes the gap minutes between activities.
            // It is rebuilt here from each activity and its bathroom stay only, before extra
            // visits are checked against it.
            for (int i = 0; i < parameters.NumberOfBathrooms; i++)
            {
                for (int j = 0; j < 1440; j++)
                {
                    parameters.MinutesAreaIsOccupied[i][j] = 0;
                }
            }

            for (int personID = 1; personID <= parameters.NoOfPersons; personID++)
            {
                for (int dayDivision = 0; dayDivision < 2; dayDivision++)
                {
                    if (parameters.ActivityListParameters.HasActivity[dayDivision][personID])
                    {
                        string activityLocation = parameters.ActivityListParameters.ActivityLocation[dayDivision][personID];
                        int activityStartTime = parameters.ActivityStartTime[dayDivision][personID];
                        int activityDuration = parameters.ActivityDuration[dayDivision][personID];
                        int bathroomStayDuration = parameters.TimeInBathroomAfterActivity[dayDivision][personID];


                        int bathroomIndex;
                        switch (activityLocation)
                        {
                            case RESPolicyConstants.SHOWER1:
                            case RESPolicyConstants.BATHROOM1:
                                // Maps the location to a bathroom number starting at 1; the array
                                // index below subtracts 1.
                                bathroomIndex = 1;
                                break;

                            case RESPolicyConstants.SHOWER2:
                            case RESPolicyConstants.BATHROOM2:
                                bathroomIndex = 2;
                                break;

                            default:
                                bathroomIndex = -999;
                                break;
                        }

                        // Marks the activity and the bathroom stay after it. Example: start 400,
                        // activity 10 and stay 5 mark minutes 400 to 414. A helper's time falls
                        // inside the same window, so nothing extra is marked for helpers.
                        for (int i = activityStartTime; i < activityStartTime + activityDuration + bathroomStayDuration; i++)
                        {
                            parameters.MinutesAreaIsOccupied[bathroomIndex - 1][i] = 1;
                        }
                    }
                }
            }

            // Counts activities per bathroom and gives each person a running position within their
            // bathroom. The morning activity is used when there is one, otherwise the evening one,
            // and baths count as well. Example with 4 persons, 1 and 2 in bathroom 1 and 3 and 4
            // in bathroom 2: both counts end at 2 and the positions are 1, 2, 1, 2.
            int numberOfShowersInBathroom1 = 0;
            int numberOfShowersInBathroom2 = 0;

            int[] numberOfPriorShowers = new int[numberOfPersons + 1];
            string[] bathroomForShower = new string[numberOfPersons + 1];

            for (int personID = 1; personID <= numberOfPersons; personID++)
            {
                if (parameters.ActivityListParameters.HasActivity[0][personID])
                {
                    areaToCheckForAdditionalResidentBathroomUse = parameters.ActivityListParameters.ActivityLocation[0][personID];
                    if (areaToCheckForAdditionalResidentBathroomUse == RESPolicyConstants.BATHROOM1 || areaToCheckForAdditionalResidentBathroomUse == RESPolicyConstants.SHOWER1)
                    {
                        numberOfShowersInBathroom1 += 1;
                        numberOfPriorShowers[personID] = numberOfShowersInBathroom1;
                        bathroomForShower[personID] = RESPolicyConstants.BATHROOM1;
                    }
                    else if (areaToCheckForAdditionalResidentBathroomUse == RESPolicyConstants.BATHROOM2 || areaToCheckForAdditionalResidentBathroomUse == RESPolicyConstants.SHOWER2)
                    {
                        numberOfShowersInBathroom2 += 1;
                        numberOfPriorShowers[personID] = numberOfShowersInBathroom2;
                        bathroomForShower[personID] = RESPolicyConstants.BATHROOM2;
                    }
                }
                else if (parameters.ActivityListParameters.HasActivity[1][personID])
                {
                    areaToCheckForAdditionalResidentBathroomUse = parameters.ActivityListParameters.ActivityLocation[1][personID];
                    if (areaToCheckForAdditionalResidentBathroomUse == RESPolicyConstants.BATHROOM1 || areaToCheckForAdditionalResidentBathroomUse == RESPolicyConstants.SHOWER1)
                    {
                        numberOfShowersInBathroom1 += 1;
                        numberOfPriorShowers[personID] = numberOfShowersInBathroom1;
                        bathroomForShower[personID] = RESPolicyConstants.BATHROOM1;
                    }
                    else if (areaToCheckForAdditionalResidentBathroomUse == RESPolicyConstants.BATHROOM2 || areaToCheckForAdditionalResidentBathroomUse == RESPolicyConstants.SHOWER2)
                    {
                        numberOfShowersInBathroom2 += 1;
                        numberOfPriorShowers[personID] = numberOfShowersInBathroom2;
                        bathroomForShower[personID] = RESPolicyConstants.BATHROOM2;
                    }
                }
            }

            // Adds extra bathroom visits to each person who has a shower or bath.
            for (int personID = 1; personID <= numberOfPersons; personID++)
            {
                List<Activity> personList = personActivityTimeListDictionary[personID];
                // Snapshot taken before any extra visits are added. The overlap check below
                // compares against the existing entries, while clashes between this person's own
                // new visits are caught by the bathroom grid, since all of them go to one
                // bathroom.
                var personActivityPatternList = personList.ToArray();
                int count = personActivityPatternList.Length;

                // Only set up regular bathroom visits for residents who have a shower or bath
                areaToCheckForAdditionalResidentBathroomUse = "";

                // Persons with no activity in either division get no extra visits, and their
                // timeline stays as built above.
                if (parameters.ActivityListParameters.HasActivity[0][personID] || parameters.ActivityListParameters.HasActivity[1][personID])
                {
                    if (numberOfBathrooms == 1)
                    {
                        areaToCheckForAdditionalResidentBathroomUse = RESPolicyConstants.BATHROOM1;
                        // With one bathroom the person ID is used as the position. Example: 3
                        // showers in total gives person 1 two visits to follow and person 3 none.
                        numberOfBathroomVisitsToFollow = numberOfShowersInBathroom1 - personID;
                    }
                    else if (numberOfBathrooms == 2)
                    {
                        areaToCheckForAdditionalResidentBathroomUse = bathroomForShower[personID];
                        // The number of persons after this one in the same bathroom. Example from
                        // the counts above: person 3 in bathroom 2, with 2 there and position 1,
                        // gives 1.
                        numberOfBathroomVisitsToFollow = (areaToCheckForAdditionalResidentBathroomUse == RESPolicyConstants.BATHROOM1 ? numberOfShowersInBathroom1 : numberOfShowersInBathroom2) - numberOfPriorShowers[personID];
                    }

                    // Entries are used in order as minute-of-day anchors, one per visit number i;
                    // the table holds 52 entries.
                    int[] shuffledHalfHours = new int[]
                    {
                        1320, 600, 870, 1110, 720, 480, 780, 540, 930, 660, 990, 1050, 1170, 1230, 360, 300, 840, 900,
                        960, 1020, 450, 510, 570, 630, 690, 750, 810, 1080, 1140, 1200, 1290, 330, 390, 420, 1260, 495,
                        555, 615, 675, 945, 1005, 1065, 525, 585, 645, 705, 765, 825, 885, 1125, 1185, 1245
                    };
                    int timeBetweenAdditionalBathroomVisits = parameters.TimeBetweenAdditionalBathroomVisits;

                    // NumberOfExtraBathroomVisits sets how many anchors are tried. A visit that
                    // clashes is dropped, not moved.
                    for (int i = 0; i < parameters.NumberOfExtraBathroomVisits; i++)
                    {
                        int duration;
                        // The first visit uses the final-stay duration and every later visit uses
                        // the regular duration.
                        if (i == 0)
                        {
                            duration = parameters.DurationOfFinalBathroomStay;
                        }
                        else
                        {
                            duration = parameters.DurationOfRegularBathroomStay;
                        }

                        // Moves the visit earlier by one visit-plus-gap for every person after
                        // this one in the bathroom, so persons sharing a bathroom are staggered
                        // around the same anchor. Example: anchor 1320, duration 5, gap 10 and 2
                        // to follow give 1320 - 2 × 15 = 1290, ending at 1295.
                        int startTime = shuffledHalfHours[i] - numberOfBathroomVisitsToFollow * (duration + timeBetweenAdditionalBathroomVisits);
                        int endTime = startTime + duration;

                        bool conflictingOverlappingEvent = false;

                        // Only entries that place the person somewhere other than the main house
                        // count as busy, and each busy span runs to the next entry's start. The
                        // last entry has no successor, so it is never checked as a span.
                        for (int j = 0; j < count - 1; j++)
                        {
                            if (personActivityPatternList[j].CompartmentType == RESPolicyConstants.MAINHOUSE)
                            {
                                continue;
                            }
                            // A start inside a busy span, with both ends inclusive, counts as a
                            // clash. Example: a busy entry at 400 followed by one at 415; a visit
                            // starting at 415 clashes, and one ending at 400 does not.
                            if (startTime >= personActivityPatternList[j].StartTime)
                            {
                                if (startTime <= personActivityPatternList[j + 1].StartTime)
                                {
                                    conflictingOverlappingEvent = true;
                                    break;

                                }
                            }
                            // The end clashes when it falls after the span's start and no later
                            // than the span's end.
                            if (endTime > personActivityPatternList[j].StartTime)
                            {
                                if (endTime <= personActivityPatternList[j + 1].StartTime)
                                {
                                    conflictingOverlappingEvent = true;

                                    break;

                                }
                            }
                        }

                        if (conflictingOverlappingEvent)
                        {
                            continue; // Don't add it
                        }

                        // Any already-marked minute inside the visit window closes the bathroom
                        // for this visit. With one bathroom, only row 0 is checked.
                        bool isBathroom1Closed = false;
                        bool isBathroom2Closed = false;

                        if (areaToCheckForAdditionalResidentBathroomUse == RESPolicyConstants.BATHROOM1)
                        {
                            for (int j = startTime; j < endTime; j++)
                            {
                                if (parameters.MinutesAreaIsOccupied[0][j] == 1)
                                {
                                    isBathroom1Closed = true;
                                }
                            }
                        }
                        else if (areaToCheckForAdditionalResidentBathroomUse == RESPolicyConstants.BATHROOM2)
                        {
                            for (int j = startTime; j < endTime; j++)
                            {
                                if (parameters.MinutesAreaIsOccupied[1][j] == 1)
                                {
                                    isBathroom2Closed = true;
                                }
                            }
                        }

                        // A visit that fits is added and its minutes are marked, so later visits
                        // of this person and of others see it.
                        if (areaToCheckForAdditionalResidentBathroomUse == RESPolicyConstants.BATHROOM1 && (!isBathroom1Closed))
                        {
                            AddBathroomStay(ref personList, startTime, duration, areaToCheckForAdditionalResidentBathroomUse);

                            for (int j = startTime; j < endTime; j++)
                            {
                                parameters.MinutesAreaIsOccupied[0][j] = 1;
                            }
                        }
                        else if (areaToCheckForAdditionalResidentBathroomUse == RESPolicyConstants.BATHROOM2 && (!isBathroom2Closed))
                        {
                            AddBathroomStay(ref personList, startTime, duration, areaToCheckForAdditionalResidentBathroomUse);

                            for (int j = startTime; j < endTime; j++)
                            {
                                parameters.MinutesAreaIsOccupied[1][j] = 1;
                            }
                        }

                    }

                    // Extra visits were appended after the existing entries, so the list is sorted
                    // again and stored back under the same key.
                    personList = personList.OrderBy(x => x.StartTime).ToList();

                    personActivityTimeListDictionary[personID] = personList; 
                }
            }

            return personActivityTimeListDictionary;
        }

        /// <summary>
        /// Appends three entries for a shower or bath: the activity in its location, the bathroom
        /// stay starting when the activity ends, and the main house once the stay ends. Example:
        /// start 400, activity 10 and stay 5 give entries at 400, 410 and 415. IsPersonBathing
        /// stores the enum member names as text.
        /// </summary>
        private void AddShowerOrBath(ref List<Activity> activityList, int activityStartTime, int activityDuration, int bathroomStayDuration, string activityLocation, string activityType)
        {
            // SHOWER1 and BATHROOM1 map to the first bathroom; anything else maps to the second.
            string bathroom = (activityLocation == RESPolicyConstants.SHOWER1 || activityLocation == RESPolicyConstants.BATHROOM1) ? RESPolicyConstants.BATHROOM1 : RESPolicyConstants.BATHROOM2;
            activityList.Add(new Activity
            {
                CompartmentType = activityLocation,
                StartTime = activityStartTime,
                AveragingTimeCompartment = "SB",
                IsPersonBathing = activityType == RESPolicyConstants.BATH_ACTIVITY ? nameof(Answers.Yes) : nameof(Answers.No),
                ActivityType = activityType
            });

            activityStartTime += activityDuration;
            activityList.Add(new Activity
            {
                CompartmentType = bathroom,
                StartTime = activityStartTime,
                AveragingTimeCompartment = "BSASTB",
                IsPersonBathing = nameof(Answers.No),
                ActivityType = RESPolicyConstants.BATHROOM_VISIT_AFTER_SHOWER_OR_BATH
            });

            activityStartTime += bathroomStayDuration;
            activityList.Add(new Activity
            {
                CompartmentType = RESPolicyConstants.MAINHOUSE,
                StartTime = activityStartTime,
                AveragingTimeCompartment = "MHB",
                IsPersonBathing = nameof(Answers.NA),
                ActivityType = RESPolicyConstants.MAIN_HOUSE
            });
        }

        /// <summary>
        /// Appends an extra visit in the given bathroom, followed by the return to the main house
        /// once the duration has passed.
        /// </summary>
        private void AddBathroomStay(ref List<Activity> activityList, int activityStartTime, int activityDuration, string activityLocation)
        {
            activityList.Add(new Activity
            {
                CompartmentType = activityLocation,
                StartTime = activityStartTime,
                AveragingTimeCompartment = "MHB",
                IsPersonBathing = nameof(Answers.No),
                ActivityType = RESPolicyConstants.ADDITIONAL_BATHROOM_VISIT
            });

            activityStartTime += activityDuration;
            activityList.Add(new Activity
            {
                CompartmentType = RESPolicyConstants.MAINHOUSE,
                StartTime = activityStartTime,
                AveragingTimeCompartment = "MHB",
                IsPersonBathing = nameof(Answers.NA),
                ActivityType = RESPolicyConstants.MAIN_HOUSE
            });
        }

        /// <summary>
        /// Appends the outside period and the return to the main house at referenceTime +
        /// awayDuration. The return entry sets no ActivityType.
        /// </summary>
        private void AddTimeAwayFromHouse(int referenceTime, int awayDuration, ref List<Activity> activityList)
        {
            int activityStartTime = referenceTime;
            activityList.Add(new Activity
            {
                CompartmentType = RESPolicyConstants.OUTSIDE,
                StartTime = activityStartTime,
                AveragingTimeCompartment = "O",
                IsPersonBathing = nameof(Answers.NA),
                ActivityType = "Outside"
            });

            activityStartTime += awayDuration;
            activityList.Add(new Activity
            {
                CompartmentType = RESPolicyConstants.MAINHOUSE,
                StartTime = activityStartTime,
                AveragingTimeCompartment = "MHB",
                IsPersonBathing = nameof(Answers.NA)
            });
        }

        /// <summary>
        /// Appends the helper's entries to mirror the bather's: in the bathroom during the bath, in
        /// the same bathroom during the bather's stay after it, and then back in the main house.
        /// Both bathroom entries use the bathroom passed in, not the bathtub location.
        /// </summary>
        private void AddTimeHelpingWithBath(ref List<Activity> activityList, int activityStartTime, int activityDuration, int bathroomStayDuration, string activityLocation)
        {
            activityList.Add(new Activity
            {
                CompartmentType = activityLocation,
                StartTime = activityStartTime,
                AveragingTimeCompartment = "MHB",
                IsPersonBathing = nameof(Answers.No),
                ActivityType = RESPolicyConstants.PERSON_HELPING_BATHER
            });

            activityStartTime += activityDuration;
            activityList.Add(new Activity
            {
                CompartmentType = activityLocation,

                StartTime = activityStartTime,
                AveragingTimeCompartment = "MHB",
                IsPersonBathing = nameof(Answers.NA),
                ActivityType = RESPolicyConstants.TIME_IN_BATHROOM_AFTER_HELPING_WITH_BATH
            });

            activityStartTime += bathroomStayDuration;
            activityList.Add(new Activity
            {
                CompartmentType = RESPolicyConstants.MAINHOUSE,
                StartTime = activityStartTime,

                AveragingTimeCompartment = "MHB",
                IsPersonBathing = nameof(Answers.NA),
                ActivityType = RESPolicyConstants.MAIN_HOUSE
            });
        }

        /// <summary>
        /// Finds and books a window for one person's activity in one division. The window lasts
        /// activity plus bathroom stay, plus TimeBetweenConsecutiveShowersOrBaths when the bathroom
        /// already has a booked minute in this half of the day. It is placed as late as possible,
        /// ending at or before the bathroom's completion time, and is then shifted to end at the
        /// first booked minute of the person, or of their bath helper, if either is busy within it.
        /// Minutes are marked in the bathroom and person grids, and in the helper's grid for a
        /// helped bath.
        /// </summary>
        public void AssignStartTime(ModelParameters parameters, int dayDivision, int personID)
        {
            int timeBetweenShowerOrBathTimeStep = parameters.TimeBetweenConsecutiveShowersOrBaths;

            int startMinute;
            int endMinute;
            int activityEnd;
            int totalActivityDur;
            int groupActivityLastMinute;
            int helpingBatherID;

            int bathroomID;
            // Only the four shower and bathroom constants map to a bathroom; any other location
            // gives -999.
            switch (parameters.ActivityListParameters.ActivityLocation[dayDivision][personID])
            {
                case RESPolicyConstants.SHOWER1:
                case RESPolicyConstants.BATHROOM1:
                    bathroomID = 1;
                    break;

                case RESPolicyConstants.SHOWER2:
                case RESPolicyConstants.BATHROOM2:
                    bathroomID = 2;
                    break;

                default:
                    bathroomID = -999;
                    break;
            }
            // Example: 10 minutes of showering and 5 in the bathroom afterwards give 15.
            totalActivityDur = parameters.ActivityDuration[dayDivision][personID] + parameters.TimeInBathroomAfterActivity[dayDivision][personID];
            // Completion times are kept per bathroom, at index bathroomID - 1.
            groupActivityLastMinute = (dayDivision == 0) ? parameters.TimeWhenAllMorningShowersAndBathsAreComplete[bathroomID - 1] : parameters.TimeWhenAllEveningShowersAndBathsAreComplete[bathroomID - 1];

            // Starting values; the search below overwrites both whenever its loop body runs at
            // least once.
            startMinute = 0 + dayDivision * 720;
            endMinute = groupActivityLastMinute;

            // Bathroom occupied - what time is the earliest next time it will be vacant?
            bool bathroomIsNotFree;
            bathroomIsNotFree = false;
            // Checks whether anything in this bathroom is already booked in this half of the day
            // (minutes 0-719 or 720-1439). The gap is added only in that case, so the first
            // activity in a bathroom ends exactly at the completion time.
            for (int i = dayDivision * 720; i < 720 + dayDivision * 720; i++)
            {
                if (parameters.MinutesAreaIsOccupied[bathroomID - 1][i] == 1)
                {
                    bathroomIsNotFree = true;
                    break;
                }
            }
            // Slides the window end back one minute at a time from the completion time and stops
            // at the first fully free window. Example: completion 480, total 20, gap 5. The first
            // booking gets 460-479. For the second, 455-479 clashes and so on down to end 460,
            // which gives start 435 and booked minutes 435-459, so the second activity ends 5
            // minutes before the first starts. If no window is free, the values from the last
            // tried end, dayDivision * 720 + 1, remain.
            for (int i = groupActivityLastMinute; i > 0 + dayDivision * 720; i--)
            {
                startMinute = i - totalActivityDur - (bathroomIsNotFree ? timeBetweenShowerOrBathTimeStep : 0);
                endMinute = i;
                bool bathroomIsFree = true;
                for (int j = startMinute; j < endMinute; j++)
                {
                    if (parameters.MinutesAreaIsOccupied[bathroomID - 1][j] == 1)
                    {
                        bathroomIsFree = false;
                        break;
                    }
                }

                if (bathroomIsFree)
                {
                    break; // Found an available slot
                }
            }

            // Person is occupied, what time is the earliest next time they are vacant.
            bool personIsFree = true;
            // Checks the chosen window against the person's own bookings, such as a bath they help
            // with that was booked earlier.
            for (int i = startMinute; i < endMinute; i++)
            {
                if (parameters.MinutesPersonIsOccupied[personID][i] == 1)
                {
                    personIsFree = false;
                    break;
                }
            }
            if (!personIsFree)
            {
                // Moves the window to end at the person's first booked minute in this half of the
                // day, always including the gap. Example: first booked minute 455, total 20, gap
                // 5: the window becomes 430-454.
                for (int i = 0 + dayDivision * 720; i < 720 + dayDivision * 720; i++)
                {
                    if (parameters.MinutesPersonIsOccupied[personID][i] == 1)
                    {
                        endMinute = i;
                        startMinute = endMinute - totalActivityDur - timeBetweenShowerOrBathTimeStep;
                        break;
                    }
                }

            }

            // 0 when the activity has no helper.
            helpingBatherID = parameters.ActivityListParameters.PersonHelpingWithBath[dayDivision][personID];
            // For a helped bath, the helper's bookings shift the window the same way, starting
            // from the window already adjusted for the bather.
            if (parameters.ActivityListParameters.ActivityType[dayDivision][personID] == RESPolicyConstants.BATH_ACTIVITY && helpingBatherID > 0)
            {
                bool helpingBatherIsFree = true;
                for (int i = startMinute; i < endMinute; i++)
                {
                    if (parameters.MinutesPersonIsOccupied[helpingBatherID][i] == 1)
                    {
                        helpingBatherIsFree = false;
                        break;
                    }
                }
                if (!helpingBatherIsFree)
                {
                    for (int i = 0 + dayDivision * 720; i < 720 + dayDivision * 720; i++)
                    {
                        if (parameters.MinutesPersonIsOccupied[helpingBatherID][i] == 1)
                        {
                            endMinute = i;
                            startMinute = endMinute - totalActivityDur - timeBetweenShowerOrBathTimeStep;
                            break;
                        }
                    }

                }
            }

            // A start before the division's first minute means no window fitted, and it throws
            // instead of booking. Morning starts must be at least 0 and evening starts at least
            // 720.
            if (dayDivision == 0 && (startMinute < 0))
            {
                throw new ArgumentException("Morning start time cannont be less than 0");
            }

            if (dayDivision == 1 && startMinute < 720)
            {
                throw new ArgumentException("Evening start time cannont be less than 720");
            }

            // The stored start is the window start. When the gap was included, the gap minutes lie
            // at the end of the booked window, between this activity and the next later one in the
            // bathroom.
            parameters.ActivityStartTime[dayDivision][personID] = startMinute;
            for (int i = startMinute; i < endMinute; i++)
            {
                parameters.MinutesAreaIsOccupied[bathroomID - 1][i] = 1;
                parameters.MinutesPersonIsOccupied[personID][i] = 1;
                if (parameters.ActivityListParameters.ActivityType[dayDivision][personID] == RESPolicyConstants.BATH_ACTIVITY && helpingBatherID > 0)
                {
                    // The helper is booked for the whole window too, so later placements of the
                    // helper's own activity or of other baths they help with must avoid it.
                    parameters.MinutesPersonIsOccupied[helpingBatherID][i] = 1;
                }
            }
        }
        #endregion

        #region Appliance Uses List

        /// <summary>
        /// Lists the day's water-using events as ApplianceTimes, sorted by start minute. It covers
        /// each shower or bath as a tap use, a toilet use and a bath sink use for each bathroom
        /// visit found in ActivityListsForAllPeople, and each clothes washer and dishwasher start.
        /// </summary>
        public List<ApplianceTimes> BuildApplianceUsesList(ModelParameters parameters, ResScenario scenario)
        {
            var applianceUses = new List<ApplianceTimes>();

            // Toilets and shower and bath taps
            string applianceType;
            for (int personID = 1; personID <= parameters.NoOfPersons; personID++)
            {
                applianceType = "";
                for (int i = 0; i < 2; i++)
                {
                    if (parameters.ActivityListParameters.HasActivity[i][personID])
                    {
                        if (parameters.ActivityListParameters.ActivityType[i][personID] == RESPolicyConstants.SHOWER_ACTIVITY)
                        {
                            // Showers map by location to the SHOWER1 or SHOWER2 type. Baths map
                            // both shower and bathroom constants to the matching bathtub.
                            switch (parameters.ActivityListParameters.ActivityLocation[i][personID])
                            {
                                case RESPolicyConstants.SHOWER1:
                                    applianceType = "SHOWER1";
                                    break;
                                case RESPolicyConstants.SHOWER2:
                                    applianceType = "SHOWER2";
                                    break;

                            }
                        }
                        else if (parameters.ActivityListParameters.ActivityType[i][personID] == RESPolicyConstants.BATH_ACTIVITY)
                        {
                            switch (parameters.ActivityListParameters.ActivityLocation[i][personID])
                            {
                                case RESPolicyConstants.SHOWER1:
                                case RESPolicyConstants.BATHROOM1:
                                    applianceType = "BATHTUB1";
                                    break;

                                case RESPolicyConstants.SHOWER2:
                                case RESPolicyConstants.BATHROOM2:
                                    applianceType = "BATHTUB2";
                                    break;
                            }
                        }

                        // One tap event per activity, carrying its start, its duration and the
                        // bathroom stay after it.
                        applianceUses.Add(new ApplianceTimes
                        {
                            ApplianceStartTime = parameters.ActivityStartTime[i][personID],
                            ApplianceType = applianceType,
                            ApplianceDuration = parameters.ActivityDuration[i][personID],
                            BathroomStay = parameters.TimeInBathroomAfterActivity[i][personID],
                            PersonID = personID,
                        });

                    }
                }


            }

            // Second pass: toilet and sink events taken from each person's timeline entries.
            for (int personID = 1; personID <= parameters.NoOfPersons; personID++)
            {
                var personActivityList = parameters.ActivityListsForAllPeople[personID].ToArray();
                int numberOfActivities = personActivityList.Length;

                for (int activityID = 0; activityID < numberOfActivities; activityID++)
                {
                    var activity = personActivityList[activityID];

                    Activity nextActivity;
                    // The last entry has no successor, so a main house entry at minute 1440 closes
                    // the day and bounds that entry's stay.
                    if (activityID == numberOfActivities - 1)
                    {
                        nextActivity = new Activity() { CompartmentType = RESPolicyConstants.MAINHOUSE, StartTime = 1440 };
                    }
                    else
                    {
                        nextActivity = personActivityList[activityID + 1];
                    }

                    // Both the stay after a shower or bath and an extra visit begin with a
                    // one-minute toilet use in their first minute.
                    if (activity.ActivityType == RESPolicyConstants.BATHROOM_VISIT_AFTER_SHOWER_OR_BATH || activity.ActivityType == RESPolicyConstants.ADDITIONAL_BATHROOM_VISIT)
                    {
                        applianceUses.Add(new ApplianceTimes
                        {
                            ApplianceStartTime = activity.StartTime,
                            ApplianceType = activity.CompartmentType == RESPolicyConstants.BATHROOM1 ? "TOILET1" : "TOILET2",

                            ApplianceDuration = 1,
                            PersonID = personID,
                        });

                        // Add a bath sink event for them for part of their visit
                        int stayDuration = nextActivity.StartTime - activity.StartTime;
                        // Sink duration per bathroom comes from ApplianceParameters; with one
                        // bathroom only Dbs1 is used.
                        double bathSinkDuration;
                        if (parameters.NumberOfBathrooms == 1)
                        {
                            bathSinkDuration = parameters.ApplianceParameters["Dbs1"];
                        }
                        else
                        {
                            bathSinkDuration = activity.CompartmentType == RESPolicyConstants.BATHROOM1 ? parameters.ApplianceParameters["Dbs1"] : parameters.ApplianceParameters["Dbs2"];
                        }

                        // The sink starts one minute into the stay, after the toilet, and is cut
                        // to fit the rest of it. Example: a 5-minute stay leaves 4 minutes, so a
                        // sink duration of 2.5 is kept and a duration of 6 becomes 4. A 1-minute
                        // stay gets no sink event.
                        if (stayDuration == 1)
                        {
                            // Nothing to do. No bath sink events for this one minute of time.
                        }
                        else if (bathSinkDuration < (stayDuration - 1))
                        {
                            applianceUses.Add(new ApplianceTimes
                            {
                                ApplianceStartTime = activity.StartTime + 1,
                                ApplianceType = activity.CompartmentType == RESPolicyConstants.BATHROOM1 ? "BATHSINK1" : "BATHSINK2",
                                ApplianceDuration = bathSinkDuration,
                                PersonID = personID,

                            });
                        }
                        else if (bathSinkDuration >= (stayDuration - 1))
                        {
                            applianceUses.Add(new ApplianceTimes
                            {
                                ApplianceStartTime = activity.StartTime + 1,
                                ApplianceType = activity.CompartmentType == RESPolicyConstants.BATHROOM1 ? "BATHSINK1" : "BATHSINK2",
                                ApplianceDuration = stayDuration - 1,
                                PersonID = personID,

                            });
                        }


                    }

                }

            }


            // Clothes Washer
            for (int i = 0; i < parameters.NumberOfClothesWasherUses; i++)
            {
                // Each clothes washer use starts at its listed time and lasts Dcw. Machine uses
                // carry no PersonID.
                applianceUses.Add(new ApplianceTimes
                {
                    ApplianceStartTime = parameters.ClothesWasherStartTimes[i],
                    ApplianceType = "CLOTHESWASHER",
                    ApplianceDuration = parameters.ApplianceParameters["Dcw"],
                });
            }

            // Dishwasher
            for (int i = 0; i < parameters.NumberOfDishwasherUses; i++)
            {
                // Dishwasher uses are added the same way, with duration Ddw.
                applianceUses.Add(new ApplianceTimes
                {
                    ApplianceStartTime = parameters.DishwasherStartTimes[i],
                    ApplianceType = "DISHWASHER",
                    ApplianceDuration = parameters.ApplianceParameters["Ddw"],
                });
            }

            // Events were appended grouped by source, so they are sorted by start. OrderBy is
            // stable, so events in the same minute keep that grouping order: taps, then toilets
            // and sinks, then machines.
            applianceUses = applianceUses.OrderBy(x => x.ApplianceStartTime).ToList();

            return applianceUses;
        }

        #endregion
    }
}
