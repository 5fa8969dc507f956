/*
 * Splits the scenario results into a first and second group of four for layout, and holds the
 * report's flags and counts.
 */
using System.Linq;

namespace Interface.Helpers.Report
{
public partial class ResReportGenerator : ReportGeneratorBase
{
	public const string StandardTimeFormat = "{0:h:mm t}.m.";

	public ResReportData[] AllReports { private get; set; }

	/// <summary>
	/// With zero or one report, the array itself is returned; six reports give items 0 to 3.
	/// </summary>
	public ResReportData[] FirstFourReports { get => AllReports.Length > 1 ? AllReports.Take(4).ToArray() : AllReports; }

	/// <summary>
	/// Six reports give items 4 and 5; four or fewer give an empty array.
	/// </summary>
	public ResReportData[] LastFourReports { get => AllReports.Length > 4 ? AllReports.Skip(4).Take(4).ToArray() : new ResReportData[0]; }

	public int NumberOfReports { get; private set; }
	public bool IsDefaultReport { get; private set; }
	public bool IsMostHighlyExposed { get; private set; }
	public int NumberOfUnitsRows { get; private set; }
	public bool Is1PersonReport { get; private set; }
	public bool IsScenarioParametersOnlyReport { get; private set; }
}
}
