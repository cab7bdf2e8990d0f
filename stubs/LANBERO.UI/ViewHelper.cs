// Stands in for the maker's view helper (LANBERO.UI.Common.ViewHelper): CSS class and icon fragments for a status flag.
namespace LANBERO.UI.Common
{
    public static class ViewHelper
    {
        public static string GetStatusClass(bool status) => status ? "text-success" : "text-danger";

        public static string GetStatusIcon(bool status) => status ? "ni-check-circle" : "ni-cross-circle";
    }
}
