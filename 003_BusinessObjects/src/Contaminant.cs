/*
 * Gives entities an Id whose type is chosen by a type parameter; BaseEntity fixes it to int and
 * Contaminant adds a name.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessObjects
{
    public class Entity<T>
    {
        /// <summary>
        /// NotMapped keeps Entity Framework from storing Id, so derived classes such as
        /// CsbActivityDuration declare their own [Key] property.
        /// </summary>
        [NotMapped]
        public virtual T Id { get; set; }
    }
    public class BaseEntity : Entity<int>
    {
        public BaseEntity()
        {
        }
    }
    public class Contaminant : BaseEntity
    {
        public string Contaminant_Name { get; set; }
    }
}
