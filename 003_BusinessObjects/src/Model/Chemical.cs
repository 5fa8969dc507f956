/*
 * A chemical row keyed by ChemicalId, holding its name, CAS number, molecular weight and type.
 * Each of these four values has a Custom twin beside it, and IsCustom and IsInPHAST are plain
 * flags stored with the row.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    public class Chemical : BaseEntity
    {
        [Key]
        public int ChemicalId { get; set; }

        [MaxLength(255)]
        public string ChemicalName { get; set; }

        [MaxLength(100)]
        public string CustomChemicalName { get; set; }

        [MaxLength(100)]
        public string CASNumber { get; set; }

        public string CustomCASNumber { get; set; }

        /// <summary>
        /// Both weights are nullable doubles, so a chemical can be stored with no weight at all.
        /// </summary>
        public double? MolecularWeight { get; set; }

        public double? CustomMolecularWeight { get; set; }

        [MaxLength(100)]
        public string ChemicalType { get; set; }

        [MaxLength(100)]
        public string CustomChemicalType { get; set; }

        public bool IsCustom { get; set; }

        public bool IsInPHAST { get; set; }

        public DateTime CreatedDate { get; set; }

        public string UpdatedDate { get; set; }
    }
}
