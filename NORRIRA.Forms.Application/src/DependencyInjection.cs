using FluentValidation;
using Microsoft.AspNetCore.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.ModelBuilder;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;
using System.Text.Json.Serialization;
using NORRIRA.Forms.Application.Common.Converters;
using NORRIRA.Forms.Application.Services;
using NORRIRA.Forms.Application.Services.Implementations;
using NORRIRA.Forms.Interface.Adapter.Converters;
using NORRIRA.Forms.Interface.Adapter.Models.DataView;
using NORRIRA.Forms.Application.Common.Interfaces;

namespace NORRIRA.Forms.Application;

public static class DependencyInjection
{
    /// <summary>
    /// Builds an entity set named "AssetData" over DataItem. No OData route components are
    /// registered below, so this model is not served by any route configured here.
    /// </summary>
    private static IEdmModel GetEdmModel()
    {
        var builder = new ODataConventionModelBuilder();
        builder.EntitySet<DataItem>("AssetData");
        return builder.GetEdmModel();
    }

    private static IEdmModel GetDynamicEdmModel()
    {
        var builder = new ODataConventionModelBuilder();
        var entity = builder.EntitySet<DynamicEntity>("AssetData");
        // OData routing needs a key on every entity type, and the convention builder cannot infer
        // one for DynamicEntity, so it is declared explicitly.
        entity.EntityType.HasKey(e => e.Id); // Required for OData routing
        return builder.GetEdmModel();
    }

    public static IServiceCollection AddApplicationServices(this IServiceCollection services)
    {
        // OData query options ($select, $filter, $orderby, $expand, $count) are enabled for
        // [EnableQuery] actions, and a single request may return at most 1000 items with $top. The
        // api/v1/odata metadata is written by ODataMiddleware, so no OData route components are
        // added: they would register a second $metadata and AssetData route.
        services.AddControllers()
            .AddOData(static opt => opt.Select().Filter().OrderBy().Expand().Count().EnableQueryFeatures().SetMaxTop(1000))
            .AddJsonOptions(static options =>
            {
                // Custom converters are added to System.Text.Json so that dictionary and
                // object-typed values in dynamic payloads serialize through them instead of the
                // defaults.
                options.JsonSerializerOptions.Converters.Add(new DictionaryObjectConverter());
                options.JsonSerializerOptions.Converters.Add(new ObjectToTypedConverter());
                options.JsonSerializerOptions.Converters.Add(new FormViewItemConverter());
                options.JsonSerializerOptions.Converters.Add(new FormValidationDtoConverter());
                options.JsonSerializerOptions.Converters.Add(new DataItemConverter());
            });

        // Register service classes
        services.AddScoped<FormDataCreateBase, FormDataCreateService>();
        services.AddScoped<FormDataFetchBase, FormDataFetchService>();
        services.AddScoped<FormViewDataFetchBase, FormViewDataFetchService>();
        services.AddScoped<IFormDataStorageService, FormDataStorageService>();

        // Validators and MediatR handlers are discovered by scanning this assembly, so a new
        // validator or handler only needs to live here to be registered.
        services.AddValidatorsFromAssembly(Assembly.GetExecutingAssembly());

        services.AddMediatR(cfg => { cfg.RegisterServicesFromAssembly(Assembly.GetExecutingAssembly()); });

        return services;
    }
}
