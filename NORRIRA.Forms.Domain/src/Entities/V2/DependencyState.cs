/*
 * Enumerates the dependency states Hidden, Optional, Required and Skipped.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public enum DependencyState
{
    Hidden,
    Optional,
    Required,
    Skipped
}
