using System.ComponentModel.DataAnnotations.Schema;
using LANBERO.Domain.Common;

namespace NORRIRA.Forms.Domain.Entities
{
    public class FormSubResource : DomainEntity
    {
        public Guid ResourceId { get; set; }
        public virtual FormResource? Resource { get; set; }

        public Guid? FormRecordId { get; set; }
        public virtual FormRecord? FormRecord { get; set; }

        /// <summary>
        /// Retrieves the form record, looking at both the current entity and the form resource.
        /// </summary>
        public FormRecord? GetFormRecord()
        {
            // A directly linked record wins; otherwise the resource's record is used, and the
            // result is null when neither is loaded.
            return FormRecord ?? Resource?.FormRecord;
        }
    }
}
