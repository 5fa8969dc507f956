using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

namespace Core
{
    /// <summary>
    /// Settings of the running session, shared by every part of the program.
    /// </summary>
    public static class GlobalSettings
    {
        /// <summary>
        /// The working copy of the scenario database that every service opens.
        /// </summary>
        public static string TemporaryDatabaseFilename { get; set; }

        /// <summary>
        /// The user's scenario file that a save writes to, or null while the scenario has never
        /// been saved or opened.
        /// </summary>
        public static string SavedDatabaseFilename { get; set; }

        /// <summary>
        /// The window title: the program's title, followed by the name of the saved scenario file
        /// once there is one.
        /// </summary>
        public static string ApplicationTitle => string.IsNullOrEmpty(SavedDatabaseFilename) ? Constants.Title : $"{Constants.Title} - {Path.GetFileName(SavedDatabaseFilename)}";

        /// <summary>
        /// The settings tab that was open when the report screen was shown, so Back reopens it.
        /// </summary>
        public static int LastTabIndex { get; set; }

        /// <summary>
        /// The report data of the last run, which the report screen, the exports and the figures
        /// read.
        /// </summary>
        public static object[] CurrentReports { get; set; } = new object[0];

        /// <summary>
        /// The report data of the last default run.
        /// </summary>
        public static object[] DefaultReports { get; set; } = new object[0];

        /// <summary>
        /// Paths of the chart images drawn for the reports, so a chart is drawn once per scenario,
        /// fan state and image.
        /// </summary>
        public static ConcurrentDictionary<ReportImage, string> CurrentChartImages { get; } = new ConcurrentDictionary<ReportImage, string>();

        /// <summary>
        /// Paths of the activity pattern figures, by figure number ("3", "3.1", "3.2").
        /// </summary>
        public static ConcurrentDictionary<string, string> CurrentFigureImages { get; } = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Hands every report of the chosen sets to <paramref name="cleanUp"/> (slots left empty
        /// by a cancelled run are skipped) and empties those sets; with
        /// <paramref name="images"/> it also forgets the chart and figure images.
        /// </summary>
        public static void CleanSettings(bool defaultReports, bool currentReports, bool images, Action<object> cleanUp)
        {
            if (defaultReports)
            {
                DefaultReports = CleanReports(DefaultReports, cleanUp);
            }

            if (currentReports)
            {
                CurrentReports = CleanReports(CurrentReports, cleanUp);
            }

            if (images)
            {
                CurrentChartImages.Clear();
                CurrentFigureImages.Clear();
            }
        }

        private static object[] CleanReports(object[] reports, Action<object> cleanUp)
        {
            foreach (var report in reports)
            {
                if (report != null)
                {
                    cleanUp(report);
                }
            }

            return new object[0];
        }

        /// <summary>
        /// The override settings of the default residential report's reasonable maximum exposure
        /// (RME) reports: the one-person household (scenario 21) and the family of four (scenario
        /// 26), each with the bathroom fan off and on. They are the report's first four reports.
        /// </summary>
        public static Dictionary<string, string>[] DefaultReportRmeSettings { get; } =
        {
            new Dictionary<string, string> { { "ResScenario.ScenarioId", "21" }, { "ResScenario.IsFanOn", "False" } },
            new Dictionary<string, string> { { "ResScenario.ScenarioId", "21" }, { "ResScenario.IsFanOn", "True" } },
            new Dictionary<string, string> { { "ResScenario.ScenarioId", "26" }, { "ResScenario.IsFanOn", "False" } },
            new Dictionary<string, string> { { "ResScenario.ScenarioId", "26" }, { "ResScenario.IsFanOn", "True" } }
        };

        /// <summary>
        /// The override settings of the default residential report's central tendency (CTE)
        /// reports: the same households as the RME reports (scenarios 1 and 6), fan off and on.
        /// They are the report's last four reports.
        /// </summary>
        public static Dictionary<string, string>[] DefaultReportCteSettings { get; } =
        {
            new Dictionary<string, string> { { "ResScenario.ScenarioId", "1" }, { "ResScenario.IsFanOn", "False" } },
            new Dictionary<string, string> { { "ResScenario.ScenarioId", "1" }, { "ResScenario.IsFanOn", "True" } },
            new Dictionary<string, string> { { "ResScenario.ScenarioId", "6" }, { "ResScenario.IsFanOn", "False" } },
            new Dictionary<string, string> { { "ResScenario.ScenarioId", "6" }, { "ResScenario.IsFanOn", "True" } }
        };
    }
}
