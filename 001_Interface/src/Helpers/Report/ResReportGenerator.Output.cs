/*
 * Passes the output target unchanged to Builder.OutputReport, adding no logic of its own.
 */
using Data;

namespace Interface.Helpers.Report;

public partial class ResReportGenerator : ReportGeneratorBase
{
    public void OutputReport(object outputTo)
    {
        this.Builder.OutputReport(outputTo);
    }
}
