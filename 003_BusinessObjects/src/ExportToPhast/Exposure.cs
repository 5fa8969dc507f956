namespace BusinessObjects.ExportToPhast
{
    /// <summary>
    /// The time spent and the average exposure in one location.
    /// </summary>
    public class Exposure
    {
        public string LocationName { get; set; }

        public int ExposureTime { get; set; }

        public double AvgExposure { get; set; }

        public string AvgExposureDisplay { get; set; }

        public double AvgExposurePpb { get; set; }

        public string AvgExposurePpbDisplay { get; set; }

        public double? Percent { get; set; }

        public string PercentDisplay { get; set; }
    }
}
