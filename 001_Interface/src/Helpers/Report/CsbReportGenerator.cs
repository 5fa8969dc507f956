/*
 * Partial report generator: callers can only write the report data, and only the class itself sets
 * the content flags.
 */
namespace Interface.Helpers.Report
{
	public partial class CsbReportGenerator : ReportGeneratorBase
	{
		#region Fields
		public const string HoursMinutesTimeFormat = "{0:h:mm t}.m.";
		#endregion

		#region Properties
		public CsbReportData Report { private get; set; }
		public bool IsShowerScenario { get; private set; }
		public bool IsDefaultScenario { get; private set; }
		public bool IsModified { get; private set; }
		public bool IsOtherBuilding { get; private set; }
		public bool ShowSeparateShowerBathroomStats { get; private set; }
		#endregion
	}
}
