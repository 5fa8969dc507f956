// Stand-in for Accord.Statistics (not served by the package registry here): only the members that
// the Monte Carlo code calls, with the sampling handed on to MathNet.Numerics.
using MathNet.Numerics.Distributions;

namespace Accord.Statistics.Distributions.Univariate
{
    /// <summary>
    /// A continuous distribution that draws one value at a time.
    /// </summary>
    public abstract class UnivariateContinuousDistribution
    {
        private readonly IContinuousDistribution _distribution;

        protected UnivariateContinuousDistribution(IContinuousDistribution distribution)
        {
            _distribution = distribution;
        }

        public double Generate() => _distribution.Sample();
    }

    public class UniformContinuousDistribution : UnivariateContinuousDistribution
    {
        public UniformContinuousDistribution(double a, double b) : base(new ContinuousUniform(a, b)) { }
    }

    public class ExponentialDistribution : UnivariateContinuousDistribution
    {
        public ExponentialDistribution(double rate) : base(new Exponential(rate)) { }
    }

    public class NormalDistribution : UnivariateContinuousDistribution
    {
        public NormalDistribution(double mean, double stdDev) : base(new Normal(mean, stdDev)) { }
    }

    /// <summary>
    /// Location and shape are the mean and standard deviation of the logarithm.
    /// </summary>
    public class LognormalDistribution : UnivariateContinuousDistribution
    {
        public LognormalDistribution(double location, double shape) : base(new LogNormal(location, shape)) { }
    }

    /// <summary>
    /// Takes the scale (theta) first and the shape (k) second.
    /// </summary>
    public class GammaDistribution : UnivariateContinuousDistribution
    {
        public GammaDistribution(double theta, double k) : base(Gamma.WithShapeScale(k, theta)) { }
    }
}
