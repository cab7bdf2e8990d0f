/*
 * Maps FormResource for Entity Framework Core: a required name of at most 250 characters, its
 * sub-resources, and a link to a form record.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NORRIRA.Forms.Domain.Entities;
using LANBERO.Persistence.Data;
namespace NORRIRA.Forms.SQL.Persistence.Data.Configuration;

public class ForResourceConfiguration : EntityTypeConfiguration<FormResource>
{
    public override void Configure(EntityTypeBuilder<FormResource> builder)
    {
        builder.Property(p=>p.ResourceName)
            .IsRequired().HasMaxLength(250);
        // Restrict refuses to delete a resource while sub-resources still reference it.
        builder.HasMany(m=>m.FormSubResources)
            .WithOne(o=>o.Resource)
            .HasForeignKey(f=>f.ResourceId)
            .OnDelete(DeleteBehavior.Restrict);
        // WithMany() without an argument leaves FormRecord with no collection pointing back to its
        // resources.
        builder.HasOne(o=>o.FormRecord).WithMany().HasForeignKey(f=>f.FormRecordId)
            .OnDelete(DeleteBehavior.Restrict);
        base.Configure(builder);
    }
}
