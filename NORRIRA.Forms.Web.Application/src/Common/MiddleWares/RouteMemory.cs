/*
 * Keeps a process-wide set of route names in a list guarded by one lock, so concurrent requests
 * never read and write it at the same moment.
 */
namespace NORRIRA.Forms.Web.Application.Common.MiddleWares
{
    using System.Collections.Generic;
    using System.Linq;

    public class RouteMemory
    {
        private readonly List<string> _routes = new List<string>();
        private readonly object _lock = new object();

        // Retrieve all stored routes
        public IEnumerable<string> GetRoutes()
        {
            lock (_lock)
            {
                // A copy is returned so callers can enumerate while other requests add or remove
                // routes.
                return _routes.ToList();
            }
        }

        // Add a new route to memory
        public void AddRoute(string route)
        {
            lock (_lock)
            {
                // Duplicates are ignored, and matching is case-sensitive, so "Forms" and "forms"
                // are stored as separate routes.
                if (!_routes.Contains(route))
                {
                    _routes.Add(route);
                }
            }
        }

        // Remove a route from memory
        public void RemoveRoute(string route)
        {
            lock (_lock)
            {
                _routes.Remove(route);
            }
        }

        // Check if a route exists
        public bool RouteExists(string route)
        {
            lock (_lock)
            {
                return _routes.Contains(route);
            }
        }
    }
}
