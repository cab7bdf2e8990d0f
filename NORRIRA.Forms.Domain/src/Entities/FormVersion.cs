using System.ComponentModel.DataAnnotations.Schema;
using LANBERO.Domain.Common;

namespace NORRIRA.Forms.Domain.Entities
{
    /// <summary>
    /// Represents a specific Version2 Form JSON along with it's metadata.
    /// </summary>
    public class FormVersion : DomainEntity
    {
        public int VersionNumber { get; set; }
        /// <summary>
        /// Identifier of the stored form JSON this version describes; it is required at creation.
        /// </summary>
        public required string FormJsonId { get; set; }
        public Form? Form { get; set; }
        
        public Guid? FormRecordId { get; set; }
        public FormRecord? FormRecord { get; set; }
    }
}
