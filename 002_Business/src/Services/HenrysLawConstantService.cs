/*
 * Finds a Henry's law constant by its effective CAS number and resets overrides. It nulls
 * CustomHLC on built-in rows and deletes rows marked custom, using two saves.
 */
using BusinessObjects.Model;
using Core.Interfaces;
using System.Linq;

namespace Business.Services
{
    /// <summary>
    /// Business class for Henry's Law Constants
    /// </summary>
    public class HenrysLawConstantService : BaseService<HenrysLawConstant>, IHenrysLawConstantService
    {
        public HenrysLawConstantService(bool shouldOpenPersistentConnection) : base(shouldOpenPersistentConnection)
        {
        }

        public HenrysLawConstantService() : this(true)
        {
        }

        public HenrysLawConstant GetHenrysLawConstantByCasNumber(string casNumber)
        {
            // The effective number is CustomCASNumber unless it is null or empty. With
            // CustomCASNumber empty and CASNumber A, the row matches A. Returns null if no row
            // matches.
            return GetAllReadOnly().Where(c => (c.CustomCASNumber == null || c.CustomCASNumber == "" ? c.CASNumber : c.CustomCASNumber) == casNumber).FirstOrDefault();
        }

        public void ResetAll()
        {
            // Reset all "non-custom" HLC values first.
            DbContext.HenrysLawConstants.Where(c => !c.IsCustom).ToList().ForEach(c => c.CustomHLC = null);
            // Committed before the delete runs, so the two steps do not form one transaction.
            DbContext.SaveChanges();

            // Delete all "custom" HLC values
            DbContext.HenrysLawConstants.RemoveRange(DbContext.HenrysLawConstants.Where(c => c.IsCustom).ToList());
            DbContext.SaveChanges();
        }
    }
}
