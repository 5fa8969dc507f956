/*
 * Checks that the residential report tables, the scenario-parameters form and the PHAST export
 * agree with the values the library computes and stores. The table tests run the model through
 * ResidentialRun and check the results against each other. Checking the time-weighted average, the
 * ppb conversion and the dose sums ties the exposure table, the results table and ModelParameters
 * together. The scenario and export tests compare the parameters and the serialised JSON with rows
 * read back through ExportService from the same working copy.
 */
using Business.Calculators;
using Business.Services;
using BusinessObjects;
using BusinessObjects.ExportToPhast;
using Core;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the residential report, its scenario-parameters form and the PHAST export show, as the
    /// library parts compute it: the results and exposure tables of a run, the parameters of a
    /// scenario without a chemical, and the stored rows the export writes out.
    /// </summary>
    [Collection(WorkingDatabaseCollection.Name)]
    public class ReportTests
    {
        [Fact]
        public void ResidentialReportTablesAgreeWithTheDailyExposure()
        {
            using (new WorkingDatabase())
            {
                // The family of four of the default report, run as ResReportData runs it.
                ResidentialRun.SetChloroformInWater(10);
                // The third default override set, with the same call order that ModelRunTests
                // uses.
                var parameters = ResidentialRun.Run(GlobalSettings.DefaultReportRmeSettings[2], ReportType.ResDefault, true, out var table);
                var calculations = parameters.Calculations;

                // The exposure table's four locations cover the whole day, and their time-weighted
                // average is the daily exposure concentration of its last row.
                var locations = new[]
                {
                    (calculations.TotalShowerTubBathExposureTime, calculations.AvgShowerTubBathExposureConc),
                    (calculations.TotalBathroomStayAfterShowerTubBathExposureTime, calculations.AvgBathroomStayAfterShowerTubBathExposureConc),
                    (calculations.TotalMainHouseBathroomExposureTime, calculations.AvgMainHouseBathroomExposureConc),
                    (calculations.TotalOutExposureTime, calculations.AvgOutExposureConc)
                };
                // The four location times must add up to 1440, the minutes in a day, to six
                // decimal places.
                Assert.Equal(1440, locations.Sum(x => x.Item1), 6);
                // Time-weighted average: Σ(time × concentration) / 1440. For example, 10 minutes
                // at 100 and 1430 minutes at 0 give 1000 / 1440 ≈ 0.694.
                Assert.Equal(parameters.TargetPersonAvgDailyExposureConcentration, locations.Sum(x => x.Item1 * x.Item2) / 1440, 6);

                // The results table: the target person's rows, with the ppb column converted from
                // the µg/m³ one and the total dose the sum of the two routes.
                var adult = table.Single(x => x.AgeGroupName == Constants.AgeGroup7);
                // The adult row is the target person, so its concentration must equal the daily
                // exposure concentration.
                Assert.Equal(parameters.TargetPersonAvgDailyExposureConcentration, adult.AvgInhalationConcentration.Value, 6);
                Assert.All(table.Where(x => x.AvgInhalationDose != null), x =>
                {
                    // The ppb column must equal the µg/m³ column converted with the chemical's
                    // molecular weight.
                    Assert.Equal(UnitConversions.ConvertUGM3ToPpb(x.AvgInhalationConcentration.Value, parameters.MolecularWeight), x.AvgInhalationConcentrationPpb.Value, 6);
                    // Compared to ten decimal places, so the total must be the plain sum with no
                    // separate rounding.
                    Assert.Equal(x.AvgInhalationDose.Value + x.AvgDermalDose.Value, x.AvgInhalationDermalPlusDose.Value, 10);
                });
            }
        }

        [Fact]
        public void OnePersonHouseholdHasNoResultsForChildren()
        {
            using (new WorkingDatabase())
            {
                ResidentialRun.SetChloroformInWater(10);
                ResidentialRun.Run(GlobalSettings.DefaultReportRmeSettings[0], ReportType.ResDefault, true, out var table);

                // Single throws if the row is absent, so the table keeps a row for each age group
                // even when the household has no such member, and its values are null rather than
                // zero.
                var child = table.Single(x => x.AgeGroupName == Constants.AgeGroup2);
                Assert.Null(child.AvgInhalationConcentration);
                Assert.Null(child.AvgInhalationDose);
                Assert.Null(child.AvgDermalDose);
                Assert.True(table.Single(x => x.AgeGroupName == Constants.AgeGroup7).AvgInhalationDose > 0);
            }
        }

        [Fact]
        public void ScenarioParametersAreTheStoredHouseAndAppliancesWithoutAChemical()
        {
            using (new WorkingDatabase())
            {
                // The overrides of the household tab's scenario-parameters report.
                var overrideSettings = new Dictionary<string, string>
                {
                    { "ResScenario.ScenarioId", "27" },
                    { "ResScenario.DoOtherScenariosExist", "false" },
                    { "ResScenario.ScenarioParametersOnly", "true" },
                };
                var service = new ResReportService();
                // The trailing false is isDefaultReport. Only the comparison parameters are built,
                // because the form needs no run.
                service.AssignOverrideSettingsForDefaultParameters(ServiceManager.Instance.SharedCustomSettingsService, overrideSettings, out var defaultOverrides, false);
                service.SetModelParameters(ServiceManager.Instance.SharedCustomSettingsService, defaultOverrides, out var parameters, ReportType.Default);

                var exportService = new ExportService();
                var house = exportService.GetHouseDetail();
                var scenario = exportService.GetResScenario(27);
                var appliances = exportService.GetApplianceDetails().First(x => x.ScenarioType == scenario.ScenarioType);

                Assert.True(parameters.ScenarioParametersOnly);
                // No exposure routes are set when only the scenario parameters are requested.
                Assert.Null(parameters.ExposureRoutesAvailable);
                Assert.Equal(scenario.NoOfPersons, parameters.NoOfPersons);
                Assert.Equal(2, parameters.NumberOfBathrooms);
                // The report shows volumes in m³ and residence times as air exchange rates.
                Assert.Equal(house.VolumeShower, parameters.Volumes["Vs2"] / 1000, 10);
                // Vb1 is the bathroom volume less the shower volume; for example, a bathroom of 10
                // and a shower of 2 give 8000.
                Assert.Equal(house.VolumeBathroom - house.VolumeShower, parameters.Volumes["Vb1"] / 1000, 10);
                // Rh is 60 divided by the air exchange rate; for example, a rate of 0.5 gives Rh =
                // 120, and 60 / 120 returns 0.5.
                Assert.Equal(house.AirExchangeRateHouse, 60 / parameters.ResidenceTimes["Rh"], 10);
                // First takes the first appliance row whose type matches the scenario's type.
                Assert.Equal(appliances.FlowRateShower, parameters.ApplianceParameters["WFRs2"], 10);
                // Only the first NumberOfClothesWasherUses entries count: a single use starting at
                // 19 × 60 = 1140.
                Assert.Equal(new[] { 19 * 60 }, parameters.ClothesWasherStartTimes.Take(parameters.NumberOfClothesWasherUses));
            }
        }

        [Fact]
        public void PhastExportCarriesTheStoredRowsOfTheReportedChemicalAndScenarios()
        {
            using (new WorkingDatabase())
            {
                var exportService = new ExportService();
                var export = new Export
                {
                    AgeGroups = exportService.GetAgeGroups().Where(x => x.AgeGroupId <= 8).ToList(),
                    Chemical = exportService.GetChemical(ResidentialRun.Chloroform),
                    ChemicalSynonyms = exportService.GetChemicalSynonyms(ResidentialRun.Chloroform),
                    HenrysLawConstant = exportService.GetHenrysLawConstant(ResidentialRun.Chloroform),
                    HouseDetail = exportService.GetHouseDetail(),
                    ResScenarios = new List<BusinessObjects.Model.ResScenario> { exportService.GetResScenario(21), exportService.GetResScenario(26) }
                };

                // Lookups for an unknown scenario id or CAS number return null instead of
                // throwing.
                Assert.Null(exportService.GetResScenario(999));
                Assert.Null(exportService.GetChemical("0-00-0"));

                // The export is serialised and parsed back so that the fields can be checked by
                // their JSON names.
                var json = JObject.Parse(export.ToJson());
                Assert.Equal(ResidentialRun.Chloroform, (string)json["Chemical"]["CASNumber"]);
                // The scenarios must appear in the order in which they were added.
                Assert.Equal(new[] { 21, 26 }, json["ResScenarios"].Select(x => (int)x["ScenarioId"]));
                Assert.Equal(Enumerable.Range(1, 8), json["AgeGroups"].Select(x => (int)x["AgeGroupId"]).OrderBy(x => x));
                Assert.NotEmpty(json["ChemicalSynonyms"]);
                Assert.True((double)json["HenrysLawConstant"]["HLC"] > 0);
                // Exact double equality: the house volume must survive the JSON round trip
                // unchanged.
                Assert.Equal(export.HouseDetail.VolumeHouse, (double)json["HouseDetail"]["VolumeHouse"]);
            }
        }
    }
}
