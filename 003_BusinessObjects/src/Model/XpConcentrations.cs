/*
 * One time step of a residential concentration series. It stores the time both as a DateTime and
 * as a minute-of-day double, the raw and averaged concentrations for shower, bath and house, four
 * target-person location values including Out, and that person's exposure concentration.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    public class XpConcentrations : BaseEntity
    {
        [Key]
        public int RowId { get; set; }

        public DateTime TimeInDay { get; set; }

        public double MinuteOfDay { get; set; }

        public double Shower { get; set; }

        public double Bath { get; set; }

        public double House { get; set; }

        public double AveragedShower { get; set; }

        public double AveragedBath { get; set; }

        public double AveragedHouse { get; set; }

        /// <summary>
        /// The location values are doubles, not a single flag, one for each of shower, bath, house
        /// and away.
        /// </summary>
        public double TargetPersonLocationShower { get; set; }

        public double TargetPersonLocationBath { get; set; }

        public double TargetPersonLocationHouse { get; set; }

        public double TargetPersonLocationOut { get; set; }

        public double TargetPersonExposureConc { get; set; }
    }
}
