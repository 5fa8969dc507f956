/*
 * Drives the start screen. It exposes the application version and three commands: start a new
 * scenario, open an existing one and show resources. Each command is built on first read, cached
 * in a field and can always execute. Starting or opening a scenario ends by passing a new settings
 * screen to the main window view model's GoToScreen. The residential or communal shower/bathroom
 * screen is chosen by the shared settings' IsPathwayResidential flag, which new scenarios set
 * themselves and opened scenarios read after the file loads.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Input;
using BusinessObjects.Model;
using ModalDialog;
using ModalDialog.Types;
using Resources;
using Resources.Helpers;

namespace Interface.ViewModels
{
    public class HomeViewModel : ViewModelBase
    {
        [DllImport("kernel32.dll")]
        static extern void RaiseException(uint dwExceptionCode, uint dwExceptionFlags, uint nNumberOfArguments, IntPtr lpArguments);
        private RelayCommand _newScenarioCommand;
        private RelayCommand _existingScenarioCommand;
        private RelayCommand _resourcesCommand;
        
        private readonly MainWindowViewModel _mainWindowViewModel;
        public string Version { get; set; }

        public HomeViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            // The version is read once at construction. GoHome builds a new Home view model on
            // every return, so the value is read again each time.
            this.Version = Helpers.ApplicationVersion.DisplayVersion;
        }

        #region Commands

        public ICommand NewScenarioCommand
        {
            get
            {
                // Building the command on first read keeps one command instance per view model, so
                // bindings always get the same object.
                if (_newScenarioCommand == null)
                {
                    _newScenarioCommand = new RelayCommand(param =>
                    {
                        NewScenarioMenuDialogViewModel newScenarioMenuDialogViewModel = new NewScenarioMenuDialogViewModel();
                        // The callback receives a cancel flag and the dialog's result as an int.
                        // Cancelling does nothing, and otherwise the int is cast back to
                        // NewScenarioMenuDialogResult. A value matching neither case falls through
                        // the switch, so no database is created and no navigation happens.
                        IModalDialog modalDialog = _mainWindowViewModel.ModalDialogManager.CreateCustomModalDialog(new Views.Dialogs.NewScenarioMenuDialog(newScenarioMenuDialogViewModel), (cancel, newScenarioMenuDialogResultInt) =>
                        {
                            if (cancel == false)
                            {
                                NewScenarioMenuDialogViewModel.NewScenarioMenuDialogResult newScenarioMenuDialogResult = (NewScenarioMenuDialogViewModel.NewScenarioMenuDialogResult)newScenarioMenuDialogResultInt;
                                switch (newScenarioMenuDialogResult)
                                {
                                    case NewScenarioMenuDialogViewModel.NewScenarioMenuDialogResult.ResidentialScenario:
                                        {
                                            // A new database is created before the pathway flag is
                                            // set and the residential settings screen is shown;
                                            // the communal case below follows the same order with
                                            // the flag set to false.
                                            Helpers.FileActions.NewDatabase();
                                            Business.Services.CustomSettingsService customSettingsService = Business.Services.ServiceManager.Instance.SharedCustomSettingsService;
                                            // ExistingScenarioCommand reads this same flag after
                                            // opening a file to choose which settings screen to
                                            // show.
                                            customSettingsService.IsPathwayResidential = true;
                                            this._mainWindowViewModel.GoToScreen(new Views.ResSettings(new ResSettingsViewModel(_mainWindowViewModel)));
                                            break;
                                        }
                                    case NewScenarioMenuDialogViewModel.NewScenarioMenuDialogResult.CommunalShowerOrBathroomScenario:
                                        {
                                            Helpers.FileActions.NewDatabase();
                                            Business.Services.CustomSettingsService customSettingsService = Business.Services.ServiceManager.Instance.SharedCustomSettingsService;
                                            customSettingsService.IsPathwayResidential = false;
                                            this._mainWindowViewModel.GoToScreen(new Views.CsbSettings(new CsbSettingsViewModel(_mainWindowViewModel)));
                                            break;
                                        }
                                }
                            }
                        });
                        newScenarioMenuDialogViewModel.ModalDialog = modalDialog;
                        modalDialog.Show();
                    }, param => true);
                }
                return _newScenarioCommand;
            }
        }

        public ICommand ExistingScenarioCommand
        {
            get
            {
                if (_existingScenarioCommand == null)
                {
                    _existingScenarioCommand = new RelayCommand(param =>
                    {
                        // OpenDatabase reports both whether loading succeeded (Result) and whether
                        // a message must be shown first.
                        ModalDialogResult openDatabaseModalDialogResult = Helpers.FileActions.OpenDatabase();
                        if (openDatabaseModalDialogResult.ShouldDisplayOkDialog)
                        {
                            // When a message is shown, navigation waits inside the OK dialog's
                            // callback and depends only on Result, whatever the cancel argument
                            // is. With no message, navigation happens at once in the branch below.
                            _mainWindowViewModel.ModalDialogManager.CreateOkModalDialog(openDatabaseModalDialogResult.DisplayCaption, openDatabaseModalDialogResult.DisplayMessage, (cancel) =>
                            {
                                if (openDatabaseModalDialogResult.Result == true)
                                {
                                    Business.Services.CustomSettingsService customSettingsService = Business.Services.ServiceManager.Instance.SharedCustomSettingsService;
                                    if (customSettingsService.IsPathwayResidential)
                                    {
                                        this._mainWindowViewModel.GoToScreen(new Views.ResSettings(new ResSettingsViewModel(_mainWindowViewModel)));
                                    }
                                    else
                                    {
                                        this._mainWindowViewModel.GoToScreen(new Views.CsbSettings(new CsbSettingsViewModel(_mainWindowViewModel)));
                                    }
                                }
                            }).Show();
                        }
                        else
                        {
                            // Any Result that is not exactly true leaves the start screen in
                            // place.
                            if (openDatabaseModalDialogResult.Result == true)
                            {
                                Business.Services.CustomSettingsService customSettingsService = Business.Services.ServiceManager.Instance.SharedCustomSettingsService;
                                if (customSettingsService.IsPathwayResidential)
                                {
                                    this._mainWindowViewModel.GoToScreen(new Views.ResSettings(new ResSettingsViewModel(_mainWindowViewModel)));
                                }
                                else
                                {
                                    this._mainWindowViewModel.GoToScreen(new Views.CsbSettings(new CsbSettingsViewModel(_mainWindowViewModel)));
                                }
                            }
                        }
                    }, param => true);
                }
                return _existingScenarioCommand;
            }
        }

        public ICommand ResourcesCommand
        {
            get
            {
                if (_resourcesCommand == null)
                {
                    _resourcesCommand = new RelayCommand(param =>
                    {
                        // A fresh resources view model is built on every execution, so nothing
                        // carries over between visits.
                        _mainWindowViewModel.GoToScreen(new Views.Resources(new ResourcesViewModel(_mainWindowViewModel)));
                    }, param => true);
                }
                return _resourcesCommand;
            }
        }

        #endregion
    }
}
