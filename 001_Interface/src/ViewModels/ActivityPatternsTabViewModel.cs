/*
 * Eight identical blocks of bindable properties, one morning set and one evening set per household
 * member, sit alongside household-wide inputs for two bathrooms, shower spacing, usage limits and
 * away-from-home hours. Typed-in numbers are held as strings, while choices from lists are held as
 * GenericItem or PersonItem objects. DefaultValidationProperties names every one of these inputs,
 * so IDataErrorInfo validation, which WPF queries by property name, can cover the whole tab.
 * IsTabComplete joins two checks: a person count stored through CustomSettingsService, and the
 * absence of validation messages.
 */
using Business.Contracts.Services;
using Business.Services;
using Core.CustomExtensions;
using Core.Enums;
using Interface.ViewModels.Validation;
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
        /// Get-only, so it can be assigned only during construction. IsTabComplete does not use it;
        /// it reads the person count from the settings service instead.
        /// </summary>
        public int NumberOfPersons { get; }
        #endregion


        #region Person 1
        // Person 1: Morning
        public GenericItem Person1MorningActivityTypeAndCompartmentItem { get; set; }
        /// <summary>
        /// Durations are strings, so text the user typed is held exactly as entered, including text
        /// that is not a number, and validation sees the raw input.
        /// </summary>
        public string Person1MorningActivityDuration { get; set; }
        /// <summary>
        /// A string like the duration above it, so the raw text is kept for the validation named in
        /// DefaultValidationProperties.
        /// </summary>
        public string Person1MorningTimeInBathroomAfterActivity { get; set; }
        /// <summary>
        /// A PersonItem, the same type as the entries in the per-member helper lists. It can hold
        /// null when nobody is chosen.
        /// </summary>
        public PersonItem Person1MorningPersonHelpingWithBathItem { get; set; }

        // Person 1: Evening
        public GenericItem Person1EveningActivityTypeAndCompartmentItem { get; set; }
        public string Person1EveningActivityDuration { get; set; }
        public string Person1EveningTimeInBathroomAfterActivity { get; set; }
        public PersonItem Person1EveningPersonHelpingWithBathItem { get; set; }
        #endregion
        #region Person 2
        // Person 2: Morning
        public GenericItem Person2MorningActivityTypeAndCompartmentItem { get; set; }
        public string Person2MorningActivityDuration { get; set; }
        public string Person2MorningTimeInBathroomAfterActivity { get; set; }
        public PersonItem Person2MorningPersonHelpingWithBathItem { get; set; }

        // Person 2: Evening
        public GenericItem Person2EveningActivityTypeAndCompartmentItem { get; set; }
        public string Person2EveningActivityDuration { get; set; }
        public string Person2EveningTimeInBathroomAfterActivity { get; set; }
        public PersonItem Person2EveningPersonHelpingWithBathItem { get; set; }
        #endregion
        #region Person 3
        // Person 3: Morning
        public GenericItem Person3MorningActivityTypeAndCompartmentItem { get; set; }
        public string Person3MorningActivityDuration { get; set; }
        public string Person3MorningTimeInBathroomAfterActivity { get; set; }
        public PersonItem Person3MorningPersonHelpingWithBathItem { get; set; }

        // Person 3: Evening
        public GenericItem Person3EveningActivityTypeAndCompartmentItem { get; set; }
        public string Person3EveningActivityDuration { get; set; }
        public string Person3EveningTimeInBathroomAfterActivity { get; set; }
        public PersonItem Person3EveningPersonHelpingWithBathItem { get; set; }
        #endregion
        #region Person 4
        // Person 4: Morning
        public GenericItem Person4MorningActivityTypeAndCompartmentItem { get; set; }
        public string Person4MorningActivityDuration { get; set; }
        public string Person4MorningTimeInBathroomAfterActivity { get; set; }
        public PersonItem Person4MorningPersonHelpingWithBathItem { get; set; }

        // Person 4: Evening
        public GenericItem Person4EveningActivityTypeAndCompartmentItem { get; set; }
        public string Person4EveningActivityDuration { get; set; }
        public string Person4EveningTimeInBathroomAfterActivity { get; set; }
        public PersonItem Person4EveningPersonHelpingWithBathItem { get; set; }
        #endregion
        #region Person 5
        // Person 5: Morning
        public GenericItem Person5MorningActivityTypeAndCompartmentItem { get; set; }
        public string Person5MorningActivityDuration { get; set; }
        public string Person5MorningTimeInBathroomAfterActivity { get; set; }
        public PersonItem Person5MorningPersonHelpingWithBathItem { get; set; }

        // Person 5: Evening
        public GenericItem Person5EveningActivityTypeAndCompartmentItem { get; set; }
        public string Person5EveningActivityDuration { get; set; }
        public string Person5EveningTimeInBathroomAfterActivity { get; set; }
        public PersonItem Person5EveningPersonHelpingWithBathItem { get; set; }
        #endregion
        #region Person 6
        // Person 6: Morning
        public GenericItem Person6MorningActivityTypeAndCompartmentItem { get; set; }
        public string Person6MorningActivityDuration { get; set; }
        public string Person6MorningTimeInBathroomAfterActivity { get; set; }
        public PersonItem Person6MorningPersonHelpingWithBathItem { get; set; }

        // Person 6: Evening
        public GenericItem Person6EveningActivityTypeAndCompartmentItem { get; set; }
        public string Person6EveningActivityDuration { get; set; }
        public string Person6EveningTimeInBathroomAfterActivity { get; set; }
        public PersonItem Person6EveningPersonHelpingWithBathItem { get; set; }
        #endregion
        #region Person 7
        // Person 7: Morning
        public GenericItem Person7MorningActivityTypeAndCompartmentItem { get; set; }
        public string Person7MorningActivityDuration { get; set; }
        public string Person7MorningTimeInBathroomAfterActivity { get; set; }
        public PersonItem Person7MorningPersonHelpingWithBathItem { get; set; }

        // Person 7: Evening
        public GenericItem Person7EveningActivityTypeAndCompartmentItem { get; set; }
        public string Person7EveningActivityDuration { get; set; }
        public string Person7EveningTimeInBathroomAfterActivity { get; set; }
        public PersonItem Person7EveningPersonHelpingWithBathItem { get; set; }
        #endregion
        #region Person 8
        // Person 8: Morning
        public GenericItem Person8MorningActivityTypeAndCompartmentItem { get; set; }
        public string Person8MorningActivityDuration { get; set; }
        public string Person8MorningTimeInBathroomAfterActivity { get; set; }
        public PersonItem Person8MorningPersonHelpingWithBathItem { get; set; }

        // Person 8: Evening
        public GenericItem Person8EveningActivityTypeAndCompartmentItem { get; set; }
        public string Person8EveningActivityDuration { get; set; }
        public string Person8EveningTimeInBathroomAfterActivity { get; set; }
        public PersonItem Person8EveningPersonHelpingWithBathItem { get; set; }
        #endregion
        #region Other
        // Household activity end times
        public string ActivityEndTimesMorningHoursBathroom1 { get; set; }
        /// <summary>
        /// Each end time is split into an hours string and a minutes string, one pair per bathroom
        /// for morning and one for evening. The four pairs are validated as separate properties.
        /// </summary>
        public string ActivityEndTimesMorningMinutesBathroom1 { get; set; }
        public string ActivityEndTimesMorningHoursBathroom2 { get; set; }
        public string ActivityEndTimesMorningMinutesBathroom2 { get; set; }
        public string ActivityEndTimesEveningHoursBathroom1 { get; set; }
        public string ActivityEndTimesEveningMinutesBathroom1 { get; set; }
        public string ActivityEndTimesEveningHoursBathroom2 { get; set; }
        public string ActivityEndTimesEveningMinutesBathroom2 { get; set; }

        // Shower frequency and uses
        public string TimeBetweenConsecutiveShowersOrBaths { get; set; }
        /// <summary>
        /// Limits are kept as strings like the other numeric entries, so a blank or non-numeric
        /// entry stays visible to validation instead of being lost in a conversion.
        /// </summary>
        public string MaximumBathroomVisits { get; set; }
        public string MaximumKitchenSinkUses { get; set; }

        // Away from home time 
        public string AwayFromHomeStartTimeHours { get; set; }
        /// <summary>
        /// The away period is held as start and end hour/minute strings, four separate validated
        /// properties, matching the split used for the bathroom end times.
        /// </summary>
        public string AwayFromHomeStartTimeMinutes { get; set; }
        public string AwayFromHomeEndTimeHours { get; set; }
        public string AwayFromHomeEndTimeMinutes { get; set; }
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
