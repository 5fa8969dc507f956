/*
 * Backs the contaminant tab. The user picks a chemical and types concentrations for water, air and
 * the main building, each with a unit. Nearly every value is written straight into the custom
 * settings service under "Contaminant." keys rather than held in fields. Each concentration is
 * kept as raw text, as a parsed number and as a µg/L value, so the value, unit and chemical
 * setters all rerun the matching conversion. Validation runs per property and reaches WPF through
 * the IDataErrorInfo indexer. Add and edit commands feed a chemical dialog into saveChemical, and
 * the preview command builds the default reports on worker threads and renders them into a dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Business;
using Business.Calculators;
using Business.Services;
using BusinessObjects;
using BusinessObjects.Model;
using Core;
using Core.Interfaces;
using FeserWard.Controls;
using Interface.Helpers.Report;
using Resources.Colorizers;
using Interface.Views.Dialogs;
using ModalDialog;
using ModalDialog.Dialogs;
using Resources.Helpers;

namespace Interface.ViewModels
{
	/// <summary>
	/// Besides the lookup lists, the selected units and chemical, and display flags, most state is
	/// read back from settings. That is why the constructor restores the tab by reading keys rather
	/// than receiving values. The indexer answers WPF error queries from the _validationMessages
	/// dictionary, keyed by property name.
	/// </summary>
	public class ChemicalInformationTabViewModel : TabViewModelBase, IDataErrorInfo
	{
		/// <summary>
		/// Taken from ServiceManager.Instance rather than created here. Every Contaminant.* value,
		/// the unit ids, the search mode and the simulation IsCustom flags are read from and
		/// written to this one instance.
		/// </summary>
		private readonly CustomSettingsService _customSettingsService;
		private readonly ILookupService _lookupService;
		/// <summary>
		/// Not readonly: ResetTab and saveChemical each replace it with a new ChemicalService and
		/// then reload ChemicalList from the new instance.
		/// </summary>
		private IChemicalService _chemicalService;

		/// <summary>
		/// Filled once in the constructor from the UNITS_WATER_CONC lookup. The default entry is
		/// the one whose LlCode equals the database code for µg/L.
		/// </summary>
		private ObservableCollection<LookupValue> _waterUnitList;
		/// <summary>
		/// Serves both the air and the main building unit pickers; the default entry for both is
		/// the µg/m³ code.
		/// </summary>
		private ObservableCollection<LookupValue> _airUnitList;
		private ObservableCollection<ChemicalInfo> _chemicalList;
		/// <summary>
		/// Changed only by the SelectedChemical branch of ValidationErrorMessage. Both flags start
		/// false, and at least one must be true before the tab counts as complete or a preview is
		/// offered.
		/// </summary>
		private bool _areInhalationParametersAvailable;
		private bool _areDermalCoefficientsAvailable;

		private bool _doesSearchTermExist;
		private string _noResultsText;
		/// <summary>
		/// Also restored by the NoResultsText setter whenever it is given null or empty text.
		/// </summary>
		private const string NoResultsTextDefault = "No matching chemical found";

		private Visibility _casNumVisibility;
		private Visibility _synonymVisibility;

		/// <summary>
		/// Each name must match a bindable property, because the same string is handed to
		/// ValidationErrorMessage and the indexer. The three unit names have no branch of their own
		/// and so yield null there. Their stored messages are cleared whenever the matching
		/// concentration is checked.
		/// </summary>
		public override string[] DefaultValidationProperties
		{
			get { return new[] { "ConcentrationInWater", "SelectedWaterUnit", "ConcentrationInAir", "SelectedAirUnit", "ConcentrationInMainBuilding", "SelectedMainBuildingUnit", "SelectedChemical" }; }
		}

		/// <summary>
		/// Completion needs a chemical, non-empty text in all three concentration fields, at least
		/// one exposure route with data and no stored validation messages. An empty field fails
		/// here through IsNullOrEmpty on its own, whatever the message check reports.
		/// </summary>
		public override bool IsTabComplete()
		{
			return SelectedChemical != null && !string.IsNullOrEmpty(ConcentrationInWater) && !string.IsNullOrEmpty(ConcentrationInAir) && !string.IsNullOrEmpty(ConcentrationInMainBuilding) && (AreUnitsMicrogramsPerCubicMeter || AreUnitsPartsPerBillion) && (AreInhalationParametersAvailable || AreDermalCoefficientsAvailable) && !DoValidationMessagesExist();
		}

		public override bool DoesResetButtonClearAll
		{
			get { return true; }
		}

		/// <summary>
		/// Enabled when any field differs from what ResetTab restores: a chosen chemical, any water
		/// text, a unit other than µg/L or µg/m³, or air or main building text other than "0". The
		/// default units are looked up exactly as ResetTab does, so the two must be changed
		/// together.
		/// </summary>
		public override bool IsResetButtonEnabled
		{
			get
			{
				return SelectedChemical != null ||
				       !string.IsNullOrEmpty(ConcentrationInWater) ||
				       SelectedWaterUnit != _waterUnitList.Where(x => x.LlCode == UnitConversions.ConvertDisplayUnitsToDatabaseUnits("µg/L")).FirstOrDefault() ||
				       ConcentrationInAir != "0" ||
				       SelectedAirUnit != _airUnitList.Where(x => x.LlCode == UnitConversions.ConvertDisplayUnitsToDatabaseUnits("µg/m³")).FirstOrDefault() ||
				       ConcentrationInMainBuilding != "0" ||
				       SelectedMainBuildingUnit != _airUnitList.Where(x => x.LlCode == UnitConversions.ConvertDisplayUnitsToDatabaseUnits("µg/m³")).FirstOrDefault() ||
				       AreUnitsPartsPerBillion;
			}
		}

		/// <summary>
		/// Handed to the base class as a delegate. The three ResetAll calls run first and the
		/// chemical service is recreated afterwards, so the reloaded ChemicalList comes from a
		/// service built after the reset. Fields are then set through their setters, so each
		/// rewrites its setting, reruns its µg/L conversion and raises its notifications.
		/// </summary>
		public override Action ResetTab
		{
			get
			{
				return () =>
				{
					_chemicalService.ResetAll();
					new FractionalReleaseService(false).ResetAll();
					new DermalCoefficientService(false).ResetAll();
					
					// Called here and after saving, each time just before ChemicalList is rebuilt.
					ChemQueryProvider.Reset();
					_chemicalService = new ChemicalService(false);
					ChemicalList = new ObservableCollection<ChemicalInfo>(_chemicalService.LoadChemicals());
					// A null selection clears the stored name, CAS number and synonyms. The
					// conversions that follow use molecular weight 0.
					SelectedChemical = null;

					// Water resets to empty text, not "0", so it shows the empty-field Warning
					// until a value above zero is typed. Air and main building reset to "0", which
					// their ≥ 0 rule accepts.
					ConcentrationInWater = "";
					SelectedWaterUnit = _waterUnitList.Where(x => x.LlCode == UnitConversions.ConvertDisplayUnitsToDatabaseUnits("µg/L")).FirstOrDefault();

					ConcentrationInAir = "0";
					SelectedAirUnit = _airUnitList.Where(x => x.LlCode == UnitConversions.ConvertDisplayUnitsToDatabaseUnits("µg/m³")).FirstOrDefault();
					ConcentrationInMainBuilding = "0";
					SelectedMainBuildingUnit = _airUnitList.Where(x => x.LlCode == UnitConversions.ConvertDisplayUnitsToDatabaseUnits("µg/m³")).FirstOrDefault();
					// The ppb flag is written straight to settings instead of through
					// AreUnitsPartsPerBillion. Both change notifications for the flag's two views
					// are therefore raised by hand below.
					_customSettingsService.SetCustomSetting("Contaminant.AreUnitsPpb", false);
					NotifyTabPropertiesChanged(new string[] { "AreUnitsMicrogramsPerCubicMeter" });
					NotifyTabPropertiesChanged(new string[] { "AreUnitsPartsPerBillion" });
				};
			}
		}

		public bool IsChemicalSelected
		{
			get { return SelectedChemical != null; }
		}

		/// <summary>
		/// Looser than IsTabComplete: the concentrations only need to be non-null, and the last
		/// check is DoValidationErrorsExist rather than DoValidationMessagesExist. Each
		/// concentration setter and the SelectedChemical setter raise a change for this property,
		/// so the preview button follows typing.
		/// </summary>
		public bool IsPreviewAvailable
		{
			get
			{
				return IsChemicalSelected &&
				       ConcentrationInWater != null &&
				       ConcentrationInAir != null &&
				       ConcentrationInMainBuilding != null &&
				       (AreInhalationParametersAvailable || AreDermalCoefficientsAvailable) &&
				       !DoValidationErrorsExist();
			}
		}

		/// <summary>
		/// Order matters. The unit lists and ChemicalList are loaded before any selection is
		/// restored, because the restores search those lists and the SelectedChemical setter builds
		/// synonyms from _chemicalList. Report data left from an earlier run is cleared before the
		/// selections are restored.
		/// </summary>
		public ChemicalInformationTabViewModel(MainWindowViewModel mainWindowViewModel, Action<TabViewModelBase, string[]> UpdateParentBindingProperties, TabViewModelBase.Pathway pathway)
			: base(mainWindowViewModel, UpdateParentBindingProperties, pathway)
		{
			_customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
			_lookupService = new LookupService();
			_chemicalService = new ChemicalService(false);
			_areInhalationParametersAvailable = false;
			_areDermalCoefficientsAvailable = false;
			// Assigned to the field directly, so no NoResultsText change is raised during
			// construction.
			_noResultsText = NoResultsTextDefault;
			// The field already holds false, so this setter call raises nothing; the explicit
			// notification that follows makes bindings read the value anyway.
			DoesSearchTermExist = false;
			NotifyTabPropertiesChanged(new[] { "DoesSearchTermExist" });

			_waterUnitList = new ObservableCollection<LookupValue>(_lookupService.LoadLookups("UNITS_WATER_CONC"));
			_airUnitList = new ObservableCollection<LookupValue>(_lookupService.LoadLookups("UNITS_AIR_CONC"));
			ChemicalList = new ObservableCollection<ChemicalInfo>(_chemicalService.LoadChemicals());
			// The provider reports its no-result text through NoResultsTextSetter. A null or empty
			// text passed there turns back into the default message inside the NoResultsText
			// setter.
			ChemQueryProvider = new ChemicalSearchListProvider
										{
											NoResultsTextSetter = delegate(string noResultsText)
																		{
																			NoResultsText = noResultsText;
																		}
										};
			RowColorizer = new ShowerModelRowColorizer();

			// Air and main building get "0" only when no raw text was saved earlier, so a restored
			// value survives. Water gets no default and starts empty.
			if (_customSettingsService.GetCustomSetting<string>("Contaminant.ConcentrationInAirRawText") == null)
			{
				ConcentrationInAir = "0";
			}

			if (_customSettingsService.GetCustomSetting<string>("Contaminant.ConcentrationInMainBuildingRawText") == null)
			{
				ConcentrationInMainBuilding = "0";
			}

			// StartsWith becomes the search mode when none has been saved; the three mode
			// properties all read this key.
			if (_customSettingsService.GetCustomSetting<string>("Contaminant.SearchMode") == null)
			{
				_customSettingsService.SetCustomSetting("Contaminant.SearchMode", "StartsWith");
			}

			//Reset ReportSettings
			GlobalSettings.CurrentChartImages.Clear();
			// Clears the chart images and calls CleanSettings with all three flags set. The
			// callback passed to it casts each item to ReportDataBase and calls
			// CleanUpBeforeDisposal.
			GlobalSettings.CleanSettings(true, true, true, x => ((ReportDataBase)x).CleanUpBeforeDisposal());

			// A saved WaterUnitId is matched against LlId; with no saved id the µg/L entry is
			// chosen. The assignment goes through the setter, which saves the id again and
			// converts the saved water value to µg/L with that unit.
			if (_customSettingsService.GetCustomSetting<int?>("Contaminant.WaterUnitId") != null)
			{
				SelectedWaterUnit = _waterUnitList.Where(x => x.LlId == _customSettingsService.GetCustomSetting<int?>("Contaminant.WaterUnitId")).FirstOrDefault();
			}
			else
			{
				SelectedWaterUnit = _waterUnitList.Where(x => x.LlCode == UnitConversions.ConvertDisplayUnitsToDatabaseUnits("µg/L")).FirstOrDefault();
			}

			if (_customSettingsService.GetCustomSetting<int?>("Contaminant.AirUnitId") != null)
			{
				SelectedAirUnit = _airUnitList.Where(x => x.LlId == _customSettingsService.GetCustomSetting<int?>("Contaminant.AirUnitId")).FirstOrDefault();
			}
			else
			{
				SelectedAirUnit = _airUnitList.Where(x => x.LlCode == UnitConversions.ConvertDisplayUnitsToDatabaseUnits("µg/m³")).FirstOrDefault();
			}

			if (_customSettingsService.GetCustomSetting<int?>("Contaminant.MainBuildingUnitId") != null)
			{
				SelectedMainBuildingUnit = _airUnitList.Where(x => x.LlId == _customSettingsService.GetCustomSetting<int?>("Contaminant.MainBuildingUnitId")).FirstOrDefault();
			}
			else
			{
				SelectedMainBuildingUnit = _airUnitList.Where(x => x.LlCode == UnitConversions.ConvertDisplayUnitsToDatabaseUnits("µg/m³")).FirstOrDefault();
			}

			// The chemical is restored by CAS number. If no list row has that number,
			// FirstOrDefault gives null, which equals the field's initial null. The setter then
			// does nothing, and the saved CAS key is left as it was.
			if (_customSettingsService.GetCustomSetting<string>("Contaminant.CasNumber") != null)
			{
				SelectedChemical = _chemicalList.Where(x => x.CASNumber == _customSettingsService.GetCustomSetting<string>("Contaminant.CasNumber")).FirstOrDefault();
			}
		}

		#region IDataErrorInfo

		/// <summary>
		/// WPF asks for an error text per bound property. A missing key gives null. So does an
		/// entry whose Message is null, as every Warning built in ValidationErrorMessage is, so
		/// warnings produce no error text.
		/// </summary>
		public string this[string propertyName]
		{
			get { return _validationMessages.ContainsKey(propertyName) ? _validationMessages[propertyName]?.Message : null; }
		}

		#endregion IDataErrorInfo

		#region Validation

		/// <summary>
		/// Returns null for valid input or a name with no branch. It returns a Warning without a
		/// message for an empty field or a missing chemical or CAS number, and an Error with a
		/// message otherwise. Only one branch can match, since each compares propertyName with a
		/// different string.
		/// </summary>
		public override ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName)
		{
			ValidationResultTypeAndMessage? result = null;

			if (propertyName == "ConcentrationInWater")
			{
				// The unit's stored message is cleared each time its concentration is checked,
				// because the unit's limit is enforced here through CheckMax rather than in a
				// branch of its own.
				ClearValidationProperty("SelectedWaterUnit");

				// Empty text is only a Warning; an empty water field still blocks IsTabComplete
				// through its own IsNullOrEmpty check.
				if (string.IsNullOrEmpty(ConcentrationInWater))
				{
					result = new ValidationResultTypeAndMessage
					         {
						         ValidationResultType = ValidationResultType.Warning
					         };
				}
				else if (!ConcentrationInWater.IsValidDouble() || !ConcentrationInWater.IsAboveLowerBound(0))
				{
					// Reached when the text is not a number or not above 0. Water passes no second
					// argument and its message asks for > 0, so zero is rejected. The air and main
					// building checks pass true and their messages allow ≥ 0.
					result = new ValidationResultTypeAndMessage
					         {
						         ValidationResultType = ValidationResultType.Error,
						         Message = "Please enter a valid water concentration (number > 0)"
					         };
				}
				else if (_selectedWaterUnit != null)
				{
					// The upper limit is checked only when a unit is selected. Example: "5E9" with
					// the µg/L unit exceeds 10E8, which is 1E9, so the pure-product message comes
					// back as an Error.
					string errMsg = CheckMax(ConcentrationInWater.ToDouble(), _selectedWaterUnit.LlCode);
					if (!string.IsNullOrEmpty(errMsg))
					{
						result = new ValidationResultTypeAndMessage
								 {
									 ValidationResultType = ValidationResultType.Error,
									 Message = errMsg
								 };
					}
				}
			}

			if (propertyName == "ConcentrationInAir")
			{
				// Same three-step order as water: empty gives a Warning, then the number and
				// lower-bound check, then CheckMax with the air unit.
				ClearValidationProperty("SelectedAirUnit");

				if (string.IsNullOrEmpty(ConcentrationInAir))
				{
					result = new ValidationResultTypeAndMessage
					         {
						         ValidationResultType = ValidationResultType.Warning
					         };
				}
				else if (!ConcentrationInAir.IsValidDouble() || !ConcentrationInAir.IsAboveLowerBound(0, true))
				{
					// Example: "0" passes this check and "-1" fails it; "abc" fails the number
					// test before the bound is looked at.
					result = new ValidationResultTypeAndMessage
					         {
						         ValidationResultType = ValidationResultType.Error,
						         Message = "Please enter a valid air concentration (number ≥ 0)"
					         };
				}
				else if (_selectedAirUnit != null)
				{
					string errMsg = CheckMax(ConcentrationInAir.ToDouble(), _selectedAirUnit.LlCode);
					if (!string.IsNullOrEmpty(errMsg))
					{
						result = new ValidationResultTypeAndMessage
						{
							ValidationResultType = ValidationResultType.Error,
							Message = errMsg
						};
					}
				}
			}

			if (propertyName == "ConcentrationInMainBuilding")
			{
				// Mirrors the air branch, but uses the main building unit for CheckMax.
				ClearValidationProperty("SelectedMainBuildingUnit");

				if (string.IsNullOrEmpty(ConcentrationInMainBuilding))
				{
					result = new ValidationResultTypeAndMessage
							 {
								 ValidationResultType = ValidationResultType.Warning
							 };
				}
				else if (!ConcentrationInMainBuilding.IsValidDouble() || !ConcentrationInMainBuilding.IsAboveLowerBound(0, true))
				{
					result = new ValidationResultTypeAndMessage
							 {
								 ValidationResultType = ValidationResultType.Error,
								 Message = "Please enter a valid main building concentration (number ≥ 0)"
							 };
				}
				else if (_selectedMainBuildingUnit != null)
				{
					string errMsg = CheckMax(ConcentrationInMainBuilding.ToDouble(), _selectedMainBuildingUnit.LlCode);
					if (!string.IsNullOrEmpty(errMsg))
					{
						result = new ValidationResultTypeAndMessage
						{
							ValidationResultType = ValidationResultType.Error,
							Message = errMsg
						};
					}
				}
			}

			if (propertyName == "SelectedChemical")
			{
				// Both flags start true. A chemical without a CAS number still gets the Warning
				// below but keeps both flags true, because only a null chemical forces them false
				// afterwards.
				bool inhalationParams = true, dermalCoefficients = true;
				if (SelectedChemical != null && SelectedChemical.CASNumber != null)
				{
					// The chemical service decides, per CAS number, whether inhalation parameters
					// and dermal coefficients exist for this chemical.
					inhalationParams = _chemicalService.CheckChemicalInhalationParameters(SelectedChemical.CASNumber);
					dermalCoefficients = _chemicalService.CheckChemicalDermalCoefficients(SelectedChemical.CASNumber);

					// Custom chemicals are an Error unless one of the simulation IsCustom settings
					// is on, the same condition that enables adding chemicals.
					if (SelectedChemical.IsCustom && !IsAddChemicalEnabled)
					{
						result = new ValidationResultTypeAndMessage
						{
							ValidationResultType = ValidationResultType.Error,
							Message = "Custom chemicals not allowed in default scenario. Please select another chemical."
						};
					}
				}
				else
				{
					result = new ValidationResultTypeAndMessage
							 {
								 ValidationResultType = ValidationResultType.Warning
							 };
				}
				// Validation is the only place these flags change. Their setters raise the
				// exposure-route notifications, so validating SelectedChemical is what refreshes
				// the route text and warning brush.
				AreInhalationParametersAvailable = SelectedChemical == null ? false : inhalationParams;
				AreDermalCoefficientsAvailable = SelectedChemical == null ? false : dermalCoefficients;
			}

			return result;
		}

		/// <summary>
		/// Turns the database unit code into its display text and compares the value with a fixed
		/// ceiling for that unit. 10E5 is 1,000,000, and each unit a thousand times smaller has a
		/// ceiling a thousand times larger: ppb 1E9, ng/m³ 1E15. A value equal to the ceiling
		/// passes, and units not in the switch return null, so they are never capped.
		/// </summary>
		private string CheckMax(double value, string unit)
		{
			string errMsg = null;
			string max = "The value entered is not valid because it exceeds the value for pure product";
			switch (UnitConversions.ConvertDatabaseUnitsToDisplayUnits(unit))
			{
				case "ppm" : errMsg = value > 10E5 ? max : null; break;
				case "ppb" : errMsg = value > 10E8 ? max : null; break;
				case "ppt" : errMsg = value > 10E11 ? max : null; break;
				case "mg/L" : errMsg = value > 10E5 ? max : null; break;
				case "µg/L": errMsg = value > 10E8 ? max : null; break;
				case "ng/L": errMsg = value > 10E11 ? max : null; break;
				case "mg/m³" : errMsg = value > 10E8 ? max : null; break;
				case "µg/m³": errMsg = value > 10E11 ? max : null; break;
				case "ng/m³": errMsg = value > 10E14 ? max : null; break;
			}
			return errMsg;
		}


        /// <summary>
        /// Keeps Contaminant.ConcentrationInWaterInUgL in step with the parsed water value, the
        /// water unit and the chemical. It is null when either the parsed value or the unit is
        /// missing. The false argument marks water, where the air versions pass true, and molecular
        /// weight is 0 with no chemical. The value, unit and chemical setters all call it.
        /// </summary>
        private void ConvertWaterConcentrationToUgL()
        {
	        if ((_customSettingsService.GetCustomSetting<double?>("Contaminant.ConcentrationInWater") == null) || _selectedWaterUnit == null)
            {
				_customSettingsService.SetCustomSetting("Contaminant.ConcentrationInWaterInUgL", (double?)null);
			}
            else
			{
				_customSettingsService.SetCustomSetting(
					 "Contaminant.ConcentrationInWaterInUgL",
					 UnitConversions.GetConcentrationInMicrogramPerLiter(
						 _selectedWaterUnit.LlCode,
						 _customSettingsService.GetCustomSetting<double?>("Contaminant.ConcentrationInWater").Value,
						 false,
						 _selectedChemical == null ? 0 : SelectedChemical.MolecularWeight));
			}
		}

		/// <summary>
		/// Air version: reads the parsed air value and the air unit and passes true as the third
		/// argument.
		/// </summary>
		private void ConvertAirConcentrationToUgL()
		{
	        if ((_customSettingsService.GetCustomSetting<double?>("Contaminant.ConcentrationInAir") == null) || _selectedAirUnit == null)
		    {
			    _customSettingsService.SetCustomSetting("Contaminant.ConcentrationInAirInUgL", (double?)null);
		    }
		    else
		    {
			    _customSettingsService.SetCustomSetting(
					 "Contaminant.ConcentrationInAirInUgL",
					 UnitConversions.GetConcentrationInMicrogramPerLiter(
						 _selectedAirUnit.LlCode,
						 _customSettingsService.GetCustomSetting<double?>("Contaminant.ConcentrationInAir").Value,
						 true,
						 _selectedChemical == null ? 0 : SelectedChemical.MolecularWeight));
		    }
	    }

		/// <summary>
		/// Main building version: same as air but with the main building unit, which also comes
		/// from the air unit list.
		/// </summary>
		private void ConvertMainBuildingConcentrationToUgL()
		{
			if ((_customSettingsService.GetCustomSetting<double?>("Contaminant.ConcentrationInMainBuilding") == null) || _selectedMainBuildingUnit == null)
			{
				_customSettingsService.SetCustomSetting("Contaminant.ConcentrationInMainBuildingInUgL", (double?)null);
			}
			else
			{
				_customSettingsService.SetCustomSetting(
					 "Contaminant.ConcentrationInMainBuildingInUgL",
					 UnitConversions.GetConcentrationInMicrogramPerLiter(
						 _selectedMainBuildingUnit.LlCode,
						 _customSettingsService.GetCustomSetting<double?>("Contaminant.ConcentrationInMainBuilding").Value,
						 true,
						 _selectedChemical == null ? 0 : SelectedChemical.MolecularWeight));
			}
		}

		#endregion Validation

		#region Manage Chemical

		/// <summary>
		/// Writes the dialog to four record types in turn, all found by the dialog's CAS number:
		/// chemical, fractional release, Henry's law constant and dermal coefficient. For each, a
		/// missing record is created as custom and inserted. An existing one is deleted when
		/// ShouldDeleteOnClose is set and updated otherwise. Custom records take dialog values as
		/// base values, while built-in records keep their base values and store only differing
		/// overrides.
		/// </summary>
		private void saveChemical(ChemicalDialogViewModel chemicalDialogViewModel)
		{
			// Looked up by the CAS number as edited in the dialog. A number with no record
			// therefore creates a new custom chemical instead of renaming the record that was
			// opened.
			var chemical = _chemicalService.GetChemicalByCasNumber(chemicalDialogViewModel.CASNumber);
			bool isNewChemical = chemical == null;
			if (isNewChemical)
			{
				chemical = new Chemical
				           {
					           IsCustom = true
				           };
			}
			// Overrides are null when the dialog value equals the base value, so an unchanged
			// field never masks the base. Example: an untouched name gives null, an edited name is
			// stored as the override.
			string chemicalNameCustom = chemicalDialogViewModel.ChemicalName == chemical.ChemicalName ? null : chemicalDialogViewModel.ChemicalName;
			string chemicalCasNumberCustom = chemicalDialogViewModel.CASNumber == chemical.CASNumber ? null : chemicalDialogViewModel.CASNumber;
			// Empty or unparsable text becomes null. double.TryParse uses the current culture, the
			// same culture ToString used to fill the dialog.
			double? molecularWeight = double.TryParse(chemicalDialogViewModel.MolecularWeight, out double dbl) ? dbl : (double?)null;
			// Organic wins if both flags are set; neither flag gives a null type.
			string chemicalType = chemicalDialogViewModel.IsOrganic ? "Organic" : chemicalDialogViewModel.IsInorganic ? "Inorganic" : null;
			// A custom record has no separate base, so the dialog values become the base and any
			// old overrides are cleared.
			if (chemical.IsCustom)
			{
				chemical.ChemicalName = chemicalDialogViewModel.ChemicalName;
				chemical.CASNumber = chemicalDialogViewModel.CASNumber;
				chemical.MolecularWeight = molecularWeight;
				chemical.ChemicalType = chemicalType;
				chemical.CustomChemicalName = null;
				chemical.CustomCASNumber = null;
				chemical.CustomMolecularWeight = null;
				chemical.CustomChemicalType = null;
			}
			else
			{
				chemical.CustomChemicalName = chemicalNameCustom;
				chemical.CustomCASNumber = chemicalCasNumberCustom;
				// Example: base weight 78.11 and dialog text "78.11" compare equal, so no override
				// is kept; dialog text "80" stores 80 as CustomMolecularWeight.
				chemical.CustomMolecularWeight = molecularWeight == chemical.MolecularWeight ? null : molecularWeight;
				chemical.CustomChemicalType = chemicalType == chemical.ChemicalType ? null : chemicalType;
			}
			// Deletion applies only to an existing record: a new one is always inserted, whatever
			// ShouldDeleteOnClose says.
			if (isNewChemical)
			{
				_chemicalService.Insert(chemical);
			}
			else if (chemicalDialogViewModel.ShouldDeleteOnClose)
			{
				_chemicalService.Delete(chemical);
			}
			else
			{
				// Id is set from ChemicalId before Update; the other three record types copy their
				// own key field into Id the same way.
				chemical.Id = chemical.ChemicalId;
				_chemicalService.Update(chemical);
			}

			// Committed before the other three records are touched. Each of them uses its own
			// newly created service and its own SaveChanges call.
			_chemicalService.SaveChanges();

			var fractionalReleaseService = new FractionalReleaseService(false);
			var fractionalRelease = fractionalReleaseService.GetFractionalReleaseByCasNumber(chemicalDialogViewModel.CASNumber);
			bool isNewFractionalRelease = fractionalRelease == null;
			if (isNewFractionalRelease)
			{
				fractionalRelease = new FractionalRelease
				                    {
											IsCustom = true
				                    };
			}
			// Name and CAS number are copied onto the release record every time, whether it is
			// custom or built-in.
			fractionalRelease.ChemicalName = chemicalDialogViewModel.ChemicalName;
			fractionalRelease.CASNumber = chemicalDialogViewModel.CASNumber;
			double? frShower = double.TryParse(chemicalDialogViewModel.FrShower, out dbl) ? dbl : (double?)null;
			double? frBathsink = double.TryParse(chemicalDialogViewModel.FrBathsink, out dbl) ? dbl : (double?)null;
			double? frBathTub = double.TryParse(chemicalDialogViewModel.FrBathTub, out dbl) ? dbl : (double?)null;
			double? frToilet = double.TryParse(chemicalDialogViewModel.FrToilet, out dbl) ? dbl : (double?)null;
			double? frClothWash = double.TryParse(chemicalDialogViewModel.FrClothWash, out dbl) ? dbl : (double?)null;
			double? frDishWash = double.TryParse(chemicalDialogViewModel.FrDishWash, out dbl) ? dbl : (double?)null;
			double? frKitchsink = double.TryParse(chemicalDialogViewModel.FrKitchsink, out dbl) ? dbl : (double?)null;
			// On a custom row a missing value falls back to 0. On a built-in row an unparsable
			// entry becomes a null override, because null never equals the stored double, so the
			// base value stays in effect.
			if (fractionalRelease.IsCustom)
			{
				fractionalRelease.FrShower = frShower ?? 0;
				fractionalRelease.FrBathsink = frBathsink ?? 0;
				fractionalRelease.FrBathTub = frBathTub ?? 0;
				fractionalRelease.FrToilet = frToilet ?? 0;
				fractionalRelease.FrClothWash = frClothWash ?? 0;
				fractionalRelease.FrDishWash = frDishWash ?? 0;
				fractionalRelease.FrKitchsink = frKitchsink ?? 0;
				fractionalRelease.CustomFrShower = null;
				fractionalRelease.CustomFrBathsink = null;
				fractionalRelease.CustomFrBathTub = null;
				fractionalRelease.CustomFrToilet = null;
				fractionalRelease.CustomFrClothWash = null;
				fractionalRelease.CustomFrDishWash = null;
				fractionalRelease.CustomFrKitchsink = null;
			}
			else
			{
				fractionalRelease.CustomFrShower = frShower == fractionalRelease.FrShower ? null : frShower;
				fractionalRelease.CustomFrBathsink = frBathsink == fractionalRelease.FrBathsink ? null : frBathsink;
				fractionalRelease.CustomFrBathTub = frBathTub == fractionalRelease.FrBathTub ? null : frBathTub;
				fractionalRelease.CustomFrToilet = frToilet == fractionalRelease.FrToilet ? null : frToilet;
				fractionalRelease.CustomFrClothWash = frClothWash == fractionalRelease.FrClothWash ? null : frClothWash;
				fractionalRelease.CustomFrDishWash = frDishWash == fractionalRelease.FrDishWash ? null : frDishWash;
				fractionalRelease.CustomFrKitchsink = frKitchsink == fractionalRelease.FrKitchsink ? null : frKitchsink;
			}
			if (isNewFractionalRelease)
			{
				fractionalReleaseService.Insert(fractionalRelease);
			}
			else if (chemicalDialogViewModel.ShouldDeleteOnClose)
			{
				fractionalReleaseService.Delete(fractionalRelease);
			}
			else
			{
				fractionalRelease.Id = fractionalRelease.FractionalReleaseId;
				fractionalReleaseService.Update(fractionalRelease);
			}

			fractionalReleaseService.SaveChanges();

			var henrysLawConstantService = new HenrysLawConstantService(false);
			var henrysLawConstant = henrysLawConstantService.GetHenrysLawConstantByCasNumber(chemicalDialogViewModel.CASNumber);
			bool isNewHenrysLawConstant = henrysLawConstant == null;
			if (isNewHenrysLawConstant)
			{
				henrysLawConstant = new HenrysLawConstant
				                    {
										IsCustom = true
				                    };
			}
			henrysLawConstant.ChemicalName = chemicalDialogViewModel.ChemicalName;
			henrysLawConstant.CASNumber = chemicalDialogViewModel.CASNumber;
			// As with releases, a custom row stores 0 when the text does not parse, and a built-in
			// row keeps its HLC with a null override.
			double? henrysLaw = double.TryParse(chemicalDialogViewModel.HenrysLawConstant, out dbl) ? dbl : (double?)null;
			if (henrysLawConstant.IsCustom)
			{
				henrysLawConstant.HLC = henrysLaw ?? 0;
				henrysLawConstant.CustomHLC = null;
			}
			else
			{
				henrysLawConstant.CustomHLC = henrysLaw == henrysLawConstant.HLC ? null : henrysLaw;
			}
			if (isNewHenrysLawConstant)
			{
				henrysLawConstantService.Insert(henrysLawConstant);
			}
			else if (chemicalDialogViewModel.ShouldDeleteOnClose)
			{
				henrysLawConstantService.Delete(henrysLawConstant);
			}
			else
			{
				henrysLawConstant.Id = henrysLawConstant.ID;
				henrysLawConstantService.Update(henrysLawConstant);
			}

			henrysLawConstantService.SaveChanges();
				
			var dermalCoefficientService = new DermalCoefficientService(false);
			var dermalCoeffiecient = dermalCoefficientService.GetDermalCoefficientByCasNumber(chemicalDialogViewModel.CASNumber);
			bool isNewDermalCoefficient = dermalCoeffiecient == null;
			if (isNewDermalCoefficient)
			{
				dermalCoeffiecient = new DermalCoefficient
				                     {
										IsCustom = true
				                     };
			}
			dermalCoeffiecient.Chemical = chemicalDialogViewModel.ChemicalName;
			dermalCoeffiecient.CASNumber = chemicalDialogViewModel.CASNumber;
			double? kp = double.TryParse(chemicalDialogViewModel.Kp, out dbl) ? dbl : (double?)null;
			double? fa = double.TryParse(chemicalDialogViewModel.FA, out dbl) ? dbl : (double?)null;
			double? absgi = double.TryParse(chemicalDialogViewModel.ABSGI, out dbl) ? dbl : (double?)null;
			if (dermalCoeffiecient.IsCustom)
			{
				// Dermal values are nullable. Unlike the release and Henry's law values, an
				// unparsable entry on a custom row is stored as null, not 0.
				dermalCoeffiecient.Kp = kp;
				dermalCoeffiecient.FA = fa;
				dermalCoeffiecient.ABSGI = absgi;
				dermalCoeffiecient.CustomKp = null;
				dermalCoeffiecient.CustomFA = null;
				dermalCoeffiecient.CustomABSGI = null;
			}
			else
			{
				dermalCoeffiecient.CustomKp = kp == dermalCoeffiecient.Kp ? null : kp;
				dermalCoeffiecient.CustomFA = fa == dermalCoeffiecient.FA ? null : fa;
				dermalCoeffiecient.CustomABSGI = absgi == dermalCoeffiecient.ABSGI ? null : absgi;
			}
			if (isNewDermalCoefficient)
			{
				dermalCoefficientService.Insert(dermalCoeffiecient);
			}
			else if (chemicalDialogViewModel.ShouldDeleteOnClose)
			{
				dermalCoefficientService.Delete(dermalCoeffiecient);
			}
			else
			{
				dermalCoeffiecient.Id = dermalCoeffiecient.DermalCoefficientId;
				dermalCoefficientService.Update(dermalCoeffiecient);
			}

			dermalCoefficientService.SaveChanges();

			// After saving, the search provider is reset, the service recreated and the list
			// reloaded. The chemical is then reselected by CAS number from the new list. If no row
			// carries that number, as after a deletion, the selection becomes null.
			ChemQueryProvider.Reset();
			_chemicalService = new ChemicalService(false);
			ChemicalList = new ObservableCollection<ChemicalInfo>(_chemicalService.LoadChemicals());
			var chemicalInfo = _chemicalList.Where(x => x.CASNumber == chemicalDialogViewModel.CASNumber)?.FirstOrDefault();
			// Going through the setter rewrites the stored name, CAS number and synonyms and
			// recomputes all three µg/L values with the reloaded chemical.
			SelectedChemical = chemicalInfo;
		}
		#endregion Manage Chemical

		#region Bindable Commands

		/// <summary>
		/// Built on first read and cached. Loads the four records for the selected CAS number and
		/// builds two ChemicalProperties: tempCustomRoot with base values and tempDefaultRoot with
		/// effective values, meaning base overlaid by overrides. Both sets reach the dialog as
		/// text, and a confirmed dialog is passed to saveChemical. It reads
		/// _selectedChemical.CASNumber, so a chemical must be selected; IsEditChemicalEnabled
		/// carries that condition.
		/// </summary>
		public ICommand EditChemicalCommand
		{
			get
			{
				if (_editChemicalCommand == null)
				{
					_editChemicalCommand = new RelayCommand(param =>
					                                       {
							                                       Chemical chemical = _chemicalService.GetChemicalByCasNumber(_selectedChemical.CASNumber);
							                                       var fractionalReleaseService = new FractionalReleaseService(false);
						                                           FractionalRelease fractionalRelease = fractionalReleaseService.GetFractionalReleaseByCasNumber(_selectedChemical.CASNumber);
							                                       var henrysLawConstantService = new HenrysLawConstantService(false);
							                                       HenrysLawConstant henrysLawConstant = henrysLawConstantService.GetHenrysLawConstantByCasNumber(_selectedChemical.CASNumber);
							                                       var dermalCoefficientService = new DermalCoefficientService(false);
							                                       DermalCoefficient dermalCoeffiecient = dermalCoefficientService.GetDermalCoefficientByCasNumber(_selectedChemical.CASNumber);

						                                           var tempDefaultRoot = new ChemicalProperties();
																   var tempCustomRoot = new ChemicalProperties();
							                                       // A missing record counts as custom, so the
							                                       // fallbacks below produce the values a brand-new
							                                       // custom chemical would start with.
							                                       bool chemIsCustom = chemical?.IsCustom ?? true;
						                                           bool fractionalReleaseIsCustom = fractionalRelease?.IsCustom ?? true;
							                                       bool henrysLawConstantIsCustom = henrysLawConstant?.IsCustom ?? true;
							                                       bool dermalCoeffiecientIsCustom = dermalCoeffiecient?.IsCustom ?? true;

																   //Default View
							                                       tempCustomRoot.ChemicalName = chemical?.ChemicalName;
							                                       tempCustomRoot.CASNumber = chemical?.CASNumber;
							                                       tempCustomRoot.MolecularWeight = chemical?.MolecularWeight;
							                                       tempCustomRoot.ChemicalType = chemical?.ChemicalType;
							                                       bool chemIsOrganic = tempCustomRoot.ChemicalType == "Organic";
							                                       bool chemIsInorganic = tempCustomRoot.ChemicalType == "Inorganic";
							                                       // Base fractional release: a custom chemical shows
							                                       // the stored value or 0. A built-in chemical shows 0
							                                       // when its release record is custom, else the stored
							                                       // value rounded to four significant digits. Example:
							                                       // built-in 0.123456 shows as 0.1235.
							                                       tempCustomRoot.FrShower = (chemIsCustom
						                                                                             ? (fractionalRelease?.FrShower ?? 0)
						                                                                             : fractionalReleaseIsCustom
							                                                                             ? 0
							                                                                             : fractionalRelease != null
								                                                                             ? DoubleExtensions.RoundToSignificantDigits(fractionalRelease.FrShower, 4)
								                                                                             : 0);
								                                   tempCustomRoot.FrBathsink = (chemIsCustom
						                                                                               ? (fractionalRelease?.FrBathsink ?? 0)
						                                                                               : fractionalReleaseIsCustom
							                                                                               ? 0
							                                                                               : fractionalRelease != null
								                                                                               ? DoubleExtensions.RoundToSignificantDigits(fractionalRelease.FrBathsink, 4)
								                                                                               : 0);
								                                   tempCustomRoot.FrBathTub = (chemIsCustom
						                                                                              ? (fractionalRelease?.FrBathTub ?? 0)
						                                                                              : fractionalReleaseIsCustom
							                                                                              ? 0
							                                                                              : fractionalRelease != null
								                                                                              ? DoubleExtensions.RoundToSignificantDigits(fractionalRelease.FrBathTub, 4)
								                                                                              : 0);
								                                   tempCustomRoot.FrToilet = (chemIsCustom
						                                                                             ? (fractionalRelease?.FrToilet ?? 0)
						                                                                             : fractionalReleaseIsCustom
							                                                                             ? 0
							                                                                             : fractionalRelease != null
								                                                                             ? DoubleExtensions.RoundToSignificantDigits(fractionalRelease.FrToilet, 4)
								                                                                             : 0);
								                                   tempCustomRoot.FrClothWash = (chemIsCustom
						                                                                                ? (fractionalRelease?.FrClothWash ?? 0)
						                                                                                : fractionalReleaseIsCustom
							                                                                                ? 0
							                                                                                : fractionalRelease != null
								                                                                                ? DoubleExtensions.RoundToSignificantDigits(fractionalRelease.FrClothWash, 4)
								                                                                                : 0);
								                                   tempCustomRoot.FrDishWash = (chemIsCustom
						                                                                               ? (fractionalRelease?.FrDishWash ?? 0)
						                                                                               : fractionalReleaseIsCustom
							                                                                               ? 0
							                                                                               : fractionalRelease != null
								                                                                               ? DoubleExtensions.RoundToSignificantDigits(fractionalRelease.FrDishWash, 4)
								                                                                               : 0);
								                                   tempCustomRoot.FrKitchsink = (chemIsCustom
						                                                                                ? (fractionalRelease?.FrKitchsink ?? 0)
						                                                                                : fractionalReleaseIsCustom
							                                                                                ? 0
							                                                                                : fractionalRelease != null
								                                                                                ? DoubleExtensions.RoundToSignificantDigits(fractionalRelease.FrKitchsink, 4)
								                                                                                : 0);
								                                   // Henry's law constant follows the same rule but
								                                   // falls back to 1E+99 instead of 0, the value the
								                                   // add dialog also starts with.
								                                   tempCustomRoot.HenrysLawConstant = (chemIsCustom
						                                                                                      ? (henrysLawConstant?.HLC ?? 1E+99)
						                                                                                      : henrysLawConstantIsCustom
							                                                                                      ? 1E+99
							                                                                                      : henrysLawConstant != null
								                                                                                      ? DoubleExtensions.RoundToSignificantDigits(henrysLawConstant.HLC, 4)
								                                                                                      : 1E+99);
								                                   // Dermal values are nullable, so GetValueOrDefault
								                                   // turns a null into 0 before rounding; a custom
								                                   // chemical's null Kp also ends up 0 through the ??
								                                   // fallback.
								                                   tempCustomRoot.Kp = (chemIsCustom
						                                                               ? (dermalCoeffiecient?.Kp ?? 0)
						                                                               : dermalCoeffiecientIsCustom
							                                                               ? 0
							                                                               : dermalCoeffiecient != null
								                                                               ? DoubleExtensions.RoundToSignificantDigits(dermalCoeffiecient.Kp.GetValueOrDefault(), 4)
								                                                               : 0);
								                                   tempCustomRoot.FA = (chemIsCustom
						                                                               ? (dermalCoeffiecient?.FA ?? 0)
						                                                               : dermalCoeffiecientIsCustom
							                                                               ? 0
							                                                               : dermalCoeffiecient != null
								                                                               ? DoubleExtensions.RoundToSignificantDigits(dermalCoeffiecient.FA.GetValueOrDefault(), 4)
								                                                               : 0);
								                                   tempCustomRoot.ABSGI = (chemIsCustom
						                                                                  ? (dermalCoeffiecient?.ABSGI ?? 0)
						                                                                  : dermalCoeffiecientIsCustom
							                                                                  ? 0
							                                                                  : dermalCoeffiecient != null
								                                                                  ? DoubleExtensions.RoundToSignificantDigits(dermalCoeffiecient.ABSGI.GetValueOrDefault(), 4)
								                                                                  : 0);

								                                   //Default/Custom View

								                                   bool chemicalIsDefault = (chemIsCustom) || (!chemIsCustom && (!fractionalReleaseIsCustom && !henrysLawConstantIsCustom));
								                                   // chemicalIsDefault holds for every custom chemical
								                                   // and for a built-in one whose release and Henry's
								                                   // law records are both built-in.
								                                   // dermalParamsAreDefault does the same with the
								                                   // dermal record alone. These choose whether a
								                                   // missing override falls back to the rounded base
								                                   // value or the unrounded stored one.
								                                   bool dermalParamsAreDefault = (chemIsCustom) || (!chemIsCustom && !dermalCoeffiecientIsCustom);

								                                   // An override wins when present; an empty custom
								                                   // name or CAS number counts as absent.
								                                   tempDefaultRoot.ChemicalName = !string.IsNullOrEmpty(chemical?.CustomChemicalName) ? chemical?.CustomChemicalName : tempCustomRoot.ChemicalName;
								                                   tempDefaultRoot.CASNumber = !string.IsNullOrEmpty(chemical?.CustomCASNumber) ? chemical?.CustomCASNumber : tempCustomRoot.CASNumber;
								                                   tempDefaultRoot.MolecularWeight = (chemical?.CustomMolecularWeight ?? tempCustomRoot.MolecularWeight);
								                                   bool chemIsOrganicDefaultCustom = (chemical?.CustomChemicalType ?? tempCustomRoot.ChemicalType) == "Organic";
								                                   bool chemIsInorganicDefaultCustom = (chemical?.CustomChemicalType ?? tempCustomRoot.ChemicalType) == "Inorganic";
								                                   // Example: a built-in record with FrShower 0.123456
								                                   // and CustomFrShower 0.2 shows 0.2. Without the
								                                   // override, and with both release and Henry's law
								                                   // records built-in, it shows 0.1235.
								                                   tempDefaultRoot.FrShower = (fractionalRelease?.CustomFrShower) ?? (chemicalIsDefault ? tempCustomRoot.FrShower : (fractionalRelease != null ? fractionalRelease.FrShower : 0));
								                                   tempDefaultRoot.FrBathsink = (fractionalRelease?.CustomFrBathsink) ?? (chemicalIsDefault ? tempCustomRoot.FrBathsink : (fractionalRelease != null ? fractionalRelease.FrBathsink : 0));
								                                   tempDefaultRoot.FrBathTub = (fractionalRelease?.CustomFrBathTub) ?? (chemicalIsDefault ? tempCustomRoot.FrBathTub : (fractionalRelease != null ? fractionalRelease.FrBathTub : 0));
								                                   tempDefaultRoot.FrToilet = (fractionalRelease?.CustomFrToilet) ?? (chemicalIsDefault ? tempCustomRoot.FrToilet : (fractionalRelease != null ? fractionalRelease.FrToilet : 0));
								                                   tempDefaultRoot.FrClothWash = (fractionalRelease?.CustomFrClothWash) ?? (chemicalIsDefault ? tempCustomRoot.FrClothWash : (fractionalRelease != null ? fractionalRelease.FrClothWash : 0));
								                                   tempDefaultRoot.FrDishWash = (fractionalRelease?.CustomFrDishWash) ?? (chemicalIsDefault ? tempCustomRoot.FrDishWash : (fractionalRelease != null ? fractionalRelease.FrDishWash : 0));
								                                   tempDefaultRoot.FrKitchsink = (fractionalRelease?.CustomFrKitchsink) ?? (chemicalIsDefault ? tempCustomRoot.FrKitchsink : (fractionalRelease != null ? fractionalRelease.FrKitchsink : 0));
								                                   tempDefaultRoot.HenrysLawConstant = (henrysLawConstant?.CustomHLC) ?? (chemicalIsDefault ? tempCustomRoot.HenrysLawConstant : (henrysLawConstant != null ? henrysLawConstant.HLC : 1E+99));
								                                   tempDefaultRoot.Kp = (dermalCoeffiecient?.CustomKp) ?? (dermalParamsAreDefault ? tempCustomRoot.Kp : (dermalCoeffiecient != null ? dermalCoeffiecient.Kp.GetValueOrDefault() : 0));
								                                   tempDefaultRoot.FA = (dermalCoeffiecient?.CustomFA) ?? (dermalParamsAreDefault ? tempCustomRoot.FA : (dermalCoeffiecient != null ? dermalCoeffiecient.FA.GetValueOrDefault() : 0));
								                                   tempDefaultRoot.ABSGI = (dermalCoeffiecient?.CustomABSGI) ?? (dermalParamsAreDefault ? tempCustomRoot.ABSGI : (dermalCoeffiecient != null ? dermalCoeffiecient.ABSGI.GetValueOrDefault() : 0));


							                                       //Populate ChemicalDialog
							                                       bool isCustomIsDefault = false;
							                                       // The dialog only gets a flag saying whether the
							                                       // Pathway setting equals "csb".
							                                       string pathway = _customSettingsService.GetCustomSetting<string>("Pathway");

																	string defaultsChemicalName = tempDefaultRoot.ChemicalName;
							                                       string defaultsCasNumber = tempDefaultRoot.CASNumber;
							                                       // Numbers reach the dialog through ToString in the
							                                       // current culture, which is also the culture
							                                       // saveChemical parses them back with.
							                                       string defaultsMolecularWeight = tempDefaultRoot.MolecularWeight.ToString();
																	string defaultsFrShower = tempDefaultRoot.FrShower.ToString();
							                                       string defaultsFrBathsink = tempDefaultRoot.FrBathsink.ToString();
							                                       string defaultsFrBathTub = tempDefaultRoot.FrBathTub.ToString();
							                                       string defaultsFrToilet = tempDefaultRoot.FrToilet.ToString();
							                                       string defaultsFrClothWash = tempDefaultRoot.FrClothWash.ToString();
							                                       string defaultsFrDishWash = tempDefaultRoot.FrDishWash.ToString();
							                                       string defaultsFrKitchsink = tempDefaultRoot.FrKitchsink.ToString();
							                                       string defaultsHenrysLawConstant = tempDefaultRoot.HenrysLawConstant.ToString();
							                                       string defaultsKp = tempDefaultRoot.Kp.ToString();
							                                       string defaultsFA = tempDefaultRoot.FA.ToString();
							                                       string defaultsABSGI = tempDefaultRoot.ABSGI.ToString();
							                                       bool chemicalDefaultsIsOrganic = chemIsOrganicDefaultCustom;
							                                       bool chemicalDefaultsIsInorganic = chemIsInorganicDefaultCustom;
							                                       bool defaultsIsCustom = chemIsCustom;
							                                       bool defaultsIsCustomDefault = isCustomIsDefault;
																   string customChemicalName = tempCustomRoot.ChemicalName;
							                                       string customCasNumber = tempCustomRoot.CASNumber;
							                                       string customMolecularWeight = tempCustomRoot.MolecularWeight.ToString();
							                                       string customFrShower = tempCustomRoot.FrShower.ToString();
							                                       string customFrBathsink = tempCustomRoot.FrBathsink.ToString();
							                                       string customFrBathTub = tempCustomRoot.FrBathTub.ToString();
							                                       string customFrToilet = tempCustomRoot.FrToilet.ToString();
							                                       string customFrClothWash = tempCustomRoot.FrClothWash.ToString();
							                                       string customFrDishWash = tempCustomRoot.FrDishWash.ToString();
							                                       string customFrKitchsink = tempCustomRoot.FrKitchsink.ToString();
							                                       string customHenrysLawConstant = tempCustomRoot.HenrysLawConstant.ToString();
							                                       string customKp = tempCustomRoot.Kp.ToString();
							                                       string customFA = tempCustomRoot.FA.ToString();
							                                       string customABSGI = tempCustomRoot.ABSGI.ToString();

							                                       var chemicalDialogViewModel = new ChemicalDialogViewModel(pathway == "csb",
								                                       defaultsChemicalName,
								                                       defaultsCasNumber,
								                                       defaultsMolecularWeight,
								                                       defaultsFrShower,
								                                       defaultsFrBathsink,
								                                       defaultsFrBathTub,
								                                       defaultsFrToilet,
								                                       defaultsFrClothWash,
								                                       defaultsFrDishWash,
								                                       defaultsFrKitchsink,
								                                       defaultsHenrysLawConstant,
								                                       defaultsKp,
								                                       defaultsFA,
								                                       defaultsABSGI,
								                                       chemicalDefaultsIsOrganic,
								                                       chemicalDefaultsIsInorganic,
								                                       defaultsIsCustom,
								                                       defaultsIsCustomDefault,
								                                       customChemicalName,
								                                       customCasNumber,
								                                       customMolecularWeight,
								                                       customFrShower,
								                                       customFrBathsink,
								                                       customFrBathTub,
								                                       customFrToilet,
								                                       customFrClothWash,
								                                       customFrDishWash,
								                                       customFrKitchsink,
								                                       customHenrysLawConstant,
								                                       customKp,
								                                       customFA,
								                                       customABSGI,
								                                       chemIsOrganic,
								                                       chemIsInorganic
							                                       );
							                                       // The callback receives a cancel flag, and only a
							                                       // confirmed dialog is saved. The view model is given
							                                       // its dialog before Show, so it holds the dialog
							                                       // while open.
							                                       var dialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new ChemicalDialog(chemicalDialogViewModel),
								                                       cancel =>
								                                       {
									                                       if (!cancel)
									                                       {
										                                       saveChemical(chemicalDialogViewModel);
									                                       }
								                                       });
							                                       chemicalDialogViewModel.ModalDialog = dialog;
							                                       dialog.Show();
					                                        },
						param => (true));
				}
				return _editChemicalCommand;
			}
		}

		/// <summary>
		/// Opens the same dialog with empty name, CAS number and weight. Fractional releases and
		/// dermal values are "0" and the Henry's law constant "1E+99" in both sets, and the
		/// chemical is marked organic and custom. Saving goes through saveChemical, where a CAS
		/// number with no record yields new custom rows in all four stores.
		/// </summary>
		public ICommand AddChemicalCommand
		{
			get
			{
				if (_addChemicalCommand == null)
				{
                    _addChemicalCommand = new RelayCommand(param =>
					                                      {
						                                      var chemicalDialogViewModel = new ChemicalDialogViewModel(_customSettingsService.GetCustomSetting<string>("Pathway") == "csb",
							                                      null,
							                                      null,
							                                      null,
							                                      "0",
							                                      "0",
							                                      "0",
							                                      "0",
							                                      "0",
							                                      "0",
							                                      "0",
							                                      "1E+99",
							                                      "0",
							                                      "0",
							                                      "0",
							                                      true,
							                                      false,
							                                      true,
							                                      true,
	                                                              null,
							                                      null,
							                                      null,
							                                      "0",
							                                      "0",
							                                      "0",
							                                      "0",
							                                      "0",
							                                      "0",
							                                      "0",
							                                      "1E+99",
							                                      "0",
							                                      "0",
							                                      "0",
							                                      true,
							                                      false);
						                                      var dialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new ChemicalDialog(chemicalDialogViewModel),
							                                      cancel =>
							                                      {
								                                      if (!cancel)
								                                      {
									                                      saveChemical(chemicalDialogViewModel);
								                                      }
							                                      });
						                                      chemicalDialogViewModel.ModalDialog = dialog;
						                                      dialog.Show();
					                                      },
						param => (true));
				}
				return _addChemicalCommand;
			}
		}

		/// <summary>
		/// Async command with two background stages sharing one cancellation token. First every
		/// default report's data is built, each on its own thread, then the report is generated,
		/// and the token is rechecked after each stage. If any report stored an exception, the
		/// progress dialog closes and an error dialog replaces the preview.
		/// </summary>
		public ICommand PreviewCommand
		{
			get
			{
				if (_previewCommand == null)
				{
					_previewCommand = new RelayCommand(async (param) =>
					                                         {
						                                         var cancellationTokenSource = new CancellationTokenSource();
						                                         var cancellationToken = cancellationTokenSource.Token;

						                                         ReportBuilder builder = null;
						                                         // Cancelling the progress dialog cancels the token
						                                         // and cleans up the builder. The lambda captures the
						                                         // builder variable, so the cleanup has effect only
						                                         // once the builder is assigned after the first
						                                         // stage.
						                                         var progressDialog = _mainWindowViewModel.ModalDialogManager.CreateProgressModalDialog("Loading",
																	  cancel =>
																	  {
																		  if (cancel)
																		  {
																			  cancellationTokenSource.Cancel();
																			  builder?.CleanUp();
																		  }
																	  },                                             
							                                         "Cancel");
						                                         progressDialog.Show();

						                                         //Create Default Reports

						                                         int numberOfReports = GlobalSettings.DefaultReportRmeSettings.Count();

						                                         // Pending settings are written to the database on
						                                         // the UI thread before any report thread starts.
						                                         _customSettingsService.FlushSettingsToDatabase();

						                                         try
						                                         {
							                                         // Task.Run with the token throws only if
							                                         // cancellation arrives before the task starts; the
							                                         // catch swallows that, and the token is checked
							                                         // again below.
							                                         await Task.Run(
								                                         () =>
								                                         {
									                                         try
									                                         {
										                                         GlobalSettings.CleanSettings(true, false, false, x => ((ReportDataBase)x).CleanUpBeforeDisposal());
										                                         // A fresh array sized to the number of settings
										                                         // entries. Each thread writes only its own index, so
										                                         // no two threads share a slot, and a thread that
										                                         // sees cancellation leaves its slot null.
										                                         GlobalSettings.DefaultReports = new ResReportData[numberOfReports];
										                                         var threadArray = new List<Thread>(numberOfReports);
										                                         for (int i = 0; i < numberOfReports; i++)
										                                         {
											                                         // Each report gets its own copy of its settings
											                                         // dictionary, so the threads never share one
											                                         // dictionary instance.
											                                         var thread = new Thread(delegate(object index)
											                                                                 {
												                                                                 if (!cancellationToken.IsCancellationRequested)
												                                                                 {
													                                                                 var reportData = new ResReportData
													                                                                                  {
																																	  Index = (int)index,
																																	  OverrideSettings = new Dictionary<string, string>(GlobalSettings.DefaultReportRmeSettings[(int)index]),
																																	  ReportType = ReportType.Default
																																  }.Initialize();
													                                                                 GlobalSettings.DefaultReports[(int)index] = reportData;
												                                                                 }
											                                                                 }) {IsBackground = false};
											                                         // The threads are STA and foreground, and being
											                                         // foreground they keep the process alive until they
											                                         // finish.
											                                         thread.SetApartmentState(ApartmentState.STA);
											                                         thread.Start(i);
											                                         threadArray.Add(thread);
										                                         }

										                                         // Joining every thread means this task completes
										                                         // only after all report data is built or skipped.
										                                         for (int i = 0; i < numberOfReports; i++)
										                                         {
											                                         threadArray[i].Join();
										                                         }
									                                         }
									                                         catch (OperationCanceledException)
									                                         {
									                                         }
								                                         }, cancellationToken);
						                                         }
						                                         catch (OperationCanceledException)
						                                         {
						                                         }

						                                         if (!cancellationToken.IsCancellationRequested)
						                                         {
							                                         // Picks the first report that recorded an exception;
							                                         // only that one's message is shown.
							                                         var exception = ((ResReportData)GlobalSettings.DefaultReports.Where(x => ((ResReportData)x).HasException)?.FirstOrDefault())?.exception;
							                                         if (exception != null)
							                                         {
								                                         progressDialog.Close(true);
								                                         // The error dialog opens 100 ms after the progress
								                                         // dialog closes. The method returns before
								                                         // CurrentReports is replaced, so previously current
								                                         // reports stay in place.
								                                         Task.Delay(100).ContinueWith(_ =>
								                                         {
									                                         _mainWindowViewModel.ModalDialogManager.CreateOkModalDialog("Error Running Report Calculations", exception.Message).Show();
								                                         });
								                                         return;
							                                         }
						                                         }

						                                         // Once the first stage records no exception, even a
						                                         // cancelled one, the new default reports become
						                                         // CurrentReports. The builder's
						                                         // progress callback reaches the progress dialog
						                                         // through UIAction because generation runs on a
						                                         // background task.
						                                         GlobalSettings.CleanSettings(false, true, false, x => ((ReportDataBase)x).CleanUpBeforeDisposal());
						                                         GlobalSettings.CurrentReports = GlobalSettings.DefaultReports;
						                                         builder = new ReportBuilderXaml(percentComplete => _mainWindowViewModel.UIAction(() => ((Progress)progressDialog.Content).SetPercentComplete(percentComplete)));
						                                         // ToDictionary copies the chart and figure images
						                                         // into new dictionaries, so the generator works from
						                                         // a snapshot. Units are fixed to SI for the preview.
						                                         var reportGenerator = new ResReportGenerator
						                                                              {
							                                                              IsPreview = true,
						                                                                  AllReports = (ResReportData[])GlobalSettings.CurrentReports,
						                                                                  Builder = builder,
						                                                                  Units = Units.SI,
																						  ChartImages = GlobalSettings.CurrentChartImages.ToDictionary(x => x.Key, x => x.Value),
						                                                                  FigureImages = GlobalSettings.CurrentFigureImages.ToDictionary(x => x.Key, x => x.Value),
							                                                          };

						                                         try
						                                         {
							                                         await Task.Run(() =>
							                                                        {
								                                                        try
								                                                        {
									                                                        if (!cancellationToken.IsCancellationRequested)
				                                                                            {
					                                                                            reportGenerator.GenerateReport();
				                                                                            }
								                                                        }
								                                                        catch (OperationCanceledException)
								                                                        {
								                                                        }
							                                                        }, cancellationToken);
						                                         }
						                                         catch (OperationCanceledException)
						                                         {
						                                         }

						                                         // The progress dialog closes whether or not the run
						                                         // was cancelled; the preview opens only when it was
						                                         // not.
						                                         progressDialog.Close();

						                                         if (!cancellationToken.IsCancellationRequested)
						                                         {
							                                         await Task.Delay(500);

							                                         FlowDocument flowDocument = null;
							                                         // The dialog hands its FlowDocument out through this
							                                         // action. flowDocument is dereferenced right after
							                                         // Show, so the action must already have run by then.
							                                         Action<FlowDocument> action = x => { flowDocument = x; };
							                                         var cd = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new PreviewDialog(action),
								                                         cancel =>
								                                         {
									                                         // Closing the preview with cancel cancels the shared
									                                         // token.
									                                         if (cancel)
									                                         {
										                                         cancellationTokenSource.Cancel();
									                                         }
								                                         });
							                                         cd.Show();

							                                         // The document is cleared and given a bold heading
							                                         // before the builder writes the generated report
							                                         // into it.
							                                         flowDocument.Blocks.Clear();
							                                         var paragraph = new Paragraph();
							                                         paragraph.Inlines.Add(new Bold(new Run("Preview Default Scenario Results")));
							                                         flowDocument.Blocks.Add(paragraph);

							                                         reportGenerator.Builder.OutputReport(flowDocument);
						                                         }
					                                         }, (param) => (true));
				}
				return _previewCommand;
			}
		}

		#endregion Bindable Commands

		#region Bindable Variables

		public ObservableCollection<LookupValue> WaterUnitList
		{
			get { return _waterUnitList; }
			set
			{
				if (value == _waterUnitList)
				{
					return;
				}
				_waterUnitList = value;
				NotifyTabPropertiesChanged(new string[] { "WaterUnitList" });
			}
		}

		public ObservableCollection<LookupValue> AirUnitList
		{
			get { return _airUnitList; }
			set
			{
				if (value == _airUnitList)
				{
					return;
				}
				_airUnitList = value;
				NotifyTabPropertiesChanged(new string[] { "AirUnitList" });
			}
		}

		/// <summary>
		/// Replaced whole after reset and save. The constructor restore, the synonym join and the
		/// reselect after saving all search this field directly.
		/// </summary>
		public ObservableCollection<ChemicalInfo> ChemicalList
		{
			get { return _chemicalList; }
			set
			{
				if (value == _chemicalList)
				{
					return;
				}
				_chemicalList = value;
				NotifyTabPropertiesChanged(new string[] { "ChemicalList" });
			}
		}

		private LookupValue _selectedWaterUnit;
		/// <summary>
		/// On a real change, the new unit's id is saved and the µg/L water value is recomputed with
		/// it. ConcentrationInWater is then announced as changed, because its CheckMax limit
		/// depends on the unit.
		/// </summary>
		public LookupValue SelectedWaterUnit
		{
			get { return _selectedWaterUnit; }
			set
			{
				if (value != _selectedWaterUnit)
				{
					_selectedWaterUnit = value;
					_customSettingsService.SetCustomSetting("Contaminant.WaterUnitId", _selectedWaterUnit.LlId);
					NotifyTabPropertiesChanged(new string[] { "SelectedWaterUnit" });
					ConcentrationInWater = ConcentrationInWater;
					ConvertWaterConcentrationToUgL();
					NotifyTabPropertiesChanged(new string[] {"ConcentrationInWater"});
				}
			}
		}

		private LookupValue _selectedAirUnit;
		/// <summary>
		/// Same steps as the water unit, writing Contaminant.AirUnitId and converting the air
		/// value.
		/// </summary>
		public LookupValue SelectedAirUnit
		{
			get { return _selectedAirUnit; }
			set
			{
				if (value != _selectedAirUnit)
				{
					_selectedAirUnit = value;
					_customSettingsService.SetCustomSetting("Contaminant.AirUnitId", _selectedAirUnit.LlId);
					NotifyTabPropertiesChanged(new string[] { "SelectedAirUnit" });
					ConcentrationInAir = ConcentrationInAir;
					ConvertAirConcentrationToUgL();
					NotifyTabPropertiesChanged(new string[] { "ConcentrationInAir" });
				}
			}
		}

		private LookupValue _selectedMainBuildingUnit;
		/// <summary>
		/// Same steps again for the main building, writing Contaminant.MainBuildingUnitId; its
		/// choices come from the air unit list.
		/// </summary>
		public LookupValue SelectedMainBuildingUnit
		{
			get { return _selectedMainBuildingUnit; }
			set
			{
				if (value != _selectedMainBuildingUnit)
				{
					_selectedMainBuildingUnit = value;
					_customSettingsService.SetCustomSetting("Contaminant.MainBuildingUnitId", _selectedMainBuildingUnit.LlId);
					NotifyTabPropertiesChanged(new string[] { "SelectedMainBuildingUnit" });
					ConcentrationInMainBuilding = ConcentrationInMainBuilding;
					ConvertMainBuildingConcentrationToUgL();
					NotifyTabPropertiesChanged(new string[] { "ConcentrationInMainBuilding" });
				}
			}
		}

        /// <summary>
        /// The getter reads the saved raw text, so the field shows exactly what was typed, even
        /// invalid text. The setter always stores the raw text. It stores the parsed number only
        /// when parsing succeeds; otherwise it stores null. Example: "abc" saves raw "abc" and
        /// null, so the µg/L value becomes null. Changing "5" to "5.0" stores the new text but
        /// skips reconversion, since 5 equals the saved number.
        /// </summary>
        public string ConcentrationInWater
		{
			get { return _customSettingsService.GetCustomSetting<string>("Contaminant.ConcentrationInWaterRawText"); }
			set
			{
				if (value != this.ConcentrationInWater)
				{
					_customSettingsService.SetCustomSetting("Contaminant.ConcentrationInWaterRawText", value);
					// double.TryParse accepts the culture's NaN symbol, so the IsNaN test keeps
					// NaN out of the parsed setting.
					if (!double.TryParse(value, out double dbl) || string.IsNullOrEmpty(value) || double.IsNaN(dbl))
					{
						_customSettingsService.SetCustomSetting("Contaminant.ConcentrationInWater", (double?)null);
						ConvertWaterConcentrationToUgL();
					}
					else if (dbl != _customSettingsService.GetCustomSetting<double?>("Contaminant.ConcentrationInWater"))
					{
						_customSettingsService.SetCustomSetting("Contaminant.ConcentrationInWater", dbl);
						ConvertWaterConcentrationToUgL();
					}

					NotifyTabPropertiesChanged(new string[] { "ConcentrationInWater" });
					NotifyTabPropertiesChanged(new string[] { "IsPreviewAvailable" });
				}
			}
		}

		/// <summary>
		/// Same three-key scheme as water under the ConcentrationInAir keys; reconversion uses the
		/// air unit.
		/// </summary>
		public string ConcentrationInAir
		{
			get { return _customSettingsService.GetCustomSetting<string>("Contaminant.ConcentrationInAirRawText"); }
			set
			{
				if (value != this.ConcentrationInAir)
				{
					_customSettingsService.SetCustomSetting("Contaminant.ConcentrationInAirRawText", value);
					if (!double.TryParse(value, out double dbl) || string.IsNullOrEmpty(value) || double.IsNaN(dbl))
					{
						_customSettingsService.SetCustomSetting("Contaminant.ConcentrationInAir", (double?)null);
						ConvertAirConcentrationToUgL();
					}
					else if (dbl != _customSettingsService.GetCustomSetting<double?>("Contaminant.ConcentrationInAir"))
					{
						_customSettingsService.SetCustomSetting("Contaminant.ConcentrationInAir", dbl);
						ConvertAirConcentrationToUgL();
					}

					NotifyTabPropertiesChanged(new string[] { "ConcentrationInAir" });
					NotifyTabPropertiesChanged(new string[] { "IsPreviewAvailable" });
				}
			}
		}

		/// <summary>
		/// Same three-key scheme under the ConcentrationInMainBuilding keys; reconversion uses the
		/// main building unit.
		/// </summary>
		public string ConcentrationInMainBuilding
		{
			get { return _customSettingsService.GetCustomSetting<string>("Contaminant.ConcentrationInMainBuildingRawText"); }
			set
			{
				if (value != this.ConcentrationInMainBuilding)
				{
					_customSettingsService.SetCustomSetting("Contaminant.ConcentrationInMainBuildingRawText", value);
					if (!double.TryParse(value, out double dbl) || string.IsNullOrEmpty(value) || double.IsNaN(dbl))
					{
						_customSettingsService.SetCustomSetting("Contaminant.ConcentrationInMainBuilding", (double?)null);
						ConvertMainBuildingConcentrationToUgL();
					}
					else if (dbl != _customSettingsService.GetCustomSetting<double?>("Contaminant.ConcentrationInMainBuilding"))
					{
						_customSettingsService.SetCustomSetting("Contaminant.ConcentrationInMainBuilding", dbl);
						ConvertMainBuildingConcentrationToUgL();
					}

					NotifyTabPropertiesChanged(new string[] { "ConcentrationInMainBuilding" });
					NotifyTabPropertiesChanged(new string[] { "IsPreviewAvailable" });
				}
			}
		}

        /// <summary>
        /// Backed by Contaminant.Name. The getter shows "None" when unset, so writing null stores
        /// null but reads back as "None".
        /// </summary>
        public string SelectedChemicalName
		{
			get { return _customSettingsService.GetCustomSetting<string>("Contaminant.Name") ?? "None"; }
			set
			{
				if (value != this.SelectedChemicalName)
				{
					_customSettingsService.SetCustomSetting("Contaminant.Name", value);
					NotifyTabPropertiesChanged(new string[] { "SelectedChemicalName" });
				}
			}
		}

		private string _selectedChemicalCasNumber;
		/// <summary>
		/// Held in a field for display, not in settings; the CAS key in settings is written
		/// separately by the SelectedChemical setter.
		/// </summary>
		public string SelectedChemicalCasNumber
		{
			get { return _selectedChemicalCasNumber ?? "None"; }
			set
			{
				if (value != _selectedChemicalCasNumber)
				{
					_selectedChemicalCasNumber = value;
					NotifyTabPropertiesChanged(new string[] { "SelectedChemicalCasNumber" });
				}
			}
		}

		private string _selectedChemicalSynonyms;
		public string SelectedChemicalSynonyms
		{
			get { return _selectedChemicalSynonyms ?? "None"; }
			set
			{
				if (value != _selectedChemicalSynonyms)
				{
					_selectedChemicalSynonyms = value;
					NotifyTabPropertiesChanged(new string[] { "SelectedChemicalSynonyms" });
				}
			}
		}

		private ChemicalInfo _selectedChemical;
		/// <summary>
		/// On a change, raises the dependent notifications and writes or clears the name, CAS
		/// number and synonyms in settings. It then recomputes all three µg/L values, because the
		/// conversions take this chemical's molecular weight.
		/// </summary>
		public ChemicalInfo SelectedChemical
		{
			get { return _selectedChemical; }
			set
			{
				if (value != _selectedChemical)
				{
					_selectedChemical = value;
					NotifyTabPropertiesChanged(new string[] { "SelectedChemical" });
					NotifyTabPropertiesChanged(new string[] { "IsChemicalSelected" });
					NotifyTabPropertiesChanged(new string[] { "IsEditChemicalEnabled" });
					NotifyTabPropertiesChanged(new string[] {"IsPreviewAvailable"});

					if (_selectedChemical == null)
					{
						SelectedChemicalName = null;
						_customSettingsService.SetCustomSetting("Contaminant.CasNumber", (string)null);
						_customSettingsService.SetCustomSetting("Contaminant.Synonyms", (string)null);
						SelectedChemicalSynonyms = null;
						SelectedChemicalCasNumber = null;
					}
					else
					{
						SelectedChemicalName = _selectedChemical.ChemicalName;
						_customSettingsService.SetCustomSetting("Contaminant.CasNumber", _selectedChemical.CASNumber);

						// Joins the trimmed synonyms of every list row carrying the same CAS
						// number. Example: rows with " A " and "B" give "A, B". An empty result is
						// shown as "None" through the display property.
						string synonyms = string.Join(", ", _chemicalList.Where(x => x.CASNumber == _selectedChemical.CASNumber && (!string.IsNullOrEmpty(x.Synonym))).Select(x => x.Synonym.Trim()));
						_customSettingsService.SetCustomSetting("Contaminant.Synonyms", synonyms);

						if (string.IsNullOrEmpty(synonyms))
						{
							SelectedChemicalSynonyms = null;
						}
						else
						{
							SelectedChemicalSynonyms = synonyms;
						}

						if (string.IsNullOrEmpty(_selectedChemical.CASNumber))
						{
							SelectedChemicalCasNumber = null;
						}
						else
						{
							SelectedChemicalCasNumber = _selectedChemical.CASNumber;
						}
					}

					ConvertWaterConcentrationToUgL();
					ConvertAirConcentrationToUgL();
					ConvertMainBuildingConcentrationToUgL();
				}
			}
		}

		/// <summary>
		/// The raw mode string; the three mode properties below are true/false views of the same
		/// key.
		/// </summary>
		public string SelectedSearchMode
		{
			get { return _customSettingsService.GetCustomSetting<string>("Contaminant.SearchMode"); }
		}

		/// <summary>
		/// The three modes share one string setting. Any assignment that differs from the current
		/// state writes this mode, so assigning false while the mode is active rewrites the same
		/// value. The mode changes only when another one is selected.
		/// </summary>
		public bool IsStartsWithMode
		{
			get { return _customSettingsService.GetCustomSetting<string>("Contaminant.SearchMode") == "StartsWith"; }
			set
			{
				if (value != this.IsStartsWithMode)
				{
					_customSettingsService.SetCustomSetting("Contaminant.SearchMode", "StartsWith");
					NotifyTabPropertiesChanged(new string[] { "IsStartsWithMode" });
					NotifyTabPropertiesChanged(new string[] { "SelectedSearchMode" });
				}
			}
		}

		public bool IsContainsMode
		{
			get { return _customSettingsService.GetCustomSetting<string>("Contaminant.SearchMode") == "Contains"; }
			set
			{
				if (value != this.IsContainsMode)
				{
					_customSettingsService.SetCustomSetting("Contaminant.SearchMode", "Contains");
					NotifyTabPropertiesChanged(new string[] { "IsContainsMode" });
					NotifyTabPropertiesChanged(new string[] { "SelectedSearchMode" });
				}
			}
		}

		public bool IsExactMode
		{
			get { return _customSettingsService.GetCustomSetting<string>("Contaminant.SearchMode") == "Equals"; }
			set
			{
				if (value != this.IsExactMode)
				{
					_customSettingsService.SetCustomSetting("Contaminant.SearchMode", "Equals");
					NotifyTabPropertiesChanged(new string[] { "IsExactMode" });
					NotifyTabPropertiesChanged(new string[] { "SelectedSearchMode" });
				}
			}
		}

		/// <summary>
		/// Set only from validation. A change raises the missing-parameter and exposure-route
		/// notifications, so the route text and brush refresh.
		/// </summary>
		public bool AreInhalationParametersAvailable
		{
			get { return _areInhalationParametersAvailable; }
			set
			{
				if (value != _areInhalationParametersAvailable)
				{
					_areInhalationParametersAvailable = value;
					NotifyTabPropertiesChanged(new string[] { "AreInhalationParametersMissing" });
					NotifyTabPropertiesChanged(new string[] { "ExposureRoutesAvailable", "ExposureRoutesWarningBrush" });
				}
			}
		}

		public bool AreDermalCoefficientsAvailable
		{
			get { return _areDermalCoefficientsAvailable; }
			set
			{
				if (value != _areDermalCoefficientsAvailable)
				{
					_areDermalCoefficientsAvailable = value;
					NotifyTabPropertiesChanged(new string[] { "AreDermalCoefficientsMissing" });
					NotifyTabPropertiesChanged(new string[] { "ExposureRoutesAvailable", "ExposureRoutesWarningBrush" });
				}
			}
		}

		/// <summary>
		/// Both unit flags are views of the single boolean Contaminant.AreUnitsPpb. This one is its
		/// negation, so setting it false turns ppb on.
		/// </summary>
		public bool AreUnitsMicrogramsPerCubicMeter
		{
			get { return !AreUnitsPartsPerBillion; }
			set { AreUnitsPartsPerBillion = !value; }
		}

		public bool AreUnitsPartsPerBillion
		{
			get { return _customSettingsService.GetCustomSetting<bool>("Contaminant.AreUnitsPpb"); }
			set
			{
				if (value != this.AreUnitsPartsPerBillion)
				{
					_customSettingsService.SetCustomSetting("Contaminant.AreUnitsPpb", value);
					NotifyTabPropertiesChanged(new string[] { "AreUnitsMicrogramsPerCubicMeter" });
					NotifyTabPropertiesChanged(new string[] { "AreUnitsPartsPerBillion" });
				}
			}
		}

        /// <summary>
        /// Reading this property also saves the matching text to
        /// Contaminant.ExposureRoutesAvailable, so the saved value follows whatever was last read.
        /// Both flags true gives "Inhalation and Dermal", and neither gives "None".
        /// </summary>
        public string ExposureRoutesAvailable
        {
            get
            {
	            if (_areInhalationParametersAvailable && _areDermalCoefficientsAvailable)
	            {
		            _customSettingsService.SetCustomSetting("Contaminant.ExposureRoutesAvailable", "Inhalation and Dermal");
		            return "Inhalation and Dermal";
	            }
	            if (_areInhalationParametersAvailable)
	            {
		            _customSettingsService.SetCustomSetting("Contaminant.ExposureRoutesAvailable", "Inhalation");
		            return "Inhalation";
	            }
	            if(_areDermalCoefficientsAvailable)
	            {
		            _customSettingsService.SetCustomSetting("Contaminant.ExposureRoutesAvailable", "Dermal");
		            return "Dermal";
	            }
	            _customSettingsService.SetCustomSetting("Contaminant.ExposureRoutesAvailable", "None");
	            return "None";
            }
        }

        /// <summary>
        /// Red only when neither route has data, the same case in which the route text reads
        /// "None".
        /// </summary>
        public Brush ExposureRoutesWarningBrush
        {
            get { return (!AreInhalationParametersAvailable && !AreDermalCoefficientsAvailable) ? Brushes.Red : Brushes.Black; }
		}

		public bool DoesSearchTermExist
		{
			get { return _doesSearchTermExist; }
			set
			{
				if (_doesSearchTermExist != value)
				{
					_doesSearchTermExist = value;
					NotifyTabPropertiesChanged(new string[] { "DoesSearchTermExist" });
				}
			}
		}

		public Visibility CasNumVisibility
		{
			get { return _casNumVisibility; }
			set
			{
				if (value != _casNumVisibility)
				{
					_casNumVisibility = value;
					NotifyTabPropertiesChanged(new string[] { "CasNumVisibility" });
				}
			}
		}

		public Visibility SynonymVisibility
		{
			get { return _synonymVisibility; }
			set
			{
				if (value != _synonymVisibility)
				{
					_synonymVisibility = value;
					NotifyTabPropertiesChanged(new string[] { "SynonymVisibility" });
				}
			}
		}

		/// <summary>
		/// Null or empty input becomes the default text before the comparison, so clearing the text
		/// restores the default message.
		/// </summary>
		public string NoResultsText
		{
			get { return _noResultsText; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					value = NoResultsTextDefault;
				}
				if (value != _noResultsText)
				{
					_noResultsText = value;
					NotifyTabPropertiesChanged(new string[] { "NoResultsText" });
				}
			}
		}
		private ChemicalSearchListProvider _chemQueryProvider;
		/// <summary>
		/// The setter is private; NotifyPropertyChanged takes an expression here, unlike the
		/// string-array NotifyTabPropertiesChanged used elsewhere in this class.
		/// </summary>
		public ChemicalSearchListProvider ChemQueryProvider
		{
			get { return _chemQueryProvider; }
			private set
			{
				if (value != _chemQueryProvider)
				{
					_chemQueryProvider = value;
					NotifyPropertyChanged(() => ChemQueryProvider);
				}
			}
		}

		private IntelliboxRowColorizer _rowColorizer;
		public IntelliboxRowColorizer RowColorizer
		{
			get { return _rowColorizer; }
			private set
			{
				if (value != _rowColorizer)
				{
					_rowColorizer = value;
					NotifyPropertyChanged(() => RowColorizer);
				}
			}
		}

		#endregion Bindable Variables

		/// <summary>
		/// Editing needs both a selected chemical and custom mode; the SelectedChemical setter
		/// raises a change for this property.
		/// </summary>
		public bool IsEditChemicalEnabled
        {
            get { return IsChemicalSelected && IsAddChemicalEnabled; }
        }

	    /// <summary>
	    /// True when either the ResSimulation or the CsbSimulation IsCustom setting is on. The same
	    /// test decides in validation whether custom chemicals are allowed.
	    /// </summary>
	    public bool IsAddChemicalEnabled
	    {
			get { return _customSettingsService.GetCustomSetting<bool>("ResSimulation.IsCustom") || _customSettingsService.GetCustomSetting<bool>("CsbSimulation.IsCustom"); }
	    }

	    /// <summary>
	    /// Each command is built on the first read of its property and cached in these fields.
	    /// </summary>
	    private RelayCommand _editChemicalCommand;
		private RelayCommand _addChemicalCommand;
		private RelayCommand _previewCommand;
	}
}
