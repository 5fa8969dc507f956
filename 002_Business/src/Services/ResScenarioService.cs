/*
 * Provides ResScenario rows through the base service, plus a lookup by scenario ID.
 */
using System.Linq;
using Core;
using Core.Interfaces;
using BusinessObjects.Model;

namespace Business.Services
{
    /// <summary>
    /// Service class for Res Scenarios
    /// </summary>
    public class ResScenarioService : BaseService<ResScenario>, IResScenarioService
	{
		public ResScenarioService(bool shouldOpenPersistentConnection) : base(shouldOpenPersistentConnection)
		{
		}

		public ResScenarioService() : this(true)
		{
		}

        public ResScenario Get(int id)
        {          
            // Filters GetAll() by ScenarioId and returns the first match, or null.
            return GetAll().Where(x => x.ScenarioId == id).FirstOrDefault();
        }
	}
}
