// Stands in for the maker's MAUI framework start-up holder (LANBERO.Mobile.Infrastructure.AppInit): the built app's services.
namespace LANBERO.Mobile.Infrastructure
{
    public static class AppInit
    {
        public static IServiceProvider ServiceProvider { get; set; }
    }
}
