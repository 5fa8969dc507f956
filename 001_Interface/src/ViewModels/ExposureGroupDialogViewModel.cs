/*
 * Holds the six text fields for one exposure group while the dialog is open and checks each one on
 * demand. The fields are the group name, total body surface area, hand surface area, body weight,
 * daily breathing rate and shower and bathroom breathing rate. The fields start from the
 * constructor, change through the property setters, and are checked through ValidationErrorMessage
 * by property name. Those results reach the view through the IDataErrorInfo indexer and
 * IsSaveAvailable. Save and Cancel both close the dialog through ModalDialog, which must be
 * assigned before either command runs.
 */
using Business.Services;
using Core;
using ModalDialog;
using System;
using System.ComponentModel;
using Resources;
using Resources.Helpers;
using System.Windows.Input;

namespace Interface.ViewModels
{
    public class ExposureGroupDialogViewModel : DialogViewModelBase, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Every measure is kept as raw text, so any typed input, numeric or not, can be stored and
        /// then reported by validation without a conversion failing first.
        /// </summary>
        private string _exposureGroup;
        private string _totalBodySurfaceArea;
        private string _handSurfaceArea;
        private string _bodyWeight;
        private string _dailyBreathingRate;
        private string _showerBathroomBreathingRate;

        private ICommand _saveCommand;
        private ICommand _cancelCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the initial values straight into the fields, so no change notification or
        /// validation happens here, and ModalDialog is still unset.
        /// </summary>
        public ExposureGroupDialogViewModel(string exposureGroup, string totalBodySurfaceArea, string handSurfaceArea, string bodyWeight, string dailyBreathingRate, string showerBathroomBreathingRate)
        {
            _exposureGroup = exposureGroup;
            _totalBodySurfaceArea = totalBodySurfaceArea;
            _handSurfaceArea = handSurfaceArea;
            _bodyWeight = bodyWeight;
            _dailyBreathingRate = dailyBreathingRate;
            _showerBathroomBreathingRate = showerBathroomBreathingRate;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each name listed here must have a matching case in ValidationErrorMessage, because a
        /// name without a case falls through the switch and validates to null.
        /// </summary>
        public override string[] DefaultValidationProperties => new string[]
        {
            nameof(ExposureGroup),
            nameof(TotalBodySurfaceArea),
            nameof(HandSurfaceArea),
            nameof(BodyWeight),
            nameof(DailyBreathingRate),
            nameof(ShowerBathroomBreathingRate)
        };

        public IModalDialog ModalDialog { get; set; }

        /// <summary>
        /// Reports save as available only when DoValidationMessagesExist finds no stored validation
        /// messages.
        /// </summary>
        public bool IsSaveAvailable
        {
            get
            {
                return !DoValidationMessagesExist();
            }
        }

        public string ExposureGroup
        {
            get { return _exposureGroup; }
            set
            {
                // Uses an ordinal string comparison, so typing the same text again raises no
                // notification; any actual change, including whitespace, does.
                if (value != _exposureGroup)
                {
                    _exposureGroup = value;
                    NotifyDialogPropertiesChanged(nameof(ExposureGroup));
                }
            }
        }

        public string TotalBodySurfaceArea
        {
            get { return _totalBodySurfaceArea; }
            set
            {
                if (value != _totalBodySurfaceArea)
                {
                    _totalBodySurfaceArea = value;
                    NotifyDialogPropertiesChanged(nameof(TotalBodySurfaceArea));
                }
            }
        }

        public string HandSurfaceArea
        {
            get { return _handSurfaceArea; }
            set
            {
                if (value != _handSurfaceArea)
                {
                    _handSurfaceArea = value;
                    NotifyDialogPropertiesChanged(nameof(HandSurfaceArea));
                }
            }
        }

        public string BodyWeight
        {
            get { return _bodyWeight; }
            set
            {
                if (value != _bodyWeight)
                {
                    _bodyWeight = value;
                    NotifyDialogPropertiesChanged(nameof(BodyWeight));
                }
            }
        }

        public string DailyBreathingRate
        {
            get { return _dailyBreathingRate; }
            set
            {
                if (value != _dailyBreathingRate)
                {
                    _dailyBreathingRate = value;
                    NotifyDialogPropertiesChanged(nameof(DailyBreathingRate));
                }
            }
        }

        public string ShowerBathroomBreathingRate
        {
            get { return _showerBathroomBreathingRate; }
            set
            {
                if (value != _showerBathroomBreathingRate)
                {
                    _showerBathroomBreathingRate = value;
                    NotifyDialogPropertiesChanged(nameof(ShowerBathroomBreathingRate));
                }
            }
        }

        #endregion

        #region Command Properties

        /// <summary>
        /// Closes without the Canceled flag, and its can-execute predicate always returns true; the
        /// entered values stay in the fields after closing.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand ?? (_saveCommand = new RelayCommand(
                    param => { ModalDialog.Close(); },
                    param => true)
                );
            }
        }

        /// <summary>
        /// Differs from SaveCommand only by passing Canceled: true to Close.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(
                    param => { ModalDialog.Close(Canceled: true); },
                    param => true)
                );
            }
        }

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Returns the stored message text for the property, or null when nothing is stored.
        /// Empty-field warnings carry no Message, so they also yield null text.
        /// </summary>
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
        /// Classifies one property's text as fine (null), Warning or Error. Empty or
        /// whitespace-only text gives a Warning with no message. Text that fails IsValidDouble or
        /// IsAboveLowerBound(0.0) gives an Error with a message. For example, "  " gives a Warning,
        /// while "abc" and "-1" each give an Error. Unknown property names return null.
        /// </summary>
        public override ViewModelBase.ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName)
        {
            ValidationResultTypeAndMessage? validationMessage = null;
            switch (propertyName)
            {
                case nameof(ExposureGroup):
                    // The group name is only checked for presence; any non-blank text passes, with
                    // no numeric rules.
                    if (string.IsNullOrEmpty(ExposureGroup?.Trim()))
                        validationMessage = new ValidationResultTypeAndMessage() { ValidationResultType = ViewModelBase.ValidationResultType.Warning };
                    break;
                case nameof(TotalBodySurfaceArea):
                    // The ?. before Trim makes a null value count as empty, so null gives a
                    // Warning rather than an exception. The number checks run only on non-blank
                    // text.
                    if (string.IsNullOrEmpty(TotalBodySurfaceArea?.Trim()))
                        validationMessage = new ValidationResultTypeAndMessage() { ValidationResultType = ViewModelBase.ValidationResultType.Warning };
                    else if (!TotalBodySurfaceArea.IsValidDouble() || !TotalBodySurfaceArea.IsAboveLowerBound(0.0))
                        validationMessage = new ValidationResultTypeAndMessage() { ValidationResultType = ViewModelBase.ValidationResultType.Error, Message = "Please enter a valid total body surface area" + Environment.NewLine + "(number > 0)" };
                    break;
                case nameof(HandSurfaceArea):
                    if (string.IsNullOrEmpty(HandSurfaceArea?.Trim()))
                        validationMessage = new ValidationResultTypeAndMessage() { ValidationResultType = ViewModelBase.ValidationResultType.Warning };
                    else if (!HandSurfaceArea.IsValidDouble() || !HandSurfaceArea.IsAboveLowerBound(0.0))
                        validationMessage = new ValidationResultTypeAndMessage() { ValidationResultType = ViewModelBase.ValidationResultType.Error, Message = "Please enter a valid hand surface area" + Environment.NewLine + "(number > 0)" };
                    break;
                case nameof(BodyWeight):
                    if (string.IsNullOrEmpty(BodyWeight?.Trim()))
                        validationMessage = new ValidationResultTypeAndMessage() { ValidationResultType = ViewModelBase.ValidationResultType.Warning };
                    else if (!BodyWeight.IsValidDouble() || !BodyWeight.IsAboveLowerBound(0.0))
                        validationMessage = new ValidationResultTypeAndMessage() { ValidationResultType = ViewModelBase.ValidationResultType.Error, Message = "Please enter a valid body weight" + Environment.NewLine + "(number > 0)" };
                    break;
                case nameof(DailyBreathingRate):
                    if (string.IsNullOrEmpty(DailyBreathingRate?.Trim()))
                        validationMessage = new ValidationResultTypeAndMessage() { ValidationResultType = ViewModelBase.ValidationResultType.Warning };
                    else if (!DailyBreathingRate.IsValidDouble() || !DailyBreathingRate.IsAboveLowerBound(0.0))
                        validationMessage = new ValidationResultTypeAndMessage() { ValidationResultType = ViewModelBase.ValidationResultType.Error, Message = "Please enter a valid daily breathing rate" + Environment.NewLine + "(number > 0)" };
                    break;
                case nameof(ShowerBathroomBreathingRate):
                    // Same rules as the other measures; the message line break falls inside the
                    // label rather than before "(number > 0)" as in the others.
                    if (string.IsNullOrEmpty(ShowerBathroomBreathingRate?.Trim()))
                        validationMessage = new ValidationResultTypeAndMessage() { ValidationResultType = ViewModelBase.ValidationResultType.Warning };
                    else if (!ShowerBathroomBreathingRate.IsValidDouble() || !ShowerBathroomBreathingRate.IsAboveLowerBound(0.0))
                        validationMessage = new ValidationResultTypeAndMessage() { ValidationResultType = ViewModelBase.ValidationResultType.Error, Message = "Please enter a valid shower and bathroom" + Environment.NewLine + "breathing rate (number > 0)" };
                    break;
            }
            // Null here means no issue was found, or the property name had no case.
            return validationMessage;
        }

        #endregion
    }
}
