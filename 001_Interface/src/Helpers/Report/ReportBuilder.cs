/*
 * Defines the shared contract and helpers for building a report in several output formats.
 * Subclasses implement the abstract element builders for headings, paragraphs, lists, tables,
 * boxes, images and notes, and may override the virtual hooks for the main header, table of
 * contents, page break, output and clean-up, which otherwise do nothing. The concrete BuildNote
 * overloads assemble an abbreviation legend into one string and hand it to the subclass's
 * text-only BuildNote, so every output gets the same wording. The static helpers draw charts with
 * Windows Forms DataVisualization, save each one as a uniquely named PNG in the temporary
 * directory and return its path, which a caller can then pass to BuildImage. The two concentration
 * charts share CreateStandardLogChartArea for a one-day time axis and a logarithmic concentration
 * axis, while the histogram sizes its own axes and marks the CTE and RME values with annotations.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using Business.Calculators;
using Core;
using Core.Utilities;
using Resources.Extensions;

namespace Interface.Helpers.Report
{
    /// <summary>
    /// Subclasses receive elements one call at a time in report order; FinishReport is the step
    /// that completes the report once all content has been built. The static colour fields below
    /// are resolved when this type is first used.
    /// </summary>
    public abstract class ReportBuilder
    {
        /// <summary>
        /// Font family name available to subclasses for report text; the chart fonts below use the
        /// generic sans-serif family, not this name.
        /// </summary>
        public const string DefaultFontName = "Calibri";

        #region Tag constants

        /// <summary>
        /// The subscript tag.
        /// </summary>
        public const string SubscriptTag = "[subscript]";

        #endregion

        /// <summary>
        /// Collects every inline markup tag the builder defines; it currently holds only
        /// SubscriptTag, so a new tag constant has to be added here as well before anything that
        /// walks Tags will see it.
        /// </summary>
        public static readonly string[] Tags =
            {
                SubscriptTag,
            };

        #region Colors

        /// <summary>
        /// Chart palette: the light grey is used for legend borders and minor grid lines, the dark
        /// grey for chart borders, axis lines, axis titles and labels.
        /// </summary>
        public static readonly Color DefaultLightColor = Color.DarkGray;
        public static readonly Color DefaultDarkColor = Color.FromArgb(60, 60, 60);
        public static readonly Color DefaultEmptyColor = Color.FromArgb(217, 217, 217);
        /// <summary>
        /// Read from the running WPF application's resources when the type is initialized.
        /// Application.Current must already be set and FindResource throws for an unknown key, so
        /// ReportBuilder must not be touched before the WPF application and its resource
        /// dictionaries exist.
        /// </summary>
        public static readonly Color HeaderColor = (System.Windows.Application.Current.FindResource("HeaderColorImageBrush") as System.Windows.Media.SolidColorBrush).ToColor();
        public static readonly Color TableHeaderColor = (System.Windows.Application.Current.FindResource("TableHeaderColorImageBrush") as System.Windows.Media.SolidColorBrush).ToColor();
        public static readonly Color TableSubheaderColor = (System.Windows.Application.Current.FindResource("TableSubheaderColorImageBrush") as System.Windows.Media.SolidColorBrush).ToColor();
        public static readonly Color MainHeaderBackgroundColor = (System.Windows.Application.Current.FindResource("MainHeaderBackgroundColorBrush") as System.Windows.Media.SolidColorBrush).ToColor();
        public static readonly Color ReportTitleColor = (System.Windows.Application.Current.FindResource("ReportTitleColorBrush") as System.Windows.Media.SolidColorBrush).ToColor();

        /// <summary>
        /// Shared static font instances used by every chart this class draws; they are never
        /// disposed here, and disposing one would break every later chart.
        /// </summary>
        public static readonly Font ChartDataFont = new Font(FontFamily.GenericSansSerif, 8);
        public static readonly Font ChartAnnotationFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
        public static readonly Font ChartLabelFont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Italic);
        public static readonly Font ChartLegendFont = new Font(FontFamily.GenericSansSerif, 10);

        #endregion

        #region Abstract methods

        /// <summary>
        /// Builds an H1 heading element.
        /// </summary>
        /// <param name="text">The text of the element.</param>
        /// <param name="fontStyle">Whether the text of the element is italicized, bold, both, or neither.</param>
        /// <param name="type">Used on the report output to set unique identifying attributes to the element.</param>
        /// <param name="displayLocation">Where to display the default element. NOTE: If additional UI-specific logic is required, implement them in the subclass.</param>
        public abstract void BuildHeading(string text, TextFontStyle fontStyle = TextFontStyle.None, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word);

        /// <summary>
        /// Builds a paragraph element.
        /// </summary>
        /// <param name="text">The text of the element.</param>
        /// <param name="type">Used on the report output to set unique identifying attributes to the element.</param>
        /// <param name="displayLocation">Where to display the default element. NOTE: If additional UI-specific logic is required, implement them in the subclass.</param>
        public abstract void BuildParagraph(string text, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word);

        /// <summary>
        /// Builds a paragraph element.
        /// </summary>
        /// <param name="textAndFontStyles">The text and FontStyle of each item in a paragraph.</param>
        /// <param name="type">Used on the report output to set unique identifying attributes to the element.</param>
        /// <param name="displayLocation">Where to display the default element. NOTE: If additional UI-specific logic is required, implement them in the subclass.</param>
        public abstract void BuildParagraph(List<Tuple<string, TextFontStyle>> textAndFontStyles, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word);

        /// <summary>
        /// Builds an unordered list element.
        /// </summary>
        /// <param name="text">The text of the items in the list.</param>
        /// <param name="listType">One of the following list types: No list, Numbered, or Bulleted.</param>
        /// <param name="type">Used on the report output to set unique identifying attributes to the element.</param>
        /// <param name="displayLocation">Where to display the default element. NOTE: If additional UI-specific logic is required, implement them in the subclass.</param>
        public abstract void BuildList(string[] text, ListType listType, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word);

        /// <summary>
        /// Builds a table element.
        /// </summary>
        /// <param name="reportBuilderTable">The table to build.</param>
        /// <param name="type">Used on the report output to set unique identifying attributes to the element.</param>
        /// <param name="displayLocation">Where to display the default element. NOTE: If additional UI-specific logic is required, implement them in the subclass.</param>
        public abstract void BuildTable(ReportBuilderTable reportBuilderTable, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word);

        /// <summary>
        /// Builds a box element.
        /// </summary>
        /// <param name="reportBuilderBox">The box to build.</param>
        /// <param name="type">Used on the report output to set unique identifying attributes to the element.</param>
        /// <param name="displayLocation">Where to display the default element. NOTE: If additional UI-specific logic is required, implement them in the subclass.</param>
        public abstract void BuildBox(ReportBuilderBox reportBuilderBox, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word);

        /// <summary>
        /// Builds an image element.
        /// </summary>
        /// <param name="imagePath">Full path to the image file.</param>
        /// <param name="tooltipTitle">Title of the image when hovering over the image for UWP.</param>
        /// <param name="tooltipDescription">Description of the image when hovering over the image for UWP.</param>
        /// <param name="alternateImagePaths">Alternate images that can be used if the file does not exist.</param>
        /// <param name="displayLocation">Where to display the default element. NOTE: If additional UI-specific logic is required, implement them in the subclass.</param>
        public abstract void BuildImage(string imagePath, string tooltipTitle, string tooltipDescription, string[] alternateImagePaths, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word);

        /// <summary>
        /// Convenience overload for an image with no fallbacks: it passes an empty alternate-path
        /// array, never null, to the abstract overload.
        /// </summary>
        public void BuildImage(string imagePath, string tooltipTitle, string tooltipDescription, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word) => BuildImage(imagePath, tooltipTitle, tooltipDescription, new string[0], displayLocation);

        /// <summary>
        /// Builds a note element.
        /// </summary>
        /// <param name="text">The text of the element.</param>
        /// <param name="type">Used on the report output to set unique identifying attributes to the element.</param>
        /// <param name="displayLocation">Where to display the default element. NOTE: If additional UI-specific logic is required, implement them in the subclass.</param>
        public abstract void BuildNote(string text, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word);

        /// <summary>
        /// Takes steps necessary to finish building report (e.g. putting the finishing touches on reports after the report has been completely built).
        /// </summary>
        public abstract void FinishReport();

        #endregion

        #region Virtual methods

        /// <summary>
        /// Builds a main header element.
        /// </summary>
        /// <param name="titleText">The title text of the element.</param>
        /// <param name="subtitle1Text">The first subtitle text of the element.</param>
        /// <param name="subtitle2Text">The second subtitle text of the element.</param>
        /// <param name="type">Used on the report output to set unique identifying attributes to the element.</param>
        /// <param name="displayLocation">Where to display the default element. NOTE: If additional UI-specific logic is required, implement them in the subclass.</param>
        public virtual void BuildMainHeader(string titleText, string subtitle1Text, string subtitle2Text, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml) { }

        /// <summary>
        /// Builds a table of contents.
        /// </summary>
        /// <param name="displayLocation">Where to display the default element. NOTE: If additional UI-specific logic is required, implement them in the subclass.</param>
        public virtual void BuildTableOfContents(DisplayLocation displayLocation = DisplayLocation.Word) { }

        /// <summary>
        /// Builds a page break. Only originally designed for Word documents but will effect generic Section objects.
        /// </summary>
        /// <param name="displayLocation">Where to display the default element. NOTE: If additional UI-specific logic is required, implement them in the subclass.</param>
        public virtual void BuildPageBreak(DisplayLocation displayLocation = DisplayLocation.Word) { }

        /// <summary>
        /// Outputs report to the specified UI.
        /// </summary>
        /// <param name="outputTo">The UI element to output the report to.</param>
        public virtual void OutputReport(object outputTo) { }

        /// <summary>
        /// Cleans up any open resources.
        /// </summary>
        public virtual void CleanUp() { }

        #endregion

        #region Concrete methods

        /// <summary>
        /// Builds a note element.
        /// </summary>
        /// <param name="leadingText">The text before the abbreviation portion.</param>
        /// <param name="abbreviationTypes">The abbreviation types to include.</param>
        /// <param name="followingText">The text after the abbreviation portion.</param>
        /// <param name="type">Used on the report output to set unique identifying attributes to the element.</param>
        /// <param name="displayLocation">Where to display the default element. NOTE: If additional UI-specific logic is required, implement them in the subclass.</param>
        public void BuildNote(string leadingText, AbbreviationType abbreviationTypes, string followingText, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word)
        {
            // Starts empty, so a null or empty leadingText adds nothing and produces no leading
            // line break.
            var text = "";

            if (!string.IsNullOrEmpty(leadingText))
            {
                text = leadingText;
            }

            // The header entry is always first, so the list is never empty. Each flag set in
            // abbreviationTypes appends one entry, in the order of the checks below, whatever
            // order the flags were combined in.
            List<string> abbreviations = new List<string> { "Abbreviations: " };
            if (abbreviationTypes.HasFlag(AbbreviationType.P))
            {
                abbreviations.Add("-P = person");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.ACH))
            {
                abbreviations.Add("ACH = air changes per hour");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.UsesPerpersonPerday))
            {
                abbreviations.Add("uses/person/day = appliance uses per person per day");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.CmPerHr))
            {
                abbreviations.Add("cm/hr = centimeters per hour");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.Cte))
            {
                abbreviations.Add("CTE = central tendency exposure");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.M3))
            {
                abbreviations.Add("m³ = cubic meters air");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.GPerMol))
            {
                abbreviations.Add("g/mol = grams chemical per mole");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.Hr))
            {
                abbreviations.Add("hr = hours");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.HrPerEvent))
            {
                abbreviations.Add("hr/event = hours per event");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.Kg))
            {
                abbreviations.Add("kg = kilograms body weight");
            }
            // The three L/min flags are checked independently, so combining them yields a separate
            // "L/min = ..." entry for each one.
            if (abbreviationTypes.HasFlag(AbbreviationType.LPerMin))
            {
                abbreviations.Add("L/min = liters per minute");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.LPerMin_AirBreathed))
            {
                abbreviations.Add("L/min = liters air breathed per minute");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.LPerMin_WaterUsed))
            {
                abbreviations.Add("L/min = liters water used per minute");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.L))
            {
                abbreviations.Add("L = liters water");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.LPerFlush))
            {
                abbreviations.Add("L/flush = liters water per flush");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.LPerLoad))
            {
                abbreviations.Add("L/load = liters water per load");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.LPerPersonPerDay))
            {
                abbreviations.Add("L/person/day = liters water used per person per day");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.UgPerM3))
            {
                abbreviations.Add("µg/m³ = micrograms chemical per cubic meter air");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.UgPerKgPerDay))
            {
                abbreviations.Add("µg/kg/day = micrograms chemical per kilograms body weight per day");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.Min))
            {
                abbreviations.Add("min = minute");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.NA))
            {
                abbreviations.Add("NA = not applicable");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.NC))
            {
                abbreviations.Add("NC = not calculated");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.Ppb))
            {
                abbreviations.Add($"ppb = parts chemical per billion parts air");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.Percent))
            {
                abbreviations.Add("% = percent");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.Rme))
            {
                abbreviations.Add($"RME = reasonable maximum exposure");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.Cm2))
            {
                abbreviations.Add("cm² = square centimeters");
            }
            if (abbreviationTypes.HasFlag(AbbreviationType.MinPerDay))
            {
                abbreviations.Add($"min/day = minutes per day");
            }

            // Always true because the header was added above; with no flags set, the note still
            // carries the bare "Abbreviations: " header.
            if (abbreviations.Count > 0)
            {
                // Separate each abbreviation with a semicolon
                for (int i = 0; i < abbreviations.Count(); i++)
                {
                    // Index 0 is the header and goes on a new line after any leading text. Index 1
                    // is appended directly because the header already ends in a space, and each
                    // later entry is preceded by "; ". Example: leading text "Values are daily
                    // means." with Hr and Kg gives that sentence, then a line "Abbreviations: hr =
                    // hours; kg = kilograms body weight".
                    if (i == 0)
                    {
                        text = (!string.IsNullOrEmpty(text) ? text + Environment.NewLine : "") + abbreviations[i];
                    }
                    else if (i == 1)
                    {
                        text += abbreviations[i];
                    }
                    else
                    {
                        text = text + "; " + abbreviations[i];
                    }
                }
            }

            // Following text, if any, always starts on its own line after the abbreviations.
            if (!string.IsNullOrEmpty(followingText))
            {
                text = text + Environment.NewLine + followingText;
            }

            // Delegates to the abstract single-string BuildNote, so each subclass only has to
            // render plain note text.
            BuildNote(text, type, displayLocation);
        }

        /// <summary>
        /// Builds a note element.
        /// </summary>
        /// <param name="abbreviationTypes">The abbreviation types to include.</param>
        /// <param name="type">Used on the report output to set unique identifying attributes to the element.</param>
        /// <param name="displayLocation">Where to display the default element. NOTE: If additional UI-specific logic is required, implement them in the subclass.</param>
        public void BuildNote(AbbreviationType abbreviationTypes, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word) => BuildNote(string.Empty, abbreviationTypes, string.Empty, type, displayLocation);

        /// <summary>
        /// Builds a note element.
        /// </summary>
        /// <param name="leadingText">The text before the abbreviation portion.</param>
        /// <param name="abbreviationTypes">The abbreviation types to include.</param>
        /// <param name="type">Used on the report output to set unique identifying attributes to the element.</param>
        /// <param name="displayLocation">Where to display the default element. NOTE: If additional UI-specific logic is required, implement them in the subclass.</param>
        public void BuildNote(string leadingText, AbbreviationType abbreviationTypes, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word) => BuildNote(leadingText, abbreviationTypes, string.Empty, type, displayLocation);

        /// <summary>
        /// Builds a note element.
        /// </summary>
        /// <param name="abbreviationTypes">The abbreviation types to include.</param>
        /// <param name="followingText">The text after the abbreviation portion.</param>
        /// <param name="type">Used on the report output to set unique identifying attributes to the element.</param>
        /// <param name="displayLocation">Where to display the default element. NOTE: If additional UI-specific logic is required, implement them in the subclass.</param>
        public void BuildNote(AbbreviationType abbreviationTypes, string followingText, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word) => BuildNote(string.Empty, abbreviationTypes, followingText, type, displayLocation);

        #endregion

        #region Helper methods

        /// <summary>
        /// Draws the residential concentration-versus-time chart and returns the path of the saved
        /// PNG. Both arrays are indexed by compartment: 0 Shower #1, 1 Bathroom #1, 2 Main House, 3
        /// Outside, and with two bathrooms 4 Shower #2 and 5 Bathroom #2. Because these indices are
        /// written unconditionally, numberOfCompartments and both arrays must cover at least 4
        /// entries, or 6 when numberOfBathrooms is 2. compartmentConcentrations supplies the lines
        /// and concentrationMarkers the points drawn over them; Outside is never plotted and never
        /// used for the axis range.
        /// </summary>
        public static string BuildResChartImage(ChartType chartType, Units units, Dictionary<DateTime, double>[] compartmentConcentrations, Dictionary<DateTime, double>[] concentrationMarkers, int numberOfBathrooms, int numberOfCompartments)
        {
            string imageName;
            // Only Figure1 and Figure2 get a prefix; any other chart type leaves the name as just
            // the GUID suffix.
            switch (chartType)
            {
                case ChartType.Figure1:
                    imageName = "AirConcentration_Fig";
                    break;
                case ChartType.Figure2:
                    imageName = "ExposureConcentration_Fig";
                    break;
                default:
                    imageName = "";
                    break;
            }

            // A new GUID on every call keeps repeated charts of the same figure from overwriting
            // one another in the temporary directory.
            imageName = imageName + "_" + Guid.NewGuid() + ".png";
            // This method does not delete the file it creates; the returned path is the caller's
            // to use and remove.
            string imagePath = Path.Combine(Files.GetTemporaryDirectory(), imageName);

            // Gathers the values of every compartment except Outside, which are used only to size
            // the logarithmic axis.
            var allValues = new List<KeyValuePair<DateTime, double>>();
            for (var i = 0; i < numberOfCompartments; i++)
            {
                // Skip the outside compartment
                if (i == 3)
                    continue;
                allValues = allValues.Concat(compartmentConcentrations[i].ToList()).ToList();
            }

            // Axis limits are whole powers of ten around the data. Zeros are excluded from the
            // minimum because Log10(0) is negative infinity, so at least one non-zero value is
            // required; LINQ Min throws on an empty sequence. Example: values from 0.03 to 250
            // give yMin = Floor(-1.52) = -2 and yMax = Ceiling(2.40) = 3, so minInterval = 0.01
            // and maxInterval = 1000.
            var yMin = Math.Floor(Math.Log10(allValues.Where(x => x.Value != 0).Min(x => x.Value)));
            var yMax = Math.Ceiling(Math.Log10(allValues.Max(x => x.Value)));
            var minInterval = Math.Pow(10, yMin);
            var maxInterval = Math.Pow(10, yMax);

            // Fixed 720 by 355 pixel canvas; the PNG is saved at this size.
            Chart chart = new Chart
            {
                Width = 720,
                Height = 355,
                BorderlineDashStyle = ChartDashStyle.Solid,
                BorderlineColor = DefaultDarkColor,
                BorderlineWidth = 1,
            };

            // Per-compartment styles, looked up with the same index as the data arrays.
            MarkerStyle[] markersSymbols = new MarkerStyle[numberOfCompartments];
            Color[] colours = new Color[numberOfCompartments];
            string[] compartmentDescriptions = new string[numberOfCompartments];

            markersSymbols[2] = MarkerStyle.Circle; colours[2] = Color.Blue; compartmentDescriptions[2] = "Main House";
            markersSymbols[1] = MarkerStyle.Cross; colours[1] = Color.DarkOrange; compartmentDescriptions[1] = "Bathroom #1";
            markersSymbols[0] = MarkerStyle.Diamond; colours[0] = Color.DarkGreen; compartmentDescriptions[0] = "Shower #1";
            markersSymbols[3] = MarkerStyle.Star10; colours[3] = Color.Black; compartmentDescriptions[3] = "Outside";

            // The second shower and bathroom exist only in the two-bathroom layout, which needs
            // arrays of at least six entries.
            if (numberOfBathrooms == 2)
            {
                markersSymbols[5] = MarkerStyle.Triangle; colours[5] = Color.Purple; compartmentDescriptions[5] = "Bathroom #2";
                markersSymbols[4] = MarkerStyle.Square; colours[4] = Color.Red; compartmentDescriptions[4] = "Shower #2";
            }

            // Each compartment gets two series in the same colour: a line through every
            // concentration and a point series for the markers, so markers can sit at different
            // times from the line's points.
            Series[] seriesLine = new Series[numberOfCompartments];
            Series[] seriesMarker = new Series[numberOfCompartments];

            for (int i = 0; i < numberOfCompartments; i++)
            {
                // Series names combine the description with a _Line or _Points suffix, so the two
                // series of one compartment never share a name.
                seriesLine[i] = new Series(compartmentDescriptions[i] + "_Line")
                {
                    ChartType = SeriesChartType.Line,
                    BorderDashStyle = ChartDashStyle.Solid,
                    Color = colours[i],
                    IsVisibleInLegend = false,
                    XValueType = ChartValueType.DateTime
                };
                // Empty points are drawn transparent, which leaves a gap in the line instead of
                // drawing a visible segment for the missing value.
                seriesLine[i].EmptyPointStyle.Color = Color.Transparent;

                seriesMarker[i] = new Series(compartmentDescriptions[i] + "_Points")
                {
                    ChartType = SeriesChartType.Point,
                    Color = colours[i],
                    MarkerStyle = markersSymbols[i],
                    MarkerSize = 7,
                    IsVisibleInLegend = false,
                    XValueType = ChartValueType.DateTime
                };
                seriesMarker[i].EmptyPointStyle.Color = Color.Transparent;
            }

            // X values are OLE Automation dates so the DateTime axis can place them; the axis only
            // spans today, so timestamps on any other day fall outside it.
            for (var i = 0; i < numberOfCompartments; i++)
            {
                foreach (var item in compartmentConcentrations[i])
                {
                    DataPoint line = new DataPoint(item.Key.ToOADate(), item.Value);
                    // A logarithmic axis cannot place zero or negative values, so these are
                    // flagged empty and hidden instead of plotted.
                    if (item.Value <= 0)
                        line.IsEmpty = true;
                    seriesLine[i].Points.Add(line);
                }
                foreach (var point in concentrationMarkers[i])
                {
                    // Markers are hidden by the same non-positive rule as the line.
                    DataPoint marker = new DataPoint(point.Key.ToOADate(), point.Value);
                    if (point.Value <= 0)
                        marker.IsEmpty = true;
                    seriesMarker[i].Points.Add(marker);
                }
            }

            for (var i = 0; i < numberOfCompartments; i++)
            {
                // Outside is skipped, as is any compartment whose line has no positive value; that
                // compartment's markers are dropped along with its line.
                if (i == 3 || seriesLine[i].Points.FirstOrDefault(p => !p.IsEmpty) == null)
                    continue;
                chart.Series.Add(seriesLine[i]);
                // Line and marker series are added as a pair, so each compartment's markers draw
                // over its own line.
                chart.Series.Add(seriesMarker[i]);
            }

            // Passes the exponents yMax and yMin first and the powers of ten after them;
            // CreateStandardLogChartArea reads them in that order under its own parameter names.
            var chartArea = CreateStandardLogChartArea(units, yMax, yMin, maxInterval, minInterval);
            chart.ChartAreas.Add(chartArea);

            // The legend shows only the custom items added below. Every series hides itself from
            // the legend, so each compartment appears once, with its line and marker combined.
            chart.Legends.Add(new Legend("CustomLegend")
            {
                Docking = Docking.Bottom,
                Alignment = StringAlignment.Center,
                IsEquallySpacedItems = false,
                BorderColor = DefaultLightColor,
                LegendStyle = LegendStyle.Row,
                Font = ChartLegendFont,
                ForeColor = DefaultDarkColor,
                ItemColumnSpacing = 1,
            });

            // Legend order by compartment index: Main House, Shower #1, Bathroom #1, then Shower
            // #2 and Bathroom #2 in the two-bathroom case, with Outside (3) in the last slot,
            // where it is skipped. With 4 compartments this is {2, 0, 1, 3}; with 6 it is {2, 0,
            // 1, 4, 5, 3}.
            int[] drawOrder = new int[numberOfCompartments];
            drawOrder[0] = 2;
            drawOrder[1] = 0;
            drawOrder[2] = 1;
            drawOrder[numberOfCompartments - 1] = 3;
            if (numberOfBathrooms == 2)
            {
                drawOrder[3] = 4;
                drawOrder[4] = 5;
            }

            // Move the legend items around to show up in the correct order
            for (var i = 0; i < numberOfCompartments; i++)
            {
                var drawOrderIndex = drawOrder[i];
                // Uses the same filter as the series loop, so the legend lists exactly the
                // compartments that were plotted.
                if (drawOrderIndex == 3 || seriesLine[drawOrderIndex].Points.FirstOrDefault(p => !p.IsEmpty) == null)
                    continue;
                chart.Legends["CustomLegend"].CustomItems.Add(new LegendItem
                {
                    ImageStyle = LegendImageStyle.Line,
                    Color = colours[drawOrderIndex],
                    BorderWidth = 2,
                    MarkerStyle = markersSymbols[drawOrderIndex],
                    MarkerSize = 20,
                    MarkerBorderColor = colours[drawOrderIndex],
                    Name = compartmentDescriptions[drawOrderIndex],
                });
            }

            // Renders the in-memory chart straight to the PNG file without showing any window.
            chart.SaveImage(imagePath, ChartImageFormat.Png);
            chart.Dispose();

            return imagePath;
        }

        /// <summary>
        /// Draws the concentration-versus-time chart for the communal scenarios and returns the
        /// saved PNG path. Index 0 is always the bathroom compartment, labelled "Locker room and
        /// bathroom" when isCommunalShowerScenario is true and "Communal bathroom" otherwise; index
        /// 1, the communal shower, is styled only in the shower scenario. Only the first
        /// numberOfCompartmentsWithVariableConcentrations entries of each array are read, and
        /// exposureType becomes part of the file name.
        /// </summary>
        public static string BuildCsbChartImage(ChartType chartType, Units units, Dictionary<DateTime, double>[] compartmentConcentrations, Dictionary<DateTime, double>[] concentrationMarkers, int numberOfCompartmentsWithVariableConcentrations, bool isCommunalShowerScenario, string exposureType)
        {
            string imageName;
            switch (chartType)
            {
                case ChartType.Figure1:
                    imageName = "AirConcentration_Fig_" + exposureType;
                    break;
                case ChartType.Figure2:
                    imageName = "ExposureConcentration_Fig_" + exposureType;
                    break;
                default:
                    imageName = "";
                    break;
            }

            imageName = imageName + "_" + Guid.NewGuid() + ".png";
            string imagePath = Path.Combine(Files.GetTemporaryDirectory(), imageName);

            // Unlike the residential chart, no index is skipped, so every counted compartment
            // sizes the axis. The same power-of-ten rule and the same need for at least one
            // non-zero value apply.
            var allValues = new List<KeyValuePair<DateTime, double>>();
            for (var i = 0; i < numberOfCompartmentsWithVariableConcentrations; i++)
            {
                allValues = allValues.Concat(compartmentConcentrations[i].ToList()).ToList();
            }

            var yMin = Math.Floor(Math.Log10(allValues.Where(x => x.Value != 0).Min(x => x.Value)));
            var yMax = Math.Ceiling(Math.Log10(allValues.Max(x => x.Value)));
            var minInterval = Math.Pow(10, yMin);
            var maxInterval = Math.Pow(10, yMax);

            Chart chart = new Chart
            {
                Width = 720,
                Height = 355,
                BorderlineDashStyle = ChartDashStyle.Solid,
                BorderlineColor = DefaultDarkColor,
                BorderlineWidth = 1,
            };

            MarkerStyle[] markersSymbols = new MarkerStyle[numberOfCompartmentsWithVariableConcentrations];
            Color[] colours = new Color[numberOfCompartmentsWithVariableConcentrations];
            string[] compartmentDescriptions = new string[numberOfCompartmentsWithVariableConcentrations];

            markersSymbols[0] = MarkerStyle.Cross; colours[0] = Color.DarkOrange; compartmentDescriptions[0] = isCommunalShowerScenario ? "Locker room and bathroom" : "Communal bathroom";
            if (isCommunalShowerScenario)
            {
                markersSymbols[1] = MarkerStyle.Diamond; colours[1] = Color.DarkGreen; compartmentDescriptions[1] = "Communal shower";
            }

            Series[] seriesLine = new Series[numberOfCompartmentsWithVariableConcentrations];
            Series[] seriesMarker = new Series[numberOfCompartmentsWithVariableConcentrations];

            for (int i = 0; i < numberOfCompartmentsWithVariableConcentrations; i++)
            {
                seriesLine[i] = new Series(compartmentDescriptions[i] + "_Line")
                {
                    ChartType = SeriesChartType.Line,
                    BorderDashStyle = ChartDashStyle.Solid,
                    Color = colours[i],
                    IsVisibleInLegend = false,
                    XValueType = ChartValueType.DateTime
                };
                seriesLine[i].EmptyPointStyle.Color = Color.Transparent;

                seriesMarker[i] = new Series(compartmentDescriptions[i] + "_Points")
                {
                    ChartType = SeriesChartType.Point,
                    Color = colours[i],
                    MarkerStyle = markersSymbols[i],
                    MarkerSize = 7,
                    IsVisibleInLegend = false,
                    XValueType = ChartValueType.DateTime
                };
                seriesMarker[i].EmptyPointStyle.Color = Color.Transparent;
            }

            // Same conversion as the residential chart: OLE dates on X, with non-positive values
            // hidden as empty points for the log axis.
            for (var i = 0; i < numberOfCompartmentsWithVariableConcentrations; i++)
            {
                foreach (var item in compartmentConcentrations[i])
                {
                    DataPoint line = new DataPoint(item.Key.ToOADate(), item.Value);
                    if (item.Value <= 0)
                        line.IsEmpty = true;
                    seriesLine[i].Points.Add(line);
                }
                foreach (var point in concentrationMarkers[i])
                {
                    DataPoint marker = new DataPoint(point.Key.ToOADate(), point.Value);
                    if (point.Value <= 0)
                        marker.IsEmpty = true;
                    seriesMarker[i].Points.Add(marker);
                }
            }

            // Compartments with no positive concentration are left off the chart and, through the
            // same test below, out of the legend.
            for (var i = 0; i < numberOfCompartmentsWithVariableConcentrations; i++)
            {
                if (seriesLine[i].Points.FirstOrDefault(p => !p.IsEmpty) == null)
                    continue;
                chart.Series.Add(seriesLine[i]);
                chart.Series.Add(seriesMarker[i]);
            }

            // Same argument order as the residential chart: exponents first, then powers of ten.
            var chartArea = CreateStandardLogChartArea(units, yMax, yMin, maxInterval, minInterval);
            chart.ChartAreas.Add(chartArea);

            chart.Legends.Add(new Legend("CustomLegend")
            {
                Docking = Docking.Bottom,
                Alignment = StringAlignment.Center,
                IsEquallySpacedItems = false,
                BorderColor = DefaultLightColor,
                LegendStyle = LegendStyle.Row,
                Font = ChartLegendFont,
                ForeColor = DefaultDarkColor,
                ItemColumnSpacing = 1,
            });

            // Legend order matches index order here: the bathroom first, then the shower when the
            // scenario has one.
            int[] drawOrder = new int[numberOfCompartmentsWithVariableConcentrations];
            drawOrder[0] = 0;
            if (isCommunalShowerScenario)
            {
                drawOrder[1] = 1;
            }

            // Move the legend items around to show up in the correct order
            for (var i = 0; i < numberOfCompartmentsWithVariableConcentrations; i++)
            {
                var drawOrderIndex = drawOrder[i];
                if (drawOrderIndex == 3 || seriesLine[drawOrderIndex].Points.FirstOrDefault(p => !p.IsEmpty) == null)
                    continue;
                chart.Legends["CustomLegend"].CustomItems.Add(new LegendItem
                {
                    ImageStyle = LegendImageStyle.Line,
                    Color = colours[drawOrderIndex],
                    BorderWidth = 2,
                    MarkerStyle = markersSymbols[drawOrderIndex],
                    MarkerSize = 20,
                    MarkerBorderColor = colours[drawOrderIndex],
                    Name = compartmentDescriptions[drawOrderIndex],
                });
            }

            chart.SaveImage(imagePath, ChartImageFormat.Png);
            chart.Dispose();

            return imagePath;
        }

        /// <summary>
        /// Draws a histogram of simulated exposure values with CTE and RME markers and returns the
        /// saved PNG path. Values are split into 50 equal bins running from zero to the maximum
        /// rounded up at its leading digit, and each bar shows the fraction of all values that fall
        /// in its bin. For inhalation charts with units "ppb", the data and both statistics are
        /// converted from µg/m³ using molecularWeight; any other units string is displayed as
        /// given. An empty inputData yields a framed chart with nothing in it.
        /// </summary>
        public static string BuildCsbHistogramImage(ChartType chartType, string units, ConcurrentBag<float> inputData, double cteStatistic, double rmeStatistic, double molecularWeight)
        {
            string imageName;
            switch (chartType)
            {
                case ChartType.InhalationHistogram_PersonsWhoShower:
                    imageName = "InhalationHistogram_PersonsWhoShower";
                    break;
                case ChartType.InhalationHistogram_PersonsWhoDontShower:
                    imageName = "InhalationHistogram_PersonsWhoDontShower";
                    break;
                case ChartType.DermalHistogram_PersonsWhoShower:
                    imageName = "DermalHistogram_PersonsWhoShower";
                    break;
                case ChartType.DermalHistogram_PersonsWhoDontShower:
                    imageName = "DermalHistogram_PersonsWhoDontShower";
                    break;
                default:
                    imageName = "";
                    break;
            }

            imageName = imageName + "_" + Guid.NewGuid() + ".png";
            string imagePath = Path.Combine(Files.GetTemporaryDirectory(), imageName);

            // Only the two inhalation chart types qualify for ppb conversion and get the
            // exposure-concentration axis title; both dermal types get the dose title.
            bool isInhalation = chartType == ChartType.InhalationHistogram_PersonsWhoShower || chartType == ChartType.InhalationHistogram_PersonsWhoDontShower;

            var allValues = new List<double>();
            // Copies the bag into a list of doubles. ConcurrentBag has no defined order, which is
            // why the values are sorted before binning.
            foreach (float f in inputData)
            {
                double d = f;
                // Conversion is applied to each value before binning, so the bins and the axis are
                // in the displayed units.
                allValues.Add(isInhalation && units == "ppb" ? UnitConversions.ConvertUGM3ToPpb(d, molecularWeight) : d);
            }

            Chart chart = new Chart
            {
                Width = 720,
                Height = 355,
                BorderlineDashStyle = ChartDashStyle.Solid,
                BorderlineColor = DefaultDarkColor,
                BorderlineWidth = 1,
            };

            // Binning, axes and annotations are built only when there is data; otherwise the empty
            // framed chart is still saved.
            if (allValues.Count() > 0)
            {
                // Get min and max for data range
                var min = allValues.Min();
                var max = allValues.Max();

                // Round max for x-axis up at its leading digit:
                var first = Math.Pow(10, Math.Floor(Math.Log10(max)));
                // Rounds the maximum up at its leading digit. For max = 0.0734, first =
                // 10^Floor(-1.13) = 0.01 and max2 = 0.01 × Ceiling(7.34) = 0.08. This needs a
                // positive maximum, since Log10 of zero or a negative number gives no finite power
                // of ten.
                var max2 = first * Math.Ceiling(max / first);

                // Use 50 bins: 
                var bins = 50;

                // Bins start at zero, not at the data minimum: with max2 = 0.08, each of the 50
                // bins is 0.0016 wide.
                var binWidth = (max2 - 0) / bins;

                // Snaps the loop's start down and its end up to bin edges. For example, min 0.0051
                // becomes 3 × 0.0016 = 0.0048 and max 0.0734 becomes 46 × 0.0016 = 0.0736, so bars
                // begin at the first occupied bin and no bars are added for the empty bins below
                // it.
                min = Math.Floor(min / binWidth) * binWidth;
                max = Math.Ceiling(max / binWidth) * binWidth;

                // Sorting lets each bin scan forward from where the previous bin stopped, instead
                // of rescanning every value.
                allValues = allValues.OrderBy(x => x).ToList();

                Series series1 = new Series
                {
                    Name = "Series Name",
                    ChartType = SeriesChartType.Column,
                    BorderDashStyle = ChartDashStyle.Solid,
                    BorderColor = DefaultDarkColor,
                    Color = Color.LightGray,
                };

                // Custom property that makes each column fill its full bin width, so neighbouring
                // bars touch.
                series1["PointWidth"] = "1";

                // xValue is the current bin's lower edge; start carries, from one bin to the next,
                // the index where the last scan stopped.
                var xValue = min;
                var count = 0;
                var start = 0;
                do
                {
                    var maxinterval = xValue + binWidth;
                    count = 0;
                    // Counts values in the half-open bin [xValue, xValue + binWidth). The second
                    // test also admits a value equal to the upper edge once that edge reaches max,
                    // so the largest value still lands in the final bin. The first value outside
                    // the bin is saved as start for the next pass.
                    for (int i = start; i < allValues.Count(); ++i)
                    {
                        var value = allValues[i];
                        if (value >= xValue && value < maxinterval)
                        {
                            ++count;
                        }
                        else if (value >= xValue && value <= maxinterval && maxinterval >= max)
                        {
                            ++count;
                        }
                        else
                        {
                            start = i;
                            break;
                        }
                    }

                    // Each bar sits at its bin centre with height count / total, a fraction that
                    // the P0 axis format shows as a percentage; for example, 137 of 1,000 values
                    // gives 0.137, shown as 14%.
                    series1.Points.AddXY(xValue + binWidth / 2, (double)count / allValues.Count());
                    xValue = maxinterval;

                } while (xValue <= max);

                chart.Series.Add(series1);

                // Create "series1" chart area
                ChartArea ca = new ChartArea();
                // The axis title names the quantity by exposure route and appends the units string
                // exactly as passed.
                ca.AxisX.Title = (isInhalation ? "Daily Exposure Concentration" : "Administered Dermal Dose") + " (" + units + ")";
                ca.AxisX.TitleFont = ChartLabelFont;
                ca.AxisX.TitleForeColor = DefaultDarkColor;
                ca.AxisX.LabelStyle = new LabelStyle
                {
                    Font = ChartDataFont,
                    ForeColor = DefaultDarkColor,
                };
                ca.AxisX.LineColor = DefaultDarkColor;
                // The X axis always runs from zero to max2, with a label every 5 bins, giving ten
                // labelled steps.
                ca.AxisX.Minimum = 0;
                ca.AxisX.Maximum = max2;
                ca.AxisX.Interval = binWidth * 5;
                ca.AxisY.Title = "Percent of Total";
                ca.AxisY.TextOrientation = TextOrientation.Rotated270;
                ca.AxisY.TitleFont = ChartLabelFont;
                ca.AxisY.TitleForeColor = DefaultDarkColor;
                ca.AxisY.LabelStyle = new LabelStyle
                {
                    Font = ChartDataFont,
                    ForeColor = DefaultDarkColor,
                    Format = "P0"
                };
                ca.AxisY.LineColor = DefaultDarkColor;

                // The Y axis top is the tallest bar rounded up at its leading digit: a peak of
                // 0.137 gives first = 0.1 and a maximum of 0.2, shown as 20%.
                var maxPctOfTotalShown = series1.Points.FindMaxByValue().YValues[0];
                first = Math.Pow(10, Math.Floor(Math.Log10(maxPctOfTotalShown)));
                maxPctOfTotalShown = first * Math.Ceiling(maxPctOfTotalShown / first);

                ca.AxisY.Maximum = maxPctOfTotalShown;

                chart.ChartAreas.Add(ca);

                // Add vertical lines for CTE and RME statistics
                var cteResultValue = isInhalation && units == "ppb" ? UnitConversions.ConvertUGM3ToPpb(cteStatistic, molecularWeight) : cteStatistic;
                // Statistics are converted exactly like the data so the markers line up with the
                // bars; this must run after the chart area is added, because both annotation
                // builders read ChartAreas[0].
                chart.Annotations.Add(CreateCTERMELineAnnotation(cteResultValue, "CTE", chart));
                chart.Annotations.Add(CreateCTERMERectangleAnnotation(cteResultValue, "CTE", chart));

                var rmeResultValue = isInhalation && units == "ppb" ? UnitConversions.ConvertUGM3ToPpb(rmeStatistic, molecularWeight) : rmeStatistic;
                chart.Annotations.Add(CreateCTERMELineAnnotation(rmeResultValue, "RME", chart));
                chart.Annotations.Add(CreateCTERMERectangleAnnotation(rmeResultValue, "RME", chart));
            }

            chart.SaveImage(imagePath, ChartImageFormat.Png);
            chart.Dispose();

            return imagePath;
        }

        /// <summary>
        /// Builds the upright arrow for a statistic at x = resultValue, sized in axis units because
        /// relative sizing is off. It rises from y = 0 to a quarter of the Y maximum for CTE and an
        /// eighth for RME, so the two labels sit at different heights. CTE is drawn in blue and any
        /// other type in red.
        /// </summary>
        private static LineAnnotation CreateCTERMELineAnnotation(double resultValue, string resultType, Chart chart)
        {
            var lineAnnotation = new LineAnnotation();
            lineAnnotation.IsSizeAlwaysRelative = false;
            lineAnnotation.AxisX = chart.ChartAreas[0].AxisX;
            lineAnnotation.AxisY = chart.ChartAreas[0].AxisY;
            lineAnnotation.AnchorX = resultValue;
            lineAnnotation.AnchorY = 0;
            lineAnnotation.Height = chart.ChartAreas[0].AxisY.Maximum / (resultType == "CTE" ? 4 : 8);
            lineAnnotation.Width = 0;
            lineAnnotation.LineWidth = 3;
            lineAnnotation.LineColor = resultType == "CTE" ? Color.Blue : Color.Red;
            lineAnnotation.StartCap = LineAnchorCapStyle.Arrow;
            lineAnnotation.EndCap = LineAnchorCapStyle.None;
            return lineAnnotation;
        }

        /// <summary>
        /// Builds the label box for the same statistic, anchored at the top of its arrow and
        /// positioned with MiddleLeft alignment, showing for example "CTE: " followed by the value
        /// formatted by DisplayFormattedNumber. It returns the TextAnnotation type while building a
        /// RectangleAnnotation, which derives from it.
        /// </summary>
        private static TextAnnotation CreateCTERMERectangleAnnotation(double resultValue, string resultType, Chart chart)
        {
            var rectangleAnnotation = new RectangleAnnotation();
            rectangleAnnotation.IsSizeAlwaysRelative = false;
            rectangleAnnotation.AxisX = chart.ChartAreas[0].AxisX;
            rectangleAnnotation.AxisY = chart.ChartAreas[0].AxisY;
            rectangleAnnotation.AnchorX = resultValue;
            rectangleAnnotation.AnchorY = chart.ChartAreas[0].AxisY.Maximum / (resultType == "CTE" ? 4 : 8);
            rectangleAnnotation.Text = resultType + ": " + resultValue.DisplayFormattedNumber();
            rectangleAnnotation.Font = ChartAnnotationFont;
            rectangleAnnotation.ForeColor = resultType == "CTE" ? Color.Blue : Color.Red;
            rectangleAnnotation.LineColor = resultType == "CTE" ? Color.Blue : Color.Red;
            rectangleAnnotation.LineWidth = 3;
            rectangleAnnotation.BackColor = Color.White;
            rectangleAnnotation.AnchorAlignment = ContentAlignment.MiddleLeft;
            return rectangleAnnotation;
        }

        /// <summary>
        /// Builds the shared chart area for the time charts. X covers today from midnight to the
        /// next midnight in OLE dates, where one day is 1.0, with grid lines and "h tt" labels
        /// every quarter day: 12 AM, 6 AM, 12 PM, 6 PM, 12 AM. As called, the first two numbers are
        /// the upper and lower base-10 exponents and the last two are the matching powers of ten.
        /// </summary>
        private static ChartArea CreateStandardLogChartArea(Units units, double maxInterval, double minInterval, double maxData, double minData)
        {
            ChartArea chartArea = new ChartArea();

            chartArea.AxisX.Title = "Time";
            chartArea.AxisX.TitleFont = ChartLabelFont;
            chartArea.AxisX.TitleForeColor = DefaultDarkColor;
            chartArea.AxisX.Interval = (DateTime.Today.AddDays(1).ToOADate() - DateTime.Today.ToOADate()) / 4;
            chartArea.AxisX.LabelStyle = new LabelStyle
            {
                Font = ChartDataFont,
                Format = "{0:h tt}",
                ForeColor = DefaultDarkColor,
            };
            chartArea.AxisX.LineColor = DefaultDarkColor;
            chartArea.AxisX.MajorGrid.LineColor = DefaultDarkColor;
            chartArea.AxisX.MajorTickMark.Enabled = false;
            chartArea.AxisX.Minimum = DateTime.Today.ToOADate();
            chartArea.AxisX.MajorGrid.Interval = (DateTime.Today.AddDays(1).ToOADate() - DateTime.Today.ToOADate()) / 4;
            chartArea.AxisX.Maximum = DateTime.Today.AddDays(1).ToOADate();

            // Fixes the Y range to the computed powers of ten only when the upper exponent is
            // negative or the lower exponent is positive; otherwise the chart picks its own range.
            // Example: exponents 1 and 3 fix the axis at 10 to 1000, while -2 and 3, or 0 and 2,
            // leave it automatic.
            if (maxInterval < 0 || minInterval > 0)
            {
                chartArea.AxisY.Maximum = maxData;
                chartArea.AxisY.Minimum = minData;
            }

            // Logarithmic scaling is switched on after the optional bounds, which are the real
            // values 10^exponent, not the exponents themselves.
            chartArea.AxisY.IsLogarithmic = true;
            chartArea.AxisY.TextOrientation = TextOrientation.Rotated270;
            chartArea.AxisY.TitleFont = ChartLabelFont;
            chartArea.AxisY.TitleForeColor = DefaultDarkColor;
            chartArea.AxisY.LabelStyle = new LabelStyle
            {
                Font = ChartDataFont,
                ForeColor = DefaultDarkColor,
            };
            // Any Units value carrying the Ugm3 flag is titled in µg/m³; every other value is
            // titled ppb.
            if (units.HasFlag(Units.Ugm3))
            {
                chartArea.AxisY.Title = "Concentrations in Air (µg/m³)";
            }
            else
            {
                chartArea.AxisY.Title = "Concentrations in Air (ppb)";
            }
            chartArea.AxisY.LineColor = DefaultDarkColor;
            chartArea.AxisY.MajorGrid.LineColor = DefaultDarkColor;
            // On a logarithmic axis an interval of 1 spans one decade, so the grid lines fall on
            // each power of ten.
            chartArea.AxisY.MajorGrid.Interval = 1;
            chartArea.AxisY.MajorTickMark.Enabled = false;
            chartArea.AxisY.MinorGrid.Enabled = true;
            chartArea.AxisY.MinorGrid.LineColor = DefaultLightColor;
            chartArea.AxisY.MinorGrid.Interval = 1;
            chartArea.AxisY.MinorTickMark.Enabled = false;

            // Adds one custom label per decade from the lower to the upper exponent, each spanning
            // ±0.5 around its exponent. Example: exponents -2 to 3 give labels 0.01, 0.1, 1, 10,
            // 100 and 1000.
            for (int i = Convert.ToInt32(minInterval); i <= Convert.ToInt32(maxInterval); i++)
            {
                chartArea.AxisY.CustomLabels.Add(i - 0.5, i + 0.5, DisplayChartAxisNumber(Math.Pow(10, i)));
            }

            return chartArea;
        }

        /// <summary>
        /// Formats an axis value. Zero gives "0". Magnitudes below 0.0001, or of 10000 and above,
        /// are rounded to two significant digits and shown in scientific form, so 100000 gives
        /// "1.0E+5" and 0.00001 gives "1.0E-5". Anything else goes through DisplayFormattedNumber,
        /// and if the result contains a dot, trailing zero and dot characters are trimmed; for
        /// example, "0.0100" becomes "0.01".
        /// </summary>
        private static string DisplayChartAxisNumber(double number)
        {
            if (number == 0)
                return "0";

            double absValue = Math.Abs(number);
            if (absValue < 0.0001 || absValue >= 10000)
            {
                return number.RoundToSignificantDigits(2).ToString("0.0E+0");
            }
            else
            {
                string displayString = (number).DisplayFormattedNumber();
                if (displayString.Contains('.'))
                    displayString = displayString.TrimEnd('0', '.');
                return displayString;
            }
        }

        #endregion
    }
}
