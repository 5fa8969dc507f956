/*
 * Fills a ModelParameters object with one chemical's properties, looked up by CAS number, and with
 * contaminant settings read through ICustomSettingsService. GetChemicalParametersFromDatabase must
 * run first, because every later method reads the records it caches in the private properties.
 * SetAvailableExposureRoutes must run before SetInhalationParameters and SetDermalParameters,
 * since both branch on ExposureRoutesAvailable. SetGeneralParameters and SetInhalationParameters
 * must also run before SetDermalParameters, which copies molecular weight, chemical type and
 * fractional releases out of parameters. Throughout, a Custom value replaces the stored one only
 * when it has a value and useCustomChemicalParameters is true.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects;
using BusinessObjects.Model;
using Core;
using Core.Interfaces;
using Data;

namespace Business.ParameterAssignments
{
    public class ChemicalParameterAssignments
    {
        /// <summary>
        /// These four records are cached by GetChemicalParametersFromDatabase, and each stays null
        /// when no row has the CAS number; methods that read a record's members assume it was
        /// found.
        /// </summary>
        FractionalRelease fRelease { get; set; }
        Chemical chemical { get; set; }
        DermalCoefficient dermalCoefficient { get; set; }
        HenrysLawConstant henrysLawConstant { get; set; }

        /// <summary>
        /// Takes the first row with the given CAS number from each of four tables and overwrites
        /// any records cached by an earlier call.
        /// </summary>
        public void GetChemicalParametersFromDatabase(ShowerModelContext DbContext, string casNumber)
        {
            this.fRelease = DbContext
                .FractionalReleases
                .FirstOrDefault(x => x.CASNumber == casNumber);

            this.chemical = DbContext
                .Chemicals
                .FirstOrDefault(x => x.CASNumber == casNumber);

            this.dermalCoefficient = DbContext
                .DermalCoefficients
                .FirstOrDefault(d => d.CASNumber == casNumber);

            this.henrysLawConstant = DbContext
                .HenrysLawConstants
                .FirstOrDefault(x => x.CASNumber == casNumber);
        }

        /// <summary>
        /// In custom mode the route comes from settings, and only the value "Inhalation and Dermal"
        /// is narrowed by the data; any other value is kept as read. In database mode the route is
        /// derived from which records exist and are not custom.
        /// </summary>
        public void SetAvailableExposureRoutes(ICustomSettingsService customSettingsService, Dictionary<string, string> overrideSettings, 
            ModelParameters parameters, bool useCustomChemicalParameters)
        {
            if (useCustomChemicalParameters)
            {
                parameters.ExposureRoutesAvailable = customSettingsService.GetCustomSetting<string>("Contaminant.ExposureRoutesAvailable", overrideSettings);

                bool inhalation = false;
                bool dermal = false;
                if (parameters.ExposureRoutesAvailable == "Inhalation and Dermal")
                {
                    // Inhalation is supported when any of the seven stored fractional releases or
                    // the stored Henry's law constant is positive; Custom values are not checked
                    // here.
                    if ((this.fRelease.FrShower > 0 || this.fRelease.FrBathsink > 0 || this.fRelease.FrBathTub > 0 || 
                        this.fRelease.FrToilet > 0 || this.fRelease.FrClothWash > 0 || this.fRelease.FrDishWash > 0 || 
                        this.fRelease.FrKitchsink > 0) || this.henrysLawConstant.HLC > 0)
                    {
                        inhalation = true;
                    }

                    // Dermal needs a positive Kp, FA or ABSGI; a null nullable value compares as
                    // false, so it does not count. For example, all releases and HLC zero with Kp
                    // 0.01 gives "Dermal".
                    if ((this.dermalCoefficient.Kp > 0 || this.dermalCoefficient.FA > 0 || this.dermalCoefficient.ABSGI > 0))
                    {
                        dermal = true;
                    }

                    // If neither route has positive data, the value becomes "None".
                    if (!inhalation && !dermal)
                    {
                        parameters.ExposureRoutesAvailable = "None";
                    }
                    else if (!inhalation)
                    {
                        parameters.ExposureRoutesAvailable = "Dermal";
                    }
                    else if (!dermal)
                    {
                        parameters.ExposureRoutesAvailable = "Inhalation";
                    }
                }
                
            }
            else
            {
                bool inhalation = false;
                bool dermal = false;
                // Inhalation needs both the Henry's law and fractional-release records, and the
                // release record must not be custom, so in this mode a custom release record
                // removes the route.
                if (this.henrysLawConstant != null && this.fRelease != null)
                {
                    if (!this.fRelease.IsCustom)
                    {
                        inhalation = true;
                    }
                }

                if (this.dermalCoefficient != null)
                {
                    if (!this.dermalCoefficient.IsCustom)
                    {
                        dermal = true;
                    }
                }

                // Both flags give the combined value; a single flag gives that route alone;
                // neither gives "None".
                if (inhalation && dermal)
                {
                    parameters.ExposureRoutesAvailable = "Inhalation and Dermal";
                }
                else if (inhalation)
                {
                    parameters.ExposureRoutesAvailable = "Inhalation";
                }
                else if (dermal)
                {
                    parameters.ExposureRoutesAvailable = "Dermal";
                }
                else
                {
                    parameters.ExposureRoutesAvailable = "None";
                }
            }
        }

        /// <summary>
        /// Molecular weight and chemical type take the Custom value only when one is present and
        /// the flag is set; for example, a CustomMolecularWeight with the flag false still yields
        /// the stored MolecularWeight.
        /// </summary>
        public void SetGeneralParameters(ICustomSettingsService customSettingsService, Dictionary<string, string> overrideSettings, 
            ModelParameters parameters, bool useCustomChemicalParameters)
        {
            parameters.ContaminantName = customSettingsService.GetCustomSetting<string>("Contaminant.Name", overrideSettings);
            parameters.CustomContaminant = this.chemical.IsCustom;
            parameters.MolecularWeight = this.chemical.CustomMolecularWeight.HasValue && useCustomChemicalParameters ? (double)this.chemical.CustomMolecularWeight : (double)this.chemical.MolecularWeight;
            parameters.ChemicalType = this.chemical.CustomChemicalType != null && useCustomChemicalParameters ? this.chemical.CustomChemicalType : this.chemical.ChemicalType;
        }

        /// <summary>
        /// For each of the seven releases and the Henry's law constant, the value is chosen in
        /// order: the Custom value when present and the flag is set, otherwise the stored value
        /// unchanged for a custom chemical, otherwise the stored value passed through
        /// RoundToSignificantDigits(4).
        /// </summary>
        public void SetInhalationParameters(ModelParameters parameters, bool useCustomChemicalParameters)
        {
            if (parameters.ExposureRoutesAvailable == "Inhalation" || parameters.ExposureRoutesAvailable == "Inhalation and Dermal")
            {
                parameters.FractionalReleases = new Dictionary<string, double>
                {
                    {"Fs", this.fRelease.CustomFrShower.HasValue && useCustomChemicalParameters ? (double)this.fRelease.CustomFrShower : this.chemical.IsCustom ? this.fRelease.FrShower : this.fRelease.FrShower.RoundToSignificantDigits(4) },
                    {"Fbt", this.fRelease.CustomFrBathTub.HasValue && useCustomChemicalParameters ? (double)this.fRelease.CustomFrBathTub : this.chemical.IsCustom ? this.fRelease.FrBathTub : this.fRelease.FrBathTub.RoundToSignificantDigits(4) },
                    {"Fbs", this.fRelease.CustomFrBathsink.HasValue && useCustomChemicalParameters ? (double)this.fRelease.CustomFrBathsink : this.chemical.IsCustom ? this.fRelease.FrBathsink : this.fRelease.FrBathsink.RoundToSignificantDigits(4) },
                    {"Ft", this.fRelease.CustomFrToilet.HasValue && useCustomChemicalParameters ? (double)this.fRelease.CustomFrToilet : this.chemical.IsCustom ? this.fRelease.FrToilet : this.fRelease.FrToilet.RoundToSignificantDigits(4) },
                    {"Fcw", this.fRelease.CustomFrClothWash.HasValue && useCustomChemicalParameters ? (double)this.fRelease.CustomFrClothWash : this.chemical.IsCustom ? this.fRelease.FrClothWash : this.fRelease.FrClothWash.RoundToSignificantDigits(4) },
                    {"Fdw", this.fRelease.CustomFrDishWash.HasValue && useCustomChemicalParameters ? (double)this.fRelease.CustomFrDishWash : this.chemical.IsCustom ? this.fRelease.FrDishWash : this.fRelease.FrDishWash.RoundToSignificantDigits(4) },
                    {"Fks", this.fRelease.CustomFrKitchsink.HasValue && useCustomChemicalParameters ? (double)this.fRelease.CustomFrKitchsink : this.chemical.IsCustom ? this.fRelease.FrKitchsink : this.fRelease.FrKitchsink.RoundToSignificantDigits(4) },
                };

                parameters.HenrysLawConstant = this.henrysLawConstant.CustomHLC.HasValue && useCustomChemicalParameters ? (double)this.henrysLawConstant.CustomHLC : this.chemical.IsCustom ? this.henrysLawConstant.HLC : this.henrysLawConstant.HLC.RoundToSignificantDigits(4);
            }
            else
            {
                // All seven keys are filled even without inhalation, because SetDermalParameters
                // reads Fs, Fbt, Fbs and Fks whatever the route.
                parameters.FractionalReleases = new Dictionary<string, double>
                {
                    {"Fs", 0.0 },
                    {"Fbt", 0.0 },
                    {"Fbs", 0.0 },
                    {"Ft", 0.0 },
                    {"Fcw", 0.0 },
                    {"Fdw", 0.0 },
                    {"Fks", 0.0 }
                };
                parameters.HenrysLawConstant = 1e99;
            }
        }

        public void SetDermalParameters(ICustomSettingsService customSettingsService, Dictionary<string, string> overrideSettings, ModelParameters parameters, 
            bool useCustomChemicalParameters)
        {
            if (parameters.ExposureRoutesAvailable == "Dermal" || parameters.ExposureRoutesAvailable == "Inhalation and Dermal")
            {
                // The custom-chemical test runs the other way from the inhalation code: a
                // non-custom chemical gets Kp through RoundToSignificantDigits(4), and a custom
                // chemical gets the raw Kp. The cast requires the chosen value to be non-null.
                parameters.DermalParameters.PermeabilityCoeff = (double)(this.dermalCoefficient.CustomKp.HasValue && useCustomChemicalParameters ? this.dermalCoefficient.CustomKp : !this.chemical.IsCustom ? this.dermalCoefficient.Kp?.RoundToSignificantDigits(4) : this.dermalCoefficient.Kp);
                // FA and ABSGI are never rounded, and a null stored value becomes 0.
                parameters.DermalParameters.FractionAbsorbed = this.dermalCoefficient.CustomFA.HasValue && useCustomChemicalParameters ? (double)this.dermalCoefficient.CustomFA : (this.dermalCoefficient.FA ?? 0);
                parameters.DermalParameters.FractionAbsorbedInGastrointestinalTract = this.dermalCoefficient.CustomABSGI.HasValue && useCustomChemicalParameters ? (double)this.dermalCoefficient.CustomABSGI : (this.dermalCoefficient.ABSGI ?? 0);
                // The halogenated flag is taken only from a non-custom dermal record; a custom
                // record always gives false.
                parameters.DermalParameters.IsHalogenated = !this.dermalCoefficient.IsCustom && this.dermalCoefficient.IsHalogenated;
            }
            else
            {
                parameters.DermalParameters.PermeabilityCoeff = 0;
                parameters.DermalParameters.FractionAbsorbed = 0;
                parameters.DermalParameters.FractionAbsorbedInGastrointestinalTract = 0;
                parameters.DermalParameters.IsHalogenated = false;
            }
            // The water concentration is read whatever the route; the cast requires the setting to
            // have a value. SetChemicalConcentrations reads the same setting again.
            parameters.DermalParameters.ConcentrationInWater = (double)customSettingsService.GetCustomSetting<double?>("Contaminant.ConcentrationInWaterInUgL", overrideSettings);
            // These copies come from values set by SetGeneralParameters and
            // SetInhalationParameters, so both must already have run.
            parameters.DermalParameters.MolecularWeight = parameters.MolecularWeight;
            parameters.DermalParameters.ChemicalType = parameters.ChemicalType;
            parameters.DermalParameters.FractionalReleaseShower = parameters.FractionalReleases["Fs"];
            parameters.DermalParameters.FractionalReleaseBathTub = parameters.FractionalReleases["Fbt"];
            parameters.DermalParameters.FractionalReleaseBathSink = parameters.FractionalReleases["Fbs"];
            parameters.DermalParameters.FractionalReleaseKitchenSink = parameters.FractionalReleases["Fks"];

            // B, tau event and t* are computed only after every input above is assigned, since
            // each calculator method receives the whole DermalParameters object.
            var _formCalcs = new Calculators.FormulaCalculations();
            parameters.DermalParameters.CoeffRatioB = _formCalcs.CalculateB(parameters.DermalParameters);
            parameters.DermalParameters.TauEvent = _formCalcs.CalculateTauEvent(parameters.DermalParameters);
            parameters.DermalParameters.TStar = _formCalcs.CalculateTStar(parameters.DermalParameters);
        }

        public void SetChemicalConcentrations(ICustomSettingsService customSettingsService, Dictionary<string, string> overrideSettings, ModelParameters parameters)
        {
            // Each cast requires its setting to have a value.
            parameters.ConcentrationInAir = (double)customSettingsService.GetCustomSetting<double?>("Contaminant.ConcentrationInAirInUgL", overrideSettings);
            parameters.ConcentrationInWater = (double)customSettingsService.GetCustomSetting<double?>("Contaminant.ConcentrationInWaterInUgL", overrideSettings);
            // The main-building concentration is read only for the communal shower scenario;
            // otherwise the property is left unchanged.
            if (parameters.IsCommunalShowerBathroomScenario)
            {
                parameters.ConcentrationInMainBuilding = (double)customSettingsService.GetCustomSetting<double?>("Contaminant.ConcentrationInMainBuildingInUgL", overrideSettings);
            }
        }
    }
}
