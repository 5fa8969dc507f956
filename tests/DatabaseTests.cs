/*
 * Exercises the scenario database end to end. Each test opens a WorkingDatabase in a using block,
 * works through ServiceManager.Instance.SharedCustomSettingsService or the lookup, chemical,
 * scenario and report services, and checks what the seeded file holds or what a save and reopen
 * brings back. Settings written through the shared service are flushed before the file is copied
 * or read by a second service. A saved scenario is a copy of
 * GlobalSettings.TemporaryDatabaseFilename. Files made in the temporary directory are deleted in
 * finally blocks, so a failing assertion leaves none behind.
 */
using Business.Calculators;
using Business.Services;
using BusinessObjects;
using BusinessObjects.Model;
using Core;
using Core.Utilities;
using Data;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another. These tests need that because each
    /// one opens a WorkingDatabase and reads the process-wide ServiceManager.Instance and
    /// GlobalSettings.
    /// </summary>
    [Collection(WorkingDatabaseCollection.Name)]
    public class DatabaseTests
    {
        [Fact]
        public void NewScenarioIsOpenedThroughTheSharedSettingsService()
        {
            // Opening with no filename starts a new scenario. The shared settings service must
            // point at that same file and report the seeded Version and the residential pathway.
            using (var database = new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;

                Assert.Equal(database.Filename, settings.DatabaseFilename);
                Assert.Equal("4.0.0", settings.GetCustomSetting<string>("Version"));
                Assert.True(settings.IsPathwayResidential);
            }
        }

        [Fact]
        public void FlushedSettingsComeBackWhenTheFileIsSavedAndOpenedAgain()
        {
            string savedFilename;
            // The notes span two lines, so the round trip also shows that a line break inside a
            // stored value is kept.
            var notes = "First line" + Environment.NewLine + "Second line";

            using (new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;
                // The Version value differs from the 4.0.0 a new file starts with, so reading back
                // the seeded value instead would fail the check.
                settings.SetCustomSetting("Version", "4.1.0");
                settings.SetCustomSetting("Site.Name", "Lakeview");
                settings.SetCustomSetting("Notes", notes);
                // An int is stored here and later read back with GetCustomSetting<int>, checking
                // that the typed value survives the file.
                settings.SetCustomSetting("HouseholdScenarios.NumberOfPersons", 4);
                // Flushing is what puts the four values into the working database file, and the
                // copy below is taken after it.
                settings.FlushSettingsToDatabase();

                // Passing true asks for a full path, as the filename test further down shows, so
                // the result can be copied to directly.
                savedFilename = Files.GetUniqueFilenameInPath(Files.GetTemporaryDirectory(), "Saved", Constants.DatabaseExtension, true);
                // Saving is done as a copy of the temporary working file, taken while the
                // WorkingDatabase is still open, before the using block disposes it.
                File.Copy(GlobalSettings.TemporaryDatabaseFilename, savedFilename);
            }

            try
            {
                // Reopening the copy makes the shared settings service read from it, so the
                // asserts below see only what was flushed.
                using (new WorkingDatabase(savedFilename))
                {
                    var settings = ServiceManager.Instance.SharedCustomSettingsService;

                    Assert.Equal("4.1.0", settings.GetCustomSetting<string>("Version"));
                    Assert.Equal("Lakeview", settings.GetCustomSetting<string>("Site.Name"));
                    Assert.Equal(notes, settings.GetCustomSetting<string>("Notes"));
                    Assert.Equal(4, settings.GetCustomSetting<int>("HouseholdScenarios.NumberOfPersons"));
                }
            }
            finally
            {
                // Runs even when an assertion fails, so no saved copy is left in the temporary
                // directory.
                File.Delete(savedFilename);
            }
        }

        [Fact]
        public void SettingsChangedWhileTheTimerFlushRunsAreAllWritten()
        {
            using (new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;
                var isDone = false;
                // An exception on the second thread would not fail the test by itself, so the
                // first one is kept and asserted on after Join.
                Exception flushException = null;
                // The timer's flush runs on a pool thread while the user goes on editing.
                var timerFlush = new System.Threading.Thread(() =>
                {
                    try
                    {
                        // The loop keeps flushing for as long as the main thread is still editing,
                        // so flushes overlap the SetCustomSetting calls.
                        while (!isDone)
                        {
                            settings.FlushSettingsToDatabase();
                        }
                    }
                    catch (Exception e)
                    {
                        flushException = e;
                    }
                });
                timerFlush.Start();
                for (var i = 0; i < 300; i++)
                {
                    // Writes value i at index i of Notes. The stored rows are counted below by the
                    // prefix "Notes[", expecting one row per index, 300 in all.
                    settings.SetCustomSetting("Notes", i, i);
                    // Every fiftieth edit (i = 0, 50, …, 250) also flushes from the editing
                    // thread, so two flushes can run at the same time.
                    if (i % 50 == 0)
                    {
                        settings.FlushSettingsToDatabase();
                    }
                }
                // Stops the loop. Join then waits for the flush in progress to end before the last
                // flush.
                isDone = true;
                timerFlush.Join();
                // This final flush writes any edits made after the last concurrent flush, so all
                // 300 must be stored afterwards.
                settings.FlushSettingsToDatabase();

                Assert.Null(flushException);
                // The count is taken through a second CustomSettingsService built with false, not
                // through the shared one that made the edits.
                var stored = new CustomSettingsService(false).GetAllReadOnly().Where(x => x.Name.StartsWith("Notes[")).Count();
                Assert.Equal(300, stored);
            }
        }

        [Fact]
        public void UniqueFilenamesStepPastTakenNames()
        {
            // A fresh subdirectory keeps the expected names free of files left by other runs.
            var directory = Files.GetTemporarySubdirectory();
            try
            {
                // With the last argument false, only the file name comes back, not a path. Nothing
                // is taken yet, so no suffix is added.
                Assert.Equal("Site.showermodel", Files.GetUniqueFilenameInPath(directory, "Site", "showermodel", false));

                var taken = Path.Combine(directory, "Site.showermodel");
                // An empty file is enough to take the name.
                File.WriteAllText(taken, "");

                // The taken name gets " (1)" before the extension, and with true the whole path is
                // returned.
                Assert.Equal(Path.Combine(directory, "Site (1).showermodel"), Files.GetUniqueFilenameInPath(directory, "Site", "showermodel", true));
                // Starting from the taken file's path gives the same next free path.
                Assert.Equal(Path.Combine(directory, "Site (1).showermodel"), Files.GetUniqueFilePathUsingExistingFilePath(taken));
            }
            finally
            {
                // Deletes the subdirectory and the file inside it even when an assertion fails.
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void LookupsHoldTheStatesAndTheUnitsTheConversionsHandle()
        {
            using (new WorkingDatabase())
            {
                var lookupService = new LookupService();

                // The STATES lookups end with LlId 83, whose code is Other.
                var states = lookupService.LoadLookups("STATES").ToList();
                Assert.Equal(83, states.Last().LlId);
                Assert.Equal("Other", lookupService.Get(83).LlCode);

                // Both unit lists are checked in their stored order. The air units are stored with
                // a plain m3, which differs from the text used for display.
                var waterUnits = lookupService.LoadLookups("UNITS_WATER_CONC").Select(x => x.LlCode).ToList();
                Assert.Equal(new[] { "ng/L", "µg/L", "mg/L", "ppt", "ppb", "ppm" }, waterUnits);

                var airUnits = lookupService.LoadLookups("UNITS_AIR_CONC").Select(x => x.LlCode).ToList();
                Assert.Equal(new[] { "ng/m3", "µg/m3", "mg/m3", "ppt", "ppb", "ppm" }, airUnits);
                // Lookup 75 is the µg/m3 air unit, and its display text uses the superscript ³.
                var defaultAirUnit = lookupService.Get(75).LlCode;
                Assert.Equal("µg/m³", UnitConversions.ConvertDatabaseUnitsToDisplayUnits(defaultAirUnit));
                // 1000 µg/m³ spread over the 1000 litres of a cubic metre is 1 µg/L, checked to
                // nine decimal places.
                Assert.Equal(1, UnitConversions.GetConcentrationInMicrogramPerLiter(defaultAirUnit, 1000, true, 119.38), 9);
            }
        }

        [Fact]
        public void EachChemicalIsListedWithItsSynonymsAndHasDataForBothRoutes()
        {
            using (new WorkingDatabase())
            {
                var chemicalService = new ChemicalService(false);
                var chemicals = chemicalService.LoadChemicals();

                // Exactly three CAS numbers are seeded. Distinct is needed because each one
                // appears on several rows.
                Assert.Equal(new[] { "67-66-3", "71-43-2", "79-01-6" }, chemicals.Select(x => x.CASNumber).Distinct().OrderBy(x => x));
                foreach (var casNumber in new[] { "67-66-3", "71-43-2", "79-01-6" })
                {
                    // For each chemical there must be one main row with an empty synonym, two
                    // synonym rows whose CombinedName starts with the synonym, and the same
                    // ChemicalName on every row.
                    var rows = chemicals.Where(x => x.CASNumber == casNumber).ToList();
                    Assert.Single(rows, x => !x.IsSynonym && x.Synonym == "");
                    Assert.Equal(2, rows.Count(x => x.IsSynonym && x.CombinedName.StartsWith(x.Synonym)));
                    Assert.All(rows, x => Assert.Equal(rows[0].ChemicalName, x.ChemicalName));

                    // Each seeded chemical has inhalation parameters, dermal coefficients and a
                    // molecular weight.
                    Assert.True(chemicalService.CheckChemicalInhalationParameters(casNumber));
                    Assert.True(chemicalService.CheckChemicalDermalCoefficients(casNumber));
                    Assert.NotNull(chemicalService.GetChemicalByCasNumber(casNumber).MolecularWeight);
                }

                // A CAS number that is not in the table gives false from both checks and null from
                // the lookup, rather than an exception.
                Assert.False(chemicalService.CheckChemicalInhalationParameters("50-00-0"));
                Assert.False(chemicalService.CheckChemicalDermalCoefficients("50-00-0"));
                Assert.Null(chemicalService.GetChemicalByCasNumber("50-00-0"));
            }
        }

        [Fact]
        public void ResetAllDeletesAddedChemicalsAndClearsOverrides()
        {
            using (new WorkingDatabase())
            {
                var chemicalService = new ChemicalService(false);
                var benzene = chemicalService.GetChemicalByCasNumber("71-43-2");
                // CustomMolecularWeight overrides the listed value: after saving, LoadChemicals
                // shows 80 as benzene's MolecularWeight.
                benzene.CustomMolecularWeight = 80;
                chemicalService.Update(benzene);
                chemicalService.Insert(new Chemical { ChemicalName = "Own solvent", CASNumber = "999-99-9", MolecularWeight = 100, ChemicalType = "Organic", IsCustom = true });
                // SaveChanges writes both the update and the insert, and the listing below reads
                // them back.
                chemicalService.SaveChanges();

                var listed = chemicalService.LoadChemicals();
                Assert.Equal(80, listed.First(x => x.CASNumber == "71-43-2").MolecularWeight);
                Assert.Contains(listed, x => x.CASNumber == "999-99-9" && x.IsCustom);

                chemicalService.ResetAll();

                // A new service reads the table after ResetAll. Benzene is back at its listed
                // 78.11, and the chemical added as custom is gone.
                var reset = new ChemicalService(false).LoadChemicals();
                Assert.Equal(78.11, reset.First(x => x.CASNumber == "71-43-2").MolecularWeight);
                Assert.DoesNotContain(reset, x => x.CASNumber == "999-99-9");
            }
        }

        [Fact]
        public void EveryHouseholdSizeOffersCteScenariosWithRmeTwinsAndEveryTimingIsSeeded()
        {
            using (new WorkingDatabase())
            {
                var scenarios = new ResScenarioService().GetAll().ToList();

                // Household sizes 1 to 8 each need at least one CTE scenario other than REF. Each
                // such scenario needs an RME scenario with the same code and person count.
                for (var persons = 1; persons <= 8; persons++)
                {
                    var offered = scenarios.Where(x => x.NoOfPersons == persons && x.ScenarioType == "CTE" && x.ScenarioCode != "REF").ToList();
                    Assert.NotEmpty(offered);
                    Assert.All(offered, cte => Assert.Contains(scenarios, rme => rme.ScenarioType == "RME" && rme.ScenarioCode == cte.ScenarioCode && rme.NoOfPersons == persons));
                }

                var timings = new[]
                {
                    RESPolicyConstants.MORNING_SHOWERS, RESPolicyConstants.MORNING_AND_EVENING_SHOWERS,
                    RESPolicyConstants.MORNING_SHOWERS_EVENING_BATHS_NO_HELPERS, RESPolicyConstants.MORNING_SHOWERS_EVENING_BATHS_WITH_HELPERS,
                    RESPolicyConstants.MULTIPLE_DAILY_SHOWERS, RESPolicyConstants.EVENING_BATHS
                };
                // The seeded scenarios use exactly these six timings and only one or two
                // bathrooms. OrderBy on both sides makes the comparison ignore order.
                Assert.Equal(timings.OrderBy(x => x), scenarios.Select(x => x.ShowerBathTiming).Distinct().OrderBy(x => x));
                Assert.Equal(new[] { 1, 2 }, scenarios.Select(x => x.NumberOfBathrooms).Distinct().OrderBy(x => x));
            }
        }

        [Fact]
        public void DefaultReportsNameRmeThenCteScenariosWithTheFanOffAndOn()
        {
            using (new WorkingDatabase())
            {
                var scenarioService = new ResScenarioService();

                // Each default list holds four override dictionaries keyed by setting name, with
                // string values that are parsed here.
                Assert.Equal(4, GlobalSettings.DefaultReportRmeSettings.Count());
                Assert.Equal(4, GlobalSettings.DefaultReportCteSettings.Count());
                foreach (var (settings, scenarioType) in new[] { (GlobalSettings.DefaultReportRmeSettings, "RME"), (GlobalSettings.DefaultReportCteSettings, "CTE") })
                {
                    // Every scenario id in the RME list resolves to an RME scenario, and every id
                    // in the CTE list to a CTE scenario.
                    Assert.All(settings, x => Assert.Equal(scenarioType, scenarioService.Get(int.Parse(x["ResScenario.ScenarioId"])).ScenarioType));
                    // Fan states alternate off, on, off, on. So entry 0 of a list is fan off and
                    // entry 1 fan on, which ModelRuleTests relies on.
                    Assert.Equal(new[] { false, true, false, true }, settings.Select(x => bool.Parse(x["ResScenario.IsFanOn"])));
                }
            }
        }

        [Fact]
        public void EveryHouseholdScenarioBuildsItsActivityPatterns()
        {
            using (new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;
                var reportService = new ResReportService();

                Assert.All(new ResScenarioService().GetAll().ToList(), scenario =>
                {
                    // Only the scenario id and ScenarioParametersOnly are overridden, so each run
                    // takes everything else from the shared settings.
                    var overrideSettings = new Dictionary<string, string>
                    {
                        { "ResScenario.ScenarioId", scenario.ScenarioId.ToString() },
                        { "ResScenario.ScenarioParametersOnly", "true" }
                    };

                    reportService.SetModelParameters(settings, overrideSettings, out var parameters, ReportType.Default);

                    // Every scenario must give one activity list per person and eight age groups.
                    Assert.Equal(scenario.NoOfPersons, parameters.ActivityListsForAllPeople.Count);
                    Assert.Equal(8, parameters.AgeGroups.Count);
                    // Persons are numbered from 1. HasActivity is indexed first by 0 or 1 and then
                    // by person, and each person needs an activity under at least one of the two.
                    for (var person = 1; person <= scenario.NoOfPersons; person++)
                    {
                        Assert.True(parameters.ActivityListParameters.HasActivity[0][person] || parameters.ActivityListParameters.HasActivity[1][person]);
                    }
                });
            }
        }

        [Fact]
        public void EveryCommunalScenarioFindsItsFacilityExposureFactorsAndAgeGroups()
        {
            using (new WorkingDatabase())
            {
                var settings = ServiceManager.Instance.SharedCustomSettingsService;
                var scenarios = new CsbScenarioService().GetAll().ToList();

                // Scenario 9 is an office without a communal shower, and no daycare scenario has a
                // communal shower either.
                var office = new CsbScenarioService().Get(9);
                Assert.Equal("Office", office.BuildingType);
                Assert.False(office.HasCommunalShower);
                Assert.DoesNotContain(scenarios, x => x.BuildingType == "Daycare" && x.HasCommunalShower);

                Assert.NotNull(new CsbApplianceDetailService().GetApplianceDetail());
                Assert.NotNull(new CsbActivityDurationService().GetActivityDuration());

                var reportService = new CsbReportService();
                Assert.All(scenarios, scenario =>
                {
                    // Every building type used by a scenario needs facility details with a
                    // positive open-bathroom air exchange rate. It also needs exposure factors
                    // whose percentiles include both 0 and 100, so the table reaches both ends.
                    Assert.True(new CsbFacilityDetailService().GetCsbFacilityDetailByBuildingType(scenario.BuildingType).AirExchangeRateBathroomOpen > 0);
                    var percentiles = new CsbExposureFactorService().GetCsbExposureFactorsByBuildingType(scenario.BuildingType).Select(x => x.Percentile).ToList();
                    Assert.Contains(0.0, percentiles);
                    Assert.Contains(100.0, percentiles);

                    // Twenty persons and a water-only concentration of 5 µg/L for CAS 79-01-6 are
                    // fed in as overrides for each scenario.
                    var overrideSettings = new Dictionary<string, string>
                    {
                        { "CsbScenario.ScenarioId", scenario.ScenarioId.ToString() },
                        { "HouseholdScenarios.NumberOfPersons", "20" },
                        { "Contaminant.CasNumber", "79-01-6" },
                        { "Contaminant.ConcentrationInWaterInUgL", "5" },
                        { "Contaminant.ConcentrationInAirInUgL", "0" },
                        { "Contaminant.ConcentrationInMainBuildingInUgL", "0" }
                    };

                    reportService.SetModelParameters(settings, overrideSettings, out var parameters, ReportType.Default, false);

                    Assert.Equal("Inhalation and Dermal", parameters.ExposureRoutesAvailable);
                    Assert.NotEmpty(parameters.AgeGroups);
                    // A communal shower adds a second facility user group.
                    Assert.Equal(scenario.HasCommunalShower ? 2 : 1, parameters.FacilityUserGroups.Length);
                });
            }
        }

        [Fact]
        public void TablesOfAnOlderFileAreReadUnderTheirNewNamesAfterTheUpgradeRenamesThem()
        {
            // The template is copied to a temporary path, so the renames below leave the template
            // itself unchanged.
            var olderFilename = Files.GetTemporaryDatabasePath();
            File.Copy(Files.GetDatabaseTemplatePath(), olderFilename);
            try
            {
                using (var connection = new SQLiteConnection(DatabaseSettings.DatabaseConnectionString(olderFilename)))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    // Three Res-prefixed tables are renamed through a plain SQLite connection to
                    // older names, the state the upgrade step has to handle.
                    command.CommandText = "ALTER TABLE ResApplianceDetails RENAME TO ApplianceDetails; ALTER TABLE ResHouseDetails RENAME TO HouseDetails; ALTER TABLE ResScenarios RENAME TO Scenarios;";
                    command.ExecuteNonQuery();
                }

                using (new WorkingDatabase(olderFilename))
                {
                    // Before the tables are renamed back, reading scenarios throws, since no table
                    // carries the ResScenarios name.
                    Assert.ThrowsAny<Exception>(() => new ExportService().GetResScenarios());
                    // The connections left by the failed read are closed before the schema is
                    // changed with raw SQL.
                    EntityDbHelpers.CloseDatabaseConnections();

                    // These three renames give the tables back the names the services query.
                    EntityDbHelpers.RunCustomSql("ALTER TABLE `ApplianceDetails` RENAME TO `ResApplianceDetails`;");
                    EntityDbHelpers.RunCustomSql("ALTER TABLE `HouseDetails` RENAME TO `ResHouseDetails`;");
                    EntityDbHelpers.RunCustomSql("ALTER TABLE `Scenarios` RENAME TO `ResScenarios`;");

                    // A new ExportService then reads 22 scenarios, one CTE and one RME appliance
                    // row, and a house volume of 492. Scenario 6 also reads back with four
                    // persons.
                    var exportService = new ExportService();
                    Assert.Equal(22, exportService.GetResScenarios().Count);
                    Assert.Equal(new[] { "CTE", "RME" }, exportService.GetApplianceDetails().Select(x => x.ScenarioType));
                    Assert.Equal(492, exportService.GetHouseDetail().VolumeHouse);
                    Assert.Equal(4, new ResScenarioService().Get(6).NoOfPersons);
                }
            }
            finally
            {
                // Deletes the altered copy even when an assertion fails.
                File.Delete(olderFilename);
            }
        }
    }
}
