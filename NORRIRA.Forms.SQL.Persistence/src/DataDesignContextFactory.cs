/*
 * Creates the DbContextBase that EF Core design-time tools use. It reads the "SqlConnection"
 * string from user secrets or an optional appsettings.json, targets SQL Server, keeps migrations
 * in this assembly, and configures the model under schema "dbo".
 */
using NORRIRA.Forms.SQL.Persistence.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Configuration;
using SQL.Persistence;
using SQL.Persistence.Data.Models;

namespace NORRIRA.Forms.SQL.Persistence;

public class DataDesignContextFactory : IDesignTimeDbContextFactory<DbContextBase>
{
	public DataDesignContextFactory() { }

	public DbContextBase CreateDbContext(string[] args)
	{
		var optionsBuilder = new DbContextOptionsBuilder<DbContextBase>();
		// Sources added later override earlier ones, so appsettings.json values win over user
		// secrets for the same key.
		var configuration = new ConfigurationBuilder()
			.SetBasePath(Directory.GetCurrentDirectory())
			.AddUserSecrets<DataDesignContextFactory>()
			.AddJsonFile($"appsettings.json", true)
			.Build();
		var connectionString = configuration.GetConnectionString("SqlConnection");

		optionsBuilder.UseSqlServer(
			connectionString,
			b => b.MigrationsAssembly("NORRIRA.Forms.SQL.Persistence"));

		var dbConfig = new DbConfig("dbo");
		dbConfig.InsertModelBuilder(m =>
		{
			// Excludes DomainEntity from the EF model before ModelBuilderHandler.Handle applies
			// its own configuration.
			m.Ignore<LANBERO.Domain.Common.DomainEntity>();
			ModelBuilderHandler.Handle(m);
		});
		dbConfig.AddAssemblies(System.Reflection.Assembly.GetExecutingAssembly());

		return new DbContextBase(optionsBuilder.Options, dbConfig, null);
	}
}
