using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    /// <summary>
    /// A predefined household scenario: its persons, bathrooms, shower and bath timing and the
    /// durations of its activities. Times are minutes after midnight.
    /// </summary>
    public class ResScenario : BaseEntity
    {
        public ResScenario()
        {
        }

        /// <summary>
        /// Copies every field of the scenario.
        /// </summary>
        public ResScenario(ResScenario scenario)
        {
            ScenarioId = scenario.ScenarioId;
            ScenarioCode = scenario.ScenarioCode;
            ScenarioName = scenario.ScenarioName;
            ScenarioDescription = scenario.ScenarioDescription;
            ScenarioType = scenario.ScenarioType;
            NoOfPersons = scenario.NoOfPersons;
            NumberOfBathrooms = scenario.NumberOfBathrooms;
            NumberOfMorningShowers = scenario.NumberOfMorningShowers;
            ShowerBathTiming = scenario.ShowerBathTiming;
            MorningActivityEndTime = scenario.MorningActivityEndTime;
            EveningActivityEndTime = scenario.EveningActivityEndTime;
            ShowerDuration = scenario.ShowerDuration;
            ShowerDuration_FinalShower = scenario.ShowerDuration_FinalShower;
            BathDuration = scenario.BathDuration;
            BathroomDurationAfterShowerOrBath = scenario.BathroomDurationAfterShowerOrBath;
        }

        [Key]
        public int ScenarioId { get; set; }

        public string ScenarioCode { get; set; }

        public string ScenarioName { get; set; }

        public string ScenarioDescription { get; set; }

        /// <summary>
        /// "CTE" or "RME"; it selects the appliance row of the same type.
        /// </summary>
        public string ScenarioType { get; set; }

        public int NoOfPersons { get; set; }

        public int NumberOfBathrooms { get; set; }

        public int NumberOfMorningShowers { get; set; }

        /// <summary>
        /// One of the timing codes of RESPolicyConstants.
        /// </summary>
        public string ShowerBathTiming { get; set; }

        public int MorningActivityEndTime { get; set; }

        public int EveningActivityEndTime { get; set; }

        public int ShowerDuration { get; set; }

        public int? ShowerDuration_FinalShower { get; set; }

        public int BathDuration { get; set; }

        public int BathroomDurationAfterShowerOrBath { get; set; }
    }
}
