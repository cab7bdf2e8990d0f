// Stands in for the maker's LANBERO.Domain.Common.DomainEntity: the base of the SQL entities (Form records,
// versions and resources). The persistence layer stamps CreatedOn/LastModifiedOn and increments Version.
namespace LANBERO.Domain.Common
{
    public abstract class DomainEntity
    {
        public Guid Id { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset? LastModifiedOn { get; set; }
        public long Version { get; set; }
    }
}
