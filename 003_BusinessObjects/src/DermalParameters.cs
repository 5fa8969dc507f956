using System;
using System.Linq;


namespace BusinessObjects
{
    /// <summary>
    /// Dermal inputs and intermediate results for one calculation. All values default to 0 and
    /// IsHalogenated defaults to false until assigned. ModelParameters holds a single instance.
    /// </summary>
    public class DermalParameters
    {
        /// <summary>
        /// Chemical Molecular Weight
        /// </summary>
        public double MolecularWeight { get; set; }

        /// <summary>
        /// Skin Permeability Constant
        /// </summary>
        public double PermeabilityCoeff { get; set; }

        /// <summary>
        /// Concentration in Tap Water
        /// </summary>
        public double ConcentrationInWater { get; set; }

        /// <summary>
        /// Corrected for Water Temperature 
        /// </summary>
        public double CalcConcentrationInWater { get; set; }

        /// <summary>
        /// Fractional Release of Contaminant to Shower
        /// </summary>
        public double FractionalReleaseShower { get; set; }

        /// <summary>
        /// Fractional Release of Contaminant to Bathtub
        /// </summary>
        public double FractionalReleaseBathTub { get; set; }

        /// <summary>
        /// Fraction of Chemical Released to Bathsink
        /// </summary>
        public double FractionalReleaseBathSink { get; set; }

        /// <summary>
        /// Fraction of Chemical Released to KitchenSink
        /// </summary>
        public double FractionalReleaseKitchenSink { get; set; }

        /// <summary>
        /// Fraction of Chemical Released to Sink for Hand Wash
        /// </summary>
        public double FractionalReleaseSink { get; set; }

        /// <summary>
        /// Fraction of Compound Absorbed (User Input)
        /// </summary>
        public double FractionAbsorbed { get; set; }

        /// <summary>
        /// Fraction of Ingested, Absorbed Chemical from Gastrointestinal Tract
        /// </summary>
        public double FractionAbsorbedInGastrointestinalTract { get; set; }

        /// <summary>
        /// Ratio of the Aqueous Phase Diffusion through Membrane Compared to Diffusion Through Membrane
        /// </summary>
        public double CoeffRatioB { get; set; }

        /// <summary>
        /// Skin Lag Time Factor
        /// </summary>
        public double TauEvent { get; set; }

        /// <summary>
        /// dT*
        /// </summary>
        public double TStar { get; set; }

        /// <summary>
        /// Event Duration >>> Always = to Shower Length
        /// </summary>
        public double EventDuration { get; set; }

        /// <summary>
        /// KitchSinkEvent Duration from Shower Survey, but Normal(0.1651, 0.0283)
        /// </summary>
        public double KitchSinkEventDuration { get; set; }

        /// <summary>
        /// dok (6 mg/cm2) is the Dose Per Shower Event That Can Adhere
        /// to the Skin
        /// </summary>
        public double DermalDosePerEvent { get; set; }

        /// <summary>
        /// Daily Dermal Administered Dose and Is Followed by Absorption
        /// </summary>
        public double DermalAbsorbedDose { get; set; }

        /// <summary>
        /// /// CDdermal = DA * Time added to Exposure in Output csv File
        /// </summary>
        public double AdministeredDermalDose { get; set; }

        /// <summary>
        /// Total Body Surface Area
        /// </summary>
        public double TotalBodySurfaceArea { get; set; }

        /// <summary>
        /// Hand area, kept apart from TotalBodySurfaceArea. It is relevant when isHandWash is set
        /// rather than isShower.
        /// </summary>
        public double HandSurfaceArea { get; set; }

        /// <summary>
        /// Total Body Surface Area (m2)
        /// </summary>
        public double SurfaceAreaForCalculations { get; set; }

        /// <summary>
        /// KitchSinkEvent = 0.7414; Version 3.7 Uses Time Since Midnight
        /// </summary>
        public double KitchSinkEventFrequency { get; set; }

        /// <summary>
        /// Max (Body Weight 45 kg or at Least 26.9155 kg from CPIEM)
        /// </summary>
        public double BodyWeight { get; set; }

        /// <summary>
        /// Set to Length of Simulation
        /// </summary>
        public double AveragingTime { get; set; }

        /// <summary>
        /// Halogenated or Nonhalogenated VOC
        /// </summary>
        public string ChemicalType { get; set; }

        /// <summary>
        /// True If Halogenated
        /// </summary>
        public bool IsHalogenated { get; set; }

        /// <summary>
        /// True if Model Iteration Used a Shower and to Assign Water Application Time for SourceAppliance.WATERAPPLICATIONTIME
        /// </summary>
        public bool isShower { get; set; }

        /// <summary>
        /// True if Model Iteration Used a Handwashing Bout and to Assign Water Application Time for SourceAppliance.WATERAPPLICATIONTIME
        /// </summary>
        public bool isHandWash { get; set; }
    }
}
