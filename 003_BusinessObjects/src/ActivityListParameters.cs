/*
 * Holds a scenario's activity inputs as arrays whose first index selects a person.
 */
using BusinessObjects;

namespace BusinessObjects
{
    public class ActivityListParameters
    {
        //One row for each person
        public bool[][] HasActivity { get; set; }
        public string[][] ActivityType { get; set; }
        public string[][] ActivityLocation { get; set; }
        /// <summary>
        /// One flag per person, not a row of values like the other members.
        /// </summary>
        public bool[] PersonIsAwayFromHome { get; set; }
        public int[][] PersonHelpingWithBath { get; set; }
        public string[][] ActivityTypeAndCompartment { get; set; }
    }
}
