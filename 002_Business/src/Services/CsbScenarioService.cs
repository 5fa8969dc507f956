/*
 * Looks up CsbScenario records through the BaseService data access, matching a scenario by its
 * ScenarioId.
 */
using System.Linq;
using BusinessObjects.Model;
using Core.Interfaces;

namespace Business.Services
{
    public class CsbScenarioService : BaseService<CsbScenario>, ICsbScenarioService
    {
        public CsbScenarioService(bool shouldOpenPersistentConnection) : base(shouldOpenPersistentConnection)
        {
        }

        /// <summary>
        /// Defaults to passing true, so the base service is asked for a persistent connection.
        /// </summary>
        public CsbScenarioService() : this(true)
        {
        }

        /// <summary>
        /// Takes the first GetAll() result with a matching ScenarioId, or the default when none
        /// matches.
        /// </summary>
        public CsbScenario Get(int id) => GetAll().FirstOrDefault(x => x.ScenarioId == id);
    }
}
