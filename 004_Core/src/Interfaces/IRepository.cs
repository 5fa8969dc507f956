using BusinessObjects;
using System.Data.Entity;
using System.Linq;

namespace Core.Interfaces
{
    /// <summary>
    /// Reads and writes one entity type of the scenario database.
    /// </summary>
    public interface IRepository<T> where T : BaseEntity
    {
        DbContext DataContext { get; }

        IQueryable<T> GetAll();

        IQueryable<T> GetAllReadOnly();

        T GetById(object id);

        void Insert(T entity);

        void Update(T entity);

        void InsertOrUpdate(T entity);

        void Delete(T entity);

        int SaveChanges();
    }
}
