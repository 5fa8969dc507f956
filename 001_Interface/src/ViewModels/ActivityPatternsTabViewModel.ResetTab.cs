/*
 * Restores every input on the activity-pattern tab to the scenario defaults when the tab is reset.
 * Each value is looked up by passing a property's own name to GetDefaultParameter. The value is
 * then assigned through that property's setter or, for the home-all-day choice, written through
 * the custom settings service. Change notifications are raised at set points so that derived
 * values, such as the bath-helper enabled flags and the away-from-home state, are re-read by the
 * view. Work runs in a fixed order: the reset flag is raised, the eight persons are restored in
 * turn, then the shared limits and bathroom schedules, then the home and away settings, and the
 * flag is lowered last.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Business.Services;


namespace Interface.ViewModels
{
  /// <summary>
  /// This class is the View Model for the Activity Patterns tab
  /// </summary>
  public partial class ActivityPatternsTabViewModel : TabViewModelBase, IDataErrorInfo
  {
    #region Properties

    /// <summary>
    /// Property for resetting the active tab
    /// </summary>
    public override Action ResetTab => () =>
    {
      // The reset flag stays true for every setter call below and is cleared only on the final
      // line, so any code reading it during these assignments sees a reset in progress rather than
      // an edit by the user.
      IsScenarioChangeOrReset = true;
      // The default comes back as text and is matched against each entry's Value; FirstOrDefault
      // leaves the item null when no entry matches. GetDefaultParameter sits inside the lambda, so
      // it runs once per list entry. The list is used without a null check here, so it must
      // already be loaded before a reset.
      Person1MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person1MorningActivityTypeAndCompartmentItem))).FirstOrDefault();
      // Duration and after-activity time take the default text as it stands, with no lookup
      // against a list, so these fields hold whatever GetDefaultParameter returns for the name.
      Person1MorningActivityDuration = GetDefaultParameter(nameof(Person1MorningActivityDuration));
      Person1MorningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person1MorningTimeInBathroomAfterActivity));
      // The helper list is reached with a null-conditional operator, so a missing list gives a
      // null helper instead of an exception. An entry matches when its People value, turned to
      // text, equals the default text exactly; for example, a default of "2" only matches an entry
      // whose People.ToString() is "2".
      Person1MorningPersonHelpingWithBathItem = Person1PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person1MorningPersonHelpingWithBathItem)));
      // The evening values follow the same rules as the morning ones, using the same activity list
      // but separate default names, so morning and evening defaults can differ.
      Person1EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person1EveningActivityTypeAndCompartmentItem))).FirstOrDefault();
      Person1EveningActivityDuration = GetDefaultParameter(nameof(Person1EveningActivityDuration));
      Person1EveningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person1EveningTimeInBathroomAfterActivity));
      Person1EveningPersonHelpingWithBathItem = Person1PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person1EveningPersonHelpingWithBathItem)));
      // Both activity items are announced again once morning and evening are set, so bound
      // controls refresh even when a setter left the value unchanged.
      NotifyTabPropertiesChanged(nameof(Person1MorningActivityTypeAndCompartmentItem), nameof(Person1EveningActivityTypeAndCompartmentItem));
      // The helper-enabled flags are never assigned here, so this notification is the only signal
      // that makes the view re-read them after the activity items above have changed.
      NotifyTabPropertiesChanged(nameof(IsPerson1MorningPersonHelpingWithBathEnabled), nameof(IsPerson1EveningPersonHelpingWithBathEnabled));
      // The same eight assignments and two notifications are repeated for persons 2 through 8.
      // Each person uses their own helper list but shares the activity list. Any new per-person
      // field has to be added to every block in the same place.
      Person2MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person2MorningActivityTypeAndCompartmentItem))).FirstOrDefault();
      Person2MorningActivityDuration = GetDefaultParameter(nameof(Person2MorningActivityDuration));
      Person2MorningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person2MorningTimeInBathroomAfterActivity));
      Person2MorningPersonHelpingWithBathItem = Person2PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person2MorningPersonHelpingWithBathItem)));
      Person2EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person2EveningActivityTypeAndCompartmentItem))).FirstOrDefault();
      Person2EveningActivityDuration = GetDefaultParameter(nameof(Person2EveningActivityDuration));
      Person2EveningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person2EveningTimeInBathroomAfterActivity));
      Person2EveningPersonHelpingWithBathItem = Person2PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person2EveningPersonHelpingWithBathItem)));
      // Person 2's notifications follow the same pattern as person 1, so the view re-reads the
      // items and enabled flags once both sessions are set.
      NotifyTabPropertiesChanged(nameof(Person2MorningActivityTypeAndCompartmentItem), nameof(Person2EveningActivityTypeAndCompartmentItem));
      NotifyTabPropertiesChanged(nameof(IsPerson2MorningPersonHelpingWithBathEnabled), nameof(IsPerson2EveningPersonHelpingWithBathEnabled));
      Person3MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person3MorningActivityTypeAndCompartmentItem))).FirstOrDefault();
      Person3MorningActivityDuration = GetDefaultParameter(nameof(Person3MorningActivityDuration));
      Person3MorningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person3MorningTimeInBathroomAfterActivity));
      Person3MorningPersonHelpingWithBathItem = Person3PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person3MorningPersonHelpingWithBathItem)));
      Person3EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person3EveningActivityTypeAndCompartmentItem))).FirstOrDefault();
      Person3EveningActivityDuration = GetDefaultParameter(nameof(Person3EveningActivityDuration));
      Person3EveningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person3EveningTimeInBathroomAfterActivity));
      Person3EveningPersonHelpingWithBathItem = Person3PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person3EveningPersonHelpingWithBathItem)));
      // Person 3's items and derived enabled flags are announced together after that person's
      // eight values are in place.
      NotifyTabPropertiesChanged(nameof(Person3MorningActivityTypeAndCompartmentItem), nameof(Person3EveningActivityTypeAndCompartmentItem));
      NotifyTabPropertiesChanged(nameof(IsPerson3MorningPersonHelpingWithBathEnabled), nameof(IsPerson3EveningPersonHelpingWithBathEnabled));
      Person4MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person4MorningActivityTypeAndCompartmentItem))).FirstOrDefault();
      Person4MorningActivityDuration = GetDefaultParameter(nameof(Person4MorningActivityDuration));
      Person4MorningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person4MorningTimeInBathroomAfterActivity));
      Person4MorningPersonHelpingWithBathItem = Person4PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person4MorningPersonHelpingWithBathItem)));
      Person4EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person4EveningActivityTypeAndCompartmentItem))).FirstOrDefault();
      Person4EveningActivityDuration = GetDefaultParameter(nameof(Person4EveningActivityDuration));
      Person4EveningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person4EveningTimeInBathroomAfterActivity));
      Person4EveningPersonHelpingWithBathItem = Person4PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person4EveningPersonHelpingWithBathItem)));
      // The notification pair for person 4 mirrors the earlier blocks; leaving it out would keep
      // stale enabled states on screen.
      NotifyTabPropertiesChanged(nameof(Person4MorningActivityTypeAndCompartmentItem), nameof(Person4EveningActivityTypeAndCompartmentItem));
      NotifyTabPropertiesChanged(nameof(IsPerson4MorningPersonHelpingWithBathEnabled), nameof(IsPerson4EveningPersonHelpingWithBathEnabled));
      Person5MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person5MorningActivityTypeAndCompartmentItem))).FirstOrDefault();
      Person5MorningActivityDuration = GetDefaultParameter(nameof(Person5MorningActivityDuration));
      Person5MorningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person5MorningTimeInBathroomAfterActivity));
      Person5MorningPersonHelpingWithBathItem = Person5PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person5MorningPersonHelpingWithBathItem)));
      Person5EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person5EveningActivityTypeAndCompartmentItem))).FirstOrDefault();
      Person5EveningActivityDuration = GetDefaultParameter(nameof(Person5EveningActivityDuration));
      Person5EveningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person5EveningTimeInBathroomAfterActivity));
      Person5EveningPersonHelpingWithBathItem = Person5PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person5EveningPersonHelpingWithBathItem)));
      // Person 5's block closes with the same two notifications as the others.
      NotifyTabPropertiesChanged(nameof(Person5MorningActivityTypeAndCompartmentItem), nameof(Person5EveningActivityTypeAndCompartmentItem));
      NotifyTabPropertiesChanged(nameof(IsPerson5MorningPersonHelpingWithBathEnabled), nameof(IsPerson5EveningPersonHelpingWithBathEnabled));
      Person6MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person6MorningActivityTypeAndCompartmentItem))).FirstOrDefault();
      Person6MorningActivityDuration = GetDefaultParameter(nameof(Person6MorningActivityDuration));
      Person6MorningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person6MorningTimeInBathroomAfterActivity));
      Person6MorningPersonHelpingWithBathItem = Person6PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person6MorningPersonHelpingWithBathItem)));
      Person6EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person6EveningActivityTypeAndCompartmentItem))).FirstOrDefault();
      Person6EveningActivityDuration = GetDefaultParameter(nameof(Person6EveningActivityDuration));
      Person6EveningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person6EveningTimeInBathroomAfterActivity));
      Person6EveningPersonHelpingWithBathItem = Person6PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person6EveningPersonHelpingWithBathItem)));
      // Person 6's activity items and helper-enabled flags are refreshed here.
      NotifyTabPropertiesChanged(nameof(Person6MorningActivityTypeAndCompartmentItem), nameof(Person6EveningActivityTypeAndCompartmentItem));
      NotifyTabPropertiesChanged(nameof(IsPerson6MorningPersonHelpingWithBathEnabled), nameof(IsPerson6EveningPersonHelpingWithBathEnabled));
      Person7MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person7MorningActivityTypeAndCompartmentItem))).FirstOrDefault();
      Person7MorningActivityDuration = GetDefaultParameter(nameof(Person7MorningActivityDuration));
      Person7MorningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person7MorningTimeInBathroomAfterActivity));
      Person7MorningPersonHelpingWithBathItem = Person7PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person7MorningPersonHelpingWithBathItem)));
      Person7EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person7EveningActivityTypeAndCompartmentItem))).FirstOrDefault();
      Person7EveningActivityDuration = GetDefaultParameter(nameof(Person7EveningActivityDuration));
      Person7EveningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person7EveningTimeInBathroomAfterActivity));
      Person7EveningPersonHelpingWithBathItem = Person7PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person7EveningPersonHelpingWithBathItem)));
      // Person 7's block ends with the same paired notifications.
      NotifyTabPropertiesChanged(nameof(Person7MorningActivityTypeAndCompartmentItem), nameof(Person7EveningActivityTypeAndCompartmentItem));
      NotifyTabPropertiesChanged(nameof(IsPerson7MorningPersonHelpingWithBathEnabled), nameof(IsPerson7EveningPersonHelpingWithBathEnabled));
      Person8MorningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person8MorningActivityTypeAndCompartmentItem))).FirstOrDefault();
      Person8MorningActivityDuration = GetDefaultParameter(nameof(Person8MorningActivityDuration));
      Person8MorningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person8MorningTimeInBathroomAfterActivity));
      Person8MorningPersonHelpingWithBathItem = Person8PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person8MorningPersonHelpingWithBathItem)));
      Person8EveningActivityTypeAndCompartmentItem = ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter(nameof(Person8EveningActivityTypeAndCompartmentItem))).FirstOrDefault();
      Person8EveningActivityDuration = GetDefaultParameter(nameof(Person8EveningActivityDuration));
      Person8EveningTimeInBathroomAfterActivity = GetDefaultParameter(nameof(Person8EveningTimeInBathroomAfterActivity));
      Person8EveningPersonHelpingWithBathItem = Person8PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter(nameof(Person8EveningPersonHelpingWithBathItem)));
      // Person 8 is the last person restored; the shared settings below are set only after all
      // eight persons.
      NotifyTabPropertiesChanged(nameof(Person8MorningActivityTypeAndCompartmentItem), nameof(Person8EveningActivityTypeAndCompartmentItem));
      NotifyTabPropertiesChanged(nameof(IsPerson8MorningPersonHelpingWithBathEnabled), nameof(IsPerson8EveningPersonHelpingWithBathEnabled));
      // Both the list and the filtered sequence are null-conditional, so the target person becomes
      // null when the list is missing or when no entry's People text equals the default.
      TargetPersonItem = TargetPersonList?.Where(x => x.People.ToString() == GetDefaultParameter(nameof(TargetPersonItem)))?.FirstOrDefault();
      // The shower interval and the two fixture-use limits are household-wide, not per person, and
      // are restored as plain default values.
      TimeBetweenConsecutiveShowersOrBaths = GetDefaultParameter(nameof(TimeBetweenConsecutiveShowersOrBaths));
      MaximumBathroomVisits = GetDefaultParameter(nameof(MaximumBathroomVisits));
      MaximumKitchenSinkUses = GetDefaultParameter(nameof(MaximumKitchenSinkUses));
      // Each end time is restored only when its session and bathroom is enabled at this point,
      // after all person activity items above are set; otherwise it is cleared to null. For
      // example, if ActivityEndTimesMorningBathroom2Enabled is false, both the morning hours and
      // the morning minutes for bathroom 2 become null whatever their defaults are.
      ActivityEndTimesMorningHoursBathroom1 = ActivityEndTimesMorningBathroom1Enabled ? GetDefaultParameter(nameof(ActivityEndTimesMorningHoursBathroom1)) : null;
      ActivityEndTimesMorningMinutesBathroom1 = ActivityEndTimesMorningBathroom1Enabled ? GetDefaultParameter(nameof(ActivityEndTimesMorningMinutesBathroom1)) : null;
      // Bathroom 2 morning times follow the same enabled check, with hours and minutes sharing one
      // flag so they are never left half filled.
      ActivityEndTimesMorningHoursBathroom2 = ActivityEndTimesMorningBathroom2Enabled ? GetDefaultParameter(nameof(ActivityEndTimesMorningHoursBathroom2)) : null;
      ActivityEndTimesMorningMinutesBathroom2 = ActivityEndTimesMorningBathroom2Enabled ? GetDefaultParameter(nameof(ActivityEndTimesMorningMinutesBathroom2)) : null;
      // The evening end times use their own enabled flags, so one bathroom can keep a morning time
      // while its evening time is cleared.
      ActivityEndTimesEveningHoursBathroom1 = ActivityEndTimesEveningBathroom1Enabled ? GetDefaultParameter(nameof(ActivityEndTimesEveningHoursBathroom1)) : null;
      ActivityEndTimesEveningMinutesBathroom1 = ActivityEndTimesEveningBathroom1Enabled ? GetDefaultParameter(nameof(ActivityEndTimesEveningMinutesBathroom1)) : null;
      ActivityEndTimesEveningHoursBathroom2 = ActivityEndTimesEveningBathroom2Enabled ? GetDefaultParameter(nameof(ActivityEndTimesEveningHoursBathroom2)) : null;
      ActivityEndTimesEveningMinutesBathroom2 = ActivityEndTimesEveningBathroom2Enabled ? GetDefaultParameter(nameof(ActivityEndTimesEveningMinutesBathroom2)) : null;
      // All eight end-time fields are announced together after assignment, grouped by morning and
      // evening.
      NotifyTabPropertiesChanged(nameof(ActivityEndTimesMorningHoursBathroom1), nameof(ActivityEndTimesMorningMinutesBathroom1), nameof(ActivityEndTimesMorningHoursBathroom2), nameof(ActivityEndTimesMorningMinutesBathroom2));
      NotifyTabPropertiesChanged(nameof(ActivityEndTimesEveningHoursBathroom1), nameof(ActivityEndTimesEveningMinutesBathroom1), nameof(ActivityEndTimesEveningHoursBathroom2), nameof(ActivityEndTimesEveningMinutesBathroom2));
      // Home-all-day is not set through a property but stored under one shared key in the custom
      // settings service, with the last argument picking the person, 0 for person 1 up to 7 for
      // person 8. Only a default of exactly "1" stores true; any other default, such as "0",
      // stores null rather than false.
      _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", GetDefaultParameter(nameof(IsPerson1HomeAllDay)) == "1" ? (bool?)true : null, 0);
      // Because the value was written through the settings service and not through a setter, the
      // view only learns of the change through these explicit notifications for the home and away
      // properties.
      NotifyTabPropertiesChanged(nameof(IsPerson1HomeAllDay));
      NotifyTabPropertiesChanged(nameof(IsPerson1AwayFromHome));
      // Person 2 uses index 1; the index must stay one less than the person number, or a person's
      // default lands on someone else.
      _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", GetDefaultParameter(nameof(IsPerson2HomeAllDay)) == "1" ? (bool?)true : null, 1);
      NotifyTabPropertiesChanged(nameof(IsPerson2HomeAllDay));
      NotifyTabPropertiesChanged(nameof(IsPerson2AwayFromHome));
      // Person 3 is stored at index 2 under the same key.
      _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", GetDefaultParameter(nameof(IsPerson3HomeAllDay)) == "1" ? (bool?)true : null, 2);
      NotifyTabPropertiesChanged(nameof(IsPerson3HomeAllDay));
      NotifyTabPropertiesChanged(nameof(IsPerson3AwayFromHome));
      // Person 4 is stored at index 3.
      _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", GetDefaultParameter(nameof(IsPerson4HomeAllDay)) == "1" ? (bool?)true : null, 3);
      NotifyTabPropertiesChanged(nameof(IsPerson4HomeAllDay));
      NotifyTabPropertiesChanged(nameof(IsPerson4AwayFromHome));
      // Person 5 is stored at index 4.
      _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", GetDefaultParameter(nameof(IsPerson5HomeAllDay)) == "1" ? (bool?)true : null, 4);
      NotifyTabPropertiesChanged(nameof(IsPerson5HomeAllDay));
      NotifyTabPropertiesChanged(nameof(IsPerson5AwayFromHome));
      // Person 6 is stored at index 5.
      _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", GetDefaultParameter(nameof(IsPerson6HomeAllDay)) == "1" ? (bool?)true : null, 5);
      NotifyTabPropertiesChanged(nameof(IsPerson6HomeAllDay));
      NotifyTabPropertiesChanged(nameof(IsPerson6AwayFromHome));
      // Person 7 is stored at index 6.
      _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", GetDefaultParameter(nameof(IsPerson7HomeAllDay)) == "1" ? (bool?)true : null, 6);
      NotifyTabPropertiesChanged(nameof(IsPerson7HomeAllDay));
      NotifyTabPropertiesChanged(nameof(IsPerson7AwayFromHome));
      // Person 8 is stored at index 7, the last slot of the eight.
      _customSettingsService.SetCustomSetting("ActivityPatterns.People.IsHomeAllDay", GetDefaultParameter(nameof(IsPerson8HomeAllDay)) == "1" ? (bool?)true : null, 7);
      NotifyTabPropertiesChanged(nameof(IsPerson8HomeAllDay));
      NotifyTabPropertiesChanged(nameof(IsPerson8AwayFromHome));
      // The away-from-home start and end times are always cleared to null here and are never read
      // from defaults, so after a reset no away window is set.
      AwayFromHomeStartTimeHours = null;
      AwayFromHomeStartTimeMinutes = null;
      AwayFromHomeEndTimeHours = null;
      AwayFromHomeEndTimeMinutes = null;
      // The aggregate away state is announced once, after all eight home settings and the away
      // times are in place.
      NotifyTabPropertiesChanged(nameof(ArePeopleAwayFromHome));
      // The bathroom-based update runs only after the activity items and end times above are
      // restored, so it works on the reset values.
      UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled();
      // Start times are never assigned in this reset, so these notifications make the view re-read
      // them after the update call above.
      NotifyTabPropertiesChanged(nameof(ActivityStartTimesMorningHoursBathroom1), nameof(ActivityStartTimesMorningMinutesBathroom1), nameof(ActivityStartTimesMorningHoursBathroom2), nameof(ActivityStartTimesMorningMinutesBathroom2));
      NotifyTabPropertiesChanged(nameof(ActivityStartTimesEveningHoursBathroom1), nameof(ActivityStartTimesEveningMinutesBathroom1), nameof(ActivityStartTimesEveningHoursBathroom2), nameof(ActivityStartTimesEveningMinutesBathroom2));
      // The flag is lowered only after every assignment, notification and the update call, so all
      // reset work runs while it is true.
      IsScenarioChangeOrReset = false;
    };
    #endregion

  }
}
