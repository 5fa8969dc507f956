/*
 * Turns one finished model run into a spreadsheet by filling a workbook template through an
 * ExcelDataBuilder. GenerateExcelData is the single entry point. It picks the one- or two-bathroom
 * template and sizes a header row, a definition row and a value grid for each worksheet. It has
 * one Get… method fill them, writes them to the ConcentrationArrays, InhalationIntake,
 * ApplianceInfo and Scenario sheets, and repeats each header set on the ReadMe sheet. The Get…
 * methods only read Data.Parameters and its Calculations and write into the arrays handed to them;
 * Data, Units and FilePath must be set before the call.
 */
using Business.Calculators;
using BusinessObjects;
using Core;
using Core.Utilities;
using System;
using System.IO;
using System.Linq;

namespace Interface.Helpers.Report.Excel
{
  /// <summary>
  /// Callers set Data, Units and FilePath and then call GenerateExcelData. The Get… methods can
  /// also be called on their own, but only with arrays sized as GenerateExcelData sizes them,
  /// because they write to fixed positions chosen from the bathroom count, the group list and the
  /// person count.
  /// </summary>
  class ResExcelDataGenerator
  {
    /// <summary>
    /// Data builder of the document generator.
    /// </summary>
    public ExcelDataBuilder Builder;

    /// <summary>
    /// Instance of the ResReportData class containing all the model result data.
    /// </summary>
    public ResReportData Data;

    /// <summary>
    /// Output unit for the concentration sheet only. Units.ppb converts every concentration column
    /// through the contaminant's molecular weight and labels the headers "ppb"; any other value
    /// keeps the model's µg/m³ values. The intake, appliance and scenario sheets do not read it.
    /// </summary>
    public Units Units;

    /// <summary>
    /// Gets the name of the file, within the temporary directory, where the data will be saved
    /// </summary>
    public string FilePath;

    /// <summary>
    /// Gets the file name of the data output template.
    /// </summary>
    protected string TemplateFileName;

    /// <summary>
    /// Gets the full path to the data output template file located within the database directory.
    /// </summary>
    protected string TemplateFilePath;

	/// <summary>
	/// Function used to initiate each type of data generation.
	/// </summary>
    public void GenerateExcelData()
    {
			// Initialize template
			TemplateFileName = Data.Parameters.NumberOfBathrooms == 1 ? "DataOutputTemplate_OneBathroom.xlsx" : "DataOutputTemplate_TwoBathrooms.xlsx";
			// Any bathroom count other than 1 selects the two-bathroom template, so a file with
			// the chosen name must exist in the database directory before the builder opens it.
			TemplateFilePath = Path.Combine(Files.GetDatabaseDirectory(), TemplateFileName);
			// Builder is reassigned on every call, so an earlier export's builder plays no part in
			// this run.
			Builder = new ExcelDataBuilder(TemplateFilePath);

			// Initialize the concentration array
			int _Erows = 1441;
			// One row per minute from 0 to 1440 inclusive gives 1441 rows, and the extra row at
			// minute 1440 closes the day. Columns map to letters A–R with one bathroom and A–X
			// with two, and the column letters quoted in the definition texts depend on that
			// mapping.
			int _ECols = Data.Parameters.NumberOfBathrooms == 1 ? 18 : 24; // Total of header + 17 concentrations (one bathroom) or + 23 concentrations (two bathrooms)
			// The grid, headers and definitions are allocated here and filled in place by
			// GetConcentrationArrayData, which writes into them without reassigning them. Their
			// sizes must stay in step with the fixed indices that method uses.
			object[,] _ConArray = new object[_Erows, _ECols];
			object[] _Header = new object[_ECols];
			object[] _HeaderDef = new object[_ECols];

            // Generate the arrays
            GetConcentrationArrayData(Data, Units, ref _ConArray, ref _Header, ref _HeaderDef, _Erows, _ECols);
			
			// Write the headers at 1, 1
			int _Erow = 1;
			int _Ecol = 1;
			// Headers go into row 1 and their definitions are attached as comments on the same
			// cells, so both calls use the same start cell; the grid then begins at row 2
			// underneath.
			Builder.Write1DVectorRow(_ECols, _Header, "ConcentrationArrays", _Erow, _Ecol);
			Builder.Write1DVectorRowComments(_ECols, _HeaderDef, "ConcentrationArrays", _Erow, _Ecol);
			
			// Write the concentration array at 2, 1
			_Erow = 2;
			_Ecol = 1;
			Builder.Write2DArray(_Erows, _ECols, _ConArray, "ConcentrationArrays", _Erow, _Ecol);

			// Write additional information and definitions
			_Erow = 1;
			_Ecol = 1;
			Builder.WriteCell(dataToWrite: "Concentration Array Worksheet", sheetName: "ReadMe", startRow: _Erow, startColumn: _Ecol);
			// The ReadMe block for this sheet fills rows 1–4 with a title, column letters, headers
			// and definitions. The later blocks start at rows 7, 13 and 19, so two blank rows
			// separate each block and none overlap.
			Builder.WriteColumnLetters(_ECols, "ReadMe", _Erow + 1, _Ecol);
			Builder.Write1DVectorRow(_ECols, _Header, "ReadMe", _Erow + 2, _Ecol);
			Builder.Write1DVectorRow(_ECols, _HeaderDef, "ReadMe", _Erow + 3, _Ecol);

			// Initialize the inhalation dose array
			_Erows = 1441; // max rows + 1 (for header row)
			// Three leading columns (time, minute, location) plus one block per exposure group
			// that has an inhalation dose. A block has four columns with one bathroom (main house,
			// bathroom #1, shower #1, total) or six with two. For example, three dosed groups in a
			// one-bathroom house give 3 + 3 × 4 = 15 columns. Groups whose AvgInhalationDose is
			// null get no block, and GetInhalationIntakeData skips them the same way.
			_ECols = 3 + (Data.ResultTablePreliminary.Where(x => x.AvgInhalationDose != null).Count() * (Data.Parameters.NumberOfBathrooms == 1 ? 4 : 6)); // total number of intake columns
			// Keeps the 1441-row height of the concentration sheet so intake rows line up minute
			// for minute with it.
			object[,] intakeArray = new object[_Erows, _ECols];
			object[] intakeHeaders = new object[_ECols];
			object[] intakeHeaderDef = new object[_ECols];

			// Generate the array
			GetInhalationIntakeData(Data, ref intakeArray, ref intakeHeaders, ref intakeHeaderDef, _Erows, _ECols);

			// Write the headers at 1, 1
			_Erow = 1;
			_Ecol = 1;
			Builder.Write1DVectorRow(_ECols, intakeHeaders, sheetName: "InhalationIntake", startRow: _Erow, startColumn: _Ecol);
			Builder.Write1DVectorRowComments(_ECols, intakeHeaderDef, sheetName: "InhalationIntake", startRow: _Erow, startColumn: _Ecol);

			// Write the intake array at 2, 1
			_Erow = 2;
			_Ecol = 1;
			Builder.Write2DArray(_Erows, _ECols, intakeArray, sheetName: "InhalationIntake", startRow: _Erow, startColumn: _Ecol);

			// Write additional information and definitions
			_Erow = 7;
			_Ecol = 1;
			// ReadMe rows 7–10 describe the intake sheet, and the letter row is as wide as this
			// sheet, which varies with the number of dosed groups.
			Builder.WriteCell(dataToWrite: "Inhalation Array Worksheet", sheetName: "ReadMe", startRow: _Erow, startColumn: _Ecol);
			Builder.WriteColumnLetters(_ECols, sheetName: "ReadMe", startRow: _Erow + 1, startColumn: _Ecol);
			Builder.Write1DVectorRow(_ECols, intakeHeaders, sheetName: "ReadMe", startRow: _Erow + 2, startColumn: _Ecol);
			Builder.Write1DVectorRow(_ECols, intakeHeaderDef, sheetName: "ReadMe", startRow: _Erow + 3, startColumn: _Ecol);

			// Initialize the appliance info array
			_Erows = Data.Parameters.NumberOfBathrooms == 1 ? 10 : 14;
			// Columns are the appliance name, litres per day, gallons per day, then one
			// gallons-per-day column per person. Rows are eight appliances for one bathroom or
			// twelve for two, plus a blank separator row and a total row, giving 10 or 14. Four
			// persons in a one-bathroom house thus give a 10 × 7 grid.
			_ECols = 3 + Data.Parameters.NoOfPersons; // Total of 3 plus the number of persons for different units and later for individuals
			object[,] applianceInfoArray = new object[_Erows, _ECols];
			object[] applianceInfoHeaders = new object[_ECols];
			object[] applianceInfoHeaderDef = new object[_ECols];

			// Generate the array
			GetApplianceInfoData(Data, ref applianceInfoArray, ref applianceInfoHeaders, ref applianceInfoHeaderDef, _Erows, _ECols);

			// Write the headers at 1, 1
			_Erow = 1;
			_Ecol = 1;
			Builder.Write1DVectorRow(_ECols, applianceInfoHeaders, sheetName: "ApplianceInfo", startRow: _Erow, startColumn: _Ecol);
			Builder.Write1DVectorRowComments(_ECols, applianceInfoHeaderDef, sheetName: "ApplianceInfo", startRow: _Erow, startColumn: _Ecol);

			// Write the appliance info array at 2, 1
			_Erow = 2;
			_Ecol = 1;
			Builder.Write2DArray(_Erows, _ECols, applianceInfoArray, sheetName: "ApplianceInfo", startRow: _Erow, startColumn: _Ecol);

			// Write additional information and definitions
			_Erow = 13;
			_Ecol = 1;
			// ReadMe rows 13–16 describe the appliance sheet, whose width depends on NoOfPersons.
			Builder.WriteCell(dataToWrite: "Appliance Info Worksheet", sheetName: "ReadMe", startRow: _Erow, startColumn: _Ecol);
			Builder.WriteColumnLetters(_ECols, sheetName: "ReadMe", startRow: _Erow + 1, startColumn: _Ecol);
			Builder.Write1DVectorRow(_ECols, applianceInfoHeaders, sheetName: "ReadMe", startRow: _Erow + 2, startColumn: _Ecol);
			Builder.Write1DVectorRow(_ECols, applianceInfoHeaderDef, sheetName: "ReadMe", startRow: _Erow + 3, startColumn: _Ecol);

			// Initialize the scenario array
			_Erows = 17;
			// The scenario sheet is a plain label/value list of 17 rows by 2 columns with no
			// header row. It is written from cell 1,1, and its ReadMe block carries only a title,
			// a subtitle and the scenario description.
			_ECols = 2;
			object[,] scenarioArray = new object[_Erows, _ECols];

			// Generate the array
			GetScenarioData(Data, ref scenarioArray, _Erows, _ECols);

			// Write the scenario array at 1, 1
			_Erow = 1;
			_Ecol = 1;
			Builder.Write2DArray(_Erows, _ECols, scenarioArray, sheetName: "Scenario", startRow: _Erow, startColumn: _Ecol);

			// Write additional information and definitions
			_Erow = 19;
			_Ecol = 1;
			Builder.WriteCell(dataToWrite: "Scenario Worksheet", sheetName: "ReadMe", startRow: _Erow, startColumn: _Ecol);
			Builder.WriteCell(dataToWrite: "Site and Scenario Information", sheetName: "ReadMe", startRow: _Erow + 1, startColumn: _Ecol);
			Builder.WriteCell(dataToWrite: Data.ResScenario.ScenarioDescription, sheetName: "ReadMe", startRow: _Erow + 2, startColumn: _Ecol);

			// Write to file

			string _FilePath = Path.Combine(Core.Utilities.Files.GetTemporaryDirectory(), FilePath);

			// The workbook goes to FilePath joined to the temporary directory; Path.Combine
			// returns FilePath unchanged when it is already absolute. SaveExcelData runs only
			// after every sheet above has been filled, so an exception in any Get… method means it
			// is never reached.
			Builder.SaveExcelData(_FilePath);
		}

		/// <summary>
		/// Function that generates the array of concentrations and fills in the provided empty array
		/// </summary>
		/// <param name="data"></param>
		/// <param name="units"></param>
		/// <param name="concentrationArray"></param>
		/// <param name="concentrationHeaders"></param>
		/// <param name="concentrationHeaderDefinitions"></param>
		/// <param name="numberOfRows"></param>
		/// <param name="numberOfColumns"></param>
		public void GetConcentrationArrayData(ResReportData data, Units units, ref object[,] concentrationArray, ref object[] concentrationHeaders, ref object[] concentrationHeaderDefinitions, int numberOfRows, int numberOfColumns)
		{
			// Initialize helper variables
			ModelParameters _Parameters = data.Parameters;
			// Every column index in this method depends on this flag, because the two-bathroom
			// layout inserts bathroom #2 and shower #2 columns into each group and shifts
			// everything after them. For example, the final per-minute exposure column is index 17
			// (R) with one bathroom and 23 (X) with two.
			bool _OneBathroom = _Parameters.NumberOfBathrooms == 1;
			// Numeric staging row for one minute. The averaged columns are built by repeated
			// addition, so they need a zeroed double buffer, and values pass through the ppb
			// conversion here before being copied into the object grid. Slots that never hold
			// numbers (0–2, 4 and the time, location and minute-count columns) stay zero and are
			// never copied.
			double[] _TempConcentrationRow = new double[numberOfColumns];
			// Initialize headers
			concentrationHeaders[0] = "Time of day";
			concentrationHeaders[1] = "Minute";
			concentrationHeaders[2] = "Target person location";
			// Column D repeats the final exposure column so that value sits next to the time and
			// location; column E only separates it from the supporting data.
			concentrationHeaders[3] = "Average concentration for each minute of the day used to calculate average daily human exposure concentration (Table 1) (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
			concentrationHeaders[4] = "Basis for Column D -->";
			concentrationHeaders[5] = "Main house air concentrations at start of minute (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
			concentrationHeaders[6] = "Bathroom #1 air concentrations at start of minute (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
			concentrationHeaders[7] = "Shower #1 air concentrations at start of minute (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
			if (_OneBathroom == false)
			{
				concentrationHeaders[8] = "Bathroom #2 air concentrations at start of minute (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
				concentrationHeaders[9] = "Shower #2 air concentrations at start of minute (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
			}
			// In the two-bathroom layout each group gains bathroom #2 and shower #2 columns, so
			// later columns shift by 2, then 4, then 6. The averaged-time column moves from 8 to
			// 10, the second location column from 12 to 16, and the final exposure column from 17
			// to 23.
			concentrationHeaders[_OneBathroom ? 8 : 10] = "Time of day for average concentrations";
			concentrationHeaders[_OneBathroom ? 9 : 11] = "Averaged main house air concentrations (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
			concentrationHeaders[_OneBathroom ? 10 : 12] = "Averaged bathroom #1 air concentrations (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
			concentrationHeaders[_OneBathroom ? 11 : 13] = "Averaged shower #1 air concentrations (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
			if (_OneBathroom == false)
			{
				concentrationHeaders[14] = "Averaged bathroom #2 air concentrations (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
				concentrationHeaders[15] = "Averaged shower #2 air concentrations (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
			}
			concentrationHeaders[_OneBathroom ? 12 : 16] = "Target person location";
			concentrationHeaders[_OneBathroom ? 13 : 17] = "Cumulative minutes in location since leaving a different location";
			concentrationHeaders[_OneBathroom ? 14 : 18] = "Average main house air concentrations for target person (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
			concentrationHeaders[_OneBathroom ? 15 : 19] = "Average bathroom #1 air concentrations for target person (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
			concentrationHeaders[_OneBathroom ? 16 : 20] = "Average shower #1 air concentrations for target person (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
			if (_OneBathroom == false)
			{
				concentrationHeaders[21] = "Average bathroom #2 air concentrations for target person (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
				concentrationHeaders[22] = "Average shower #2 air concentrations for target person (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";
			}
			concentrationHeaders[_OneBathroom ? 17 : 23] = "Average concentration for each minute of the day used to calculate average daily human exposure concentration (Table 1) (" + (units == Units.ppb ? "ppb" : "µg/m³") + ")";

			// Initialize header definitions
			concentrationHeaderDefinitions[0] = "Time of day associated with each concentration, divided into 1-minute increments (total of 1,440 in a day). Unless designated as an average value, concentrations are given at the exact time shown in this field.";
			concentrationHeaderDefinitions[1] = "Minute in day associated with the \"Time of day\" field, from 0 to 1,440.";
			concentrationHeaderDefinitions[2] = "Location of target person for which the human exposure concentration is being calculated.";
			// The letters in these definitions follow the index layout (index 0 = A, 12 = M, 17 =
			// R, 23 = X). Moving or adding a column means updating the letters in both the one-
			// and two-bathroom variants of these strings.
			concentrationHeaderDefinitions[3] = "Average concentration for each minute of the day that the target person is exposed to as they move through the main house, bathroom #1, " + (_OneBathroom ? "and shower #1" : "shower #1, bathroom #2, and shower #2") + " throughout the day. The average concentration for each minute of the day is used to calculate the average daily human exposure concentration presented in Table 1. Each average minute concentration is taken from air concentrations in " + (_OneBathroom ? "the main house (column O), bathroom #1 (column P), or shower #1 (column Q)" : "the main house (column S), bathroom #1 (column T), shower #1 (column U), bathroom #2 (column V), or shower #2 (column W)") + ", based on the location specified for the target person in column " + (_OneBathroom ? "M" : "Q") + ". The results in column D are taken from column " + (_OneBathroom ? "R" : "X") + ".";
			concentrationHeaderDefinitions[4] = "Column used to separate concentrations in column D from supporting data.";
			concentrationHeaderDefinitions[5] = "Air concentration in main house at the time shown in the \"Time of day\" field (column A)";
			concentrationHeaderDefinitions[6] = "Air concentration in bathroom #1 at the time shown in the \"Time of day\" field (column A)";
			concentrationHeaderDefinitions[7] = "Air concentration in shower #1 at the time shown in the \"Time of day\" field (column A)";
			if (_OneBathroom == false)
			{
				concentrationHeaderDefinitions[8] = "Air concentration in bathroom #2 at the time shown in the \"Time of day\" field (column A)";
				concentrationHeaderDefinitions[9] = "Air concentration in shower #2 at the time shown in the \"Time of day\" field (column A)";
			}
			concentrationHeaderDefinitions[_OneBathroom ? 8 : 10] = "Average time for each minute of the day. The average time is equal to the average of the time at the start of the minute and the time at the end of the minute.";
			concentrationHeaderDefinitions[_OneBathroom ? 9 : 11] = "Average air concentration in the main house (column " + (_OneBathroom ? "J" : "L") + ") at the time shown in the \"Time of day for average concentrations\" field (column " + (_OneBathroom ? "I" : "K") + "). The average air concentration is based on the main house air concentration at the beginning of the minute (column F) and the main house air concentration at the beginning of the next minute (column F).";
			concentrationHeaderDefinitions[_OneBathroom ? 10 : 12] = "Average air concentration in bathroom #1 (column " + (_OneBathroom ? "K" : "M") + ") at the time shown in the \"Time of day for average concentrations\" field (column " + (_OneBathroom ? "I" : "K") + "). The average air concentration is based on the bathroom  #1 air concentration at the beginning of the minute (column G) and the bathroom #1 air concentration at the beginning of the next minute (column G).";
			concentrationHeaderDefinitions[_OneBathroom ? 11 : 13] = "Average air concentration in shower #1 (column " + (_OneBathroom ? "L" : "N") + ") at the time shown in the \"Time of day for average concentrations\" field (column " + (_OneBathroom ? "I" : "K") + "). The average air concentration is based on the shower #1 air concentration at the beginning of the minute (column H) and the shower #1 air concentration at the beginning of the next minute (column H).";
			if (_OneBathroom == false)
			{
				concentrationHeaderDefinitions[14] = "Average air concentration in bathroom #2 (column O) at the time shown in the \"Time of day for average concentrations\" field (column K). The average air concentration is based on the bathroom #2 air concentration at the beginning of the minute (column I) and the bathroom #2 air concentration at the beginning of the next minute (column I).";
				concentrationHeaderDefinitions[15] = "Average air concentration in shower #2 (column P) at the time shown in the \"Time of day for average concentrations\" field (column K). The average air concentration is based on the shower #2 air concentration at the beginning of the minute (column J) and the shower #2 air concentration at the beginning of the next minute (column J).";
			}
			concentrationHeaderDefinitions[_OneBathroom ? 12 : 16] = "Location of target person for which the exposure concentration is being calculated (column " + (_OneBathroom ? "M" : "Q") + "). Values are the same as those shown in column C, but are repeated for visual clarity.";
			concentrationHeaderDefinitions[_OneBathroom ? 13 : 17] = "Cumulative number of minutes (column " + (_OneBathroom ? "N" : "R") + ") that the target person has been in the location (main house, bathroom #1, shower #1," + (_OneBathroom ? "" : " bathroom #2, shower #2,") + " outside) shown in the \"Target person location\" field (column " + (_OneBathroom ? "M" : "Q") + ") since coming from a different location. Value resets at midnight.";
			concentrationHeaderDefinitions[_OneBathroom ? 14 : 18] = "Same as \"Averaged main house air concentrations\" field (column " + (_OneBathroom ? "J" : "L") + "), but with a value of 0 when the target person is not in the main house.";
			concentrationHeaderDefinitions[_OneBathroom ? 15 : 19] = "Same as \"Averaged bathroom #1 air concentrations\" field (column " + (_OneBathroom ? "K" : "M") + "), but with a value of 0 when the target person is not in bathroom #1.";
			concentrationHeaderDefinitions[_OneBathroom ? 16 : 20] = "Same as \"Averaged shower #1 air concentrations\" field (column " + (_OneBathroom ? "L" : "N") + "), but with a value of 0 when the target person is not in shower #1.";
			if (_OneBathroom == false)
			{
				concentrationHeaderDefinitions[21] = "Same as \"Averaged bathroom #2 air concentrations\" field (column O), but with a value of 0 when the target person is not in bathroom #2.";
				concentrationHeaderDefinitions[22] = "Same as \"Averaged shower #2 air concentrations\" field (column P), but with a value of 0 when the target person is not in shower #2.";
			}
			concentrationHeaderDefinitions[_OneBathroom ? 17 : 23] = "Average concentration for each minute of the day that is used to calculate the average daily human exposure concentration presented in Table 1. Each average minute concentration shown in column " + (_OneBathroom ? "R" : "X") + " comes from either " + (_OneBathroom ? "the main house (column O), bathroom #1 (column P), or shower #1 (column Q)" : "the main house (column S), bathroom #1 (column T), shower #1 (column U), bathroom #2 (column V), or shower #2 (column W)") + " and is linked with the target person's movement throughout those rooms.";


            // Initialize row of concentrations
            string _Location = "";
            // Both values carry across rows. _Location keeps its previous label when a time step
            // holds a code not matched below; it starts empty, so an unmatched code at minute 0
            // gives a blank location. _PersonsAccumulatedTime counts minutes spent in the current
            // location.
            double _PersonsAccumulatedTime = 0;
            int _AverageTimeStepIndex = 0;

            // Populate each row
            for (int rowNumber = 0; rowNumber <= 1440; rowNumber++)
			{
				// Clear out the concentration row with each loop
				for (int columnNumber = 0; columnNumber < numberOfColumns; columnNumber++)
				{
					// The numeric cells are built with +=, so the buffer must be zeroed before
					// every minute or the previous minute's sums would carry in.
					_TempConcentrationRow[columnNumber] = 0;
				}

				// Identify the index of the timestep and location
				_AverageTimeStepIndex = rowNumber == 1440 ? 0 : rowNumber * (int)_Parameters.TimeStepsPerMinute;
				// Each row reads the first time step of its minute: with 4 time steps per minute,
				// row 3 starts at index 12 and averages indices 12–15. Row 1440 wraps to index 0,
				// so the closing row repeats the location and start-of-minute concentrations of
				// minute 0. Location codes become display labels by exact string match.
				if (_Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_AverageTimeStepIndex] == "SHOWER1")
				{
					_Location = "Shower #1";
				}
				else if (_Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_AverageTimeStepIndex] == "BATHROOM1")
				{
					_Location = "Bathroom #1";
				}
				else if (_Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_AverageTimeStepIndex] == "SHOWER2")
				{
					_Location = "Shower #2";
				}
				else if (_Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_AverageTimeStepIndex] == "BATHROOM2")
				{
					_Location = "Bathroom #2";
				}
				else if (_Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_AverageTimeStepIndex] == "MAINHOUSE")
				{
					_Location = "Main House";
				}
				else if (_Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_AverageTimeStepIndex] == "OUTSIDE")
				{
					_Location = "Away From House";
				}

				// Populate each key parameters
				concentrationArray[rowNumber, 0] = (rowNumber / 1440.0);
				concentrationArray[rowNumber, 1] = rowNumber;
				concentrationArray[rowNumber, 2] = _Location;

				for (int timeStepNumber = 0; timeStepNumber < _Parameters.TimeStepsPerMinute; timeStepNumber++)
				{
					// Column D is the mean of the target person's location concentration over the
					// minute's time steps, each term divided by TimeStepsPerMinute. With 4 steps
					// of 10, 10, 20 and 20 it comes to 15. Indices up to _AverageTimeStepIndex +
					// TimeStepsPerMinute − 1 are read, so the calculation arrays must cover a full
					// final minute.
					_TempConcentrationRow[3] += _Parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[_Parameters.TargetPersonID][_AverageTimeStepIndex + timeStepNumber] / _Parameters.TimeStepsPerMinute;
				}
				concentrationArray[rowNumber, 4] = "";

				// Start-of-minute compartment values are single samples, not averages. The
				// compartment index order used throughout is 2 main house, 1 bathroom #1, 0 shower
				// #1, 5 bathroom #2 and 4 shower #2, and the intake sheet reads its cumulative
				// doses with the same indices.
				_TempConcentrationRow[5] = _Parameters.Calculations.CompartmentAirConcentrationsUGM3[2][_AverageTimeStepIndex];
				_TempConcentrationRow[6] = _Parameters.Calculations.CompartmentAirConcentrationsUGM3[1][_AverageTimeStepIndex];
				_TempConcentrationRow[7] = _Parameters.Calculations.CompartmentAirConcentrationsUGM3[0][_AverageTimeStepIndex];
				if (_OneBathroom == false)
				{
					_TempConcentrationRow[8] = _Parameters.Calculations.CompartmentAirConcentrationsUGM3[5][_AverageTimeStepIndex];
					_TempConcentrationRow[9] = _Parameters.Calculations.CompartmentAirConcentrationsUGM3[4][_AverageTimeStepIndex];
				}
				// Midpoint of the minute as a day fraction: row 0 gives 0.5 / 1440 ≈ 0.000347.
				concentrationArray[rowNumber, _OneBathroom ? 8 : 10] = (rowNumber + 0.5) / 1440.0;

				// Populate averaged values
				for (int timeStepNumber = 0; timeStepNumber < _Parameters.TimeStepsPerMinute; timeStepNumber++)
				{
					// Averaged compartment columns take the mean of
					// CompartmentAirConcentrationsAveraged over the minute's time steps, computed
					// like column D and using the same compartment index order.
					_TempConcentrationRow[_OneBathroom ? 9 : 11] += _Parameters.Calculations.CompartmentAirConcentrationsAveraged[2][_AverageTimeStepIndex + timeStepNumber] / _Parameters.TimeStepsPerMinute;
					_TempConcentrationRow[_OneBathroom ? 10 : 12] += _Parameters.Calculations.CompartmentAirConcentrationsAveraged[1][_AverageTimeStepIndex + timeStepNumber] / _Parameters.TimeStepsPerMinute;
					_TempConcentrationRow[_OneBathroom ? 11 : 13] += _Parameters.Calculations.CompartmentAirConcentrationsAveraged[0][_AverageTimeStepIndex + timeStepNumber] / _Parameters.TimeStepsPerMinute;
					if (_OneBathroom == false)
					{
						_TempConcentrationRow[14] += _Parameters.Calculations.CompartmentAirConcentrationsAveraged[5][_AverageTimeStepIndex + timeStepNumber] / _Parameters.TimeStepsPerMinute;
						_TempConcentrationRow[15] += _Parameters.Calculations.CompartmentAirConcentrationsAveraged[4][_AverageTimeStepIndex + timeStepNumber] / _Parameters.TimeStepsPerMinute;
					}
				}

				concentrationArray[rowNumber, _OneBathroom ? 12 : 16] = _Location;
				// A change of location label restarts the count at half a minute, and each further
				// minute in the same place adds one. Main house for rows 0–2 gives 0.5, 1.5, 2.5,
				// and a move to bathroom #1 at row 3 gives 0.5 again. Both cells are typed object,
				// so != compares references; equal labels still match because each is assigned
				// from the same string literal. Row 0 always restarts, so the count resets at
				// midnight.
				if (rowNumber == 0 || concentrationArray[rowNumber - 1, _OneBathroom ? 12 : 16] != concentrationArray[rowNumber, _OneBathroom ? 12 : 16])
				{
					_PersonsAccumulatedTime = 0.5;
				}
				else
				{
					_PersonsAccumulatedTime += 1;
				}
				concentrationArray[rowNumber, _OneBathroom ? 13 : 17] = _PersonsAccumulatedTime;

				for (int timeStepNumber = 0; timeStepNumber < _Parameters.TimeStepsPerMinute; timeStepNumber++)
				{
					// Only the column for the compartment where the person is at the minute's
					// first step gets the minute's mean; the others add zero. The location is
					// tested once at _AverageTimeStepIndex, so the whole minute's mean goes to the
					// starting location's column even if the person moves partway through the
					// minute.
					_TempConcentrationRow[_OneBathroom ? 14 : 18] += _Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_AverageTimeStepIndex] == "MAINHOUSE" ? _Parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[_Parameters.TargetPersonID][_AverageTimeStepIndex + timeStepNumber] / _Parameters.TimeStepsPerMinute : 0;
					_TempConcentrationRow[_OneBathroom ? 15 : 19] += _Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_AverageTimeStepIndex] == "BATHROOM1" ? _Parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[_Parameters.TargetPersonID][_AverageTimeStepIndex + timeStepNumber] / _Parameters.TimeStepsPerMinute : 0;
					_TempConcentrationRow[_OneBathroom ? 16 : 20] += _Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_AverageTimeStepIndex] == "SHOWER1" ? _Parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[_Parameters.TargetPersonID][_AverageTimeStepIndex + timeStepNumber] / _Parameters.TimeStepsPerMinute : 0;
					if (_OneBathroom == false)
					{
						_TempConcentrationRow[21] += _Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_AverageTimeStepIndex] == "BATHROOM2" ? _Parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[_Parameters.TargetPersonID][_AverageTimeStepIndex + timeStepNumber] / _Parameters.TimeStepsPerMinute : 0;
						_TempConcentrationRow[22] += _Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_AverageTimeStepIndex] == "SHOWER2" ? _Parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[_Parameters.TargetPersonID][_AverageTimeStepIndex + timeStepNumber] / _Parameters.TimeStepsPerMinute : 0;
					}
				}

				// Populate average values
				_TempConcentrationRow[_OneBathroom ? 17 : 23] = _TempConcentrationRow[3];

				// Convert to ppb, when needed, and write to the row
				int endOfColumn = _OneBathroom ? 17 : 23;
				// Find the indicies for the average columns
				int columnMarker1 = _OneBathroom ? 8 : 10;
				// These three markers plus column 4 hold time, labels, minute counts or the
				// separator rather than concentrations, so the loop below skips them when
				// converting and copying.
				int columnMarker2 = _OneBathroom ? 12 : 16;
				int columnMarker3 = _OneBathroom ? 13 : 17;
				// Only indices from 3 to the last column are numeric, since columns 0–2 were
				// already written as objects. With ppb chosen, each value is converted using the
				// contaminant's molecular weight before it is boxed into the grid; otherwise the
				// µg/m³ value is copied as is.
				for (int i = 3; i <= endOfColumn; i++)
				{
					if (i != 4 && i != columnMarker1 && i != columnMarker2 && i != columnMarker3)
					{
						if (units == Units.ppb)
							_TempConcentrationRow[i] = UnitConversions.ConvertUGM3ToPpb(_TempConcentrationRow[i], data.Parameters.MolecularWeight);
						concentrationArray[rowNumber, i] = _TempConcentrationRow[i];
					}
				}
				// The closing row at minute 1440 has no following minute to average over. Column D
				// and every column from the averaged-time column onward therefore show a dash,
				// except the repeated location column. The minute, location and start-of-minute
				// concentrations in that row remain, taken from time step 0.
				if (rowNumber == 1440)
				{
					concentrationArray[rowNumber, 3] = "—";
					for (int i = columnMarker1; i <= endOfColumn; i++)
					{
						if (i != columnMarker2)
							concentrationArray[rowNumber, i] = "—";
					}
				}
			}
		}

		/// <summary>
		/// Function that generates the array containing inhalation intake and fills in the provided empty array
		/// </summary>
		/// <param name="data"></param>
		/// <param name="intakeArray"></param>
		/// <param name="intakeHeaders"></param>
		/// <param name="intakeHeaderDefinitions"></param>
		/// <param name="numberOfRows"></param>
		/// <param name="numberOfColumns"></param>
		public void GetInhalationIntakeData(ResReportData data, ref object[,] intakeArray, ref object[] intakeHeaders, ref object[] intakeHeaderDefinitions, int numberOfRows, int numberOfColumns)
		{
			// Initialize helper variables
			ModelParameters _Parameters = data.Parameters;
			// Same layout switch as the concentration sheet: each exposure-group block is four
			// columns with one bathroom and six with two.
			bool _OneBathroom = _Parameters.NumberOfBathrooms == 1;
			// Initialize first two headers
			intakeHeaders[0] = "Time of day";
			intakeHeaders[1] = "Minute";
			intakeHeaders[2] = "Target person location";
			// Initialize header definitions
			intakeHeaderDefinitions[0] = "Time of day associated with each concentration, divided into 1-minute increments (total of 1,440 in a day). Concentrations and intake amounts are given at the exact time shown in this field.";
			intakeHeaderDefinitions[1] = "Minute in day associated with the \"Time of day\" field, from 0 to 1,440.";
			intakeHeaderDefinitions[2] = "Location of target person for which the human exposure concentration is being calculated.";

			// col and i are shared by the header pass and the row pass below. Both passes must
			// derive the same block position for each group, so their two switch statements have
			// to stay identical.
			int col = 0;
			int i = 0;
			// Find each age group with actual values and then fill the headers and header definitions
			foreach (ResultTable resultGroup in data.ResultTablePreliminary)
			{
				// Groups without a dose get no columns but stay in the list. This matters in the
				// row pass, where groupIndex still counts them.
				if (resultGroup.AvgInhalationDose is null)
					continue;
				// Blocks are placed by group name, not list order: Adult always starts at column 3
				// (D), the pregnant and breastfeeding group at 7 or 9, and every other group after
				// those in list order. With one bathroom the first other group starts at 11 and
				// the second at 15; with two bathrooms they start at 15 and 21.
				// GenerateExcelData's width counts one block per dosed group, so these offsets
				// fill it exactly when both named groups are among the dosed ones.
				switch (resultGroup.AgeGroupName)
				{
					case "Adult":
						col = 3;
						break;
					case "Pregnant & breastfeeding women":
						col = _OneBathroom ? 7 : 9;
						break;
					default:
						i += 1;
						col = _OneBathroom ? 7 + (4 * i) : 9 + (6 * i);
						break;
				}
				// Populate Headers
				intakeHeaders[col] = resultGroup.AgeGroupName + " main house cumulative inhaled intake at start of minute (µg)";
				intakeHeaders[col + 1] = resultGroup.AgeGroupName + " bathroom #1 cumulative inhaled intake at start of minute (µg)";
				intakeHeaders[col + 2] = resultGroup.AgeGroupName + " shower #1 cumulative inhaled intake at start of minute (µg)";
				if (_OneBathroom)
				{
					intakeHeaders[col + 3] = resultGroup.AgeGroupName + " total cumulative inhaled intake at start of minute (µg)";
				}
				else
				{
					intakeHeaders[col + 3] = resultGroup.AgeGroupName + " bathroom #2 cumulative inhaled intake at start of minute (µg)";
					intakeHeaders[col + 4] = resultGroup.AgeGroupName + " shower #2 cumulative inhaled intake at start of minute (µg)";
					intakeHeaders[col + 5] = resultGroup.AgeGroupName + " total cumulative inhaled intake at start of minute (µg)";
				}

				// Write header definitions
				intakeHeaderDefinitions[col] = "Cumulative mass of contaminant inhaled in the main house at the time shown in the \"Time of Day\" field by a target person from the \"" + resultGroup.AgeGroupName + "\" exposure group.";
				intakeHeaderDefinitions[col + 1] = "Cumulative mass of contaminant inhaled in bathroom #1 at the time shown in the \"Time of Day\" field by a target person from the \"" + resultGroup.AgeGroupName + "\" exposure group.";
				intakeHeaderDefinitions[col + 2] = "Cumulative mass of contaminant inhaled in shower #1 at the time shown in the \"Time of Day\" field by a target person from the \"" + resultGroup.AgeGroupName + "\" exposure group.";
				if (_OneBathroom)
				{
					intakeHeaderDefinitions[col + 3] = "Total cumulative mass of contaminant inhaled at the time shown in the \"Time of Day\" field by a target person from the \"" + resultGroup.AgeGroupName + "\" exposure group.";
				}
				else
				{
					intakeHeaderDefinitions[col + 3] = "Cumulative mass of contaminant inhaled in bathroom #2 at the time shown in the \"Time of Day\" field by a target person from the \"" + resultGroup.AgeGroupName + "\" exposure group.";
					intakeHeaderDefinitions[col + 4] = "Cumulative mass of contaminant inhaled in shower #2 at the time shown in the \"Time of Day\" field by a target person from the \"" + resultGroup.AgeGroupName + "\" exposure group.";
					intakeHeaderDefinitions[col + 5] = "Total cumulative mass of contaminant inhaled at the time shown in the \"Time of Day\" field by a target person from the \"" + resultGroup.AgeGroupName + "\" exposure group.";
				}
			}


			// Initialize row of concentrations and inhalation dose
			string _Location = "";
			int _TimeStepIndex = 0;
			int _AverageTimeStepIndex = 0;

			// Populate each row
			for (int rowNumber = 0; rowNumber <= 1440; rowNumber++)
			{
				// Identify the index of the timestep and location
				_TimeStepIndex = rowNumber == 1440 ? 0 : rowNumber * (int)_Parameters.TimeStepsPerMinute;
				// The location index wraps to 0 at row 1440 as on the concentration sheet, but the
				// intake index does not: row 1440 reads the cumulative dose at step 1440 ×
				// TimeStepsPerMinute. The dose arrays therefore need that many steps plus one.
				_AverageTimeStepIndex = rowNumber * (int)_Parameters.TimeStepsPerMinute;
				// Same label mapping as in GetConcentrationArrayData; an unmatched code keeps the
				// previous row's label.
				if (_Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_TimeStepIndex] == "SHOWER1")
				{
					_Location = "Shower #1";
				}
				else if (_Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_TimeStepIndex] == "BATHROOM1")
				{
					_Location = "Bathroom #1";
				}
				else if (_Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_TimeStepIndex] == "SHOWER2")
				{
					_Location = "Shower #2";
				}
				else if (_Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_TimeStepIndex] == "BATHROOM2")
				{
					_Location = "Bathroom #2";
				}
				else if (_Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_TimeStepIndex] == "MAINHOUSE")
				{
					_Location = "Main House";
				}
				else if (_Parameters.Calculations.LocationAtEachTimeStep[_Parameters.TargetPersonID][_TimeStepIndex] == "OUTSIDE")
				{
					_Location = "Away From House";
				}

				// Populate first three columns
				intakeArray[rowNumber, 0] = (rowNumber / 1440.0);
				intakeArray[rowNumber, 1] = rowNumber;
				intakeArray[rowNumber, 2] = _Location;


				// Loop through each age group to fill in their intake numbers
				col = 0;
				// The rank of the other groups restarts for every row, so each row puts a group in
				// the same block as its header.
				i = 0;
				// groupIndex is the group's position in ResultTablePreliminary, skipped groups
				// included, and it indexes the Calculations dose arrays directly. Those arrays
				// must therefore follow the same order as the result table.
				for (int groupIndex = 0; groupIndex < data.ResultTablePreliminary.Count(); groupIndex++)
				{
					ResultTable resultGroup = data.ResultTablePreliminary[groupIndex];
					if (resultGroup.AvgInhalationDose is null)
						continue;
					switch (resultGroup.AgeGroupName)
					{
						case "Adult":
							col = 3;
							break;
						case "Pregnant & breastfeeding women":
							col = _OneBathroom ? 7 : 9;
							break;
						default:
							i += 1;
							col = _OneBathroom ? 7 + (4 * i) : 9 + (6 * i);
							break;
					}

					// Populate values for each person
					intakeArray[rowNumber, col] = _Parameters.Calculations.CompartmentCumulativeInhalationDoses[groupIndex][2][_AverageTimeStepIndex];
					intakeArray[rowNumber, col + 1] = _Parameters.Calculations.CompartmentCumulativeInhalationDoses[groupIndex][1][_AverageTimeStepIndex];
					intakeArray[rowNumber, col + 2] = _Parameters.Calculations.CompartmentCumulativeInhalationDoses[groupIndex][0][_AverageTimeStepIndex];
					if (_OneBathroom)
					{
						// The total comes from TotalInhalationDosePerTimeStep rather than from
						// adding the compartment columns written above.
						intakeArray[rowNumber, col + 3] = _Parameters.Calculations.TotalInhalationDosePerTimeStep[groupIndex][_AverageTimeStepIndex];
					}
					else
					{
						intakeArray[rowNumber, col + 3] = _Parameters.Calculations.CompartmentCumulativeInhalationDoses[groupIndex][5][_AverageTimeStepIndex];
						intakeArray[rowNumber, col + 4] = _Parameters.Calculations.CompartmentCumulativeInhalationDoses[groupIndex][4][_AverageTimeStepIndex];
						intakeArray[rowNumber, col + 5] = _Parameters.Calculations.TotalInhalationDosePerTimeStep[groupIndex][_AverageTimeStepIndex];
					}

				}
			}
		}

		/// <summary>
		/// Function that generates the array containing appliance info and fills in the provided empty array
		/// </summary>
		/// <param name="data"></param>
		/// <param name="applianceInfoArray"></param>
		/// <param name="applianceInfoHeaders"></param>
		/// <param name="applianceInfoHeaderDefinitions"></param>
		/// <param name="numberOfRows"></param>
		/// <param name="numberOfColumns"></param>
		public void GetApplianceInfoData(ResReportData data, ref object[,] applianceInfoArray, ref object[] applianceInfoHeaders, ref object[] applianceInfoHeaderDefinitions, int numberOfRows, int numberOfColumns)
		{
			// Initialize helper variables
			ModelParameters _Parameters = data.Parameters;
			// Decides whether the bathroom #2 appliance rows exist; the column count depends only
			// on NoOfPersons.
			bool _OneBathroom = _Parameters.NumberOfBathrooms == 1;

			// Initialize the header row and header definitions and fill the column with the names of each appliance
			applianceInfoHeaders[0] = "Appliance";
			applianceInfoHeaders[1] = "Total volume used by all persons (L/day)";
			applianceInfoHeaders[2] = "Total volume used by all persons (gal/day)";
			// Person columns start at col + 1 = 3 (D), so person n sits at index 2 + n. The
			// header, definition and value loops all use this same offset.
			int col = 2;
			for (int i = 1; i <= _Parameters.NoOfPersons; i++)
			{
				applianceInfoHeaders[col + i] = "Total volume used by person " + i.ToString() + " (gal/day)";
			}

			applianceInfoHeaderDefinitions[0] = "Name of appliance or water source";
			applianceInfoHeaderDefinitions[1] = "Total volume of water in liters/day used from each appliance or source by all persons in the household";
			applianceInfoHeaderDefinitions[2] = "Total volume of water used in gallons/day from each appliance or source by all persons in the household";
			for (int i = 1; i <= _Parameters.NoOfPersons; i++)
			{
				applianceInfoHeaderDefinitions[col + i] = "Total volume of water used in gallons/day from each appliance or source by person " + i.ToString();
			}

			// Populate with names
			applianceInfoArray[0, 0] = "Kitchen Sink";
			applianceInfoArray[1, 0] = "Utility Sink";
			applianceInfoArray[2, 0] = "Dish Washer";
			applianceInfoArray[3, 0] = "Clothes Washer";
			applianceInfoArray[4, 0] = "Bath Sink #1";
			applianceInfoArray[5, 0] = "Bath Tub #1";
			applianceInfoArray[6, 0] = "Toilet #1";
			applianceInfoArray[7, 0] = "Shower #1";
			if (_OneBathroom == false)
			{
				applianceInfoArray[8, 0] = "Bath Sink #2";
				applianceInfoArray[9, 0] = "Bath Tub #2";
				applianceInfoArray[10, 0] = "Toilet #2";
				applianceInfoArray[11, 0] = "Shower #2";
			}
			applianceInfoArray[_OneBathroom ? 8 : 12, 0] = "";
			applianceInfoArray[_OneBathroom ? 9 : 13, 0] = "Total Household Water Usage";

			// Calculate total appliance water uses
			applianceInfoArray[0, 1] = _Parameters.Calculations.ApplianceWaterUse[2].Sum();
			applianceInfoArray[1, 1] = _Parameters.Calculations.ApplianceWaterUse[3].Sum();
			applianceInfoArray[2, 1] = _Parameters.Calculations.ApplianceWaterUse[1].Sum();
			applianceInfoArray[3, 1] = _Parameters.Calculations.ApplianceWaterUse[0].Sum();
			applianceInfoArray[4, 1] = _Parameters.Calculations.ApplianceWaterUse[6].Sum();
			applianceInfoArray[5, 1] = _Parameters.Calculations.ApplianceWaterUse[5].Sum();
			applianceInfoArray[6, 1] = _Parameters.Calculations.ApplianceWaterUse[7].Sum();
			applianceInfoArray[7, 1] = _Parameters.Calculations.ApplianceWaterUse[4].Sum();
			if (_OneBathroom == false)
			{
				applianceInfoArray[8, 1] = _Parameters.Calculations.ApplianceWaterUse[10].Sum();
				applianceInfoArray[9, 1] = _Parameters.Calculations.ApplianceWaterUse[9].Sum();
				applianceInfoArray[10, 1] = _Parameters.Calculations.ApplianceWaterUse[11].Sum();
				applianceInfoArray[11, 1] = _Parameters.Calculations.ApplianceWaterUse[8].Sum();
			}
			applianceInfoArray[_OneBathroom ? 8 : 12, 1] = "";
			// Household total in litres per day: the sum over every array in ApplianceWaterUse and
			// every entry in it.
			applianceInfoArray[_OneBathroom ? 9 : 13, 1] = _Parameters.Calculations.ApplianceWaterUse.Sum(x => x.Sum());

			// Calculate total gal/day water uses
			applianceInfoArray[0, 2] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[2].Sum());
			applianceInfoArray[1, 2] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[3].Sum());
			applianceInfoArray[2, 2] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[1].Sum());
			applianceInfoArray[3, 2] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[0].Sum());
			applianceInfoArray[4, 2] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[6].Sum());
			applianceInfoArray[5, 2] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[5].Sum());
			applianceInfoArray[6, 2] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[7].Sum());
			applianceInfoArray[7, 2] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[4].Sum());
			if (_OneBathroom == false)
			{
				applianceInfoArray[8, 2] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[10].Sum());
				applianceInfoArray[9, 2] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[9].Sum());
				applianceInfoArray[10, 2] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[11].Sum());
				applianceInfoArray[11, 2] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[8].Sum());
			}
			applianceInfoArray[_OneBathroom ? 8 : 12, 2] = "";
			applianceInfoArray[_OneBathroom ? 9 : 13, 2] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse.Sum(x => x.Sum()));

			// Calculate individual gal/day water uses (col 3 and greater)
			for (int i = 1; i <= _Parameters.NoOfPersons; i++)
			{
				// Per-person cells read element i of each appliance array, with i running from 1
				// to NoOfPersons, so each array must hold at least NoOfPersons + 1 entries. Only
				// gallons per day are given per person.
				applianceInfoArray[0, col + i] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[2][i]);
				applianceInfoArray[1, col + i] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[3][i]);
				applianceInfoArray[2, col + i] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[1][i]);
				applianceInfoArray[3, col + i] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[0][i]);
				applianceInfoArray[4, col + i] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[6][i]);
				applianceInfoArray[5, col + i] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[5][i]);
				applianceInfoArray[6, col + i] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[7][i]);
				applianceInfoArray[7, col + i] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[4][i]);
				if (_OneBathroom == false)
				{
					applianceInfoArray[8, col + i] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[10][i]);
					applianceInfoArray[9, col + i] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[9][i]);
					applianceInfoArray[10, col + i] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[11][i]);
					applianceInfoArray[11, col + i] = UnitConversions.ConvertLiterPerDayToGalPerDay(_Parameters.Calculations.ApplianceWaterUse[8][i]);
				}
				applianceInfoArray[_OneBathroom ? 8 : 12, col + i] = "";
				// Each person's total adds that person's litres across appliance indices 0 to
				// NumberOfAppliances − 1 and converts once at the end. For example, 40 L from the
				// shower and 10 L from the toilet give 50 L, converted to gallons.
				double _wateruse = 0;
				for (int j = 0; j < _Parameters.NumberOfAppliances; j++)
				{
					_wateruse += _Parameters.Calculations.ApplianceWaterUse[j][i];
				}
				applianceInfoArray[_OneBathroom ? 9 : 13, col + i] = UnitConversions.ConvertLiterPerDayToGalPerDay(_wateruse);
			}
		}


		/// <summary>
		/// Function that generates the array with the site and scenario information and fills in the provided empty array
		/// </summary>
		/// <param name="data"></param>
		/// <param name="scenarioArray"></param>
		/// <param name="numberOfRows"></param>
		/// <param name="numberOfColumns"></param>
		public void GetScenarioData(ResReportData data, ref object[,] scenarioArray, int numberOfRows, int numberOfColumns)
		{
			// Site information rows 1-7
			scenarioArray[0, 0] = "Site Information";
			// Column 0 holds labels and column 1 holds values. Rows 0–6 are site details ending in
			// a blank spacer row, and rows 7–16 are scenario settings.
			scenarioArray[1, 0] = "Site Name";
			scenarioArray[2, 0] = "Address";
			scenarioArray[3, 0] = "CASRN";
			scenarioArray[4, 0] = "Contaminant";
			scenarioArray[5, 0] = "Synonym";
			scenarioArray[6, 0] = "";

			scenarioArray[0, 1] = "";
			scenarioArray[1, 1] = data.SiteName;
			scenarioArray[2, 1] = data.SiteFullAddress;
			scenarioArray[3, 1] = data.ChemicalCasNumber;
			scenarioArray[4, 1] = data.ChemicalName;
			scenarioArray[5, 1] = data.ChemicalInfo;
			scenarioArray[6, 1] = "";

			// Scenarrio information
			scenarioArray[7, 0] = "Scenario Information";
			scenarioArray[8, 0] = "Water concentration";
			scenarioArray[9, 0] = "Outdoor air concentration";
			scenarioArray[10, 0] = "µg/m³ to ppb conversion factor";
			scenarioArray[11, 0] = "Fan off/ on?";
			scenarioArray[12, 0] = "Bathroom door closed/ open?";
			scenarioArray[13, 0] = "Scenario";
			scenarioArray[14, 0] = "Scenario description";
			scenarioArray[15, 0] = "Number of bathrooms";
			scenarioArray[16, 0] = "Target person";

			scenarioArray[7, 1] = "";
			// Water and air concentrations are copied as held in Data, with no unit conversion
			// here.
			scenarioArray[8, 1] = data.ConcentrationInWater;
			scenarioArray[9, 1] = data.ConcentrationInAir;
			// The factor comes from converting exactly 1 µg/m³ with the contaminant's molecular
			// weight, so the cell states how many ppb one µg/m³ equals, formatted by the default
			// ToString.
			scenarioArray[10, 1] = "1 µg/m³ = " + UnitConversions.ConvertUGM3ToPpb(1, data.Parameters.MolecularWeight).ToString() + " ppb";
			scenarioArray[11, 1] = "Fan " + (data.Parameters.IsFanOn ? "on" : "off");
			scenarioArray[12, 1] = "Door " + (data.Parameters.IsDoorClosed ? "closed" : "open");
			// When ParameterIsDefault["ModifiedScenario"] is true the scenario name is shown as
			// stored. Otherwise it is lower-cased and prefixed with "Modified ", so a scenario
			// named "Typical" becomes "Modified typical".
			scenarioArray[13, 1] = (data.ParameterIsDefault["ModifiedScenario"] ? data.ResScenario.ScenarioName.ToString() : "Modified " + data.ResScenario.ScenarioName.ToString().ToLower());
			scenarioArray[14, 1] = data.ResScenario.ScenarioDescription;
			scenarioArray[15, 1] = data.Parameters.NumberOfBathrooms;
			// Shows the target person as selected by the user, from UserSelectionForTargetPerson;
			// the concentration and intake sheets index by TargetPersonID instead.
			scenarioArray[16, 1] = data.Parameters.UserSelectionForTargetPerson;
		}
	}
}
