/*
 * Builds the full set of inputs for a residential exposure run and then drives the calculations on
 * them. SetModelParameters fills one ModelParameters object step by step: chemical data looked up
 * by CAS number, the scenario row, house compartments, volumes, air residence times, appliance
 * settings and schedules, per-person morning and evening activities, finish times and age groups.
 * Each value comes either from the custom settings, for Simulation reports, or from stored
 * scenario, house and appliance rows. GenerateResultTable runs the concentration, water-use,
 * inhaled-dose and average-exposure steps on that same object and returns the target person's
 * tables. AssignOverrideSettingsForDefaultParameters builds a reduced override dictionary holding
 * the scenario id and, in one case, the contaminant entries.
 */
namespace Business.Services
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using BusinessObjects;
	using BusinessObjects.Model;
	using Business.Calculators;
	using Business.ParameterAssignments;
	using Core.Interfaces;
	using Core;

	/// <summary>
	/// DbContext and GetAll, used throughout, come from the BaseService&lt;ResScenario&gt; base
	/// class, so every query here runs against the connection that base manages.
	/// </summary>
	public class ResReportService : BaseService<ResScenario>, IResReportService
	{
		/// <summary>
		/// The flag is handed straight to the base constructor, which decides whether the database
		/// connection stays open between calls.
		/// </summary>
		public ResReportService(bool shouldOpenPersistentConnection) : base(shouldOpenPersistentConnection)
		{
		}

		/// <summary>
		/// The parameterless form always passes true, so callers that use it get the
		/// persistent-connection behaviour.
		/// </summary>
		public ResReportService() : this(true)
		{
		}

		/// <summary>
		/// The out parameter is always assigned a fresh ModelParameters, even when the scenario id
		/// matches no row; in that case only the chemical data and the age groups are filled.
		/// </summary>
		public void SetModelParameters(
			ICustomSettingsService customSettingsService,
			Dictionary<string, string> overrideSettings,
			out ModelParameters parameters,
			ReportType reportType)
		{
			// True only for ReportType.Simulation. Every "isScenarioOrSimulationReport ? settings
			// : stored" choice below therefore reads user settings for Simulation reports and
			// stored rows for Scenario and Default reports.
			var isScenarioOrSimulationReport = reportType == ReportType.Simulation;

			parameters = new ModelParameters
			{
				DermalParameters = new DermalParameters()
			};

			parameters.IsDefaultScenario = reportType == ReportType.Default;
			parameters.IsResidentialPathway = true;
			parameters.IsCommunalShowerBathroomScenario = false;
			// A missing or null setting turns into false through GetValueOrDefault, so the
			// chemical block below runs unless the flag is explicitly true.
			parameters.ScenarioParametersOnly = customSettingsService
				.GetCustomSetting<bool?>("ResScenario.ScenarioParametersOnly", overrideSettings)
				.GetValueOrDefault();

			// When ScenarioParametersOnly is true, the state name, time steps and all chemical and
			// concentration parameters are skipped, and the object holds only scenario, house,
			// schedule and age-group data.
			if (!parameters.ScenarioParametersOnly)
			{
				var generalAssignmentsService = new GeneralParameterAssignments();
				generalAssignmentsService.SetStateName(customSettingsService, overrideSettings, parameters);
				generalAssignmentsService.SetTimeSteps(parameters);

				// Screening parameters are always applied for Simulation reports. For Scenario
				// reports they apply only when ResSimulation.IsCustom is true, and for Default
				// reports never.
				var setScreeningParameters = reportType == ReportType.Simulation
					|| (reportType == ReportType.Scenario
					&& customSettingsService.GetCustomSetting<bool?>("ResSimulation.IsCustom", overrideSettings)
					.GetValueOrDefault());

				// The database lookup by CAS number runs on the same assignment instance before
				// the five setters, which all receive that instance's state together with the
				// settings.
				var casNumber = customSettingsService.GetCustomSetting<string>("Contaminant.CasNumber", overrideSettings);
				var chemicalAssignmentService = new ChemicalParameterAssignments();
				chemicalAssignmentService.GetChemicalParametersFromDatabase(DbContext, casNumber);
				chemicalAssignmentService.SetAvailableExposureRoutes(customSettingsService, overrideSettings, parameters, setScreeningParameters);
				chemicalAssignmentService.SetGeneralParameters(customSettingsService, overrideSettings, parameters, setScreeningParameters);
				chemicalAssignmentService.SetInhalationParameters(parameters, setScreeningParameters);
				chemicalAssignmentService.SetDermalParameters(customSettingsService, overrideSettings, parameters, setScreeningParameters);
				chemicalAssignmentService.SetChemicalConcentrations(customSettingsService, overrideSettings, parameters);
			}

			var scenarioId = customSettingsService.GetCustomSetting<int>("ResScenario.ScenarioId", overrideSettings);
			// FirstOrDefault yields null when no scenario carries this id, and then the whole
			// house and schedule block below is skipped.
			ResScenario scenario = GetAll().FirstOrDefault(s => s.ScenarioId == scenarioId);
			parameters.ResScenario = new ResScenario(scenario);

			if (scenario != null)
			{
				// The appliance row is the first one whose ScenarioType matches the scenario,
				// while the house row is simply the first row in the table; both supply values
				// only on the non-Simulation branches.
				var resApplianceDetails = DbContext.ResApplianceDetails.Where(x => x.ScenarioType == scenario.ScenarioType).FirstOrDefault();
				var resHouseDetails = DbContext.ResHouseDetails.FirstOrDefault();

				parameters.NoOfPersons = scenario.NoOfPersons;
				// The setting asks whether the door is open, so it is negated here. Non-Simulation
				// reports always treat the bathroom door as closed.
				parameters.IsDoorClosed = isScenarioOrSimulationReport ? !customSettingsService.GetCustomSetting<bool>("ResScenario.IsBathroomDoorOpen", overrideSettings) : true;
				parameters.NumberOfBathrooms = isScenarioOrSimulationReport
					? customSettingsService.GetCustomSetting<int>("HouseInformation.NumberOfBathroomsWithShowers", overrideSettings)
					: scenario.NumberOfBathrooms;

				// One bathroom gives 4 compartments and 8 appliances. Any other count takes the 6
				// and 12 branch, although the second-bathroom entries further down are added only
				// when the count is exactly 2.
				if (parameters.NumberOfBathrooms == 1)
				{
					parameters.NumberOfCompartments = 4;
					parameters.NumberOfAppliances = 8;
				}
				else
				{
					parameters.NumberOfCompartments = 6;
					parameters.NumberOfAppliances = 12;
				}

				// Non-Simulation reports always place the clothes washer in the main house.
				parameters.ClothesWasherLocation = isScenarioOrSimulationReport
					? customSettingsService.GetCustomSetting<string>("HouseInformation.ClothesWasherLocation", overrideSettings)
					: "MAINHOUSE";
				// Index 0 selects the first bathroom's setting. A combined tub and shower puts tub
				// 1 in SHOWER1, otherwise in BATHROOM1; stored defaults always use SHOWER1.
				parameters.BathTub1Location = isScenarioOrSimulationReport
					? customSettingsService.GetCustomSetting<bool>("HouseInformation.BathtubAndShowerCombined", 0, overrideSettings)
						? "SHOWER1"
						: "BATHROOM1"
					: "SHOWER1";
				if (parameters.NumberOfBathrooms == 2)
				{
					// Index 1 reads the second bathroom's entry of the same setting, with the same
					// combined-or-separate rule mapped onto SHOWER2 and BATHROOM2.
					parameters.BathTub2Location = isScenarioOrSimulationReport
						? customSettingsService.GetCustomSetting<bool>("HouseInformation.BathtubAndShowerCombined", 1, overrideSettings)
							? "SHOWER2"
							: "BATHROOM2"
						: "SHOWER2";
				}
				// A fan flagged as being in the bathroom is placed in BATHROOM1, otherwise in
				// SHOWER1. Stored defaults always put it in BATHROOM1.
				parameters.ExhaustFan1Location = isScenarioOrSimulationReport
					? customSettingsService.GetCustomSetting<bool>("HouseInformation.ExhaustFanInBathroom", 0, overrideSettings)
						? "BATHROOM1"
						: "SHOWER1"
					: "BATHROOM1";
				if (parameters.NumberOfBathrooms == 2)
				{
					parameters.ExhaustFan2Location = isScenarioOrSimulationReport
						? customSettingsService.GetCustomSetting<bool>("HouseInformation.ExhaustFanInBathroom", 1, overrideSettings)
							? "BATHROOM2"
							: "SHOWER2"
						: "BATHROOM2";
				}
				// Inputs are in cubic metres and multiplied by 1000 to give litres. For example, a
				// 2 m3 shower becomes Vs1 = 2000 and a 10 m3 bathroom becomes Vtb1 = 10000.
				parameters.Volumes = new Dictionary<string, double>
				{
					{ "Vs1", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("HouseInformation.CompartmentVolumes.Shower1", overrideSettings) : resHouseDetails.VolumeShower) * 1000 },  // L
					{ "Vtb1", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("HouseInformation.CompartmentVolumes.Bathroom1", overrideSettings) : resHouseDetails.VolumeBathroom) * 1000 },					
					{ "Vth", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("HouseInformation.CompartmentVolumes.MainHouse", overrideSettings) : resHouseDetails.VolumeHouse) * 1000 }
				};

				// # Derived volume calculations #

				// ** convert volume to L b/c they are input in m3 **
				parameters.Volumes.Add("Vb1", parameters.Volumes["Vtb1"] - parameters.Volumes["Vs1"]);   // Same

				// Vmh is the house volume minus every bathroom-with-shower volume. For example, a
				// 400 m3 house with one 10 m3 bathroom gives 400000 - 10000 = 390000 L, and Vb1
				// from the step above would be 10000 - 2000 = 8000 L.
				if (parameters.NumberOfBathrooms == 1)
				{
					// subtract the bathtub volume from the volume of the main house to get the volume in the rest of the main house.
					parameters.Volumes.Add("Vmh", parameters.Volumes["Vth"] - parameters.Volumes["Vtb1"]);
				}
				else
				{
					// With two bathrooms, both use the stored shower and bathroom volumes on the
					// default branch, so their defaults are identical. Vmh then subtracts both
					// total bathroom volumes.
					parameters.Volumes.Add("Vs2", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("HouseInformation.CompartmentVolumes.Shower2", overrideSettings) : resHouseDetails.VolumeShower) * 1000);
					parameters.Volumes.Add("Vtb2", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("HouseInformation.CompartmentVolumes.Bathroom2", overrideSettings) : resHouseDetails.VolumeBathroom) * 1000);
					parameters.Volumes.Add("Vb2", parameters.Volumes["Vtb2"] - parameters.Volumes["Vs2"]);
					parameters.Volumes.Add("Vmh", parameters.Volumes["Vth"] - parameters.Volumes["Vtb1"] - parameters.Volumes["Vtb2"]);
				}
				
				// Set residence times - from input AXR minutes
				parameters.ResidenceTimes = new Dictionary<string, double>
				{
					{ "Rs1", (isScenarioOrSimulationReport ? 60 / customSettingsService.GetCustomSetting<double>("HouseInformation.AirExchangeRates.Shower1", overrideSettings) : 60 / resHouseDetails.AirExchangeRateShower) },
					{ "Rb1", (isScenarioOrSimulationReport ? 60 / customSettingsService.GetCustomSetting<double>("HouseInformation.AirExchangeRates.Bathroom1", overrideSettings) : 60 / resHouseDetails.AirExchangeRateBathroom) },
					{ "Rh", (isScenarioOrSimulationReport ? 60 / customSettingsService.GetCustomSetting<double>("HouseInformation.AirExchangeRates.MainHouse", overrideSettings) : 60 / resHouseDetails.AirExchangeRateHouse) }
				};

				// Each residence time is 60 divided by an air exchange rate. A rate of 0.5 gives
				// 120, and a rate of 0 gives positive infinity through double division rather than
				// an exception.
				if (parameters.NumberOfBathrooms == 2)
				{
					// now add shower & bathroom 2 exchange times to existing dictionary.
					parameters.ResidenceTimes.Add("Rs2", isScenarioOrSimulationReport ? 60 / customSettingsService.GetCustomSetting<double>("HouseInformation.AirExchangeRates.Shower2", overrideSettings) : 60 / resHouseDetails.AirExchangeRateShower);
					parameters.ResidenceTimes.Add("Rb2", isScenarioOrSimulationReport ? 60 / customSettingsService.GetCustomSetting<double>("HouseInformation.AirExchangeRates.Bathroom2", overrideSettings) : 60 / resHouseDetails.AirExchangeRateBathroom);
				}

				parameters.ApplianceParameters = new Dictionary<string, double>();
				// Keys are fixed short names that the calculation steps look up later. Units
				// follow the inline comments: L per person for the utility sink, L/min flow rates,
				// L per cycle and minutes per use or cycle.
				parameters.ApplianceParameters = new Dictionary<string, double>
				{
					{ "Vus", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.MainHouseCompartmentParameters.UtilitySinkVolumeUserPerPerson", overrideSettings) : resApplianceDetails.VolUtilitySink)},
					{ "WFRks", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.MainHouseCompartmentParameters.KitchenSinkFlowRate", overrideSettings) : resApplianceDetails.FlowRateKitchsink) }, // L/min
					{ "VPCdw", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.MainHouseCompartmentParameters.DishwasherVolumePerCycle", overrideSettings) : resApplianceDetails.VolDishwash) }, // L/use
					{ "Dks", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.MainHouseCompartmentParameters.KitchenSinkDurationPerUse", overrideSettings) : resApplianceDetails.DurationKitchsink) }, // min/use
					{ "Ddw", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.MainHouseCompartmentParameters.DishwasherCycleDuration", overrideSettings) : resApplianceDetails.DurationDishwash) },  //min
				};
				// Converts the kitchen sink duration from minutes to hours for the dermal step; a
				// 5-minute use becomes about 0.083 h.
				parameters.DermalParameters.KitchSinkEventDuration = parameters.ApplianceParameters["Dks"] / 60;  // hr/use

				parameters.ApplianceParameters.Add("VPCcw", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.ClothesWasherParameters.ClothesWasherVolumePerCycle", overrideSettings) : resApplianceDetails.VolClothwash));   // L/use
				parameters.ApplianceParameters.Add("Dcw", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.ClothesWasherParameters.ClothesWasherCycleDuration", overrideSettings) : resApplianceDetails.DurationClothwash));  //min 
				// Suffix 1 keys read index 0 of the per-bathroom settings; the matching suffix 2
				// keys below read index 1 and exist only with two bathrooms.
				parameters.ApplianceParameters.Add("WFRs1", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.ShowerCompartmentParameters.ShowerFlowRate", 0, overrideSettings) : resApplianceDetails.FlowRateShower));  // L/min
				parameters.ApplianceParameters.Add("WFRbs1", isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkFlowRate", 0, overrideSettings) : resApplianceDetails.FlowRateBathsink);  // L/min 
				parameters.ApplianceParameters.Add("VPFt1", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.BathroomCompartmentParameters.ToiletVolumePerFlush", 0, overrideSettings) : resApplianceDetails.VolToiletFlush));  // L/use 
				parameters.ApplianceParameters.Add("EF1", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.ExhaustFanParameters.ExhaustFanFlowRate", 0, overrideSettings) : resApplianceDetails.FanExhaustRate) * 60);  // entered in L/s, used in L/min
				parameters.ApplianceParameters.Add("Dbs1", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkDurationPerUse", 0, overrideSettings) : resApplianceDetails.DurationBathsink));  // min/use 
				// Non-Simulation reports run with the exhaust fan off unless their override settings
				// name the fan, as those of the default reports do.
				parameters.IsFanOn = isScenarioOrSimulationReport || overrideSettings?.ContainsKey("ResScenario.IsFanOn") == true ? customSettingsService.GetCustomSetting<bool>("ResScenario.IsFanOn", overrideSettings) : false;

				if (parameters.NumberOfBathrooms == 2)
				{
					parameters.ApplianceParameters.Add("WFRs2", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.ShowerCompartmentParameters.ShowerFlowRate", 1, overrideSettings) : resApplianceDetails.FlowRateShower));  // L/min
					parameters.ApplianceParameters.Add("WFRbs2", isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkFlowRate", 1, overrideSettings) : resApplianceDetails.FlowRateBathsink);  // L/min 
					parameters.ApplianceParameters.Add("VPFt2", isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.BathroomCompartmentParameters.ToiletVolumePerFlush", 1, overrideSettings) : resApplianceDetails.VolToiletFlush);  // L/use 
					parameters.ApplianceParameters.Add("EF2", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.ExhaustFanParameters.ExhaustFanFlowRate", 1, overrideSettings) : resApplianceDetails.FanExhaustRate) * 60);  // entered in L/s, used in L/min
					parameters.ApplianceParameters.Add("Dbs2", isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkDurationPerUse", 1, overrideSettings) : resApplianceDetails.DurationBathsink);  // min/use 
				}

				// Each bathroom gets its own tub volume key; on the default branch both take the
				// same stored VolBathtub.
				parameters.ApplianceParameters.Add("Vbt1", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.BathtubParameters.BathtubVolume", 0, overrideSettings) : resApplianceDetails.VolBathtub));  // L/use
				if (parameters.NumberOfBathrooms == 2)
				{
					parameters.ApplianceParameters.Add("Vbt2", (isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<double>("ApplicanceParameters.BathtubParameters.BathtubVolume", 1, overrideSettings) : resApplianceDetails.VolBathtub));  // L/use
				}

				// Populate appliance schedule from file/web UI
				parameters.NumberOfClothesWasherUses = 0;  // Init
				// Up to five start times per washer are held, one slot for each counted use, in
				// minutes after midnight despite the "Hour" note.
				parameters.ClothesWasherStartTimes = new int[5];  // Hour
				parameters.NumberOfDishwasherUses = 0;				// Init
				parameters.DishwasherStartTimes = new int[5];    // Hour
				
				if (isScenarioOrSimulationReport)
				{ 
					// A schedule entry counts as present only when its Hours string is not null.
					// Minutes and Am are then read for the same index.
					for (int i = 0; i < 5; i++)
					{
						// Clothes Washer
						if (customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Hours", i, overrideSettings) != null)
						{
							parameters.NumberOfClothesWasherUses += 1;
							var hour = customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Hours", i, overrideSettings);
							var minute =  customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Minutes", i, overrideSettings);
							var am = customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Am", i, overrideSettings);
							var time = CalculationHelpers.ConvertTimeStringToMinutes(hour, minute, am);
							var repeated = false;
							// The new time is compared with the earlier slots. On a match the
							// count increment is undone and the time is not stored, so a duplicate
							// start time counts as one use.
							for (int j = 0; j < parameters.NumberOfClothesWasherUses - 1; j++) // check timing repeated or not
							{
								if (time == parameters.ClothesWasherStartTimes[j])
								{
									parameters.NumberOfClothesWasherUses -= 1;
									repeated = true;
									break;
								}
							}
							if (!repeated) {
								parameters.ClothesWasherStartTimes[parameters.NumberOfClothesWasherUses - 1] = time;
							}
						}

						// Dish Washer
						if (customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Hours", i, overrideSettings) != null)
						{
							parameters.NumberOfDishwasherUses += 1;
							var hour = customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Hours", i, overrideSettings);
							var minute = customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Minutes", i, overrideSettings);
							var am = customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Am", i, overrideSettings);
							var time = CalculationHelpers.ConvertTimeStringToMinutes(hour, minute, am);
							var repeated = false;
							// Same duplicate rule as the clothes washer: a repeated dishwasher
							// time leaves the count unchanged and its slot unwritten.
							for (int j = 0; j < parameters.NumberOfDishwasherUses - 1; j++) // check timing repeated or not
							{
								if (time == parameters.DishwasherStartTimes[j])
								{
									parameters.NumberOfDishwasherUses -= 1;
									repeated = true;
									break;
								}
							}
							if (!repeated)
							{
								parameters.DishwasherStartTimes[parameters.NumberOfDishwasherUses - 1] = time;
							}							
						}
					}
				}
				else
				{
					// Stored defaults give exactly one use of each washer: 19 * 60 = 1140 minutes
					// for the clothes washer and 21 * 60 = 1260 for the dishwasher.
					parameters.NumberOfClothesWasherUses = 1;  // Use 19:00 time
					parameters.ClothesWasherStartTimes[0] = 19 * 60; //minutes

					parameters.NumberOfDishwasherUses = 1;				// Use 21:00 time
					parameters.DishwasherStartTimes[0] = 21 * 60;    // minutes
				}
				

				// # Activity patterns & related settings #

				if (isScenarioOrSimulationReport)
				{
					// When the setting is null the model targets the most highly exposed person;
					// non-Simulation reports always use that choice.
					parameters.UserSelectionForTargetPerson = customSettingsService.GetCustomSetting<string>(CustomSetting.Identifiers.ActivityPatterns.TargetPerson) ?? "Most highly exposed person";
				}
				else
				{
					parameters.UserSelectionForTargetPerson = "Most highly exposed person";
				}

                //Assigning Max Kitchen Sink Using
				parameters.MaxKitchenSinkUsesPerDay = isScenarioOrSimulationReport
					? customSettingsService.GetCustomSetting<int>("ActivityPatterns.OtherInformation.MaximumKitchenSinkUses", overrideSettings)
					: resApplianceDetails.MaxKitchenSinkUsesPerDay;
						
				// One generator instance is used for the whole activity build, from array setup
				// through the appliance list.
				var activityListGeneratorService = new ActivityListGenerator();

				//Initialize the activityList
				parameters.ActivityListParameters = new ActivityListParameters();
				// The activity arrays are set up here for both branches, before the branches fill
				// the morning and evening entries.
				activityListGeneratorService.InitializeActivityArrays(parameters);

				// user inputs override default profiles
				if (isScenarioOrSimulationReport)
				{
					// In the activity arrays, period 0 is morning and period 1 is evening, and
					// people are numbered from 1; person i reads settings index i - 1.
					activityListGeneratorService.InitializeActivityListParameters(parameters.ActivityListParameters, parameters.NoOfPersons);

					// start with activities considered in the morning.
					for (int i = 1; i <= parameters.NoOfPersons; i++)
					{
						// A morning activity counts as present only when its duration string is
						// not null. Type, location, helper and post-activity bathroom time are
						// then read for that person.
						if (customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityDuration", i - 1, overrideSettings) != null)
						{
							parameters.ActivityListParameters.HasActivity[0][i] = true;
							var activityColumn = customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", i - 1, overrideSettings);
							// The parser returns a two-element array holding the activity type
							// first and the compartment second; it is called once for each
							// element.
							parameters.ActivityListParameters.ActivityType[0][i] = ParseActivityTypeAndCompartment(activityColumn)[0];  //ActivityType
							parameters.ActivityListParameters.ActivityLocation[0][i] = ParseActivityTypeAndCompartment(activityColumn)[1];  //ActivityLocation
							if (customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.PersonHelpingWithBath", i - 1, overrideSettings) != null)
							{
								// A helper is recorded only when that setting is present;
								// otherwise the entry keeps whatever the initialisation gave it.
								parameters.ActivityListParameters.PersonHelpingWithBath[0][i] = customSettingsService.GetCustomSetting<int>("ActivityPatterns.People.Morning.PersonHelpingWithBath", i - 1, overrideSettings);		//PersonHelpingWithBath
							}
							parameters.ActivityDuration[0][i] = customSettingsService.GetCustomSetting<int>("ActivityPatterns.People.Morning.ActivityDuration", i - 1, overrideSettings);
							parameters.TimeInBathroomAfterActivity[0][i] = customSettingsService.GetCustomSetting<int>("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", i - 1, overrideSettings);
						}
						if (customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityDuration", i - 1, overrideSettings) != null)
						{
							parameters.ActivityListParameters.HasActivity[1][i] = true;
							var activityColumn = customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", i - 1, overrideSettings);
							parameters.ActivityListParameters.ActivityType[1][i] = ParseActivityTypeAndCompartment(activityColumn)[0];			//ActivityType
							parameters.ActivityListParameters.ActivityLocation[1][i] = ParseActivityTypeAndCompartment(activityColumn)[1];		//ActivityLocation
							if (customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.PersonHelpingWithBath", i - 1, overrideSettings) != null)
							{
								parameters.ActivityListParameters.PersonHelpingWithBath[1][i] = customSettingsService.GetCustomSetting<int>("ActivityPatterns.People.Evening.PersonHelpingWithBath", i - 1, overrideSettings);	//PersonHelpingWithBath
							}
							parameters.ActivityDuration[1][i] = customSettingsService.GetCustomSetting<int>("ActivityPatterns.People.Evening.ActivityDuration", i - 1, overrideSettings);
							parameters.TimeInBathroomAfterActivity[1][i] = customSettingsService.GetCustomSetting<int>("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", i - 1, overrideSettings);
						}
						// The stored flag is the inverse of the setting: a person not marked home
						// all day is treated as away.
						parameters.ActivityListParameters.PersonIsAwayFromHome[i] = !customSettingsService.GetCustomSetting<bool>("ActivityPatterns.People.IsHomeAllDay", i - 1, overrideSettings);
				    }
				}
				else
				{
					// Who uses the house during the day
					// Read the activity inupt from the DB
					activityListGeneratorService.AssignActivityDataFromScenario(parameters.ActivityListParameters, scenario, parameters.NumberOfBathrooms, parameters.BathTub1Location, parameters.NumberOfBathrooms == 2 ? parameters.BathTub2Location : null);

					// Activities were first copied from the scenario row, given the tub locations
					// chosen above. This loop then picks durations, where the flags record whether
					// person i may take the final-shower duration.
					for (int i = 1; i <= parameters.NoOfPersons; i++)
					{
						bool hasMorningActivity = parameters.ActivityListParameters.HasActivity[0][i];
						bool hasMEveningActivity = parameters.ActivityListParameters.HasActivity[1][i];
						for (int j = i + 1; j <= parameters.NoOfPersons; j++)
						{
							// Person i loses the final-shower status for a period when a
							// later-numbered person also showers in that same period, so among
							// morning showerers only the highest-numbered one keeps it.
							if (parameters.ActivityListParameters.HasActivity[0][i] && parameters.ActivityListParameters.ActivityType[0][i] == "Shower" && parameters.ActivityListParameters.HasActivity[0][j] && parameters.ActivityListParameters.ActivityType[0][j] == "Shower") hasMorningActivity = false;
							if (parameters.ActivityListParameters.HasActivity[1][i] && parameters.ActivityListParameters.ActivityType[1][i] == "Shower" && parameters.ActivityListParameters.HasActivity[1][j] && parameters.ActivityListParameters.ActivityType[1][j] == "Shower") hasMEveningActivity = false;
						}
						for (int j = 1; j <= parameters.NoOfPersons; j++)
						{
							// Another person's evening shower also clears person i's morning
							// final-shower status, so the final duration goes to the last shower
							// of the day.
							if (parameters.ActivityListParameters.HasActivity[0][i] && parameters.ActivityListParameters.ActivityType[0][i] == "Shower" && parameters.ActivityListParameters.HasActivity[1][j] && parameters.ActivityListParameters.ActivityType[1][j] == "Shower") hasMorningActivity = false;
						}

						if (parameters.ActivityListParameters.HasActivity[0][i])
						{
							// A shower takes ShowerDuration_FinalShower, or ShowerDuration when
							// that is null, only while the flag is still set, and ShowerDuration
							// otherwise. A tub bath always takes BathDuration. For example,
							// persons 1 and 2 showering each morning with no evening showers gives
							// person 1 ShowerDuration and person 2 the final duration.
							parameters.ActivityDuration[0][i] = parameters.ActivityListParameters.ActivityType[0][i] == "Shower" ? (hasMorningActivity ? scenario.ShowerDuration_FinalShower ?? scenario.ShowerDuration : scenario.ShowerDuration)  : scenario.BathDuration;
							parameters.TimeInBathroomAfterActivity[0][i] = scenario.BathroomDurationAfterShowerOrBath;
						}
						if (parameters.ActivityListParameters.HasActivity[1][i])
						{
							parameters.ActivityDuration[1][i] = parameters.ActivityListParameters.ActivityType[1][i] == "Shower" ? (hasMEveningActivity ? scenario.ShowerDuration_FinalShower ?? scenario.ShowerDuration : scenario.ShowerDuration) : scenario.BathDuration;
							parameters.TimeInBathroomAfterActivity[1][i] = scenario.BathroomDurationAfterShowerOrBath;
						}
					}
				}

				// populate activity timing parameters
				parameters.TimeBetweenConsecutiveShowersOrBaths = isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<int>("ActivityPatterns.OtherInformation.TimeBetweenConsecutiveShowersOrBaths", overrideSettings) : 1;
				// Stored defaults use 1 minute between consecutive showers or baths and 4 extra
				// bathroom visits.
				parameters.NumberOfExtraBathroomVisits = isScenarioOrSimulationReport ? customSettingsService.GetCustomSetting<int>("ActivityPatterns.OtherInformation.MaximumBathroomVisits", overrideSettings) : 4;
				// These three timings are read from settings for every report type and fall back
				// to 1, 5 and 15 only when the setting is null.
				parameters.TimeBetweenAdditionalBathroomVisits = customSettingsService.GetCustomSetting<int?>("ActivityPatterns.OtherInformation.TimeBetweenAdditionalBathroomVisits", overrideSettings) ?? 1; //1 hardcode value for default
				parameters.DurationOfRegularBathroomStay = customSettingsService.GetCustomSetting<int?>("ActivityPatterns.OtherInformation.DurationOfRegularBathroomStay", overrideSettings) ?? 5; //5 hardcode value for default
				parameters.DurationOfFinalBathroomStay = customSettingsService.GetCustomSetting<int?>("ActivityPatterns.OtherInformation.DurationOfFinalBathroomStay", overrideSettings) ?? 15; //15 hardcode value for default

				// There is one finish time per bathroom for each period, so both arrays have one
				// or two slots.
				parameters.TimeWhenAllMorningShowersAndBathsAreComplete = new int[parameters.NumberOfBathrooms];
				parameters.TimeWhenAllEveningShowersAndBathsAreComplete = new int[parameters.NumberOfBathrooms];

				if (isScenarioOrSimulationReport)
				{
					// The hour and minute strings are scratch values shared by the away-time and
					// finish-time conversions below.
					var hour = "";
					var minute = "";

					// Away start is read as an AM time and away end as a PM time. Either one is
					// set only when its Hours setting is present; otherwise the property keeps its
					// prior value.
					if (customSettingsService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeStartTime.Hours", overrideSettings) != null) {
						hour = customSettingsService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeStartTime.Hours", overrideSettings);
						minute = customSettingsService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeStartTime.Minutes", overrideSettings);
						parameters.AwayFromHomeStartTime = CalculationHelpers.ConvertTimeStringToMinutes(hour, minute, Convert.ToString(true));
					}

					if (customSettingsService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Hours", overrideSettings) != null)
					{
						hour = customSettingsService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Hours", overrideSettings);
						minute = customSettingsService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Minutes", overrideSettings);
						parameters.AwayFromHomeEndTime = CalculationHelpers.ConvertTimeStringToMinutes(hour, minute, Convert.ToString(false));
					}

					// populate the activity finish time parameters

					//to save time, not to include AM/PM 				
					for (int i = 0; i < parameters.NumberOfBathrooms; i++)
					{
						// The morning finish time for bathroom i is read as an AM time. The stored
						// scenario value is used only when the hour or the minute is missing or
						// empty.
						hour = customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Morning.Hours", i, overrideSettings);
						minute = customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Morning.Minutes", i, overrideSettings);
						if (string.IsNullOrEmpty(hour) || string.IsNullOrEmpty(minute))
						{
							if (i == 0)
							{
								// Stored times are minutes after midnight and are split into hour
								// and minute. For example, 450 gives hour 7 and minute 30; the
								// second bathroom adds 10, so 460 gives 7 and 40.
								hour = Math.Floor(scenario.MorningActivityEndTime / 60.0).ToString();
								minute = (scenario.MorningActivityEndTime % 60).ToString();
							}
							else
							{
								hour = Math.Floor((scenario.MorningActivityEndTime +10)/ 60.0).ToString();
								minute = ((scenario.MorningActivityEndTime+10) % 60).ToString().ToCleanMinutes();
							}
						}
						parameters.TimeWhenAllMorningShowersAndBathsAreComplete[i] = CalculationHelpers.ConvertTimeStringToMinutes(hour, minute, Convert.ToString(true));
						hour = customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Evening.Hours", i, overrideSettings);
						minute = customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Evening.Minutes", i, overrideSettings);
						if(string.IsNullOrEmpty(hour) || string.IsNullOrEmpty(minute))
						{
							if(i == 0)
							{ 
								// Subtracting 12 turns the stored evening time into a 12-hour
								// value read as PM. For example, 1290 gives floor(21.5 - 12) = 9
								// and minute 30, while the second bathroom uses 1300, which gives
								// 9 and 40.
								hour = Math.Floor(scenario.EveningActivityEndTime / 60.0 - 12).ToString();
								minute = (scenario.EveningActivityEndTime % 60).ToString();
							}
							else
							{
								hour = Math.Floor((scenario.EveningActivityEndTime+10) / 60.0 - 12).ToString();
								minute = ((scenario.EveningActivityEndTime + 10) % 60).ToString().ToCleanMinutes();
							}
						}		
						parameters.TimeWhenAllEveningShowersAndBathsAreComplete[i] = CalculationHelpers.ConvertTimeStringToMinutes(hour, minute, Convert.ToString(false));
				    }
				}
				else
				{
					//populate the activity finish time parameters
					for (int i = 0; i < parameters.NumberOfBathrooms; i++)
					{
						// TimeWhenAllMorningShowersAndBathsAreComplete is in minutes
						parameters.TimeWhenAllMorningShowersAndBathsAreComplete[i] = scenario.MorningActivityEndTime + 10 * i;
						parameters.TimeWhenAllEveningShowersAndBathsAreComplete[i] = scenario.EveningActivityEndTime + 10 * i;
					}
				}

				// calculate the start times of each person's activities.
				activityListGeneratorService.CalculateActivityStartTimes(parameters);
				// build the activity lists.
				parameters.ActivityListsForAllPeople = activityListGeneratorService.BuildActivityPatternTimeList(scenario, parameters);

				// Add clothes washer/dish washer use times.
				var applianceUses = new List<ApplianceTimes>();
				applianceUses = activityListGeneratorService.BuildApplianceUsesList(parameters, scenario);
				// ToList copies the returned uses into a new list that is stored on the
				// parameters.
				parameters.ApplianceUses = applianceUses.ToList();
			}

			//Age groups
			parameters.AgeGroups = new List<AgeGroup>();
			
			// Only database age groups whose description exactly matches one of these eight
			// strings are kept, each copied into a new AgeGroup. Any other rows are ignored.
			var ageGroupList = new string[] { "Birth to < 1 year", "1 to < 2 years", "2 to < 6 years", "6 to < 11 years", "11 to < 16 years", "16 to < 21 years", "Adult", "Pregnant & breastfeeding women" };
			foreach (AgeGroup ageGroup in DbContext.AgeGroups)
			{
				if(ageGroupList.Contains(ageGroup.AgeGroupDescription))
				{
					parameters.AgeGroups.Add(new AgeGroup(ageGroup));
				}
			}

			if (isScenarioOrSimulationReport)
			{
				// Up to two custom exposure groups are added, one for each settings index that has
				// a non-null name.
				for(var i=0; i<=1; i++)
				{
					if(customSettingsService.GetCustomSetting<string>("HouseholdScenarios.ExposureGroup.Name", i, overrideSettings) != null)
					{ 
						// Ids continue after the groups already in the list. For example, with all
						// eight standard groups present, the custom groups get ids 9 and 10.
						parameters.AgeGroups.Add(new AgeGroup{
							AgeGroupId = parameters.AgeGroups.Count() + 1,
							AgeGroupDescription = customSettingsService.GetCustomSetting<string>("HouseholdScenarios.ExposureGroup.Name", i, overrideSettings),
							TotalBodySurfaceArea = customSettingsService.GetCustomSetting<decimal?>("HouseholdScenarios.ExposureGroup.TotalBodySurfaceArea", i, overrideSettings),
							BodyWeight = customSettingsService.GetCustomSetting<decimal?>("HouseholdScenarios.ExposureGroup.BodyWeight", i, overrideSettings),
							DailyBreathingRate = customSettingsService.GetCustomSetting<decimal?>("HouseholdScenarios.ExposureGroup.DailyBreathingRate", i, overrideSettings),
							ShowerBathroomBreathingRate = customSettingsService.GetCustomSetting<decimal?>("HouseholdScenarios.ExposureGroup.ShowerBathroomBreathingRate", i, overrideSettings),
							HandSurfaceArea = customSettingsService.GetCustomSetting<decimal?>("HouseholdScenarios.ExposureGroup.HandSurfaceArea", i, overrideSettings)
						});	
				    }
			    }
		    }
		}

		/// <summary>
		/// Each step works on the same parameters object in place, and the later steps run after
		/// the concentration step. The return value is the ResultTables entry for TargetPersonID.
		/// </summary>
		public ObservableCollection<ResultTable> GenerateResultTable(ModelParameters parameters)
		{
			var resModelCalculationService = new ResModelCalculations();

			resModelCalculationService.RunConcentrationCalculations(parameters);
			resModelCalculationService.CalcWaterUseSummary(parameters);
			resModelCalculationService.CalcCumulativeInhalatedDose(parameters);
			resModelCalculationService.CalcTable3AvgExposures(parameters);

			return parameters.ResultTables[parameters.TargetPersonID];
		}

		// Input: activity type @CompartmentType column: 
		// Return: ActivityType and CompartmentType 
		// string[] { "Shower1", "Showering in Shower #1" } => string{ "Shower", "SHOWER1" } 
		// Activity in Model: "Shower", "BathInTub"
		// Compartment in Model: "SHOWER1","SHOWER2","BATHROOM1","BATHROOM2"
		private string[] ParseActivityTypeAndCompartment(string activityTypeAndCompartment)
		{
			// Matching uses case-sensitive substrings, with the activity type and the compartment
			// decided independently. For example, "Tub bath in Bathroom #2" gives BathInTub and
			// BATHROOM2, and text matching neither gives empty strings. A null argument throws
			// NullReferenceException at the first Contains call.
			string[] activityInfo = new string[2];
			if (activityTypeAndCompartment.Contains("Showering")) // ShowerType
			{
				activityInfo[0] = "Shower";
			}else if (activityTypeAndCompartment.Contains("Tub bath"))
			{
				activityInfo[0] = "BathInTub";
			}
			else {
				activityInfo[0] = "";
			}

			// Shower compartments are tested before bathroom compartments, so text naming both
			// takes the shower.
			if (activityTypeAndCompartment.Contains("Shower #1"))
			{
				activityInfo[1] = "SHOWER1";
			}
			else if (activityTypeAndCompartment.Contains("Shower #2"))
			{
				activityInfo[1] = "SHOWER2";
			}
			else if (activityTypeAndCompartment.Contains("Bathroom #1"))
			{
				activityInfo[1] = "BATHROOM1";
			}
			else if (activityTypeAndCompartment.Contains("Bathroom #2"))
			{
				activityInfo[1] = "BATHROOM2";
			}
			else
			{
				activityInfo[1] = "";
			}

			return activityInfo;
		}

		/// <summary>
		/// The out dictionary always contains ResScenario.ScenarioId; which other keys it holds
		/// depends on the branch taken.
		/// </summary>
		public void AssignOverrideSettingsForDefaultParameters(
			ICustomSettingsService customSettingsService,
			Dictionary<string, string> overrideSettings,
			out Dictionary<string, string> overrideSettingsForDefaultParameters,
			bool isDefaultReport)
		{
			if (isDefaultReport)
			{
				// For default reports the id is taken straight from the dictionary indexer, which
				// throws KeyNotFoundException when the key is missing, rather than through the
				// settings service.
				overrideSettingsForDefaultParameters = new Dictionary<string, string>
				{
					{ "ResScenario.ScenarioId", overrideSettings["ResScenario.ScenarioId"] }
				};
			}
			else if (customSettingsService.GetCustomSetting<bool>("ResScenario.ScenarioParametersOnly", overrideSettings))
			{
				// When only scenario parameters are used, the flag is forwarded as the literal
				// "true" so that a later SetModelParameters call also skips the chemical block.
				overrideSettingsForDefaultParameters = new Dictionary<string, string>
				{
					{ "ResScenario.ScenarioId", customSettingsService.GetCustomSetting<string>("ResScenario.ScenarioId", overrideSettings) },
					{ "ResScenario.ScenarioParametersOnly", "true" }
				};
			}
			else
			{
				// Otherwise the contaminant name, CAS number and both concentrations are carried
				// over, so a later call can repeat the chemical lookup and concentration setup for
				// the default parameters.
				overrideSettingsForDefaultParameters = new Dictionary<string, string>
				{
					{ "ResScenario.ScenarioId", customSettingsService.GetCustomSetting<string>("ResScenario.ScenarioId", overrideSettings) },
					{ "Contaminant.Name", customSettingsService.GetCustomSetting<string>("Contaminant.Name", overrideSettings) },
					{ "Contaminant.CasNumber", customSettingsService.GetCustomSetting<string>("Contaminant.CasNumber", overrideSettings) },
					{ "Contaminant.ConcentrationInWaterInUgL", customSettingsService.GetCustomSetting<string>("Contaminant.ConcentrationInWaterInUgL", overrideSettings) },
					{ "Contaminant.ConcentrationInAirInUgL", customSettingsService.GetCustomSetting<string>("Contaminant.ConcentrationInAirInUgL", overrideSettings) },
				};
			}
		}
	}
}
