/*
 * Converts an air residence time typed in minutes into an hourly air exchange rate, recomputing
 * the rate from the raw text on every read. Setting AirResidenceTime raises change notices for
 * both the input and the derived rate. ValidationErrorMessage supplies the warning or error that
 * the base class keeps in _validationMessages, and that store drives both IsSaveAvailable and the
 * IDataErrorInfo indexer. Save closes the dialog with false and Cancel with true.
 */
using Core;
using ModalDialog;
using Resources.Helpers;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Interface.ViewModels
{
    public class CalculateAirExchangeRateDialogViewModel : DialogViewModelBase, IDataErrorInfo
    {
        public override string[] DefaultValidationProperties => [nameof(AirResidenceTime)];
        public IModalDialog ModalDialog { get; set; }
        public bool IsSaveAvailable => !DoValidationMessagesExist();

        private ICommand? _saveCommand, _cancelCommand;

        private string? _airResidenceTime;
        public string? AirResidenceTime
        { 
            get => _airResidenceTime;
            set
            {
                if (value != _airResidenceTime)
                {
                    _airResidenceTime = value;
                    NotifyDialogPropertiesChanged(nameof(AirResidenceTime));
                    // The rate has no backing field, so this notice is what makes a bound display
                    // recompute it.
                    NotifyDialogPropertiesChanged(nameof(AirExchangeRate));
                }
            }
        } 
        public string? AirExchangeRate
        {
            get
            {
                double airResidenceTime = 0;
                // Blank or whitespace text, or text that double.TryParse rejects, yields no rate.
                // For example, "30" gives 60 / 30 = 2 and "15" gives 4.
                var validAirResidenceTime = !string.IsNullOrEmpty(AirResidenceTime?.Trim()) && double.TryParse(AirResidenceTime, out airResidenceTime) && airResidenceTime > 0;
                
                if (validAirResidenceTime)
                {
                    /* Convert the air residence time from minutes to hours. Since the air exchange rate is the inverse of the air residence time,
                     * the air exchange rate per hour is the air exchange rate per minute multiplied by 60. */
                    return (60.0 / airResidenceTime).ToRoundedString(4);
                }

                // A null result leaves the rate display empty until the input parses to a number above 0.
                return null;
            }
        }
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    // The flag passed to Close is the only difference between Save and Cancel; its
                    // meaning is defined by the IModalDialog implementation.
                    _saveCommand = new RelayCommand(param => this.ModalDialog.Close(false), param => true);
                }
                return _saveCommand;
            }
        }
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new RelayCommand(param => this.ModalDialog.Close(true), param => true);
                }
                return _cancelCommand;
            }
        }
        /// <summary>
        /// Returns the message the base class stored for the property. A warning entry carries no
        /// Message, so an empty field returns null and shows no error text.
        /// </summary>
        public string this[string propertyName] { get => _validationMessages.ContainsKey(propertyName) ? _validationMessages[propertyName]?.Message : null; }
        public override ValidationResultTypeAndMessage? ValidationErrorMessage(string? propertyName)
        {
            ValidationResultTypeAndMessage? message = null;

            switch (propertyName)
            {
                case nameof(AirResidenceTime):
                    if (string.IsNullOrEmpty(AirResidenceTime?.Trim()))
                    {
                        // An empty field is recorded as a warning with no text.
                        message = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Warning
                        };
                    }
                    else if (!AirResidenceTime.IsValidDouble() || !AirResidenceTime!.IsAboveLowerBound(0))
                    {
                        // Covers text that is not a double, and numbers that are not above 0 such
                        // as "0" or "-2".
                        message = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Error,
                            Message = "Please enter a valid air residence time" + Environment.NewLine + "(number > 0)"
                        };
                    }
                    break;
            }

            return message;
        }
    }
}
