/*
 * Runs the concentration and exposure steps of one Monte Carlo iteration for a facility that has a
 * bathroom compartment and, in some scenarios, a communal shower compartment.
 * RunConcentrationCalculations allocates the result arrays and turns the sampled appliance uses
 * into per-step source rates. It then steps compartment concentrations through one day, repeating
 * until the end-of-day values match the start, and converts and averages them per step.
 * CalculateResults reads those averaged concentrations and each person's activity patterns, and
 * adds inhalation concentrations, exposure times and inhalation and dermal doses to result lists
 * on ModelParameters, split by whether the person showered. StoreActivityPatternSummaryData
 * records sampled usage durations and counts accepted and rejected facility visits for the
 * iteration.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BusinessObjects;
using BusinessObjects.Model;
using Core;

namespace Business.Calculators
{
    /// <summary>
    /// Each method takes the iteration's ModelParameters and writes either into a
    /// ModelParameterCalculations object or into result lists held on ModelParameters. The calc
    /// member supplies the per-step concentration update, the released masses and the dermal
    /// formulas. CalculateResults only reads the concentration arrays, so it needs the object that
    /// RunConcentrationCalculations returns.
    /// </summary>
    public class CsbModelCalculations : ModelCalculationsBase
    {
        /// <summary>
        /// Calculate compartment concentrations, which must be done iteratively until
        /// concentrations converge.
        /// </summary>
        /// <param name="csbActivityParameterSet"></param>
        /// <returns></returns>
        public ModelParameterCalculations RunConcentrationCalculations(ModelParameters parameters, int mcIteration, CsbActivityParameterSet csbActivityParameterSet)
        {
            // A new calculations object is made on each call, so no array values from an earlier
            // iteration carry over; its averaged concentration arrays are what CalculateResults
            // reads.
            ModelParameterCalculations calculations = new ModelParameterCalculations();

            //Initialize all the data structure arrays used for calculated results.
            InitializeResultDataStructuresArrays(parameters, calculations, mcIteration);

            //Set constants in the calculator. Constants are used to avoid having to
            //pass a ton of variables back and forth to and from the scenario-specific
            //sub functions in the calculator, especially when those variables are Monte Carlo sampled.
            calc.SetCsbConcentrationConstants(parameters);

            //calculate source rates as f(t) based on calculated usage patterns
            GetTotalApplianceSourceRates(parameters, calculations, mcIteration, csbActivityParameterSet);

            double maxCompartmentPercentError;
            int maxNumConvergenceIterations;
            double[] initialCompartmentConcentrations;

            //The first time we run the model, get an initial estimate of compartment
            //concentrations using the main building concentration as the initial value.
            for (int compartmentNumber = 0; compartmentNumber < parameters.NumberOfCompartmentsWithVariableConcentrations; compartmentNumber++)
            {
                // The guess uses the same unit as the stepped values, which are scaled by 1000
                // only after convergence.
                calculations.CompartmentAirConcentrationsUGM3[compartmentNumber][0] = parameters.ConcentrationInMainBuilding;
            }
            // The day is treated as repeating: the step-0 values are guessed, a full day is
            // stepped through, and the value that would follow the last step becomes the next
            // guess for step 0. Up to 100 such passes are allowed.
            maxNumConvergenceIterations = 100;
            maxCompartmentPercentError = 0;
            // Holds the end-of-day result of each pass, which is compared with the current step-0
            // values.
            initialCompartmentConcentrations = new double[parameters.NumberOfCompartmentsWithVariableConcentrations];

            for (int iter = 0; iter < maxNumConvergenceIterations; iter++)
            {
                double[] updatedCompartmentConcentrations = new double[parameters.NumberOfCompartmentsWithVariableConcentrations];

                // Steps 0 to N-2 each produce the concentrations for the next step, so one pass
                // fills indices 1 to N-1. Each call receives the calculations object holding the
                // values already written for earlier steps.
                for (int step = 0; step < parameters.NumberOfTimeSteps - 1; step++)
                {
                    updatedCompartmentConcentrations = calc.UpdateCsbFacilityCompartmentConcentrations(parameters, calculations, step);

                    for (int compartmentNumber = 0;
                        compartmentNumber < parameters.NumberOfCompartmentsWithVariableConcentrations;
                        compartmentNumber++)
                    {
                        calculations.CompartmentAirConcentrationsUGM3[compartmentNumber][step + 1] = updatedCompartmentConcentrations[compartmentNumber];
                    }
                }
                // One more update from the last step gives the value that would follow step N-1,
                // which is the start of the next day. It is not stored in the time series and is
                // used only for the convergence test.
                updatedCompartmentConcentrations =
                    calc.UpdateCsbFacilityCompartmentConcentrations(parameters, calculations, parameters.NumberOfTimeSteps - 1);

                for (int compartmentNumber = 0;
                        compartmentNumber < parameters.NumberOfCompartmentsWithVariableConcentrations;
                        compartmentNumber++)
                {
                    initialCompartmentConcentrations[compartmentNumber] = updatedCompartmentConcentrations[compartmentNumber];
                }

                //check convergence
                maxCompartmentPercentError = 0;
                // The error is the sum over compartments of the relative differences between
                // end-of-day and start values, not the largest one. Example: starts of 0.5 and 0.2
                // with ends of 0.5004 and 0.2001 give 0.0008 + 0.0005 = 0.0013, which is above the
                // 0.001 limit, so another pass runs.
                for (int compartmentNumber = 0; compartmentNumber < parameters.NumberOfCompartmentsWithVariableConcentrations; compartmentNumber++)
                {
                    maxCompartmentPercentError += (Math.Abs(initialCompartmentConcentrations[compartmentNumber] - calculations.CompartmentAirConcentrationsUGM3[compartmentNumber][0]) / calculations.CompartmentAirConcentrationsUGM3[compartmentNumber][0]);
                }
                if (maxCompartmentPercentError > 0.001)
                {
                    //not yet converged, use the end values as the new initial values
                    for (int compartmentNumber = 0; compartmentNumber < parameters.NumberOfCompartmentsWithVariableConcentrations; compartmentNumber++)
                    {
                        // The next pass starts from these end-of-day values, and every later step
                        // is overwritten by that pass.
                        calculations.CompartmentAirConcentrationsUGM3[compartmentNumber][0] = initialCompartmentConcentrations[compartmentNumber];
                    }
                    // A failed check throws only on the last allowed pass. The summed error is
                    // multiplied by 100 to report it as a percent, so 0.0013 is shown as 0.13%.
                    if ((iter + 1) == maxNumConvergenceIterations)
                    {
                        maxCompartmentPercentError *= 100;
                        throw new Exception("Initial value problem failed to converge in maximum allowed number of iterations. " + Environment.NewLine + Environment.NewLine + "Maximum allowed number of iterations: " + maxNumConvergenceIterations.ToString() + Environment.NewLine + "Total percent error between initial and final compartment concentrations: " + maxCompartmentPercentError.ToString() + "%");
                    }
                }
                else
                {
                    // On convergence the step-0 values are left as they were, so the stored day
                    // begins with the guess that passed the check.
                    break;
                }
            }

            //convert all results from mg/m3 to ug/m3, store in results object
            for (int nTime = 0; nTime < parameters.NumberOfTimeSteps; nTime++)
            {
                for (int compartmentNumber = 0; compartmentNumber < parameters.NumberOfCompartmentsWithVariableConcentrations; compartmentNumber++)
                {
                    // This scaling is applied once, after the loop, so every convergence pass
                    // works in the unscaled unit; all steps, including step 0, are scaled.
                    calculations.CompartmentAirConcentrationsUGM3[compartmentNumber][nTime] = calculations.CompartmentAirConcentrationsUGM3[compartmentNumber][nTime] * 1000;
                }
            }

            //average sequential time steps for time dependent concentrations
            for (int currentTimeStep = 0; currentTimeStep < parameters.NumberOfTimeSteps; currentTimeStep++)
            {
                // Each averaged value is the mean of a step and the step after it. With 1440
                // steps, step 1439 is paired with step 0, which the convergence loop has matched
                // to the end-of-day value within its limit.
                int nCurrPlusOne = currentTimeStep + 1;

                //enforce end point continuity across 24 hour period
                if (nCurrPlusOne > parameters.NumberOfTimeSteps - 1)
                {
                    nCurrPlusOne = 0;
                }
                for (int compartmentNumber = 0; compartmentNumber < parameters.NumberOfCompartmentsWithVariableConcentrations; compartmentNumber++)
                {
                    // CalculateResults sums these averaged arrays, not the per-step UGM3 arrays,
                    // when it builds exposures.
                    calculations.CompartmentAirConcentrationsAveraged[compartmentNumber][currentTimeStep] =
                        (calculations.CompartmentAirConcentrationsUGM3[compartmentNumber][currentTimeStep] +
                        calculations.CompartmentAirConcentrationsUGM3[compartmentNumber][nCurrPlusOne]) / 2;
                }
            }

            return calculations;
        }

        /// <summary>
        /// Calculate model outputs from start to finish
        /// </summary>
        public void CalculateResults(ModelParameters parameters, int mcIteration, ModelParameterCalculations calculations, CsbActivityParameterSet csbActivityParameterSet)
        {
            // Person IDs run from 1 to NoOfPersons inclusive. The same ID selects the person's
            // activity patterns and indexes PersonTimeStepsInBuilding.
            int personID = 1;

            while (personID <= parameters.NoOfPersons)
            {

                //get shower usage pattern data for indoor air exposures
                List<CsbPersonActivityPattern> personActivities = csbActivityParameterSet.PersonActivityPatterns.Where(p => p.PersonID == personID).ToList();

                // The exposure variables below are sums of concentration over time steps. They
                // become averages only after all of the person's visits have been read.
                double showerDurationThisPerson = 0;
                double bathroomExposureDurationThisPerson = 0;
                
                double bathroomShowerExposureConcentration = 0;
                double bathroomOnlyExposureConcentration = 0;
                double mainBuildingExposureConcentration = 0;
                
                int timeInFacilityThisPerson = 0;
                // hasShower becomes true if any successful visit included a shower, and that
                // decides the report group for the whole person.
                bool hasShower = false;
                bool sampledAtLeastOnePattern = false;

                //Go through each of the users individual trips to and from the facility,
                //and accumulate the data that we need in each iteration for this person.
                foreach (CsbPersonActivityPattern activity in personActivities)
                {
                    //record the time spent in the facility each day
                    if (activity.PatternGeneratedSuccessfully == false)
                    {
                        // Failed patterns add neither time nor exposure.
                        continue;
                    }
                    sampledAtLeastOnePattern = true;
                    // Facility time adds the before-shower, shower and after-shower durations of
                    // every successful visit, and is later subtracted from the person's time in
                    // the building.
                    timeInFacilityThisPerson += activity.TimeInBathroomBeforeShower + activity.ShowerDuration + activity.TimeInBathroomAfterShower;

                    if (activity.HasShower)
                    {
                        //accumulate the total shower duration and the total duration spent in the bathroom for use in exposure reporting
                        showerDurationThisPerson += activity.ShowerDuration;
                        bathroomExposureDurationThisPerson += activity.TimeInBathroomBeforeShower + activity.TimeInBathroomAfterShower;

                        //Accumulate and record the bathroom concentrations that a person 
                        //will be exposed to before their shower starts.
                        for (int nTimeActual = activity.FacilityArrivalTime; nTimeActual < activity.ShowerStartTime; nTimeActual++)
                        {
                            // Compartment 0 is the bathroom, whose sources are the toilets and
                            // sinks; each step in the range adds that step's averaged
                            // concentration.
                            bathroomOnlyExposureConcentration +=
                                calculations.CompartmentAirConcentrationsAveraged[0][nTimeActual];
                        }

                        //Accumulate and record the shower area concentrations that a person 
                        //will be exposed to during their shower.
                        for (int nTimeActual = activity.ShowerStartTime; nTimeActual < activity.StartTimeInLockerRoomAfterShower; nTimeActual++)
                        {
                            // Compartment 1 is the compartment whose only source is the communal
                            // shower. This range ends where the after-shower bathroom range
                            // begins, so no step is counted in both.
                            bathroomShowerExposureConcentration +=
                                calculations.CompartmentAirConcentrationsAveraged[1][nTimeActual];
                        }

                        //Accumulate and record the bathroom concentrations that a person 
                        //will be exposed to after their shower in the bathroom.
                        for (int nTimeActual = activity.StartTimeInLockerRoomAfterShower; nTimeActual < activity.FacilityExitTime; nTimeActual++)
                        {
                            bathroomOnlyExposureConcentration +=
                                calculations.CompartmentAirConcentrationsAveraged[0][nTimeActual];
                        }

                        hasShower = true;
                    }
                    else
                    {
                        // For a visit without a shower, the bathroom time comes from
                        // BathroomOnlyVisitDuration, while the summed concentrations span arrival
                        // to exit.
                        bathroomExposureDurationThisPerson += activity.BathroomOnlyVisitDuration;

                        //Accumulate and record the bathroom concentrations that a person 
                        //will be exposed to during a visit without a shower.
                        for (int nTimeActual = activity.FacilityArrivalTime; nTimeActual < activity.FacilityExitTime; nTimeActual++)
                        {
                            bathroomOnlyExposureConcentration +=
                                calculations.CompartmentAirConcentrationsAveraged[0][nTimeActual];
                        }
                    }
                }

                //Skip this person if all of their attempts to find a valid usage pattern failed
                //in all of the activity pattern attemps.
                if (sampledAtLeastOnePattern == false)
                {
                    // The ID must be advanced before continue, or the loop would process this
                    // person again forever. Such persons add nothing to any result list.
                    personID++;
                    continue;
                }

                //set results to use in reporting
                //Note that we separate out persons who don't shower so we can do additional results reporting on those persons.
                string reportGroupDescription = (hasShower) ? "PersonsWhoShower" : "PersonsWhoDontShower";

                //record the time spent in the main building outside the facility
                int timeInMainBuildingThisPerson = csbActivityParameterSet.PersonTimeStepsInBuilding[personID] - timeInFacilityThisPerson;

                //calculate overall building inhalation concentrations
                mainBuildingExposureConcentration = parameters.ConcentrationInMainBuilding * 1000 * timeInMainBuildingThisPerson;

                //longest possible duration a person could stay inside the overall building
                int timeAwayFromBuildingThisPerson = (int)((1440 * parameters.TimeStepsPerMinute) - timeInMainBuildingThisPerson - timeInFacilityThisPerson);

                //all of the overall building parameters get zero concentration since we don't know where people were while they are away from the indoor environment
                const double awaySourceConcentration = 0;

                //average concentrations over the time spent in each area
                double showerAreaAverageConcentration = (showerDurationThisPerson > 0) ? bathroomShowerExposureConcentration / showerDurationThisPerson : 0;
                // Each average divides a concentration-step sum by the matching time and falls
                // back to 0 when that time is zero. The main building average reduces to
                // ConcentrationInMainBuilding times 1000 whenever the person spent any step there.
                double bathroomAverageConcentration = (bathroomExposureDurationThisPerson > 0) ? bathroomOnlyExposureConcentration / bathroomExposureDurationThisPerson : 0;
                double mainBuildingAverageConcentration = (timeInMainBuildingThisPerson > 0) ? mainBuildingExposureConcentration / timeInMainBuildingThisPerson : 0;

                // This is a time-weighted daily average: all concentration-step sums divided by
                // the number of steps in the day, with time away counted at zero concentration.
                // Example with 1440 steps: 10 bathroom steps at 50 give 500, and 600 main building
                // steps at 0.2 give 120000, so (500 + 120000) / 1440 is about 83.7.
                double averageDailyExposureConcentration = (bathroomShowerExposureConcentration + bathroomOnlyExposureConcentration + mainBuildingExposureConcentration + awaySourceConcentration) / parameters.NumberOfTimeSteps;

                // Result lists are looked up by keys made of an area or statistic name plus the
                // report group, so the prefix chosen here decides which bathroom list receives
                // values.
                string bathroomAreaDescription = (parameters.CsbScenario.HasCommunalShower) ? "Locker Room and Bathroom" : "Bathroom";

                //DAILY inhalation exposure and dose details

                //accumulate average daily statistics
                parameters.MonteCarloInhalationConcentrations["AverageDailyExposureConcentration_UGM3_" + reportGroupDescription].Add((float)averageDailyExposureConcentration);

                //concentration parameters
                parameters.MonteCarloInhalationConcentrations[bathroomAreaDescription + "_" + reportGroupDescription].Add((float)bathroomAverageConcentration);
                parameters.MonteCarloInhalationConcentrations["Main Building_" + reportGroupDescription].Add((float)mainBuildingAverageConcentration);

                // Shower area results are kept only for showering persons in a communal-shower
                // scenario, so those lists receive fewer entries than the other lists.
                if (parameters.CsbScenario.HasCommunalShower && reportGroupDescription == "PersonsWhoShower")
                {
                    parameters.MonteCarloInhalationConcentrations["Shower area_" + reportGroupDescription].Add((float)showerAreaAverageConcentration);
                }

                //exposure duration results
                parameters.MonteCarloExposureTimes[bathroomAreaDescription + "_" + reportGroupDescription].Add((float)bathroomExposureDurationThisPerson);
                parameters.MonteCarloExposureTimes["Main Building_" + reportGroupDescription].Add((float)timeInMainBuildingThisPerson);
                // Main building time already excludes facility time, so away time equals the day
                // length minus PersonTimeStepsInBuilding. Example: with one step per minute and
                // 630 building steps, 30 of them in the facility, main building time is 600 and
                // away time is 1440 - 600 - 30 = 810.
                parameters.MonteCarloExposureTimes["Away from Building_" + reportGroupDescription].Add((float)timeAwayFromBuildingThisPerson);

                if (parameters.CsbScenario.HasCommunalShower && reportGroupDescription == "PersonsWhoShower")
                {
                    parameters.MonteCarloExposureTimes["Shower area_" + reportGroupDescription].Add((float)showerDurationThisPerson);
                }

                //dermal
                //store maximum dermal dose results for this iteration
                double dailyMaxDermalDose = 0; 
                
                //keep track of the highest dose
                foreach (AgeGroup ageGroup in parameters.AgeGroups)
                {
                    //inhalation parameters for shower area, bathroom and main building
                    double showerAreaInhalationDose;
                    double totalBathroomAreaInhalationDose;
                    double mainBuildingInhalationDose;

                    // Both breathing rates are divided by 1000. The shower/bathroom rate is
                    // applied to the two bathroom sums, and the daily rate to the main building
                    // sum.
                    double inhalationRateShowerBathroom = (double)ageGroup.ShowerBathroomBreathingRate.Value / 1000;       // m^3 per minute
                    double inhalationRateFacility = (double)ageGroup.DailyBreathingRate.Value / 1000;       // m^3 per minute
                    // Each dose multiplies a rate by a concentration-step sum and by TimeStep,
                    // which turns the count of steps into time. Example: a rate of 0.012, a sum of
                    // 500 and a TimeStep of 1 give 6 before division by body weight. A person
                    // without a shower has a shower sum of 0, so this term is 0.
                    showerAreaInhalationDose = inhalationRateShowerBathroom * bathroomShowerExposureConcentration * parameters.TimeStep;
                    mainBuildingInhalationDose = inhalationRateFacility * mainBuildingExposureConcentration * parameters.TimeStep;
                    totalBathroomAreaInhalationDose = inhalationRateShowerBathroom * bathroomOnlyExposureConcentration * parameters.TimeStep;

                    // The dose is divided by body weight and stored once for each age group, so
                    // each person adds one entry per age group in their report group.
                    double averageDailyInhalationDoseForAgeGroup = (showerAreaInhalationDose + totalBathroomAreaInhalationDose + mainBuildingInhalationDose) / (double)ageGroup.BodyWeight.Value;

                    //disaggregate inhalation dose results
                    parameters.MonteCarloInhalationDoses[ageGroup.AgeGroupDescription + "_" + reportGroupDescription].Add((float)averageDailyInhalationDoseForAgeGroup);

                    // Dermal

                    DermalParameters dermalParameters = new DermalParameters();
                    // A new DermalParameters object is made for each age group to carry that
                    // group's body sizes; CalcAvgDermalInclHandWash fills in the chemical fields.
                    dermalParameters.isHandWash = false;

                    dermalParameters.TotalBodySurfaceArea = (double)ageGroup.TotalBodySurfaceArea.Value;
                    dermalParameters.HandSurfaceArea = (double)ageGroup.HandSurfaceArea.Value;
                    dermalParameters.BodyWeight = (double)ageGroup.BodyWeight.Value;

                    // The returned value sums the shower and hand-wash doses over all of this
                    // person's successful visits for this age group.
                    double averageDailyShowerBathroomSinkDermalDose = CalcAvgDermalInclHandWash(dermalParameters, parameters, mcIteration, personID, calculations, csbActivityParameterSet);

                    // The largest dose across age groups is kept. Because the maximum starts at 0,
                    // zero or negative doses leave it at 0.
                    if (averageDailyShowerBathroomSinkDermalDose > dailyMaxDermalDose)
                    {
                        dailyMaxDermalDose = averageDailyShowerBathroomSinkDermalDose;
                    }

                    //disaggregate dermal dose results
                    parameters.MonteCarloDermalDoses[ageGroup.AgeGroupDescription + "_" + reportGroupDescription].Add((float)averageDailyShowerBathroomSinkDermalDose);
                }
                //disaggregate dermal dose results
                parameters.MonteCarloDermalDoses["MaximumDose_" + reportGroupDescription].Add((float)dailyMaxDermalDose);

                personID++;
            }
        }


        /// <summary>
        /// Every array is newly allocated with a row length of NumberOfTimeSteps, so all entries
        /// start at zero. GetTotalApplianceSourceRates depends on that because it adds into
        /// ApplianceSourceRates with +=.
        /// </summary>
        public void InitializeResultDataStructuresArrays(ModelParameters parameters, ModelParameterCalculations calculations, int mcIteration)
        {
            // Rows 0, 1 and 2 hold toilets, bathroom sinks and showers below.
            // NumberOfApplianceTypes must therefore be at least 2, or 3 when there is a communal
            // shower.
            calculations.ApplianceSourceRates = new double[parameters.NumberOfApplianceTypes][];

            for (int nAppType = 0; nAppType < parameters.NumberOfApplianceTypes; nAppType++)
            {
                calculations.ApplianceSourceRates[nAppType] = new double[parameters.NumberOfTimeSteps];
            }

            // Rows are compartments: row 0 is the bathroom, and row 1 is the shower area when one
            // exists.
            calculations.CompartmentAirConcentrationsUGM3 = new double[parameters.NumberOfCompartmentsWithVariableConcentrations][];
            calculations.CompartmentAirConcentrationsPPB = new double[parameters.NumberOfCompartmentsWithVariableConcentrations][];
            calculations.CompartmentAirConcentrationsAveraged = new double[parameters.NumberOfCompartmentsWithVariableConcentrations][];
            calculations.TotalCompartmentContributions = new double[parameters.NumberOfCompartmentsWithVariableConcentrations][];

            for (int compartmentNumber = 0; compartmentNumber < parameters.NumberOfCompartmentsWithVariableConcentrations; compartmentNumber++)
            {
                calculations.CompartmentAirConcentrationsUGM3[compartmentNumber] = new double[parameters.NumberOfTimeSteps];
                calculations.CompartmentAirConcentrationsPPB[compartmentNumber] = new double[parameters.NumberOfTimeSteps];
                calculations.CompartmentAirConcentrationsAveraged[compartmentNumber] = new double[parameters.NumberOfTimeSteps];
                calculations.TotalCompartmentContributions[compartmentNumber] = new double[parameters.NumberOfTimeSteps];
            }
        }


        /// <summary>
        /// Calculate the source rate for each appliance over the course of the 
        /// 24 hour period.
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="calculations"></param>
        /// <param name="mcIteration"></param>
        /// <param name="csbActivityParameterSet"></param>
        public void GetTotalApplianceSourceRates(ModelParameters parameters, ModelParameterCalculations calculations, int mcIteration, CsbActivityParameterSet csbActivityParameterSet)
        {
            // Each sampled use spreads its released mass evenly over its duration in minutes. The
            // resulting rate is added to every step from StartTime up to but not including
            // EndTime, and overlapping uses of the same appliance type add together.
            int currentTimeStep;
            //Toilet fan calculations
            int toiletApplianceNumber = 0;

            // Each toilet instance has its own list of uses, but all of them accumulate into row
            // 0.
            while (toiletApplianceNumber < parameters.FacilityApplianceTypeCounts["FACILITYTOILET"])
            {
                foreach (TimeDuration toiletUsage in csbActivityParameterSet.ToiletApplianceUses[toiletApplianceNumber])
                {
                    // Duration is divided by TimeStepsPerMinute to get minutes. Example: 3 mg with
                    // a Duration of 10 steps at 2 steps per minute gives 3 / 5 = 0.6 mg per
                    // minute, which is added to each step of the use's range.
                    double toiletUsageTimeInMinutes = toiletUsage.Duration / parameters.TimeStepsPerMinute;
                    // The released mass depends on the sampled duration, while the spreading uses
                    // Duration.
                    double toiletMassReleased = calc.GetMassReleased("FACILITYTOILET", toiletUsage.SampledDuration);
                    double toiletSourceRateInMg = toiletMassReleased / toiletUsageTimeInMinutes;

                    for (currentTimeStep = toiletUsage.StartTime; currentTimeStep < toiletUsage.EndTime; currentTimeStep++)
                    {
                        calculations.ApplianceSourceRates[0][currentTimeStep] += toiletSourceRateInMg;
                    }
                }
                toiletApplianceNumber++;
            }

            //Calculate bathroom sink exhaust fan results
            int bathSinkApplianceNumber = 0;

            // Bathroom sink uses fill row 1 in the same way.
            while (bathSinkApplianceNumber < parameters.FacilityApplianceTypeCounts["FACILITYBATHSINK"])
            {
                foreach (TimeDuration bathroomSinkUsage in csbActivityParameterSet.BathroomSinkApplianceUses[bathSinkApplianceNumber])
                {
                    double bathroomSinkUsageTimeInMinutes = bathroomSinkUsage.Duration / parameters.TimeStepsPerMinute;
                    double bathroomSinkMassReleased = calc.GetMassReleased("FACILITYBATHSINK", bathroomSinkUsage.SampledDuration);
                    double bathroomSinkSourceRateInMg = bathroomSinkMassReleased / bathroomSinkUsageTimeInMinutes;

                    for (currentTimeStep = bathroomSinkUsage.StartTime; currentTimeStep < bathroomSinkUsage.EndTime; currentTimeStep++)
                    {
                        calculations.ApplianceSourceRates[1][currentTimeStep] += bathroomSinkSourceRateInMg;
                    }
                }
                bathSinkApplianceNumber++;
            }

            //Calculate communal shower results

            int showerApplianceNumber;
            // Showers are processed only when there is a communal shower. Otherwise row 2 stays
            // zero, and neither ShowerApplianceUses nor the FACILITYSHOWER count is read.
            if (parameters.CsbScenario.HasCommunalShower)
            {
                showerApplianceNumber = 0;
                while (showerApplianceNumber < parameters.FacilityApplianceTypeCounts["FACILITYSHOWER"])
                {
                    foreach (TimeDuration showerUsage in csbActivityParameterSet.ShowerApplianceUses[showerApplianceNumber])
                    {
                        double showerUsageTimeInMinutes = showerUsage.Duration / parameters.TimeStepsPerMinute;
                        double showerMassReleased = calc.GetMassReleased("FACILITYSHOWER", showerUsage.SampledDuration);
                        double showerSourceRateInMg = showerMassReleased / showerUsageTimeInMinutes;

                        for (currentTimeStep = showerUsage.StartTime; currentTimeStep < showerUsage.EndTime; currentTimeStep++)
                        {
                            calculations.ApplianceSourceRates[2][currentTimeStep] += showerSourceRateInMg;
                        }
                    }
                    showerApplianceNumber++;
                }
            }

            //calculate total contribution for each compartment at each time step. 
            //Assume only toilets and bathroom sinks contribute to the bathroom compartment.
            //In scenarios with a communal shower, the communal shower contributes to
            //its own shower area compartment.

            for (currentTimeStep = 0; currentTimeStep < parameters.NumberOfTimeSteps; currentTimeStep++)
            {
                // Plain assignment rather than += means this row is rebuilt from the appliance
                // rows at every step.
                calculations.TotalCompartmentContributions[0][currentTimeStep] =
                        calculations.ApplianceSourceRates[1][currentTimeStep] +
                        calculations.ApplianceSourceRates[0][currentTimeStep];

                // Without a communal shower, row 1 is never written here and keeps the zeros from
                // allocation.
                if (parameters.CsbScenario.HasCommunalShower)
                {
                    calculations.TotalCompartmentContributions[1][currentTimeStep] =
                        calculations.ApplianceSourceRates[2][currentTimeStep];
                }
            }
        }

        /// <summary>
        /// Returns 0 without calling any formula unless the permeability coefficient and both
        /// absorbed fractions are positive. Otherwise it computes the per-event dose, the absorbed
        /// dose and the administered dose in turn. Each result is written onto the object passed to
        /// the next call, and the administered dose is returned.
        /// </summary>
        public double RunDermalCalculations(DermalParameters parameters)
        {
            if ((parameters.PermeabilityCoeff > 0) && (parameters.FractionAbsorbed > 0) && (parameters.FractionAbsorbedInGastrointestinalTract > 0))
            {
                parameters.DermalDosePerEvent = calc.CalculateDAEvent(parameters);
                parameters.DermalAbsorbedDose = calc.CalculateDAD(parameters);
                parameters.AdministeredDermalDose = calc.CalculateADD(parameters);

                return parameters.AdministeredDermalDose;
            }
            else
            {
                return 0;
            }
        }


        /// <summary>
        /// Copies the chemical-specific dermal inputs from ModelParameters onto the per-age-group
        /// object, then sums doses over the person's successful visits. The same object is reused
        /// for every event, so the surface area, event duration and water concentration are reset
        /// before each RunDermalCalculations call.
        /// </summary>
        public double CalcAvgDermalInclHandWash(DermalParameters dermalParameters, ModelParameters parameters, int mcIteration, int personID, ModelParameterCalculations calculations, CsbActivityParameterSet csbActivityParameterSet)
        {
            double totalAdministeredDose = 0; 

            //start by filling in the common elements for all bathing methods of dermal exposure,
            //for use in both hand wash and other body surface area exposure
            dermalParameters.PermeabilityCoeff = parameters.DermalParameters.PermeabilityCoeff;
            dermalParameters.FractionAbsorbed = parameters.DermalParameters.FractionAbsorbed;
            dermalParameters.FractionAbsorbedInGastrointestinalTract = parameters.DermalParameters.FractionAbsorbedInGastrointestinalTract;
            dermalParameters.IsHalogenated = parameters.DermalParameters.IsHalogenated;

            dermalParameters.ConcentrationInWater = parameters.DermalParameters.ConcentrationInWater;
            dermalParameters.MolecularWeight = parameters.DermalParameters.MolecularWeight;
            dermalParameters.ChemicalType = parameters.DermalParameters.ChemicalType;

            dermalParameters.FractionalReleaseShower = parameters.DermalParameters.FractionalReleaseShower;
            dermalParameters.FractionalReleaseBathSink = parameters.DermalParameters.FractionalReleaseBathSink;
            dermalParameters.FractionalReleaseKitchenSink = 
                parameters.DermalParameters.FractionalReleaseKitchenSink;

            dermalParameters.CoeffRatioB = parameters.DermalParameters.CoeffRatioB;
            dermalParameters.TauEvent = parameters.DermalParameters.TauEvent;
            dermalParameters.TStar = parameters.DermalParameters.TStar;                

            //Go through each of the users individual trips to and from the facility,
            //and accumulate the data that we need in each iteration for this person.
            foreach (CsbPersonActivityPattern activity in csbActivityParameterSet.PersonActivityPatterns.Where(p => p.PersonID == personID))
            {
                // Failed patterns contribute no dose, which matches the filtering in
                // CalculateResults.
                if (activity.PatternGeneratedSuccessfully == false)
                {
                    continue;
                }

                if (activity.HasShower)
                {
                    // A shower exposes the whole body surface. The sampled shower duration is
                    // divided by 60, and the water concentration is computed with the shower flag
                    // set to true.
                    dermalParameters.SurfaceAreaForCalculations = dermalParameters.TotalBodySurfaceArea;
                    dermalParameters.EventDuration = (activity.SampledShowerDuration) / 60;
                    dermalParameters.CalcConcentrationInWater = calc.CalculateCsbCw(activity, parameters, mcIteration, true, calculations);

                    // Each event's administered dose is multiplied by 1000 before it is added.
                    totalAdministeredDose += RunDermalCalculations(dermalParameters) * 1000; //in ug_kg
                }
                // hand washing at the bathroom sink
                dermalParameters.SurfaceAreaForCalculations = dermalParameters.HandSurfaceArea;
                // Every successful visit, with or without a shower, adds a hand-washing event. It
                // uses the hand area, the sampled sink duration divided by 60, and a water
                // concentration computed with the flag set to false.
                dermalParameters.EventDuration = (activity.SampledBathroomSinkDuration) / 60;
                dermalParameters.CalcConcentrationInWater = calc.CalculateCsbCw(activity, parameters, mcIteration, false, calculations);

                totalAdministeredDose += RunDermalCalculations(dermalParameters) * 1000; //in ug_kg
            }

            // Example: two successful visits, one of them with a shower, give three events summed
            // here.
            return totalAdministeredDose;
        }

        /// <summary>
        /// Records the sampled usage durations for each person in this iteration. It then tallies
        /// every facility arrival attempt in the statistics entry indexed by mcIteration.
        /// </summary>
        public void StoreActivityPatternSummaryData(ModelParameters parameters, int mcIteration, ModelParameterCalculations calculations, CsbActivityParameterSet csbActivityParameterSet)
        {
            int personID = 1;
            
            while (personID <= parameters.NoOfPersons)
            {
                //get shower usage pattern data for this person
                List<CsbPersonActivityPattern> personActivities = 
                    csbActivityParameterSet.PersonActivityPatterns.Where(p => p.PersonID == personID).ToList();

                // A person counts as showering if any successful pattern has a shower.
                // CalculateResults uses the same rule, so both sets of lists split persons the
                // same way.
                string showerGroupDescription = "PersonsWhoDontShower";

                bool sampledAtLeastOnePattern = false;

                foreach (CsbPersonActivityPattern activity in personActivities)
                {
                    if (activity.PatternGeneratedSuccessfully == false)
                    {
                        continue;
                    }

                    sampledAtLeastOnePattern = true;
                    if (activity.HasShower)
                    {
                        showerGroupDescription = "PersonsWhoShower";
                        // The first successful shower settles the group, so the scan can stop.
                        break;
                    }
                }

                //store details about showers that actually occurred.

                //don't count persons who didn't take one of their usage patterns successfully.
                if (sampledAtLeastOnePattern == false)
                {
                    // Persons with no successful pattern add no entries, as in CalculateResults.
                    personID++;
                    continue;
                }

                int totalTimeInFacility = 0;
                double totalBathroomSinkUseTime = 0;

                // A second pass is needed because shower durations are stored under the group key,
                // which is known only after the first pass.
                foreach (CsbPersonActivityPattern activity in personActivities)
                {
                    if (activity.PatternGeneratedSuccessfully == false)
                    {
                        continue;
                    }

                    if (activity.HasShower)
                    {
                        parameters.SampledUsageValues["SampledShowerDurations_" + showerGroupDescription].Add((float)activity.SampledShowerDuration);
                    }

                    // Facility time here is exit time minus arrival time for each successful
                    // visit.
                    totalTimeInFacility += activity.FacilityExitTime - activity.FacilityArrivalTime;
                    totalBathroomSinkUseTime += activity.SampledBathroomSinkDuration;
                }

                //separate tracking of sampled up bathroom sink usage durations
                parameters.SampledUsageValues["SampledBathroomSinkUseDuration_" + showerGroupDescription].Add((float)totalBathroomSinkUseTime);

                //total tracking of facility visit duration
                parameters.SampledUsageValues["SampledTimeInFacility_" + showerGroupDescription].Add((float)totalTimeInFacility);

                // Building time is stored for every counted person, indexed by the one-based
                // person ID.
                parameters.SampledUsageValues["SampledTimeInBuilding_" + showerGroupDescription].Add((float)csbActivityParameterSet.PersonTimeStepsInBuilding[personID]);

                personID++;
            }

            // iteration / facility summary information
            foreach (CsbPersonActivityPattern activity in csbActivityParameterSet.PersonActivityPatterns)
            {
                // Every pattern counts as an arrival, including those of persons skipped above,
                // and each is then recorded as either a success or a rejection.
                parameters.IterationFacilityArrivalStatistics[mcIteration].nArrivals++;

                if (activity.PatternGeneratedSuccessfully == true)
                {
                    parameters.IterationFacilityArrivalStatistics[mcIteration].nSuccessfulArrivals++;
                }
                else
                {
                    parameters.IterationFacilityArrivalStatistics[mcIteration].nRejectedArrivals++;
                    // Rejection reasons are matched by exact text to codes 0 to 8. A reason with
                    // any other text still counts as rejected but increments no code.
                    switch (activity.ReasonForFailure)
                    {
                        case "Insufficient time in bathroom to use toilet and sink":
                            parameters.IterationFacilityArrivalStatistics[mcIteration].nRejectionCodes[0]++;
                            break;
                        case "Facility visit overlapped with an earlier visit":
                            parameters.IterationFacilityArrivalStatistics[mcIteration].nRejectionCodes[1]++;
                            break;
                        case "Facility visit ended after midnight":
                            parameters.IterationFacilityArrivalStatistics[mcIteration].nRejectionCodes[2]++;
                            break;
                        case "Part of the facility visit occurred when the facility was closed":
                            parameters.IterationFacilityArrivalStatistics[mcIteration].nRejectionCodes[3]++;
                            break;
                        case "The facility was already at maximum occupancy":
                            parameters.IterationFacilityArrivalStatistics[mcIteration].nRejectionCodes[4]++;
                            break;
                        case "A shower was not available":
                            parameters.IterationFacilityArrivalStatistics[mcIteration].nRejectionCodes[5]++;
                            break;
                        case "A toilet was not available":
                            parameters.IterationFacilityArrivalStatistics[mcIteration].nRejectionCodes[6]++;
                            break;
                        case "A bathroom sink was not available":
                            parameters.IterationFacilityArrivalStatistics[mcIteration].nRejectionCodes[7]++;
                            break;
                        case "Total facility visit time was greater than total time in building":
                            parameters.IterationFacilityArrivalStatistics[mcIteration].nRejectionCodes[8]++;
                            break;
                    }
                }
            }

            // Each call adds one to exactly one of these two counters for the iteration entry.
            if (csbActivityParameterSet.PersonActivityPatterns.Count() == 0)
            {
                parameters.IterationFacilityArrivalStatistics[mcIteration].nIterationsWithoutArrivals++;
            }
            else
            {
                parameters.IterationFacilityArrivalStatistics[mcIteration].nIterationsWithArrivals++;
            }
        }
    }
}
