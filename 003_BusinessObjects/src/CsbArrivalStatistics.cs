using System;

namespace BusinessObjects
{
    /// <summary>
    /// Facility Arrival Statistics
    /// </summary>
    public class CsbArrivalStatistics
    {
        /// <summary>
        /// Number of Arrivals
        /// </summary>
        public int nArrivals { get; set; }

        /// <summary>
        /// Number of Successful Arrivals
        /// </summary>
        public int nSuccessfulArrivals { get; set; }

        /// <summary>
        /// Number of Rejected Arrivals
        /// </summary>
        public int nRejectedArrivals { get; set; }

        /// <summary>
        /// Array of Rejection Counts,
        /// </summary>
        /// <remarks>
        /// Index 0 - Rejected who wanted Bathroom-only stay
        /// Index 1 - Rejected who wanted Shower or Bath                                
        /// </remarks>
        public int[] nRejectionCodes { get; set; }

        /// <summary>
        /// Number of Iterations with Arrivals
        /// </summary>
        public int nIterationsWithArrivals { get; set; }

        /// <summary>
        /// Number of Iterations without Arrivals
        /// </summary>
        public int nIterationsWithoutArrivals { get; set; }
    }    
}
