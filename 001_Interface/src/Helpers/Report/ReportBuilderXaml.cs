/*
 * Turns report content into WPF flow-document blocks, building each block on its own worker thread
 * and reassembling them in call order. Every Build method claims the next slot in Blocks through
 * AddThread. Its worker creates the WPF elements, serializes them to a XAML string in that slot
 * and calls UpdateProgress. Serializing lets elements made on worker threads be rebuilt later on
 * the caller's thread, since WPF objects belong to the thread that created them. Callers run the
 * Build methods, then FinishReport to wait for every worker, then OutputReport to parse the
 * strings into a FlowDocument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Core;
using Core.Utilities;
using Interface.Extensions;
using System.Xml;

namespace Interface.Helpers.Report
{
    /// <summary>
    /// Each Build call returns at once and leaves its block to be finished later by a worker
    /// thread; ParagraphCreator, ListCreator and InlineListCreator hold the shared text layout.
    /// </summary>
    internal class ReportBuilderXaml : ReportBuilder
    {
        /// <summary>
        /// Heading sizes are applied in InlineListCreator from the heading flags of TextFontStyle,
        /// so BuildHeading itself passes only the paragraph size.
        /// </summary>
        private const int PrimaryHeadingFontSize = 25;
        private const int SecondaryHeadingFontSize = 20;
        private const int TertiaryHeadingFontSize = 18;
        private const int ParagraphFontSize = 15;
        private const int NoteFontSize = 12;
        /// <summary>
        /// Page width in pixels; table and box widths are given on a scale where 105 fills this
        /// whole width.
        /// </summary>
        private const double FlowDocumentPageWidth = 865;

        /// <summary>
        /// Optional callback given finished workers divided by workers started; null turns
        /// reporting off.
        /// </summary>
        protected PercentCompleteChanged PercentCompleteChanged;
        /// <summary>
        /// One serialized XAML block per slot, filled by worker threads; slot numbers follow the
        /// order of Build calls, so there is room for 1000 blocks, and unused slots stay null and
        /// are skipped by OutputReport.
        /// </summary>
        protected string[] Blocks = new string[1000];
        /// <summary>
        /// Next free slot in Blocks; AddThread reads and advances it without a lock, so slots
        /// follow the order of Build calls on the calling thread.
        /// </summary>
        protected int BlockIndex;
        /// <summary>
        /// Workers that have stored their block; changed only through Interlocked in UpdateProgress
        /// because workers finish concurrently.
        /// </summary>
        protected int FinishedThreads;
        /// <summary>
        /// Each started worker paired with its slot; FinishReport joins these and UpdateProgress
        /// divides by their count.
        /// </summary>
        protected List<Tuple<Thread, int>> Threads = new List<Tuple<Thread, int>>();

        public ReportBuilderXaml(PercentCompleteChanged percentCompleteChanged = null)
        {
            PercentCompleteChanged = percentCompleteChanged;
        }

        /// <summary>
        /// Size and colour come from the heading flags in fontStyle; a LogoImage type needs an STA
        /// thread because the logo adds an Image and a TextBlock, which are WPF UI elements.
        /// </summary>
        public override void BuildHeading(string text, TextFontStyle fontStyle = TextFontStyle.None, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word)
        {
            // Blocks meant only for the Word output are skipped here, so no slot is used and no
            // thread is started.
            if (!displayLocation.HasFlag(DisplayLocation.Xaml)) return;

            // The lambda receives its slot number as the start argument passed by AddThread and
            // casts it back to int.
            Thread thread = new Thread(index =>
            {
                Paragraph paragraph = ParagraphCreator(text, fontStyle, ParagraphFontSize, type);

                // Saving to a string lets the paragraph, owned by this worker thread, be rebuilt
                // later on the thread that calls OutputReport.
                Blocks[(int)index] = XamlWriter.Save(paragraph);

                UpdateProgress();
            });

            AddThread(thread, type.HasFlag(TextType.LogoImage) ? ApartmentState.STA : ApartmentState.MTA);
        }

        /// <summary>
        /// Single-style body paragraph at ParagraphFontSize; only the LogoImage flag asks for an
        /// STA thread.
        /// </summary>
        public override void BuildParagraph(string text, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word)
        {
            if (!displayLocation.HasFlag(DisplayLocation.Xaml)) return;

            Thread thread = new Thread(index =>
            {
                Paragraph paragraph = ParagraphCreator(text, TextFontStyle.None, ParagraphFontSize, type);

                Blocks[(int)index] = XamlWriter.Save(paragraph);

                UpdateProgress();
            });

            AddThread(thread, type.HasFlag(TextType.LogoImage) ? ApartmentState.STA : ApartmentState.MTA);
        }

        /// <summary>
        /// Each text piece keeps its own style, and the pieces are joined into one paragraph with
        /// no separator, so callers supply any spaces between them.
        /// </summary>
        public override void BuildParagraph(List<Tuple<string, TextFontStyle>> textAndFontStyles, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word)
        {
            if (!displayLocation.HasFlag(DisplayLocation.Xaml)) return;

            Thread thread = new Thread(index =>
            {
                Paragraph paragraph = ParagraphCreator(textAndFontStyles, ParagraphFontSize, type);

                Blocks[(int)index] = XamlWriter.Save(paragraph);

                UpdateProgress();
            });

            AddThread(thread, type.HasFlag(TextType.LogoImage) ? ApartmentState.STA : ApartmentState.MTA);
        }

        /// <summary>
        /// ListCreator builds only Paragraph content and never checks LogoImage, so an MTA worker
        /// is enough here.
        /// </summary>
        public override void BuildList(string[] text, ListType listType, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word)
        {
            if (!displayLocation.HasFlag(DisplayLocation.Xaml)) return;

            Thread thread = new Thread(index =>
            {
                List list = ListCreator(text, listType, ParagraphFontSize, TextFontStyle.None, type);

                Blocks[(int)index] = XamlWriter.Save(list);

                UpdateProgress();
            });

            AddThread(thread, ApartmentState.MTA);
        }

        public override void BuildNote(string text, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word)
        {
            if (!displayLocation.HasFlag(DisplayLocation.Xaml)) return;

            Thread thread = new Thread(index =>
            {
                // The footnote offset passed here is 0, whereas BuildTable passes a running count
                // across its cells; notes use the smaller NoteFontSize.
                Paragraph paragraph = ParagraphCreator(Functions.ReplaceFootnoteSymbolIndicators(text, 0), TextFontStyle.None, NoteFontSize, type);

                // Forcing the top margin to 0 after ParagraphCreator overrides the 3 that
                // NoSpaceBefore would set, pulling the note against the block above.
                paragraph.Margin = new Thickness(paragraph.Margin.Left,0,paragraph.Margin.Right,paragraph.Margin.Bottom);
                Blocks[(int)index] = XamlWriter.Save(paragraph);

                UpdateProgress();
            });

            AddThread(thread, type.HasFlag(TextType.LogoImage) ? ApartmentState.STA : ApartmentState.MTA);
        }

        /// <summary>
        /// Lays out a table with pixel column widths, footnote indicators numbered across all
        /// cells, and border and background styles chosen per cell type.
        /// </summary>
        public override void BuildTable(ReportBuilderTable reportBuilderTable, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word)
        {
            if (!displayLocation.HasFlag(DisplayLocation.Xaml)) return;

            // Running count of footnote indicators in earlier cells, read and advanced only inside
            // this table's worker, cell by cell in row order.
            int footnotes = 0;

            Thread thread = new Thread(index =>
            {
                // A CellSpacing of 0 lets the borders of neighbouring cells meet.
                Table table = new Table
                {
                    CellSpacing = 0
                };

                foreach (ReportBuilderColumn column in reportBuilderTable.Columns)
                {
                    // A column width of 21 gives 21 * 865 / 105 = 173 px.
                    TableColumn tableColumn = new TableColumn
                    {
                        Width = new GridLength(column.Width * FlowDocumentPageWidth / Convert.ToDouble(105), GridUnitType.Pixel)
                    };

                    table.Columns.Add(tableColumn);
                }

                TableRowGroup rowGroup = new TableRowGroup();
                int i = -1;
                foreach (ReportBuilderRow reportBuilderRow in reportBuilderTable.Rows)
                {
                    TableRow row = new TableRow();
                    i++;

                    foreach (ReportBuilderCell reportBuilderCell in reportBuilderRow.Cells)
                    {
                        TableCell cell = new TableCell
                        {
                            TextAlignment = reportBuilderCell.TextAlignment,
                            ColumnSpan = reportBuilderCell.ColumnSpan,
                            RowSpan = reportBuilderCell.RowSpan,
                            Padding = new Thickness(2)
                        };

                        // Indicators are counted before replacement, then replaced using the
                        // earlier count as offset, then added to it; if the first cell holds 2
                        // indicators and the second 1, the second cell is replaced with offset 2
                        // and the count ends at 3.
                        int newFootnotes = Functions.CountFootnoteSymbolIndicators(reportBuilderCell.Text);

                        // This writes back into the caller's cell object, so the table's cells
                        // keep the replaced text after the build.
                        reportBuilderCell.Text = Functions.ReplaceFootnoteSymbolIndicators(reportBuilderCell.Text, footnotes);

                        footnotes += newFootnotes;

                        // An empty cell shows a dash instead of nothing.
                        List<Inline> tableCellInlineList = InlineListCreator(string.IsNullOrEmpty(reportBuilderCell.Text) ? "—" : reportBuilderCell.Text, ParagraphFontSize, reportBuilderCell.FontStyle);

                        TextBlock textBlock = new TextBlock
                        {
                            VerticalAlignment = reportBuilderCell.VerticalAlignment,
                            TextWrapping = TextWrapping.Wrap,
                        };

                        // Tested on the text after replacement; an empty cell's dash gets the
                        // DefaultEmptyColor.
                        if (string.IsNullOrEmpty(reportBuilderCell.Text))
                        {
                            textBlock.Foreground = ReportBuilder.DefaultEmptyColor.ToSolidColorBrush();
                        }

                        foreach (Inline inline in tableCellInlineList)
                        {
                            textBlock.Inlines.Add(inline);
                        }

                        // The text sits in a TextBlock, inside a Border and a Grid held by a
                        // BlockUIContainer; these UI elements are why this worker runs in an STA
                        // apartment.
                        Border border = new Border
                        {
                            Child = textBlock
                        };

                        Grid grid = new Grid();

                        grid.Children.Add(border);

                        BlockUIContainer blockUIContainer = new BlockUIContainer(grid);

                        cell.Blocks.Add(blockUIContainer);

                        // Only the first matching flag applies, in the order Header, Subheader,
                        // SectionEnd, Normal, HighlightedCell, HighlightedSectionEnd. Header and
                        // Subheader colour the whole row, so the last such cell in a row decides
                        // its background; the other kinds colour only their cell.
                        if (reportBuilderCell.CellType.HasFlag(CellType.Header))
                        {
                            cell.BorderThickness = new Thickness(0, 1, 0, 1);
                            cell.BorderBrush = Brushes.Black;
                            row.Background = ReportBuilder.TableHeaderColor.ToSolidColorBrush();
                        }
                        else if (reportBuilderCell.CellType.HasFlag(CellType.Subheader))
                        {
                            cell.BorderThickness = new Thickness(0, 0, 0, 1);
                            cell.BorderBrush = Brushes.LightGray;
                            row.Background = ReportBuilder.TableSubheaderColor.ToSolidColorBrush();
                        }
                        else if (reportBuilderCell.CellType.HasFlag(CellType.SectionEnd))
                        {
                            cell.BorderThickness = new Thickness(0, 0, 0, 1);
                            cell.BorderBrush = Brushes.Black;
                            cell.Background = Brushes.White;
                        }
                        else if (reportBuilderCell.CellType.HasFlag(CellType.Normal))
                        {
                            cell.BorderThickness = new Thickness(0, 0, 0, 1);
                            cell.BorderBrush = Brushes.LightGray;
                            cell.Background = Brushes.White;
                        }
                        else if (reportBuilderCell.CellType.HasFlag(CellType.HighlightedCell))
                        {
                            cell.BorderThickness = new Thickness(0, 0, 0, 1);
                            cell.BorderBrush = Brushes.LightGray;
                            cell.Background = Brushes.Yellow;
                        }
                        else if (reportBuilderCell.CellType.HasFlag(CellType.HighlightedSectionEnd))
                        {
                            cell.BorderThickness = new Thickness(0, 0, 0, 1);
                            cell.BorderBrush = Brushes.Black;
                            cell.Background = Brushes.Yellow;
                        }
                        else
                        {
                            // A cell with none of the known flags gets no border and a white
                            // background.
                            cell.BorderThickness = new Thickness(0, 0, 0, 0);
                            cell.BorderBrush = Brushes.White;
                            cell.Background = Brushes.White;
                        }


                        row.Cells.Add(cell);
                    }

                    rowGroup.Rows.Add(row);
                }

                table.RowGroups.Add(rowGroup);

                // Only the vertical margins change, and both flags may apply together.
                if (type.HasFlag(TextType.NoSpaceBefore))
                {
                    table.Margin = new Thickness(table.Margin.Left, 0, table.Margin.Right, table.Margin.Bottom);
                }
                if (type.HasFlag(TextType.NoSpaceAfter))
                {
                    table.Margin = new Thickness(table.Margin.Left, table.Margin.Top, table.Margin.Right, 0);
                }

                if (type.HasFlag(TextType.SpecialTable))
                {
                    // The Tag string is saved with the table's XAML, so it is still present after
                    // OutputReport reloads the table.
                    table.Tag = "NoFormatting";
                }

                Blocks[(int)index] = XamlWriter.Save(table);

                UpdateProgress();
            });

            AddThread(thread, ApartmentState.STA);
        }

        /// <summary>
        /// Draws boxed text as a one-cell bordered table centred on the page, with the title above
        /// the text and an optional tooltip.
        /// </summary>
        public override void BuildBox(ReportBuilderBox reportBuilderBox, TextType type = TextType.None, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word)
        {
            if (!displayLocation.HasFlag(DisplayLocation.Xaml)) return;

            Thread thread = new Thread(index =>
            {
                Table table = new Table
                {
                    CellSpacing = 0
                };

                string tooltip = Functions.BuildBoxTooltip(reportBuilderBox.TooltipTitle, reportBuilderBox.TooltipDescription);
                // The tooltip is set only when BuildBoxTooltip returns non-empty text.
                if (!string.IsNullOrEmpty(tooltip))
                {
                    table.ToolTip = tooltip;
                }

                TableColumn tableColumn = new TableColumn
                {
                    Width = new GridLength(reportBuilderBox.WidthPercent * FlowDocumentPageWidth / Convert.ToDouble(105), GridUnitType.Pixel)
                };

                table.Columns.Add(tableColumn);

                // Equal side margins centre the box: WidthPercent 42 gives a column of 42 * 865 /
                // 105 = 346 px and margins of (1 - 42 / 105) / 2 * 865 = 259.5 px each, which
                // together fill the 865 px page.
                var margin = (1 - reportBuilderBox.WidthPercent / Convert.ToDouble(105)) / 2 * FlowDocumentPageWidth;

                table.Margin = new Thickness(
                    margin,
                    table.Margin.Top,
                    margin,
                    table.Margin.Bottom
                    );

                TableCell cell = new TableCell
                {
                    TextAlignment = TextAlignment.Left,
                    ColumnSpan = 1,
                    RowSpan = 1,
                    Padding = new Thickness(2)
                };

                // The separator appears twice in the string below, which leaves one blank line
                // between title and text; it is empty when either part is missing, so no stray
                // breaks appear.
                string separator = !string.IsNullOrEmpty(reportBuilderBox.Title) && !string.IsNullOrEmpty(reportBuilderBox.Text) ? Environment.NewLine : string.Empty;

                List<Inline> tableCellInlineList = InlineListCreator(
                    $"{reportBuilderBox.Title}{separator}{separator}{reportBuilderBox.Text}",
                    ParagraphFontSize, TextFontStyle.None);

                TextBlock textBlock = new TextBlock
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    TextWrapping = TextWrapping.Wrap,
                    TextAlignment = TextAlignment.Center
                };

                foreach (Inline inline in tableCellInlineList)
                {
                    textBlock.Inlines.Add(inline);
                }

                Border border = new Border
                {
                    Child = textBlock
                };

                Grid grid = new Grid();

                grid.Children.Add(border);

                BlockUIContainer blockUIContainer = new BlockUIContainer(grid);

                cell.Blocks.Add(blockUIContainer);

                cell.BorderThickness = new Thickness(1);
                // This replaces the padding of 2 set in the initializer.
                cell.Padding = new Thickness(5, 5, 5, 10);
                cell.BorderBrush = Brushes.Black;

                TableRowGroup rowGroup = new TableRowGroup();
                TableRow row = new TableRow
                {
                    Background = Brushes.White
                };

                row.Cells.Add(cell);
                rowGroup.Rows.Add(row);
                table.RowGroups.Add(rowGroup);

                if (type.HasFlag(TextType.NoSpaceBefore))
                {
                    table.Margin = new Thickness(table.Margin.Left, 0, table.Margin.Right, table.Margin.Bottom);
                }
                if (type.HasFlag(TextType.NoSpaceAfter))
                {
                    table.Margin = new Thickness(table.Margin.Left, table.Margin.Top, table.Margin.Right, 0);
                }

                Blocks[(int)index] = XamlWriter.Save(table);

                UpdateProgress();
            });

            AddThread(thread, ApartmentState.STA);
        }

        /// <summary>
        /// Adds an image block 715 px wide on a white background; imagePath must form an absolute
        /// Uri, because the Uri constructor throws on a relative path.
        /// </summary>
        public override void BuildImage(string imagePath, string tooltipTitle, string tooltipDescription, string[] alternateImagePaths, DisplayLocation displayLocation = DisplayLocation.Xaml | DisplayLocation.Word)
        {
            if (!displayLocation.HasFlag(DisplayLocation.Xaml)) return;
               
            Thread thread = new Thread(index =>
            {
                // BitmapImage and Image are WPF objects, hence the STA worker.
                Image image = new Image
                {
                    Source = new BitmapImage(new Uri(imagePath)),
                    Width = 715,
                    ToolTip = Functions.BuildBoxTooltip(tooltipTitle, tooltipDescription)
                };

                BlockUIContainer blockUIContainer = new BlockUIContainer(image)
                {
                    Background = Brushes.White
                };

                Blocks[(int)index] = XamlWriter.Save(blockUIContainer);

                UpdateProgress();
            });
                
            AddThread(thread, ApartmentState.STA);
        }

        /// <summary>
        /// Blocks until every worker has stored its string, so it must run before OutputReport; the
        /// IsAlive filter skips threads that have already finished.
        /// </summary>
        public override void FinishReport()
        {
            foreach (Tuple<Thread, int> thread in Threads.Where(x => x.Item1.IsAlive)) thread.Item1.Join();
        }

        /// <summary>
        /// Rebuilds each stored XAML string as a Block on the calling thread and appends it to
        /// outputTo, which must be a FlowDocument. Slot order keeps the Build call order, and empty
        /// slots, whether skipped or not yet filled, are left out.
        /// </summary>
        public override void OutputReport(object outputTo)
        {
            FlowDocument flowDocument = outputTo as FlowDocument;

            foreach (string text in Blocks.Where(x => !string.IsNullOrEmpty(x)).ToArray())
            {
                flowDocument.Blocks.Add((Block)XamlReader.Load(new XmlTextReader(new StringReader(text))));
            }
        }

        /// <summary>
        /// Records the worker with the current slot, starts it with that slot as its argument and
        /// moves on to the next slot. The apartment state has to be set before Start, which is why it is applied
        /// here. Background threads do not keep the process alive if the app closes first.
        /// </summary>
        protected void AddThread(Thread thread, ApartmentState apartmentState = ApartmentState.MTA)
        {
            thread.IsBackground = true;
            thread.SetApartmentState(apartmentState);
            lock (Threads) Threads.Add(new Tuple<Thread, int>(thread, BlockIndex));
            thread.Start(BlockIndex);
            this.BlockIndex++;
        }

        /// <summary>
        /// Each worker calls this after storing its block, and the callback runs on that worker
        /// thread. It reports finished workers over workers started so far; 3 done of 4 started
        /// reports 0.75.
        /// </summary>
        protected void UpdateProgress()
        {
            Interlocked.Increment(ref FinishedThreads);

            int started;
            lock (Threads) started = Threads.Count;

            if (PercentCompleteChanged != null) PercentCompleteChanged((double)FinishedThreads / started);
        }

        /// <summary>
        /// Wraps one text and style as a one-item list for the overload below.
        /// </summary>
        protected static Paragraph ParagraphCreator(string text, TextFontStyle fontStyle, int fontSize, TextType type)
        {
            return ParagraphCreator(new List<Tuple<string, TextFontStyle>>() { new Tuple<string, TextFontStyle>(text, fontStyle) }, fontSize, type);
        }

        /// <summary>
        /// Builds a left-aligned paragraph from the styled pieces, either inline or beside the
        /// logo, then applies the spacing flags.
        /// </summary>
        protected static Paragraph ParagraphCreator(List<Tuple<string, TextFontStyle>> textAndFontStyles, int fontSize, TextType type)
        {
            var inlines = new List<Inline>();

            foreach (var textAndFontStyle in textAndFontStyles)
            {
                inlines.AddRange(InlineListCreator(textAndFontStyle.Item1, fontSize, textAndFontStyle.Item2));
            }

            Paragraph paragraph = new Paragraph
            {
                TextAlignment = TextAlignment.Left
            };

            // With LogoImage, the text goes into a TextBlock beside the logo in a horizontal
            // StackPanel, which the paragraph holds as one inline UI element; these UI elements
            // are why callers choose an STA thread for this flag.
            if (type.HasFlag(TextType.LogoImage))
            {
                // Icon.jpg is loaded from the special images directory as an absolute path.
                string desktopFilePath = Core.Utilities.Files.GetSpecialImagesDirectory("Icon.jpg");

                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.UriSource = new Uri(desktopFilePath, UriKind.Absolute);
                bitmapImage.EndInit();
              
                Image image = new Image()
                {
                    Source = bitmapImage,
                    Width = 44.75,
                    Height = 65.5,
                    ToolTip = Functions.BuildBoxTooltip(Constants.LogoTooltipTitle, Constants.LogoTooltipDescription)
                };

                TextBlock textBlock = new TextBlock
                {
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    VerticalAlignment = System.Windows.VerticalAlignment.Center,
                    Margin = new Thickness(10, 0, 0, 0),
                    MaxWidth = 750,
                    TextWrapping = TextWrapping.Wrap
                };

                foreach (Inline inline in inlines)
                {
                    textBlock.Inlines.Add(inline);
                }

                StackPanel stackPanel = new StackPanel()
                {
                    Orientation = Orientation.Horizontal
                };

                stackPanel.Children.Add(image);
                stackPanel.Children.Add(textBlock);

                paragraph.Inlines.Add(stackPanel);
            }
            else
            {
                foreach (Inline inline in inlines)
                {
                    paragraph.Inlines.Add(inline);
                }
            }
            
            // Here the spacing flags shrink the top or bottom margin to 3 rather than to 0.
            if (type.HasFlag(TextType.NoSpaceBefore))
            {
                paragraph.Margin = new Thickness(paragraph.Margin.Left, 3, paragraph.Margin.Right,paragraph.Margin.Bottom);
            } 
            if (type.HasFlag(TextType.NoSpaceAfter))
            {
                paragraph.Margin = new Thickness(paragraph.Margin.Left, paragraph.Margin.Top,paragraph.Margin.Right, 3);
            }

            return paragraph;
        }

        /// <summary>
        /// Builds a List with one paragraph per string through the shared inline layout, so every
        /// item supports line breaks and subscript pieces.
        /// </summary>
        protected static List ListCreator(string[] text, ListType listStyle, int fontSize, TextFontStyle fontStyle, TextType type)
        {
            List list = new List
            {
                FontFamily = new FontFamily(DefaultFontName),
                FontSize = fontSize
            };

            // Any other ListType keeps the List's default marker style.
            switch (listStyle)
            {
                case ListType.Numbers:
                    list.MarkerStyle = TextMarkerStyle.Decimal;
                    break;
                case ListType.Bullets:
                    list.MarkerStyle = TextMarkerStyle.Disc;
                    break;
            }

            for (int i = 0; i < text.Length; i++)
            {
                List<Inline> lineInlineText = InlineListCreator(text[i], fontSize, fontStyle);

                Paragraph paragraphItem = new Paragraph
                {
                    TextAlignment = TextAlignment.Left
                };

                foreach (Inline inline in lineInlineText)
                {
                    paragraphItem.Inlines.Add(inline);
                }

                list.ListItems.Add(new ListItem(paragraphItem));
            }

            if (type.HasFlag(TextType.NoSpaceBefore))
            {
                list.Margin = new Thickness(list.Margin.Left, 3, list.Margin.Right, list.Margin.Bottom);
            }
            if (type.HasFlag(TextType.NoSpaceAfter))
            {
                list.Margin = new Thickness(list.Margin.Left, list.Margin.Top, list.Margin.Right, 3);
            }

            return list;
        }

        /// <summary>
        /// Turns text into inlines: each newline becomes a LineBreak, and each line is split on
        /// Tags into pieces that alternate between normal runs and subscripts at three quarters of
        /// the size.
        /// </summary>
        protected static List<Inline> InlineListCreator(string text, int fontSize, TextFontStyle fontStyle)
        {
            List<Inline> inlineList = new List<Inline>();

            // ReadLine returns an empty first line for a leading newline; the break before the
            // next line then stands for that newline.
            bool firstLine = true;

            using (StringReader reader = new StringReader(text))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // A LineBreak goes before every line but the first, so a blank line still adds
                    // its break.
                    if (!firstLine) inlineList.Add(new LineBreak());
                    firstLine = false;

                    // Starting at true makes the first toggle give a normal piece. Empty pieces
                    // are removed before counting, so a line opening with a tag still starts with
                    // a normal piece. With fontSize 15, pieces one and three are 15 at the
                    // baseline and piece two is 11.25 as a subscript.
                    bool alternate = true;
                    foreach (string item in line.Split(Tags, StringSplitOptions.RemoveEmptyEntries))
                    {
                        alternate = !alternate;

                        Run run = new Run
                        {
                            FontFamily = new FontFamily(DefaultFontName),
                            FontSize = alternate ? fontSize * 0.75 : fontSize,
                            Text = item,
                            BaselineAlignment = alternate ? BaselineAlignment.Subscript : BaselineAlignment.Baseline,
                        };
                        Inline inline = run;

                        // Each flag wraps the current inline, so Bold and Italic together give an
                        // Italic around a Bold; BoldRed and LightBlue add a bold wrapper with
                        // their own colour.
                        if (fontStyle.HasFlag(TextFontStyle.Bold)) inline = new Bold(inline);
                        if (fontStyle.HasFlag(TextFontStyle.Italic)) inline = new Italic(inline);
                        if (fontStyle.HasFlag(TextFontStyle.Underline)) inline = new Underline(inline);
                        if (fontStyle.HasFlag(TextFontStyle.BoldRed)) inline = new Bold(inline) { Foreground = new SolidColorBrush(Colors.Red) };
                        if (fontStyle.HasFlag(TextFontStyle.LightBlue)) inline = new Bold(inline) { Foreground = new SolidColorBrush(Colors.RoyalBlue) };
                        // Heading flags set the size on the run and ReportTitleColor on the
                        // outermost wrapper.
                        if (fontStyle.HasFlag(TextFontStyle.PrimaryHeading)) { run.FontSize = PrimaryHeadingFontSize; inline.Foreground = ReportTitleColor.ToSolidColorBrush(); }
                        if (fontStyle.HasFlag(TextFontStyle.SecondaryHeading)) { run.FontSize = SecondaryHeadingFontSize; inline.Foreground = ReportTitleColor.ToSolidColorBrush(); }
                        if (fontStyle.HasFlag(TextFontStyle.TertiaryHeading)) { run.FontSize = TertiaryHeadingFontSize; inline.Foreground = ReportTitleColor.ToSolidColorBrush(); }

                        inlineList.Add(inline);
                    }
                }
            }

            // ReadLine yields no empty final line for a trailing newline, so that break is added
            // here.
            if (text.EndsWith(Environment.NewLine)) inlineList.Add(new LineBreak());

            return inlineList;
        }
    }
}
