// Stands in for the maker's LANBERO.Application.Common.Exceptions.NotFoundException (a requested entity is missing).
namespace LANBERO.Application.Common.Exceptions
{
    public class NotFoundException : Exception
    {
        public NotFoundException() : base("The requested item was not found.") { }
    }
}
