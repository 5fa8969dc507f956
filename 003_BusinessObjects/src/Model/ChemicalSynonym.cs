/*
 * One alternate name for a chemical per row. It carries the CAS number as text rather than a key
 * to a Chemical row.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    public class ChemicalSynonym : BaseEntity
    {
        [Key]
        public int ChemicalSynonymId { get; set; }

        [MaxLength(100)]
        public string CASNumber { get; set; }

        [MaxLength(255)]
        public string Synonym { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }
    }
}
