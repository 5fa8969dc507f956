/*
 * Backs the site information tab: name, address, city, state and zip code are read from and
 * written to the shared custom settings service under "Site.*" keys rather than held in fields.
 * The state dropdown is filled once at construction from the "STATES" lookups, after a blank first
 * entry. Choosing a state stores both its id and its code, and one specific id turns IsOther on.
 * Every setter goes through NotifyTabPropertiesChanged, so the parent and the tab's completeness
 * update on each edit. The tab is complete once no validation messages remain.
 */
using Business.Services;
using BusinessObjects.Model;
using Core.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace Interface.ViewModels
{
    public class SiteInformationTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        private readonly CustomSettingsService _customSettingsService;
        private readonly ILookupService _lookupService;
        private ObservableCollection<LookupValue> _stateList;

        /// <summary>
        /// Names the two properties that ValidationErrorMessage checks.
        /// </summary>
        public override string[] DefaultValidationProperties => new string[] { "SiteName", "SiteZip" };

        public override bool IsTabComplete() => !DoValidationMessagesExist();

        public override bool DoesResetButtonClearAll => true;

        /// <summary>
        /// Enabled as soon as any site field holds a value; for example, a tab holding only a zip
        /// of "1234" can still be reset.
        /// </summary>
        public override bool IsResetButtonEnabled => !(string.IsNullOrEmpty(SiteName) && string.IsNullOrEmpty(SiteAddress) && string.IsNullOrEmpty(SiteCity) && SelectedSiteState == null && string.IsNullOrEmpty(OtherState)) || !string.IsNullOrEmpty(SiteZip);

        public override Action ResetTab => () =>
        {
            SiteName = null;
            SiteAddress = null;
            SiteCity = null;
            SelectedSiteState = null;
            OtherState = null;
            SiteZip = null;
        };

        public SiteInformationTabViewModel(
            MainWindowViewModel mainWindowViewModel,
            Action<TabViewModelBase, string[]> UpdateParentBindingProperties,
            Pathway pathway
            ) : base(mainWindowViewModel, UpdateParentBindingProperties, pathway)
        {
            _customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
            // The blank LookupValue gives the dropdown an empty first entry, and the lookups are
            // appended after it in the order LoadLookups returns them.
            _stateList = new ObservableCollection<LookupValue>() { new LookupValue() };

            _lookupService = new LookupService();

            foreach (LookupValue propertyTypeLookup in _lookupService.LoadLookups("STATES")) _stateList.Add(propertyTypeLookup);
        }

        public bool IsOther
        {
            // Derived on every read from the stored state id: 83 is the only id that makes it
            // true, and a null id gives false.
            get => _customSettingsService.GetCustomSetting<int?>("Site.StateId") == 83 ? true : false;
            // The assigned value is ignored; assigning only raises the change notification, so
            // bindings re-read the getter.
            set => NotifyTabPropertiesChanged("IsOther");
        }
        public ObservableCollection<LookupValue> StateList
        {
            get => _stateList;
            set
            {
                if (value != _stateList)
                {
                    _stateList = value;
                    NotifyTabPropertiesChanged("StateList");
                }
            }
        }
        public LookupValue SelectedSiteState
        {
            // Returns the list entry whose LlId equals the stored id, or null when no entry
            // matches.
            get => StateList.Where(x => x.LlId == _customSettingsService.GetCustomSetting<int?>("Site.StateId")).FirstOrDefault();
            set
            {
                // An entry with Id 0 clears the selection, so it is stored as null rather than as
                // a state.
                if(value != null && value.Id == 0)
                {
                    value = null; 
                }
                if (value != StateList.Where(x => x.LlId == _customSettingsService.GetCustomSetting<int?>("Site.StateId")).FirstOrDefault())
                {
                    // The id is stored as text and read back as int? by the getter and by IsOther.
                    // A null selection writes null to both keys.
                    _customSettingsService.SetCustomSetting("Site.StateId", value?.LlId.ToString());
                    _customSettingsService.SetCustomSetting("Site.State", value?.LlCode);
                    NotifyTabPropertiesChanged("SelectedSiteState");
                    if (value != null && value.LlId == 83)
                    {
                        IsOther = true;
                    }
                    else
                    {
                        // Moving away from id 83 also empties OtherState, so its earlier text is
                        // not kept.
                        IsOther = false;
                        OtherState = string.Empty;
                    }
                }

            }
        }
        public string SiteName
        {
            get => _customSettingsService.GetCustomSetting<string>("Site.Name");
            set
            {
                if (value != SiteName)
                {
                    // Slashes are stripped before storing, so "Main/Side" is saved as "MainSide".
                    if(!string.IsNullOrEmpty(value)) value = value.Replace("/", "");
                    _customSettingsService.SetCustomSetting("Site.Name", value);
                    NotifyTabPropertiesChanged("SiteName");

                }
            }
        }
        
        public string SiteAddress
        {
            get => _customSettingsService.GetCustomSetting<string>("Site.Address");
            set
            {
                if (value != SiteAddress)
                {
                    _customSettingsService.SetCustomSetting("Site.Address", value);
                    NotifyTabPropertiesChanged("SiteAddress");

                }
            }
        }
        public string SiteCity
        {
            get => _customSettingsService.GetCustomSetting<string>("Site.City");
            set
            {
                if (value != SiteCity)
                {
                    _customSettingsService.SetCustomSetting("Site.City", value);
                    NotifyTabPropertiesChanged("SiteCity");

                }
            }
        }
        public string SiteZip
        {
            get => _customSettingsService.GetCustomSetting<string>("Site.Zip");
            set
            {
                if (value != SiteZip)
                {
                    _customSettingsService.SetCustomSetting("Site.Zip", value);
                    NotifyTabPropertiesChanged("SiteZip");

                }
            }
        }
        public string OtherState
        {
            get => _customSettingsService.GetCustomSetting<string>("Site.OtherState");
            set
            {
                if (value != OtherState)
                {
                    _customSettingsService.SetCustomSetting("Site.OtherState", value);
                    NotifyTabPropertiesChanged("OtherState");

                }
            }
        }

        #region InputValidation

        public string this[string propertyName] => _validationMessages.ContainsKey(propertyName) ? _validationMessages[propertyName]?.Message : null;

        public override ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName)
        {
            ValidationResultTypeAndMessage? validationObject = null;

            if (propertyName == nameof(SiteName))
            {
                // A blank or whitespace-only name raises only a Warning, and that warning carries
                // no message text.
                if (string.IsNullOrEmpty(SiteName) || string.IsNullOrWhiteSpace(SiteName))
                {
                    validationObject = new ValidationResultTypeAndMessage() { ValidationResultType = ValidationResultType.Warning };
                }
            }
            if (propertyName == nameof(SiteZip))
            {
                // An empty zip is allowed and raises no error.
                if (!string.IsNullOrEmpty(SiteZip))
                {
                    // Accepts five digits, optionally followed by four more with or without a
                    // hyphen. "12345", "12345-6789" and "123456789" pass; "1234" and "12345-678"
                    // fail.
                    Regex regex = new Regex(@"^\d{5}(\-?\d{4})?$");
                    if (!regex.IsMatch(SiteZip))
                        validationObject = new ValidationResultTypeAndMessage() { ValidationResultType = ValidationResultType.Error, Message = "Please enter a valid 5 or 9 digit zip code." };
                }
            }

            return validationObject;
        }

        #endregion
    }
}
