/*
 * Service for CsbActivityDuration rows that returns the first row its query finds.
 */
using BusinessObjects;
using BusinessObjects.Model;
using Core;
using Core.Interfaces;
using System.Data.Entity;
using Core.Utilities;
using System.Linq;

namespace Business.Services
{
    public class CsbActivityDurationService : BaseService<CsbActivityDuration>, ICsbActivityDurationService
    {
        public CsbActivityDurationService(bool shouldOpenPersistentConnection) : base(shouldOpenPersistentConnection)
        {
        }

        /// <summary>
        /// The parameterless constructor asks for a persistent connection.
        /// </summary>
        public CsbActivityDurationService() : this(true)
        {
        }

        public CsbActivityDuration GetActivityDuration()
        {
            // No ordering is applied, so the row returned is not fixed; null on an empty table.
            return GetAll().FirstOrDefault();
        }
    }
}
