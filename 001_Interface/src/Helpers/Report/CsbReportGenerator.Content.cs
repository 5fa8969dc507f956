/*
 * Builds the whole exposure report in one pass. GenerateReport first derives scenario flags from
 * Report.Parameters. It then sends headings, paragraphs, tables, notes, images and page breaks to
 * Builder in reading order. Each item carries DisplayLocation flags that send it to the XAML view,
 * the DisplayLocation.Word export, or both. Every statistic is read through a string key that
 * joins an age group, location or measure name with an exposure group key and a CTE/RME or
 * Mean/50th/95th suffix. The flags set at the top decide which rows, tables and figures appear and
 * how they are numbered, and Builder.FinishReport must stay the final call.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Business;
using Business.Calculators;
using BusinessObjects.Model;
using Core;
using static Core.AbbreviationType;
using static Core.ReportDataFlags;
using static Core.StringExtensions;
using static Core.DoubleExtensions;
using static Core.IntExtensions;
using static BusinessObjects.Model.ModelConstants;

namespace Interface.Helpers.Report
{
    /// <summary>
    /// Declares no fields of its own. Report, Builder, Units, ChartImages, Title, the subtitles and
    /// the scenario flags are declared in the other parts and in ReportGeneratorBase, and
    /// GenerateReport reads and assigns them.
    /// </summary>
    public partial class CsbReportGenerator : ReportGeneratorBase
    {
        /// <summary>
        /// The progress callback is only passed on to the base implementation, and nothing in this
        /// override reports progress itself. The output is produced entirely through Builder calls,
        /// so the order of statements below is the order of the finished report.
        /// </summary>
        public override void GenerateReport(Action<double> updateUiProgressAction = null)
        {
            // The base call comes before anything else. Every later statement reads Report,
            // Builder or Units, so no report content should be emitted ahead of this call.
            base.GenerateReport(updateUiProgressAction);
            // Setting this flag to true means every later "!CalculationResultsAreRounded ?
            // value.ToString() : value.DisplayFormattedNumber()" choice takes the
            // DisplayFormattedNumber branch for simulation results.
            CalculationResultsAreRounded = true;
            // Route availability is decided by exact string comparison. "Inhalation and Dermal"
            // sets both flags, and "Inhalation" or "Dermal" set one each. Any other string sets
            // neither, and then every concentration and dose cell later prints "NC".
            ReportHasInhalationResults = Report.Parameters.ExposureRoutesAvailable == "Inhalation" || Report.Parameters.ExposureRoutesAvailable == "Inhalation and Dermal";
            ReportHasDermalResults = Report.Parameters.ExposureRoutesAvailable == "Dermal" || Report.Parameters.ExposureRoutesAvailable == "Inhalation and Dermal";
            IsShowerScenario = Report.Parameters.CsbScenario.HasCommunalShower;
            // PercentOfPeopleTakingShowers is a fraction: the report multiplies it by 100 for
            // display. At 1 everyone showers and a single group is reported. At 0.75 the shower
            // and non-shower users get separate tables and figures. Bathroom-only scenarios are
            // never split, whatever the fraction holds.
            ShowSeparateShowerBathroomStats = IsShowerScenario && Report.Parameters.PercentOfPeopleTakingShowers != 1;
            IsDefaultScenario = Report.Parameters.IsDefaultScenario;
            // The ParameterIsDefault entry "ModifiedScenario" is false when the scenario was
            // changed. That makes IsModified true, which adds "Modified" in bold red to the
            // scenario type row of the first table.
            IsModified = !Report.ParameterIsDefault["ModifiedScenario"];
            // Only the exact value "Other Building" counts as another building type. In that case
            // the user-supplied Report.OtherBuildingType text replaces the building type in the
            // scenario description, and it is appended to the building type row.
            IsOtherBuilding = Report.Parameters.CsbScenario.BuildingType == "Other Building";
            Title = "NORLABEX SHOWER Model Report";
            var buildingType = "";

            // Maps the stored building type to the wording used in the subtitle. Only "Daycare" is
            // renamed, to "Commercial Daycare"; the other four listed cases pass through
            // unchanged. Any unlisted value, including "Other Building", falls to the default case
            // and shows Report.OtherBuildingType instead.
            switch (Report.Parameters.CsbScenario.BuildingType)
            {
                case "School":
                    buildingType = "School";
                    break;
                case "Daycare":
                    buildingType = "Commercial Daycare";
                    break;
                case "Office":
                    buildingType = "Office";
                    break;
                case "Dorm or Barracks":
                    buildingType = "Dorm or Barracks";
                    break;
                case "Commercial Gym":
                    buildingType = "Commercial Gym";
                    break;
                default:
                    buildingType = Report.OtherBuildingType;
                    break;
            }

            // Example: a default Office scenario for 25 people with showers produces "Default
            // Office Scenario" and "25-Person Shower and Locker Room Facility". A custom
            // bathroom-only school scenario for 1 person produces "Custom School Scenario" and
            // "1-Person Bathroom-only Facility".
            Subtitle1 = (IsDefaultScenario ? "Default " : "Custom ") + buildingType + " Scenario";
            Subtitle2 = Report.Parameters.NoOfPersons + "-Person " + (IsShowerScenario ? "Shower and Locker Room Facility" : "Bathroom-only Facility");
            // The main header goes to the XAML view only. The export instead gets a table of
            // contents and a boxed contact note, followed by a page break so the first section
            // heading starts on a fresh export page.
            Builder.BuildMainHeader(Title, Subtitle1, Subtitle2, TextType.None, DisplayLocation.Xaml);
            Builder.BuildTableOfContents(DisplayLocation.Word);
            Builder.BuildBox(new ReportBuilderBox
            {
                Text = $"If you have questions about this report or NORLABEX's SHOWER model, send an email to help@support.example",
                WidthPercent = 50,
                HeightForWordOnly = 60,
            },
                displayLocation: DisplayLocation.Word);

            Builder.BuildPageBreak(DisplayLocation.Word);
            Builder.BuildHeading("Site and Model Input Information",
                displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            // Site and model input information table
            var table = new ReportBuilderTable()
            {
                Columns =
                        [
                            new() { Width = 40 }, // Left - Information
                            new() { Width = 50 }  // Right - Report Setting
                        ]
            };
            // tableRows is an alias for table.Rows. Rows appear in the order they are added: one
            // Header row, then a Subheader row opening each section, then label/value pairs. A
            // SectionEnd row closes each section.
            var tableRows = table.Rows;
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                        [
                            new()
                            {
                                Text = "Information",
                                FontStyle = TextFontStyle.Bold,
                                CellType = CellType.Header
                            },
                            new()
                            {
                                Text = "Report Setting",
                                FontStyle = TextFontStyle.Bold,
                                CellType = CellType.Header
                            }
                        ]
            });
            // Subheader rows carry the section title in the first cell and an empty second cell.
            // Both cells are marked Subheader so the builder can style the whole row as a section
            // band.
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                    [
                        new() { Text = "Site Information", FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader  },
                        new() { Text = string.Empty, CellType = CellType.Subheader },
                    ]
            });
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                        [
                            new() { Text = "Site name:" },
                            new() { Text = Report.SiteName }
                        ]
            });
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                        [
                            new() { Text = "Address:" },
                            new() { Text = Report.SiteFullAddress }
                        ]
            });
            // The version text comes from ApplicationVersion.DisplayVersion at the time the report
            // runs, not from the stored simulation parameters.
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                        [
                            new() { Text = "Application:" },
                            new() { Text = $"Version {ApplicationVersion.DisplayVersion}" }
                        ]
            });
            // Leading zeros are removed from the stored CAS number before display. For example,
            // "00012-34-5" becomes "12-34-5". A value made only of zeros would become an empty
            // cell.
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                        [
                            new() { Text = "CASRN:" },
                            new() { Text = Report.ChemicalCasNumber.TrimStart('0') }
                        ]
            });
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                        [
                            new() { Text = "Contaminant:" },
                            new() { Text = Report.ChemicalName }
                        ]
            });
            // The synonym row is marked SectionEnd so the Site Information block closes before the
            // Model Input Information subheader starts.
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                        [
                            new() { Text = "Synonym:", CellType = CellType.SectionEnd },
                            new() { Text = Report.ChemicalInfo, CellType = CellType.SectionEnd }
                        ]
            });
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                        [
                            new()
                            {
                                Text = "Model Input Information",
                                FontStyle = TextFontStyle.Bold,
                                CellType = CellType.Subheader
                            },
                            new()
                            {
                                Text = string.Empty,
                                CellType = CellType.Subheader
                            }
                        ]
            });
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                    [
                        new() { Text = "Chemical name:" },
                        new() { Text = Report.ChemicalName }
                    ]
            });
            // This row shows the pattern used for every input value in the report. When
            // ParameterIsDefault for the key is false, the value prints in BoldRed. That is the
            // red highlighting that the custom-scenario paragraph later tells readers to look for.
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                        [
                            new() { Text = "Chemical properties:" },
                            new()
                            {
                                Text = !Report.ParameterIsDefault["AllChemicalProperties"] ? "Custom" : "Default",
                                FontStyle = !Report.ParameterIsDefault["AllChemicalProperties"] ? TextFontStyle.BoldRed : TextFontStyle.None
                            }
                        ]
            });
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                        [
                            new() { Text = "Exposure routes available:" },
                            new()
                            {
                                Text = Report.Parameters.ExposureRoutesAvailable,
                                FontStyle = !Report.ParameterIsDefault["ExposureRoute"] ? TextFontStyle.BoldRed : TextFontStyle.None
                            }
                        ]
            });
            // The three concentration rows take preformatted strings from Report as they are. No
            // unit conversion or rounding happens here.
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                         [
                             new() { Text = "Water concentration:" },
                            new() { Text = Report.ConcentrationInWater }
                         ]
            });
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                         [
                             new() { Text = "Outdoor air concentration:" },
                            new() { Text = Report.ConcentrationInAir }
                         ]
            });
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                         [
                             new() { Text = "Main building air concentration:" },
                            new() { Text = Report.ConcentrationInMainBuilding }
                         ]
            });
            // The pieces are joined with spaces, and Trim removes the leading space when the
            // scenario is not modified. Example: an unmodified custom bathroom scenario gives
            // "Custom Bathroom Scenario". A modified default shower scenario gives "Modified
            // Default Shower and Locker Room Scenario" in BoldRed.
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                         [
                             new() { Text = "Scenario type:" },
                             new()
                             {
                                 Text = $"{(IsModified ? "Modified" : string.Empty)} {(IsDefaultScenario ? "Default" : "Custom")} {(IsShowerScenario ? "Shower and Locker Room" : "Bathroom")} Scenario".Trim(),
                                 FontStyle = IsModified ? TextFontStyle.BoldRed : TextFontStyle.None
                             }
                         ]
            });
            // For "Other Building" the user's building type is appended in parentheses after the
            // stored type. Listed building types show the stored type alone.
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                         [
                             new() { Text = "Building type:" },
                             new()
                             {
                                 Text = Report.Parameters.CsbScenario.BuildingType + (IsOtherBuilding ? $"({Report.OtherBuildingType})" : "")
                             }
                         ]
            });
            tableRows.Add(new ReportBuilderRow()
            {
                Cells =
                         [
                             new() { Text = "Number of persons using the facility:" },
                          new() { Text = Report.Parameters.NoOfPersons.ToString() }
                         ]
            });

            // The shower percentage row exists only for shower scenarios. It is the fraction times
            // 100 passed through DisplayFormattedNumber, so a stored 0.75 shows as "75%".
            if (IsShowerScenario)
            {
                tableRows.Add(new ReportBuilderRow()
                {
                    Cells =
                         [
                             new() { Text = "Percent of people taking showers:" },
                          new() { Text = (Report.Parameters.PercentOfPeopleTakingShowers * 100).DisplayFormattedNumber() + "%" }
                         ]
                });
            }
            // Whatever row ended up last (the shower percentage row or the person count row) is
            // forced to SectionEnd so the table closes cleanly. Every later table repeats this
            // step just before BuildTable.
            foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
            // This table alone is built with the SpecialTable text type together with
            // NoSpaceBefore. The later tables use NoSpaceAfter instead.
            Builder.BuildTable(table, TextType.NoSpaceBefore | TextType.SpecialTable, DisplayLocation.Xaml | DisplayLocation.Word);

            Builder.BuildHeading("Generating Hazard Quotients and Cancer Risk Estimates", displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            Builder.BuildParagraph("To generate hazard quotients and cancer risk estimates, you should export the results of this simulation to a SHOWER model PHAST Export file, which you can then import into NORLABEX’s Public Health Assessment Site Tool (PHAST). Instructions for exporting results for your SHOWER model scenario can be found in the SHOWER model user’s guide. Instructions for importing the SHOWER model PHAST Export file into PHAST can be found in the PHAST user’s guide. Training videos are also available from the PHAST resource page.", displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            Builder.BuildHeading("Scenario Description", TextFontStyle.PrimaryHeading, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            // The conditional operator binds looser than +. For a listed building type the text is
            // therefore the lowercased type plus " or similar setting" for Commercial Gym or
            // Office only. For Other Building it is the lowercased user text alone. Examples:
            // "office or similar setting", "school", "dorm or barracks".
            var scenarioDescription = IsOtherBuilding ? Report.OtherBuildingType.ToLower() : Report.Parameters.CsbScenario.BuildingType.ToLower() + (Report.Parameters.CsbScenario.BuildingType == "Commercial Gym" || Report.Parameters.CsbScenario.BuildingType == "Office" ? " or similar setting" : "");
            // Rounded to two significant digits for the sentence only. It appears only when the
            // scenario is both default and a shower scenario.
            var showerPercent = (Report.Parameters.PercentOfPeopleTakingShowers * 100).RoundToSignificantDigits(2) + "%";
            // Builds the opening description. "person" or "persons" depends on whether NoOfPersons
            // equals 1. The article is "an" when the first letter of the lowercased description is
            // a vowel, so "office…" gets "an" and "school" gets "a". Substring(0, 1) requires a
            // non-empty description. Example: "…of a shower and locker room facility used by 40
            // persons in a commercial gym or similar setting in which 80% of persons take
            // showers…".
            var paragraph = $"This report is for a {(IsDefaultScenario ? "default" : "custom")} scenario Monte Carlo simulation of a {(IsShowerScenario ? "shower and locker room" : "bathroom")} facility used by {Report.Parameters.NoOfPersons}{(Report.Parameters.NoOfPersons != 1 ? " persons" : " person")} in {("aeiou".Contains(scenarioDescription.Substring(0, 1)) ? "an " : "a ")}{scenarioDescription}{(IsDefaultScenario && IsShowerScenario ? $" in which {showerPercent} of persons take showers (NORLABEX 2024a)" : "")}. It provides information about the scenario parameters and the central tendency exposure (CTE) and reasonable maximum exposure (RME) results of the Monte Carlo simulation for {Report.Parameters.NoOfPersons}{(Report.Parameters.NoOfPersons != 1 ? " persons" : " person")}.";
            paragraph += " This report uses scientific notation for numbers greater than 10,000 (1.0E+4) or less than 0.001 (1.0E-3).";

            // A default scenario gets the paragraph as one plain run. A custom scenario appends a
            // sentence whose word "red" is a separate BoldRed run, so the explanation is shown in
            // the same style as the highlighted values.
            if (IsDefaultScenario)
            {
                Builder.BuildParagraph(paragraph, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            }
            else
            {
                Builder.BuildParagraph(
                    new List<Tuple<string, TextFontStyle>>
                    {
                        Tuple.Create(paragraph + " Parameter values in this custom scenario that differ from the default parameters for the standard scenario are highlighted in ", TextFontStyle.None),
                        Tuple.Create("red", TextFontStyle.BoldRed),
                        Tuple.Create(".", TextFontStyle.None)
                    },
                    displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            }

            // Fixed explanation of how CTE and RME are derived. It is emitted for every scenario,
            // whatever the flags hold.
            paragraph = "Unlike residential scenarios, which predefine resident activity patterns and specify a target person for calculating results, communal shower and bathroom scenarios do not predefine facility user activity patterns or specify a target person.";
            paragraph += " Instead, they use Monte Carlo methods to randomly generate activity patterns based on input parameter distributions, and then derive CTE and RME statistics from the inhalation concentration and dermal dose distributions in the simulation output.";
            paragraph += " The CTE result is the exposure for the person with the 50ᵗʰ percentile (median) exposure across all Monte Carlo iterations, and the RME result is the exposure for the person with the 95ᵗʰ percentile exposure.";

            Builder.BuildParagraph(paragraph, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            // Only split shower scenarios get this paragraph. It names Tables S1/S2 for showering
            // users and S3/S4 for the others, which matches the numbering produced by the summary
            // loop below.
            if (ShowSeparateShowerBathroomStats)
            {
                paragraph = "For shower and locker room facilities where less than 100% of facility users shower, the SHOWER model reports statistics separately for facility users who shower and for those who do not shower.";
                paragraph += " Health assessors should use results for facility users who shower (Table S1 and Table S2) in their reports because their exposures are higher.";
                paragraph += " Results for facility users who do not shower (Table S3 and Table S4) are provided for additional information.";

                Builder.BuildParagraph(paragraph, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            }

            // The iteration count is cast to double before DisplayFormattedNumber here and
            // inserted twice in the same sentence. Table 10 later formats the same count without
            // the cast.
            paragraph = $"The Monte Carlo simulation conducted for this report generated {((double)Report.Parameters.NumberOfMonteCarloIterations).DisplayFormattedNumber()} iterations of the scenario. Because each of the {((double)Report.Parameters.NumberOfMonteCarloIterations).DisplayFormattedNumber()} iterations is randomly generated, the report output may change slightly from simulation to simulation.";

            Builder.BuildParagraph(paragraph, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            Builder.BuildParagraph("The Resources page, which is available from the SHOWER model home screen, lists references that describe the SHOWER model and provide instructions for health assessors on how to use the model results in public health documents. The documents referenced on the Resources page in the SHOWER model may be accessed through PHAST.", displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            Builder.BuildHeading("Quick Summary", TextFontStyle.PrimaryHeading, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            // Tables S1 through S4: exposure and dose in quick summary
            var exposureGroupKeys = ShowSeparateShowerBathroomStats
                ? new[] { "PersonsWhoShower", "PersonsWhoDontShower" }
                : (IsShowerScenario
                    ? new[] { "PersonsWhoShower" }
                    : new[] { "PersonsWhoDontShower" }
                );

            // exposureGroupKeys holds both keys in a split scenario, "PersonsWhoShower" alone for
            // an unsplit shower scenario, and "PersonsWhoDontShower" alone for a bathroom-only
            // one. Index 0 is always the first group. Each pass of this loop emits a concentration
            // table and a dose table for one group.
            for (var i = 0; i < exposureGroupKeys.Length; i++)
            {
                var exposureGroupKey = exposureGroupKeys[i];
                // Index 1 always means non-showering users. Index 0 is "all persons using the
                // facility" unless the scenario is split. So a bathroom-only scenario labels its
                // single PersonsWhoDontShower group as all persons. Every later loop repeats this
                // expression, so wording changes must be made in all of them together.
                var exposureGroupDescription = i != 0 ? "persons who do not shower in the facility" :
                    (!ShowSeparateShowerBathroomStats ? "all persons using the facility" : "persons who shower in the facility");

                // Table numbers come from the loop index: i = 0 gives S1 and S2, and i = 1 gives
                // S3 and S4. These numbers must stay in step with the fixed references in the
                // split-scenario paragraph above.
                var tableNumber = ((i * 2) + 1).ToString();
                // The "not calculated" wording is used only when dermal results exist and
                // inhalation results do not. When neither route is available, the 24-hour
                // concentration sentence is used instead, even though the table cells will show
                // "NC".
                var table1Description = $"Table S{tableNumber} shows the CTE and RME average daily exposure concentrations for {exposureGroupDescription}.{(ReportHasDermalResults && !ReportHasInhalationResults ? $" However, because the selected chemical does not have f values, daily exposure concentrations were not calculated and Table S{tableNumber} does not display results." : " These daily exposure concentrations are 24-hour exposure concentrations derived from the exposure people experience while in the building.")}";

                Builder.BuildParagraph(table1Description, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
                // The builder's runtime type is checked. When it is ReportBuilderWord the heading
                // also gets NoSpaceAfter; otherwise it gets TextType.None. LogoImage is combined
                // with either choice.
                Builder.BuildHeading($"Table S{tableNumber}. CTE and RME daily exposure concentrations for {exposureGroupDescription}", TextFontStyle.Bold, (Builder.GetType() == typeof(ReportBuilderWord) ? TextType.NoSpaceAfter : TextType.None) | TextType.LogoImage, DisplayLocation.Xaml | DisplayLocation.Word);

                List<ReportBuilderColumn> columns = [];
                List<ReportBuilderCell> cells = [];

                // The concentration column header shows µg/m³ whenever the metric flag is set, and
                // ppb otherwise.
                string[] headers =
                [
                    "Exposure Type",
                    "Percentile Exposure",
                    $"Daily Exposure Concentration{Environment.NewLine}({(Units.HasFlag(Units.metric) ? "µg/m³" : "ppb")})"
                ];
                columns.Add(new() { Width = 12 });
                columns.Add(new() { Width = 18 });
                columns.Add(new() { Width = 24 });

                foreach (string header in headers)
                    cells.Add(new ReportBuilderCell() { Text = header, ColumnSpan = 1, TextAlignment = TextAlignment.Center, FontStyle = TextFontStyle.Bold, CellType = CellType.Header });

                // The header cells collected above become the table's single header row. The
                // collection expressions copy the lists, so reassigning cells inside the
                // percentile loop does not change the header.
                table = new ReportBuilderTable
                {
                    Columns = [.. columns],
                    Rows = [new ReportBuilderRow() { Cells = [.. cells] }],
                    NumberOfHeaderRows = 1
                };

                // Produces one row for CTE and one for RME. The second cell is the matching
                // percentile label: "50ᵗʰ" for CTE and "95ᵗʰ" for RME.
                foreach (string percentile in new[] { "CTE", "RME" })
                {
                    cells = [new ReportBuilderCell() { Text = percentile, TextAlignment = TextAlignment.Center }];
                    var ordinal = percentile == "CTE" ? "50" : (percentile == "RME" ? "95" : "");
                    ordinal = ordinal != "" ? ordinal + "ᵗʰ" : "";
                    cells.Add(new ReportBuilderCell() { Text = ordinal, TextAlignment = TextAlignment.Center });

                    // Exposures
                    if (ReportHasInhalationResults)
                    {
                        // The statistic is stored in µg/m³ under a key such as
                        // "AverageDailyExposureConcentration_UGM3_PersonsWhoShower_RME". The
                        // metric cell shows it directly. The English cell converts it to ppb using
                        // the chemical's molecular weight. When both unit flags are set, both
                        // cells are added to the row.
                        var ugm3 = Report.Parameters.SimulationResultStatistics[$"AverageDailyExposureConcentration_UGM3_{exposureGroupKey}_{percentile}"];
                        if (Units.HasFlag(Units.metric)) cells.Add(new ReportBuilderCell() { Text = !CalculationResultsAreRounded ? ugm3.ToString() : ugm3.DisplayFormattedNumber(), TextAlignment = TextAlignment.Center });
                        if (Units.HasFlag(Units.english)) { var ppb = UnitConversions.ConvertUGM3ToPpb(ugm3, Report.Parameters.MolecularWeight); cells.Add(new ReportBuilderCell() { Text = !CalculationResultsAreRounded ? ppb.ToString() : ppb.DisplayFormattedNumber(), TextAlignment = TextAlignment.Center }); }
                    }
                    else cells.Add(new() { Text = "NC", TextAlignment = TextAlignment.Center });

                    table.Rows.Add(new() { Cells = [.. cells] });
                }

                foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
                Builder.BuildTable(table, TextType.NoSpaceAfter, DisplayLocation.Xaml | DisplayLocation.Word);

                // The note lists the concentration unit matching the header, plus the CTE and RME
                // abbreviations. NC is added only when the cells above printed "NC".
                var abbrev = (Units.HasFlag(Units.metric) ? UgPerM3 : Ppb) | Cte | Rme;
                if (!ReportHasInhalationResults) { abbrev |= NC; }
                Builder.BuildNote(abbrev, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

                tableNumber = ((i * 2) + 2).ToString();
                // The dermal description says showering only for shower scenarios and only for the
                // showering group. Otherwise the contact is from hand washing alone, in the locker
                // room or the bathroom. Commercial Gym scenarios add a remark about the youngest
                // age groups for the showering group only. Without dermal results the text says
                // the doses were not calculated.
                var table2Description = ReportHasDermalResults
                    ? $"Table S{tableNumber} presents the CTE and RME dermal doses from contact with water for {exposureGroupDescription}. " +
                      $"This contact occurs {(IsShowerScenario && exposureGroupKey == "PersonsWhoShower" ? "from showering and " : "")}from hand washing while in the {(IsShowerScenario ? "locker room" : "bathroom")}. " +
                      $"These dermal doses should be compared to oral health guidelines when evaluating the risk for harmful effects." +
                      $"{(Report.Parameters.CsbScenario.BuildingType == "Commercial Gym" && exposureGroupKey == "PersonsWhoShower" ? " Health assessors may wish to omit results for the birth to < 1 year and 1 to < 2 years exposure groups if children from those groups are not showering in this facility." : "")}"
                    : $"Table S{tableNumber} presents the CTE and RME dermal doses from contact with water for {exposureGroupDescription}. However, because the selected chemical does not have dermal coefficients, administered dermal doses were not calculated and Table S{tableNumber} does not display results.";

                Builder.BuildParagraph(table2Description, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
                Builder.BuildHeading($"Table S{tableNumber}. CTE and RME daily administered dermal dose for {exposureGroupDescription}", TextFontStyle.Bold, TextType.LogoImage, DisplayLocation.Xaml | DisplayLocation.Word);

                columns = new List<ReportBuilderColumn>();

                columns.Add(new() { Width = 60 });
                columns.Add(new() { Width = 20 });
                columns.Add(new() { Width = 20 });

                // Three columns: an age-group label at 60 and the CTE and RME doses at 20 each.
                // The header row is built inline and marked as the only header row.
                table = new ReportBuilderTable()
                {
                    Columns = columns.ToArray(),
                    Rows =
                    [
                        new ReportBuilderRow()
                        {
                            Cells =
                            [
                                new()
                                {
                                    Text = "Exposure Group",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                },
                                new()
                                {
                                    Text = $"CTE Dermal Dose{Environment.NewLine}(µg/kg/day)",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                },
                                new()
                                {
                                    Text = $"RME Dermal Dose{Environment.NewLine}(µg/kg/day)",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                }
                            ]
                        }
                    ],
                    NumberOfHeaderRows = 1
                };

                // One row per entry in Report.Parameters.AgeGroups, in that collection's order.
                // Keys join the age group description, the exposure group and "_DermalDose", for
                // example "Adult_PersonsWhoShower_DermalDose" followed by "_CTE" or "_RME".
                foreach (var ageGroup in Report.Parameters.AgeGroups)
                {
                    var doseResultsKey = ageGroup.AgeGroupDescription + "_" + exposureGroupKey + "_DermalDose";

                    // The lookups happen only when dermal results exist; otherwise cte and rme
                    // stay null and are never read. The statistics therefore only need dermal keys
                    // when the dermal route is available.
                    double? cte = ReportHasDermalResults ? Report.Parameters.SimulationResultStatistics[doseResultsKey + "_" + "CTE"] : null;
                    double? rme = ReportHasDermalResults ? Report.Parameters.SimulationResultStatistics[doseResultsKey + "_" + "RME"] : null;

                    // The label passes through SetEmDashes. Each dose cell prints "NC" when dermal
                    // results are missing, and otherwise the formatted dose.
                    table.Rows.Add(new ReportBuilderRow()
                    {
                        Cells =
                            [
                                new() { Text = ageGroup.AgeGroupDescription.SetEmDashes() },
                                new() { Text = !ReportHasDermalResults ? "NC" : (!CalculationResultsAreRounded ? cte.ToString() : cte.DisplayFormattedNumber()), TextAlignment = TextAlignment.Center },
                                new() { Text = !ReportHasDermalResults ? "NC" : (!CalculationResultsAreRounded ? rme.ToString() : rme.DisplayFormattedNumber()), TextAlignment = TextAlignment.Center }
                            ]
                    });
                }

                foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
                Builder.BuildTable(table, TextType.NoSpaceAfter, DisplayLocation.Xaml | DisplayLocation.Word);

                var notesAbbreviationsDictionary = UgPerKgPerDay | Cte | Rme;
                // NC is added to the dose-table note when the report carries the NoWrite flag or
                // when either route is missing. A dermal table can therefore list NC while showing
                // only numbers, for example when just inhalation is unavailable.
                if (Report.Flags.HasFlag(NoWrite) || !ReportHasDermalResults || !ReportHasInhalationResults)
                {
                    notesAbbreviationsDictionary |= NC;
                }

                Builder.BuildNote(notesAbbreviationsDictionary, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            }

            Builder.BuildHeading("Supplemental Information", TextFontStyle.PrimaryHeading, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            Builder.BuildParagraph("The following sections of the report provide supplemental information about the scenario beyond what is provided in the Quick Summary section. They include additional summary statistics for the Monte Carlo simulation, one or more histograms of model results, and multiple tables showing the input parameters used in the scenario. Including this information in your public health document is optional.", displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            Builder.BuildHeading("Monte Carlo Simulation Summary Statistics", TextFontStyle.SecondaryHeading, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            // Explains that the Table 1 percentiles are taken per parameter. Shower scenarios add
            // an example about shower duration and describe what the locker room time includes for
            // each group; bathroom-only scenarios use a time-in-bathroom example.
            var table1Summary = $"Table 1 provides summary statistics about the randomly generated facility usage patterns for this scenario across all Monte Carlo iterations.";
            table1Summary += " The values in the 50ᵗʰ and 95ᵗʰ percentile columns represent statistics for each parameter individually and do not correspond with the CTE and RME results from the Quick Summary section.";
            if (IsShowerScenario)
            {
                table1Summary += " For example, the 50ᵗʰ percentile shower duration is the median shower time for all people that take showers, not the shower duration for the person with the 50ᵗʰ percentile exposure.";
                table1Summary += " For persons that shower in the facility, the time in shower and locker room accounts for the time that people spend in the locker room getting ready to shower and the time that they spend in the locker room getting dressed after their shower, in addition to time spent using the shower, toilet, and bathroom sink.";
                table1Summary += " For persons that do not shower in the facility, the time in locker room accounts for time spent using the toilet and bathroom sink.";
            }
            else
            {
                table1Summary += " For example, the 50ᵗʰ percentile time in bathroom is the median time in the bathroom for all facility users, and not the time in the bathroom for the person with the 50ᵗʰ percentile exposure.";
            }

            Builder.BuildParagraph(table1Summary, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            // Table 1: Facility usage summary statistics in "back" of report

            for (var i = 0; i < exposureGroupKeys.Length; i++)
            {
                // Table 1 repeats the same group loop. Split scenarios get Table 1a for showering
                // users and Table 1b for the others; all other scenarios get a single "Table 1".
                var exposureGroupKey = exposureGroupKeys[i];
                var exposureGroupDescription = i != 0 ? "persons who do not shower in the facility" :
                    (!ShowSeparateShowerBathroomStats ? "all persons using the facility" : "persons who shower in the facility");

                var tableLetter = !ShowSeparateShowerBathroomStats ? "" : (i == 0 ? "a" : "b");

                Builder.BuildHeading($"Table 1{tableLetter}. Facility usage summary statistics for {exposureGroupDescription}", TextFontStyle.Bold, TextType.LogoImage, DisplayLocation.Xaml | DisplayLocation.Word);

                // Four columns: a parameter label at 40, then Mean, 50ᵗʰ and 95ᵗʰ percentile at 20
                // each, matching the header row built next.
                List<ReportBuilderColumn> columns = [];
                columns.Add(new() { Width = 40 });
                columns.Add(new() { Width = 20 });
                columns.Add(new() { Width = 20 });
                columns.Add(new() { Width = 20 });

                table = new ReportBuilderTable()
                {
                    Columns = columns.ToArray(),
                    Rows =
                    [
                        new ReportBuilderRow()
                        {
                            Cells =
                            [
                                new()
                                {
                                    Text = "Parameter",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                },
                                new()
                                {
                                    Text = "Mean",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                },
                                new()
                                {
                                    Text = "50ᵗʰ percentile",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                },
                                new()
                                {
                                    Text = "95ᵗʰ percentile",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                }
                            ]
                        }
                    ],
                    NumberOfHeaderRows = 1
                };

                // Only the showering group has a shower duration row. Usage statistics are counted
                // in time steps, so each is divided by TimeStepsPerMinute. Example: a mean of 20
                // steps at 2 steps per minute shows "10 min". Keys look like
                // "SampledShowerDurations_PersonsWhoShower_Mean", "_50th" or "_95th".
                if (exposureGroupKey == "PersonsWhoShower")
                {
                    // In shower scenarios, we need the row for shower durations
                    table.Rows.Add(new ReportBuilderRow()
                    {
                        Cells =
                            [
                                new()
                                {
                                    Text = "Shower duration",
                                    TextAlignment = TextAlignment.Left
                                },
                                new()
                                {
                                    Text = (Report.Parameters.UsageSummaryStatistics["SampledShowerDurations" + "_" + exposureGroupKey + "_Mean"] / Report.Parameters.TimeStepsPerMinute).DisplayFormattedNumber() + " min",
                                    TextAlignment = TextAlignment.Center
                                },
                                new()
                                {
                                    Text = (Report.Parameters.UsageSummaryStatistics["SampledShowerDurations" + "_" + exposureGroupKey + "_50th"] / Report.Parameters.TimeStepsPerMinute).DisplayFormattedNumber() + " min",
                                    TextAlignment = TextAlignment.Center
                                },
                                new()
                                {
                                    Text = (Report.Parameters.UsageSummaryStatistics["SampledShowerDurations" + "_" + exposureGroupKey + "_95th"] / Report.Parameters.TimeStepsPerMinute).DisplayFormattedNumber() + " min",
                                    TextAlignment = TextAlignment.Center
                                }
                            ]
                    });
                }

                // The label depends on both scenario and group: "Time in shower and locker room"
                // for showering users, "Time in locker room" for non-showering users of a shower
                // facility, and "Time in bathroom" for bathroom-only facilities. All three read
                // the "SampledTimeInFacility" statistics.
                table.Rows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new()
                            {
                                Text = IsShowerScenario ? (exposureGroupKey == "PersonsWhoShower" ? "Time in shower and locker room" : "Time in locker room") : "Time in bathroom",
                                TextAlignment = TextAlignment.Left
                            },
                            new()
                            {
                                Text = (Report.Parameters.UsageSummaryStatistics["SampledTimeInFacility" + "_" + exposureGroupKey + "_Mean"] / Report.Parameters.TimeStepsPerMinute).DisplayFormattedNumber() + " min",
                                TextAlignment = TextAlignment.Center
                            },
                            new()
                            {
                                Text = (Report.Parameters.UsageSummaryStatistics["SampledTimeInFacility" + "_" + exposureGroupKey + "_50th"] / Report.Parameters.TimeStepsPerMinute).DisplayFormattedNumber() + " min",
                                TextAlignment = TextAlignment.Center
                            },
                            new()
                            {
                                Text = (Report.Parameters.UsageSummaryStatistics["SampledTimeInFacility" + "_" + exposureGroupKey + "_95th"] / Report.Parameters.TimeStepsPerMinute).DisplayFormattedNumber() + " min",
                                TextAlignment = TextAlignment.Center
                            }
                        ]
                });

                // Sink use time is reported for every group and read from the
                // "SampledBathroomSinkUseDuration" statistics. It is converted from time steps to
                // minutes the same way as the rows above.
                table.Rows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new()
                            {
                                Text = "Time using bathroom sink",
                                TextAlignment = TextAlignment.Left
                            },
                            new()
                            {
                                Text = (Report.Parameters.UsageSummaryStatistics["SampledBathroomSinkUseDuration" + "_" + exposureGroupKey + "_Mean"] / Report.Parameters.TimeStepsPerMinute).DisplayFormattedNumber() + " min",
                                TextAlignment = TextAlignment.Center
                            },
                            new()
                            {
                                Text = (Report.Parameters.UsageSummaryStatistics["SampledBathroomSinkUseDuration" + "_" + exposureGroupKey + "_50th"] / Report.Parameters.TimeStepsPerMinute).DisplayFormattedNumber() + " min",
                                TextAlignment = TextAlignment.Center
                            },
                            new()
                            {
                                Text = (Report.Parameters.UsageSummaryStatistics["SampledBathroomSinkUseDuration" + "_" + exposureGroupKey + "_95th"] / Report.Parameters.TimeStepsPerMinute).DisplayFormattedNumber() + " min",
                            TextAlignment = TextAlignment.Center
                            }
                        ]
                });

                // Time in building is shown in hours: steps are divided by 60 and by
                // TimeStepsPerMinute. Example: 960 steps at 2 steps per minute is 480 minutes,
                // shown as "8 hr". This row is always last, so it becomes the SectionEnd row.
                table.Rows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new()
                            {
                                Text = "Time in building",
                                TextAlignment = TextAlignment.Left
                            },
                            new()
                            {
                                Text = (Report.Parameters.UsageSummaryStatistics["SampledTimeInBuilding" + "_" + exposureGroupKey + "_Mean"] / 60 / Report.Parameters.TimeStepsPerMinute).DisplayFormattedNumber() + " hr",
                                TextAlignment = TextAlignment.Center
                            },
                            new()
                            {
                                Text = (Report.Parameters.UsageSummaryStatistics["SampledTimeInBuilding" + "_" + exposureGroupKey + "_50th"] / 60 / Report.Parameters.TimeStepsPerMinute).DisplayFormattedNumber() + " hr",
                                TextAlignment = TextAlignment.Center
                            },
                            new()
                            {
                                Text = (Report.Parameters.UsageSummaryStatistics["SampledTimeInBuilding" + "_" + exposureGroupKey + "_95th"] / 60 / Report.Parameters.TimeStepsPerMinute).DisplayFormattedNumber() + " hr",
                                TextAlignment = TextAlignment.Center
                            }
                        ]
                });

                foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
                Builder.BuildTable(table, TextType.NoSpaceAfter, DisplayLocation.Xaml | DisplayLocation.Word);

                // The note covers the "hr" and "min" suffixes used in the table's cells.
                var abbrev = Hr | Min;
                Builder.BuildNote(abbrev, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            }

            // Scenario results figures
            Builder.BuildPageBreak(DisplayLocation.Word);
            // Figures come after a page break in the export only. Inhalation histograms appear
            // first and dermal histograms second, each block present only when its route has
            // results.
            Builder.BuildHeading("Scenario Results – Figures", TextFontStyle.SecondaryHeading, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            if (ReportHasInhalationResults)
            {
                for (var i = 0; i < exposureGroupKeys.Length; i++)
                {
                    var exposureGroupKey = exposureGroupKeys[i];
                    var exposureGroupDescription = i != 0
                        ? "persons who do not shower in the facility"
                        : (!ShowSeparateShowerBathroomStats ? "all persons using the facility" : "persons who shower in the facility");

                    // The introductory paragraph is written once, before the first figure. When
                    // the scenario is split it also explains the "a" and "b" figure suffixes.
                    if (i == 0)
                    {
                        var overallParagraph = "Figure 1 shows a histogram of the inhalation exposure concentrations for all persons using the facility. ";
                        overallParagraph += "The figure also shows the CTE (50ᵗʰ percentile) and RME (95ᵗʰ percentile) average daily exposure concentrations for persons using the facility. ";
                        overallParagraph += ShowSeparateShowerBathroomStats ?
                            "For shower and locker room facilities where less than 100% of facility users shower, Figure 1a shows results for persons who shower and Figure 1b shows results for persons who do not shower." : "";

                        Builder.BuildParagraph(overallParagraph, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
                    }

                    // Inhalation figures are always numbered 1: "Figure 1" for a single group, or
                    // "Figure 1a" and "Figure 1b" when split.
                    var figureNumber = !ShowSeparateShowerBathroomStats ? "Figure 1" : (i == 0 ? "Figure 1a" : "Figure 1b");

                    var scenarioHistogramName = figureNumber;

                    var figureHeaderText = $"Histogram of inhalation exposure concentrations for {exposureGroupDescription}";

                    Builder.BuildHeading(scenarioHistogramName + ". " + figureHeaderText, TextFontStyle.Bold, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
                    // The picture is taken from ChartImages using a key built from the scenario ID
                    // and an ImageNumber picked by exposure group. A chart must already be stored
                    // under that exact key before the report is generated, or the lookup has
                    // nothing to return.
                    Builder.BuildImage(ChartImages[new() { ScenarioId = Report.Parameters.CsbScenario.ScenarioId, ImageNumber = exposureGroupKey == "PersonsWhoShower" ? 4 : 8 }], scenarioHistogramName, figureHeaderText, DisplayLocation.Xaml | DisplayLocation.Word);
                }

                // The export page break follows the inhalation figures only when they were
                // produced, so the dermal figures or the next section start on a new page.
                Builder.BuildPageBreak(DisplayLocation.Word);
            }

            if (ReportHasDermalResults)
            {
                for (var i = 0; i < exposureGroupKeys.Length; i++)
                {
                    var exposureGroupKey = exposureGroupKeys[i];
                    var exposureGroupDescription = i != 0
                        ? "persons who do not shower in the facility"
                        : (!ShowSeparateShowerBathroomStats ? "all persons using the facility" : "persons who shower in the facility");

                    // Dermal figures are numbered 2 when inhalation figures exist, and 1
                    // otherwise. This keeps figure numbers consecutive when only the dermal route
                    // has results.
                    var figureNumberNoLetter = ReportHasInhalationResults ? "2" : "1";

                    if (i == 0)
                    {
                        // The introduction is written once, before the first dermal figure. It
                        // explains that each person's highest dose is plotted. The sub-figure
                        // sentence reuses the same number, for example "Figure 2a" and "Figure
                        // 2b".
                        var overralParagraph = $"Figure {figureNumberNoLetter} shows a histogram of dermal doses for all persons using the facility. Multiple doses were calculated for each person based on the exposure groups in the scenario, but the histogram shows only the highest dose calculated for each person.";
                        overralParagraph += " The CTE and RME flags identify the 50ᵗʰ and 95ᵗʰ percentile doses in the histogram.";
                        overralParagraph += ShowSeparateShowerBathroomStats ? $" For shower and locker room facilities where less than 100% of facility users shower, Figure {figureNumberNoLetter}a shows results for persons who shower and Figure {figureNumberNoLetter}b shows results for persons who do not shower." : "";

                        Builder.BuildParagraph(overralParagraph, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
                    }

                    var scenarioFigureNumber = "Figure " + figureNumberNoLetter + (ShowSeparateShowerBathroomStats ? (i == 0 ? "a" : "b") : "");
                    var figureDescription = $"Histogram of administered dermal doses for {exposureGroupDescription}";

                    Builder.BuildHeading(scenarioFigureNumber + ". " + figureDescription, TextFontStyle.Bold, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
                    // Dermal histograms use a different pair of ImageNumber values from the
                    // inhalation ones, again chosen by exposure group and combined with the
                    // scenario ID.
                    Builder.BuildImage(ChartImages[new() { ScenarioId = Report.Parameters.CsbScenario.ScenarioId, ImageNumber = exposureGroupKey == "PersonsWhoShower" ? 16 : 32 }], scenarioFigureNumber, figureDescription, DisplayLocation.Xaml | DisplayLocation.Word);
                }

                Builder.BuildPageBreak(DisplayLocation.Word);
            }

            // Scenario results - Inhalation Concentration and Dose
            Builder.BuildHeading("Scenario Results – Inhalation Concentration and Dose Tables", TextFontStyle.SecondaryHeading, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            // Table 2: Peak Exposure By Location
            Builder.BuildHeading("Peak Exposure By Location (Table 2)", TextFontStyle.TertiaryHeading, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            // With inhalation results, Table 2 gets an introduction naming the simulated locations
            // and a paragraph on brief high exposures, ending in a bold run. Without them, one
            // sentence explains why the concentrations are missing. The tables are still built in
            // both cases.
            if (ReportHasInhalationResults)
            {
                Builder.BuildParagraph($"The locations simulated in this scenario consist of {(!IsShowerScenario ? "a bathroom and the main building" : "a shower area, a locker room and bathroom, and the main building")}. Table 2 shows the 50ᵗʰ and 95ᵗʰ percentile time-weighted average exposure concentrations in each of these locations. Similar to the statistics reported in Table 1, the values in the 50ᵗʰ and 95ᵗʰ percentile columns represent statistics for each value individually and do not correspond with the CTE and RME results from the Quick Summary section.", displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
                Builder.BuildParagraph(
                    new List<Tuple<string, TextFontStyle>>
                    {
                        Tuple.Create($"The exposure from {(!IsShowerScenario ? "being in the bathroom" : "taking a shower and being in the locker room")} can be much higher (but for shorter periods) than the exposure from being in the main building. Knowledge of this brief exposure to high levels in the {(!IsShowerScenario ? "bathroom" : "shower and locker room")} might be useful when evaluating whether harmful effects might be possible from acute exposure to high concentrations. This acute exposure to high levels might be particularly important for irritant chemicals, such as formaldehyde, 2-butanone, and acetone. Some irritants, however, cannot be run using the model because parameters are lacking. Health assessors should evaluate this acute exposure duration if the acute EMEG is exceeded. More information about evaluating acute exposure can be found in NORLABEX's Guidance for Evaluating Inhalation and Dermal Exposure Using the SHOWER Model (NORLABEX 2024a).", TextFontStyle.None),
                        Tuple.Create(" ", TextFontStyle.None),
                        Tuple.Create("Health assessors should consult with the Associate Director of Science (ADS) when evaluating brief exposure to high levels.", TextFontStyle.Bold)
                    },
                    displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            }
            else
            {
                Builder.BuildParagraph("The selected chemical does not have f values, hence exposures by location were not calculated.", displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            }

            for (var i = 0; i < exposureGroupKeys.Length; i++)
            {
                var exposureGroupKey = exposureGroupKeys[i];
                var exposureGroupDescription = i != 0 ? "persons who do not shower in the facility" :
                    (!ShowSeparateShowerBathroomStats ? "all persons using the facility" : "persons who shower in the facility");

                // Table letters follow the same rule as Table 1: none for a single group, "a" for
                // showering users and "b" for the others.
                var tableLetter = !ShowSeparateShowerBathroomStats ? "" : (i == 0 ? "a" : "b");

                Builder.BuildHeading($"Table 2{tableLetter}. 50ᵗʰ and 95ᵗʰ percentile exposure time and time-weighted average exposure concentration by location for {exposureGroupDescription}", TextFontStyle.Bold, TextType.LogoImage, DisplayLocation.Xaml | DisplayLocation.Word);

                List<ReportBuilderColumn> columns = [];
                columns.Add(new() { Width = 20 });
                columns.Add(new() { Width = 20 });
                columns.Add(new() { Width = 20 });
                columns.Add(new() { Width = 20 });
                columns.Add(new() { Width = 20 });

                // Five columns: location, then exposure time and concentration for the 50ᵗʰ
                // percentile, then the same pair for the 95ᵗʰ. The concentration headers show
                // µg/m³ or ppb depending on the metric flag.
                table = new ReportBuilderTable()
                {
                    Columns = columns.ToArray(),
                    Rows =
                    [
                        new ReportBuilderRow()
                        {
                            Cells =
                            [
                                new()
                                {
                                    Text = "Location",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                },
                                new()
                                {
                                    Text = $"50ᵗʰ Percentile{Environment.NewLine}Exposure Time{Environment.NewLine}(min)",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                },
                                new()
                                {
                                    Text = $@"50ᵗʰ Percentile{Environment.NewLine}Time-weighted Average Exposure Concentration{Environment.NewLine}(" + (Units.HasFlag(Units.metric) ? "µg/m³" : "ppb") + ")",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                },
                                new()
                                {
                                    Text = $"95ᵗʰ Percentile{Environment.NewLine}Exposure Time{Environment.NewLine}(min)",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                },
                                new()
                                {
                                    Text = $@"95ᵗʰ Percentile{Environment.NewLine}Time-weighted Average Exposure Concentration{Environment.NewLine}(" + (Units.HasFlag(Units.metric) ? "µg/m³" : "ppb") + ")",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                }
                            ]
                        }
                    ],
                    NumberOfHeaderRows = 1
                };

                // HasCommunalShower is the same value as IsShowerScenario. Showering users get
                // three locations, and non-showering users of a shower facility get two. The final
                // branch covers bathroom-only scenarios, whose only group is PersonsWhoDontShower.
                string[] locationNames;
                if (exposureGroupKey == "PersonsWhoShower" && Report.Parameters.CsbScenario.HasCommunalShower)
                {
                    locationNames = ["Shower area", "Locker Room and Bathroom", "Main Building"];
                }
                else if (exposureGroupKey == "PersonsWhoDontShower" && Report.Parameters.CsbScenario.HasCommunalShower)
                {
                    locationNames = ["Locker Room and Bathroom", "Main Building"];
                }
                else
                {
                    locationNames = ["Bathroom", "Main Building"];
                }

                foreach (var locationName in locationNames)
                {
                    // Keys join the location, the group, the measure and the percentile, for
                    // example "Shower area_PersonsWhoShower_ExposureTime_CTE". Times and
                    // concentrations are looked up for every listed location even when inhalation
                    // was not calculated, so the statistics must hold those keys in that case too.
                    var cteTime = Report.Parameters.SimulationResultStatistics[locationName + "_" + exposureGroupKey + "_" + "ExposureTime" + "_" + "CTE"];
                    var rmeTime = Report.Parameters.SimulationResultStatistics[locationName + "_" + exposureGroupKey + "_" + "ExposureTime" + "_" + "RME"];
                    var cteAvgConc = locationName != "Away from Building" ? Report.Parameters.SimulationResultStatistics[locationName + "_" + exposureGroupKey + "_" + "InhalationConcentration" + "_" + "CTE"] : 0.0;
                    var rmeAvgConc = locationName != "Away from Building" ? Report.Parameters.SimulationResultStatistics[locationName + "_" + exposureGroupKey + "_" + "InhalationConcentration" + "_" + "RME"] : 0.0;

                    List<ReportBuilderCell> tempcells = [];
                    // "Locker Room and Bathroom" is shown as "Locker room". Other names go through
                    // CapitalizeFirstCharacter.
                    tempcells.Add(new() { Text = (locationName == "Locker Room and Bathroom" ? "Locker room" : locationName.CapitalizeFirstCharacter()) });
                    // Exposure times always print as numbers with one decimal and thousands
                    // separators, for example 1234.56 gives "1,234.6". Only the concentration
                    // cells switch to "NC".
                    tempcells.Add(new() { Text = $"{cteTime:#,##0.0}", TextAlignment = TextAlignment.Center });
                    // Concentration cells follow the same unit rules as Table S1. The metric cell
                    // shows the stored µg/m³ value, and the English cell converts it to ppb using
                    // the molecular weight. Each cell prints "NC" when inhalation results are
                    // missing.
                    if (Units.HasFlag(Units.metric)) { var concMicorGrams = cteAvgConc; tempcells.Add(new() { Text = ReportHasInhalationResults ? (!CalculationResultsAreRounded ? concMicorGrams.ToString() : concMicorGrams.DisplayFormattedNumber()) : "NC", TextAlignment = TextAlignment.Center }); }
                    if (Units.HasFlag(Units.english)) { var concPartsPerBillion = UnitConversions.ConvertUGM3ToPpb(cteAvgConc, Report.Parameters.MolecularWeight); tempcells.Add(new() { Text = ReportHasInhalationResults ? (!CalculationResultsAreRounded ? concPartsPerBillion.ToString() : concPartsPerBillion.DisplayFormattedNumber()) : "NC", TextAlignment = TextAlignment.Center }); }

                    tempcells.Add(new() { Text = $"{rmeTime:#,##0.0}", TextAlignment = TextAlignment.Center });
                    if (Units.HasFlag(Units.metric)) { var concMicorGrams = rmeAvgConc; tempcells.Add(new() { Text = ReportHasInhalationResults ? (!CalculationResultsAreRounded ? concMicorGrams.ToString() : concMicorGrams.DisplayFormattedNumber()) : "NC", TextAlignment = TextAlignment.Center }); }
                    if (Units.HasFlag(Units.english)) { var concPartsPerBillion = UnitConversions.ConvertUGM3ToPpb(rmeAvgConc, Report.Parameters.MolecularWeight); tempcells.Add(new() { Text = ReportHasInhalationResults ? (!CalculationResultsAreRounded ? concPartsPerBillion.ToString() : concPartsPerBillion.DisplayFormattedNumber()) : "NC", TextAlignment = TextAlignment.Center }); }

                    table.Rows.Add(new ReportBuilderRow() { Cells = [.. tempcells] });
                }

                foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
                Builder.BuildTable(table, TextType.NoSpaceAfter, DisplayLocation.Xaml | DisplayLocation.Word);
                // The Metric abbreviation is always included in this note. The `: 0` branches add
                // no flag, so NC appears only when the concentration cells printed it.
                Builder.BuildNote(Metric | (Units.HasFlag(Units.metric) ? UgPerM3 : Ppb) | (!ReportHasInhalationResults ? NC : 0), displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            }

            // Table 3: Dose 

            Builder.BuildHeading("Inhalation Doses (Table 3)", TextFontStyle.TertiaryHeading, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            if (ReportHasInhalationResults)
            {
                // With inhalation results, Table 3 gets a description paragraph, then a guidance
                // paragraph built from plain and bold runs with single-space runs between them.
                // Without inhalation results, one sentence stands in for both.
                var table3Description = $"Table 3 shows the CTE and RME daily inhalation doses in µg/kg/day, which are derived from age-specific breathing rates and the average daily exposure concentrations calculated for each person in each Monte Carlo iteration.";
                Builder.BuildParagraph(table3Description, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
                Builder.BuildParagraph(
                    new List<Tuple<string, TextFontStyle>>
                    {
                        Tuple.Create($"For sites where persons are drinking and {(IsShowerScenario ? "showering in" : "handwashing with")} contaminated water, it may be appropriate to combine doses from ingestion, inhalation, and dermal contact to get a total exposure dose.", TextFontStyle.None),
                        Tuple.Create(" ", TextFontStyle.None),
                        Tuple.Create("Combining exposures from multiple routes should only be used if the chemical targets the same organs or systems with similar health endpoints regardless of the exposure route.", TextFontStyle.Bold),
                        Tuple.Create(" ", TextFontStyle.None),
                        Tuple.Create("Examples include trichloroethylene, tetrachloroethylene, benzene, carbon tetrachloride, mixed xylenes, trans-1,2-dichloroethene, and chlordane. For a current list of these chemicals, see NORLABEX's Guidance for Evaluating Inhalation and Dermal Exposure Using the SHOWER Model (NORLABEX 2024a). Studies cited in NORLABEX's Toxicological Profiles, EPA's Integrated Risk Information System (IRIS), and other appropriate sources must support this approach.", TextFontStyle.None),
                        Tuple.Create(" ", TextFontStyle.None),
                        Tuple.Create("Health assessors should consult with the Associate Director of Science (ADS) when using this approach.", TextFontStyle.Bold)
                    },
                    displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            }
            else
            {
                var table3Description = $"The selected chemical does not have f values, hence inhalation doses were not calculated.";
                Builder.BuildParagraph(table3Description, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            }

            for (var i = 0; i < exposureGroupKeys.Length; i++)
            {
                // One dose table per exposure group. The numbering and lettering follow Tables 1
                // and 2: "Table 3" for a single group, or "Table 3a" and "Table 3b" when split.
                var exposureGroupKey = exposureGroupKeys[i];
                var exposureGroupDescription = i != 0 ? "persons who do not shower in the facility" :
                    (!ShowSeparateShowerBathroomStats ? "all persons using the facility" : "persons who shower in the facility");

                var tableLetter = !ShowSeparateShowerBathroomStats ? "" : (i == 0 ? "a" : "b");

                Builder.BuildHeading($"Table 3{tableLetter}. CTE and RME daily inhalation doses for {exposureGroupDescription}", TextFontStyle.Bold, TextType.LogoImage, DisplayLocation.Xaml | DisplayLocation.Word);

                List<ReportBuilderColumn> columns = [];
                columns.Add(new() { Width = 60 });
                columns.Add(new() { Width = 20 });
                columns.Add(new() { Width = 20 });

                table = new ReportBuilderTable()
                {
                    Columns = columns.ToArray(),
                    Rows =
                    [
                        new ReportBuilderRow()
                        {
                            Cells =
                            [
                                new()
                                {
                                    Text = "Exposure Group",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                },
                                new()
                                {
                                    Text = $"CTE Inhalation Dose{Environment.NewLine}(µg/kg/day)",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                },
                                new()
                                {
                                    Text = $"RME Inhalation Dose{Environment.NewLine}(µg/kg/day)",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                }
                            ]
                        }
                    ],
                    NumberOfHeaderRows = 1
                };

                // This mirrors the dermal table, with keys ending "_InhalationDose_CTE" or
                // "_InhalationDose_RME". The lookups happen only when inhalation results exist.
                foreach (var ageGroup in Report.Parameters.AgeGroups)
                {
                    var doseResultsKey = ageGroup.AgeGroupDescription + "_" + exposureGroupKey + "_InhalationDose";

                    double? cte = ReportHasInhalationResults ? Report.Parameters.SimulationResultStatistics[doseResultsKey + "_" + "CTE"] : null;
                    double? rme = ReportHasInhalationResults ? Report.Parameters.SimulationResultStatistics[doseResultsKey + "_" + "RME"] : null;

                    table.Rows.Add(new ReportBuilderRow()
                    {
                        Cells =
                            [
                                new() { Text = ageGroup.AgeGroupDescription.SetEmDashes() },
                                new() { Text = !ReportHasInhalationResults ? "NC" : (!CalculationResultsAreRounded ? cte.ToString() : cte.DisplayFormattedNumber()), TextAlignment = TextAlignment.Center },
                                new() { Text = !ReportHasInhalationResults ? "NC" : (!CalculationResultsAreRounded ? rme.ToString() : rme.DisplayFormattedNumber()), TextAlignment = TextAlignment.Center }
                            ]
                    });
                }

                foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
                Builder.BuildTable(table, TextType.NoSpaceAfter, DisplayLocation.Xaml | DisplayLocation.Word);

                var notesAbbreviationsDictionary = Cte | UgPerKgPerDay | Rme;
                // The same NC rule as the dermal table: NoWrite, or either route missing, adds NC
                // to the note.
                if (Report.Flags.HasFlag(NoWrite) || !ReportHasDermalResults || !ReportHasInhalationResults)
                {
                    notesAbbreviationsDictionary |= NC;
                }

                Builder.BuildNote(notesAbbreviationsDictionary, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            }

            // Model Parameters
            Builder.BuildHeading("Model Parameters", TextFontStyle.PrimaryHeading, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            // The explanatory text for the parameter section is emitted through BuildHeading with
            // TextFontStyle.None rather than BuildParagraph. The f value explanation just below
            // follows the same pattern.
            Builder.BuildHeading($"The following tables and figures present the parameter values that were used to run this {(IsDefaultScenario ? "default" : "custom")} scenario. These tables are provided for reference and generally are not reported in your public health documents. References for the default parameters used in this scenario can be found in NORLABEX's Guidance for Evaluating Inhalation and Dermal Exposure Using the SHOWER Model (NORLABEX 2024a).", TextFontStyle.None, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            
            if (ReportHasInhalationResults)
            {
                Builder.BuildHeading($"In Table 4, the term f value refers to the percentage of a chemical that will be released from a water source (e.g., shower water) to air. Chemical f values are both chemical- and appliance-specific, such that the same chemical will have different f values for different appliances. More information about f values and their derivation can be found in the SHOWER model technical document (NORLABEX 2024b).", TextFontStyle.None, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            }
            
            Builder.BuildHeading("Table 4. Chemical properties", TextFontStyle.Bold, TextType.LogoImage, DisplayLocation.Xaml | DisplayLocation.Word);
            
            // Rows for Table 4 are collected in this list and handed to the table as its Rows when
            // the table is created after the route sections.
            var parameterRows = new List<ReportBuilderRow>();
            parameterRows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new()
                    {
                        Text = "Parameter",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = TextFontStyle.Bold,
                        CellType = CellType.Header
                    },
                    new()
                    {
                        Text = "Value",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = TextFontStyle.Bold,
                        CellType = CellType.Header
                    }
                ]
            });
            // The conversion row converts one µg/m³ to ppb at the chemical's molecular weight and
            // prints it with ToDecimalStringOrScientificNotation(3). It turns BoldRed when the
            // molecular weight is not default, and it closes its own one-row section.
            parameterRows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new()
                    {
                        Text = "µg/m³ to ppb conversion factor",
                        TextAlignment = TextAlignment.Left,
                        CellType = CellType.SectionEnd
                    },
                    new()
                    {
                        Text = "1 µg/m³ = " + UnitConversions.ConvertUGM3ToPpb(1, Report.Parameters.MolecularWeight).ToDecimalStringOrScientificNotation(3) + " ppb",
                        TextAlignment = TextAlignment.Left,
                        CellType = CellType.SectionEnd,
                        FontStyle = !Report.ParameterIsDefault["MolecularWeight"] ? TextFontStyle.BoldRed : TextFontStyle.None
                    }
                ]
            });

            // Inhalation parameters appear only with inhalation results. The f values are read
            // from FractionalReleases under "Fs", "Fbs" and "Ft", and the same names are used as
            // ParameterIsDefault keys. The Henry's law row uses the key "HLC".
            if (ReportHasInhalationResults)
            {
                parameterRows.Add(new ReportBuilderRow()
                {
                    Cells =
                    [
                        new() { Text = "Inhalation Parameters", TextAlignment = TextAlignment.Left, FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader  },
                        new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader },
                    ]
                });
                parameterRows.Add(new ReportBuilderRow()
                {
                    Cells =
                       [
                           new() { Text = "Shower f value", TextAlignment = TextAlignment.Left },
                           new() { Text = Report.Parameters.FractionalReleases["Fs"].ToString(), TextAlignment = TextAlignment.Left, FontStyle = !Report.ParameterIsDefault["Fs"] ? TextFontStyle.BoldRed : TextFontStyle.None }
                       ]
                });
                parameterRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new() { Text = "Bathroom sink f value", TextAlignment = TextAlignment.Left },
                            new() { Text = Report.Parameters.FractionalReleases["Fbs"].ToString(), TextAlignment = TextAlignment.Left, FontStyle = !Report.ParameterIsDefault["Fbs"] ? TextFontStyle.BoldRed : TextFontStyle.None }
                        ]
                });
                parameterRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new() { Text = "Toilet f value", TextAlignment = TextAlignment.Left },
                            new() { Text = Report.Parameters.FractionalReleases["Ft"].ToString(), TextAlignment = TextAlignment.Left, FontStyle = !Report.ParameterIsDefault["Ft"] ? TextFontStyle.BoldRed : TextFontStyle.None }
                        ]
                });
                // The Henry's law row is the inhalation section's closing SectionEnd row.
                parameterRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new() { Text = "Henry's law constant", TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd },
                            new() { Text = Report.Parameters.HenrysLawConstant.ToString(), TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd, FontStyle = !Report.ParameterIsDefault["HLC"] ? TextFontStyle.BoldRed : TextFontStyle.None }
                        ]
                });
            }

            // Dermal parameters appear only with dermal results. Molecular weight is listed again
            // here in g/mol and is highlighted by the same "MolecularWeight" default key as the
            // conversion row.
            if (ReportHasDermalResults)
            {
                parameterRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new() { Text = "Dermal Parameters", TextAlignment = TextAlignment.Left, FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader  },
                            new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader },
                        ]
                });
                parameterRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new() { Text = "Chemical type", TextAlignment = TextAlignment.Left },
                            new() { Text = Report.Parameters.DermalParameters.ChemicalType, TextAlignment = TextAlignment.Left, FontStyle = !Report.ParameterIsDefault["ChemicalType"] ? TextFontStyle.BoldRed : TextFontStyle.None }
                        ]
                });
                parameterRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new() { Text = "Molecular weight (MW)", TextAlignment = TextAlignment.Left},
                            new() { Text = Report.Parameters.MolecularWeight.ToString() + " g/mol", TextAlignment = TextAlignment.Left, FontStyle = !Report.ParameterIsDefault["MolecularWeight"] ? TextFontStyle.BoldRed : TextFontStyle.None }
                        ]
                });
                // The coefficient labels contain "[subscript]" markers around the subscripted
                // letters. They are passed to the builder inside the cell text as written.
                parameterRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new() { Text = "Dermal permeability coefficient (K[subscript]p[subscript])", TextAlignment = TextAlignment.Left},
                            new() { Text = Report.Parameters.DermalParameters.PermeabilityCoeff.ToString() + " cm/hr", TextAlignment = TextAlignment.Left, FontStyle = !Report.ParameterIsDefault["DermalPermeabilityCoefficient"] ? TextFontStyle.BoldRed : TextFontStyle.None }
                        ]
                });
                parameterRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new() { Text = "Fraction absorbed through skin (FA)", TextAlignment = TextAlignment.Left},
                            new() { Text = Report.Parameters.DermalParameters.FractionAbsorbed.ToString(), TextAlignment = TextAlignment.Left, FontStyle = !Report.ParameterIsDefault["FractionAbsorbed"] ? TextFontStyle.BoldRed : TextFontStyle.None }
                        ]
                });
                parameterRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new() { Text = "Fraction absorbed in gastrointestinal tract (ABS[subscript]GI[subscript])", TextAlignment = TextAlignment.Left },
                            new() { Text = Report.Parameters.DermalParameters.FractionAbsorbedInGastrointestinalTract.ToString(), TextAlignment = TextAlignment.Left, FontStyle = !Report.ParameterIsDefault["FractionAbsorbedInGITract"] ? TextFontStyle.BoldRed : TextFontStyle.None }
                        ]
                });
                // Some values here go through DisplayFormattedNumber (B, τ and t*), while the
                // others use plain ToString. Their display precision therefore differs.
                parameterRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new() { Text = "Permeability coefficient ratio (B)", TextAlignment = TextAlignment.Left},
                            new() { Text = Report.Parameters.DermalParameters.CoeffRatioB.DisplayFormattedNumber(), TextAlignment = TextAlignment.Left, FontStyle = !Report.ParameterIsDefault["CoeffRatioB"] ? TextFontStyle.BoldRed : TextFontStyle.None }
                        ]
                });
                parameterRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new() { Text = "Lag time per event (τ[subscript]event[subscript])", TextAlignment = TextAlignment.Left},
                            new() { Text = Report.Parameters.DermalParameters.TauEvent.DisplayFormattedNumber() + " hr/event", TextAlignment = TextAlignment.Left, FontStyle = !Report.ParameterIsDefault["TauEvent"] ? TextFontStyle.BoldRed : TextFontStyle.None }
                        ]
                });
                parameterRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new() { Text = "Time to reach steady state (t*)", TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd },
                            new() { Text = Report.Parameters.DermalParameters.TStar.DisplayFormattedNumber() + " hr", TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd, FontStyle = !Report.ParameterIsDefault["TStar"] ? TextFontStyle.BoldRed : TextFontStyle.None }
                        ]
                });
            }

            table = new ReportBuilderTable()
            {
                Columns = [
                    new ReportBuilderColumn() { Width =  60 } ,
                    new ReportBuilderColumn() { Width = 30 }
                ],
                Rows = parameterRows,
                NumberOfHeaderRows = 1
            };
            
            // If neither route has results, the last row is the conversion factor row, which is
            // already SectionEnd.
            foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
            Builder.BuildTable(table, TextType.NoSpaceAfter, DisplayLocation.Xaml | DisplayLocation.Word);
            // The note lists the dermal units only when the dermal rows were shown. The
            // concentration units appear in both cases because of the conversion factor row.
            if (ReportHasDermalResults)
            {
                Builder.BuildNote(CmPerHr | GPerMol | Hr | HrPerEvent | UgPerM3 | Ppb, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            }
            else
            {
                Builder.BuildNote(UgPerM3 | Ppb, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            }

            // Model Parameter results
            Builder.BuildPageBreak(DisplayLocation.Word);
            // Table 5 is preceded by a page break in the export. It lists the mean body and
            // breathing parameters for each age group, in AgeGroups order.
            Builder.BuildHeading("Table 5. Mean parameters used to calculate inhalation and dermal doses", TextFontStyle.Bold, TextType.LogoImage, DisplayLocation.Xaml | DisplayLocation.Word);
            table = new ReportBuilderTable()
            {
                Columns = [
                    new ReportBuilderColumn() { Width = 25 },
                    new ReportBuilderColumn() { Width = 15 },
                    new ReportBuilderColumn() { Width = 15 },
                    new ReportBuilderColumn() { Width = 15 },
                    new ReportBuilderColumn() { Width = 15 },
                    new ReportBuilderColumn() { Width = 15 },
                ],
                Rows = [
                    new ReportBuilderRow()
                    {
                        Cells =
                        [
                            new()
                            {
                                Text = "Exposure Group",
                                TextAlignment = TextAlignment.Center,
                                FontStyle = TextFontStyle.Bold,
                                CellType = CellType.Header
                            },
                            new()
                            {
                                Text = "Body Weight (kg)",
                                TextAlignment = TextAlignment.Center,
                                FontStyle = TextFontStyle.Bold,
                                CellType = CellType.Header
                            },
                            new()
                            {
                                Text = "Daily Breathing Rate" + Environment.NewLine + "(L/min)",
                                TextAlignment = TextAlignment.Center,
                                FontStyle = TextFontStyle.Bold,
                                CellType = CellType.Header
                            },
                            new()
                            {
                                Text = "Shower and Bathroom Breathing Rate" + Environment.NewLine + "(L/min)",
                                TextAlignment = TextAlignment.Center,
                                FontStyle = TextFontStyle.Bold,
                                CellType = CellType.Header
                            },
                            new()
                            {
                                Text = "Total Body Surface Area" + Environment.NewLine + "(cm²)",
                                TextAlignment = TextAlignment.Center,
                                FontStyle = TextFontStyle.Bold,
                                CellType = CellType.Header
                            },
                            new()
                            {
                                Text = "Hand Surface Area" + Environment.NewLine + "(cm²)",
                                TextAlignment = TextAlignment.Center,
                                FontStyle = TextFontStyle.Bold,
                                CellType = CellType.Header
                            }
                        ]
                    }
                ],
                NumberOfHeaderRows = 1
            };

            // Each list names the age group descriptions that are printed in normal style for a
            // building type. School, Daycare and Office have their own lists, and every other
            // building type uses speedGroups. A description must match a list entry exactly to
            // count.
            var speedGroups = new string[] { "Birth to < 1 year", "1 to < 2 years", "2 to < 6 years", "6 to < 11 years", "11 to < 16 years", "16 to < 21 years", "Adult", "Pregnant & breastfeeding women" };
            var workGroups = new string[] { "Full-time worker", "Part-time worker" };
            var workSpeedGroups = new string[] { "Birth to < 1 year", "1 to < 2 years", "2 to < 6 years", "Full-time worker", "Part-time worker" };
            var schoolGroups = new string[] { "Pre-Kindergarten (3 to < 5 years)", "Kindergarten (5 to < 6 years)", "Elementary school 1st - 5th grades (6 to < 11 years)", "Middle school 6th - 8th grades (11 to < 14 years)", "High school 9th - 10th grades (14 to < 16 years)", "High school 11th - 12th grades (16 to < 18 years)", "Full-time educator", "Part-time educator", "Full-time worker", "Part-time worker" };
            
            // For each age group, the switch decides from the building type whether its
            // description is in the matching list. The result drives both the font and the number
            // format of the whole row.
            foreach (var ageGroup in Report.Parameters.AgeGroups)
            {
                var desc = ageGroup.AgeGroupDescription;
                var italicize = false;

                switch (Report.Parameters.CsbScenario.BuildingType)
                {
                    case "School":
                        if (schoolGroups.Contains(desc)) { italicize = true; }
                        break;
                    case "Daycare":
                        if (workSpeedGroups.Contains(desc)) { italicize = true; }
                        break;
                    case "Office":
                        if (workGroups.Contains(desc)) { italicize = true; }
                        break;
                    default:
                        if (speedGroups.Contains(desc)) { italicize = true; }
                        break;
                }

                // Rows in the list print in normal style with fixed decimals: body weight
                // "#,##0.0" (70 gives "70.0") and breathing rates "#,##0.00". Other rows print
                // BoldRed, as whole numbers when the value has no fraction (70 gives "70") and
                // otherwise with the default format (70.5 gives "70.5"). Surface areas in listed
                // rows use DisplayFormattedNumber.
                table.Rows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new() { Text = ageGroup.AgeGroupDescription.SetEmDashes(), FontStyle = !italicize ? TextFontStyle.BoldRed : TextFontStyle.None },
                            new() { Text = !italicize ? ((double)ageGroup.BodyWeight.Value).ToString(ageGroup.BodyWeight % 1 == 0 ? "#,##0" : "") : ((double)ageGroup.BodyWeight.Value).ToString("#,##0.0"), TextAlignment = TextAlignment.Center, FontStyle = !italicize ? TextFontStyle.BoldRed : TextFontStyle.None },
                            new() { Text = !italicize ? ((double)ageGroup.DailyBreathingRate.Value).ToString(ageGroup.DailyBreathingRate % 1 == 0 ? "#,##0" : "") : ((double)ageGroup.DailyBreathingRate.Value).ToString("#,##0.00"), TextAlignment = TextAlignment.Center, FontStyle = !italicize ? TextFontStyle.BoldRed : TextFontStyle.None },
                            new() { Text = !italicize ? ((double)ageGroup.ShowerBathroomBreathingRate.Value).ToString(ageGroup.ShowerBathroomBreathingRate % 1 == 0 ? "#,##0" : "") : ((double)ageGroup.ShowerBathroomBreathingRate.Value).ToString("#,##0.00"), TextAlignment = TextAlignment.Center, FontStyle = !italicize ? TextFontStyle.BoldRed : TextFontStyle.None },
                            new() { Text = !italicize ? ((double)ageGroup.TotalBodySurfaceArea.Value).ToString(ageGroup.TotalBodySurfaceArea % 1 == 0 ? "#,##0" : "") : ((double)ageGroup.TotalBodySurfaceArea.Value).DisplayFormattedNumber(), TextAlignment = TextAlignment.Center, FontStyle = !italicize ? TextFontStyle.BoldRed : TextFontStyle.None },
                            new() { Text = !italicize ? ((double)ageGroup.HandSurfaceArea.Value).ToString(ageGroup.HandSurfaceArea % 1 == 0 ? "#,##0" : "") : ((double)ageGroup.HandSurfaceArea.Value).DisplayFormattedNumber(), TextAlignment = TextAlignment.Center, FontStyle = !italicize ? TextFontStyle.BoldRed : TextFontStyle.None }
                        ]
                });
            }

            foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
            Builder.BuildTable(table, TextType.NoSpaceAfter, DisplayLocation.Xaml | DisplayLocation.Word);
            // The note covers the units shown in the Table 5 headers.
            Builder.BuildNote(Kg | Cm2 | LPerMin_AirBreathed, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            Builder.BuildHeading("Table 6. Facility information", TextFontStyle.Bold, TextType.LogoImage, DisplayLocation.Xaml | DisplayLocation.Word); 
            // Table 6 rows are collected here and assigned as the table's Rows once all sections
            // are added.
            var facilityRows = new List<ReportBuilderRow>();
            facilityRows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new()
                    {
                        Text = "Parameter",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = TextFontStyle.Bold,
                        CellType = CellType.Header
                    },
                    new()
                    {
                        Text = "Value",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = TextFontStyle.Bold,
                        CellType = CellType.Header
                    }
                ]
            });
            facilityRows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text = "Number of Appliances", TextAlignment = TextAlignment.Left, FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader  },
                    new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader },
                ]
            });
            // The shower count row appears only in shower scenarios. Appliance counts are read
            // from FacilityApplianceTypeCounts, and the same key names are used for default
            // checks.
            if (IsShowerScenario)
            {
                facilityRows.Add(new ReportBuilderRow()
                {
                    Cells =
                    [
                        new() { Text = "Showers", TextAlignment = TextAlignment.Left },
                        new() { Text = Report.Parameters.FacilityApplianceTypeCounts["FACILITYSHOWER"].ToString(), TextAlignment = TextAlignment.Left, FontStyle = !Report.ParameterIsDefault["FACILITYSHOWER"] ? TextFontStyle.BoldRed : TextFontStyle.None }
                    ]
                });
            }
            facilityRows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text = "Toilets", TextAlignment = TextAlignment.Left },
                    new() { Text = Report.Parameters.FacilityApplianceTypeCounts["FACILITYTOILET"].ToString(), TextAlignment = TextAlignment.Left, FontStyle = !Report.ParameterIsDefault["FACILITYTOILET"] ? TextFontStyle.BoldRed : TextFontStyle.None }
                ]
            });
            // The sink count row closes the appliance count section.
            facilityRows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text = "Bathroom sinks", TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd },
                    new() { Text = Report.Parameters.FacilityApplianceTypeCounts["FACILITYBATHSINK"].ToString(), TextAlignment = TextAlignment.Left, FontStyle = !Report.ParameterIsDefault["FACILITYBATHSINK"] ? TextFontStyle.BoldRed : TextFontStyle.None, CellType = CellType.SectionEnd }
                ]
            });
            facilityRows.Add(new ReportBuilderRow()
            {
                Cells =
                        [
                            new() { Text = "Area Volumes", TextAlignment = TextAlignment.Left, FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader  },
                            new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader },
                        ]
            });

            if (IsShowerScenario)
            {
                // The stored volume is divided by 1000 and shown in m³. The floor area example is
                // that volume in cubic feet over an 8 ft height. Example: 20000 gives 20 m³, about
                // 706.3 ft³, shown as about 88.3 ft² x 8 ft.
                var shVol = Report.Parameters.Volumes["Vcs"] / 1000;
                var shVolDescription = shVol.DisplayFormattedNumber() + " m³";
                shVolDescription += " (e.g., " + (shVol * 3.281 * 3.281 * 3.281 / 8).DisplayFormattedNumber() + " ft² x 8 ft)"; // cubic meters to cubic feet
                facilityRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new()
                            {
                                Text = "Shower area volume",
                                TextAlignment = TextAlignment.Left
                            },
                            new()
                            {
                                Text = shVolDescription,
                                TextAlignment = TextAlignment.Left,
                                FontStyle = !Report.ParameterIsDefault["Vcs"] ? TextFontStyle.BoldRed : TextFontStyle.None
                            }
                        ]
                });
            }

            // The locker room or bathroom volume "Vcb" is shown in every scenario, using the same
            // conversion. Its row closes the volume section.
            var botVol = Report.Parameters.Volumes["Vcb"] / 1000;
            var botVolDescription = botVol.DisplayFormattedNumber() + " m³";
            botVolDescription += " (e.g., " + (botVol * 3.281 * 3.281 * 3.281 / 8).DisplayFormattedNumber() + " ft² x 8 ft)"; // cubic meters to cubic feet
            facilityRows.Add(new ReportBuilderRow()
            {
                Cells =
                         [
                             new()
                            {
                                Text = (IsShowerScenario ? "Locker room and bathroom volume" : "Bathroom volume"),
                                TextAlignment = TextAlignment.Left,
                                CellType = CellType.SectionEnd
                            },
                            new()
                            {
                                Text = botVolDescription.ToString(),
                                TextAlignment = TextAlignment.Left,
                                FontStyle = !Report.ParameterIsDefault["Vcb"] ? TextFontStyle.BoldRed : TextFontStyle.None,
                                CellType = CellType.SectionEnd
                            }
                         ]
            });


            facilityRows.Add(new ReportBuilderRow()
            {
                Cells =
                    [
                        new() { Text = "Air Exchange Rates", TextAlignment = TextAlignment.Left, FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader  },
                        new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader },
                    ]
            });

            // Air exchange rates are 60 divided by the stored residence time, so a residence time
            // of 30 shows "2 ACH". The closed-hours rows appear only when the facility is not open
            // all day, and shower area rows only for shower scenarios.
            if (IsShowerScenario)
            {
                facilityRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new()
                            {
                                Text = "Shower area air exchange rate when facility is open",
                                TextAlignment = TextAlignment.Left
                            },
                            new()
                            {
                                Text = (60 / Report.Parameters.ResidenceTimes["Rcs_o"]).ToString() + " ACH",
                                TextAlignment = TextAlignment.Left,
                                FontStyle = !Report.ParameterIsDefault["Rcs_o"] ? TextFontStyle.BoldRed : TextFontStyle.None
                            }
                        ]
                });
                if (!Report.Parameters.FacilityIsOpenAllDay)
                {
                    facilityRows.Add(new ReportBuilderRow()
                    {
                        Cells =
                        [
                            new()
                            {
                                Text = "Shower area air exchange rate when facility is closed",
                                TextAlignment = TextAlignment.Left
                            },
                            new()
                            {
                                Text = (60 / Report.Parameters.ResidenceTimes["Rcs_c"]).ToString() + " ACH",
                                TextAlignment = TextAlignment.Left,
                                FontStyle = !Report.ParameterIsDefault["Rcs_c"] ? TextFontStyle.BoldRed : TextFontStyle.None
                            }
                        ]
                    });
                }
            }

            // The locker room or bathroom exchange rate when open is always present. Its label
            // prefix depends on the scenario.
            facilityRows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new()
                    {
                        Text = (IsShowerScenario ? "Locker room and bathroom" : "Bathroom") + " air exchange rate when facility is open",
                        TextAlignment = TextAlignment.Left
                    },
                    new()
                    {
                        Text = (60 / Report.Parameters.ResidenceTimes["Rcb_o"]).ToString() + " ACH",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = !Report.ParameterIsDefault["Rcb_o"] ? TextFontStyle.BoldRed : TextFontStyle.None
                    }
                ]
            });
            if (!Report.Parameters.FacilityIsOpenAllDay)
            {
                facilityRows.Add(new ReportBuilderRow()
                {
                    Cells =
                    [
                        new()
                        {
                            Text = (IsShowerScenario ? "Locker room and bathroom" : "Bathroom") + " air exchange rate when facility is closed",
                            TextAlignment = TextAlignment.Left
                        },
                        new()
                        {
                            Text = (60 / Report.Parameters.ResidenceTimes["Rcb_c"]).ToString() + " ACH",
                            TextAlignment = TextAlignment.Left,
                            FontStyle = !Report.ParameterIsDefault["Rcb_c"] ? TextFontStyle.BoldRed : TextFontStyle.None
                        }
                    ]
                });
            }

            table = new ReportBuilderTable()
            {
                Columns = [
                    new ReportBuilderColumn() { Width =  70 } ,
                    new ReportBuilderColumn() { Width = 30 }
                ],
                Rows = facilityRows,
                NumberOfHeaderRows = 1
            };

            // The final air exchange row is the open-hours or closed-hours row, depending on the
            // schedule. Either way it becomes SectionEnd here.
            foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
            Builder.BuildTable(table, TextType.NoSpaceAfter, DisplayLocation.Xaml | DisplayLocation.Word);

            // The note covers the ACH and m³ abbreviations used in the volume and air exchange
            // rows.
            Builder.BuildNote(ACH | M3, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            // Model Parameter results
            Builder.BuildPageBreak(DisplayLocation.Word);
            Builder.BuildHeading("Table 7. Appliance parameters", TextFontStyle.Bold, TextType.LogoImage, DisplayLocation.Xaml | DisplayLocation.Word);
            // Table 7 has three columns: appliance, parameter and value. Its rows are collected
            // here before the table is created.
            var applianceRows = new List<ReportBuilderRow>();
            applianceRows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new()
                    {
                        Text = "Appliance",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = TextFontStyle.Bold,
                        CellType = CellType.Header
                    },
                    new()
                    {
                        Text = "Parameter",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = TextFontStyle.Bold,
                        CellType = CellType.Header
                    },
                    new()
                    {
                        Text = "Value",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = TextFontStyle.Bold,
                        CellType = CellType.Header
                    }
                ]
            });

            // The shower area block appears only in shower scenarios. The shower flow rate is
            // joined with " L/min" unformatted, while exhaust and supply rates go through
            // DisplayFormattedNumber. Each value is BoldRed when its ApplianceParameters key is
            // not default.
            if (IsShowerScenario)
            {
                applianceRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new() { Text = "Shower area", TextAlignment = TextAlignment.Left, FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader  },
                            new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader },
                            new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader }  
                        ]
                });
                applianceRows.Add(new ReportBuilderRow()
                {
                    Cells =
                    [
                        new() { Text = "Shower", TextAlignment = TextAlignment.Left },
                        new() { Text = "Flow rate", TextAlignment = TextAlignment.Left },
                        new()
                        {
                            Text = Report.Parameters.ApplianceParameters["WFRfs"] + " L/min",
                            TextAlignment = TextAlignment.Left,
                            FontStyle = !Report.ParameterIsDefault["WFRfs"] ? TextFontStyle.BoldRed : TextFontStyle.None
                        }
                    ]
                });
                applianceRows.Add(new ReportBuilderRow()
                {
                    Cells =
                    [
                        new() { Text = "Shower exhaust fan", TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd },
                        new() { Text = "Total exhaust rate", TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd },
                        new()
                        {
                            Text = Report.Parameters.ApplianceParameters["CSTER"].DisplayFormattedNumber() + " L/min",
                            TextAlignment = TextAlignment.Left,
                            FontStyle = !Report.ParameterIsDefault["CSTER"] ? TextFontStyle.BoldRed : TextFontStyle.None,
                            CellType = CellType.SectionEnd
                        }
                    ]
                });
            }

            // The locker room or bathroom block is always present. Its subheader has three cells
            // to match the table's three columns.
            applianceRows.Add(new ReportBuilderRow()
            {
                Cells =
                            [
                                new() { Text = (IsShowerScenario ? "Locker room and bathroom" : "Bathroom"), TextAlignment = TextAlignment.Left, FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader  },
                                new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader },
                                new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader }
                            ]
            });
            applianceRows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text = "Bathroom sink", TextAlignment = TextAlignment.Left },
                    new() { Text = "Flow rate", TextAlignment = TextAlignment.Left },
                    new()
                    {
                        Text = Report.Parameters.ApplianceParameters["WFRfbs"] + " L/min",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = !Report.ParameterIsDefault["WFRfbs"] ? TextFontStyle.BoldRed : TextFontStyle.None
                    }
                ]
            });
            applianceRows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text = "Toilet", TextAlignment = TextAlignment.Left },
                    new() { Text = "Volume per flush", TextAlignment = TextAlignment.Left },
                    new()
                    {
                        Text = Report.Parameters.ApplianceParameters["VPFft"] + " L/flush",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = !Report.ParameterIsDefault["VPFft"] ? TextFontStyle.BoldRed : TextFontStyle.None
                    }
                ]
            });
            applianceRows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text = "Bathroom exhaust fan", TextAlignment = TextAlignment.Left },
                    new() { Text = "Total exhaust rate", TextAlignment = TextAlignment.Left },
                    new()
                    {
                        Text = Report.Parameters.ApplianceParameters["CBTER"].DisplayFormattedNumber() + " L/min",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = !Report.ParameterIsDefault["CBTER"] ? TextFontStyle.BoldRed : TextFontStyle.None
                    }
                ]
            });
            // The supply vent row is always last and closes the table's final section.
            applianceRows.Add(new ReportBuilderRow()
            {
                Cells =
                        [
                            new() { Text = "Supply vent", TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd },
                            new() { Text = "Outdoor air supply rate", TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd },
                            new()
                            {
                                Text = Report.Parameters.ApplianceParameters["OASR"].DisplayFormattedNumber() + " L/min",
                                TextAlignment = TextAlignment.Left,
                                FontStyle = !Report.ParameterIsDefault["OASR"] ? TextFontStyle.BoldRed : TextFontStyle.None,
                                CellType = CellType.SectionEnd
                            }
                        ]
            });

            table = new ReportBuilderTable()
            {
                Columns = [
                    new ReportBuilderColumn() { Width =  30 } ,
                    new ReportBuilderColumn() { Width = 45 },
                    new ReportBuilderColumn() { Width = 25 }
                ],
                Rows = applianceRows,
                NumberOfHeaderRows = 1
            };
            foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
            Builder.BuildTable(table, TextType.NoSpaceAfter, DisplayLocation.Xaml | DisplayLocation.Word);
            // The note covers the L/min and L/flush units used in the value column.
            Builder.BuildNote(LPerMin | LPerFlush, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            Builder.BuildHeading("Table 8. Daily facility usage parameters", TextFontStyle.Bold, TextType.LogoImage, DisplayLocation.Xaml | DisplayLocation.Word); 
            // Table 8 rows are collected here. Which sections appear depends on the shower flag,
            // the time-in-building mode, the opening schedule and the number of peak periods.
            var usageRows = new List<ReportBuilderRow>();
            usageRows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new()
                    {
                        Text = "Parameter",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = TextFontStyle.Bold,
                        CellType = CellType.Header
                    },
                    new()
                    {
                        Text = "Value",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = TextFontStyle.Bold,
                        CellType = CellType.Header
                    }
                ]
            });
            usageRows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text = "Activity Parameters", TextAlignment = TextAlignment.Left, FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader  },
                    new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader },
                ]
            });
            // Shows "Standard distribution" when time in building is sampled, or the constant
            // value in hours otherwise. The default check uses the property name through nameof,
            // so the ParameterIsDefault key follows any rename of that property.
            usageRows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text = "Time each person spends in the building", TextAlignment = TextAlignment.Left },
                    new()
                    {
                        Text = (!Report.Parameters.IsTimeInBuildingConstantValue) ? "Standard distribution" : Report.Parameters.TimeInBuilding.ToString() + " hr",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = !Report.ParameterIsDefault[nameof(Report.Parameters.IsTimeInBuildingConstantValue)] ? TextFontStyle.BoldRed : TextFontStyle.None
                    }
                ]
            });
            // In bathroom-only scenarios this row ends the activity section, so it is marked
            // SectionEnd only when IsShowerScenario is false.
            usageRows.Add(new ReportBuilderRow()
            {
                Cells =
                        [
                    new()
                    {
                        Text = "Average bathroom visits per person",
                        TextAlignment = TextAlignment.Left,
                        CellType = !IsShowerScenario ? CellType.SectionEnd : CellType.None
                    },
                    new()
                    {
                        Text = Report.Parameters.AverageBathroomVisitsPerPerson.ToString(),
                        TextAlignment = TextAlignment.Left,
                        FontStyle = !Report.ParameterIsDefault[nameof(Report.Parameters.AverageBathroomVisitsPerPerson)] ? TextFontStyle.BoldRed : TextFontStyle.None,
                        CellType = !IsShowerScenario ? CellType.SectionEnd : CellType.None
                    }
                        ]
            });

            // The shower percentage here is the fraction times 100 passed through
            // DisplayFormattedNumber, as in the first table.
            if (IsShowerScenario)
            {
                usageRows.Add(new ReportBuilderRow()
                {
                    Cells =
                            [
                                new()
                                {
                                    Text = "Percent of people taking showers",
                                    TextAlignment = TextAlignment.Left,
                                    CellType = CellType.SectionEnd
                                },
                                new()
                                {
                                    Text = (Report.Parameters.PercentOfPeopleTakingShowers * 100).DisplayFormattedNumber() + "%",
                                    TextAlignment = TextAlignment.Left,
                                    FontStyle = !Report.ParameterIsDefault[nameof(Report.Parameters.PercentOfPeopleTakingShowers)] ? TextFontStyle.BoldRed : TextFontStyle.None,
                                    CellType = CellType.SectionEnd
                                }
                            ]
                });
            }

            // Override time in building distribution values if this is a constant time
            // value since they aren't used in the model in that case
            if (!Report.Parameters.IsTimeInBuildingConstantValue)
            {
                // Listed only when time in building is sampled. The percentile rows are meaningful
                // only in that mode.
                usageRows.Add(new ReportBuilderRow()
                {
                    Cells =
                            [
                                new() { Text = $@"Time in Building Standard Distribution Percentiles", TextAlignment = TextAlignment.Left, FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader  },
                                new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader },
                            ]
                });

                // Each ExposureFactors entry is read as a percentile key with a value in minutes
                // per day, in the collection's enumeration order. Keys rounding to 0 and 100 are
                // labelled Minimum and Maximum; the others go through ToOrdinal(true) with "
                // percentile".
                foreach (var exposureFactor in Report.Parameters.ExposureFactors)
                {
                    var percentileInt = (int)Math.Round(exposureFactor.Key);
                    var percentileLabel = percentileInt switch
                    {
                        0 => "Minimum",
                        100 => "Maximum",
                        _ => $"{percentileInt.ToOrdinal(true)} percentile"
                    };
                    // Minutes are divided by 60 to give hours, rounded to 3 significant digits at
                    // 10 hours or more and to 2 below. Example: 450 min gives "7.5 hr/day", and
                    // 630 min gives "10.5 hr/day".
                    var minValue = exposureFactor.Value / 60; // convert to hours

                    usageRows.Add(new ReportBuilderRow()
                    {
                        Cells =
                                [
                                    new()
                                    {
                                        // The Maximum row ends the percentile section. If no key
                                        // rounds to 100, no row in this section is marked
                                        // SectionEnd.
                                        Text = percentileLabel,
                                        TextAlignment = TextAlignment.Left,
                                        CellType = percentileLabel == "Maximum" ? CellType.SectionEnd : CellType.None
                                    },
                                    new()
                                    {
                                        Text = $"{Math.Round(exposureFactor.Value).DisplayFormattedNumber()} min/day ({minValue.RoundToSignificantDigits(minValue >= 10 ? 3 : 2)} hr/day)",
                                        TextAlignment = TextAlignment.Left,
                                        CellType = percentileLabel == "Maximum" ? CellType.SectionEnd : CellType.None,

                                    }
                                ]
                    });
                }
            }

            usageRows.Add(new ReportBuilderRow()
            {
                Cells =
                        [
                            new() { Text = $@"Operating Hours", TextAlignment = TextAlignment.Left, FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader  },
                            new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader },
                        ]
            });
            // Schedule type is shown in every scenario. The opening and closing rows follow only
            // for facilities closed part of the day.
            usageRows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text = "Schedule type", TextAlignment = TextAlignment.Left },
                    new()
                    {
                        Text = (!Report.Parameters.FacilityIsOpenAllDay) ? "Closed for part of the day" : "Open all day",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = !Report.ParameterIsDefault[nameof(Report.Parameters.FacilityIsOpenAllDay)] ? TextFontStyle.BoldRed : TextFontStyle.None
                    }
                ]
            });

            if (!Report.Parameters.FacilityIsOpenAllDay)
            {
                // Opening and closing times are stored as time steps. Multiplying by 60 and
                // dividing by TimeStepsPerMinute gives seconds after midnight, which are added to
                // today's date and formatted in lower case. Example: step 840 at 2 steps per
                // minute is 420 minutes, shown as 7:00 in HoursMinutesTimeFormat.
                usageRows.Add(new ReportBuilderRow()
                {
                    Cells =
                            [
                                new() { Text = "Opening time", TextAlignment = TextAlignment.Left },
                                new()
                                {
                                    Text = string.Format(HoursMinutesTimeFormat, DateTime.Today.AddSeconds(Report.Parameters.FacilityOpenTimeStep * 60 / Report.Parameters.TimeStepsPerMinute)).ToLower(),
                                    TextAlignment = TextAlignment.Left,
                                    FontStyle = !Report.ParameterIsDefault[nameof(Report.Parameters.FacilityOpenTimeStep)] ? TextFontStyle.BoldRed : TextFontStyle.None
                                }
                            ]
                });
                usageRows.Add(new ReportBuilderRow()
                {
                    Cells =
                            [
                                new() { Text = "Closing time", TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd },
                                new()
                                {
                                    Text = string.Format(HoursMinutesTimeFormat, DateTime.Today.AddSeconds(Report.Parameters.FacilityClosedTimeStep * 60 / Report.Parameters.TimeStepsPerMinute)).ToLower(),
                                    TextAlignment = TextAlignment.Left,
                                    FontStyle = !Report.ParameterIsDefault[nameof(Report.Parameters.FacilityClosedTimeStep)] ? TextFontStyle.BoldRed : TextFontStyle.None,
                                    CellType = CellType.SectionEnd
                                }
                            ]
                });
            }

            // Peak period times are added to midnight as minutes, unlike the step-based opening
            // times. Both time arrays must hold at least NumberOfPeakPeriods entries. Their values
            // always print BoldRed.
            if (Report.Parameters.NumberOfPeakPeriods > 0)
            {
                usageRows.Add(new ReportBuilderRow()
                {
                    Cells =
                        [
                            new() { Text = "Peak Periods", TextAlignment = TextAlignment.Left, FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader  },
                            new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader },
                        ]
                });
                for (var i = 0; i < Report.Parameters.NumberOfPeakPeriods; i++)
                {
                    usageRows.Add(new ReportBuilderRow()
                    {
                        Cells =
                                [
                                    new() { Text = $"Peak period {i + 1} start time", TextAlignment = TextAlignment.Left },
                                    new()
                                    {
                                        Text = string.Format(HoursMinutesTimeFormat, DateTime.Today.AddMinutes(Report.Parameters.PeakPeriodStartTimes[i])).ToLower(),
                                        TextAlignment = TextAlignment.Left,
                                        FontStyle = TextFontStyle.BoldRed
                                    }
                                ]
                    });
                    usageRows.Add(new ReportBuilderRow()
                    {
                        Cells =
                                [
                                    new() { Text = $"Peak period {i + 1} end time", TextAlignment = TextAlignment.Left },
                                    new()
                                    {
                                        Text = string.Format(HoursMinutesTimeFormat, DateTime.Today.AddMinutes(Report.Parameters.PeakPeriodEndTimes[i])).ToLower(),
                                        TextAlignment = TextAlignment.Left,
                                        FontStyle = TextFontStyle.BoldRed
                                    }
                                ]
                    });
                }
            }

            table = new ReportBuilderTable()
            {
                Columns = [
                    new ReportBuilderColumn() { Width =  70 } ,
                    new ReportBuilderColumn() { Width = 30 }
                ],
                Rows = usageRows,
                NumberOfHeaderRows = 1
            };

            // The last row may be the Maximum row, the closing time row, or a peak period row;
            // whichever it is becomes SectionEnd here.
            foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
            Builder.BuildTable(table, TextType.NoSpaceAfter, DisplayLocation.Xaml | DisplayLocation.Word);
            // The `: 0` branches add no flag. The shower note is added only for shower scenarios,
            // and min/day only when the percentile rows were shown.
            Builder.BuildNote(HrPerDay | (IsShowerScenario ? TakeOneShowerPerDay : 0) | (!Report.Parameters.IsTimeInBuildingConstantValue ? MinPerDay : 0), displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            Builder.BuildPageBreak(DisplayLocation.Word);
            // Table 9 is preceded by a page break in the export. Each mean or standard deviation
            // is the raw value joined with " min", and is BoldRed when its nameof-keyed default
            // check fails.
            Builder.BuildHeading("Table 9. Activity duration distribution parameters", TextFontStyle.Bold, TextType.LogoImage, DisplayLocation.Xaml | DisplayLocation.Word);
            table = new ReportBuilderTable()
            {
                Columns = [
                    new ReportBuilderColumn() { Width =  70 } ,
                    new ReportBuilderColumn() { Width = 30 }
                ],
                Rows =
                [
                    new ReportBuilderRow()
                    {
                        Cells =
                            [
                                new()
                                {
                                    Text = "Parameter",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                },
                                new()
                                {
                                    Text = "Value",
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = TextFontStyle.Bold,
                                    CellType = CellType.Header
                                }
                            ]
                    }
                ],
                NumberOfHeaderRows = 1
            };

            // Activity details
            if (IsShowerScenario)
            {
                // The four shower-related rows appear only in shower scenarios. Bathroom-only
                // scenarios start directly with the bathroom-only visit time.
                table.Rows.Add(new ReportBuilderRow()
                {
                    Cells =
                    [
                        new() { Text =  "Shower duration mean", TextAlignment = TextAlignment.Left },
                        new()
                        {
                            Text = Report.Parameters.ShowerDurationMean + " min",
                            TextAlignment = TextAlignment.Left,
                            FontStyle = !Report.ParameterIsDefault[nameof(Report.Parameters.ShowerDurationMean)] ? TextFontStyle.BoldRed : TextFontStyle.None,
                        }
                    ]
                });
                table.Rows.Add(new ReportBuilderRow()
                {
                    Cells =
                    [
                        new() { Text =  "Shower duration standard deviation", TextAlignment = TextAlignment.Left },
                        new()
                        {
                            Text = Report.Parameters.ShowerDurationStandardDeviation + " min",
                            TextAlignment = TextAlignment.Left,
                            FontStyle = !Report.ParameterIsDefault[nameof(Report.Parameters.ShowerDurationStandardDeviation)] ? TextFontStyle.BoldRed : TextFontStyle.None,
                        }
                    ]
                });
                table.Rows.Add(new ReportBuilderRow()
                {
                    Cells =
                    [
                        new() { Text =  "Average time in locker room before shower", TextAlignment = TextAlignment.Left },
                        new()
                        {
                            Text = Report.Parameters.TimeBeforeShowerMean + " min",
                            TextAlignment = TextAlignment.Left,
                            FontStyle = !Report.ParameterIsDefault[nameof(Report.Parameters.TimeBeforeShowerMean)] ? TextFontStyle.BoldRed : TextFontStyle.None,
                        }
                    ]
                });
                table.Rows.Add(new ReportBuilderRow()
                {
                    Cells =
                    [
                        new() { Text =  "Average time in locker room after shower", TextAlignment = TextAlignment.Left },
                        new()
                        {
                            Text = Report.Parameters.TimeAfterShowerMean + " min",
                            TextAlignment = TextAlignment.Left,
                            FontStyle = !Report.ParameterIsDefault[nameof(Report.Parameters.TimeAfterShowerMean)] ? TextFontStyle.BoldRed : TextFontStyle.None,
                        }
                    ]
                });
            }

            table.Rows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text =  "Average time in bathroom for bathroom-only visits", TextAlignment = TextAlignment.Left },
                    new()
                    {
                        Text = Report.Parameters.TimeForBathroomOnlyVisitMean + " min",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = !Report.ParameterIsDefault[nameof(Report.Parameters.TimeForBathroomOnlyVisitMean)] ? TextFontStyle.BoldRed : TextFontStyle.None,
                    }
                ]
            });
            table.Rows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text =  "Bathroom sink use duration mean", TextAlignment = TextAlignment.Left },
                    new()
                    {
                        Text = Report.Parameters.BathroomSinkDurationMean + " min",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = !Report.ParameterIsDefault[nameof(Report.Parameters.BathroomSinkDurationMean)] ? TextFontStyle.BoldRed : TextFontStyle.None,
                    }
                ]
            });
            table.Rows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text =  "Bathroom sink use duration standard deviation", TextAlignment = TextAlignment.Left },
                    new()
                    {
                        Text = Report.Parameters.BathroomSinkDurationStandardDeviation + " min",
                        TextAlignment = TextAlignment.Left,
                        FontStyle = !Report.ParameterIsDefault[nameof(Report.Parameters.BathroomSinkDurationStandardDeviation)] ? TextFontStyle.BoldRed : TextFontStyle.None,
                    }
                ]
            });

            // The sink standard deviation row is always last and is marked SectionEnd here.
            foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
            Builder.BuildTable(table, TextType.NoSpaceAfter, DisplayLocation.Xaml | DisplayLocation.Word);
            Builder.BuildNote(Min, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            // Facility visits

            Builder.BuildHeading("Facility Visit Statistics", TextFontStyle.PrimaryHeading, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            // The paragraph is built by concatenation. It states the rule the table lets readers
            // check: expected visits equal users times average visits per person times iterations,
            // and an unsuccessful share of 10% or more calls for a look at the rejection reasons.
            var facilityVisitText = "Table 10 provides statistics on the facility visits simulated across all Monte Carlo iterations. ";
            facilityVisitText += "The expected number of facility visits equals the product of the number of facility users, the average bathroom visits per person, and the number of Monte Carlo iterations. ";
            facilityVisitText += "The actual number of simulated visits should be close to the expected number. ";
            facilityVisitText += "Successful visits were those in which a person was able to use the facility, and unsuccessful visits were those in which the person was not, for one of the reasons described in the table. ";
            facilityVisitText += "If the percentage of unsuccessful visits is 10% or more, a significant fraction of the simulated visits did not occur. ";
            facilityVisitText += "This situation can occur for various reasons. ";
            facilityVisitText += "For example, if you run a scenario where 1,000 people try to use a facility with only 1 shower, toilet, and bathroom sink, most of them will not be able to use the facility because it is at capacity, and the unsuccessful visit rate will be much higher than 10%. ";
            facilityVisitText += "If the unsuccessful visit rate is 10% or more, you should review the reasons that the visits were unsuccessful and confirm that they are physically meaningful for your scenario. ";
            facilityVisitText += "If they are not, review the inputs to your scenario for potential errors. ";
            facilityVisitText += "See the NORLABEX technical document (NORLABEX 2024b) for more information, and for additional assistance, contact help@support.example.";
            Builder.BuildParagraph(facilityVisitText, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            Builder.BuildHeading("Table 10. Facility Visit Statistics", TextFontStyle.Bold, TextType.LogoImage, DisplayLocation.Xaml | DisplayLocation.Word);
            // Table 10 has three columns: statistic, value and percent of simulated visits. The
            // input rows print "NA" in the percent column.
            table = new ReportBuilderTable()
            {
                Columns = [
                    new ReportBuilderColumn() { Width =  74 } ,
                    new ReportBuilderColumn() { Width = 13 },
                    new ReportBuilderColumn() { Width = 13 }
                ],
                Rows =
                [
                    new ReportBuilderRow()
                    {
                        Cells =
                        [
                            new()
                            {
                                Text = "Statistic",
                                TextAlignment = TextAlignment.Left,
                                FontStyle = TextFontStyle.Bold,
                                CellType = CellType.Header
                            },
                            new()
                            {
                                Text = "Value",
                                TextAlignment = TextAlignment.Left,
                                FontStyle = TextFontStyle.Bold,
                                CellType = CellType.Header
                            },
                            new()
                            {
                                Text = "Percent of Simulated Visits",
                                TextAlignment = TextAlignment.Left,
                                FontStyle = TextFontStyle.Bold,
                                CellType = CellType.Header
                            }
                        ]
                    }
                ],
                NumberOfHeaderRows = 1
            };

            table.Rows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text = "Expected Visit Parameters", TextAlignment = TextAlignment.Left, FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader  },
                    new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader },
                    new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader }
                ]
            });
            table.Rows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text =  "Facility users", TextAlignment = TextAlignment.Left },
                    new() { Text = Report.Parameters.NoOfPersons.DisplayFormattedNumber(), TextAlignment = TextAlignment.Left },
                    new() { Text = "NA", TextAlignment = TextAlignment.Left }
                ]
            });
            table.Rows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text =  "Average bathroom visits per person", TextAlignment = TextAlignment.Left },
                    new() { Text = Report.Parameters.AverageBathroomVisitsPerPerson.DisplayFormattedNumber(), TextAlignment = TextAlignment.Left },
                    new() { Text = "NA", TextAlignment = TextAlignment.Left }
                ]
            });
            table.Rows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text =  "Monte Carlo iterations", TextAlignment = TextAlignment.Left },
                    new() { Text = Report.Parameters.NumberOfMonteCarloIterations.DisplayFormattedNumber(), TextAlignment = TextAlignment.Left },
                    new() { Text = "NA", TextAlignment = TextAlignment.Left }
                ]
            });

            // Expected visits are the product of persons, average visits and iterations, cast to
            // int, so any fraction is dropped. Example: 50 persons, 2.5 visits and 1,000
            // iterations give 125,000.
            var expectedVisits = (int)(Report.Parameters.NoOfPersons * Report.Parameters.AverageBathroomVisitsPerPerson * Report.Parameters.NumberOfMonteCarloIterations);

            table.Rows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text = "Expected simulated visits", TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd  },
                    new() { Text = expectedVisits.DisplayFormattedNumber(), TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd  },
                    new() { Text = "NA", TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd  }
                ]
            });

            table.Rows.Add(new ReportBuilderRow()
            {
                Cells =
                     [
                         new() { Text = "Simulated Visit Statistics", TextAlignment = TextAlignment.Left, FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader  },
                            new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader },
                            new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader }
                     ]
            });

            // The arrival count is copied into a double so every percentage below uses
            // floating-point division, even if the counts are integers. Example: 9,500 successful
            // out of 10,000 shows "95%". With zero arrivals the quotients follow floating-point
            // rules.
            double arrivals = Report.Parameters.SimulationFacilityArrivalStatistics.nArrivals;
            table.Rows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text =  "Simulated visits", TextAlignment = TextAlignment.Left },
                    new() { Text = Report.Parameters.SimulationFacilityArrivalStatistics.nArrivals.DisplayFormattedNumber(), TextAlignment = TextAlignment.Left },
                    new() { Text = "NA", TextAlignment = TextAlignment.Left }
                ]
            });
            table.Rows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text =  "Successful visits", TextAlignment = TextAlignment.Left },
                    new() { Text = Report.Parameters.SimulationFacilityArrivalStatistics.nSuccessfulArrivals.DisplayFormattedNumber(), TextAlignment = TextAlignment.Left },
                    new() { Text = (Report.Parameters.SimulationFacilityArrivalStatistics.nSuccessfulArrivals / arrivals * 100).DisplayFormattedNumber() + "%", TextAlignment = TextAlignment.Left }
                ]
            });
            // This row ends the simulated visit block. Successful and unsuccessful visits are each
            // shown as a share of all simulated visits.
            table.Rows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text =  "Unsuccessful visits", TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd },
                    new() { Text = Report.Parameters.SimulationFacilityArrivalStatistics.nRejectedArrivals.DisplayFormattedNumber(), TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd },
                    new() { Text = (Report.Parameters.SimulationFacilityArrivalStatistics.nRejectedArrivals / arrivals * 100).DisplayFormattedNumber() + "%", TextAlignment = TextAlignment.Left, CellType = CellType.SectionEnd }
                ]
            });

            table.Rows.Add(new ReportBuilderRow()
            {
                Cells =
                [
                    new() { Text = "Reasons Visits Were Unsuccessful", TextAlignment = TextAlignment.Left, FontStyle = TextFontStyle.Bold, CellType = CellType.Subheader  },
                    new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader },
                    new() { Text = "", TextAlignment = TextAlignment.Left, CellType = CellType.Subheader }
                ]
            });
            // The reasons are listed in the order of the codes in nRejectionCodes: entry i labels
            // nRejectionCodes[i]. Reordering one without the other mislabels the counts, and
            // nRejectionCodes must hold at least as many entries as this array.
            var reasons = new string[] { "Insufficient time in bathroom to use toilet and sink", "Facility visit overlapped with an earlier visit", "Facility visit ended after midnight",
                             "Part of the facility visit occurred when the facility was closed", "The facility was already at maximum occupancy",
                             "A shower was not available", "A toilet was not available", "A bathroom sink was not available",
                             "Total facility visit time was greater than total time in building",};
            // Each reason row shows its count and its share of all simulated visits. The shares
            // can add up to more than the unsuccessful percentage only if the codes overlap.
            for (var i = 0; i < reasons.Length; i++)
            {
                table.Rows.Add(new ReportBuilderRow()
                {
                    Cells =
                    [
                        new() { Text =  reasons[i], TextAlignment = TextAlignment.Left },
                        new() { Text = Report.Parameters.SimulationFacilityArrivalStatistics.nRejectionCodes[i].DisplayFormattedNumber(), TextAlignment = TextAlignment.Left },
                        new() { Text = (Report.Parameters.SimulationFacilityArrivalStatistics.nRejectionCodes[i] / arrivals * 100).DisplayFormattedNumber() + "%", TextAlignment = TextAlignment.Left }
                    ]
                });
            }

            foreach (var cell in table.Rows.Last().Cells) cell.CellType = CellType.SectionEnd;
            Builder.BuildTable(table, TextType.NoSpaceAfter, DisplayLocation.Xaml | DisplayLocation.Word);
            // The final note covers "NA" and the percent sign used in this table. The references
            // section follows as fixed text.
            Builder.BuildNote(NA | Percent, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            Builder.BuildHeading("References", TextFontStyle.PrimaryHeading, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            Builder.BuildParagraph("[NORLABEX] Agency for Toxic Substances and Disease Registry. 2024a. Guidance for Evaluating Inhalation and Dermal Exposure Using the Shower and Household Water-use Exposure (SHOWER) Model v4.0. Atlanta, GA: U.S. Department of Health and Human Services, Public Health Service.", displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
            Builder.BuildParagraph("[NORLABEX] Agency for Toxic Substances and Disease Registry. 2024b. Technical Document for the Shower and Household Water-use Exposure (SHOWER) Model v4.0. Atlanta, GA: U.S. Department of Health and Human Services, Public Health Service.", displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);

            // Add notes to bottom if there are any
            if (Report.Notes is string notes)
            {
                // The notes section is emitted only when the notes contain at least one
                // non-whitespace character. A null value fails the pattern match, and
                // whitespace-only text is removed by the regex and skipped.
                if (Regex.Replace(notes, @"\s+", string.Empty).Length > 0)
                {
                    Builder.BuildHeading("Notes", TextFontStyle.PrimaryHeading, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
                    Builder.BuildParagraph(notes, displayLocation: DisplayLocation.Xaml | DisplayLocation.Word);
                }
            }

            // The suggested file name for the export is computed from the report and the shower
            // flag before the builder is finished.
            GeneratedFilename = FileActions.GetRecommendedCsbExportFileName(Report, IsShowerScenario);

            // Closes the builder's output, so no content may be added after this call.
            Builder.FinishReport();
        }
    }
}
