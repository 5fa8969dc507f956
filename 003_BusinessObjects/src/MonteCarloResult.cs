using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace BusinessObjects
{
    /// <summary>
    /// One Object Instantiated to Return a Result From One Iteration to Present in a Table
    /// </summary>
    public class MonteCarloResult
    {
        #region PERCENTILES AND DATA

        /// <summary>
        /// Dermal, Inhalation or Dermal +Inhalation (or Ingestion)
        /// </summary>
        public string ExposureRoute { get; set; }
        
        /// <summary>
        /// Conventional Dose, mg/kg-day
        /// -or-
        /// Percentiles and Exposure Time: 5%, 25%, 50%, 75%, 95%, 
        /// Geometric Mean, and Arithmetic Mean
        /// </summary>
        public string ResultType { get; set; }

        /// <summary>
        /// Percentile
        /// </summary>
        public double ResultPercentile { get; set; }
        #endregion

        #region PERSON AND ITERATION

        /// <summary>
        /// Iteration Number
        /// </summary>
        public int MonteCarloIteration { get; set; }

        /// <summary>
        /// ID of Person to Be Used for Results
        /// </summary>
        public int PersonID { get; set; }
        #endregion

        #region DOSVOLUME ATTRIBUTEF
        
        /// <summary>
        /// Calculated Daily Average Exposure Concentration  (ug/m3)
        /// </summary>
        public double AverageDailyExposureConcentrationUGM3 { get; set; }

        /// <summary>
        /// Calculated Daily Average Exposure Concentration (ppb)
        /// </summary>
        public double AverageDailyExposureConcentrationPPB { get; set; }

        /// <summary>
        ///  Dermal Dose Due to Bathing and Ingested Water (mg/kg-day)
        /// </summary>        
        public double AverageDermalDose { get; set; }
        #endregion
        
        /// <summary>
        /// Dictionary Key: Exposure Category (Shower/Tub Bath, Bathroom After Shower/Tub Bath, Bathroom Main House, and Out)
        /// </summary>
        public Dictionary<string, ResultTableExposure> ResultTableExposures { get; set; }
    }
}
