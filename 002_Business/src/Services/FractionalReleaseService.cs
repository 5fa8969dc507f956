/*
 * Finds a fractional release by its effective CAS number and resets overrides. Built-in rows have
 * their seven custom release fields cleared, covering shower, bath sink, tub, toilet, cloth wash,
 * dish wash and kitchen sink. Rows marked custom are deleted.
 */
using BusinessObjects.Model;
using Core.Interfaces;
using System.Linq;

namespace Business.Services
{
    /// <summary>
    /// Business class for Fractional Releases
    /// </summary>
    public class FractionalReleaseService : BaseService<FractionalRelease>, IFractionalReleaseService
    {
        public FractionalReleaseService(bool shouldOpenPersistentConnection) : base(shouldOpenPersistentConnection)
        {
        }

        public FractionalReleaseService() : this(true)
        {
        }

        public FractionalRelease GetFractionalReleaseByCasNumber(string casNumber)
        {
            // Compares against CustomCASNumber when it is non-empty, otherwise CASNumber, so an
            // overridden row no longer answers to its original number. Returns null if nothing
            // matches.
            return GetAllReadOnly().Where(c => (c.CustomCASNumber == null || c.CustomCASNumber == "" ? c.CASNumber : c.CustomCASNumber) == casNumber).FirstOrDefault();
        }

        public void ResetAll()
        {
            // Reset all "non-custom" fractional release values first.
            DbContext.FractionalReleases.Where(c => !c.IsCustom).ToList().ForEach(c =>
            {
                c.CustomFrShower = null;
                c.CustomFrBathsink = null;
                c.CustomFrBathTub = null;
                c.CustomFrToilet = null;
                c.CustomFrClothWash = null;
                c.CustomFrDishWash = null;
                c.CustomFrKitchsink = null;
            });

            // Saves the cleared fields first. If the later save fails, they stay cleared while the
            // custom rows remain.
            DbContext.SaveChanges();

            // Delete all "custom" fractional release values
            DbContext.FractionalReleases.RemoveRange(DbContext.FractionalReleases.Where(c => c.IsCustom).ToList());

            DbContext.SaveChanges();
        }
    }
}
