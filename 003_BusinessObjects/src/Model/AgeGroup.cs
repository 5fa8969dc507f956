/*
 * Holds one age group's body measures and breathing rates as a database row keyed by AgeGroupId.
 * Every measure is a nullable decimal, so a missing value stays null rather than becoming zero.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    public class AgeGroup
    {
        public AgeGroup()
        {

        }
        /// <summary>
        /// Copies every property from another AgeGroup, including the id and both dates, so the new
        /// object matches the source row field for field; passing null throws when the first
        /// property is read.
        /// </summary>
        public AgeGroup(AgeGroup ageGroup)
        {
            AgeGroupId = ageGroup.AgeGroupId;
            AgeGroupDescription = ageGroup.AgeGroupDescription;
            TotalBodySurfaceArea = ageGroup.TotalBodySurfaceArea;
            BodyWeight = ageGroup.BodyWeight;
            DailyBreathingRate = ageGroup.DailyBreathingRate;
            ShowerBathroomBreathingRate = ageGroup.ShowerBathroomBreathingRate;
            HandSurfaceArea = ageGroup.HandSurfaceArea;
            CreatedDate = ageGroup.CreatedDate;
            UpdatedDate = ageGroup.UpdatedDate;
        }

        [Key]
        public int AgeGroupId { get; set; }

        [MaxLength(200)]
        public string AgeGroupDescription { get; set; }

        public decimal? TotalBodySurfaceArea { get; set; }

        public decimal? BodyWeight { get; set; }

        public decimal? DailyBreathingRate { get; set; }

        public decimal? ShowerBathroomBreathingRate { get; set; }

        public decimal? HandSurfaceArea { get; set; }

        public DateTime? CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }
    }
}
