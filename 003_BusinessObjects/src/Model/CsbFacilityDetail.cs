/*
 * Holds the ventilation and usage figures for one shared-facility building type, keyed by
 * FacilityDetailId and named by BuildingType. There are four air exchange rates, one for each
 * pairing of shower or bathroom with open or closed.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    public class CsbFacilityDetail : BaseEntity
    {
        [Key]
        public int FacilityDetailId { get; set; }

        public string BuildingType { get; set; }

        public decimal AirExchangeRateShowerOpen { get; set; }

        public decimal AirExchangeRateBathroomOpen { get; set; }

        public decimal AirExchangeRateShowerClosed { get; set; }

        public decimal AirExchangeRateBathroomClosed { get; set; }

        /// <summary>
        /// Open and closed times, visits per person and the shower percentage are all whole
        /// numbers, so fractional input cannot be stored here.
        /// </summary>
        public int FacilityOpenTime { get; set; }

        public int FacilityClosedTime { get; set; }

        public int AverageBathroomVisitsPerPerson { get; set; }

        public int PercentOfPeopleTakingShowers { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }
    }
}
