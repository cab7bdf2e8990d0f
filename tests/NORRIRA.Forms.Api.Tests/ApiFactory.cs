using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;

namespace NORRIRA.Forms.Api.Tests;

/// <summary>
/// The API as Program starts it, pointed at a test database in PostgreSQL and in the Mongo stand-in
/// (both started by scripts/test.sh) and at a temporary image folder.
/// </summary>
public class ApiFactory : WebApplicationFactory<Program>
{
    public static readonly string ImageDirectory = Path.Combine(Path.GetTempPath(), "norrira-api-tests", "images");

    protected virtual bool FormsAuthorization => false;

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ConnectionStrings:SqlConnection"] = "Host=127.0.0.1;Port=5432;Database=norrira_forms_test;Username=norrira;Password=norrira",
            ["Mongo:Database"] = "NorriraFormsTest",
            ["NorriraForm:ImageDirectoryPath"] = ImageDirectory,
            ["EnableFormsAuthorization"] = FormsAuthorization.ToString(),
        }));
    }
}

public class GatedApiFactory : ApiFactory
{
    protected override bool FormsAuthorization => true;
}
