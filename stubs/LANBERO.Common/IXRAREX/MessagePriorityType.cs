// Stand-in for the maker's IXRAREX.TACT.Infrastructure.MessagePriorityType (priority of a push
// notice); only the value the mobile code uses. The number is this stand-in's own choice.
namespace IXRAREX.TACT.Infrastructure
{
    public static class MessagePriorityType
    {
        public const int Immediate = 1;
    }
}
