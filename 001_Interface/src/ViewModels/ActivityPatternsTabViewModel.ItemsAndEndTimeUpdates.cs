/*
 * Holds the activity-end-time and away-from-home parts of the activity patterns tab view model.
 * When the bathroom end-time enabled flags change,
 * UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled raises change notifications and then
 * clears or fills the hour and minute strings. LoadAwayFromHomeDefaultTimesIfNull and
 * SetAwayFromHomeTimesToNullIfAllPeopleAreHomeAllDay do the same for the away times, with defaults
 * read through GetDefaultParameter.
 */
using System.ComponentModel;
using Business.Calculators;
using Business.Services;
using Core;
using Interface.Helpers.Report;
using Interface.Views.Dialogs;
using Resources.Helpers;
using BusinessObjects.Model;

namespace Interface.ViewModels
{
	public partial class ActivityPatternsTabViewModel : TabViewModelBase, IDataErrorInfo
	{
		/// <summary>
		/// Text and Value pair, both kept as strings.
		/// </summary>
		public class GenericItem
		{
			public string Text { get; set; }
			public string Value { get; set; }
		}

		/// <summary>
		/// People is nullable, so a row can exist with no count entered.
		/// </summary>
		public class PersonItem
		{
			public string Name { get; set; }
			public int? People { get; set; }
		}

		#region Activity End Times

		/// <summary>
		/// Each of the four time pairs is either cleared when its flag is off or filled from
		/// defaults when its flag is on and both strings are empty; any other state is left
		/// untouched.
		/// </summary>
		private void UpdateActivityEndTimesBasedOnBathroomActivitiesEnabled()
		{
			// The enabled flags are computed properties with no setters, so the view only re-reads
			// them after this notification.
			NotifyTabPropertiesChanged(new string[]
			{
				"ActivityEndTimesMorningBathroom1Enabled", "ActivityEndTimesEveningBathroom1Enabled",
				"ActivityEndTimesMorningBathroom2Enabled", "ActivityEndTimesEveningBathroom2Enabled"
			});

			#region All values are reset
			// Clears both strings when either one holds text. The else branch runs only when the
			// pair is enabled and both strings are empty, so a half-filled pair such as hours "7"
			// with empty minutes keeps the user's hours and stays incomplete.
			if (!ActivityEndTimesMorningBathroom1Enabled && (!string.IsNullOrEmpty(ActivityEndTimesMorningHoursBathroom1) || !string.IsNullOrEmpty(ActivityEndTimesMorningMinutesBathroom1)))
			{
				ActivityEndTimesMorningHoursBathroom1 = null;
				ActivityEndTimesMorningMinutesBathroom1 = null;
			}
			#endregion
			#region All values are default
			else if (ActivityEndTimesMorningBathroom1Enabled &&
			    string.IsNullOrEmpty(ActivityEndTimesMorningHoursBathroom1) && string.IsNullOrEmpty(ActivityEndTimesMorningMinutesBathroom1))
			{
				// Hours and minutes are defaulted together, so an enabled pair never ends up with
				// only one default.
				ActivityEndTimesMorningHoursBathroom1 = GetDefaultParameter("ActivityEndTimesMorningHoursBathroom1");
				ActivityEndTimesMorningMinutesBathroom1 = GetDefaultParameter("ActivityEndTimesMorningMinutesBathroom1");
			}
			#endregion

            #region All values are reset
            // Same clear-or-default rule for the bathroom 1 evening pair.
            if (!ActivityEndTimesEveningBathroom1Enabled && (!string.IsNullOrEmpty(ActivityEndTimesEveningHoursBathroom1) || !string.IsNullOrEmpty(ActivityEndTimesEveningMinutesBathroom1)))
            {
                ActivityEndTimesEveningHoursBathroom1 = null;
                ActivityEndTimesEveningMinutesBathroom1 = null;
            }
            #endregion
            #region All values are default
            else if (ActivityEndTimesEveningBathroom1Enabled &&
                string.IsNullOrEmpty(ActivityEndTimesEveningHoursBathroom1) && string.IsNullOrEmpty(ActivityEndTimesEveningMinutesBathroom1))
            {
                ActivityEndTimesEveningHoursBathroom1 = GetDefaultParameter("ActivityEndTimesEveningHoursBathroom1");
                ActivityEndTimesEveningMinutesBathroom1 = GetDefaultParameter("ActivityEndTimesEveningMinutesBathroom1");
            }
            #endregion

            #region All values are reset
            // Same clear-or-default rule for the bathroom 2 morning pair.
            if (!ActivityEndTimesMorningBathroom2Enabled && (!string.IsNullOrEmpty(ActivityEndTimesMorningHoursBathroom2) || !string.IsNullOrEmpty(ActivityEndTimesMorningMinutesBathroom2)))
			{
				ActivityEndTimesMorningHoursBathroom2 = null;
				ActivityEndTimesMorningMinutesBathroom2 = null;
			}
			#endregion
			#region All values are default
			else if (ActivityEndTimesMorningBathroom2Enabled
			         && string.IsNullOrEmpty(ActivityEndTimesMorningHoursBathroom2) && string.IsNullOrEmpty(ActivityEndTimesMorningMinutesBathroom2))
			{
				ActivityEndTimesMorningHoursBathroom2 = GetDefaultParameter("ActivityEndTimesMorningHoursBathroom2");
				ActivityEndTimesMorningMinutesBathroom2 = GetDefaultParameter("ActivityEndTimesMorningMinutesBathroom2");
			}
			#endregion

			#region All values are reset
			// Same clear-or-default rule for the bathroom 2 evening pair.
			if (!ActivityEndTimesEveningBathroom2Enabled &&	(!string.IsNullOrEmpty(ActivityEndTimesEveningHoursBathroom2) || !string.IsNullOrEmpty(ActivityEndTimesEveningMinutesBathroom2)))
			{
				ActivityEndTimesEveningHoursBathroom2 = null;
				ActivityEndTimesEveningMinutesBathroom2 = null;
			}
			#endregion
			#region All values are default
			else if (ActivityEndTimesEveningBathroom2Enabled
			         && string.IsNullOrEmpty(ActivityEndTimesEveningHoursBathroom2) && string.IsNullOrEmpty(ActivityEndTimesEveningMinutesBathroom2))
			{
				ActivityEndTimesEveningHoursBathroom2 = GetDefaultParameter("ActivityEndTimesEveningHoursBathroom2");
				ActivityEndTimesEveningMinutesBathroom2 = GetDefaultParameter("ActivityEndTimesEveningMinutesBathroom2");
			}
			#endregion
		}

		#endregion

		#region Away From Home Times

		/// <summary>
		/// Only null values are replaced, so an empty string entered by the user is kept, unlike
		/// the IsNullOrEmpty tests used for the end times.
		/// </summary>
		private void LoadAwayFromHomeDefaultTimesIfNull()
		{
			if (AwayFromHomeStartTimeHours == null)
				AwayFromHomeStartTimeHours = GetDefaultParameter("AwayFromHomeStartTimeHours");
			if (AwayFromHomeStartTimeMinutes == null)
				AwayFromHomeStartTimeMinutes = GetDefaultParameter("AwayFromHomeStartTimeMinutes");
			if (AwayFromHomeEndTimeHours == null)
				AwayFromHomeEndTimeHours = GetDefaultParameter("AwayFromHomeEndTimeHours");
			if (AwayFromHomeEndTimeMinutes == null)
				AwayFromHomeEndTimeMinutes = GetDefaultParameter("AwayFromHomeEndTimeMinutes");
		}

		/// <summary>
		/// All four away times are cleared together whenever nobody is away, so partial away times
		/// never remain.
		/// </summary>
		private void SetAwayFromHomeTimesToNullIfAllPeopleAreHomeAllDay()
		{
			if (!ArePeopleAwayFromHome)
			{
				AwayFromHomeStartTimeHours = null;
				AwayFromHomeStartTimeMinutes = null;
				AwayFromHomeEndTimeHours = null;
				AwayFromHomeEndTimeMinutes = null;
			}
		}

		#endregion
	}
}
