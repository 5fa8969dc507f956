using System.Collections.Generic;

namespace BusinessObjects.ExportToPhast
{
    /// <summary>
    /// One exported report: its scenario, target person and results.
    /// </summary>
    public class Report
    {
        public int? Index { get; set; }

        public int ScenarioId { get; set; }

        public bool IsDefaultReport { get; set; }

        public string ExposureRoutesAvailable { get; set; }

        public string FacilityUserGroup { get; set; }

        public int TargetPersonNumber { get; set; }

        public string UserSelectionForTargetPerson { get; set; }

        public int MostHighlyExposedPersonNumber { get; set; }

        public string MainActivities { get; set; }

        public string TargetPersonMainActivitiesText { get; set; }

        public List<Results> Results { get; set; }

        public List<Exposure> Exposure { get; set; }

        public List<MonteCarloResult> MonteCarloResults { get; set; }

        /// <summary>
        /// Ids of the age groups that have no results in this report.
        /// </summary>
        public List<int> AgeGroupIdsToExclude { get; set; }

        public string AgeGroupsToExcludeMessage { get; set; }
    }
}
