/*
 * Maps FormVersion for EF Core after the shared base configuration. FormJsonId is required, with
 * up to 150 characters.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NORRIRA.Forms.Domain.Entities;
using LANBERO.Persistence.Data;

namespace NORRIRA.Forms.SQL.Persistence.Data.Configuration
{
    public class FormVersionConfiguration : EntityTypeConfiguration<FormVersion>
    {
        #region Configuration Methods

        public override void Configure(EntityTypeBuilder<FormVersion> builder)
        {
            base.Configure(builder);

            builder.Property(p => p.FormJsonId)
                .IsRequired()
                .HasMaxLength(150);

            // Form gets no column, so EF neither saves nor loads it.
            builder.Ignore(o => o.Form);
        }

        #endregion
    }
}
