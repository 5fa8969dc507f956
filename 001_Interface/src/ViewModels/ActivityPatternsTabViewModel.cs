/*
 * Eight identical blocks of bindable properties, one morning set and one evening set per household
 * member, sit alongside household-wide inputs for two bathrooms, shower spacing, usage limits and
 * away-from-home hours. Typed-in numbers are held as strings, while choices from lists are held as
 * GenericItem or PersonItem objects. DefaultValidationProperties names every one of these inputs,
 * so IDataErrorInfo validation, which WPF queries by property name, can cover the whole tab.
 * IsTabComplete joins two checks: a person count stored through CustomSettingsService, and the
 * absence of validation messages.
 */
using Business.Services;
using Core;
using Resources.Helpers;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Resources;

 

namespace Interface.ViewModels
{
    public partial class ActivityPatternsTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        #region Fields
        /// <summary>
        /// Readonly, so the settings service is fixed once the object is built; IsTabComplete reads
        /// the stored person count through it.
        /// </summary>
        private readonly CustomSettingsService _customSettingsService;
        /// <summary>
        /// Readonly like the settings service, so the scenario service reference is also set only
        /// while the object is being built.
        /// </summary>
        private readonly ResScenarioService _scenarioService;

        /// <summary>
        /// Holds GenericItem entries, the same type as every Morning and Evening
        /// ActivityTypeAndCompartmentItem property below.
        /// </summary>
        private List<GenericItem> _activityTypeAndCompartmentList;

        /// <summary>
        /// Each of the eight members has a separate PersonItem list, matching the eight pairs of
        /// PersonHelpingWithBathItem properties. Adding a ninth member would need a new list, a new
        /// property block and new entries in DefaultValidationProperties.
        /// </summary>
        private List<PersonItem> _person1PersonsHelpingWithBathList;
        private List<PersonItem> _person2PersonsHelpingWithBathList;
        private List<PersonItem> _person3PersonsHelpingWithBathList;
        private List<PersonItem> _person4PersonsHelpingWithBathList;
        private List<PersonItem> _person5PersonsHelpingWithBathList;
        private List<PersonItem> _person6PersonsHelpingWithBathList;
        private List<PersonItem> _person7PersonsHelpingWithBathList;
        private List<PersonItem> _person8PersonsHelpingWithBathList;
        /// <summary>
        /// A PersonItem list separate from the eight per-member helper lists.
        /// </summary>
        private List<PersonItem> _targetPersonList;

        /// <summary>
        /// Readonly, so this flag keeps the value it was given during construction for the life of
        /// the object.
        /// </summary>
        private readonly bool _isInitialLoad;
        /// <summary>
        /// Unlike the initial-load flag, this one is not readonly and can change after
        /// construction.
        /// </summary>
        private bool _isScenarioChangeOrReset;
        /// <summary>
        /// Backing field for a RelayCommand; it is null until something assigns it.
        /// </summary>
        private RelayCommand _viewActivityPatternCommand;
        #endregion

        #region Properties 
        /// <summary>
        /// Read from the household's stored person count on every read, the same setting
        /// IsTabComplete checks; 0 while no count is stored.
        /// </summary>
        public int NumberOfPersons => _customSettingsService.GetCustomSetting<int>("HouseholdScenarios.NumberOfPersons");
        /// <summary>
        /// True only when the house has exactly two bathrooms with showers; an unset count reads as 0.
        /// </summary>
        public bool IsNumberOfBathroomsWithShowersTwo => _customSettingsService.GetCustomSetting<int>("HouseInformation.NumberOfBathroomsWithShowers") == 2;
        #endregion


        #region Person 1
        // Person 1: Morning
        public GenericItem Person1MorningActivityTypeAndCompartmentItem
        {
            get
            {
                string person1MorningActivityTypeAndCompartment = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 0);
                return ActivityTypeAndCompartmentList?.Where(x => x.Value == person1MorningActivityTypeAndCompartment).FirstOrDefault();
            }
            set
            {
                if ((value?.Value ?? "") != (Person1MorningActivityTypeAndCompartmentItem?.Value ?? ""))
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", value?.Value, 0);

                    if (string.IsNullOrEmpty(value?.Value))
                    {
                        Person1MorningActivityDuration = null;
                        Person1MorningTimeInBathroomAfterActivity = null;
                        Person1MorningPersonHelpingWithBathItem = null;
                    }
                    else
                    {
                        Person1MorningActivityDuration = (Person1MorningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #1" || Person1MorningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #2") ? GetDefaultParameter("ScenarioDefaultShowerDuration") : GetDefaultParameter("ScenarioDefaultBathDuration");
                        Person1MorningTimeInBathroomAfterActivity = GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        Person1MorningPersonHelpingWithBathItem = null;
                    }

                    if (IsScenarioChangeOrReset == false)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(IsPerson1MorningPersonHelpingWithBathEnabled));
                        NotifyTabPropertiesChanged(
                            nameof(Person1MorningActivityTypeAndCompartmentItem), nameof(Person1MorningActivityDuration), nameof(Person1MorningTimeInBathroomAfterActivity), nameof(Person1MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person1EveningActivityTypeAndCompartmentItem), nameof(Person1EveningActivityDuration), nameof(Person1EveningTimeInBathroomAfterActivity), nameof(Person1EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// Durations are strings, so text the user typed is held exactly as entered, including text
        /// that is not a number, and validation sees the raw input.
        /// </summary>
        public string Person1MorningActivityDuration
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityDuration", 0);
            set
            {
                if (value != Person1MorningActivityDuration)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityDuration", value, 0);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person1MorningActivityDuration));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person1MorningActivityTypeAndCompartmentItem), nameof(Person1MorningActivityDuration), nameof(Person1MorningTimeInBathroomAfterActivity), nameof(Person1MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person1EveningActivityTypeAndCompartmentItem), nameof(Person1EveningActivityDuration), nameof(Person1EveningTimeInBathroomAfterActivity), nameof(Person1EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// A string like the duration above it, so the raw text is kept for the validation named in
        /// DefaultValidationProperties.
        /// </summary>
        public string Person1MorningTimeInBathroomAfterActivity
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", 0);
            set
            {
                if (value != Person1MorningTimeInBathroomAfterActivity)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", value, 0);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person1MorningTimeInBathroomAfterActivity));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person1MorningActivityTypeAndCompartmentItem), nameof(Person1MorningActivityDuration), nameof(Person1MorningTimeInBathroomAfterActivity), nameof(Person1MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person1EveningActivityTypeAndCompartmentItem), nameof(Person1EveningActivityDuration), nameof(Person1EveningTimeInBathroomAfterActivity), nameof(Person1EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// A PersonItem, the same type as the entries in the per-member helper lists. It can hold
        /// null when nobody is chosen.
        /// </summary>
        public PersonItem Person1MorningPersonHelpingWithBathItem
        {
            get
            {
                int? person1MorningPersonHelpingWithBath = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Morning.PersonHelpingWithBath", 0);
                return Person1PersonsHelpingWithBathList?.Where(x => x.People == person1MorningPersonHelpingWithBath).FirstOrDefault();
            }
            set
            {
                if (value?.People != Person1MorningPersonHelpingWithBathItem?.People)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.PersonHelpingWithBath", value?.People, 0);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person1MorningPersonHelpingWithBathItem));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person1MorningActivityTypeAndCompartmentItem), nameof(Person1MorningActivityDuration), nameof(Person1MorningTimeInBathroomAfterActivity), nameof(Person1MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person1EveningActivityTypeAndCompartmentItem), nameof(Person1EveningActivityDuration), nameof(Person1EveningTimeInBathroomAfterActivity), nameof(Person1EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }

        // Person 1: Evening
        public GenericItem Person1EveningActivityTypeAndCompartmentItem
        {
            get
            {
                string person1EveningActivityTypeAndCompartment = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", 0);
                return ActivityTypeAndCompartmentList?.Where(x => x.Value == person1EveningActivityTypeAndCompartment).FirstOrDefault();
            }
            set
            {
                if ((value?.Value ?? "") != (Person1EveningActivityTypeAndCompartmentItem?.Value ?? ""))
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", value?.Value, 0);

                    if (string.IsNullOrEmpty(value?.Value))
                    {
                        Person1EveningActivityDuration = null;
                        Person1EveningTimeInBathroomAfterActivity = null;
                        Person1EveningPersonHelpingWithBathItem = null;
                    }
                    else
                    {
                        Person1EveningActivityDuration = (Person1EveningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #1" || Person1EveningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #2") ? GetDefaultParameter("ScenarioDefaultShowerDuration") : GetDefaultParameter("ScenarioDefaultBathDuration");
                        Person1EveningTimeInBathroomAfterActivity = GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        Person1EveningPersonHelpingWithBathItem = null;
                    }

                    if (IsScenarioChangeOrReset == false)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(IsPerson1EveningPersonHelpingWithBathEnabled));
                        NotifyTabPropertiesChanged(
                            nameof(Person1MorningActivityTypeAndCompartmentItem), nameof(Person1MorningActivityDuration), nameof(Person1MorningTimeInBathroomAfterActivity), nameof(Person1MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person1EveningActivityTypeAndCompartmentItem), nameof(Person1EveningActivityDuration), nameof(Person1EveningTimeInBathroomAfterActivity), nameof(Person1EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths), nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        public string Person1EveningActivityDuration
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityDuration", 0);
            set
            {
                if (value != Person1EveningActivityDuration)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.ActivityDuration", value, 0);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person1EveningActivityDuration));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person1MorningActivityTypeAndCompartmentItem), nameof(Person1MorningActivityDuration), nameof(Person1MorningTimeInBathroomAfterActivity), nameof(Person1MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person1EveningActivityTypeAndCompartmentItem), nameof(Person1EveningActivityDuration), nameof(Person1EveningTimeInBathroomAfterActivity), nameof(Person1EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths), nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        public string Person1EveningTimeInBathroomAfterActivity
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", 0);
            set
            {
                if (value != Person1EveningTimeInBathroomAfterActivity)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", value, 0);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person1EveningTimeInBathroomAfterActivity));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person1MorningActivityTypeAndCompartmentItem), nameof(Person1MorningActivityDuration), nameof(Person1MorningTimeInBathroomAfterActivity), nameof(Person1MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person1EveningActivityTypeAndCompartmentItem), nameof(Person1EveningActivityDuration), nameof(Person1EveningTimeInBathroomAfterActivity), nameof(Person1EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths), nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        public PersonItem Person1EveningPersonHelpingWithBathItem
        {
            get
            {
                int? person1EveningPersonHelpingWithBath = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.People.Evening.PersonHelpingWithBath", 0);
                return Person1PersonsHelpingWithBathList?.Where(x => x.People == person1EveningPersonHelpingWithBath).FirstOrDefault();
            }
            set
            {
                if (value?.People != Person1EveningPersonHelpingWithBathItem?.People)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Evening.PersonHelpingWithBath", value?.People, 0);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person1EveningPersonHelpingWithBathItem));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person1MorningActivityTypeAndCompartmentItem), nameof(Person1MorningActivityDuration), nameof(Person1MorningTimeInBathroomAfterActivity), nameof(Person1MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person1EveningActivityTypeAndCompartmentItem), nameof(Person1EveningActivityDuration), nameof(Person1EveningTimeInBathroomAfterActivity), nameof(Person1EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths), nameof(AwayFromHomeEndTimeHours));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        public bool IsPerson1MorningPersonHelpingWithBathEnabled => IsPerson1Enabled && (Person1MorningActivityTypeAndCompartmentItem?.Value).In("Tub bath - Bathroom #1", "Tub bath - Bathroom #2", "Tub bath - Shower #1", "Tub bath - Shower #2");
        public bool IsPerson1EveningPersonHelpingWithBathEnabled => IsPerson1Enabled && (Person1EveningActivityTypeAndCompartmentItem?.Value).In("Tub bath - Bathroom #1", "Tub bath - Bathroom #2", "Tub bath - Shower #1", "Tub bath - Shower #2");
        public List<PersonItem> Person1PersonsHelpingWithBathList { get => _person1PersonsHelpingWithBathList; set { _person1PersonsHelpingWithBathList = value; NotifyTabPropertiesChanged(nameof(Person1PersonsHelpingWithBathList)); } }
        #endregion
        #region Person 2
        // Person 2: Morning
        public GenericItem Person2MorningActivityTypeAndCompartmentItem
        {
            get
            {
                string person2MorningActivityTypeAndCompartment = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", 1);
                return ActivityTypeAndCompartmentList?.Where(x => x.Value == person2MorningActivityTypeAndCompartment).FirstOrDefault();
            }
            set
            {
                if ((value?.Value ?? "") != (Person2MorningActivityTypeAndCompartmentItem?.Value ?? ""))
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", value?.Value, 1);

                    if (string.IsNullOrEmpty(value?.Value))
                    {
                        Person2MorningActivityDuration = null;
                        Person2MorningTimeInBathroomAfterActivity = null;
                        Person2MorningPersonHelpingWithBathItem = null;
                    }
                    else
                    {
                        Person2MorningActivityDuration = (Person2MorningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #1" || Person2MorningActivityTypeAndCompartmentItem?.Value == "Showering - Shower #2") ? GetDefaultParameter("ScenarioDefaultShowerDuration") : GetDefaultParameter("ScenarioDefaultBathDuration");
                        Person2MorningTimeInBathroomAfterActivity = GetDefaultParameter("ScenarioDefaultTimeInBathroomAfterActivity");
                        Person2MorningPersonHelpingWithBathItem = null;
                    }

                    if (IsScenarioChangeOrReset == false)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(IsPerson2MorningPersonHelpingWithBathEnabled));
                        NotifyTabPropertiesChanged(
                            nameof(Person2MorningActivityTypeAndCompartmentItem), nameof(Person2MorningActivityDuration), nameof(Person2MorningTimeInBathroomAfterActivity), nameof(Person2MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person2EveningActivityTypeAndCompartmentItem), nameof(Person2EveningActivityDuration), nameof(Person2EveningTimeInBathroomAfterActivity), nameof(Person2EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        public string Person2MorningActivityDuration
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityDuration", 1);
            set
            {
                if (value != Person2MorningActivityDuration)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.ActivityDuration", value, 1);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person2MorningActivityDuration));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person2MorningActivityTypeAndCompartmentItem), nameof(Person2MorningActivityDuration), nameof(Person2MorningTimeInBathroomAfterActivity), nameof(Person2MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person2EveningActivityTypeAndCompartmentItem), nameof(Person2EveningActivityDuration), nameof(Person2EveningTimeInBathroomAfterActivity), nameof(Person2EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        public string Person2MorningTimeInBathroomAfterActivity
        {
            get => _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", 1);
            set
            {
                if (value != Person2MorningTimeInBathroomAfterActivity)
                {
                    _customSettingsService.SetCustomSetting("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", value, 1);

                    if (IsScenarioChangeOrReset)
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person2MorningTimeInBathroomAfterActivity));
                    }
                    else
                    {
                        NotifyTabPropertiesChanged(
                            nameof(Person2MorningActivityTypeAndCompartmentItem), nameof(Person2MorningActivityDuration), nameof(Person2MorningTimeInBathroomAfterActivity), nameof(Person2MorningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(Person2EveningActivityTypeAndCompartmentItem), nameof(Person2EveningActivityDuration), nameof(Person2EveningTimeInBathroomAfterActivity), nameof(Person2EveningPersonHelpingWithBathItem));
                        NotifyTabPropertiesChanged(
                            nameof(TimeBetweenConsecutiveShowersOrBaths));
                        NotifyTabPropertiesChanged(
                            nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
                        UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
                    }
                }
            }
        }
        public bool IsPerson2MorningPersonHelpingWithBathEnabled => IsPerson2Enabled && (Person2MorningActivityTypeAndCompartmentItem?.Value).In("Tub bath - Bathroom #1", "Tub bath - Bathroom #2", "Tub bath - Shower #1", "Tub bath - Shower #2");
        public bool IsPerson2EveningPersonHelpingWithBathEnabled => IsPerson2Enabled && (Person2EveningActivityTypeAndCompartmentItem?.Value).In("Tub bath - Bathroom #1", "Tub bath - Bathroom #2", "Tub bath - Shower #1", "Tub bath - Shower #2");
        public List<PersonItem> Person2PersonsHelpingWithBathList { get => _person2PersonsHelpingWithBathList; set { _person2PersonsHelpingWithBathList = value; NotifyTabPropertiesChanged(nameof(Person2PersonsHelpingWithBathList)); } }
        #endregion
        /// <summary>
        /// Each read builds a new array, so a caller that changes the returned array does not
        /// affect later reads. nameof keeps every entry in step if a property is renamed, and all
        /// 64 per-person names plus the 15 household names must be listed here to be validated. The
        /// household end times are listed as Bathroom1 morning, Bathroom1 evening, Bathroom2
        /// morning and then Bathroom2 evening, an order that differs from the order in which the
        /// properties are declared.
        /// </summary>
        public override string[] DefaultValidationProperties => new[]
        {
            // Person 1
            nameof(Person1MorningActivityTypeAndCompartmentItem),
            nameof(Person1MorningActivityDuration),
            nameof(Person1MorningTimeInBathroomAfterActivity),
            nameof(Person1MorningPersonHelpingWithBathItem),

            nameof(Person1EveningActivityTypeAndCompartmentItem),
            nameof(Person1EveningActivityDuration),
            nameof(Person1EveningTimeInBathroomAfterActivity),
            nameof(Person1EveningPersonHelpingWithBathItem),

            // Person 2
            nameof(Person2MorningActivityTypeAndCompartmentItem),
            nameof(Person2MorningActivityDuration),
            nameof(Person2MorningTimeInBathroomAfterActivity),
            nameof(Person2MorningPersonHelpingWithBathItem),

            nameof(Person2EveningActivityTypeAndCompartmentItem),
            nameof(Person2EveningActivityDuration),
            nameof(Person2EveningTimeInBathroomAfterActivity),
            nameof(Person2EveningPersonHelpingWithBathItem),

            // Person 3
            nameof(Person3MorningActivityTypeAndCompartmentItem),
            nameof(Person3MorningActivityDuration),
            nameof(Person3MorningTimeInBathroomAfterActivity),
            nameof(Person3MorningPersonHelpingWithBathItem),

            nameof(Person3EveningActivityTypeAndCompartmentItem),
            nameof(Person3EveningActivityDuration),
            nameof(Person3EveningTimeInBathroomAfterActivity),
            nameof(Person3EveningPersonHelpingWithBathItem),

            // Person 4
            nameof(Person4MorningActivityTypeAndCompartmentItem),
            nameof(Person4MorningActivityDuration),
            nameof(Person4MorningTimeInBathroomAfterActivity),
            nameof(Person4MorningPersonHelpingWithBathItem),

            nameof(Person4EveningActivityTypeAndCompartmentItem),
            nameof(Person4EveningActivityDuration),
            nameof(Person4EveningTimeInBathroomAfterActivity),
            nameof(Person4EveningPersonHelpingWithBathItem),

            // Person 5
            nameof(Person5MorningActivityTypeAndCompartmentItem),
            nameof(Person5MorningActivityDuration),
            nameof(Person5MorningTimeInBathroomAfterActivity),
            nameof(Person5MorningPersonHelpingWithBathItem),

            nameof(Person5EveningActivityTypeAndCompartmentItem),
            nameof(Person5EveningActivityDuration),
            nameof(Person5EveningTimeInBathroomAfterActivity),
            nameof(Person5EveningPersonHelpingWithBathItem),

            // Person 6
            nameof(Person6MorningActivityTypeAndCompartmentItem),
            nameof(Person6MorningActivityDuration),
            nameof(Person6MorningTimeInBathroomAfterActivity),
            nameof(Person6MorningPersonHelpingWithBathItem),

            nameof(Person6EveningActivityTypeAndCompartmentItem),
            nameof(Person6EveningActivityDuration),
            nameof(Person6EveningTimeInBathroomAfterActivity),
            nameof(Person6EveningPersonHelpingWithBathItem),

            // Person 7
            nameof(Person7MorningActivityTypeAndCompartmentItem),
            nameof(Person7MorningActivityDuration),
            nameof(Person7MorningTimeInBathroomAfterActivity),
            nameof(Person7MorningPersonHelpingWithBathItem),

            nameof(Person7EveningActivityTypeAndCompartmentItem),
            nameof(Person7EveningActivityDuration),
            nameof(Person7EveningTimeInBathroomAfterActivity),
            nameof(Person7EveningPersonHelpingWithBathItem),

            // Person 8
            nameof(Person8MorningActivityTypeAndCompartmentItem),
            nameof(Person8MorningActivityDuration),
            nameof(Person8MorningTimeInBathroomAfterActivity),
            nameof(Person8MorningPersonHelpingWithBathItem),

            nameof(Person8EveningActivityTypeAndCompartmentItem),
            nameof(Person8EveningActivityDuration),
            nameof(Person8EveningTimeInBathroomAfterActivity),
            nameof(Person8EveningPersonHelpingWithBathItem),

            // Household activity end times
            nameof(ActivityEndTimesMorningHoursBathroom1),
            nameof(ActivityEndTimesMorningMinutesBathroom1),

            nameof(ActivityEndTimesEveningHoursBathroom1),
            nameof(ActivityEndTimesEveningMinutesBathroom1),

            nameof(ActivityEndTimesMorningHoursBathroom2),
            nameof(ActivityEndTimesMorningMinutesBathroom2),

            nameof(ActivityEndTimesEveningHoursBathroom2),
            nameof(ActivityEndTimesEveningMinutesBathroom2),

            // Shower frequency and uses
            nameof(TimeBetweenConsecutiveShowersOrBaths),
            nameof(MaximumBathroomVisits),
            nameof(MaximumKitchenSinkUses),

            // Away from home time 
            nameof(AwayFromHomeStartTimeHours),
            nameof(AwayFromHomeStartTimeMinutes),
            nameof(AwayFromHomeEndTimeHours),
            nameof(AwayFromHomeEndTimeMinutes)
        };
        /// <summary>
        /// Completion depends on the stored setting, not on the NumberOfPersons property. For
        /// example, with no stored person count the result is false even when no validation
        /// messages exist; with a stored count of 3 and no messages the result is true.
        /// </summary>
        public override bool IsTabComplete()
        {
            // The stored value is requested as int?, so an unset person count comes back as null.
            // The && stops early, and DoValidationMessagesExist is called only when a person count
            // is stored.
            return _customSettingsService.GetCustomSetting<int?>("HouseholdScenarios.NumberOfPersons") != null
                   && !DoValidationMessagesExist();
        }

        /// <summary>
        /// Expression-bodied, so it is evaluated on every read, and it always returns false for
        /// this tab.
        /// </summary>
        public override bool DoesResetButtonClearAll => false;
    }
}
