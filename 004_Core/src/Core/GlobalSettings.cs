using System.Collections.Generic;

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
