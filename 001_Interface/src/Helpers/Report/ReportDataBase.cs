/*
 * Holds everything a report needs about one modelled site and chemical: location, chemical
 * details, concentrations, result tables, shower and bath start times and appliance usage.
 * Subclasses fill the protected-set properties and must implement the comparison of parameters
 * against their defaults. Progress is passed to an optional callback through UpdateProgress.
 * CleanUpBeforeDisposal empties the large sampled and Monte Carlo collections on Parameters so
 * they can be released before the object itself goes.
 */
using System.ComponentModel.DataAnnotations;

namespace Interface.Helpers.Report
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Xml.Serialization;
	using Business.Services;
	using BusinessObjects;
	using Core;
	using Core.Interfaces;
	using Data;
	using Resources;


	/// <summary>
	/// Callers read the report values through the public getters, while only derived classes can
	/// set them.
	/// </summary>
	public abstract class ReportDataBase
	{
		/// <summary>
		/// May stay null when nobody listens for progress, which is why UpdateProgress invokes it
		/// conditionally.
		/// </summary>
		protected PercentCompleteChanged PercentCompleteChanged;

		public CustomSettingsService CustomSettingsService;

		public ChemicalService ChemicalService;

		/// <summary>
		/// Derived classes decide, name by name, whether each value in parameters matches
		/// defaultParameters; being an out parameter, the dictionary must be assigned before the
		/// method returns.
		/// </summary>
		protected abstract void IdentifyParametersEqualToDefaults(ModelParameters parameters, ModelParameters defaultParameters, out Dictionary<string, bool> parameterIsDefault);

		protected void UpdateProgress(double percentComplete)
		{
			// With no callback attached this does nothing, so it can be called freely during long
			// calculations.
			this.PercentCompleteChanged?.Invoke(percentComplete);
		}

		/// <summary>
		/// Hidden from fields that data-annotation-aware views generate automatically; null until
		/// an index is assigned.
		/// </summary>
		[Display(AutoGenerateField = false)]
		public int? Index { get; set; } = null;

		/// <summary>
		/// Starts as null rather than empty, so readers must check for null before looking up keys.
		/// </summary>
		public Dictionary<string, string> OverrideSettings { get; set; } = null;

		public ReportType ReportType { get; set; } = ReportType.ScenarioOptions;

		public List<string> AgeGroups { get; protected set; }

		public string SiteName { get; protected set; }

		public string SiteFullAddress { get; protected set; }

		public string ChemicalName { get; protected set; }

		public string ChemicalCasNumber { get; protected set; }

		public List<string> ChemicalInfoList { get; protected set; }

		public string ConcentrationInWater { get; protected set; }

		public string ConcentrationInAir { get; protected set; }

		/// <summary>
		/// Chemical information in Info sheet
		/// </summary>
		public string ChemicalInfo { get; protected set; }

		/// <summary>
		/// Data for preliminary inhalation & dermal tables
		/// </summary>
		public ObservableCollection<ResultTable> ResultTablePreliminary { get; protected set; }


		/// <summary>
		/// Data for inhalation & dermal tables
		/// </summary>
		public ObservableCollection<ResultTable> ResultTable { get; protected set; }


		/// <summary>
		/// Data for exposure tables
		/// </summary>
		public ObservableCollection<ResultTableExposure> ResultTableExposure { get; protected set; }

		/// <summary>
		/// Showering run profile start times
		/// </summary>
		public ObservableCollection<DateTime> ShowerStartTimes { get; protected set; }

		/// <summary>
		/// Bathtubing run profile start times
		/// </summary>
		public ObservableCollection<DateTime> BathTubStartTimes { get; protected set; }

		/// <summary>
		/// Shower & bathtube appliances use durations & counts
		/// </summary>
		public ObservableCollection<Tuple<double, int>> ApplianceUsesShowerTubBath { get; protected set; }

		public ReportDataFlags Flags {get; protected set; }

		public long TimeToGenerateReportData { get; protected set; }

		public string Notes {get; protected set; }

		public ILookupService LookupService;

		public ModelParameters Parameters;

		public ModelParameters DefaultParameters;
		
		public Dictionary<string, bool> ParameterIsDefault;

        /// <summary>
        /// Computed from the exception field and left out of XML serialization, which would
        /// otherwise emit it as a read-only value.
        /// </summary>
        [XmlIgnore]
		public bool HasException => this.exception != null;
		/// <summary>
		/// Null means no failure was recorded; any non-null value makes HasException true.
		/// </summary>
		public Exception exception = null;


        /// <summary>
        /// Requires Parameters to be set, since it is dereferenced before every check. Each of the
        /// five collections is handled the same way, and any that is already null is skipped.
        /// </summary>
        public void CleanUpBeforeDisposal()
        {

            if (this.Parameters.SampledUsageValues != null)
            {
                foreach (var target in this.Parameters.SampledUsageValues)
                {
                    // Clears the value for each key so the per-key sampled data is no longer
                    // reachable through this collection, even if something else still refers to
                    // the collection.
                    this.Parameters.SampledUsageValues[target.Key] = null;
                }
                // Drops the collection itself after its entries have been emptied.
                this.Parameters.SampledUsageValues = null;
            }

            if (this.Parameters.MonteCarloInhalationConcentrations != null)
            {
                foreach (var target in this.Parameters.MonteCarloInhalationConcentrations)
                {
                    this.Parameters.MonteCarloInhalationConcentrations[target.Key] = null;
                }
                this.Parameters.MonteCarloInhalationConcentrations = null;
            }

            if (this.Parameters.MonteCarloDermalDoses != null)
            {
                foreach (var target in this.Parameters.MonteCarloDermalDoses)
                {
                    this.Parameters.MonteCarloDermalDoses[target.Key] = null;
                }
                this.Parameters.MonteCarloDermalDoses = null;
            }

            if (this.Parameters.MonteCarloInhalationDoses != null)
            {
                foreach (var target in this.Parameters.MonteCarloInhalationDoses)
                {
                    this.Parameters.MonteCarloInhalationDoses[target.Key] = null;
                }
                this.Parameters.MonteCarloInhalationDoses = null;
            }

            if (this.Parameters.MonteCarloExposureTimes != null)
            {
                foreach (var target in this.Parameters.MonteCarloExposureTimes)
                {
                    this.Parameters.MonteCarloExposureTimes[target.Key] = null;
                }
                this.Parameters.MonteCarloExposureTimes = null;
            }

        }
    }
}
