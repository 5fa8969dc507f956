using System.Collections.Generic;
using BusinessObjects.Model;

namespace BusinessObjects.ExportToPhast
{
    /// <summary>
    /// Everything a scenario export file carries: the reports with their results, and the data
    /// tables and settings they were computed from.
    /// </summary>
    public class Export
    {
        public List<Report> Reports { get; set; }

        public List<AgeGroup> AgeGroups { get; set; }

        public List<ResApplianceDetail> ApplianceDetails { get; set; }

        public Chemical Chemical { get; set; }

        public List<ChemicalSynonym> ChemicalSynonyms { get; set; }

        /// <summary>
        /// The settings as a tree: each part of a setting name is one level, and the last part
        /// holds the value.
        /// </summary>
        public Dictionary<string, dynamic> CustomSettings { get; set; }

        public DermalCoefficient DermalCoefficient { get; set; }

        public FractionalRelease FractionalRelease { get; set; }

        public HenrysLawConstant HenrysLawConstant { get; set; }

        public ResHouseDetail HouseDetail { get; set; }

        public List<ResScenario> ResScenarios { get; set; }

        public CsbScenario CsbScenario { get; set; }

        public Custom Custom { get; set; }
    }
}
