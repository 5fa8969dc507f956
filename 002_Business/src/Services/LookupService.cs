/*
 * Serves lookup values through the base service: either every value belonging to a named lookup
 * table, in display order, or a single value found by its LlId.
 */
using System.Data.Entity;
using System.Linq;
using BusinessObjects.Model;
using Core.Interfaces;

namespace Business.Services
{
    public class LookupService : BaseService<LookupValue>, ILookupService
    {
        public LookupService(bool shouldOpenPersistentConnection) : base(shouldOpenPersistentConnection)
        {
        }
        public LookupService() : this(true)
        {
        }

        public IQueryable<LookupValue> LoadLookups(string tablename)
        {
            // Values are matched to their table by TableId and sorted by OrderNumber, then LlCode.
            // An unknown table name yields an empty sequence.
            var lookupDetails = from lookupTable in DbContext.LookupTables
                                join lookup in GetAllReadOnly()
                                on lookupTable.TableId equals lookup.TableId
                                where lookupTable.TableName == tablename
                                orderby lookup.OrderNumber, lookup.LlCode ascending
                                select lookup;
            // The query is deferred and runs only when enumerated.
            return lookupDetails;
        }
        public LookupValue Get(int Id)
        {
           // Yields null when no value has this LlId.
           return GetAll().Where(x => x.LlId == Id).FirstOrDefault();
        }
    }
}
