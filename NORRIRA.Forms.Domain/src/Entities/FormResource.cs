/*
 * Names a resource tied to one form record through FormRecordId, with an optional navigation
 * property to that record.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using LANBERO.Domain.Common;

namespace NORRIRA.Forms.Domain.Entities
{
    public class FormResource : DomainEntity
    {
        public required string ResourceName { get; set; }
        public Guid FormRecordId { get; set; }
        public virtual FormRecord? FormRecord { get; set; }
    }
}
