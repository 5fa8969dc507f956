using BusinessObjects;
using BusinessObjects.Model;
using Core.Interfaces;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Business.Services
{
    /// <summary>
    /// Business class for Chemicals
    /// </summary>
    public class ChemicalService : BaseService<Chemical>, IChemicalService
    {
        public ChemicalService(bool shouldOpenPersistentConnection) : base(shouldOpenPersistentConnection)
        {
        }

        public ChemicalService() : this(true)
        {
        }

        /// <summary>
        /// One row per chemical and one per synonym, ordered by CombinedName. A custom name, CAS
        /// number, weight or type replaces the stored one. A chemical's own row has an empty
        /// Synonym, and a synonym row is named "synonym (chemical name)".
        /// </summary>
        public List<ChemicalInfo> LoadChemicals()
        {
            var synonyms = DbContext.ChemicalSynonyms.AsNoTracking().ToList();
            var chemicalInfos = new List<ChemicalInfo>();

            foreach (var chemical in GetAllReadOnly().ToList())
            {
                var chemicalName = string.IsNullOrEmpty(chemical.CustomChemicalName) ? chemical.ChemicalName : chemical.CustomChemicalName;
                var chemicalInfo = new ChemicalInfo
                {
                    CombinedName = chemical.IsCustom ? $"{chemicalName} (Custom)" : chemicalName,
                    ChemicalName = chemicalName,
                    Synonym = string.Empty,
                    CASNumber = string.IsNullOrEmpty(chemical.CustomCASNumber) ? chemical.CASNumber : chemical.CustomCASNumber,
                    MolecularWeight = chemical.CustomMolecularWeight ?? chemical.MolecularWeight,
                    ChemicalType = chemical.CustomChemicalType ?? chemical.ChemicalType,
                    IsCustom = chemical.IsCustom,
                    IsInPHAST = chemical.IsInPHAST
                };
                chemicalInfos.Add(chemicalInfo);

                chemicalInfos.AddRange(synonyms.Where(s => s.CASNumber == chemical.CASNumber).Select(s => new ChemicalInfo
                {
                    CombinedName = $"{s.Synonym} ({chemicalName})",
                    ChemicalName = chemicalName,
                    Synonym = s.Synonym,
                    CASNumber = chemicalInfo.CASNumber,
                    MolecularWeight = chemicalInfo.MolecularWeight,
                    ChemicalType = chemicalInfo.ChemicalType,
                    IsSynonym = true,
                    IsCustom = chemical.IsCustom,
                    IsInPHAST = chemical.IsInPHAST
                }));
            }

            return chemicalInfos.OrderBy(c => c.CombinedName).ToList();
        }

        /// <summary>
        /// Matches on the custom CAS number when set, else the standard one; null when nothing
        /// matches. The chemical is tracked, so it can be changed and saved through this service.
        /// </summary>
        public Chemical GetChemicalByCasNumber(string casNumber)
        {
            return GetAll().Where(c => (c.CustomCASNumber == null || c.CustomCASNumber == "" ? c.CASNumber : c.CustomCASNumber) == casNumber).FirstOrDefault();
        }

        /// <summary>
        /// Inhalation needs both a fractional release and a Henry's law constant for the chemical.
        /// </summary>
        public bool CheckChemicalInhalationParameters(string casNumber)
        {
            return new FractionalReleaseService(false).GetFractionalReleaseByCasNumber(casNumber) != null
                && new HenrysLawConstantService(false).GetHenrysLawConstantByCasNumber(casNumber) != null;
        }

        /// <summary>
        /// The dermal route needs a permeability coefficient, stored or custom.
        /// </summary>
        public bool CheckChemicalDermalCoefficients(string casNumber)
        {
            var dermalCoefficient = new DermalCoefficientService(false).GetDermalCoefficientByCasNumber(casNumber);
            return dermalCoefficient != null && (dermalCoefficient.Kp != null || dermalCoefficient.CustomKp != null);
        }

        /// <summary>
        /// Non-custom chemicals lose their overrides, chemicals the user added are deleted and the
        /// Henry's law constants are reset with them.
        /// </summary>
        public void ResetAll()
        {
            // Reset all "non-custom" chemical values first.
            DbContext.Chemicals.Where(c => !c.IsCustom).ToList().ForEach(c =>
            {
                c.CustomChemicalName = null;
                c.CustomCASNumber = null;
                c.CustomMolecularWeight = null;
                c.CustomChemicalType = null;
            });

            DbContext.SaveChanges();

            // Delete all "custom" chemicals
            DbContext.Chemicals.RemoveRange(DbContext.Chemicals.Where(c => c.IsCustom).ToList());

            DbContext.SaveChanges();

            new HenrysLawConstantService(false).ResetAll();
        }
    }
}
