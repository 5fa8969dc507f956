using System;
using System.Collections.Generic;
using Accord.Statistics.Distributions.Univariate;

namespace BusinessObjects
{
    /// <summary>
    /// Sampling Distributions for Scenario Inputs
    /// </summary>
    /// <remarks>
    /// One Object Saved for Each Distribution
    /// Monte Carlo Simulation Parameters
    /// + One Object Hard-Coded for Iteration to Report
    /// </remarks>
    public class MonteCarloParameters
    {
        /// <summary>
        /// Ex: "Ethanol Shower DilutionFactor," etc.
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        /// "Normal" or "Lognormal" or "Empirical"
        /// </summary>
        public string DistributionName { get; set; }

        /// <summary>
        /// Either "Geometric Mean" and "Geometric Standard Deviation" for a Lognormal Distribution
        /// or "Arithmetic Mean" and "Standard Deviation" for a Normal Distribution
        /// </summary>
        public Dictionary<string, double> DistributionParameters { get; set; }

        /// <summary>
        /// Sampling Random Number Generator
        /// </summary>
        public Random RandomNumberGenerator { get; set; }

        /// <summary>
        /// Accord Lognormal or Normal Distribution
        /// </summary>
        public UnivariateContinuousDistribution Distribution { get; set; }

        /// <summary>
        /// Additional Distribution Elements
        /// </summary>
        /// <remarks>
        /// For Exposure Time
        /// </remarks>
        public List<double> RawDataForSampling { get; set; }

        /// <summary>
        /// Cumulative Probability/Percentile Pairs
        /// For Later Assigning Percentile to Dermal and Inhalation Doses
        /// </summary>
        public SortedList<double, double> CumulativeDensityFunctionPercentiles
        { get; set; }
    }
}
