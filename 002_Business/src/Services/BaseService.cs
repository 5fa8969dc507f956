/*
 * Forwards query, insert, update, delete and save calls for one entity type to an IRepository<T>,
 * which is either passed in or built over the temporary database file. Derived services add their
 * own lookups on top of GetAll or GetAllReadOnly.
 */
using Core.Interfaces;
using Data;
using System.Linq;
using System.Data.Entity;

using BusinessObjects;
using Core;
using Core.Utilities;

namespace Business.Services
{
    public class BaseService<T> : IService<T> where T : BaseEntity
    {
        protected IRepository<T> repository;

        public string DatabaseFilename { get; }

        public BaseService(bool shouldOpenPersistentConnection)
        {
            DatabaseFilename = GlobalSettings.TemporaryDatabaseFilename;
            // Builds its own repository over GlobalSettings.TemporaryDatabaseFilename and passes
            // the persistent-connection flag straight through to BaseRepository.
            repository = new BaseRepository<T>(DatabaseSettings.DatabaseConnectionString(DatabaseFilename), shouldOpenPersistentConnection);
        }

        public BaseService(IRepository<T> repository)
        {
            // With an injected repository, DatabaseFilename is never set and stays null.
            this.repository = repository;
        }

        public virtual IQueryable<T> GetAll()
        {
            return repository.GetAll();
        }

        public virtual IQueryable<T> GetAllReadOnly()
        {
            return repository.GetAllReadOnly();
        }

        public virtual T GetById(decimal id)
        {
            return repository.GetById(id);
        }

        public virtual void Insert(T entity)
        {
            repository.Insert(entity);
        }

        public virtual void Update(T entity)
        {
            repository.Update(entity);
        }

        public virtual void InsertOrUpdate(T entity)
        {
            repository.InsertOrUpdate(entity);
        }

        public virtual void Delete(T entity)
        {
            repository.Delete(entity);
        }

        public virtual int SaveChanges()
        {
            return repository.SaveChanges();
        }

        /// <summary>
        /// The as cast yields null when the repository's context is not a ShowerModelContext.
        /// </summary>
        public ShowerModelContext DbContext => repository.DataContext as ShowerModelContext;
    }
}
