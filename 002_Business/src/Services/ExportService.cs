/*
 * Reads reference tables and scenarios for export. Each list method loads every row of one table
 * into memory. Single-row lookups by CAS number accept a match on either CustomCASNumber or
 * CASNumber, unlike the effective-number rule in the per-table services. They return null when no
 * row matches.
 */
using BusinessObjects.Model;
using Core;
using Core.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Business.Services
{
    /// <summary>
    /// Export/Import service.
    /// </summary>
    public class ExportService : BaseService<ResScenario>
    {
        public ExportService(bool shouldOpenPersistentConnection) : base(shouldOpenPersistentConnection)
        {
        }

        public ExportService() : this(true)
        {
        }

        public List<AgeGroup> GetAgeGroups()
        {
            return DbContext.AgeGroups.ToList();
        }

        public List<ResApplianceDetail> GetApplianceDetails()
        {
            return DbContext.ResApplianceDetails.ToList();
        }

        public List<Chemical> GetChemicals()
        {
            return DbContext.Chemicals.ToList();
        }

        public Chemical GetChemical(string casNumber)
        {
            // Matches either column, so when several rows fit, whichever row the query yields
            // first is returned. For example, B finds a row whose CASNumber is B even if that row
            // also has a custom number.
            return DbContext.Chemicals.Where(c => c.CustomCASNumber == casNumber || c.CASNumber == casNumber)?.FirstOrDefault();
        }

        public List<ChemicalSynonym> GetChemicalSynonyms(string casNumber)
        {
            // Synonyms are matched only on CASNumber, never on a custom number.
            return DbContext.ChemicalSynonyms.Where(c => c.CASNumber == casNumber).ToList();
        }

        public List<CustomSetting> GetCustomSettings()
        {
            return DbContext.CustomSettings.ToList();
        }

        public List<DermalCoefficient> GetDermalCoefficients()
        {
            return DbContext.DermalCoefficients.ToList();
        }

        public DermalCoefficient GetDermalCoefficient(string casNumber)
        {
            // Uses the same either-column match as GetChemical.
            return DbContext.DermalCoefficients.Where(c => c.CustomCASNumber == casNumber || c.CASNumber == casNumber)?.FirstOrDefault();
        }

        public List<FractionalRelease> GetFractionalReleases()
        {
            return DbContext.FractionalReleases.ToList();
        }

        public FractionalRelease GetFractionalRelease(string casNumber)
        {
            return DbContext.FractionalReleases.Where(c => c.CustomCASNumber == casNumber || c.CASNumber == casNumber)?.FirstOrDefault();
        }

        public List<HenrysLawConstant> GetHenrysLawConstants()
        {
            return DbContext.HenrysLawConstants.ToList();
        }

        public HenrysLawConstant GetHenrysLawConstant(string casNumber)
        {
            return DbContext.HenrysLawConstants.Where(c => c.CustomCASNumber == casNumber || c.CASNumber == casNumber)?.FirstOrDefault();
        }

        public ResHouseDetail GetHouseDetail()
        {
            // Returns the first house detail row the query yields, or null if the table is empty.
            return DbContext.ResHouseDetails.FirstOrDefault();
        }

        public List<ResScenario> GetResScenarios()
        {
            return DbContext.ResScenarios.ToList();
        }

        public ResScenario GetResScenario(int scenarioId)
        {
            // Returns null when no scenario has this ScenarioId.
            return DbContext.ResScenarios.Where(s => s.ScenarioId == scenarioId).FirstOrDefault();
        }

        public CsbScenario GetCsbScenario(int scenarioId)
        {
            // Reads from the CsbScenarios table, not the ResScenario type given to the base class.
            // Returns null when no row has this ScenarioId.
            return DbContext.CsbScenarios.Where(s => s.ScenarioId == scenarioId).FirstOrDefault();
        }
    }
}
