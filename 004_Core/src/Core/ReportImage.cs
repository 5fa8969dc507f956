namespace Core
{
    /// <summary>
    /// Identifies one chart image of a report: two keys with the same scenario, fan state and
    /// image number are equal, so an image already drawn is found again.
    /// </summary>
    public record struct ReportImage
    {
        public int ScenarioId { get; set; }

        public bool IsFanOn { get; set; }

        public int ImageNumber { get; set; }
    }
}
