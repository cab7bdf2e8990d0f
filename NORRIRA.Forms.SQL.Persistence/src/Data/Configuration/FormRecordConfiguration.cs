/*
 * Maps the FormRecord entity for EF Core after the shared base configuration has run. A record
 * points to one current version and owns a list of versions, and its FormName is required and
 * capped at 350 characters.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NORRIRA.Forms.Domain.Entities;
using LANBERO.Persistence.Data;

namespace NORRIRA.Forms.SQL.Persistence.Data.Configuration
{
    public class FormRecordConfiguration : EntityTypeConfiguration<FormRecord>
    {
        #region Configuration Methods

        public override void Configure(EntityTypeBuilder<FormRecord> builder)
        {
            base.Configure(builder);

            // CurrentVersion has no inverse collection, and FormVersions links back by
            // FormRecordId, so the two tables reference each other. Restrict blocks deleting a
            // version while any record still uses it as current.
            builder.HasOne(o => o.CurrentVersion)
                .WithMany()
                .HasForeignKey(f => f.CurrentVersionId)
                .OnDelete(DeleteBehavior.Restrict); // To prevent multiple cascading

            // Deleting a record also deletes every version whose FormRecordId matches it.
            builder.HasMany(m => m.FormVersions)
                .WithOne(p => p.FormRecord)
                .HasForeignKey(f => f.FormRecordId)
                .OnDelete(DeleteBehavior.Cascade);

            builder.Property(p => p.FormName)
                .IsRequired()
                .HasMaxLength(350);
        }

        #endregion
    }
}
