/*
 * Backs the residential simulation-type tab, where the user picks default or custom settings. Both
 * radio-style properties read and write one shared boolean, "ResSimulation.IsCustom", in the
 * shared custom settings service, so exactly one of them reads true at any time. Each setter
 * notifies both properties, plus chemical-related names that the parent view binds to. The tab
 * validates no fields, so it is complete once one option reads true and no validation messages
 * exist.
 */
using Business.Services;
using Core;
using System;
using System.ComponentModel;

namespace Interface.ViewModels
{
    public class ResSimulationTypeTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        private readonly CustomSettingsService _customSettingsService;

        public override string[] DefaultValidationProperties => new string[] { };

        public override bool IsTabComplete() => (IsSimulationTypeDefault || IsSimulationTypeCustom) && !DoValidationMessagesExist();

        public override bool DoesResetButtonClearAll => false;

        public override bool IsResetButtonEnabled => IsSimulationTypeDefault || IsSimulationTypeCustom;

        /// <summary>
        /// Reset always ends on the default option. Starting from default, setting Default to false
        /// stores custom (true), then setting Custom to false stores false again. Starting from
        /// custom, the first assignment changes nothing and the second stores false.
        /// </summary>
        public override Action ResetTab => () =>
        {
            IsSimulationTypeDefault = false;
            IsSimulationTypeCustom = false;
        };

        public ResSimulationTypeTabViewModel(
            MainWindowViewModel mainWindowViewModel,
            Action<TabViewModelBase, string[]> UpdateParentBindingProperties,
            Pathway pathway
            ) : base(mainWindowViewModel, UpdateParentBindingProperties, pathway)
        {
            _customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
        }

        public bool IsSimulationTypeDefault
        {
            get => !_customSettingsService.GetCustomSetting<bool>("ResSimulation.IsCustom");
            set
            {
                // The comparison with the current value means a repeated click stores and notifies
                // nothing.
                if (value != IsSimulationTypeDefault)
                {
                    _customSettingsService.SetCustomSetting("ResSimulation.IsCustom", !value);
                    NotifyTabPropertiesChanged("IsSimulationTypeDefault", "IsSimulationTypeCustom");
                    NotifyTabPropertiesChanged("IsEditChemicalEnabled", "IsAddChemicalEnabled");
                    NotifyTabPropertiesChanged("SelectedChemical");
                }
            }
        }

        public bool IsSimulationTypeCustom
        {
            get => _customSettingsService.GetCustomSetting<bool>("ResSimulation.IsCustom");
            set
            {
                if (value != IsSimulationTypeCustom)
                {
                    _customSettingsService.SetCustomSetting("ResSimulation.IsCustom", value);
                    NotifyTabPropertiesChanged("IsSimulationTypeDefault", "IsSimulationTypeCustom");
                    NotifyTabPropertiesChanged("IsEditChemicalEnabled", "IsAddChemicalEnabled");
                    NotifyTabPropertiesChanged("SelectedChemical");
                }
            }
        }

        #region InputValidation

        public string this[string propertyName] => _validationMessages.ContainsKey(propertyName) ? _validationMessages[propertyName]?.Message : null;

        /// <summary>
        /// No property of this tab is validated, so this always returns null.
        /// </summary>
        public override ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName)
        {
            ValidationResultTypeAndMessage? validationObject = null;
            return validationObject;
        }

        #endregion
    }
}
