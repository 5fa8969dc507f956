/*
 * Partial report generator: callers can only write the report data, and only the class itself sets
 * the content flags.
 */
namespace Interface.Helpers.Report
{
	public partial class CsbReportGenerator : ReportGeneratorBase
	{
		#region Fields
		/// <summary>
		/// The t specifier emits one letter of the AM/PM designator; the literal .m. follows it.
		/// </summary>
		public const string StandardTimeFormat = "{0:h:mm:ss t}.m.";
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
