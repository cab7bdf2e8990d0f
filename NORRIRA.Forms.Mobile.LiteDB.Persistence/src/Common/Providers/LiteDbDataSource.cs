/*
 * Implements IDataSource over a document id and an AppFormData repository held in fields, but
 * GetValue and UpdateSource both throw NotSupportedException on every call, so the fields are
 * never read.
 */
using System;
using LiteDB;
using NORRIRA.Forms.Interface.Adapter.Interfaces;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.LiteDB.Persistence.Common.Providers
{
    public class LiteDbDataSource(BsonValue id, IRepository<AppFormData> repository) : IDataSource
    {
        private readonly BsonValue id = id;
        private readonly IRepository<AppFormData> repository = repository;

        public object? GetValue(string fieldId)
        {
            throw new NotSupportedException();
        }

        public void UpdateSource(object source)
        {
            throw new NotSupportedException();
        }
    }
}
