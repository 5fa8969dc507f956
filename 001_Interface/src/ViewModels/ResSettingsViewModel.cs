/*
 * Drives the residential settings screen, a seven-tab wizard that collects project inputs and then
 * runs the exposure report. The constructor builds the tab view models in a fixed order, and the
 * typed accessors reach each tab by its position, so that order must stay as it is. Tabs unlock
 * one after another. A tab unlocks only when all earlier tabs are complete and the user has
 * already reached it, which is tracked as a high-water mark in the shared custom settings. Each
 * tab gets UpdateBindingProperties as a callback, so an edit in one tab refreshes the other tabs
 * and this class's derived properties. The run command prepares report data in parallel, generates
 * any chart images not already cached, adds the figures, builds and writes the report under one
 * cancellable progress dialog, and then opens the report screen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Business.Services;
using Core;
using Interface.Helpers;
using Interface.Helpers.Report;
using Resources;
using Resources.Extensions;
using Resources.Helpers;
using Interface.Views;
using ModalDialog;
using ModalDialog.Dialogs;

namespace Interface.ViewModels
{
    /// <summary>
    /// This is the default view model for the residential settings view
    /// </summary>
    public class ResSettingsViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// The main window view model
        /// </summary>
        private readonly MainWindowViewModel _mainWindowViewModel;

        /// <summary>
        /// Index of the selected tab
        /// </summary>
        private int _selectedTabIndex;

        /// <summary>
        /// Handles the command that is activated when the home button is pressed
        /// </summary>
        private RelayCommand _homeCommand;

        /// <summary>
        /// Handles the command that is activated when the help button is pressed
        /// </summary>
        private RelayCommand _helpCommand;

        /// <summary>
        /// Handles the command that is activated when the notes button is pressed
        /// </summary>
        private RelayCommand _notesCommand;

        /// <summary>
        /// Handles the command that is activated when the reset button is pressed
        /// </summary>
        private RelayCommand _resetCommand;

        /// <summary>
        /// Handles the command that is activated when the next button is pressed
        /// </summary>
        private RelayCommand _nextCommand;

        /// <summary>
        /// Handles the command that is activated when the back button is pressed
        /// </summary>
        private RelayCommand _backCommand;

        /// <summary>
        /// Handles the command that is activated when the save button is pressed
        /// </summary>
        private RelayCommand _saveCommand;

        /// <summary>
        /// Handles the command that is activated when the run button is pressed
        /// </summary>
        private RelayCommand _runCommand;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mainWindowViewModel">The main window view model</param>
        public ResSettingsViewModel(MainWindowViewModel mainWindowViewModel)
        {
            // Store a reference to the main window view model
            _mainWindowViewModel = mainWindowViewModel;

            // Create the tab view models
            TabViewModels = new ObservableCollection<TabViewModelBase>
            {
                new SiteInformationTabViewModel(_mainWindowViewModel, UpdateBindingProperties, TabViewModelBase.Pathway.Residential),
                new ResSimulationTypeTabViewModel(_mainWindowViewModel, UpdateBindingProperties, TabViewModelBase.Pathway.Residential),
                new ChemicalInformationTabViewModel(_mainWindowViewModel, UpdateBindingProperties, TabViewModelBase.Pathway.Residential),
                new HouseholdScenariosTabViewModel(_mainWindowViewModel, UpdateBindingProperties, TabViewModelBase.Pathway.Residential),
                new HouseInformationTabViewModel(_mainWindowViewModel, UpdateBindingProperties, TabViewModelBase.Pathway.Residential),
                new ResApplianceParametersTabViewModel(_mainWindowViewModel, UpdateBindingProperties, TabViewModelBase.Pathway.Residential),
                new ActivityPatternsTabViewModel(_mainWindowViewModel, UpdateBindingProperties, TabViewModelBase.Pathway.Residential)
            };
        }

        #endregion

        #region Tab View Models

        /// <summary>
        /// Gets the tab view models
        /// </summary>
        public ObservableCollection<TabViewModelBase> TabViewModels { get; }

        /// <summary>
        /// Gets the current tab view model
        /// </summary>
        public TabViewModelBase CurrentTabViewModel => SelectedTabIndex >= 0 ? TabViewModels[SelectedTabIndex] : null;

        /// <summary>
        /// Gets the site information tab view model
        /// </summary>
        public SiteInformationTabViewModel SiteInformationTabViewModel => (SiteInformationTabViewModel) TabViewModels[0];

        /// <summary>
        /// Gets the simulation type tab view model
        /// </summary>
        public ResSimulationTypeTabViewModel SimulationTypeTabViewModel => (ResSimulationTypeTabViewModel) TabViewModels[1];

        /// <summary>
        /// Gets the chemical information tab view model
        /// </summary>
        public ChemicalInformationTabViewModel ChemicalInformationTabViewModel => (ChemicalInformationTabViewModel) TabViewModels[2];

        /// <summary>
        /// Gets the household scenarios tab view model
        /// </summary>
        public HouseholdScenariosTabViewModel HouseholdScenariosTabViewModel => (HouseholdScenariosTabViewModel) TabViewModels[3];

        /// <summary>
        /// Gets the house information tab view model
        /// </summary>
        public HouseInformationTabViewModel HouseInformationTabViewModel => (HouseInformationTabViewModel) TabViewModels[4];

        /// <summary>
        /// Gets the appliance parameters tab view model
        /// </summary>
        public ResApplianceParametersTabViewModel ApplianceParametersTabViewModel => (ResApplianceParametersTabViewModel) TabViewModels[5];

        /// <summary>
        /// Gets the activity patterns tab view model
        /// </summary>
        public ActivityPatternsTabViewModel ActivityPatternsTabViewModel => (ActivityPatternsTabViewModel) TabViewModels[6];

        /// <summary>
        /// Gets or sets the last navigated tab index
        /// </summary>
        public int LastNavigatedTabIndex
        {
            // The value is stored in the shared custom settings service rather than in a field, so
            // every read goes back to that service and the value lives with the rest of the
            // project settings instead of with this view model instance.
            get => ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<int>("LastNavigatedTabIndex");
            // Used as a high-water mark: the tab-enabled properties compare against it, so raising
            // it unlocks tabs and nothing in this class ever lowers it.
            set
            {
                // Writes and notifies only on a real change, so setting the current value again
                // causes no settings write and no burst of property notifications.
                if (LastNavigatedTabIndex != value)
                {
                    // The setting is written before the change is announced, so handlers that read
                    // LastNavigatedTabIndex again during the notification already see the new
                    // value.
                    ServiceManager.Instance.SharedCustomSettingsService.SetCustomSetting("LastNavigatedTabIndex", value);
                    // The property itself is announced first. The enabled flags and icons that
                    // depend on it are then refreshed by the common update.
                    NotifyPropertyChanged(nameof(LastNavigatedTabIndex));
                    // Required because the tab enabled states (and the icons, buttons and save
                    // state built on them) compare against this value. Without the call, reaching
                    // a new tab would not unlock it in the view until some other change triggered
                    // a refresh.
                    UpdateCommonBindingProperties();
                }
            }
        }

        #endregion

        #region Tab Visibility Properties

        /// <summary>
        /// Gets the boolean indicating whether the site information tab should be enabled
        /// </summary>
        public bool IsSiteInformationEnabled => true;

        /// <summary>
        /// Gets the boolean indicating whether the simulation type tab should be enabled
        /// </summary>
        public bool IsSimulationTypeEnabled => IsSiteInformationEnabled && IsSiteInformationComplete && LastNavigatedTabIndex >= 1;

        /// <summary>
        /// Gets the boolean indicating whether the chemical information tab should be enabled
        /// </summary>
        public bool IsChemicalInformationEnabled => IsSimulationTypeEnabled && IsSimulationTypeComplete && LastNavigatedTabIndex >= 2;

        /// <summary>
        /// Gets the boolean indicating whether the household scenarios tab should be enabled
        /// </summary>
        public bool IsHouseholdScenariosEnabled => IsChemicalInformationEnabled && IsChemicalInformationComplete && ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("ResSimulation.IsCustom") && LastNavigatedTabIndex >= 3;

        /// <summary>
        /// Gets the boolean indicating whether the house information tab is enabled
        /// </summary>
        public bool IsHouseInformationEnabled => IsHouseholdScenariosEnabled && IsHouseholdScenariosComplete && LastNavigatedTabIndex >= 4;

        /// <summary>
        /// Gets the boolean indicating whether the appliance parameters tab is enabled
        /// </summary>
        public bool IsApplianceParametersEnabled => IsHouseInformationEnabled && IsHouseInformationComplete && LastNavigatedTabIndex >= 5;

        /// <summary>
        /// Gets the boolean indicating whether the activity patterns tab is enabled
        /// </summary>
        public bool IsActivityPatternsEnabled => IsApplianceParametersEnabled && IsApplianceParametersComplete && LastNavigatedTabIndex >= 6;

        /// <summary>
        /// Gets whether the current tab view model reset button resets all
        /// </summary>
        public bool DoesCurrentTabResetButtonResetAll => !DoesCurrentTabResetButtonClearAll;

        /// <summary>
        /// Gets whether the current tab view model reset button clears all
        /// </summary>
        public bool DoesCurrentTabResetButtonClearAll => CurrentTabViewModel?.DoesResetButtonClearAll ?? false;

        /// <summary>
        /// Gets whether the current tab view model reset button is enabled
        /// </summary>
        public bool IsResetButtonEnabled => CurrentTabViewModel?.IsResetButtonEnabled ?? false;

        /// <summary>
        /// Gets the boolean indicating whether the back button should be visible
        /// </summary>
        public bool IsBackButtonVisible => IsSimulationTypeSelected || IsChemicalInformationSelected || IsHouseholdScenariosSelected || IsHouseInformationSelected || IsApplianceParametersSelected || IsActivityPatternsSelected;

        /// <summary>
        /// Gets the double indicating the width of the back button
        /// </summary>
        public double BackButtonWidth => IsBackButtonVisible ? 100 : 0;

        /// <summary>
        /// Gets the double indicating the width of the back button's margin
        /// </summary>
        public double BackButtonMarginWidth => IsBackButtonVisible ? 10 : 0;

        /// <summary>
        /// Gets the boolean indicating whether the next button should be visible
        /// </summary>
        public bool IsNextButtonVisible => (IsSiteInformationSelected && IsSiteInformationComplete) || (IsSimulationTypeSelected && IsSimulationTypeComplete) || (IsChemicalInformationSelected && IsChemicalInformationComplete && ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("ResSimulation.IsCustom")) || (IsHouseholdScenariosSelected && IsHouseholdScenariosComplete) || (IsHouseInformationSelected && IsHouseInformationComplete) || (IsApplianceParametersSelected && IsApplianceParametersComplete);

        /// <summary>
        /// Gets the boolean indicating whether the save button should be enabled
        /// </summary>
        public bool IsSaveButtonEnabled => !((IsSiteInformationEnabled && SiteInformationTabViewModel.DoValidationErrorsExist()) || (IsSimulationTypeEnabled && SimulationTypeTabViewModel.DoValidationErrorsExist()) || (IsChemicalInformationEnabled && ChemicalInformationTabViewModel.DoValidationErrorsExist()) || (IsHouseholdScenariosEnabled && HouseholdScenariosTabViewModel.DoValidationErrorsExist()) || (IsHouseInformationEnabled && HouseInformationTabViewModel.DoValidationErrorsExist()) || (IsApplianceParametersEnabled && ApplianceParametersTabViewModel.DoValidationErrorsExist()) || (IsActivityPatternsEnabled && ActivityPatternsTabViewModel.DoValidationErrorsExist()));

        /// <summary>
        /// Gets the boolean indicating whether the run button should be enabled
        /// </summary>
        public bool IsRunButtonEnabled => IsSiteInformationEnabled && IsSiteInformationComplete && IsSimulationTypeEnabled && IsSimulationTypeComplete && IsChemicalInformationEnabled && IsChemicalInformationComplete && (!ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("ResSimulation.IsCustom") || (ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("ResSimulation.IsCustom") && IsHouseholdScenariosEnabled && IsHouseholdScenariosComplete && IsHouseInformationComplete && IsApplianceParametersComplete && IsActivityPatternsComplete));

        /// <summary>
        /// Gets the boolean indicating whether the site information tab is complete
        /// </summary>
        public bool IsSiteInformationComplete => SiteInformationTabViewModel.IsTabComplete();

        /// <summary>
        /// Gets the boolean indicating whether the simulation type tab is complete
        /// </summary>
        public bool IsSimulationTypeComplete => SiteInformationTabViewModel.IsTabComplete() && SimulationTypeTabViewModel.IsTabComplete();

        /// <summary>
        /// Gets the boolean indicating whether the chemical information tab is complete
        /// </summary>
        public bool IsChemicalInformationComplete => SiteInformationTabViewModel.IsTabComplete() && SimulationTypeTabViewModel.IsTabComplete() && ChemicalInformationTabViewModel.IsTabComplete();

        /// <summary>
        /// Gets the boolean indicating whether the household scenarios tab is complete
        /// </summary>
        public bool IsHouseholdScenariosComplete => SiteInformationTabViewModel.IsTabComplete() && SimulationTypeTabViewModel.IsTabComplete() && ChemicalInformationTabViewModel.IsTabComplete() && HouseholdScenariosTabViewModel.IsTabComplete();

        /// <summary>
        /// Gets the boolean indicating whether the house information tab is complete
        /// </summary>
        public bool IsHouseInformationComplete => SiteInformationTabViewModel.IsTabComplete() && SimulationTypeTabViewModel.IsTabComplete() && ChemicalInformationTabViewModel.IsTabComplete() && HouseholdScenariosTabViewModel.IsTabComplete() && HouseInformationTabViewModel.IsTabComplete();

        /// <summary>
        /// Gets the boolean indicating whether the appliance parameters tab is complete
        /// </summary>
        public bool IsApplianceParametersComplete => SiteInformationTabViewModel.IsTabComplete() && SimulationTypeTabViewModel.IsTabComplete() && ChemicalInformationTabViewModel.IsTabComplete() && HouseholdScenariosTabViewModel.IsTabComplete() && HouseInformationTabViewModel.IsTabComplete() && ApplianceParametersTabViewModel.IsTabComplete();

        /// <summary>
        /// Gets the boolean indicating whether the activity patterns tab is complete
        /// </summary>
        public bool IsActivityPatternsComplete => SiteInformationTabViewModel.IsTabComplete() && SimulationTypeTabViewModel.IsTabComplete() && ChemicalInformationTabViewModel.IsTabComplete() && HouseholdScenariosTabViewModel.IsTabComplete() && HouseInformationTabViewModel.IsTabComplete() && ApplianceParametersTabViewModel.IsTabComplete()&& ActivityPatternsTabViewModel.IsTabComplete();

        /// <summary>
        /// Gets the appropriate icon type for the site information tab
        /// </summary>
        public TabItemExtensions.IconType SiteInformationIconType
        {
            // The same three-way choice is used for every tab icon. A disabled tab shows nothing.
            // A complete tab shows a checkmark. An incomplete tab shows an error icon only when it
            // reports validation errors, so an untouched but incomplete tab stays blank.
            get
            {
                // The site tab is always enabled, so for this icon the first check never returns
                // None.
                if (!IsSiteInformationEnabled) return TabItemExtensions.IconType.None;
                if (IsSiteInformationComplete) return TabItemExtensions.IconType.Checkmark;
                return SiteInformationTabViewModel.DoValidationErrorsExist() ? TabItemExtensions.IconType.Error : TabItemExtensions.IconType.None;
            }
        }

        /// <summary>
        /// Gets the appropriate icon type for the simulation type tab
        /// </summary>
        public TabItemExtensions.IconType SimulationTypeIconType
        {
            // Completion here includes the site tab as well, so an invalid edit on the site tab
            // also removes this tab's checkmark, even though the simulation type inputs did not
            // change.
            get
            {
                if (!IsSimulationTypeEnabled) return TabItemExtensions.IconType.None;
                if (IsSimulationTypeComplete) return TabItemExtensions.IconType.Checkmark;
                return SimulationTypeTabViewModel.DoValidationErrorsExist() ? TabItemExtensions.IconType.Error : TabItemExtensions.IconType.None;
            }
        }

        /// <summary>
        /// Gets the appropriate icon type for the chemical information tab
        /// </summary>
        public TabItemExtensions.IconType ChemicalInformationIconType
        {
            get
            {
                // Disabled until the site and simulation type tabs are complete and the user has
                // reached tab index 2. Until then the icon stays None, even when this tab's own
                // fields would show errors.
                if (!IsChemicalInformationEnabled) return TabItemExtensions.IconType.None;
                if (IsChemicalInformationComplete) return TabItemExtensions.IconType.Checkmark;
                return ChemicalInformationTabViewModel.DoValidationErrorsExist() ? TabItemExtensions.IconType.Error : TabItemExtensions.IconType.None;
            }
        }

        /// <summary>
        /// Gets the appropriate icon type for the household scenarios tab
        /// </summary>
        public TabItemExtensions.IconType HouseholdScenariosIconType
        {
            get
            {
                // This tab is enabled only in custom mode, because its enabled flag also requires
                // the "ResSimulation.IsCustom" setting. In the default scenario this icon and
                // every later one are always None.
                if (!IsHouseholdScenariosEnabled) return TabItemExtensions.IconType.None;
                if (IsHouseholdScenariosComplete) return TabItemExtensions.IconType.Checkmark;
                return HouseholdScenariosTabViewModel.DoValidationErrorsExist() ? TabItemExtensions.IconType.Error : TabItemExtensions.IconType.None;
            }
        }

        /// <summary>
        /// Gets the appropriate icon type for the house information tab
        /// </summary>
        public TabItemExtensions.IconType HouseInformationIconType
        {
            get
            {
                // Completion is cumulative across the five earlier tabs, so a checkmark here means
                // every tab up to house information is complete.
                if (!IsHouseInformationEnabled) return TabItemExtensions.IconType.None;
                if (IsHouseInformationComplete) return TabItemExtensions.IconType.Checkmark;
                return HouseInformationTabViewModel.DoValidationErrorsExist() ? TabItemExtensions.IconType.Error : TabItemExtensions.IconType.None;
            }
        }

        /// <summary>
        /// Gets the appropriate icon type for the appliance parameters tab
        /// </summary>
        public TabItemExtensions.IconType ApplianceParametersIconType
        {
            get
            {
                // Follows the same chain as the other icons. Because each Enabled property
                // requires the previous Enabled, a single incomplete earlier tab blanks this icon
                // and every icon after it.
                if (!IsApplianceParametersEnabled) return TabItemExtensions.IconType.None;
                if (IsApplianceParametersComplete) return TabItemExtensions.IconType.Checkmark;
                return ApplianceParametersTabViewModel.DoValidationErrorsExist() ? TabItemExtensions.IconType.Error : TabItemExtensions.IconType.None;
            }
        }

        /// <summary>
        /// Icon for the last tab, chosen the same way as the other icons. A checkmark means all
        /// seven tabs report complete.
        /// </summary>
        public TabItemExtensions.IconType ActivityPatternsIconType
        {
            get
            {
                // Enabled only after the appliance parameters tab is complete and the user has
                // reached index 6, the last tab.
                if (!IsActivityPatternsEnabled) return TabItemExtensions.IconType.None;
                if (IsActivityPatternsComplete) return TabItemExtensions.IconType.Checkmark;
                return ActivityPatternsTabViewModel.DoValidationErrorsExist() ? TabItemExtensions.IconType.Error : TabItemExtensions.IconType.None;
            }
        }

        #endregion

        #region Public Path View Model Properties

        /// <summary>
        /// Gets or sets the currently selected tab index
        /// </summary>
        public int SelectedTabIndex
        {
            // Reads the backing field directly. The Is...Selected properties also compare against
            // the field, so they always agree with this getter.
            get => _selectedTabIndex;
            // Every change is routed through this setter, including the Next and Back commands, so
            // flushing, notifications and the high-water update all happen in one place.
            set
            {
                // Flushing and notifications happen only when the index actually changes. The
                // high-water check below runs even when the value is unchanged.
                if (value != _selectedTabIndex)
                {
                    // Settings are flushed before the index changes, so edits made on the tab
                    // being left are written to the database before another tab becomes current.
                    ServiceManager.Instance.SharedCustomSettingsService.FlushSettingsToDatabase();
                    _selectedTabIndex = value;
                    NotifyPropertyChanged(nameof(SelectedTabIndex));
                    // The reset-button flags are taken from CurrentTabViewModel, which depends on
                    // this index, so they are announced again right after the new index is stored.
                    NotifyPropertyChanged(nameof(DoesCurrentTabResetButtonResetAll));
                    NotifyPropertyChanged(nameof(DoesCurrentTabResetButtonClearAll));
                    // The newly selected tab is passed as the one to skip, so every other tab is
                    // told that SelectedTabIndex changed. The common update at the end of
                    // UpdateBindingProperties then refreshes this class's own properties.
                    UpdateBindingProperties(TabViewModels[_selectedTabIndex], new[] { nameof(SelectedTabIndex) });
                }

                // Going back never lowers the mark. For example, if the user has reached index 4
                // and moves back to 2, LastNavigatedTabIndex stays 4, so tabs 3 and 4 remain
                // enabled while they are still complete.
                if (SelectedTabIndex >= LastNavigatedTabIndex)
                {
                    // Assigning through the property persists the new mark and runs its own
                    // refresh of the common bindings.
                    LastNavigatedTabIndex = SelectedTabIndex;
                }
            }
        }

        /// <summary>
        /// The label follows the "ResSimulation.IsCustom" setting. This is the same flag that
        /// decides whether the custom tabs after chemical information are reachable and whether the
        /// run uses the default report set or a single custom report.
        /// </summary>
        public string RunButtonText => ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("ResSimulation.IsCustom") ? "Run Custom Scenario" : "Run Default Scenario";

        /// <summary>
        /// Gets the boolean indicating whether the site information tab is selected
        /// </summary>
        public bool IsSiteInformationSelected => _selectedTabIndex == 0;

        /// <summary>
        /// Gets the boolean indicating whether the simulation type tab is selected
        /// </summary>
        public bool IsSimulationTypeSelected => _selectedTabIndex == 1;

        /// <summary>
        /// Gets the boolean indicating whether the chemical information tab is selected
        /// </summary>
        public bool IsChemicalInformationSelected => _selectedTabIndex == 2;

        /// <summary>
        /// Gets the boolean indicating whether the household scenarios tab is selected
        /// </summary>
        public bool IsHouseholdScenariosSelected => _selectedTabIndex == 3;

        /// <summary>
        /// Gets the boolean indicating whether the house information tab is selected
        /// </summary>
        public bool IsHouseInformationSelected => _selectedTabIndex == 4;

        /// <summary>
        /// Gets the boolean indicating whether the appliance parameters tab is selected
        /// </summary>
        public bool IsApplianceParametersSelected => _selectedTabIndex == 5;

        /// <summary>
        /// Gets the boolean indicating whether the activity patterns tab is selected
        /// </summary>
        public bool IsActivityPatternsSelected => _selectedTabIndex == 6;

        /// <summary>
        /// Notify view model of property change
        /// </summary>
        public void UpdateCommonBindingProperties()
        {
            // Call property changed for each property
            NotifyPropertyChanged(nameof(IsSiteInformationEnabled));
            // The enabled flags and the completion flags below are computed on every read from the
            // tabs' IsTabComplete and the settings service. Nothing is cached, so announcing them
            // makes bindings pull fresh values.
            NotifyPropertyChanged(nameof(IsSimulationTypeEnabled));
            NotifyPropertyChanged(nameof(IsChemicalInformationEnabled));
            NotifyPropertyChanged(nameof(IsHouseholdScenariosEnabled));
            NotifyPropertyChanged(nameof(IsHouseInformationEnabled));
            NotifyPropertyChanged(nameof(IsApplianceParametersEnabled));
            NotifyPropertyChanged(nameof(IsActivityPatternsEnabled));
            // Each completion flag re-checks all earlier tabs as well as its own, so an edit on
            // any tab can change the flags of every later tab. That is why all of them are
            // announced together.
            NotifyPropertyChanged(nameof(IsSiteInformationComplete));
            NotifyPropertyChanged(nameof(IsSimulationTypeComplete));
            NotifyPropertyChanged(nameof(IsChemicalInformationComplete));
            NotifyPropertyChanged(nameof(IsHouseholdScenariosComplete));
            NotifyPropertyChanged(nameof(IsHouseInformationComplete));
            NotifyPropertyChanged(nameof(IsApplianceParametersComplete));
            NotifyPropertyChanged(nameof(IsActivityPatternsComplete));
            // SelectedTabIndex is announced here as well as in its own setter. This keeps the tab
            // control in step when the refresh comes from a tab edit rather than from navigation.
            NotifyPropertyChanged(nameof(SelectedTabIndex));
            NotifyPropertyChanged(nameof(RunButtonText));
            // The selection flags read _selectedTabIndex, and the back and next button properties
            // further down are built from them, so they are refreshed in the same pass.
            NotifyPropertyChanged(nameof(IsSiteInformationSelected));
            NotifyPropertyChanged(nameof(IsSimulationTypeSelected));
            NotifyPropertyChanged(nameof(IsChemicalInformationSelected));
            NotifyPropertyChanged(nameof(IsHouseholdScenariosSelected));
            NotifyPropertyChanged(nameof(IsHouseInformationSelected));
            NotifyPropertyChanged(nameof(IsApplianceParametersSelected));
            NotifyPropertyChanged(nameof(IsActivityPatternsSelected));
            // The icons depend on the enabled flags, the completion flags and the tabs' validation
            // errors. They are announced after those flags so that all of them are refreshed in
            // the same pass.
            NotifyPropertyChanged(nameof(SiteInformationIconType));
            NotifyPropertyChanged(nameof(SimulationTypeIconType));
            NotifyPropertyChanged(nameof(ChemicalInformationIconType));
            NotifyPropertyChanged(nameof(HouseholdScenariosIconType));
            NotifyPropertyChanged(nameof(HouseInformationIconType));
            NotifyPropertyChanged(nameof(ApplianceParametersIconType));
            NotifyPropertyChanged(nameof(ActivityPatternsIconType));
            NotifyPropertyChanged("IsSaveAvailable");
            // The reset-button properties are read from whichever tab is current, so a tab change
            // or a tab edit can change the reset label and whether the button is enabled.
            NotifyPropertyChanged(nameof(DoesCurrentTabResetButtonResetAll));
            NotifyPropertyChanged(nameof(DoesCurrentTabResetButtonClearAll));
            NotifyPropertyChanged(nameof(IsResetButtonEnabled));
            // The back button's width and margin drop to 0 whenever the button is hidden, which is
            // only on the site information tab, so the remaining buttons close the gap.
            NotifyPropertyChanged(nameof(IsBackButtonVisible));
            NotifyPropertyChanged(nameof(BackButtonWidth));
            NotifyPropertyChanged(nameof(BackButtonMarginWidth));
            // Next is hidden on the last tab, and on the chemical tab it is hidden unless
            // "ResSimulation.IsCustom" is set. In default mode, navigation therefore stops at
            // chemical information.
            NotifyPropertyChanged(nameof(IsNextButtonVisible));
            // The save state checks validation errors only on tabs that are currently enabled, so
            // errors on tabs the user has not reached never block saving.
            NotifyPropertyChanged(nameof(IsSaveButtonEnabled));
            // Running needs the site, simulation type and chemical tabs to be complete. In custom
            // mode it also needs every later tab to be complete.
            NotifyPropertyChanged(nameof(IsRunButtonEnabled));
        }

        /// <summary>
        /// Notify view model of property changes
        /// </summary>
        /// <param name="ignoreTabViewModel">The tab view model whose properties that should not be changed</param>
        /// <param name="propertyNames">An array of the properties changed</param>
        public void UpdateBindingProperties(TabViewModelBase ignoreTabViewModel, string[] propertyNames)
        {
            // Call property changed for common properties for each tab
            if (TabViewModels != null)
            {
                // Passed to every tab as a callback, so this is how one tab's change reaches the
                // other tabs. The tab that raised the change is passed as ignoreTabViewModel and
                // is skipped.
                foreach (var viewModel in TabViewModels)
                {
                    // Tabs are matched by runtime type name rather than by reference. Each tab
                    // type occurs once in TabViewModels, so exactly the calling tab is skipped.
                    // ignoreTabViewModel must not be null, because its type is read here.
                    if (ignoreTabViewModel.GetType().Name != viewModel.GetType().Name)
                    {
                        // Each other tab receives the whole array of changed names at once, and
                        // then each name separately through ChangeProperty.
                        viewModel.NotifyPropertiesChanged(propertyNames);

                        // This runs once per name, so an empty propertyNames array skips the
                        // per-name step but still reaches the common update below.
                        foreach (var propertyName in propertyNames)
                        {
                            // Called after NotifyPropertiesChanged, once for each name, on every
                            // tab except the skipped one.
                            viewModel.ChangeProperty(propertyName);
                        }
                    }
                }
            }

            // Update the common properties
            UpdateCommonBindingProperties();
        }

        #endregion

        #region Public Commands

        /// <summary>
        /// Called when the home button is pressed
        /// </summary>
        public ICommand HomeCommand
        {
            // The command is created lazily on first access and cached in its field, so bindings
            // always receive the same instance. The other commands follow the same pattern.
            get
            {
                // Null only before the first read. After that, the cached RelayCommand is
                // returned.
                if (_homeCommand == null)
                {
                    // Leaving is confirmed through a yes/no dialog. The callback receives true
                    // when the user chooses to stay, and nothing happens in that case. On "Yes",
                    // databases are closed and temporary files are deleted before the Home screen
                    // is created, so the new screen starts without an open project.
                    _homeCommand = new RelayCommand(param =>
                    {
                        // Show the cancel modal dialog
                        _mainWindowViewModel.ModalDialogManager.CreateYesNoModalDialog("Confirm Return to Home Screen", string.Format("Any unsaved changes will be lost.{0}{0}Are you sure you want to go back to the Home screen?", Environment.NewLine), cancel =>
                        {
                            // If not cancel
                            if (!cancel)
                            {
                                // Cleanup databases and temporary files
                                FileActions.CloseDatabasesAndDeleteTemporaryFiles();

                                // Go to home view
                                _mainWindowViewModel.GoToScreen(new Home(new HomeViewModel(_mainWindowViewModel)));
                            }
                        }, "Yes, Go to Home", "No, Stay Here").Show();
                    });
                }

                // Returns the cached command instance.
                return _homeCommand;
            }
        }

        /// <summary>
        /// Called when the help button is pressed
        /// </summary>
        public ICommand HelpCommand
        {
            // Help depends only on SelectedTabIndex at the moment the button is pressed, so the
            // text always matches the visible tab.
            get
            {
                // Created once and reused, like the other commands.
                if (_helpCommand == null)
                {
                    // Title and message are chosen when the button is pressed, not when the
                    // command is created.
                    _helpCommand = new RelayCommand(param =>
                    {
                        // These initial values remain in place when the index matches no case
                        // below, and the dialog still opens with them.
                        string title = string.Empty;
                        string message = string.Empty;

                        // The case numbers follow the order in which the constructor adds the
                        // tabs, from 0 for site information to 6 for activity patterns. Reordering
                        // the tabs requires changing these cases as well.
                        switch (SelectedTabIndex)
                        {
                            // Site information
                            case 0:
                                title = "Site Information";
                                // The help texts are shown exactly as written. Editing them
                                // changes only what the dialog displays.
                                message = "Input a site name for the site under evaluation. All other fields are optional. See the SHOWER Model User's Guide for more details.";
                                break;

                            // Simulation type
                            case 1:
                                title = "Simulation Type";
                                // The simulation type chosen on this tab affects later steps: the
                                // "ResSimulation.IsCustom" setting it is tied to decides whether
                                // the custom tabs and the custom run are used.
                                message = "Choose one of the available simulation options. See NORLABEX's Guidance for Evaluating Inhalation and Dermal Exposure Using the SHOWER Model and the SHOWER Model User's Guide for more details.";
                                break;

                            // Chemical information
                            case 2:
                                title = "Chemical Information";
                                message = "Enter a chemical name and concentration in water. Changing the report units or the concentration in air is optional. See the SHOWER Model User's Guide for more details.";
                                break;

                            // Household scenarios
                            case 3:
                                title = "Household Scenarios";
                                // Help for the first tab that exists only in custom mode.
                                message = "Select the number of persons in a household and either proceed with the default shower schedule or select one of the other shower/bath schedules listed on this screen. Changing the other options on this screen or adding custom exposure groups is optional. See the SHOWER Model User's Guide for more details.";
                                break;

                            // House information
                            case 4:
                                title = "House Information";
                                // The house information and appliance parameters tabs share the
                                // same guidance text.
                                message = "The default settings on this screen are linked to the number of persons in the household and the scenario you selected. You have the option of using these default settings or changing the defaults for the parameters listed on this screen. See the SHOWER Model User's Guide for more details.";
                                break;

                            // Appliance parameters
                            case 5:
                                title = "Appliance Parameters";
                                message = "The default settings on this screen are linked to the number of persons in the household and the scenario you selected. You have the option of using these default settings or changing the defaults for the parameters listed on this screen. See the SHOWER Model User's Guide for more details.";
                                break;
                            
                            // Activity patterns
                            case 6:
                                title = "Activity Patterns";
                                // The activity pattern help is the longest text and also points to
                                // the diagram link available on that tab.
                                message = "The default settings on this screen are linked to the number of persons in the household and to the specific showering or bathing schedule you selected. You have the option of using these default settings or changing the defaults for the activity pattern settings listed on this screen. You also have the option of selecting a specific person rather than the mostly highly exposed person. Click the “View Activity Pattern” link to generate an image showing the activity patterns for all people in the house.” See the SHOWER Model User's Guide for more details.";
                                break;
                        }

                        // Shown with the tab title followed by " Help". It uses an OK-only dialog,
                        // so there is no callback to handle.
                        _mainWindowViewModel.ModalDialogManager.CreateOkModalDialog(title + " Help", message).Show();
                    });
                }

                // Returns the cached help command.
                return _helpCommand;
            }
        }

        /// <summary>
        /// Called when the notes button is pressed
        /// </summary>
        public ICommand NotesCommand
        {
            // Notes are not tied to a tab. They are read from and written to the "Notes" custom
            // setting.
            get
            {
                // Built on first use only.
                if (_notesCommand == null)
                {
                    // A new NotesDialogViewModel is created on every press, seeded with the notes
                    // currently stored.
                    _notesCommand = new RelayCommand(param =>
                    {
                        // Create the view model and modal dialog
                        var notesDialogViewModel = new NotesDialogViewModel("Notes", ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<string>("Notes"));
                        // The close callback receives a flag. The notes are written back only when
                        // that flag is false, so closing the dialog the other way leaves the
                        // stored notes unchanged.
                        var modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new Views.Dialogs.NotesDialog(notesDialogViewModel), done =>
                        {
                            // If the modal dialog was not cancelled save the notes
                            if (!done)
                            {
                                // Only the text from this dialog's view model is stored. The write
                                // goes to the shared settings service, and nothing here flushes it
                                // to the database.
                                ServiceManager.Instance.SharedCustomSettingsService.SetCustomSetting("Notes", notesDialogViewModel.Notes);
                            }
                        });

                        // Store reference to the modal dialog
                        notesDialogViewModel.ModalDialog = modalDialog;

                        // Show the modal dialog
                        modalDialog.Show();
                    });
                }

                // Returns the cached notes command.
                return _notesCommand;
            }
        }

        /// <summary>
        /// Called when the reset button is pressed
        /// </summary>
        public ICommand ResetCommand
        {
            // Reset always acts on CurrentTabViewModel, so whatever tab is selected when the user
            // confirms is the one that gets reset.
            get
            {
                // Created lazily and cached.
                if (_resetCommand == null)
                {
                    // The dialog wording depends on whether the current tab clears its fields or
                    // restores defaults.
                    _resetCommand = new RelayCommand(param =>
                    {
                        // Guards against an index below zero. With such an index
                        // CurrentTabViewModel is null and there is no tab to reset.
                        if (SelectedTabIndex >= 0)
                        {
                            string warningMessage = null;

                            // Only the chemical tab adds a warning, because resetting it also
                            // removes chemical customizations.
                            if (IsChemicalInformationSelected)
                            {
                                // This line is appended after a blank line only when it is set.
                                // For every other tab the message ends after the question.
                                warningMessage = "All chemical customizations will also be removed.";
                            }

                            // The title, question and both button labels all switch on
                            // DoesCurrentTabResetButtonClearAll. For example, a tab that clears
                            // shows "Clear All" with "Yes, Clear All" and "Do Not Clear All".
                            _mainWindowViewModel.ModalDialogManager.CreateYesNoModalDialog(DoesCurrentTabResetButtonClearAll ? "Clear All" : "Reset to Default Values", (DoesCurrentTabResetButtonClearAll ? "Are you sure you want to clear all fields on this screen?" : "Are you sure you want to reset all fields on this screen to their default parameter values?") + (string.IsNullOrEmpty(warningMessage) ? null : Environment.NewLine + Environment.NewLine + warningMessage), cancel =>
                            {
                                // The callback's flag is true when the user declines. Only a false
                                // flag runs the reset.
                                if (!cancel)
                                {
                                    // Execute the reset tab method
                                    CurrentTabViewModel.ResetTab.Invoke();
                                    // Only IsResetButtonEnabled is announced here, because it is
                                    // the one value this class caches from the current tab that a
                                    // reset can change. The rest depends on the tab reporting its
                                    // own changes through the callback.
                                    NotifyPropertyChanged(nameof(IsResetButtonEnabled));
                                }
                            }, DoesCurrentTabResetButtonClearAll ? "Yes, Clear All" : "Yes, Reset", DoesCurrentTabResetButtonClearAll ? "Do Not Clear All" : "Do Not Reset").Show();
                        }
                    });
                }

                // Returns the cached reset command.
                return _resetCommand;
            }
        }

        /// <summary>
        /// Called when the next button is pressed
        /// </summary>
        public ICommand NextCommand
        {
            // Next moves forward by exactly one tab.
            get
            {
                // Created on first access.
                if (_nextCommand == null)
                {
                    // The increment goes through the SelectedTabIndex setter, so the flush, the
                    // notifications and the high-water update all run. The view shows Next only
                    // when the current tab allows moving forward.
                    _nextCommand = new RelayCommand(param =>
                    {
                        // Go to the next tab
                        SelectedTabIndex++;
                    });
                }

                // Returns the cached next command.
                return _nextCommand;
            }
        }

        /// <summary>
        /// Called when the back button is pressed
        /// </summary>
        public ICommand BackCommand
        {
            // Back moves to the previous tab without checking completion.
            get
            {
                // Created on first access.
                if (_backCommand == null)
                {
                    // The decrement also goes through the setter. The flush still runs, but
                    // LastNavigatedTabIndex is left as it was, so the later tabs stay unlocked.
                    _backCommand = new RelayCommand(param =>
                    {
                        // Go to the previous tab
                        SelectedTabIndex--;
                    });
                }

                // Returns the cached back command.
                return _backCommand;
            }
        }

        /// <summary>
        /// Called when the save button is pressed
        /// </summary>
        public ICommand SaveCommand
        {
            // Saving writes the project database, and the title is reset only when the save
            // reports success.
            get
            {
                // Created on first access.
                if (_saveCommand == null)
                {
                    // This command has no condition of its own. The view's IsSaveButtonEnabled
                    // decides whether it can be pressed.
                    _saveCommand = new RelayCommand(param =>
                    {
                        // SaveDatabase receives true and returns whether the save succeeded. On
                        // failure the window title is left unchanged.
                        if (FileActions.SaveDatabase(true))
                        {
                            // On success the window title goes back to the plain application
                            // title.
                            _mainWindowViewModel.ApplicationTitle = GlobalSettings.ApplicationTitle;
                        }
                    });
                }

                // Returns the cached save command.
                return _saveCommand;
            }
        }

        /// <summary>
        /// Called when the run button is pressed
        /// </summary>
        public ICommand RunCommand
        {
            // The run is a chain of stages with progress reported as fractions of 1. Preparing
            // reports fills 0 to 0.6. Chart images fill 0.6 to 0.675. Adding the figures sets 0.7.
            // The builder callback runs from 0.7 to 0.85, and report writing from 0.85 to 1.
            get
            {
                // Built once and cached like the other commands.
                if (_runCommand == null)
                {
                    // An async lambda, so everything after each await continues on the calling
                    // context. In WPF that is the UI thread, which is what lets the dialog and
                    // screen changes in the later steps run directly.
                    _runCommand = new RelayCommand(async param =>
                    {
                        // One token source covers the whole run. The progress dialog's cancel
                        // callback trips it, and every stage checks the same token.
                        var cancellationTokenSource = new CancellationTokenSource();
                        var cancellationToken = cancellationTokenSource.Token;
                        // Declared before the dialog is created so that the cancel callback can
                        // capture it. Until it is assigned near the end, the null-conditional call
                        // skips CleanUp.
                        ReportBuilder reportBuilder = null;

                        // Create the modal dialog
                        var progressDialog = _mainWindowViewModel.ModalDialogManager.CreateProgressModalDialog("Running Scenarios...", cancel =>
                        {
                            // If cancel
                            if (cancel)
                            {
                                // Cancelling stops new work from starting and ends the awaited
                                // waits early. Tasks that are already running are not interrupted
                                // by this call.
                                cancellationTokenSource.Cancel();
                                // Runs only when a builder already exists. A cancel during data or
                                // image preparation has nothing to clean up here.
                                reportBuilder?.CleanUp();
                            }
                        });

                        // Show the modal dialog
                        progressDialog.Show();

                        // Flushes the settings before any report is created, so everything edited
                        // so far is in the database before work begins on other threads.
                        ServiceManager.Instance.SharedCustomSettingsService.FlushSettingsToDatabase();

                        // This list is reused for each stage. It is cleared before each new batch
                        // of tasks is added.
                        var tasks = new List<Task>();
                        // numberOfReports is the denominator for the preparation progress.
                        // reportImagesReportIndex chooses which report's data the chart images are
                        // built from.
                        int numberOfReports;
                        int reportImagesReportIndex;

                        // The number of prepared reports
                        int numberOfPreparedReports = 0;

                        // Default mode builds a fixed set of reports from the default RME and CTE
                        // setting lists. Custom mode builds a single report from the current
                        // settings.
                        if (!ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("ResSimulation.IsCustom"))
                        {
                            // For example, with 3 RME and 3 CTE setting sets there are 6 reports,
                            // and after 2 of them are prepared the progress bar shows 2 / 6 * 0.6
                            // = 0.2.
                            numberOfReports = GlobalSettings.DefaultReportRmeSettings.Count() + GlobalSettings.DefaultReportCteSettings.Count();
                            // Selects the last RME report, so with 3 RME sets this is index 2.
                            reportImagesReportIndex = GlobalSettings.DefaultReportRmeSettings.Count() - 1;

                            // Clean up default reports
                            GlobalSettings.CleanSettings(true, false, false, x => ((ReportDataBase)x).CleanUpBeforeDisposal());
                            // A new array replaces the default reports on each run, after the
                            // earlier ones have been cleaned up.
                            GlobalSettings.DefaultReports = new ResReportData[numberOfReports];

                            // Empty at this point. Clearing it makes the list's role as the
                            // preparation batch explicit.
                            tasks.Clear();

                            // RME reports fill slots 0 to R-1, where R is the number of RME
                            // setting sets.
                            for (int reportIndex = 0; reportIndex < GlobalSettings.DefaultReportRmeSettings.Count(); reportIndex++)
                            {
                                // The loop variable is copied into a local inside the loop body,
                                // so each task captures its own index rather than the shared
                                // counter, which would have moved on by the time the task runs.
                                var index = reportIndex;

                                // Each task writes only its own slot, so the array needs no lock.
                                // The shared counter is raised with Interlocked, because several
                                // tasks update it at once.
                                tasks.Add(Task.Factory.StartNew(() =>
                                {
                                    // If not cancelled
                                    if (!cancellationToken.IsCancellationRequested)
                                    {
                                        ((object[])GlobalSettings.DefaultReports)[index] = new ResReportData
                                        {
                                            Index = index,
                                            OverrideSettings = new Dictionary<string, string>(GlobalSettings.DefaultReportRmeSettings[index]),
                                            ReportType = ReportType.ResDefault
                                        }.Initialize();

                                        // Increment the number of reports generated
                                        Interlocked.Increment(ref numberOfPreparedReports);

                                        // Update the UI
                                        UIAction.Invoke(() => ((Progress)progressDialog.Content).SetPercentComplete((double)numberOfPreparedReports / numberOfReports * 0.6));
                                    }
                                }));
                            }

                            // CTE reports fill the slots after the RME ones. With 3 RME sets, CTE
                            // index 0 goes to slot 3, and its Index is also 3.
                            for (int reportIndex = 0; reportIndex < GlobalSettings.DefaultReportCteSettings.Count(); reportIndex++)
                            {
                                // Copied for the same closure reason as in the RME loop.
                                var index = reportIndex;

                                // Each task copies its own settings dictionary, so the reports do
                                // not share an OverrideSettings instance.
                                tasks.Add(Task.Factory.StartNew(() =>
                                {
                                    // If not cancelled
                                    if (!cancellationToken.IsCancellationRequested)
                                    {
                                        ((object[])GlobalSettings.DefaultReports)[GlobalSettings.DefaultReportRmeSettings.Count() + index] = new ResReportData
                                        {
                                            Index = GlobalSettings.DefaultReportRmeSettings.Count() + index,
                                            OverrideSettings = new Dictionary<string, string>(GlobalSettings.DefaultReportCteSettings[index]),
                                            ReportType = ReportType.ResDefault
                                        }.Initialize();

                                        // Increment the number of reports generated
                                        Interlocked.Increment(ref numberOfPreparedReports);

                                        // Update the UI
                                        UIAction.Invoke(() => ((Progress)progressDialog.Content).SetPercentComplete((double)numberOfPreparedReports / numberOfReports * 0.6));
                                    }
                                }));
                            }

                            // A failsafe if the user wants to abort
                            try
                            {
                                // WaitAll runs on a thread-pool thread, so the UI stays
                                // responsive. Cancelling ends only this wait, with an
                                // OperationCanceledException that the empty catch discards, and
                                // tasks already started may still finish afterwards.
                                await Task.Run(() => Task.WaitAll(tasks.ToArray(), cancellationToken), cancellationToken);
                            }
                            catch (OperationCanceledException)
                            {
                            }

                            // Clean up current reports
                            GlobalSettings.CleanSettings(false, true, false, x => ((ReportDataBase)x).CleanUpBeforeDisposal());
                            // Default runs make the current report set the same array as the
                            // default one, so later steps read CurrentReports in both modes.
                            GlobalSettings.CurrentReports = GlobalSettings.DefaultReports;
                        }
                        else
                        {
                            // Custom mode always produces exactly one report. Both its images come
                            // from that report, at index 0.
                            numberOfReports = 1;
                            // With index 0, the image lookups below pass 0 and 1.
                            reportImagesReportIndex = 0;
                            
                            // Clean up current reports
                            GlobalSettings.CleanSettings(false, true, false, x => ((ReportDataBase)x).CleanUpBeforeDisposal());
                            // The earlier current reports are cleaned up before they are replaced
                            // with a one-slot array.
                            GlobalSettings.CurrentReports = new ResReportData[numberOfReports];

                            // Empty at this point. Clearing it keeps the batch limited to the
                            // custom report task.
                            tasks.Clear();
                            
                            // Even a single report is built on a background task, so the same
                            // cancellable wait and progress update apply.
                            tasks.Add(Task.Factory.StartNew(() =>
                            {
                                // If not cancelled
                                if (!cancellationToken.IsCancellationRequested)
                                {
                                    // The report goes into the only slot. Apart from the report
                                    // type it carries no override settings, unlike the default
                                    // reports.
                                    int reportIndex = 0;
                                    
                                    ((object[])GlobalSettings.CurrentReports)[reportIndex] = new ResReportData
                                    {
                                        ReportType = ReportType.Resident
                                    }.Initialize();

                                    // Increment the number of reports generated
                                    Interlocked.Increment(ref numberOfPreparedReports);

                                    // Update the UI
                                    UIAction.Invoke(() => ((Progress) progressDialog.Content).SetPercentComplete((double)numberOfPreparedReports / numberOfReports * 0.6));
                                }
                            }));

                            // A failsafe if the user wants to abort
                            try
                            {
                                // Cancellable wait, the same as in the default branch. The
                                // exception from a cancel is discarded, and the token is checked
                                // again below.
                                await Task.Run(() => Task.WaitAll(tasks.ToArray(), cancellationToken), cancellationToken);
                            }
                            catch (OperationCanceledException)
                            {
                            }
                        }

                        // Reports are checked for errors only when the run was not cancelled.
                        if (!cancellationToken.IsCancellationRequested)
                        {
                            // Takes the exception of the first report, in array order, that has
                            // one. Other failing reports are not reported.
                            var exception = ((object[])GlobalSettings.CurrentReports).Cast<ResReportData>().Where(x => x.HasException).Select(x => x.exception).FirstOrDefault();

                            // On an error the run stops here: no images, no report, no navigation.
                            if (exception != null)
                            {
                                // The progress dialog closes first, with the flag true.
                                progressDialog.Close(true);
                                // The error dialog is opened from a continuation about 100 ms
                                // later, after the progress dialog has closed, and it shows only
                                // the exception message. The return that follows skips every later
                                // stage.
                                Task.Delay(100).ContinueWith(x => { _mainWindowViewModel.ModalDialogManager.CreateOkModalDialog("Error Running Report Calculations", exception.Message).Show(); });
                                // Leaves the run after an error. The final Close at the end of the
                                // command is not reached on this path.
                                return;
                            }
                        }

                        // Generate images
                        int numberOfImagesGenerated = 0;
                        // Counts only the images that are not already cached. It is the
                        // denominator for the image progress.
                        int numberOfImagesToGenerate = 0;
                        // Each pending image is paired with the report it is drawn from.
                        var imagesToGenerate = new List<Tuple<Core.ReportImage, ResReportData>>();

                        // No new images are requested after a cancel.
                        if (!cancellationToken.IsCancellationRequested)
                        {
                            // Two images are considered per run, numbered 1 and 2 through
                            // ImageNumber.
                            for (int index = 0; index <= 1; index++)
                            {
                                // Both images read from the same report: the last RME report in
                                // default mode, or the single report in custom mode.
                                var data = (ResReportData) ((object[])GlobalSettings.CurrentReports)[reportImagesReportIndex];

                                // Charts are built only when the exposure routes are exactly
                                // "Inhalation" or "Inhalation and Dermal". For any other value no
                                // images are requested.
                                if (data.Parameters.ExposureRoutesAvailable == "Inhalation" ||
                                    data.Parameters.ExposureRoutesAvailable == "Inhalation and Dermal")
                                {
                                    // The scenario id and fan state are read with
                                    // reportImagesReportIndex * 2 + index as the second argument.
                                    // With 3 RME sets that gives 4 and 5, and in custom mode 0 and
                                    // 1.
                                    var reportImage = new Core.ReportImage
                                    {
                                        ScenarioId = data.CustomSettingsService.GetCustomSetting<int>("ResScenario.ScenarioId", reportImagesReportIndex * 2 + index, data.OverrideSettings),
                                        IsFanOn = data.CustomSettingsService.GetCustomSetting<bool>("ResScenario.IsFanOn", reportImagesReportIndex * 2 + index, data.OverrideSettings),
                                        ImageNumber = index + 1
                                    };

                                    // If this query does not exists
                                    if (!GlobalSettings.CurrentChartImages.ContainsKey(reportImage))
                                    {
                                        // Images already in CurrentChartImages under an equal key
                                        // are reused. Only the missing ones are generated and
                                        // counted.
                                        numberOfImagesToGenerate++;
                                        imagesToGenerate.Add(new Tuple<Core.ReportImage, ResReportData>(reportImage, data));
                                    }
                                }
                            }
                        }

                        // Reuses the list for the image batch. The preparation tasks were finished
                        // or abandoned by the wait above.
                        tasks.Clear();

                        // With nothing to generate, no tasks are added and the wait below returns
                        // at once.
                        if (numberOfImagesToGenerate > 0)
                        {
                            // A running number handed to each task as its state object.
                            int imageIndex = 0;

                            // One task per missing image.
                            foreach (var imageToGenerate in imagesToGenerate)
                            {
                                // The closure captures the foreach variable, which C# gives a new
                                // instance on each iteration, so each task sees its own pair.
                                tasks.Add(Task.Factory.StartNew(index =>
                                {
                                    // If not cancelled
                                    if (!cancellationToken.IsCancellationRequested)
                                    {
                                        // The key that was already checked against the cache
                                        // becomes the key under which the image is stored.
                                        var reportImage = imageToGenerate.Item1;
                                        var data = imageToGenerate.Item2;
                                        // Units follow the report's own "Contaminant.AreUnitsPpb"
                                        // setting. When it is false, the series, markers and units
                                        // are the UGM3 and metric ones.
                                        var isUgm3 = !data.CustomSettingsService.GetCustomSetting<bool>("Contaminant.AreUnitsPpb");

                                        // Image 1 is drawn from the compartment series and
                                        // markers.
                                        if (reportImage.ImageNumber == 1)
                                        {
                                            // The image number is cast to ChartType, so image
                                            // numbers 1 and 2 must match the matching chart type
                                            // values. TryAdd leaves an existing entry in place.
                                            GlobalSettings.CurrentChartImages.TryAdd(reportImage, ReportBuilder.BuildResChartImage((ChartType)reportImage.ImageNumber, (isUgm3 ? Units.Metric : Units.Imperial), (isUgm3) ? data.CompartmentSeriesUGM3 : data.CompartmentSeriesPPB, (isUgm3) ? data.CompartmentMarkersUGM3 : data.CompartmentMarkersPPB, data.Parameters.NumberOfBathrooms, data.Parameters.NumberOfCompartments));
                                        }
                                        else if (reportImage.ImageNumber == 2)
                                        {
                                            // Image 2 is drawn from the location series and
                                            // markers. Both images also receive the report's
                                            // bathroom and compartment counts.
                                            GlobalSettings.CurrentChartImages.TryAdd(reportImage, ReportBuilder.BuildResChartImage((ChartType)reportImage.ImageNumber, (isUgm3 ? Units.Metric : Units.Imperial), (isUgm3) ? data.LocationSeriesUGM3 : data.LocationSeriesPPB, (isUgm3) ? data.LocationMarkersUGM3 : data.LocationMarkersPPB, data.Parameters.NumberOfBathrooms, data.Parameters.NumberOfCompartments));
                                        }

                                        // Increment the number of images generated
                                        Interlocked.Increment(ref numberOfImagesGenerated);

                                        // Update the UI
                                        UIAction.Invoke(() => ((Progress)progressDialog.Content).SetPercentComplete(0.6 + (double)numberOfImagesGenerated / numberOfImagesToGenerate * 0.075));
                                    }
                                }, imageIndex));

                                // Increases once per queued image, so each task gets a different
                                // state value.
                                imageIndex++;
                            }
                        }

                        // Add the activity pattern figures
                        GlobalSettings.CurrentFigureImages.Clear();

                        if (!cancellationToken.IsCancellationRequested)
                        {
                            // The three figures are built with the same null arguments and a last
                            // argument of 0, 1 or 2, and stored under the keys "3", "3.1" and
                            // "3.2". Only the diagrams' image paths are kept.
                            GlobalSettings.CurrentFigureImages.TryAdd("3", new ActivityPatternDiagram(null, null, null, null, null, 0).DiagramImagePath);
                            // Figure "3.1" uses 1 as the last argument.
                            GlobalSettings.CurrentFigureImages.TryAdd("3.1", new ActivityPatternDiagram(null, null, null, null, null, 1).DiagramImagePath);
                            // Figure "3.2" uses 2 as the last argument.
                            GlobalSettings.CurrentFigureImages.TryAdd("3.2", new ActivityPatternDiagram(null, null, null, null, null, 2).DiagramImagePath);

                            // Moves the bar to 0.7 even while image tasks are still running, so
                            // the progress can reach this point before the images finish.
                            UIAction.Invoke(() => ((Progress)progressDialog.Content).SetPercentComplete(0.7));
                        }

                        // A failsafe if the user wants to abort
                        try
                        {
                            // Waits for the image tasks, cancellably, before the report reads the
                            // image cache.
                            await Task.Run(() => Task.WaitAll(tasks.ToArray(), cancellationToken), cancellationToken);
                        }
                        catch (OperationCanceledException)
                        {
                        }

                        // Generate the report
                        reportBuilder = new ReportBuilderXaml((percentComplete) =>
                        {
                            // The builder's progress is scaled into 0.7 to 0.85. For example, a
                            // reported 0.5 shows as 0.775.
                            UIAction.Invoke(() => ((Progress) progressDialog.Content).SetPercentComplete(0.7 + 0.15 * percentComplete));
                        });

                        // The chart and figure collections are copied with ToDictionary, so the
                        // generator works on a snapshot taken at this moment.
                        var reportGenerator = new ResReportGenerator
                        {
                            IsPreview = false,
                            AllReports = (ResReportData[]) GlobalSettings.CurrentReports,
                            Builder = reportBuilder,
                            Units = ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("Contaminant.AreUnitsPpb") ? Units.Imperial : Units.Metric,
                            ChartImages = GlobalSettings.CurrentChartImages.ToDictionary(x => x.Key, x => x.Value),
                            FigureImages = GlobalSettings.CurrentFigureImages.ToDictionary(x => x.Key, x => x.Value)
                        };

                        // A failsafe if the user wants to abort
                        try
                        {
                            // Report writing runs on the thread pool. The token only prevents the
                            // task from starting. Once GenerateReport is running, a cancel ends
                            // nothing until the task returns.
                            await Task.Run(() =>
                            {
                                // Write the report
                                reportGenerator.GenerateReport(percentComplete =>
                                {
                                    // Writing progress fills 0.85 to 1.0, so a reported 1.0 shows
                                    // as a full bar.
                                    UIAction.Invoke(() => ((Progress) progressDialog.Content).SetPercentComplete(0.85 + 0.15 * percentComplete));
                                });
                            }, cancellationToken);
                        }
                        catch (OperationCanceledException)
                        {
                        }

                        // The app navigates to the report only when the run was not cancelled.
                        // After a cancel, the user stays on this screen.
                        if (!cancellationToken.IsCancellationRequested)
                        {
                            // Cache the last tab index so we skip this step when the user returns
                            GlobalSettings.LastTabIndex = SelectedTabIndex;

                            // Navigate to report view
                            _mainWindowViewModel.GoToScreen(new Report(new ReportViewModel(_mainWindowViewModel), reportGenerator));
                        }

                        // Reached after a successful run and after a cancel. Only the error path
                        // above closes the dialog earlier and returns.
                        progressDialog.Close();
                    });
                }

                // Returns the cached run command.
                return _runCommand;
            }
        }

        #endregion
    }
}
