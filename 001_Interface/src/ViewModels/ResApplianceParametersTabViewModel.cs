/*
 * Backs the appliance-parameters tab by reading and writing every shown value through a
 * custom-settings service, under string keys that often carry a slot index, so the view model
 * keeps no copy of its own and each getter re-reads the store. Numeric fields are held as the
 * user's text and checked by ValidationErrorMessage, which feeds the IDataErrorInfo indexer,
 * IsTabComplete and the base class's stored messages. The dishwasher and clothes-washer schedules
 * each use up to five slots, and the count is derived from which slots are filled. Add, delete and
 * reset commands shift or clear slots, then raise change notifications for every slot. Defaults
 * come from one database row loaded in the constructor, except the schedule defaults, which are
 * literals; they must be assigned before ResetTab or IsResetButtonEnabled compares against them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Business.Services;
using Core;
using Resources.Helpers;
using BusinessObjects.Model;
using ViewModelBase = Resources.ViewModelBase;
using System.ComponentModel;
using System.Windows.Input;

namespace Interface.ViewModels
{
    /// <summary>
    /// Tab view model whose properties are named by string in several places.
    /// DefaultValidationProperties, the NotifyTabPropertiesChanged calls, the reload loops and the
    /// ValidationErrorMessage branches all spell out property names, so renaming a property means
    /// updating each of those strings as well.
    /// </summary>
    public class ResApplianceParametersTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Holds every value on this tab. Keys are dotted strings, and the optional last argument
        /// picks a slot: 0 and 1 for bathroom one and two, 0 to 4 for the five schedule start
        /// times. Every read and write in this class spells the key prefix as ApplicanceParameters,
        /// so new code must use that exact spelling to reach the same values.
        /// </summary>
        private readonly CustomSettingsService _customSettingsService;
        /// <summary>
        /// Used only in the constructor, for its DbContext, to load the appliance default row.
        /// </summary>
        private readonly ResReportService _reportService;
        /// <summary>
        /// Row of appliance defaults whose ScenarioType is CTE; AssignDefaultParameters formats its
        /// numbers with ToString to seed the default strings. The field is readonly and loaded
        /// once, so database changes made later do not reach this tab until a new view model is
        /// built.
        /// </summary>
        private readonly ResApplianceDetail _applianceDetail;
        /// <summary>
        /// Command instances are created on the first read of their properties and cached here, so
        /// the view always binds to one object per command.
        /// </summary>
        private RelayCommand _addDishwasherStartTimeCommand;
        private RelayCommand _deleteDishwasherStartTimeCommand;
        private RelayCommand _addClothesWasherStartTimeCommand;
        private RelayCommand _deleteClothesWasherStartTimeCommand;
        /// <summary>
        /// Upper bound on schedule slots for both appliances. The count scan, the CanAdd checks and
        /// the reload loops use it, but the per-slot properties, validation branches and
        /// DefaultValidationProperties entries are written out for slots 1 to 5, so changing this
        /// value alone does not add or remove slots.
        /// </summary>
        public const int MaxNumberOfStartTimes = 5;

        #region TabViewModelBase override members

        /// <summary>
        /// Names of the properties this tab validates. ValidationErrorMessage returns a result only
        /// for the numeric fields and the start-time Hours and Minutes names; the AM/PM, count and
        /// height names fall through every branch and always yield null. Each name must match a
        /// property name exactly.
        /// </summary>
        public override string[] DefaultValidationProperties
        {
            get
            {
                // A fresh array is built on every get, so a caller that changes the returned array
                // does not change what the next call sees.
                return new[]
                {
                    "KitchenSinkFlowRate",
                    "KitchenSinkDurationPerUse",
                    "UtilitySinkVolumeUserPerPerson",
                    "DishwasherVolumePerCycle",
                    "DishwasherCycleDuration",
                    "ClothesWasherVolumePerCycle",
                    "ClothesWasherCycleDuration",
                    "Bathroom1SinkFlowRate",
                    "Bathroom2SinkFlowRate",
                    "Bathroom1SinkDurationPerUse",
                    "Bathroom2SinkDurationPerUse",
                    "Toilet1VolumePerFlush",
                    "Toilet2VolumePerFlush",
                    "ExhaustFan1FlowRate",
                    "ExhaustFan2FlowRate",
                    "Bathtub1Volume",
                    "Bathtub2Volume",
                    "Shower1FlowRate",
                    "Shower2FlowRate",
                    "DishwasherStartTimeHours1",
                    "DishwasherStartTimeHours2",
                    "DishwasherStartTimeHours3",
                    "DishwasherStartTimeHours4",
                    "DishwasherStartTimeHours5",
                    "DishwasherStartTimeMinutes1",
                    "DishwasherStartTimeMinutes2",
                    "DishwasherStartTimeMinutes3",
                    "DishwasherStartTimeMinutes4",
                    "DishwasherStartTimeMinutes5",
                    "IsDishwasherStartTimeAm1",
                    "IsDishwasherStartTimeAm2",
                    "IsDishwasherStartTimeAm3",
                    "IsDishwasherStartTimeAm4",
                    "IsDishwasherStartTimeAm5",
                    "IsDishwasherStartTimePm1",
                    "IsDishwasherStartTimePm2",
                    "IsDishwasherStartTimePm3",
                    "IsDishwasherStartTimePm4",
                    "IsDishwasherStartTimePm5",
                    "IsNumberOfDishwasherStartTimesAtLeast1",
                    "IsNumberOfDishwasherStartTimesAtLeast2",
                    "IsNumberOfDishwasherStartTimesAtLeast3",
                    "IsNumberOfDishwasherStartTimesAtLeast4",
                    "IsNumberOfDishwasherStartTimesAtLeast5",
                    "DishwasherStartTimesHeight1",
                    "DishwasherStartTimesHeight2",
                    "DishwasherStartTimesHeight3",
                    "DishwasherStartTimesHeight4",
                    "DishwasherStartTimesHeight5",
                    "ClothesWasherStartTimeHours1",
                    "ClothesWasherStartTimeHours2",
                    "ClothesWasherStartTimeHours3",
                    "ClothesWasherStartTimeHours4",
                    "ClothesWasherStartTimeHours5",
                    "ClothesWasherStartTimeMinutes1",
                    "ClothesWasherStartTimeMinutes2",
                    "ClothesWasherStartTimeMinutes3",
                    "ClothesWasherStartTimeMinutes4",
                    "ClothesWasherStartTimeMinutes5",
                    "IsClothesWasherStartTimeAm1",
                    "IsClothesWasherStartTimeAm2",
                    "IsClothesWasherStartTimeAm3",
                    "IsClothesWasherStartTimeAm4",
                    "IsClothesWasherStartTimeAm5",
                    "IsClothesWasherStartTimePm1",
                    "IsClothesWasherStartTimePm2",
                    "IsClothesWasherStartTimePm3",
                    "IsClothesWasherStartTimePm4",
                    "IsClothesWasherStartTimePm5",
                    "IsNumberOfClothesWasherStartTimesAtLeast1",
                    "IsNumberOfClothesWasherStartTimesAtLeast2",
                    "IsNumberOfClothesWasherStartTimesAtLeast3",
                    "IsNumberOfClothesWasherStartTimesAtLeast4",
                    "IsNumberOfClothesWasherStartTimesAtLeast5",
                    "ClothesWasherStartTimesHeight1",
                    "ClothesWasherStartTimesHeight2",
                    "ClothesWasherStartTimesHeight3",
                    "ClothesWasherStartTimesHeight4",
                    "ClothesWasherStartTimesHeight5"
                };
            }
        }

        /// <summary>
        /// The tab is complete when every required numeric field has text and
        /// DoValidationMessagesExist reports no stored messages. Schedule times are not checked for
        /// text here; they affect completeness only through those stored validation messages.
        /// </summary>
        public override bool IsTabComplete()
        {
            // Second-bathroom fields are required only when NumberOfBathroomsWithShowers is exactly
            // 2, matching ValidationErrorMessage and the second-bathroom defaults. Example: a null
            // count with an empty Bathroom2SinkFlowRate does not make the tab incomplete.
            return !string.IsNullOrEmpty(KitchenSinkFlowRate)
                   && !string.IsNullOrEmpty(KitchenSinkDurationPerUse)
                   && !string.IsNullOrEmpty(UtilitySinkVolumeUserPerPerson)
                   && !string.IsNullOrEmpty(DishwasherVolumePerCycle)
                   && !string.IsNullOrEmpty(DishwasherCycleDuration)
                   && !string.IsNullOrEmpty(ClothesWasherVolumePerCycle)
                   && !string.IsNullOrEmpty(ClothesWasherCycleDuration)
                   && !string.IsNullOrEmpty(Bathroom1SinkFlowRate)
                   && (!IsNumberOfBathroomsWithShowersTwo || !string.IsNullOrEmpty(Bathroom2SinkFlowRate))
                   && !string.IsNullOrEmpty(Bathroom1SinkDurationPerUse)
                   && (!IsNumberOfBathroomsWithShowersTwo || !string.IsNullOrEmpty(Bathroom2SinkDurationPerUse))
                   && !string.IsNullOrEmpty(Toilet1VolumePerFlush)
                   && (!IsNumberOfBathroomsWithShowersTwo || !string.IsNullOrEmpty(Toilet2VolumePerFlush))
                   && !string.IsNullOrEmpty(ExhaustFan1FlowRate)
                   && (!IsNumberOfBathroomsWithShowersTwo || !string.IsNullOrEmpty(ExhaustFan2FlowRate))
                   && !string.IsNullOrEmpty(Bathtub1Volume)
                   && (!IsNumberOfBathroomsWithShowersTwo || !string.IsNullOrEmpty(Bathtub2Volume))
                   && !string.IsNullOrEmpty(Shower1FlowRate)
                   && (!IsNumberOfBathroomsWithShowersTwo || !string.IsNullOrEmpty(Shower2FlowRate))
                   && !DoValidationMessagesExist();

        }

        /// <summary>
        /// Returns false: resetting this tab writes the defaults back through ResetTab rather than
        /// blanking the fields.
        /// </summary>
        public override bool DoesResetButtonClearAll { get { return false; } }

        /// <summary>
        /// True as soon as any numeric field differs from its default, either schedule has other
        /// than exactly one start time, or the first start time differs from its default. String
        /// inequality in C# is ordinal, so typing 1.0 against a default formatted as 1 counts as a
        /// change and enables the button.
        /// </summary>
        public override bool IsResetButtonEnabled
        {
            get
            {
                // Only slot 0 of each schedule is compared in detail; slots 1 to 4 matter only
                // through the count test. The AM flag is compared with whether the default text
                // equals true, and the default is false, so the button enables once slot 0 is set
                // to AM. An unset AM flag reads as not-AM and so matches the default.
                return (KitchenSinkFlowRate != GetDefaultParameter("KitchenSinkFlowRate") ||
                        KitchenSinkDurationPerUse != GetDefaultParameter("KitchenSinkDurationPerUse") ||
                        UtilitySinkVolumeUserPerPerson != GetDefaultParameter("UtilitySinkVolumeUserPerPerson") ||
                        DishwasherVolumePerCycle != GetDefaultParameter("DishwasherVolumePerCycle") ||
                        DishwasherVolumePerCycle != GetDefaultParameter("DishwasherVolumePerCycle") ||
                        DishwasherCycleDuration != GetDefaultParameter("DishwasherCycleDuration") ||
                        ClothesWasherVolumePerCycle != GetDefaultParameter("ClothesWasherVolumePerCycle") ||
                        ClothesWasherCycleDuration != GetDefaultParameter("ClothesWasherCycleDuration") ||
                        Bathroom1SinkFlowRate != GetDefaultParameter("Bathroom1SinkFlowRate") ||
                        Bathroom2SinkFlowRate != GetDefaultParameter("Bathroom2SinkFlowRate") ||
                        Bathroom1SinkDurationPerUse != GetDefaultParameter("Bathroom1SinkDurationPerUse") ||
                        Bathroom2SinkDurationPerUse != GetDefaultParameter("Bathroom2SinkDurationPerUse") ||
                        Toilet1VolumePerFlush != GetDefaultParameter("Toilet1VolumePerFlush") ||
                        Toilet2VolumePerFlush != GetDefaultParameter("Toilet2VolumePerFlush") ||
                        ExhaustFan1FlowRate != GetDefaultParameter("ExhaustFan1FlowRate") ||
                        ExhaustFan2FlowRate != GetDefaultParameter("ExhaustFan2FlowRate") ||
                        Bathtub1Volume != GetDefaultParameter("Bathtub1Volume") ||
                        Bathtub2Volume != GetDefaultParameter("Bathtub2Volume") ||
                        Shower1FlowRate != GetDefaultParameter("Shower1FlowRate") ||
                        Shower2FlowRate != GetDefaultParameter("Shower2FlowRate") ||
                        NumberOfDishwasherStartTimes != 1 ||
                        DishwasherStartTimeHours1 != GetDefaultParameter("DishwasherStartTimeHours") ||
                        DishwasherStartTimeMinutes1 != GetDefaultParameter("DishwasherStartTimeMinutes") ||
                        IsDishwasherStartTimeAm1 != (GetDefaultParameter("DishwasherStartTimeAm") == "true") ||
                        NumberOfClothesWasherStartTimes != 1 ||
                        ClothesWasherStartTimeHours1 != GetDefaultParameter("ClothesWasherStartTimeHours") ||
                        ClothesWasherStartTimeMinutes1 != GetDefaultParameter("ClothesWasherStartTimeMinutes") ||
                        IsClothesWasherStartTimeAm1 != (GetDefaultParameter("ClothesWasherStartTimeAm") == "true"));
            }
        }

        /// <summary>
        /// Returns a new delegate on each get; ChangeProperty invokes it as ResetTab(). The steps
        /// run in order: numeric fields first, then each schedule is cut back to one slot and
        /// refilled, and only at the end is everything flushed to the database in one call.
        /// </summary>
        public override Action ResetTab
        {
            get
            {
                return () =>
                {
                    // Assigning through the property setters means each field raises its own
                    // change notification and passes through the setter's exponent-rewrite rule; a
                    // setter skips the write when the field already equals its default.
                    KitchenSinkFlowRate = GetDefaultParameter("KitchenSinkFlowRate");
                    KitchenSinkDurationPerUse = GetDefaultParameter("KitchenSinkDurationPerUse");
                    UtilitySinkVolumeUserPerPerson = GetDefaultParameter("UtilitySinkVolumeUserPerPerson");
                    DishwasherVolumePerCycle = GetDefaultParameter("DishwasherVolumePerCycle");
                    DishwasherCycleDuration = GetDefaultParameter("DishwasherCycleDuration");
                    ClothesWasherVolumePerCycle = GetDefaultParameter("ClothesWasherVolumePerCycle");
                    ClothesWasherCycleDuration = GetDefaultParameter("ClothesWasherCycleDuration");
                    Bathroom1SinkFlowRate = GetDefaultParameter("Bathroom1SinkFlowRate");
                    // Second-bathroom defaults are null when the house does not have exactly two
                    // bathrooms, so reset empties those fields instead of filling them.
                    Bathroom2SinkFlowRate = GetDefaultParameter("Bathroom2SinkFlowRate");
                    Bathroom1SinkDurationPerUse = GetDefaultParameter("Bathroom1SinkDurationPerUse");
                    Bathroom2SinkDurationPerUse = GetDefaultParameter("Bathroom2SinkDurationPerUse");
                    Toilet1VolumePerFlush = GetDefaultParameter("Toilet1VolumePerFlush");
                    Toilet2VolumePerFlush = GetDefaultParameter("Toilet2VolumePerFlush");
                    ExhaustFan1FlowRate = GetDefaultParameter("ExhaustFan1FlowRate");
                    ExhaustFan2FlowRate = GetDefaultParameter("ExhaustFan2FlowRate");
                    Bathtub1Volume = GetDefaultParameter("Bathtub1Volume");
                    Bathtub2Volume = GetDefaultParameter("Bathtub2Volume");
                    Shower1FlowRate = GetDefaultParameter("Shower1FlowRate");
                    Shower2FlowRate = GetDefaultParameter("Shower2FlowRate");
                    // Clears slots from the last filled one down to slot 1, leaving slot 0 for the
                    // default. The start value is read once, before any slot is cleared, so
                    // clearing does not shorten the loop. Example: three times in slots 0 to 2
                    // clears slots 2 and 1. With no times the loop does not run and slot 0 is
                    // simply filled below, giving a count of 1.
                    for (var i = NumberOfDishwasherStartTimes - 1; i >= 1; i--)
                    {
                        // The casts select the string and nullable-bool overloads of
                        // SetCustomSetting. Emptying both Hours and Minutes is what
                        // NumberOfDishwasherStartTimes treats as an unused slot; the AM flag is
                        // cleared so a later add starts from a clean slot.
                        _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Hours", (string)null, i);
                        _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Minutes", (string)null, i);
                        _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am", (bool?)null, i);
                    }

                    // Slot 0 is written straight to the service rather than through
                    // DishwasherStartTimeHours1 and its siblings, so no notification is raised for
                    // it until ReloadDishwasherStartTimes runs below.
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Hours",
                        GetDefaultParameter("DishwasherStartTimeHours"), 0);
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Minutes",
                        GetDefaultParameter("DishwasherStartTimeMinutes"), 0);
                    // The stored AM flag is the result of comparing the default text with true.
                    // The default text is false, so with the literal defaults slot 0 becomes 9:00
                    // PM.
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am",
                        GetDefaultParameter("DishwasherStartTimeAm") == "true", 0);
                    // Raises notifications for all five slots, the count and
                    // CanAddDishwasherStartTime, so the rows cleared above report as unused and
                    // the add state refreshes.
                    ReloadDishwasherStartTimes();

                    // Same trim for the clothes-washer schedule, again reading the count once
                    // before clearing from the top down and keeping slot 0.
                    for (var i = NumberOfClothesWasherStartTimes - 1; i >= 1; i--)
                    {
                        _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Hours",
                            (string)null, i);
                        _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Minutes",
                            (string)null, i);
                        _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am", (bool?)null,
                            i);
                    }

                    // With the literal defaults this leaves the clothes washer at a single start
                    // time of 7:00 PM.
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Hours",
                        GetDefaultParameter("ClothesWasherStartTimeHours"), 0);
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Minutes",
                        GetDefaultParameter("ClothesWasherStartTimeMinutes"), 0);
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am",
                        GetDefaultParameter("ClothesWasherStartTimeAm") == "true", 0);
                    ReloadClothesWasherStartTimes();

                    // Persists every write above in one call. The numeric property setters in this
                    // class never call FlushSettingsToDatabase themselves.
                    _customSettingsService.FlushSettingsToDatabase();
                };
            }
        }

        /// <summary>
        /// Rebuilds the default strings from _applianceDetail and the current bathroom count. It
        /// must run before ResetTab or IsResetButtonEnabled reads the defaults, and again whenever
        /// the bathroom count may have changed, because the second-bathroom defaults depend on it.
        /// </summary>
        protected override void AssignDefaultParameters()
        {
            base.AssignDefaultParameters();
            // double.ToString() formats with the current culture, the same culture the
            // Double.TryParse calls in the setters use.
            SetDefaultParameter("KitchenSinkFlowRate", _applianceDetail.FlowRateKitchsink.ToString());
            SetDefaultParameter("KitchenSinkDurationPerUse", _applianceDetail.DurationKitchsink.ToString());
            SetDefaultParameter("UtilitySinkVolumeUserPerPerson", _applianceDetail.VolUtilitySink.ToString());
            SetDefaultParameter("DishwasherVolumePerCycle", _applianceDetail.VolDishwash.ToString());
            SetDefaultParameter("DishwasherCycleDuration", _applianceDetail.DurationDishwash.ToString());
            SetDefaultParameter("ClothesWasherVolumePerCycle", _applianceDetail.VolClothwash.ToString());
            SetDefaultParameter("ClothesWasherCycleDuration", _applianceDetail.DurationClothwash.ToString());
            SetDefaultParameter("Bathroom1SinkFlowRate", _applianceDetail.FlowRateBathsink.ToString());
            // Null unless the house has exactly two bathrooms with showers; ResetTab then writes
            // null into slot 1 of the bathroom sink key, emptying the second-bathroom field.
            SetDefaultParameter("Bathroom2SinkFlowRate", IsNumberOfBathroomsWithShowersTwo ? _applianceDetail.FlowRateBathsink.ToString() : null);
            SetDefaultParameter("Bathroom1SinkDurationPerUse", _applianceDetail.DurationBathsink.ToString());
            SetDefaultParameter("Bathroom2SinkDurationPerUse", IsNumberOfBathroomsWithShowersTwo ? _applianceDetail.DurationBathsink.ToString() : null);
            SetDefaultParameter("Toilet1VolumePerFlush", _applianceDetail.VolToiletFlush.ToString());
            SetDefaultParameter("Toilet2VolumePerFlush", IsNumberOfBathroomsWithShowersTwo ? _applianceDetail.VolToiletFlush.ToString() : null);
            SetDefaultParameter("ExhaustFan1FlowRate", _applianceDetail.FanExhaustRate.ToString());
            SetDefaultParameter("ExhaustFan2FlowRate", IsNumberOfBathroomsWithShowersTwo ? _applianceDetail.FanExhaustRate.ToString() : null);
            SetDefaultParameter("Bathtub1Volume", _applianceDetail.VolBathtub.ToString());
            SetDefaultParameter("Bathtub2Volume", IsNumberOfBathroomsWithShowersTwo ? _applianceDetail.VolBathtub.ToString() : null);
            SetDefaultParameter("Shower1FlowRate", _applianceDetail.FlowRateShower.ToString());
            SetDefaultParameter("Shower2FlowRate", IsNumberOfBathroomsWithShowersTwo ? _applianceDetail.FlowRateShower.ToString() : null);
            // With one bathroom the second-bathroom fields were just given null defaults, so their
            // bindings are told to re-read the store.
            if (!IsNumberOfBathroomsWithShowersTwo)
            {
                NotifyTabPropertiesChanged(
                    "Bathroom2SinkFlowRate",
                    "Bathroom2SinkDurationPerUse",
                    "Toilet2VolumePerFlush",
                    "ExhaustFan2FlowRate",
                    "Bathtub2FlowRate",
                    "Bathtub2Volume",
                    "Shower2FlowRate");
            }

            // Schedule defaults are fixed literals rather than database values. The AM default is
            // text that is compared with true wherever it is used, so false here means PM and the
            // dishwasher default is 9:00 PM.
            SetDefaultParameter("DishwasherStartTimeHours", "9");
            SetDefaultParameter("DishwasherStartTimeMinutes", "00");
            SetDefaultParameter("DishwasherStartTimeAm", "false");
            // Clothes-washer default of 7:00 PM by the same rule.
            SetDefaultParameter("ClothesWasherStartTimeHours", "7");
            SetDefaultParameter("ClothesWasherStartTimeMinutes", "00");
            SetDefaultParameter("ClothesWasherStartTimeAm", "false");
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Construction order matters: the settings service must be assigned before
        /// AssignDefaultParameters reads the bathroom count, and the appliance row before its
        /// fields are formatted.
        /// </summary>
        public ResApplianceParametersTabViewModel(MainWindowViewModel mainWindowViewModel,
            Action<TabViewModelBase, string[]> UpdateParentBindingProperties, Pathway pathway) : base(
            mainWindowViewModel, UpdateParentBindingProperties, pathway)
        {
            // Takes the service exposed by ServiceManager.Instance rather than creating one.
            _customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
            _reportService = new ResReportService();
            // Precondition: the database holds a ResApplianceDetails row whose ScenarioType is
            // CTE. FirstOrDefault returns null otherwise, and the first member access in
            // AssignDefaultParameters would then throw NullReferenceException. When several rows
            // match, whichever the query returns first is used.
            _applianceDetail =
                _reportService.DbContext.ResApplianceDetails.Where(x => x.ScenarioType == "CTE").FirstOrDefault();

            // Runs last so that both the service and the appliance row are set.
            AssignDefaultParameters();
        }

        #endregion

        #region Change property

        /// <summary>
        /// Only the ResetApplianceParametersTab name triggers work here; every other name is
        /// handled by the base call alone.
        /// </summary>
        public override void ChangeProperty(string propertyName)
        {
            base.ChangeProperty(propertyName);
            // The reset runs only when a stored ResScenario.ScenarioId is above zero; with no
            // scenario id, or an id of 0, the tab is left as it is.
            if (propertyName.In(new[] { "ResetApplianceParametersTab" }) && _customSettingsService.GetCustomSetting<int>("ResScenario.ScenarioId") > 0)
            {
                // Defaults are rebuilt before ResetTab runs so the second-bathroom defaults follow
                // the current bathroom count; resetting first would restore values computed for
                // the earlier count.
                AssignDefaultParameters();
                // ResetTab is a property that returns an Action, so this line fetches the delegate
                // and invokes it.
                ResetTab();
            }
        }

        #endregion

        /// <summary>
        /// Read from the store on every access, never cached, so it reflects the house-information
        /// setting as currently stored. Null when that setting has no value.
        /// </summary>
        public int? NumberOfBathroomsWithShowers
        {
            get
            {
                return _customSettingsService.GetCustomSetting<int?>("HouseInformation.NumberOfBathroomsWithShowers");
            }
        }

        /// <summary>
        /// False for null, 1 or any value other than 2, so an unset bathroom count counts as "not
        /// two" in the defaults and validation.
        /// </summary>
        public bool IsNumberOfBathroomsWithShowersTwo
        {
            get { return NumberOfBathroomsWithShowers == 2; }
        }
        #region Kitchen Sink

        /// <summary>
        /// Numeric inputs are stored as the user's text, not as numbers, so an invalid entry such
        /// as 12a is kept in the store and then flagged by ValidationErrorMessage.
        /// </summary>
        public string KitchenSinkFlowRate
        {
            get
            {
                return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.MainHouseCompartmentParameters.KitchenSinkFlowRate");
            }
            set
            {
                // Skipping an equal value avoids rewriting the store and raising a notification
                // when the binding pushes back the same text.
                if (value != KitchenSinkFlowRate)
                {
                    double dValue;
                    // The text is replaced only when it parses as a number, its 4-place and
                    // 5-place rounded forms differ, and it contains an e in either case, which is
                    // exponent notation. A plain entry such as 0.123456 is never rewritten because
                    // it has no e. Double.TryParse returns false for null or empty text, and the
                    // short-circuit then keeps IndexOf from being called on null.
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1) &&
                        !(value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) == -1))
                    {
                        // Stores the 4-place rounded form in place of the typed text, so the field
                        // shows the rewritten value after the notification below.
                        value = dValue.ToRoundedString(4);
                    }

                    // Written to the store before notifying, so bindings that re-read the property
                    // see the new text.
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.MainHouseCompartmentParameters.KitchenSinkFlowRate",
                        value);
                    // Only this name is raised: nothing else on the tab depends on the kitchen
                    // sink flow rate, unlike the two cycle durations, which also reload their
                    // schedules.
                    NotifyTabPropertiesChanged("KitchenSinkFlowRate");
                }
            }
        }

        /// <summary>
        /// Same pattern as KitchenSinkFlowRate under its own key.
        /// </summary>
        public string KitchenSinkDurationPerUse
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.MainHouseCompartmentParameters.KitchenSinkDurationPerUse");
            }
            set
            {
                if (value != KitchenSinkDurationPerUse)
                {
                    double dValue;
                    // Same rewrite test: the text must parse, be sensitive to the fifth rounding
                    // place and contain an e. Any other text, including invalid text, is stored
                    // exactly as typed so ValidationErrorMessage can report it.
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.MainHouseCompartmentParameters.KitchenSinkDurationPerUse",
                        value);
                    NotifyTabPropertiesChanged("KitchenSinkDurationPerUse");
                }
            }
        }
        #endregion

        #region Utility Sink
        /// <summary>
        /// Per-person utility sink volume, with the same text storage and exponent-rewrite rule as
        /// the kitchen sink fields.
        /// </summary>
        public string UtilitySinkVolumeUserPerPerson
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.MainHouseCompartmentParameters.UtilitySinkVolumeUserPerPerson");
            }
            set
            {
                if (value != UtilitySinkVolumeUserPerPerson)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.MainHouseCompartmentParameters.UtilitySinkVolumeUserPerPerson",
                        value);
                    NotifyTabPropertiesChanged("UtilitySinkVolumeUserPerPerson");
                }
            }
        }
        #endregion

        #region Dishwasher
        /// <summary>
        /// Dishwasher volume per cycle; it affects only validation and completeness, unlike the
        /// cycle duration below, which also feeds the schedule checks.
        /// </summary>
        public string DishwasherVolumePerCycle
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.MainHouseCompartmentParameters.DishwasherVolumePerCycle");
            }
            set
            {
                if (value != DishwasherVolumePerCycle)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.MainHouseCompartmentParameters.DishwasherVolumePerCycle",
                        value);
                    NotifyTabPropertiesChanged("DishwasherVolumePerCycle");
                }
            }
        }

        /// <summary>
        /// Dishwasher cycle length as text. ValidationErrorMessage rounds it up to whole minutes to
        /// find when each scheduled run ends, so a change here can create or clear overlap and
        /// past-midnight errors on the start times.
        /// </summary>
        public string DishwasherCycleDuration
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.MainHouseCompartmentParameters.DishwasherCycleDuration");
            }
            set
            {
                if (value != DishwasherCycleDuration)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.MainHouseCompartmentParameters.DishwasherCycleDuration",
                        value);
                    NotifyTabPropertiesChanged("DishwasherCycleDuration");
                    // Re-raises every dishwasher start-time property, because their overlap and
                    // past-midnight results depend on the duration just changed.
                    ReloadDishwasherStartTimes();
                }
            }
        }

        #endregion

        #region Clothes Washer
        /// <summary>
        /// Label for where bathtub 1 sits, taken from slot 0 of the house-information flag. The
        /// match is case-sensitive: only the exact texts True and False produce a label, and
        /// anything else, including null, gives null. True, meaning tub and shower are combined,
        /// places it in Shower #1.
        /// </summary>
        public string Bathtub1Location
        {
            get
            {
                switch (_customSettingsService.GetCustomSetting<string>("HouseInformation.BathtubAndShowerCombined", 0))
                {
                    case "True": return "Shower #1";
                    case "False": return "Bathroom #1";
                    case null:
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Same case-sensitive mapping as Bathtub1Location, reading slot 1 of the flag and
        /// labelling the result #2.
        /// </summary>
        public string Bathtub2Location
        {
            get
            {
                switch (_customSettingsService.GetCustomSetting<string>("HouseInformation.BathtubAndShowerCombined", 1))
                {
                    case "True": return "Shower #2";
                    case "False": return "Bathroom #2";
                    case null:
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Label for exhaust fan 1. The mapping runs the opposite way from the bathtub: True for
        /// the in-bathroom flag gives Bathroom #1 and False gives Shower #1; any other text gives
        /// null.
        /// </summary>
        public string ExhaustFan1Location
        {
            get
            {
                switch (_customSettingsService.GetCustomSetting<string>("HouseInformation.ExhaustFanInBathroom", 0))
                {
                    case "True": return "Bathroom #1";
                    case "False": return "Shower #1";
                    case null:
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Slot 1 of the same flag, labelled #2, with the same exact-text match.
        /// </summary>
        public string ExhaustFan2Location
        {
            get
            {
                switch (_customSettingsService.GetCustomSetting<string>("HouseInformation.ExhaustFanInBathroom", 1))
                {
                    case "True": return "Bathroom #2";
                    case "False": return "Shower #2";
                    case null:
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Maps the stored location code to a display label; only the three upper-case codes are
        /// recognised, and any other value, including null, gives null.
        /// </summary>
        public string ClothesWasherLocation
        {
            get
            {
                switch (_customSettingsService.GetCustomSetting<string>("HouseInformation.ClothesWasherLocation"))
                {
                    case "MAINHOUSE": return "Main House";
                    case "BATHROOM1": return "Bathroom #1";
                    case "BATHROOM2": return "Bathroom #2";
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Clothes-washer volume per cycle, stored under the ClothesWasherParameters key group,
        /// whereas the dishwasher fields sit under MainHouseCompartmentParameters.
        /// </summary>
        public string ClothesWasherVolumePerCycle
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherParameters.ClothesWasherVolumePerCycle");
            }
            set
            {
                if (value != ClothesWasherVolumePerCycle)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherParameters.ClothesWasherVolumePerCycle",
                        value);
                    NotifyTabPropertiesChanged("ClothesWasherVolumePerCycle");
                }
            }
        }

        /// <summary>
        /// Clothes-washer cycle length as text; like the dishwasher duration, it sets the end of
        /// each clothes-washer run in the overlap and past-midnight checks.
        /// </summary>
        public string ClothesWasherCycleDuration
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherParameters.ClothesWasherCycleDuration");
            }
            set
            {
                if (value != ClothesWasherCycleDuration)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherParameters.ClothesWasherCycleDuration",
                        value);
                    NotifyTabPropertiesChanged("ClothesWasherCycleDuration");
                    // Re-raises all clothes-washer start-time properties so their schedule checks
                    // see the new duration.
                    ReloadClothesWasherStartTimes();
                }
            }
        }
        #endregion

        #region Bathroom Compartment

        /// <summary>
        /// Bathroom 1 sink flow rate: slot 0 of a key shared with Bathroom2SinkFlowRate, which uses
        /// slot 1.
        /// </summary>
        public string Bathroom1SinkFlowRate
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkFlowRate", 0);
            }
            set
            {
                if (value != Bathroom1SinkFlowRate)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkFlowRate",
                        value, 0);
                    NotifyTabPropertiesChanged("Bathroom1SinkFlowRate");
                }
            }
        }

        /// <summary>
        /// Slot 1 of the bathroom sink key. Its default is null unless there are exactly two
        /// bathrooms, and ValidationErrorMessage checks it only in that case.
        /// </summary>
        public string Bathroom2SinkFlowRate
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkFlowRate", 1);
            }
            set
            {
                if (value != Bathroom2SinkFlowRate)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkFlowRate",
                        value,
                        1);
                    NotifyTabPropertiesChanged("Bathroom2SinkFlowRate");
                }
            }
        }

        /// <summary>
        /// Slot 0 of the bathroom sink duration key.
        /// </summary>
        public string Bathroom1SinkDurationPerUse
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkDurationPerUse", 0);
            }
            set
            {
                if (value != Bathroom1SinkDurationPerUse)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting(
                        "ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkDurationPerUse",
                        value, 0);
                    NotifyTabPropertiesChanged("Bathroom1SinkDurationPerUse");
                }
            }
        }

        /// <summary>
        /// Slot 1 of the duration key, with the same two-bathroom rules for defaults and validation
        /// as Bathroom2SinkFlowRate.
        /// </summary>
        public string Bathroom2SinkDurationPerUse
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkDurationPerUse", 1);
            }
            set
            {
                if (value != Bathroom2SinkDurationPerUse)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting(
                        "ApplicanceParameters.BathroomCompartmentParameters.BathroomSinkDurationPerUse",
                        value, 1);
                    NotifyTabPropertiesChanged("Bathroom2SinkDurationPerUse");
                }
            }
        }

        /// <summary>
        /// Toilet flush volume for bathroom 1, slot 0 of the toilet key.
        /// </summary>
        public string Toilet1VolumePerFlush
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.BathroomCompartmentParameters.ToiletVolumePerFlush", 0);
            }
            set
            {
                if (value != Toilet1VolumePerFlush)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.BathroomCompartmentParameters.ToiletVolumePerFlush",
                        value, 0);
                    NotifyTabPropertiesChanged("Toilet1VolumePerFlush");
                }
            }
        }

        /// <summary>
        /// Toilet flush volume for bathroom 2, slot 1; IsTabComplete requires it only when the
        /// bathroom count is exactly 2.
        /// </summary>
        public string Toilet2VolumePerFlush
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.BathroomCompartmentParameters.ToiletVolumePerFlush", 1);
            }
            set
            {
                if (value != Toilet2VolumePerFlush)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.BathroomCompartmentParameters.ToiletVolumePerFlush",
                        value, 1);
                    NotifyTabPropertiesChanged("Toilet2VolumePerFlush");
                }
            }
        }
        #endregion

        #region Exhaust Fan

        /// <summary>
        /// Exhaust fan 1 flow rate, slot 0; the fan's location label comes separately from
        /// ExhaustFan1Location.
        /// </summary>
        public string ExhaustFan1FlowRate
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ExhaustFanParameters.ExhaustFanFlowRate", 0);
            }
            set
            {
                if (value != ExhaustFan1FlowRate)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ExhaustFanParameters.ExhaustFanFlowRate",
                        value, 0);
                    NotifyTabPropertiesChanged("ExhaustFan1FlowRate");
                }
            }
        }

        /// <summary>
        /// Exhaust fan 2 flow rate, slot 1; its default is null unless the house has two bathrooms.
        /// </summary>
        public string ExhaustFan2FlowRate
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ExhaustFanParameters.ExhaustFanFlowRate", 1);
            }
            set
            {
                if (value != ExhaustFan2FlowRate)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ExhaustFanParameters.ExhaustFanFlowRate",
                        value, 1);
                    NotifyTabPropertiesChanged("ExhaustFan2FlowRate");
                }
            }
        }
        #endregion

        #region Bathtub

        /// <summary>
        /// Bathtub 1 volume, slot 0 of the bathtub key.
        /// </summary>
        public string Bathtub1Volume
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.BathtubParameters.BathtubVolume", 0);
            }
            set
            {
                if (value != Bathtub1Volume)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.BathtubParameters.BathtubVolume", value,
                        0);
                    NotifyTabPropertiesChanged("Bathtub1Volume");
                }
            }
        }

        /// <summary>
        /// Bathtub 2 volume, slot 1; its default is null unless two bathrooms are set.
        /// </summary>
        public string Bathtub2Volume
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.BathtubParameters.BathtubVolume", 1);
            }
            set
            {
                if (value != Bathtub2Volume)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.BathtubParameters.BathtubVolume", value,
                        1);
                    NotifyTabPropertiesChanged("Bathtub2Volume");
                }
            }
        }
        #endregion

        #region Shower

        /// <summary>
        /// Shower 1 flow rate, slot 0 of the shower key.
        /// </summary>
        public string Shower1FlowRate
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ShowerCompartmentParameters.ShowerFlowRate", 0);
            }
            set
            {
                if (value != Shower1FlowRate)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ShowerCompartmentParameters.ShowerFlowRate",
                        value, 0);
                    NotifyTabPropertiesChanged("Shower1FlowRate");
                }
            }
        }

        /// <summary>
        /// Shower 2 flow rate, slot 1, under the same two-bathroom rules as the other
        /// second-bathroom fields.
        /// </summary>
        public string Shower2FlowRate
        {
            get
            {
                return
                    _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ShowerCompartmentParameters.ShowerFlowRate", 1);
            }
            set
            {
                if (value != Shower2FlowRate)
                {
                    double dValue;
                    if (Double.TryParse(value, out dValue) && dValue.ToRoundedString(4) != dValue.ToRoundedString(5) &&
                        (value.IndexOf("e", 0, StringComparison.CurrentCultureIgnoreCase) != -1))
                    {
                        value = dValue.ToRoundedString(4);
                    }

                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ShowerCompartmentParameters.ShowerFlowRate",
                        value, 1);
                    NotifyTabPropertiesChanged("Shower2FlowRate");
                }
            }
        }
        #endregion

        #region Dishwasher Section

        /// <summary>
        /// Exposes the five-slot limit to the view. The add command's own can-execute accepts every
        /// call, so this property is what reports the limit; ReloadDishwasherStartTimes raises it
        /// after each schedule change.
        /// </summary>
        public bool CanAddDishwasherStartTime
        {
            get { return NumberOfDishwasherStartTimes < MaxNumberOfStartTimes; }
        }

        /// <summary>
        /// Counts start times by scanning slots 0 to 4 for the first one whose Hours and Minutes
        /// are both empty; that slot's index is the count. Filled slots after an empty one are not
        /// counted. Example: slots 0 and 1 filled, slot 2 with only minutes set and slot 3 empty
        /// gives 3, because slot 2 is not fully empty. All five filled gives 5.
        /// </summary>
        public int NumberOfDishwasherStartTimes
        {
            get
            {
                for (var i = 0; i < MaxNumberOfStartTimes; i++)
                {
                    if (string.IsNullOrEmpty(_customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Hours", i))
                        && string.IsNullOrEmpty(_customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Minutes", i)))
                    {
                        // Slot i is the first unused one, so slots 0 to i-1 hold i start times.
                        return i;
                    }
                }

                // Reached only when all five slots hold hours or minutes text.
                return MaxNumberOfStartTimes;
            }
        }

        /// <summary>
        /// True when row 1 is in use. Each AtLeast property tests one more row, so a count of 3
        /// makes rows 1 to 3 true and rows 4 and 5 false; ValidationErrorMessage uses them to skip
        /// rows that are not in use.
        /// </summary>
        public bool IsNumberOfDishwasherStartTimesAtLeast1
        {
            get { return NumberOfDishwasherStartTimes >= 1; }
        }

        public bool IsNumberOfDishwasherStartTimesAtLeast2
        {
            get { return NumberOfDishwasherStartTimes >= 2; }
        }

        public bool IsNumberOfDishwasherStartTimesAtLeast3
        {
            get { return NumberOfDishwasherStartTimes >= 3; }
        }

        public bool IsNumberOfDishwasherStartTimesAtLeast4
        {
            get { return NumberOfDishwasherStartTimes >= 4; }
        }

        public bool IsNumberOfDishwasherStartTimesAtLeast5
        {
            get { return NumberOfDishwasherStartTimes >= 5; }
        }

        /// <summary>
        /// Row heights of 45 for a row in use and 0 for an unused one, each following the matching
        /// AtLeast flag.
        /// </summary>
        public double DishwasherStartTimesHeight1 { get { return IsNumberOfDishwasherStartTimesAtLeast1 ? 45 : 0; } }
        public double DishwasherStartTimesHeight2 { get { return IsNumberOfDishwasherStartTimesAtLeast2 ? 45 : 0; } }
        public double DishwasherStartTimesHeight3 { get { return IsNumberOfDishwasherStartTimesAtLeast3 ? 45 : 0; } }
        public double DishwasherStartTimesHeight4 { get { return IsNumberOfDishwasherStartTimesAtLeast4 ? 45 : 0; } }
        public double DishwasherStartTimesHeight5 { get { return IsNumberOfDishwasherStartTimesAtLeast5 ? 45 : 0; } }

        /// <summary>
        /// Hours of start time 1, slot 0, kept as text. Any change re-raises every slot's
        /// properties, because filling or clearing Hours can change the count and with it which
        /// rows are in use and validated.
        /// </summary>
        public string DishwasherStartTimeHours1
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Hours", 0); }
            set
            {
                if (value != DishwasherStartTimeHours1)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Hours",
                        value, 0);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        /// <summary>
        /// Hours for start time 2, slot 1. Slot numbers in property names are one higher than the
        /// stored slot index, and ValidationErrorMessage relies on this when it reads the last
        /// character of the name.
        /// </summary>
        public string DishwasherStartTimeHours2
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Hours", 1); }
            set
            {
                if (value != DishwasherStartTimeHours2)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Hours",
                        value, 1);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        /// <summary>
        /// Hours for start time 3, slot 2. Clearing both its Hours and Minutes while slots 3 and 4
        /// are filled drops the count to 2, so rows 4 and 5 are also treated as unused, since the
        /// count stops at the first empty slot.
        /// </summary>
        public string DishwasherStartTimeHours3
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Hours", 2); }
            set
            {
                if (value != DishwasherStartTimeHours3)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Hours",
                        value, 2);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        /// <summary>
        /// Hours for start time 4, slot 3, under the same reload rule as the other slots.
        /// </summary>
        public string DishwasherStartTimeHours4
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Hours", 3); }
            set
            {
                if (value != DishwasherStartTimeHours4)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Hours",
                        value, 3);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        /// <summary>
        /// Hours for start time 5, slot 4, the last slot the count scan reads.
        /// </summary>
        public string DishwasherStartTimeHours5
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Hours", 4); }
            set
            {
                if (value != DishwasherStartTimeHours5)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Hours",
                        value, 4);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        /// <summary>
        /// Minutes of start time 1, slot 0. The minutes field alone can keep a slot counted: a slot
        /// is unused only when Hours and Minutes are both empty.
        /// </summary>
        public string DishwasherStartTimeMinutes1
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Minutes", 0); }
            set
            {
                if (value != DishwasherStartTimeMinutes1)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Minutes",
                        value, 0);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        public string DishwasherStartTimeMinutes2
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Minutes", 1); }
            set
            {
                if (value != DishwasherStartTimeMinutes2)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Minutes",
                        value, 1);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        /// <summary>
        /// Minutes for start time 3; the text is stored as typed, and IsValidMinutes decides in
        /// ValidationErrorMessage whether it is accepted.
        /// </summary>
        public string DishwasherStartTimeMinutes3
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Minutes", 2); }
            set
            {
                if (value != DishwasherStartTimeMinutes3)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Minutes",
                        value, 2);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        public string DishwasherStartTimeMinutes4
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Minutes", 3); }
            set
            {
                if (value != DishwasherStartTimeMinutes4)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Minutes",
                        value, 3);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        public string DishwasherStartTimeMinutes5
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.DishwasherSchedule.Minutes", 4); }
            set
            {
                if (value != DishwasherStartTimeMinutes5)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Minutes",
                        value, 4);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        /// <summary>
        /// Text form of the AM flag for start time 1: AM only when the stored flag is true, PM when
        /// it is false or unset. The setter compares against this text before storing the value
        /// under the same key.
        /// </summary>
        public string DishwasherStartTimeAm1
        {
            get
            {
                return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.DishwasherSchedule.Am", 0) == true ? "AM" : "PM";
            }
            set
            {
                if (DishwasherStartTimeAm1 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am",
                        value, 0);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        /// <summary>
        /// AM/PM text for slot 1, read from the same flag as IsDishwasherStartTimeAm2.
        /// </summary>
        public string DishwasherStartTimeAm2
        {
            get
            {
                return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.DishwasherSchedule.Am", 1) == true ? "AM" : "PM";
            }
            set
            {
                if (DishwasherStartTimeAm2 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am",
                        value, 1);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        public string DishwasherStartTimeAm3
        {
            get
            {
                return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.DishwasherSchedule.Am", 2) == true ? "AM" : "PM";
            }
            set
            {
                if (DishwasherStartTimeAm3 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am",
                        value, 2);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        public string DishwasherStartTimeAm4
        {
            get
            {
                return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.DishwasherSchedule.Am", 3) == true ? "AM" : "PM";
            }
            set
            {
                if (DishwasherStartTimeAm4 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am",
                        value, 3);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        public string DishwasherStartTimeAm5
        {
            get
            {
                return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.DishwasherSchedule.Am", 4) == true ? "AM" : "PM";
            }
            set
            {
                if (DishwasherStartTimeAm5 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am",
                        value, 4);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        /// <summary>
        /// Radio-button pair for start time 1: IsDishwasherStartTimeAm1 is true only for a stored
        /// true and IsDishwasherStartTimePm1 only for a stored false, so an unset flag makes both
        /// false.
        /// </summary>
        public bool IsDishwasherStartTimeAm1
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.DishwasherSchedule.Am", 0) == true; }
            set
            {
                if (IsDishwasherStartTimeAm1 != value)
                {
                    // Setting AM stores the value as is; setting it false stores false, which
                    // IsDishwasherStartTimePm1 then reads as PM. The reload refreshes the PM side
                    // so the pair stays consistent.
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am", (bool?)value, 0);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        public bool IsDishwasherStartTimePm1
        {
            // Compared with false rather than negated, so an unset flag is not taken as PM.
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.DishwasherSchedule.Am", 0) == false; }
            set
            {
                if (IsDishwasherStartTimePm1 != value)
                {
                    // Stores the negation: choosing PM writes false, clearing PM writes true,
                    // which is AM.
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am", (bool?)!value, 0);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        public bool IsDishwasherStartTimeAm2
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.DishwasherSchedule.Am", 1) == true; }
            set
            {
                if (IsDishwasherStartTimeAm2 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am", (bool?)value, 1);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        /// <summary>
        /// PM side of slot 1: true only for a stored false, and choosing it writes false.
        /// </summary>
        public bool IsDishwasherStartTimePm2
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.DishwasherSchedule.Am", 1) == false; }
            set
            {
                if (IsDishwasherStartTimePm2 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am", (bool?)!value, 1);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        public bool IsDishwasherStartTimeAm3
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.DishwasherSchedule.Am", 2) == true; }
            set
            {
                if (IsDishwasherStartTimeAm3 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am", (bool?)value, 2);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        public bool IsDishwasherStartTimePm3
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.DishwasherSchedule.Am", 2) == false; }
            set
            {
                if (IsDishwasherStartTimePm3 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am", (bool?)!value, 2);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        public bool IsDishwasherStartTimeAm4
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.DishwasherSchedule.Am", 3) == true; }
            set
            {
                if (IsDishwasherStartTimeAm4 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am", (bool?)value, 3);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        public bool IsDishwasherStartTimePm4
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.DishwasherSchedule.Am", 3) == false; }
            set
            {
                if (IsDishwasherStartTimePm4 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am", (bool?)!value, 3);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        public bool IsDishwasherStartTimeAm5
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.DishwasherSchedule.Am", 4) == true; }
            set
            {
                if (IsDishwasherStartTimeAm5 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am", (bool?)value, 4);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        public bool IsDishwasherStartTimePm5
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.DishwasherSchedule.Am", 4) == false; }
            set
            {
                if (IsDishwasherStartTimePm5 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.DishwasherSchedule.Am", (bool?)!value, 4);
                    ReloadDishwasherStartTimes();
                }
            }
        }

        /// <summary>
        /// Raises change notifications for all seven per-slot properties of every slot, plus the
        /// count and the add flag. It is called after any dishwasher schedule write, because one
        /// write can change the count and so the in-use state, height and validation of rows other
        /// than the one edited.
        /// </summary>
        private void ReloadDishwasherStartTimes()
        {
            for (var i = 1; i <= MaxNumberOfStartTimes; i++)
            {
                // Seven names per row: hours, minutes, AM text, both radio flags, the AtLeast flag
                // and the height. A new per-row property needs its name added here to be raised.
                NotifyTabPropertiesChanged("DishwasherStartTimeHours" + i, "DishwasherStartTimeMinutes" + i,
                    "DishwasherStartTimeAm" + i, "IsDishwasherStartTimeAm" + i, "IsDishwasherStartTimePm" + i,
                    "IsNumberOfDishwasherStartTimesAtLeast" + i, "DishwasherStartTimesHeight" + i);
            }

            // The count and the add flag are raised once, after all rows.
            NotifyTabPropertiesChanged("NumberOfDishwasherStartTimes", "CanAddDishwasherStartTime");
        }

        #endregion

        #region Clothes Washer Section

        /// <summary>
        /// Clothes-washer counterpart of CanAddDishwasherStartTime, with the same limit of five.
        /// </summary>
        public bool CanAddClothesWasherStartTime
        {
            get { return NumberOfClothesWasherStartTimes < MaxNumberOfStartTimes; }
        }

        /// <summary>
        /// Same first-empty-slot count as NumberOfDishwasherStartTimes, over the clothes-washer
        /// keys. Example: slots 0 to 4 all filled returns 5 from the fall-through below.
        /// </summary>
        public int NumberOfClothesWasherStartTimes
        {
            get
            {
                for (var i = 0; i < MaxNumberOfStartTimes; i++)
                {
                    if (string.IsNullOrEmpty(_customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Hours", i))
                        && string.IsNullOrEmpty(_customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Minutes", i)))
                    {
                        return i;
                    }
                }

                return MaxNumberOfStartTimes;
            }
        }

        /// <summary>
        /// True when clothes-washer row 1 is in use; ValidationErrorMessage skips the time checks
        /// on rows above the count.
        /// </summary>
        public bool IsNumberOfClothesWasherStartTimesAtLeast1
        {
            get { return NumberOfClothesWasherStartTimes >= 1; }
        }

        public bool IsNumberOfClothesWasherStartTimesAtLeast2
        {
            get { return NumberOfClothesWasherStartTimes >= 2; }
        }

        public bool IsNumberOfClothesWasherStartTimesAtLeast3
        {
            get { return NumberOfClothesWasherStartTimes >= 3; }
        }

        public bool IsNumberOfClothesWasherStartTimesAtLeast4
        {
            get { return NumberOfClothesWasherStartTimes >= 4; }
        }

        public bool IsNumberOfClothesWasherStartTimesAtLeast5
        {
            get { return NumberOfClothesWasherStartTimes >= 5; }
        }

        /// <summary>
        /// Heights of 45 or 0, following the clothes-washer AtLeast flags row by row.
        /// </summary>
        public double ClothesWasherStartTimesHeight1 { get { return IsNumberOfClothesWasherStartTimesAtLeast1 ? 45 : 0; } }
        public double ClothesWasherStartTimesHeight2 { get { return IsNumberOfClothesWasherStartTimesAtLeast2 ? 45 : 0; } }
        public double ClothesWasherStartTimesHeight3 { get { return IsNumberOfClothesWasherStartTimesAtLeast3 ? 45 : 0; } }
        public double ClothesWasherStartTimesHeight4 { get { return IsNumberOfClothesWasherStartTimesAtLeast4 ? 45 : 0; } }
        public double ClothesWasherStartTimesHeight5 { get { return IsNumberOfClothesWasherStartTimesAtLeast5 ? 45 : 0; } }

        /// <summary>
        /// Hours for clothes-washer start time 1, slot 0; each change re-raises all five
        /// clothes-washer rows.
        /// </summary>
        public string ClothesWasherStartTimeHours1
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Hours", 0); }
            set
            {
                if (value != ClothesWasherStartTimeHours1)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Hours",
                        value, 0);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        /// <summary>
        /// Slot 1; the one-based suffix in the name maps to slot index 1.
        /// </summary>
        public string ClothesWasherStartTimeHours2
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Hours", 1); }
            set
            {
                if (value != ClothesWasherStartTimeHours2)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Hours",
                        value, 1);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public string ClothesWasherStartTimeHours3
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Hours", 2); }
            set
            {
                if (value != ClothesWasherStartTimeHours3)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Hours",
                        value, 2);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public string ClothesWasherStartTimeHours4
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Hours", 3); }
            set
            {
                if (value != ClothesWasherStartTimeHours4)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Hours",
                        value, 3);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public string ClothesWasherStartTimeHours5
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Hours", 4); }
            set
            {
                if (value != ClothesWasherStartTimeHours5)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Hours",
                        value, 4);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        /// <summary>
        /// Minutes for clothes-washer start time 1. Empty minutes together with empty hours is what
        /// makes slot 0 count as unused.
        /// </summary>
        public string ClothesWasherStartTimeMinutes1
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Minutes", 0); }
            set
            {
                if (value != ClothesWasherStartTimeMinutes1)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Minutes",
                        value, 0);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public string ClothesWasherStartTimeMinutes2
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Minutes", 1); }
            set
            {
                if (value != ClothesWasherStartTimeMinutes2)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Minutes",
                        value, 1);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public string ClothesWasherStartTimeMinutes3
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Minutes", 2); }
            set
            {
                if (value != ClothesWasherStartTimeMinutes3)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Minutes",
                        value, 2);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public string ClothesWasherStartTimeMinutes4
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Minutes", 3); }
            set
            {
                if (value != ClothesWasherStartTimeMinutes4)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Minutes",
                        value, 3);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public string ClothesWasherStartTimeMinutes5
        {
            get { return _customSettingsService.GetCustomSetting<string>("ApplicanceParameters.ClothesWasherSchedule.Minutes", 4); }
            set
            {
                if (value != ClothesWasherStartTimeMinutes5)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Minutes",
                        value, 4);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        /// <summary>
        /// AM/PM text for clothes-washer start time 1; PM when the flag is false or unset.
        /// </summary>
        public string ClothesWasherStartTimeAm1
        {
            get
            {
                return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.ClothesWasherSchedule.Am", 0) == true ? "AM" : "PM";
            }
            set
            {
                if (ClothesWasherStartTimeAm1 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am",
                        value, 0);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public string ClothesWasherStartTimeAm2
        {
            get
            {
                return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.ClothesWasherSchedule.Am", 1) == true ? "AM" : "PM";
            }
            set
            {
                if (ClothesWasherStartTimeAm2 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am",
                        value, 1);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public string ClothesWasherStartTimeAm3
        {
            get
            {
                return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.ClothesWasherSchedule.Am", 2) == true ? "AM" : "PM";
            }
            set
            {
                if (ClothesWasherStartTimeAm3 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am",
                        value, 2);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public string ClothesWasherStartTimeAm4
        {
            get
            {
                return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.ClothesWasherSchedule.Am", 3) == true ? "AM" : "PM";
            }
            set
            {
                if (ClothesWasherStartTimeAm4 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am",
                        value, 3);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public string ClothesWasherStartTimeAm5
        {
            get
            {
                return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.ClothesWasherSchedule.Am", 4) == true ? "AM" : "PM";
            }
            set
            {
                if (ClothesWasherStartTimeAm5 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am",
                        value, 4);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        /// <summary>
        /// AM/PM radio pair for clothes-washer slot 0; an unset flag leaves both sides false.
        /// </summary>
        public bool IsClothesWasherStartTimeAm1
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.ClothesWasherSchedule.Am", 0) == true; }
            set
            {
                if (IsClothesWasherStartTimeAm1 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am", (bool?)value, 0);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public bool IsClothesWasherStartTimePm1
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.ClothesWasherSchedule.Am", 0) == false; }
            set
            {
                if (IsClothesWasherStartTimePm1 != value)
                {
                    // Choosing PM stores false; clearing PM stores true.
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am", (bool?)!value, 0);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public bool IsClothesWasherStartTimeAm2
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.ClothesWasherSchedule.Am", 1) == true; }
            set
            {
                if (IsClothesWasherStartTimeAm2 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am", (bool?)value, 1);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public bool IsClothesWasherStartTimePm2
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.ClothesWasherSchedule.Am", 1) == false; }
            set
            {
                if (IsClothesWasherStartTimePm2 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am", (bool?)!value, 1);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public bool IsClothesWasherStartTimeAm3
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.ClothesWasherSchedule.Am", 2) == true; }
            set
            {
                if (IsClothesWasherStartTimeAm3 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am", (bool?)value, 2);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public bool IsClothesWasherStartTimePm3
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.ClothesWasherSchedule.Am", 2) == false; }
            set
            {
                if (IsClothesWasherStartTimePm3 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am", (bool?)!value, 2);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public bool IsClothesWasherStartTimeAm4
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.ClothesWasherSchedule.Am", 3) == true; }
            set
            {
                if (IsClothesWasherStartTimeAm4 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am", (bool?)value, 3);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public bool IsClothesWasherStartTimePm4
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.ClothesWasherSchedule.Am", 3) == false; }
            set
            {
                if (IsClothesWasherStartTimePm4 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am", (bool?)!value, 3);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public bool IsClothesWasherStartTimeAm5
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.ClothesWasherSchedule.Am", 4) == true; }
            set
            {
                if (IsClothesWasherStartTimeAm5 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am", (bool?)value, 4);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        public bool IsClothesWasherStartTimePm5
        {
            get { return _customSettingsService.GetCustomSetting<bool?>("ApplicanceParameters.ClothesWasherSchedule.Am", 4) == false; }
            set
            {
                if (IsClothesWasherStartTimePm5 != value)
                {
                    _customSettingsService.SetCustomSetting("ApplicanceParameters.ClothesWasherSchedule.Am", (bool?)!value, 4);
                    ReloadClothesWasherStartTimes();
                }
            }
        }

        /// <summary>
        /// Clothes-washer version of ReloadDishwasherStartTimes; every write to the clothes-washer
        /// schedule keys in this class is followed by a call to it.
        /// </summary>
        private void ReloadClothesWasherStartTimes()
        {
            for (var i = 1; i <= MaxNumberOfStartTimes; i++)
            {
                NotifyTabPropertiesChanged("ClothesWasherStartTimeHours" + i, "ClothesWasherStartTimeMinutes" + i,
                    "ClothesWasherStartTimeAm" + i, "IsClothesWasherStartTimeAm" + i, "IsClothesWasherStartTimePm" + i,
                    "IsNumberOfClothesWasherStartTimesAtLeast" + i, "ClothesWasherStartTimesHeight" + i);
            }

            // Count and add flag raised once after all rows.
            NotifyTabPropertiesChanged("NumberOfClothesWasherStartTimes", "CanAddClothesWasherStartTime");
        }

        #endregion

        #region ICommand

        /// <summary>
        /// Appends a start time at the slot index equal to the current count, which is the first
        /// unused slot, so the new time lands directly after the last counted one. Example: two
        /// times in slots 0 and 1 puts the new one in slot 2 and the count becomes 3.
        /// </summary>
        public ICommand AddDishwasherStartTimeCommand
        {
            get
            {
                return _addDishwasherStartTimeCommand ?? (_addDishwasherStartTimeCommand = new RelayCommand(
                               (param) =>
                               {
                                   // Read before any write, so it is the first unused index.
                                   var newIndex = NumberOfDishwasherStartTimes;
                                   // A new slot starts as hour 0 and minutes 00. Writing text into
                                   // Hours makes the slot non-empty, which is what raises the
                                   // count.
                                   _customSettingsService.SetCustomSetting(
                                       "ApplicanceParameters.DishwasherSchedule.Hours", "0", newIndex);
                                   _customSettingsService.SetCustomSetting(
                                       "ApplicanceParameters.DishwasherSchedule.Minutes", "00", newIndex);
                                   // true here means AM, so a new slot starts at 0:00 AM, while
                                   // the reset defaults are PM.
                                   _customSettingsService.SetCustomSetting(
                                       "ApplicanceParameters.DishwasherSchedule.Am", true, newIndex);
                                   // Flushed at once, so the new slot is persisted without waiting
                                   // for a reset.
                                   _customSettingsService.FlushSettingsToDatabase();
                                   ReloadDishwasherStartTimes();
                               },
                               (param) => true));
            }
        }

        /// <summary>
        /// Removes the start time at the slot index given as the command parameter, by shifting
        /// every later slot down one place and clearing the position at the old count.
        /// </summary>
        public ICommand DeleteDishwasherStartTimeCommand
        {
            get
            {
                return _deleteDishwasherStartTimeCommand ?? (_deleteDishwasherStartTimeCommand = new RelayCommand(
                               (param) =>
                               {
                                   // The parameter is cast to string; a null parameter fails
                                   // TryParse below and the command does nothing, as does any text
                                   // that is not an integer.
                                   var removedIndexString = (string)param;
                                   int removedIndex;
                                   if (int.TryParse(removedIndexString, out removedIndex))
                                   {
                                       // Count read once, before shifting, because shifting
                                       // changes which slots are filled and would move the loop
                                       // bound if re-read.
                                       var numberOfStartTimes = NumberOfDishwasherStartTimes;
                                       // Copies slot i into slot i-1 for every slot after the
                                       // removed one, up to and including the index equal to the
                                       // count. Example: three times in slots 0 to 2 and parameter
                                       // 1: slot 2 moves into slot 1, then the empty slot 3 is
                                       // copied onto slot 2, leaving two times in slots 0 and 1.
                                       for (var i = removedIndex + 1; i <= numberOfStartTimes; i++)
                                       {
                                           _customSettingsService.SetCustomSetting(
                                               "ApplicanceParameters.DishwasherSchedule.Hours",
                                               _customSettingsService.GetCustomSetting<string>(
                                                   "ApplicanceParameters.DishwasherSchedule.Hours", i), i - 1);
                                           _customSettingsService.SetCustomSetting(
                                               "ApplicanceParameters.DishwasherSchedule.Minutes",
                                               _customSettingsService.GetCustomSetting<string>(
                                                   "ApplicanceParameters.DishwasherSchedule.Minutes", i), i - 1);
                                           _customSettingsService.SetCustomSetting(
                                               "ApplicanceParameters.DishwasherSchedule.Am",
                                               _customSettingsService.GetCustomSetting<bool?>(
                                                   "ApplicanceParameters.DishwasherSchedule.Am",
                                                   i), i - 1);

                                       }

                                       // Clears Hours, Minutes and AM at the index equal to the
                                       // old count, one past the last time that existed before the
                                       // delete.
                                       _customSettingsService.SetCustomSetting(
                                           "ApplicanceParameters.DishwasherSchedule.Hours",
                                           (string)null, numberOfStartTimes);
                                       _customSettingsService.SetCustomSetting(
                                           "ApplicanceParameters.DishwasherSchedule.Minutes",
                                           (string)null, numberOfStartTimes);
                                       _customSettingsService.SetCustomSetting(
                                           "ApplicanceParameters.DishwasherSchedule.Am",
                                           (bool?)null, numberOfStartTimes);
                                       // Refreshes every row, since every row after the removed
                                       // one now holds different values.
                                       ReloadDishwasherStartTimes();
                                   }
                               },
                               (param) => true));
            }
        }

        /// <summary>
        /// Same append as the dishwasher command, on the clothes-washer keys; the new time starts
        /// at 0:00 AM.
        /// </summary>
        public ICommand AddClothesWasherStartTimeCommand
        {
            get
            {
                return _addClothesWasherStartTimeCommand ?? (_addClothesWasherStartTimeCommand = new RelayCommand(
                               (param) =>
                               {
                                   // First unused clothes-washer slot, read before any write.
                                   var newIndex = NumberOfClothesWasherStartTimes;
                                   _customSettingsService.SetCustomSetting(
                                       "ApplicanceParameters.ClothesWasherSchedule.Hours", "0", newIndex);
                                   _customSettingsService.SetCustomSetting(
                                       "ApplicanceParameters.ClothesWasherSchedule.Minutes", "00", newIndex);
                                   _customSettingsService.SetCustomSetting(
                                       "ApplicanceParameters.ClothesWasherSchedule.Am", true, newIndex);
                                   // Flushed at once, as with the dishwasher add.
                                   _customSettingsService.FlushSettingsToDatabase();
                                   ReloadClothesWasherStartTimes();
                               },
                               (param) => true));
            }
        }

        /// <summary>
        /// Same shift-down delete for the clothes-washer schedule; a parameter that is not an
        /// integer string leaves the schedule unchanged.
        /// </summary>
        public ICommand DeleteClothesWasherStartTimeCommand
        {
            get
            {
                return _deleteClothesWasherStartTimeCommand ?? (_deleteClothesWasherStartTimeCommand = new RelayCommand(
                               (param) =>
                               {
                                   var removedIndexString = (string)param;
                                   int removedIndex;
                                   if (int.TryParse(removedIndexString, out removedIndex))
                                   {
                                       // Count captured once, before any slot is moved.
                                       var numberOfStartTimes = NumberOfClothesWasherStartTimes;
                                       // Example: times in slots 0 and 1 and parameter 0: slot 1
                                       // moves into slot 0, the empty slot 2 is copied onto slot
                                       // 1, and one time remains.
                                       for (var i = removedIndex + 1; i <= numberOfStartTimes; i++)
                                       {
                                           _customSettingsService.SetCustomSetting(
                                               "ApplicanceParameters.ClothesWasherSchedule.Hours",
                                               _customSettingsService.GetCustomSetting<string>(
                                                   "ApplicanceParameters.ClothesWasherSchedule.Hours", i), i - 1);
                                           _customSettingsService.SetCustomSetting(
                                               "ApplicanceParameters.ClothesWasherSchedule.Minutes",
                                               _customSettingsService.GetCustomSetting<string>(
                                                   "ApplicanceParameters.ClothesWasherSchedule.Minutes", i), i - 1);
                                           _customSettingsService.SetCustomSetting(
                                               "ApplicanceParameters.ClothesWasherSchedule.Am",
                                               _customSettingsService.GetCustomSetting<bool?>(
                                                   "ApplicanceParameters.ClothesWasherSchedule.Am",
                                                   i), i - 1);

                                       }

                                       _customSettingsService.SetCustomSetting(
                                           "ApplicanceParameters.ClothesWasherSchedule.Hours",
                                           (string)null, numberOfStartTimes);
                                       _customSettingsService.SetCustomSetting(
                                           "ApplicanceParameters.ClothesWasherSchedule.Minutes",
                                           (string)null, numberOfStartTimes);
                                       _customSettingsService.SetCustomSetting(
                                           "ApplicanceParameters.ClothesWasherSchedule.Am",
                                           (bool?)null, numberOfStartTimes);
                                       // Refreshes all clothes-washer rows after the shift.
                                       ReloadClothesWasherStartTimes();
                                   }
                               },
                               (param) => true));
            }
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// IDataErrorInfo indexer read by WPF bindings. It returns only the stored message text, so
        /// warnings, which carry no message, read as null, which WPF treats as no error; errors
        /// show their message.
        /// </summary>
        public string this[string propertyName]
        {
            // ContainsKey guards the lookup, so a property with no stored entry reads as null, and
            // the null-conditional access gives null for a stored entry without a value.
            get { return _validationMessages.ContainsKey(propertyName) ? _validationMessages[propertyName]?.Message : null; }
        }

        /// <summary>
        /// Computes one property's validation result, or null when there is no problem or no branch
        /// for the name. Numeric fields: empty text is a Warning with no message, and text that is
        /// not a valid double or fails IsAboveLowerBound(0) is an Error. Start-time Hours fields
        /// are checked in two stages, format first and then overlap and past midnight, and the
        /// second stage runs only when the first left no result.
        /// </summary>
        public override ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName)
        {
            // Starts as null, which stands for no problem; each branch below may replace it.
            ValidationResultTypeAndMessage? validationResultTypeAndMessage = null;
            // The branches form one else-if chain, so at most one of these format checks applies
            // to a given name.
            if (propertyName == "KitchenSinkFlowRate")
            {
                // Empty text gives a Warning without a Message, so the indexer shows no text for
                // it, but a result still exists for the field.
                if (string.IsNullOrEmpty(KitchenSinkFlowRate))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!KitchenSinkFlowRate.IsValidDouble() || !KitchenSinkFlowRate.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid kitchen sink flow rate" + Environment.NewLine + "(number ≥ 0)."
                    };
            }
            else if (propertyName == "KitchenSinkDurationPerUse")
            {
                if (string.IsNullOrEmpty(KitchenSinkDurationPerUse))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!KitchenSinkDurationPerUse.IsValidDouble() || !KitchenSinkDurationPerUse.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid kitchen sink duration per use" + Environment.NewLine +
                                  "(number ≥ 0)."
                    };
            }
            else if (propertyName == "UtilitySinkVolumeUserPerPerson")
            {
                if (string.IsNullOrEmpty(UtilitySinkVolumeUserPerPerson))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!UtilitySinkVolumeUserPerPerson.IsValidDouble() ||
                         !UtilitySinkVolumeUserPerPerson.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid utility sink volume use per person (number ≥ 0)."
                    };
            }
            else if (propertyName == "DishwasherVolumePerCycle")
            {
                if (string.IsNullOrEmpty(DishwasherVolumePerCycle))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!DishwasherVolumePerCycle.IsValidDouble() || !DishwasherVolumePerCycle.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid dishwasher volume per cycle" + Environment.NewLine +
                                  "(number ≥ 0)."
                    };
            }
            else if (propertyName == "DishwasherCycleDuration")
            {
                if (string.IsNullOrEmpty(DishwasherCycleDuration))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!DishwasherCycleDuration.IsValidDouble() || !DishwasherCycleDuration.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid dishwasher cycle duration" + Environment.NewLine + "(number ≥ 0)."
                    };
            }
            else if (propertyName == "ClothesWasherVolumePerCycle")
            {
                if (string.IsNullOrEmpty(ClothesWasherVolumePerCycle))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!ClothesWasherVolumePerCycle.IsValidDouble() || !ClothesWasherVolumePerCycle.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid clothes washer volume per cycle (number ≥ 0)."
                    };
            }
            else if (propertyName == "ClothesWasherCycleDuration")
            {
                if (string.IsNullOrEmpty(ClothesWasherCycleDuration))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!ClothesWasherCycleDuration.IsValidDouble() || !ClothesWasherCycleDuration.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid clothes washer cycle duration (number ≥ 0)."
                    };
            }
            else if (propertyName == "Bathroom1SinkFlowRate")
            {
                // Bathroom 1 fields are always checked; the matching bathroom 2 branches add a
                // two-bathroom condition.
                if (string.IsNullOrEmpty(Bathroom1SinkFlowRate))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!Bathroom1SinkFlowRate.IsValidDouble() || !Bathroom1SinkFlowRate.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid bathroom 1" + Environment.NewLine + "sink flow rate (number ≥ 0)."
                    };
            }
            else if (propertyName == "Bathroom2SinkFlowRate" && IsNumberOfBathroomsWithShowersTwo)
            {
                // With any bathroom count other than two, this condition is false and the name
                // falls through the rest of the chain to a null result, so the second-bathroom
                // field gets no warning or error then.
                if (string.IsNullOrEmpty(Bathroom2SinkFlowRate))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!Bathroom2SinkFlowRate.IsValidDouble() || !Bathroom2SinkFlowRate.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid bathroom 2" + Environment.NewLine + "sink flow rate (number ≥ 0)."
                    };
            }
            else if (propertyName == "Bathroom1SinkDurationPerUse")
            {
                // Checked whatever the bathroom count, like the other bathroom 1 fields.
                if (string.IsNullOrEmpty(Bathroom1SinkDurationPerUse))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!Bathroom1SinkDurationPerUse.IsValidDouble() || !Bathroom1SinkDurationPerUse.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid bathroom 1" + Environment.NewLine + "sink duration per use (number ≥ 0)."
                    };
            }
            else if (propertyName == "Bathroom2SinkDurationPerUse" && IsNumberOfBathroomsWithShowersTwo)
            {
                // Second-bathroom duration, checked only with exactly two bathrooms.
                if (string.IsNullOrEmpty(Bathroom2SinkDurationPerUse))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!Bathroom2SinkDurationPerUse.IsValidDouble() || !Bathroom2SinkDurationPerUse.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid bathroom 2" + Environment.NewLine + "sink duration per use (number ≥ 0)."
                    };
            }
            else if (propertyName == "Toilet1VolumePerFlush")
            {
                if (string.IsNullOrEmpty(Toilet1VolumePerFlush))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!Toilet1VolumePerFlush.IsValidDouble() || !Toilet1VolumePerFlush.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid toilet 1" + Environment.NewLine + "volume per flush (number ≥ 0)."
                    };
            }
            else if (propertyName == "Toilet2VolumePerFlush" && IsNumberOfBathroomsWithShowersTwo)
            {
                // Second toilet, checked only with exactly two bathrooms.
                if (string.IsNullOrEmpty(Toilet2VolumePerFlush))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!Toilet2VolumePerFlush.IsValidDouble() || !Toilet2VolumePerFlush.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid toilet 2" + Environment.NewLine + "volume per flush (number ≥ 0)."
                    };
            }
            else if (propertyName == "ExhaustFan1FlowRate")
            {
                if (string.IsNullOrEmpty(ExhaustFan1FlowRate))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!ExhaustFan1FlowRate.IsValidDouble() || !ExhaustFan1FlowRate.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid exhaust fan 1 flow rate" + Environment.NewLine + "(number ≥ 0)."
                    };
            }
            else if (propertyName == "ExhaustFan2FlowRate" && IsNumberOfBathroomsWithShowersTwo)
            {
                // Second exhaust fan, checked only with exactly two bathrooms.
                if (string.IsNullOrEmpty(ExhaustFan2FlowRate))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!ExhaustFan2FlowRate.IsValidDouble() || !ExhaustFan2FlowRate.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid exhaust fan 2 flow rate" + Environment.NewLine + "(number ≥ 0)."
                    };
            }
            else if (propertyName == "Bathtub1Volume")
            {
                if (string.IsNullOrEmpty(Bathtub1Volume))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!Bathtub1Volume.IsValidDouble() || !Bathtub1Volume.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid bathtub 1 volume" + Environment.NewLine + "(number ≥ 0)."
                    };
            }
            else if (propertyName == "Bathtub2Volume" && IsNumberOfBathroomsWithShowersTwo)
            {
                // Second bathtub, checked only with exactly two bathrooms.
                if (string.IsNullOrEmpty(Bathtub2Volume))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!Bathtub2Volume.IsValidDouble() || !Bathtub2Volume.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid bathtub 2 volume" + Environment.NewLine + "(number ≥ 0)."
                    };
            }
            else if (propertyName == "Shower1FlowRate")
            {
                if (string.IsNullOrEmpty(Shower1FlowRate))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!Shower1FlowRate.IsValidDouble() || !Shower1FlowRate.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid shower 1 flow rate" + Environment.NewLine + "(number ≥ 0)."
                    };
            }
            else if (propertyName == "Shower2FlowRate" && IsNumberOfBathroomsWithShowersTwo)
            {
                // Second shower, checked only with exactly two bathrooms; the chain then moves on
                // to the start-time rows.
                if (string.IsNullOrEmpty(Shower2FlowRate))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else if (!Shower2FlowRate.IsValidDouble() || !Shower2FlowRate.IsAboveLowerBound(0))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid shower 2 flow rate" + Environment.NewLine + "(number ≥ 0)."
                    };
            }
            else if (IsNumberOfDishwasherStartTimesAtLeast1 &&
                (propertyName == "DishwasherStartTimeHours1" && !DishwasherStartTimeHours1.IsValidHours() ||
                 propertyName == "DishwasherStartTimeMinutes1" && DishwasherStartTimeHours1.IsValidHours() && !DishwasherStartTimeMinutes1.IsValidMinutes()))
            {
                // Reached when row 1 is in use and either its hours fail IsValidHours, or its
                // minutes fail IsValidMinutes while the hours pass; && binds tighter than ||, so
                // the minutes box reports only once the hours box is valid. Inside, an empty hours
                // or minutes box gives a Warning and anything else gives the time error.
                if (string.IsNullOrEmpty(DishwasherStartTimeHours1) || string.IsNullOrEmpty(DishwasherStartTimeMinutes1))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid time."
                    };
            }
            else if (IsNumberOfDishwasherStartTimesAtLeast2 &&
                     (propertyName == "DishwasherStartTimeHours2" && !DishwasherStartTimeHours2.IsValidHours() ||
                      propertyName == "DishwasherStartTimeMinutes2" && DishwasherStartTimeHours2.IsValidHours() && !DishwasherStartTimeMinutes2.IsValidMinutes()))
            {
                // Row 2, same rules; skipped entirely when fewer than two times exist, so a slot
                // that is not in use never produces a result.
                if (string.IsNullOrEmpty(DishwasherStartTimeHours2) || string.IsNullOrEmpty(DishwasherStartTimeMinutes2))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid time."
                    };
            }
            else if (IsNumberOfDishwasherStartTimesAtLeast3 &&
                     (propertyName == "DishwasherStartTimeHours3" && !DishwasherStartTimeHours3.IsValidHours() ||
                      propertyName == "DishwasherStartTimeMinutes3" && DishwasherStartTimeHours3.IsValidHours() && !DishwasherStartTimeMinutes3.IsValidMinutes()))
            {
                if (string.IsNullOrEmpty(DishwasherStartTimeHours3) || string.IsNullOrEmpty(DishwasherStartTimeMinutes3))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid time."
                    };
            }
            else if (IsNumberOfDishwasherStartTimesAtLeast4 &&
                     (propertyName == "DishwasherStartTimeHours4" && !DishwasherStartTimeHours4.IsValidHours() ||
                      propertyName == "DishwasherStartTimeMinutes4" && DishwasherStartTimeHours4.IsValidHours() && !DishwasherStartTimeMinutes4.IsValidMinutes()))
            {
                if (string.IsNullOrEmpty(DishwasherStartTimeHours4) || string.IsNullOrEmpty(DishwasherStartTimeMinutes4))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid time."
                    };
            }
            else if (IsNumberOfDishwasherStartTimesAtLeast5 &&
                     (propertyName == "DishwasherStartTimeHours5" && !DishwasherStartTimeHours5.IsValidHours() ||
                      propertyName == "DishwasherStartTimeMinutes5" && DishwasherStartTimeHours5.IsValidHours() && !DishwasherStartTimeMinutes5.IsValidMinutes()))
            {
                // Row 5, the last dishwasher slot; after it the chain continues with the
                // clothes-washer rows.
                if (string.IsNullOrEmpty(DishwasherStartTimeHours5) || string.IsNullOrEmpty(DishwasherStartTimeMinutes5))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid time."
                    };
            }
            else if (IsNumberOfClothesWasherStartTimesAtLeast1 &&
                     (propertyName == "ClothesWasherStartTimeHours1" && !ClothesWasherStartTimeHours1.IsValidHours() ||
                      propertyName == "ClothesWasherStartTimeMinutes1" && ClothesWasherStartTimeHours1.IsValidHours() && !ClothesWasherStartTimeMinutes1.IsValidMinutes()))
            {
                // Clothes-washer rows use the same hours-then-minutes rule as the dishwasher rows.
                if (string.IsNullOrEmpty(ClothesWasherStartTimeHours1) ||
                    string.IsNullOrEmpty(ClothesWasherStartTimeMinutes1))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid time."
                    };
            }
            else if (IsNumberOfClothesWasherStartTimesAtLeast2 &&
                     (propertyName == "ClothesWasherStartTimeHours2" && !ClothesWasherStartTimeHours2.IsValidHours() ||
                      propertyName == "ClothesWasherStartTimeMinutes2" && ClothesWasherStartTimeHours2.IsValidHours() && !ClothesWasherStartTimeMinutes2.IsValidMinutes()))
            {
                // Row 2 of the clothes washer, skipped when fewer than two times exist.
                if (string.IsNullOrEmpty(ClothesWasherStartTimeHours2) ||
                    string.IsNullOrEmpty(ClothesWasherStartTimeMinutes2))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid time."
                    };
            }
            else if (IsNumberOfClothesWasherStartTimesAtLeast3 &&
                     (propertyName == "ClothesWasherStartTimeHours3" && !ClothesWasherStartTimeHours3.IsValidHours() ||
                      propertyName == "ClothesWasherStartTimeMinutes3" && ClothesWasherStartTimeHours3.IsValidHours() && !ClothesWasherStartTimeMinutes3.IsValidMinutes()))
            {
                if (string.IsNullOrEmpty(ClothesWasherStartTimeHours3) ||
                    string.IsNullOrEmpty(ClothesWasherStartTimeMinutes3))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid time."
                    };
            }
            else if (IsNumberOfClothesWasherStartTimesAtLeast4 &&
                     (propertyName == "ClothesWasherStartTimeHours4" && !ClothesWasherStartTimeHours4.IsValidHours() ||
                      propertyName == "ClothesWasherStartTimeMinutes4" && ClothesWasherStartTimeHours4.IsValidHours() && !ClothesWasherStartTimeMinutes4.IsValidMinutes()))
            {
                if (string.IsNullOrEmpty(ClothesWasherStartTimeHours4) ||
                    string.IsNullOrEmpty(ClothesWasherStartTimeMinutes4))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid time."
                    };
            }
            else if (IsNumberOfClothesWasherStartTimesAtLeast5 &&
                     (propertyName == "ClothesWasherStartTimeHours5" && !ClothesWasherStartTimeHours5.IsValidHours() ||
                      propertyName == "ClothesWasherStartTimeMinutes5" && ClothesWasherStartTimeHours5.IsValidHours() && !ClothesWasherStartTimeMinutes5.IsValidMinutes()))
            {
                // Last clothes-washer row; after the chain ends, the schedule checks below may
                // still add a result.
                if (string.IsNullOrEmpty(ClothesWasherStartTimeHours5) ||
                    string.IsNullOrEmpty(ClothesWasherStartTimeMinutes5))
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Warning
                    };
                else
                    validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                    {
                        ValidationResultType =
                            ViewModelBase.ValidationResultType.Error,
                        Message = "Please enter a valid time."
                    };
            }

            // Overlap and past-midnight check for a dishwasher start time, run only for the Hours
            // names; the Minutes and AM setters also call ReloadDishwasherStartTimes, which raises
            // the Hours names as well. It requires no earlier result, a duration passing the same
            // checks as its own field, and valid hours and minutes in every used slot, so a single
            // invalid slot turns off this check for all slots.
            if (propertyName.In(new[] { "DishwasherStartTimeHours1", "DishwasherStartTimeHours2", "DishwasherStartTimeHours3", "DishwasherStartTimeHours4", "DishwasherStartTimeHours5" }) &&
                !validationResultTypeAndMessage.HasValue &&
                !string.IsNullOrEmpty(DishwasherCycleDuration) &&
                DishwasherCycleDuration.IsValidDouble() &&
                DishwasherCycleDuration.IsAboveLowerBound(0) &&
                (NumberOfDishwasherStartTimes < 1 || DishwasherStartTimeHours1.IsValidHours() && DishwasherStartTimeMinutes1.IsValidMinutes()) &&
                (NumberOfDishwasherStartTimes < 2 || DishwasherStartTimeHours2.IsValidHours() && DishwasherStartTimeMinutes2.IsValidMinutes()) &&
                (NumberOfDishwasherStartTimes < 3 || DishwasherStartTimeHours3.IsValidHours() && DishwasherStartTimeMinutes3.IsValidMinutes()) &&
                (NumberOfDishwasherStartTimes < 4 || DishwasherStartTimeHours4.IsValidHours() && DishwasherStartTimeMinutes4.IsValidMinutes()) &&
                (NumberOfDishwasherStartTimes < 5 || DishwasherStartTimeHours5.IsValidHours() && DishwasherStartTimeMinutes5.IsValidMinutes()))
            {
                // Collects (start, end) minute pairs for every used slot except the one being
                // validated.
                var dishWasherStartTimes = new List<Tuple<int, int>>();
                for (var i = 1; i <= NumberOfDishwasherStartTimes; i++)
                {
                    // The slot number is the last character of the property name, one-based:
                    // DishwasherStartTimeHours3 gives 3, stored at slot index 2. It does not
                    // change inside the loop.
                    var currentIndex = int.Parse(propertyName.Substring(propertyName.Length - 1, 1));
                    // Minutes after midnight on a 12-hour clock: hour 12 counts as 0, and PM adds
                    // 720. Examples: 12:30 AM gives 30, 12:30 PM gives 750, and 9:00 PM gives
                    // 9*60+720 = 1260.
                    var startTime = (_customSettingsService.GetCustomSetting<int>("ApplicanceParameters.DishwasherSchedule.Hours", i - 1) == 12 ? 0 : _customSettingsService.GetCustomSetting<int>("ApplicanceParameters.DishwasherSchedule.Hours", i - 1)) * 60 +
                                    _customSettingsService.GetCustomSetting<int>("ApplicanceParameters.DishwasherSchedule.Minutes", i - 1) +
                                    (_customSettingsService.GetCustomSetting<bool>("ApplicanceParameters.DishwasherSchedule.Am", i - 1) ? 0 : 720);
                    // Duration rounded up to whole minutes before adding: a 90.5-minute cycle
                    // starting at 1260 ends at 1351.
                    var endTime = startTime + (int)Math.Ceiling(double.Parse(DishwasherCycleDuration));
                    // Comparing the one-based loop index with the one-based slot number leaves the
                    // validated slot out, so a time never conflicts with itself.
                    if (i != currentIndex)
                        dishWasherStartTimes.Add(new Tuple<int, int>(startTime, endTime));
                }
                // Same slot number again, for the slot under validation.
                var currentIndex1 = int.Parse(propertyName.Substring(propertyName.Length - 1, 1));
                // Start of the slot being validated, using the same 12-hour formula as the loop.
                var validateDishwasherStartTime = (_customSettingsService.GetCustomSetting<int>("ApplicanceParameters.DishwasherSchedule.Hours", currentIndex1 - 1) == 12 ? 0 : _customSettingsService.GetCustomSetting<int>("ApplicanceParameters.DishwasherSchedule.Hours", currentIndex1 - 1)) * 60 +
                                   _customSettingsService.GetCustomSetting<int>("ApplicanceParameters.DishwasherSchedule.Minutes", currentIndex1 - 1) +
                                   (_customSettingsService.GetCustomSetting<bool>("ApplicanceParameters.DishwasherSchedule.Am", currentIndex1 - 1) ? 0 : 720);
                // End of the run being validated; this is the value tested against 1440 below.
                var validateDishwasherEndTime = validateDishwasherStartTime + (int)Math.Ceiling(double.Parse(DishwasherCycleDuration));
                // A slot number above the count means the row is not in use, so no message is
                // produced.
                if (NumberOfDishwasherStartTimes >= currentIndex1)
                {
                    // Two runs overlap when the earlier end minus the later start is positive.
                    // Runs that only touch do not conflict: 7:00 PM (1140) with a 60-minute cycle
                    // ends at 1200, and a run starting at 8:00 PM (1200) gives 1200 - 1200 = 0.
                    // One overlapping slot is enough; FirstOrDefault returns null when none
                    // overlaps.
                    var dishwasherConflict = dishWasherStartTimes.Where(x => (Math.Min(validateDishwasherEndTime, x.Item2) -
                                                                                         Math.Max(validateDishwasherStartTime, x.Item1)) > 0).FirstOrDefault();
                    // Overlap is reported before past-midnight. The end must stay below 1440: an
                    // 11:00 PM start (1380) with a 60-minute cycle ends at 1440 and is an error,
                    // while a 59-minute cycle ending at 1439 passes.
                    if (dishwasherConflict != null)
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                        {
                            ValidationResultType =
                                ViewModelBase.ValidationResultType.Error,
                            Message = "Appliance start times conflict. Please select a new duration or start time."
                        };
                    else if (validateDishwasherEndTime >= 1440)
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                        {
                            ValidationResultType =
                                ViewModelBase.ValidationResultType.Error,
                            Message = "Appliance duration continues past midnight. Please select a new duration or start time."
                        };
                }
            }

            // Same overlap and past-midnight check for the clothes-washer schedule, using
            // ClothesWasherCycleDuration and the clothes-washer keys; clothes-washer runs are
            // compared only with each other, never with dishwasher runs.
            if (propertyName.In(new[] { "ClothesWasherStartTimeHours1", "ClothesWasherStartTimeHours2", "ClothesWasherStartTimeHours3", "ClothesWasherStartTimeHours4", "ClothesWasherStartTimeHours5" }) &&
                !validationResultTypeAndMessage.HasValue &&
                !string.IsNullOrEmpty(ClothesWasherCycleDuration) &&
                ClothesWasherCycleDuration.IsValidDouble() &&
                ClothesWasherCycleDuration.IsAboveLowerBound(0) &&
                (NumberOfClothesWasherStartTimes < 1 || ClothesWasherStartTimeHours1.IsValidHours() && ClothesWasherStartTimeMinutes1.IsValidMinutes()) &&
                (NumberOfClothesWasherStartTimes < 2 || ClothesWasherStartTimeHours2.IsValidHours() && ClothesWasherStartTimeMinutes2.IsValidMinutes()) &&
                (NumberOfClothesWasherStartTimes < 3 || ClothesWasherStartTimeHours3.IsValidHours() && ClothesWasherStartTimeMinutes3.IsValidMinutes()) &&
                (NumberOfClothesWasherStartTimes < 4 || ClothesWasherStartTimeHours4.IsValidHours() && ClothesWasherStartTimeMinutes4.IsValidMinutes()) &&
                (NumberOfClothesWasherStartTimes < 5 || ClothesWasherStartTimeHours5.IsValidHours() && ClothesWasherStartTimeMinutes5.IsValidMinutes()))
            {
                // Collects the clothes-washer runs other than the one being validated.
                var clothesWasherStartTimes = new List<Tuple<int, int>>();
                for (var i = 1; i <= NumberOfClothesWasherStartTimes; i++)
                {
                    var currentIndex = int.Parse(propertyName.Substring(propertyName.Length - 1, 1));
                    // Same 12-hour conversion: the 7:00 PM default gives 7*60+720 = 1140 minutes.
                    var startTime = (_customSettingsService.GetCustomSetting<int>("ApplicanceParameters.ClothesWasherSchedule.Hours", i - 1) == 12 ? 0 : _customSettingsService.GetCustomSetting<int>("ApplicanceParameters.ClothesWasherSchedule.Hours", i - 1)) * 60 +
                                    _customSettingsService.GetCustomSetting<int>("ApplicanceParameters.ClothesWasherSchedule.Minutes", i - 1) +
                                    (_customSettingsService.GetCustomSetting<bool>("ApplicanceParameters.ClothesWasherSchedule.Am", i - 1) ? 0 : 720);
                    // Cycle duration rounded up: a 45.2-minute cycle adds 46 minutes.
                    var endTime = startTime + (int)Math.Ceiling(double.Parse(ClothesWasherCycleDuration));
                    if (i != currentIndex)
                        clothesWasherStartTimes.Add(new Tuple<int, int>(startTime, endTime));
                }
                var currentIndex1 = int.Parse(propertyName.Substring(propertyName.Length - 1, 1));
                // Start of the clothes-washer slot named by the property's last character.
                var validateClothesWasherStartTime = (_customSettingsService.GetCustomSetting<int>("ApplicanceParameters.ClothesWasherSchedule.Hours", currentIndex1 - 1) == 12 ? 0 : _customSettingsService.GetCustomSetting<int>("ApplicanceParameters.ClothesWasherSchedule.Hours", currentIndex1 - 1)) * 60 +
                                   _customSettingsService.GetCustomSetting<int>("ApplicanceParameters.ClothesWasherSchedule.Minutes", currentIndex1 - 1) +
                                   (_customSettingsService.GetCustomSetting<bool>("ApplicanceParameters.ClothesWasherSchedule.Am", currentIndex1 - 1) ? 0 : 720);
                var validateClothesWasherEndTime = validateClothesWasherStartTime + (int)Math.Ceiling(double.Parse(ClothesWasherCycleDuration));
                // Rows above the count produce no result.
                if (NumberOfClothesWasherStartTimes >= currentIndex1)
                {
                    // A positive overlap length means a conflict; a run ending exactly when
                    // another starts does not.
                    var dishwasherConflict = clothesWasherStartTimes.Where(x => (Math.Min(validateClothesWasherEndTime, x.Item2) -
                                                                                         Math.Max(validateClothesWasherStartTime, x.Item1)) > 0).FirstOrDefault();
                    // Overlap first, then an end at or past 1440 minutes.
                    if (dishwasherConflict != null)
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                        {
                            ValidationResultType =
                                ViewModelBase.ValidationResultType.Error,
                            Message = "Appliance start times conflict. Please select a new duration or start time."
                        };
                    else if (validateClothesWasherEndTime >= 1440)
                        validationResultTypeAndMessage = new ValidationResultTypeAndMessage
                        {
                            ValidationResultType =
                                ViewModelBase.ValidationResultType.Error,
                            Message = "Appliance duration continues past midnight. Please select a new duration or start time."
                        };
                }
            }

            // Null means no problem was found or the name has no check; the schedule checks above
            // set a value only when the format checks left none.
            return validationResultTypeAndMessage;
        }

        #endregion
    }
}
