/*
 * Builds a Word document through Office interop by queuing one closure per report element, then
 * running them all in order when FinishReport is called. Each Build method adds a closure that
 * does three things: it checks whether the element targets Word, draws the element at the end of
 * the document through ParagraphCreator, ListCreator, CellSetup or ImageActionCreator, and then
 * releases its COM objects and reports progress as a share of the queued closures. Footnote
 * markers found in notes and table cells fill two parallel lists, which are joined by index once
 * every element is drawn. FinishReport then inserts the table of contents at a range recorded
 * while drawing, saves twice and shuts Word down through CloseApplication.
 */
using Core;
using Core.Utilities;
using Interface.Extensions;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Shape = Microsoft.Office.Interop.Word.Shape;
using TextAlignment = System.Windows.TextAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace Interface.Helpers.Report
{
    /// <summary>
    /// Holds one Word application and one document for a single report. Every Build call only
    /// queues work, so the document stays untouched until FinishReport runs the queue.
    /// </summary>
    internal class ReportBuilderWord : ReportBuilder
    {
        private const int MainHeaderFontSize = 20;
        private const int MainSubheader1FontSize = 16;
        private const int MainSubheader2FontSize = 14;
        private const int ParagraphFontSize = 12;
        private const int NoteFontSize = 10;
        private const int Heading1FontSize = 16;
        private const int Heading2FontSize = 13;
        private const int Heading3FontSize = 12;
        private const string DefaultHeaderFontName = "Calibri Light";
        /// <summary>
        /// Lower limit for each column width, in points. A column whose percentage share rounds
        /// down to almost nothing still gets this width: 2% of 468 pt floors to 9 pt and is raised
        /// to 15.
        /// </summary>
        private const double minimumWordTableColumnWidthInPoints = 15;
        private const string TableOfContentsTitle = "Contents";

        /// <summary>
        /// Called with the fraction of queued steps that are done, from 0 to 1. When null, no
        /// progress is reported.
        /// </summary>
        protected PercentCompleteChanged PercentCompleteChanged;
        protected int FinishedActions = 0;
        protected Application Application;
        protected Document Document;
        protected string FullPath;
        /// <summary>
        /// Deferred drawing steps, run in the order they were added. Its Count is the denominator
        /// of the progress fraction, so every Build call must come before FinishReport.
        /// </summary>
        protected List<Action> Actions;
        /// <summary>
        /// Collapsed range just after the table-of-contents heading. It is set only when a heading
        /// with TextType.TableOfContents is drawn, and it is used by FinishReport.
        /// </summary>
        protected Range _tableOfContentsRange;
        /// <summary>
        /// Footnotes created in table cells, in creation order. In FinishReport the i-th footnote
        /// receives the i-th entry of _footnotesText. The footnote lines in notes must therefore
        /// arrive in the same order as the markers in the tables, and there must be no more texts
        /// than footnotes.
        /// </summary>
        protected List<Footnote> _footnotes;
        /// <summary>
        /// Footnote texts taken from note lines, with the marker removed and the text trimmed.
        /// </summary>
        protected List<string> _footnotesText;

        /// <summary>
        /// Starts a hidden Word with one new document. The report is saved to path when
        /// FinishReport runs.
        /// </summary>
        public ReportBuilderWord(string path, PercentCompleteChanged percentCompleteChanged)
        {
            FullPath = path;
            PercentCompleteChanged = percentCompleteChanged;
            Actions = new List<Action>();
            _footnotes = new List<Footnote>();
            _footnotesText = new List<string>();
            Application = new Application();
            Application.Visible = false;
            Document = Application.Documents.Add();
        }

        /// <summary>
        /// Closes Word again when the builder is collected. After FinishReport the fields still
        /// point at released COM objects, so these calls end in the catch blocks of
        /// CloseApplication.
        /// </summary>
        ~ReportBuilderWord()
        {
            CloseApplication();
        }

        public override void BuildMainHeader(string titleText, string subtitle1Text, string subtitle2Text, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml)
        {
            // The three lines become one text box beside the logo. The first two carry a trailing
            // newline, which ConvertToText turns into a line break inside the box.
            Actions.Add(new Action(() =>
            {
                var textAndTypes = new List<Tuple<string, TextFontStyle>>
                {
                    new Tuple<string, TextFontStyle>(titleText + Environment.NewLine, TextFontStyle.MainHeaderFirstLine),
                    new Tuple<string, TextFontStyle>(subtitle1Text + Environment.NewLine, TextFontStyle.MainHeaderOtherLine),
                    new Tuple<string, TextFontStyle>(subtitle2Text, TextFontStyle.MainHeaderOtherLine)
                };

                // LogoImage is added to the flags the caller passed, so ParagraphCreator always
                // takes its text-box-and-icon branch here.
                var paragraph = ParagraphCreator(textAndTypes, MainHeaderFontSize, type | TextType.LogoImage);
                // Spacing is cleared after ParagraphCreator returns, which overrides the 12 pt it
                // applies at its end.
                paragraph.SpaceBefore = 0;
                paragraph.SpaceAfter = 0;
                Marshal.ReleaseComObject(paragraph);

                UpdateProgress();
            }));
        }

        public override void BuildHeading(string text, TextFontStyle fontStyle = TextFontStyle.None, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word)
        {
            Actions.Add(new Action(() =>
            {
                // Elements meant only for other displays still count one step, so the progress
                // fraction can reach 1.
                if (!displayLocation.HasFlag(DisplayLocation.Word))
                {
                    UpdateProgress();
                    return;
                }

                var paragraph = ParagraphCreator(text, fontStyle, ParagraphFontSize, type);

                // Only heading styles get the title color and left alignment. Other text keeps the
                // colors set by ParagraphCreator.
                if (fontStyle.IsHeading())
                {
                    paragraph.Range.Font.Color = ReportTitleColor.ToWdColor();
                    paragraph.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                }

                paragraph.Range.InsertParagraphAfter();

                if (type.HasFlag(TextType.TableOfContents))
                {
                    // Records a collapsed range, whose start equals its end, at the document's
                    // current end just after the heading. FinishReport inserts the contents there,
                    // so everything drawn later ends up after the table of contents.
                    _tableOfContentsRange = Document.Range(EndOfDocRange().Start, EndOfDocRange().Start);
                }

                Marshal.ReleaseComObject(paragraph);

                UpdateProgress();
            }));
        }

        public override void BuildParagraph(string text, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word)
        {
            // Wraps plain text as a single segment with no font style, so it takes the body font
            // and size.
            BuildParagraph(new List<Tuple<string, TextFontStyle>> { new Tuple<string, TextFontStyle>(text, TextFontStyle.None) }, type, displayLocation);
        }

        public override void BuildParagraph(List<Tuple<string, TextFontStyle>> textAndFontStyles, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word)
        {
            Actions.Add(new Action(() =>
            {
                if (!displayLocation.HasFlag(DisplayLocation.Word))
                {
                    UpdateProgress();
                    return;
                }

                // The segments are joined into one paragraph. Each keeps its own bold, italic,
                // underline and color, applied by character offsets in ParagraphCreator.
                var paragraph = ParagraphCreator(textAndFontStyles, ParagraphFontSize, type);
                paragraph.Range.InsertParagraphAfter();
                Marshal.ReleaseComObject(paragraph);

                UpdateProgress();
            }));
        }

        public override void BuildList(string[] text, ListType listType, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word)
        {
            Actions.Add(new Action(() =>
            {
                if (!displayLocation.HasFlag(DisplayLocation.Word))
                {
                    UpdateProgress();
                    return;
                }

                // Passing TextFontStyle.None means list items are never bold, italic or
                // underlined.
                var paragraph = ListCreator(text, listType, ParagraphFontSize, TextFontStyle.None, type);
                Marshal.ReleaseComObject(paragraph);

                UpdateProgress();
            }));
        }

        public override void BuildNote(string text, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word)
        {
            Actions.Add(new Action(() =>
            {
                if (!displayLocation.HasFlag(DisplayLocation.Word))
                {
                    UpdateProgress();
                    return;
                }

                // Sorts the lines of the note. A line holding the footnote marker becomes footnote
                // text; other lines are joined back with newlines. Example: "Source: survey"
                // followed by a marker line " Rounded values" gives a note paragraph "Source:
                // survey" and queues "Rounded values" for the next footnote.
                string noteText = string.Empty;
                foreach (var note in text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (note.Contains("[FOOTNOTE SYMBOL]"))
                    {
                        _footnotesText.Add(note.Replace("[FOOTNOTE SYMBOL]", string.Empty).Trim());
                    }
                    else
                    {
                        noteText += (string.IsNullOrEmpty(noteText) ? string.Empty : Environment.NewLine) + note;
                    }
                }

                // When every line is a footnote line, no note paragraph is drawn, but the texts
                // are still queued.
                if (!string.IsNullOrEmpty(noteText))
                {
                    var paragraph = ParagraphCreator(noteText, TextFontStyle.None, NoteFontSize, type);
                    // The note sits close under the element above it: space before is cleared,
                    // while space after stays at 12 pt.
                    paragraph.SpaceBefore = 0;
                    paragraph.Range.InsertParagraphAfter();
                    Marshal.ReleaseComObject(paragraph);
                }

                UpdateProgress();
            }));
        }

        public override void BuildPageBreak(DisplayLocation displayLocation = DisplayLocation.Word)
        {
            Actions.Add(new Action(() =>
            {
                if (!displayLocation.HasFlag(DisplayLocation.Word))
                {
                    UpdateProgress();
                    return;
                }

                // The break goes after the last word of the last paragraph, so content added later
                // starts a new section on a new page.
                var range = Document.Paragraphs.Last.Range.Words.Last;
                object breakType = WdBreakType.wdSectionBreakNextPage;
                range.InsertBreak(ref breakType);

                UpdateProgress();
            }));
        }

        public override void BuildTable(ReportBuilderTable reportBuilderTable, TextType type, DisplayLocation displayLocation)
        {
            Actions.Add(new Action(() =>
            {
                if (!displayLocation.HasFlag(DisplayLocation.Word))
                {
                    UpdateProgress();
                    return;
                }

                // Usable width between the margins, scaled by the sum of the column percentages.
                // Example: a 612 pt page with 72 pt margins gives 468 pt, and columns summing to
                // 80 give a 374.4 pt table.
                float tableWidth = (Document.PageSetup.PageWidth - Document.PageSetup.LeftMargin - Document.PageSetup.RightMargin) * reportBuilderTable.Columns.Sum(x => x.Width) / 100;

                // Grid of 1-based (row, column) slots covering the table. A slot turns true once a
                // cell or a span covers it, so later cells skip it.
                var cantFillList = new Dictionary<Tuple<int, int>, bool>();
                for (int i = 1; i <= reportBuilderTable.Rows.Count; i++)
                {
                    for (int j = 1; j <= reportBuilderTable.Columns.Count(); j++)
                    {
                        cantFillList.Add(new Tuple<int, int>(i, j), false);
                    }
                }

                // Maps the top-left slot of each spanning cell to its bottom-right slot and its
                // cell. Merging waits until every cell is placed, so the addresses used while
                // placing are those of the unmerged table.
                var mergeCellsList = new Dictionary<Tuple<int, int>, Tuple<int, int, ReportBuilderCell>>();
                // The table is added at the end of the document with the full row and column
                // count. Spans are produced later by merging.
                var table = Document.Tables.Add(EndOfDocRange(), reportBuilderTable.Rows.Count, reportBuilderTable.Columns.Count());
                table.Spacing = 0;
                table.Range.Font.Name = DefaultFontName;
                table.Range.Font.Size = ParagraphFontSize;
                table.Range.Font.Color = WdColor.wdColorBlack;
                table.Shading.BackgroundPatternColor = WdColor.wdColorWhite;
                int k = 0;

                foreach (var column in reportBuilderTable.Columns)
                {
                    k++;
                    // Each column gets its percentage share of the table width, rounded down, but
                    // no less than 15 pt. Example: 25% of 374.4 pt is 93.6 pt, which gives 93 pt.
                    table.Columns[k].SetWidth(
                        (float)Math.Max(Math.Floor(tableWidth * column.Width / 100), minimumWordTableColumnWidthInPoints),
                        WdRulerStyle.wdAdjustNone);
                }

                int rowIndex = 0;
                foreach (var row in reportBuilderTable.Rows)
                {
                    k = 0;
                    rowIndex++;

                    foreach (var reportBuilderCell in row.Cells)
                    {
                        bool cantFill = true;
                        // Advances k to the next free slot, wrapping to the next grid row when it
                        // passes the last column. Example with 3 columns: a first-row cell
                        // spanning 2 columns fills (1,1) and (1,2), so the next cell lands at
                        // (1,3). A second-row first cell spanning 2 rows marks (2,1) and (3,1), so
                        // the third row's first cell lands at (3,2).
                        while (cantFill)
                        {
                            k++;
                            if (k > reportBuilderTable.Columns.Count())
                            {
                                rowIndex++;
                                k = 1;
                            }

                            // Running past the last row ends the search. The check below then
                            // drops this cell and the rest of its row.
                            if (rowIndex > reportBuilderTable.Rows.Count)
                            {
                                break;
                            }

                            cantFill = cantFillList[new Tuple<int, int>(rowIndex, k)];
                        }

                        if (rowIndex > reportBuilderTable.Rows.Count)
                        {
                            break;
                        }

                        var cell = table.Cell(rowIndex, k);
                        CellSetup(ref cell, reportBuilderCell);

                        // Marks every slot the span covers. Slots beyond the grid are added as new
                        // keys by the indexer instead of throwing.
                        for (int i = 0; i < reportBuilderCell.RowSpan; i++)
                        {
                            for (int j = 0; j < reportBuilderCell.ColumnSpan; j++)
                            {
                                cantFillList[new Tuple<int, int>(rowIndex + i, k + j)] = true;
                            }
                        }

                        if (reportBuilderCell.RowSpan > 1 || reportBuilderCell.ColumnSpan > 1)
                        {
                            mergeCellsList.Add(new Tuple<int, int>(rowIndex, k), new Tuple<int, int, ReportBuilderCell>(rowIndex + reportBuilderCell.RowSpan - 1, k + reportBuilderCell.ColumnSpan - 1, reportBuilderCell));
                        }

                        Marshal.ReleaseComObject(cell);
                    }
                }

                // The first row is given a minimum height of 45 pt unless the table is a
                // SpecialTable. It is always marked as a heading row; Word reads -1 as true, so
                // the row repeats at the top of each page the table spans.
                var headerRow = table.Rows.First;
                if (headerRow != null)
                {
                    if (!type.HasFlag(TextType.SpecialTable))
                    {
                        headerRow.SetHeight(45, WdRowHeightRule.wdRowHeightAtLeast);
                    }

                    headerRow.HeadingFormat = -1;
                    table.ApplyStyleHeadingRows = true;
                }

                // Merges run from the last added span back to the first. A merge renumbers the
                // cells after it in the same row, so handling later spans first keeps the stored
                // addresses of earlier spans valid.
                foreach (var mergeCell in mergeCellsList.Reverse())
                {
                    var cell = table.Cell(mergeCell.Key.Item1, mergeCell.Key.Item2);
                    cell.Merge(table.Cell(mergeCell.Value.Item1, mergeCell.Value.Item2));
                    // The merge joins the contents of the covered cells, so the spanning cell's
                    // text and formatting are written again.
                    CellSetup(ref cell, mergeCell.Value.Item3);
                    Marshal.ReleaseComObject(cell);
                }

                // Fixes the table at the computed width in points instead of letting Word size it.
                table.PreferredWidthType = WdPreferredWidthType.wdPreferredWidthPoints;
                table.PreferredWidth = tableWidth;

                // Extra header rows are marked as repeating only when the table has no merged
                // cells. The first row is already marked above.
                if (mergeCellsList.Count() == 0)
                {
                    for (int i = 1; i <= reportBuilderTable.NumberOfHeaderRows; i++)
                    {
                        table.Rows[i].HeadingFormat = -1;
                    }
                }

                Marshal.ReleaseComObject(table);

                UpdateProgress();
            }));
        }

        public override void BuildBox(ReportBuilderBox reportBuilderBox, TextType type, DisplayLocation displayLocation)
        {
            Actions.Add(new Action(() =>
            {
                if (!displayLocation.HasFlag(DisplayLocation.Word))
                {
                    UpdateProgress();
                    return;
                }

                // Title and text are separated by two newlines only when both are non-empty, which
                // leaves a blank line inside the box. Example: title "Note" and text "See table"
                // give "Note", an empty line, then "See table". A missing title gives just the
                // text.
                var paragraph = ParagraphCreator($"{reportBuilderBox.Title}{(!string.IsNullOrEmpty(reportBuilderBox.Title) && !string.IsNullOrEmpty(reportBuilderBox.Text) ? Environment.NewLine : string.Empty)}{(!string.IsNullOrEmpty(reportBuilderBox.Title) && !string.IsNullOrEmpty(reportBuilderBox.Text) ? Environment.NewLine : string.Empty)}{reportBuilderBox.Text}", TextFontStyle.None, ParagraphFontSize, TextType.TextBox, reportBuilderBox.HeightForWordOnly);
                paragraph.Range.InsertParagraphAfter();
                Marshal.ReleaseComObject(paragraph);

                UpdateProgress();
            }));
        }

        public override void BuildImage(string imagePath, string tooltipTitle, string tooltipDescription, string[] alternateImagePaths, DisplayLocation displayLocation)
        {
            Actions.Add(new Action(() =>
            {
                if (!displayLocation.HasFlag(DisplayLocation.Word))
                {
                    UpdateProgress();
                    return;
                }

                // When alternates exist, each alternate is drawn at 83% size and imagePath itself
                // is not drawn.
                if (alternateImagePaths.Count() > 0)
                {
                    foreach (var alternateImagePath in alternateImagePaths)
                    {
                        // Each drawn image calls UpdateProgress itself, so this closure reports
                        // progress only through ImageActionCreator.
                        ImageActionCreator(alternateImagePath, tooltipTitle, tooltipDescription, imageScaling: 0.83f);
                    }
                }
                else
                {
                    ImageActionCreator(imagePath, tooltipTitle, tooltipDescription);
                }
            }));
        }

        public override void BuildTableOfContents(DisplayLocation displayLocation)
        {
            // Queues a Word-only heading. Its TableOfContents flag makes BuildHeading record where
            // FinishReport will insert the contents.
            BuildHeading(TableOfContentsTitle, type: TextType.TableOfContents, displayLocation: DisplayLocation.Word);
        }

        public override void FinishReport()
        {
            // Runs every queued element in the order of the Build calls, appending each one at the
            // end of the document.
            foreach (Action action in Actions)
            {
                action();
            }

            // Footnotes are filled only now, after every table and note has been drawn. They are
            // paired by index with the collected texts.
            for (int i = 0; i < _footnotesText.Count; i++)
            {
                _footnotes[i].Range.Text = _footnotesText[i];
            }

            // Inserts the contents at the recorded range, built from heading styles of levels 1
            // through 2, so Heading 3 text is not listed.
            TableOfContents toc = Document.TablesOfContents.Add(_tableOfContentsRange, true, 1, 2);
            Marshal.ReleaseComObject(toc);

            Document.SaveAs2(
                FileName: FullPath,
                FileFormat: WdSaveFormat.wdFormatXMLDocument);

            // After a one-second pause, the page numbers of the first table of contents are
            // refreshed. The document is then saved again so the file carries them.
            Thread.Sleep(1000);
            Document.TablesOfContents[1].UpdatePageNumbers();

            Document.SaveAs2(
                FileName: FullPath,
                FileFormat: WdSaveFormat.wdFormatXMLDocument);
            
            // Word is shut down here, so the builder cannot produce another report after this
            // call.
            CloseApplication();
        }

        public void CloseApplication()
        {
            // Document and Application are closed in separate try blocks, so a failure while
            // closing the document still lets Word quit.
            try
            {
                if (Document != null)
                {
                    Document.Close(WdSaveOptions.wdDoNotSaveChanges, Missing.Value, Missing.Value);
                    Marshal.ReleaseComObject(Document);
                }
            }
            catch (Exception)
            {
                // If document is not closed, there is nothing to be done.
            }

            try
            {
                if (Application != null)
                {
                    // Passing false as the save flag drops any changes not yet saved.
                    Application.Quit(false, Missing.Value, Missing.Value);
                    Marshal.ReleaseComObject(Application);
                }
            }
            catch (Exception)
            {
                // If application is not closed, there is nothing to be done.
            }

            // Two collect-and-wait passes let the finalizers of released COM wrappers run, so
            // lingering references do not keep the Word process alive.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Stops a report that is being built: the document is closed without saving and Word
        /// quits.
        /// </summary>
        public override void CleanUp()
        {
            CloseApplication();
        }

        /// <summary>
        /// A collapsed range at the end of the document, where the next element goes.
        /// </summary>
        protected Range EndOfDocRange()
        {
            var range = Document.Content;
            object direction = WdCollapseDirection.wdCollapseEnd;
            range.Collapse(ref direction);
            return range;
        }

        protected void UpdateProgress()
        {
            FinishedActions++;

            // Example: after 3 of 12 queued steps, 0.25 is reported.
            PercentCompleteChanged?.Invoke((double)FinishedActions / Actions.Count);
        }

        protected Paragraph ParagraphCreator(string text, TextFontStyle fontStyle, int fontSize, TextType type, int heightForWordOnly = 0)
        {
            return ParagraphCreator(new List<Tuple<string, TextFontStyle>>() { new Tuple<string, TextFontStyle>(text, fontStyle) }, fontSize, type, heightForWordOnly);
        }

        protected Paragraph ParagraphCreator(List<Tuple<string, TextFontStyle>> textAndFontStyles, int fontSize, TextType type, int heightForWordOnly = 0)
        {
            // Appends a new paragraph at the end of the document. All character offsets below are
            // measured inside it.
            var range = Document.Paragraphs.Add();
            // wordText keeps the Tags so FormatRange can find the tagged parts. actualText drops
            // them and is the text Word shows.
            string wordText = string.Join(string.Empty, textAndFontStyles.Select(textAndFont => ConvertToText(textAndFont.Item1)).ToArray());
            var actualText = string.Join(string.Empty, textAndFontStyles.Select(textAndFont => ConvertToText(textAndFont.Item1).RemoveStrings(Tags)).ToArray());

            // Places the text in a borderless inline text box, styles each segment, and adds the
            // icon beside the box.
            if (type.HasFlag(TextType.LogoImage))
            {
                var textBox = Document.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, 0, 0, 470, 47, range.Range);
                textBox.TextFrame.TextRange.Text = actualText;
                textBox.WrapFormat.Type = WdWrapType.wdWrapInline;
                textBox.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
                textBox.TextFrame.TextRange.ParagraphFormat.SpaceAfter = 0;
                textBox.Line.Visible = MsoTriState.msoFalse;
                int start = textBox.TextFrame.TextRange.Start;
                int numStyle = 0;
                bool isTitle = false;

                // start and end walk through the text box segment by segment, using the tag-free
                // length so positions line up with the text that was written.
                foreach (var textAndFontStyle in textAndFontStyles)
                {
                    int end = start + ConvertToText(textAndFontStyle.Item1).RemoveStrings(Tags).Length;
                    var temp = textBox.TextFrame.TextRange.Duplicate;
                    temp.MoveStart(WdUnits.wdCharacter, start);
                    temp.MoveEnd(WdUnits.wdCharacter, end);

                    // Only the first MainHeaderFirstLine segment becomes the centered title.
                    // MainHeaderOtherLine segments count as subtitles only once a title exists.
                    if (textAndFontStyle.Item2.HasFlag(TextFontStyle.MainHeaderFirstLine) && !isTitle)
                    {
                        temp.Font.Name = DefaultFontName;
                        temp.Font.Size = MainHeaderFontSize;
                        temp.Font.Color = WdColor.wdColorBlack;
                        temp.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                        isTitle = true;
                        temp.ParagraphFormat.SpaceBefore = 0;
                    }
                    else if (textAndFontStyle.Item2.HasFlag(TextFontStyle.MainHeaderOtherLine) & isTitle)
                    {
                        numStyle++;
                        // The first subtitle is 16 pt. Later ones are 14 pt, dropping to 13 pt
                        // above 70 characters and to 12 pt above 75. Example: a 73-character
                        // second subtitle gets 13 pt. The length is taken from the raw text,
                        // including any trailing newline.
                        temp.Font.Size = numStyle == 1 ? MainSubheader1FontSize : MainSubheader2FontSize - (textAndFontStyle.Item1.Length <= 70 ? 0 : textAndFontStyle.Item1.Length <= 75 ? 1 : 2);
                        temp.Font.Color = WdColor.wdColorBlack;
                        temp.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                    }
                    else
                    {
                        // Segments that are neither title nor subtitle take the Heading 3 style,
                        // then the body font, the size passed in, and bold, italic, underline and
                        // color from their flags.
                        temp.set_Style(WdBuiltinStyle.wdStyleHeading3);
                        temp.Font.Name = DefaultFontName;
                        temp.Font.Size = fontSize;
                        temp.Font.Color = (WdColor)(textAndFontStyle.Item2.HasFlag(TextFontStyle.BoldRed) ? 0x0000FF : 0x000000);
                        temp.Font.Bold = textAndFontStyle.Item2.HasFlag(TextFontStyle.Bold) || textAndFontStyle.Item2.HasFlag(TextFontStyle.BoldRed) ? 1 : 0;
                        temp.Font.Italic = textAndFontStyle.Item2.HasFlag(TextFontStyle.Italic) ? 1 : 0;
                        temp.Font.Underline = (WdUnderline)(textAndFontStyle.Item2.HasFlag(TextFontStyle.Underline) ? 1 : 0);
                    }

                    start = end;
                }

                var textBoxRange = textBox.TextFrame.TextRange;
                FormatRange(ref textBoxRange, wordText);

                var icon = IconShapeCreator(ref range);
                // When a title was styled, the box and icon grow into a 72 pt band, and the box is
                // filled with the header background color.
                if (isTitle)
                {
                    textBox.Width = 454.5f;
                    textBox.Height = 72;
                    textBox.Fill.ForeColor.RGB = MainHeaderBackgroundColor.ToRGB();
                    icon.Width = 49;
                    icon.Height = 72;
                }

                icon.WrapFormat.Type = WdWrapType.wdWrapInline;
                range.Range.InsertParagraphAfter();

                object miss = Missing.Value;
                for (int i = 1; i <= (isTitle ? 1 : 2); i++)
                {
                    Document.Range(range.Range.End - 1, range.Range.End).Delete(ref miss, ref miss);
                }
            }
            else if (type.HasFlag(TextType.TextBox))
            {
                // A box 400 pt wide with centered text. It keeps the 47 pt height it was created
                // with unless heightForWordOnly is positive.
                var textBox = Document.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, 0, 0, 470, 47, range.Range);
                textBox.TextFrame.TextRange.Text = actualText;
                textBox.WrapFormat.Type = WdWrapType.wdWrapInline;
                textBox.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
                textBox.TextFrame.TextRange.ParagraphFormat.SpaceAfter = 0;
                textBox.TextFrame.TextRange.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                textBox.Width = 400;
                if (heightForWordOnly > 0)
                {
                    textBox.Height = heightForWordOnly;
                }
            }
            else
            {
                // Writes the whole text first, then formats each segment by character offsets from
                // the start of the paragraph.
                range.Range.Text = actualText;
                int start = range.Range.Start;
                foreach (var textAndFontStyle in textAndFontStyles)
                {
                    int end = start + ConvertToText(textAndFontStyle.Item1).RemoveStrings(Tags).Length;

                    // Heading flags set the style of the whole paragraph, then the size of this
                    // segment.
                    if (textAndFontStyle.Item2.HasFlag(TextFontStyle.PrimaryHeading))
                    {
                        range.Range.set_Style(WdBuiltinStyle.wdStyleHeading1);
                        Document.Range(start, end).Font.Size = Heading1FontSize;
                    }

                    if (textAndFontStyle.Item2.HasFlag(TextFontStyle.SecondaryHeading))
                    {
                        range.Range.set_Style(WdBuiltinStyle.wdStyleHeading2);
                        Document.Range(start, end).Font.Size = Heading2FontSize;
                    }
                    else if (textAndFontStyle.Item2.HasFlag(TextFontStyle.TertiaryHeading))
                    {
                        range.Range.set_Style(WdBuiltinStyle.wdStyleHeading3);
                        Document.Range(start, end).Font.Size = Heading3FontSize;
                    }

                    // Headings use DefaultHeaderFontName at the size just set. Other segments get
                    // the body font at fontSize.
                    if (textAndFontStyle.Item2.IsHeading())
                    {
                        Document.Range(start, end).Font.Name = DefaultHeaderFontName;
                    }
                    else
                    {
                        Document.Range(start, end).Font.Size = fontSize;
                        Document.Range(start, end).Font.Name = DefaultFontName;
                    }

                    // Color, bold, italic and underline are set for every segment, so a segment
                    // without those flags is written plain even inside a heading paragraph.
                    Document.Range(start, end).Font.Color = (WdColor)(textAndFontStyle.Item2.HasFlag(TextFontStyle.BoldRed) ? 0x0000FF : 0x000000);
                    Document.Range(start, end).Font.Bold = textAndFontStyle.Item2.HasFlag(TextFontStyle.Bold) || textAndFontStyle.Item2.HasFlag(TextFontStyle.BoldRed) ? 1 : 0;
                    Document.Range(start, end).Font.Italic = textAndFontStyle.Item2.HasFlag(TextFontStyle.Italic) ? 1 : 0;
                    Document.Range(start, end).Font.Underline = (WdUnderline)(textAndFontStyle.Item2.HasFlag(TextFontStyle.Underline) ? 1 : 0);

                    if ((textAndFontStyle.Item2.HasFlag(TextFontStyle.MainHeaderFirstLine) || textAndFontStyle.Item2.HasFlag(TextFontStyle.MainHeaderOtherLine)) || textAndFontStyle.Item2.IsHeading())
                    {
                        if (textAndFontStyle.Item2.HasFlag(TextFontStyle.MainHeaderFirstLine) || textAndFontStyle.Item2.HasFlag(TextFontStyle.MainHeaderOtherLine))
                        {
                            Document.Range(start, end).Font.Size = MainHeaderFontSize;
                        }

                        Document.Range(start, end).Font.Color = ReportTitleColor.ToWdColor();
                    }

                    start = end;
                }

                range.LineSpacingRule = WdLineSpacing.wdLineSpaceSingle;
                range.Shading.BackgroundPatternColor = WdColor.wdColorWhite;
                range.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                range.SpaceBefore = 12;
                range.SpaceAfter = 12;

                var paragraphRange = range.Range;
                FormatRange(ref paragraphRange, wordText);
            }

            // Formatting shared by all three branches; text-box paragraphs are centered.
            range.LineSpacingRule = WdLineSpacing.wdLineSpaceSingle;
            range.Shading.BackgroundPatternColor = WdColor.wdColorWhite;
            range.Alignment = type.HasFlag(TextType.TextBox) ? WdParagraphAlignment.wdAlignParagraphCenter : WdParagraphAlignment.wdAlignParagraphLeft;
            range.SpaceBefore = 12;
            range.SpaceAfter = 12;
            // NoSpaceBefore and NoSpaceAfter shrink the spacing to 3 pt rather than removing it.
            if (type.HasFlag(TextType.NoSpaceBefore))
            {
                range.SpaceBefore = 3;
            }
            if (type.HasFlag(TextType.NoSpaceAfter))
            {
                range.SpaceAfter = 3;
            }

            // The caller owns the returned paragraph and releases it.
            return range;
        }

        protected void ImageActionCreator(string imagePath, string tooltipTitle, string tooltipDescription, float imageScaling = 1)
        {
            // An empty paragraph at note size holds the picture.
            Paragraph paragraph = ParagraphCreator(string.Empty, TextFontStyle.None, NoteFontSize, TextType.None);
            InlineShape image = paragraph.Range.InlineShapes.AddPicture(imagePath);
            // The same factor applies to both sides, so 0.83 keeps the proportions at 83% of the
            // inserted size.
            image.Width = image.Width * imageScaling;
            image.Height = image.Height * imageScaling;
            image.Fill.BackColor.RGB = 0xffffff;
            image.Title = tooltipTitle;
            image.AlternativeText = tooltipDescription;
            paragraph.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
            // The empty paragraph added after the picture puts the next element below the centered
            // image.
            paragraph.Range.InsertParagraphAfter();
            Marshal.ReleaseComObject(paragraph);
            Marshal.ReleaseComObject(image);

            UpdateProgress();
        }

        protected Shape IconShapeCreator(ref Paragraph paragraph)
        {
            string iconPath = Core.Utilities.Files.GetSpecialImagesDirectory("Icon.jpg");

            object miss = Missing.Value;
            var iconImgShape = paragraph.Range.InlineShapes.AddPicture(iconPath, ref miss, ref miss, ref miss);
            // Converting to a floating Shape allows ScaleHeight. With the aspect ratio locked, the
            // width follows, and the true flag scales to 31% of the picture's original height
            // rather than its current one. The caller makes the shape inline again.
            var icon = iconImgShape.ConvertToShape();
            icon.LockAspectRatio = MsoTriState.msoTrue;
            icon.ScaleHeight(0.31f, MsoTriState.msoTrue, MsoScaleFrom.msoScaleFromTopLeft);
            icon.Title = Constants.LogoTooltipTitle;
            icon.AlternativeText = Constants.LogoTooltipDescription;

            return icon;
        }

        protected Paragraph ListCreator(string[] text, ListType listStyle, int fontSize, TextFontStyle fontStyle, TextType type)
        {
            var paragraph = Document.Paragraphs.Add();

            // Numbers and Bullets apply Word's default numbering or bullets. Any other ListType
            // leaves the paragraph without list formatting.
            switch (listStyle)
            {
                case ListType.Numbers:
                    object numberDefault = Missing.Value;
                    paragraph.Range.ListFormat.ApplyNumberDefault(ref numberDefault);
                    break;
                case ListType.Bullets:
                    object bulletDefault = Missing.Value;
                    paragraph.Range.ListFormat.ApplyBulletDefault(ref bulletDefault);
                    break;
            }

            paragraph.LineSpacingRule = WdLineSpacing.wdLineSpaceSingle;
            paragraph.Range.Font.Name = DefaultFontName;
            paragraph.Range.Font.Size = fontSize;
            paragraph.Range.Font.Color = WdColor.wdColorBlack;
            paragraph.Range.Font.Bold = fontStyle.HasFlag(TextFontStyle.Bold) ? 1 : 0;
            paragraph.Range.Font.Italic = fontStyle.HasFlag(TextFontStyle.Italic) ? 1 : 0;
            paragraph.Range.Font.Underline = (WdUnderline)(fontStyle.HasFlag(TextFontStyle.Underline) ? 1 : 0);
            paragraph.Shading.BackgroundPatternColor = WdColor.wdColorWhite;
            paragraph.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
            paragraph.SpaceBefore = 12;
            paragraph.SpaceAfter = 12;
            // Each item is stripped of tags and inserted at the start of the paragraph range.
            // Every item except the last is followed by a newline.
            for (int i = 0; i < text.Length; i++)
            {
                string line = ConvertToText(text[i]).RemoveStrings(Tags);
                if (i < text.Length - 1)
                {
                    line += Environment.NewLine;
                }
                paragraph.Range.InsertBefore(line);
            }
            var paragraphRange = paragraph.Range;
            FormatRange(ref paragraphRange, string.Join(string.Empty, text.Select(textItem => ConvertToText(textItem)).ToArray()));

            if (type.HasFlag(TextType.NoSpaceBefore))
            {
                paragraph.SpaceBefore = 3;
            }
            if (type.HasFlag(TextType.NoSpaceAfter))
            {
                paragraph.SpaceAfter = 3;
            }

            return paragraph;
        }

        protected void CellSetup(ref Cell cell, ReportBuilderCell reportBuilderCell)
        {
            // Empty text is shown as an em dash and colored DefaultEmptyColor further down.
            string cellText = string.IsNullOrEmpty(reportBuilderCell.Text) ? "—" : reportBuilderCell.Text;
            var actualText = ConvertToText(cellText).RemoveStrings(Tags);
            cell.Range.Text = actualText.Replace("[FOOTNOTE SYMBOL]", string.Empty);
            if (actualText.Contains("[FOOTNOTE SYMBOL]"))
            {
                // The brackets are escaped so the pattern matches the marker literally instead of
                // as a character class. Each occurrence adds one footnote anchored at the cell's
                // range, left empty until FinishReport. Example: two markers add two footnotes.
                string escapedFootnoteSymbol = "[FOOTNOTE SYMBOL]".Replace("[", "\\[").Replace("]", "\\]");

                for (int i = 1; i <= Regex.Matches(actualText, escapedFootnoteSymbol).Count; i++)
                {
                    object missingValue = Missing.Value;
                    _footnotes.Add(
                        Document.Footnotes.Add(cell.Range, ref missingValue, string.Empty));
                }
            }

            cell.Range.Font.Bold = reportBuilderCell.FontStyle.HasFlag(TextFontStyle.Bold) || reportBuilderCell.FontStyle.HasFlag(TextFontStyle.BoldRed) ? 1 : 0;
            cell.Range.Font.Italic = reportBuilderCell.FontStyle.HasFlag(TextFontStyle.Italic) ? 1 : 0;
            cell.Range.Font.Underline = (WdUnderline)(reportBuilderCell.FontStyle.HasFlag(TextFontStyle.Underline) ? 1 : 0);
            cell.Range.Font.Color = (WdColor)(string.IsNullOrEmpty(reportBuilderCell.Text) ? (int)DefaultEmptyColor.ToWdColor() : reportBuilderCell.FontStyle.HasFlag(TextFontStyle.BoldRed) ? 0x0000FF : 0x000000);
            cell.Range.ParagraphFormat.Alignment = ConvertToWdParagraphAlignment(reportBuilderCell.TextAlignment);
            cell.Range.ParagraphFormat.SpaceBefore = 0;
            cell.Range.ParagraphFormat.SpaceAfter = 0;
            cell.VerticalAlignment = ConvertToWdCellVerticalAlignment(reportBuilderCell.VerticalAlignment);
            var cellRange = cell.Range;
            FormatRange(ref cellRange, ConvertToText(cellText));

            // Borders and shading follow the first matching CellType flag in this order, so a cell
            // with several flags gets only the first one's look.
            if (reportBuilderCell.CellType.HasFlag(CellType.Header))
            {
                cell.Borders[WdBorderType.wdBorderTop].LineStyle = WdLineStyle.wdLineStyleSingle;
                cell.Borders[WdBorderType.wdBorderTop].Color = WdColor.wdColorBlack;
                cell.Borders[WdBorderType.wdBorderBottom].LineStyle = WdLineStyle.wdLineStyleSingle;
                cell.Borders[WdBorderType.wdBorderBottom].Color = WdColor.wdColorBlack;
                cell.Shading.BackgroundPatternColor = TableHeaderColor.ToWdColor();
            }
            else if (reportBuilderCell.CellType.HasFlag(CellType.Subheader))
            {
                cell.Borders[WdBorderType.wdBorderBottom].LineStyle = WdLineStyle.wdLineStyleSingle;
                cell.Borders[WdBorderType.wdBorderBottom].Color = WdColor.wdColorGray20;
                cell.Shading.BackgroundPatternColor = TableSubheaderColor.ToWdColor();
            }
            else if (reportBuilderCell.CellType.HasFlag(CellType.SectionEnd))
            {
                cell.Borders[WdBorderType.wdBorderBottom].LineStyle = WdLineStyle.wdLineStyleSingle;
                cell.Borders[WdBorderType.wdBorderBottom].Color = WdColor.wdColorBlack;
            }
            else if (reportBuilderCell.CellType.HasFlag(CellType.Normal))
            {
                cell.Borders[WdBorderType.wdBorderBottom].LineStyle = WdLineStyle.wdLineStyleSingle;
                cell.Borders[WdBorderType.wdBorderBottom].Color = WdColor.wdColorGray20;
            }
            else if (reportBuilderCell.CellType.HasFlag(CellType.HighlightedCell))
            {
                cell.Borders[WdBorderType.wdBorderBottom].LineStyle = WdLineStyle.wdLineStyleSingle;
                cell.Borders[WdBorderType.wdBorderBottom].Color = WdColor.wdColorGray20;
                cell.Shading.BackgroundPatternColor = WdColor.wdColorYellow;
            }
            else if (reportBuilderCell.CellType.HasFlag(CellType.HighlightedSectionEnd))
            {
                cell.Borders[WdBorderType.wdBorderBottom].LineStyle = WdLineStyle.wdLineStyleSingle;
                cell.Borders[WdBorderType.wdBorderBottom].Color = WdColor.wdColorBlack;
                cell.Shading.BackgroundPatternColor = WdColor.wdColorYellow;
            }
        }

        /// <summary>
        /// Maps WPF alignment to Word paragraph alignment. Values outside the four cases throw.
        /// </summary>
        protected WdParagraphAlignment ConvertToWdParagraphAlignment(TextAlignment textAlignment)
        {
            switch (textAlignment)
            {
                case TextAlignment.Left:
                    return WdParagraphAlignment.wdAlignParagraphLeft;
                case TextAlignment.Right:
                    return WdParagraphAlignment.wdAlignParagraphRight;
                case TextAlignment.Center:
                    return WdParagraphAlignment.wdAlignParagraphCenter;
                case TextAlignment.Justify:
                    return WdParagraphAlignment.wdAlignParagraphJustify;
                default:
                    throw new NotImplementedException();
            }
        }

        protected WdCellVerticalAlignment ConvertToWdCellVerticalAlignment(VerticalAlignment verticalAlignment)
        {
            switch (verticalAlignment)
            {
                case VerticalAlignment.Center:
                    return WdCellVerticalAlignment.wdCellAlignVerticalCenter;
                case VerticalAlignment.Top:
                    return WdCellVerticalAlignment.wdCellAlignVerticalTop;
                case VerticalAlignment.Bottom:
                    return WdCellVerticalAlignment.wdCellAlignVerticalBottom;
                // Word has no stretch setting for cell content, so Stretch is centered like
                // Center.
                case VerticalAlignment.Stretch:
                    return WdCellVerticalAlignment.wdCellAlignVerticalCenter;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// "\v" is Word's line break inside a paragraph, so multi-line text stays in one paragraph.
        /// Each two-character newline also becomes one character, so string lengths match Word's
        /// character positions.
        /// </summary>
        protected string ConvertToText(string text)
        {
            return text.Replace(Environment.NewLine, "\v");
        }

        /// <summary>
        /// Splits the tagged text on Tags and walks character positions from the start of the
        /// range. Pieces alternate normal then subscript, counting only non-empty pieces. Example:
        /// "H", a tag, "2", a tag, "O" puts only the second character in subscript. Text that
        /// begins with a tag therefore has its first tagged part written normal. Once tags are
        /// removed, the text must match the range character for character.
        /// </summary>
        protected void FormatRange(ref Range range, string text)
        {
            int start = range.Start;
            int end;

            bool isHyper = true;
            foreach (string item in text.Split(Tags, StringSplitOptions.RemoveEmptyEntries))
            {
                isHyper = !isHyper;
                end = start + item.Length;

                if (isHyper)
                {
                    Document.Range(start, end).Font.Subscript = 1;
                }

                start = end;
            }
        }
    }
}
