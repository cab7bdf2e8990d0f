// Stands in for the maker's persistence base: LANBERO.Persistence.Data.EntityTypeConfiguration<T> (key, table,
// concurrency version of a DomainEntity), SQL.Persistence.DbContextBase (applies a DbConfig and stamps
// CreatedOn/LastModifiedOn/Version on save) and SQL.Persistence.Data.Models.DbConfig.
using System.Reflection;
using LANBERO.Domain.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.Logging;
using SQL.Persistence.Data.Models;

namespace LANBERO.Persistence.Data
{
    public abstract class EntityTypeConfiguration<T> : IEntityTypeConfiguration<T> where T : DomainEntity
    {
        public virtual void Configure(EntityTypeBuilder<T> builder)
        {
            builder.ToTable(typeof(T).Name);
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Version).IsConcurrencyToken();
        }
    }
}

namespace SQL.Persistence.Data.Models
{
    public class DbConfig(string schema)
    {
        public string Schema { get; } = schema;
        public List<Action<ModelBuilder>> ModelBuilders { get; } = new();
        public List<Assembly> Assemblies { get; } = new();

        public void InsertModelBuilder(Action<ModelBuilder> action) => ModelBuilders.Add(action);

        public void AddAssemblies(params Assembly[] assemblies) => Assemblies.AddRange(assemblies);
    }
}

namespace SQL.Persistence
{
    public class DbContextBase(DbContextOptions<DbContextBase> options, DbConfig dbConfig, ILogger<DbContextBase>? logger) : DbContext(options)
    {
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema(dbConfig.Schema);
            foreach (var action in dbConfig.ModelBuilders)
                action(modelBuilder);
            foreach (var assembly in dbConfig.Assemblies)
                modelBuilder.ApplyConfigurationsFromAssembly(assembly);
        }

        public override Task<int> SaveChangesAsync(CancellationToken cancellationToken = default)
        {
            var now = DateTimeOffset.UtcNow;
            foreach (var entry in ChangeTracker.Entries<DomainEntity>())
            {
                if (entry.State == EntityState.Added)
                {
                    entry.Entity.CreatedOn = now;
                }
                else if (entry.State == EntityState.Modified)
                {
                    entry.Entity.LastModifiedOn = now;
                    entry.Entity.Version += 1;
                }
            }
            logger?.LogDebug("Saving {Count} changed entities", ChangeTracker.Entries().Count(e => e.State != EntityState.Unchanged));
            return base.SaveChangesAsync(cancellationToken);
        }
    }
}
