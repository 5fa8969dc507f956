/*
 * Runs the residential and communal models on a throwaway copy of the scenario database and checks
 * how their results respond to the water concentration, the override sets, the activity end times
 * and the Monte Carlo settings. Each test opens a WorkingDatabase and writes its settings through
 * the shared custom settings service. It then calls ResidentialRun.Run, or the CsbReportService
 * steps in order, and inspects the returned tables. The settings must be written before the run
 * that reads them, and a later write changes only the runs made after it.
 */
using Business.Services;
using BusinessObjects;
using Core;
using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The two model runs, called as ResReportData and CsbReportData call them: the comparison
    /// parameters first, then the run's own parameters, then the calculation.
    /// </summary>
    [Collection(WorkingDatabaseCollection.Name)]
    public class ModelRunTests
    {
        /// <summary>
        /// Runs the first two default RME override sets at 10 µg/L and the first set again at 20
        /// µg/L, then compares only the adult rows.
        /// </summary>
        [Fact]
        public void DefaultResidentialReportsGiveInhalationDosesThatRiseWithTheWaterConcentration()
        {
            using (new WorkingDatabase())
            {
                ResidentialRun.SetChloroformInWater(10);
                ResidentialRun.Run(GlobalSettings.DefaultReportRmeSettings[0], ReportType.ResDefault, true, out var fanOff);
                ResidentialRun.Run(GlobalSettings.DefaultReportRmeSettings[1], ReportType.ResDefault, true, out var fanOn);
                ResidentialRun.SetChloroformInWater(20);
                ResidentialRun.Run(GlobalSettings.DefaultReportRmeSettings[0], ReportType.ResDefault, true, out var doubled);

                var adult = fanOff.Single(x => x.AgeGroupName == Constants.AgeGroup7);
                // With this same override set the children's rows carry null doses (see
                // OnePersonHouseholdHasNoResultsForChildren), so only rows that have a dose are
                // checked.
                Assert.All(fanOff.Where(x => x.AvgInhalationDose != null), x => Assert.True(x.AvgInhalationDose > 0));
                // Only a strict rise is asserted, not that doubling the concentration doubles the
                // dose.
                Assert.True(doubled.Single(x => x.AgeGroupName == Constants.AgeGroup7).AvgInhalationDose > adult.AvgInhalationDose);
                // The exhaust fan of the override carries contaminated air out of the bathroom.
                Assert.True(fanOn.Single(x => x.AgeGroupName == Constants.AgeGroup7).AvgInhalationDose < adult.AvgInhalationDose);
            }
        }

        [Fact]
        public void CustomResidentialRunGivesInhalationDosesThatRiseWithTheWaterConcentration()
        {
            using (new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;
                settings.SetResCustomSettingsForTestFunctions(26);
                ResidentialRun.SetChloroformInWater(10);
                // A null override dictionary makes the run read the stored custom settings
                // directly, with isDefaultReport false.
                ResidentialRun.Run(null, ReportType.Resident, false, out var table);
                ResidentialRun.SetChloroformInWater(20);
                ResidentialRun.Run(null, ReportType.Resident, false, out var doubled);

                var doses = table.Where(x => x.AvgInhalationDose != null).ToList();
                Assert.NotEmpty(doses);
                Assert.All(doses, x => Assert.True(x.AvgInhalationDose > 0));
                // Single throws if an age group is missing from, or repeated in, the second table,
                // so both runs must produce the same set of age groups.
                Assert.All(doses, x => Assert.True(doubled.Single(y => y.AgeGroupName == x.AgeGroupName).AvgInhalationDose > x.AvgInhalationDose));
            }
        }

        [Fact]
        public void ActivityTimesThatNoSlotFitsAreRejected()
        {
            using (new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;
                settings.SetResCustomSettingsForTestFunctions(26);
                ResidentialRun.SetChloroformInWater(10);
                // The evening baths and their helpers must be over by 12:10 PM.
                settings.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Evening.Hours", "12", 0);
                settings.SetCustomSetting("ActivityPatterns.ActivityEndTimes.Evening.Minutes", "10", 0);

                // Assert.Throws passes only on exactly ArgumentException, not on a derived type,
                // and the table is discarded because no result is expected.
                var exception = Assert.Throws<ArgumentException>(() => ResidentialRun.Run(null, ReportType.Resident, false, out _));
                Assert.Contains("720", exception.Message);
            }
        }

        [Fact]
        public void CommunalDefaultScenarioRunsTheMonteCarloIntoCteAndRmeTables()
        {
            using (new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;
                settings.SetCustomSetting("CsbScenario.ScenarioId", 1);
                settings.SetCustomSetting("HouseholdScenarios.NumberOfPersons", 100);
                ResidentialRun.SetChloroformInWater(10);
                settings.SetCustomSetting("Contaminant.ConcentrationInMainBuildingInUgL", 0.0);
                settings.SetCustomSetting("CsbSimulation.NumberOfMonteCarloIterations", 20);

                var service = new CsbReportService();
                // Same order as CsbReportData: the default overrides and comparison parameters are
                // built first, then the run's own parameters, and the Monte Carlo runs on the
                // latter.
                service.AssignOverrideSettingsForDefaultParameters(settings, null, out var defaultOverrides);
                service.SetModelParameters(settings, defaultOverrides, out var defaultParameters, ReportType.Default, true);
                service.SetModelParameters(settings, null, out var parameters, ReportType.Default, false);
                service.RunMonteCarloSimulation(parameters, null);

                var arrivals = parameters.SimulationFacilityArrivalStatistics;
                // Each of the 20 iterations counts either with or without arrivals, so the two
                // counts sum to the configured iteration count.
                Assert.Equal(20, arrivals.nIterationsWithArrivals + arrivals.nIterationsWithoutArrivals);
                // Exactly four tables, CTE and RME for each of the two user groups. The sort makes
                // the check independent of insertion order.
                Assert.Equal(new[] { "CTE_PersonsWhoDontShower", "CTE_PersonsWhoShower", "RME_PersonsWhoDontShower", "RME_PersonsWhoShower" }, parameters.MonteCarloResultTables.Keys.OrderBy(x => x));
                foreach (var userGroup in parameters.FacilityUserGroups)
                {
                    // The keys are the prefix plus the user group name, e.g. "RME_" +
                    // "PersonsWhoShower".
                    var cte = parameters.MonteCarloResultTables["CTE_" + userGroup];
                    var rme = parameters.MonteCarloResultTables["RME_" + userGroup];
                    // The RME keys must be the age group descriptions in the same order as
                    // parameters.AgeGroups.
                    Assert.Equal(parameters.AgeGroups.Select(x => x.AgeGroupDescription), rme.Keys);
                    Assert.All(rme, x =>
                    {
                        // The RME results may equal the CTE results, for example when both are
                        // zero, but must never fall below them for the same age group.
                        Assert.True(x.Value.AvgInhalationConcentration >= cte[x.Key].AvgInhalationConcentration);
                        Assert.True(x.Value.AvgInhalationDose >= cte[x.Key].AvgInhalationDose);
                        Assert.True(x.Value.AvgDermalDose >= cte[x.Key].AvgDermalDose);
                    });
                }
                // The RME shower users must have a strictly positive inhalation dose, with 10 µg/L
                // in the water and 0 in the main building.
                Assert.All(parameters.MonteCarloResultTables["RME_PersonsWhoShower"].Values, x => Assert.True(x.AvgInhalationDose > 0));
            }
        }
    }
}
