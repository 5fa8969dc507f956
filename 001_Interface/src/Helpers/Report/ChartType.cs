/*
 * The charts the report draws. The values are the ImageNumber of the ReportImage key under which
 * each chart's file is stored, so a key's ImageNumber casts back to its chart.
 */
namespace Interface.Helpers.Report
{
    public enum ChartType
    {
        Figure1 = 1,
        Figure2 = 2,
        InhalationHistogram_PersonsWhoShower = 4,
        InhalationHistogram_PersonsWhoDontShower = 8,
        DermalHistogram_PersonsWhoShower = 16,
        DermalHistogram_PersonsWhoDontShower = 32
    }
}
