/*
 * Maps FormSubResource rows for Entity Framework Core, linking each to one FormRecord and adding a
 * string discriminator column, then runs the base configuration.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NORRIRA.Forms.Domain.Entities;
using LANBERO.Persistence.Data;

namespace NORRIRA.Forms.SQL.Persistence.Data.Configuration;

public class FormSubResourceConfiguration : EntityTypeConfiguration<FormSubResource>
{
    public override void Configure(EntityTypeBuilder<FormSubResource> builder)
    {
        // Restrict means deleting a FormRecord that still has sub-resources fails instead of
        // cascading; WithMany() gives FormRecord no collection navigation.
        builder.HasOne(o => o.FormRecord).WithMany().HasForeignKey(f => f.FormRecordId).OnDelete(DeleteBehavior.Restrict);
        builder.HasDiscriminator<string>("FormSubResource");
        base.Configure(builder);
    }
}
