// Stands in for the maker's partial-view renderer (LANBERO.UI.Services): renders a compiled Razor view, found by
// path (GetView) or by name (FindView), with the given model and returns its HTML.
using LANBERO.UI.Services.Interfaces;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;

namespace LANBERO.UI.Services
{
    public class RazorPartialToStringRenderer : IRazorPartialToStringRenderer
    {
        private readonly IRazorViewEngine _viewEngine;
        private readonly ITempDataProvider _tempDataProvider;
        private readonly IServiceProvider _serviceProvider;

        public RazorPartialToStringRenderer(IRazorViewEngine viewEngine, ITempDataProvider tempDataProvider, IServiceProvider serviceProvider)
        {
            _viewEngine = viewEngine;
            _tempDataProvider = tempDataProvider;
            _serviceProvider = serviceProvider;
        }

        public async Task<string> RenderPartialToStringAsync<TModel>(string partialName, TModel model)
        {
            var httpContext = new DefaultHttpContext { RequestServices = _serviceProvider };
            var actionContext = new ActionContext(httpContext, new RouteData(), new ActionDescriptor());

            var viewResult = _viewEngine.GetView(null, partialName, false);
            if (!viewResult.Success)
            {
                viewResult = _viewEngine.FindView(actionContext, partialName, false);
            }
            if (!viewResult.Success)
            {
                throw new InvalidOperationException($"The partial view '{partialName}' was not found. Searched: {string.Join(", ", viewResult.SearchedLocations)}");
            }

            await using var output = new StringWriter();
            var viewData = new ViewDataDictionary<TModel>(new EmptyModelMetadataProvider(), new ModelStateDictionary()) { Model = model };
            var viewContext = new ViewContext(actionContext, viewResult.View, viewData,
                new TempDataDictionary(httpContext, _tempDataProvider), output, new HtmlHelperOptions());
            await viewResult.View.RenderAsync(viewContext);
            return output.ToString();
        }
    }
}
