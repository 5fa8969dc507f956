namespace BusinessObjects.ExportToPhast
{
    /// <summary>
    /// The daily exposure concentration of the simulation at one percentile (CTE or RME).
    /// </summary>
    public class MonteCarloResult
    {
        public string ResultType { get; set; }

        public double PercentileExposure { get; set; }

        public string DailyExposureConcentration { get; set; }
    }
}
