/*
 * Saves WPF elements as PNG files and sets row heights in flow-document tables. ToPng removes an
 * element's layout transform for the duration of the render, lays the element out at its own Width
 * and Height, encodes it at 96 DPI and puts the transform back. AdjustDisplayedXaml makes two
 * passes over each table: it first measures every row, then sets each cell's hosted Grid to the
 * total height of the rows that cell spans.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Documents;
using System.Windows.Controls;


namespace Interface.Helpers
{
  public static class FrameworkElementToImage
  {
    public static void ToPng(Uri path, FrameworkElement frameworkElement)
    {

            // Clearing the transform makes the bitmap show the element unscaled and unrotated.
            Transform originalTransform = frameworkElement.LayoutTransform;
            frameworkElement.LayoutTransform = null;

            // Width and Height must be set explicitly. The pixel size is these values truncated,
            // so 300.7 by 200 gives a 300 by 200 bitmap.
            var size = new Size(frameworkElement.Width, frameworkElement.Height);
            frameworkElement.Measure(size);
            frameworkElement.Arrange(new Rect(size));

            var renderBitmap = new RenderTargetBitmap(
                (int)size.Width, (int)size.Height, 96d, 96d, PixelFormats.Pbgra32);
            renderBitmap.Render(frameworkElement);

            // FileMode.Create overwrites any file already at the Uri's local path.
            using (var outStream = new FileStream(path.LocalPath, FileMode.Create))
      {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
                encoder.Save(outStream);

      }

            frameworkElement.LayoutTransform = originalTransform;

    }

  }

  class XamlFixer
  {
    public static void AdjustDisplayedXaml(FlowDocument flowDocument)
    {

      foreach (Block block in flowDocument.Blocks)
      {
        if (block.GetType() == typeof(Table))
        {
          Table table = block as Table;
          int rowIndex = 0;
          // Keys are 1-based row numbers counted across all row groups in order. Each value is the
          // tallest first-character rectangle among that row's cells.
          System.Collections.Generic.Dictionary<int, double> RowIndexToHeightDict = new System.Collections.Generic.Dictionary<int, double>();
          for (var i = 0; i < table.RowGroups.Count; i++)
          {
            var rowGroup = table.RowGroups[i];
            foreach (TableRow row in rowGroup.Rows)
            {
              rowIndex++;
              double maxRowHeight = 0;
              foreach (var cell in row.Cells)
              {
                var originalHeight = cell.ElementStart.GetCharacterRect(LogicalDirection.Forward).Height;
                maxRowHeight = Math.Max(maxRowHeight, originalHeight);
              }
              RowIndexToHeightDict.Add(rowIndex, maxRowHeight);
            }
          }
          rowIndex = 0;
          for (var i = 0; i < table.RowGroups.Count; i++)
          {
            var rowGroup = table.RowGroups[i];
            foreach (TableRow row in rowGroup.Rows)
            {
              rowIndex++;
              foreach (TableCell cell in row.Cells)
              {
                // Subtracting two tail sums gives the total height of the spanned rows, and 4 is
                // added for each extra row. For heights 20, 30 and 25, a row-1 cell spanning 2
                // rows gets 75 - 25 + 4 = 54.
                double adjustedHeight = RowIndexToHeightDict.Skip(rowIndex - 1).Sum(v => v.Value) 
                - RowIndexToHeightDict.Skip(rowIndex - 1 + cell.RowSpan).Sum(v => v.Value) + (cell.RowSpan - 1) * 2 * 2;
                if (rowIndex == 1 && table.Columns.Count() != 1 )
                {
                  // A "NoFormatting" Tag makes the floor 0; otherwise the first row gets at least
                  // 58.31.
                  adjustedHeight = Math.Max(adjustedHeight, (table.Tag?.ToString() == "NoFormatting") ? 0 : 58.31);
                }
                // Each block in a cell must be a BlockUIContainer hosting a Grid. Only the Grid's
                // height is changed.
                foreach (BlockUIContainer containerBlock in cell.Blocks.ToArray())
                {
                  Grid grid = containerBlock.Child as Grid;
                  Border border = grid.Children[0] as Border;
                  TextBlock textBlock = border.Child as TextBlock;
                  grid.Height = adjustedHeight;
                }

              }
            }
          }

        }

      }
    }
  }
}
