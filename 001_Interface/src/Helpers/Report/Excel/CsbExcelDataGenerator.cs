/*
 * Fills a spreadsheet template with the results of a shower and bathroom exposure run and saves it
 * under the temporary directory. GenerateExcelData loads the template, sizes one value column per
 * facility user group and pre-fills it with blanks. It calls the Get methods to fill those arrays
 * together with their headings and definitions, then writes them to the InhalationConcentrations,
 * DermalDoses and Scenario sheets through ExcelDataBuilder. The headings and definitions are
 * repeated as blocks on the ReadMe sheet. Data, Units and FilePath must be set before the call,
 * and each call replaces Builder.
 */
using System;
using System.IO;
using System.Linq;
using Business.Calculators;
using BusinessObjects;
using Core;
using Core.Utilities;

namespace Interface.Helpers.Report.Excel;

internal class CsbExcelDataGenerator
{
    /// <summary>
    /// Replaced with a fresh builder over the template on every GenerateExcelData call, so writes
    /// from an earlier call are not carried over.
    /// </summary>
    public ExcelDataBuilder Builder;

    public CsbReportData Data;

    /// <summary>
    /// Chooses the unit of the inhalation values, headings and definitions; the dermal
    /// headings always use µg/kg/day.
    /// </summary>
    public Units Units;

    /// <summary>
    /// Combined with the temporary directory when saving, so it is normally a bare file name.
    /// </summary>
    public string FilePath;

    protected string TemplateFileName;

    protected string TemplateFilePath;

    public void GenerateExcelData()
    {
        TemplateFileName = "DataOutputTemplate_CsbScenario.xlsx";
        TemplateFilePath = Path.Combine(Files.GetDatabaseDirectory(), TemplateFileName);
        Builder = new ExcelDataBuilder(TemplateFilePath);
        // Ends as the longest group's value count plus one. For example, groups holding 1000 and
        // 998 values give 1001 rows, and the shorter column's last three cells stay blank.
        int numberOfRows = 0;
        int columnCount = Data.Parameters.FacilityUserGroups.Count();
        foreach (string scenario in Data.Parameters.FacilityUserGroups)
        {
            int nextRowCount = Data.Parameters.MonteCarloInhalationConcentrations["AverageDailyExposureConcentration_UGM3_" + scenario].Count();
            if (nextRowCount + 1 > numberOfRows)
            {
                numberOfRows = nextRowCount + 1;
            }
        }
        Object[,] inhalationExposureConcentrations = new Object[numberOfRows, columnCount];
        Object[] inhalationConcentrationHeaders = new Object[columnCount];
        Object[] inhalationConcentrationHeaderDefinitions = new Object[columnCount];
        // Pre-filling with empty strings makes the cells beyond a shorter group's values write as
        // blanks rather than nulls.
        for (int row = 0; row < numberOfRows; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                inhalationExposureConcentrations[row, column] = "";
            }
        }
        // Fills headings, definitions and values by column index in FacilityUserGroups order, so
        // column k of all three arrays describes the same group.
        GetInhalationConcentrationData(
            Data,
            ref inhalationExposureConcentrations,
            ref inhalationConcentrationHeaders,
            ref inhalationConcentrationHeaderDefinitions);
        int inhalationWorksheetRowStart = 1;
        int inhalationWorksheetColumnStart = 1;
        // Headings go on sheet row 1 with their definitions attached as cell comments on the same
        // cells; the values start on row 2.
        Builder.Write1DVectorRow(columnCount, inhalationConcentrationHeaders, "InhalationConcentrations", inhalationWorksheetRowStart, inhalationWorksheetColumnStart);
        Builder.Write1DVectorRowComments(columnCount, inhalationConcentrationHeaderDefinitions, "InhalationConcentrations", inhalationWorksheetRowStart, inhalationWorksheetColumnStart);
        inhalationWorksheetRowStart = 2;
        inhalationWorksheetColumnStart = 1;
        Builder.Write2DArray(numberOfRows, columnCount, inhalationExposureConcentrations, "InhalationConcentrations", inhalationWorksheetRowStart, inhalationWorksheetColumnStart);

        inhalationWorksheetRowStart = 1;
        inhalationWorksheetColumnStart = 1;
        // The ReadMe blocks use fixed offsets: this one takes rows 1–4 (title, column letters,
        // headings, definitions), the dermal block starts at row 7 and the scenario block at row
        // 13. Adding rows to one block means shifting the starts that follow it.
        Builder.WriteCell("Inhalation Concentrations Worksheet", "ReadMe", inhalationWorksheetRowStart, inhalationWorksheetColumnStart);
        Builder.WriteColumnLetters(columnCount, "ReadMe", inhalationWorksheetRowStart + 1, inhalationWorksheetColumnStart);
        Builder.Write1DVectorRow(
            columnCount,
            inhalationConcentrationHeaders,
            "ReadMe",
            inhalationWorksheetRowStart + 2,
            inhalationWorksheetColumnStart);
        Builder.Write1DVectorRow(
            columnCount,
            inhalationConcentrationHeaderDefinitions,
            "ReadMe",
            inhalationWorksheetRowStart + 3,
            inhalationWorksheetColumnStart);

        // numberOfRows is not reset, so the dermal array is at least as tall as the inhalation
        // array. For example, with 1001 inhalation rows and 500 dermal values per group, the
        // dermal sheet still gets 1001 rows, mostly blank.
        foreach (string scenario in Data.Parameters.FacilityUserGroups)
        {
            int nextRowCount = Data.Parameters.MonteCarloDermalDoses["MaximumDose_" + scenario].Count();
            if (nextRowCount + 1 > numberOfRows)
            {
                numberOfRows = nextRowCount + 1;
            }
        }
        Object[,] dermalDoses = new Object[numberOfRows, columnCount];
        Object[] dermalDoseHeaders = new Object[columnCount];
        Object[] dermalDoseHeaderDefinitions = new Object[columnCount];
        for (int row = 0; row < numberOfRows; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                dermalDoses[row, column] = "";
            }
        }
        GetDermalDoseData(
            Data,
            ref dermalDoses,
            ref dermalDoseHeaders, 
            ref dermalDoseHeaderDefinitions);

        int dermalWorksheetRowStart = 1;
        int dermalWorksheetColumnStart = 1;
        Builder.Write1DVectorRow(columnCount, dermalDoseHeaders, "DermalDoses", dermalWorksheetRowStart, dermalWorksheetColumnStart);
        Builder.Write1DVectorRowComments(columnCount, dermalDoseHeaderDefinitions, "DermalDoses", dermalWorksheetRowStart, dermalWorksheetColumnStart);
        dermalWorksheetRowStart = 2;
        dermalWorksheetColumnStart = 1;
        Builder.Write2DArray(numberOfRows, columnCount, dermalDoses, "DermalDoses", dermalWorksheetRowStart, dermalWorksheetColumnStart);

        dermalWorksheetRowStart = 7;
        dermalWorksheetColumnStart = 1;
        Builder.WriteCell("Dermal Doses Worksheet", "ReadMe", dermalWorksheetRowStart, dermalWorksheetColumnStart);
        Builder.WriteColumnLetters(columnCount, "ReadMe", dermalWorksheetRowStart + 1, dermalWorksheetColumnStart);
        Builder.Write1DVectorRow(
            columnCount,
            dermalDoseHeaders,
            "ReadMe",
            dermalWorksheetRowStart + 2,
            dermalWorksheetColumnStart);
        Builder.Write1DVectorRow(
            columnCount,
            dermalDoseHeaderDefinitions,
            "ReadMe",
            dermalWorksheetRowStart + 3,
            dermalWorksheetColumnStart);

        // These fixed dimensions must match the highest row index GetScenarioData writes (16) and
        // its two columns; adding a label row means raising this count too.
        numberOfRows = 17;
        columnCount = 2;
        Object[,] scenarioArray = new Object[numberOfRows, columnCount];
        GetScenarioData(
            Data,
            ref scenarioArray,
            numberOfRows,
            columnCount);

        int scenarioWorksheetRowStart = 1;
        int scenarioWorksheetColumnStart = 1;
        Builder.Write2DArray(numberOfRows, columnCount, scenarioArray, "Scenario", scenarioWorksheetRowStart, scenarioWorksheetColumnStart);

        scenarioWorksheetRowStart = 13;
        scenarioWorksheetColumnStart = 1;
        Builder.WriteCell("Scenario Worksheet", "ReadMe", scenarioWorksheetRowStart, scenarioWorksheetColumnStart);
        Builder.WriteCell("Site and Scenario Information", "ReadMe", scenarioWorksheetRowStart + 1, scenarioWorksheetColumnStart);
        // The free-text scenario description lands on ReadMe row 15, under the two fixed title
        // lines.
        Builder.WriteCell(this.Data.CsbScenario.ScenarioDescription, "ReadMe", scenarioWorksheetRowStart + 2, scenarioWorksheetColumnStart);

        // Relative to the temporary directory; an absolute FilePath would make Path.Combine ignore
        // that directory.
        string fullFilePath = Path.Combine(Files.GetTemporaryDirectory(), FilePath);
        Builder.SaveExcelData(fullFilePath);
    }

    /// <summary>
    /// Get parameter options and values and define the headers (column names) and header definitions
    /// </summary>
    public void GetInhalationConcentrationData(CsbReportData data, ref Object[,] inhConcArray, ref Object[] inhConcHeaders, ref Object[] inhConcHeaderDefinitions)
    {
        ModelParameters parameters = data.Parameters;
        // One pass per facility user group; the group's position in the list becomes its column
        // index in all three arrays.
        for(int col = 0; col < parameters.FacilityUserGroups.Count(); col++)
        {
            string scenario = parameters.FacilityUserGroups[col];
            // With a communal shower, every group other than "PersonsWhoShower" is labelled as not
            // showering. Without one, every column gets "All Facility Users", so several groups
            // would share one heading.
            string heading = parameters.CsbScenario.HasCommunalShower
                ? (scenario == "PersonsWhoShower" ? "Persons Who Shower" : "Persons Who Do Not Shower")
                : "All Facility Users";
            inhConcHeaders[col] = "Inhalation Concentrations for " + heading + " (" + (Units == Units.English ? "ppb" : "µg/m³") + ")";
            // The heading is lower-cased so it reads naturally mid-sentence.
            inhConcHeaderDefinitions[col] = String.Format("The calculated inhalation daily exposure concentration, in units of {0}, for {1} in all Monte Carlo iterations.",
                Units == Units.English ? "parts per billion (ppb)" : "micrograms per cubic meter (µg/m³)",
                heading.ToLower());

            // Rows restart at 0 for each column. The array must have at least as many rows as the
            // group has values, or the write below throws IndexOutOfRangeException.
            int row = 0;
            foreach (float value in parameters.MonteCarloInhalationConcentrations["AverageDailyExposureConcentration_UGM3_" + scenario])
            {
                // Each float is widened to double before it is stored as a boxed cell value, and
                // converted from µg/m³ to ppb when the units are English, as its heading says.
                double outputValue = Units == Units.English ? UnitConversions.ConvertUGM3ToPpb(value, parameters.MolecularWeight) : (double)value;

                inhConcArray[row, col] = outputValue;
                row++;
            }
        }
    }
    
    /// <summary>
    /// Follows the same column-per-group pattern as GetInhalationConcentrationData, but reads the
    /// "MaximumDose_" series and always labels the unit µg/kg/day.
    /// </summary>
    public void GetDermalDoseData(CsbReportData data, ref Object[,] dermDoseArray, ref Object[] dermDoseHeaders, ref Object[] dermDoseHeaderDefinitions)
    {
        ModelParameters parameters = data.Parameters;
        for(int col = 0; col < parameters.FacilityUserGroups.Count(); col++)
        {
            string scenario = parameters.FacilityUserGroups[col];
            string heading = data.Parameters.CsbScenario.HasCommunalShower
                ? (scenario == "PersonsWhoShower" ? "Persons Who Shower" : "Persons Who Do Not Shower")
                : "All Facility Users";
            dermDoseHeaders[col] = "Dermal Doses for " + heading + " (µg/kg/day)";
            // The heading is lower-cased here too so it fits mid-sentence in the definition.
            dermDoseHeaderDefinitions[col] = string.Format("The highest administered dermal dose, in units of micrograms per kilograms per day (µg/kg/day), for {0} in all Monte Carlo iterations.",
                heading.ToLower());

            // Rows restart at 0 for each column, so the array needs at least as many rows as the
            // group's longest dose list.
            int row = 0;
            foreach (float value in parameters.MonteCarloDermalDoses["MaximumDose_"+scenario])
            {
                double outputValue = (double)value;

                dermDoseArray[row, col] = outputValue;
                row++;
            }
        }
    }
    
    /// <summary>
    /// Lays out a two-column label/value table on fixed rows 0–16. The array passed in must be at
    /// least 17 by 2, because every cell is addressed directly.
    /// </summary>
    public void GetScenarioData(
        CsbReportData data,
        ref Object[,] scenarioArray,
        int numberOfRows,
        int numberOfColumns)
    {
        // Site Info Section
        scenarioArray[0, 0] = "Site Information";
        scenarioArray[1, 0] = "Site Name";
        scenarioArray[2, 0] = "Address";
        scenarioArray[3, 0] = "CASRN";
        scenarioArray[4, 0] = "Contaminant";
        scenarioArray[5, 0] = "Synonym";
        // The empty row separates the site section from the model input section on the sheet.
        scenarioArray[6, 0] = ""; 
        scenarioArray[0, 1] = "";
        scenarioArray[1, 1] = data.SiteName;
        scenarioArray[2, 1] = data.SiteFullAddress;
        scenarioArray[3, 1] = data.ChemicalCasNumber;
        scenarioArray[4, 1] = data.ChemicalName;
        scenarioArray[5, 1] = data.ChemicalInfo;
        scenarioArray[6, 1] = "";
        
        scenarioArray[7, 0] = "Model Input Information";
        scenarioArray[8, 0] = "Chemical properties";
        scenarioArray[9, 0] = "Exposure routes available";
        scenarioArray[10, 0] = "Water concentration";
        scenarioArray[11, 0] = "Outdoor air concentration";
        scenarioArray[12, 0] = "Main building air concentration";
        scenarioArray[13, 0] = "Scenario type";
        scenarioArray[14, 0] = "Building type";
        scenarioArray[15, 0] = "Number of persons using the facility";
        scenarioArray[16, 0] = "Number of Monte Carlo iterations";
        
        scenarioArray[7, 1] = "";
        // Reports one flag for the whole chemical property set rather than one per property.
        scenarioArray[8, 1] = data.ParameterIsDefault["AllChemicalProperties"] ? "Default" : "Custom";
        scenarioArray[9, 1] = data.Parameters.ExposureRoutesAvailable;
        scenarioArray[10, 1] = data.ConcentrationInWater;
        scenarioArray[11, 1] = data.ConcentrationInAir;
        scenarioArray[12, 1] = data.ConcentrationInMainBuilding;
        // Built from three words and then trimmed. For example, with the ModifiedScenario flag
        // true, the default scenario and a communal shower, the text is " Default Communal Shower
        // and Locker Room Scenario", and Trim drops the leading space. With that flag false, a
        // custom scenario and no shower, it reads "Modified Custom Communal Bathroom Scenario".
        scenarioArray[13, 1] = $"{(data.ParameterIsDefault["ModifiedScenario"] ? string.Empty : "Modified")} {(data.Parameters.IsDefaultScenario ? "Default" : "Custom")} {(data.Parameters.CsbScenario.HasCommunalShower ? "Communal Shower and Locker Room" : "Communal Bathroom")} Scenario".Trim().CapitalizeFirstCharacter();
        scenarioArray[14, 1] = data.Parameters.CsbScenario.BuildingType;
        // The value is stored as the model object gives it, so the cell's type follows that
        // property's type.
        scenarioArray[15, 1] = data.Parameters.NoOfPersons;
        scenarioArray[16, 1] = data.Parameters.NumberOfMonteCarloIterations;
    }
}
