/*
 * Collects everything a building report needs from the stored custom settings. The data comes from
 * the scenario, the site address, the chemical's name and synonyms, and the water, air and
 * main-building concentrations as display text. Initialize builds two parameter sets: default
 * parameters from the default-setting overrides and actual parameters from OverrideSettings. It
 * then records, key by key, which actual values equal their defaults and runs the Monte Carlo
 * simulation. Report types other than ChemicalAddition need the default set and the comparison map
 * before the simulation. A failed simulation is stored in the exception field, and Initialize
 * still returns the object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Business.Calculators;
using Business.Services;
using BusinessObjects;
using BusinessObjects.Model;
using Core;
using Core.Interfaces;

namespace Interface.Helpers.Report
{
  /// <summary>
  /// Holds report inputs and settings-derived text. Initialize must run before the object is used,
  /// because the constructor sets nothing.
  /// </summary>
  public class CsbReportData : ReportDataBase
  {
    public CsbScenario CsbScenario { get; private set; }
    public CsbScenarioService CsbScenarioService;
    public ICsbReportService CsbReportService;
    public string OtherBuildingType { get; private set; }
    /// <summary>
    /// Stays null unless a main-building unit is stored.
    /// </summary>
    public string ConcentrationInMainBuilding { get; private set; } = null;
    public Dictionary<string, Dictionary<DateTime, double>[]> CompartmentSeriesUGM3
    {
      get; private set;
    }

    public Dictionary<string, Dictionary<DateTime, double>[]> CompartmentSeriesPPB
    {
      get; private set;
    }

    public Dictionary<string, Dictionary<DateTime, double>[]> CompartmentMarkersUGM3
    {
      get; private set;
    }

    public Dictionary<string, Dictionary<DateTime, double>[]> CompartmentMarkersPPB
    {
      get; private set;
    }

    public Dictionary<string, Dictionary<DateTime, double>[]> LocationSeriesUGM3
    {
      get; private set;
    }

    public Dictionary<string, Dictionary<DateTime, double>[]> LocationSeriesPPB
    {
      get; private set;
    }

    public Dictionary<string, Dictionary<DateTime, double>[]> LocationMarkersUGM3
    {
      get; private set;
    }
    public Dictionary<string, Dictionary<DateTime, double>[]> LocationMarkersPPB
    {
      get; private set;
    }

    public Dictionary<string, int[]> ValuesUsedInFigures
    {
      get; private set;
    }
    public CsbReportData()
    { }

    /// <summary>
    /// Returns this so callers can chain construction and initialization. The callback is stored
    /// before any work so that simulation progress can reach it through UpdateProgress.
    /// </summary>
    public CsbReportData Initialize(PercentCompleteChanged percentCompleteChanged = null)
    {
      this.PercentCompleteChanged = percentCompleteChanged;
      Stopwatch sw = Stopwatch.StartNew();
      CustomSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
      ChemicalService = new ChemicalService(false);
      LookupService = new LookupService();
      CsbScenarioService = new CsbScenarioService();
      CsbReportService = new CsbReportService();

      // Each setting is read through OverrideSettings, so report-specific values replace the saved
      // ones when they are present.
      CsbScenario = CsbScenarioService.Get(CustomSettingsService.GetCustomSetting<int>("CsbScenario.ScenarioId", OverrideSettings));
      ChemicalCasNumber = CustomSettingsService.GetCustomSetting<string>("Contaminant.CasNumber", OverrideSettings);
      SiteName = CustomSettingsService.GetCustomSetting<string>("Site.Name", OverrideSettings);
      SiteFullAddress = null;
      // The CAS number from settings must match at least one loaded chemical. The name is taken
      // from the first match.
      ChemicalName = ChemicalService.LoadChemicals().Where(x => x.CASNumber == ChemicalCasNumber).FirstOrDefault().ChemicalName;
      // Each matching chemical row contributes one trimmed synonym. These are joined into
      // ChemicalInfo below.
      ChemicalInfoList = ChemicalService.LoadChemicals().Where(x => x.CASNumber == ChemicalCasNumber).Select(c => c.Synonym.Trim()).ToList();
      ConcentrationInWater = null;
      ConcentrationInAir = null;
      ConcentrationInMainBuilding = null;
      OtherBuildingType = CustomSettingsService.GetCustomSetting<string>("CsbUsageParameters.OtherBuildingType", OverrideSettings);
      Notes = CustomSettingsService.GetCustomSetting<string>("Notes", OverrideSettings);

      // The address is built only when a site name exists; otherwise SiteFullAddress stays null.
      // Each present part ends with a space and a newline, except the zip. Address "1 Main", empty
      // city, state code "NY" and zip "10001" give "1 Main \nNY \n10001".
      if (SiteName != null)
      {
        SiteFullAddress = string.IsNullOrEmpty(CustomSettingsService.GetCustomSetting<string>("Site.Address", OverrideSettings)) ? string.Empty :
            $"{CustomSettingsService.GetCustomSetting<string>("Site.Address", OverrideSettings)} {Environment.NewLine}";
        SiteFullAddress += string.IsNullOrEmpty(CustomSettingsService.GetCustomSetting<string>("Site.City", OverrideSettings)) ? string.Empty :
            $"{CustomSettingsService.GetCustomSetting<string>("Site.City", OverrideSettings)} {Environment.NewLine}";
        // When the looked-up state entry has LlId 83, the free-text Site.OtherState is appended
        // after the code with a dash. Otherwise only the code is used.
        SiteFullAddress += !CustomSettingsService.GetCustomSetting<int?>("Site.StateId", OverrideSettings).HasValue ? string.Empty :
          ((LookupService.Get(CustomSettingsService.GetCustomSetting<int?>("Site.StateId", OverrideSettings).Value).LlId == 83) ?
          $"{LookupService.Get(CustomSettingsService.GetCustomSetting<int?>("Site.StateId", OverrideSettings).Value).LlCode} - {CustomSettingsService.GetCustomSetting<string>("Site.OtherState", OverrideSettings)} {Environment.NewLine}" :
            $"{LookupService.Get(CustomSettingsService.GetCustomSetting<int?>("Site.StateId", OverrideSettings).Value).LlCode} {Environment.NewLine}");
        SiteFullAddress += string.IsNullOrEmpty(CustomSettingsService.GetCustomSetting<string>("Site.Zip", OverrideSettings)) ? string.Empty :
            CustomSettingsService.GetCustomSetting<string>("Site.Zip", OverrideSettings);
      }

      // Joins the non-empty synonyms with newlines, and a newline is added only between entries.
      // ["A", "", "B"] becomes "A\nB" with no blank line.
      ChemicalInfo = string.Empty;
      for (var i = 0; i < ChemicalInfoList.Count(); i++)
      {
        string chemicalSynonym = ChemicalInfoList[i].Trim();
        if (!string.IsNullOrEmpty(chemicalSynonym))
        {
          if (!string.IsNullOrEmpty(ChemicalInfo))
          {
            ChemicalInfo += Environment.NewLine;
          }

          ChemicalInfo += (chemicalSynonym);
        }
      }
      //Concentration in water
      ConcentrationInWater = CustomSettingsService.GetCustomSetting<string>("Contaminant.ConcentrationInWaterRawText", OverrideSettings).DisplayOriginalNumber();
      // The unit text is appended only when a water unit id is stored. Otherwise the number is
      // shown alone.
      if (CustomSettingsService.GetCustomSetting<int?>("Contaminant.WaterUnitId", OverrideSettings).HasValue)
      {
        ConcentrationInWater += $" {UnitConversions.ConvertDatabaseUnitsToDisplayUnits(LookupService.Get(CustomSettingsService.GetCustomSetting<int?>("Contaminant.WaterUnitId", OverrideSettings).Value).LlCode)}";
      }
      //Concentration in air
      if (CustomSettingsService.GetCustomSetting<int?>("Contaminant.AirUnitId", OverrideSettings).HasValue)
      {
        // The air concentration is set only when an air unit exists, so it stays null without one.
        // It is upper-cased before the unit is appended.
        ConcentrationInAir = CustomSettingsService.GetCustomSetting<string>("Contaminant.ConcentrationInAirRawText", OverrideSettings).DisplayOriginalNumber().ToUpper();
        ConcentrationInAir += $" {UnitConversions.ConvertDatabaseUnitsToDisplayUnits(LookupService.Get(CustomSettingsService.GetCustomSetting<int?>("Contaminant.AirUnitId", OverrideSettings).Value).LlCode)}";
      }
      if (CustomSettingsService.GetCustomSetting<int?>("Contaminant.MainBuildingUnitId", OverrideSettings).HasValue)
      {
        ConcentrationInMainBuilding = CustomSettingsService.GetCustomSetting<string>("Contaminant.ConcentrationInMainBuildingRawText", OverrideSettings).DisplayOriginalNumber().ToUpper();
        ConcentrationInMainBuilding += $" {UnitConversions.ConvertDatabaseUnitsToDisplayUnits(LookupService.Get(CustomSettingsService.GetCustomSetting<int?>("Contaminant.MainBuildingUnitId", OverrideSettings).Value).LlCode)}";
      }

      Dictionary<string, string> defaultSettingsOverrides;
      // Produces the setting overrides that define the default parameter set. The default set is
      // then built from these overrides rather than from the report's own OverrideSettings.
      CsbReportService.AssignOverrideSettingsForDefaultParameters(CustomSettingsService, OverrideSettings, out defaultSettingsOverrides);

      if (ReportType != ReportType.ChemicalAddition)
      {
        // Built with ReportType.Default so the comparison baseline does not depend on the current
        // report type.
        CsbReportService.SetModelParameters(CustomSettingsService, defaultSettingsOverrides, out DefaultParameters, ReportType.Default, true);
      }

      // The parameters actually simulated. Their keys must also appear in DefaultParameters where
      // the comparison indexes them directly.
      CsbReportService.SetModelParameters(CustomSettingsService, OverrideSettings, out Parameters, ReportType, false);




      if (ReportType != ReportType.ChemicalAddition)
      {

        // ParameterIsDefault has to be filled from both parameter sets before the simulation runs.
        IdentifyParametersEqualToDefaults(Parameters, DefaultParameters, out ParameterIsDefault);

        try
        {
          // UpdateProgress passes progress to the callback stored at the start.
          CsbReportService.RunMonteCarloSimulation(Parameters, UpdateProgress);
        }
        catch (Exception x)
        {
          // The error is stored for the caller, and TimeToGenerateReportData is left unset in this
          // case.
          exception = x;
          return this;
        }


      }
      sw.Stop();
      // The elapsed time covers settings loading, parameter building and the simulation.
      TimeToGenerateReportData = sw.ElapsedMilliseconds;
      
      return this;
    }
    /// <summary>
    /// Fills a map from parameter key to whether the actual value equals the default, using exact
    /// equality. It also adds three summary flags: AllChemicalProperties, AddedAgeGroups and
    /// ModifiedScenario.
    /// </summary>
    protected override void IdentifyParametersEqualToDefaults(ModelParameters parameters, ModelParameters defaultParameters, out Dictionary<string, bool> parameterIsDefault)
    {
      parameterIsDefault = new Dictionary<string, bool>();

      parameterIsDefault["ExposureRoute"] = parameters.ExposureRoutesAvailable == defaultParameters.ExposureRoutesAvailable;
      parameterIsDefault["ChemicalType"] = parameters.DermalParameters.ChemicalType == defaultParameters.DermalParameters.ChemicalType;
      parameterIsDefault["MolecularWeight"] = parameters.MolecularWeight == defaultParameters.MolecularWeight;

      // Each fractional-release key must also exist in the default set, because the indexer is
      // used without a check.
      foreach (var fractionRelease in parameters.FractionalReleases)
      {
        parameterIsDefault[fractionRelease.Key] = parameters.FractionalReleases[fractionRelease.Key] == defaultParameters.FractionalReleases[fractionRelease.Key];
      }

      parameterIsDefault["HLC"] = parameters.HenrysLawConstant == defaultParameters.HenrysLawConstant;
      parameterIsDefault["DermalPermeabilityCoefficient"] = parameters.DermalParameters.PermeabilityCoeff == defaultParameters.DermalParameters.PermeabilityCoeff;
      parameterIsDefault["FractionAbsorbed"] = parameters.DermalParameters.FractionAbsorbed == defaultParameters.DermalParameters.FractionAbsorbed;
      parameterIsDefault["FractionAbsorbedInGITract"] = parameters.DermalParameters.FractionAbsorbedInGastrointestinalTract == defaultParameters.DermalParameters.FractionAbsorbedInGastrointestinalTract;
      parameterIsDefault["CoeffRatioB"] = parameters.DermalParameters.CoeffRatioB == defaultParameters.DermalParameters.CoeffRatioB;
      parameterIsDefault["TauEvent"] = parameters.DermalParameters.TauEvent == defaultParameters.DermalParameters.TauEvent;
      parameterIsDefault["TStar"] = parameters.DermalParameters.TStar == defaultParameters.DermalParameters.TStar;


      // Groups chemical-property keys, including every fractional-release key, so that they can be
      // judged together below.
      List<string> chemicalPropertyParameters = new List<string>() { "ChemicalType", "MolecularWeight", "DermalPermeabilityCoefficient", "HLC" , "FractionAbsorbed", "FractionAbsorbedInGITract",
        "CoeffRatioB", "TauEvent", "TStar"};

      foreach (var fractionRelease in parameters.FractionalReleases)
      {
        chemicalPropertyParameters.Add(fractionRelease.Key);
      }

      // A custom contaminant is never treated as default. In that case every chemical-property key
      // is forced to false, even where the value matches.
      parameterIsDefault["AllChemicalProperties"] = !parameters.CustomContaminant;
      if (parameterIsDefault["AllChemicalProperties"])
      {
        // With a listed chemical, one differing property, such as HLC, makes AllChemicalProperties
        // false.
        foreach (var chemicalPropertyParam in chemicalPropertyParameters)
        {
          if (!parameterIsDefault[chemicalPropertyParam])
          {
            parameterIsDefault["AllChemicalProperties"] = false;
            break;
          }

        }
      }
      else
      {
        foreach (var chemicalPropertyParam in chemicalPropertyParameters)
        {
          parameterIsDefault[chemicalPropertyParam] = false;
        }
      }


      // Stays true only while every age group's description is in the fixed list. Any other
      // description, such as "Seniors", sets it false.
      parameterIsDefault["AddedAgeGroups"] = true;
      foreach (AgeGroup ageGroup in parameters.AgeGroups)
      {
        if (!((ageGroup.AgeGroupDescription == "Birth to < 1 year")
          || (ageGroup.AgeGroupDescription == "1 to < 2 years")
          || (ageGroup.AgeGroupDescription == "2 to < 6 years")
          || (ageGroup.AgeGroupDescription == "6 to < 11 years")
          || (ageGroup.AgeGroupDescription == "11 to < 16 years")
          || (ageGroup.AgeGroupDescription == "16 to < 21 years")
          || (ageGroup.AgeGroupDescription == "Adult")
          || (ageGroup.AgeGroupDescription == "Pregnant & breastfeeding women")
          || (ageGroup.AgeGroupDescription == "Pre-Kindergarten (3 to < 5 years)")
          || (ageGroup.AgeGroupDescription == "Kindergarten (5 to < 6 years)")
          || (ageGroup.AgeGroupDescription == "Elementary school 1st - 5th grades (6 to < 11 years)")
          || (ageGroup.AgeGroupDescription == "Middle school 6th - 8th grades (11 to < 14 years)")
          || (ageGroup.AgeGroupDescription == "High school 9th - 10th grades (14 to < 16 years)")
          || (ageGroup.AgeGroupDescription == "High school 11th - 12th grades (16 to < 18 years)")
          || (ageGroup.AgeGroupDescription == "Full-time educator")
          || (ageGroup.AgeGroupDescription == "Part-time educator")
          || (ageGroup.AgeGroupDescription == "Full-time worker")
          || (ageGroup.AgeGroupDescription == "Part-time worker")))
        {
          parameterIsDefault["AddedAgeGroups"] = false;
          break;
        }
      }


      // Appliance counts and volumes missing from the default set count as non-default.
      foreach (var cap in parameters.FacilityApplianceTypeCounts)
      {
        if (defaultParameters.FacilityApplianceTypeCounts.ContainsKey(cap.Key))
        {
          parameterIsDefault[cap.Key] = parameters.FacilityApplianceTypeCounts[cap.Key] == defaultParameters.FacilityApplianceTypeCounts[cap.Key];
        }
        else
        {
          parameterIsDefault[cap.Key] = false;
        }
      }

      foreach (var val in parameters.Volumes)
      {
        if (defaultParameters.Volumes.ContainsKey(val.Key))
        {
          parameterIsDefault[val.Key] = parameters.Volumes[val.Key] == defaultParameters.Volumes[val.Key];
        }
        else
        {
          parameterIsDefault[val.Key] = false;
        }
      }

      // Maps each residence time to the volume it depends on. Any residence-time key outside these
      // four would fail the lookup.
      Dictionary<string, string> resTimeToVolMap = new Dictionary<string, string>()
      {
        {"Rcs_o", "Vcs"},
        {"Rcs_c", "Vcs"},
        {"Rcb_o", "Vcb"},
        {"Rcb_c", "Vcb"}
      };

      // Shower residence times are skipped without a communal shower, and closed-period ones are
      // skipped when the facility is open all day. Skipped keys get no entry. Open all day with no
      // shower leaves only Rcb_o.
      foreach (var rt in parameters.ResidenceTimes)
      {
        if (!parameters.CsbScenario.HasCommunalShower)
        {
          if (rt.Key == "Rcs_o" || rt.Key == "Rcs_c")
          {
            continue;
          }
        }
        if (parameters.FacilityIsOpenAllDay)
        {
          if (rt.Key == "Rcs_c" || rt.Key == "Rcb_c")
          {
            continue;
          }
        }

        var relatedVol = resTimeToVolMap[rt.Key];

        // A residence time can count as default only when the default set has both that time and
        // its related volume.
        if (defaultParameters.ResidenceTimes.ContainsKey(rt.Key) && defaultParameters.Volumes.ContainsKey(relatedVol))
        {
          parameterIsDefault[rt.Key] = parameters.ResidenceTimes[rt.Key] == defaultParameters.ResidenceTimes[rt.Key];
        }
        else
        {
          parameterIsDefault[rt.Key] = false;
        }
      }

      foreach (var ap in parameters.ApplianceParameters)
      {
        if (defaultParameters.ApplianceParameters.ContainsKey(ap.Key))
        {
          parameterIsDefault[ap.Key] = parameters.ApplianceParameters[ap.Key] == defaultParameters.ApplianceParameters[ap.Key];
        }
        else
        {
          parameterIsDefault[ap.Key] = false;
        }
      }

      parameterIsDefault["IsTimeInBuildingConstantValue"] = parameters.IsTimeInBuildingConstantValue == defaultParameters.IsTimeInBuildingConstantValue;
      parameterIsDefault["TimeInBuilding"] = parameters.TimeInBuilding == defaultParameters.TimeInBuilding;
      parameterIsDefault["AverageBathroomVisitsPerPerson"] = parameters.AverageBathroomVisitsPerPerson == defaultParameters.AverageBathroomVisitsPerPerson;

      // Shower keys are added only for scenarios with a communal shower, so otherwise they never
      // affect the flags.
      if (parameters.CsbScenario.HasCommunalShower)
      {
        parameterIsDefault["PercentOfPeopleTakingShowers"] = parameters.PercentOfPeopleTakingShowers == defaultParameters.PercentOfPeopleTakingShowers;
      }

      parameterIsDefault["FacilityIsOpenAllDay"] = parameters.FacilityIsOpenAllDay == defaultParameters.FacilityIsOpenAllDay;
      parameterIsDefault["FacilityOpenTimeStep"] = parameters.FacilityOpenTimeStep == defaultParameters.FacilityOpenTimeStep;
      parameterIsDefault["FacilityClosedTimeStep"] = parameters.FacilityClosedTimeStep == defaultParameters.FacilityClosedTimeStep;

      if (parameters.CsbScenario.HasCommunalShower)
      {
        parameterIsDefault["ShowerDurationMean"] = parameters.ShowerDurationMean == defaultParameters.ShowerDurationMean;
        parameterIsDefault["ShowerDurationStandardDeviation"] = parameters.ShowerDurationStandardDeviation == defaultParameters.ShowerDurationStandardDeviation;
        parameterIsDefault["TimeBeforeShowerMean"] = parameters.TimeBeforeShowerMean == defaultParameters.TimeBeforeShowerMean;
        parameterIsDefault["TimeAfterShowerMean"] = parameters.TimeAfterShowerMean == defaultParameters.TimeAfterShowerMean;
      }

      parameterIsDefault["TimeForBathroomOnlyVisitMean"] = parameters.TimeForBathroomOnlyVisitMean == defaultParameters.TimeForBathroomOnlyVisitMean;
      parameterIsDefault["BathroomSinkDurationMean"] = parameters.BathroomSinkDurationMean == defaultParameters.BathroomSinkDurationMean;
      parameterIsDefault["BathroomSinkDurationStandardDeviation"] = parameters.BathroomSinkDurationStandardDeviation == defaultParameters.BathroomSinkDurationStandardDeviation;

      // Ends true only if every entry added so far is true. A single differing value, such as Vcb,
      // makes it false.
      bool modifiedScenario = true;
      foreach (var key in parameterIsDefault.Keys)
      {
        if (!parameterIsDefault[key])
        {
          modifiedScenario = false;
        }
      }
      // Added after the loop, so this flag does not take part in its own calculation.
      parameterIsDefault["ModifiedScenario"] = modifiedScenario;

    }

  }
}
