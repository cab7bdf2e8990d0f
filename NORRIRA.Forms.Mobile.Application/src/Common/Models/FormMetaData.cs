using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.Common.Models
{
    /// <summary>
    /// What a submission carries besides the answers: the form it belongs to and extra values.
    /// </summary>
    public class FormMetaData
    {
        public Guid FormId { get; set; }
        public int FormVersionId { get; set; }
        public string FormUniqueId { get; set; }
        public AppForm? AppForm { get; set; }
        public Dictionary<string, object> MetaData { get; set; } = new Dictionary<string, object>();
    }
}
