/*
 * Data services for the scenario rows of the residential and communal models, the communal model's
 * durations, appliances, exposure factors and facility details, and lookup values listed by table.
 */
using BusinessObjects.Model;
using System.Collections.Generic;
using System.Linq;

namespace Core.Interfaces
{
    public interface IResScenarioService : IService<ResScenario>
    {
        ResScenario Get(int id);
    }

    public interface ICsbScenarioService : IService<CsbScenario>
    {
        CsbScenario Get(int id);
    }

    public interface ICsbActivityDurationService : IService<CsbActivityDuration>
    {
        CsbActivityDuration GetActivityDuration();
    }

    public interface ICsbApplianceDetailService : IService<CsbApplianceDetail>
    {
        CsbApplianceDetail GetApplianceDetail();
    }

    public interface ICsbExposureFactorService : IService<CsbExposureFactor>
    {
        /// <summary>
        /// A building type can have several exposure factor rows, while its facility detail is a
        /// single row.
        /// </summary>
        List<CsbExposureFactor> GetCsbExposureFactorsByBuildingType(string buildingType);
    }

    public interface ICsbFacilityDetailService : IService<CsbFacilityDetail>
    {
        CsbFacilityDetail GetCsbFacilityDetailByBuildingType(string buildingType);
    }

    public interface ILookupService : IService<LookupValue>
    {
        /// <summary>
        /// Returned as a query, so callers can filter the lookups further before they are read.
        /// </summary>
        IQueryable<LookupValue> LoadLookups(string tableName);

        LookupValue Get(int id);
    }
}
