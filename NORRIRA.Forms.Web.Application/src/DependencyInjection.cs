/*
 * Registers two route names in the RouteMemory service, then appends three middleware components
 * to the request pipeline and returns the same builder for chaining.
 */
using AutoMapper;
using FluentValidation;
using MediatR;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Newtonsoft.Json;
using System.Linq.Expressions;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Builder;
using NORRIRA.Forms.Web.Application.Common.MiddleWares;
using NORRIRA.Forms.Web.Application.Common.ModelBinders;
using Microsoft.Extensions.DependencyInjection;
using NORRIRA.Forms.Application;
using Microsoft.Extensions.Options;

namespace NORRIRA.Forms.Web.Application
{
    public static class DependencyInjection
    {
        public static IApplicationBuilder UseFormsAuthentication(this IApplicationBuilder app)
        {
            // GetService returns null if RouteMemory is not registered, which would make the
            // AddRoute calls throw.
            var routeManager = app.ApplicationServices.GetService<RouteMemory>();

            routeManager.AddRoute("AssetData");
            routeManager.AddRoute("ProductData");

            // Requests pass through these in the order they are added, so reordering changes which
            // one handles a request first.
            app.UseMiddleware<ODataMiddleware>();
            app.UseMiddleware<DynamicAuthorizationMiddleware>();
            app.UseMiddleware<FormDataImageMiddleware>();

            return app;
        }

    }

}
