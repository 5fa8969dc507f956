using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    /// <summary>
    /// CPIEM for MVELA Suite-B of ERA
    /// </summary>
    public class CsbExposureFactor : BaseEntity
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CsbExposureFactor() { }

        /// <summary>
        /// Primary Key
        /// </summary>
        [Key]
        public int ExposureFactorID { get; set; }

        /// <summary>
        /// E.g., "Apartment," "Single Family House," "Town House,"
        /// "Dorm," or "Communal Facility."
        /// </summary>
        [Required]
        [MaxLength(255)]
        public string BuildingType { get; set; }

        /// <summary>
        /// 5.0 to 95.0
        /// </summary>
        public double Percentile { get; set; }

        /// <summary>
        /// Minutes/Day, CPIEM-Based Exposure Factor
        /// </summary>
        public double MinutesPerDay { get; set; }

        /// <summary>
        /// Date/Time Row Created
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Date/Time Row Last Modified
        /// </summary>
        public DateTime? UpdatedDate { get; set; }
    }
}
