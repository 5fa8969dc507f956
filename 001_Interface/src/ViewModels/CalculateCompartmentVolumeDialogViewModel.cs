/*
 * Computes a compartment volume as either length times width or a floor area, multiplied by
 * height, entered in feet or meters. Length and Width are one way to give the footprint and Area
 * is the other; their setters clear each other, so only one form holds text at a time. Volume is
 * recomputed from the raw strings on every read and divided by a conversion factor when the unit
 * is "ft", so the result is in cubic meters. Validation mirrors that either-or rule, and Save and
 * Cancel close the dialog with false and true respectively.
 */
using Core;
using ModalDialog;
using Resources.Helpers;
using System;
using System.ComponentModel;
using System.Security.Policy;
using System.Windows.Input;

namespace Interface.ViewModels
{
    public class CalculateCompartmentVolumeDialogViewModel : DialogViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// All four inputs are listed because the warning for each footprint field depends on the
        /// others.
        /// </summary>
        public override string[] DefaultValidationProperties => [nameof(Length), nameof(Width), nameof(Area), nameof(Height)];
        public IModalDialog ModalDialog { get; set; }
        public bool IsSaveAvailable => !DoValidationMessagesExist();

        private ICommand? _saveCommand, _cancelCommand;

        /// <summary>
        /// Only the exact string "ft" triggers the conversion; any other value is treated as
        /// meters, with a factor of 1.
        /// </summary>
        private string _unitSystem = "ft";
        public string UnitSystem
        {
            get => _unitSystem;
            set
            {
                if (value != _unitSystem)
                {
                    _unitSystem = value;
                    NotifyDialogPropertiesChanged(nameof(UnitSystem));
                    // Changing units changes the suffixes and the conversion factor, so the unit
                    // labels, the input fields and Volume are all re-announced even though no
                    // input text changes.
                    NotifyDialogPropertiesChanged(nameof(UnitSystemSquared));
                    NotifyDialogPropertiesChanged(nameof(Area));
                    NotifyDialogPropertiesChanged(nameof(Length));
                    NotifyDialogPropertiesChanged(nameof(Width));
                    NotifyDialogPropertiesChanged(nameof(Volume));
                }
            }
        }
        /// <summary>
        /// Appends a superscript two for the area unit label, for example "ft²".
        /// </summary>
        public string UnitSystemSquared => UnitSystem + "²";
        private string? _length;
        public string? Length
        { 
            get => _length;
            set
            {
                if (value != _length)
                {
                    // Area is cleared before _length is assigned because Area's setter calls
                    // Length = null. That call does nothing while _length still holds its old
                    // value, which is null whenever Area had text, but it would erase the new
                    // value if that were already stored. When Area is already null, this line is a
                    // no-op.
                    Area = null;

                    _length = value;
                    NotifyDialogPropertiesChanged(nameof(Length));

                    NotifyDialogPropertiesChanged(nameof(Area));
                    NotifyDialogPropertiesChanged(nameof(Volume));
                }
            }
        }
        private string? _width;
        public string? Width
        {
            get => _width;
            set
            {
                if (value != _width)
                {
                    // Same ordering as Length: clearing Area first keeps its setter's Width = null
                    // from overwriting the new width.
                    Area = null;

                    _width = value;
                    NotifyDialogPropertiesChanged(nameof(Width));

                    NotifyDialogPropertiesChanged(nameof(Area));
                    NotifyDialogPropertiesChanged(nameof(Volume));
                }
            }
        }
        private string? _area;
        public string? Area
        { 
            get => _area;
            set
            {
                if (value != _area)
                {
                    // Length and Width are cleared before _area is assigned. Their setters call
                    // Area = null, which is a no-op only while _area still holds its old value, so
                    // storing the new area first would let them erase it.
                    Length = null;
                    Width = null;

                    _area = value;
                    NotifyDialogPropertiesChanged(nameof(Area));

                    NotifyDialogPropertiesChanged(nameof(Length));
                    NotifyDialogPropertiesChanged(nameof(Width));
                    NotifyDialogPropertiesChanged(nameof(Volume));
                }
            }
        }
        private string? _height;
        public string? Height
        {
            get => _height;
            set
            {
                if (value != _height)
                {
                    _height = value;
                    NotifyDialogPropertiesChanged(nameof(Height));

                    // Height feeds only the volume, so it clears none of the footprint fields.
                    NotifyDialogPropertiesChanged(nameof(Volume));
                }
            }
        }
        public string? Volume
        {
            get
            {
                double length = 0;
                double width = 0;
                double area = 0;
                double height = 0;
                // 35.31467011169671 is the number of cubic feet in a cubic meter, so feet input is
                // converted to cubic meters; meters keep a factor of 1.
                var toMetric = _unitSystem == "ft" ? 35.31467011169671 : 1;

                // Each flag needs non-blank text that double.TryParse accepts.
                var validLength = !string.IsNullOrEmpty(Length?.Trim()) && double.TryParse(Length, out length);
                var validWidth = !string.IsNullOrEmpty(Width?.Trim()) && double.TryParse(Width, out width);
                var validArea = !string.IsNullOrEmpty(Area?.Trim()) && double.TryParse(Area, out area);
                var validHeight = !string.IsNullOrEmpty(Height?.Trim()) && double.TryParse(Height, out height);
                // & binds tighter than |, so this reads ((length and width) or area) and height,
                // with nothing short-circuited. For example, Length "3", empty Width, empty Area
                // and Height "8" give false and a null volume.
                if ((validLength & validWidth | validArea) & validHeight)
                {
                    // Area takes precedence when it parses, although the setters normally keep
                    // only one footprint form filled. Example in feet: Area 100 and Height 8 give
                    // 800 / 35.31467 ≈ 22.653 cubic meters before ToRoundedString(4).
                    if (validArea) 
                    {
                        return (area * height / toMetric).ToRoundedString(4);
                    }
                    else 
                    {
                        // Example in meters: 3 × 4 × 2.5 = 30, divided by 1, gives 30.
                        return (length * width * height / toMetric).ToRoundedString(4);
                    }
                }

                return null;
            }
        }
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    // Save closes with false and Cancel with true; the meaning of the flag belongs
                    // to the IModalDialog implementation.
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
        /// Returns the message the base class stored for the property; warning entries have no
        /// Message, so they yield null.
        /// </summary>
        public string this[string propertyName] { get => _validationMessages.ContainsKey(propertyName) ? _validationMessages[propertyName]?.Message : null; }
        public override ValidationResultTypeAndMessage? ValidationErrorMessage(string? propertyName)
        {
            ValidationResultTypeAndMessage? message = null;
            // The four parse flags are computed up front for every property because each footprint
            // field's warning depends on whether the other form is usable; the parsed numbers
            // themselves are discarded.
            var validLength = !string.IsNullOrEmpty(Length?.Trim()) && double.TryParse(Length, out double length);
            var validWidth = !string.IsNullOrEmpty(Width?.Trim()) && double.TryParse(Width, out double width);
            var validArea = !string.IsNullOrEmpty(Area?.Trim()) && double.TryParse(Area, out double area);
            var validHeight = !string.IsNullOrEmpty(Height?.Trim()) && double.TryParse(Height, out double height);
            switch (propertyName)
            {
                case nameof(Length):
                    // A blank Length is only a warning when Area does not parse; with a usable
                    // Area, for example "12", a blank Length gets no message at all.
                    if (string.IsNullOrEmpty(Length?.Trim()) && !validArea)
                    {
                        message = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Warning
                        };
                    }
                    else if (!Length.IsValidDoubleOrEmpty())
                    {
                        // IsValidDoubleOrEmpty lets blank text through, so this error fires only
                        // for non-empty text that is not numeric.
                        message = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Error,
                            Message = "Please enter a valid length" + Environment.NewLine + "(number > 0)"
                        };
                    }
                    else if (validLength && (!Length!.IsAboveLowerBound(0)))
                    {
                        // Parsable values that are not above 0, such as "0" or "-3", are rejected;
                        // the validLength guard keeps this check off blank text.
                        message = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Error,
                            Message = "Please enter a valid length" + Environment.NewLine + "(number > 0)"
                        };
                    }
                    break;
                case nameof(Width):
                    // Width follows the same rules as Length, with Area as the alternative.
                    if (string.IsNullOrEmpty(Width?.Trim()) && !validArea)
                    {
                        message = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Warning
                        };
                    }
                    else if (!Width.IsValidDoubleOrEmpty())
                    {
                        message = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Error,
                            Message = "Please enter a valid width" + Environment.NewLine + "(number > 0)"
                        };
                    }
                    else if (validWidth && (!Width!.IsAboveLowerBound(0)))
                    {
                        message = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Error,
                            Message = "Please enter a valid width" + Environment.NewLine + "(number > 0)"
                        };
                    }
                    break;
                case nameof(Area):
                    // A blank Area is acceptable only when both Length and Width parse; if either
                    // is missing, the footprint is incomplete and Area gets a warning.
                    if (string.IsNullOrEmpty(Area?.Trim()) && (!(validLength && validWidth)))
                    {
                        message = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Warning
                        };
                    }
                    else if (!Area.IsValidDoubleOrEmpty())
                    {
                        message = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Error,
                            Message = "Please enter a valid area" + Environment.NewLine + "(number > 0)"
                        };
                    }
                    else if (validArea && (!Area!.IsAboveLowerBound(0)))
                    {
                        message = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Error,
                            Message = "Please enter a valid area" + Environment.NewLine + "(number > 0)"
                        };
                    }
                    break;
                case nameof(Height):
                    // Height has no alternative input, so blank text is always at least a warning.
                    if (string.IsNullOrEmpty(Height?.Trim()))
                    {
                        message = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Warning
                        };
                    }
                    else if (!Height.IsValidDouble() || !Height!.IsAboveLowerBound(0))
                    {
                        // Text that is not numeric and values not above 0 share one error message.
                        message = new ValidationResultTypeAndMessage()
                        {
                            ValidationResultType = ValidationResultType.Error,
                            Message = "Please enter a valid height" + Environment.NewLine + "(number > 0)"
                        };
                    }
                    break;
            }

            return message;
        }
    }
}
