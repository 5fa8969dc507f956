/*
 * Holds dermal values for one chemical. Three nullable doubles, FA, ABSGI and Kp, each sit beside
 * a nullable Custom twin, with the CAS number also having a Custom text twin.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    public class DermalCoefficient : BaseEntity
    {
        [Key]
        public int DermalCoefficientId { get; set; }

        [MaxLength(100)]
        public string Chemical { get; set; }

        [MaxLength(100)]
        public string CASNumber { get; set; }

        public string CustomCASNumber { get; set; }

        public double? FA { get; set; }

        public double? CustomFA { get; set; }

        public double? ABSGI { get; set; }

        public double? CustomABSGI { get; set; }

        public double? Kp { get; set; }

        public double? CustomKp { get; set; }

        /// <summary>
        /// The IsHalogenated and IsCustom flags are non-nullable, so a new row defaults both to
        /// false.
        /// </summary>
        public bool IsHalogenated { get; set; }

        public bool IsCustom { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }
    }
}
