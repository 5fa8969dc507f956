/*
 * Backs the communal bathroom and shower appliance tab, whose six flow-rate values are kept as
 * strings in the CustomSettingsService under setting keys rather than in fields: every getter
 * reads the service and every setter writes to it. AssignDefaultParameters builds the defaults
 * from CsbApplianceDetailService and from CsbFacilityDataGenerator, using the household size.
 * Reset, the reset-enabled check and validation all look up these defaults by property name.
 * HasCommunalShower, read from a settings flag, decides whether the shower fields get defaults,
 * count toward completeness and are validated. ChangeProperty reloads defaults on a reset request
 * or a facility-type change. The airflow command builds report data on a separate STA thread and
 * then shows a modal dialog.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;
using Business.Calculators;
using Business.Services;
using Core;
using Interface.Helpers.Report;
using Interface.Views.Dialogs;
using ModalDialog;
using Resources.Helpers;
using BusinessObjects.Model;

namespace Interface.ViewModels
{
	/// <summary>
	/// IDataErrorInfo is served by the indexer, which reads _validationMessages.
	/// </summary>
	public class CsbApplianceParametersTabViewModel : TabViewModelBase, IDataErrorInfo
	{
		/// <summary>
		/// Holds every value on this tab, so any other code writing the same keys changes what this
		/// tab shows.
		/// </summary>
		private readonly CustomSettingsService _customSettingsService;
		private readonly CsbApplianceDetailService _csbApplianceDetailService;

		/// <summary>
		/// Created on first access to ViewAirflowDiagramCommand and reused afterwards.
		/// </summary>
		private RelayCommand _viewAirflowDiagramCommand;

		/// <summary>
		/// Written on a worker thread and read on the calling thread after the await, hence
		/// volatile.
		/// </summary>
		private volatile CsbReportData _csbReportData;

		/// <summary>
		/// Each name is both a bindable property and the key of its default parameter.
		/// </summary>
		public override string[] DefaultValidationProperties => new[]
		{
			"ToiletVolumePerFlush",
			"BathroomSinkFlowRate",
			"ShowerFlowRate",
			"OutdoorAirSupplyFlowRate",
			"BathroomExhaustFanFlowRate",
			"ShowerExhaustFanFlowRate"
		};

		/// <summary>
		/// Shower fields are required only when HasCommunalShower is true. A bathroom-only facility
		/// with an empty ShowerFlowRate is therefore still complete if the other four fields are
		/// filled and no validation message exists.
		/// </summary>
		public override bool IsTabComplete()
		{
			return !string.IsNullOrEmpty(ToiletVolumePerFlush) &&
			       !string.IsNullOrEmpty(BathroomSinkFlowRate) &&
			       (!HasCommunalShower || !string.IsNullOrEmpty(ShowerFlowRate)) &&
			       !string.IsNullOrEmpty(OutdoorAirSupplyFlowRate) &&
			       !string.IsNullOrEmpty(BathroomExhaustFanFlowRate) &&
			       (!HasCommunalShower || !string.IsNullOrEmpty(ShowerExhaustFanFlowRate)) &&
			       !DoValidationMessagesExist();
		}

		/// <summary>
		/// Reset restores the default values instead of emptying the fields.
		/// </summary>
		public override bool DoesResetButtonClearAll => false;

		/// <summary>
		/// Compares the strings exactly, so a value of "1.0" against a default of "1" still enables
		/// reset even though the numbers are equal.
		/// </summary>
		public override bool IsResetButtonEnabled
		{
			get
			{
				return ToiletVolumePerFlush != GetDefaultParameter("ToiletVolumePerFlush") ||
				       BathroomSinkFlowRate != GetDefaultParameter("BathroomSinkFlowRate") ||
				       ShowerFlowRate != GetDefaultParameter("ShowerFlowRate") ||
				       OutdoorAirSupplyFlowRate != GetDefaultParameter("OutdoorAirSupplyFlowRate") ||
				       BathroomExhaustFanFlowRate != GetDefaultParameter("BathroomExhaustFanFlowRate") ||
				       ShowerExhaustFanFlowRate != GetDefaultParameter("ShowerExhaustFanFlowRate");
			}
		}

        /// <summary>
        /// Each assignment goes through the property setter, which writes to the settings service
        /// and notifies only when the value actually changes.
        /// </summary>
        public override Action ResetTab
        {
	        get
	        {
		        return delegate
		        {
			        ToiletVolumePerFlush = GetDefaultParameter("ToiletVolumePerFlush");
			        BathroomSinkFlowRate = GetDefaultParameter("BathroomSinkFlowRate");
			        ShowerFlowRate = GetDefaultParameter("ShowerFlowRate");
			        OutdoorAirSupplyFlowRate = GetDefaultParameter("OutdoorAirSupplyFlowRate");
			        BathroomExhaustFanFlowRate = GetDefaultParameter("BathroomExhaustFanFlowRate");
			        ShowerExhaustFanFlowRate = GetDefaultParameter("ShowerExhaustFanFlowRate");

			        #region Save to database
			        // The setters only update the settings service in memory; this call persists
			        // the restored defaults.
			        _customSettingsService.FlushSettingsToDatabase();
			        #endregion
				};
	        }
        }

        /// <summary>
        /// Must run before any GetDefaultParameter lookup. Defaults depend on HasCommunalShower and
        /// on the household size, so they have to be rebuilt when either may have changed.
        /// </summary>
        protected override void AssignDefaultParameters()
        {
	        base.AssignDefaultParameters();

	        #region Load Defaults
	        var defaultCsbApplianceDetail = _csbApplianceDetailService.GetApplianceDetail();

	        SetDefaultParameter("ToiletVolumePerFlush", defaultCsbApplianceDetail.VolToiletFlush.ToString());
	        SetDefaultParameter("BathroomSinkFlowRate", defaultCsbApplianceDetail.FlowRateBathsink.ToString());
	        // For a bathroom-only facility the shower default is an empty string, which also makes
	        // reset clear the shower field.
	        SetDefaultParameter("ShowerFlowRate", HasCommunalShower ? defaultCsbApplianceDetail.FlowRateShower.ToString() : string.Empty);

	        CsbFacilityDataGenerator csbFacilityDataGenerator = new CsbFacilityDataGenerator();
	        // The person count comes from the household scenario setting, so these air-rate
	        // defaults follow whatever household size is stored there.
	        int numberOfPersons = _customSettingsService.GetCustomSetting<int>("HouseholdScenarios.NumberOfPersons");
	        SetDefaultParameter("OutdoorAirSupplyFlowRate", csbFacilityDataGenerator.GetAirExhaustOrSupplyRate(numberOfPersons, "OASR", HasCommunalShower).RoundToSignificantDigits(4).ToString());
	        SetDefaultParameter("BathroomExhaustFanFlowRate", csbFacilityDataGenerator.GetAirExhaustOrSupplyRate(numberOfPersons, "CBTER", HasCommunalShower).RoundToSignificantDigits(4).ToString());
	        // The shower exhaust default is computed only when there is a communal shower;
	        // otherwise it is empty, like ShowerFlowRate.
	        SetDefaultParameter("ShowerExhaustFanFlowRate", HasCommunalShower ? csbFacilityDataGenerator.GetAirExhaustOrSupplyRate(numberOfPersons, "CSTER", HasCommunalShower).RoundToSignificantDigits(4).ToString() : string.Empty);
	        #endregion
        }

		/// <summary>
		/// Both services are assigned before AssignDefaultParameters, because that method uses both
		/// of them.
		/// </summary>
		public CsbApplianceParametersTabViewModel(MainWindowViewModel mainWindowViewModel, Action<TabViewModelBase, string[]> UpdateParentBindingProperties, Pathway pathway)
            : base(mainWindowViewModel, UpdateParentBindingProperties, pathway)
        {
            _customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
            _csbApplianceDetailService = new CsbApplianceDetailService();

            AssignDefaultParameters();
        }

        public override void ChangeProperty(string propertyName)
        {
	        base.ChangeProperty(propertyName);

            #region Reset to defaults
            // The reset runs only when a scenario id above zero is stored. Defaults are rebuilt
            // first, so ResetTab writes values for the current household size and facility type.
            if (propertyName.In("ResetApplianceParametersTab") && _customSettingsService.GetCustomSetting<int>("CsbScenario.ScenarioId") > 0)
            {
            	AssignDefaultParameters();
                ResetTab();
            }
            #endregion
            #region Reload shower defaults
            else if (propertyName.In("HasCommunalShower"))
            {
            	AssignDefaultParameters();
            	ShowerFlowRate = GetDefaultParameter("ShowerFlowRate");
            	ShowerExhaustFanFlowRate = GetDefaultParameter("ShowerExhaustFanFlowRate");

            	// Raised even when the setters returned early on an unchanged value, because the
            	// validation of these fields depends on HasCommunalShower.
            	NotifyTabPropertiesChanged(new[] { "ShowerFlowRate", "ShowerExhaustFanFlowRate" });
            }
            #endregion
        }

        public string ToiletVolumePerFlush
        {
            get
            {
                // No backing field: each read goes to the settings service.
                return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.BathroomCompartmentParameters.ToiletVolumePerFlush");
            }
            set
            {
                // The equality guard skips a redundant write and notification when the binding
                // pushes back the same text.
                if (value == ToiletVolumePerFlush) return;
                
				// Round values given in exponent notation to 4 decimal places
				if (double.TryParse(value, out double parsedValue) &&
				    parsedValue.ToRoundedString(4) != parsedValue.ToRoundedString(5) &&
				    value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
					value = parsedValue.ToRoundedString(4);
				
                // The text is stored even when it is not a number, so ValidationErrorMessage can
                // report it as an error.
                _customSettingsService.SetCustomSetting("ApplicanceParameters.BathroomCompartmentParameters.ToiletVolumePerFlush", value);

                // Notification makes the binding re-read the value and re-query validation through
                // the indexer.
                NotifyTabPropertiesChanged(new[] { "ToiletVolumePerFlush" });
            }
        }

		public string BathroomSinkFlowRate
		{
			get
			{
				return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkFlowRate");
			}
			set
			{
				if (value == BathroomSinkFlowRate) return;
				
				// Rounds only when the text parses, contains an "e", and differs at 4 versus 5
				// decimals. For example "1.234567e0" parses to 1.234567; "1.2346" differs from
				// "1.23457", so "1.2346" is stored. Plain "1.234567" has no "e" and is kept as
				// typed.
				if (double.TryParse(value, out double parsedValue) &&
				    parsedValue.ToRoundedString(4) != parsedValue.ToRoundedString(5) &&
				    value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
					value = parsedValue.ToRoundedString(4);

				_customSettingsService.SetCustomSetting("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkFlowRate", value);

				NotifyTabPropertiesChanged(new[] { "BathroomSinkFlowRate" });
			}
		}

		public string ShowerFlowRate
		{
			get
			{
				return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ShowerCompartmentParameters.ShowerFlowRate");
			}
			set
			{
				if (value == ShowerFlowRate) return;
				
				if (double.TryParse(value, out double parsedValue) &&
				    parsedValue.ToRoundedString(4) != parsedValue.ToRoundedString(5) &&
				    value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
					value = parsedValue.ToRoundedString(4);

				_customSettingsService.SetCustomSetting("ApplicanceParameters.ShowerCompartmentParameters.ShowerFlowRate", value);

				// Only this property is notified, because the airflow link does not depend on the
				// shower flow rate.
				NotifyTabPropertiesChanged(new[] { "ShowerFlowRate" });
			}
		}

		public string OutdoorAirSupplyFlowRate
		{
			get
			{
				return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.SupplyAirParameters.OutdoorAirSupplyRate");
			}
			set
			{
				if (value == OutdoorAirSupplyFlowRate) return;
				
				if (double.TryParse(value, out double parsedValue) &&
				    parsedValue.ToRoundedString(4) != parsedValue.ToRoundedString(5) &&
				    value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
					value = parsedValue.ToRoundedString(4);

				_customSettingsService.SetCustomSetting("ApplicanceParameters.SupplyAirParameters.OutdoorAirSupplyRate", value);

				// ShowAirflowDiagramLink is notified as well, because its result depends on this
				// value.
				NotifyTabPropertiesChanged(new[] { "OutdoorAirSupplyFlowRate", "ShowAirflowDiagramLink" });
			}
		}

		public string BathroomExhaustFanFlowRate
		{
			get
			{
				return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ExhaustFanParameters.CommunalBathroomTotalExhaustRate");
			}
			set
			{
				if (value == BathroomExhaustFanFlowRate) return;
				
				if (double.TryParse(value, out double parsedValue) &&
				    parsedValue.ToRoundedString(4) != parsedValue.ToRoundedString(5) &&
				    value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
					value = parsedValue.ToRoundedString(4);

				_customSettingsService.SetCustomSetting("ApplicanceParameters.ExhaustFanParameters.CommunalBathroomTotalExhaustRate", value);

				// Also notifies ShowAirflowDiagramLink, which requires this rate to be valid.
				NotifyTabPropertiesChanged(new[] { "BathroomExhaustFanFlowRate", "ShowAirflowDiagramLink" });
			}
		}

		public string ShowerExhaustFanFlowRate
		{
			get
			{
				return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ExhaustFanParameters.CommunalShowerTotalExhaustRate");
			}
			set
			{
				if (value == ShowerExhaustFanFlowRate) return;
				
				if (double.TryParse(value, out double parsedValue) &&
				    parsedValue.ToRoundedString(4) != parsedValue.ToRoundedString(5) &&
				    value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
					value = parsedValue.ToRoundedString(4);

				_customSettingsService.SetCustomSetting("ApplicanceParameters.ExhaustFanParameters.CommunalShowerTotalExhaustRate", value);

				// Also notifies ShowAirflowDiagramLink, which checks this rate only when there is
				// a communal shower.
				NotifyTabPropertiesChanged(new[] { "ShowerExhaustFanFlowRate", "ShowAirflowDiagramLink" });
			}
		}
		
		/// <summary>
		/// The inverse of the bathroom-only flag, so a facility is treated as having a communal
		/// shower whenever that flag is false.
		/// </summary>
		public bool HasCommunalShower => !_customSettingsService.GetCustomSetting<bool>("CsbSimulation.IsFacilityTypeBathroomOnly");

        /// <summary>
        /// The link appears only when the outdoor supply rate and bathroom exhaust rate are
        /// non-empty numbers ≥ 0, and, with a communal shower, the shower exhaust rate is as well.
        /// For example, "-2" or "abc" in any required rate hides it. Water flow fields do not
        /// affect it.
        /// </summary>
        public bool ShowAirflowDiagramLink
		{
			get
			{
				return
					!string.IsNullOrEmpty(OutdoorAirSupplyFlowRate) &&
					OutdoorAirSupplyFlowRate.IsValidDouble() &&
					OutdoorAirSupplyFlowRate.IsAboveLowerBound(0, true) &&
					!string.IsNullOrEmpty(BathroomExhaustFanFlowRate) && 
					BathroomExhaustFanFlowRate.IsValidDouble() &&
					BathroomExhaustFanFlowRate.IsAboveLowerBound(0, true) &&
					(!HasCommunalShower ||
					(!string.IsNullOrEmpty(ShowerExhaustFanFlowRate) &&
					ShowerExhaustFanFlowRate.IsValidDouble() &&
					ShowerExhaustFanFlowRate.IsAboveLowerBound(0, true)));
			}
		}

		/// <summary>
		/// Filled by ViewAirflowDiagramCommand and passed to the airflow dialog.
		/// </summary>
		public CsbReportData CsbReportData
		{
			get => _csbReportData;
			set => _csbReportData = value;
		}

		/// <summary>
		/// The report data is built on a dedicated thread set to STA, since thread-pool threads
		/// from Task.Run are MTA and WPF objects need STA. Join blocks only the pool thread, so the
		/// awaiting caller stays responsive until the data is ready.
		/// </summary>
		public ICommand ViewAirflowDiagramCommand
        {
            get
            {
                if (_viewAirflowDiagramCommand == null)
                {
                    _viewAirflowDiagramCommand = new RelayCommand(async param =>
                    {
	                    var cts = new CancellationTokenSource();
                        var ct = cts.Token;
                        
                        #region Generate report data (in separate thread)
                        try
                        {
	                        await Task.Run(() =>
	                        {
                        		try
                        		{
			                        var thread = new Thread(delegate(object index)
			                        {
				                        if (ct.IsCancellationRequested) return;

						                // The result reaches the dialog only through this
						                // property, which is read after the await returns.
						                CsbReportData = new CsbReportData { ReportType = ReportType.Airflows }.Initialize(null);
			                        }) { IsBackground = false };
			                        thread.SetApartmentState(ApartmentState.STA);
			                        thread.Start();
			                        thread.Join();
                        		}
                                catch (OperationCanceledException){}
	                        }, ct);
                        }
                        catch (OperationCanceledException){}
                        #endregion
                        
                        if (ct.IsCancellationRequested) return;
	                    
	                    // The dialog is created only after the report data exists, and it receives
	                    // that data directly.
	                    AirflowsDialogViewModel airflowsDialogViewModel = new AirflowsDialogViewModel(CsbReportData);
	                    IModalDialog modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new AirflowsDialog(airflowsDialogViewModel), cancel => { });
	                    // The view model gets the dialog reference after creation, since the
	                    // dialog is built from the view model.
	                    airflowsDialogViewModel.ModalDialog = modalDialog;
	                    modalDialog.Show(true);

                    }, param => true);
                }
                return _viewAirflowDiagramCommand;
            }
        }

		/// <summary>
		/// Returns null when no entry exists or the entry is null, which WPF treats as no error for
		/// that property.
		/// </summary>
		public string this[string propertyName]
        {
            get => _validationMessages.ContainsKey(propertyName) ? _validationMessages[propertyName]?.Message : null;
        }

		/// <summary>
		/// An empty value gives a Warning with no message, while non-numeric or negative text gives
		/// an Error with a message. For example "" gives a Warning, and "-1" or "x" gives an Error.
		/// Names not listed here return null.
		/// </summary>
		public override ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName)
		{
			ValidationResultTypeAndMessage? validationResultAndMessage = null;

			#region Check if any required value is missing (warning) or invalid (error)
			if (propertyName == "ToiletVolumePerFlush")
			{
				if (string.IsNullOrEmpty(ToiletVolumePerFlush))
					validationResultAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
				else if (!ToiletVolumePerFlush.IsValidDouble() || !ToiletVolumePerFlush.IsAboveLowerBound(0, true))
					validationResultAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid toilet" + Environment.NewLine 
						+ "volume per flush (number ≥ 0)." };
			}
			else if (propertyName == "BathroomSinkFlowRate")
			{
				if (string.IsNullOrEmpty(BathroomSinkFlowRate))
					validationResultAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
				else if (!BathroomSinkFlowRate.IsValidDouble() || !BathroomSinkFlowRate.IsAboveLowerBound(0, true))
					validationResultAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid bathroom sink flow rate"
					                                                                                                                                + Environment.NewLine + "(number ≥ 0)." };
			}
			else if (propertyName == "ShowerFlowRate")
			{
				// With no communal shower the shower fields return null, so leftover text there
				// never raises a warning or error.
				if (HasCommunalShower)
				{
					if (string.IsNullOrEmpty(ShowerFlowRate))
						validationResultAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
					else if (!ShowerFlowRate.IsValidDouble() || !ShowerFlowRate.IsAboveLowerBound(0, true))
						validationResultAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid shower flow rate"
						                                                                                                                                + Environment.NewLine + "(number ≥ 0)." };
				}
			}
			else if (propertyName == "OutdoorAirSupplyFlowRate")
			{
				if (string.IsNullOrEmpty(OutdoorAirSupplyFlowRate))
					validationResultAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
				else if (!OutdoorAirSupplyFlowRate.IsValidDouble() || !OutdoorAirSupplyFlowRate.IsAboveLowerBound(0, true))
					validationResultAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid outdoor air supply flow rate"
					                                                                                                                                + Environment.NewLine + "(number ≥ 0)." };
			}
			else if (propertyName == "BathroomExhaustFanFlowRate")
			{
				if (string.IsNullOrEmpty(BathroomExhaustFanFlowRate))
					validationResultAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
				else if (!BathroomExhaustFanFlowRate.IsValidDouble() || !BathroomExhaustFanFlowRate.IsAboveLowerBound(0, true))
					validationResultAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid bathroom exhaust fan flow rate"
					                                                                                                                                + Environment.NewLine + "(number ≥ 0)." };
			}
			else if (propertyName == "ShowerExhaustFanFlowRate")
			{
				if (HasCommunalShower)
				{
					if (string.IsNullOrEmpty(ShowerExhaustFanFlowRate))
						validationResultAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
					else if (!ShowerExhaustFanFlowRate.IsValidDouble() || !ShowerExhaustFanFlowRate.IsAboveLowerBound(0, true))
						validationResultAndMessage = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid shower exhaust fan flow rate"
						                                                                                                                                + Environment.NewLine + "(number ≥ 0)." };
				}
			}
			#endregion
			
			// Null means the property passed, or it is a shower field on a bathroom-only facility.
			return validationResultAndMessage;
		}
	}
}
