using LANBERO.Domain.Common;

namespace NORRIRA.Forms.Domain.Entities
{
    /// <summary>
    /// FormRecord represents the base resource for a form, that groups different versions (<see cref="FormVersion"/>) of the form together. Each form record should be uniquely named with preferrable the name of the source form.
    /// </summary>
    public class FormRecord : DomainEntity
    {
        /// <summary>
        /// Kept private so that versions are added only through AddVersion; callers get a read-only
        /// view.
        /// </summary>
        private readonly List<FormVersion> _formVersions = [];
        public required string FormName { get; set; }
        /// <summary>
        /// The current version fields are set independently, and nothing here keeps them in step
        /// with FormVersions.
        /// </summary>
        public FormVersion? CurrentVersion { get; set; }
        public Guid? CurrentVersionId { get; set; }
        public int CurrentVersionNumber { get; set; }
        public IReadOnlyCollection<FormVersion> FormVersions => _formVersions.AsReadOnly();

        public void AddVersion(FormVersion version)
        {
            _formVersions.Add(version);
        }
    }
}
