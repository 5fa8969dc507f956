/*
 * Offers a choice between starting a residential scenario and a communal shower or bathroom
 * scenario. Each choice closes the dialog through ModalDialog with a different integer result
 * taken from NewScenarioMenuDialogResult. The IDataErrorInfo members are present, but
 * ValidationErrorMessage never reports anything, so the indexer only reflects whatever messages
 * the base already holds.
 */
using ModalDialog;
using System.ComponentModel;
using System.Windows.Input;
using Resources.Helpers;

namespace Interface.ViewModels
{
    public class NewScenarioMenuDialogViewModel : DialogViewModelBase, IDataErrorInfo
    {
        #region Commands

        private ICommand _residentialScenarioCommand;
        private ICommand _communalShowerOrBathroomScenarioCommand;

        #endregion

        #region Constructors

        public NewScenarioMenuDialogViewModel()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Must be assigned before either command runs, because both commands call Close on it.
        /// </summary>
        public IModalDialog ModalDialog { get; set; }

        #endregion

        #region Command Properties

        public ICommand ResidentialScenarioCommand
        {
            get
            {
                // Closes with result 1. The can-execute predicate always returns true, so the
                // choice is never disabled.
                return _residentialScenarioCommand ?? (_residentialScenarioCommand = new RelayCommand(
                    param => { ModalDialog.Close(dialogResult: (int)NewScenarioMenuDialogResult.ResidentialScenario); },
                    param => true)
                );
            }
        }

        public ICommand CommunalShowerOrBathroomScenarioCommand
        {
            get
            {
                // Closes with result 2; otherwise it works like ResidentialScenarioCommand.
                return _communalShowerOrBathroomScenarioCommand ?? (_communalShowerOrBathroomScenarioCommand = new RelayCommand(
                    param => { ModalDialog.Close(dialogResult: (int)NewScenarioMenuDialogResult.CommunalShowerOrBathroomScenario); },
                    param => true)
                );
            }
        }

        /// <summary>
        /// Values start at 1, so neither choice maps to 0. Their integer values are what Close
        /// passes back, so renumbering them changes what the dialog returns.
        /// </summary>
        public enum NewScenarioMenuDialogResult
        {
            ResidentialScenario = 1,
            CommunalShowerOrBathroomScenario = 2
        }

        #endregion

        #region IDataErrorInfo Members

        public string this[string propertyName]
        {
            get
            {
                return _validationMessages.ContainsKey(propertyName) ? (_validationMessages[propertyName]?.Message) : null;
            }
        }

        #endregion

        #region Validation Methods

        /// <summary>
        /// Always returns null for every property name, so this dialog raises neither warnings nor
        /// errors.
        /// </summary>
        public override ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName)
        {
            ValidationResultTypeAndMessage? validationMessage = null;
            return validationMessage;
        }

        #endregion
    }
}
