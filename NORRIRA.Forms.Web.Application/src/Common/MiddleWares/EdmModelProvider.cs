/*
 * Builds and caches one OData model per route name, each with a single entity set named after the
 * route over DynamicEntity keyed by Id. GetOrCreateModel builds a model the first time a name is
 * asked for and returns the stored one afterwards.
 */
using Microsoft.OData.Edm;
using Microsoft.OData.ModelBuilder;
using NORRIRA.Forms.Interface.Adapter.Models.DataView;

namespace NORRIRA.Forms.Web.Application.Common.MiddleWares
{
    public class EdmModelProvider
    {
        private readonly Dictionary<string, IEdmModel> _models = [];
        private readonly object _lock = new();

        public IEdmModel GetOrCreateModel(string routeName)
        {
            // The lock keeps concurrent callers from both building and writing an entry into the
            // shared Dictionary.
            lock (_lock)
            {
                if (!_models.ContainsKey(routeName))
                {
                    _models[routeName] = CreateModel(routeName);
                }
                return _models[routeName];
            }
        }

        private IEdmModel CreateModel(string routeName)
        {
            return GetDynamicEdmModel(routeName);
        }
        public static IEdmModel GetDynamicEdmModel(string routeName)
        {
            var builder = new ODataConventionModelBuilder();
            builder.EntitySet<DynamicEntity>(routeName)
                .EntityType.HasKey(e => e.Id);
            return builder.GetEdmModel();
        }
    }
}
