/*
 * Hands out Repository<T> instances built by reflection over the shared database and caches one
 * per entity type name, so repeated calls return the same repository. Disposing only marks it
 * disposed, and the database stays open.
 */
using System;
using System.Collections.Generic;
using LiteDB;
using NORRIRA.Forms.Mobile.Application.Common;

namespace NORRIRA.Forms.Mobile.LiteDB.Persistence.Common
{
    public class UnitOfWork(ILiteDatabase database) : IUnitOfWork
    {
        private ILiteDatabase db = database;

        private readonly Dictionary<string, dynamic> _repositories = [];

        private bool disposed = false;


        protected virtual void Dispose(bool disposing)
        {
            // The database passed in is shared and owned by the host, so it stays open.
            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public IRepository<T> GetRepository<T>(bool outofScope = false)
        {
            var type = typeof(Repository<>);
            object[] paraam = [db];

            // With outofScope set, a new repository is built and returned without reading or
            // filling the cache.
            if (outofScope)
            {
                if (Activator.CreateInstance(type.MakeGenericType(typeof(T)), paraam) is IRepository<T> localservice) return localservice;
            }

            // The cache key is the simple type name, not the namespace-qualified one.
            var typeName = typeof(T).Name;

            if (!_repositories.TryGetValue(typeName, out dynamic? value))
            {
                if (Activator.CreateInstance(type.MakeGenericType(typeof(T)),paraam) is IRepository<T> service)
                {
                    _repositories.Add(typeName, service);
                    return service;
                }
            }

            // Reached on a cache hit, or when construction did not yield an IRepository<T>; in
            // that case value is null and NullReferenceException is thrown.
            return value == null ? throw new NullReferenceException() : (IRepository<T>)value;
        }
    }
}
