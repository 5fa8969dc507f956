using System;

namespace Core
{
    /// <summary>
    /// The unit in which air concentrations are shown. The program names each of the two units in
    /// several ways; those names are aliases of one value.
    /// </summary>
    [Flags]
    public enum Units
    {
        /// <summary>Micrograms per cubic meter (µg/m³).</summary>
        Metric = 1,
        metric = Metric,
        SI = Metric,
        MicrogramsPerCubicMeter = Metric,
        Mg_M3 = Metric,
        Ugm3 = Metric,

        /// <summary>Parts per billion (ppb).</summary>
        US = 2,
        English = US,
        english = US,
        Imperial = US,
        Ppb = US,
        ppb = US
    }
}
