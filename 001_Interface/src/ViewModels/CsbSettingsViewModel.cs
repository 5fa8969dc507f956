/*
 * Drives the seven-tab wizard for the communal shower or bathroom pathway, then runs its
 * simulation and builds the report. The constructor creates one view model per tab and gives each
 * the UpdateBindingProperties callback, so a change on one tab re-raises notifications on the
 * others and then refreshes this class's derived flags. Tab access, completeness, icons and button
 * states are all computed when read, from each tab's IsTabComplete and DoValidationErrorsExist
 * results, the CsbSimulation.IsCustom setting and LastNavigatedTabIndex, which lives in the shared
 * custom settings service rather than in a field. RunCommand works in a fixed order: flush
 * settings, compute the report data, check for a calculation error, draw missing histogram images
 * in parallel, build the report, then open the Report screen. One cancellation token stops every
 * stage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Business.Services;
using Core;
using Resources;
using static System.Environment;

namespace Interface.ViewModels
{
	/// <summary>
	/// Contains all of the Bindable properties in the UI
	/// </summary>
	public class CsbSettingsViewModel : ViewModelBase
	{
		#region Private Fields
		/// <summary>
		/// Parent window model; every command uses it for modal dialogs, for sending progress
		/// updates to the UI thread through UIAction, and for screen navigation.
		/// </summary>
		private readonly MainWindowViewModel _mainWindowViewModel;
		/// <summary>
		/// Private value used to store the current selected tab/index
		/// </summary>
		private int _selectedTabIndex;
		/// <summary>
		/// Backing fields for the commands below. Each is created on first read through ??= and
		/// then reused, so every binding to a command gets the same instance.
		/// </summary>
		private Resources.Helpers.RelayCommand _homeCommand;
		private Resources.Helpers.RelayCommand _helpCommand;
		private Resources.Helpers.RelayCommand _notesCommand;
		private Resources.Helpers.RelayCommand _resetCommand;
		private Resources.Helpers.RelayCommand _nextCommand;
		private Resources.Helpers.RelayCommand _backCommand;
		private Resources.Helpers.RelayCommand _saveCommand;
		private Resources.Helpers.RelayCommand _runCommand;
		#endregion
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="CsbSettingsViewModel"/> class
		/// </summary>
		public CsbSettingsViewModel(MainWindowViewModel mainWindowViewModel)
		{
			// The order of the collection built below fixes indexes 0 to 6, which the typed tab
			// properties, the Is...Selected flags and the help-text switch all assume, so adding
			// or reordering a tab means updating all of them together. TabViewModels is only
			// assigned after every tab constructor has run, which is why UpdateBindingProperties
			// checks it for null.
			_mainWindowViewModel = mainWindowViewModel;

			//Initialize tab view models here, alphabetically for ease of finding, and calling the constructor
			TabViewModels = [
				new SiteInformationTabViewModel(_mainWindowViewModel, UpdateBindingProperties, TabViewModelBase.Pathway.CommunalShowerOrBathroom),
				new CsbSimulationTypeTabViewModel(_mainWindowViewModel, UpdateBindingProperties, TabViewModelBase.Pathway.CommunalShowerOrBathroom),
				new ChemicalInformationTabViewModel(_mainWindowViewModel, UpdateBindingProperties, TabViewModelBase.Pathway.CommunalShowerOrBathroom),
				new UsageParametersTabViewModel(_mainWindowViewModel, UpdateBindingProperties, TabViewModelBase.Pathway.CommunalShowerOrBathroom),
				new FacilityInformationTabViewModel(_mainWindowViewModel, UpdateBindingProperties, TabViewModelBase.Pathway.CommunalShowerOrBathroom),
				new CsbApplianceParametersTabViewModel(_mainWindowViewModel, UpdateBindingProperties, TabViewModelBase.Pathway.CommunalShowerOrBathroom),
				new ActivityDurationsTabViewModel(_mainWindowViewModel, UpdateBindingProperties, TabViewModelBase.Pathway.CommunalShowerOrBathroom)
			];
		}
		#endregion

		#region Public Members
		/// <summary>
		/// List of view models for each of 7 tabs
		/// </summary>
		public ObservableCollection<TabViewModelBase> TabViewModels { get; }

		/// <summary>
		/// Tab view model for currently selected tab
		/// </summary>
		public TabViewModelBase CurrentTabViewModel => SelectedTabIndex >= 0 ? TabViewModels[SelectedTabIndex] : null;

		/// <summary>
		/// Binding to tab1 - SiteInformationTabViewModel
		/// </summary>
		public SiteInformationTabViewModel SiteInformationTabViewModel => (SiteInformationTabViewModel)TabViewModels[0];

		/// <summary>
		/// Binding to tab2 - SimulationTypeTabViewModel
		/// </summary>
		public CsbSimulationTypeTabViewModel SimulationTypeTabViewModel => (CsbSimulationTypeTabViewModel)TabViewModels[1];

		/// <summary>
		/// Binding to tab3 - ChemicalInformationTabViewModel
		/// </summary>
		public ChemicalInformationTabViewModel ChemicalInformationTabViewModel => (ChemicalInformationTabViewModel)TabViewModels[2];

		/// <summary>
		/// Binding to tab4 - UsageParametersTabViewModel
		/// </summary>
		public UsageParametersTabViewModel UsageParametersTabViewModel => (UsageParametersTabViewModel)TabViewModels[3];

		/// <summary>
		/// Binding to tab5 - FacilityInformationTabViewModel
		/// </summary>
		public FacilityInformationTabViewModel FacilityInformationTabViewModel => (FacilityInformationTabViewModel)TabViewModels[4];

		/// <summary>
		/// Binding to tab6 - ApplianceParametersTabViewModel
		/// </summary>
		public CsbApplianceParametersTabViewModel ApplianceParametersTabViewModel => (CsbApplianceParametersTabViewModel)TabViewModels[5];

		/// <summary>
		/// Binding to tab7 - ActivityDurationsTabViewModel
		/// </summary>
		public ActivityDurationsTabViewModel ActivityDurationsTabViewModel => (ActivityDurationsTabViewModel)TabViewModels[6];

		/// <summary>
		/// Private value used to store which forward tabs are available for use
		/// </summary>
		public int LastNavigatedTabIndex
		{
			// Read from the shared custom settings service on every access, so the furthest tab
			// reached is kept with the other settings and is written to the database whenever
			// those settings are flushed.
			get => ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<int>("LastNavigatedTabIndex");
			set
			{
				// Writes of an equal value are ignored. This matters because the SelectedTabIndex
				// setter can assign this property again when the same tab is reselected.
				if (LastNavigatedTabIndex != value)
				{
					ServiceManager.Instance.SharedCustomSettingsService.SetCustomSetting("LastNavigatedTabIndex", value);
					// The whole common set is raised afterwards because every Is...Enabled flag
					// compares against this index; for example, IsChemicalInformationEnabled needs
					// it to be at least 2.
					NotifyPropertyChanged(nameof(LastNavigatedTabIndex));

					//Update bindings as necessary
					UpdateCommonBindingProperties();
				}
			}
		}

		/// <summary>
		/// Flag that is true if the Site Information tab is enabled/can be selected by the user
		/// </summary>
		public bool IsSiteInformationEnabled => true;

		/// <summary>
		/// Flag that is true if the Simulation Type tab is enabled/can be selected by the user
		/// </summary>
		public bool IsSimulationTypeEnabled => IsSiteInformationEnabled && IsSiteInformationComplete && LastNavigatedTabIndex >= 1;

		/// <summary>
		/// Flag that is true if the Chemical Information tab is enabled/can be selected by the user
		/// </summary>
		public bool IsChemicalInformationEnabled => IsSimulationTypeEnabled && IsSimulationTypeComplete && LastNavigatedTabIndex >= 2;

		/// <summary>
		/// Flag that is true if the Usage Parameters tab is enabled/can be selected by the user
		/// </summary>
		public bool IsUsageParametersEnabled => IsChemicalInformationEnabled && IsChemicalInformationComplete && ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("CsbSimulation.IsCustom") && LastNavigatedTabIndex >= 3;

		/// <summary>
		/// Flag that is true if the Facility Information tab is enabled/can be selected by the user
		/// </summary>
		public bool IsFacilityInformationEnabled => IsUsageParametersEnabled && IsUsageParametersComplete && LastNavigatedTabIndex >= 4;

		/// <summary>
		/// Flag that is true if the Appliance Parameters tab is enabled/can be selected by the user
		/// </summary>
		public bool IsApplianceParametersEnabled => IsFacilityInformationEnabled && IsFacilityInformationComplete && LastNavigatedTabIndex >= 5;

		/// <summary>
		/// Flag that is true if the Activity Duration tab is enabled/can be selected by the user
		/// </summary>
		public bool IsActivityPatternsEnabled => IsApplianceParametersEnabled && IsApplianceParametersComplete && LastNavigatedTabIndex >= 6;

		/// <summary>
		/// Flag for reset button functionality that is true for tabs that reset rather than clear
		/// </summary>
		public bool DoesCurrentTabResetButtonResetAll => !DoesCurrentTabResetButtonClearAll;

		/// <summary>
		/// Flag for reset button functionality that is true for tabs that clear ALL and not just a single-tab clear
		/// </summary>
		public bool DoesCurrentTabResetButtonClearAll => CurrentTabViewModel?.DoesResetButtonClearAll ?? false;

		/// <summary>
		/// Flag for enabling reset button
		/// </summary>
		public bool IsResetButtonEnabled => CurrentTabViewModel?.IsResetButtonEnabled ?? false;

		/// <summary>
		/// Flag for whether back button should be visible, based on selected tab and if Simulation Type is enabled
		/// </summary>
		public bool IsBackButtonVisible => IsSimulationTypeSelected || IsChemicalInformationSelected || IsUsageParametersSelected || IsFacilityInformationSelected || IsApplianceParametersSelected || IsActivityPatternsSelected;

		/// <summary>
		/// Back button width depends on whether it should be visible, since when not visible it's still in control but its width is set to 0
		/// </summary>
		public double BackButtonWidth => IsBackButtonVisible ? 100 : 0;

		/// <summary>
		/// Back button margin width depends on whether it should be visible, since when not visible it's still in control but its width is set to 0 and this prevents some spacing issues
		/// </summary>
		public double BackButtonMarginWidth => IsBackButtonVisible ? 10 : 0;

		/// <summary>
		/// Flag for whether next button should be visible, based on selected tab and if each tab is complete
		/// </summary>
		public bool IsNextButtonVisible => 
			(IsSiteInformationSelected && IsSiteInformationComplete) ||
			(IsSimulationTypeSelected && IsSimulationTypeComplete) ||
			(IsChemicalInformationSelected && IsChemicalInformationComplete && ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("CsbSimulation.IsCustom")) ||
			(IsUsageParametersSelected && IsUsageParametersComplete) ||
			(IsFacilityInformationSelected && IsFacilityInformationComplete) ||
			(IsApplianceParametersSelected && IsApplianceParametersComplete);

		/// <summary>
		/// Flag for Save button functionality that is true if enabled tabs do not have validation errors
		/// </summary>
		public bool IsSaveButtonEnabled => !(IsSiteInformationEnabled && SiteInformationTabViewModel.DoValidationErrorsExist()) &&
																			 !(IsSimulationTypeEnabled && SimulationTypeTabViewModel.DoValidationErrorsExist()) &&
																			 !(IsChemicalInformationEnabled && ChemicalInformationTabViewModel.DoValidationErrorsExist()) &&
																			 !(IsUsageParametersEnabled && UsageParametersTabViewModel.DoValidationErrorsExist()) &&
																			 !(IsFacilityInformationEnabled && FacilityInformationTabViewModel.DoValidationErrorsExist()) &&
																			 !(IsApplianceParametersEnabled && ApplianceParametersTabViewModel.DoValidationErrorsExist()) &&
																			 !(IsActivityPatternsEnabled && ActivityDurationsTabViewModel.DoValidationErrorsExist());

		/// <summary>
		/// Flag for run button functionality that is true if all required tabs are complete (the custom tabs are only required for a custom simulation)
		/// </summary>
		public bool IsRunButtonEnabled => IsSiteInformationEnabled && IsSiteInformationComplete &&
																			IsSimulationTypeEnabled && IsSimulationTypeComplete &&
																			IsChemicalInformationEnabled && IsChemicalInformationComplete &&
																			(!ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("CsbSimulation.IsCustom") ||
																				(ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("CsbSimulation.IsCustom") &&
																				IsUsageParametersEnabled && IsUsageParametersComplete && IsFacilityInformationComplete && IsApplianceParametersComplete && IsActivityPatternsComplete));

		/// <summary>
		/// Flag that returns true when the Site Information tab is complete
		/// </summary>
		public bool IsSiteInformationComplete => SiteInformationTabViewModel.IsTabComplete();

		/// <summary>
		/// Flag that returns true when the Simulation Type tab is complete
		/// </summary>
		public bool IsSimulationTypeComplete => SiteInformationTabViewModel.IsTabComplete() && SimulationTypeTabViewModel.IsTabComplete();

		/// <summary>
		/// Flag that returns true when the Chemical Information tab is complete
		/// </summary>
		public bool IsChemicalInformationComplete => SiteInformationTabViewModel.IsTabComplete() && SimulationTypeTabViewModel.IsTabComplete() && ChemicalInformationTabViewModel.IsTabComplete();

		/// <summary>
		/// Flag that returns true when the Usage Parameters tab is complete
		/// </summary>
		public bool IsUsageParametersComplete => SiteInformationTabViewModel.IsTabComplete() && SimulationTypeTabViewModel.IsTabComplete() && ChemicalInformationTabViewModel.IsTabComplete() && UsageParametersTabViewModel.IsTabComplete();

		/// <summary>
		/// Flag that returns true when the Facility Information tab is complete
		/// </summary>
		public bool IsFacilityInformationComplete => SiteInformationTabViewModel.IsTabComplete() && SimulationTypeTabViewModel.IsTabComplete() && ChemicalInformationTabViewModel.IsTabComplete() && UsageParametersTabViewModel.IsTabComplete() && FacilityInformationTabViewModel.IsTabComplete();

		/// <summary>
		/// Flag that returns true when the Appliance Parameters tab is complete
		/// </summary>
		public bool IsApplianceParametersComplete => SiteInformationTabViewModel.IsTabComplete() && SimulationTypeTabViewModel.IsTabComplete() && ChemicalInformationTabViewModel.IsTabComplete() && UsageParametersTabViewModel.IsTabComplete() && FacilityInformationTabViewModel.IsTabComplete() && ApplianceParametersTabViewModel.IsTabComplete();

		/// <summary>
		/// Flag that returns true when the Activity Patterns tab is complete
		/// </summary>
		public bool IsActivityPatternsComplete => SiteInformationTabViewModel.IsTabComplete() && SimulationTypeTabViewModel.IsTabComplete() && ChemicalInformationTabViewModel.IsTabComplete() && UsageParametersTabViewModel.IsTabComplete() && FacilityInformationTabViewModel.IsTabComplete() && ApplianceParametersTabViewModel.IsTabComplete() && ActivityDurationsTabViewModel.IsTabComplete();

		/// <summary>
		/// Flag for Site Information tab to determine if icon should display alert status
		/// </summary>
		public Resources.Extensions.TabItemExtensions.IconType SiteInformationIconType
		{
			get
			{
				// A disabled tab shows no icon even if it is filled in. An enabled tab shows
				// Complete when it and every earlier tab are complete, shows Alert only when it
				// has validation errors, and shows nothing while it is merely unfinished.
				if (!IsSiteInformationEnabled) return Resources.Extensions.TabItemExtensions.IconType.None;
				if (IsSiteInformationComplete) return Resources.Extensions.TabItemExtensions.IconType.Complete;
				return SiteInformationTabViewModel.DoValidationErrorsExist() ? Resources.Extensions.TabItemExtensions.IconType.Alert : Resources.Extensions.TabItemExtensions.IconType.None;
			}
		}

		/// <summary>
		/// Flag for Simulation Type tab to determine if icon should display alert status
		/// </summary>
		public Resources.Extensions.TabItemExtensions.IconType SimulationTypeIconType
		{
			get
			{
				// Same three-way rule as the Site Information icon, but IsSimulationTypeComplete
				// also requires Site Information to be complete, so an unfinished first tab keeps
				// this icon from showing Complete.
				if (!IsSimulationTypeEnabled) return Resources.Extensions.TabItemExtensions.IconType.None;
				if (IsSimulationTypeComplete) return Resources.Extensions.TabItemExtensions.IconType.Complete;
				return SimulationTypeTabViewModel.DoValidationErrorsExist() ? Resources.Extensions.TabItemExtensions.IconType.Alert : Resources.Extensions.TabItemExtensions.IconType.None;
			}
		}

		/// <summary>
		/// Flag for Chemical Information tab to determine if icon should display alert status
		/// </summary>
		public Resources.Extensions.TabItemExtensions.IconType ChemicalInformationIconType
		{
			get
			{
				// Enabled only when LastNavigatedTabIndex has reached 2 and both earlier tabs are
				// complete; otherwise the icon stays None whatever is entered here.
				if (!IsChemicalInformationEnabled) return Resources.Extensions.TabItemExtensions.IconType.None;
				if (IsChemicalInformationComplete) return Resources.Extensions.TabItemExtensions.IconType.Complete;
				return ChemicalInformationTabViewModel.DoValidationErrorsExist() ? Resources.Extensions.TabItemExtensions.IconType.Alert : Resources.Extensions.TabItemExtensions.IconType.None;
			}
		}

		/// <summary>
		/// Flag for Usage Parameters tab to determine if icon should display alert status
		/// </summary>
		public Resources.Extensions.TabItemExtensions.IconType UsageParametersIconType
		{
			get
			{
				// This tab is never enabled unless CsbSimulation.IsCustom is true, so for a
				// default simulation this icon and the three after it always stay None.
				if (!IsUsageParametersEnabled) return Resources.Extensions.TabItemExtensions.IconType.None;
				if (IsUsageParametersComplete) return Resources.Extensions.TabItemExtensions.IconType.Complete;
				return UsageParametersTabViewModel.DoValidationErrorsExist() ? Resources.Extensions.TabItemExtensions.IconType.Alert : Resources.Extensions.TabItemExtensions.IconType.None;
			}
		}

		/// <summary>
		/// Flag for Facility Information tab to determine if icon should display alert status
		/// </summary>
		public Resources.Extensions.TabItemExtensions.IconType FacilityInformationIconType
		{
			get
			{
				// Completeness here covers tabs 0 to 4, so an error introduced on an earlier tab
				// turns this icon from Complete back to None or Alert.
				if (!IsFacilityInformationEnabled) return Resources.Extensions.TabItemExtensions.IconType.None;
				if (IsFacilityInformationComplete) return Resources.Extensions.TabItemExtensions.IconType.Complete;
				return FacilityInformationTabViewModel.DoValidationErrorsExist() ? Resources.Extensions.TabItemExtensions.IconType.Alert : Resources.Extensions.TabItemExtensions.IconType.None;
			}
		}

		/// <summary>
		/// Flag for Appliance Parameters tab to determine if icon should display alert status
		/// </summary>
		public Resources.Extensions.TabItemExtensions.IconType ApplianceParametersIconType
		{
			get
			{
				if (!IsApplianceParametersEnabled) return Resources.Extensions.TabItemExtensions.IconType.None;
				if (IsApplianceParametersComplete) return Resources.Extensions.TabItemExtensions.IconType.Complete;
				return ApplianceParametersTabViewModel.DoValidationErrorsExist() ? Resources.Extensions.TabItemExtensions.IconType.Alert : Resources.Extensions.TabItemExtensions.IconType.None;
			}
		}

		/// <summary>
		/// Flag for Activity Patterns tab to determine if icon should display alert status
		/// </summary>
		public Resources.Extensions.TabItemExtensions.IconType ActivityPatternsIconType
		{
			get
			{
				// Last link in the chain: it needs LastNavigatedTabIndex of at least 6 and every
				// earlier tab complete before anything other than None appears.
				if (!IsActivityPatternsEnabled) return Resources.Extensions.TabItemExtensions.IconType.None;
				if (IsActivityPatternsComplete) return Resources.Extensions.TabItemExtensions.IconType.Complete;
				return ActivityDurationsTabViewModel.DoValidationErrorsExist() ? Resources.Extensions.TabItemExtensions.IconType.Alert : Resources.Extensions.TabItemExtensions.IconType.None;
			}
		}

		/// <summary>
		/// Binding that contains the tab control index (enum) that sets which tab/TabViewModel is visible
		/// </summary>
		public int SelectedTabIndex
		{
			get => _selectedTabIndex;
			// Setting the same index again skips the flush and the notifications but still runs
			// the LastNavigatedTabIndex check at the end.
			set
			{
				//Only need to do this if the tab isn't being refreshed
				if (value != _selectedTabIndex)
				{
					//Save any database-related edits to the database, since temporary storage is being closed out
					ServiceManager.Instance.SharedCustomSettingsService.FlushSettingsToDatabase();

					//Update indexes & notify
					_selectedTabIndex = value;
					// The settings were flushed before the index changed. Only the reset-mode
					// flags are raised directly here; the other derived flags are raised when
					// UpdateBindingProperties calls UpdateCommonBindingProperties.
					NotifyPropertyChanged(nameof(SelectedTabIndex));
					NotifyPropertyChanged(nameof(DoesCurrentTabResetButtonResetAll));
					NotifyPropertyChanged(nameof(DoesCurrentTabResetButtonClearAll));

					//Update bindings as necessary
					UpdateBindingProperties(TabViewModels[_selectedTabIndex], [nameof(SelectedTabIndex)]);
				}

				//Check and update LastNavigatedTabIndex -> Because we don't want to allow someone to go to tab2 and update the fields on tab2 only and move on if they've backtracked from tab3, for example - because tab3 has changed their selection on tab2
				if (SelectedTabIndex >= LastNavigatedTabIndex)
				{
					// The index only moves forward. Going back from tab 3 to tab 1 leaves it at 3,
					// so tabs 2 and 3 stay enabled as long as their completeness chain still
					// holds.
					LastNavigatedTabIndex = SelectedTabIndex;
				}
			}
		}

		/// <summary>
		/// Dynamic text for Run button
		/// </summary>
		public string RunButtonText => ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("CsbSimulation.IsCustom") ? "Run Custom Scenario" : "Run Default Scenario";

		/// <summary>
		/// Flag be used in ActivityPatterns xaml that is bound to be equivalent public setter for SelectedTabIndex == 0 
		/// </summary>
		public bool IsSiteInformationSelected => _selectedTabIndex == 0;

		/// <summary>
		/// Flag be used in ActivityPatterns xaml that is bound to be equivalent public setter for SelectedTabIndex == 1 
		/// </summary>
		public bool IsSimulationTypeSelected => _selectedTabIndex == 1;

		/// <summary>
		/// Flag be used in ActivityPatterns xaml that is bound to be equivalent public setter for SelectedTabIndex == 2 
		/// </summary>
		public bool IsChemicalInformationSelected => _selectedTabIndex == 2;

		/// <summary>
		/// Flag be used in ActivityPatterns xaml that is bound to be equivalent public setter for SelectedTabIndex == 3 
		/// </summary>
		public bool IsUsageParametersSelected => _selectedTabIndex == 3;

		/// <summary>
		/// Flag be used in ActivityPatterns xaml that is bound to be equivalent public setter for SelectedTabIndex == 4 
		/// </summary>
		public bool IsFacilityInformationSelected => _selectedTabIndex == 4;

		/// <summary>
		/// Flag be used in ActivityPatterns xaml that is bound to be equivalent public setter for SelectedTabIndex == 5 
		/// </summary>
		public bool IsApplianceParametersSelected => _selectedTabIndex == 5;

		/// <summary>
		/// Flag be used in ActivityPatterns xaml that is bound to be equivalent public setter for SelectedTabIndex == 6 
		/// </summary>
		public bool IsActivityPatternsSelected => _selectedTabIndex == 6;
		#endregion

		#region Private Members
		/// <summary>
		/// Helper method used to update some common binding properties that are pretty much never changed after they're set during initialization
		/// </summary>
		public void UpdateCommonBindingProperties()
		{
			// Enabled flags form a chain. Each tab needs the previous tab enabled, the previous
			// tab's cumulative completeness, and LastNavigatedTabIndex of at least its own index;
			// Usage Parameters also needs CsbSimulation.IsCustom. Example: with Site Information
			// complete and LastNavigatedTabIndex 1, only tabs 0 and 1 are enabled.
			NotifyPropertyChanged(nameof(IsSiteInformationEnabled));
			NotifyPropertyChanged(nameof(IsSimulationTypeEnabled));
			NotifyPropertyChanged(nameof(IsChemicalInformationEnabled));
			NotifyPropertyChanged(nameof(IsUsageParametersEnabled));
			NotifyPropertyChanged(nameof(IsFacilityInformationEnabled));
			NotifyPropertyChanged(nameof(IsApplianceParametersEnabled));
			NotifyPropertyChanged(nameof(IsActivityPatternsEnabled));
			// Completeness flags are cumulative. Each ANDs IsTabComplete of its own tab with that
			// of every earlier tab, so clearing a required field on Site Information makes every
			// later flag false at once.
			NotifyPropertyChanged(nameof(IsSiteInformationComplete));
			NotifyPropertyChanged(nameof(IsSimulationTypeComplete));
			NotifyPropertyChanged(nameof(IsChemicalInformationComplete));
			NotifyPropertyChanged(nameof(IsUsageParametersComplete));
			NotifyPropertyChanged(nameof(IsFacilityInformationComplete));
			NotifyPropertyChanged(nameof(IsApplianceParametersComplete));
			NotifyPropertyChanged(nameof(IsActivityPatternsComplete));
			NotifyPropertyChanged(nameof(SelectedTabIndex));
			// The Run button text follows CsbSimulation.IsCustom, which is not stored in this
			// class, so it is refreshed on every common update rather than when the setting
			// changes.
			NotifyPropertyChanged(nameof(RunButtonText));
			// The selected flags read the backing field directly, so they always agree with
			// SelectedTabIndex without any other bookkeeping.
			NotifyPropertyChanged(nameof(IsSiteInformationSelected));
			NotifyPropertyChanged(nameof(IsSimulationTypeSelected));
			NotifyPropertyChanged(nameof(IsChemicalInformationSelected));
			NotifyPropertyChanged(nameof(IsUsageParametersSelected));
			NotifyPropertyChanged(nameof(IsFacilityInformationSelected));
			NotifyPropertyChanged(nameof(IsApplianceParametersSelected));
			NotifyPropertyChanged(nameof(IsActivityPatternsSelected));
			// Icon types depend on both the enabled and complete chains, so they are raised after
			// those flags on every update.
			NotifyPropertyChanged(nameof(SiteInformationIconType));
			NotifyPropertyChanged(nameof(SimulationTypeIconType));
			NotifyPropertyChanged(nameof(ChemicalInformationIconType));
			NotifyPropertyChanged(nameof(UsageParametersIconType));
			NotifyPropertyChanged(nameof(FacilityInformationIconType));
			NotifyPropertyChanged(nameof(ApplianceParametersIconType));
			NotifyPropertyChanged(nameof(ActivityPatternsIconType));
			NotifyPropertyChanged("IsSaveAvailable");
			NotifyPropertyChanged(nameof(DoesCurrentTabResetButtonResetAll));
			NotifyPropertyChanged(nameof(DoesCurrentTabResetButtonClearAll));
			// IsResetButtonEnabled and the two reset-mode flags are read from CurrentTabViewModel,
			// so their values change whenever the selected tab changes.
			NotifyPropertyChanged(nameof(IsResetButtonEnabled));
			NotifyPropertyChanged(nameof(IsBackButtonVisible));
			// The hidden back button stays in the layout with width 0 and margin 0. Both values
			// change together with IsBackButtonVisible, which is false only on tab 0 or when no
			// tab is selected.
			NotifyPropertyChanged(nameof(BackButtonWidth));
			NotifyPropertyChanged(nameof(BackButtonMarginWidth));
			// Next is hidden on the last tab, on any tab not yet complete, and on Chemical
			// Information for a default simulation, where Run is the only way forward. NextCommand
			// has no bounds check of its own, so hiding the button on tab 6 is what keeps the
			// index within 0 to 6.
			NotifyPropertyChanged(nameof(IsNextButtonVisible));
			// Save checks validation errors only on enabled tabs, so errors left on a tab the user
			// cannot reach do not block saving.
			NotifyPropertyChanged(nameof(IsSaveButtonEnabled));
			// For a default simulation, Run needs only the first three tabs enabled and complete.
			// For a custom one, it also needs Usage Parameters enabled and tabs 3 to 6 complete;
			// Activity Durations is checked for completeness but not for being enabled.
			NotifyPropertyChanged(nameof(IsRunButtonEnabled));
		}

		/// <summary>
		/// Helper method used to update the bindings that could potentially change on every tab any time any tab is updated
		/// </summary>
		/// <param name="ignoreTabViewModel">View model to exclude (usually the tab that will update other tabs) so it has more control over what properties to update</param>
		/// <param name="propertyNames">Array of property names to update (this makes this method more versatile)</param>
		public void UpdateBindingProperties(TabViewModelBase ignoreTabViewModel, string[] propertyNames)
		{
			//Loop through tab viewmodels and update their bindings
			if (TabViewModels is not null)
			{
				// Tabs are matched by type name, not by reference, so every tab of the same type
				// as ignoreTabViewModel is skipped. ignoreTabViewModel must not be null, because
				// GetType is called on it for each tab.
				foreach (TabViewModelBase tabViewModel in TabViewModels)
				{
					if (ignoreTabViewModel.GetType().Name != tabViewModel.GetType().Name)
					{
						//Call their UI binding properties in case one of them isn't receiving this call
						tabViewModel.NotifyPropertiesChanged(propertyNames);

						//Call the UpdateBindingProperty on each tab with each property changed
						foreach (string propertyName in propertyNames)
						{
							// Each name is raised as a plain property-changed notification and is
							// also passed to ChangeProperty, which gives every other tab its own
							// hook for the change besides the notification.
							tabViewModel.ChangeProperty(propertyName);
						}
					}
				}
			}

			//Update common bindings as needed
			UpdateCommonBindingProperties();
		}
		#endregion

		#region Commands
		/// <summary>
		/// Occurs before transitioning back to HomeViewModel
		/// </summary>
		public ICommand HomeCommand =>
				_homeCommand ??= new Resources.Helpers.RelayCommand(_ => {
					// Only a confirmed answer, where the callback's cancel argument is false,
					// leaves the screen; choosing to stay changes nothing.
					_mainWindowViewModel.ModalDialogManager.CreateYesNoModalDialog("Confirm Return to Home Screen", $"Any unsaved changes will be lost.{NewLine}{NewLine}Are you sure you want to go back to the Home screen?", cancel =>
					{
						// Databases are closed and temporary files deleted before the Home view is
						// created and shown.
						if (!cancel)
						{
							//Delete any database-related files (databases closed, etc.)
							Helpers.FileActions.CloseDatabasesAndDeleteTemporaryFiles();

							//Go back to HomeView
							_mainWindowViewModel.GoToScreen(new Views.Home(new(_mainWindowViewModel)));
						}
					}, "Yes, Go to Home", "No, Stay Here").Show();
				});
		/// <summary>
		/// Occurs on Help button for every tab
		/// </summary>
		public ICommand HelpCommand =>
				_helpCommand ??= new Resources.Helpers.RelayCommand(_ => {
					// Both strings start empty, so an index outside 0 to 6, such as -1 when no tab
					// is selected, still opens a dialog, titled " Help" with no message.
					string helpTitle = string.Empty, helpMessage = string.Empty;
					// The cases follow the tab order set in the constructor, so a reordered tab
					// needs its help text moved as well.
					switch (SelectedTabIndex)
					{
						case 0:
							helpTitle = "Site Information";
							helpMessage = "Input a site name for the site under evaluation. All other fields are optional. See the SHOWER Model User's Guide for more details.";
							break;
						case 1:
							helpTitle = "Simulation Type";
							helpMessage = "Choose a building type, a facility type, and a scenario type, and enter the number of persons using the facility within a typical day. See NORLABEX's Guidance for Evaluating Inhalation and Dermal Exposure Using the SHOWER Model and the SHOWER Model User's Guide for more details.";
							break;
						case 2:
							helpTitle = "Chemical Information";
							helpMessage = "Enter a chemical name and concentration in water. Changing the report units, the concentration in air, or the concentration in the main building is optional. See the SHOWER Model User's Guide for more details.";
							break;
						case 3:
							helpTitle = "Usage Parameters";
							helpMessage = "The default settings on this screen are linked to the building type selected on the Simulation Type screen. Changing the default settings or adding custom exposure groups is optional. See the SHOWER Model User's Guide for more details.";
							break;
						case 4:
							helpTitle = "Facility Information";
							helpMessage = "The default settings on this screen are either standard values or are based on the number of persons using the facility. You have the option of using these default settings or changing the defaults for the parameters listed on this screen. See the SHOWER Model User's Guide for more details.";
							break;
						case 5:
							helpTitle = "Appliance Parameters";
							helpMessage = "The default settings on this screen are either standard values or are based on the number of persons using the facility. You have the option of using these default settings or changing the defaults for the parameters listed on this screen. See the SHOWER Model User's Guide for more details.";
							break;
						case 6:
							helpTitle = "Activity Durations";
							helpMessage = "The default settings on this screen are standard values. You have the option of using these default settings or changing the defaults for the parameters listed on this screen. See the SHOWER Model User's Guide for more details.";
							break;
						default:
							break;
					}
					// The title always ends in " Help", and the dialog has only an OK button, so
					// it changes no state.
					_mainWindowViewModel.ModalDialogManager.CreateOkModalDialog($"{helpTitle} Help", helpMessage).Show();
				});
		/// <summary>
		/// Passes the current Notes setting into a dialog view model and writes the edited text
		/// back only when the dialog is confirmed. Closing with cancel leaves the setting
		/// unchanged.
		/// </summary>
		public ICommand NotesCommand =>
				_notesCommand ??= new Resources.Helpers.RelayCommand(_ => {
					//Create an instance of the notes dialog view model
					NotesDialogViewModel NotesDialogViewModel = new("Notes", ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<string>("Notes"));

					//Create modal dialog with the notes dialog view
					var dialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new Views.Dialogs.NotesDialog(NotesDialogViewModel), cancel =>
					{
						//Update parameter input notes
						if (!cancel)
						{
							// The callback runs after the dialog closes, so it reads the final
							// text from NotesDialogViewModel rather than the value passed in when
							// the dialog opened.
							ServiceManager.Instance.SharedCustomSettingsService.SetCustomSetting("Notes", NotesDialogViewModel.Notes);
						}
					});

					//Set modal dialog
					NotesDialogViewModel.ModalDialog = dialog;

					//Show dialog
					dialog.Show();
				});
		/// <summary>
		/// Occurs on Reset button to reset fields on current tab to default values -- setup to display a modal dialog for confirmation
		/// </summary>
		public ICommand ResetCommand =>
				_resetCommand ??= new Resources.Helpers.RelayCommand(_ => {
					//Check if tab has been initialized (for some reason this command is run on tab selected before Initialization)
					if (SelectedTabIndex >= 0)
					{
						// An extra line is added to the message only on the Chemical Information
						// tab, warning that chemical customizations are removed as well.
						string moreInformation = null;
						if (IsChemicalInformationSelected) //Special case when resetting/clearing chemical information
						{
							moreInformation = $"All chemical customizations will also be removed.";
						}

						// The title, message and both button captions all switch on
						// DoesCurrentTabResetButtonClearAll, which comes from the tab view model,
						// so each tab decides whether its button clears or resets. The extra line
						// is appended after two line breaks only when it is not empty.
						_mainWindowViewModel.ModalDialogManager.CreateYesNoModalDialog(DoesCurrentTabResetButtonClearAll ? "Clear All" : "Reset to Default Values", $"{(DoesCurrentTabResetButtonClearAll ? "Are you sure you want to clear all fields on this screen?" : "Are you sure you want to reset all fields on this screen to their default parameter values?")}{(string.IsNullOrEmpty(moreInformation) ? null : $"{NewLine}{NewLine}{moreInformation}")}", cancel =>
						{
							//Reset tab if confirmed
							if (!cancel)
							{
								// CurrentTabViewModel is read again inside the callback, which
								// runs after the dialog closes; the guard above ensured an index
								// of 0 or more when the dialog opened.
								CurrentTabViewModel.ResetTab();
								// A reset can change whether anything is left to reset, so the
								// button's enabled state is refreshed right after it.
								NotifyPropertyChanged(nameof(IsResetButtonEnabled));
							}
						}, DoesCurrentTabResetButtonClearAll ? "Yes, Clear All" : "Yes, Reset", DoesCurrentTabResetButtonClearAll ? "Do Not Clear All" : "Do Not Reset").Show();
					}
				});
		/// <summary>
		/// Occurs when the user presses the next button
		/// </summary>
		public ICommand NextCommand =>
				_nextCommand ??= new Resources.Helpers.RelayCommand(_ => {
					// Goes through the SelectedTabIndex setter, so moving forward flushes
					// settings, raises the bindings and may raise LastNavigatedTabIndex.
					SelectedTabIndex++;
				});
		/// <summary>
		/// Occurs when the and presses the back button
		/// </summary>
		public ICommand BackCommand =>
				_backCommand ??= new Resources.Helpers.RelayCommand(_ => {
					// Back also uses the setter. Because LastNavigatedTabIndex never decreases,
					// tabs already reached stay reachable as long as their completeness chain
					// holds.
					SelectedTabIndex--;
				});
		/// <summary>
		/// Occurs when the user presses the save button
		/// </summary>
		public ICommand SaveCommand =>
				_saveCommand ??= new Resources.Helpers.RelayCommand(_ => {
					//Save database
					if (Helpers.FileActions.SaveDatabase(true))
					{
						// SaveDatabase returns true on success; only then is the window title set
						// back to GlobalSettings.ApplicationTitle.
						_mainWindowViewModel.ApplicationTitle = GlobalSettings.ApplicationTitle;
					}
				});
		/// <summary>
		/// Occurs when the user presses the run button
		/// </summary>
		public ICommand RunCommand =>
			_runCommand ??= new Resources.Helpers.RelayCommand(
					async _ => {
						//Setup cancellation token
						var cancellationTokenSource = new CancellationTokenSource();
						// One token is shared by every background stage below and by the cancel
						// callback. Pressing cancel stops the stage that is running and makes
						// every later stage skip its work.
						var cancellationToken = cancellationTokenSource.Token;

						//Hold reference to report builder - this will be done kind of inside out on the task in case a cancel occurs so there's a chance to clean up
						Helpers.Report.ReportBuilder reportBuilder = null;

                        //Create progress modal dialog
                        var progressDialog = _mainWindowViewModel.ModalDialogManager.CreateProgressModalDialog("Running Scenarios...", cancel =>
						{
							// reportBuilder is a captured variable, so a builder created later in
							// this handler is still the one cleaned up here. Before it is created,
							// it is null and nothing is cleaned.
							if (cancel)
							{
								//Cancel background workers
								cancellationTokenSource.Cancel();

								//Clean up report builder if it's been instantiated prior to the cancel
								reportBuilder?.CleanUp();
							}
						});

						//Show progress dialog
						progressDialog.Show(true);

						//Save database CustomSettingsService entries just in case to ensure any settings don't get lost -> This is done for refresh button when changing scenario type
						ServiceManager.Instance.SharedCustomSettingsService.FlushSettingsToDatabase();

						//Create list to hold all tasks
						List<Task> tasks = [];

						//Occurs IF A DEFAULT SCENARIO SIMULATION
						if (!ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("CsbSimulation.IsCustom"))
						{
							//Clean out default settings
							GlobalSettings.CleanSettings(true, false, false, x => ((Helpers.Report.ReportDataBase)x).CleanUpBeforeDisposal());
							// Default run: old default reports are cleaned out and replaced with
							// an empty array before the new one is built, so a cancel before the
							// task runs leaves no stale default report.
							GlobalSettings.DefaultReports = new object[0];

							//Run OutputData calculations for each report in its own thread
							tasks.Clear();
							// A single background task builds one CsbReportData of type Default.
							// The array is replaced only after Initialize returns.
							tasks.Add(Task.Factory.StartNew(index =>
							{
								if (!cancellationToken.IsCancellationRequested)
								{
									GlobalSettings.DefaultReports = new object[] { new Helpers.Report.CsbReportData
									{
										// Initialize reports progress as a fraction from 0 to 1,
										// and UIAction carries each value to the progress dialog's
										// content on the UI thread.
										ReportType = ReportType.Default
									}.Initialize((percentComplete) =>
									{
										//Update percent complete on progress dialog since this is a Progress<double> of values between 0 and 1
										_mainWindowViewModel.UIAction(() => ((ModalDialog.Dialogs.Progress)progressDialog.Content).SetPercentComplete(percentComplete));
									}) };
								}
							}, 0));
							// The wait runs inside Task.Run so the UI thread stays free. When the
							// token is cancelled, WaitAll throws OperationCanceledException, which
							// is caught inside; the outer catch covers Task.Run being cancelled
							// before it starts.
							try
							{
								await Task.Run(() =>
								{
									try
									{
										Task.WaitAll([.. tasks], cancellationToken);
									}
									catch (OperationCanceledException)
									{
										//We're good - this just means they pressed cancel
									}
								}, cancellationToken);
							}
							catch (OperationCanceledException)
							{
								//We're good - this just means they pressed cancel
							}

							//Clean out user settings (this is so they don't persist after running the default scenario)
							GlobalSettings.CleanSettings(false, true, false, x => ((Helpers.Report.ReportDataBase)x).CleanUpBeforeDisposal());
							// Both branches leave their result in CurrentReports, so the error
							// check and image stages below read from one place. After this line,
							// CurrentReports and DefaultReports refer to the same array.
							GlobalSettings.CurrentReports = GlobalSettings.DefaultReports;
						}
						//Occurs IF A CUSTOM USER-BASED SIMULATION
						else
						{
							//Clean out current settings - since tooltips and other bindings may be persisting the wrong values backwards into the CustomSettingsService keys and saving with the wrong units (match of ppb with microgramspercubicmeter)
							GlobalSettings.CleanSettings(false, true, false, x => ((Helpers.Report.ReportDataBase)x).CleanUpBeforeDisposal());
							// Custom run: the settings cleanup runs first, then CurrentReports is
							// emptied, so a cancelled run cannot leave an earlier result in place.
							GlobalSettings.CurrentReports = new object[0];

							//Run OutputData calculations for each report in its own thread
							tasks.Clear();
							// Same pattern as the default branch, but the report uses
							// ReportType.Report and the result goes straight into CurrentReports.
							tasks.Add(Task.Factory.StartNew(() =>
							{
								if (!cancellationToken.IsCancellationRequested)
								{
									GlobalSettings.CurrentReports = new object[] { new Helpers.Report.CsbReportData
									{
										ReportType = ReportType.Report
									}.Initialize((percentComplete) =>
									{
										//Update percent complete on progress dialog since this is a Progress<double> of values between 0 and 1
										_mainWindowViewModel.UIAction(() => ((ModalDialog.Dialogs.Progress)progressDialog.Content).SetPercentComplete(percentComplete));
									}) };
								}
							}));
							try
							{
								await Task.Run(() =>
								{
									try
									{
										Task.WaitAll([.. tasks], cancellationToken);
									}
									catch (OperationCanceledException)
									{
										//We're good - this just means they pressed cancel
									}
								}, cancellationToken);
							}
							catch (OperationCanceledException)
							{
								//We're good - this just means they pressed cancel
							}
						}
						//Problem running report calculations so bailing out
						if (!cancellationToken.IsCancellationRequested)
						{
							// Skipped after a cancel. The first report with HasException is taken,
							// and its exception message becomes the error shown to the user.
							Helpers.Report.CsbReportData reportWithException = (Helpers.Report.CsbReportData)((object[])GlobalSettings.CurrentReports).Where(x => ((Helpers.Report.CsbReportData)x).HasException).FirstOrDefault();
							if (reportWithException?.exception is not null)
							{
								// The progress dialog is closed first, and the error dialog opens
								// on a continuation 100 ms later.
								progressDialog.Close(true, int.MinValue);
                                Task.Delay(100).ContinueWith(x =>
								{
									_mainWindowViewModel.ModalDialogManager.CreateOkModalDialog("Error Running Report Calculations", reportWithException.exception.Message).Show();
								});
								// Returning here skips image drawing, report building and
								// navigation, and the final progress-dialog close at the end is
								// not reached.
								return;
							}
						}

						//Setup image counter for progress percentage
						int numberOfImagesGenerated = 0;

						//Setup images to generate list
						List<Tuple<ReportImage, Helpers.Report.CsbReportData>> imagesToGenerate = [];

						//Create empty report data object - we'll assign actual report data if don't get cancelled
						Helpers.Report.CsbReportData reportData = new();

						//Create data structure to hold ReportImage catalog entries so all references are the same BUT assign keys to each so we can look up those specific keys
						ReportImage inhalationHistogram_PersonsWhoShower = default;
						ReportImage inhalationHistogram_PersonsWhoDontShower = default;
						ReportImage dermalHistogram_PersonsWhoShower = default;
						ReportImage dermalHistogram_PersonsWhoDontShower = default;
						// Keys are built only when not cancelled. Otherwise they keep their
						// default values and imagesToGenerate stays empty, so the image stage does
						// nothing.
						if (!cancellationToken.IsCancellationRequested)
						{
							//Get first report - we don't need the rest since they're just default setting passes
							reportData = (Helpers.Report.CsbReportData)((object[])GlobalSettings.CurrentReports)[0];

							//Setup units
							bool areUnitsMicrogramsPerCubicMeter = !reportData.CustomSettingsService.GetCustomSetting<bool>("Contaminant.AreUnitsPpb");
							Units units = areUnitsMicrogramsPerCubicMeter ? Units.MicrogramsPerCubicMeter : Units.Ppb;

							//Create Inhalation charts - persons who shower
							if (reportData.Parameters.CsbScenario.HasCommunalShower)
							{
								// Shower histograms are keyed only when the scenario has a
								// communal shower. Without one, the two shower keys stay default
								// and only the two non-shower images are considered.
								inhalationHistogram_PersonsWhoShower = new()
								{
									ScenarioId = reportData.Parameters.CsbScenario.ScenarioId,
									ImageNumber = 4
								};
								// The image is queued only if CurrentChartImages has no entry for
								// this key, so an image already stored under an equal key, with
								// the same ScenarioId and ImageNumber, is reused rather than drawn
								// again.
								if (!GlobalSettings.CurrentChartImages.ContainsKey(inhalationHistogram_PersonsWhoShower))
								{
									imagesToGenerate.Add(new(inhalationHistogram_PersonsWhoShower, reportData));
								}
							}

							//Create Inhalation charts - persons who don't shower
							inhalationHistogram_PersonsWhoDontShower = new()
							{
								ScenarioId = reportData.Parameters.CsbScenario.ScenarioId,
								ImageNumber = 8
							};
							// The non-shower inhalation image is always keyed, whatever the
							// facility type.
							if (!GlobalSettings.CurrentChartImages.ContainsKey(inhalationHistogram_PersonsWhoDontShower))
							{
								imagesToGenerate.Add(new(inhalationHistogram_PersonsWhoDontShower, reportData));
							}

							//Create Dermal charts - persons who shower
							if (reportData.Parameters.CsbScenario.HasCommunalShower)
							{
								dermalHistogram_PersonsWhoShower = new()
								{
									ScenarioId = reportData.Parameters.CsbScenario.ScenarioId,
									ImageNumber = 16
								};
								if (!GlobalSettings.CurrentChartImages.ContainsKey(dermalHistogram_PersonsWhoShower))
								{
									imagesToGenerate.Add(new(dermalHistogram_PersonsWhoShower, reportData));
								}
							}

							//Create Dermal charts - persons who don't shower
							dermalHistogram_PersonsWhoDontShower = new()
							{
								ScenarioId = reportData.Parameters.CsbScenario.ScenarioId,
								ImageNumber = 32
							};
							// The non-shower dermal image is likewise always keyed and queued
							// unless already stored.
							if (!GlobalSettings.CurrentChartImages.ContainsKey(dermalHistogram_PersonsWhoDontShower))
							{
								imagesToGenerate.Add(new(dermalHistogram_PersonsWhoDontShower, reportData));
							}
						}

						//Run images in parallel and add to a collection for the report generator
						tasks.Clear();
						// Each queued image gets its own task. The count is captured here for the
						// progress formula, which divides by it.
						int numberOfImagesToGenerate = imagesToGenerate.Count;
						if (numberOfImagesToGenerate > 0)
						{
							int imageIndex = 0;
							foreach (Tuple<ReportImage, Helpers.Report.CsbReportData> imageToGenerate in imagesToGenerate)
							{
								tasks.Add(Task.Factory.StartNew(index =>
								{
									// A task that starts after cancellation draws nothing and does
									// not advance the progress count.
									if (!cancellationToken.IsCancellationRequested)
									{
										ReportImage reportImageKey = imageToGenerate.Item1;
										Helpers.Report.CsbReportData report = imageToGenerate.Item2;
										// Units and routes are read from the report's own
										// settings, not from the shared service. Inhalation images
										// need the route "Inhalation" or "Inhalation and Dermal";
										// dermal images need "Dermal" or "Inhalation and Dermal".
										bool areUnitsMicrogramsPerCubicMeter = !report.CustomSettingsService.GetCustomSetting<bool>("Contaminant.AreUnitsPpb");
										bool isInhalationRoute = report.Parameters.ExposureRoutesAvailable == "Inhalation" || report.Parameters.ExposureRoutesAvailable == "Inhalation and Dermal";
										bool isDermalRoute = report.Parameters.ExposureRoutesAvailable == "Dermal" || report.Parameters.ExposureRoutesAvailable == "Inhalation and Dermal";
										// Each case stores its image under the outer key variable
										// for that number, which equals reportImageKey. An image
										// whose route is unavailable is skipped but still counted
										// toward progress.
										switch (reportImageKey.ImageNumber)
										{
											//Histogram image - inhalation exposure, persons who shower
											case 4:
												// The route check happens inside the task, so an
												// image queued for an unavailable route ends up with
												// no entry in CurrentChartImages.
												if (isInhalationRoute)
												{
													// Inhalation charts take their unit label from the
													// report's ppb setting and pass the Monte Carlo
													// series, its CTE and RME statistics and the
													// molecular weight. TryAdd keeps any image already
													// stored under the key.
													GlobalSettings.CurrentChartImages.TryAdd(inhalationHistogram_PersonsWhoShower, Helpers.Report.ReportBuilder.BuildCsbHistogramImage(
														Helpers.Report.ChartType.InhalationHistogram_PersonsWhoShower,
														areUnitsMicrogramsPerCubicMeter ? "µg/m³" : "ppb",
														report.Parameters.MonteCarloInhalationConcentrations["AverageDailyExposureConcentration_UGM3_PersonsWhoShower"],
														report.Parameters.SimulationResultStatistics["AverageDailyExposureConcentration_UGM3_PersonsWhoShower_CTE"],
														report.Parameters.SimulationResultStatistics["AverageDailyExposureConcentration_UGM3_PersonsWhoShower_RME"],
														report.Parameters.MolecularWeight));
												}
												break;

											//Histogram image - inhalation exposure, persons who don't shower
											case 8:
												if (isInhalationRoute)
												{
													GlobalSettings.CurrentChartImages.TryAdd(inhalationHistogram_PersonsWhoDontShower, Helpers.Report.ReportBuilder.BuildCsbHistogramImage(
														Helpers.Report.ChartType.InhalationHistogram_PersonsWhoDontShower,
														areUnitsMicrogramsPerCubicMeter ? "µg/m³" : "ppb",
														report.Parameters.MonteCarloInhalationConcentrations["AverageDailyExposureConcentration_UGM3_PersonsWhoDontShower"],
														report.Parameters.SimulationResultStatistics["AverageDailyExposureConcentration_UGM3_PersonsWhoDontShower_CTE"],
														report.Parameters.SimulationResultStatistics["AverageDailyExposureConcentration_UGM3_PersonsWhoDontShower_RME"],
														report.Parameters.MolecularWeight));
												}
												break;

											//Histogram image - dermal exposure, persons who shower
											case 16:
												if (isDermalRoute)
												{
													// Dermal charts always use the µg/kg/day label and
													// draw from the maximum-dose series rather than the
													// air concentrations.
													GlobalSettings.CurrentChartImages.TryAdd(dermalHistogram_PersonsWhoShower, Helpers.Report.ReportBuilder.BuildCsbHistogramImage(
														Helpers.Report.ChartType.DermalHistogram_PersonsWhoShower,
														"µg/kg/day",
														report.Parameters.MonteCarloDermalDoses["MaximumDose_PersonsWhoShower"],
														report.Parameters.SimulationResultStatistics["MaximumDose_PersonsWhoShower_CTE"],
														report.Parameters.SimulationResultStatistics["MaximumDose_PersonsWhoShower_RME"],
														report.Parameters.MolecularWeight));
												}
												break;

											//Histogram image - dermal exposure, persons who don't shower
											case 32:
												if (isDermalRoute)
												{
													GlobalSettings.CurrentChartImages.TryAdd(dermalHistogram_PersonsWhoDontShower, Helpers.Report.ReportBuilder.BuildCsbHistogramImage(
														Helpers.Report.ChartType.DermalHistogram_PersonsWhoDontShower,
														"µg/kg/day",
														report.Parameters.MonteCarloDermalDoses["MaximumDose_PersonsWhoDontShower"],
														report.Parameters.SimulationResultStatistics["MaximumDose_PersonsWhoDontShower_CTE"],
														report.Parameters.SimulationResultStatistics["MaximumDose_PersonsWhoDontShower_RME"],
														report.Parameters.MolecularWeight));
												}
												break;
										}

										// Interlocked keeps the shared count exact when several
										// image tasks finish at the same time.
										Interlocked.Increment(ref numberOfImagesGenerated);
										// Image drawing fills the first 70% of the progress bar.
										// With 4 images, the third to finish gives 3 / 4 × 0.7 =
										// 0.525; Math.Min caps the value at 0.7.
										_mainWindowViewModel.UIAction(() => ((ModalDialog.Dialogs.Progress)progressDialog.Content).SetPercentComplete(Math.Min((double)numberOfImagesGenerated / numberOfImagesToGenerate * 0.7, 0.7)));
									}
								}, imageIndex));
								imageIndex++;
							}
						}
						try
						{
							// Waits for all image tasks with the same cancel handling as the
							// calculation stage. With no images, the task list is empty and the
							// wait returns at once.
							await Task.Run(() =>
							{
								try
								{
									Task.WaitAll([.. tasks], cancellationToken);
								}
								catch (OperationCanceledException)
								{
									//We're good - this just means they pressed cancel
								}
							}, cancellationToken);
						}
						catch (OperationCanceledException)
						{
							//We're good - this just means they pressed cancel
						}

						//Create report generator
						Helpers.Report.CsbReportGenerator reportGenerator = new();
						// reportGenerator starts as an empty instance and is filled in only when
						// not cancelled, so the generation stage below always has an object but
						// skips GenerateReport after a cancel.
						if (!cancellationToken.IsCancellationRequested)
						{
							//Get first report - we don't need the rest since they're just default setting passes
							reportData = (Helpers.Report.CsbReportData)((object[])GlobalSettings.CurrentReports)[0];

							//Create report builder to build report
							reportBuilder = new Helpers.Report.ReportBuilderXaml(percentComplete =>
							{
								//Update percent complete on progress dialog since this is a Progress<double> of values between 0 and 1
								_mainWindowViewModel.UIAction(() => ((ModalDialog.Dialogs.Progress)progressDialog.Content).SetPercentComplete(percentComplete * (numberOfImagesToGenerate > 0 ? 0.2 : 1) + (numberOfImagesToGenerate > 0 ? 0.8 : 0)));
							});
							// Builder progress is mapped onto the last 20% of the bar: with
							// images, 0.5 becomes 0.5 × 0.2 + 0.8 = 0.9; with no images, the
							// builder uses the whole bar and 0.5 stays 0.5. The image dictionaries
							// are copied, so entries added to the global collections later do not
							// appear in this generator. Units here come from the shared settings
							// service.
							reportGenerator = new()
							{
								IsPreview = false,
								Report = reportData,
								Builder = reportBuilder,
								Units = ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("Contaminant.AreUnitsPpb") ? Units.Ppb : Units.MicrogramsPerCubicMeter,
								ChartImages = GlobalSettings.CurrentChartImages.ToDictionary(x => x.Key, x => x.Value),
								FigureImages = GlobalSettings.CurrentFigureImages.ToDictionary(x => x.Key, x => x.Value)
							};
						}

						//Generate report
						try
						{
							// Report generation runs off the UI thread. The cancel check inside
							// Task.Run catches a cancel that arrives after the generator was set
							// up.
							await Task.Run(() =>
							{
								try
								{
									if (!cancellationToken.IsCancellationRequested)
									{
										// Called with null; the generator works from the Report,
										// Builder, Units and image dictionaries assigned above,
										// and its builder reports into the last part of the
										// progress bar.
										reportGenerator.GenerateReport(null);
									}
								}
								catch (OperationCanceledException)
								{
									//We're good - this just means they pressed cancel
								}
							}, cancellationToken);
						}
						catch (OperationCanceledException)
						{
							//We're good - this just means they pressed cancel
						}

						//If no cancel triggered, move on to Report screen
						if (!cancellationToken.IsCancellationRequested)
						{
							//Save last selected tab so they can return back to it when they press the back button from the Report screen
							GlobalSettings.LastTabIndex = SelectedTabIndex;

							//Go to Report screen with generated report
							_mainWindowViewModel.GoToScreen(new Views.Report(new(_mainWindowViewModel), reportGenerator));
						}

						//Close dialog after image has been drawn
						progressDialog.Close(false, int.MinValue);
					});
		#endregion
	}
}
