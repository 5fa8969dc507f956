/*
 * Looks up dermal coefficients by their effective CAS number and resets user changes. Built-in
 * rows lose their custom Kp, FA and ABSGI values, and rows marked custom are deleted.
 */
using BusinessObjects.Model;
using Core.Interfaces;
using System.Linq;

namespace Business.Services
{
    /// <summary>
    /// Business class for Dermal Coefficients
    /// </summary>
    public class DermalCoefficientService : BaseService<DermalCoefficient>, IDermalCoefficientService
    {
        public DermalCoefficientService(bool shouldOpenPersistentConnection) : base(shouldOpenPersistentConnection)
        {
        }

        public DermalCoefficientService() : this(true)
        {
        }

        public DermalCoefficient GetDermalCoefficientByCasNumber(string casNumber)
        {
            // The effective CAS number is CustomCASNumber unless it is null or empty, otherwise
            // CASNumber. For example, a row with CASNumber A and CustomCASNumber B matches only B.
            // Returns null if no row matches.
            return GetAllReadOnly().Where(c => (c.CustomCASNumber == null || c.CustomCASNumber == "" ? c.CASNumber : c.CustomCASNumber) == casNumber).FirstOrDefault();
        }

        public void ResetAll()
        {
            // Reset all "non-custom" dermal coefficient values first.
            DbContext.DermalCoefficients.Where(c => !c.IsCustom).ToList().ForEach(c =>
            {
                c.CustomKp = null;
                c.CustomFA = null;
                c.CustomABSGI = null;
            });

            // This save commits the cleared values on their own, so if the delete below fails,
            // those values stay cleared.
            DbContext.SaveChanges();

            // Delete all "custom" dermal coefficient values
            DbContext.DermalCoefficients.RemoveRange(DbContext.DermalCoefficients.Where(c => c.IsCustom).ToList());

            DbContext.SaveChanges();
        }
    }
}
