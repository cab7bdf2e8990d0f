/*
 * Starts the forms web API: registers controllers and application services, a PostgreSQL store
 * through EF Core and a MongoDB store, the app's own services, versioning and Swagger, then builds
 * the host. Before serving, the SQL schema is created when missing, thrown exceptions become JSON
 * error replies, and routing runs ahead of forms authentication and the controllers.
 */
using Asp.Versioning;
using FluentValidation;
using LANBERO.Application.Common;
using LANBERO.Application.Common.Behaviours;
using LANBERO.Application.Common.EventBus;
using LANBERO.Application.Common.Exceptions;
using LANBERO.Application.Common.MongoDb;
using LANBERO.Domain.Common;
using LANBERO.Domain.Service.Providers.Http;
using LANBERO.Infrastructure.PushNotification;
using MediatR;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.EntityFrameworkCore;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using NORRIRA.Forms.Application;
using NORRIRA.Forms.Application.Common.EventHandlers;
using NORRIRA.Forms.Application.Common.Events;
using NORRIRA.Forms.Application.Services;
using NORRIRA.Forms.Application.Services.Implementations;
using NORRIRA.Forms.Mongo.Domain.Common.Converters;
using NORRIRA.Forms.Web.Application;
using NORRIRA.Forms.Web.Application.Common.MiddleWares;
using NORRIRA.Forms.Web.Application.Common.Services;
using NORRIRA.Forms.Web.Application.Common.Swagger;
using NORRIRA.Forms.Web.Application.Mapping;
using SQL.Persistence;
using SQL.Persistence.Data.Models;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;
var configuration = builder.Configuration;

// Application: controllers with OData and JSON converters, MediatR handlers, validators, form data services.
services.AddApplicationServices();
services.Configure<MvcOptions>(o =>
{
    o.Conventions.Add(new ApiPrefixConvention("api/v1"));
    // The code is written without nullable reference types: an unset string query value is optional.
    o.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true;
});
// Every MediatR request passes through ValidationBehaviour before its handler.
services.AddTransient(typeof(IPipelineBehavior<,>), typeof(ValidationBehaviour<,>));
services.AddAutoMapper(cfg => { }, typeof(MappingProfiles));

// SQL store: PostgreSQL through EF Core, mapped by NORRIRA.Forms.SQL.Persistence's configurations.
var dbConfig = new DbConfig("dbo");
// DomainEntity is kept out of the model, and the shared step ignores Form, so neither becomes a
// table.
dbConfig.InsertModelBuilder(m =>
{
    m.Ignore<DomainEntity>();
    NORRIRA.Forms.SQL.Persistence.Data.ModelBuilderHandler.Handle(m);
});
dbConfig.AddAssemblies(typeof(NORRIRA.Forms.SQL.Persistence.DataDesignContextFactory).Assembly);
services.AddSingleton(dbConfig);
services.AddDbContext<DbContextBase>(o => o.UseNpgsql(configuration.GetConnectionString("SqlConnection")));
services.AddScoped<IUnitOfWork, UnitOfWork>();

// Document store: MongoDB driver against the server the connection string names.
services.AddSingleton<IMongoClient>(_ => new MongoClient(configuration.GetConnectionString("MongoConnection")));
// The database name is the setting Mongo:Database; the client is a singleton shared by every
// request.
services.AddSingleton(sp => sp.GetRequiredService<IMongoClient>().GetDatabase(configuration["Mongo:Database"]));
services.AddScoped<IMongoUnitOfWork, MongoUnitOfWork>();
// Stored answers read back as dictionaries and lists at every depth (ArrayDictionarySerializer counts on it).
BsonSerializer.TryRegisterSerializer(new DictionarySerializer());

// Services the code injects.
services.AddSingleton<RouteMemory>();
services.AddSingleton<EdmModelProvider>();
services.AddScoped<IOdataDocumentService, ODataDocumentService>();
services.AddSingleton<IFormDataImageService, FormDataImageService>();
services.AddScoped<IFileStorageService, FileStorageService>();
services.AddScoped<IFormExtendedDataService, FormExtendedDataService>();
services.AddScoped<EventManager>();
services.AddSingleton<OneSignalService>();
services.AddScoped<IntegrationEventHandler<SendFormUpdateNotificationEvent>, SendFormUpdateNotificationEventHandler>();
services.AddHttpContextAccessor();

// Requests that name no version are treated as version 1.
services.AddApiVersioning(o =>
{
    o.DefaultApiVersion = new ApiVersion(1);
    o.AssumeDefaultVersionWhenUnspecified = true;
}).AddMvc();
services.AddSwaggerGen(c =>
{
    c.OperationFilter<JsonAndFileUploadOperationFilter>();
    // Operation docs are read from the XML documentation file in the output directory.
    c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "NORRIRA.Forms.Web.Application.xml"));
});

var app = builder.Build();

// Given the accessor from the built container before any request is served.
HttpContextProvider.Configure(app.Services.GetRequiredService<IHttpContextAccessor>());
// EnsureCreated builds the database and its tables only when the database does not exist; an
// existing one is left as it is, so later model changes are not applied to it.
using (var scope = app.Services.CreateScope())
    scope.ServiceProvider.GetRequiredService<DbContextBase>().Database.EnsureCreated();

// Maps the thrown exception to a status, e.g. a NotFoundException gives 404 with {"error":
// message}, a ValidationException 400 and anything else 500; with no error the body is {"error":
// null}.
app.UseExceptionHandler(a => a.Run(async context =>
{
    var error = context.Features.Get<IExceptionHandlerFeature>()?.Error;
    context.Response.StatusCode = error switch
    {
        NotFoundException => StatusCodes.Status404NotFound,
        ValidationException => StatusCodes.Status400BadRequest,
        _ => StatusCodes.Status500InternalServerError
    };
    await context.Response.WriteAsJsonAsync(new { error = error?.Message });
}));
// Routing comes before forms authentication, so that step runs with the endpoint already chosen;
// Swagger and the controllers follow.
app.UseRouting();
app.UseFormsAuthentication();
app.UseSwagger();
app.UseSwaggerUI();
app.MapControllers();

app.Run();

/// <summary>Serves every controller route under the API prefix the clients call (api/v1/...).</summary>
internal class ApiPrefixConvention(string prefix) : IApplicationModelConvention
{
    /// <summary>
    /// Prefixes each attribute-routed selector, e.g. 'forms/{id}' becomes 'api/v1/forms/{id}';
    /// selectors with no attribute route are left alone, and a template starting with '/' keeps its
    /// own path by the combine rules.
    /// </summary>
    public void Apply(ApplicationModel application)
    {
        foreach (var selector in application.Controllers.SelectMany(c => c.Selectors).Where(s => s.AttributeRouteModel != null))
            selector.AttributeRouteModel = AttributeRouteModel.CombineAttributeRouteModel(new AttributeRouteModel(new RouteAttribute(prefix)), selector.AttributeRouteModel);
    }
}

public partial class Program;
