/*
 * Decides whether the activity patterns tab's reset button is active by comparing the current
 * inputs with the stored defaults, fetched one at a time through GetDefaultParameter by a key
 * string. The getter checks up to eight person blocks in order, then the settings shared by the
 * household, and returns true at the first difference it finds. Each person's block counts only
 * when NumberOfPersons reaches that person's number, so values left on hidden persons never enable
 * the button. Nothing is cached: every read repeats all the lookups and list scans.
 */
using System.ComponentModel;
using System.Linq;


namespace Interface.ViewModels
{
	public partial class ActivityPatternsTabViewModel: TabViewModelBase, IDataErrorInfo
	{
		#region / ----------------> properties
		/// <summary>
		/// Recomputed on every read from the live property values, so it stays correct without any
		/// stored flag. Each key string is written the same as the property it checks, so renaming
		/// a property needs the matching key string renamed too.
		/// </summary>
		public override bool IsResetButtonEnabled
		{
			// The order is persons 1 to 8, then the target person, activity end times, usage
			// limits, home-all-day flags and away-from-home times. Because of the early returns,
			// only the first difference found is ever evaluated.
			get
			{
				// Activity items are compared by Value, with a null selection treated as "". The
				// default side is the Value of the list item whose Value equals the default key's
				// result, or "" when no item matches. For example, if the stored default is
				// missing from ActivityTypeAndCompartmentList, any selection counts as a change,
				// while no selection counts as unchanged. Helper items are compared by People: a
				// null selection, a null list or an unmatched default all give null, so two such
				// nulls count as equal. Durations and after-activity times are compared directly
				// with their default values.
				if (NumberOfPersons >= 1 &&
					(
						(Person1MorningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person1MorningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person1MorningActivityDuration != GetDefaultParameter("Person1MorningActivityDuration") ||
						Person1MorningTimeInBathroomAfterActivity != GetDefaultParameter("Person1MorningTimeInBathroomAfterActivity") ||
						Person1MorningPersonHelpingWithBathItem?.People != (Person1PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person1MorningPersonHelpingWithBathItem"))?.People) ||
						(Person1EveningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person1EveningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person1EveningActivityDuration != GetDefaultParameter("Person1EveningActivityDuration") ||
						Person1EveningTimeInBathroomAfterActivity != GetDefaultParameter("Person1EveningTimeInBathroomAfterActivity") ||
						Person1EveningPersonHelpingWithBathItem?.People != (Person1PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person1EveningPersonHelpingWithBathItem"))?.People)
					))
				{
					// This returns at once, so the person blocks after it and the shared settings
					// are not evaluated when person 1 already differs.
					return true;
				}

				// This block is the same as person 1's except for the property names and keys. A
				// new per-person field has to be added to all eight blocks with matching default
				// keys. Otherwise it would never enable the button.
				if (NumberOfPersons >= 2 &&
					(
						(Person2MorningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person2MorningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person2MorningActivityDuration != GetDefaultParameter("Person2MorningActivityDuration") ||
						Person2MorningTimeInBathroomAfterActivity != GetDefaultParameter("Person2MorningTimeInBathroomAfterActivity") ||
						Person2MorningPersonHelpingWithBathItem?.People != (Person2PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person2MorningPersonHelpingWithBathItem"))?.People) ||
						(Person2EveningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person2EveningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person2EveningActivityDuration != GetDefaultParameter("Person2EveningActivityDuration") ||
						Person2EveningTimeInBathroomAfterActivity != GetDefaultParameter("Person2EveningTimeInBathroomAfterActivity") ||
						Person2EveningPersonHelpingWithBathItem?.People != (Person2PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person2EveningPersonHelpingWithBathItem"))?.People)
					))
				{
					return true;
				}

				// Reached only when persons 1 and 2 match their defaults or do not exist. A
				// NumberOfPersons of 0 skips every person block.
				if (NumberOfPersons >= 3 &&
					(
						(Person3MorningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person3MorningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person3MorningActivityDuration != GetDefaultParameter("Person3MorningActivityDuration") ||
						Person3MorningTimeInBathroomAfterActivity != GetDefaultParameter("Person3MorningTimeInBathroomAfterActivity") ||
						Person3MorningPersonHelpingWithBathItem?.People != (Person3PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person3MorningPersonHelpingWithBathItem"))?.People) ||
						(Person3EveningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person3EveningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person3EveningActivityDuration != GetDefaultParameter("Person3EveningActivityDuration") ||
						Person3EveningTimeInBathroomAfterActivity != GetDefaultParameter("Person3EveningTimeInBathroomAfterActivity") ||
						Person3EveningPersonHelpingWithBathItem?.People != (Person3PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person3EveningPersonHelpingWithBathItem"))?.People)
					))
				{
					return true;
				}

				// Skipped for households of three or fewer, even if Person4 properties still hold
				// edited values.
				if (NumberOfPersons >= 4 &&
					(
						(Person4MorningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person4MorningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person4MorningActivityDuration != GetDefaultParameter("Person4MorningActivityDuration") ||
						Person4MorningTimeInBathroomAfterActivity != GetDefaultParameter("Person4MorningTimeInBathroomAfterActivity") ||
						Person4MorningPersonHelpingWithBathItem?.People != (Person4PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person4MorningPersonHelpingWithBathItem"))?.People) ||
						(Person4EveningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person4EveningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person4EveningActivityDuration != GetDefaultParameter("Person4EveningActivityDuration") ||
						Person4EveningTimeInBathroomAfterActivity != GetDefaultParameter("Person4EveningTimeInBathroomAfterActivity") ||
						Person4EveningPersonHelpingWithBathItem?.People != (Person4PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person4EveningPersonHelpingWithBathItem"))?.People)
					))
				{
					return true;
				}

				// The same checks as the earlier blocks, applied to person 5's morning and evening
				// properties and their own keys.
				if (NumberOfPersons >= 5 &&
					(
						(Person5MorningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person5MorningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person5MorningActivityDuration != GetDefaultParameter("Person5MorningActivityDuration") ||
						Person5MorningTimeInBathroomAfterActivity != GetDefaultParameter("Person5MorningTimeInBathroomAfterActivity") ||
						Person5MorningPersonHelpingWithBathItem?.People != (Person5PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person5MorningPersonHelpingWithBathItem"))?.People) ||
						(Person5EveningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person5EveningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person5EveningActivityDuration != GetDefaultParameter("Person5EveningActivityDuration") ||
						Person5EveningTimeInBathroomAfterActivity != GetDefaultParameter("Person5EveningTimeInBathroomAfterActivity") ||
						Person5EveningPersonHelpingWithBathItem?.People != (Person5PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person5EveningPersonHelpingWithBathItem"))?.People)
					))
				{
					return true;
				}

				// Its helper lookup uses Person6PersonsHelpingWithBathList, so each person matches
				// its helper default against its own list.
				if (NumberOfPersons >= 6 &&
					(
						(Person6MorningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person6MorningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person6MorningActivityDuration != GetDefaultParameter("Person6MorningActivityDuration") ||
						Person6MorningTimeInBathroomAfterActivity != GetDefaultParameter("Person6MorningTimeInBathroomAfterActivity") ||
						Person6MorningPersonHelpingWithBathItem?.People != (Person6PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person6MorningPersonHelpingWithBathItem"))?.People) ||
						(Person6EveningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person6EveningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person6EveningActivityDuration != GetDefaultParameter("Person6EveningActivityDuration") ||
						Person6EveningTimeInBathroomAfterActivity != GetDefaultParameter("Person6EveningTimeInBathroomAfterActivity") ||
						Person6EveningPersonHelpingWithBathItem?.People != (Person6PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person6EveningPersonHelpingWithBathItem"))?.People)
					))
				{
					return true;
				}

				// Each comparison stops at the first true term, because || short-circuits. The
				// lookups after that term are not made.
				if (NumberOfPersons >= 7 &&
					(
						(Person7MorningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person7MorningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person7MorningActivityDuration != GetDefaultParameter("Person7MorningActivityDuration") ||
						Person7MorningTimeInBathroomAfterActivity != GetDefaultParameter("Person7MorningTimeInBathroomAfterActivity") ||
						Person7MorningPersonHelpingWithBathItem?.People != (Person7PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person7MorningPersonHelpingWithBathItem"))?.People) ||
						(Person7EveningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person7EveningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person7EveningActivityDuration != GetDefaultParameter("Person7EveningActivityDuration") ||
						Person7EveningTimeInBathroomAfterActivity != GetDefaultParameter("Person7EveningTimeInBathroomAfterActivity") ||
						Person7EveningPersonHelpingWithBathItem?.People != (Person7PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person7EveningPersonHelpingWithBathItem"))?.People)
					))
				{
					return true;
				}

				// Person 8 is the last block. A NumberOfPersons above 8 adds no further checks
				// here.
				if (NumberOfPersons >= 8 &&
					(
						(Person8MorningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person8MorningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person8MorningActivityDuration != GetDefaultParameter("Person8MorningActivityDuration") ||
						Person8MorningTimeInBathroomAfterActivity != GetDefaultParameter("Person8MorningTimeInBathroomAfterActivity") ||
						Person8MorningPersonHelpingWithBathItem?.People != (Person8PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person8MorningPersonHelpingWithBathItem"))?.People) ||
						(Person8EveningActivityTypeAndCompartmentItem?.Value ?? "") != (ActivityTypeAndCompartmentList.Where(x => x.Value == GetDefaultParameter("Person8EveningActivityTypeAndCompartmentItem")).FirstOrDefault()?.Value ?? "") ||
						Person8EveningActivityDuration != GetDefaultParameter("Person8EveningActivityDuration") ||
						Person8EveningTimeInBathroomAfterActivity != GetDefaultParameter("Person8EveningTimeInBathroomAfterActivity") ||
						Person8EveningPersonHelpingWithBathItem?.People != (Person8PersonsHelpingWithBathList?.FirstOrDefault(x => x.People.ToString() == GetDefaultParameter("Person8EveningPersonHelpingWithBathItem"))?.People)
					))
				{
					return true;
				}

				// Because && binds tighter than ||, each "Enabled && ..." pair is its own term.
				// For an enabled bathroom time, the hour and minute text must equal its default
				// exactly, so "8" against a default of "08" counts as a change. For a disabled
				// bathroom time, the defaults are not consulted: any non-empty hour or minute text
				// counts as a change, so the unchanged state of a disabled time is empty. The
				// target person is compared through People.ToString(), and both sides are null
				// when nothing is selected and no list item matches the default. The visit and
				// sink limits and the shower interval are checked whatever NumberOfPersons is. A
				// home-all-day default is true only when the key's result is exactly "1". For
				// example, with three persons, a default of "1" and IsPerson3HomeAllDay set to
				// false, the result is true. The away-from-home fields have no default lookup, so
				// any non-null value among the four counts as a change.
				if (TargetPersonItem?.People?.ToString() != (TargetPersonList?.Where(x => x.People.ToString() == GetDefaultParameter("TargetPersonItem"))?.FirstOrDefault()?.People?.ToString()) ||
					ActivityEndTimesMorningBathroom1Enabled && ActivityEndTimesMorningHoursBathroom1 != GetDefaultParameter("ActivityEndTimesMorningHoursBathroom1") ||
					ActivityEndTimesMorningBathroom1Enabled && ActivityEndTimesMorningMinutesBathroom1 != GetDefaultParameter("ActivityEndTimesMorningMinutesBathroom1") ||
					!ActivityEndTimesMorningBathroom1Enabled && !string.IsNullOrEmpty(ActivityEndTimesMorningHoursBathroom1) ||
					!ActivityEndTimesMorningBathroom1Enabled && !string.IsNullOrEmpty(ActivityEndTimesMorningMinutesBathroom1) ||
					ActivityEndTimesMorningBathroom2Enabled && ActivityEndTimesMorningHoursBathroom2 != GetDefaultParameter("ActivityEndTimesMorningHoursBathroom2") ||
					ActivityEndTimesMorningBathroom2Enabled && ActivityEndTimesMorningMinutesBathroom2 != GetDefaultParameter("ActivityEndTimesMorningMinutesBathroom2") ||
					!ActivityEndTimesMorningBathroom2Enabled && !string.IsNullOrEmpty(ActivityEndTimesMorningHoursBathroom2) ||
					!ActivityEndTimesMorningBathroom2Enabled && !string.IsNullOrEmpty(ActivityEndTimesMorningMinutesBathroom2) ||
					ActivityEndTimesEveningBathroom1Enabled && ActivityEndTimesEveningHoursBathroom1 != GetDefaultParameter("ActivityEndTimesEveningHoursBathroom1") ||
					ActivityEndTimesEveningBathroom1Enabled && ActivityEndTimesEveningMinutesBathroom1 != GetDefaultParameter("ActivityEndTimesEveningMinutesBathroom1") ||
					!ActivityEndTimesEveningBathroom1Enabled && !string.IsNullOrEmpty(ActivityEndTimesEveningHoursBathroom1) ||
					!ActivityEndTimesEveningBathroom1Enabled && !string.IsNullOrEmpty(ActivityEndTimesEveningMinutesBathroom1) ||
					ActivityEndTimesEveningBathroom2Enabled && ActivityEndTimesEveningHoursBathroom2 != GetDefaultParameter("ActivityEndTimesEveningHoursBathroom2") ||
					ActivityEndTimesEveningBathroom2Enabled && ActivityEndTimesEveningMinutesBathroom2 != GetDefaultParameter("ActivityEndTimesEveningMinutesBathroom2") ||
					!ActivityEndTimesEveningBathroom2Enabled && !string.IsNullOrEmpty(ActivityEndTimesEveningHoursBathroom2) ||
					!ActivityEndTimesEveningBathroom2Enabled && !string.IsNullOrEmpty(ActivityEndTimesEveningMinutesBathroom2) ||
					TimeBetweenConsecutiveShowersOrBaths != GetDefaultParameter("TimeBetweenConsecutiveShowersOrBaths") ||
					MaximumBathroomVisits != GetDefaultParameter("MaximumBathroomVisits") ||
					MaximumKitchenSinkUses != GetDefaultParameter("MaximumKitchenSinkUses") ||
					NumberOfPersons >= 1 && IsPerson1HomeAllDay != (GetDefaultParameter("IsPerson1HomeAllDay") == "1") ||
					NumberOfPersons >= 2 && IsPerson2HomeAllDay != (GetDefaultParameter("IsPerson2HomeAllDay") == "1") ||
					NumberOfPersons >= 3 && IsPerson3HomeAllDay != (GetDefaultParameter("IsPerson3HomeAllDay") == "1") ||
					NumberOfPersons >= 4 && IsPerson4HomeAllDay != (GetDefaultParameter("IsPerson4HomeAllDay") == "1") ||
					NumberOfPersons >= 5 && IsPerson5HomeAllDay != (GetDefaultParameter("IsPerson5HomeAllDay") == "1") ||
					NumberOfPersons >= 6 && IsPerson6HomeAllDay != (GetDefaultParameter("IsPerson6HomeAllDay") == "1") ||
					NumberOfPersons >= 7 && IsPerson7HomeAllDay != (GetDefaultParameter("IsPerson7HomeAllDay") == "1") ||
					NumberOfPersons >= 8 && IsPerson8HomeAllDay != (GetDefaultParameter("IsPerson8HomeAllDay") == "1") ||
					AwayFromHomeStartTimeHours != null || AwayFromHomeStartTimeMinutes != null || AwayFromHomeEndTimeHours != null || AwayFromHomeEndTimeMinutes != null)
				{
					// At least one shared setting differs from its default, or is non-empty while
					// its bathroom time is disabled.
					return true;
				}
				else
				{
					// Every checked value matches its default. This includes the case of zero
					// persons with all shared settings at their defaults.
					return false;
				}
			}
		}
		#endregion
	}
}
