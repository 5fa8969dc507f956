/*
 * Two linked entities for lookup lists: each LookupTable owns a collection of LookupValue rows,
 * and each value points back through TableId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BusinessObjects.Model
{
    public class LookupTable : BaseEntity
    {
        [Key]
        public int TableId { get; set; }

        [Required]
        [MaxLength(255)]
        public string TableName { get; set; }

        [MaxLength(255)]
        public string TableDescription { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }

        public virtual ICollection<LookupValue> LookupValue { get; set; }

        public LookupTable()
        {
            // The collection starts as an empty set, so a new table's LookupValue is never null.
            // Adding to it can be done without a null check.
            this.LookupValue = new HashSet<LookupValue>();
        }
    }

    public class LookupValue : BaseEntity
    {
        /// <summary>
        /// Overrides the inherited Id to return LlId, so code reading Id gets this row's key.
        /// </summary>
        public override int Id => LlId;
        [Key]
        public int LlId { get; set; }

        [Required]
        [MaxLength(255)]
        public string LlCode { get; set; }

        [MaxLength(255)]
        public string LlDescription { get; set; }

        /// <summary>
        /// OrderNumber is nullable, so a value may have no position in its list.
        /// </summary>
        public int? OrderNumber { get; set; }

        /// <summary>
        /// TableId holds the owning table's key, and the LookupTable property below is the object
        /// for that same row.
        /// </summary>
        public int TableId { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }

        public virtual LookupTable LookupTable { get; set; }
    }
}
