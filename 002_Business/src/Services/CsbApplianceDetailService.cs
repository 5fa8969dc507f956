/*
 * Service for CsbApplianceDetail rows whose one lookup returns the first row found.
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
    public class CsbApplianceDetailService : BaseService<CsbApplianceDetail>, ICsbApplianceDetailService
    {
        public CsbApplianceDetailService(bool shouldOpenPersistentConnection) : base(shouldOpenPersistentConnection)
        {
        }

        /// <summary>
        /// Defaults to opening a persistent connection.
        /// </summary>
        public CsbApplianceDetailService() : this(true)
        {
        }

        public CsbApplianceDetail GetApplianceDetail()
        {
            // Without an OrderBy, any row may come first; FirstOrDefault gives null when none
            // exist.
            return GetAll().FirstOrDefault();
        }
    }
}
