/*
 * Maps FormResource for EF Core with a required ResourceName of up to 250 characters and a link to
 * its FormRecord. The shared base configuration is applied last.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NORRIRA.Forms.Domain.Entities;
using LANBERO.Persistence.Data;

namespace NORRIRA.Forms.SQL.Persistence.Data.Configuration
{
    public class FormResourceConfiguration : EntityTypeConfiguration<FormResource>
    {
        #region Configuration Methods

        public override void Configure(EntityTypeBuilder<FormResource> builder)
        {
            builder.Property(p => p.ResourceName)
                .IsRequired()
                .HasMaxLength(250);

            // WithMany() without an argument gives FormRecord no collection of resources, and a
            // record cannot be deleted while resources still reference it.
            builder.HasOne(o => o.FormRecord)
                .WithMany()
                .HasForeignKey(f => f.FormRecordId)
                .OnDelete(DeleteBehavior.Restrict); // To prevent multiple cascading

            base.Configure(builder);
        }

        #endregion
    }
}
