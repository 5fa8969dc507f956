/*
 * A shared-facility scenario row with a required name and code, each at most 255 characters, plus
 * building type, description and a communal-shower flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    public class CsbScenario : BaseEntity
    {
        public CsbScenario()
        {
        }

        /// <summary>
        /// Copies only the id, name, building type, code, description and shower flag. CreatedDate,
        /// UpdatedDate and any inherited members keep their defaults on the copy.
        /// </summary>
        public CsbScenario(CsbScenario scenario)
        {
            ScenarioId = scenario.ScenarioId;
            ScenarioName = scenario.ScenarioName;
            BuildingType = scenario.BuildingType;
            ScenarioCode = scenario.ScenarioCode;
            ScenarioDescription = scenario.ScenarioDescription;
            HasCommunalShower = scenario.HasCommunalShower;
        }

        [Key]
        public int ScenarioId { get; set; }

        [Required]
        [MaxLength(255)]
        public string ScenarioName { get; set; }

        [Required]
        [MaxLength(255)]
        public string ScenarioCode { get; set; }

        public string BuildingType { get; set; }

        public string ScenarioDescription { get; set; }

        public bool HasCommunalShower { get; set; }


        public DateTime CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }
    }
}
