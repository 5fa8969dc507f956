/*
 * Finds every CsbExposureFactor row whose building type equals the given string, using the
 * read-only query of the base service.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects;
using BusinessObjects.Model;
using Core.Interfaces;
using System.Data.Entity;
using Core;
using Core.Utilities;

namespace Business.Services
{
    public class CsbExposureFactorService : BaseService<CsbExposureFactor>, ICsbExposureFactorService
    {
        public CsbExposureFactorService(bool shouldOpenPersistentConnection) : base(shouldOpenPersistentConnection)
        {
        }

        /// <summary>
        /// Defaults to a persistent connection.
        /// </summary>
        public CsbExposureFactorService() : this(true)
        {
        }

        public List<CsbExposureFactor> GetCsbExposureFactorsByBuildingType(string buildingType)
        {
            // Where only composes the query, and ToList runs it; an unmatched type yields an empty
            // list, not null.
            return GetAllReadOnly().Where(c => c.BuildingType == buildingType).ToList();
        }
    }
}
