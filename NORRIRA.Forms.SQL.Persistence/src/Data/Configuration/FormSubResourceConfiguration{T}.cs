/*
 * Gives every FormSubResource type two links: one to its FormRecord and one to its Resource. Each
 * concrete subclass supplies T, and the shared base configuration runs after both links are set.
 */
using NORRIRA.Forms.Domain.Entities;
using LANBERO.Persistence.Data;

namespace NORRIRA.Forms.SQL.Persistence.Data.Configuration
{
    public abstract class FormSubResourceConfiguration<T> : EntityTypeConfiguration<T> where T : FormSubResource
    {
        #region Configuration Methods

        public override void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<T> builder)
        {
            // Neither link has an inverse collection on the principal side. A record or resource
            // cannot be deleted while any sub-resource still references it.
            builder.HasOne(o => o.FormRecord)
                .WithMany()
                .HasForeignKey(f => f.FormRecordId)
                .OnDelete(Microsoft.EntityFrameworkCore.DeleteBehavior.Restrict); // To prevent multiple cascading

            builder.HasOne(o => o.Resource)
                .WithMany()
                .HasForeignKey(f => f.ResourceId)
                .OnDelete(Microsoft.EntityFrameworkCore.DeleteBehavior.Restrict); // To prevent multiple cascading

            base.Configure(builder);
        }

        #endregion
    }
}
