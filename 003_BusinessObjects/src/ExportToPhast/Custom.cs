using System.Collections.Generic;
using BusinessObjects.Model;

namespace BusinessObjects.ExportToPhast
{
    /// <summary>
    /// The user's own exposure groups.
    /// </summary>
    public class Custom
    {
        public List<AgeGroup> AgeGroups { get; set; }
    }
}
