/*
 * Registers the mobile application layer's services in the container. These are a singleton
 * form-data submission service, one AutoMapper mapper built from MappingProfiles, the
 * FluentValidation validators and MediatR handlers declared in this assembly, scoped notification
 * and metadata builders, and logging. The same collection is returned so calls can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Text.Json;
using NORRIRA.Forms.Mobile.Application.Common.Services;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.Repository;
using NORRIRA.Forms.Mobile.Application.Mapping;
using AutoMapper;
using FluentValidation;
using NORRIRA.Forms.Domain;

namespace NORRIRA.Forms.Mobile.Application
{
    public static class DependencyInjection
    {
        public static IServiceCollection AddMobileApplicationServices(this IServiceCollection services)
        {         
            services.AddSingleton<IFormDataSubmissionService, FormDataSubmissionService>();
            var configuration = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<MappingProfiles>();
            });

            // The mapper is built once, here at registration, and that single instance is shared
            // for the container's lifetime.
            var mapper = configuration.CreateMapper();
            services.AddSingleton(mapper);
            // GetExecutingAssembly is this application assembly, so validators or handlers
            // declared in other assemblies are not picked up by this scan.
            services.AddValidatorsFromAssembly(System.Reflection.Assembly.GetExecutingAssembly(), ServiceLifetime.Scoped);

            services.AddMediatR(cfg =>
            {
                cfg.RegisterServicesFromAssembly(System.Reflection.Assembly.GetExecutingAssembly());
            });

            services.AddScoped<IPushNotificationService, NORRIRANotificationService>();
            services.AddScoped<IMetaDataBuilder, MetaDataBuilder>();
            services.AddLogging();
           
            return services;
        }
    }
}
