// Stand-in for the Microsoft Word interop assembly (Word is a host program; no package registry
// serves it): only the members the report builder calls. It does not rebuild Word. A document keeps
// the text it is given as one string, with '\r' ending a paragraph; a table, text box, picture or
// footnote reference stands in that text as one placeholder character and is written out in its
// place. SaveAs2 writes the document as plain text, tables row by row with tabs between cells and
// the footnotes numbered at the end. Formatting (fonts, colours, borders, sizes, styles) is taken
// and dropped, and no table of contents is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        public bool Visible { get; set; }
        public Documents Documents { get; } = new Documents();

        /// <summary>
        /// Does nothing in this stub, unlike Word, where Quit closes the application and applies
        /// SaveChanges.
        /// </summary>
        public void Quit(object SaveChanges, object OriginalFormat, object RouteDocument) { }
    }

    public class Documents
    {
        public Document Add() => new Document();
    }

    public class Document
    {
        // Placeholders are private-use characters: the n-th placed item is U+E000 + n.
        private const char FirstPlaceholder = '\uE000';
        private readonly List<object> _placed = new List<object>();
        private bool _closed;

        internal readonly StringBuilder Text = new StringBuilder();

        public Document()
        {
            Paragraphs = new Paragraphs(this);
            Tables = new Tables(this);
            Shapes = new Shapes(this);
            Footnotes = new Footnotes(this);
        }

        public Paragraphs Paragraphs { get; }
        public Tables Tables { get; }
        public Shapes Shapes { get; }
        public Footnotes Footnotes { get; }
        public TablesOfContents TablesOfContents { get; } = new TablesOfContents();
        public PageSetup PageSetup { get; } = new PageSetup();
        public Range Content => new Range(this, Text, 0, Text.Length);

        public Range Range(int Start, int End) => new Range(this, Text, Start, End);

        /// <summary>
        /// FileFormat is ignored and plain text is always written, unlike Word, which saves in the
        /// requested format. After Close, this throws.
        /// </summary>
        public void SaveAs2(object FileName, object FileFormat)
        {
            if (_closed)
            {
                throw new InvalidOperationException("The document is closed.");
            }

            var output = new StringBuilder();
            var footnotes = new List<Footnote>();
            Write(Text, output, footnotes);
            for (int i = 0; i < footnotes.Count; i++)
            {
                output.Append(i == 0 ? "\r\r" : "\r").Append('[').Append(i + 1).Append("] ");
                Write(footnotes[i].Story, output, footnotes);
            }

            File.WriteAllText((string)FileName, output.Replace("\r\n", "\r").Replace('\v', '\r').Replace('\n', '\r').Replace("\r", Environment.NewLine).ToString());
        }

        public void Close(object SaveChanges, object OriginalFormat, object RouteDocument)
        {
            // SaveChanges is ignored and nothing is written, unlike Word. Only the closed flag is
            // set, and a later SaveAs2 checks it.
            _closed = true;
        }

        internal char Place(object item)
        {
            _placed.Add(item);
            return (char)(FirstPlaceholder + _placed.Count - 1);
        }

        /// <summary>
        /// Writes a story with its placeholders replaced; footnote references are numbered in the
        /// order they appear, so a footnote whose reference was overwritten is left out.
        /// </summary>
        private void Write(StringBuilder story, StringBuilder output, List<Footnote> footnotes)
        {
            foreach (char character in story.ToString())
            {
                int index = character - FirstPlaceholder;
                object item = index >= 0 && index < _placed.Count ? _placed[index] : null;
                switch (item)
                {
                    case null:
                        output.Append(character);
                        break;
                    case Footnote footnote:
                        footnotes.Add(footnote);
                        output.Append('[').Append(footnotes.Count).Append(']');
                        break;
                    case Table table:
                        for (int row = 0; row < table.Cells.GetLength(0); row++)
                        {
                            for (int column = 0; column < table.Cells.GetLength(1); column++)
                            {
                                Write(table.Cells[row, column].Story, output, footnotes);
                                output.Append(column < table.Cells.GetLength(1) - 1 ? '\t' : '\r');
                            }
                        }
                        break;
                    case Shape shape:
                        Write(shape.Story, output, footnotes);
                        break;
                    case InlineShape picture:
                        output.Append('[').Append(string.IsNullOrEmpty(picture.Title) ? Path.GetFileName(picture.FileName) : picture.Title).Append(']');
                        break;
                }
            }
        }
    }

    /// <summary>
    /// A stretch of one story (the document's text, a cell, a text box or a footnote). Positions
    /// past the story's end are taken as its end.
    /// </summary>
    public class Range
    {
        private readonly Document _document;
        private readonly StringBuilder _story;
        private int _start;
        private int _end;

        internal Range(Document document, StringBuilder story, int start, int end)
        {
            _document = document;
            _story = story;
            _start = start;
            _end = end;
        }

        public int Start { get { Fit(); return _start; } }
        public int End { get { Fit(); return _end; } }
        public string Text
        {
            get { Fit(); return _story.ToString(_start, _end - _start); }
            set { Fit(); _story.Remove(_start, _end - _start).Insert(_start, value); _end = _start + value.Length; }
        }
        public Font Font { get; } = new Font();
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();
        public ListFormat ListFormat { get; } = new ListFormat();
        public InlineShapes InlineShapes => new InlineShapes(this);
        public Words Words => new Words(this);
        public Range Duplicate => new Range(_document, _story, _start, _end);

        /// <summary>
        /// Unit is ignored and the move is always in characters. Count is returned even when Fit
        /// clamps the move, unlike Word, which returns the number of units actually moved.
        /// </summary>
        public int MoveStart(WdUnits Unit, int Count)
        {
            _start += Count;
            Fit();
            return Count;
        }

        public int MoveEnd(WdUnits Unit, int Count)
        {
            _end += Count;
            Fit();
            return Count;
        }

        public void Collapse(ref object Direction)
        {
            Fit();
            if ((WdCollapseDirection)Direction == WdCollapseDirection.wdCollapseStart)
            {
                _end = _start;
            }
            else
            {
                _start = _end;
            }
        }

        /// <summary>
        /// The style is ignored in this stub, unlike Word, which applies it to the range.
        /// </summary>
        public void set_Style(object Style) { }

        public void InsertParagraphAfter()
        {
            Fit();
            _story.Insert(_end++, '\r');
        }

        public void InsertBefore(string Text)
        {
            Fit();
            _story.Insert(_start, Text);
            _end += Text.Length;
        }

        /// <summary>
        /// The break takes the place of the range, as in Word; '\f' stands for it in the text.
        /// </summary>
        public void InsertBreak(ref object Type)
        {
            Text = "\f";
        }

        /// <summary>
        /// Unit and Count are ignored, and a collapsed range deletes nothing. In Word, a collapsed
        /// range deletes Count units after it.
        /// </summary>
        public int Delete(ref object Unit, ref object Count)
        {
            Fit();
            int deleted = _end - _start;
            _story.Remove(_start, deleted);
            _end = _start;
            return deleted;
        }

        /// <summary>
        /// Puts the item's placeholder at the end of the range, which grows to take it in.
        /// </summary>
        internal void Add(object item)
        {
            Fit();
            _story.Insert(_end++, _document.Place(item));
        }

        internal void StartAfterLastBreak()
        {
            Fit();
            for (int i = _end - 2; i >= _start; i--)
            {
                if (_story[i] == '\r' || _story[i] == '\n')
                {
                    _start = i + 1;
                    return;
                }
            }
        }

        internal Document Document => _document;
        internal StringBuilder Story => _story;

        private void Fit()
        {
            _start = Math.Max(0, Math.Min(_start, _story.Length));
            _end = Math.Max(_start, Math.Min(_end, _story.Length));
        }
    }

    public class Font
    {
        public string Name { get; set; }
        public float Size { get; set; }
        public WdColor Color { get; set; }
        public int Bold { get; set; }
        public int Italic { get; set; }
        public WdUnderline Underline { get; set; }
        public int Subscript { get; set; }
    }

    public class ParagraphFormat
    {
        public float SpaceBefore { get; set; }
        public float SpaceAfter { get; set; }
        public WdParagraphAlignment Alignment { get; set; }
    }

    public class ListFormat
    {
        /// <summary>
        /// Both list methods are empty, so no numbering or bullets reach the output, unlike Word.
        /// </summary>
        public void ApplyNumberDefault(ref object DefaultListBehavior) { }
        public void ApplyBulletDefault(ref object DefaultListBehavior) { }
    }

    public class Shading
    {
        public WdColor BackgroundPatternColor { get; set; }
    }

    public class PageSetup
    {
        public float PageWidth { get; set; } = 612;
        public float LeftMargin { get; set; } = 72;
        public float RightMargin { get; set; } = 72;
    }

    public class Words
    {
        private readonly Range _range;

        internal Words(Range range)
        {
            _range = range;
        }

        /// <summary>
        /// The end of the range, where a break after the last word goes.
        /// </summary>
        public Range Last => new Range(_range.Document, _range.Story, _range.End, _range.End);
    }

    public class Paragraph
    {
        private readonly Range _range;

        internal Paragraph(Range range)
        {
            _range = range;
        }

        /// <summary>
        /// As in Word, a paragraph stays the one its end belongs to: once text with a paragraph
        /// break is put in front of it, its range starts after the last break.
        /// </summary>
        public Range Range
        {
            get
            {
                _range.StartAfterLastBreak();
                return _range;
            }
        }
        public float SpaceBefore { get; set; }
        public float SpaceAfter { get; set; }
        public WdParagraphAlignment Alignment { get; set; }
        public WdLineSpacing LineSpacingRule { get; set; }
        public Shading Shading { get; } = new Shading();
    }

    public class Paragraphs
    {
        private readonly Document _document;

        internal Paragraphs(Document document)
        {
            _document = document;
        }

        /// <summary>
        /// A new empty paragraph at the end of the document.
        /// </summary>
        public Paragraph Add()
        {
            var text = _document.Text;
            if (text.Length > 0 && text[text.Length - 1] != '\r')
            {
                text.Append('\r');
            }

            return new Paragraph(_document.Range(text.Length, text.Length));
        }

        public Paragraph Last
        {
            get
            {
                var text = _document.Text.ToString();
                return new Paragraph(_document.Range(text.TrimEnd('\r').LastIndexOf('\r') + 1, text.Length));
            }
        }
    }

    public class Footnote
    {
        internal readonly StringBuilder Story = new StringBuilder();
        private readonly Document _document;

        internal Footnote(Document document, string text)
        {
            _document = document;
            Story.Append(text);
        }

        public Range Range => new Range(_document, Story, 0, Story.Length);
    }

    public class Footnotes
    {
        private readonly Document _document;

        internal Footnotes(Document document)
        {
            _document = document;
        }

        /// <summary>
        /// The footnote's reference goes at the end of the range.
        /// </summary>
        public Footnote Add(Range Range, ref object Reference, object Text)
        {
            // Reference is ignored and references are always numbered, unlike Word, where it gives
            // a custom mark.
            var footnote = new Footnote(_document, Text as string);
            Range.Add(footnote);
            return footnote;
        }
    }

    public class TableOfContents
    {
        public void UpdatePageNumbers() { }
    }

    public class TablesOfContents
    {
        private readonly List<TableOfContents> _tables = new List<TableOfContents>();

        public TableOfContents this[int Index] => _tables[Index - 1];

        public TableOfContents Add(Range Range, object UseHeadingStyles, object UpperHeadingLevel, object LowerHeadingLevel)
        {
            var table = new TableOfContents();
            _tables.Add(table);
            return table;
        }
    }

    public class Table
    {
        private readonly Document _document;

        internal Table(Document document, int rows, int columns)
        {
            _document = document;
            Cells = new Cell[rows, columns];
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    Cells[row, column] = new Cell(document);
                }
            }
        }

        internal Cell[,] Cells { get; }

        public float Spacing { get; set; }
        /// <summary>
        /// Gives an empty range over a fresh, unattached builder, so text written through it is
        /// lost. In Word, the range covers the table.
        /// </summary>
        public Range Range => new Range(_document, new StringBuilder(), 0, 0);
        public Shading Shading { get; } = new Shading();
        public Columns Columns { get; } = new Columns();
        public Rows Rows { get; } = new Rows();
        public bool ApplyStyleHeadingRows { get; set; }
        public WdPreferredWidthType PreferredWidthType { get; set; }
        public float PreferredWidth { get; set; }

        public Cell Cell(int Row, int Column) => Cells[Row - 1, Column - 1];
    }

    public class Tables
    {
        private readonly Document _document;

        internal Tables(Document document)
        {
            _document = document;
        }

        public Table Add(Range Range, int NumRows, int NumColumns)
        {
            // The placeholder goes after the range's text, which is kept. In Word, a table
            // replaces a range that is not collapsed.
            var table = new Table(_document, NumRows, NumColumns);
            Range.Add(table);
            return table;
        }
    }

    public class Column
    {
        public void SetWidth(float ColumnWidth, WdRulerStyle RulerStyle) { }
    }

    public class Columns
    {
        public Column this[int Index] => new Column();
    }

    public class Row
    {
        public int HeadingFormat { get; set; }

        public void SetHeight(float RowHeight, WdRowHeightRule HeightRule) { }
    }

    public class Rows
    {
        public Row First => new Row();
        public Row this[int Index] => new Row();
    }

    public class Cell
    {
        internal readonly StringBuilder Story = new StringBuilder();
        private readonly Document _document;

        internal Cell(Document document)
        {
            _document = document;
        }

        public Range Range => new Range(_document, Story, 0, Story.Length);
        public WdCellVerticalAlignment VerticalAlignment { get; set; }
        public Borders Borders { get; } = new Borders();
        public Shading Shading { get; } = new Shading();

        /// <summary>
        /// The cells keep their own text; merging changes only the look.
        /// </summary>
        public void Merge(Cell MergeTo) { }
    }

    public class Border
    {
        public WdLineStyle LineStyle { get; set; }
        public WdColor Color { get; set; }
    }

    public class Borders
    {
        public Border this[WdBorderType Index] => new Border();
    }

    public class ColorFormat
    {
        public int RGB { get; set; }
    }

    public class FillFormat
    {
        public ColorFormat ForeColor { get; } = new ColorFormat();
        public ColorFormat BackColor { get; } = new ColorFormat();
    }

    public class LineFormat
    {
        public MsoTriState Visible { get; set; }
    }

    public class WrapFormat
    {
        public WdWrapType Type { get; set; }
    }

    public class TextFrame
    {
        private readonly Shape _shape;

        internal TextFrame(Shape shape)
        {
            _shape = shape;
        }

        public Range TextRange => new Range(_shape.Document, _shape.Story, 0, _shape.Story.Length);
        public MsoVerticalAnchor VerticalAnchor { get; set; }
    }

    public class Shape
    {
        internal readonly StringBuilder Story = new StringBuilder();

        internal Shape(Document document)
        {
            Document = document;
            TextFrame = new TextFrame(this);
        }

        internal Document Document { get; }

        public TextFrame TextFrame { get; }
        public WrapFormat WrapFormat { get; } = new WrapFormat();
        public LineFormat Line { get; } = new LineFormat();
        public FillFormat Fill { get; } = new FillFormat();
        public float Width { get; set; }
        public float Height { get; set; }
        public MsoTriState LockAspectRatio { get; set; }
        public string Title { get; set; }
        public string AlternativeText { get; set; }

        public void ScaleHeight(float Factor, MsoTriState RelativeToOriginalSize, MsoScaleFrom Scale)
        {
            // RelativeToOriginalSize and Scale are ignored, so this always scales the current
            // height, unlike Word with msoTrue, which scales from the original size.
            Height *= Factor;
        }
    }

    public class Shapes
    {
        private readonly Document _document;

        internal Shapes(Document document)
        {
            _document = document;
        }

        /// <summary>
        /// Orientation, Left and Top are ignored. The text box is written inline at the anchor's
        /// end, whereas in Word it floats outside the text.
        /// </summary>
        public Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height, Range Anchor)
        {
            var shape = new Shape(_document) { Width = Width, Height = Height };
            Anchor.Add(shape);
            return shape;
        }
    }

    /// <summary>
    /// A picture in the text; it is written out as its title, or its file name when it has none.
    /// </summary>
    public class InlineShape
    {
        private readonly Document _document;

        internal InlineShape(Document document, string fileName)
        {
            _document = document;
            FileName = fileName;
        }

        internal string FileName { get; }

        public float Width { get; set; }
        public float Height { get; set; }
        public FillFormat Fill { get; } = new FillFormat();
        public string Title { get; set; }
        public string AlternativeText { get; set; }

        /// <summary>
        /// The picture stays where it is in the text; the shape carries its size.
        /// </summary>
        public Shape ConvertToShape() => new Shape(_document) { Width = Width, Height = Height };
    }

    public class InlineShapes
    {
        private readonly Range _range;

        internal InlineShapes(Range range)
        {
            _range = range;
        }

        public InlineShape AddPicture(string FileName)
        {
            var picture = new InlineShape(_range.Document, FileName);
            _range.Add(picture);
            return picture;
        }

        /// <summary>
        /// LinkToFile, SaveWithDocument and Range are ignored, so the picture goes at the end of
        /// this collection's range. The file is never checked, whereas Word raises an error for a
        /// missing file.
        /// </summary>
        public InlineShape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range)
        {
            return AddPicture(FileName);
        }
    }

    public enum WdColor
    {
        wdColorBlack = 0,
        wdColorYellow = 65535,
        wdColorGray20 = 13421772,
        wdColorWhite = 16777215
    }

    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = 0,
        wdAlignParagraphCenter = 1,
        wdAlignParagraphRight = 2,
        wdAlignParagraphJustify = 3
    }

    public enum WdCellVerticalAlignment
    {
        wdCellAlignVerticalTop = 0,
        wdCellAlignVerticalCenter = 1,
        wdCellAlignVerticalBottom = 3
    }

    public enum WdBorderType
    {
        wdBorderTop = -1,
        wdBorderBottom = -3
    }

    public enum WdLineStyle
    {
        wdLineStyleSingle = 1
    }

    public enum WdUnderline
    {
        wdUnderlineNone = 0,
        wdUnderlineSingle = 1
    }

    public enum WdBreakType
    {
        wdSectionBreakNextPage = 2
    }

    public enum WdRulerStyle
    {
        wdAdjustNone = 0
    }

    public enum WdRowHeightRule
    {
        wdRowHeightAtLeast = 1
    }

    public enum WdPreferredWidthType
    {
        wdPreferredWidthPoints = 3
    }

    public enum WdSaveFormat
    {
        wdFormatXMLDocument = 12
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges = 0
    }

    public enum WdWrapType
    {
        wdWrapInline = 7
    }

    public enum WdUnits
    {
        wdCharacter = 1
    }

    public enum WdCollapseDirection
    {
        wdCollapseEnd = 0,
        wdCollapseStart = 1
    }

    public enum WdBuiltinStyle
    {
        wdStyleHeading1 = -2,
        wdStyleHeading2 = -3,
        wdStyleHeading3 = -4
    }

    public enum WdLineSpacing
    {
        wdLineSpaceSingle = 0
    }
}
