// Stand-in for the Microsoft Excel interop assembly (Excel is a host program; no package registry
// serves it): only the members the raw-data export calls. It does not rebuild Excel. Workbooks.Open
// takes a template that must exist; a workbook keeps the cell values and notes written into each
// sheet, and SaveAs writes them as text: per sheet a line with its name, then its rows with tabs
// between the cells, then its notes. Formatting is taken and dropped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public bool Visible { get; set; }
        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit() { }
    }

    public class Workbooks
    {
        public Workbook Open(string Filename, object UpdateLinks = null)
        {
            if (!File.Exists(Filename))
            {
                throw new FileNotFoundException("The workbook was not found.", Filename);
            }

            return new Workbook();
        }
    }

    public class Workbook
    {
        public Sheets Worksheets { get; } = new Sheets();

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            var output = new StringBuilder();
            foreach (var worksheet in Worksheets.All)
            {
                output.AppendLine(worksheet.Name);
                int rows = worksheet.Values.Keys.Select(cell => cell.Item1).DefaultIfEmpty().Max();
                int columns = worksheet.Values.Keys.Select(cell => cell.Item2).DefaultIfEmpty().Max();
                for (int row = 1; row <= rows; row++)
                {
                    output.AppendLine(string.Join("\t", Enumerable.Range(1, columns).Select(column =>
                        worksheet.Values.TryGetValue(Tuple.Create(row, column), out var value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : string.Empty)));
                }

                foreach (var note in worksheet.Comments)
                {
                    output.AppendLine($"Note R{note.Key.Item1}C{note.Key.Item2}: {note.Value.Text}");
                }

                output.AppendLine();
            }

            File.WriteAllText((string)Filename, output.ToString());
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook) { }
    }

    /// <summary>
    /// The worksheets of a workbook, in the order they were first asked for by name.
    /// </summary>
    public class Sheets
    {
        internal readonly List<Worksheet> All = new List<Worksheet>();

        public Worksheet this[string Index]
        {
            get
            {
                var worksheet = All.FirstOrDefault(sheet => sheet.Name == Index);
                if (worksheet == null)
                {
                    worksheet = new Worksheet(Index);
                    All.Add(worksheet);
                }

                return worksheet;
            }
        }
    }

    public class Worksheet
    {
        internal readonly Dictionary<Tuple<int, int>, object> Values = new Dictionary<Tuple<int, int>, object>();
        internal readonly Dictionary<Tuple<int, int>, Comment> Comments = new Dictionary<Tuple<int, int>, Comment>();

        internal Worksheet(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// The whole sheet: Cells[row, column] is one cell and Range[first, last] the block between
        /// two cells.
        /// </summary>
        public Range Cells => new Range(this, 1, 1, 1048576, 16384);
        public Range Range => Cells;
        public Range Rows => Cells;
    }

    /// <summary>
    /// A block of cells from (row1, column1) to (row2, column2), counted from 1.
    /// </summary>
    public class Range
    {
        private readonly Worksheet _worksheet;
        private readonly int _row1, _column1, _row2, _column2;

        internal Range(Worksheet worksheet, int row1, int column1, int row2, int column2)
        {
            _worksheet = worksheet;
            _row1 = row1;
            _column1 = column1;
            _row2 = row2;
            _column2 = column2;
        }

        public Range this[int RowIndex, int ColumnIndex] => new Range(_worksheet, _row1 + RowIndex - 1, _column1 + ColumnIndex - 1, _row1 + RowIndex - 1, _column1 + ColumnIndex - 1);

        public Range this[Range Cell1, Range Cell2] => new Range(_worksheet, Math.Min(Cell1._row1, Cell2._row1), Math.Min(Cell1._column1, Cell2._column1), Math.Max(Cell1._row2, Cell2._row2), Math.Max(Cell1._column2, Cell2._column2));

        /// <summary>
        /// The row at RowIndex, as in Rows[1].
        /// </summary>
        public Range this[int RowIndex] => new Range(_worksheet, _row1 + RowIndex - 1, _column1, _row1 + RowIndex - 1, _column2);

        /// <summary>
        /// A 2-D array fills the block from its first cell, a 1-D array fills its first row, any
        /// other value goes into every cell.
        /// </summary>
        public object Value2
        {
            get
            {
                _worksheet.Values.TryGetValue(Tuple.Create(_row1, _column1), out var value);
                return value;
            }
            set
            {
                if (value is object[,] block)
                {
                    for (int i = block.GetLowerBound(0); i <= block.GetUpperBound(0); i++)
                    {
                        for (int j = block.GetLowerBound(1); j <= block.GetUpperBound(1); j++)
                        {
                            _worksheet.Values[Tuple.Create(_row1 + i - block.GetLowerBound(0), _column1 + j - block.GetLowerBound(1))] = block[i, j];
                        }
                    }
                }
                else if (value is object[] row)
                {
                    for (int j = 0; j < row.Length; j++)
                    {
                        _worksheet.Values[Tuple.Create(_row1, _column1 + j)] = row[j];
                    }
                }
                else
                {
                    for (int i = _row1; i <= _row2; i++)
                    {
                        for (int j = _column1; j <= _column2; j++)
                        {
                            _worksheet.Values[Tuple.Create(i, j)] = value;
                        }
                    }
                }
            }
        }

        public Comment Comment
        {
            get
            {
                _worksheet.Comments.TryGetValue(Tuple.Create(_row1, _column1), out var comment);
                return comment;
            }
        }

        public Range Cells => this;
        public Font Font { get; } = new Font();
        public Interior Interior { get; } = new Interior();
        public object HorizontalAlignment { get; set; }
        public object VerticalAlignment { get; set; }

        public Comment AddComment(object Text)
        {
            var comment = new Comment(Convert.ToString(Text, CultureInfo.InvariantCulture));
            _worksheet.Comments[Tuple.Create(_row1, _column1)] = comment;
            return comment;
        }
    }

    public class Comment
    {
        internal Comment(string text)
        {
            Text = text;
        }

        internal string Text { get; }

        public Shape Shape { get; } = new Shape();
    }

    public class Shape
    {
        public TextFrame TextFrame { get; } = new TextFrame();
        public float Width { get; set; } = 96;
        public float Height { get; set; } = 55.5f;
    }

    public class TextFrame
    {
        private readonly Characters _characters = new Characters();

        public bool AutoSize { get; set; }

        public Characters Characters() => _characters;
    }

    public class Characters
    {
        public Font Font { get; } = new Font();
    }

    public class Font
    {
        public object Bold { get; set; }
        public float Size { get; set; } = 11;
    }

    public class Interior
    {
        public object Color { get; set; }
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public enum XlRgbColor
    {
        rgbLightGray = 13882323
    }

    public enum XlHAlign
    {
        xlHAlignCenter = -4108
    }

    public enum XlVAlign
    {
        xlVAlignCenter = -4108
    }
}
