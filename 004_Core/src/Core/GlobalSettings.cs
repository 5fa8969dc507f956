namespace Core
{
    /// <summary>
    /// Settings of the running session, shared by every part of the program.
    /// </summary>
    public static class GlobalSettings
    {
        /// <summary>
        /// The working copy of the scenario database that every service opens.
        /// </summary>
        public static string TemporaryDatabaseFilename { get; set; }
    }
}
