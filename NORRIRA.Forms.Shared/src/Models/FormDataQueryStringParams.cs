/*
 * Carries Id, RequestId and an IncludeForm flag that stays false unless set.
 */
namespace NORRIRA.Forms.Shared.Models;

public class FormDataQueryStringParams
{
    public string Id { get; set; }
    public string RequestId { get; set; }
    public bool IncludeForm { get; set; } = false;
}
