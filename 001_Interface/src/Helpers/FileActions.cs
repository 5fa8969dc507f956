/*
 * Manages the scenario database files behind the tool and writes the JSON export file for the
 * separate assessment system. All work happens on a temporary copy whose path is kept in
 * GlobalSettings.TemporaryDatabaseFilename, while GlobalSettings.SavedDatabaseFilename names the
 * user's own file: new and opened scenarios are copied into the temporary path, and saving copies
 * the temporary file back out through CopyDatabase. Opening checks the stored Version setting and,
 * for files older than version 4, rebuilds the temporary database from the template and carries
 * the custom chemical rows and settings across. The two export methods combine
 * GlobalSettings.CurrentReports with tables read through ExportService, pass numbers through
 * ToPhastExportValue and write a single JSON file. Settings held by the shared custom settings
 * service are flushed to the database before any save or export, so the file written carries them.
 */
using Business.Services;
using BusinessObjects.ExportToPhast;
using BusinessObjects.Model;
using Core;
using Core.Utilities;
using Data;
using Interface.Helpers.Report;
using ModalDialog.Types;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using static System.Environment;
using static Core.ObjectExtensions;
using static Core.StringExtensions;
using static Core.DoubleExtensions;
using System.Collections;
using MessageBox = System.Windows.MessageBox;

namespace Interface.Helpers
{
    /// <summary>
    /// Stateless static helpers; every method works through the shared GlobalSettings filenames and
    /// reports, and through the singleton ServiceManager, so calling them out of order changes
    /// which database file they touch.
    /// </summary>
    class FileActions
    {
        /// <summary>
        /// Starts a blank scenario by copying the template database to a fresh temporary path;
        /// SavedDatabaseFilename is left untouched, so a first save still prompts with the default
        /// name.
        /// </summary>
        public static void NewDatabase()
        {
            try
            {
                // The path is stored before the copy, so if the copy throws,
                // TemporaryDatabaseFilename still points at a file that may not exist and only the
                // error box is shown.
                GlobalSettings.TemporaryDatabaseFilename = Files.GetTemporaryDatabasePath();
                CopyDatabase(Files.GetDatabaseTemplatePath(), GlobalSettings.TemporaryDatabaseFilename);
            }
            catch (Exception)
            {
                MessageBox.Show("Please try again.", "Unable to Create New Scenario", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Copies a database file over any file already at the destination and makes the result
        /// writable. Used for new scenarios, opening, saving and upgrading, so every working or
        /// saved copy passes through here.
        /// </summary>
        public static void CopyDatabase(string sourceFilename, string destinationFilename)
        {
            // File.Copy with its overwrite flag replaces a file already at the destination; this
            // is what lets a save replace the user's earlier file, which stays in place when the
            // source cannot be read.

            // File.Copy keeps the source's attributes, so a read-only template or saved file would
            // give a read-only working copy that the database code could not update.
            File.Copy(sourceFilename, destinationFilename, true);

            // Check if the file has the ReadOnly flag by using GetAttributes.
            FileAttributes attributes = File.GetAttributes(destinationFilename);

            if (attributes.HasFlag(FileAttributes.ReadOnly))
            {
                // Remove ReadOnly flag by using SetAttributes.

                // Combine the new file attributes using the bitwise complement operator (~) to indicate NOT.
                attributes &= ~FileAttributes.ReadOnly;

                // Set the new attributes to the selected file.
                File.SetAttributes(destinationFilename, attributes);
            }
        }

        /// <summary>
        /// Saves the temporary working database to the user's file, optionally asking for the name
        /// first. Returns true only when the copy succeeded; cancelling the dialog or any failure
        /// returns false, and a failure also shows an error box.
        /// </summary>
        public static bool SaveDatabase(bool shouldPromptUser)
        {
            var result = false;

            // With no prompt the current SavedDatabaseFilename is used as it is;
            // OpenAndUpgradeDatabaseIfNeeded relies on this to write the upgraded file silently.
            if (shouldPromptUser)
            {
                string defaultFolder;
                string defaultFilename;

                // A scenario never saved before gets a default location in the user's Documents
                // folder; otherwise the dialog reopens on the folder and name last used.
                if (string.IsNullOrEmpty(GlobalSettings.SavedDatabaseFilename))
                {
                    defaultFolder = GetFolderPath(SpecialFolder.Personal);
                    // Asks Files for a name built from "ShowerModel" that is not yet taken in that
                    // folder, so the suggested default does not overwrite an earlier scenario.
                    defaultFilename = Files.GetUniqueFilenameInPath(defaultFolder, "ShowerModel", "showermodel", false);
                }
                else
                {
                    defaultFolder = Path.GetDirectoryName(GlobalSettings.SavedDatabaseFilename);
                    defaultFilename = Path.GetFileName(GlobalSettings.SavedDatabaseFilename);
                }

                var dialog = new SaveFileDialog
                {
                    Title = "Choose a Scenario File to Save",
                    Filter = "SHOWER Model Scenario (*.showermodel)| *.showermodel",
                    DefaultExt = "showermodel",
                    FileName = defaultFilename,
                    InitialDirectory = defaultFolder
                };

                // The chosen name is stored before the copy runs, so it stays set even if the copy
                // below fails.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    GlobalSettings.SavedDatabaseFilename = dialog.FileName;
                    result = true;
                }
            }
            else
            {
                // No prompt means the caller already settled the destination name.
                result = true;
            }

            if (result)
            {
                try
                {
                    // The application version is stamped into the settings and flushed to the
                    // working database before the copy, so the saved file records the version that
                    // wrote it; OpenAndUpgradeDatabaseIfNeeded compares against this value later.
                    var customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
                    customSettingsService.SetCustomSetting("Version", ApplicationVersion.RawVersion);
                    ServiceManager.Instance.SharedCustomSettingsService.FlushSettingsToDatabase();

                    // If SavedDatabaseFilename is still null here, as when saving without a prompt
                    // before any name was chosen, the copy throws and the error box below is
                    // shown.
                    CopyDatabase(GlobalSettings.TemporaryDatabaseFilename, GlobalSettings.SavedDatabaseFilename);

                    return true;
                }
                catch (Exception)
                {
                    MessageBox.Show("Please try again.", "Unable to Save Scenario", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // Reached after a cancelled dialog or after a failed save.
            return false;
        }

        #region Export

        /// <summary>
        /// Builds a suggested export filename from the site and chemical names, each passed through
        /// Truncate(10), joined by underscores with "D" for a default report or "C" otherwise, e.g.
        /// site "Lakeview" and chemical "Benzene" in a default report give "Lakeview_D_Benzene".
        /// </summary>
        public static string GetRecommendedResExportFileName(ResReportData reportData, bool isDefaultReport)
        {
            return
            $"{reportData.SiteName.Truncate(10)}_{(isDefaultReport ? "D" : "C")}_{reportData.ChemicalName.Truncate(10)}";
        }

        /// <summary>
        /// Same pattern as the report-type name above, but the middle letter marks the scenario
        /// kind: "S" for a shower scenario, "B" otherwise.
        /// </summary>
        public static string GetRecommendedCsbExportFileName(CsbReportData reportData, bool isShowerScenario)
        {
            return
                $"{reportData.SiteName.Truncate(10)}_{(isShowerScenario ? "S" : "B")}_{reportData.ChemicalName.Truncate(10)}";
        }

        /// <summary>
        /// Shows a save dialog for the export file and returns the full chosen path, or null when
        /// the user cancels, so callers must check for null before exporting.
        /// </summary>
        public static string GetExportDatabaseToPhastPath(string filename)
        {
            string defaultFolder;

            // Starts in the folder of the saved scenario when there is one, otherwise in the
            // user's Documents folder.
            if (string.IsNullOrEmpty(GlobalSettings.SavedDatabaseFilename))
            {
                defaultFolder = GetFolderPath(SpecialFolder.Personal);
            }
            else
            {
                defaultFolder = Path.GetDirectoryName(GlobalSettings.SavedDatabaseFilename);
            }

            // The extension is added here so the suggested name matches the dialog's filter; the
            // caller passes a bare name such as one from GetRecommendedResExportFileName.
            filename += ".showermodelphastexport";

            var dialog = new SaveFileDialog
            {
                Title = "Choose a PHAST Export File to Save",
                Filter = "SHOWER Model PHAST Export (*.showermodelphastexport)| *.showermodelphastexport",
                DefaultExt = "showermodelphastexport",
                FileName = filename,
                InitialDirectory = defaultFolder
            };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                return dialog.FileName;
            }

            return null;
        }

        /// <summary>
        /// Immutable outcome of an export. On failure both export methods return
        /// ExportedSuccessfully false with WasChemicalInPHAST true, so a caller that warns only
        /// when the chemical is missing from that list shows no such warning for a failed export.
        /// </summary>
        public readonly struct ExportDatabaseToPhastResult
        {
            public ExportDatabaseToPhastResult(bool exportedSuccessfully, bool wasChemicalInPHAST)
            {
                ExportedSuccessfully = exportedSuccessfully;
                WasChemicalInPHAST = wasChemicalInPHAST;
            }

            public bool ExportedSuccessfully { get; }
            public bool WasChemicalInPHAST { get; }
        }

        /// <summary>
        /// Writes the JSON export for household scenarios. Each entry of
        /// GlobalSettings.CurrentReports becomes one report with its results and exposure rows,
        /// while chemical, appliance, house and settings data are read once, using the chemical of
        /// the first report. Any exception, including a report that is not ResReportData or an
        /// empty report list, is caught and returned as a failed result, and then no file is
        /// written because the write is the last step.
        /// </summary>
        public static FileActions.ExportDatabaseToPhastResult ExportResDatabaseToPhast(string filename)
        {
            try
            {
                // Settings are flushed first so the database the ExportService reads holds the
                // current values, including the Version just set, when GetCustomSettings runs
                // below.
                var customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
                customSettingsService.SetCustomSetting("Version", ApplicationVersion.RawVersion);
                ServiceManager.Instance.SharedCustomSettingsService.FlushSettingsToDatabase();

                var exportService = new ExportService();

                // The Export object gathers everything and is serialised once at the end with
                // ToJson.
                var export = new Export
                {
                    Reports = new List<BusinessObjects.ExportToPhast.Report>()
                };

                // Report order in the export follows the order of GlobalSettings.CurrentReports.
                for (var i = 0; i < GlobalSettings.CurrentReports.Length; i++)
                {

                    // The direct cast means every current report must be a household report; a
                    // mixed list throws and the whole export fails.
                    var reportData = (ResReportData)GlobalSettings.CurrentReports[i];

                    var mainActivities = string.Empty;

                    // Going through list of main activities to update main activities text based on changes to the list of main activities
                    foreach (var activity in reportData.Parameters.ActivityListsForAllPeople[reportData.Parameters.TargetPersonID])
                    {
                        // Builds a newline-separated summary of the target person's shower, bath
                        // and bath-helping activities only; every other activity type leaves
                        // mainActivity empty and is skipped.
                        var mainActivity = string.Empty;

                        // Matching is exact and case-sensitive on the stored activity type text.
                        switch (activity.ActivityType)
                        {
                            case "Shower":
                            case "BathInTub":
                            case "PersonHelpingBather":
                                mainActivity = activity.ActivityType.FormatConstantNames();
                                break;
                        }

                        // A newline is placed only between entries, so the summary has no leading
                        // or trailing line break.
                        if (!string.IsNullOrEmpty(mainActivity))
                        {
                            if (!string.IsNullOrEmpty(mainActivities))
                            {
                                mainActivities += Environment.NewLine;
                            }

                            // StartTime is added as minutes after midnight and formatted with a
                            // one-letter AM/PM marker, then ".m." is appended and the text
                            // lowercased; a start of 450 minutes gives "7:30 a.m." under a culture
                            // whose designators are AM and PM.
                            mainActivities +=
                                $"{mainActivity} in {activity.CompartmentType.FormatConstantNames()} at {$"{DateTime.Today.AddMinutes(activity.StartTime):h:mm t}.m.".ToLower()}";
                        }
                    }

                    // Only age groups with id 8 or lower are exported for household scenarios; the
                    // list is fetched again on every pass, and the export keeps the one from the
                    // last report.
                    export.AgeGroups = exportService.GetAgeGroups().Where(x => x.AgeGroupId <= 8).ToList();

                    // The standard age group values are converted in place on the objects that
                    // will be serialised.
                    foreach (var ageGroup in export.AgeGroups)
                    {
                        // to convert to PHAST export value
                        ageGroup.TotalBodySurfaceArea = ageGroup.TotalBodySurfaceArea.ToPhastExportValue();
                        ageGroup.BodyWeight = ageGroup.BodyWeight.ToPhastExportValue();
                        ageGroup.DailyBreathingRate = ageGroup.DailyBreathingRate.ToPhastExportValue();
                        ageGroup.ShowerBathroomBreathingRate = ageGroup.ShowerBathroomBreathingRate.ToPhastExportValue();
                        ageGroup.HandSurfaceArea = ageGroup.HandSurfaceArea.ToPhastExportValue();
                    }

                    // A default report is recognised by ReportType.ResDefault; every other
                    // household report type is exported as not default.
                    var singleReport = new BusinessObjects.ExportToPhast.Report
                    {
                        Index = reportData.Index,
                        ScenarioId = reportData.ResScenario.ScenarioId,
                        IsDefaultReport = reportData.ReportType == ReportType.ResDefault,
                        ExposureRoutesAvailable = reportData.Parameters.ExposureRoutesAvailable,
                        TargetPersonNumber = reportData.Parameters.TargetPersonID,
                        UserSelectionForTargetPerson = reportData.Parameters.UserSelectionForTargetPerson,
                        MostHighlyExposedPersonNumber = reportData.Parameters.MostHighlyExposedPersonID,
                        MainActivities = mainActivities,
                        TargetPersonMainActivitiesText = reportData.Parameters.TargetPersonMainActivitiesText,
                        Results = new List<Results>(),
                        Exposure = new List<Exposure>()
                    };

                    // Each preliminary result row becomes one Results entry; the display fields
                    // use GetValueOrDefault, so a missing dose is shown as the formatted value of
                    // 0 while the raw field stays null.
                    foreach (var resultTablePreliminary in reportData.ResultTablePreliminary)
                    {
                        singleReport.Results.Add(new Results
                        {
                            AgeGroupName = resultTablePreliminary.AgeGroupName,
                            AvgInhalationConcentration = resultTablePreliminary.AvgInhalationConcentration.ToPhastExportValue(),
                            AvgInhalationConcentrationPpb = resultTablePreliminary.AvgInhalationConcentrationPpb.ToPhastExportValue(),
                            AvgInhalationDose = resultTablePreliminary.AvgInhalationDose.ToPhastExportValue(),
                            AvgInhalationDoseDisplayInMgKgPerDay = resultTablePreliminary.AvgInhalationDose.GetValueOrDefault().ToPhastExportValue().DisplayFormattedNumber(),
                            AvgDermalDose = resultTablePreliminary.AvgDermalDose.ToPhastExportValue(),
                            AvgDermalDoseDisplayInMgKgPerDay = resultTablePreliminary.AvgDermalDose.GetValueOrDefault().ToPhastExportValue().DisplayFormattedNumber(),
                            AvgInhalationDermalPlusDose = resultTablePreliminary.AvgInhalationDermalPlusDose.ToPhastExportValue(),
                            TotalBodySurfaceArea = resultTablePreliminary.TotalBodySurfaceArea.ToPhastExportValue(),
                            BodyWeight = resultTablePreliminary.BodyWeight.ToPhastExportValue(),
                            DailyBreathingRate = resultTablePreliminary.DailyBreathingRate.ToPhastExportValue(),
                            ShowerBathroomBreathingRate = resultTablePreliminary.ShowerBathroomBreathingRate.ToPhastExportValue(),
                            HandSurfaceArea = resultTablePreliminary.HandSurfaceArea.ToPhastExportValue()
                        });
                    }

                    // ExposureTime is cast to int, so a fractional exposure time is cut toward
                    // zero, e.g. 12.9 becomes 12.
                    foreach (var resultTableExposure in reportData.ResultTableExposure)
                    {
                        singleReport.Exposure.Add(new Exposure
                        {
                            LocationName = resultTableExposure.LocationName,
                            ExposureTime = (int)resultTableExposure.ExposureTime,
                            AvgExposure = resultTableExposure.AvgExposure.ToPhastExportValue(),
                            AvgExposureDisplay = resultTableExposure.AvgExposure.ToPhastExportValue().DisplayFormattedNumber(),
                            AvgExposurePpb = resultTableExposure.AvgExposurePpb.ToPhastExportValue(),
                            AvgExposurePpbDisplay = resultTableExposure.AvgExposurePpb.ToPhastExportValue().DisplayFormattedNumber(),
                            Percent = resultTableExposure.Percent,
                            PercentDisplay = resultTableExposure.Percent.DisplayFormattedNumber()
                        });
                    }

                    // A one-person household excludes age groups 1 to 6 and gets an explanatory
                    // message; for larger households the exclusion depends on whether the target
                    // person helps a bather.
                    if (reportData.Parameters.NoOfPersons == 1)
                    {
                        // Only ids actually present in export.AgeGroups are listed, so a group
                        // missing from the database is never named.
                        singleReport.AgeGroupIdsToExclude = new List<int>();

                        foreach (var ageGroup in export.AgeGroups)
                        {
                            if (ageGroup.AgeGroupId >= 1 && ageGroup.AgeGroupId <= 6)
                            {
                                singleReport.AgeGroupIdsToExclude.Add(ageGroup.AgeGroupId);
                            }
                        }

                        singleReport.AgeGroupsToExcludeMessage = "This scenario is a one-person household scenario. Because children do not typically live alone, results are not available for NORLABEX's standard child exposure groups.";
                    }
                    else
                    {
                        // Looks for the first bath-helping activity of the target person; with
                        // none found, AgeGroupIdsToExclude and its message keep whatever the
                        // report was created with.
                        foreach (var activity in reportData.Parameters.ActivityListsForAllPeople[reportData.Parameters.TargetPersonID])
                        {
                            if (activity.ActivityType != "PersonHelpingBather")
                            {
                                continue;
                            }

                            // A helper excludes the narrower range, age group ids 1 to 4.
                            singleReport.AgeGroupIdsToExclude = new List<int>();

                            foreach (var ageGroup in export.AgeGroups)
                            {
                                if (ageGroup.AgeGroupId >= 1 && ageGroup.AgeGroupId <= 4)
                                {
                                    singleReport.AgeGroupIdsToExclude.Add(ageGroup.AgeGroupId);
                                }
                            }

                            singleReport.AgeGroupsToExcludeMessage = "The target person in this scenario is a person helping with a tub bath. Because young children do not typically help with baths, results are not available for NORLABEX's standard child exposure groups for children < 11 years old.";
                            // One matching activity is enough; further helping activities would
                            // only rebuild the same list.
                            break;
                        }
                    }

                    export.Reports.Add(singleReport);
                }

                // All the chemical and property data below comes from the first report; the export
                // assumes every report shares that chemical.
                var firstResult = (ResReportData)GlobalSettings.CurrentReports[0];

                // Appliance rows are converted in place field by field; a field added to
                // ApplianceDetail is exported unconverted unless it is added to this list too.
                export.ApplianceDetails = exportService.GetApplianceDetails();

                foreach (var applianceDetail in export.ApplianceDetails)
                {
                    applianceDetail.FlowRateShower = applianceDetail.FlowRateShower.ToPhastExportValue();
                    applianceDetail.FlowRateBathsink = applianceDetail.FlowRateBathsink.ToPhastExportValue();
                    applianceDetail.FlowRateKitchsink = applianceDetail.FlowRateKitchsink.ToPhastExportValue();
                    applianceDetail.VolClothwash = applianceDetail.VolClothwash.ToPhastExportValue();
                    applianceDetail.VolDishwash = applianceDetail.VolDishwash.ToPhastExportValue();
                    applianceDetail.VolBathtub = applianceDetail.VolBathtub.ToPhastExportValue();
                    applianceDetail.VolToiletFlush = applianceDetail.VolToiletFlush.ToPhastExportValue();
                    applianceDetail.VolUtilitySink = applianceDetail.VolUtilitySink.ToPhastExportValue();
                    applianceDetail.DurationBathsink = applianceDetail.DurationBathsink.ToPhastExportValue();
                    applianceDetail.DurationKitchsink = applianceDetail.DurationKitchsink.ToPhastExportValue();
                    applianceDetail.DurationClothwash = applianceDetail.DurationClothwash.ToPhastExportValue();
                    applianceDetail.DurationDishwash = applianceDetail.DurationDishwash.ToPhastExportValue();
                    applianceDetail.FanExhaustRate = applianceDetail.FanExhaustRate.ToPhastExportValue();
                }

                // GetChemical's result is used without a null check, so a CAS number with no
                // chemical row throws here and the export fails.
                export.Chemical = exportService.GetChemical(firstResult.ChemicalCasNumber);
                export.Chemical.MolecularWeight = export.Chemical.MolecularWeight.ToPhastExportValue();
                export.Chemical.CustomMolecularWeight = export.Chemical.CustomMolecularWeight.ToPhastExportValue();

                // Synonyms are exported as returned, with no unit conversion.
                export.ChemicalSynonyms = exportService.GetChemicalSynonyms(firstResult.ChemicalCasNumber);
                // Settings are exported as a nested tree rather than a flat list, built by
                // splitting each setting name into path parts below.
                export.CustomSettings = new Dictionary<string, dynamic>();

                // Each setting starts from the root of the tree, and customSettingsPointer walks
                // one level down per name part.
                foreach (var customSetting in exportService.GetCustomSettings())
                {
                    var customSettingsPointer = (IDictionary<string, dynamic>)export.CustomSettings;
                    // Array indexes become ordinary path parts:
                    // "HouseholdScenarios.ExposureGroup[1].Name" turns into
                    // "HouseholdScenarios.ExposureGroup.1.Name" and splits into four keys, so the
                    // index ends up as a dictionary key "1".
                    var customSettingNameParts = Regex.Replace(customSetting.Name, @"\[(\d+)\]", ".$1").Split('.');

                    for (var i = 0; i < customSettingNameParts.Count(); i++)
                    {
                        // The last part holds the setting's value; every earlier part holds a
                        // child dictionary.
                        var isLastNamePart = i == customSettingNameParts.Count() - 1;
                        var currentNamePart = customSettingNameParts[i];

                        // Existing keys are reused, so settings sharing a prefix share one branch;
                        // when two settings have exactly the same name, the first value stays and
                        // later ones are ignored.
                        if (!customSettingsPointer.ContainsKey(currentNamePart))
                        {
                            customSettingsPointer.Add(currentNamePart, !isLastNamePart ? new Dictionary<string, dynamic>() : customSetting.Value);
                        }

                        if (!isLastNamePart)
                        {
                            // The assignment goes through dynamic, so if an earlier setting stored
                            // a plain value under a name that a later setting uses as a prefix,
                            // the conversion to a dictionary throws at run time and the export
                            // reports failure.
                            customSettingsPointer = customSettingsPointer[currentNamePart];
                        }
                    }
                }

                // A chemical with no dermal row still exports an empty DermalCoefficient object,
                // so the JSON always carries the section.
                export.DermalCoefficient = exportService.GetDermalCoefficient(firstResult.ChemicalCasNumber) ?? new DermalCoefficient();
                // to convert to PHAST export value
                export.DermalCoefficient.FA = export.DermalCoefficient?.FA.ToPhastExportValue();
                export.DermalCoefficient.CustomFA = export.DermalCoefficient?.CustomFA.ToPhastExportValue();
                export.DermalCoefficient.ABSGI = export.DermalCoefficient?.ABSGI.ToPhastExportValue();
                export.DermalCoefficient.CustomABSGI = export.DermalCoefficient?.CustomABSGI.ToPhastExportValue();
                export.DermalCoefficient.Kp = export.DermalCoefficient?.Kp.ToPhastExportValue();
                export.DermalCoefficient.CustomKp = export.DermalCoefficient?.CustomKp.ToPhastExportValue();

                // Missing fractional release values are exported as 0 after
                // RoundToSignificantDigits(4) and conversion.
                export.FractionalRelease = exportService.GetFractionalRelease(firstResult.ChemicalCasNumber) ?? new FractionalRelease();
                // to convert to PHAST export value
                export.FractionalRelease.FrShower = (export.FractionalRelease?.FrShower ?? 0).RoundToSignificantDigits(4).ToPhastExportValue();
                // Each release fraction follows the same path: default 0 when null,
                // RoundToSignificantDigits(4), then ToPhastExportValue.
                export.FractionalRelease.FrBathsink = (export.FractionalRelease?.FrBathsink ?? 0).RoundToSignificantDigits(4).ToPhastExportValue();
                export.FractionalRelease.FrKitchsink = (export.FractionalRelease?.FrKitchsink ?? 0).RoundToSignificantDigits(4).ToPhastExportValue();
                export.FractionalRelease.FrClothWash = (export.FractionalRelease?.FrClothWash ?? 0).RoundToSignificantDigits(4).ToPhastExportValue();
                export.FractionalRelease.FrDishWash = (export.FractionalRelease?.FrDishWash ?? 0).RoundToSignificantDigits(4).ToPhastExportValue();
                export.FractionalRelease.FrBathTub = (export.FractionalRelease?.FrBathTub ?? 0).RoundToSignificantDigits(4).ToPhastExportValue();
                export.FractionalRelease.FrToilet = (export.FractionalRelease?.FrToilet ?? 0).RoundToSignificantDigits(4).ToPhastExportValue();

                // A missing row or missing HLC is exported as 1.0E+99 before rounding and
                // conversion.
                export.HenrysLawConstant = exportService.GetHenrysLawConstant(firstResult.ChemicalCasNumber) ?? new HenrysLawConstant();
                // to convert to PHAST export value
                export.HenrysLawConstant.HLC = (export.HenrysLawConstant?.HLC ?? 1.0E+99).RoundToSignificantDigits(4).ToPhastExportValue();

                // GetHouseDetail's result is used without a null check, so a scenario with no
                // house row makes the export fail here.
                export.HouseDetail = exportService.GetHouseDetail();
                // to convert to PHAST export value
                export.HouseDetail.VolumeShower = export.HouseDetail.VolumeShower.ToPhastExportValue();
                export.HouseDetail.VolumeBathroom = export.HouseDetail.VolumeBathroom.ToPhastExportValue();
                export.HouseDetail.VolumeHouse = export.HouseDetail.VolumeHouse.ToPhastExportValue();
                export.HouseDetail.AirExchangeRateShower = export.HouseDetail.AirExchangeRateShower.ToPhastExportValue();
                export.HouseDetail.AirExchangeRateBathroom = export.HouseDetail.AirExchangeRateBathroom.ToPhastExportValue();
                export.HouseDetail.AirExchangeRateHouse = export.HouseDetail.AirExchangeRateHouse.ToPhastExportValue();

                // One household scenario record is exported per report, fetched by the ScenarioId
                // stored in that report, in report order.
                export.ResScenarios = new List<ResScenario>();

                for (var i = 0; i < GlobalSettings.CurrentReports.Length; i++)
                {
                    var reportData = (ResReportData)GlobalSettings.CurrentReports[i];
                    export.ResScenarios.Add(exportService.GetResScenario(reportData.ResScenario.ScenarioId));
                }

                // Household exports always carry a null CsbScenario, while the CSB export carries
                // an empty ResScenarios list, so both files share one shape.
                export.CsbScenario = null;

                // Export Custom at last, to make sure values for Age Groups 1-to-10 are not overriden
                export.Custom = new Custom
                {
                    AgeGroups = new List<AgeGroup>()
                };

                // Only setting indexes 0 and 1 are read, so at most two custom exposure groups are
                // exported.
                for (var i = 0; i <= 1; i++)
                {
                    // A custom group with an empty or missing name is skipped entirely, whatever
                    // numbers it holds.
                    if (string.IsNullOrEmpty(customSettingsService.GetCustomSetting<string>("HouseholdScenarios.ExposureGroup.Name", i)))
                    {
                        continue;
                    }

                    export.Custom.AgeGroups.Add(new AgeGroup
                    {
                        AgeGroupDescription = customSettingsService.GetCustomSetting<string>("HouseholdScenarios.ExposureGroup.Name", i),

                        // to convert to PHAST export value
                        TotalBodySurfaceArea = customSettingsService.GetCustomSetting<decimal?>("HouseholdScenarios.ExposureGroup.TotalBodySurfaceArea", i).ToPhastExportValue(),
                        HandSurfaceArea = customSettingsService.GetCustomSetting<decimal?>("HouseholdScenarios.ExposureGroup.HandSurfaceArea", i).ToPhastExportValue(),
                        BodyWeight = customSettingsService.GetCustomSetting<decimal?>("HouseholdScenarios.ExposureGroup.BodyWeight", i).ToPhastExportValue(),
                        DailyBreathingRate = customSettingsService.GetCustomSetting<decimal?>("HouseholdScenarios.ExposureGroup.DailyBreathingRate", i).ToPhastExportValue(),
                        ShowerBathroomBreathingRate = customSettingsService.GetCustomSetting<decimal?>("HouseholdScenarios.ExposureGroup.ShowerBathroomBreathingRate", i).ToPhastExportValue()
                    });
                }

                // WriteAllText replaces any existing file of that name.
                File.WriteAllText(filename, export.ToJson());

                // The flag tells the caller whether the exported chemical is marked as known to
                // the receiving system.
                return new ExportDatabaseToPhastResult(true, export.Chemical.IsInPHAST);
            }
            catch (Exception)
            {
                return new ExportDatabaseToPhastResult(false, true);
            }
        }

        /// <summary>
        /// Writes the JSON export for a CSB scenario. Only the first current report is used; it
        /// yields one report per facility user group and per exposure type, CTE and RME, each
        /// carrying age-group results read from the Monte Carlo result tables. The shared chemical,
        /// appliance, house and settings sections are built as in ExportResDatabaseToPhast, and any
        /// exception returns a failed result with no file written.
        /// </summary>
        public static FileActions.ExportDatabaseToPhastResult ExportCsbDatabaseToPhast(string filename)
        {
            try
            {
                // Flushing makes the stamped Version and any pending settings visible to
                // GetCustomSettings below.
                var customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
                customSettingsService.SetCustomSetting("Version", ApplicationVersion.RawVersion);
                ServiceManager.Instance.SharedCustomSettingsService.FlushSettingsToDatabase();

                var exportService = new ExportService();

                var export = new Export
                {
                    Reports = new List<BusinessObjects.ExportToPhast.Report>()
                };

                // The direct cast means the first current report must be CSB report data; an empty
                // list or a household report throws and the export fails.
                var firstResultX = (CsbReportData)GlobalSettings.CurrentReports[0];

                // Unlike the household export, all age groups are kept here; AgeGroupIdsToExclude
                // below names the ones the scenario did not use.
                export.AgeGroups = exportService.GetAgeGroups();

                foreach (var ageGroup in export.AgeGroups)
                {
                    // to convert to PHAST export value
                    ageGroup.TotalBodySurfaceArea = ageGroup.TotalBodySurfaceArea.ToPhastExportValue();
                    ageGroup.BodyWeight = ageGroup.BodyWeight.ToPhastExportValue();
                    ageGroup.DailyBreathingRate = ageGroup.DailyBreathingRate.ToPhastExportValue();
                    ageGroup.ShowerBathroomBreathingRate = ageGroup.ShowerBathroomBreathingRate.ToPhastExportValue();
                    ageGroup.HandSurfaceArea = ageGroup.HandSurfaceArea.ToPhastExportValue();
                }

                // CTE and RME are exported to different rows in ExportToPhast Report table
                var exposureTypesForPhast = new string[]{ "CTE", "RME" };

                // The number of reports is user groups times two, e.g. two facility user groups
                // give four reports.
                foreach (var userGroup in firstResultX.Parameters.FacilityUserGroups)
                {
                    foreach (var exposureTypeKey in exposureTypesForPhast)
                    {
                        // RME rows get the scenario id plus 1000 so the two rows stay distinct,
                        // e.g. scenario 7 exports ids 7 for CTE and 1007 for RME.
                        var singleReport = new BusinessObjects.ExportToPhast.Report
                        {
                            Index = firstResultX.Index,
                            ScenarioId = firstResultX.CsbScenario.ScenarioId + (exposureTypeKey == "CTE" ? 0 : 1000),
                            IsDefaultReport = firstResultX.ReportType == ReportType.CsbDefault,
                            ExposureRoutesAvailable = firstResultX.Parameters.ExposureRoutesAvailable,
                            FacilityUserGroup = userGroup,
                            TargetPersonNumber = firstResultX.Parameters.TargetPersonID,
                            UserSelectionForTargetPerson = firstResultX.Parameters.UserSelectionForTargetPerson,
                            MostHighlyExposedPersonNumber = firstResultX.Parameters.MostHighlyExposedPersonID,
                            TargetPersonMainActivitiesText = firstResultX.Parameters.TargetPersonMainActivitiesText,
                            MonteCarloResults = new List<MonteCarloResult>(),
                            Results = new List<Results>(),
                            Exposure = new List<Exposure>()
                        };

                        // Results are produced only for the age groups chosen in the scenario
                        // parameters, in their order.
                        foreach (var ageGroup in firstResultX.Parameters.AgeGroups)
                        {
                            // ExposureRoutesAvailable is matched as exact text; a value other than
                            // the three handled strings leaves both tables null, so every dose
                            // field is exported null and its display text shows 0.
                            var inhalationPathwayPresent = firstResultX.Parameters.ExposureRoutesAvailable == "Inhalation" || firstResultX.Parameters.ExposureRoutesAvailable == "Inhalation and Dermal";
                            BusinessObjects.ResultTable resultTableMonteCarloSimulationInh = null;

                            if (inhalationPathwayPresent)
                            {
                                // The table lookup is keyed first by "CTE_" or "RME_" plus the
                                // user group, then by the age group description; a missing key
                                // throws and fails the whole export.
                                resultTableMonteCarloSimulationInh = firstResultX.Parameters.MonteCarloResultTables[$"{exposureTypeKey}_{userGroup}"][ageGroup.AgeGroupDescription];
                            }

                            // The dermal table is read from the same keyed lookup as the
                            // inhalation table, only when a dermal route is present.
                            var dermalPathwayPresent = firstResultX.Parameters.ExposureRoutesAvailable == "Dermal" || firstResultX.Parameters.ExposureRoutesAvailable == "Inhalation and Dermal";
                            BusinessObjects.ResultTable resultTableMonteCarloSimulationDer = null;

                            if (dermalPathwayPresent)
                            {
                                resultTableMonteCarloSimulationDer = firstResultX.Parameters.MonteCarloResultTables[$"{exposureTypeKey}_{userGroup}"][ageGroup.AgeGroupDescription];
                            }

                            // The nullable dose fields stay null when their route is absent, while
                            // the display fields fall back to 0 before formatting, so the two can
                            // differ for one row.
                            singleReport.Results.Add(new Results
                            {
                                AgeGroupName = ageGroup.AgeGroupDescription,
                                AvgInhalationConcentration = resultTableMonteCarloSimulationInh?.AvgInhalationConcentration.ToPhastExportValue(),
                                AvgInhalationConcentrationPpb = resultTableMonteCarloSimulationInh?.AvgInhalationConcentrationPpb.ToPhastExportValue(),
                                AvgInhalationDose = resultTableMonteCarloSimulationInh?.AvgInhalationDose.ToPhastExportValue(),
                                AvgInhalationDoseDisplayInMgKgPerDay = (resultTableMonteCarloSimulationInh?.AvgInhalationDose ?? 0).ToPhastExportValue().DisplayFormattedNumber(),
                                AvgDermalDose = resultTableMonteCarloSimulationDer?.AvgDermalDose.ToPhastExportValue(),
                                AvgDermalDoseDisplayInMgKgPerDay = (resultTableMonteCarloSimulationDer?.AvgDermalDose ?? 0).ToPhastExportValue().DisplayFormattedNumber(),
                                AvgInhalationDermalPlusDose = resultTableMonteCarloSimulationInh?.AvgInhalationDermalPlusDose.ToPhastExportValue(),
                                TotalBodySurfaceArea = (double)ageGroup.TotalBodySurfaceArea.ToPhastExportValue(),
                                BodyWeight = (double)ageGroup.BodyWeight.ToPhastExportValue(),
                                DailyBreathingRate = (double)ageGroup.DailyBreathingRate.ToPhastExportValue(),
                                ShowerBathroomBreathingRate = (double)ageGroup.ShowerBathroomBreathingRate.ToPhastExportValue(),
                                HandSurfaceArea = (double)ageGroup.HandSurfaceArea.ToPhastExportValue()
                            });
                        }

                        // Both CTE and RME statistics are attached to every report, whichever
                        // exposure type the report itself stands for.
                        foreach (var exposureType in new string[]{ "CTE", "RME" })
                        {
                            // Stays an empty string when no inhalation route exists, so
                            // dermal-only scenarios export a blank daily concentration.
                            var monteCarloResultDailyDose = "";

                            // The statistics key combines the measure name, the user group and the
                            // exposure type; the looked-up value is exported as text through
                            // ToString.
                            if (firstResultX.Parameters.ExposureRoutesAvailable == "Inhalation" || firstResultX.Parameters.ExposureRoutesAvailable == "Inhalation and Dermal")
                            {
                                monteCarloResultDailyDose = firstResultX.Parameters.SimulationResultStatistics[$"AverageDailyExposureConcentration_UGM3_{userGroup}_{exposureType}"].ToString();
                            }

                            // CTE is tagged with the 0.5 percentile and RME with 0.95.
                            singleReport.MonteCarloResults.Add(new MonteCarloResult
                            {
                                ResultType = exposureType,
                                PercentileExposure = exposureType == "CTE" ? 0.5 : 0.95,
                                DailyExposureConcentration = monteCarloResultDailyDose
                            });
                        }

                        // Exclusions are every known age group id the scenario did not use, e.g.
                        // if the database lists ids 1 to 10 and the scenario used 7 and 8, the
                        // report excludes 1 to 6, 9 and 10.
                        var exportedAgeGroupIds = firstResultX.Parameters.AgeGroups.Select(x => x.AgeGroupId).ToList();

                        singleReport.AgeGroupIdsToExclude = export.AgeGroups.Select(x => x.AgeGroupId).Where(x => exportedAgeGroupIds.IndexOf(x) == -1).ToList();
                        export.Reports.Add(singleReport);
                    }
                }

                // The same first report as firstResultX; the shared sections below read the
                // chemical from it.
                var firstResult = (CsbReportData)GlobalSettings.CurrentReports[0];

                // Same in-place conversion of appliance rows as in the household export.
                export.ApplianceDetails = exportService.GetApplianceDetails();

                foreach (var applianceDetail in export.ApplianceDetails)
                {
                    applianceDetail.FlowRateShower = applianceDetail.FlowRateShower.ToPhastExportValue();
                    applianceDetail.FlowRateBathsink = applianceDetail.FlowRateBathsink.ToPhastExportValue();
                    applianceDetail.FlowRateKitchsink = applianceDetail.FlowRateKitchsink.ToPhastExportValue();
                    applianceDetail.VolClothwash = applianceDetail.VolClothwash.ToPhastExportValue();
                    applianceDetail.VolDishwash = applianceDetail.VolDishwash.ToPhastExportValue();
                    applianceDetail.VolBathtub = applianceDetail.VolBathtub.ToPhastExportValue();
                    applianceDetail.VolToiletFlush = applianceDetail.VolToiletFlush.ToPhastExportValue();
                    applianceDetail.VolUtilitySink = applianceDetail.VolUtilitySink.ToPhastExportValue();
                    applianceDetail.DurationBathsink = applianceDetail.DurationBathsink.ToPhastExportValue();
                    applianceDetail.DurationKitchsink = applianceDetail.DurationKitchsink.ToPhastExportValue();
                    applianceDetail.DurationClothwash = applianceDetail.DurationClothwash.ToPhastExportValue();
                    applianceDetail.DurationDishwash = applianceDetail.DurationDishwash.ToPhastExportValue();
                    applianceDetail.FanExhaustRate = applianceDetail.FanExhaustRate.ToPhastExportValue();
                }

                // As in the household export, a CAS number with no chemical row throws here and
                // the export fails.
                export.Chemical = exportService.GetChemical(firstResult.ChemicalCasNumber);
                export.Chemical.MolecularWeight = export.Chemical.MolecularWeight.ToPhastExportValue();
                export.Chemical.CustomMolecularWeight = export.Chemical.CustomMolecularWeight.ToPhastExportValue();

                export.ChemicalSynonyms = exportService.GetChemicalSynonyms(firstResult.ChemicalCasNumber);
                export.CustomSettings = new Dictionary<string, dynamic>();

                foreach (var customSetting in exportService.GetCustomSettings())
                {
                    var customSettingsPointer = (IDictionary<string, dynamic>)export.CustomSettings;
                    var customSettingNameParts = Regex.Replace(customSetting.Name, @"\[(\d+)\]", ".$1").Split('.');

                    for (var i = 0; i < customSettingNameParts.Count(); i++)
                    {
                        var isLastNamePart = i == customSettingNameParts.Count() - 1;
                        var currentNamePart = customSettingNameParts[i];

                        if (!customSettingsPointer.ContainsKey(currentNamePart))
                        {
                            customSettingsPointer.Add(currentNamePart, !isLastNamePart ? new Dictionary<string, dynamic>() : customSetting.Value);
                        }

                        if (!isLastNamePart)
                        {
                            customSettingsPointer = customSettingsPointer[currentNamePart];
                        }
                    }
                }

                // Dermal, release and Henry's law sections use the same defaults as the household
                // export: an empty object, 0 fractions and an HLC of 1.0E+99 when missing.
                export.DermalCoefficient = exportService.GetDermalCoefficient(firstResult.ChemicalCasNumber) ?? new DermalCoefficient();
                // to convert to PHAST export value
                export.DermalCoefficient.FA = export.DermalCoefficient?.FA.ToPhastExportValue();
                export.DermalCoefficient.CustomFA = export.DermalCoefficient?.CustomFA.ToPhastExportValue();
                export.DermalCoefficient.ABSGI = export.DermalCoefficient?.ABSGI.ToPhastExportValue();
                export.DermalCoefficient.CustomABSGI = export.DermalCoefficient?.CustomABSGI.ToPhastExportValue();
                export.DermalCoefficient.Kp = export.DermalCoefficient?.Kp.ToPhastExportValue();
                export.DermalCoefficient.CustomKp = export.DermalCoefficient?.CustomKp.ToPhastExportValue();

                export.FractionalRelease = exportService.GetFractionalRelease(firstResult.ChemicalCasNumber) ?? new FractionalRelease();
                // to convert to PHAST export value
                export.FractionalRelease.FrShower = (export.FractionalRelease?.FrShower ?? 0).RoundToSignificantDigits(4).ToPhastExportValue();
                export.FractionalRelease.FrBathsink = (export.FractionalRelease?.FrBathsink ?? 0).RoundToSignificantDigits(4).ToPhastExportValue();
                export.FractionalRelease.FrKitchsink = (export.FractionalRelease?.FrKitchsink ?? 0).RoundToSignificantDigits(4).ToPhastExportValue();
                export.FractionalRelease.FrClothWash = (export.FractionalRelease?.FrClothWash ?? 0).RoundToSignificantDigits(4).ToPhastExportValue();
                export.FractionalRelease.FrDishWash = (export.FractionalRelease?.FrDishWash ?? 0).RoundToSignificantDigits(4).ToPhastExportValue();
                export.FractionalRelease.FrBathTub = (export.FractionalRelease?.FrBathTub ?? 0).RoundToSignificantDigits(4).ToPhastExportValue();
                export.FractionalRelease.FrToilet = (export.FractionalRelease?.FrToilet ?? 0).RoundToSignificantDigits(4).ToPhastExportValue();

                export.HenrysLawConstant = exportService.GetHenrysLawConstant(firstResult.ChemicalCasNumber) ?? new HenrysLawConstant();
                // to convert to PHAST export value
                export.HenrysLawConstant.HLC = (export.HenrysLawConstant?.HLC ?? 1.0E+99).RoundToSignificantDigits(4).ToPhastExportValue();

                export.HouseDetail = exportService.GetHouseDetail();
                // to convert to PHAST export value
                export.HouseDetail.VolumeShower = export.HouseDetail.VolumeShower.ToPhastExportValue();
                export.HouseDetail.VolumeBathroom = export.HouseDetail.VolumeBathroom.ToPhastExportValue();
                export.HouseDetail.VolumeHouse = export.HouseDetail.VolumeHouse.ToPhastExportValue();
                export.HouseDetail.AirExchangeRateShower = export.HouseDetail.AirExchangeRateShower.ToPhastExportValue();
                export.HouseDetail.AirExchangeRateBathroom = export.HouseDetail.AirExchangeRateBathroom.ToPhastExportValue();
                export.HouseDetail.AirExchangeRateHouse = export.HouseDetail.AirExchangeRateHouse.ToPhastExportValue();

                // CSB exports carry an empty household scenario list and the single CSB scenario
                // record.
                export.ResScenarios = new List<ResScenario>();

                // The CSB scenario is looked up by the id of the first report, without the 1000
                // offset used for RME report rows.
                export.CsbScenario = exportService.GetCsbScenario(firstResultX.CsbScenario.ScenarioId);

                // Export Custom at last, to make sure values for Age Groups 1-to-10 are not overriden
                export.Custom = new Custom
                {
                    AgeGroups = new List<AgeGroup>()
                };

                // Reads up to two custom exposure groups from the CSB usage settings, skipping
                // unnamed ones.
                for (var i = 0; i <= 1; i++)
                {
                    if (string.IsNullOrEmpty(customSettingsService.GetCustomSetting<string>("CsbUsageParameters.ExposureGroup.Name", i)))
                    {
                        continue;
                    }

                    // Any en dash in the group name is turned into a plain hyphen before export.
                    export.Custom.AgeGroups.Add(new AgeGroup
                    {
                        AgeGroupDescription = customSettingsService.GetCustomSetting<string>("CsbUsageParameters.ExposureGroup.Name", i).Replace("–", "-"),

                        // to convert to PHAST export value
                        TotalBodySurfaceArea = customSettingsService.GetCustomSetting<decimal?>("CsbUsageParameters.ExposureGroup.TotalBodySurfaceArea", i).ToPhastExportValue(),
                        HandSurfaceArea = customSettingsService.GetCustomSetting<decimal?>("CsbUsageParameters.ExposureGroup.HandSurfaceArea", i).ToPhastExportValue(),
                        BodyWeight = customSettingsService.GetCustomSetting<decimal?>("CsbUsageParameters.ExposureGroup.BodyWeight", i).ToPhastExportValue(),
                        DailyBreathingRate = customSettingsService.GetCustomSetting<decimal?>("CsbUsageParameters.ExposureGroup.DailyBreathingRate", i).ToPhastExportValue(),
                        ShowerBathroomBreathingRate = customSettingsService.GetCustomSetting<decimal?>("CsbUsageParameters.ExposureGroup.ShowerBathroomBreathingRate", i).ToPhastExportValue()
                    });
                }

                File.WriteAllText(filename, export.ToJson());

                return new ExportDatabaseToPhastResult(true, export.Chemical.IsInPHAST);
            }
            catch (Exception)
            {
                return new ExportDatabaseToPhastResult(false, true);
            }
        }

        #endregion Export

        /// <summary>
        /// Lets the user pick a scenario file and opens it through OpenAndUpgradeDatabaseIfNeeded.
        /// Cancelling returns a result with success false and no caption or message.
        /// </summary>
        public static ModalDialogResult OpenDatabase()
        {
            var result = new ModalDialogResult(false, null, null);
            // The open dialog always starts in Documents, not in the folder of the last saved
            // scenario.
            var defaultFolder = GetFolderPath(SpecialFolder.Personal);

            var dialog = new OpenFileDialog
            {
                Title = "Choose a Scenario File to Open",
                Filter = "SHOWER Model Scenario (*.showermodel)|*.showermodel",
                DefaultExt = "showermodel",
                InitialDirectory = defaultFolder
            };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // Failure results returned by OpenAndUpgradeDatabaseIfNeeded come back
                    // unchanged, after the same cleanup as an exception that escapes that call.
                    result = OpenAndUpgradeDatabaseIfNeeded(dialog.FileName);
                    if (result.Result)
                    {
                        return result;
                    }
                }
                catch (Exception)
                {
                    // Fills the fields of the default failure result so the caller can show them.
                    result.DisplayCaption = "Unable to Open Scenario";
                    result.DisplayMessage = "Please try again.";
                }

                // error occurred, so close databases
                CloseDatabasesAndDeleteTemporaryFiles();
            }

            // Reached on cancel, or after a failure whose databases were closed and temporary
            // files deleted.
            return result;
        }

        /// <summary>
        /// Copies the bundled export database to a uniquely named temporary .accdb file, makes it
        /// writable and hands it to Files.OpenFile; any failure becomes an error box instead of an
        /// exception.
        /// </summary>
        public static void OpenExportDatabaseCopy()
        {
            try
            {
                // Make a copy of the Export database and give it a unique name
                var tempFilePath = Files.GetUniqueFilenameInPath(Files.GetTemporaryDirectory(), "ShowerModel", "accdb", true);
                // Copying rather than opening the bundled file keeps the bundled one unchanged;
                // overwrite is allowed in case the generated name already exists.
                global::System.IO.File.Copy(Files.GetExportDatabasePath(), tempFilePath, true);

                // Check if the file has the ReadOnly flag by using GetAttributes.
                FileAttributes attributes = File.GetAttributes(tempFilePath);

                if (attributes.HasFlag(FileAttributes.ReadOnly))
                {
                    // Remove ReadOnly flag by using SetAttributes.

                    // Combine the new file attribute using the bitwise complement operator (~) to indicate NOT.
                    attributes &= ~FileAttributes.ReadOnly;

                    // Set the new attributes to the selected file.
                    File.SetAttributes(tempFilePath, attributes);
                }

                // The copy is opened through Files.OpenFile, the same helper TryOpenFile uses.
                var openFileResult = Files.OpenFile(tempFilePath);

                if (!openFileResult.Success)
                {
                    // A failure without its own exception still throws, so both paths reach the
                    // same error box.
                    throw openFileResult.Exception ?? new Exception();
                }
            }
            catch (Exception ex)
            {
                // The message is shown only when non-empty; a plain new Exception has a non-empty
                // default message, so the short form covers exceptions created with an empty
                // message.
                if (ex.Message.Length > 0)
                {
                    MessageBox.Show($"Please try again.{Environment.NewLine}{Environment.NewLine}Error:{Environment.NewLine}{ex.Message}", "Unable to Open Database", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    MessageBox.Show("Please try again.", "Unable to Open Database", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Ends work on the current scenario: flushes pending settings, closes every database
        /// connection, forgets both filenames and deletes temporary files. Connections must close
        /// before the deletion, since the temporary database is among the files removed.
        /// </summary>
        public static void CloseDatabasesAndDeleteTemporaryFiles()
        {
            // The settings service may not exist yet, hence the null-conditional; when it exists,
            // settings are written before its connection closes so they are not lost.
            ServiceManager.Instance.SharedCustomSettingsService?.FlushSettingsToDatabase();
            // Both the service-level and the Entity Framework helper connections are closed, since
            // either could hold the temporary file open.
            ServiceManager.Instance.CloseDatabaseConnections();

            EntityDbHelpers.CloseDatabaseConnections();

            // With both names cleared, a later save prompts for a new location and no method works
            // on the deleted file.
            GlobalSettings.TemporaryDatabaseFilename = null;
            GlobalSettings.SavedDatabaseFilename = null;

            Files.DeleteTemporaryFiles();
        }

        /// <summary>
        /// Opens a saved scenario into a fresh temporary copy, refuses files that are newer than
        /// the application or from before major version 3, upgrades files older than version 4 into
        /// a new template-based database, then saves without prompting. Success returns a caption
        /// and message only when the file's version was older; every failure, including exceptions,
        /// returns success false with a caption and details.
        /// </summary>
        public static ModalDialogResult OpenAndUpgradeDatabaseIfNeeded(string filenameToOpen)
        {
            // Kept outside the try so the error message can report the version once it has been
            // read, or a placeholder when reading failed.
            string version = null;

            try
            {
                // The chosen file becomes the save target at once, so for files that need no
                // structural upgrade, the silent save at the end writes back to the file that was
                // opened.
                GlobalSettings.SavedDatabaseFilename = filenameToOpen;
                GlobalSettings.TemporaryDatabaseFilename = Files.GetTemporaryDatabasePath();

                CopyDatabase(GlobalSettings.SavedDatabaseFilename, GlobalSettings.TemporaryDatabaseFilename);

                var customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
                // The version is read from the temporary copy through the shared settings service,
                // which must now be working on that copy.
                version = customSettingsService.GetCustomSetting<string>("Version");

                var versionComparer = new RawApplicationVersionComparer();

                // Compare returns 1 when the file's version is newer; such files are never
                // modified or saved.
                if (versionComparer.Compare(version, ApplicationVersion.RawVersion) == 1)
                {
                    return new ModalDialogResult(false, "Unable to Open Scenario",
                        $"The scenario database file you selected is newer than this application. Please update to the latest version of the application and try again.{Environment.NewLine}{Environment.NewLine}Selected scenario version: {version}{Environment.NewLine}Application version: {ApplicationVersion.RawVersion}");
                }

                // note: only the Major version is checked here since scenarios prior to version 3 include too many changes to allow upgrading
                if (versionComparer.GetRawVersionComponentValue(version, 0) < 3 && versionComparer.GetRawVersionComponentValue(ApplicationVersion.RawVersion, 0) >= 3)
                {
                    // Refused when the file's major version, component 0, is below 3 and the
                    // application's is 3 or more, e.g. file 2.5 with application 4.1.
                    return new ModalDialogResult(false, "Unable to Open Scenario",
                        $"The scenario database file you selected was created in an older version of {"NORLABEX SHOWER Model"} and cannot be opened with this version of the application. Please create a new scenario and replicate the contents of the old scenario.{Environment.NewLine}{Environment.NewLine}Selected scenario version: {version}{Environment.NewLine}Application version: {ApplicationVersion.RawVersion}");
                }

                // Compare returns -1 when the file is older than the application; only then is an
                // upgrade considered.
                if (versionComparer.Compare(version, ApplicationVersion.RawVersion) == -1)
                {
                    // Files older than version 4 go through the table rebuild; files from 4 up to
                    // the current version only get the Version setting restamped by the final
                    // save.
                    if (versionComparer.Compare(version, "4") == -1)
                    {
                        // prior to version 4 of the application, Res and CSB templates were the same, but now they differ and some scenario-related
                        // tables are shared by both templates, so we need to ensure the Res tables are uniquely named.
                        // to accomplish this, we must close all database connections, regenerate the Res template, and recopy the tables...

                        // save setting values
                        CloseDatabasesAndDeleteTemporaryFiles();

                        // The save target is cleared so the upgraded data can never be written
                        // back over the opened file; a new name is chosen near the end.
                        GlobalSettings.SavedDatabaseFilename = null;
                        GlobalSettings.TemporaryDatabaseFilename = Files.GetTemporaryDatabasePath();

                        // copy contents of Saved database to temp Res template so renaming can occur
                        CopyDatabase(filenameToOpen, GlobalSettings.TemporaryDatabaseFilename);

                        // The service is fetched again after the close, so settings are read from
                        // the new temporary copy.
                        customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;

                        // The three shared tables are renamed to their Res names so the
                        // ExportService reads below find the old data under the names the current
                        // model uses.
                        EntityDbHelpers.RunCustomSql("ALTER TABLE `ApplianceDetails` RENAME TO `ResApplianceDetails`;");
                        EntityDbHelpers.RunCustomSql("ALTER TABLE `HouseDetails` RENAME TO `ResHouseDetails`;");
                        EntityDbHelpers.RunCustomSql("ALTER TABLE `Scenarios` RENAME TO `ResScenarios`;");

                        // some tables aren't very scenario specific (they were shared between old Res and CSB templates),
                        // so we need to extract that data
                        var exportService = new ExportService();

                        // Only chemical rows with a custom value or the IsCustom flag are kept for
                        // carrying over; template rows without custom data come back with the new
                        // template.
                        var chemicals = exportService.GetChemicals().Where(x => !string.IsNullOrEmpty(x.CustomChemicalName) || !string.IsNullOrEmpty(x.CustomCASNumber) || x.CustomMolecularWeight != null || !string.IsNullOrEmpty(x.CustomChemicalType) || x.IsCustom).ToList();
                        var dermalCoefficients = exportService.GetDermalCoefficients().Where(x => !string.IsNullOrEmpty(x.CustomCASNumber) || x.CustomFA != null || x.CustomABSGI != null || x.CustomKp != null || x.IsCustom).ToList();
                        // Rows count as custom for fractional release by the custom CAS number,
                        // the shower, bath sink, kitchen sink, bathtub, toilet, clothes wash and
                        // dish wash values, or IsCustom.
                        var fractionalReleases = exportService.GetFractionalReleases().Where(x => !string.IsNullOrEmpty(x.CustomCASNumber) || x.CustomFrShower != null || x.CustomFrBathsink != null || x.CustomFrKitchsink != null || x.CustomFrBathTub != null || x.CustomFrToilet != null || x.CustomFrClothWash != null || x.CustomFrDishWash != null || x.IsCustom).ToList();
                        var henrysLawConstants = exportService.GetHenrysLawConstants().Where(x => !string.IsNullOrEmpty(x.CustomCASNumber) || x.CustomHLC != null || x.IsCustom).ToList();
                        // All settings are read into memory, since the database they live in is
                        // deleted next.
                        var customSettings = exportService.GetCustomSettings().ToList();

                        // re-create from template
                        CloseDatabasesAndDeleteTemporaryFiles();

                        // Same reset as above: a fresh temporary path, with no save target until
                        // the upgrade ends.
                        GlobalSettings.SavedDatabaseFilename = null;
                        GlobalSettings.TemporaryDatabaseFilename = Files.GetTemporaryDatabasePath();
                        // The working database is now a clean template copy; the lists gathered
                        // above are the only data carried over.
                        CopyDatabase(Files.GetDatabaseTemplatePath(), GlobalSettings.TemporaryDatabaseFilename);

                        // replace data
                        var resScenarioService = new ResScenarioService();
                        // A new ExportService is created so lookups read the new template copy.
                        exportService = new ExportService();

                        foreach (var chemicalOriginal in chemicals)
                        {
                            // Matching is by the original CASNumber: a chemical missing from the
                            // template is added whole with its old id, while one that exists gets
                            // only its custom fields, IsCustom and UpdatedDate copied onto it.
                            var chemicalExisting = exportService.GetChemical(chemicalOriginal.CASNumber);

                            if (chemicalExisting == null)
                            {
                                // New rows are added to the DbContext of a ResScenarioService,
                                // while existing rows are changed on the objects returned by the
                                // ExportService.
                                resScenarioService.DbContext.Chemicals.Add(new Chemical
                                {
                                    ChemicalId = chemicalOriginal.ChemicalId,
                                    ChemicalName = chemicalOriginal.ChemicalName,
                                    CustomChemicalName = chemicalOriginal.CustomChemicalName,
                                    CASNumber = chemicalOriginal.CASNumber,
                                    CustomCASNumber = chemicalOriginal.CustomCASNumber,
                                    MolecularWeight = chemicalOriginal.MolecularWeight,
                                    CustomMolecularWeight = chemicalOriginal.CustomMolecularWeight,
                                    ChemicalType = chemicalOriginal.ChemicalType,
                                    CustomChemicalType = chemicalOriginal.CustomChemicalType,
                                    IsCustom = chemicalOriginal.IsCustom,
                                    IsInPHAST = chemicalOriginal.IsInPHAST,
                                    CreatedDate = chemicalOriginal.CreatedDate,
                                    UpdatedDate = chemicalOriginal.UpdatedDate
                                });
                            }
                            else
                            {
                                chemicalExisting.CustomChemicalName = chemicalOriginal.CustomChemicalName;
                                chemicalExisting.CustomCASNumber = chemicalOriginal.CustomCASNumber;
                                chemicalExisting.CustomMolecularWeight = chemicalOriginal.CustomMolecularWeight;
                                chemicalExisting.CustomChemicalType = chemicalOriginal.CustomChemicalType;
                                chemicalExisting.IsCustom = chemicalOriginal.IsCustom;
                                chemicalExisting.UpdatedDate = chemicalOriginal.UpdatedDate;
                            }
                        }

                        // Dermal coefficients follow the same add-or-merge rule keyed by
                        // CASNumber; a merge copies only the custom fields, IsCustom and
                        // UpdatedDate.
                        foreach (var dermalCoefficientOriginal in dermalCoefficients)
                        {
                            var dermalCoefficientExisting = exportService.GetDermalCoefficient(dermalCoefficientOriginal.CASNumber);

                            if (dermalCoefficientExisting == null)
                            {
                                resScenarioService.DbContext.DermalCoefficients.Add(new DermalCoefficient
                                {
                                    DermalCoefficientId = dermalCoefficientOriginal.DermalCoefficientId,
                                    Chemical = dermalCoefficientOriginal.Chemical,
                                    CASNumber = dermalCoefficientOriginal.CASNumber,
                                    CustomCASNumber = dermalCoefficientOriginal.CustomCASNumber,
                                    FA = dermalCoefficientOriginal.FA,
                                    CustomFA = dermalCoefficientOriginal.CustomFA,
                                    ABSGI = dermalCoefficientOriginal.ABSGI,
                                    CustomABSGI = dermalCoefficientOriginal.CustomABSGI,
                                    Kp = dermalCoefficientOriginal.Kp,
                                    CustomKp = dermalCoefficientOriginal.CustomKp,
                                    IsHalogenated = dermalCoefficientOriginal.IsHalogenated,
                                    IsCustom = dermalCoefficientOriginal.IsCustom,
                                    CreatedDate = dermalCoefficientOriginal.CreatedDate,
                                    UpdatedDate = dermalCoefficientOriginal.UpdatedDate
                                });
                            }
                            else
                            {
                                dermalCoefficientExisting.CustomCASNumber = dermalCoefficientOriginal.CustomCASNumber;
                                dermalCoefficientExisting.CustomFA = dermalCoefficientOriginal.CustomFA;
                                dermalCoefficientExisting.CustomABSGI = dermalCoefficientOriginal.CustomABSGI;
                                dermalCoefficientExisting.CustomKp = dermalCoefficientOriginal.CustomKp;
                                dermalCoefficientExisting.IsCustom = dermalCoefficientOriginal.IsCustom;
                                dermalCoefficientExisting.UpdatedDate = dermalCoefficientOriginal.UpdatedDate;
                            }
                        }

                        // Fractional releases follow the same add-or-merge rule; a new row copies
                        // every field, a merge copies the listed custom fields only.
                        foreach (var fractionalReleaseOriginal in fractionalReleases)
                        {
                            var fractionalReleaseExisting = exportService.GetFractionalRelease(fractionalReleaseOriginal.CASNumber);

                            if (fractionalReleaseExisting == null)
                            {
                                resScenarioService.DbContext.FractionalReleases.Add(new FractionalRelease
                                {
                                    FractionalReleaseId = fractionalReleaseOriginal.FractionalReleaseId,
                                    ChemicalName = fractionalReleaseOriginal.ChemicalName,
                                    CASNumber = fractionalReleaseOriginal.CASNumber,
                                    CustomCASNumber = fractionalReleaseOriginal.CustomCASNumber,
                                    FrShower = fractionalReleaseOriginal.FrShower,
                                    CustomFrShower = fractionalReleaseOriginal.CustomFrShower,
                                    FrBathsink = fractionalReleaseOriginal.FrBathsink,
                                    CustomFrBathsink = fractionalReleaseOriginal.CustomFrBathsink,
                                    FrKitchsink = fractionalReleaseOriginal.FrKitchsink,
                                    CustomFrKitchsink = fractionalReleaseOriginal.CustomFrKitchsink,
                                    FrBathTub = fractionalReleaseOriginal.FrBathTub,
                                    CustomFrBathTub = fractionalReleaseOriginal.CustomFrBathTub,
                                    FrToilet = fractionalReleaseOriginal.FrToilet,
                                    CustomFrToilet = fractionalReleaseOriginal.CustomFrToilet,
                                    FrClothWash = fractionalReleaseOriginal.FrClothWash,
                                    CustomFrClothWash = fractionalReleaseOriginal.CustomFrClothWash,
                                    FrDishWash = fractionalReleaseOriginal.FrDishWash,
                                    CustomFrDishWash = fractionalReleaseOriginal.CustomFrDishWash,
                                    IsCustom = fractionalReleaseOriginal.IsCustom,
                                    CreatedDate = fractionalReleaseOriginal.CreatedDate,
                                    UpdatedDate = fractionalReleaseOriginal.UpdatedDate
                                });
                            }
                            else
                            {
                                fractionalReleaseExisting.CustomCASNumber = fractionalReleaseOriginal.CustomCASNumber;
                                fractionalReleaseExisting.CustomFrShower = fractionalReleaseOriginal.CustomFrShower;
                                fractionalReleaseExisting.CustomFrBathsink = fractionalReleaseOriginal.CustomFrBathsink;
                                fractionalReleaseExisting.CustomFrKitchsink = fractionalReleaseOriginal.CustomFrKitchsink;
                                fractionalReleaseExisting.CustomFrBathTub = fractionalReleaseOriginal.CustomFrBathTub;
                                fractionalReleaseExisting.CustomFrToilet = fractionalReleaseOriginal.CustomFrToilet;
                                fractionalReleaseExisting.CustomFrClothWash = fractionalReleaseOriginal.CustomFrClothWash;
                                fractionalReleaseExisting.CustomFrDishWash = fractionalReleaseOriginal.CustomFrDishWash;
                                fractionalReleaseExisting.IsCustom = fractionalReleaseOriginal.IsCustom;
                                fractionalReleaseExisting.UpdatedDate = fractionalReleaseOriginal.UpdatedDate;
                            }
                        }

                        // Henry's law constants follow the same add-or-merge rule, merging only
                        // the custom CAS number, custom HLC, IsCustom and UpdatedDate.
                        foreach (var henrysLawConstantOriginal in henrysLawConstants)
                        {
                            var henrysLawConstantExisting = exportService.GetHenrysLawConstant(henrysLawConstantOriginal.CASNumber);

                            if (henrysLawConstantExisting == null)
                            {
                                resScenarioService.DbContext.HenrysLawConstants.Add(new HenrysLawConstant
                                {
                                    ID = henrysLawConstantOriginal.ID,
                                    ChemicalName = henrysLawConstantOriginal.ChemicalName,
                                    CASNumber = henrysLawConstantOriginal.CASNumber,
                                    CustomCASNumber = henrysLawConstantOriginal.CustomCASNumber,
                                    HLC = henrysLawConstantOriginal.HLC,
                                    CustomHLC = henrysLawConstantOriginal.CustomHLC,
                                    IsCustom = henrysLawConstantOriginal.IsCustom,
                                    CreatedDate = henrysLawConstantOriginal.CreatedDate,
                                    UpdatedDate = henrysLawConstantOriginal.UpdatedDate
                                });
                            }
                            else
                            {
                                henrysLawConstantExisting.CustomCASNumber = henrysLawConstantOriginal.CustomCASNumber;
                                henrysLawConstantExisting.CustomHLC = henrysLawConstantOriginal.CustomHLC;
                                henrysLawConstantExisting.IsCustom = henrysLawConstantOriginal.IsCustom;
                                henrysLawConstantExisting.UpdatedDate = henrysLawConstantOriginal.UpdatedDate;
                            }
                        }

                        // The added rows and the merged template rows are written to the new
                        // working copy, each through the context that holds them.
                        resScenarioService.SaveChanges();
                        exportService.SaveChanges();

                        // Fixed values for an upgraded household file are written first, so a
                        // carried-over setting with the same name, applied below, replaces them.
                        customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
                        customSettingsService.SetCustomSetting("Pathway", "res");
                        customSettingsService.SetCustomSetting("Contaminant.ConcentrationInMainBuilding", 0);
                        customSettingsService.SetCustomSetting("Contaminant.ConcentrationInMainBuildingInUgL", 0);
                        customSettingsService.SetCustomSetting("Contaminant.ConcentrationInMainBuildingRawText", "0");
                        // Stored as the text "75", as the code sets it.
                        customSettingsService.SetCustomSetting("Contaminant.MainBuildingUnitId", "75");

                        foreach (var customSetting in customSettings)
                        {
                            // Old scenario and simulation settings move under Res-prefixed names,
                            // e.g. "Scenario.Name" becomes "ResScenario.Name"; all other names are
                            // copied unchanged.
                            if (customSetting.Name.StartsWith("Scenario.") || customSetting.Name.StartsWith("Simulation."))
                            {
                                customSetting.Name = $"Res{customSetting.Name}"; // insert Res in front
                            }

                            // Values are written through the service, and the final save flushes
                            // them to the database.
                            customSettingsService.SetCustomSetting(customSetting.Name, customSetting.Value);
                        }

                        // The upgraded data goes to a new unique path derived from the opened
                        // file's path, leaving the opened file as it was; the success message
                        // below reports this path.
                        GlobalSettings.SavedDatabaseFilename = Files.GetUniqueFilePathUsingExistingFilePath(filenameToOpen);
                    }
                }

                // don't forget to save any setting changes since we will be updating the version setting!
                // SaveDatabase shows its own error; the open fails only for an upgraded file, whose
                // success message below would name a file that was never written.
                if (!SaveDatabase(false) && versionComparer.Compare(version, ApplicationVersion.RawVersion) == -1)
                {
                    return new ModalDialogResult(false, "Unable to Open Scenario",
                        $"The scenario could not be saved after opening.{Environment.NewLine}{Environment.NewLine}Selected scenario version: {version}{Environment.NewLine}Application version: {ApplicationVersion.RawVersion}");
                }

                // Success carries a message only when the opened file was older than the
                // application; an up-to-date file returns success with null caption and message.
                return new ModalDialogResult(true, versionComparer.Compare(version, ApplicationVersion.RawVersion) == -1 ? "File Version Updated" : null,
                    versionComparer.Compare(version, ApplicationVersion.RawVersion) == -1 ? $"The file you opened has been updated from version {version} to version {ApplicationVersion.RawVersion} and copied to a new file: {GlobalSettings.SavedDatabaseFilename}. It is now compatible with this version of {"NORLABEX SHOWER Model"}." : null);
            }
            catch (Exception ex)
            {
                // Exceptions from copying, version reading, upgrading or saving all end here; the
                // temporary files and connections are left for the caller to close.
                return new ModalDialogResult(false, "Unable to Open Scenario",
                    $"An error occurred when upgrading the scenario to the latest application version.{Environment.NewLine}{Environment.NewLine}Selected scenario version: {version ?? "Failed to get scenario version"}{Environment.NewLine}Application version: {ApplicationVersion.RawVersion}{Environment.NewLine}{Environment.NewLine}Error information: {ex.Message}");
            }
        }

        /// <summary>
        /// Opens any file through Files.OpenFile and, on failure, asks the user to close the file
        /// if it is already open; nothing is thrown to the caller.
        /// </summary>
        public static void TryOpenFile(string filePath)
        {
            var result = Files.OpenFile(filePath);

            if (!result.Success)
            {
                // The message reads result.Exception.Message, so this path assumes a failed result
                // always carries an exception.
                MessageBox.Show($"Please close the file if it is already opened and try again.{Environment.NewLine}{Environment.NewLine}File:{Environment.NewLine}{filePath}{Environment.NewLine}Error:{Environment.NewLine}{result.Exception.Message}", "Unable to Open File", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
