/*
 * Builds the bulleted activity text for one simulated person in one Monte Carlo iteration, and
 * declares field-only layout classes for report cells, rows, columns, tables and boxes. The
 * generator looks up that iteration's activity parameter set, converts second counts to minutes
 * and clock times, and returns the lines in order: building time first, then each visit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BusinessObjects;
using Core;
using Interface.Helpers;

namespace Interface.Helpers.Report;

public partial class CsbReportGenerator : ReportGeneratorBase
{
    #region Fields

    /// <summary>
    /// The "t" specifier gives the first letter of the AM/PM designator and ".m." is appended, so
    /// after the caller's ToLower a time of 7:05:30 AM reads "7:05:30 a.m.".
    /// </summary>
    public const string StandardTimeFormat = "{0:h:mm:ss t}.m.";

    #endregion Fields

    #region Methods

    /// <summary>
    /// Patterns whose PatternGeneratedSuccessfully is false add nothing, so a person with no
    /// successful patterns still gets a one-element array holding only the building-time line.
    /// </summary>
    private string[] GetBulletedActivityList(MonteCarloResult monteCarloResult)
    {
        var bulletedDescriptionList = new List<string>();
        // The per-person building value is divided by 60 for display in minutes, so 1800 is shown
        // as 30 minutes.
        bulletedDescriptionList.Add(
            $"{(Report.Parameters.CsbActivityParametersSets[monteCarloResult.MonteCarloIteration].PersonTimeStepsInBuilding[monteCarloResult.PersonID] / 60.0).DisplayFormattedNumber()} minutes in the main building.");
        var activityPatterns =
            Report.Parameters.CsbActivityParametersSets[monteCarloResult.MonteCarloIteration].PersonActivityPatterns
                .Where(p => p.PersonID == monteCarloResult.PersonID).ToList();
        foreach (var personActivityPattern in activityPatterns)
        {
            if (personActivityPattern.PatternGeneratedSuccessfully)
            {
                if (personActivityPattern.HasShower)
                {
                    bulletedDescriptionList.Add(
                        $"{(personActivityPattern.TimeInBathroomBeforeShower / 60.0).DisplayFormattedNumber()} minutes in locker room before shower at {string.Format(StandardTimeFormat, DateTime.Today.AddSeconds(personActivityPattern.FacilityArrivalTime)).ToLower()}");
                    bulletedDescriptionList.Add(
                        $"{(personActivityPattern.ShowerDuration / 60.0).DisplayFormattedNumber()}-minute shower at {string.Format(StandardTimeFormat, DateTime.Today.AddSeconds(personActivityPattern.ShowerStartTime)).ToLower()}");
                    bulletedDescriptionList.Add(
                        $"{(personActivityPattern.TimeInBathroomAfterShower / 60.0).DisplayFormattedNumber()} minutes in locker room after shower at {string.Format(StandardTimeFormat, DateTime.Today.AddSeconds(personActivityPattern.StartTimeInLockerRoomAfterShower)).ToLower()}");
                }
                else
                {
                    // A visit without a shower gives one line, using BathroomOnlyVisitDuration and
                    // the arrival time.
                    bulletedDescriptionList.Add(
                        $"{(personActivityPattern.BathroomOnlyVisitDuration / 60.0).DisplayFormattedNumber()}-minute bathroom visit in locker room at {string.Format(StandardTimeFormat, DateTime.Today.AddSeconds(personActivityPattern.FacilityArrivalTime)).ToLower()}");
                }
            }
        }

        var bulletedDescriptionListArray = bulletedDescriptionList.ToArray();
        return bulletedDescriptionListArray;
    }

    #endregion Methods
}

/// <summary>
/// A new cell spans one row and one column, with empty text, left alignment and vertical centering.
/// </summary>
public class ReportBuilderCell
{
    #region Fields

    public CellType CellType = CellType.Normal;
    public int ColumnSpan = 1;
    public TextFontStyle FontStyle = TextFontStyle.None;
    public int RowSpan = 1;
    public string Text = String.Empty;
    public TextAlignment TextAlignment = TextAlignment.Left;
    public VerticalAlignment VerticalAlignment = VerticalAlignment.Center;

    #endregion Fields
}

public class ReportBuilderRow
{
    #region Fields

    /// <summary>
    /// Cells is null until a caller assigns an array.
    /// </summary>
    public ReportBuilderCell[] Cells;

    #endregion Fields
}

public class ReportBuilderColumn
{
    #region Fields

    public string Title = String.Empty;
    public int Width = 0;

    #endregion Fields
}

public class ReportBuilderTable
{
    #region Fields

    /// <summary>
    /// Columns stays null until assigned, while Rows starts as an empty list.
    /// </summary>
    public ReportBuilderColumn[] Columns;
    public int NumberOfHeaderRows = 0;
    public List<ReportBuilderRow> Rows = new List<ReportBuilderRow>();

    #endregion Fields
}

public class ReportBuilderBox
{
    #region Fields

    public string Title = String.Empty;
    public string Text = String.Empty;
    public int WidthPercent = 0;
    public int HeightForWordOnly = 0;
    public string TooltipTitle = String.Empty;
    public string TooltipDescription = String.Empty;

    #endregion Fields
}
