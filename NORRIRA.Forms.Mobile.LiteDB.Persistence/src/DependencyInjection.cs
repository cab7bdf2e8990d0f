using LiteDB;
using Microsoft.Extensions.DependencyInjection;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.Services;
using NORRIRA.Forms.Mobile.Domain.Interfaces;
using NORRIRA.Forms.Mobile.LiteDB.Persistence.Common;
using NORRIRA.Forms.Mobile.LiteDB.Persistence.Repositories;

namespace NORRIRA.Forms.Mobile.LiteDB.Persistence
{
    public static class DependencyInjection
    {
        /// <summary>
        /// Opens the device's database file (the host gives its path) and registers the storage
        /// and the route services over it.
        /// </summary>
        public static IServiceCollection AddMobileLiteDbPersistence(this IServiceCollection services, string databasePath)
        {
            // Enums are kept as numbers: the shared enums give one value several names, and LiteDB
            // would write one name and query another.
            services.AddSingleton<ILiteDatabase>(_ => new LiteDatabase(databasePath, new BsonMapper { EnumAsInteger = true }));
            services.AddScoped<IUnitOfWork, UnitOfWork>();
            services.AddSingleton<IRoutePolylineRepository, RoutePolylineRepository>();
            services.AddSingleton<RoutePolylineService>();
            return services;
        }
    }
}
