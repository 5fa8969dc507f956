namespace Core
{
    /// <summary>
    /// What a model run is for, and so where its inputs come from. Names that the program uses for
    /// the same meaning are aliases of one value.
    /// </summary>
    public enum ReportType
    {
        /// <summary>A default report: inputs from the stored scenario rows.</summary>
        Default,
        DefaultOutput = Default,
        ResDefault = Default,
        CsbDefault = Default,

        /// <summary>Scenario options: inputs from the stored scenario rows.</summary>
        Scenario,
        ScenarioOptions = Scenario,

        /// <summary>A custom residential run: inputs from the user's settings.</summary>
        Simulation,
        Resident = Simulation,

        /// <summary>A custom communal run: the user's facility and usage settings.</summary>
        EmpiricalOutputWithMeasuredData,
        Report = EmpiricalOutputWithMeasuredData,

        /// <summary>
        /// The airflows of the user's facility: its settings, with no usage patterns, no default
        /// comparison and no simulation.
        /// </summary>
        ResidentialOutputWithMeasuredData,
        Airflows = ResidentialOutputWithMeasuredData,
        ChemicalAddition = ResidentialOutputWithMeasuredData
    }
}
