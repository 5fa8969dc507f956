using System;

namespace BusinessObjects
{
    /// <summary>
    /// Chemical Properties Used in ERA
    /// </summary>
    public class ChemicalProperties
    {
        /// <summary>
        /// Human Health Chemical Name
        /// </summary>
        public string ChemicalName { get; set; }

        /// <summary>
        /// Chemical Abstracts Service (CAS) Registry Number
        /// </summary>
        public string CASNumber { get; set; }

        /// <summary>
        /// Molecular Weight
        /// </summary>
        public double? MolecularWeight { get; set; }

        /// <summary>
        /// Fraction Release to Shower
        /// </summary>
        public double? FrShower { get; set; }

        /// <summary>
        /// Fraction Release to Bathsink
        /// </summary>
        public double? FrBathsink { get; set; }

        /// <summary>
        /// Fraction Release to Bathtub
        /// </summary>
        public double? FrBathTub { get; set; }
        
        /// <summary>
        /// Fraction Release to Toilet
        /// </summary>
        public double? FrToilet { get; set; }

        /// <summary>
        /// Fraction Release to ClothesWasher
        /// </summary>
        public double? FrClothWash { get; set; }

        /// <summary>
        /// Fraction Release to Dishwasher
        /// </summary>
        public double? FrDishWash { get; set; }

        /// <summary>
        /// Fraction Release to Kitchen Sink
        /// </summary>
        public double? FrKitchsink { get; set; }

        /// <summary>
        /// Henry's Law Constant
        /// </summary>
        public double? HenrysLawConstant { get; set; }

        /// <summary>
        /// Dermal Permeability Coefficient
        /// </summary>
        public double? Kp { get; set; }

        /// <summary>
        /// Dermal Fraction Absorbed
        /// </summary>
        public double? FA { get; set; }

        /// <summary>
        /// Dermal Fraction Absorbed from Gastrointestinal Tract
        /// </summary>
        public double? ABSGI { get; set; }

        /// <summary>
        /// Chemical Type
        /// </summary>
        public string ChemicalType { get; set; }

        /// <summary>
        /// If True, this chemical is halogenated VOC ('YES') and the vapor pressure
        /// should be used in the calculation of dermal parameter D1, rather than
        /// 0.0. If False, this chemical is non-halogenated VOC ('NO') and 0.0
        /// will be used.
        /// </summary>
        public bool IsHalogenated { get; set; }      
    }
}
