namespace BusinessObjects.ExportToPhast
{
    /// <summary>
    /// The concentrations and doses of one age group, with the body values they were computed from.
    /// </summary>
    public class Results
    {
        public string AgeGroupName { get; set; }

        public double? AvgInhalationConcentration { get; set; }

        public double? AvgInhalationConcentrationPpb { get; set; }

        public double? AvgInhalationDose { get; set; }

        public string AvgInhalationDoseDisplayInMgKgPerDay { get; set; }

        public double? AvgDermalDose { get; set; }

        public string AvgDermalDoseDisplayInMgKgPerDay { get; set; }

        public double? AvgInhalationDermalPlusDose { get; set; }

        public double TotalBodySurfaceArea { get; set; }

        public double BodyWeight { get; set; }

        public double DailyBreathingRate { get; set; }

        public double ShowerBathroomBreathingRate { get; set; }

        public double HandSurfaceArea { get; set; }
    }
}
