/*
 * Simulates one day of indoor air concentrations for a residence and turns them into per-person
 * exposure results. RunConcentrationCalculations is the entry point. It allocates the working
 * arrays, maps each person's activities onto per-time-step locations, builds appliance source
 * rates per compartment and sets bathroom door and fan states. It then repeats the day until the
 * start-of-day and end-of-day concentrations agree, and derives averages, doses and result tables
 * from that day. All state is shared through the ModelParameters object, so these steps depend on
 * the order in which they are called. CalcTable3AvgExposures, CalcCumulativeInhalatedDose and
 * CalcWaterUseSummary read the target person and the sink weights set by that run, so they belong
 * after it.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects;
using BusinessObjects.Model;

namespace Business.Calculators
{
    /// <summary>
    /// Holds no fields of its own. Every method reads and writes the ModelParameters passed in, and
    /// the model formulas come from the calc member inherited from ModelCalculationsBase.
    /// </summary>
    public class ResModelCalculations : ModelCalculationsBase
    {
        /// <summary>
        /// Compartment 3 is written directly and treated as outdoor air, so at least four
        /// compartments are needed. Appliance rows 0 to 11 are written, so NumberOfAppliances must
        /// be at least 12. Every person's activity list must be non-empty. Person-indexed arrays
        /// run from 1 to NoOfPersons, and row 0 is unused. Throws if the daily cycle does not
        /// converge within 100 passes.
        /// </summary>
        public void RunConcentrationCalculations(ModelParameters parameters)
        {
            #region Initialization

            // Allocation comes first because every later step writes into these arrays.
            // Reallocating also resets any results from a previous run to zero or null.
            InitializeModelParametersArrays(parameters);
            // Location codes must exist before the averaged-appliance step, which weights sink use
            // by the time each person is not OUTSIDE, and before the door and fan step, which
            // checks who is in each bathroom.
            SetLocationArraysForAllPeople(parameters);
            calc.SetResConcentrationConstants(parameters);

            // Fixed-time appliance rows are written first and the averaged kitchen and utility
            // sink rows second. Only then are the rows summed per compartment, because
            // GetTotalApplianceSourceRates reads rows 0 to 11 as they stand.
            GetApplianceSourceRatesForUnaveragedAppliances(parameters);
            GetApplianceSourceRatesForAveragedAppliances(parameters);
            GetTotalApplianceSourceRates(parameters);

            SetBathroomDoorAndFanArrays(parameters);

            // Seeds time step 0 of every compartment with the input air concentration, as the
            // first guess for the start of the day.
            for (int i = 0; i < parameters.NumberOfCompartments; i++)
                parameters.Calculations.CompartmentAirConcentrationsUGM3[i][0] = parameters.ConcentrationInAir;

            // Compartment 3 is held at the input concentration for the whole day. It is skipped in
            // the convergence check below and gives zero exposure when location concentrations are
            // built.
            for (int i = 0; i < parameters.NumberOfTimeSteps; i++)
                parameters.Calculations.CompartmentAirConcentrationsUGM3[3][i] = parameters.ConcentrationInAir;
            #endregion

            #region Solve initial value problem

            // The day is simulated up to 100 times. Each pass starts from the end-of-day values of
            // the pass before, looking for a day whose end matches its start.
            var maxIter = 100;
            var pctError = 0.0;
            // Holds the end-of-day concentrations of the current pass, one per compartment.
            var finalValues = new double[parameters.NumberOfCompartments];

            // Only these two strings select an update. With any other value, newValues stays the
            // zero array allocated at the start of the pass, and every compartment would be set to
            // zero.
            var solutionMethod = "4thOrderRungeKutta"; //options: 1stOrderEuler, 4thOrderRungeKutta.

            for (var k = 0; k < maxIter; k++) //Iterations to solve the initial value problem
            {
                // Records how many passes were used, so the count is available even after an
                // exception.
                parameters.NumberOfIterationsToSolveInitialValueProblem = k + 1;

                var newValues = new double[parameters.NumberOfCompartments];
                // Each update takes step i and returns the values for step i + 1, so this loop
                // stops one short of the last step and fills steps 1 to NumberOfTimeSteps - 1.
                for (var i = 0; i < parameters.NumberOfTimeSteps - 1; i++) //Time loop
                {
                    if (solutionMethod == "1stOrderEuler")
                        newValues = calc.UpdateComparmentConcentrationsUsingFirstOrderEulerMethod(parameters, i);
                    else if (solutionMethod == "4thOrderRungeKutta")
                        newValues = calc.UpdateComparmentConcentrationsUsingFourthOrderRungeKuttaMethod(parameters, i);

                    for (var j = 0; j < parameters.NumberOfCompartments; j++)
                    {
                        parameters.Calculations.CompartmentAirConcentrationsUGM3[j][i + 1] = newValues[j];
                    }
                }

                // One more update from the last step gives the concentrations at the end of the
                // day, which wrap round to the start of the next day. They are not stored in the
                // series and are used only for the check below.
                if (solutionMethod == "1stOrderEuler")
                    newValues = calc.UpdateComparmentConcentrationsUsingFirstOrderEulerMethod(parameters, parameters.NumberOfTimeSteps - 1);
                else if (solutionMethod == "4thOrderRungeKutta")
                    newValues = calc.UpdateComparmentConcentrationsUsingFourthOrderRungeKuttaMethod(parameters, parameters.NumberOfTimeSteps - 1);

                for (var j = 0; j < parameters.NumberOfCompartments; j++)
                {
                    finalValues[j] = newValues[j];
                }

                // Sums the relative change between start-of-day and end-of-day values, skipping
                // the fixed compartment 3. Example: starts of 2.0 and 4.0 with ends of 2.001 and
                // 4.0 give 0.0005, which is not above 0.001 and ends the loop. A zero start value
                // gives infinity, which keeps iterating, or NaN if the end is also zero, which
                // compares false and stops.
                pctError = 0;
                for (var j = 0; j < parameters.NumberOfCompartments; j++)
                    if (j != 3)
                        pctError += Math.Abs(finalValues[j] - parameters.Calculations.CompartmentAirConcentrationsUGM3[j][0]) / parameters.Calculations.CompartmentAirConcentrationsUGM3[j][0];

                if (pctError > 0.001)
                {
                    for (var j = 0; j < parameters.NumberOfCompartments; j++)
                    {
                        // The end-of-day values become the new starting values, so the next pass
                        // begins where this one ended.
                        parameters.Calculations.CompartmentAirConcentrationsUGM3[j][0] = finalValues[j];
                    }

                    // On the last allowed pass the error is scaled to percent and reported in the
                    // exception. The starting values already hold the latest estimate at that
                    // point.
                    if (k + 1 == maxIter)
                    {
                        pctError *= 100;
                        throw (new Exception("Initial value problem failed to converge in maximum allowed number of iterations. " + Environment.NewLine + Environment.NewLine
                                + "Maximum allowed number of iterations: " + maxIter + Environment.NewLine
                                + "Total percent error between initial and final compartment concentrations: " + pctError + "%"));
                    }
                }
                else
                {
                    // Converged: the series from this pass is kept as the day's result.
                    break;
                }
            }
            #endregion

            #region Concentrations from simulation

            //Set all concentrations that were computed in micrograms (ug) to ng
            for (var i = 0; i < parameters.NumberOfTimeSteps; i++)
            {
                for (var j = 0; j < parameters.NumberOfCompartments; j++)
                {
                    // Every stored value is multiplied by 1000 in place before the PPB conversion.
                    // The PPB series and all later averages therefore use the scaled values.
                    parameters.Calculations.CompartmentAirConcentrationsUGM3[j][i] = parameters.Calculations.CompartmentAirConcentrationsUGM3[j][i] * 1000;
                    parameters.Calculations.CompartmentAirConcentrationsPPB[j][i] = (double)UnitConversions.ConvertUGM3ToPpb(parameters.Calculations.CompartmentAirConcentrationsUGM3[j][i], parameters.MolecularWeight);
                }
            }

            //Get an averaged concentration series for each compartment
            for (var i = 0; i < parameters.NumberOfTimeSteps; i++)
            {
                // The last step pairs with step 0, which matches the periodic day found above.
                // Example: with 1440 steps, step 1439 averages its own value with step 0.
                var nextTimeStep = i + 1; //get a circular time step index
                if (nextTimeStep > parameters.NumberOfTimeSteps - 1)
                    nextTimeStep = 0;

                for (var j = 0; j < parameters.NumberOfCompartments; j++)
                {
                    // Each entry is the midpoint of a step's start and end values, and it is the
                    // concentration used for exposure during that step.
                    parameters.Calculations.CompartmentAirConcentrationsAveraged[j][i] = (parameters.Calculations.CompartmentAirConcentrationsUGM3[j][i] + parameters.Calculations.CompartmentAirConcentrationsUGM3[j][nextTimeStep]) / 2;
                }
            }

            //Get a location averaged concentration series for each activity
            for (var i = 1; i <= parameters.NoOfPersons; i++)
            {
                // Person rows start at 1, and row 0 of every person array is left unfilled.
                for (var j = 0; j < parameters.NumberOfTimeSteps; j++)
                {
                    var compartmentIndex = CalculationHelpers.GetCompartmentIndex(parameters.Calculations.LocationAtEachTimeStep[i], j);

                    // Outside steps give zero exposure, even though compartment 3's series holds
                    // the input air value.
                    if (compartmentIndex == 3) //if outside 
                        parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[i][j] = 0;
                    else
                        parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[i][j] = parameters.Calculations.CompartmentAirConcentrationsAveraged[compartmentIndex][j]; //use averaged concentration

                    // Converted step by step, so the PPB series follows the µg/m3 series exactly,
                    // including its zeros.
                    parameters.Calculations.LocationCompartmentAirConcentrationsPPB[i][j] = (double)UnitConversions.ConvertUGM3ToPpb(parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[i][j], parameters.MolecularWeight);
                }
            }

            //Get the average all day exposure concentration in main house. This is used when computing main house inhalation doses
            parameters.Calculations.AvgMainHouseAllDayExposureConc = 0.0;
            // Averages compartment 2's averaged series over the whole day. The asterisk case of
            // the result table uses this value in place of the person's own average.
            for (var i = 0; i < parameters.NumberOfTimeSteps; i++)
                parameters.Calculations.AvgMainHouseAllDayExposureConc += parameters.Calculations.CompartmentAirConcentrationsAveraged[2][i] / parameters.NumberOfTimeSteps;
            parameters.Calculations.AvgMainHouseAllDayExposureConcPpb = (double)UnitConversions.ConvertUGM3ToPpb(parameters.Calculations.AvgMainHouseAllDayExposureConc, parameters.MolecularWeight);

            //Get the average daily exposure concentration for each person
            for (var i = 1; i <= parameters.NoOfPersons; i++)
            {
                // Averages the location series over every step, so time outside counts as zero.
                // Example: 1440 steps, with 1200 steps at 5 and 240 steps outside, give 1200 × 5 /
                // 1440 ≈ 4.17.
                parameters.Calculations.AvgDailyExposureConcentrationsUGM3[i] = 0;
                for (var j = 0; j < parameters.NumberOfTimeSteps; j++)
                {
                    parameters.Calculations.AvgDailyExposureConcentrationsUGM3[i] += parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[i][j] / parameters.NumberOfTimeSteps;
                }
                parameters.Calculations.AvgDailyExposureConcentrationsPPB[i] = UnitConversions.ConvertUGM3ToPpb(parameters.Calculations.AvgDailyExposureConcentrationsUGM3[i], parameters.MolecularWeight);

                //Get the weignting multiplier used for main house sink appliance use
                parameters.DermalParameters.KitchSinkEventFrequency = parameters.MaxKitchenSinkUsesPerDay * parameters.MainHouseSinksWeightingMultiplier[i];

                // The kitchen sink frequency is set before this loop because
                // CalcAvgDermalInclHandWash multiplies the kitchen sink dose by it. One result row
                // is then added for this person per age group.
                var ageGroupsCache = parameters.AgeGroups.ConvertAll(ageGroup => new AgeGroup(ageGroup));
                foreach (var ageGroup in ageGroupsCache)
                {
                    parameters.DermalParameters.isHandWash = false; //reapplied below

                    // The dermal parameters are shared by every person and age group. These body
                    // values must be reset for each age group before the dermal dose method reads
                    // them.
                    parameters.DermalParameters.TotalBodySurfaceArea = (double)ageGroup.TotalBodySurfaceArea.Value;
                    parameters.DermalParameters.HandSurfaceArea = (double)ageGroup.HandSurfaceArea.Value;
                    parameters.DermalParameters.BodyWeight = (double)ageGroup.BodyWeight.Value;

                    // Main-house steps use the daily rate; bathroom and shower steps use the
                    // shower-bathroom rate.
                    var dailyBreathingRate = (double)ageGroup.DailyBreathingRate.Value;
                    var showerBathroomBreathingRate = (double)ageGroup.ShowerBathroomBreathingRate.Value;

                    var result = new ResultTable
                    {
                        TotalBodySurfaceArea = (double)ageGroup.TotalBodySurfaceArea.Value,
                        BodyWeight = (double)ageGroup.BodyWeight.Value,
                        DailyBreathingRate = (double)ageGroup.DailyBreathingRate.Value,
                        ShowerBathroomBreathingRate = (double)ageGroup.ShowerBathroomBreathingRate.Value,
                        HandSurfaceArea = (double)ageGroup.HandSurfaceArea.Value,
                        AgeGroupName = ageGroup.AgeGroupDescription,
                    };

                    // printLine true means the age group gets null doses; false means its doses
                    // are computed. displayAsterisk switches to the main-house all-day
                    // concentration and a zero dermal dose.
                    var printLine = false;
                    var displayAsterisk = false;
                    //Only compute results for age groups that participate in the simulation
                    switch (ageGroup.AgeGroupDescription)
                    {
                        //YNG infants cannot be the primary person bathing on their own if others are present
                        case "Birth to < 1 year":
                            // Example: with two people where person i does not help with a bath
                            // and showers as activity 0 or 1, doses are computed. That uses the
                            // asterisk path unless this is the default scenario. Alone, or
                            // helping, gives null doses.
                            if (parameters.NoOfPersons == 1 || parameters.PersonHelpsOtherPersonWithBath[i])
                                printLine = true;
                            else if (parameters.ActivityListParameters.ActivityType[0][i] == "Shower" || parameters.ActivityListParameters.ActivityType[1][i] == "Shower")
                            {
                                if (!parameters.IsDefaultScenario)
                                    displayAsterisk = true;
                                printLine = false;
                            }
                            else
                                printLine = false;
                            break;

                        //YNG children cannot be the primary person bathing on their own if others are present
                        //With multiple people, all people start participating at age 6
                        case "1 to < 2 years":
                        case "2 to < 6 years":
                        case "6 to < 11 years":
                            // Same rule as infants without the shower case: being alone or helping
                            // gives null doses, otherwise doses are computed.
                            if (parameters.NoOfPersons == 1 || parameters.PersonHelpsOtherPersonWithBath[i])
                                printLine = true;
                            else
                                printLine = false;
                            break;

                        //In simulations with multiple people, all people start participating at age 16
                        case "11 to < 16 years":
                        case "16 to < 21 years":
                            // Being alone gives null doses; with others present, doses are
                            // computed.
                            if (parameters.NoOfPersons == 1)
                                printLine = true;
                            else
                                printLine = false;
                            break;

                        // Adults, pregnant or breastfeeding women and any unlisted group always
                        // get computed doses.
                        case "Adult":
                        case "Pregnant & breastfeeding women":
                            printLine = false;
                            break;

                        default:
                            printLine = false;
                            break;
                    }

                    if (printLine)
                    {
                        // Null marks this age group as not computed. The dermal search for the
                        // most exposed person skips these rows, because a lifted comparison with
                        // null is false.
                        result.AvgInhalationConcentration = null;
                        result.AvgInhalationConcentrationPpb = null;
                        result.AvgInhalationDose = null;
                        result.AvgDermalDose = null;
                        result.AvgInhalationDermalPlusDose = null;
                    }
                    else
                    {
                        //Print results from this person's location-averaged concentration and dermal exposure
                        if (displayAsterisk)
                        {
                            // Asterisk case: inhalation uses the main-house concentration at every
                            // step, and no dermal dose is counted.
                            result.AvgInhalationConcentration = parameters.Calculations.AvgMainHouseAllDayExposureConc;
                            result.AvgInhalationConcentrationPpb = parameters.Calculations.AvgMainHouseAllDayExposureConcPpb;
                            result.AvgInhalationDose = CalcInhalationDose(parameters, result.BodyWeight, dailyBreathingRate, showerBathroomBreathingRate, i, displayAsterisk);
                            result.AvgDermalDose = 0;
                        }
                        else
                        {
                            result.AvgInhalationConcentration = parameters.Calculations.AvgDailyExposureConcentrationsUGM3[i];
                            result.AvgInhalationConcentrationPpb = parameters.Calculations.AvgDailyExposureConcentrationsPPB[i];
                            // displayAsterisk is false on this path, so CalcInhalationDose walks
                            // the person's own locations.
                            result.AvgInhalationDose = CalcInhalationDose(parameters, result.BodyWeight, dailyBreathingRate, showerBathroomBreathingRate, i, displayAsterisk);
                            // Writes into the shared dermal parameters and uses the kitchen sink
                            // frequency set above for person i.
                            result.AvgDermalDose = CalcAvgDermalInclHandWash(parameters.DermalParameters, parameters, i);
                        }
                        // Nullable addition. Both parts are set on this path, so the sum has a
                        // value.
                        result.AvgInhalationDermalPlusDose = result.AvgInhalationDose + result.AvgDermalDose;
                    }
                    parameters.ResultTables[i].Add(result);
                }
            }


            //Calculate the most highly exposed person either by inhalation dose or by dermal dose
            parameters.MostHighlyExposedPersonID = -1;
            // Any route setting other than the exact string Dermal picks the person by average
            // daily air concentration. Ties go to the highest person ID because of >=. For
            // example, equal values for persons 1 and 2 select person 2.
            if (parameters.ExposureRoutesAvailable != "Dermal")
            {
                double maxAvgDailyConcGlobal = -1;
                for (int i = 1; i <= parameters.NoOfPersons; i++)
                    if (parameters.Calculations.AvgDailyExposureConcentrationsUGM3[i] >= maxAvgDailyConcGlobal)
                    {
                        maxAvgDailyConcGlobal = parameters.Calculations.AvgDailyExposureConcentrationsUGM3[i];
                        parameters.MostHighlyExposedPersonID = i;
                    }
            }
            else
            {
                // Scans every age-group row of every person and skips null doses. The ID stays -1
                // if there are no persons or no non-null dose of at least -1. As above, ties go to
                // the later person.
                double maxAvgDermalDoseGlobal = -1;
                for (int i = 1; i <= parameters.NoOfPersons; i++)
                    foreach (var result in parameters.ResultTables[i])
                        if (result.AvgDermalDose >= maxAvgDermalDoseGlobal)
                        {
                            maxAvgDermalDoseGlobal = (double)result.AvgDermalDose;
                            parameters.MostHighlyExposedPersonID = i;
                        }
            }

            // Any other selection must be a numeric string, or Convert.ChangeType throws a
            // FormatException. The resulting ID indexes the person arrays, so it must lie between
            // 1 and NoOfPersons.
            if (parameters.UserSelectionForTargetPerson == "Most highly exposed person")
                parameters.TargetPersonID = parameters.MostHighlyExposedPersonID;
            else
                parameters.TargetPersonID = (int)System.Convert.ChangeType(parameters.UserSelectionForTargetPerson, typeof(int));

            // Builds a new list through the Activity(Activity) constructor, so adding or removing
            // entries here leaves the person's own list object unchanged.
            parameters.TargetPersonActivityList = new List<Activity>(parameters.ActivityListsForAllPeople[parameters.TargetPersonID].ConvertAll(activity => new Activity(activity)));

            //Build the text of the target person's most significant daily activities
            parameters.TargetPersonMainActivitiesText = string.Empty;
            for (int i = 0; i < parameters.TargetPersonActivityList.Count(); i++)
            {
                Activity activity = parameters.TargetPersonActivityList[i], nextActivity;
                // The last activity's duration is measured to midnight.
                // Activities are assumed to be in start-time order.
                if (i == parameters.TargetPersonActivityList.Count() - 1)
                    nextActivity = new Activity { StartTime = 24 * 60 };
                else
                    nextActivity = parameters.TargetPersonActivityList[i + 1];

                // Duration in minutes is the gap to the next activity's start. Example: a shower
                // at 420 followed by an activity at 435 gives "15-minute morning shower". The last
                // activity is measured against 1440.
                int duration = nextActivity.StartTime - activity.StartTime;
                // Starts before 720 minutes count as morning, and every later start counts as
                // evening.
                string timeOfDay = activity.StartTime < 720 ? "morning" : "evening";
                string activityText = "";

                if (activity.ActivityType == "PersonHelpingBather")
                    activityText = "Helping with " + duration.ToString() + "-minute " + timeOfDay + " tub bath";
                else if (activity.ActivityType == "Shower")
                    activityText = duration.ToString() + "-minute " + timeOfDay + " shower";
                else if (activity.ActivityType == "BathInTub")
                    activityText = duration.ToString() + "-minute " + timeOfDay + " tub bath";

                // Only the three bathing types produce text. Entries are joined by a semicolon and
                // a line break, with no separator before the first.
                if (activityText != "")
                    parameters.TargetPersonMainActivitiesText += (string.IsNullOrEmpty(parameters.TargetPersonMainActivitiesText) ? string.Empty : ";" + Environment.NewLine) + activityText;
            }


            //Maintain this code for generating plot data
            parameters.TargetPersonAvgDailyExposureConcentration = parameters.Calculations.AvgDailyExposureConcentrationsUGM3[parameters.TargetPersonID];

            //Build result series for plots for the most highly exposed person
            for (var i = 0; i < parameters.NumberOfTimeSteps; i++)
            {
                // Each plot series keeps the target person's location concentration only at steps
                // with that series' averaging code. Other steps keep the zero from allocation, so
                // the sums in CalcTable3AvgExposures cover only the matching steps.
                if (parameters.Calculations.AveragingTimeCompartmentAtEachTimeStep[parameters.TargetPersonID][i] == "SB") // do not yet include the SBA SHR EXP period
                    parameters.Calculations.ShowerTubBathExposureAirConcentrationsUGM3[i] = parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[parameters.TargetPersonID][i];
                else if (parameters.Calculations.AveragingTimeCompartmentAtEachTimeStep[parameters.TargetPersonID][i] == "BSASTB") //do not yet include the SBA SHR EXP period
                    parameters.Calculations.BathroomStayAfterShowerTubBathExposureAirConcentrationsUGM3[i] = parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[parameters.TargetPersonID][i];
                else if  (parameters.Calculations.AveragingTimeCompartmentAtEachTimeStep[parameters.TargetPersonID][i] == "MHB")
                    parameters.Calculations.MainHouseBathroomExposureAirConcentrationsUGM3[i] = parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[parameters.TargetPersonID][i];
            }

            //Make Ppb vectors from Ug/m3 vectors
            for (var i = 0; i < parameters.NumberOfTimeSteps; i++)
            {
                // Each PPB value is converted from the µg/m3 value at the same step, so zero steps
                // stay zero after conversion.
                parameters.Calculations.ShowerTubBathExposureAirConcentrationsPpb[i] = (double)UnitConversions.ConvertUGM3ToPpb(parameters.Calculations.ShowerTubBathExposureAirConcentrationsUGM3[i], parameters.MolecularWeight);
                parameters.Calculations.BathroomStayAfterShowerTubBathExposureAirConcentrationsPpb[i] = (double)UnitConversions.ConvertUGM3ToPpb(parameters.Calculations.BathroomStayAfterShowerTubBathExposureAirConcentrationsUGM3[i], parameters.MolecularWeight);
                parameters.Calculations.MainHouseBathroomExposureAirConcentrationsPpb[i] = (double)UnitConversions.ConvertUGM3ToPpb(parameters.Calculations.MainHouseBathroomExposureAirConcentrationsUGM3[i], parameters.MolecularWeight);
            }
            parameters.TargetPersonAvgDailyExposureConcentrationPpb = (double)UnitConversions.ConvertUGM3ToPpb(parameters.TargetPersonAvgDailyExposureConcentration, parameters.MolecularWeight);

            #endregion
        }

        /// <summary>
        /// Allocates every per-run array from the current counts, so it must run before anything
        /// writes to them, and it discards earlier results. Person-indexed jagged arrays get
        /// NoOfPersons + 1 rows; only rows 1 to NoOfPersons are created, and row 0 stays null.
        /// </summary>
        public void InitializeModelParametersArrays(ModelParameters parameters)
        {
            // One row per appliance, each a full day of steps. The rest of this class writes rows
            // 0 to 11.
            parameters.Calculations.ApplianceSourceRates = new double[parameters.NumberOfAppliances][];
            for (int i = 0; i < parameters.NumberOfAppliances; i++)
                parameters.Calculations.ApplianceSourceRates[i] = new double[parameters.NumberOfTimeSteps];

            // Compartment rows hold a full day of steps each and start at zero. Every later
            // compartment loop depends on these lengths.
            parameters.Calculations.CompartmentAirConcentrationsUGM3 = new double[parameters.NumberOfCompartments][];
            parameters.Calculations.CompartmentAirConcentrationsPPB = new double[parameters.NumberOfCompartments][];
            parameters.Calculations.CompartmentAirConcentrationsAveraged = new double[parameters.NumberOfCompartments][];
            parameters.Calculations.TotalCompartmentContributions = new double[parameters.NumberOfCompartments][];
            for (int i = 0; i < parameters.NumberOfCompartments; i++)
            {
                parameters.Calculations.CompartmentAirConcentrationsUGM3[i] = new double[parameters.NumberOfTimeSteps];
                parameters.Calculations.CompartmentAirConcentrationsPPB[i] = new double[parameters.NumberOfTimeSteps];
                parameters.Calculations.CompartmentAirConcentrationsAveraged[i] = new double[parameters.NumberOfTimeSteps];
                parameters.Calculations.TotalCompartmentContributions[i] = new double[parameters.NumberOfTimeSteps];
            }

            //Sacrificing memory to optimize calculation speed.            
            parameters.Calculations.ShowerTubBathExposureAirConcentrationsUGM3 = new double[parameters.NumberOfTimeSteps];         //air contrations during all shower/bath periods. doesnt include bathroom average 12 minutes after shower/bath
            parameters.Calculations.BathroomStayAfterShowerTubBathExposureAirConcentrationsUGM3 = new double[parameters.NumberOfTimeSteps];  //air contrations during the bathroom average 12 minutes after shower/bath
            parameters.Calculations.MainHouseBathroomExposureAirConcentrationsUGM3 = new double[parameters.NumberOfTimeSteps];              //air contrations during the bathroom 12 minute periods
            parameters.Calculations.ShowerTubBathExposureAirConcentrationsPpb = new double[parameters.NumberOfTimeSteps];         //air contrations during all shower/bath periods. doesnt include bathroom average 12 minutes after shower/bath
            parameters.Calculations.BathroomStayAfterShowerTubBathExposureAirConcentrationsPpb = new double[parameters.NumberOfTimeSteps];  //air contrations during the bathroom average 12 minutes after shower/bath
            parameters.Calculations.MainHouseBathroomExposureAirConcentrationsPpb = new double[parameters.NumberOfTimeSteps];              //air contrations during the bathroom 12 minute periods

            // Index 0 of these per-person averages stays at zero and is never read by the loops
            // above.
            parameters.Calculations.AvgDailyExposureConcentrationsUGM3 = new double[parameters.NoOfPersons + 1];
            parameters.Calculations.AvgDailyExposureConcentrationsPPB = new double[parameters.NoOfPersons + 1];

            //Initialize the result tables
            parameters.ResultTables = new ObservableCollection<ResultTable>[parameters.NoOfPersons + 1];
            for (int i = 1; i <= parameters.NoOfPersons; i++)
            {
                parameters.ResultTables[i] = new ObservableCollection<ResultTable>();
            }

            //Clear mainhouse person weighting multipliers for calculating average source rates
            parameters.MainHouseSinksWeightingMultiplier = new double[parameters.NoOfPersons + 1];

            // Steps that no activity covers keep a null location and averaging code.
            parameters.Calculations.LocationAtEachTimeStep = new string[parameters.NoOfPersons + 1][]; //rows=personID[0th=blank], columns=time step
            parameters.Calculations.AveragingTimeCompartmentAtEachTimeStep = new string[parameters.NoOfPersons + 1][];
            parameters.Calculations.LocationCompartmentAirConcentrationsUGM3 = new double[parameters.NoOfPersons + 1][];
            parameters.Calculations.LocationCompartmentAirConcentrationsPPB = new double[parameters.NoOfPersons + 1][];
            for (int i = 1; i <= parameters.NoOfPersons; i++)
            {
                parameters.Calculations.LocationAtEachTimeStep[i] = new string[parameters.NumberOfTimeSteps];
                parameters.Calculations.AveragingTimeCompartmentAtEachTimeStep[i] = new string[parameters.NumberOfTimeSteps];
                parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[i] = new double[parameters.NumberOfTimeSteps];
                parameters.Calculations.LocationCompartmentAirConcentrationsPPB[i] = new double[parameters.NumberOfTimeSteps];
            }

            // Bathroom rows start false, and SetBathroomDoorAndFanArrays overwrites every step for
            // each bathroom.
            parameters.Calculations.BathroomDoorIsClosedAtEachTimeStep = new bool[parameters.NumberOfBathrooms][];
            parameters.Calculations.BathroomFanIsOnAtEachTimeStep = new bool[parameters.NumberOfBathrooms][];
            for (int i = 0; i < parameters.NumberOfBathrooms; i++)
            {
                parameters.Calculations.BathroomDoorIsClosedAtEachTimeStep[i] = new bool[parameters.NumberOfTimeSteps];
                parameters.Calculations.BathroomFanIsOnAtEachTimeStep[i] = new bool[parameters.NumberOfTimeSteps];
            }
        }

        /// <summary>
        /// Fills each person's location and averaging codes for the whole day by pairing each
        /// activity with the next activity's start time. Before the first activity the person is in
        /// MAINHOUSE with code MHB, and the last activity is extended to the end of the day. Each
        /// list must hold at least one activity, because index 0 and index len - 1 are read.
        /// </summary>
        public void SetLocationArraysForAllPeople(ModelParameters parameters)
        {
            for (int i = 1; i <= parameters.NoOfPersons; i++)
            {
                //First artificial activity row: start midnight, end home activity[0] startTime
                SetLocationArrays(parameters, i, new Activity { StartTime = 0, CompartmentType = "MAINHOUSE", AveragingTimeCompartment = "MHB" }, parameters.ActivityListsForAllPeople[i][0], parameters.NumberOfTimeSteps, parameters.TimeStepsPerMinute);

                // Consecutive pairs cover each activity from its start to the next activity's
                // start. Where ranges overlap, later pairs overwrite earlier ones.
                Activity[] currAct = parameters.ActivityListsForAllPeople[i].ToArray();
                int len = currAct.Length;
                for (int j = 0; j < len - 1; j++)
                    SetLocationArrays(parameters, i, currAct[j], currAct[j + 1], parameters.NumberOfTimeSteps, parameters.TimeStepsPerMinute);

                //Last artificial activity row: start last activity end, end midnight
                SetLocationArrays(parameters, i, parameters.ActivityListsForAllPeople[i][len - 1], new Activity { StartTime = (int)Math.Round(parameters.NumberOfTimeSteps / parameters.TimeStepsPerMinute), CompartmentType = "MAINHOUSE", AveragingTimeCompartment = "MHB" }, parameters.NumberOfTimeSteps, parameters.TimeStepsPerMinute);                
            }
        }

        /// <summary>
        /// Spreads each fixed-time appliance use evenly over its duration in that appliance's row.
        /// Overlapping uses of the same appliance overwrite each other rather than add, and unknown
        /// types are ignored.
        /// </summary>
        public void GetApplianceSourceRatesForUnaveragedAppliances(ModelParameters parameters)
        {
            foreach (var appTime in parameters.ApplianceUses)
            {
                double massReleased = calc.GetMassReleased(appTime.ApplianceType, (double)appTime.ApplianceDuration.Value);
                // The rate divides by the duration rounded up to whole minutes, and the same
                // rounded duration sets the number of steps. Example: a mass of 4 over 7.5 minutes
                // gives 8 minutes and a rate of 0.5; at 1 step per minute, a start at 420 fills
                // steps 420 to 427. A zero duration gives an empty step range, so its non-finite
                // rate is never stored.
                int duration = (int)Math.Ceiling((double)appTime.ApplianceDuration.Value);
                double avgGenRate = massReleased / duration;

                int startTimeStep = (int)Math.Round(appTime.ApplianceStartTime * parameters.TimeStepsPerMinute);
                int endTimeStep = startTimeStep + (int)Math.Round(duration * parameters.TimeStepsPerMinute);

                // A use that runs past the last time step throws IndexOutOfRangeException.
                for (int i = startTimeStep; i < endTimeStep; i++)
                {
                    // The row numbers fix the layout that GetTotalApplianceSourceRates reads. Row
                    // 0 is the clothes washer and row 1 the dishwasher. Rows 4 to 7 are the first
                    // shower, tub, sink and toilet, and rows 8 to 11 are the second set. Rows 2
                    // and 3 are filled by the averaged method.
                    switch (appTime.ApplianceType)
                    {
                        case "SHOWER1": parameters.Calculations.ApplianceSourceRates[4][i] = avgGenRate;  break;
                        case "BATHTUB1":  parameters.Calculations.ApplianceSourceRates[5][i] = avgGenRate;  break;
                        case "SHOWER2":  parameters.Calculations.ApplianceSourceRates[8][i] = avgGenRate;  break;
                        case "BATHTUB2": parameters.Calculations.ApplianceSourceRates[9][i] = avgGenRate;  break;
                        case "CLOTHESWASHER": parameters.Calculations.ApplianceSourceRates[0][i] = avgGenRate;  break;
                        case "DISHWASHER":  parameters.Calculations.ApplianceSourceRates[1][i] = avgGenRate;  break;
                        case "TOILET1":  parameters.Calculations.ApplianceSourceRates[7][i] = avgGenRate;  break;
                        case "TOILET2": parameters.Calculations.ApplianceSourceRates[11][i] = avgGenRate;  break;
                        case "BATHSINK1": parameters.Calculations.ApplianceSourceRates[6][i] = avgGenRate; break;
                        case "BATHSINK2": parameters.Calculations.ApplianceSourceRates[10][i] = avgGenRate; break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds kitchen sink (row 2) and utility sink (row 3) rates spread over an averaging
        /// window. Each person is weighted by the share of the window they are not OUTSIDE. The
        /// window and the weights are stored on parameters and reused by the dermal and water-use
        /// methods.
        /// </summary>
        public void GetApplianceSourceRatesForAveragedAppliances(ModelParameters parameters)
        {
            //Get the averaging time
            parameters.AveragingStartTime = 360;
            // The default window runs from 360 to 1380 minutes.
            parameters.AveragingEndTime = 1440 - 60;
            var newStudyPeriod = 0;

            // Activities at minute 0 are skipped. An earlier start moves the window start back by
            // whole hours. Example: with the start at 360, an activity at 300 needs ceil(60/60) =
            // 1 hour, giving 300; an activity at 250 then needs ceil(50/60) = 1 hour, giving 240.
            // Any start after the window end extends the end to 1440.
            for (int pid = 1; pid <= parameters.NoOfPersons; pid++)
                foreach (var activity in parameters.ActivityListsForAllPeople[pid])
                    if (activity.StartTime == 0)
                        continue;
                    else if (activity.StartTime < parameters.AveragingStartTime)
                    {
                        newStudyPeriod = (int)Math.Ceiling((parameters.AveragingStartTime - activity.StartTime) / 60.0); //Subtract an hour for each event before startTime
                        parameters.AveragingStartTime -= newStudyPeriod * 60;
                    }
                    else if (activity.StartTime > parameters.AveragingEndTime)
                    {
                        parameters.AveragingEndTime = 1440;
                    }

            // Window minutes become step indexes. The window covers steps from avgStartIndex up
            // to, but not including, avgEndIndex.
            var avgStartIndex = (int)Math.Round(parameters.AveragingStartTime * parameters.TimeStepsPerMinute);
            var avgEndIndex = (int)Math.Round(parameters.AveragingEndTime * parameters.TimeStepsPerMinute);

            //Clear source concentrations from working time range
            for (int i = avgStartIndex; i < avgEndIndex; i++)
            {
                // Only the window is cleared. Outside it, rows 2 and 3 keep the zeros from
                // allocation.
                parameters.Calculations.ApplianceSourceRates[2][i] = 0;
                parameters.Calculations.ApplianceSourceRates[3][i] = 0;
            }

            for (int pid = 1; pid <= parameters.NoOfPersons; pid++)//Get the source terms from main house
            {
                //Get a weighting multiple for sink use for this person
                double avgBathroomN = avgEndIndex - avgStartIndex;
                for (int i = avgStartIndex; i < avgEndIndex; i++)
                {
                    if (parameters.Calculations.LocationAtEachTimeStep[pid][i] == "OUTSIDE") 
                        avgBathroomN--;
                }
                // The weight is the fraction of window steps spent anywhere but OUTSIDE, and a
                // null location counts as present. Example: 1020 window steps with 510 outside
                // give a weight of 0.5.
                parameters.MainHouseSinksWeightingMultiplier[pid] = avgBathroomN / (avgEndIndex - avgStartIndex);

                //If a person spends the averaging period outside, don't bother calculating their source rate contributions
                if (avgBathroomN <= 0) 
                    continue;

                // Turns the count of present steps into minutes, so each step's value is a
                // per-minute rate. Example: 510 steps at 1 per minute stay 510. Each present step
                // then gets kitchen mass / 510 × uses per day × 0.5, so the person's steps add up
                // to half of the daily uses' mass.
                avgBathroomN /= parameters.TimeStepsPerMinute; //divide by time to release per minute         
                //kitchen sink uses a constant flowrate of water - divide machine rates by averaging time minutes.

                for (int i = avgStartIndex; i < avgEndIndex; i++) //Set the averaged appliance usage
                {
                    //Get the source rates from the averaged appliances for this person
                    if (parameters.Calculations.LocationAtEachTimeStep[pid][i] != "OUTSIDE")
                    {
                        // Contributions from all people accumulate with +=, which is why the
                        // window is cleared first.
                        parameters.Calculations.ApplianceSourceRates[2][i] += calc.GetKitchenSinkMassReleased() / avgBathroomN * parameters.MaxKitchenSinkUsesPerDay * parameters.MainHouseSinksWeightingMultiplier[pid];
                        // The utility sink has no uses-per-day factor, only the person's weight.
                        parameters.Calculations.ApplianceSourceRates[3][i] += calc.GetUtilitySinkMassReleased() / avgBathroomN * parameters.MainHouseSinksWeightingMultiplier[pid];
                    }
                }
            }
        }

        /// <summary>
        /// Sums appliance rows into compartment source rows. Row 0 is the first shower, row 1 the
        /// first bathroom sink and toilet, and row 2 the main-house dishwasher plus both sinks. Row
        /// 4 is the second shower and row 5 the second bathroom sink and toilet. Compartment 3 is
        /// never written here.
        /// </summary>
        public void GetTotalApplianceSourceRates(ModelParameters parameters)
        {
            //Clear source contribution vectors
            for (int i = 0; i < parameters.NumberOfTimeSteps; i++)
            {
                // Plain assignment rebuilds rows 0 to 2 on each call, so repeated calls do not
                // stack.
                parameters.Calculations.TotalCompartmentContributions[0][i] = parameters.Calculations.ApplianceSourceRates[4][i]; //Shower
                parameters.Calculations.TotalCompartmentContributions[1][i] = parameters.Calculations.ApplianceSourceRates[6][i] + parameters.Calculations.ApplianceSourceRates[7][i];
                parameters.Calculations.TotalCompartmentContributions[2][i] = parameters.Calculations.ApplianceSourceRates[1][i] + parameters.Calculations.ApplianceSourceRates[2][i] + parameters.Calculations.ApplianceSourceRates[3][i];
            }

            // Rows 4 and 5 are only rebuilt when there are two bathrooms; with one bathroom they
            // keep their allocated zeros.
            if (parameters.NumberOfBathrooms == 2)
            {
                for (int i = 0; i < parameters.NumberOfTimeSteps; i++)
                {
                    parameters.Calculations.TotalCompartmentContributions[4][i] = parameters.Calculations.ApplianceSourceRates[8][i];
                    parameters.Calculations.TotalCompartmentContributions[5][i] = parameters.Calculations.ApplianceSourceRates[10][i] + parameters.Calculations.ApplianceSourceRates[11][i]; 
                }
            }

            for (int i = 0; i < parameters.NumberOfTimeSteps; i++) //Time loop
            {
                //Add in clothes washer source concentrations, if selected
                switch (parameters.ClothesWasherLocation)
                {
                    // The clothes washer's row 0 goes to the compartment that matches its location
                    // string. Any other location adds nothing.
                    case "MAINHOUSE": parameters.Calculations.TotalCompartmentContributions[2][i] += parameters.Calculations.ApplianceSourceRates[0][i]; break;
                    case "BATHROOM1": parameters.Calculations.TotalCompartmentContributions[1][i] += parameters.Calculations.ApplianceSourceRates[0][i]; break;
                    case "BATHROOM2": parameters.Calculations.TotalCompartmentContributions[5][i] += parameters.Calculations.ApplianceSourceRates[0][i]; break;
                }

                //Add in bathtub if selected
                switch (parameters.BathTub1Location)
                {
                    // Tub 1 releases either into the first bathroom or into its shower
                    // compartment. Other values add nothing.
                    case "BATHROOM1": parameters.Calculations.TotalCompartmentContributions[1][i] += parameters.Calculations.ApplianceSourceRates[5][i]; break;
                    case "SHOWER1": parameters.Calculations.TotalCompartmentContributions[0][i] += parameters.Calculations.ApplianceSourceRates[5][i]; break;
                }

                if (parameters.NumberOfBathrooms == 2)
                {
                    // Tub 2 is only placed when there are two bathrooms, with the same two choices
                    // as tub 1.
                    switch (parameters.BathTub2Location)
                    {
                        case "BATHROOM2": parameters.Calculations.TotalCompartmentContributions[5][i] += parameters.Calculations.ApplianceSourceRates[9][i]; break;
                        case "SHOWER2": parameters.Calculations.TotalCompartmentContributions[4][i] += parameters.Calculations.ApplianceSourceRates[9][i]; break;
                    }
                }
            }
        }

        /// <summary>
        /// For each bathroom and step, the user's door and fan settings apply only while at least
        /// one person is in that bathroom or its shower. At all other steps the door is open and
        /// the fan is off. Bathroom indexes above 1 never match, so they always stay open and off.
        /// </summary>
        public void SetBathroomDoorAndFanArrays(ModelParameters parameters)
        {
            for (int bath = 0; bath < parameters.NumberOfBathrooms; bath++) //Bathroom index loop
            {
                //Find times that the door and fan are on+closed for each bathroom
                for (int tstep = 0; tstep < parameters.NumberOfTimeSteps; tstep++) //Time loop
                {
                    var authorized = false;
                    for (int pid = 1; pid <= parameters.NoOfPersons; pid++) //People in the scenario
                    {
                        if (bath == 0) //Authorized: locationAtTimeStep within BATH1
                        {
                            if (parameters.Calculations.LocationAtEachTimeStep[pid][tstep] == "BATHROOM1" || parameters.Calculations.LocationAtEachTimeStep[pid][tstep] == "SHOWER1")
                            {
                                authorized = true;
                                // One occupant is enough, so the person search stops at the first
                                // match.
                                break;
                            }
                        }
                        else if (bath == 1) //Authorized: locationAtTimeStep within BATH2
                        {
                            if (parameters.Calculations.LocationAtEachTimeStep[pid][tstep] == "BATHROOM2" || parameters.Calculations.LocationAtEachTimeStep[pid][tstep] == "SHOWER2")
                            {
                                authorized = true;
                                break;
                            }
                        }
                    }

                    if (authorized)
                    {
                        parameters.Calculations.BathroomDoorIsClosedAtEachTimeStep[bath][tstep] = parameters.IsDoorClosed;
                        parameters.Calculations.BathroomFanIsOnAtEachTimeStep[bath][tstep] = parameters.IsFanOn;
                    }
                    else
                    {
                        parameters.Calculations.BathroomDoorIsClosedAtEachTimeStep[bath][tstep] = false;
                        parameters.Calculations.BathroomFanIsOnAtEachTimeStep[bath][tstep] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Splits the target person's day into shower or bath time, the bathroom stay after
        /// bathing, main-house time and outside time. It computes each part's average concentration
        /// and its share of time-weighted exposure. Needs TargetPersonID and the plot series set by
        /// RunConcentrationCalculations.
        /// </summary>
        public void CalcTable3AvgExposures (ModelParameters parameters)
        {
            // Minutes are step counts divided by steps per minute. Example: 30 SB steps at 2 per
            // minute give 15 minutes.
            parameters.Calculations.TotalShowerTubBathExposureTime = parameters.Calculations.AveragingTimeCompartmentAtEachTimeStep[parameters.TargetPersonID].ToList().Where(x => x.Equals("SB")).Count() / parameters.TimeStepsPerMinute;             //min
            parameters.Calculations.TotalBathroomStayAfterShowerTubBathExposureTime = parameters.Calculations.AveragingTimeCompartmentAtEachTimeStep[parameters.TargetPersonID].ToList().Where(x => x.Equals("BSASTB")).Count() / parameters.TimeStepsPerMinute;  //min
            parameters.Calculations.TotalMainHouseBathroomExposureTime = parameters.Calculations.AveragingTimeCompartmentAtEachTimeStep[parameters.TargetPersonID].ToList().Where(x => x.Equals("MHB")).Count() / parameters.TimeStepsPerMinute;              //min

            parameters.Calculations.TotalOutExposureTime = parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID].ToList().Where(x => x.Equals("OUTSIDE")).Count() / parameters.TimeStepsPerMinute;
            // Each series is non-zero only at steps with its own code, so its sum divided by the
            // step count is the mean over those steps. Zero time gives an average of zero instead
            // of a division by zero.
            parameters.Calculations.AvgShowerTubBathExposureConc = parameters.Calculations.TotalShowerTubBathExposureTime == 0 ? 0 : parameters.Calculations.ShowerTubBathExposureAirConcentrationsUGM3.ToList().Sum() / (parameters.Calculations.TotalShowerTubBathExposureTime * parameters.TimeStepsPerMinute);
            parameters.Calculations.AvgBathroomStayAfterShowerTubBathExposureConc = parameters.Calculations.TotalBathroomStayAfterShowerTubBathExposureTime == 0 ? 0 : parameters.Calculations.BathroomStayAfterShowerTubBathExposureAirConcentrationsUGM3.ToList().Sum() / (parameters.Calculations.TotalBathroomStayAfterShowerTubBathExposureTime * parameters.TimeStepsPerMinute);
            parameters.Calculations.AvgMainHouseBathroomExposureConc = parameters.Calculations.TotalMainHouseBathroomExposureTime == 0 ? 0 : parameters.Calculations.MainHouseBathroomExposureAirConcentrationsUGM3.ToList().Sum() / (parameters.Calculations.TotalMainHouseBathroomExposureTime * parameters.TimeStepsPerMinute);
            
            // Outside air adds nothing, so the outside share is zero whenever the total is
            // positive.
            parameters.Calculations.AvgOutExposureConc = 0;

            var weightedConcInShowerTubBath = parameters.Calculations.TotalShowerTubBathExposureTime * parameters.Calculations.AvgShowerTubBathExposureConc;
            var weightedConcInBathroom = parameters.Calculations.TotalBathroomStayAfterShowerTubBathExposureTime * parameters.Calculations.AvgBathroomStayAfterShowerTubBathExposureConc;
            var weightedConcInMainHouse = parameters.Calculations.TotalMainHouseBathroomExposureTime * parameters.Calculations.AvgMainHouseBathroomExposureConc;
            var weightedConcInOut = parameters.Calculations.TotalOutExposureTime * parameters.Calculations.AvgOutExposureConc;

            // Each share is time × average concentration over the sum of all four. Example: 10
            // minutes at 100, 12 at 50 and 1418 at 1 give weights of 1000, 600 and 1418, so about
            // 33.1%, 19.9% and 47.0%. If every weight is zero, the shares are NaN.
            parameters.Calculations.PercentShowerTubBathExposure = weightedConcInShowerTubBath*100 / (weightedConcInShowerTubBath + weightedConcInBathroom + weightedConcInMainHouse + weightedConcInOut);
            parameters.Calculations.PercentBathroomStayAfterShowerTubBathExposure = weightedConcInBathroom*100 / (weightedConcInShowerTubBath + weightedConcInBathroom + weightedConcInMainHouse + weightedConcInOut); 
            parameters.Calculations.PercentMainHouseBathroomExposure = weightedConcInMainHouse*100 / (weightedConcInShowerTubBath + weightedConcInBathroom + weightedConcInMainHouse + weightedConcInOut);
            parameters.Calculations.PercentOutExposure = weightedConcInOut*100 / (weightedConcInShowerTubBath + weightedConcInBathroom + weightedConcInMainHouse + weightedConcInOut);

            // These conversions use the µg/m3 averages computed above, so a zero average stays
            // zero.
            parameters.Calculations.AvgShowerTubBathExposureConcPpb = (double)UnitConversions.ConvertUGM3ToPpb(parameters.Calculations.AvgShowerTubBathExposureConc, parameters.MolecularWeight);
            parameters.Calculations.AvgBathroomStayAfterShowerTubBathExposureConcPpb = (double)UnitConversions.ConvertUGM3ToPpb(parameters.Calculations.AvgBathroomStayAfterShowerTubBathExposureConc, parameters.MolecularWeight);
            parameters.Calculations.AvgMainHouseBathroomExposureConcPpb = (double)UnitConversions.ConvertUGM3ToPpb(parameters.Calculations.AvgMainHouseBathroomExposureConc, parameters.MolecularWeight);
            parameters.Calculations.AvgOutExposureConcPpb = (double)UnitConversions.ConvertUGM3ToPpb(parameters.Calculations.AvgOutExposureConc, parameters.MolecularWeight);
        }

        /// <summary>
        /// Writes the start activity's compartment and averaging codes into the steps from
        /// round(start × steps per minute) up to, but not including, round(end × steps per minute).
        /// Times are in minutes. Example: a start of 420 and an end of 435 at 2 steps per minute
        /// fill steps 840 to 869. An end at or before the start writes nothing, and a null end
        /// activity gives an end of 0.
        /// </summary>
        private void SetLocationArrays(ModelParameters parameters, int personID, Activity startActivity, Activity endActivity, int NumberOfTimeSteps, double TimeStepsPerMinute)
        {
            int startRange, endRange;
            startRange = startActivity != null ? startActivity.StartTime : NumberOfTimeSteps - 1; //Inverted last if needed
            endRange = endActivity != null ? endActivity.StartTime : 0;  //Inverted last if needed
            startRange = (int)Math.Round(startRange * TimeStepsPerMinute);
            endRange = (int)Math.Round(endRange * TimeStepsPerMinute);

            for (int i = startRange; i < endRange; i++)
            {
                parameters.Calculations.LocationAtEachTimeStep[personID][i] = startActivity.CompartmentType;

                parameters.Calculations.AveragingTimeCompartmentAtEachTimeStep[personID][i] = startActivity.AveragingTimeCompartment;
            }
        } //SetLocationArrays

        /// <summary>
        /// Runs the three dermal formulas in order, storing each result on the parameters before
        /// the next call, and returns the administered dose. If the permeability coefficient or
        /// either absorbed fraction is zero or less, it returns 0 and leaves the stored doses as
        /// they were.
        /// </summary>
        public double RunDermalCalculations(DermalParameters parameters)
        {
            if (parameters.PermeabilityCoeff > 0.0 && parameters.FractionAbsorbed > 0.0 && parameters.FractionAbsorbedInGastrointestinalTract > 0.0)
            {
                parameters.DermalDosePerEvent = calc.CalculateDAEvent(parameters);
                parameters.DermalAbsorbedDose = calc.CalculateDAD(parameters);
                parameters.AdministeredDermalDose = calc.CalculateADD(parameters);
                return parameters.AdministeredDermalDose;
            }
            else
                return 0.0;
        }

        /// <summary>
        /// Totals a person's dermal dose from their own shower, tub and bathroom sink uses plus a
        /// kitchen sink term, with each per-event result multiplied by 1000. Before each formula
        /// run it writes surface area, event duration, water concentration and fractional release
        /// onto dermalParameters, so the object keeps the last event's values afterwards.
        /// </summary>
        public double CalcAvgDermalInclHandWash(DermalParameters dermalParameters, ModelParameters parameters, int personID)
        {
            //Bathroom+kitchen sink handwash contribution
            ApplianceTimes appTime;


            //Bathroom handwash contributions. Assume same fractional release for all bathroom sinks
            double avgDermalDose = 0.0;
            // The bathroom release fraction is set once before the loop. The kitchen term later
            // replaces it, and the next call sets it again here.
            dermalParameters.FractionalReleaseSink = dermalParameters.FractionalReleaseBathSink;
            for (int i = 0; i < parameters.ApplianceUses.Count; i++)
            {
                appTime = parameters.ApplianceUses[i];
                // Uses with no person, or another person's uses, are skipped. Toilets and machines
                // fall through the checks below and add no dermal dose.
                if (appTime.PersonID == null || appTime.PersonID != personID) continue;

                if (appTime.ApplianceType == "SHOWER1" || appTime.ApplianceType == "SHOWER2")
                {
                    // Whole-body contact. Durations are in minutes and are divided by 60 to give
                    // hours; for example, 15 minutes gives 0.25.
                    dermalParameters.SurfaceAreaForCalculations = dermalParameters.TotalBodySurfaceArea;
                    dermalParameters.EventDuration = (double)((double)appTime.ApplianceDuration.Value / 60.0);
                    dermalParameters.CalcConcentrationInWater = calc.CalculateResCw(appTime, parameters);
                    avgDermalDose += RunDermalCalculations(dermalParameters) * 1000;
                }
                else if (appTime.ApplianceType == "BATHTUB1" || appTime.ApplianceType == "BATHTUB2")
                {
                    dermalParameters.SurfaceAreaForCalculations = dermalParameters.TotalBodySurfaceArea;
                    dermalParameters.EventDuration = (double)((double)appTime.ApplianceDuration.Value / 60.0);
                    dermalParameters.CalcConcentrationInWater = calc.CalculateResCw(appTime, parameters);
                    avgDermalDose += RunDermalCalculations(dermalParameters) * 1000;
                }
                else if (appTime.ApplianceType == "BATHSINK1" || appTime.ApplianceType == "BATHSINK2")
                {
                    // Bathroom sinks expose the hands only.
                    dermalParameters.SurfaceAreaForCalculations = dermalParameters.HandSurfaceArea;
                    dermalParameters.EventDuration = (double)((double)appTime.ApplianceDuration.Value / 60.0);
                    dermalParameters.CalcConcentrationInWater = calc.CalculateResCw(appTime, parameters);
                    avgDermalDose += RunDermalCalculations(dermalParameters) * 1000; //multiply by 1000 for ng/kg r d dose units
                }
            }

            //Kitchen Sink Contribution. mainHouseSinksWeightingMultiplier[personID] multipiles by number of uses during averaging period, already set in GetAppSourceForAvgAppliances()
            appTime = new ApplianceTimes { ApplianceStartTime = parameters.AveragingStartTime, ApplianceDuration = parameters.AveragingEndTime - parameters.AveragingStartTime, ApplianceType = "KITCHENSINK" };
            // The kitchen sink is modelled as one pseudo use spanning the averaging window, with a
            // fixed event duration and the kitchen release fraction. Its per-event dose is scaled
            // by KitchSinkEventFrequency, which the caller sets to uses per day × the person's
            // weight; for example, 4 uses at a weight of 0.5 count as 2 events.
            dermalParameters.SurfaceAreaForCalculations = dermalParameters.HandSurfaceArea;
            dermalParameters.EventDuration = dermalParameters.KitchSinkEventDuration;
            dermalParameters.FractionalReleaseSink = dermalParameters.FractionalReleaseKitchenSink;
            dermalParameters.CalcConcentrationInWater = calc.CalculateResCw(appTime, parameters);
            var handwashChemDose = RunDermalCalculations(dermalParameters) * 1000; //multiply by 1000 for ng/kg r d dose units
            avgDermalDose += handwashChemDose * dermalParameters.KitchSinkEventFrequency;

            return avgDermalDose;
        }

        /// <summary>
        /// Sums averaged compartment concentrations over the person's steps, keeping main-house
        /// steps apart from bathroom and shower steps so each part gets its own breathing rate.
        /// Steps in any other location add nothing. Each part's dose is rate / 1000 × sum ×
        /// TimeStep, and the two are added and divided by body weight. Example: a daily rate of 15,
        /// a main-house sum of 2000, TimeStep 1, no bathroom time and a weight of 70 give 30 / 70 ≈
        /// 0.43.
        /// </summary>
        public double CalcInhalationDose(ModelParameters parameters, double bodyWeight, double dailyBreathingRate, double showerBathroomBreathingRate, int personID, bool useAverageMainHouseConcentration)
        {
            double conc1 = 0.0;
            double conc2 = 0.0;

            for (int j = 0; j < parameters.NumberOfTimeSteps; j++)
            {
                if (!useAverageMainHouseConcentration)
                {
                    int compartmentIndex = CalculationHelpers.GetCompartmentIndex(parameters.Calculations.LocationAtEachTimeStep[personID], j);

                    switch (parameters.Calculations.LocationAtEachTimeStep[personID][j])
                    {
                        case "MAINHOUSE":
                            conc1 += parameters.Calculations.CompartmentAirConcentrationsAveraged[compartmentIndex][j]; //mg+ng/m3
                            break;
                        case "BATHROOM1":
                        case "BATHROOM2":
                        case "SHOWER1":
                        case "SHOWER2":
                            conc2 += parameters.Calculations.CompartmentAirConcentrationsAveraged[compartmentIndex][j];
                            break;
                    }
                }
                else
                    conc1 += parameters.Calculations.CompartmentAirConcentrationsAveraged[2][j];
            }

            double dose1 = dailyBreathingRate / 1000.0 * conc1 * parameters.TimeStep;
            double dose2 = showerBathroomBreathingRate / 1000.0 * conc2 * parameters.TimeStep;
            double totalDose = (dose1 + dose2) / bodyWeight;
            return totalDose;
        }

        /// <summary>
        /// Builds running inhalation dose totals for the target person, one set per age group, per
        /// compartment and overall. Arrays have NumberOfTimeSteps + 1 entries, so index 0 is the
        /// zero start and index i + 1 holds the total after step i. Needs TargetPersonID and the
        /// location concentrations from RunConcentrationCalculations.
        /// </summary>
        public void CalcCumulativeInhalatedDose(ModelParameters parameters)
        {
            parameters.Calculations.TotalInhalationDosePerTimeStep = new double[parameters.AgeGroups.Count()][];
            parameters.Calculations.CompartmentCumulativeInhalationDoses = new double[parameters.AgeGroups.Count()][][];
            for (int i = 0; i < parameters.AgeGroups.Count(); i++)
            {
                parameters.Calculations.TotalInhalationDosePerTimeStep[i] = new double[parameters.NumberOfTimeSteps+1];
                parameters.Calculations.CompartmentCumulativeInhalationDoses[i] = new double[parameters.NumberOfCompartments][]; //Count: 2=res, 3=office, 5=public venue
                for (int k = 0; k < parameters.NumberOfCompartments; k++)
                    parameters.Calculations.CompartmentCumulativeInhalationDoses[i][k] = new double[parameters.NumberOfTimeSteps+1];
            }

            double value;
            int ageIndex = 0;
            foreach (var ageGroup in parameters.AgeGroups)
            {
                // Carrying every compartment's total forward first keeps each series flat while
                // the person is elsewhere or outside.
                for (int i = 0; i < parameters.NumberOfTimeSteps; i++) //Time loop
                {
                    //Copy last timestep's Inhalation Doses to this time-step
                    for (int j = 0; j < parameters.NumberOfCompartments; j++)
                        parameters.Calculations.CompartmentCumulativeInhalationDoses[ageIndex][j][i + 1] = parameters.Calculations.CompartmentCumulativeInhalationDoses[ageIndex][j][i];

                    parameters.Calculations.TotalInhalationDosePerTimeStep[ageIndex][i + 1] = parameters.Calculations.TotalInhalationDosePerTimeStep[ageIndex][i];

                    // Outside steps add nothing, and the carried totals stand.
                    if (parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][i] == "OUTSIDE")
                        continue; //if in/out, zero by ci in outside

                    // The main house uses the daily breathing rate. Every other location that is
                    // not outside, including an unset one, uses the shower and bathroom rate.
                    if (parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][i] == "MAINHOUSE")
                        value = (double)ageGroup.DailyBreathingRate.Value;
                    else
                        value = (double)ageGroup.ShowerBathroomBreathingRate.Value;
                    int compartmentIndex = CalculationHelpers.GetCompartmentIndex(parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID], i);

                    //Add your dose from this timeStep
                    double locationTimestepInhalationDose = parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[parameters.TargetPersonID][i] * value / 1000.0 * parameters.TimeStep;
                    // The dose per step is concentration × rate / 1000 × TimeStep. It is added
                    // both to the compartment the person is in and to the overall total.
                    parameters.Calculations.CompartmentCumulativeInhalationDoses[ageIndex][compartmentIndex][i + 1] = parameters.Calculations.CompartmentCumulativeInhalationDoses[ageIndex][compartmentIndex][i] + locationTimestepInhalationDose;
                    parameters.Calculations.TotalInhalationDosePerTimeStep[ageIndex][i + 1] = parameters.Calculations.TotalInhalationDosePerTimeStep[ageIndex][i] + locationTimestepInhalationDose;
                }
                ageIndex++;
            }
        }

        /// <summary>
        /// Tallies water volume per appliance row and per person column. Person-specific appliances
        /// are charged to their user, and clothes washer and dishwasher volumes are split evenly
        /// over everyone. Sink volumes use the weights set by
        /// GetApplianceSourceRatesForAveragedAppliances, so this must run after the concentration
        /// run.
        /// </summary>
        public void CalcWaterUseSummary(ModelParameters parameters)
        {
            //Water use summary
            parameters.Calculations.ApplianceWaterUse = new double[parameters.NumberOfAppliances][]; //Reset water use array
            // Rebuilt on every call, so totals never carry over from an earlier summary; column 0
            // stays unused.
            for (int i = 0; i < parameters.NumberOfAppliances; i++)
            {
                parameters.Calculations.ApplianceWaterUse[i] = new double[parameters.NoOfPersons + 1];
                for (int j = 1; j <= parameters.NoOfPersons; j++)
                    parameters.Calculations.ApplianceWaterUse[i][j] = 0.0;
            }

            var personUses = parameters.ApplianceUses.ToList();
            double vpcTotal;
            foreach (var use in personUses)
            {
                switch (use.ApplianceType)
                {
                    case "SHOWER1":
                        // Showers and sinks scale with duration, while tubs and toilets add a
                        // fixed volume per use. These cases read PersonID.Value, so a use without
                        // a person throws InvalidOperationException.
                        parameters.Calculations.ApplianceWaterUse[4][use.PersonID.Value] += calc.CalculateWaterUse("WFRs1", use.ApplianceDuration);
                        break;
                    case "SHOWER2":
                        parameters.Calculations.ApplianceWaterUse[8][use.PersonID.Value] += calc.CalculateWaterUse("WFRs2", use.ApplianceDuration);
                        break;
                    case "BATHTUB1":
                        parameters.Calculations.ApplianceWaterUse[5][use.PersonID.Value] += calc.CalculateWaterUse("Vbt1");
                        break;
                    case "BATHTUB2":
                        parameters.Calculations.ApplianceWaterUse[9][use.PersonID.Value] += calc.CalculateWaterUse("Vbt2");
                        break;
                    case "TOILET1":
                        parameters.Calculations.ApplianceWaterUse[7][use.PersonID.Value] += calc.CalculateWaterUse("VPFt1");
                        break;
                    case "TOILET2":
                        parameters.Calculations.ApplianceWaterUse[11][use.PersonID.Value] += calc.CalculateWaterUse("VPFt2");
                        break;
                    case "BATHSINK1":
                        parameters.Calculations.ApplianceWaterUse[6][use.PersonID.Value] += calc.CalculateWaterUse("WFRbs1", use.ApplianceDuration);
                        break;
                    case "BATHSINK2":
                        parameters.Calculations.ApplianceWaterUse[10][use.PersonID.Value] += calc.CalculateWaterUse("WFRbs2", use.ApplianceDuration);
                        break;
                    case "CLOTHESWASHER":
                        // Each machine use adds the same share to everyone. Example: 3 people and
                        // a volume of 120 add 40 each.
                        vpcTotal = calc.CalculateWaterUse("VPCcw");
                        for (int i = 1; i <= parameters.NoOfPersons; i++)
                            parameters.Calculations.ApplianceWaterUse[0][i] += (vpcTotal / parameters.NoOfPersons);
                        break;
                    case "DISHWASHER":
                        vpcTotal = calc.CalculateWaterUse("VPCdw");
                        for (int i = 1; i <= parameters.NoOfPersons; i++)
                            parameters.Calculations.ApplianceWaterUse[1][i] += (vpcTotal / parameters.NoOfPersons);
                        break;
                }
            }

            //Kitchen sink and utility sink: compute multiples of event water use for these event types
            //                               (# uses per day x event volume x people weighting multiplier)
            var kitchWaterUse = calc.CalculateWaterUse("WFRks");
            // Assigned, not added: kitchen volume × uses per day × the person's weight. Example: 8
            // × 4 × 0.5 gives 16.
            for (int i = 1; i <= parameters.NoOfPersons; i++)
                parameters.Calculations.ApplianceWaterUse[2][i] = kitchWaterUse * parameters.MaxKitchenSinkUsesPerDay * parameters.MainHouseSinksWeightingMultiplier[i];

            // The utility sink has no uses-per-day factor and is scaled by the person's weight
            // alone.
            var utilityWaterUse = calc.CalculateWaterUse("Vus");
            for (int i = 1; i <= parameters.NoOfPersons; i++)
                parameters.Calculations.ApplianceWaterUse[3][i] = utilityWaterUse * parameters.MainHouseSinksWeightingMultiplier[i];
        }
    }
}
