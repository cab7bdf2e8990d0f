// Stands in for the maker's resource reader (LANBERO.Mobile.Infrastructure.Common.Helpers.ResourceHelper): typed reads of the application's resources.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace LANBERO.Mobile.Infrastructure.Common.Helpers
{
    public static class ResourceHelper
    {
        public static Style GetStyle(string key) => Get(key) as Style;

        public static Color GetColor(string key) => Get(key) as Color;

        public static double GetDouble(string key) => Get(key) is double value ? value : 0;

        private static object Get(string key) =>
            Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
    }
}
