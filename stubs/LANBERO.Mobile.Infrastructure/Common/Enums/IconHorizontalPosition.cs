// Stands in for the maker's icon position enum (LANBERO.Mobile.Infrastructure.Common.Enums.IconHorizontalPosition).
namespace LANBERO.Mobile.Infrastructure.Common.Enums
{
    public enum IconHorizontalPosition
    {
        Start,
        End
    }
}
