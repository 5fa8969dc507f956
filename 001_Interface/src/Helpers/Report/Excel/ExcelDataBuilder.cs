/*
 * Opens an Excel template in a hidden Excel instance, lets callers write 2-D blocks, single rows,
 * single cells, column-letter headings and cell notes into named worksheets, then saves a copy and
 * shuts Excel down. The constructor opens the workbook into the shared Application and Workbook
 * fields, and every write method looks up its worksheet by name from that workbook. Each write
 * method releases the COM objects it fetched before returning. SaveExcelData must be the last call
 * because it also closes Excel, and the finalizer runs the same cleanup again as a fallback.
 */
using Microsoft.Office.Interop.Excel;
using System;
using Excel = Microsoft.Office.Interop.Excel;

namespace Interface.Helpers.Report.Excel
{
    class ExcelDataBuilder
    {
        /// <summary>
        /// The hidden Excel instance this builder starts and owns; CloseApplication quits it and
        /// releases it.
        /// </summary>
        protected Microsoft.Office.Interop.Excel.Application Application;
        /// <summary>
        /// The template workbook opened in Application; every write method reads its worksheets
        /// from here.
        /// </summary>
        protected Microsoft.Office.Interop.Excel.Workbook Workbook;

        public ExcelDataBuilder(string templateFilePath)
        {
            Application = new Microsoft.Office.Interop.Excel.Application();
            Application.Visible = false;
            // The Workbooks collection is held in a variable so its COM reference can be released
            // once the template is open.
            Microsoft.Office.Interop.Excel.Workbooks workbooks = Application.Workbooks;

            // UpdateLinks 0 opens the template without updating external links, so no prompt can
            // appear in the hidden instance.
            Workbook = workbooks.Open(
                templateFilePath,
                UpdateLinks: 0);

			Marshal.ReleaseComObject(workbooks);
        }


        // Destructor; cleans up the Excel instance
        ~ExcelDataBuilder()
        {
            // Runs the same cleanup if the caller never reached SaveExcelData; because exceptions
            // are swallowed there, a repeated call does not throw out of the finalizer.
            CloseApplication();
        }

        // Closes Excel and frees up the memory used by it
        public void CloseApplication()
        {
            // Close workbook 
            try
            {
                if (Workbook != null)
                {
                    // The workbook and the application each have their own try, so a failure
                    // closing the workbook still lets Excel quit.
                    Workbook.Close(Type.Missing, Type.Missing, Type.Missing);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(Workbook);
                }
            }
            catch (Exception)
            {
                // Not required. Fall through
            }
            // Close application
            try
            {
                if (Application != null)
                {
                    Application.Quit();
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(Application);
                }
            }
            catch (Exception)
            {
                // Not required. Fall through
            }

            // Attempt garbage collection for microsoft excel handles
            GC.Collect();
            // Collecting twice with a finalizer wait in between also frees runtime wrappers that
            // only became unreachable after the first round of finalizers, so no COM reference
            // stays behind to keep the Excel process alive.
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }


        //////////////////////////////////
        // Writing data to excel file   //
        //////////////////////////////////

        // Starting from the given cell, writes the passed array
        public void Write2DArray(int numberOfRows, int numberOfColumns, Object[,] arrayToWrite, string sheetName, int startRow, int startColumn)
        {
            // Get the relevant worksheet
            Microsoft.Office.Interop.Excel.Worksheet worksheet = (Microsoft.Office.Interop.Excel.Worksheet)Workbook.Worksheets[sheetName];

            // Set the range from the bottom left hand corner:
            Microsoft.Office.Interop.Excel.Range bottomLeftHandCorner = worksheet.Cells[startRow, startColumn];
            // The far corner is offset from the start cell by the size minus one; for example 4
            // rows and 5 columns starting at row 2, column 3 end at row 5, column 7.
            Microsoft.Office.Interop.Excel.Range topRightHandCorner = worksheet.Cells[(numberOfRows + startRow - 1), (numberOfColumns + startColumn - 1)];
            // Writing the whole array through one Range in a single Value2 assignment takes one
            // call instead of one per cell.
            Microsoft.Office.Interop.Excel.Range dataCells = worksheet.Range[bottomLeftHandCorner, topRightHandCorner];

            // Write the data. This is very slow but fast enough when the size of the data is small
            dataCells.Value2 = arrayToWrite;

						// Every Range and the worksheet fetched here are released, because each
						// held COM reference would keep Excel from exiting after Quit.
						Marshal.ReleaseComObject(bottomLeftHandCorner);
						Marshal.ReleaseComObject(topRightHandCorner);
						Marshal.ReleaseComObject(dataCells);
						Marshal.ReleaseComObject(worksheet);
				}

        public void Write1DVectorRow(int numberOfColumns, Object[] vectorToWrite, string sheetName, int startRow, int startColumn)
        {
            // Get the relevant worksheet
            Microsoft.Office.Interop.Excel.Worksheet worksheet = (Microsoft.Office.Interop.Excel.Worksheet)Workbook.Worksheets[sheetName];

            // Set the range from the bottom left hand corner:
            Microsoft.Office.Interop.Excel.Range bottomLeftHandCorner = worksheet.Cells[startRow, startColumn];
            // Only the column changes; a single-row range takes the one-dimensional array across
            // its columns.
            Microsoft.Office.Interop.Excel.Range bottomRightHandCorner = worksheet.Cells[startRow, (numberOfColumns + startColumn - 1)];
            Microsoft.Office.Interop.Excel.Range dataCells = worksheet.Range[bottomLeftHandCorner, bottomRightHandCorner];

            // Write the data. This is very slow but fast enough when the size of the data is small
            dataCells.Value2 = vectorToWrite;

						Marshal.ReleaseComObject(bottomLeftHandCorner);
						Marshal.ReleaseComObject(bottomRightHandCorner);
						Marshal.ReleaseComObject(dataCells);
						Marshal.ReleaseComObject(worksheet);
				}

		/// <summary>
		/// Adds one cell note per column along a single row, starting at startColumn, taking the
		/// texts in order from commentsToWrite.
		/// </summary>
		public void Write1DVectorRowComments(int numberOfColumns, Object[] commentsToWrite, string sheetName, int startRow, int startColumn)
		{
			// Get the relevant worksheet
			Microsoft.Office.Interop.Excel.Worksheet worksheet = Workbook.Worksheets[sheetName];

			// Get a cell range to add the comment at
			Microsoft.Office.Interop.Excel.Range commentRange = worksheet.Cells[startRow, (numberOfColumns + startColumn - 1)];

			// Add all comments individually because it doesn't need to be done quickly
			for (int columnNumber = 1; columnNumber <= numberOfColumns; columnNumber++)
			{
				// The loop counts columns from 1, so the cell is columnNumber + startColumn - 1
				// and the array index is columnNumber - 1.
				Marshal.ReleaseComObject(commentRange);
				commentRange = worksheet.Cells[startRow, (columnNumber + startColumn - 1)];
				Microsoft.Office.Interop.Excel.Comment comment = commentRange.AddComment(commentsToWrite[columnNumber - 1]);
				Microsoft.Office.Interop.Excel.Shape shape = comment.Shape;
				Microsoft.Office.Interop.Excel.TextFrame textFrame = shape.TextFrame;
				Microsoft.Office.Interop.Excel.Characters characters = textFrame.Characters();
				Microsoft.Office.Interop.Excel.Font font = characters.Font;

				font.Bold = false;
				textFrame.AutoSize = true;
				// AutoSize first fits the note to its text; scaling the height by width / 200
				// keeps roughly the same area once the width is fixed at 200. For example, 400
				// wide by 15 high becomes 30 high.
				shape.Height = shape.Height * shape.Width / 200;
				// One extra line of font height is added as padding, so with an 11-point font the
				// 30 becomes 41.
				shape.Height += font.Size;
				shape.Width = 200;

				Marshal.ReleaseComObject(font);
				Marshal.ReleaseComObject(characters);
				Marshal.ReleaseComObject(textFrame);
				Marshal.ReleaseComObject(shape);
				Marshal.ReleaseComObject(comment);
			}
						
			Marshal.ReleaseComObject(commentRange);
			Marshal.ReleaseComObject(worksheet);
		}

        /// <summary>
        /// Value2 writes the raw value without the Currency and Date conversions that Value
        /// applies.
        /// </summary>
        public void WriteCell(object dataToWrite, string sheetName, int startRow, int startColumn)
        { 
            // Get the relevant worksheet
            Microsoft.Office.Interop.Excel.Worksheet worksheet = (Microsoft.Office.Interop.Excel.Worksheet)Workbook.Worksheets[sheetName];

            // Get the cell range
            Microsoft.Office.Interop.Excel.Range dataCell = worksheet.Cells[startRow, startColumn];

            // Write the data. This is very slow but fast enough when the size of the data is small
            dataCell.Value2 = dataToWrite;
            
						Marshal.ReleaseComObject(dataCell);
						Marshal.ReleaseComObject(worksheet);
					}

        /// <summary>
        /// Writes spreadsheet-style column names (A, B, ..., Z, AA, AB, ...) across one row, one
        /// name per column counted from zero.
        /// </summary>
        public void WriteColumnLetters(int numberOfColumns, string sheetName, int startRow, int startColumn)
        {
            // Determine letters from numerals
            object[] columnLetters = new object[numberOfColumns];
            // 0 means no leading letter yet; 1 stands for A, 2 for B, and so on.
            int currentFirstLetterCharacter = 0;
            for (int columnCounter = 0; columnCounter < numberOfColumns; columnCounter++)
            {
                // Use a modulus from 0-25 then add that many from the character for A (65)
                int currentSecondLetterCharacter = columnCounter;
                // Repeated subtraction leaves columnCounter modulo 26, which is the last letter's
                // offset from A.
                while (currentSecondLetterCharacter >= 26)
                {
                    currentSecondLetterCharacter -= 26;
                }
                // Increment first character if column counter is a multiple of 26
				if(columnCounter % 26 == 0 && columnCounter != 0)
				{
					// Every 26th column starts a new leading letter: counter 26 gives first 1 and
					// second 0, which is AA.
					currentFirstLetterCharacter++;
				}

				if (currentFirstLetterCharacter == 0)
                {
                    columnLetters[columnCounter] = ((char)(currentSecondLetterCharacter + 65)).ToString();
                }
                else
                {
                    // The leading letter adds 64 rather than 65 because its counter starts at 1;
                    // counter 27 gives 'A' + 'B' = AB.
                    columnLetters[columnCounter] = ((char)(currentFirstLetterCharacter + 64)).ToString() + ((char)(currentSecondLetterCharacter + 65)).ToString();
                }
                
            }
            
            // Get the relevant worksheet
            Microsoft.Office.Interop.Excel.Worksheet worksheet = (Microsoft.Office.Interop.Excel.Worksheet)Workbook.Worksheets[sheetName];

            // Set the range from the bottom left hand corner:
            Microsoft.Office.Interop.Excel.Range bottomLeftHandCorner = worksheet.Cells[startRow, startColumn];
            Microsoft.Office.Interop.Excel.Range bottomRightHandCorner = worksheet.Cells[startRow, (numberOfColumns + startColumn - 1)];
            Microsoft.Office.Interop.Excel.Range dataCells = worksheet.Range[bottomLeftHandCorner, bottomRightHandCorner];

            // Write the data. This is very slow but fast enough when the size of the data is small
            dataCells.Value2 = columnLetters;

						Marshal.ReleaseComObject(bottomLeftHandCorner);
						Marshal.ReleaseComObject(bottomRightHandCorner);
						Marshal.ReleaseComObject(dataCells);
						Marshal.ReleaseComObject(worksheet);
				}
      
      
        // Saves a copy of the excel data
        public void SaveExcelData(string newFilePath)
        {
            // xlNoChange keeps the workbook's access mode; the template file itself is left
            // unchanged because the data goes to newFilePath.
            Workbook.SaveAs(newFilePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            // Saving ends the builder's life: Excel is closed here, so any later write needs a new
            // builder.
            CloseApplication();
        }

        /// <summary>
        /// Makes row 1 of the given sheet a header row: bold text, light gray fill, centred both
        /// horizontally and vertically.
        /// </summary>
        private void FormatFirstRow(Microsoft.Office.Interop.Excel.Worksheet worksheet)
        { 
            worksheet.Rows[1].Font.Bold = true;
            worksheet.Rows[1].Interior.Color = Microsoft.Office.Interop.Excel.XlRgbColor.rgbLightGray;
            worksheet.Rows[1].Cells.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            worksheet.Rows[1].Cells.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
        }
    }
}
