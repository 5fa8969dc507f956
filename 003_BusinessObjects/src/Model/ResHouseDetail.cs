using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    /// <summary>
    /// Compartment volumes and air exchange rates for the shower, bathroom and main house of one
    /// home.
    /// </summary>
    public class ResHouseDetail : BaseEntity
    {
        [Key]
        public int HouseDetailId { get; set; }

        public decimal VolumeShower { get; set; }

        public decimal VolumeBathroom { get; set; }

        public decimal VolumeHouse { get; set; }

        public decimal AirExchangeRateShower { get; set; }

        public decimal AirExchangeRateBathroom { get; set; }

        public decimal AirExchangeRateHouse { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }
    }
}
