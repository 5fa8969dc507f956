/*
 * Holds the volume and air exchange rate of three compartments, shower, bathroom and house, as
 * non-nullable doubles.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    public class ResHouseDetail : BaseEntity
    {
        [Key]
        public int HouseDetailId { get; set; }

        public double VolumeShower { get; set; }

        public double VolumeBathroom { get; set; }

        public double VolumeHouse { get; set; }

        public double AirExchangeRateShower { get; set; }

        public double AirExchangeRateBathroom { get; set; }

        public double AirExchangeRateHouse { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }
    }
}
