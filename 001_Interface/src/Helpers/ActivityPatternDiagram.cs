/*
 * Computes one simulated day of activities for up to eight household members and draws it as
 * columns of coloured time slots on a WPF canvas, one column per person and 100 pixels per hour.
 * The constructor runs everything at once: CalculateDiagram builds the model parameters, either
 * from custom settings or from the current report's scenario with fixed defaults, and asks
 * ActivityListGenerator for each person's activity list. RenderDiagram then draws into the canvas.
 * With no canvas supplied, it builds an off-screen one, adds a legend, headers and time labels,
 * and writes it to a PNG. The part value limits drawing to the whole day or to one half of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Business.Calculators;
using Business.Services;
using BusinessObjects;
using BusinessObjects.Model;
using Core;
using Core.Utilities;
using Interface.Extensions;
using Resources.Extensions;
using MapPoint = System.Windows.Point;
using MapPointCollection = System.Windows.Media.PointCollection;

namespace Interface.Helpers
{
	/// <summary>
	/// Holds a diagram for a single render; all the work happens in the constructor, so each new
	/// instance recalculates the activities and redraws.
	/// </summary>
	public class ActivityPatternDiagram
	{
		private readonly CustomSettingsService _customSettingsService;
		private readonly ResScenarioService _scenarioService;
		private readonly System.Windows.Controls.ScrollViewer _scrollViewer;
		private readonly System.Windows.Controls.Canvas _canvas;
		private readonly System.Windows.Input.MouseEventHandler _timeSlotMouseEnter;
		private readonly System.Windows.Input.MouseEventHandler _timeSlotMouseLeave;
		private readonly System.Windows.Input.MouseEventHandler _timeSlotMouseMove;
		/// <summary>
		/// Joins the fields of each time slot's Tag, so mouse handlers can split the Tag on this
		/// same value.
		/// </summary>
		public readonly string TagNewLineSeparator = Environment.NewLine;
		/// <summary>
		/// 0 draws the whole day, 1 draws 00:00 to 12:00 and 2 draws 12:00 to 24:00; see MinTime
		/// and MaxTime.
		/// </summary>
		private readonly int _part;
		/// <summary>
		/// True when the diagram draws into its own off-screen canvas. Only then does it add the
		/// legend, headers and time labels, and save an image.
		/// </summary>
		private readonly bool _isCanvasVirtual;

		/// <summary>
		/// Nothing in this class sets this, so it stays false. Symbol labels therefore let mouse
		/// events through to the slot polygons beneath them.
		/// </summary>
		public bool IsHitTestVisibleFalse { get; private set; }
		/// <summary>
		/// Minutes since midnight of the first shower or bathroom slot, rounded down to the hour;
		/// used to scroll the viewer there.
		/// </summary>
		private int _earliestActivityStartTime;
		/// <summary>
		/// Set only when the canvas is virtual, after the PNG has been written.
		/// </summary>
		public string DiagramImagePath;

		public ActivityPatternDiagram(
			System.Windows.Controls.ScrollViewer scrollViewer = null,
			System.Windows.Controls.Canvas canvas = null,
			System.Windows.Input.MouseEventHandler timeSlotMouseEnter = null,
			System.Windows.Input.MouseEventHandler timeSlotMouseLeave = null,
			System.Windows.Input.MouseEventHandler timeSlotMouseMove = null,
			int part = 0
		)
		{
			_customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
			_scenarioService = new ResScenarioService();
			_scrollViewer = scrollViewer;
			_part = part;
			// The default width of 835 is 115 for the time labels plus eight columns of 90. The
			// heights fit 24 or 12 hours at 100 pixels each, plus the header and margins.
			_canvas = canvas ?? new System.Windows.Controls.Canvas
			{
				Width = 835,
				Height = _part == 0 ? 2510 : 1310,
				RenderSize = new Size(835, _part == 0 ? 2510 : 1310)
			};
			_timeSlotMouseEnter = timeSlotMouseEnter;
			_timeSlotMouseLeave = timeSlotMouseLeave;
			_timeSlotMouseMove = timeSlotMouseMove;
			_isCanvasVirtual = canvas == null;

			// Calculation must finish before the save, because the PNG is rendered from the canvas
			// children added here.
			CalculateDiagram();

			if (_isCanvasVirtual)
			{
				SaveDiagramAsImage();
			}
		}

		private void CalculateDiagram()
		{
			var activitySetting = new Dictionary<string, string>();

			ResScenario resScenario;
			int numberOfBathrooms;

			// Chooses the data source. Custom mode reads every value from stored settings;
			// otherwise the scenario comes from the report data and the remaining values are fixed
			// defaults.
			var customSettingsIsCustom = _customSettingsService.GetCustomSetting<bool>("ResSimulation.IsCustom");
			if (customSettingsIsCustom)
			{
				int customSettingsScenarioId = _customSettingsService.GetCustomSetting<int>("ResScenario.ScenarioId");
				resScenario = _scenarioService.GetAll()?.FirstOrDefault(x => x.ScenarioId == customSettingsScenarioId);
				numberOfBathrooms = _customSettingsService.GetCustomSetting<int>("HouseInformation.NumberOfBathroomsWithShowers", activitySetting);
			}
			else
			{
				// Index 3 of the current reports is cast to ResReportData; only its scenario id is
				// used.
				var reportData = (Interface.Helpers.Report.ResReportData)GlobalSettings.CurrentReports[3];
				resScenario = _scenarioService.GetAll()?.FirstOrDefault(x => x.ScenarioId == reportData.ResScenario.ScenarioId);
				numberOfBathrooms = resScenario.NumberOfBathrooms;
			}

			var activityListGenerator = new ActivityListGenerator();

		    // The person arrays below are indexed from 1 up to NoOfPersons. The first index
		    // selects the period: 0 for morning and 1 for evening.
		    var modelParameters = new ModelParameters() { ActivityListParameters = new ActivityListParameters(), NoOfPersons = resScenario.NoOfPersons, NumberOfBathrooms = numberOfBathrooms};

			// Both initializers must run before the loop, because the loop writes into the arrays
			// they create.
			activityListGenerator.InitializeActivityArrays(modelParameters);
			activityListGenerator.InitializeActivityListParameters(modelParameters.ActivityListParameters, modelParameters.NoOfPersons);

			for (int currentPerson = 1; currentPerson <= modelParameters.NoOfPersons; currentPerson++)
			{
				// Outside custom mode, every person is treated as having a morning activity. In
				// custom mode, a person has one only if a morning duration is stored for them.
				var customSettingsMorningDurationExists = !customSettingsIsCustom || (_customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityDuration", currentPerson - 1, activitySetting) != null);
				if (customSettingsMorningDurationExists)
				{
					modelParameters.ActivityListParameters.HasActivity[0][currentPerson] = true;
					// ReSharper disable once AssignNullToNotNullAttribute
					var activityTypeAndCompartmentMorning = customSettingsIsCustom ? _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Morning.ActivityTypeAndCompartment", currentPerson - 1, activitySetting) : "Showering - Shower #1";
					modelParameters.ActivityListParameters.ActivityType[0][currentPerson] = ParseActivityTypeAndCompartment(activityTypeAndCompartmentMorning)[0];
					modelParameters.ActivityListParameters.ActivityLocation[0][currentPerson] = ParseActivityTypeAndCompartment(activityTypeAndCompartmentMorning)[1];

					var morningPersonHelpingWithBathValue = customSettingsIsCustom ? _customSettingsService.GetCustomSetting<int>("ActivityPatterns.People.Morning.PersonHelpingWithBath", currentPerson - 1, activitySetting) : 0;
					
					// Zero means no helper, so the array entry keeps its initialized value.
					if (morningPersonHelpingWithBathValue != 0)
					{
						modelParameters.ActivityListParameters.PersonHelpingWithBath[0][currentPerson] = morningPersonHelpingWithBathValue;
					}

					// Defaults are an 8-minute activity followed by 5 minutes in the bathroom.
					var morningActivityDuration = customSettingsIsCustom ? _customSettingsService.GetCustomSetting<int>("ActivityPatterns.People.Morning.ActivityDuration", currentPerson - 1, activitySetting) : 8;
					var morningTimeInBathroomAfterActivity = customSettingsIsCustom ? _customSettingsService.GetCustomSetting<int>("ActivityPatterns.People.Morning.TimeInBathroomAfterActivity", currentPerson - 1, activitySetting) : 5;
					modelParameters.ActivityDuration[0][currentPerson] = morningActivityDuration;
					modelParameters.TimeInBathroomAfterActivity[0][currentPerson] = morningTimeInBathroomAfterActivity;
				}
				// Evening activities exist only in custom mode; the default path never gives a
				// person an evening activity.
				var customSettingEveningDurationExists = customSettingsIsCustom && (_customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityDuration", currentPerson - 1, activitySetting) != null);

				if (customSettingEveningDurationExists)
				{
					modelParameters.ActivityListParameters.HasActivity[1][currentPerson] = true;
					// ReSharper disable once AssignNullToNotNullAttribute
					var activityTypeAndCompartmentEvening = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.ActivityTypeAndCompartment", currentPerson - 1, activitySetting);
					modelParameters.ActivityListParameters.ActivityType[1][currentPerson] = ParseActivityTypeAndCompartment(activityTypeAndCompartmentEvening)[0];
					modelParameters.ActivityListParameters.ActivityLocation[1][currentPerson] = ParseActivityTypeAndCompartment(activityTypeAndCompartmentEvening)[1];
					
					// The helper is checked as a string first, so a missing setting leaves the
					// array entry unset instead of storing a converted value.
					if (_customSettingsService.GetCustomSetting<string>("ActivityPatterns.People.Evening.PersonHelpingWithBath", currentPerson - 1, activitySetting) != null)
					{
						modelParameters.ActivityListParameters.PersonHelpingWithBath[1][currentPerson] = _customSettingsService.GetCustomSetting<int>("ActivityPatterns.People.Evening.PersonHelpingWithBath", currentPerson - 1, activitySetting);
					}
					modelParameters.ActivityDuration[1][currentPerson] = _customSettingsService.GetCustomSetting<int>("ActivityPatterns.People.Evening.ActivityDuration", currentPerson - 1, activitySetting);
					modelParameters.TimeInBathroomAfterActivity[1][currentPerson] = _customSettingsService.GetCustomSetting<int>("ActivityPatterns.People.Evening.TimeInBathroomAfterActivity", currentPerson - 1, activitySetting);
				}
				// IsHomeAllDay is inverted, so a false setting marks the person as away. Outside
				// custom mode nobody is away.
				modelParameters.ActivityListParameters.PersonIsAwayFromHome[currentPerson] = customSettingsIsCustom ? !_customSettingsService.GetCustomSetting<bool>("ActivityPatterns.People.IsHomeAllDay", currentPerson - 1, activitySetting) : false;
			}

			modelParameters.TimeBetweenConsecutiveShowersOrBaths = customSettingsIsCustom ? _customSettingsService.GetCustomSetting<int>("ActivityPatterns.OtherInformation.TimeBetweenConsecutiveShowersOrBaths", activitySetting) : 1;
			modelParameters.NumberOfExtraBathroomVisits = customSettingsIsCustom ? _customSettingsService.GetCustomSetting<int>("ActivityPatterns.OtherInformation.MaximumBathroomVisits", activitySetting) : 4;
			
			if (customSettingsIsCustom)
			{
				// Each nullable setting falls back to the same values the non-custom branch uses
				// below.
				modelParameters.TimeBetweenAdditionalBathroomVisits = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.OtherInformation.TimeBetweenAdditionalBathroomVisits", activitySetting) ?? 1;
				modelParameters.DurationOfRegularBathroomStay = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.OtherInformation.DurationOfRegularBathroomStay", activitySetting) ?? 5;
				modelParameters.DurationOfFinalBathroomStay = _customSettingsService.GetCustomSetting<int?>("ActivityPatterns.OtherInformation.DurationOfFinalBathroomStay", activitySetting) ?? 15;
				// One completion time per bathroom, filled by the loop that follows.
				modelParameters.TimeWhenAllMorningShowersAndBathsAreComplete = new int[modelParameters.NumberOfBathrooms];
				modelParameters.TimeWhenAllEveningShowersAndBathsAreComplete = new int[modelParameters.NumberOfBathrooms];
			}
			else
			{
				modelParameters.TimeBetweenAdditionalBathroomVisits = 1;
				modelParameters.DurationOfRegularBathroomStay = 5;
				modelParameters.DurationOfFinalBathroomStay = 15;
				// Outside custom mode, each array also holds one completion time per bathroom.
				modelParameters.TimeWhenAllMorningShowersAndBathsAreComplete = new int[modelParameters.NumberOfBathrooms];
				modelParameters.TimeWhenAllEveningShowersAndBathsAreComplete = new int[modelParameters.NumberOfBathrooms];
			}

			string awayFromHomeStartHours;
			string awayFromHomeStartMinutes;
			if (customSettingsIsCustom)
			{
				awayFromHomeStartHours = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeStartTime.Hours", activitySetting);
				awayFromHomeStartMinutes = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeStartTime.Minutes", activitySetting);
			}
			else
			{
				awayFromHomeStartHours = string.Empty;
				awayFromHomeStartMinutes = string.Empty;
			}
			// Non-custom mode always yields empty strings, so AwayFromHomeStartTime keeps whatever
			// ModelParameters starts with.
			if (!string.IsNullOrEmpty(awayFromHomeStartHours))
			{
				modelParameters.AwayFromHomeStartTime = CalculationHelpers.ConvertTimeStringToMinutes(awayFromHomeStartHours, awayFromHomeStartMinutes);
			}

			string awayFromHomeEndHours;
			string awayFromHomeEndMinutes;
			if (customSettingsIsCustom)
			{
				awayFromHomeEndHours = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Hours", activitySetting);
				awayFromHomeEndMinutes = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.HomeOptions.AwayFromHomeEndTime.Minutes", activitySetting);
			}
			else
			{
				awayFromHomeEndHours = string.Empty;
				awayFromHomeEndMinutes = string.Empty;
			}
			if (!string.IsNullOrEmpty(awayFromHomeEndHours))
			{
				modelParameters.AwayFromHomeEndTime = CalculationHelpers.ConvertTimeStringToMinutes(awayFromHomeEndHours, awayFromHomeEndMinutes, "False");
			}

			// Gets the morning and evening completion times for each bathroom. A stored value is
			// used when both hours and minutes are present; otherwise they are derived from the
			// scenario.
			for (int i = 0; i < modelParameters.NumberOfBathrooms; i++)
			{
				string morningActivityEndHours;
				string morningActivityEndMinutes;
				if (customSettingsIsCustom)
				{
					morningActivityEndHours = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Morning.Hours", i, activitySetting);
					morningActivityEndMinutes = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Morning.Minutes", i, activitySetting);
				}
				else
				{
					morningActivityEndHours = null;
					morningActivityEndMinutes = null;
				}
				if (string.IsNullOrEmpty(morningActivityEndHours) || string.IsNullOrEmpty(morningActivityEndMinutes))
				{
					// Without stored times, bathroom 0 uses the scenario's morning end time and
					// every other bathroom ends 10 minutes later. For example, 450 gives "7" and
					// "30" for bathroom 0, and 460 gives "7" and "40" for the others.
					if (i == 0)
					{
						morningActivityEndHours = Math.Floor(resScenario.MorningActivityEndTime / 60.0).ToString();
						morningActivityEndMinutes = (resScenario.MorningActivityEndTime % 60).ToString();
					}
					else
					{
						morningActivityEndHours = Math.Floor((resScenario.MorningActivityEndTime + 10) / 60.0).ToString();
						morningActivityEndMinutes = ((resScenario.MorningActivityEndTime + 10) % 60).ToString().ToCleanMinutes();
					}
				}
				modelParameters.TimeWhenAllMorningShowersAndBathsAreComplete[i] = CalculationHelpers.ConvertTimeStringToMinutes(morningActivityEndHours, morningActivityEndMinutes);

				string eveningActivityEndHours;
				string eveningActivityEndMinutes;
				if (customSettingsIsCustom)
				{
					eveningActivityEndHours = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Evening.Hours", i, activitySetting);
					eveningActivityEndMinutes = _customSettingsService.GetCustomSetting<string>("ActivityPatterns.ActivityEndTimes.Evening.Minutes", i, activitySetting);
				}
				else
				{
					eveningActivityEndHours = null;
					eveningActivityEndMinutes = null;
				}
				if (string.IsNullOrEmpty(eveningActivityEndHours) || string.IsNullOrEmpty(eveningActivityEndMinutes))
				{
					if (i == 0)
					{
						// Evening hours are written as hours minus 12. For example, 1290 minutes
						// gives Floor(21.5 - 12) = 9 with 30 minutes, then goes through the same
						// "False" conversion as the away-from-home end time.
						eveningActivityEndHours = Math.Floor(resScenario.EveningActivityEndTime / 60.0 - 12).ToString();
						eveningActivityEndMinutes = (resScenario.EveningActivityEndTime % 60).ToString();
					}
					else
					{
						eveningActivityEndHours = Math.Floor((resScenario.EveningActivityEndTime + 10) / 60.0 - 12).ToString();
						eveningActivityEndMinutes = ((resScenario.EveningActivityEndTime + 10) % 60).ToString().ToCleanMinutes();
					}
				}
				modelParameters.TimeWhenAllEveningShowersAndBathsAreComplete[i] = CalculationHelpers.ConvertTimeStringToMinutes(eveningActivityEndHours, eveningActivityEndMinutes, "False");
			}

			// Start times must be calculated before the list is built, because the list is
			// generated from the parameters this call fills.
			activityListGenerator.CalculateActivityStartTimes(modelParameters);

			// The result is a dictionary keyed by person number from 1, each holding that person's
			// activities in start-time order.
			var activityListsForAllPeople = activityListGenerator.BuildActivityPatternTimeList(resScenario, modelParameters);

			// Starts at 24:00 so that any shower or bathroom slot lowers it. If there is none, the
			// viewer scrolls to the end of the day.
			_earliestActivityStartTime = 24 * 60;

			for (var personNumber = 1; personNumber <= 8; personNumber++)
			{
				// People are looked up by key, so keys are assumed to run 1..Count; column numbers
				// above Count have no person.
				if (personNumber > activityListsForAllPeople.Count())
				{
					// Render nothing.
					continue;
				}

				var activityList = activityListsForAllPeople[personNumber];

				foreach (var renderType in new[] { RenderType.Symbol, RenderType.TimeSlot })
				{
					for (var activityIdx = 0; activityIdx < activityList.Count(); activityIdx++)
					{
						Activity activity = activityList[activityIdx];
						int endTimeCurrentActivity = activityIdx >= (activityList.Count() - 1) ? 24 * 60 : activityList[activityIdx + 1].StartTime;

						switch (activity.CompartmentType)
						{
							case "SHOWER1":
							case "BATHROOM1":
							case "SHOWER2":
							case "BATHROOM2":
								// Only shower and bathroom compartments decide where the view
								// scrolls to; main-house and away slots are ignored.
								_earliestActivityStartTime = Math.Min(_earliestActivityStartTime, activity.StartTime);
								break;
							case "MAINHOUSE":
							case "OUTSIDE":
							default:
								// Render nothing
								break;
						}
					}
				}
			}

			// Rounds down to a whole hour. For example, 405 (06:45) becomes 360, which later
			// scrolls to 600 pixels.
			_earliestActivityStartTime = Math.Max(0, (int)Math.Floor((double)_earliestActivityStartTime / 60) * 60);

			RenderDiagram(activityListsForAllPeople);
		}

		private void RenderDiagram(Dictionary<int, List<Activity>> activityListsForAllPeople)
		{
			// When a viewer is supplied, it moves to the hour of the first bathroom use.
			this._scrollViewer?.ScrollToVerticalOffset(ScrollViewerOffsetForTime(_earliestActivityStartTime));

			var heightToAddToBackgroundForTimeSlotsForHeaderRow = 0.0;

			if (_isCanvasVirtual)
			{
				// Pushes every slot and time label down 60 pixels, below the legend and the person
				// header row.
				heightToAddToBackgroundForTimeSlotsForHeaderRow = 1 * 60;

				//	Render legend.
				var legendStackPanel = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };

				var legendMargin = new Thickness(0, 0, 5, 0);
				// Each legend swatch is a 20 by 20 square.
				var legendPoints = new MapPointCollection().RectangleFromPoints(new MapPoint(0, 0), new MapPoint(20, 20));
				var textMargin = new Thickness(0, 0, 16, 0);

				legendStackPanel.Children.Add(new Polygon { Fill = StaticResource.Get<SolidColorBrush>("MainHouseVisualBrush"), Margin = legendMargin, Points = legendPoints });
				legendStackPanel.Children.Add(new System.Windows.Controls.TextBlock { Margin = textMargin, FontSize = 13, Text = "Main House (MH)" });
				legendStackPanel.Children.Add(new Polygon { Fill = StaticResource.Get<SolidColorBrush>("Shower1VisualBrush"), Margin = legendMargin, Points = legendPoints });
				legendStackPanel.Children.Add(new System.Windows.Controls.TextBlock { Margin = textMargin, FontSize = 13, Text = "Shower #1 (S1)" });
				legendStackPanel.Children.Add(new Polygon { Fill = StaticResource.Get<SolidColorBrush>("Bathroom1VisualBrush"), Margin = legendMargin, Points = legendPoints });
				legendStackPanel.Children.Add(new System.Windows.Controls.TextBlock { Margin = textMargin, FontSize = 13, Text = "Bathroom #1 (B1)" });
				legendStackPanel.Children.Add(new Polygon { Fill = StaticResource.Get<SolidColorBrush>("Shower2VisualBrush"), Margin = legendMargin, Points = legendPoints });
				legendStackPanel.Children.Add(new System.Windows.Controls.TextBlock { Margin = textMargin, FontSize = 13, Text = "Shower #2 (S2)" });
				legendStackPanel.Children.Add(new Polygon { Fill = StaticResource.Get<SolidColorBrush>("Bathroom2VisualBrush"), Margin = legendMargin, Points = legendPoints });
				legendStackPanel.Children.Add(new System.Windows.Controls.TextBlock { Margin = textMargin, FontSize = 13, Text = "Bathroom #2 (B2)" });
				legendStackPanel.Children.Add(new Polygon { Fill = StaticResource.Get<SolidColorBrush>("AwayFromHomeVisualBrush"), Margin = legendMargin, Points = legendPoints });
				legendStackPanel.Children.Add(new System.Windows.Controls.TextBlock { Margin = textMargin, FontSize = 13, Text = "Away from Home (AH)" });

				_canvas.Children.Add(legendStackPanel);

				//	Draw vertical lines for each person column.
				for (int lineIdx = 0; lineIdx <= 8; lineIdx++)
				{
					// Insert(0) places each new child beneath everything already on the canvas. So
					// the lines, headers and labels added here end up above the slots drawn later,
					// and the legend, added with Add, stays on top.
					_canvas.Children.Insert(0, new Line
					{
						Stroke = Brushes.Black,
						X1 = 115 + lineIdx * 90,
						Y1 = 40,
						X2 = 115 + lineIdx * 90,
						Y2 = _part == 0 ? 2510 : 1310
					});
				}

				//	Render persons header row.
				for (int personIdx = 1; personIdx <= 8; personIdx++)
				{
					var personBlock = new System.Windows.Controls.TextBlock
					{
						Text = "Person " + personIdx,
						Width = 90,
						TextAlignment = TextAlignment.Center,
						FontSize = 13,
						FontWeight = FontWeights.Bold
					};
					System.Windows.Controls.Canvas.SetLeft(personBlock, 115 + (personIdx - 1) * 90);
					System.Windows.Controls.Canvas.SetTop(personBlock, 40);
					_canvas.Children.Insert(0, personBlock);
				}

				//	Render time labels down the left side.
				//	00:00, 01:00, 02:00 ... 23:00
				for (int timeIdx = 0; timeIdx <= (_part == 0 ? 24 : 12); timeIdx++)
				{
					var timeBlock = new System.Windows.Controls.TextBlock
					{
						Text = ((_part == 2 ? timeIdx + 12 : timeIdx) % 24 * 60).ToTime(),
						Width = 92.5,
						Margin = new Thickness(0, 0, 22.5, 0),
						TextAlignment = TextAlignment.Right,
						FontSize = 13
						//	Top will be set below.
					};
					System.Windows.Controls.Canvas.SetLeft(timeBlock, 0);
					// Labels sit 100 pixels apart, one per hour, matching the slot scale.
					System.Windows.Controls.Canvas.SetTop(timeBlock, timeIdx * 100 + heightToAddToBackgroundForTimeSlotsForHeaderRow);
					_canvas.Children.Insert(0, timeBlock);
				}
			}

			for (var personNumber = 1; personNumber <= 8; personNumber++)
			{
				// Columns with no person get a plain grey block for the whole visible range;
				// PointCollectionForTimeSlot clamps it to the part.
				if (personNumber > activityListsForAllPeople.Count())
				{
					// Render a background for the day using 00:00 and 24:00 as the start and end time respectively
					_canvas.Children.Insert(0, new Polygon
					{
						Fill = new SolidColorBrush().FromHex("#E0E0E0"),
						Points = PointCollectionForTimeSlot(personNumber, 0, 1440).WithOffset(0, heightToAddToBackgroundForTimeSlotsForHeaderRow)
					});
					continue;
				}

				var activityList = activityListsForAllPeople[personNumber];

				// Symbols are inserted before the polygons. Because every element goes in at index
				// 0, each person's polygons end up beneath that person's symbol labels.
				foreach (var renderType in new[] { RenderType.Symbol, RenderType.TimeSlot })
				{
					for (var activityIdx = 0; activityIdx < activityList.Count(); activityIdx++)
					{
						Activity activity = activityList[activityIdx];
						// A slot lasts until the next activity starts; the last slot runs to
						// 24:00.
						int endTimeCurrentActivity = activityIdx >= (activityList.Count() - 1) ? 24 * 60 : activityList[activityIdx + 1].StartTime;

						int startTimeCurrentActivity = activity.StartTime;
						
						
						// Part 1 skips slots that start at or after noon, and part 2 skips slots
						// that end at or before noon. Slots that cross noon are kept and clipped to
						// the visible half.
						if (_part == 1 && startTimeCurrentActivity >= (720) || (_part == 2 && endTimeCurrentActivity <= (720)))
						{
							continue;
						}

						// For example, person 3 from 07:30 to 08:00 covers x 295 to 385 and y 762
						// to 812. With the 60-pixel header it becomes y 822 to 872.
						var timeSlotPointCollection = PointCollectionForTimeSlot(personNumber, startTimeCurrentActivity, endTimeCurrentActivity).WithOffset(0, heightToAddToBackgroundForTimeSlotsForHeaderRow);

						SolidColorBrush brush;
						SymbolForTimeSlotType typeEnum;
						string symbol;
						string tooltip;
						// The compartment sets the colour, the label and the position of the
						// symbol within the column. Shower slots centre it, bathroom slots place
						// it to the right, and main-house and away slots place it to the left.
						switch (activity.CompartmentType)
						{
							case "MAINHOUSE":
								brush = StaticResource.Get<SolidColorBrush>("MainHouseVisualBrush");
								typeEnum = SymbolForTimeSlotType.Left;
								symbol = "MH";
								tooltip = "#ACD2F8" + TagNewLineSeparator + "Main House";
								break;
							case "OUTSIDE":
								brush = StaticResource.Get<SolidColorBrush>("AwayFromHomeVisualBrush");
								typeEnum = SymbolForTimeSlotType.Left;
								symbol = "AH";
								tooltip = "#FBAFCB" + TagNewLineSeparator + "Away from Home";
								break;
							case "SHOWER1":
								brush = StaticResource.Get<SolidColorBrush>("Shower1VisualBrush");
								typeEnum = SymbolForTimeSlotType.Middle;
								symbol = "S1";
								tooltip = "#ACDB9B" + TagNewLineSeparator + "Shower #1";
								break;
							case "BATHROOM1":
								brush = StaticResource.Get<SolidColorBrush>("Bathroom1VisualBrush");
								typeEnum = SymbolForTimeSlotType.Right;
								symbol = "B1";
								tooltip = "#F9D18A" + TagNewLineSeparator + "Bathroom #1";
								break;
							case "SHOWER2":
								brush = StaticResource.Get<SolidColorBrush>("Shower2VisualBrush");
								typeEnum = SymbolForTimeSlotType.Middle;
								symbol = "S2";
								tooltip = "#FDA188" + TagNewLineSeparator + "Shower #2";
								break;
							case "BATHROOM2":
								brush = StaticResource.Get<SolidColorBrush>("Bathroom2VisualBrush");
								typeEnum = SymbolForTimeSlotType.Right;
								symbol = "B2";
								tooltip = "#E3BEFA" + TagNewLineSeparator + "Bathroom #2";
								break;
							// Unknown compartments get neither a symbol nor a polygon.
							default:
								// Render nothing.
								continue;
						}

						var symbolPoint = BackgroundShapePointForTimeSlot(personNumber, startTimeCurrentActivity, typeEnum).WithOffset(0, heightToAddToBackgroundForTimeSlotsForHeaderRow);

						switch (renderType)
						{
							case RenderType.Symbol:
								var symbolBlock = new System.Windows.Controls.TextBlock
								{
									Text = symbol,
									Width = 20,
									Height = 20,
									TextAlignment = TextAlignment.Center,
									FontSize = 11,
									FontWeight = FontWeights.Bold,
									IsHitTestVisible = this.IsHitTestVisibleFalse
								};
								// The label is 20 wide, so subtracting 10 centres it on the symbol
								// point.
								System.Windows.Controls.Canvas.SetLeft(symbolBlock, symbolPoint.X - 10);
								// Slots 20 pixels tall or less move the label up one extra pixel.
								System.Windows.Controls.Canvas.SetTop(symbolBlock, symbolPoint.Y - 2 - (timeSlotPointCollection[2].Y - timeSlotPointCollection[0].Y > 20 ? 0 : 1));
								_canvas.Children.Insert(0, symbolBlock);
								break;
							case RenderType.TimeSlot:
								var polygon = new Polygon
								{
									Fill = brush,
									Points = timeSlotPointCollection
								};
								// A handler is attached only when one was supplied, so the
								// off-screen diagram has no mouse handlers.
								if (_timeSlotMouseEnter != null)
								{
									polygon.MouseEnter += _timeSlotMouseEnter;
								}
								if (_timeSlotMouseLeave != null)
								{
									polygon.MouseLeave += _timeSlotMouseLeave;
								}
								if (_timeSlotMouseMove != null)
								{
									polygon.MouseMove += _timeSlotMouseMove;
								}
								// The Tag holds the '#'-prefixed hex code, the compartment name
								// and a time range such as "07:30 - 08:00", separated by
								// TagNewLineSeparator. The times come before clipping, so a slot
								// cut off at noon still shows its full range.
								polygon.Tag = tooltip + TagNewLineSeparator + startTimeCurrentActivity.ToTime() + " - " + (endTimeCurrentActivity).ToTime();
								_canvas.Children.Insert(0, polygon);
								break;
						}
					}
				}
			}
		}

		private void SaveDiagramAsImage()
		{
			// Writes the PNG to a newly chosen file in the temporary directory.
			DiagramImagePath = Files.GetUniqueFilenameInPath(Files.GetTemporaryDirectory(), "ActivityPatternDiagram", "png", true);
			FrameworkElementToImage.ToPng(new Uri(DiagramImagePath), _canvas);
		}

		public enum SymbolForTimeSlotType { Left, Middle, Right };

		/// <summary>
		/// Returns the rectangle for one person's time slot. x runs from 115 + (person - 1) * 90
		/// across the 90-pixel column, and y = 12 + minutes / 60 * 100.
		/// </summary>
		private MapPointCollection PointCollectionForTimeSlot(int personNumber, int fromTime, int toTime)
		{
			// Clamping to the part's range stops slots that cross noon from drawing outside the
			// half-day canvas.
			fromTime = Math.Max(MinTime, fromTime);
			toTime = Math.Min(MaxTime, toTime);

			var points = new MapPointCollection().RectangleFromPoints(new MapPoint(115 + (personNumber - 1) * 90, 12 + (fromTime / 60.0) * 100),
																	  new MapPoint(115 + personNumber * 90, 12 + (toTime / 60.0) * 100));
			if (_part == 2)
			{
				// Moves part 2 up by 12 hours of pixels, so 720 minutes is drawn at y 12, where
				// midnight is in the other parts.
				return points.WithOffset(0, -PART_2_HEIGHT);
			}
			else
			{
				return points;
			}
		}

		private double ScrollViewerOffsetForTime(int time)
		{
			// Uses the same 100 pixels per hour as the slots, without the 12-pixel top margin.
			return 100 * (time / 60.0);
		}

		private MapPoint BackgroundShapePointForTimeSlot(int personNumber, int fromTime, SymbolForTimeSlotType symbolForTimeSlotType)
		{
			fromTime = Math.Max(MinTime, fromTime);

			// The x position starts at the column's left edge. Offsets of 20, 45 and 70 then put
			// the symbol to the left, in the centre or to the right of the 90-pixel column.
			var point = new MapPoint(115 + (personNumber - 1) * 90, 12 + (fromTime / 60.0) * 100);
			switch (symbolForTimeSlotType)
			{
				case SymbolForTimeSlotType.Left:
					point.Offset(20, 0);
					break;
				case SymbolForTimeSlotType.Middle:
					point.Offset(45, 0);
					break;
				case SymbolForTimeSlotType.Right:
					point.Offset(70, 0);
					break;
			}

			if (_part == 2)
			{
				return point.WithOffset(0, -PART_2_HEIGHT);
			}
			else
			{
				return point;
			}
		}

		/// <summary>
		/// Turns a setting such as "Tub bath - Bathroom #2" into { "BathInTub", "BATHROOM2" }. Any
		/// part not recognized becomes an empty string.
		/// </summary>
		private string[] ParseActivityTypeAndCompartment(string activityTypeAndCompartment)
		{
			string[] result = new string[2];

			if (activityTypeAndCompartment.Contains("Showering"))
			{
				result[0] = "Shower";
			}
			else if (activityTypeAndCompartment.Contains("Tub bath"))
			{
				result[0] = "BathInTub";
			}
			else
			{
				result[0] = "";
			}

			if (activityTypeAndCompartment.Contains("Shower #1"))
			{
				result[1] = "SHOWER1";
			}
			else if (activityTypeAndCompartment.Contains("Shower #2"))
			{
				result[1] = "SHOWER2";
			}
			else if (activityTypeAndCompartment.Contains("Bathroom #1"))
			{
				result[1] = "BATHROOM1";
			}
			else if (activityTypeAndCompartment.Contains("Bathroom #2"))
			{
				result[1] = "BATHROOM2";
			}
			else
			{
				result[1] = "";
			}

			return result;
		}

		public enum RenderType { Symbol, TimeSlot };

		//	Breaks diagram into two parts.
		//	Part 1 is 12:00AM - 12:00PM, or 0 - 720 minutes (inclusive, exclusive).
		//	Part 2 is 12:00PM - 12:00AM, or 720 - 1440 minutes (inclusive, exclusive).
		private int MinTime => _part switch { 1 => 0, 2 => 720, _ => 0 };
		private int MaxTime => _part switch { 1 => 720, 2 => 1440, _ => 1440 };
		/// <summary>
		/// Twelve hours at 100 pixels per hour, which is the shift applied to part 2 coordinates.
		/// </summary>
		private static readonly double PART_2_HEIGHT = 1200;

	}
}
