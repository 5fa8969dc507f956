/*
 * Holds one HLC value per chemical, keyed by ID. The value is a required double with a nullable
 * CustomHLC twin and an IsCustom flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    public class HenrysLawConstant : BaseEntity
    {
        [Key]
        public int ID { get; set; }

        [MaxLength(255)]
        public string ChemicalName { get; set; }

        [MaxLength(100)]
        public string CASNumber { get; set; }

        public string CustomCASNumber { get; set; }

        public double HLC { get; set; }

        public double? CustomHLC { get; set; }

        public bool IsCustom { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }
    }
}
