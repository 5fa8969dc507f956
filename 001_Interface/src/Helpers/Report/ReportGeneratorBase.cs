/*
 * Base state for report generators and tests: units, preview mode, the builder, image lookups,
 * inhalation and dermal result flags, rounding flag, output file name and titles. Derived classes
 * override GenerateReport and set the protected-set results.
 */
using System;
using System.Collections.Generic;

namespace Interface.Helpers.Report
{
    using System;
    using System.Collections.Generic;
    using BusinessObjects;
    using Core;
    using Resources;

    /// <summary>
    /// base class for testing and reports
    /// </summary>
    public class ReportGeneratorBase
    {
        public Units Units;
        public bool IsPreview;

        public ReportBuilder Builder;

        /// <summary>
        /// Chart images are looked up by ReportImage value, while figure images use string keys.
        /// </summary>
        public Dictionary<ReportImage, string> ChartImages;
        public Dictionary<string, string> FigureImages;

        public bool ReportHasInhalationResults { get; protected set; }
        public bool ReportHasDermalResults { get; protected set; }

        public bool CalculationResultsAreRounded         { get; protected set; }

        public string GeneratedFilename { get; protected set; }

        /// <summary>
        /// The base version does nothing and ignores the progress action, which may be omitted.
        /// </summary>
        public virtual void GenerateReport(Action<double> updateUiProgressAction = null) { }

        public string Title { get; protected set; }
        public string Subtitle1 { get; protected set; }
        public string Subtitle2 { get; protected set; }
    }
}
