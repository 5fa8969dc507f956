/*
 * Holds one chemical's fractional release values for seven water uses: shower, bath sink, kitchen
 * sink, clothes washer, dishwasher, bathtub and toilet.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    public class FractionalRelease : BaseEntity
    {
        [Key]
        public int FractionalReleaseId { get; set; }

        [MaxLength(255)]
        public string ChemicalName { get; set; }

        [MaxLength(100)]
        public string CASNumber { get; set; }

        public string CustomCASNumber { get; set; }

        /// <summary>
        /// The standard values are non-nullable doubles, so a row created without them holds 0.
        /// Each Custom twin is nullable, so an unset custom value stays null instead of 0. The CAS
        /// number likewise has an unbounded CustomCASNumber next to the 100-character standard one.
        /// </summary>
        public double FrShower { get; set; }

        public double? CustomFrShower { get; set; }

        public double FrBathsink { get; set; }

        public double? CustomFrBathsink { get; set; }

        public double FrKitchsink { get; set; }

        public double? CustomFrKitchsink { get; set; }

        public double FrClothWash { get; set; }

        public double? CustomFrClothWash { get; set; }

        public double FrDishWash { get; set; }

        public double? CustomFrDishWash { get; set; }

        public double FrBathTub { get; set; }

        public double? CustomFrBathTub { get; set; }

        public double FrToilet { get; set; }

        public double? CustomFrToilet { get; set; }

        public bool IsCustom { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }
    }
}
