/*
 * Exposes the seven activity-duration inputs as strings that are read from and written straight to
 * a shared custom-settings store, with no local backing fields. Defaults come from a duration
 * service at construction, and again when the facility type changes or a reset is requested. When
 * the facility is bathroom-only, the four shower-related defaults become empty strings. Validation
 * treats an empty field as a warning and non-numeric or negative text as an error, and it skips
 * shower fields when there is no communal shower. Completeness, the reset button's state and the
 * reset action all compare current settings against the recorded defaults, and the reset writes to
 * the database once at the end.
 */
using System;
using System.ComponentModel;

using Business.Services;
using Core;

namespace Interface.ViewModels
{
    public class ActivityDurationsTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        #region fields
        /// <summary>
        /// Shared store behind every property on this tab; all reads and writes go through it.
        /// </summary>
        private readonly CustomSettingsService _customSettingsService;
        /// <summary>
        /// Used only to fetch the default durations.
        /// </summary>
        private readonly CsbActivityDurationService _csbActivityDurationService;
        #endregion //fields

        #region properties

        /// <summary>
        /// Names of every input checked by ValidationErrorMessage. Each string must match both a
        /// property name and a validation branch, because the same strings also key the default
        /// lookups. A new array is built on each read.
        /// </summary>
        public override string[] DefaultValidationProperties
        {
            get
            {
                return new string[] {
                    "ShowerDurationMean",
                    "ShowerDurationStandardDeviation",
                    "AverageTimeInLockerRoomBeforeShower",
                    "AverageTimeInLockerRoomAfterShower",
                    "AverageTimeInBathroomForBathroomOnlyVisits",
                    "BathroomSinkUseDurationMean",
                    "BathroomSinkUseDurationStandardDeviation"
                };
            }
        }

        #region parameters

        /// <summary>
        /// Gets and sets the shower duration mean
        /// </summary>
        public string ShowerDurationMean
        {
            // Reads from the shared store on every access, so a value changed elsewhere under this
            // key shows up here without any notification from this class.
            get => _customSettingsService.GetCustomSetting<string>("CsbActivityDurationParameters.ShowerDurationMean");
            // Assigning the value already stored does nothing: there is no write to the store and
            // no change notification.
            set
            {
                if (value != ShowerDurationMean)
                {
                    // Text that does not parse as a number is still stored as typed;
                    // ValidationErrorMessage is what flags it as an error.
                    var isDouble = double.TryParse(value, out var result);

                    if (isDouble)
                    {
                        // Rewrites only exponent-style input containing e or E, and only when its
                        // four- and five-place forms differ; the four-place form is then stored
                        // instead of the typed text. Plain text such as 1.23456 has no e, so it is
                        // always stored exactly as typed.
                        if (result.ToRoundedString(4) != result.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = result.ToRoundedString(4);
                        }
                    }

                    // The settings key here matches the property name, but several of the other
                    // inputs use shorter keys.
                    _customSettingsService.SetCustomSetting("CsbActivityDurationParameters.ShowerDurationMean", value);

                    // Raised after the store is updated, so anything that re-reads the property on
                    // notification sees the new value.
                    NotifyTabPropertiesChanged(new[] { "ShowerDurationMean" });
                }
            }
        }

        /// <summary>
        /// Gets and sets the shower duration standard deviation
        /// </summary>
        public string ShowerDurationStandardDeviation
        {
            // Same read-through pattern as the mean, under its own key.
            get => _customSettingsService.GetCustomSetting<string>("CsbActivityDurationParameters.ShowerDurationStandardDeviation");
            set
            {
                if (value != ShowerDurationStandardDeviation)
                {
                    var isDouble = double.TryParse(value, out var result);

                    if (isDouble)
                    {
                        // Same exponent-only rounding as the shower mean; text without an exponent
                        // is stored unchanged.
                        if (result.ToRoundedString(4) != result.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = result.ToRoundedString(4);
                        }
                    }

                    _customSettingsService.SetCustomSetting("CsbActivityDurationParameters.ShowerDurationStandardDeviation", value);

                    NotifyTabPropertiesChanged(new[] { "ShowerDurationStandardDeviation" });
                }
            }
        }

        /// <summary>
        /// Gets and sets the average time in the locker room before a shower
        /// </summary>
        public string AverageTimeInLockerRoomBeforeShower
        {
            // The settings key is AverageTimeBeforeShower, not the property name; renaming either
            // side breaks the link between this field and its stored value.
            get => _customSettingsService.GetCustomSetting<string>("CsbActivityDurationParameters.AverageTimeBeforeShower");
            set
            {
                if (value != AverageTimeInLockerRoomBeforeShower)
                {
                    var isDouble = double.TryParse(value, out var result);

                    if (isDouble)
                    {
                        if (result.ToRoundedString(4) != result.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = result.ToRoundedString(4);
                        }
                    }

                    // Writes under the shorter key read above, while the notification below uses
                    // the property name the view binds to.
                    _customSettingsService.SetCustomSetting("CsbActivityDurationParameters.AverageTimeBeforeShower", value);

                    NotifyTabPropertiesChanged(new[] { "AverageTimeInLockerRoomBeforeShower" });
                }
            }
        }

        /// <summary>
        /// Gets and sets the average time in the locker room after a shower
        /// </summary>
        public string AverageTimeInLockerRoomAfterShower
        {
            // Stored under AverageTimeAfterShower, mirroring the before-shower input.
            get => _customSettingsService.GetCustomSetting<string>("CsbActivityDurationParameters.AverageTimeAfterShower");
            set
            {
                if (value != AverageTimeInLockerRoomAfterShower)
                {
                    var isDouble = double.TryParse(value, out var result);

                    if (isDouble)
                    {
                        if (result.ToRoundedString(4) != result.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = result.ToRoundedString(4);
                        }
                    }

                    _customSettingsService.SetCustomSetting("CsbActivityDurationParameters.AverageTimeAfterShower", value);

                    NotifyTabPropertiesChanged(new[] { "AverageTimeInLockerRoomAfterShower" });
                }
            }
        }

        /// <summary>
        /// Gets and sets the average time in the bathroom for bathroom-only visits
        /// </summary>
        public string AverageTimeInBathroomForBathroomOnlyVisits
        {
            // Stored under AverageTimeBathroomOnlyVisit; unlike the shower inputs, this value is
            // kept and validated for every facility type.
            get => _customSettingsService.GetCustomSetting<string>("CsbActivityDurationParameters.AverageTimeBathroomOnlyVisit");
            set
            {
                if (value != AverageTimeInBathroomForBathroomOnlyVisits)
                {
                    var isDouble = double.TryParse(value, out var result);

                    if (isDouble)
                    {
                        if (result.ToRoundedString(4) != result.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = result.ToRoundedString(4);
                        }
                    }

                    _customSettingsService.SetCustomSetting("CsbActivityDurationParameters.AverageTimeBathroomOnlyVisit", value);

                    NotifyTabPropertiesChanged(new[] { "AverageTimeInBathroomForBathroomOnlyVisits" });
                }
            }
        }

        /// <summary>
        /// Gets and sets the bathroom sink use duration mean
        /// </summary>
        public string BathroomSinkUseDurationMean
        {
            // The key BathroomSinkDurationMean drops the word Use that appears in the property
            // name.
            get => _customSettingsService.GetCustomSetting<string>("CsbActivityDurationParameters.BathroomSinkDurationMean");
            set
            {
                if (value != BathroomSinkUseDurationMean)
                {
                    var isDouble = double.TryParse(value, out var result);

                    if (isDouble)
                    {
                        if (result.ToRoundedString(4) != result.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = result.ToRoundedString(4);
                        }
                    }

                    _customSettingsService.SetCustomSetting("CsbActivityDurationParameters.BathroomSinkDurationMean", value);

                    NotifyTabPropertiesChanged(new[] { "BathroomSinkUseDurationMean" });
                }
            }
        }


        /// <summary>
        /// Gets and sets the bathroom sink use duration standard deviation
        /// </summary>
        public string BathroomSinkUseDurationStandardDeviation
        {
            // The key BathroomSinkDurationStandardDeviation also omits Use.
            get => _customSettingsService.GetCustomSetting<string>("CsbActivityDurationParameters.BathroomSinkDurationStandardDeviation");
            set
            {
                if (value != BathroomSinkUseDurationStandardDeviation)
                {
                    var isDouble = double.TryParse(value, out var result);

                    if (isDouble)
                    {
                        if (result.ToRoundedString(4) != result.ToRoundedString(5) && value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            value = result.ToRoundedString(4);
                        }
                    }

                    _customSettingsService.SetCustomSetting("CsbActivityDurationParameters.BathroomSinkDurationStandardDeviation", value);

                    NotifyTabPropertiesChanged(new[] { "BathroomSinkUseDurationStandardDeviation" });
                }
            }
        }
        #endregion //parameters

        /// <summary>
        /// Recomputed from the store on every read rather than cached, so it reflects the facility
        /// type at the moment validation, defaults or completeness are evaluated. It is true
        /// whenever the bathroom-only flag is false.
        /// </summary>
        public bool HasCommunalShower { get => !_customSettingsService.GetCustomSetting<bool>("CsbSimulation.IsFacilityTypeBathroomOnly"); }
        #endregion // properties

        #region Interface implementation

        #region IDataErrorInfo
        public string this[string propertyName]
        {
            get
            {
                // Looks up the result recorded for the property in the base class's message table;
                // a property with no entry yields null, meaning no error text.
                var validationError = _validationMessages.ContainsKey(propertyName) ? _validationMessages[propertyName] : null;
                // A warning built by ValidationErrorMessage has no Message set, so an empty field
                // recorded as a warning also returns null text here.
                return validationError == null ? null : validationError.Value.Message;
            }
        }

        /// <summary>
        /// Returns null when the field is acceptable or the name is not one of the seven inputs.
        /// Otherwise, an empty field gives a Warning with no message, and text that is not a number
        /// or is below zero gives an Error with a message. Each branch re-reads the property, so
        /// the check uses the value currently in the settings store.
        /// </summary>
        public override ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName)
        {
            ValidationResultTypeAndMessage? resultTypeAndMessage = null;

            // Shower Duration Mean
            if (propertyName == "ShowerDurationMean")
            {
                // Shower fields are only checked when there is a communal shower; for
                // bathroom-only facilities they return null even if they hold invalid text.
                if (HasCommunalShower)
                {
                    // Empty counts as a warning rather than an error, separating a field still to
                    // be filled from one filled wrongly.
                    if (string.IsNullOrEmpty(ShowerDurationMean))
                    {
                        resultTypeAndMessage = new ValidationResultTypeAndMessage
                        {
                            ValidationResultType = ValidationResultType.Warning
                        };
                    }
                    else if (!ShowerDurationMean.IsValidDouble() || !ShowerDurationMean.IsAboveLowerBound(0, true))
                    {
                        // Reached for text such as abc or -1; the message tells the user that zero
                        // itself is accepted.
                        resultTypeAndMessage = new ValidationResultTypeAndMessage
                        {
                            ValidationResultType = ValidationResultType.Error,
                            Message = "Please enter a valid shower duration mean (number ≥ 0)."
                        };
                    }
                }
            }
            // Shower Duration StandardDeviation
            else if (propertyName == "ShowerDurationStandardDeviation")
            {
                // Same rule as the mean: skipped entirely without a communal shower.
                if (HasCommunalShower)
                {
                    if (string.IsNullOrEmpty(ShowerDurationStandardDeviation))
                    {
                        resultTypeAndMessage = new ValidationResultTypeAndMessage
                        {
                            ValidationResultType = ValidationResultType.Warning
                        };
                    }
                    else if (!ShowerDurationStandardDeviation.IsValidDouble() || !ShowerDurationStandardDeviation.IsAboveLowerBound(0, true))
                    {
                        resultTypeAndMessage = new ValidationResultTypeAndMessage
                        {
                            ValidationResultType = ValidationResultType.Error,
                            Message = "Please enter a valid shower duration standard deviation (number ≥ 0)."
                        };
                    }
                }
            }
            //Average time in locker room before shower
            else if (propertyName == "AverageTimeInLockerRoomBeforeShower")
            {
                // Locker-room time before showering is likewise checked only when a communal
                // shower exists.
                if (HasCommunalShower)
                {
                    if (string.IsNullOrEmpty(AverageTimeInLockerRoomBeforeShower))
                    {
                        resultTypeAndMessage = new ValidationResultTypeAndMessage
                        {
                            ValidationResultType = ValidationResultType.Warning
                        };
                    }
                    else if (!AverageTimeInLockerRoomBeforeShower.IsValidDouble() || !AverageTimeInLockerRoomBeforeShower.IsAboveLowerBound(0, true))
                    {
                        resultTypeAndMessage = new ValidationResultTypeAndMessage
                        {
                            ValidationResultType = ValidationResultType.Error,
                            Message = "Please enter a valid average time in locker room before shower (number ≥ 0)."
                        };
                    }
                }
            }
            // Average Time In Locker Room after shower
            else if (propertyName == "AverageTimeInLockerRoomAfterShower")
            {
                // Same guard and rules as the before-shower time.
                if (HasCommunalShower)
                {
                    if (string.IsNullOrEmpty(AverageTimeInLockerRoomAfterShower))
                    {
                        resultTypeAndMessage = new ValidationResultTypeAndMessage
                        {
                            ValidationResultType = ValidationResultType.Warning
                        };
                    }
                    else if (!AverageTimeInLockerRoomAfterShower.IsValidDouble() || !AverageTimeInLockerRoomAfterShower.IsAboveLowerBound(0, true))
                    {
                        resultTypeAndMessage = new ValidationResultTypeAndMessage
                        {
                            ValidationResultType = ValidationResultType.Error,
                            Message = "Please enter a valid average time in locker room after shower (number ≥ 0)."
                        };
                    }
                }
            }
            // Average Time in Bathroom for Bathroom Only Visits
            else if (propertyName == "AverageTimeInBathroomForBathroomOnlyVisits")
            {
                // Checked for every facility type, so there is no HasCommunalShower guard here.
                if (string.IsNullOrEmpty(AverageTimeInBathroomForBathroomOnlyVisits))
                {
                    resultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType = ValidationResultType.Warning
                    };
                }
                else if (!AverageTimeInBathroomForBathroomOnlyVisits.IsValidDouble() || !AverageTimeInBathroomForBathroomOnlyVisits.IsAboveLowerBound(0, true))
                {
                    resultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType = ValidationResultType.Error,
                        Message = "Please enter a valid average time in bathroom for bathroom-only visits (number ≥ 0)."
                    };
                }
            }
            // Bathroom Sink Use Duration Mean
            else if (propertyName == "BathroomSinkUseDurationMean")
            {
                // The sink inputs are also always checked, whatever the facility type.
                if (string.IsNullOrEmpty(BathroomSinkUseDurationMean))
                {
                    resultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType = ValidationResultType.Warning
                    };
                }
                else if (!BathroomSinkUseDurationMean.IsValidDouble() || !BathroomSinkUseDurationMean.IsAboveLowerBound(0, true))
                {
                    resultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType = ValidationResultType.Error,
                        Message = "Please enter a valid bathroom sink use duration mean (number ≥ 0)."
                    };
                }
            }

            // Bathroom Sink Use Duration Standard Deviation
            else if (propertyName == "BathroomSinkUseDurationStandardDeviation")
            {
                // Same empty-warning and number-at-least-zero rules as the sink mean.
                if (string.IsNullOrEmpty(BathroomSinkUseDurationStandardDeviation))
                {
                    resultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType = ValidationResultType.Warning
                    };
                }
                else if (!BathroomSinkUseDurationStandardDeviation.IsValidDouble() || !BathroomSinkUseDurationStandardDeviation.IsAboveLowerBound(0, true))
                {
                    resultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType = ValidationResultType.Error,
                        Message = "Please enter a valid bathroom sink use duration standard deviation (number ≥ 0)."
                    };
                }
            }

            // Null when no branch matched or the value passed its checks.
            return resultTypeAndMessage;
        }

        #endregion //IDataErrorInfo
        #endregion //Interface implementation

        #region constructors

        /// <summary>
        /// The parent window, binding callback and pathway go straight to the base class; this
        /// constructor only wires up the services and then seeds the defaults.
        /// </summary>
        public ActivityDurationsTabViewModel(MainWindowViewModel mainWindowViewModel, Action<TabViewModelBase, string[]> UpdateParentBindingProperties, Pathway pathway)
            : base(mainWindowViewModel, UpdateParentBindingProperties, pathway)
        {
            // Must be assigned before AssignDefaultParameters, because HasCommunalShower and every
            // property read through this store.
            _customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
            _csbActivityDurationService = new CsbActivityDurationService();
            // Runs last so that both services exist when the defaults are computed.
            AssignDefaultParameters();
        }
        #endregion // constructors

        #region Methods

        /// <summary>
        /// Records one default string per input, based on the facility type at the time of the
        /// call. Because HasCommunalShower is read live, calling this again after the facility type
        /// changes yields different shower defaults.
        /// </summary>
        protected override void AssignDefaultParameters()
        {
            // The base class's defaults are assigned before this tab adds its own seven.
            base.AssignDefaultParameters();

            // A single service call supplies all seven default numbers.
            var defaultParams = _csbActivityDurationService.GetActivityDuration();

            // For bathroom-only facilities the four shower defaults are empty strings, so a reset
            // clears those fields and the reset button compares them against empty.
            SetDefaultParameter("ShowerDurationMean", HasCommunalShower ? defaultParams.ShowerDurationMean.ToString() : string.Empty);
            SetDefaultParameter("ShowerDurationStandardDeviation", HasCommunalShower ? defaultParams.ShowerDurationStandardDeviation.ToString() : string.Empty);
            SetDefaultParameter("AverageTimeInLockerRoomBeforeShower", HasCommunalShower ? defaultParams.AverageTimeBeforeShower.ToString() : string.Empty);
            SetDefaultParameter("AverageTimeInLockerRoomAfterShower", HasCommunalShower ? defaultParams.AverageTimeAfterShower.ToString() : string.Empty);
            // These three defaults come from the service regardless of facility type.
            SetDefaultParameter("AverageTimeInBathroomForBathroomOnlyVisits", defaultParams.AverageTimeBathroomOnlyVisit.ToString());
            SetDefaultParameter("BathroomSinkUseDurationMean", defaultParams.BathroomSinkDurationMean.ToString());
            SetDefaultParameter("BathroomSinkUseDurationStandardDeviation", defaultParams.BathroomSinkDurationStandardDeviation.ToString());
        }

        /// <summary>
        /// The shower inputs must be non-empty only when there is a communal shower. The
        /// bathroom-visit and sink inputs must always be non-empty, and DoValidationMessagesExist
        /// must report false. For example, a bathroom-only facility with its three remaining fields
        /// filled and valid counts as complete even though its shower fields are empty.
        /// </summary>
        public override bool IsTabComplete()
        {
            return ((!HasCommunalShower || !string.IsNullOrEmpty(ShowerDurationMean)) &&
                (!HasCommunalShower || !string.IsNullOrEmpty(ShowerDurationStandardDeviation)) &&
                (!HasCommunalShower || !string.IsNullOrEmpty(AverageTimeInLockerRoomBeforeShower)) &&
                (!HasCommunalShower || !string.IsNullOrEmpty(AverageTimeInLockerRoomAfterShower)) &&
                (!string.IsNullOrEmpty(AverageTimeInBathroomForBathroomOnlyVisits) &&
                !string.IsNullOrEmpty(BathroomSinkUseDurationMean) &&
                !string.IsNullOrEmpty(BathroomSinkUseDurationStandardDeviation)) &&
                !DoValidationMessagesExist());
        }

        #region ITab implmentation

        /// <summary>
        /// Reset restores the defaults rather than clearing every field.
        /// </summary>
        public override bool DoesResetButtonClearAll { get => false; }

        /// <summary>
        /// Enabled as soon as any of the seven settings differs from its recorded default. The
        /// comparison is on exact text, so 5 and 5.0 count as different.
        /// </summary>
        public override bool IsResetButtonEnabled
        {
            get
            {
                return ShowerDurationMean != GetDefaultParameter("ShowerDurationMean") ||
                    ShowerDurationStandardDeviation != GetDefaultParameter("ShowerDurationStandardDeviation") ||
                    AverageTimeInLockerRoomBeforeShower != GetDefaultParameter("AverageTimeInLockerRoomBeforeShower") ||
                    AverageTimeInLockerRoomAfterShower != GetDefaultParameter("AverageTimeInLockerRoomAfterShower") ||
                    AverageTimeInBathroomForBathroomOnlyVisits != GetDefaultParameter("AverageTimeInBathroomForBathroomOnlyVisits") ||
                    BathroomSinkUseDurationMean != GetDefaultParameter("BathroomSinkUseDurationMean") ||
                    BathroomSinkUseDurationStandardDeviation != GetDefaultParameter("BathroomSinkUseDurationStandardDeviation");
            }
        }

        /// <summary>
        /// Returns a new delegate on each read. Running it assigns each default through the
        /// property setters, so only fields whose text actually differs are written and notified.
        /// </summary>
        public override Action ResetTab
        {
            get
            {
                return new Action(() =>
                {
                    ShowerDurationMean = GetDefaultParameter("ShowerDurationMean");
                    ShowerDurationStandardDeviation = GetDefaultParameter("ShowerDurationStandardDeviation");
                    AverageTimeInLockerRoomBeforeShower = GetDefaultParameter("AverageTimeInLockerRoomBeforeShower");
                    AverageTimeInLockerRoomAfterShower = GetDefaultParameter("AverageTimeInLockerRoomAfterShower");
                    AverageTimeInBathroomForBathroomOnlyVisits = GetDefaultParameter("AverageTimeInBathroomForBathroomOnlyVisits");
                    BathroomSinkUseDurationMean = GetDefaultParameter("BathroomSinkUseDurationMean");
                    BathroomSinkUseDurationStandardDeviation = GetDefaultParameter("BathroomSinkUseDurationStandardDeviation");

                    // The settings are flushed once, after all seven assignments, rather than once
                    // per field.
                    _customSettingsService.FlushSettingsToDatabase();
                });
            }
        }
        #endregion //ITab implementations

        /// <summary>
        /// Reset Activity Duration default parmeter values if
        /// 1. value changed is ResetActivityDurationsTab and ScenarioId is greater than zero
        /// 2. value changed is HasCommunalShower because opting to use default parameters
        /// </summary>
        public override void ChangeProperty(string propertyName)
        {
            // The base handling runs first for every property name.
            base.ChangeProperty(propertyName);
            // A reset request is honoured only when the scenario id setting is above zero;
            // otherwise nothing on this tab changes.
            if (propertyName.In("ResetActivityDurationsTab"))
            {
                //if we are restoring defaults, we need to make sure all of the properties have defaults, that way they can be propertly be validated against

                if (_customSettingsService.GetCustomSetting<int>("CsbScenario.ScenarioId") > 0)
                {
                    // Must run before ResetTab, which reads the defaults recorded here, so that
                    // the reset uses the current facility type.
                    AssignDefaultParameters();

                    //call the reset handler
                    ResetTab();
                }
            }
            else if (propertyName.In("HasCommunalShower"))
            {
                // A facility type change recomputes the defaults and then overwrites the four
                // shower inputs with them. Switching to bathroom-only empties those inputs;
                // switching back fills in the service defaults. The bathroom-visit and sink inputs
                // keep whatever the user entered.
                AssignDefaultParameters();

                ShowerDurationMean = GetDefaultParameter("ShowerDurationMean");
                ShowerDurationStandardDeviation = GetDefaultParameter("ShowerDurationStandardDeviation");
                AverageTimeInLockerRoomBeforeShower = GetDefaultParameter("AverageTimeInLockerRoomBeforeShower");
                AverageTimeInLockerRoomAfterShower = GetDefaultParameter("AverageTimeInLockerRoomAfterShower");

                // Raised for all four fields even though the setters already notify the ones that
                // changed, so a field whose text stayed the same still gets a notification under
                // the new facility type. Unlike ResetTab, nothing here flushes to the database.
                NotifyTabPropertiesChanged(new[] { "ShowerDurationMean", "ShowerDurationStandardDeviation", "AverageTimeInLockerRoomBeforeShower", "AverageTimeInLockerRoomAfterShower" });
            }
        }
        #endregion
    }
   
}
