/*
 * Provides a generic Entity Framework repository for entities derived from BaseEntity. Each
 * repository lazily builds and caches one ShowerModelContext over a connection opened either
 * persistently or normally, and exposes the entity set for LINQ queries. Insert, Update and Delete
 * only set the tracking state, so nothing reaches the database until SaveChanges is called. Raw
 * SQL goes through the underlying ObjectContext, which Dispose also releases.
 */
using BusinessObjects;
using Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;

namespace Data
{
    public class BaseRepository<T> : IDisposable, IRepository<T> where T : BaseEntity
    {
        private readonly string _connectionString;
        private readonly bool _shouldOpenPersistentConnection;
        protected readonly IDbSet<T> Dbset;

        public BaseRepository(string connectionString, bool shouldOpenPersistentConnection)
        {
            _connectionString = connectionString;
            _shouldOpenPersistentConnection = shouldOpenPersistentConnection;
            // Reading DataContext here creates the context and opens the connection during
            // construction, which is why both fields must be assigned first.
            Dbset = DataContext.Set<T>();
        }

        
        public virtual IQueryable<T> Query => Dbset;

        private DbContext _context;
        public DbContext DataContext
        {
            // The context is built on first access and cached, so every method of this repository
            // shares one context and one connection.
            get { return _context ?? (_context = new ShowerModelContext(_shouldOpenPersistentConnection ? EntityDbHelpers.OpenPersistentDatabaseConnection(_connectionString) : EntityDbHelpers.OpenDatabaseConnection(_connectionString))); }
        }

        protected string EntitySetName { get; set; }


        public virtual void Insert(T entity)
        {
            Dbset.Add(entity);
            DataContext.Entry(entity).State = EntityState.Added;
        }

        
        public virtual void Update(T entity)
        {
            DataContext.Entry(entity).State = EntityState.Modified;
        }

        /// <summary>
        /// The choice rests on IsPersistent: an entity with Id 0 is inserted, while one with Id 5
        /// is marked modified.
        /// </summary>
        public virtual void InsertOrUpdate(T entity)
        {
            if (IsPersistent(entity))
                Update(entity);
            else
                Insert(entity);
        }

        public virtual T GetById(object id)
        {
            // The inherited Id is not mapped, so a query on it cannot be translated; Find looks
            // the row up by the entity's own key, whose values are ints.
            return Dbset.Find(Convert.ToInt32(id));
        }


        public virtual IQueryable<T> GetAll()
        {
            return Query;
        }

        /// <summary>
        /// Entities returned here are not tracked, so editing them saves nothing unless they are
        /// passed to Update before SaveChanges.
        /// </summary>
        public virtual IQueryable<T> GetAllReadOnly()
        {
            return Query.AsNoTracking();
        }

        public virtual void Delete(T entity)
        {
            DataContext.Entry(entity).State = EntityState.Deleted;
        }

        /// <summary>
        /// Where and Take compose on the IQueryable, so the filter and the limit of maxHits rows
        /// (100 by default) run in SQL when the result is enumerated.
        /// </summary>
        public virtual IEnumerable<T> Find(Expression<Func<T, bool>> expression, int maxHits = 100)
        {
            return Query.Where(expression).Take(maxHits);
        }

        public void Dispose()
        {
            ObjectContext().Dispose();
        }

        public int SaveChanges()
        {
            return DataContext.SaveChanges();
        }

        public virtual IQueryable<T> ExecuteQuery(string commandText, object[] parameters)
        {
            // AsQueryable wraps results the store query already produced, so further LINQ
            // operators run in memory rather than in SQL.
            return ObjectContext().ExecuteStoreQuery<T>(commandText, parameters).AsQueryable();
        }

        public virtual List<T> ExecuteQueryList(string commandText, object[] parameters)
        {
            return ObjectContext().ExecuteStoreQuery<T>(commandText, parameters).ToList();
        }

        public ObjectContext ObjectContext()
        {
            return ((IObjectContextAdapter)DataContext).ObjectContext;
        }

        /// <summary>
        /// An Id of zero marks an entity that has not yet been saved.
        /// </summary>
        public static bool IsPersistent(T entity)
        {
            return entity.Id != 0;
        }        
    }
}
