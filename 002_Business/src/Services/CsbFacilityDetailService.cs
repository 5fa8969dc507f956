/*
 * Returns one CsbFacilityDetail row for a building type, using the read-only query of the base
 * service.
 */
using System.Linq;
using BusinessObjects;
using BusinessObjects.Model;
using Core.Interfaces;
using System.Data.Entity;
using Core;
using Core.Utilities;

namespace Business.Services
{
    public class CsbFacilityDetailService : BaseService<CsbFacilityDetail>, ICsbFacilityDetailService
    {
        public CsbFacilityDetailService(bool shouldOpenPersistentConnection) : base(shouldOpenPersistentConnection)
        {
        }

        /// <summary>
        /// Defaults to a persistent connection.
        /// </summary>
        public CsbFacilityDetailService() : this(true)
        {
        }

        public CsbFacilityDetail GetCsbFacilityDetailByBuildingType(string buildingType)
        {
            // If several rows share the type, no ordering picks among them; null when none match.
            return GetAllReadOnly().Where(c => c.BuildingType == buildingType).FirstOrDefault();
        }
    }
}
