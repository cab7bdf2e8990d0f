/*
 * Holds an empty class that declares no members, state or behaviour.
 */
namespace NORRIRA.Forms.Application.Common.EventMappers
{
    public class NORRIRAIntegrationEventMapper
    {
    }
}
