/*
 * Builds the data behind a household shower and tub-bath exposure report. Initialize reads
 * settings through the shared custom-settings service, builds the run and default model
 * parameters, runs the result-table generator and turns the model's per-time-step concentrations
 * into chart series, markers and an exposure table. GetValuesForFigure thins the time steps to
 * those worth plotting, and the two GetAdditionalFigure2 helpers add points and markers where the
 * target person enters or leaves a compartment. IdentifyParametersEqualToDefaults fills a
 * dictionary saying which inputs match the default scenario. Everything is held in properties, so
 * Initialize must run before any of them are read.
 */
#nullable disable
using BusinessObjects;
using Business.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Activity = BusinessObjects.Activity;
using System.Linq;
using BusinessObjects.Model;
using Business.Calculators;
using Core;
using Business;

namespace Interface.Helpers.Report
{
    /// <summary>
    /// Report data for the residential scenario; a caller creates it, sets the inherited inputs
    /// such as Index, OverrideSettings and ReportType, then calls Initialize, which returns the
    /// same instance.
    /// </summary>
    public class ResReportData : ReportDataBase
    {

        /// <summary>
        /// Created by Initialize and used there to load the scenario selected by the
        /// ResScenario.ScenarioId setting.
        /// </summary>
        public ResScenarioService ResScenarioService;
        /// <summary>
        /// Created by Initialize; it builds the default and run model parameters and produces the
        /// preliminary result table.
        /// </summary>
        public Core.Interfaces.IResReportService ResReportService;
        public ResScenario ResScenario { get; private set; }
       
        /// <summary>
        /// One dictionary per compartment index, mapping a time of day to that compartment's
        /// concentration in µg/m³, holding only the time steps kept by GetValuesForFigure.
        /// </summary>
        public Dictionary<DateTime, double>[] CompartmentSeriesUGM3 { get; private set; }
        public Dictionary<DateTime, double>[] CompartmentSeriesPPB { get; private set; }
        /// <summary>
        /// Subsets of the matching series: only kept steps that fall on that compartment's
        /// six-hourly marker hours.
        /// </summary>
        public Dictionary<DateTime, double>[] CompartmentMarkersUGM3 { get; private set; }
        public Dictionary<DateTime, double>[] CompartmentMarkersPPB { get; private set; }

        /// <summary>
        /// Per-compartment lines of what the target person breathes: the person's concentration
        /// while they are in that compartment, zero otherwise, plus joining points at entry and
        /// exit.
        /// </summary>
        public Dictionary<DateTime, double>[] LocationSeriesUGM3 { get; private set; }
        public Dictionary<DateTime, double>[] LocationSeriesPPB { get; private set; }
        /// <summary>
        /// For the main house these follow the six-hourly rule; for every other compartment they
        /// mark kept steps where the target person's location changes.
        /// </summary>
        public Dictionary<DateTime, double>[] LocationMarkersUGM3 { get; private set; }
        public Dictionary<DateTime, double>[] LocationMarkersPPB { get; private set; }

        /// <summary>
        /// Ascending time-step indices selected for plotting; the first and last steps are always
        /// among them.
        /// </summary>
        private int[] _valuesUsedInFigures;
        public int[] ValuesUsedInFigures { get => _valuesUsedInFigures; }
        /// <summary>
        /// Does no work; Initialize reads the inherited Index, OverrideSettings and ReportType, so
        /// set those before calling it.
        /// </summary>
        public ResReportData()
        {

        }

        /// <summary>
        /// Runs every step in a fixed order: services, site and chemical text, model parameters,
        /// default comparison, model results, chart series, exposure table, start times and dermal
        /// flag. If result generation throws, the exception is stored and the method returns early,
        /// leaving the series, start times and timing unset.
        /// </summary>
        public ResReportData Initialize()
        {
            // Filled by AssignOverrideSettingsForDefaultParameters, then used to build
            // DefaultParameters.
            Dictionary<string, string> overrideModelSettings = null;

            var stopwatch = Stopwatch.StartNew();
            CustomSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
            ChemicalService = new ChemicalService(false);
            LookupService = new LookupService();
            ResScenarioService = new ResScenarioService();
            ResReportService = new ResReportService();

            // Age groups shown in the report; they match the three names used to filter
            // ResultTable below.
            AgeGroups = new List<string>
            {
                ModelConstants.AgeGroup1_2,
                ModelConstants.AgeGroupAdult,
                ModelConstants.AgeGroupPregnantWomen
            };
            // With an Index the indexed overload of GetCustomSetting is used, without one the
            // plain overload; both honour OverrideSettings.
            ResScenario = ResScenarioService.Get(!Index.HasValue ? CustomSettingsService.GetCustomSetting<int>("ResScenario.ScenarioId", OverrideSettings) : CustomSettingsService.GetCustomSetting<int>("ResScenario.ScenarioId", Index.Value, OverrideSettings));

            ChemicalCasNumber = CustomSettingsService.GetCustomSetting<string>("Contaminant.CasNumber", OverrideSettings);
            SiteName = CustomSettingsService.GetCustomSetting<string>("Site.Name", OverrideSettings);
            SiteFullAddress = null;
            // Both lookups take every chemical whose CAS number equals the setting; the name comes
            // from the first match and the synonyms from all matches, each trimmed.
            ChemicalName = ChemicalService.LoadChemicals().Where(x => x.CASNumber == ChemicalCasNumber).FirstOrDefault().ChemicalName;
            ChemicalInfoList = ChemicalService.LoadChemicals().Where(x => x.CASNumber == ChemicalCasNumber).Select(c => c.Synonym.Trim()).ToList();
            ConcentrationInWater = null;
            ConcentrationInAir = null;
            Notes = CustomSettingsService.GetCustomSetting<string>("Notes", OverrideSettings);

            // The address is assembled only when a site name is set; otherwise SiteFullAddress
            // stays null.
            if (SiteName != null)
            {
                // Each non-empty part is followed by a space and a line break, except the zip,
                // which ends the text. For the state, the lookup entry's code is used, and when
                // that entry's LlId equals the one checked here, the OtherState text is appended
                // after the code and a dash. For example, address "1 Main St" and city
                // "Springfield" with no state or zip give "1 Main St \nSpringfield \n".
                SiteFullAddress =
                    (string.IsNullOrEmpty(CustomSettingsService.GetCustomSetting<string>("Site.Address", OverrideSettings)) ? string.Empty : string.Format("{0} {1}", CustomSettingsService.GetCustomSetting<string>("Site.Address", OverrideSettings), Environment.NewLine)) +
                    (string.IsNullOrEmpty(CustomSettingsService.GetCustomSetting<string>("Site.City", OverrideSettings)) ? string.Empty : string.Format("{0} {1}", CustomSettingsService.GetCustomSetting<string>("Site.City", OverrideSettings), Environment.NewLine)) +
                    (!CustomSettingsService.GetCustomSetting<int?>("Site.StateId", OverrideSettings).HasValue ? string.Empty : LookupService.Get((int)CustomSettingsService.GetCustomSetting<int?>("Site.StateId", OverrideSettings)).LlId == 83 ? string.Format("{0} - {1} {2}", LookupService.Get((int)CustomSettingsService.GetCustomSetting<int?>("Site.StateId", OverrideSettings)).LlCode, CustomSettingsService.GetCustomSetting<string>("Site.OtherState", OverrideSettings), Environment.NewLine) : string.Format("{0} {1}", LookupService.Get((int)CustomSettingsService.GetCustomSetting<int?>("Site.StateId", OverrideSettings)).LlCode, Environment.NewLine)) +
                    (string.IsNullOrEmpty(CustomSettingsService.GetCustomSetting<string>("Site.Zip", OverrideSettings)) ? string.Empty : CustomSettingsService.GetCustomSetting<string>("Site.Zip", OverrideSettings));
            }

            // Joins the non-empty synonyms with line breaks and no trailing break; for synonyms
            // "A", "" and "B" the result is "A\nB".
            ChemicalInfo = string.Empty;

            for (int i = 0; i < ChemicalInfoList.Count(); i++)
            {
                string aux = ChemicalInfoList[i].Trim();
                if (!string.IsNullOrEmpty(aux))
                {
                    if (!string.IsNullOrEmpty(ChemicalInfo))
                    {
                        ChemicalInfo += Environment.NewLine;
                    }

                    ChemicalInfo += aux;
                }
            }

            // The water concentration always starts from the raw text; the display unit is
            // appended only when a water unit id is set.
            ConcentrationInWater = CustomSettingsService.GetCustomSetting<string>("Contaminant.ConcentrationInWaterRawText", OverrideSettings).DisplayOriginalNumber();

            if (CustomSettingsService.GetCustomSetting<int?>("Contaminant.WaterUnitId", OverrideSettings).HasValue)
            {
                ConcentrationInWater += " " + UnitConversions.ConvertDatabaseUnitsToDisplayUnits(LookupService.Get((int)CustomSettingsService.GetCustomSetting<int?>("Contaminant.WaterUnitId", OverrideSettings)).LlCode);
            }

            // Unlike water, the air concentration stays null unless an air unit id is set, and its
            // number text is upper-cased.
            if (CustomSettingsService.GetCustomSetting<int?>("Contaminant.AirUnitId", OverrideSettings).HasValue)
            {
                ConcentrationInAir = CustomSettingsService.GetCustomSetting<string>("Contaminant.ConcentrationInAirRawText", OverrideSettings).DisplayOriginalNumber().ToUpper() + " " + UnitConversions.ConvertDatabaseUnitsToDisplayUnits(LookupService.Get((int)CustomSettingsService.GetCustomSetting<int?>("Contaminant.AirUnitId", OverrideSettings)).LlCode);
            }


            // The default parameters must be built before the run parameters so the comparison
            // below has both sides.
            ResReportService.AssignOverrideSettingsForDefaultParameters(CustomSettingsService, OverrideSettings, out overrideModelSettings, Index.HasValue);
            ResReportService.SetModelParameters(CustomSettingsService, overrideModelSettings, out DefaultParameters, Core.ReportType.Default);

            // In this case Parameters and DefaultParameters refer to the same object, so the
            // pairwise comparisons below compare the object with itself.
            if (CustomSettingsService.GetCustomSetting<bool>("ResScenario.ScenarioParametersOnly", OverrideSettings))
            {
                Parameters = DefaultParameters;
            }
            else
            {
                ResReportService.SetModelParameters(CustomSettingsService, OverrideSettings, out Parameters, this.ReportType);
            }

            // Must follow both SetModelParameters calls; it fills ParameterIsDefault, which the
            // report uses to show which inputs differ from the default scenario.
            IdentifyParametersEqualToDefaults(Parameters, DefaultParameters, out ParameterIsDefault);

            // This reads the flag held on Parameters rather than the setting read above. When it
            // is set, no model results, series or exposure table are built.
            if (!Parameters.ScenarioParametersOnly)
            {
                try
                {
                    // GenerateResultTable also fills Parameters.Calculations, which every series
                    // and table below reads, so nothing after it can run if it throws.
                    ResultTablePreliminary = ResReportService.GenerateResultTable(Parameters);
                }
                catch (Exception e)
                {
                    exception = e;
                    return this;
                }

                // Keeps only rows whose AgeGroupName is one of these three exact strings;
                // ResultTablePreliminary keeps all rows for the dermal step at the end.
                ResultTable = new System.Collections.ObjectModel.ObservableCollection<BusinessObjects.ResultTable>(ResultTablePreliminary.Where(x => x.AgeGroupName == "Adult" || x.AgeGroupName == "Pregnant & breastfeeding women" || x.AgeGroupName == "1 to < 2 years").ToList());

                // Per-compartment hour offsets for the six-hourly markers, which stagger each
                // line's markers. Index 3 keeps its default of 0, and indices 4 and 5 are set only
                // when there are two bathrooms.
                var desiredTimesSinceActivityEnded = new int[Parameters.NumberOfCompartments];
                desiredTimesSinceActivityEnded[2] = 1;
                desiredTimesSinceActivityEnded[0] = 2;
                desiredTimesSinceActivityEnded[1] = 3;
                if (Parameters.NumberOfBathrooms == 2)
                {
                    desiredTimesSinceActivityEnded[4] = 4;
                    desiredTimesSinceActivityEnded[5] = 5;
                }

                // Chart series are built only when inhalation is an available route; with dermal
                // only, the series properties stay null.
                if (Parameters.ExposureRoutesAvailable == "Inhalation" || Parameters.ExposureRoutesAvailable == "Inhalation and Dermal")
                {
                    // Picks the time steps to plot; every series below is keyed by these indices
                    // only.
                    GetValuesForFigure(Parameters, out _valuesUsedInFigures);
                    double aux = 0;

                    CompartmentSeriesUGM3 = new Dictionary<DateTime, double>[Parameters.NumberOfCompartments];
                    CompartmentSeriesPPB = new Dictionary<DateTime, double>[Parameters.NumberOfCompartments];
                    CompartmentMarkersUGM3 = new Dictionary<DateTime, double>[Parameters.NumberOfCompartments];
                    CompartmentMarkersPPB = new Dictionary<DateTime, double>[Parameters.NumberOfCompartments];

                    // Each compartment gets its own four dictionaries. Keys come from distinct
                    // step indices times TimeStep minutes after midnight today, so Add never meets
                    // a duplicate key.
                    for (int i = 0; i < Parameters.NumberOfCompartments; i++)
                    {
                        CompartmentSeriesUGM3[i] = new Dictionary<DateTime, double>();
                        CompartmentSeriesPPB[i] = new Dictionary<DateTime, double>();
                        CompartmentMarkersUGM3[i] = new Dictionary<DateTime, double>();
                        CompartmentMarkersPPB[i] = new Dictionary<DateTime, double>();

                        for (int j = 0; j < _valuesUsedInFigures.Count(); j++)
                        {
                            aux = _valuesUsedInFigures[j];
                            // The x value is the step index times TimeStep minutes; with TimeStep
                            // 0.5 and step 120 the point is at 01:00 today.
                            CompartmentSeriesUGM3[i].Add(DateTime.Today.AddMinutes(aux * Parameters.TimeStep), (double)Parameters.Calculations.CompartmentAirConcentrationsUGM3[i][(int)aux]);
                            CompartmentSeriesPPB[i].Add(DateTime.Today.AddMinutes(aux * Parameters.TimeStep), (double)Parameters.Calculations.CompartmentAirConcentrationsPPB[i][(int)aux]);

                            // Converts the step index to hours and subtracts the compartment's
                            // offset; a marker is added when the result is a multiple of six. With
                            // one step per minute, step 120 is hour 2, and for index 0 (offset 2)
                            // 2 − 2 = 0 gives a marker, as does step 480 (8 − 2 = 6). Only exact
                            // whole hours pass, and those are always among the kept steps.
                            if ((aux / 60 / (double)Parameters.TimeStepsPerMinute - desiredTimesSinceActivityEnded[i]) % 6 == 0)
                            {
                                CompartmentMarkersUGM3[i].Add(DateTime.Today.AddMinutes(aux * Parameters.TimeStep), (double)Parameters.Calculations.CompartmentAirConcentrationsUGM3[i][(int)aux]);
                                CompartmentMarkersPPB[i].Add(DateTime.Today.AddMinutes(aux * Parameters.TimeStep), (double)Parameters.Calculations.CompartmentAirConcentrationsPPB[i][(int)aux]);
                            }
                        }
                    }

                    // aux2 and aux3 hold the µg/m³ and ppb values for the current point; aux4 says
                    // whether the point gets a marker.
                    double aux2 = 0;
                    double aux3 = 0;
                    bool aux4 = false;

                    LocationSeriesUGM3 = new Dictionary<DateTime, double>[Parameters.NumberOfCompartments];
                    LocationSeriesPPB = new Dictionary<DateTime, double>[Parameters.NumberOfCompartments];
                    LocationMarkersUGM3 = new Dictionary<DateTime, double>[Parameters.NumberOfCompartments];
                    LocationMarkersPPB = new Dictionary<DateTime, double>[Parameters.NumberOfCompartments];

                    // Builds, for each compartment, what the target person is exposed to there,
                    // using the same kept steps as the compartment series.
                    for (int i = 0; i < Parameters.NumberOfCompartments; i++)
                    {
                        LocationSeriesUGM3[i] = new Dictionary<DateTime, double>();
                        LocationSeriesPPB[i] = new Dictionary<DateTime, double>();
                        LocationMarkersUGM3[i] = new Dictionary<DateTime, double>();
                        LocationMarkersPPB[i] = new Dictionary<DateTime, double>();

                        for (int j = 0; j < _valuesUsedInFigures.Count(); j++)
                        {
                            aux = _valuesUsedInFigures[j];

                            // Determine what compartment the target person is in at this time step
                            int desiredCompartmentIndex = CalculationHelpers.GetCompartmentIndex(Parameters.Calculations.LocationAtEachTimeStep[Parameters.TargetPersonID], (int)aux);

                            // Get the additional series values
                            aux2 = GetAdditionalFigure2SeriesValues(Parameters, _valuesUsedInFigures, i, j);

                            // A zero from the helper means no joining point, so the plain rule
                            // applies: the person's own concentration when they are in compartment
                            // i, otherwise zero in both units.
                            if (aux2 == 0) // no additional data
                            {
                                if (desiredCompartmentIndex == i)
                                {
                                    aux2 = (double)Parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[Parameters.TargetPersonID][(int)aux];
                                    aux3 = (double)Parameters.Calculations.LocationCompartmentAirConcentrationsPPB[Parameters.TargetPersonID][(int)aux];
                                }
                                else
                                {
                                    aux2 = 0;
                                    aux3 = 0;
                                }
                            }
                            else
                            {
                                // A joining point has only a µg/m³ value, so its ppb value is
                                // derived through the molecular weight.
                                aux3 = (double)UnitConversions.ConvertUGM3ToPpb(aux2, Parameters.MolecularWeight);
                            }

                            LocationSeriesUGM3[i].Add(DateTime.Today.AddMinutes(aux * Parameters.TimeStep), aux2);
                            LocationSeriesPPB[i].Add(DateTime.Today.AddMinutes(aux * Parameters.TimeStep), aux3);

                            // Find "instantaneous" marker values for each compartment
                            if (i == ModelConstants.CompartmentIndexMainHouse) // main house (not part of Shower 1)
                            {
                                // The main-house location line uses the same six-hourly rule and
                                // offset as the compartment markers.
                                if ((aux / 60 / (double)Parameters.TimeStepsPerMinute - desiredTimesSinceActivityEnded[i]) % 6 == 0)
                                {
                                    LocationMarkersUGM3[i].Add(DateTime.Today.AddMinutes(aux * Parameters.TimeStep), aux2);
                                    LocationMarkersPPB[i].Add(DateTime.Today.AddMinutes(aux * Parameters.TimeStep), aux3);
                                }
                            }
                            else
                            {
                                // Other compartments are marked wherever the target person's
                                // location changes around the kept step.
                                aux4 = GetAdditionalFigure2MarkerValues(Parameters, _valuesUsedInFigures, i, j);
                                if (aux4)
                                {
                                    LocationMarkersUGM3[i].Add(DateTime.Today.AddMinutes(aux * Parameters.TimeStep), aux2);
                                    LocationMarkersPPB[i].Add(DateTime.Today.AddMinutes(aux * Parameters.TimeStep), aux3);
                                }
                            }
                        }
                    }
                }

                // Despite their names, the first variable holds the target person's shower
                // activity type and the second the tub-bath activity type, each left empty when
                // the person has no such activity.
                string theLocationThatOccursMostOften, theLocationThatOccursMostOftenFromDefaults;
                string figure3And4ActivityType = "";
                string table3And4ActivityLocation = "";
                string table3And4ActivityLocationStay = "";

                theLocationThatOccursMostOften = "";
                theLocationThatOccursMostOftenFromDefaults = "";
                const string bothShowerAndTubBath = "Both Shower And Tub Bath";

                if (Parameters.ActivityListParameters.HasActivity[(int)ActivityListIndex.Shower][Parameters.TargetPersonID])
                {
                    theLocationThatOccursMostOften = Parameters.ActivityListParameters.ActivityType[(int)ActivityListIndex.Shower][Parameters.TargetPersonID];
                }
                if (Parameters.ActivityListParameters.HasActivity[(int)ActivityListIndex.BathInTub][Parameters.TargetPersonID])
                {
                    theLocationThatOccursMostOftenFromDefaults = Parameters.ActivityListParameters.ActivityType[(int)ActivityListIndex.BathInTub][Parameters.TargetPersonID];
                }

                // Equal values, including both empty, are used as they are. One empty takes the
                // other, and two different non-empty values become the combined shower-and-tub
                // label.
                if (theLocationThatOccursMostOften == theLocationThatOccursMostOftenFromDefaults)
                {
                    figure3And4ActivityType = theLocationThatOccursMostOften;
                }
                else
                {
                    if (theLocationThatOccursMostOften == "")
                    {
                        figure3And4ActivityType = theLocationThatOccursMostOftenFromDefaults;
                    }
                    else if (theLocationThatOccursMostOftenFromDefaults == "")
                    {
                        figure3And4ActivityType = theLocationThatOccursMostOften;
                    }
                    else
                    {
                        figure3And4ActivityType = bothShowerAndTubBath;
                    }
                }

                // Maps the activity type to the row labels of the first two exposure rows. Any
                // type other than the two literals and the combined label gives empty labels.
                if (figure3And4ActivityType == "Shower")
                {
                    table3And4ActivityLocation = Constants.Table3And4LocationShower;
                    table3And4ActivityLocationStay = Constants.Table3And4LocationBathroomStayShower;
                }
                else if (figure3And4ActivityType == "BathInTub")
                {
                    table3And4ActivityLocation = Constants.Table3And4LocationTubBath;
                    table3And4ActivityLocationStay = Constants.Table3And4LocationBathroomStayTubBath;
                }
                else if (figure3And4ActivityType == bothShowerAndTubBath)
                {
                    table3And4ActivityLocation = Constants.Table3And4LocationShowerTubBath;
                    table3And4ActivityLocationStay = Constants.Table3And4LocationBathroomStayShowerTubBath;
                }
                else
                {
                    table3And4ActivityLocation = string.Empty;
                    table3And4ActivityLocationStay = string.Empty;
                }

                // Six rows in a fixed order, read from the model calculations: activity, bathroom
                // stay after it, main house, away, daily total and main house all day.
                ResultTableExposure = new System.Collections.ObjectModel.ObservableCollection<ResultTableExposure>()
                {
                    new ResultTableExposure(){LocationName = table3And4ActivityLocation,
                        AvgExposure = Parameters.Calculations.AvgShowerTubBathExposureConc,
                        AvgExposurePpb = Parameters.Calculations.AvgShowerTubBathExposureConcPpb,
                        ExposureTime = (int)Parameters.Calculations.TotalShowerTubBathExposureTime,
                        Percent = Parameters.Calculations.PercentShowerTubBathExposure},
                    new ResultTableExposure(){LocationName = table3And4ActivityLocationStay,
                        AvgExposure = Parameters.Calculations.AvgBathroomStayAfterShowerTubBathExposureConc,                        
                        AvgExposurePpb = Parameters.Calculations.AvgBathroomStayAfterShowerTubBathExposureConcPpb,
                        ExposureTime = (int)Parameters.Calculations.TotalBathroomStayAfterShowerTubBathExposureTime,
                        Percent = Parameters.Calculations.PercentBathroomStayAfterShowerTubBathExposure},
                    new ResultTableExposure(){LocationName = Constants.Table3And4LocationMainHouse,
                        AvgExposure = Parameters.Calculations.AvgMainHouseBathroomExposureConc,
                        AvgExposurePpb = Parameters.Calculations.AvgMainHouseBathroomExposureConcPpb,
                        ExposureTime = (int)Parameters.Calculations.TotalMainHouseBathroomExposureTime,
                        Percent = Parameters.Calculations.PercentMainHouseBathroomExposure},
                    new ResultTableExposure(){LocationName = "Away from house",
                        AvgExposure = Parameters.Calculations.AvgOutExposureConc,
                        AvgExposurePpb = Parameters.Calculations.AvgOutExposureConcPpb,
                        ExposureTime = (int)Parameters.Calculations.TotalOutExposureTime,
                        Percent = Parameters.Calculations.PercentOutExposure},
                    new ResultTableExposure(){LocationName = "Average daily exposure",
                        AvgExposure = Parameters.TargetPersonAvgDailyExposureConcentration,
                        AvgExposurePpb = Parameters.TargetPersonAvgDailyExposureConcentrationPpb,
                        ExposureTime = (int)Parameters.Calculations.TotalShowerTubBathExposureTime +
                                       (int)Parameters.Calculations.TotalBathroomStayAfterShowerTubBathExposureTime +
                                       (int)Parameters.Calculations.TotalMainHouseBathroomExposureTime +
                                       (int)Parameters.Calculations.TotalOutExposureTime,
                        Percent = Parameters.Calculations.PercentShowerTubBathExposure +
                                  Parameters.Calculations.PercentBathroomStayAfterShowerTubBathExposure +
                                  Parameters.Calculations.PercentMainHouseBathroomExposure +
                                  Parameters.Calculations.PercentOutExposure},
                    new ResultTableExposure(){LocationName = Constants.Table3And4LocationMainHouseAllDay,
                        AvgExposure = Parameters.Calculations.AvgMainHouseAllDayExposureConc,
                        AvgExposurePpb = Parameters.Calculations.AvgMainHouseAllDayExposureConcPpb,
                        ExposureTime = 1440,
                        Percent = 100},
                };
            }

            // Runs in both modes, including scenario-only runs, but not after a failed
            // result-table generation.
            ShowerStartTimes = new System.Collections.ObjectModel.ObservableCollection<DateTime>();
            BathTubStartTimes = new System.Collections.ObjectModel.ObservableCollection<DateTime>();
            ApplianceUsesShowerTubBath = new System.Collections.ObjectModel.ObservableCollection<Tuple<double, int>>();

            // Start times are placed as minutes after midnight today. The duration and
            // bathroom-stay list takes shower and tub uses in ApplianceUses order, so its
            // positions do not line up with either start-time list on its own. Other appliance
            // types are ignored, and a missing duration or stay is recorded as 0.
            foreach (ApplianceTimes use in Parameters.ApplianceUses)
            {
                switch (use.ApplianceType)
                {
                    case "SHOWER1":
                    case "SHOWER2":
                        ShowerStartTimes.Add(DateTime.Today.AddMinutes(use.ApplianceStartTime));
                        ApplianceUsesShowerTubBath.Add(new Tuple<double, int>(use.ApplianceDuration.HasValue ? (double)use.ApplianceDuration.Value : 0, !use.BathroomStay.HasValue ? 0 : use.BathroomStay.Value));
                        break;
                    case "BATHTUB1":
                    case "BATHTUB2":
                        BathTubStartTimes.Add(DateTime.Today.AddMinutes(use.ApplianceStartTime));
                        ApplianceUsesShowerTubBath.Add(new Tuple<double, int>(use.ApplianceDuration.HasValue ? (double)use.ApplianceDuration.Value : 0, !use.BathroomStay.HasValue ? 0 : use.BathroomStay.Value));
                        break;
                }
            }

            // When the dermal-coefficient check fails for this contaminant on a full run, the flag
            // is raised and every preliminary row's dermal dose is cleared. The
            // ScenarioParametersOnly guard matters because ResultTablePreliminary is filled only
            // on full runs.
            if (!ChemicalService.CheckChemicalDermalCoefficients(ChemicalCasNumber) && !Parameters.ScenarioParametersOnly)
            {
                Flags |= Core.ReportDataFlags.FewerThan5PointsInSimulatedConcentrationInWaterDuringShowerEvents;

                foreach (ResultTable rt in ResultTablePreliminary)
                {
                    rt.AvgDermalDose = null;
                }
            }

            stopwatch.Stop();
            // Measured from the start of Initialize, so it includes settings reads, model runs and
            // series building.
            TimeToGenerateReportData = stopwatch.ElapsedMilliseconds;

            return this;
        }

        /// <summary>
        /// Marks the time steps worth plotting and returns their indices in ascending order. The
        /// first and last steps are always kept. Each inner step is kept at an hour mark, at a
        /// slope sign change in the shower 1, bathroom 1 or main house concentration, next to a
        /// change in the target person's location, or on a whole minute where any of those three
        /// concentrations has moved more than 20 percent from the last kept value.
        /// </summary>
        private static void GetValuesForFigure(ModelParameters parameters, out int[] valuesUsedInFigures)
        {
            int[] usedInFigures = new int[parameters.NumberOfTimeSteps];

            // Slopes are filled only for inner steps, so index 0 and the last index stay zero. At
            // the second-to-last step the sign test therefore compares against zero, and any step
            // whose slope is not flat is kept.
            double[] slopeOfShower = new double[parameters.NumberOfTimeSteps];
            double[] slopeOfBathroom1 = new double[parameters.NumberOfTimeSteps];
            double[] slopeOfMainHouse = new double[parameters.NumberOfTimeSteps];

            usedInFigures[0] = 1;
            usedInFigures[parameters.NumberOfTimeSteps - 1] = 1;

            for (int i = 1; i < parameters.NumberOfTimeSteps - 1; i++)
            {
                slopeOfShower[i] = (double)(parameters.Calculations.CompartmentAirConcentrationsUGM3[ModelConstants.CompartmentIndexShower1][i] - parameters.Calculations.CompartmentAirConcentrationsUGM3[ModelConstants.CompartmentIndexShower1][i - 1]) / parameters.TimeStep;
                slopeOfBathroom1[i] = (double)(parameters.Calculations.CompartmentAirConcentrationsUGM3[ModelConstants.CompartmentIndexBathroom1][i] - parameters.Calculations.CompartmentAirConcentrationsUGM3[ModelConstants.CompartmentIndexBathroom1][i - 1]) / parameters.TimeStep;
                slopeOfMainHouse[i] = (double)(parameters.Calculations.CompartmentAirConcentrationsUGM3[ModelConstants.CompartmentIndexMainHouse][i] - parameters.Calculations.CompartmentAirConcentrationsUGM3[ModelConstants.CompartmentIndexMainHouse][i - 1]) / parameters.TimeStep;
            }

            var showerValuesInUse = (double)parameters.Calculations.CompartmentAirConcentrationsUGM3[ModelConstants.CompartmentIndexShower1][0];
            var bathroom1ValuesInUse = (double)parameters.Calculations.CompartmentAirConcentrationsUGM3[ModelConstants.CompartmentIndexBathroom1][0];
            var mainHouseValuesInUse = (double)parameters.Calculations.CompartmentAirConcentrationsUGM3[ModelConstants.CompartmentIndexMainHouse][0];

            // The checks run in priority order, and only the first that matches sets the flag. The
            // reference values are updated after every kept step, so the 20 percent rule measures
            // change since the last kept point, not since the last whole minute.
            for (int i = 1; i < parameters.NumberOfTimeSteps - 1; i++)
            {
                usedInFigures[i] = 0;
                // Integer division gives the whole minute, so with several steps per minute every
                // step inside an hour-mark minute is kept; with two steps per minute, steps 120
                // and 121 both count as minute 60.
                if (i / parameters.TimeStepsPerMinute % 60 == 0)                                 // Always output data for 1-hour mark
                {
                    usedInFigures[i] = 1;
                }
                else if (Math.Sign(slopeOfShower[i]) != Math.Sign(slopeOfShower[i + 1]) ||       // At local maximums and minimums, do not skip any data 
                         Math.Sign(slopeOfBathroom1[i]) != Math.Sign(slopeOfBathroom1[i + 1]) ||
                         Math.Sign(slopeOfMainHouse[i]) != Math.Sign(slopeOfMainHouse[i + 1]))
                {
                    usedInFigures[i] = 1;
                }
                else if (parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][i - 1] != parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][i])
                {
                    usedInFigures[i] = 1;
                }
                else if (parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][i + 1] != parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][i])
                {
                    usedInFigures[i] = 1;
                }
                else if (i % parameters.TimeStepsPerMinute == 0)
                {
                    // The relative change is measured against the last kept value; from 10 to 12.5
                    // gives 0.25, which is over 0.2, so the step is kept. With double arithmetic,
                    // a last value of 0 and a new non-zero value give infinity and the step is
                    // kept, while 0 against 0 gives NaN, which fails the test.
                    double percentChangeThreshold = 0.2;
                    if (Math.Abs((parameters.Calculations.CompartmentAirConcentrationsUGM3[ModelConstants.CompartmentIndexShower1][i] - showerValuesInUse) / Math.Abs(showerValuesInUse)) > percentChangeThreshold ||
                        Math.Abs((parameters.Calculations.CompartmentAirConcentrationsUGM3[ModelConstants.CompartmentIndexBathroom1][i] - bathroom1ValuesInUse) / Math.Abs(bathroom1ValuesInUse)) > percentChangeThreshold ||
                        Math.Abs((parameters.Calculations.CompartmentAirConcentrationsUGM3[ModelConstants.CompartmentIndexMainHouse][i] - mainHouseValuesInUse) / Math.Abs(mainHouseValuesInUse)) > percentChangeThreshold)
                    {
                        usedInFigures[i] = 1;
                    }
                }
                if (usedInFigures[i] == 1)
                {
                    showerValuesInUse = (double)parameters.Calculations.CompartmentAirConcentrationsUGM3[ModelConstants.CompartmentIndexShower1][i];
                    bathroom1ValuesInUse = (double)parameters.Calculations.CompartmentAirConcentrationsUGM3[ModelConstants.CompartmentIndexBathroom1][i];
                    mainHouseValuesInUse = (double)parameters.Calculations.CompartmentAirConcentrationsUGM3[ModelConstants.CompartmentIndexMainHouse][i];
                }
            }

            // Each flag is 0 or 1, so their sum is the number of kept steps and sizes the output
            // exactly.
            valuesUsedInFigures = new int[usedInFigures.Sum()];

            int index = 0;
            for (int i = 0; i < parameters.NumberOfTimeSteps; i++)
            {
                if (usedInFigures[i] == 1)
                {
                    valuesUsedInFigures[index] = i;
                    index++;
                }
            }


        }

        /// <summary>
        /// Takes the kept-step position i and looks at its neighbouring kept steps. It returns the
        /// target person's concentration at this step when the person has just left
        /// compartmentIndex and the concentration did not rise, or is about to enter it and the
        /// concentration did not fall; otherwise it returns 0. The first and last positions have no
        /// neighbours and always return 0.
        /// </summary>
        private static double GetAdditionalFigure2SeriesValues(ModelParameters parameters, int[] valuesUsedInFigures, int compartmentIndex, int i)
        {
            var returnValue = 0.0;
            if (i == 0 || i == valuesUsedInFigures.Count() - 1)
            {    // first and last values
                return returnValue = 0.0;
            }

            var previousMinute = valuesUsedInFigures[i - 1];
            var thisMinute = valuesUsedInFigures[i];
            var nextMinute = valuesUsedInFigures[i + 1];

            // If the location is the same at the previous, current and next kept steps, there is
            // no entry or exit to join.
            if ((parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][previousMinute] ==
                parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][thisMinute]) && (parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][thisMinute] ==
                parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][nextMinute]))
            {
                // no entry or exit
                return returnValue = 0.0;
            }

            var thisConc = parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[parameters.TargetPersonID][(int)thisMinute];
            var prevConc = parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[parameters.TargetPersonID][(int)previousMinute];
            var nextConc = parameters.Calculations.LocationCompartmentAirConcentrationsUGM3[parameters.TargetPersonID][(int)nextMinute];

            // Turns the compartment index into the compartment name used in the location list; 0
            // and 1 are matched as literals, the rest through constants, and an unknown index
            // gives an empty name that matches no location.
            string currentCompartment = compartmentIndex switch
            {
                0 => ModelConstants.ModelCompartmentShowerDefault,
                1 => ModelConstants.ModelCompartmentBathroomDefault,
                ModelConstants.CompartmentIndexMainHouse => ModelConstants.ModelCompartmentMainHouse,
                ModelConstants.CompartmentIndexOutside => ModelConstants.ModelCompartmentOutsideDefault,
                ModelConstants.CompartmentIndexShower2 => ModelConstants.ModelCompartmentShower2Default,
                ModelConstants.CompartmentIndexBathroom2 => ModelConstants.ModelCompartmentBathroom2Default,
                _ => "",
            };

            // Exit case: in the compartment at the previous kept step but not at this one. The
            // point is added only when the previous concentration is at least the current one.
            if ((parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][previousMinute] == currentCompartment) &&
                    (parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][thisMinute] != currentCompartment))
            {
                if (prevConc >= thisConc)
                {
                    returnValue = (double)thisConc;
                }
                else
                {
                    returnValue = 0.0;
                }
            }
            else if ((parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][thisMinute] != currentCompartment) &&
                        (parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][nextMinute] == currentCompartment))
            {
                if (thisConc <= nextConc)
                {
                    returnValue = (double)thisConc;
                }
                else
                {
                    returnValue = 0.0;
                }
            }
            else
            {
                returnValue = 0.0;
            }

            return returnValue;
        }

        /// <summary>
        /// True at any inner kept position where the target person's location differs from the
        /// previous or the next kept step; the first and last positions are never marked. The
        /// compartment index is not used in the test.
        /// </summary>
        private static bool GetAdditionalFigure2MarkerValues(ModelParameters parameters, int[] valuesUsedInFigures, int compartmentIndex, int i)
        {
            bool returnValue;

            if (i == 0 || i == valuesUsedInFigures.Count() - 1)
            {    // first and last values
                returnValue = false;
                return returnValue;
            }

            var previousMinute = valuesUsedInFigures[i - 1];
            var thisMinute = valuesUsedInFigures[i];
            var nextMinute = valuesUsedInFigures[i + 1];

            if ((parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][previousMinute] !=
                parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][thisMinute]) || (parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][thisMinute] !=
                parameters.Calculations.LocationAtEachTimeStep[parameters.TargetPersonID][nextMinute]))
            {
                returnValue = true;
            }
            else
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Fills a dictionary of input names, each true when the run value equals the default, plus
        /// summary keys. Entries are set by indexer, so a repeated key keeps the last value
        /// written. On a scenario-only run the chemical and fractional-release entries are not
        /// added at all.
        /// </summary>
        protected override void IdentifyParametersEqualToDefaults(ModelParameters parameters, ModelParameters defaultParameters, out Dictionary<string, bool> parameterIsDefault)
        {
            parameterIsDefault = new Dictionary<string, bool>() {
                ["NumberOfBathrooms"] = parameters.NumberOfBathrooms == defaultParameters.NumberOfBathrooms,
                ["TargetPerson"] = parameters.UserSelectionForTargetPerson == defaultParameters.UserSelectionForTargetPerson,
                ["ExposureRoute"] = parameters.ExposureRoutesAvailable == defaultParameters.ExposureRoutesAvailable };

            if (!parameters.ScenarioParametersOnly)
            {
                parameterIsDefault["ChemicalType"] = parameters.DermalParameters.ChemicalType == defaultParameters.DermalParameters.ChemicalType;
                parameterIsDefault["MolecularWeight"] = parameters.MolecularWeight == defaultParameters.MolecularWeight;
                // One entry per fractional-release key; the default dictionary must hold every key
                // the run has, or the indexer throws.
                foreach (KeyValuePair<string, double> kvPair in parameters.FractionalReleases)
                {
                    parameterIsDefault[kvPair.Key] = parameters.FractionalReleases[kvPair.Key] == defaultParameters.FractionalReleases[kvPair.Key];
                }
                parameterIsDefault["HLC"] = parameters.HenrysLawConstant == defaultParameters.HenrysLawConstant;
                parameterIsDefault["DermalPermeabilityCoefficient"] = parameters.DermalParameters.PermeabilityCoeff == defaultParameters.DermalParameters.PermeabilityCoeff;
                parameterIsDefault["FractionAbsorbed"] = parameters.DermalParameters.FractionAbsorbed == defaultParameters.DermalParameters.FractionAbsorbed;
                parameterIsDefault["FractionAbsorbedInGITract"] = parameters.DermalParameters.FractionAbsorbedInGastrointestinalTract == defaultParameters.DermalParameters.FractionAbsorbedInGastrointestinalTract;
                parameterIsDefault["CoeffRatioB"] = parameters.DermalParameters.CoeffRatioB == defaultParameters.DermalParameters.CoeffRatioB;
                parameterIsDefault["TauEvent"] = parameters.DermalParameters.TauEvent == defaultParameters.DermalParameters.TauEvent;
                parameterIsDefault["TStar"] = parameters.DermalParameters.TStar == defaultParameters.DermalParameters.TStar;

                List<string> chemicalProperties = new()
                {
                    "ChemicalType",
                    "MolecularWeight",
                    "DermalPermeabilityCoefficient",
                    "HLC",
                    "FractionAbsorbed",
                    "FractionAbsorbedInGITract",
                    "CoeffRatioB",
                    "TauEvent",
                    "TStar"
                };

                foreach (KeyValuePair<string, double> kvPair in parameters.FractionalReleases) chemicalProperties.Add(kvPair.Key);

                // For a non-custom contaminant the summary is true only if every chemical key
                // matched. A custom contaminant sets the summary false and forces every chemical
                // key false, whatever the values.
                parameterIsDefault["AllChemicalProperties"] = !parameters.CustomContaminant ? true : false;
                if (parameterIsDefault["AllChemicalProperties"])
                {
                    foreach (string key in chemicalProperties)
                    {
                        if (!parameterIsDefault[key])
                        {
                            parameterIsDefault["AllChemicalProperties"] = false;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (string key in chemicalProperties) parameterIsDefault[key] = false;
                }
            }

            // Stays true only when every age group's description is one of the eight known groups;
            // any other description sets it false.
            parameterIsDefault["AddedAgeGroups"] = true;
            foreach (AgeGroup ag in parameters.AgeGroups)
            {
                switch (ag.AgeGroupDescription)
                {
                    case ModelConstants.AgeGroupLessThan1:
                    case ModelConstants.AgeGroup1_2:
                    case ModelConstants.AgeGroup2_6:
                    case ModelConstants.AgeGroup6_11:
                    case ModelConstants.AgeGroup11_16:
                    case ModelConstants.AgeGroup16_21:
                    case ModelConstants.AgeGroupAdult:
                    case ModelConstants.AgeGroupPregnantWomen:
                        break;
                    default:
                        parameterIsDefault["AddedAgeGroups"] = false;
                        break;
                }
            }

            parameterIsDefault["BathroomFanWhenBathroomsAreOccupied"] = parameters.IsFanOn == defaultParameters.IsFanOn;
            parameterIsDefault["BathroomDoorWhenBathroomsAreOccupied"] = parameters.IsDoorClosed == defaultParameters.IsDoorClosed;
            parameterIsDefault["BathTub1Location"] = parameters.BathTub1Location == defaultParameters.BathTub1Location;
            parameterIsDefault["BathTub2Location"] = parameters.BathTub2Location == defaultParameters.BathTub2Location;
            parameterIsDefault["ExhaustFan1Location"] = parameters.ExhaustFan1Location == defaultParameters.ExhaustFan1Location;
            parameterIsDefault["ExhaustFan2Location"] = parameters.ExhaustFan2Location == defaultParameters.ExhaustFan2Location;
            parameterIsDefault["ClothesWasherLocation"] = parameters.ClothesWasherLocation == defaultParameters.ClothesWasherLocation;

            // A volume key missing from the defaults counts as changed.
            foreach (KeyValuePair<string, double> kvPair in parameters.Volumes)
            {
                if (defaultParameters.Volumes.ContainsKey(kvPair.Key))
                {
                    parameterIsDefault[kvPair.Key] = parameters.Volumes[kvPair.Key] == defaultParameters.Volumes[kvPair.Key];
                }
                else
                {
                    parameterIsDefault[kvPair.Key] = false;
                }
            }

            // Links each residence-time key to its volume key. Every key in ResidenceTimes must be
            // one of these five, or the indexer throws KeyNotFoundException.
            var residenceTimeVolumeRelations = new Dictionary<string, string>()
            {
                { "Rh", "Vth" },
                { "Rs1", "Vs1" },
                { "Rs2", "Vs2" },
                { "Rb1", "Vb1" },
                { "Rb2", "Vb2" },
            };
            foreach (KeyValuePair<string, double> kvPair in parameters.ResidenceTimes)
            {
                string volToCheck = residenceTimeVolumeRelations[kvPair.Key];

                // A residence time is compared only when the defaults hold both it and its linked
                // volume; otherwise it counts as changed.
                if (defaultParameters.ResidenceTimes.ContainsKey(kvPair.Key) && defaultParameters.Volumes.ContainsKey(volToCheck))
                {
                    parameterIsDefault[kvPair.Key] = parameters.ResidenceTimes[kvPair.Key] == defaultParameters.ResidenceTimes[kvPair.Key];
                }
                else
                {
                    parameterIsDefault[kvPair.Key] = false;
                }
            }

            foreach (KeyValuePair<string, double> kvPair in parameters.ApplianceParameters)
            {
                if (defaultParameters.ApplianceParameters.ContainsKey(kvPair.Key))
                {
                    parameterIsDefault[kvPair.Key] = parameters.ApplianceParameters[kvPair.Key] == defaultParameters.ApplianceParameters[kvPair.Key];
                }
                else
                {
                    parameterIsDefault[kvPair.Key] = false;
                }
            }

            parameterIsDefault["MaxKitchenSinkUsesPerDay"] = parameters.MaxKitchenSinkUsesPerDay == defaultParameters.MaxKitchenSinkUsesPerDay;
            // A run start time counts as default if it equals any default start time, in any
            // order. Keys use the run's position, so with run times 480 and 600 and default times
            // 600 and 720, position 0 is false and position 1 is true.
            for (int i = 0; i < parameters.NumberOfClothesWasherUses; i++)
            {
                bool startTimeFound = false;
                for (int j = 0; j < defaultParameters.NumberOfClothesWasherUses; j++)
                {
                    if (parameters.ClothesWasherStartTimes[i] == defaultParameters.ClothesWasherStartTimes[j])
                    {
                        startTimeFound = true;
                    }
                }
                parameterIsDefault["CLOTHESWASHER_StartTime_" + i.ToString()] = startTimeFound;
            }
            for (int i = 0; i < parameters.NumberOfDishwasherUses; i++)
            {
                bool startTimeFound = false;
                for (int j = 0; j < defaultParameters.NumberOfDishwasherUses; j++)
                {
                    if (parameters.DishwasherStartTimes[i] == defaultParameters.DishwasherStartTimes[j])
                    {
                        startTimeFound = true;
                    }
                }
                parameterIsDefault["DISHWASHER_StartTime_" + i.ToString()] = startTimeFound;
            }

            // Loops over the activity indices from Shower to BathInTub and persons 1 to
            // NoOfPersons. The arrays are indexed by person number, so the default arrays must
            // reach NoOfPersons too.
            for (int i = (int)ActivityListIndex.Shower; i <= (int)ActivityListIndex.BathInTub; i++)
            {
                for (int j = 1; j <= parameters.NoOfPersons; j++)
                {
                    parameterIsDefault["ActivityType_" + i.ToString() + "_" + j.ToString()] =
                        parameters.ActivityListParameters.ActivityType[i][j] == defaultParameters.ActivityListParameters.ActivityType[i][j];
                    parameterIsDefault["ActivityLocation_" + i.ToString() + "_" + j.ToString()] =
                        parameters.ActivityListParameters.ActivityLocation[i][j] == defaultParameters.ActivityListParameters.ActivityLocation[i][j];
                    parameterIsDefault["ActivityStartTime_" + i.ToString() + "_" + j.ToString()] =
                        parameters.ActivityStartTime[i][j] == defaultParameters.ActivityStartTime[i][j];
                    parameterIsDefault["ActivityDuration_" + i.ToString() + "_" + j.ToString()] =
                        parameters.ActivityDuration[i][j] == defaultParameters.ActivityDuration[i][j];
                    parameterIsDefault["TimeInBathroomAfterActivity_" + i.ToString() + "_" + j.ToString()] =
                        parameters.TimeInBathroomAfterActivity[i][j] == defaultParameters.TimeInBathroomAfterActivity[i][j];
                    parameterIsDefault["PersonHelpingWithBath_" + i.ToString() + "_" + j.ToString()] =
                        parameters.ActivityListParameters.PersonHelpingWithBath[i][j] == defaultParameters.ActivityListParameters.PersonHelpingWithBath[i][j];
                }
            }
            // For each person, each activity is default when the defaults hold an activity with
            // the same compartment and start time. Appliance uses are matched to the activity
            // whose time window contains their start.
            for (int personID = 1; personID <= parameters.NoOfPersons; personID++)
            {
                var applianceUsesThisPerson = parameters.ApplianceUses.Where(x => x.PersonID == personID).ToList();
                var defaultApplianceUsesThisPerson = defaultParameters.ApplianceUses.Where(x => x.PersonID == personID).ToList();

                for (int i = 0; i < parameters.ActivityListsForAllPeople[personID].Count(); i++)
                {
                    Activity activity = parameters.ActivityListsForAllPeople[personID][i];
                    // The last activity's window ends at 1440, a full day in minutes, through a
                    // placeholder next activity, so uses late in the day still fall into a window.
                    var nextActivity = i < parameters.ActivityListsForAllPeople[personID].Count() - 1 ?
                        parameters.ActivityListsForAllPeople[personID][i + 1] : new Activity() { CompartmentType = ModelConstants.ModelCompartmentMainHouse, StartTime = 1440 };

                    bool found = false;
                    foreach (Activity defaultActivity in defaultParameters.ActivityListsForAllPeople[personID])
                    {
                        if (activity.CompartmentType == defaultActivity.CompartmentType && activity.StartTime == defaultActivity.StartTime)
                        {
                            found = true;
                            break;
                        }
                    }
                    // Keys combine person, start time and compartment; two activities alike in
                    // both write the same key.
                    parameterIsDefault["ActivityStartTimeAndLocation_" + personID.ToString() + "_" + activity.StartTime + "_" + activity.CompartmentType] = found;

                    // Appliance uses
                    foreach (ApplianceTimes au in applianceUsesThisPerson)
                    {
                        // Only uses starting in [activity start, next activity start) are checked
                        // here, so a use that starts before the person's first activity gets no
                        // entry.
                        if (au.ApplianceStartTime >= activity.StartTime && au.ApplianceStartTime < nextActivity.StartTime)
                        {
                            bool theApplianceUseFoundInDefaults = false;
                            foreach (ApplianceTimes dau in defaultApplianceUsesThisPerson)
                            {
                                if (au.ApplianceStartTime == dau.ApplianceStartTime && au.ApplianceType == dau.ApplianceType)
                                {
                                    theApplianceUseFoundInDefaults = true;
                                }
                            }
                            parameterIsDefault["ApplianceUse_" + personID.ToString() + "_" + au.ApplianceStartTime + "_" + au.ApplianceType] = theApplianceUseFoundInDefaults;
                        }
                    }
                }
            }

            // Computed from every entry written so far; ModifiedScenario is true only when all of
            // them are true, meaning no recorded input differs from the defaults.
            bool allOfTheReSimulationFormQuestions = true;
            foreach (KeyValuePair<string, bool> kvPair in parameterIsDefault)
            {
                if (!parameterIsDefault[kvPair.Key])
                {
                    allOfTheReSimulationFormQuestions = false;
                }
            }
            parameterIsDefault["ModifiedScenario"] = allOfTheReSimulationFormQuestions;
        }
    }
}
