/*
 * Builds an Accord distribution from a named type and parameter dictionary, stores it on the
 * shared MonteCarloParameters object, and then draws values from it.
 * GenerateUnivariateContinuousDistribution must run before either sampler, because both call
 * Distribution.Generate. For the bootstrap and CDF types it stores a uniform 0–1 source, which the
 * samplers turn into a list index or into a percentile to interpolate.
 */
using Accord.Statistics.Distributions.Univariate;
using BusinessObjects;
using System;

namespace Business.Calculators
{
    public class MonteCarloCalculations
    {
        public void GenerateUnivariateContinuousDistribution(MonteCarloParameters monteCarloParameters)
        {
            switch (monteCarloParameters.DistributionName)
            {
                case "UniformDistribution":
                    monteCarloParameters.Distribution = new UniformContinuousDistribution(
                        monteCarloParameters.DistributionParameters["Minimum"],
                        monteCarloParameters.DistributionParameters["Maximum"]
                        );
                    break;
                case "ExponentialDistribution":
                    monteCarloParameters.Distribution = new ExponentialDistribution(
                        monteCarloParameters.DistributionParameters["RateParameter"]
                        );
                    break;
                case "NormalDistribution":
                    monteCarloParameters.Distribution = new NormalDistribution(
                        monteCarloParameters.DistributionParameters["Mean"],
                        monteCarloParameters.DistributionParameters["StandardDeviation"]
                        );
                    break;
                case "LognormalDistribution":
                    // Accord's LognormalDistribution takes a log-scale location and shape, so the
                    // "Mean" and "StandardDeviation" entries are passed in as those; the
                    // reparameterize helpers below compute them from arithmetic statistics.
                    monteCarloParameters.Distribution = new LognormalDistribution(
                        monteCarloParameters.DistributionParameters["Mean"],
                        monteCarloParameters.DistributionParameters["StandardDeviation"]
                        );
                    break;
                case "GammaDistribution":
                    monteCarloParameters.Distribution = new GammaDistribution(
                        monteCarloParameters.DistributionParameters["Theta"],
                        monteCarloParameters.DistributionParameters["K_gamma"]
                        );
                    break;
                case "Bootstrap":
                    monteCarloParameters.Distribution = new UniformContinuousDistribution(0, 1);
                    break;
                case "CumulativeDensityFunction":
                    monteCarloParameters.Distribution = new UniformContinuousDistribution(0, 1);
                    break;
                default:
                    break;
            }
        }

        public double SampleRawDataValue(MonteCarloParameters monteCarloParameters)
        {
            double randomNumber = monteCarloParameters.Distribution.Generate();
            var valuesToSampleFrom = monteCarloParameters.RawDataForSampling;
            int numValuesInArray = valuesToSampleFrom.Count;
            int sampleIndex = (int)Math.Floor(randomNumber * numValuesInArray);
            // A draw of exactly 1 gives an index equal to Count, one past the end, so it is pulled
            // back to the last element; for example, 4 values and a draw of 0.6 give Floor(2.4) =
            // 2, and an empty list ends at index -1, where the indexer throws.
            sampleIndex = (sampleIndex == numValuesInArray) ? sampleIndex - 1 : sampleIndex;

            return valuesToSampleFrom[sampleIndex];
        }

        public double SampleCumulativeDensityFunctionValue(MonteCarloParameters monteCarloParameters)
        {
            // Scaling to 0–100 puts the draw on the same percent scale as the keys; the keys are
            // read by position, so they must be in ascending order.
            double randomNumber = monteCarloParameters.Distribution.Generate() * 100;
            var cdfPercentiles = monteCarloParameters.CumulativeDensityFunctionPercentiles;
            double varValue = double.NegativeInfinity;

            // Draws outside the range of the keys take the value at the nearest end of the table
            if (cdfPercentiles.Count > 0 && randomNumber < cdfPercentiles.Keys[0])
            {
                varValue = cdfPercentiles.Values[0];
            }
            else if (cdfPercentiles.Count > 0 && randomNumber > cdfPercentiles.Keys[cdfPercentiles.Count - 1])
            {
                varValue = cdfPercentiles.Values[cdfPercentiles.Count - 1];
            }

            // Handle case where the uniform random number matches the cumulative percent provided in the input dataset
            if (cdfPercentiles.ContainsKey(randomNumber))
            {
                varValue = cdfPercentiles[randomNumber];
            }

            // Interpolate value from data - assuming linear trend between data points
            for (int i = 0; i < cdfPercentiles.Count - 1; i++)
            {
                if (randomNumber > cdfPercentiles.Keys[i] &&
                    randomNumber < cdfPercentiles.Keys[i + 1])
                {
                    var x0 = cdfPercentiles.Keys[i];
                    var x1 = cdfPercentiles.Keys[i + 1];
                    var y0 = cdfPercentiles.Values[i];
                    var y1 = cdfPercentiles.Values[i + 1];
                    // Linear interpolation between neighbouring points: keys 10 and 50 with values
                    // 2 and 6 and a draw of 30 give 2 + 20 * 4 / 40 = 4.
                    varValue = y0 + (randomNumber - x0) * (y1 - y0) / (x1 - x0);
                    break;
                }
            }

            return varValue;
        }

        /// <summary>
        /// Computes ln(m / sqrt(1 + s²/m²)); for m = 1 and s = 1 that is ln(1/√2) ≈ -0.347, and a
        /// zero mean divides by zero.
        /// </summary>
        public double ReparameterizeArithmeticMeanToNaturalLogarithmOfTheGeometricMeanForLognormalDistribution(double arithmeticMean, double arithmeticStDev)
        {
            return Math.Log(arithmeticMean / Math.Sqrt(1.0 + Math.Pow(arithmeticStDev, 2) / Math.Pow(arithmeticMean, 2)));
        }

        /// <summary>
        /// Computes sqrt(ln(1 + s²/m²)); for m = 1 and s = 1 that is sqrt(ln 2) ≈ 0.833.
        /// </summary>
        public double ReparameterizeArithmeticStDevToNaturalLogarithmOfTheGeometricStDevForLognormalDistribution(double arithmeticMean, double arithmeticStDev)
        {
            return Math.Sqrt(Math.Log(1 + Math.Pow(arithmeticStDev, 2) / Math.Pow(arithmeticMean, 2)));
        }
    }
}
