using BusinessObjects;
using System.Linq;

namespace Core.Interfaces
{
    /// <summary>
    /// A data service over one entity type of the working database.
    /// </summary>
    public interface IService<T> where T : BaseEntity
    {
        string DatabaseFilename { get; }

        IQueryable<T> GetAll();

        IQueryable<T> GetAllReadOnly();

        T GetById(decimal id);

        void Insert(T entity);

        void Update(T entity);

        void InsertOrUpdate(T entity);

        void Delete(T entity);

        int SaveChanges();
    }
}
