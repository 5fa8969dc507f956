/*
 * Simulates one day of visits to a shared facility. It draws arrival times from a time-varying
 * arrival rate by thinning, spreads person IDs over those arrivals and picks which visits include
 * a shower. It then samples how long each visit and each appliance use lasts. After that it places
 * each visit into an occupancy slot and onto free shower, toilet and sink rows, and drops visits
 * that exceed a person's total time in the building. Every step reads and writes one
 * CsbActivityParameterSet, and list position equals ArrivalID throughout. A visit that fails a
 * check is marked through PatternGeneratedSuccessfully and ReasonForFailure; no exception is
 * thrown.
 */
using BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Business.Calculators
{
    /// <summary>
    /// Holds no per-run state apart from the shared Monte Carlo helper, so every run keeps its
    /// results in the CsbActivityParameterSet it returns.
    /// </summary>
    public class CsbActivityPatternGenerator
    {
        //methods that can be called from outside this class
        public CsbActivityParameterSet CreateCsbActivityPattern(ModelParameters parameters)
        {
            // The order of these calls matters. Distributions must be registered before anything
            // samples them. Patterns must exist before showers and durations are assigned.
            // Conflicts need the sampled times. Time in building is applied last because it only
            // counts visits that are still flagged successful.
            CsbActivityParameterSet fit = new CsbActivityParameterSet();
            InitializeParametersThatDependOnFacilityInfo(parameters, fit);
            InitializeParameterDistributions(parameters, fit);
            GenerateArrivalTimes(parameters, fit);
            AssignPersonIDsForEachArrivalTime(parameters, fit);
            IdentifyShowerActivityPatterns(parameters, fit);
            AssignActivityDurations(parameters, fit);
            FlagActivityPatternsThatConflict(parameters, fit);
            AssignTimeInBuilding(parameters, fit);
            return fit;
        }
        /// <summary>
        /// Creates an empty use list for each occupancy slot and each appliance, keyed 0 to
        /// count-1. FlagActivityPatternsThatConflict later adds to these lists using the same row
        /// indexes.
        /// </summary>
        public void InitializeParametersThatDependOnFacilityInfo(ModelParameters parameters, CsbActivityParameterSet csbActivityParameterSet)
        {
            int i;
            // One slot per person the facility can hold at once. If FacilityMaxNumberOfPersons is
            // zero, no slots are created.
            for (i = 0; i < parameters.FacilityMaxNumberOfPersons; i++)
                csbActivityParameterSet.FacilityUses.Add(i, new List<TimeDuration>());
            // Shower lists are built only for scenarios with a communal shower, so
            // ShowerApplianceUses stays empty otherwise. The FACILITYSHOWER count is only read in
            // that case.
            if (parameters.CsbScenario.HasCommunalShower)
                for (i = 0; i < parameters.FacilityApplianceTypeCounts["FACILITYSHOWER"]; i++)
                    csbActivityParameterSet.ShowerApplianceUses.Add(i, new List<TimeDuration>());
            // The FACILITYBATHSINK and FACILITYTOILET keys must exist in
            // FacilityApplianceTypeCounts, or the dictionary lookup throws.
            for (i = 0; i < parameters.FacilityApplianceTypeCounts["FACILITYBATHSINK"]; i++)
                csbActivityParameterSet.BathroomSinkApplianceUses.Add(i, new List<TimeDuration>());
            for (i = 0; i < parameters.FacilityApplianceTypeCounts["FACILITYTOILET"]; i++)
                csbActivityParameterSet.ToiletApplianceUses.Add(i, new List<TimeDuration>());
        }
        /// <summary>
        /// Registers every named distribution that later steps sample. Dictionary.Add throws if a
        /// name already exists, so this must run only once for each parameter set.
        /// </summary>
        public void InitializeParameterDistributions(ModelParameters parameters, CsbActivityParameterSet csbActivityParameterSet)
        {
            // Uniform(0,1) source for the exponential gaps between candidate arrivals in
            // GenerateArrivalTimes.
            csbActivityParameterSet.MonteCarloDistributions.Add("InterarrivalTimeDuration", new MonteCarloParameters());
            csbActivityParameterSet.MonteCarloDistributions["InterarrivalTimeDuration"].DistributionName = "UniformDistribution";
            csbActivityParameterSet.MonteCarloDistributions["InterarrivalTimeDuration"].DistributionParameters = new Dictionary<string, double>();
            csbActivityParameterSet.MonteCarloDistributions["InterarrivalTimeDuration"].DistributionParameters.Add("Minimum", 0.0);
            csbActivityParameterSet.MonteCarloDistributions["InterarrivalTimeDuration"].DistributionParameters.Add("Maximum", 1.0);
            this.monteCarloCalculations.GenerateUnivariateContinuousDistribution(csbActivityParameterSet.MonteCarloDistributions["InterarrivalTimeDuration"]);

            // A separate Uniform(0,1) stream for the accept-or-reject test of each candidate
            // arrival.
            csbActivityParameterSet.MonteCarloDistributions.Add("InterarrivalTimeAcceptance", new MonteCarloParameters());
            csbActivityParameterSet.MonteCarloDistributions["InterarrivalTimeAcceptance"].DistributionName = "UniformDistribution";
            csbActivityParameterSet.MonteCarloDistributions["InterarrivalTimeAcceptance"].DistributionParameters = new Dictionary<string, double>();
            csbActivityParameterSet.MonteCarloDistributions["InterarrivalTimeAcceptance"].DistributionParameters.Add("Minimum", 0.0);
            csbActivityParameterSet.MonteCarloDistributions["InterarrivalTimeAcceptance"].DistributionParameters.Add("Maximum", 1.0);
            this.monteCarloCalculations.GenerateUnivariateContinuousDistribution(csbActivityParameterSet.MonteCarloDistributions["InterarrivalTimeAcceptance"]);

            // Despite its name, this uniform stream drives the selection sampling of person IDs in
            // AssignPersonIDsForEachArrivalTime.
            csbActivityParameterSet.MonteCarloDistributions.Add("TimeInBuildingStartTime", new MonteCarloParameters());
            csbActivityParameterSet.MonteCarloDistributions["TimeInBuildingStartTime"].DistributionName = "UniformDistribution";
            csbActivityParameterSet.MonteCarloDistributions["TimeInBuildingStartTime"].DistributionParameters = new Dictionary<string, double>();
            csbActivityParameterSet.MonteCarloDistributions["TimeInBuildingStartTime"].DistributionParameters.Add("Minimum", 0.0);
            csbActivityParameterSet.MonteCarloDistributions["TimeInBuildingStartTime"].DistributionParameters.Add("Maximum", 1.0);
            this.monteCarloCalculations.GenerateUnivariateContinuousDistribution(csbActivityParameterSet.MonteCarloDistributions["TimeInBuildingStartTime"]);

            // Registered here, but no method shown here samples the PersonID distribution.
            csbActivityParameterSet.MonteCarloDistributions.Add("PersonID", new MonteCarloParameters());
            csbActivityParameterSet.MonteCarloDistributions["PersonID"].DistributionName = "UniformDistribution";
            csbActivityParameterSet.MonteCarloDistributions["PersonID"].DistributionParameters = new Dictionary<string, double>();
            csbActivityParameterSet.MonteCarloDistributions["PersonID"].DistributionParameters.Add("Minimum", 0.0);
            csbActivityParameterSet.MonteCarloDistributions["PersonID"].DistributionParameters.Add("Maximum", 1.0);
            this.monteCarloCalculations.GenerateUnivariateContinuousDistribution(csbActivityParameterSet.MonteCarloDistributions["PersonID"]);

            // Used twice in IdentifyShowerActivityPatterns: once to round the expected number of
            // showerers and once for each person to pick which visit gets the shower.
            csbActivityParameterSet.MonteCarloDistributions.Add("ShowerActivityPattern", new MonteCarloParameters());
            csbActivityParameterSet.MonteCarloDistributions["ShowerActivityPattern"].DistributionName = "UniformDistribution";
            csbActivityParameterSet.MonteCarloDistributions["ShowerActivityPattern"].DistributionParameters = new Dictionary<string, double>();
            csbActivityParameterSet.MonteCarloDistributions["ShowerActivityPattern"].DistributionParameters.Add("Minimum", 0.0);
            csbActivityParameterSet.MonteCarloDistributions["ShowerActivityPattern"].DistributionParameters.Add("Maximum", 1.0);
            this.monteCarloCalculations.GenerateUnivariateContinuousDistribution(csbActivityParameterSet.MonteCarloDistributions["ShowerActivityPattern"]);

            // The entry is always added, but its parameters are filled and it is built only with a
            // communal shower. AssignActivityDurations samples it only for shower visits, and
            // shower visits exist only in that case.
            csbActivityParameterSet.MonteCarloDistributions.Add("ShowerDuration", new MonteCarloParameters());
            csbActivityParameterSet.MonteCarloDistributions["ShowerDuration"].DistributionName = "LognormalDistribution";
            csbActivityParameterSet.MonteCarloDistributions["ShowerDuration"].DistributionParameters = new Dictionary<string, double>();
            if (parameters.CsbScenario.HasCommunalShower)
            {
                csbActivityParameterSet.MonteCarloDistributions["ShowerDuration"].DistributionParameters.Add("Mean", parameters.ShowerDurationLogGeometricMean);
                csbActivityParameterSet.MonteCarloDistributions["ShowerDuration"].DistributionParameters.Add("StandardDeviation", parameters.ShowerDurationLogGeometricStandardDeviation);
                this.monteCarloCalculations.GenerateUnivariateContinuousDistribution(csbActivityParameterSet.MonteCarloDistributions["ShowerDuration"]);
            }

            // Sampled values are in minutes. AssignActivityDurations multiplies them by
            // TimeStepsPerMinute and rounds up.
            csbActivityParameterSet.MonteCarloDistributions.Add("BathroomSinkUseDuration", new MonteCarloParameters());
            csbActivityParameterSet.MonteCarloDistributions["BathroomSinkUseDuration"].DistributionName = "LognormalDistribution";
            csbActivityParameterSet.MonteCarloDistributions["BathroomSinkUseDuration"].DistributionParameters = new Dictionary<string, double>();
            csbActivityParameterSet.MonteCarloDistributions["BathroomSinkUseDuration"].DistributionParameters.Add("Mean", parameters.BathroomSinkDurationLogGeometricMean);
            csbActivityParameterSet.MonteCarloDistributions["BathroomSinkUseDuration"].DistributionParameters.Add("StandardDeviation", parameters.BathroomSinkDurationLogGeometricStandardDeviation);
            this.monteCarloCalculations.GenerateUnivariateContinuousDistribution(csbActivityParameterSet.MonteCarloDistributions["BathroomSinkUseDuration"]);

            csbActivityParameterSet.MonteCarloDistributions.Add("ToiletDuration", new MonteCarloParameters());
            // Toilet use is uniform between 0.5 and 2.0 minutes. With 2 time steps per minute that
            // becomes 1 to 4 steps after Math.Ceiling.
            csbActivityParameterSet.MonteCarloDistributions["ToiletDuration"].DistributionName = "UniformDistribution";
            csbActivityParameterSet.MonteCarloDistributions["ToiletDuration"].DistributionParameters = new Dictionary<string, double>();
            csbActivityParameterSet.MonteCarloDistributions["ToiletDuration"].DistributionParameters.Add("Minimum", 0.5);
            csbActivityParameterSet.MonteCarloDistributions["ToiletDuration"].DistributionParameters.Add("Maximum", 2.0);
            this.monteCarloCalculations.GenerateUnivariateContinuousDistribution(csbActivityParameterSet.MonteCarloDistributions["ToiletDuration"]);

            // Normal, so negative samples are possible. The result is rounded to whole time steps
            // after scaling.
            csbActivityParameterSet.MonteCarloDistributions.Add("TimeInBathroomBeforeShower", new MonteCarloParameters());
            csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomBeforeShower"].DistributionName = "NormalDistribution";
            csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomBeforeShower"].DistributionParameters = new Dictionary<string, double>();
            if (parameters.CsbScenario.HasCommunalShower)
            {
                csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomBeforeShower"].DistributionParameters.Add("Mean", parameters.TimeBeforeShowerMean);
                csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomBeforeShower"].DistributionParameters.Add("StandardDeviation", parameters.TimeBeforeShowerStandardDeviation);
                this.monteCarloCalculations.GenerateUnivariateContinuousDistribution(csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomBeforeShower"]);
            }

            // Built only with a communal shower, like the pre-shower time. It sets the window in
            // which the toilet and sink uses must fit.
            csbActivityParameterSet.MonteCarloDistributions.Add("TimeInBathroomAfterShower", new MonteCarloParameters());
            csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomAfterShower"].DistributionName = "NormalDistribution";
            csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomAfterShower"].DistributionParameters = new Dictionary<string, double>();
            if (parameters.CsbScenario.HasCommunalShower)
            {
                csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomAfterShower"].DistributionParameters.Add("Mean", parameters.TimeAfterShowerMean);
                csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomAfterShower"].DistributionParameters.Add("StandardDeviation", parameters.TimeAfterShowerStandardDeviation);
                this.monteCarloCalculations.GenerateUnivariateContinuousDistribution(csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomAfterShower"]);
            }
            // Visits without a shower use this single duration for the whole stay. The toilet and
            // sink uses must fit inside it.
            csbActivityParameterSet.MonteCarloDistributions.Add("TimeInBathroomForBathroomOnlyVisit", new MonteCarloParameters());
            csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomForBathroomOnlyVisit"].DistributionName = "NormalDistribution";
            csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomForBathroomOnlyVisit"].DistributionParameters = new Dictionary<string, double>();
            csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomForBathroomOnlyVisit"].DistributionParameters.Add("Mean", parameters.TimeForBathroomOnlyVisitMean);
            csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomForBathroomOnlyVisit"].DistributionParameters.Add("StandardDeviation", parameters.TimeForBathroomOnlyVisitStandardDeviation);
            this.monteCarloCalculations.GenerateUnivariateContinuousDistribution(csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomForBathroomOnlyVisit"]);

            // TimeInBuilding is registered only when it varies. AssignTimeInBuilding reads this
            // entry only in that same case, so the branches must stay matched.
            if (!parameters.IsTimeInBuildingConstantValue)
            {
                csbActivityParameterSet.MonteCarloDistributions.Add("TimeInBuilding", new MonteCarloParameters());
                csbActivityParameterSet.MonteCarloDistributions["TimeInBuilding"].DistributionName = "CumulativeDensityFunction";
                // Built as an empirical distribution from the ExposureFactors percentiles. It is
                // later sampled through SampleCumulativeDensityFunctionValue.
                csbActivityParameterSet.MonteCarloDistributions["TimeInBuilding"].CumulativeDensityFunctionPercentiles = parameters.ExposureFactors;
                this.monteCarloCalculations.GenerateUnivariateContinuousDistribution(csbActivityParameterSet.MonteCarloDistributions["TimeInBuilding"]);
            }
        }
        /// <summary>
        /// Thinning: candidate arrivals come from a constant-rate process at MaximumArrivalRate.
        /// Each candidate is kept with probability equal to the current rate divided by that
        /// maximum. Accepted arrivals are stored as rounded time steps in ascending order.
        /// </summary>
        public void GenerateArrivalTimes(ModelParameters parameters, CsbActivityParameterSet csbActivityParameterSet)
        {
            double ua, w;
            // Starts at opening time. The loop tests the previous candidate, so the last accepted
            // arrival can fall at or after FacilityClosedTimeStep. Such visits are later marked as
            // occurring while closed.
            double arrivalTime = parameters.FacilityOpenTimeStep;
            while (arrivalTime < parameters.FacilityClosedTimeStep)
            {
                ua = csbActivityParameterSet.MonteCarloDistributions["InterarrivalTimeDuration"].Distribution.Generate();
                // Exponential gap with rate MaximumArrivalRate. For example, ua = 0.5 and a rate
                // of 0.1 per step gives w = ln 2 / 0.1 ≈ 6.93 steps.
                w = -Math.Log(ua) / parameters.MaximumArrivalRate;
                // The unrounded time is what accumulates, so rounding to a step does not drift the
                // sequence.
                arrivalTime = arrivalTime + w;
                int arrivalTimeStep = (int)Math.Round(arrivalTime);
                // Stays -1 when no usage pattern covers the step. Because ua is never negative, a
                // candidate there is always rejected.
                double acceptanceUsagePattern = -1;
                foreach (UsagePattern usagePattern in parameters.UsagePatterns)
                {
                    if (arrivalTimeStep >= usagePattern.StartTime && arrivalTimeStep < usagePattern.EndTime)
                    {
                        // Linear interpolation between the start and end rates of the first
                        // matching pattern. For example, a pattern from step 0 at rate 2 to step
                        // 10 at rate 4 gives rate 3 at step 5.
                        acceptanceUsagePattern = usagePattern.StartArrivalRate + (arrivalTimeStep - usagePattern.StartTime) * (usagePattern.EndArrivalRate - usagePattern.StartArrivalRate) / (usagePattern.EndTime - usagePattern.StartTime);
                        break;
                    }
                }
                ua = csbActivityParameterSet.MonteCarloDistributions["InterarrivalTimeAcceptance"].Distribution.Generate();
                // Keeps the candidate with probability rate / MaximumArrivalRate. The maximum
                // should bound every pattern rate, or this test accepts every candidate in that
                // range.
                if (ua <= acceptanceUsagePattern / parameters.MaximumArrivalRate)
                {
                    csbActivityParameterSet.ArrivalTimes.Add(arrivalTimeStep);
                }
            }
        }
        /// <summary>
        /// Gives each arrival a 1-based person ID. Full rounds of 1..NoOfPersons are handed out in
        /// order while at least NoOfPersons arrivals remain. The remaining arrivals get distinct
        /// IDs chosen by selection sampling. With no arrivals, nothing is created.
        /// </summary>
        public void AssignPersonIDsForEachArrivalTime(ModelParameters parameters, CsbActivityParameterSet csbActivityParameterSet)
        {
            double facilityOpenTime = parameters.FacilityOpenTimeStep;
            double facilityClosedTime = parameters.FacilityClosedTimeStep;
            if (csbActivityParameterSet.ArrivalTimes.Count() > 0)
            {
                double u;
                // nn counts arrivals that still need an ID. mm counts how many of the final
                // leftover arrivals have been given IDs. ii is the candidate ID minus one.
                int nn = csbActivityParameterSet.ArrivalTimes.Count();
                int ii = 0;
                int mm = 0;
                int kk = 0;
                int[] xx = new int[nn];
                while (kk < csbActivityParameterSet.ArrivalTimes.Count())
                {
                    // Example: 7 arrivals and 3 persons. The first two rounds give IDs 1,2,3,1,2,3
                    // and leave nn = 1. That last arrival then gets one of IDs 1 to 3, each with
                    // probability 1/3.
                    if (nn >= parameters.NoOfPersons)
                    {
                        for (; ii < parameters.NoOfPersons; ii++)
                        {
                            xx[kk] = ii + 1;
                            kk++;
                        }
                        nn = nn - parameters.NoOfPersons;
                        ii = 0;
                        continue;

                    }
                    u = csbActivityParameterSet.MonteCarloDistributions["TimeInBuildingStartTime"].Distribution.Generate();
                    // Selects ID ii+1 with probability (nn - mm) / (NoOfPersons - ii). This picks
                    // exactly nn distinct IDs, in ascending order, all subsets equally likely.
                    // Once mm reaches nn, kk has reached the arrival count and the loop ends.
                    if ((parameters.NoOfPersons - ii) * u >= nn - mm)
                    {
                        ii++;
                    }
                    else
                    {
                        xx[kk] = ii + 1;
                        ii++;
                        kk++;
                        mm++;
                    }
                }
                // Creates one pattern per arrival with ArrivalID equal to its list index. Later
                // steps index PersonActivityPatterns by ArrivalID, so this order must be kept.
                for (int k = 0; k < csbActivityParameterSet.ArrivalTimes.Count(); k++)
                {
                    CsbPersonActivityPattern pap = new CsbPersonActivityPattern();
                    pap.ArrivalID = k;
                    pap.PersonID = xx[k];
                    pap.HasShower = false;
                    // Every pattern starts as successful. Later steps only ever switch this flag
                    // to false.
                    pap.PatternGeneratedSuccessfully = true;
                    csbActivityParameterSet.PersonActivityPatterns.Add(pap);
                }
            }
        }
        /// <summary>
        /// Marks at most one visit per person as a shower visit, and only for the lowest person
        /// IDs. Visits are left untouched when there is no communal shower.
        /// </summary>
        public void IdentifyShowerActivityPatterns(ModelParameters parameters, CsbActivityParameterSet csbActivityParameterSet)
        {
            if (parameters.CsbScenario.HasCommunalShower)
            {
                List<CsbPersonActivityPattern> personActivityPatterns;
                int index = 0;
                int arrivalID = 0;
                double uu;
                int maximumNumberOfPersonsDoingShowers = 0;
                double parameter;
                // PercentOfPeopleTakingShowers is used as a fraction here. Randomized rounding
                // keeps the expected count exact: 10 persons × 0.25 = 2.5 gives 3 showerers when
                // uu < 0.5, otherwise 2.
                parameter = (parameters.NoOfPersons * parameters.PercentOfPeopleTakingShowers);
                double v = parameter - Math.Floor(parameter);
                uu = csbActivityParameterSet.MonteCarloDistributions["ShowerActivityPattern"].Distribution.Generate();
                if (parameters.PercentOfPeopleTakingShowers == 0)
                {
                    maximumNumberOfPersonsDoingShowers = 0;
                }
                else
                {
                    if (uu < v)
                    {
                        maximumNumberOfPersonsDoingShowers = (int)Math.Ceiling(parameter);
                    }
                    else
                    {
                        maximumNumberOfPersonsDoingShowers = (int)Math.Floor(parameter);
                    }
                }
                // Persons 1..count are the showerers. A person with no arrivals is skipped, so
                // fewer showers than the computed count can result.
                for (int personID = 1; personID <= maximumNumberOfPersonsDoingShowers; personID++)
                {
                    // Where keeps list order, so each person's visits come out in ascending
                    // ArrivalID, which is also ascending arrival time.
                    personActivityPatterns = csbActivityParameterSet.PersonActivityPatterns.Where(p => p.PersonID == personID).ToList();
                    if (personActivityPatterns.Count > 0)
                    {
                        // In this building type the shower goes to the person's last visit of the
                        // day.
                        if (parameters.CsbScenario.BuildingType == "Commercial Gym")
                        {
                            index = personActivityPatterns.Count - 1;
                            arrivalID = personActivityPatterns[index].ArrivalID;
                        }
                        else
                        {
                            uu = csbActivityParameterSet.MonteCarloDistributions["ShowerActivityPattern"].Distribution.Generate();
                            // Picks one of the person's visits uniformly. For example, uu = 0.6
                            // with 3 visits gives Math.Ceiling(1.8) - 1 = 1, the second visit.
                            index = (int)Math.Ceiling(uu * personActivityPatterns.Count) - 1;
                            arrivalID = personActivityPatterns[index].ArrivalID;
                        }
                        // Indexing by ArrivalID works because AssignPersonIDsForEachArrivalTime
                        // made ArrivalID equal to list position.
                        csbActivityParameterSet.PersonActivityPatterns[arrivalID].HasShower = true;
                    }
                }
            }
        }
        /// <summary>
        /// Samples time-step durations for each visit. Shower visits run: arrival, then pre-shower
        /// time, then shower, then post-shower time. Other visits run: arrival, then one
        /// bathroom-only duration. In both cases the toilet and sink uses are placed back-to-back
        /// at the end of the stay.
        /// </summary>
        public void AssignActivityDurations(ModelParameters parameters, CsbActivityParameterSet csbActivityParameterSet)
        {
            bool patternIsFinished;
            for (int arrivalID = 0; arrivalID < csbActivityParameterSet.ArrivalTimes.Count(); arrivalID++)
            {
                CsbPersonActivityPattern pap = csbActivityParameterSet.PersonActivityPatterns[arrivalID];

                int numberOfTries = 0;
                patternIsFinished = false;
                // Up to 10 tries to draw toilet and sink durations that fit. Each try resamples
                // every duration of the visit, not only the toilet and sink.
                while (numberOfTries < 10)
                {
                    numberOfTries++;
                    if (parameters.CsbScenario.HasCommunalShower && pap.HasShower)
                    {
                        pap.FacilityArrivalTime = csbActivityParameterSet.ArrivalTimes[arrivalID];
                        pap.TimeInBathroomBeforeShower = (int)Math.Round(csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomBeforeShower"].Distribution.Generate() * parameters.TimeStepsPerMinute);
                        pap.ShowerStartTime = pap.FacilityArrivalTime + pap.TimeInBathroomBeforeShower;
                        pap.SampledShowerDuration = csbActivityParameterSet.MonteCarloDistributions["ShowerDuration"].Distribution.Generate();
                        // Shower, sink and toilet durations round up, so any positive sample uses
                        // at least one step. The bathroom times use Math.Round instead.
                        pap.ShowerDuration = (int)Math.Ceiling(pap.SampledShowerDuration * parameters.TimeStepsPerMinute);
                        pap.StartTimeInLockerRoomAfterShower = pap.ShowerStartTime + pap.ShowerDuration;
                        pap.TimeInBathroomAfterShower = (int)Math.Round(csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomAfterShower"].Distribution.Generate() * parameters.TimeStepsPerMinute);
                        pap.FacilityExitTime = pap.StartTimeInLockerRoomAfterShower + pap.TimeInBathroomAfterShower;
                    }
                    else
                    {
                        pap.FacilityArrivalTime = csbActivityParameterSet.ArrivalTimes[arrivalID];
                        pap.BathroomOnlyVisitDuration = (int)Math.Round(csbActivityParameterSet.MonteCarloDistributions["TimeInBathroomForBathroomOnlyVisit"].Distribution.Generate() * parameters.TimeStepsPerMinute);
                        pap.FacilityExitTime = pap.FacilityArrivalTime + pap.BathroomOnlyVisitDuration;
                    }
                    pap.SampledBathroomSinkDuration = csbActivityParameterSet.MonteCarloDistributions["BathroomSinkUseDuration"].Distribution.Generate();
                    pap.BathroomSinkDuration = (int)Math.Ceiling(pap.SampledBathroomSinkDuration * parameters.TimeStepsPerMinute);
                    pap.SampledToiletDuration = csbActivityParameterSet.MonteCarloDistributions["ToiletDuration"].Distribution.Generate();
                    pap.ToiletDuration = (int)Math.Ceiling(pap.SampledToiletDuration * parameters.TimeStepsPerMinute);
                    // The toilet and sink uses must fit in the post-shower time for shower visits,
                    // or in the whole stay otherwise. For example, a post-shower time of 4 steps
                    // with toilet 3 and sink 2 fails and resamples.
                    if ((pap.BathroomSinkDuration + pap.ToiletDuration) > (pap.HasShower ? pap.TimeInBathroomAfterShower : pap.BathroomOnlyVisitDuration))
                    {
                        //resample if sink and toilet durations are too large
                        continue;
                    }
                    else
                    {
                        // The toilet then the sink end exactly at exit. For example, exit 100,
                        // toilet 3 and sink 2 give toilet 95–98 and sink 98–100, as half-open
                        // intervals.
                        pap.ToiletStartTime = pap.FacilityExitTime - pap.ToiletDuration - pap.BathroomSinkDuration;
                        pap.BathroomSinkStartTime = pap.FacilityExitTime - pap.BathroomSinkDuration;
                        patternIsFinished = true;
                        break;
                    }
                }
                // After 10 failed tries the visit is flagged, and its fields keep the values from
                // the last try.
                if (!patternIsFinished)
                {
                    pap.PatternGeneratedSuccessfully = false;
                    pap.ReasonForFailure = ("Insufficient time in bathroom to use toilet and sink");
                }
            }
        }
        /// <summary>
        /// Walks the visits in arrival order and schedules each into a free occupancy slot and free
        /// shower, toilet and sink rows. Each row is an array over all time steps, with 1 for busy.
        /// A visit is marked busy only after it passes every check, so a rejected visit reserves
        /// nothing.
        /// </summary>
        public void FlagActivityPatternsThatConflict(ModelParameters parameters, CsbActivityParameterSet csbActivityParameterSet)
        {
            // g holds one row per concurrent occupancy slot. Each row needs NumberOfTimeSteps
            // cells because intervals are later rejected if they end after that point.
            int[][] g = new int[parameters.FacilityMaxNumberOfPersons][];
            for (int i = 0; i < parameters.FacilityMaxNumberOfPersons; i++)
                g[i] = new int[parameters.NumberOfTimeSteps];
            int[][] appearance;
            int[][] shower;
            int[][] bathSink;
            appearance = new int[parameters.FacilityApplianceTypeCounts["FACILITYTOILET"]][];
            for (int i = 0; i < parameters.FacilityApplianceTypeCounts["FACILITYTOILET"]; i++)
                appearance[i] = new int[parameters.NumberOfTimeSteps];
            bathSink = new int[parameters.FacilityApplianceTypeCounts["FACILITYBATHSINK"]][];
            for (int i = 0; i < parameters.FacilityApplianceTypeCounts["FACILITYBATHSINK"]; i++)
                bathSink[i] = new int[parameters.NumberOfTimeSteps];
            // Zero shower rows without a communal shower. No visit has HasShower set in that case,
            // so the shower search is never reached.
            shower = new int[parameters.CsbScenario.HasCommunalShower ? parameters.FacilityApplianceTypeCounts["FACILITYSHOWER"] : 0][];
            for (int i = 0; i < (parameters.CsbScenario.HasCommunalShower ? parameters.FacilityApplianceTypeCounts["FACILITYSHOWER"] : 0); i++)
                shower[i] = new int[parameters.NumberOfTimeSteps];
            // Each *_row is a round-robin pointer. A search starts at the row after the last one
            // used, and the pointer keeps its place across visits.
            int g_row = 0;
            int appearance_row = 0;
            int bathSink_row = 0;
            int shower_row = 0;
            // Groups visits by person so that each visit can be compared against the same person's
            // earlier visits. Every PersonID must lie in 1..NoOfPersons, or the lookup throws.
            Dictionary<int, List<CsbPersonActivityPattern>> personActivityPatternDict = new Dictionary<int, List<CsbPersonActivityPattern>>();
            for (int j = 1; j <= parameters.NoOfPersons; j++)
            {
                personActivityPatternDict[j] = new List<CsbPersonActivityPattern>();
            }
            for (int k = 0; k < csbActivityParameterSet.ArrivalTimes.Count(); k++)
            {
                CsbPersonActivityPattern pap = csbActivityParameterSet.PersonActivityPatterns[k];
                int personID = pap.PersonID;
                personActivityPatternDict[personID].Add(pap);
            }
            for (int k = 0; k < csbActivityParameterSet.ArrivalTimes.Count(); k++)
            {
                CsbPersonActivityPattern pap = csbActivityParameterSet.PersonActivityPatterns[k];
                int personID = pap.PersonID;
                List<CsbPersonActivityPattern> paps = personActivityPatternDict[personID];
                foreach (CsbPersonActivityPattern q in paps)
                {
                    // Compares only with the person's visits that have a smaller ArrivalID. This
                    // includes visits already flagged as failed, since their times are still set.
                    if (q.ArrivalID < k)
                    {
                        if (TestIfConflictInProposedTimes(pap.FacilityArrivalTime, pap.FacilityExitTime,
                            q.FacilityArrivalTime, q.FacilityExitTime))
                        {
                            pap.PatternGeneratedSuccessfully = false;
                            pap.ReasonForFailure = ("Facility visit overlapped with an earlier visit");
                            break;
                        }
                    }
                }
                // A visit already failed here or in AssignActivityDurations skips all remaining
                // checks and reserves nothing.
                if (!pap.PatternGeneratedSuccessfully)
                {
                    continue;
                }
                // Intervals are half-open, so an exit exactly at NumberOfTimeSteps still fits the
                // arrays.
                if (pap.FacilityExitTime > parameters.NumberOfTimeSteps)
                {
                    pap.PatternGeneratedSuccessfully = false;
                    pap.ReasonForFailure = ("Facility visit ended after midnight");
                    continue;
                }
                // Catches both arrivals before opening and stays that run past closing, including
                // late arrivals from GenerateArrivalTimes.
                if (pap.FacilityArrivalTime < parameters.FacilityOpenTimeStep ||
                    pap.FacilityExitTime > parameters.FacilityClosedTimeStep)
                {
                    pap.PatternGeneratedSuccessfully = false;
                    pap.ReasonForFailure =
                        ("Part of the facility visit occurred when the facility was closed");
                    continue;
                }
                int ii = 0;
                bool maximumOccupancyNotReachedYet = false;
                // Tests at most FacilityMaxNumberOfPersons rows, wrapping around, and leaves g_row
                // on the first row free for the whole stay. For example, with 3 slots, g_row = 1
                // busy and row 2 free, g_row ends at 2. With zero slots the loop never runs and
                // the visit fails.
                while (ii < parameters.FacilityMaxNumberOfPersons)
                {
                    maximumOccupancyNotReachedYet = true;
                    for (int t = pap.FacilityArrivalTime; t < pap.FacilityExitTime; t++)
                    {
                        if (g[g_row][t] == 1)
                        {
                            maximumOccupancyNotReachedYet = false;
                            break;
                        }
                    }
                    if (maximumOccupancyNotReachedYet)
                        break;
                    ii++;
                    g_row++;
                    if (g_row == parameters.FacilityMaxNumberOfPersons)
                    {
                        g_row = 0;
                    }
                }
                if (!maximumOccupancyNotReachedYet)
                {
                    pap.PatternGeneratedSuccessfully = false;
                    pap.ReasonForFailure = ("The facility was already at maximum occupancy");
                    continue;
                }
                if (!pap.PatternGeneratedSuccessfully)
                {
                    continue;
                }
                if (pap.HasShower)
                {
                    // Same wrapping search over shower rows, covering only the shower interval.
                    // shower_row is left on the free row that the marking below uses.
                    int iii = 0;
                    bool showerNotAlreadyUsed = false;
                    while (iii < parameters.FacilityApplianceTypeCounts["FACILITYSHOWER"])
                    {
                        showerNotAlreadyUsed = true;
                        for (int s = pap.ShowerStartTime; s < pap.ShowerStartTime + pap.ShowerDuration; s++)
                        {
                            if (shower[shower_row][s] == 1)
                            {
                                showerNotAlreadyUsed = false;
                                break;
                            }
                        }
                        if (showerNotAlreadyUsed)
                            break;
                        iii++;
                        shower_row++;
                        if (shower_row == parameters.FacilityApplianceTypeCounts["FACILITYSHOWER"])
                        {
                            shower_row = 0;
                        }
                    }
                    if (!showerNotAlreadyUsed)
                    {
                        pap.PatternGeneratedSuccessfully = false;
                        pap.ReasonForFailure = ("A shower was not available");
                        continue;
                    }
                }
                //find a toilet that doesn't conflict with previous toilet times
                int iiii = 0;
                bool appearanceNotAlreadyUsed = false;
                while (iiii < parameters.FacilityApplianceTypeCounts["FACILITYTOILET"])
                {
                    appearanceNotAlreadyUsed = true;
                    for (int s = pap.ToiletStartTime; s < pap.ToiletStartTime + pap.ToiletDuration; s++)
                    {
                        if (appearance[appearance_row][s] == 1)
                        {
                            appearanceNotAlreadyUsed = false;
                            break;
                        }
                    }
                    if (appearanceNotAlreadyUsed)
                        break;
                    iiii++;
                    appearance_row++;
                    if (appearance_row == parameters.FacilityApplianceTypeCounts["FACILITYTOILET"])
                    {
                        appearance_row = 0;
                    }
                }
                if (!appearanceNotAlreadyUsed)
                {
                    pap.PatternGeneratedSuccessfully = false;
                    pap.ReasonForFailure = ("A toilet was not available");
                    continue;
                }
                //find a bathSink that doesn't conflict with previous bathSink times
                int iiiii = 0;
                bool bathSinkNotAlreadyUsed = false;
                while (iiiii < parameters.FacilityApplianceTypeCounts["FACILITYBATHSINK"])
                {
                    bathSinkNotAlreadyUsed = true;
                    for (int s = pap.BathroomSinkStartTime; s < pap.BathroomSinkStartTime + pap.BathroomSinkDuration; s++)
                    {
                        if (bathSink[bathSink_row][s] == 1)
                        {
                            bathSinkNotAlreadyUsed = false;
                            break;
                        }
                    }
                    if (bathSinkNotAlreadyUsed)
                        break;
                    iiiii++;
                    bathSink_row++;
                    if (bathSink_row == parameters.FacilityApplianceTypeCounts["FACILITYBATHSINK"])
                    {
                        bathSink_row = 0;
                    }
                }
                if (!bathSinkNotAlreadyUsed)
                {
                    pap.PatternGeneratedSuccessfully = false;
                    pap.ReasonForFailure = ("A bathroom sink was not available");
                    continue;
                }
                // All checks passed, so each interval is now marked on the rows the searches left
                // selected.
                for (int r = pap.FacilityArrivalTime; r < pap.FacilityExitTime; r++)
                {
                    g[g_row][r] = 1;
                }
                if (pap.HasShower)
                {
                    for (int s = pap.ShowerStartTime; s < pap.ShowerStartTime + pap.ShowerDuration; s++)
                    {
                        shower[shower_row][s] = 1;
                    }
                }
                for (int s = pap.ToiletStartTime; s < pap.ToiletStartTime + pap.ToiletDuration; s++)
                {
                    appearance[appearance_row][s] = 1;
                }
                for (int s = pap.BathroomSinkStartTime; s < pap.BathroomSinkStartTime + pap.BathroomSinkDuration; s++)
                {
                    bathSink[bathSink_row][s] = 1;
                }
                // Records the use under the same row index as the grid. This is why
                // InitializeParametersThatDependOnFacilityInfo keys its lists 0..count-1.
                csbActivityParameterSet.FacilityUses[g_row].Add(new TimeDuration
                {
                    StartTime = pap.FacilityArrivalTime,
                    EndTime = pap.FacilityExitTime,
                    Duration = pap.FacilityExitTime - pap.FacilityArrivalTime
                });
                // Moves the pointer past the row just used, so the next visit's search starts on
                // another row and use spreads round-robin across slots.
                g_row++;
                g_row = g_row == parameters.FacilityMaxNumberOfPersons ? 0 : g_row;
                if (pap.HasShower)
                {
                    csbActivityParameterSet.ShowerApplianceUses[shower_row].Add(new TimeDuration
                    {
                        StartTime = pap.ShowerStartTime,
                        EndTime = pap.ShowerStartTime + pap.ShowerDuration,
                        Duration = pap.ShowerDuration,
                        SampledDuration = pap.SampledShowerDuration
                    });
                    shower_row++;
                    shower_row = shower_row == parameters.FacilityApplianceTypeCounts["FACILITYSHOWER"] ? 0 : shower_row;
                }
                csbActivityParameterSet.BathroomSinkApplianceUses[bathSink_row].Add(new TimeDuration
                {
                    StartTime = pap.BathroomSinkStartTime,
                    EndTime = pap.BathroomSinkStartTime + pap.BathroomSinkDuration,
                    Duration = pap.BathroomSinkDuration,
                    SampledDuration = pap.SampledBathroomSinkDuration
                });
                bathSink_row++;
                bathSink_row = bathSink_row == parameters.FacilityApplianceTypeCounts["FACILITYBATHSINK"] ? 0 : bathSink_row;
                csbActivityParameterSet.ToiletApplianceUses[appearance_row].Add(new TimeDuration
                {
                    StartTime = pap.ToiletStartTime,
                    EndTime = pap.ToiletStartTime + pap.ToiletDuration,
                    Duration = pap.ToiletDuration,
                    SampledDuration = pap.SampledToiletDuration
                });
                appearance_row++;
                appearance_row = appearance_row == parameters.FacilityApplianceTypeCounts["FACILITYTOILET"] ? 0 : appearance_row;
            }
        }
        /// <summary>
        /// Tests whether two half-open intervals [start, end) overlap. [10,20) and [20,30) do not
        /// conflict. [15,25) against [10,20) conflicts through the first test. [5,30) against
        /// [10,20) conflicts through the third test, which covers a proposed interval that encloses
        /// the existing one.
        /// </summary>
        public bool TestIfConflictInProposedTimes(int proposedStartTime, int proposedEndTime, int existingStartTime, int existingEndTime)
        {
            bool conflict = false;
            if (proposedStartTime >= existingStartTime && proposedStartTime < existingEndTime)
            {
                conflict = true;
            }
            else if (proposedEndTime > existingStartTime && proposedEndTime <= existingEndTime)
            {
                conflict = true;
            }
            else if (proposedStartTime <= existingStartTime && proposedEndTime >= existingEndTime)
            {
                conflict = true;
            }
            return (conflict);
        }
        /// <summary>
        /// Gives each person a total time in the building. Any person whose successful visits add
        /// up to more than that loses visits, latest first, until the total fits.
        /// </summary>
        public void AssignTimeInBuilding(ModelParameters parameters, CsbActivityParameterSet csbActivityParameterSet)
        {
            // Index 0 is unused, since person IDs start at 1.
            csbActivityParameterSet.PersonTimeStepsInBuilding = new int[parameters.NoOfPersons + 1];
            int ti;
            int[] totalTimeInFacility = new int[parameters.NoOfPersons + 1];
            bool[] timeInBuildingGreaterThanTotalVisitTime = new bool[parameters.NoOfPersons + 1];
            Dictionary<int, List<int>> manyPersonIDsToPoss_Numbers = new Dictionary<int, List<int>>();
            for (int j = 1; j <= parameters.NoOfPersons; j++)
            {
                manyPersonIDsToPoss_Numbers[j] = new List<int>();
                timeInBuildingGreaterThanTotalVisitTime[j] = false;
            }
            // Only visits still flagged successful are counted. The visit indexes are stored in
            // arrival order, which the pruning loop below walks backwards.
            for (int k = 0; k < csbActivityParameterSet.ArrivalTimes.Count(); k++)
            {
                CsbPersonActivityPattern pap = csbActivityParameterSet.PersonActivityPatterns[k];
                if (pap.PatternGeneratedSuccessfully)
                {
                    int personID = pap.PersonID;
                    manyPersonIDsToPoss_Numbers[personID].Add(k);
                    totalTimeInFacility[personID] += pap.FacilityExitTime - pap.FacilityArrivalTime;
                }
            }
            if (parameters.IsTimeInBuildingConstantValue)
            {
                // TimeInBuilding is in hours here. For example, 8 hours at 2 steps per minute
                // gives 8 × 60 × 2 = 960 steps.
                ti = (int)Math.Round(parameters.TimeInBuilding * 60 * parameters.TimeStepsPerMinute);
                for (int j = 1; j <= parameters.NoOfPersons; j++)
                {
                    csbActivityParameterSet.PersonTimeStepsInBuilding[j] = ti;
                    if (ti >= totalTimeInFacility[j])
                    {
                        timeInBuildingGreaterThanTotalVisitTime[j] = true;
                    }
                }
            }
            else
            {
                for (int j = 1; j <= parameters.NoOfPersons; j++)
                {
                    int numberOfAttempts = 0;
                    // Up to 10 draws for a sample at least as long as the person's visit total.
                    // After 10 misses the last, too-short draw is kept, and pruning below applies.
                    // The sampled value is scaled only by steps per minute, so it is in minutes.
                    while (numberOfAttempts < 10)
                    {
                        ti = (int)Math.Round(monteCarloCalculations.SampleCumulativeDensityFunctionValue(csbActivityParameterSet.MonteCarloDistributions["TimeInBuilding"])
                            * parameters.TimeStepsPerMinute);
                        csbActivityParameterSet.PersonTimeStepsInBuilding[j] = ti;
                        if (ti >= totalTimeInFacility[j])
                        {
                            timeInBuildingGreaterThanTotalVisitTime[j] = true;
                            break;
                        }
                        else
                        {
                            numberOfAttempts++;
                        }
                    }
                }
            }
            // Pruning runs only for persons whose time in building fell short of their visit
            // total.
            for (int p = 1; p <= parameters.NoOfPersons; p++)
            {
                if (!timeInBuildingGreaterThanTotalVisitTime[p])
                {
                    for (int k = (manyPersonIDsToPoss_Numbers[p].Count - 1); k >= 0; k--)
                    {
                        int arrivalID = manyPersonIDsToPoss_Numbers[p][k];
                        // Example: visits of 30 and 40 steps with 50 steps in the building. The
                        // total of 70 exceeds 50, so the 40-step visit fails, and the remaining 30
                        // fits, which stops the loop.
                        if (totalTimeInFacility[p] > csbActivityParameterSet.PersonTimeStepsInBuilding[p])
                        {
                            csbActivityParameterSet.PersonActivityPatterns[arrivalID].PatternGeneratedSuccessfully = false;
                            csbActivityParameterSet.PersonActivityPatterns[arrivalID].ReasonForFailure =
                                "Total facility visit time was greater than total time in building";
                            totalTimeInFacility[p] -= (csbActivityParameterSet.PersonActivityPatterns[arrivalID].FacilityExitTime -
                                csbActivityParameterSet.PersonActivityPatterns[arrivalID].FacilityArrivalTime);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }
        //data members
        private readonly MonteCarloCalculations monteCarloCalculations = new MonteCarloCalculations();
    }
}
