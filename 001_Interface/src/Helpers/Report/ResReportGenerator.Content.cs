/*
 * Builds the residential report in one pass through Builder: the title, subtitles and statement,
 * the site and model input table, the chemical properties, the scenario parameters of each group
 * of up to four reports and each report's activities, then each report's results and exposure
 * tables, the two charts of the figure report and the activity pattern figures. A
 * scenario-parameters-only report stops after the parameters and activities, and a preview shows
 * the results alone. Builder.FinishReport stays the final call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Business.Calculators;
using BusinessObjects.Model;
using Core;
using static Core.AbbreviationType;

namespace Interface.Helpers.Report
{
    public partial class ResReportGenerator : ReportGeneratorBase
    {
        /// <summary>
        /// Shown once under the Results heading when every report is a one-person household. When
        /// only some reports are one-person, it goes under each such report's results table instead
        /// (see BuildResults).
        /// </summary>
        private const string OnePersonHouseholdText = "This is a one-person household scenario. Because children do not typically live alone, results are not available for child exposure groups.";

        /// <summary>
        /// The names of the model's compartment and appliance codes, without their bathroom number.
        /// </summary>
        private static readonly Dictionary<string, string> PlaceNames = new()
        {
            ["SHOWER"] = "Shower", ["BATHROOM"] = "Bathroom", ["MAINHOUSE"] = "Main house", ["OUTSIDE"] = "Away from house",
            ["BATHTUB"] = "Bathtub", ["TOILET"] = "Toilet", ["BATHSINK"] = "Bathroom sink", ["KITCHENSINK"] = "Kitchen sink",
            ["CLOTHESWASHER"] = "Clothes washer", ["DISHWASHER"] = "Dishwasher"
        };

        /// <summary>
        /// AllReports, Builder, Units, ChartImages and FigureImages must be set before the call.
        /// Progress goes to updateUiProgressAction after each report and at the end.
        /// </summary>
        public override void GenerateReport(Action<double> updateUiProgressAction = null)
        {
            // The base call runs before any of this report's state is set below.
            base.GenerateReport(updateUiProgressAction);

            // The flags and settings below are read from the first report only, so every report is
            // treated as sharing its routes, target-person choice and scenario-parameters-only
            // flag. An empty AllReports throws here.
            var firstReport = AllReports[0];
            NumberOfReports = AllReports.Length;
            // Only the reports made from the default setting sets carry an Index, as ResReportData
            // passes Index.HasValue on as the default-report flag.
            IsDefaultReport = firstReport.Index.HasValue;
            IsScenarioParametersOnlyReport = firstReport.Parameters.ScenarioParametersOnly;
            // This decides whether each results paragraph adds that the target person is the
            // household's most highly exposed person.
            IsMostHighlyExposed = firstReport.Parameters.UserSelectionForTargetPerson == Constants.MostHighlyExposedTargetPerson;
            // This is true only when every report has one person. It chooses between a single note
            // under Results and a note after each one-person report's table.
            Is1PersonReport = AllReports.All(x => x.Parameters.NoOfPersons == 1);
            // One concentration column for each unit flag set.
            NumberOfUnitsRows = (Units.HasFlag(Units.Metric) ? 1 : 0) + (Units.HasFlag(Units.US) ? 1 : 0);
            CalculationResultsAreRounded = true;
            // The combined inhalation-and-dermal route sets both flags. Each flag hides its
            // route's rows in the chemical table and turns that route's result cells into "NC".
            ReportHasInhalationResults = firstReport.Parameters.ExposureRoutesAvailable == Constants.ExposureRouteInhalation || firstReport.Parameters.ExposureRoutesAvailable == Constants.ExposureRouteInhalationAndDermal;
            ReportHasDermalResults = firstReport.Parameters.ExposureRoutesAvailable == Constants.ExposureRouteDermal || firstReport.Parameters.ExposureRoutesAvailable == Constants.ExposureRouteInhalationAndDermal;

            // Distinct keeps first-seen order. For example, reports with 2, 2 and 4 persons give
            // "2-Person" and "4-Person", so Subtitle2 becomes "2-Person and 4-Person Households".
            var households = AllReports.Select(x => $"{x.Parameters.NoOfPersons}-Person").Distinct().ToArray();
            Title = $"{Constants.Title} Report";
            // For example, three reports from a custom run give "Custom Residential Scenarios",
            // and a scenario-parameters-only report names only the first report's scenario ID.
            Subtitle1 = IsScenarioParametersOnlyReport
                ? $"Scenario {firstReport.ResScenario.ScenarioId} Built-in Parameters"
                : $"{(IsDefaultReport ? "Default" : "Custom")} Residential Scenario{(NumberOfReports > 1 ? "s" : "")}";
            Subtitle2 = $"{string.Join(" and ", households)} Household{(households.Length > 1 ? "s" : "")}";

            // Empty groups are dropped, so no parameters table and no group heading is built for a
            // half that holds no reports.
            var groups = new[] { FirstFourReports, LastFourReports }.Where(x => x.Length > 0).ToArray();

            // A preview skips everything up to the results: the header, contents, statement, site,
            // chemical, parameters and activity sections. It also skips the figures and the notes
            // further down.
            if (!IsPreview)
            {
                Builder.BuildMainHeader(Title, Subtitle1, Subtitle2, TextType.None, DisplayLocation.Xaml);
                Builder.BuildTableOfContents(DisplayLocation.Word);
                // The statement follows the title, where the communal report places its box.
                Builder.BuildBox(new ReportBuilderBox { Text = Constants.Statement, WidthPercent = 50, HeightForWordOnly = 60 });
                Builder.BuildPageBreak(DisplayLocation.Word);

                // A scenario-parameters-only report has no site, chemical, results or figure
                // sections. It keeps just the parameter and activity tables.
                if (!IsScenarioParametersOnlyReport)
                {
                    BuildSiteAndModelInputTable(firstReport);
                    BuildChemicalPropertiesTable(firstReport);
                }

                Builder.BuildHeading("Scenario Parameters", TextFontStyle.PrimaryHeading);
                // Each group gets its own parameters table. This keeps the number of report
                // columns in one table limited to the size of a group.
                foreach (var group in groups)
                {
                    BuildScenarioParametersTable(group);
                }
                // Unlike the parameter tables, the activity tables walk AllReports directly, not
                // the groups.
                BuildActivityTables();
            }

            if (!IsScenarioParametersOnlyReport)
            {
                Builder.BuildHeading("Results", TextFontStyle.PrimaryHeading);
                if (Is1PersonReport)
                {
                    Builder.BuildParagraph(OnePersonHouseholdText);
                }

                // The counter runs across both groups, so the numbering of the second group
                // continues from the first. It feeds the table numbers and the progress fraction.
                var reportNumber = 0;
                foreach (var group in groups)
                {
                    // The group heading takes its scenario type from the group's first report and
                    // appears only when there is more than one report.
                    if (NumberOfReports > 1)
                    {
                        Builder.BuildHeading($"{group[0].ResScenario.ScenarioType} Scenarios", TextFontStyle.SecondaryHeading);
                    }

                    foreach (var report in group)
                    {
                        reportNumber++;
                        BuildResults(report, reportNumber);
                        // Results take up 90% of the progress bar. For example, 3 of 6 reports
                        // done gives 0.9 × 3 / 6 = 0.45, and the final jump to 1 comes after the
                        // figures, notes and FinishReport.
                        updateUiProgressAction?.Invoke(0.9 * reportNumber / NumberOfReports);
                    }
                }

                if (!IsPreview)
                {
                    BuildFigures();
                }
            }

            // Notes that hold only white space get no heading.
            if (!IsPreview && !string.IsNullOrWhiteSpace(firstReport.Notes))
            {
                Builder.BuildHeading("Notes", TextFontStyle.PrimaryHeading);
                Builder.BuildParagraph(firstReport.Notes);
            }

            // The file name is taken from the first report and the default flag, in preview as
            // well.
            GeneratedFilename = FileActions.GetRecommendedResExportFileName(firstReport, IsDefaultReport);

            // FinishReport is the builder's last call.
            Builder.FinishReport();
            // The final progress of 1 is reported on every path, including preview and
            // scenario-parameters-only runs.
            updateUiProgressAction?.Invoke(1);
        }

        /// <summary>
        /// Builds a two-column table (40/50) of labels and settings. Only rows given a non-default
        /// flag are shown in bold red; site, address, version, chemical names and concentrations
        /// always use normal style.
        /// </summary>
        private void BuildSiteAndModelInputTable(ResReportData report)
        {
            Builder.BuildHeading("Site and Model Input Information", TextFontStyle.PrimaryHeading);

            // The single header row is marked as such so the builder can treat it as the table
            // heading.
            var table = new ReportBuilderTable { Columns = [new() { Width = 40 }, new() { Width = 50 }], NumberOfHeaderRows = 1 };
            table.Rows.Add(new() { Cells = [new() { Text = "Information", FontStyle = TextFontStyle.Bold, CellType = CellType.Header }, new() { Text = "Report Setting", FontStyle = TextFontStyle.Bold, CellType = CellType.Header }] });
            // The builders read every cell's text, so a setting left empty goes in as empty text.
            void AddRow(string label, string text, bool isDefault = true, CellType cellType = CellType.Normal) =>
                table.Rows.Add(new() { Cells = [new() { Text = label, CellType = cellType }, new() { Text = text ?? string.Empty, CellType = cellType, FontStyle = isDefault ? TextFontStyle.None : TextFontStyle.BoldRed }] });

            AddRow("Site name:", report.SiteName);
            AddRow("Address:", report.SiteFullAddress);
            AddRow("Application:", $"Version {ApplicationVersion.DisplayVersion}");
            // Leading zeros are trimmed, so "00123-45-6" becomes "123-45-6". A null number stays
            // null and AddRow turns it into empty text.
            AddRow("CASRN:", report.ChemicalCasNumber?.TrimStart('0'));
            AddRow("Contaminant:", report.ChemicalName);
            AddRow("Synonym:", report.ChemicalInfo);
            // These flags are read with the indexer, not TryGetValue as in the scenario table, so
            // the "AllChemicalProperties", "ExposureRoute" and "ModifiedScenario" keys must be
            // present.
            AddRow("Chemical properties:", report.ParameterIsDefault["AllChemicalProperties"] ? "Default" : "Custom", report.ParameterIsDefault["AllChemicalProperties"]);
            AddRow("Exposure routes available:", report.Parameters.ExposureRoutesAvailable, report.ParameterIsDefault["ExposureRoute"]);
            AddRow("Water concentration:", report.ConcentrationInWater);
            AddRow("Outdoor air concentration:", report.ConcentrationInAir);
            // For example, a default run with a changed scenario reads "Modified Default
            // Residential Scenario" in bold red. The SectionEnd cells close the table.
            AddRow("Scenario type:", $"{(report.ParameterIsDefault["ModifiedScenario"] ? string.Empty : "Modified ")}{(IsDefaultReport ? "Default" : "Custom")} Residential Scenario", report.ParameterIsDefault["ModifiedScenario"], CellType.SectionEnd);

            Builder.BuildTable(table, TextType.NoSpaceBefore);
        }

        /// <summary>
        /// The chemical's properties as the run used them, laid out as the communal report's table:
        /// the conversion factor, then the inhalation and dermal parameters of the routes the
        /// report has. A value that differs from the stored one is shown in bold red.
        /// </summary>
        private void BuildChemicalPropertiesTable(ResReportData report)
        {
            Builder.BuildHeading("Chemical Properties", TextFontStyle.PrimaryHeading);

            var parameters = report.Parameters;
            // Column widths are 60 and 30, leaving the same margin the other tables keep.
            var table = new ReportBuilderTable { Columns = [new() { Width = 60 }, new() { Width = 30 }], NumberOfHeaderRows = 1 };
            table.Rows.Add(new() { Cells = [new() { Text = "Parameter", FontStyle = TextFontStyle.Bold, CellType = CellType.Header }, new() { Text = "Value", FontStyle = TextFontStyle.Bold, CellType = CellType.Header }] });
            // Every row names a ParameterIsDefault key, read by indexer, so each key passed below
            // must be present.
            void AddRow(string label, string text, string key, CellType cellType = CellType.Normal) =>
                table.Rows.Add(new() { Cells = [new() { Text = label, CellType = cellType }, new() { Text = text ?? string.Empty, CellType = cellType, FontStyle = report.ParameterIsDefault[key] ? TextFontStyle.None : TextFontStyle.BoldRed }] });
            // The subheader's second cell is left empty so the label stands alone across the row.
            void AddSubheader(string label) =>
                table.Rows.Add(new() { Cells = [new() { Text = label, FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader }, new() { CellType = CellType.Subheader }] });

            // This row is marked by the MolecularWeight flag, since the factor depends only on
            // molecular weight. It ends the first section, so the route subheaders start new ones.
            AddRow("µg/m³ to ppb conversion factor", $"1 µg/m³ = {UnitConversions.ConvertUGM3ToPpb(1, parameters.MolecularWeight).ToDecimalStringOrScientificNotation(3)} ppb", "MolecularWeight", CellType.SectionEnd);
            if (ReportHasInhalationResults)
            {
                AddSubheader("Inhalation Parameters");
                // Each key serves both as the FractionalReleases entry and as its
                // ParameterIsDefault flag, so both must hold all seven.
                foreach (var (key, label) in new[] { ("Fs", "Shower f value"), ("Fbt", "Bathtub f value"), ("Fbs", "Bathroom sink f value"), ("Ft", "Toilet f value"), ("Fks", "Kitchen sink f value"), ("Fdw", "Dishwasher f value"), ("Fcw", "Clothes washer f value") })
                {
                    AddRow(label, parameters.FractionalReleases[key].ToString(), key);
                }
                // Henry's law constant closes the inhalation section with a SectionEnd row.
                AddRow("Henry's law constant", parameters.HenrysLawConstant.ToString(), "HLC", CellType.SectionEnd);
            }
            if (ReportHasDermalResults)
            {
                AddSubheader("Dermal Parameters");
                AddRow("Chemical type", parameters.DermalParameters.ChemicalType, "ChemicalType");
                // Molecular weight shares its flag with the conversion row, so one change marks
                // both rows red.
                AddRow("Molecular weight (MW)", $"{parameters.MolecularWeight} g/mol", "MolecularWeight");
                AddRow("Dermal permeability coefficient (K[subscript]p[subscript])", $"{parameters.DermalParameters.PermeabilityCoeff} cm/hr", "DermalPermeabilityCoefficient");
                AddRow("Fraction absorbed through skin (FA)", parameters.DermalParameters.FractionAbsorbed.ToString(), "FractionAbsorbed");
                AddRow("Fraction absorbed in gastrointestinal tract (ABS[subscript]GI[subscript])", parameters.DermalParameters.FractionAbsorbedInGastrointestinalTract.ToString(), "FractionAbsorbedInGITract");
                AddRow("Permeability coefficient ratio (B)", parameters.DermalParameters.CoeffRatioB.DisplayFormattedNumber(), "CoeffRatioB");
                AddRow("Lag time per event (τ[subscript]event[subscript])", $"{parameters.DermalParameters.TauEvent.DisplayFormattedNumber()} hr/event", "TauEvent");
                AddRow("Time to reach steady state (t*)", $"{parameters.DermalParameters.TStar.DisplayFormattedNumber()} hr", "TStar", CellType.SectionEnd);
            }

            Builder.BuildTable(table, TextType.NoSpaceAfter);
            // The dermal units enter the note only when the dermal rows were built. µg/m³ and ppb
            // always appear because the conversion row is always present.
            Builder.BuildNote((ReportHasDermalResults ? CmPerHr | GPerMol | Hr | HrPerEvent : 0) | UgPerM3 | Ppb);
        }

        /// <summary>
        /// One column per report of the group; a value that differs from the default scenario is
        /// shown in bold red.
        /// </summary>
        private void BuildScenarioParametersTable(ResReportData[] reports)
        {
            // Integer division shares 60% among the report columns: four reports get 15 each and
            // three get 20 each, beside the 40% label column.
            var table = new ReportBuilderTable
            {
                Columns = [new() { Width = 40 }, .. reports.Select(x => new ReportBuilderColumn { Width = 60 / reports.Length })],
                NumberOfHeaderRows = 1
            };
            // Headers number each report by its place in AllReports, so "Report 5" in the second
            // group matches the results and activity numbering.
            table.Rows.Add(new() { Cells = [new() { Text = "Parameter", FontStyle = TextFontStyle.Bold, CellType = CellType.Header }, .. reports.Select(x => new ReportBuilderCell { Text = $"Report {Array.IndexOf(AllReports, x) + 1}", TextAlignment = TextAlignment.Center, FontStyle = TextFontStyle.Bold, CellType = CellType.Header })] });

            // A row without a key, or whose key is not in a report's ParameterIsDefault, stays in
            // normal style. Only a key present with false turns that report's cell bold red.
            void AddRow(string label, Func<ResReportData, string> text, Func<ResReportData, string> key = null) =>
                table.Rows.Add(new()
                {
                    Cells = [new() { Text = label }, .. reports.Select(x => new ReportBuilderCell
                    {
                        Text = text(x) ?? string.Empty,
                        TextAlignment = TextAlignment.Center,
                        FontStyle = key != null && x.ParameterIsDefault.TryGetValue(key(x), out var isDefault) && !isDefault ? TextFontStyle.BoldRed : TextFontStyle.None
                    })]
                });
            // A missing entry, such as a second bathroom the house lacks, shows "NA", which is why
            // NA is in this table's note.
            string Value(Dictionary<string, double> values, string key, Func<double, double> convert) => values.TryGetValue(key, out var value) ? convert(value).DisplayFormattedNumber() : "NA";
            // Only the first count start times are joined with ", ". Extra entries in the array
            // are left out.
            string Times(int[] startTimes, int count) => string.Join(", ", startTimes.Take(count).Select(Time));

            AddRow("Scenario", x => $"{x.ResScenario.ScenarioId}. {x.ResScenario.ScenarioName}");
            AddRow("Scenario description", x => x.ResScenario.ScenarioDescription);
            AddRow("Number of persons", x => x.Parameters.NoOfPersons.DisplayFormattedNumber());
            AddRow("Number of bathrooms", x => x.Parameters.NumberOfBathrooms.DisplayFormattedNumber(), x => "NumberOfBathrooms");
            AddRow("Target person", x => x.Parameters.UserSelectionForTargetPerson, x => "TargetPerson");
            AddRow("Bathroom fan when bathrooms are occupied", x => x.Parameters.IsFanOn ? "On" : "Off", x => "BathroomFanWhenBathroomsAreOccupied");
            AddRow("Bathroom door when bathrooms are occupied", x => x.Parameters.IsDoorClosed ? "Closed" : "Open", x => "BathroomDoorWhenBathroomsAreOccupied");
            AddRow("Bathtub #1 location", x => Place(x.Parameters.BathTub1Location), x => "BathTub1Location");
            AddRow("Bathtub #2 location", x => Place(x.Parameters.BathTub2Location), x => "BathTub2Location");
            AddRow("Exhaust fan #1 location", x => Place(x.Parameters.ExhaustFan1Location), x => "ExhaustFan1Location");
            AddRow("Exhaust fan #2 location", x => Place(x.Parameters.ExhaustFan2Location), x => "ExhaustFan2Location");
            AddRow("Clothes washer location", x => Place(x.Parameters.ClothesWasherLocation), x => "ClothesWasherLocation");
            // The volumes entered on the house tab; the model's Vb and Vmh leave out the
            // compartments inside them.
            foreach (var (key, label) in new[] { ("Vs1", "Shower #1 volume (m³)"), ("Vtb1", "Bathroom #1 volume (m³)"), ("Vs2", "Shower #2 volume (m³)"), ("Vtb2", "Bathroom #2 volume (m³)"), ("Vth", "Main house volume (m³)") })
            {
                // The stored volume is divided by 1000 for the m³ column, so 12000 shows as 12.
                AddRow(label, x => Value(x.Parameters.Volumes, key, v => v / 1000), x => key);
            }
            // Residence times are held in minutes; the report shows the air exchange rates.
            foreach (var (key, label) in new[] { ("Rs1", "Shower #1 air exchange rate (ACH)"), ("Rb1", "Bathroom #1 air exchange rate (ACH)"), ("Rs2", "Shower #2 air exchange rate (ACH)"), ("Rb2", "Bathroom #2 air exchange rate (ACH)"), ("Rh", "Main house air exchange rate (ACH)") })
            {
                // Air exchange rate is 60 divided by the residence time in minutes, so a 30-minute
                // residence time shows as 2 ACH.
                AddRow(label, x => Value(x.Parameters.ResidenceTimes, key, v => 60 / v), x => key);
            }
            foreach (var (key, label) in new[] { ("WFRs1", "Shower #1 flow rate (L/min)"), ("WFRs2", "Shower #2 flow rate (L/min)"), ("WFRbs1", "Bathroom #1 sink flow rate (L/min)"), ("WFRbs2", "Bathroom #2 sink flow rate (L/min)"), ("WFRks", "Kitchen sink flow rate (L/min)"), ("Vbt1", "Bathtub #1 volume (L)"), ("Vbt2", "Bathtub #2 volume (L)"), ("VPFt1", "Toilet #1 volume (L/flush)"), ("VPFt2", "Toilet #2 volume (L/flush)"), ("VPCcw", "Clothes washer volume (L/load)"), ("VPCdw", "Dishwasher volume (L/load)"), ("Vus", "Utility sink volume per person (L)"),
                ("Dbs1", "Bathroom #1 sink duration per use (min)"), ("Dbs2", "Bathroom #2 sink duration per use (min)"), ("Dks", "Kitchen sink duration per use (min)"), ("Dcw", "Clothes washer cycle duration (min)"), ("Ddw", "Dishwasher cycle duration (min)") })
            {
                AddRow(label, x => Value(x.Parameters.ApplianceParameters, key, v => v), x => key);
            }
            // The model holds the fans' flows in L/min; they are entered and shown in L/s.
            foreach (var (key, label) in new[] { ("EF1", "Exhaust fan #1 flow rate (L/s)"), ("EF2", "Exhaust fan #2 flow rate (L/s)") })
            {
                // Dividing by 60 turns L/min into L/s, so 3000 L/min shows as 50 L/s.
                AddRow(label, x => Value(x.Parameters.ApplianceParameters, key, v => v / 60), x => key);
            }
            AddRow("Maximum kitchen sink uses per day", x => x.Parameters.MaxKitchenSinkUsesPerDay.DisplayFormattedNumber(), x => "MaxKitchenSinkUsesPerDay");
            // A list of start times is marked by its first time that the default scenario lacks.
            string ChangedStartTime(ResReportData x, string appliance, int count) => Enumerable.Range(0, count).Select(i => $"{appliance}_StartTime_{i}").FirstOrDefault(k => !x.ParameterIsDefault[k]) ?? string.Empty;
            AddRow("Clothes washer start times", x => Times(x.Parameters.ClothesWasherStartTimes, x.Parameters.NumberOfClothesWasherUses), x => ChangedStartTime(x, "CLOTHESWASHER", x.Parameters.NumberOfClothesWasherUses));
            AddRow("Dishwasher start times", x => Times(x.Parameters.DishwasherStartTimes, x.Parameters.NumberOfDishwasherUses), x => ChangedStartTime(x, "DISHWASHER", x.Parameters.NumberOfDishwasherUses));

            // The last row's cells are marked SectionEnd to close the table.
            foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
            Builder.BuildTable(table, TextType.NoSpaceAfter);
            // The note lists every unit abbreviation the rows above can show, including NA.
            Builder.BuildNote(M3 | ACH | LPerMin_WaterUsed | L | LPerFlush | LPerLoad | Min | NA);
        }

        /// <summary>
        /// Each report's showers and tub baths, then each person's day as ResReportData lists it:
        /// the locations the person moves through and the water uses in each. An activity,
        /// location or use that differs from the default scenario is shown in bold red.
        /// </summary>
        private void BuildActivityTables()
        {
            Builder.BuildHeading("Activities", TextFontStyle.SecondaryHeading);

            foreach (var report in AllReports)
            {
                // The number comes from the position in AllReports, matching the headers of the
                // parameter tables.
                var reportNumber = Array.IndexOf(AllReports, report) + 1;
                var parameters = report.Parameters;
                var activities = parameters.ActivityListParameters;
                // Bold red only when the key is present and false. An absent key leaves the cell
                // normal.
                TextFontStyle Style(string key) => report.ParameterIsDefault.TryGetValue(key, out var isDefault) && !isDefault ? TextFontStyle.BoldRed : TextFontStyle.None;
                // A null text becomes empty, so the day table's blank person cells and null
                // activity words are safe for the builders.
                ReportBuilderRow Row(params (string Text, TextFontStyle FontStyle)[] cells) => new() { Cells = [.. cells.Select(x => new ReportBuilderCell { Text = x.Text ?? string.Empty, FontStyle = x.FontStyle })] };
                // Integer division splits 90% among the columns: seven headers get 12 each and
                // five get 18 each.
                ReportBuilderTable Table(params string[] headers) => new()
                {
                    Columns = [.. headers.Select(x => new ReportBuilderColumn { Width = 90 / headers.Length })],
                    NumberOfHeaderRows = 1,
                    Rows = [new() { Cells = [.. headers.Select(x => new ReportBuilderCell { Text = x, FontStyle = TextFontStyle.Bold, CellType = CellType.Header })] }]
                };
                // A table holding only its header row is skipped together with its heading and
                // note. A report with no showers or baths therefore gets no bathing table.
                void Build(ReportBuilderTable table, string heading)
                {
                    if (table.Rows.Count == 1) return;
                    foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
                    Builder.BuildHeading($"Report {reportNumber}. {heading}", TextFontStyle.Bold, TextType.LogoImage);
                    Builder.BuildTable(table, TextType.NoSpaceAfter);
                    Builder.BuildNote(Min);
                }

                var bathingTable = Table("Person", "Activity", "Location", "Start Time", "Duration (min)", "Time in Bathroom After (min)", "Helper");
                for (int person = 1; person <= parameters.NoOfPersons; person++)
                {
                    // Indices run from Shower through BathInTub inclusive, and each activity array
                    // is indexed [activity][person] with persons counted from 1.
                    for (int i = (int)ActivityListIndex.Shower; i <= (int)ActivityListIndex.BathInTub; i++)
                    {
                        if (!activities.HasActivity[i][person]) continue;
                        // This suffix builds keys such as "ActivityType_{i}_2" for person 2, one
                        // for each column of the row.
                        var key = $"_{i}_{person}";
                        // A helper number of 0 or less is shown as "None".
                        var helper = activities.PersonHelpingWithBath[i][person];
                        bathingTable.Rows.Add(Row(($"Person {person}", TextFontStyle.None),
                            (Words(activities.ActivityType[i][person]), Style("ActivityType" + key)),
                            (Place(activities.ActivityLocation[i][person]), Style("ActivityLocation" + key)),
                            (Time(parameters.ActivityStartTime[i][person]), Style("ActivityStartTime" + key)),
                            (parameters.ActivityDuration[i][person].DisplayFormattedNumber(), Style("ActivityDuration" + key)),
                            (parameters.TimeInBathroomAfterActivity[i][person].DisplayFormattedNumber(), Style("TimeInBathroomAfterActivity" + key)),
                            (helper > 0 ? $"Person {helper}" : "None", Style("PersonHelpingWithBath" + key))));
                    }
                }
                Build(bathingTable, "Showers and tub baths of the household");

                // ResReportData lists the shower and tub uses in ApplianceUses order: their start
                // times by type, and their durations and bathroom stays together.
                var bathingUses = new Dictionary<ApplianceTimes, string>();
                // The two counters step separately through ShowerStartTimes and BathTubStartTimes.
                // Their sum minus one indexes ApplianceUsesShowerTubBath, which is shared by both.
                int showers = 0, baths = 0;
                foreach (var use in parameters.ApplianceUses.Where(x => x.ApplianceType is "SHOWER1" or "SHOWER2" or "BATHTUB1" or "BATHTUB2"))
                {
                    // For example, uses SHOWER1, BATHTUB1, SHOWER2 take ShowerStartTimes[0],
                    // BathTubStartTimes[0] and ShowerStartTimes[1], with durations [0], [1] and
                    // [2]. The lists must follow the ApplianceUses order.
                    var start = use.ApplianceType.StartsWith("SHOWER") ? report.ShowerStartTimes[showers++] : report.BathTubStartTimes[baths++];
                    var durationAndStay = report.ApplianceUsesShowerTubBath[showers + baths - 1];
                    // Keyed by the use object itself, so the day table below finds it again from
                    // the same ApplianceUses entries.
                    bathingUses[use] = $"{Place(use.ApplianceType)} at {Time(start)} for {durationAndStay.Item1.DisplayFormattedNumber()} min, then {durationAndStay.Item2} min in the bathroom";
                }

                var dayTable = Table("Person", "Start Time", "Location", "Activity", "Water Uses");
                for (int person = 1; person <= parameters.NoOfPersons; person++)
                {
                    // People's activity lists are indexed from 1, like the person loop.
                    var day = parameters.ActivityListsForAllPeople[person];
                    var personUses = parameters.ApplianceUses.Where(x => x.PersonID == person).ToList();
                    for (int i = 0; i < day.Count; i++)
                    {
                        var activity = day[i];
                        // An activity lasts until the next one starts. The last one runs to 1440,
                        // the minutes in a day; for example, one starting at 1320 covers 1320 to
                        // 1439.
                        var end = i < day.Count - 1 ? day[i + 1].StartTime : 1440;
                        // The range is half-open, so a use starting exactly when the next activity
                        // begins is listed under the next activity.
                        var uses = personUses.Where(x => x.ApplianceStartTime >= activity.StartTime && x.ApplianceStartTime < end).ToList();
                        // One key covering start time and place marks both cells when the person's
                        // stay there differs from the default scenario.
                        var placeStyle = Style($"ActivityStartTimeAndLocation_{person}_{activity.StartTime}_{activity.CompartmentType}");
                        // The person's name is written only on their first row, leaving later rows
                        // blank under it.
                        dayTable.Rows.Add(Row((i == 0 ? $"Person {person}" : null, TextFontStyle.None), (Time(activity.StartTime), placeStyle), (Place(activity.CompartmentType), placeStyle), (Words(activity.ActivityType), TextFontStyle.None),
                            (string.Join(Environment.NewLine, uses.Select(x => bathingUses.TryGetValue(x, out var text) ? text : $"{Place(x.ApplianceType)} at {Time(x.ApplianceStartTime)}")),
                             uses.Any(x => Style($"ApplianceUse_{person}_{x.ApplianceStartTime}_{x.ApplianceType}") == TextFontStyle.BoldRed) ? TextFontStyle.BoldRed : TextFontStyle.None)));
                    }
                }
                Build(dayTable, "Daily activities and water uses of each person");
            }
        }

        /// <summary>
        /// Minutes past midnight are added to today's date before formatting. For example, 90 gives
        /// 1:30 in the morning.
        /// </summary>
        private static string Time(int minutes) => Time(DateTime.Today.AddMinutes(minutes));

        /// <summary>
        /// The formatted time is lowercased so the am/pm marker reads in lower case.
        /// </summary>
        private static string Time(DateTime time) => string.Format(StandardTimeFormat, time).ToLower();

        /// <summary>
        /// "BATHROOM1" becomes "Bathroom #1"; an empty code, as for a second bathroom that the
        /// house lacks, becomes "NA".
        /// </summary>
        private static string Place(string code)
        {
            if (string.IsNullOrEmpty(code)) return "NA";
            // Every trailing 1 and 2 is removed to find the base name. The removed digits become
            // the " #n" suffix, and "SHOWER" with no digit gets no suffix.
            var name = code.TrimEnd('1', '2');
            return (PlaceNames.TryGetValue(name, out var text) ? text : code) + (name.Length < code.Length ? $" #{code.Substring(name.Length)}" : string.Empty);
        }

        /// <summary>
        /// "AdditionalBathroomVisit" becomes "Additional bathroom visit".
        /// </summary>
        private static string Words(string activityType)
        {
            if (string.IsNullOrEmpty(activityType)) return activityType;
            // A space is inserted wherever a lower-case letter is followed by a capital, so
            // "BathInTub" becomes "Bath In Tub". The next line lowers all but the first letter,
            // giving "Bath in tub".
            var words = Regex.Replace(activityType, "(?<=[a-z])(?=[A-Z])", " ");
            return words.Substring(0, 1) + words.Substring(1).ToLower();
        }

        /// <summary>
        /// The report's heading and target person, its results table by exposure group and its
        /// exposure table by location.
        /// </summary>
        private void BuildResults(ResReportData report, int reportNumber)
        {
            Builder.BuildHeading($"Report {reportNumber}: Scenario {report.ResScenario.ScenarioId}, {report.ResScenario.ScenarioName}, bathroom fan {(report.Parameters.IsFanOn ? "on" : "off")}", TextFontStyle.TertiaryHeading);
            // The paragraph ends with the target person's main activities text, taken as given
            // from the report parameters.
            Builder.BuildParagraph($"The target person is person {report.Parameters.TargetPersonID}{(IsMostHighlyExposed ? ", the most highly exposed person in the household" : string.Empty)}. {report.Parameters.TargetPersonMainActivitiesText}");

            // Headers follow the same Metric-then-US order as the concentration cells added for
            // each row below, keeping columns aligned.
            var unitHeaders = new List<string>();
            if (Units.HasFlag(Units.Metric)) unitHeaders.Add("µg/m³");
            if (Units.HasFlag(Units.US)) unitHeaders.Add("ppb");
            // ResReportData clears the dermal doses when the chemical's dermal coefficients fail
            // its check.
            var hasDermalResults = ReportHasDermalResults && !report.Flags.HasFlag(ReportDataFlags.FewerThan5PointsInSimulatedConcentrationInWaterDuringShowerEvents);
            // "NC" marks a route the report lacks. A route that is present but has no value shows
            // a dash instead.
            string Result(double? value, bool isAvailable) => !isAvailable ? "NC" : value.HasValue ? value.DisplayFormattedNumber() : "—";

            Builder.BuildHeading($"Table {reportNumber}a. Daily exposure concentrations and doses of the target person by exposure group", TextFontStyle.Bold, TextType.LogoImage);
            // The widths add to 100 with both units (25 + 30 + 45) and to 85 with one unit.
            var table = new ReportBuilderTable
            {
                Columns = [new() { Width = 25 }, .. unitHeaders.Select(x => new ReportBuilderColumn { Width = 15 }), new() { Width = 15 }, new() { Width = 15 }, new() { Width = 15 }],
                NumberOfHeaderRows = 1
            };
            table.Rows.Add(new()
            {
                Cells = [.. new[] { "Exposure Group" }
                    .Concat(unitHeaders.Select(x => $"Daily Exposure Concentration{Environment.NewLine}({x})"))
                    .Concat(new[] { "Inhalation Dose", "Dermal Dose", "Inhalation and Dermal Dose" }.Select(x => $"{x}{Environment.NewLine}(µg/kg/day)"))
                    .Select(x => new ReportBuilderCell { Text = x, TextAlignment = TextAlignment.Center, FontStyle = TextFontStyle.Bold, CellType = CellType.Header })]
            });
            foreach (var result in report.ResultTable)
            {
                var cells = new List<ReportBuilderCell> { new() { Text = result.AgeGroupName } };
                if (Units.HasFlag(Units.Metric)) cells.Add(new() { Text = Result(result.AvgInhalationConcentration, ReportHasInhalationResults), TextAlignment = TextAlignment.Center });
                if (Units.HasFlag(Units.US)) cells.Add(new() { Text = Result(result.AvgInhalationConcentrationPpb, ReportHasInhalationResults), TextAlignment = TextAlignment.Center });
                cells.Add(new() { Text = Result(result.AvgInhalationDose, ReportHasInhalationResults), TextAlignment = TextAlignment.Center });
                cells.Add(new() { Text = Result(result.AvgDermalDose, hasDermalResults), TextAlignment = TextAlignment.Center });
                // The combined dose needs both routes, so it shows "NC" when either one is
                // missing.
                cells.Add(new() { Text = Result(result.AvgInhalationDermalPlusDose, ReportHasInhalationResults && hasDermalResults), TextAlignment = TextAlignment.Center });
                table.Rows.Add(new() { Cells = [.. cells] });
            }
            foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
            Builder.BuildTable(table, TextType.NoSpaceAfter);
            // The NC note is added when any dose column can hold "NC", that is, when either route
            // is missing.
            Builder.BuildNote((Units.HasFlag(Units.Metric) ? UgPerM3 : 0) | (Units.HasFlag(Units.US) ? Ppb : 0) | UgPerKgPerDay | (!ReportHasInhalationResults || !hasDermalResults ? NC : 0));
            // When some but not all reports are one-person, the note goes under that report's own
            // table instead of under the Results heading.
            if (!Is1PersonReport && report.Parameters.NoOfPersons == 1)
            {
                Builder.BuildParagraph(OnePersonHouseholdText);
            }

            Builder.BuildHeading($"Table {reportNumber}b. Time-weighted average exposure concentrations of the target person by location", TextFontStyle.Bold, TextType.LogoImage);
            // Location takes 40% and exposure time 15%, then 15% per unit column and 15% for the
            // percent column.
            table = new ReportBuilderTable
            {
                Columns = [new() { Width = 40 }, new() { Width = 15 }, .. unitHeaders.Select(x => new ReportBuilderColumn { Width = 15 }), new() { Width = 15 }],
                NumberOfHeaderRows = 1
            };
            table.Rows.Add(new()
            {
                Cells = [.. new[] { "Location", $"Exposure Time{Environment.NewLine}(min/day)" }
                    .Concat(unitHeaders.Select(x => $"Average Exposure Concentration{Environment.NewLine}({x})"))
                    .Concat([$"Percent of Daily Exposure{Environment.NewLine}(%)"])
                    .Select(x => new ReportBuilderCell { Text = x, TextAlignment = TextAlignment.Center, FontStyle = TextFontStyle.Bold, CellType = CellType.Header })]
            });
            foreach (var exposure in report.ResultTableExposure)
            {
                // Exposure time is cast to int, which truncates it, so 12.7 min shows as 12.
                var cells = new List<ReportBuilderCell> { new() { Text = exposure.LocationName }, new() { Text = ((int)exposure.ExposureTime).DisplayFormattedNumber(), TextAlignment = TextAlignment.Center } };
                if (Units.HasFlag(Units.Metric)) cells.Add(new() { Text = Result(exposure.AvgExposure, ReportHasInhalationResults), TextAlignment = TextAlignment.Center });
                if (Units.HasFlag(Units.US)) cells.Add(new() { Text = Result(exposure.AvgExposurePpb, ReportHasInhalationResults), TextAlignment = TextAlignment.Center });
                cells.Add(new() { Text = Result(exposure.Percent, ReportHasInhalationResults), TextAlignment = TextAlignment.Center });
                table.Rows.Add(new() { Cells = [.. cells] });
            }
            foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
            Builder.BuildTable(table, TextType.NoSpaceAfter);
            // Every value column here depends on inhalation, so NC is noted only when inhalation
            // is missing.
            Builder.BuildNote(MinPerDay | (Units.HasFlag(Units.Metric) ? UgPerM3 : 0) | (Units.HasFlag(Units.US) ? Ppb : 0) | Percent | (!ReportHasInhalationResults ? NC : 0));
        }

        /// <summary>
        /// Figures 1 and 2 are the charts of the report the settings screen drew them from (the
        /// last RME report of a default run, the only report of a custom one), looked up under the
        /// key it stored them with; figure 3 is the activity pattern, drawn whole on screen and in
        /// its two halves, "3.1" and "3.2", in the Word report.
        /// </summary>
        private void BuildFigures()
        {
            // A default run takes the index of the last RME setting set, and a custom run takes 0.
            // Math.Min then clamps it to the last report when there are fewer reports.
            var reportIndex = IsDefaultReport ? GlobalSettings.DefaultReportRmeSettings.Length - 1 : 0;
            var data = AllReports[Math.Min(reportIndex, NumberOfReports - 1)];
            var figures = new List<Tuple<string, string, string[]>>();

            foreach (var chartType in new[] { ChartType.Figure1, ChartType.Figure2 })
            {
                // Each report index owns two settings slots, one for each chart, so the two charts
                // read neighbouring indices.
                var settingIndex = reportIndex * 2 + (int)chartType - 1;
                var reportImage = new ReportImage
                {
                    ScenarioId = data.CustomSettingsService.GetCustomSetting<int>("ResScenario.ScenarioId", settingIndex, data.OverrideSettings),
                    IsFanOn = data.CustomSettingsService.GetCustomSetting<bool>("ResScenario.IsFanOn", settingIndex, data.OverrideSettings),
                    ImageNumber = (int)chartType
                };
                // Charts show air concentrations, so they are drawn only when the report has
                // inhalation results. A chart image that is missing is skipped without a caption.
                if (ReportHasInhalationResults && ChartImages != null && ChartImages.TryGetValue(reportImage, out var chartImage))
                {
                    figures.Add(Tuple.Create(chartImage, chartType == ChartType.Figure1
                        ? $"Figure 1. Air concentrations in each location of the house, scenario {reportImage.ScenarioId}, bathroom fan {(reportImage.IsFanOn ? "on" : "off")}"
                        : $"Figure 2. Air concentrations breathed by the target person in each location, scenario {reportImage.ScenarioId}, bathroom fan {(reportImage.IsFanOn ? "on" : "off")}", new string[0]));
                }
            }

            // Figure 3 needs its whole image under "3". Either half, "3.1" or "3.2", is left out
            // when absent.
            if (FigureImages != null && FigureImages.TryGetValue("3", out var figureImage))
            {
                figures.Add(Tuple.Create(figureImage, "Figure 3. Activity patterns of the household members over the day",
                    new[] { "3.1", "3.2" }.Where(FigureImages.ContainsKey).Select(x => FigureImages[x]).ToArray()));
            }

            // Without any figure there is no page break and no Figures heading.
            if (figures.Count == 0) return;

            Builder.BuildPageBreak(DisplayLocation.Word);
            Builder.BuildHeading("Figures", TextFontStyle.PrimaryHeading);
            foreach (var figure in figures)
            {
                Builder.BuildHeading(figure.Item2, TextFontStyle.Bold);
                // The caption's text before its first period, such as "Figure 1", serves as the
                // image name. The third value passes the halves used in the Word report.
                Builder.BuildImage(figure.Item1, figure.Item2.Split('.')[0], figure.Item2, figure.Item3);
            }
        }
    }
}
