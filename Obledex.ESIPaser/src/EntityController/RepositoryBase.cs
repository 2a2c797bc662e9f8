using System;
using System.Linq.Expressions;
using System.Linq;
using System.Data.Entity;
using System.Collections.Generic;

namespace Obledex.ESIPaser.EntityController {
    /// <summary>
    /// Abstract base repository for EF entity database context handling
    /// </summary>
    /// <typeparam name="T">Target table mapped entity</typeparam>
    public abstract class RepositoryBase<T> where T : class {
        #region Properties protected
        /// <summary>
        /// Current DbSet<T> in context
        /// </summary>
        protected IDbSet<T> dbSet { get; set; }
        
        /// <summary>
        /// DbContext for internal context handling
        /// </summary>
        protected DbContext dbContext { get; set; }
        #endregion
        
        #region ctor
        /// <summary>
        /// The context is shared by the DbSet taken here and by every Entry call below, so all
        /// changes stay pending together until SaveChanges.
        /// </summary>
        public RepositoryBase(DbContext inContext) {
            dbContext = inContext;
            dbSet = dbContext.Set<T>();
        }
        #endregion

        #region Write
        /// <summary>
        /// Calls queryable context any method
        /// </summary>
        /// <returns>is target entity exists</returns>
        public virtual bool Any() {
            return dbSet.Any();
        }

        /// <summary>
        /// Calls queryable context any method
        /// </summary>
        /// <param name="predicate">Any condition</param>
        /// <returns>is target entity exists</returns>
        public virtual bool Any(Expression<Func<T, bool>> predicate) {
            return dbSet.Any(predicate);
        }

        /// <summary>
        /// Adds items to database
        /// </summary>
        /// <param name="entity">Entity item</param>
        public virtual void Add(T entity) {
            dbSet.Add(entity);
        }

        /// <summary>
        /// Adds multiple items to database
        /// </summary>
        /// <param name="obj">Entity item list</param>
        public virtual void Add(IList<T> obj) {
            foreach (var item in obj) {
                dbSet.Add(item);
            }
        }

        /// <summary>
        /// Add Item And GEt Neu id from context
        /// </summary>
        /// <param name="entity"> a single db entity row</param>
        /// <returns> db neu sequence id </returns>
        public virtual int? AddThenGetSequenceId(T entity) {
            // Add returns the same instance it was given, so its key is filled in after
            // SaveChanges and can be read below.
            var result = dbSet.Add(entity);
            // Saves every pending change in the context, not only this entity, so the count can
            // exceed one.
            int saveResult = dbContext.SaveChanges();
            // Validation may have been switched off by the partial Update; it is turned back on
            // after any save so later saves validate again.
            if (!dbContext.Configuration.ValidateOnSaveEnabled)
                dbContext.Configuration.ValidateOnSaveEnabled = true;
            // A count of zero means nothing was written, so no key is reported.
            switch (saveResult) {
                case 0: return null;
                default: {
                    // T has no common key type, so the id member is read at run time; an entity
                    // without an id member throws here rather than returning null.
                    dynamic dynamicResult = result;
                    if (dynamicResult.id == null)
                        return null;
                    int entityId;
                    // The key is parsed through its text, so a long key above Int32.MaxValue, e.g.
                    // 3000000000, returns null instead of overflowing.
                    bool parseResult = Int32.TryParse(dynamicResult.id.ToString(), out entityId);
                    if (!parseResult)
                        return null;
                    else return entityId;
                }
            }
        }

        /// <summary>
        /// Get Entity Nue Id
        /// </summary>
        /// <param name="predicate">predicate</param>
        /// <returns>neu sequence id</returns>
        public virtual int? GetSequenceId(Expression<Func<T, bool>> predicate) {
            // Only the first match is used; with several matches the one returned depends on the
            // database order.
            dynamic result = dbSet.Where(predicate).FirstOrDefault();
            if (result == null)
                return null;
            int entityId;
            // Same text-based parse as above, so keys outside the int range give null.
            bool parseResult = Int32.TryParse(result.id.ToString(), out entityId);
            if (!parseResult)
                return null;
            else return entityId;
        }
        #endregion

        #region Read
        /// <summary>
        /// Searches context by selector predicate and returns first result
        /// </summary>
        /// <param name="predicate">id == "asd"</param>
        /// <returns>FIRST(item), NULL(not exists)</returns>
        public virtual T Where(Expression<Func<T, bool>> predicate) {
            return dbSet.Where(predicate).FirstOrDefault();
        }

        /// <summary>
        /// Calls context DbSet and returns handles as IQueryable<item>
        /// </summary>
        /// <returns>query results</returns>
        public virtual IQueryable<T> GetAll() {
            // Nothing runs against the database until the caller enumerates the query.
            return dbSet.AsQueryable();
        }

        /// <summary>
        /// Calls context DbSet.Where and returns handles as IQueryable<item>
        /// </summary>
        /// <param name="predicate">Where condition</param>
        /// <returns>query results</returns>
        public virtual IQueryable<T> GetAll(Expression<Func<T, bool>> predicate) {
            return dbSet.Where(predicate).AsQueryable();
        }

        /// <summary>
        /// Calls context DbSet.FirstOrDefault()
        /// </summary>
        /// <returns>query first result</returns>
        public virtual T FirstOrDefault() {
            return dbSet.FirstOrDefault();
        }

        /// <summary>
        /// Calls context DbSet.FirstOrDefault(predicate)
        /// </summary>
        /// <param name="predicate">Where condition</param>
        /// <returns>query first result</returns>
        public virtual T FirstOrDefault(Expression<Func<T, bool>> predicate) {
            return dbSet.FirstOrDefault(predicate);
        }
        #endregion

        #region Update
        /// <summary>
        /// Updates all current entity target row values
        /// </summary>
        /// <param name="entity">Entity to update</param>
        public virtual void Update(T entity) {
            // Marks every column as changed, so all values, including nulls left on a detached
            // object, are written on save.
            dbContext.Entry(entity).State = EntityState.Modified;
        }

        /// <summary>
        /// Updates entity properties listed
        /// </summary>
        /// <param name="entity">Entity to update partials</param>
        /// <param name="updateProperties">Updatable columns</param>
        public virtual void Update(T entity, Expression<Func<T, Object>>[] updateProperties) {
            // Validation is turned off because only some properties are set; a full-entity check
            // could fail on the untouched ones. SaveChanges turns it back on.
            dbContext.Configuration.ValidateOnSaveEnabled = false;
            // Attaches as Unchanged first so that only the listed properties below become part of
            // the update.
            dbContext.Entry(entity).State = EntityState.Unchanged;
            // With a null or empty list the entity stays Unchanged and saving writes nothing for
            // it.
            if (updateProperties != null && updateProperties.Length > 0) {
                foreach (var expression in updateProperties)
                    dbContext.Entry(entity).Property(expression).IsModified = true;
            }
        }
        #endregion

        #region Delete
        /// <summary>
        /// Deletes row by key (if included)
        /// </summary>
        /// <param name="entity">Target entity to delete</param>
        public virtual void Delete(T entity) {
            // The entity needs its key set; the row is removed only when SaveChanges runs.
            dbContext.Entry(entity).State = EntityState.Deleted;
        }

        /// <summary>
        /// Calls context DbSet.Where and deletes queryable results
        /// </summary>
        /// <param name="predicate">Where condition</param>
        public virtual void Delete(Expression<Func<T, bool>> predicate) {
            // The matching rows are loaded into the context before being marked, so each one costs
            // a read before the delete.
            var objects = dbSet.Where(predicate).AsQueryable();
            foreach (var obj in objects) dbContext.Entry(obj).State = EntityState.Deleted;
        }

        /// <summary>
        /// Deletes queryable itesm
        /// </summary>
        /// <param name="entities">Entity queryable item</param>
        public virtual void Delete(IQueryable<T> entities) {
            // Enumerating runs the query; rows are marked only and removed on SaveChanges.
            foreach (var obj in entities) dbContext.Entry(obj).State = EntityState.Deleted;
        }
        #endregion

        #region Database Save
        /// <summary>
        /// Saves all changes made in this context to the underlying database.
        /// </summary>
        /// <returns>The number of objects written to the underlying database.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown if the context has been disposed.</exception>
        public virtual int SaveChanges() {
            int result = dbContext.SaveChanges();
            // Restores validation after a save that followed a partial Update.
            if (!dbContext.Configuration.ValidateOnSaveEnabled)
                dbContext.Configuration.ValidateOnSaveEnabled = true;
            return result;
        }
        #endregion
    }
}
