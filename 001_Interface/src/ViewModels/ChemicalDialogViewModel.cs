/*
 * Backs a dialog for editing one chemical's properties. Every field is held as raw text, so input
 * that isn't a valid number can stay in its box while validation flags it. The caller passes three
 * things: the current values, a second set of original values that Reset restores, and flags that
 * decide which buttons are offered and whether the CAS number is editable. Each setter calls
 * NotifyDialogPropertiesChanged, which also refreshes IsSaveAvailable. WPF then reads field errors
 * back through the IDataErrorInfo indexer. Save and Delete close the dialog with the same
 * argument, so ShouldDeleteOnClose is what tells them apart.
 */
using Business.Services;
using Core;
using ModalDialog;
using Resources.Helpers;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Interface.ViewModels
{
    /// <summary>
    /// ValidationErrorMessage works out each property's result. The indexer only reads messages
    /// already stored in the inherited _validationMessages; it does not validate on demand.
    /// </summary>
    public class ChemicalDialogViewModel : DialogViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Only the constructor writes this here. IsCsbScenario and IsResScenario are computed from
        /// it and never raise change notification, so bindings to them read it once.
        /// </summary>
        public bool _isCsbScenario;

        /// <summary>
        /// Current editable values. They stay strings so the bound text boxes can hold anything the
        /// user types, and validation decides whether it is acceptable.
        /// </summary>
        private string _chemicalName;
        private string _casNumber;
        private string _molecularWeight;
        private string _frShower;
        private string _frBathsink;
        private string _frBathTub;
        private string _frToilet;
        private string _frClothWash;
        private string _frDishWash;
        private string _frKitchsink;
        private string _henrysLawConstant;
        private string _kp;
        private string _fa;
        private string _absgi;
        private bool _isOrganic;
        private bool _isInorganic;

        /// <summary>
        /// Snapshot passed in by the caller and written back by ResetCommand. Because these are
        /// readonly, repeated resets always return to the same values.
        /// </summary>
        private readonly string _originalChemicalName;
        private readonly string _originalCASNumber;
        private readonly string _originalMolecularWeight;
        private readonly string _originalFrShower;
        private readonly string _originalFrBathsink;
        private readonly string _originalFrBathTub;
        private readonly string _originalFrToilet;
        private readonly string _originalFrClothWash;
        private readonly string _originalFrDishWash;
        private readonly string _originalFrKitchsink;
        private readonly string _originalHenrysLawConstant;
        private readonly string _originalKp;
        private readonly string _originalFA;
        private readonly string _originalABSGI;
        private readonly bool _originalIsOrganic;
        private readonly bool _originalIsInorganic;

        /// <summary>
        /// Each command getter creates its command on first read and caches it, so every binding
        /// receives the same instance.
        /// </summary>
        private ICommand _cancelCommand;
        private ICommand _resetCommand;
        private ICommand _deleteCommand;
        private ICommand _saveCommand;

        /// <summary>
        /// Names the properties the base class validates. IsOrganic and IsInorganic are not listed,
        /// and ValidationErrorMessage has no case for them. Each read builds a new array.
        /// </summary>
        public override string[] DefaultValidationProperties => new[]
        {
            nameof(ChemicalName),
            nameof(CASNumber),
            nameof(MolecularWeight),
            nameof(FrShower),
            nameof(FrBathsink),
            nameof(FrBathTub),
            nameof(FrToilet),
            nameof(FrClothWash),
            nameof(FrDishWash),
            nameof(FrKitchsink),
            nameof(HenrysLawConstant),
            nameof(Kp),
            nameof(FA),
            nameof(ABSGI)
        };

        /// <summary>
        /// Must be assigned before any command executes, because Cancel, Delete and Save all call
        /// Close on it.
        /// </summary>
        public IModalDialog ModalDialog { get; set; }

        /// <summary>
        /// Recomputed on every read and raises nothing by itself; it relies on
        /// NotifyDialogPropertiesChanged naming it after each edit. Every command's CanExecute
        /// returns true, so any gating of Save has to come from binding to this property.
        /// </summary>
        public bool IsSaveAvailable => !DoValidationMessagesExist();

        /// <summary>
        /// Editable values go through their setters, so each one notifies as it is assigned. The
        /// originals go straight into readonly fields.
        /// </summary>
        public ChemicalDialogViewModel(
            bool isCsbScenario,
            string chemicalName,
            string casNumber,
            string molecularWeight,
            string frShower,
            string frBathsink,
            string frBathTub,
            string frToilet,
            string frClothWash,
            string frDishWash,
            string frKitchsink,
            string henrysLawConstant,
            string kp,
            string fa,
            string absgi,
            bool isOrganic,
            bool isInorganic,
            bool isCustom,
            bool isNew,
            string originalChemicalName,
            string originalCASNumber,
            string originalMolecularWeight,
            string originalFrShower,
            string originalFrBathsink,
            string originalFrBathTub,
            string originalFrToilet,
            string originalFrClothWash,
            string originalFrDishWash,
            string originalFrKitchsink,
            string originalHenrysLawConstant,
            string originalKp,
            string originalFA,
            string originalABSGI,
            bool originalIsOrganic,
            bool originalIsInorganic
        )
        {
            _isCsbScenario = isCsbScenario;
            ChemicalName = chemicalName;
            CASNumber = casNumber;
            MolecularWeight = molecularWeight;
            FrShower = frShower;
            FrBathsink = frBathsink;
            FrBathTub = frBathTub;
            FrToilet = frToilet;
            FrClothWash = frClothWash;
            FrDishWash = frDishWash;
            FrKitchsink = frKitchsink;
            HenrysLawConstant = henrysLawConstant;
            Kp = kp;
            FA = fa;
            ABSGI = absgi;
            IsOrganic = isOrganic;
            IsInorganic = isInorganic;
            // Examples: isCustom false gives Reset on and Delete off. isCustom true with isNew
            // false gives Delete on and Reset off. isCustom true with isNew true turns both off.
            IsResetAvailable = !isCustom;
            IsDeleteAvailable = isCustom && !isNew;
            // Only a new chemical lets its CAS number be edited.
            CanChangeCASNumber = isNew;
            _originalChemicalName = originalChemicalName;
            _originalCASNumber = originalCASNumber;
            _originalMolecularWeight = originalMolecularWeight;
            _originalFrShower = originalFrShower;
            _originalFrBathsink = originalFrBathsink;
            _originalFrBathTub = originalFrBathTub;
            _originalFrToilet = originalFrToilet;
            _originalFrClothWash = originalFrClothWash;
            _originalFrDishWash = originalFrDishWash;
            _originalFrKitchsink = originalFrKitchsink;
            _originalHenrysLawConstant = originalHenrysLawConstant;
            _originalKp = originalKp;
            _originalFA = originalFA;
            _originalABSGI = originalABSGI;
            _originalIsOrganic = originalIsOrganic;
            _originalIsInorganic = originalIsInorganic;
            // Only DeleteCommand sets this to true.
            ShouldDeleteOnClose = false;
        }

        /// <summary>
        /// Always the opposite of IsCsbScenario.
        /// </summary>
        public bool IsResScenario => !_isCsbScenario;

        public bool IsCsbScenario => _isCsbScenario;

        public string ChemicalName
        {
            get => _chemicalName;
            set
            {
                // The ordinal string comparison skips identical assignments, so a Reset that
                // writes back an unchanged value raises nothing.
                if (value != _chemicalName)
                {
                    _chemicalName = value;
                    NotifyDialogPropertiesChanged(nameof(ChemicalName));
                }
            }
        }

        public string CASNumber
        {
            get => _casNumber;
            set
            {
                if (value != _casNumber)
                {
                    _casNumber = value;
                    NotifyDialogPropertiesChanged(nameof(CASNumber));
                }
            }
        }

        public string MolecularWeight
        {
            get => _molecularWeight;
            set
            {
                if (value != _molecularWeight)
                {
                    _molecularWeight = value;
                    NotifyDialogPropertiesChanged(nameof(MolecularWeight));
                }
            }
        }

        /// <summary>
        /// Raises the same property group as the F, HenrysLawConstant, Kp, FA and ABSGI setters,
        /// although ValidationErrorMessage never reads this flag.
        /// </summary>
        public bool IsOrganic
        {
            get => _isOrganic;
            set
            {
                if (value != _isOrganic)
                {
                    _isOrganic = value;
                    NotifyDialogPropertiesChanged(
                        nameof(FrShower),
                        nameof(FrBathsink),
                        nameof(FrBathTub),
                        nameof(FrToilet),
                        nameof(FrClothWash),
                        nameof(FrDishWash),
                        nameof(FrKitchsink),
                        nameof(HenrysLawConstant),
                        nameof(Kp),
                        nameof(FA),
                        nameof(ABSGI),
                        nameof(IsOrganic),
                        nameof(IsInorganic)
                    );
                }
            }
        }

        public bool IsInorganic
        {
            get => _isInorganic;
            set
            {
                if (value != _isInorganic)
                {
                    // This flag is independent of IsOrganic; nothing in this class keeps the two
                    // mutually exclusive.
                    _isInorganic = value;
                    NotifyDialogPropertiesChanged(
                        nameof(FrShower),
                        nameof(FrBathsink),
                        nameof(FrBathTub),
                        nameof(FrToilet),
                        nameof(FrClothWash),
                        nameof(FrDishWash),
                        nameof(FrKitchsink),
                        nameof(HenrysLawConstant),
                        nameof(Kp),
                        nameof(FA),
                        nameof(ABSGI),
                        nameof(IsOrganic),
                        nameof(IsInorganic)
                    );
                }
            }
        }

        /// <summary>
        /// Any change to a member of this group re-raises the whole group because FrShower's check
        /// reads every member. For example, if all fields are 0 and the user types 0.2 into Kp, the
        /// warning shown on FrShower has to clear, and only the re-raise lets that happen.
        /// </summary>
        public string FrShower
        {
            get => _frShower;
            set
            {
                if (value != _frShower)
                {
                    _frShower = value;
                    NotifyDialogPropertiesChanged(
                        nameof(FrShower),
                        nameof(FrBathsink),
                        nameof(FrBathTub),
                        nameof(FrToilet),
                        nameof(FrClothWash),
                        nameof(FrDishWash),
                        nameof(FrKitchsink),
                        nameof(HenrysLawConstant),
                        nameof(Kp),
                        nameof(FA),
                        nameof(ABSGI),
                        nameof(IsOrganic),
                        nameof(IsInorganic)
                    );
                }
            }
        }

        /// <summary>
        /// Re-raising FrShower here lets its all-zero warning recompute when this value changes.
        /// </summary>
        public string FrBathsink
        {
            get => _frBathsink;
            set
            {
                if (value != _frBathsink)
                {
                    _frBathsink = value;
                    NotifyDialogPropertiesChanged(
                        nameof(FrShower),
                        nameof(FrBathsink),
                        nameof(FrBathTub),
                        nameof(FrToilet),
                        nameof(FrClothWash),
                        nameof(FrDishWash),
                        nameof(FrKitchsink),
                        nameof(HenrysLawConstant),
                        nameof(Kp),
                        nameof(FA),
                        nameof(ABSGI),
                        nameof(IsOrganic),
                        nameof(IsInorganic)
                    );
                }
            }
        }

        public string FrBathTub
        {
            get => _frBathTub;
            set
            {
                if (value != _frBathTub)
                {
                    _frBathTub = value;
                    NotifyDialogPropertiesChanged(
                        nameof(FrShower),
                        nameof(FrBathsink),
                        nameof(FrBathTub),
                        nameof(FrToilet),
                        nameof(FrClothWash),
                        nameof(FrDishWash),
                        nameof(FrKitchsink),
                        nameof(HenrysLawConstant),
                        nameof(Kp),
                        nameof(FA),
                        nameof(ABSGI),
                        nameof(IsOrganic),
                        nameof(IsInorganic)
                    );
                }
            }
        }

        public string FrToilet
        {
            get => _frToilet;
            set
            {
                if (value != _frToilet)
                {
                    _frToilet = value;
                    NotifyDialogPropertiesChanged(
                        nameof(FrShower),
                        nameof(FrBathsink),
                        nameof(FrBathTub),
                        nameof(FrToilet),
                        nameof(FrClothWash),
                        nameof(FrDishWash),
                        nameof(FrKitchsink),
                        nameof(HenrysLawConstant),
                        nameof(Kp),
                        nameof(FA),
                        nameof(ABSGI),
                        nameof(IsOrganic),
                        nameof(IsInorganic)
                    );
                }
            }
        }

        public string FrClothWash
        {
            get => _frClothWash;
            set
            {
                if (value != _frClothWash)
                {
                    _frClothWash = value;
                    NotifyDialogPropertiesChanged(
                        nameof(FrShower),
                        nameof(FrBathsink),
                        nameof(FrBathTub),
                        nameof(FrToilet),
                        nameof(FrClothWash),
                        nameof(FrDishWash),
                        nameof(FrKitchsink),
                        nameof(HenrysLawConstant),
                        nameof(Kp),
                        nameof(FA),
                        nameof(ABSGI),
                        nameof(IsOrganic),
                        nameof(IsInorganic)
                    );
                }
            }
        }

        public string FrDishWash
        {
            get => _frDishWash;
            set
            {
                if (value != _frDishWash)
                {
                    _frDishWash = value;
                    NotifyDialogPropertiesChanged(
                        nameof(FrShower),
                        nameof(FrBathsink),
                        nameof(FrBathTub),
                        nameof(FrToilet),
                        nameof(FrClothWash),
                        nameof(FrDishWash),
                        nameof(FrKitchsink),
                        nameof(HenrysLawConstant),
                        nameof(Kp),
                        nameof(FA),
                        nameof(ABSGI),
                        nameof(IsOrganic),
                        nameof(IsInorganic)
                    );
                }
            }
        }

        public string FrKitchsink
        {
            get => _frKitchsink;
            set
            {
                if (value != _frKitchsink)
                {
                    _frKitchsink = value;
                    NotifyDialogPropertiesChanged(
                        nameof(FrShower),
                        nameof(FrBathsink),
                        nameof(FrBathTub),
                        nameof(FrToilet),
                        nameof(FrClothWash),
                        nameof(FrDishWash),
                        nameof(FrKitchsink),
                        nameof(HenrysLawConstant),
                        nameof(Kp),
                        nameof(FA),
                        nameof(ABSGI),
                        nameof(IsOrganic),
                        nameof(IsInorganic)
                    );
                }
            }
        }

        /// <summary>
        /// HenrysLawConstant counts toward the FrShower all-zero check, so it raises the same
        /// group.
        /// </summary>
        public string HenrysLawConstant
        {
            get => _henrysLawConstant;
            set
            {
                if (value != _henrysLawConstant)
                {
                    _henrysLawConstant = value;
                    NotifyDialogPropertiesChanged(
                        nameof(FrShower),
                        nameof(FrBathsink),
                        nameof(FrBathTub),
                        nameof(FrToilet),
                        nameof(FrClothWash),
                        nameof(FrDishWash),
                        nameof(FrKitchsink),
                        nameof(HenrysLawConstant),
                        nameof(Kp),
                        nameof(FA),
                        nameof(ABSGI),
                        nameof(IsOrganic),
                        nameof(IsInorganic)
                        );
                }
            }
        }

        /// <summary>
        /// Kp also takes part in the all-zero check, hence the full group notification.
        /// </summary>
        public string Kp
        {
            get => _kp;
            set
            {
                if (value != _kp)
                {
                    _kp = value;
                    NotifyDialogPropertiesChanged(
                        nameof(FrShower),
                        nameof(FrBathsink),
                        nameof(FrBathTub),
                        nameof(FrToilet),
                        nameof(FrClothWash),
                        nameof(FrDishWash),
                        nameof(FrKitchsink),
                        nameof(HenrysLawConstant),
                        nameof(Kp),
                        nameof(FA),
                        nameof(ABSGI),
                        nameof(IsOrganic),
                        nameof(IsInorganic)
                        );
                }
            }
        }

        /// <summary>
        /// FA belongs to the all-zero group too; its own range check is [0, 1].
        /// </summary>
        public string FA
        {
            get => _fa;
            set
            {
                if (value != _fa)
                {
                    _fa = value;
                    NotifyDialogPropertiesChanged(
                        nameof(FrShower),
                        nameof(FrBathsink),
                        nameof(FrBathTub),
                        nameof(FrToilet),
                        nameof(FrClothWash),
                        nameof(FrDishWash),
                        nameof(FrKitchsink),
                        nameof(HenrysLawConstant),
                        nameof(Kp),
                        nameof(FA),
                        nameof(ABSGI),
                        nameof(IsOrganic),
                        nameof(IsInorganic)
                        );
                }
            }
        }

        /// <summary>
        /// ABSGI is the last member of the all-zero group and notifies all of it.
        /// </summary>
        public string ABSGI
        {
            get => _absgi;
            set
            {
                if (value != _absgi)
                {
                    _absgi = value;
                    NotifyDialogPropertiesChanged(
                        nameof(FrShower),
                        nameof(FrBathsink),
                        nameof(FrBathTub),
                        nameof(FrToilet),
                        nameof(FrClothWash),
                        nameof(FrDishWash),
                        nameof(FrKitchsink),
                        nameof(HenrysLawConstant),
                        nameof(Kp),
                        nameof(FA),
                        nameof(ABSGI),
                        nameof(IsOrganic),
                        nameof(IsInorganic)
                        );
                }
            }
        }

        /// <summary>
        /// DeleteCommand sets this before closing. Save closes with the same argument and leaves it
        /// false.
        /// </summary>
        public bool ShouldDeleteOnClose { get; private set; }
        /// <summary>
        /// All three flags below are assigned only in the constructor, even though
        /// NotifyDialogPropertiesChanged re-raises two of them after every edit.
        /// </summary>
        public bool CanChangeCASNumber { get; private set; }
        public bool IsDeleteAvailable { get; private set; }
        public bool IsResetAvailable { get; private set; }

        public ICommand CancelCommand
        {
            get
            {
                // Cancel is the only command that closes with true.
                _cancelCommand ??= new RelayCommand(
                    param => ModalDialog.Close(true),
                    param => true
                );

                return _cancelCommand;
            }
        }

        public ICommand ResetCommand
        {
            get
            {
                // Restores every field through its setter, so each change notifies and
                // re-validates. Fields already equal to their original raise nothing.
                _resetCommand ??= new RelayCommand(
                    param =>
                    {
                        // ChemicalName and CASNumber are restored too, even when
                        // CanChangeCASNumber is false.
                        ChemicalName = _originalChemicalName;
                        CASNumber = _originalCASNumber;
                        MolecularWeight = _originalMolecularWeight;
                        FrShower = _originalFrShower;
                        FrBathsink = _originalFrBathsink;
                        FrBathTub = _originalFrBathTub;
                        FrToilet = _originalFrToilet;
                        FrClothWash = _originalFrClothWash;
                        FrDishWash = _originalFrDishWash;
                        FrKitchsink = _originalFrKitchsink;
                        HenrysLawConstant = _originalHenrysLawConstant;
                        Kp = _originalKp;
                        FA = _originalFA;
                        ABSGI = _originalABSGI;
                        // The two flags are written independently, in the order shown, with no
                        // logic linking them.
                        IsInorganic = _originalIsInorganic;
                        IsOrganic = _originalIsOrganic;
                    },
                    param => true
                );

                return _resetCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                _deleteCommand ??= new RelayCommand(
                    param =>
                    {
                        // The flag is set before Close so that it is already true while the close
                        // is handled.
                        ShouldDeleteOnClose = true;
                        ModalDialog.Close(false);
                    },
                    param => true
                );

                return _deleteCommand;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                // Closes exactly like Delete but leaves ShouldDeleteOnClose false. It does not
                // consult IsSaveAvailable itself.
                _saveCommand ??= new RelayCommand(
                    param => ModalDialog.Close(false),
                    param => true
                );

                return _saveCommand;
            }
        }

        #region IDataErrorInfo

        public string this[string propertyName]
        {
            // Returns only the stored Message. Warnings carry no Message, so they yield null and
            // WPF shows no error text for them. A property with no entry also yields null.
            get => _validationMessages.ContainsKey(propertyName) ? _validationMessages[propertyName]?.Message : null;
        }

        #endregion

        /// <summary>
        /// In every case, empty or whitespace input gives a Warning with no text, and a value that
        /// fails the number or range test gives an Error with text. Names without a case return
        /// null.
        /// </summary>
        public override ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName)
        {
            ValidationResultTypeAndMessage? message = null;
            switch (propertyName)
            {
                case nameof(ChemicalName):
                // Trim makes whitespace-only input count as empty, and the ?. keeps a null value
                // from throwing.
                if (string.IsNullOrEmpty(ChemicalName?.Trim()))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                }
                break;
                
                case nameof(CASNumber):
                if (string.IsNullOrEmpty(CASNumber?.Trim()))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                }
                break;

                case nameof(MolecularWeight):
                if (string.IsNullOrEmpty(MolecularWeight?.Trim()))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                }
                else if (!MolecularWeight.IsValidDouble() || !MolecularWeight.IsAboveLowerBound(0, false))
                {
                    // The false flag goes with the "> 0" text, so "0" fails here. The true flag
                    // goes with the inclusive ranges below, so "0" passes HenrysLawConstant and
                    // Kp.
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid molecular weight" + Environment.NewLine + "(number > 0)" };
                }
                break;

                case nameof(FrShower):
                if (string.IsNullOrEmpty(FrShower?.Trim()))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                }
                else if (!FrShower.IsValidDouble() || !FrShower.IsAboveLowerBound(0, true) || !FrShower.IsBelowUpperBound(1, true))
                {
                    // The range error is tested before the all-zero warning. So "1.5" shows this
                    // error even when every other field is zero.
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid shower f value" + Environment.NewLine + "(number in range [0, 1])" };
                }
                else if ((string.IsNullOrEmpty(FrShower?.Trim()) || FrShower == "0") &&
                        (string.IsNullOrEmpty(FrBathsink?.Trim()) || FrBathsink == "0") &&
                        (string.IsNullOrEmpty(FrBathTub?.Trim()) || FrBathTub == "0") &&
                        (string.IsNullOrEmpty(FrToilet?.Trim()) || FrToilet == "0") &&
                        (string.IsNullOrEmpty(FrClothWash?.Trim()) || FrClothWash == "0") &&
                        (string.IsNullOrEmpty(FrDishWash?.Trim()) || FrDishWash == "0") &&
                        (string.IsNullOrEmpty(FrKitchsink?.Trim()) || FrKitchsink == "0") &&
                        (string.IsNullOrEmpty(HenrysLawConstant?.Trim()) || HenrysLawConstant == "0") &&
                        (string.IsNullOrEmpty(Kp?.Trim()) || Kp == "0") &&
                        (string.IsNullOrEmpty(FA?.Trim()) || FA == "0") &&
                        (string.IsNullOrEmpty(ABSGI?.Trim()) || ABSGI == "0"))
                {
                    // Fires only when every group field is empty or exactly the text "0". Because
                    // this is a string comparison, "0.0" or "00" count as non-zero. The warning is
                    // attached to FrShower alone, which is why every other setter in the group
                    // re-raises FrShower.
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                }
                break;

                case nameof(FrBathsink):
                if (string.IsNullOrEmpty(FrBathsink?.Trim()))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                }
                else if (!FrBathsink.IsValidDouble() || !FrBathsink.IsAboveLowerBound(0, true) || !FrBathsink.IsBelowUpperBound(1, true))
                {
                    // Unlike FrShower, this field and the other F fields have no all-zero check of
                    // their own.
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid bathroom sink f value" + Environment.NewLine + "(number in range [0, 1])" };
                }
                break;

                case nameof(FrBathTub):
                if (string.IsNullOrEmpty(FrBathTub?.Trim()))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                }
                else if (!FrBathTub.IsValidDouble() || !FrBathTub.IsAboveLowerBound(0, true) || !FrBathTub.IsBelowUpperBound(1, true))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid bathtub f value" + Environment.NewLine + "(number in range [0, 1])" };
                }
                break;

                case nameof(FrToilet):
                if (string.IsNullOrEmpty(FrToilet?.Trim()))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                }
                else if (!FrToilet.IsValidDouble() || !FrToilet.IsAboveLowerBound(0, true) || !FrToilet.IsBelowUpperBound(1, true))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid toilet f value" + Environment.NewLine + "(number in range [0, 1])" };
                }
                break;

                case nameof(FrClothWash):
                if (string.IsNullOrEmpty(FrClothWash?.Trim()))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                }
                else if (!FrClothWash.IsValidDouble() || !FrClothWash.IsAboveLowerBound(0, true) || !FrClothWash.IsBelowUpperBound(1, true))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid clothes washer f value" + Environment.NewLine + "(number in range [0, 1])" };
                }
                break;

                case nameof(FrDishWash):
                if (string.IsNullOrEmpty(FrDishWash?.Trim()))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                }
                else if (!FrDishWash.IsValidDouble() || !FrDishWash.IsAboveLowerBound(0, true) || !FrDishWash.IsBelowUpperBound(1, true))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid dishwasher f value" + Environment.NewLine + "(number in range [0, 1])" };
                }
                break;

                case nameof(FrKitchsink):
                if (string.IsNullOrEmpty(FrKitchsink?.Trim()))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                }
                else if (!FrKitchsink.IsValidDouble() || !FrKitchsink.IsAboveLowerBound(0, true) || !FrKitchsink.IsBelowUpperBound(1, true))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid kitchen sink f value" + Environment.NewLine + "(number in range [0, 1])" };
                }
                break;

                case nameof(HenrysLawConstant):
                if (string.IsNullOrEmpty(HenrysLawConstant?.Trim()))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                }
                else if (!HenrysLawConstant.IsValidDouble() || !HenrysLawConstant.IsAboveLowerBound(0, true))
                {
                    // Only a lower bound applies, so any non-negative value such as 1000000
                    // passes.
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid Henry's law constant" + Environment.NewLine + "(number ≥ 0)" };
                }
                break;

                case nameof(Kp):
                if (string.IsNullOrEmpty(Kp?.Trim()))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                }
                else if (!Kp.IsValidDouble() || !Kp.IsAboveLowerBound(0, true))
                {
                    // Same non-negative rule as HenrysLawConstant, with no upper limit.
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid dermal permeability coefficient" + Environment.NewLine + "(number ≥ 0)" };
                }
                break;

                case nameof(FA):
                if (string.IsNullOrEmpty(FA?.Trim()))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                }
                else if (!FA.IsValidDouble() || !FA.IsAboveLowerBound(0, true) || !FA.IsBelowUpperBound(1, true))
                {
                    // Uses the same inclusive [0, 1] range as the F fields.
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid fraction absorbed through the skin" + Environment.NewLine + "(number in range [0, 1])" };
                }
                break;

                case nameof(ABSGI):
                if (string.IsNullOrEmpty(ABSGI?.Trim()))
                {
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Warning };
                }
                else if (!ABSGI.IsValidDouble() || !ABSGI.IsAboveLowerBound(0, true) || !ABSGI.IsBelowUpperBound(1, true))
                {
                    // For example, "1" passes and "1.01" gives this error.
                    message = new ValidationResultTypeAndMessage { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid fraction absorbed in GI tract" + Environment.NewLine + "(number in range [0, 1])" };
                }
                break;
                
            }

            // null means this property has no validation result.
            return message;
        }
    }
}
