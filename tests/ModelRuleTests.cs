/*
 * Each test either sets values through the shared settings service inside a WorkingDatabase and
 * builds ModelParameters with ResReportService or CsbReportService, or calls a generator or
 * calculator directly on hand-built inputs. In the first kind, a scenario is chosen and
 * ResidentialRun.SetChloroformInWater is called before SetModelParameters. The result then comes
 * back through its out argument and is compared field by field.
 */
using Business.Calculators;
using Business.Services;
using BusinessObjects;
using BusinessObjects.Model;
using Core;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the two model runs rest on: which inputs each report type reads, the time
    /// validation checks, the facility airflows, the communal activity patterns and the unit
    /// conversions of the results.
    /// </summary>
    [Collection(WorkingDatabaseCollection.Name)]
    public class ModelRuleTests
    {
        [Fact]
        public void ResidentialReportTypesReadTheirOwnInputs()
        {
            using (new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;
                // Scenario 21 is chosen, and the first shower compartment is set to 3.0 with the
                // fan on. Only the custom Resident report should pick these values up.
                settings.SetResCustomSettingsForTestFunctions(21);
                ResidentialRun.SetChloroformInWater(10);
                settings.SetCustomSetting("HouseInformation.CompartmentVolumes.Shower1", 3.0);
                settings.SetCustomSetting("ResScenario.IsFanOn", true);
                var service = new ResReportService();

                // The four builds differ only in overrides and report type. Resident gets no
                // overrides, ResDefault gets the first two default RME dictionaries (fan off, then
                // fan on), and ScenarioOptions gets a bare scenario id.
                service.SetModelParameters(settings, null, out var custom, ReportType.Resident);
                service.SetModelParameters(settings, new Dictionary<string, string>(GlobalSettings.DefaultReportRmeSettings[0]), out var defaultFanOff, ReportType.ResDefault);
                service.SetModelParameters(settings, new Dictionary<string, string>(GlobalSettings.DefaultReportRmeSettings[1]), out var defaultFanOn, ReportType.ResDefault);
                service.SetModelParameters(settings, new Dictionary<string, string> { { "ResScenario.ScenarioId", "21" } }, out var scenarioOptions, ReportType.ScenarioOptions);

                // The user's 3.0 arrives as 3000 in Vs1, a factor of 1000. The default and
                // scenario-option builds read 2000 instead, and ScenarioOptions keeps the fan off
                // whatever the user chose.
                Assert.Equal(3000, custom.Volumes["Vs1"]);
                Assert.True(custom.IsFanOn);
                Assert.False(custom.IsDefaultScenario);
                Assert.All(new[] { defaultFanOff, defaultFanOn, scenarioOptions }, x => Assert.Equal(2000, x.Volumes["Vs1"]));
                Assert.True(defaultFanOff.IsDefaultScenario);
                Assert.False(defaultFanOff.IsFanOn);
                Assert.True(defaultFanOn.IsFanOn);
                Assert.False(scenarioOptions.IsFanOn);
            }
        }

        [Fact]
        public void ExhaustFanFlowEnteredInLitresPerSecondReachesTheModelInLitresPerMinute()
        {
            using (new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;
                settings.SetResCustomSettingsForTestFunctions(21);
                ResidentialRun.SetChloroformInWater(10);
                // The third argument stores the 30 at index 0 of the setting.
                settings.SetCustomSetting("ApplicanceParameters.ExhaustFanParameters.ExhaustFanFlowRate", 30.0, 0);
                var service = new ResReportService();

                service.SetModelParameters(settings, null, out var custom, ReportType.Resident);
                service.SetModelParameters(settings, new Dictionary<string, string> { { "ResScenario.ScenarioId", "21" } }, out var stored, ReportType.ScenarioOptions);

                // 30 L/s times 60 gives 1800 L/min for the custom report. The scenario-option
                // value is written as a per-second rate times 60 in the same way.
                Assert.Equal(1800, custom.ApplianceParameters["EF1"]);
                Assert.Equal(24 * 60, stored.ApplianceParameters["EF1"]);
            }
        }

        [Fact]
        public void ScenarioShowersTakeTheFinalDurationOnlyForTheDaysLastShowerAndNoBatherHelpsThemself()
        {
            using (new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;
                ResidentialRun.SetChloroformInWater(10);
                // Scenario 24: person 1 showers in the morning and person 2, the last, in the evening.
                new ResReportService().SetModelParameters(settings, new Dictionary<string, string> { { "ResScenario.ScenarioId", "24" } }, out var parameters, ReportType.ScenarioOptions);

                // Person 1's morning shower keeps 15 minutes, while person 2's evening shower, the
                // day's last, takes 35.
                Assert.Equal(15, parameters.ActivityDuration[0][1]);
                Assert.Equal(35, parameters.ActivityDuration[1][2]);
            }

            var activities = new ActivityListParameters();
            var scenario = new ResScenario { NoOfPersons = 4, NumberOfMorningShowers = 1, ShowerBathTiming = RESPolicyConstants.MORNING_SHOWERS_EVENING_BATHS_WITH_HELPERS };
            // The generator also runs without a database, on a hand-built four-person scenario
            // with evening baths and helpers.
            new ActivityListGenerator().AssignActivityDataFromScenario(activities, scenario, 1, RESPolicyConstants.SHOWER1);

            // For persons 2 to 4, the helper recorded under index 1 is never the bather.
            Assert.All(Enumerable.Range(2, 3), x => Assert.NotEqual(x, activities.PersonHelpingWithBath[1][x]));
        }

        [Fact]
        public void RepeatedAndMissingWasherStartTimesLeaveNoEmptySlotAmongTheUses()
        {
            using (new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;
                settings.SetResCustomSettingsForTestFunctions(21);
                ResidentialRun.SetChloroformInWater(10);
                // The clothes washer runs at 7 PM, again at 7 PM and at 9:30 PM; the dishwasher at
                // 9 PM and, after an empty entry, at 10 PM.
                foreach (var (name, index, hours, minutes) in new[] { ("ClothesWasher", 1, "7", "00"), ("ClothesWasher", 2, "9", "30"), ("Dishwasher", 2, "10", "00") })
                {
                    // Indexes 1 and 2 of each schedule are set here. Index 0 stays as
                    // SetResCustomSettingsForTestFunctions left it.
                    settings.SetCustomSetting($"ApplicanceParameters.{name}Schedule.Hours", hours, index);
                    settings.SetCustomSetting($"ApplicanceParameters.{name}Schedule.Minutes", minutes, index);
                    // Am set to False makes these PM times, so 7:00 becomes minute 1140 and 9:30
                    // becomes 1290.
                    settings.SetCustomSetting($"ApplicanceParameters.{name}Schedule.Am", "False", index);
                }

                new ResReportService().SetModelParameters(settings, null, out var parameters, ReportType.Resident);

                // The repeated 7 PM and the empty dishwasher entry leave no gap, and Take with the
                // use count reads only the filled slots. That gives 1140 and 1290 for the washer,
                // and 21 × 60 = 1260 and 22 × 60 = 1320 for the dishwasher.
                Assert.Equal(new[] { 1140, 1290 }, parameters.ClothesWasherStartTimes.Take(parameters.NumberOfClothesWasherUses));
                Assert.Equal(new[] { 1260, 1320 }, parameters.DishwasherStartTimes.Take(parameters.NumberOfDishwasherUses));
            }
        }

        [Fact]
        public void CommunalReportTypesReadTheirOwnInputs()
        {
            using (new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;
                settings.SetCsbCustomSettingsForTestFunctions(1, 100, "67-66-3");
                settings.SetCustomSetting("Contaminant.ConcentrationInWaterInUgL", 10.0);
                settings.SetCustomSetting("Contaminant.ConcentrationInAirInUgL", 0.0);
                settings.SetCustomSetting("Contaminant.ConcentrationInMainBuildingInUgL", 0.0);
                // The total exhaust of 5000 is a value only user-driven report types should read,
                // so each build shows which inputs it takes.
                settings.SetCustomSetting("ApplicanceParameters.ExhaustFanParameters.CommunalBathroomTotalExhaustRate", 5000.0);
                var service = new CsbReportService();

                // CsbDefault takes the stored airflow, so Qbo is not 5000. Report and Airflows
                // both use the user's 5000, but only Report builds usage patterns.
                service.SetModelParameters(settings, null, out var stored, ReportType.CsbDefault, false);
                service.SetModelParameters(settings, null, out var custom, ReportType.Report, false);
                service.SetModelParameters(settings, null, out var airflows, ReportType.Airflows, false);

                Assert.True(stored.IsDefaultScenario);
                Assert.NotEqual(5000, stored.AirflowsFacilityOpen["Qbo"]);
                Assert.Equal(5000, custom.AirflowsFacilityOpen["Qbo"]);
                Assert.NotNull(custom.UsagePatterns);
                // The airflow diagram shows the user's facility and needs no simulation.
                Assert.Equal(5000, airflows.AirflowsFacilityOpen["Qbo"]);
                Assert.Null(airflows.UsagePatterns);
                // The two report type names are asserted to carry the same value.
                Assert.Equal(ReportType.ChemicalAddition, ReportType.Airflows);
            }
        }

        [Theory]
        [InlineData(0, null, null, false)]
        [InlineData(1, null, null, false)]
        [InlineData(1, "12", "10", true)]
        [InlineData(1, "12", "00", true)]
        [InlineData(0, "12", "10", false)]
        public void ActivityEndTimesAreCheckedForTheirHalfOfTheDay(int dayDivision, string eveningHours, string eveningMinutes, bool expectedError)
        {
            using (new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;
                settings.SetResCustomSettingsForTestFunctions(26);
                if (eveningHours != null)
                {
                    settings.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Evening.Hours", eveningHours, 0);
                    settings.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Evening.Minutes", eveningMinutes, 0);
                }

                Assert.Equal(expectedError, new TimeValidationChecks().DoTimeSettingsCauseErrors(settings, new ResScenarioService(), dayDivision, Constants.ActivityStartEndTimeValidationTest));
            }
        }

        [Fact]
        public void TimesAreAnErrorUntilAScenarioIsChosenAndAwayPersonsAreFoundHome()
        {
            using (new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;
                var checks = new TimeValidationChecks();
                // With no scenario chosen, the check reports an error.
                Assert.True(checks.DoTimeSettingsCauseErrors(settings, new ResScenarioService(), 0, Constants.ActivityStartEndTimeValidationTest));

                settings.SetResCustomSettingsForTestFunctions(26);
                // After scenario 26 is chosen, the away-from-home evening check passes with the
                // default away time.
                Assert.False(checks.DoTimeSettingsCauseErrors(settings, new ResScenarioService(), 1, "AwayFromHomeEveningValidationTest"));
                // Away until 10 PM, after the evening baths have begun.
                settings.SetCustomSetting("ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Hours", "10");
                settings.SetCustomSetting("ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Minutes", "00");
                Assert.True(checks.DoTimeSettingsCauseErrors(settings, new ResScenarioService(), 1, "AwayFromHomeEveningValidationTest"));
            }
        }

        [Theory]
        [InlineData(15, "FACILITYTOILET", 1)]
        [InlineData(16, "FACILITYTOILET", 2)]
        [InlineData(150, "FACILITYTOILET", 6)]
        [InlineData(191, "FACILITYTOILET", 8)]
        [InlineData(40, "FACILITYBATHSINK", 1)]
        [InlineData(81, "FACILITYBATHSINK", 3)]
        [InlineData(25, "FACILITYSHOWER", 3)]
        public void FixturesAreCountedFromThePersons(int persons, string applianceType, int expected)
        {
            // The cases sit on both sides of count changes, for example 15 persons give one toilet
            // and 16 give two.
            Assert.Equal(expected, new CsbFacilityDataGenerator().GetApplianceCount(persons, applianceType));
        }

        [Fact]
        public void FacilityAirflowsBalanceInEachCompartmentWhenFlowsReverse()
        {
            var parameters = new ModelParameters
            {
                CsbScenario = new CsbScenario { HasCommunalShower = true },
                Volumes = new Dictionary<string, double> { { "Vcs", 1000 }, { "Vcb", 2000 } },
                ResidenceTimes = new Dictionary<string, double> { { "Rcs_o", 10 }, { "Rcs_c", 20 }, { "Rcb_o", 10 }, { "Rcb_c", 20 } },
                // The exhausts exceed the shower's and the bathroom's own turnover while open.
                ApplianceParameters = new Dictionary<string, double> { { "OASR", 100 }, { "CBTER", 300 }, { "CSTER", 150 } }
            };

            // Runs on hand-built parameters without opening a database.
            new CsbFacilityDataGenerator().CalculateFacilityAirflowParameters(parameters);

            // Qsb and Qbm come out negative, at -50 and -200, and Qbo is 0 in the closed state.
            Assert.Equal(-50, parameters.AirflowsFacilityOpen["Qsb"]);
            Assert.Equal(-200, parameters.AirflowsFacilityOpen["Qbm"]);
            Assert.Equal(0, parameters.AirflowsFacilityClosed["Qbo"]);
            // In both states, SumQs_out equals SumQbs_in, and SumQb_out equals the sum of the
            // three named inflows.
            Assert.All(new[] { parameters.AirflowsFacilityOpen, parameters.AirflowsFacilityClosed }, airflows =>
            {
                Assert.Equal(airflows["SumQs_out"], airflows["SumQbs_in"]);
                Assert.Equal(airflows["SumQb_out"], airflows["SumQsb_in"] + airflows["SumQmb_in"] + airflows["SumQob_in"]);
            });
        }

        [Fact]
        public void ActivityPatternsKeepAcceptedVisitsApartAndWithinTheFacility()
        {
            using (new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;
                settings.SetCustomSetting("CsbScenario.ScenarioId", 1);
                settings.SetCustomSetting("HouseholdScenarios.NumberOfPersons", 100);
                ResidentialRun.SetChloroformInWater(10);
                settings.SetCustomSetting("Contaminant.ConcentrationInMainBuildingInUgL", 0.0);
                new CsbReportService().SetModelParameters(settings, null, out var parameters, ReportType.Default, false);

                var pattern = new CsbActivityPatternGenerator().CreateCsbActivityPattern(parameters);

                Assert.NotEmpty(pattern.ArrivalTimes);
                // Arrival times come out sorted and lie between the facility's open and closed
                // time steps.
                Assert.Equal(pattern.ArrivalTimes.OrderBy(x => x), pattern.ArrivalTimes);
                Assert.All(pattern.ArrivalTimes, x => Assert.InRange(x, parameters.FacilityOpenTimeStep, parameters.FacilityClosedTimeStep));
                // Every person comes once before anyone comes twice.
                Assert.Equal(Enumerable.Range(1, 100), pattern.PersonActivityPatterns.Take(100).Select(x => x.PersonID));

                var accepted = pattern.PersonActivityPatterns.Where(x => x.PatternGeneratedSuccessfully).ToList();
                Assert.NotEmpty(accepted);
                // Showers go only to the first ceiling(100 × PercentOfPeopleTakingShowers)
                // persons; a fraction of 0.25, for example, allows persons 1 to 25.
                Assert.All(pattern.PersonActivityPatterns.Where(x => x.HasShower), x => Assert.True(x.PersonID <= System.Math.Ceiling(100 * parameters.PercentOfPeopleTakingShowers)));
                Assert.All(accepted, x =>
                {
                    // Each accepted visit runs toilet then sink back to back and ends with the
                    // sink, so the exit time equals sink start plus sink duration.
                    Assert.Equal(x.FacilityExitTime, x.BathroomSinkStartTime + x.BathroomSinkDuration);
                    Assert.Equal(x.BathroomSinkStartTime, x.ToiletStartTime + x.ToiletDuration);
                });
                foreach (var visits in accepted.GroupBy(x => x.PersonID))
                {
                    // A person's accepted visits, added together, fit inside their time in the
                    // building.
                    Assert.True(visits.Sum(x => x.FacilityExitTime - x.FacilityArrivalTime) <= pattern.PersonTimeStepsInBuilding[visits.Key]);
                }
                // At no time step are more accepted visitors inside than
                // FacilityMaxNumberOfPersons. A visit counts from its arrival step up to, but not
                // including, its exit step.
                for (var t = 0; t < parameters.NumberOfTimeSteps; t++)
                {
                    Assert.True(accepted.Count(x => x.FacilityArrivalTime <= t && t < x.FacilityExitTime) <= parameters.FacilityMaxNumberOfPersons);
                }
            }
        }

        /// <summary>
        /// 10–20 against 20–30 only touch, so there is no conflict, while 10–21 overlaps by one
        /// step. A proposal that contains the existing visit, 10–40, also conflicts.
        /// </summary>
        [Theory]
        [InlineData(10, 20, 20, 30, false)]
        [InlineData(10, 21, 20, 30, true)]
        [InlineData(25, 40, 20, 30, true)]
        [InlineData(10, 40, 20, 30, true)]
        [InlineData(30, 40, 20, 30, false)]
        public void VisitsConflictWhenTheirHalfOpenIntervalsOverlap(int proposedStart, int proposedEnd, int existingStart, int existingEnd, bool expected)
        {
            Assert.Equal(expected, new CsbActivityPatternGenerator().TestIfConflictInProposedTimes(proposedStart, proposedEnd, existingStart, existingEnd));
        }

        [Theory]
        [InlineData(0, 0.05, 200)]
        [InlineData(0.95, 1, 400)]
        public void PercentileDrawsBeyondTheTableTakeTheValueAtItsNearestEnd(double minimum, double maximum, double expected)
        {
            var calculations = new MonteCarloCalculations();
            // The table holds values only from the 10th to the 90th percentile. Draws kept to
            // 0–0.05 or 0.95–1 fall outside it, and the expected result is the value at the nearer
            // end, 200 or 400.
            var parameters = new MonteCarloParameters
            {
                DistributionName = "UniformDistribution",
                DistributionParameters = new Dictionary<string, double> { { "Minimum", minimum }, { "Maximum", maximum } },
                CumulativeDensityFunctionPercentiles = new SortedList<double, double> { { 10, 200 }, { 50, 300 }, { 90, 400 } }
            };
            calculations.GenerateUnivariateContinuousDistribution(parameters);

            Assert.Equal(expected, calculations.SampleCumulativeDensityFunctionValue(parameters));
        }

        [Fact]
        public void ResultUnitsConvertBackAndForth()
        {
            var calculations = new MonteCarloCalculations();

            // 10 ppb of chloroform in air is about 48.8 µg/m³.
            Assert.Equal(10, UnitConversions.ConvertUGM3ToPpb(UnitConversions.ConvertPpbToMicrogramPerLiter(10, 119.38) * 1000, 119.38), 10);
            // Noon, 720 minutes, comes back as 12, 00 and False. With that flag false, 09:30 is 21
            // × 60 + 30 = 1290; with it true, 12:30 is 30, since 12 AM is hour 0.
            Assert.Equal(new[] { "12", "00", "False" }, CalculationHelpers.ConvertMinutesToTimeString(720));
            Assert.Equal(1290, CalculationHelpers.ConvertTimeStringToMinutes("09", "30", false));
            Assert.Equal(30, CalculationHelpers.ConvertTimeStringToMinutes("12", "30", true));
            // The lognormal duration parameters keep the arithmetic mean: exp(mu + sigma^2 / 2).
            var mu = calculations.ReparameterizeArithmeticMeanToNaturalLogarithmOfTheGeometricMeanForLognormalDistribution(8, 4);
            var sigma = calculations.ReparameterizeArithmeticStDevToNaturalLogarithmOfTheGeometricStDevForLognormalDistribution(8, 4);
            Assert.Equal(8, System.Math.Exp(mu + sigma * sigma / 2), 10);
        }
    }
}
