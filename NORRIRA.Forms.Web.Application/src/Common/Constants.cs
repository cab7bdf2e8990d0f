namespace NORRIRA.Forms.Shared.Constants;

/// <summary>
/// Shared route constants: the prefix of the portal's proxy routes (e.g. /api/form-data-service/image).
/// </summary>
public static class Constants
{
    public const string APIPreFix = "/api";
}
