/*
 * Moves the two foreign keys between FormRecord and FormVersion in the dbo schema from one setup
 * to another. Up drops both keys and the index on FormRecord.CurrentVersionId. It then rebuilds
 * that index as non-unique and re-adds the key to the current version with Restrict and the key to
 * the owning record with Cascade. Down takes the same steps in the same order, but restores a
 * unique index limited to non-null values and re-adds both keys without a delete rule.
 * BuildTargetModel describes the model as it stands once Up has run.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using SQL.Persistence;
using Microsoft.EntityFrameworkCore;

#nullable disable

namespace NORRIRA.Forms.SQL.Persistence.Migrations;

/// <summary>
/// The id in the Migration attribute places this migration in the ordered history EF Core applies,
/// and the DbContext attribute ties it to DbContextBase.
/// </summary>
[DbContext(typeof(DbContextBase))]
[Migration("20240909193941_Update_NORRIRA_Forms_Fix_Circular_FK")]
public class Update_NORRIRA_Forms_Fix_Circular_FK : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Both keys are dropped first so they can be added again with new delete rules, since
        // MigrationBuilder offers no operation that changes an existing key's options.
        migrationBuilder.DropForeignKey(
            name: "FK_FormRecord_FormVersion_CurrentVersionId",
            table: "FormRecord",
            schema: "dbo");

        migrationBuilder.DropForeignKey(
            name: "FK_FormVersion_FormRecord_FormRecordId",
            table: "FormVersion",
            schema: "dbo");

        // SQL Server cannot turn a unique filtered index into a plain one in place, so the index
        // is dropped and created again under the same name.
        migrationBuilder.DropIndex(
            name: "IX_FormRecord_CurrentVersionId",
            table: "FormRecord",
            schema: "dbo");

        // No unique flag or filter is set, so several records may point at the same version.
        migrationBuilder.CreateIndex(
            name: "IX_FormRecord_CurrentVersionId",
            table: "FormRecord",
            column: "CurrentVersionId",
            schema: "dbo");

        // Restrict makes the database refuse to delete a FormVersion while any FormRecord still
        // names it as its current version.
        migrationBuilder.AddForeignKey(
            name: "FK_FormRecord_FormVersion_CurrentVersionId",
            table: "FormRecord",
            column: "CurrentVersionId",
            principalTable: "FormVersion",
            schema: "dbo",
            principalSchema: "dbo",
            principalColumn: "Id",
            onDelete: ReferentialAction.Restrict);

        // Cascade means deleting a FormRecord also deletes the FormVersion rows whose FormRecordId
        // points to it. Rows with a null FormRecordId are not affected.
        migrationBuilder.AddForeignKey(
            name: "FK_FormVersion_FormRecord_FormRecordId",
            table: "FormVersion",
            column: "FormRecordId",
            principalTable: "FormRecord",
            schema: "dbo",
            principalSchema: "dbo",
            principalColumn: "Id",
            onDelete: ReferentialAction.Cascade);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Down repeats Up's drop order so the keys and the index can be rebuilt in their earlier
        // form.
        migrationBuilder.DropForeignKey(
            name: "FK_FormRecord_FormVersion_CurrentVersionId",
            table: "FormRecord",
            schema: "dbo");

        migrationBuilder.DropForeignKey(
            name: "FK_FormVersion_FormRecord_FormRecordId",
            table: "FormVersion",
            schema: "dbo");

        migrationBuilder.DropIndex(
            name: "IX_FormRecord_CurrentVersionId",
            table: "FormRecord",
            schema: "dbo");

        // The filter keeps null values out of the unique check. Any number of records may have no
        // current version, while each non-null version can be current for at most one record.
        migrationBuilder.CreateIndex(
            name: "IX_FormRecord_CurrentVersionId",
            table: "FormRecord",
            column: "CurrentVersionId",
            schema: "dbo",
            unique: true,
            filter: "[CurrentVersionId] IS NOT NULL");

        // With no onDelete argument, AddForeignKey falls back to ReferentialAction.NoAction, so
        // neither key in Down cascades.
        migrationBuilder.AddForeignKey(
            name: "FK_FormRecord_FormVersion_CurrentVersionId",
            table: "FormRecord",
            column: "CurrentVersionId",
            principalTable: "FormVersion",
            schema: "dbo",
            principalSchema: "dbo",
            principalColumn: "Id");

        migrationBuilder.AddForeignKey(
            name: "FK_FormVersion_FormRecord_FormRecordId",
            table: "FormVersion",
            column: "FormRecordId",
            principalTable: "FormRecord",
            schema: "dbo",
            principalSchema: "dbo",
            principalColumn: "Id");
    }

    /// <inheritdoc />
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
        // A MaxIdentifierLength of 128 matches SQL Server's limit on the names of tables, columns
        // and constraints.
        modelBuilder
            .HasDefaultSchema("dbo")
            .HasAnnotation("ProductVersion", "8.0.8")
            .HasAnnotation("Relational:MaxIdentifierLength", 128);

        SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

        modelBuilder.Entity("NORRIRA.Forms.Domain.Entities.FormRecord", b =>
            {
                b.Property<Guid>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<DateTimeOffset>("CreatedOn")
                    .HasColumnType("datetimeoffset(3)");

                b.Property<Guid?>("CurrentVersionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("CurrentVersionNumber")
                    .HasColumnType("int");

                b.Property<string>("FormName")
                    .IsRequired()
                    .HasMaxLength(350)
                    .HasColumnType("nvarchar(350)");

                b.Property<DateTimeOffset?>("LastModifiedOn")
                    .HasColumnType("datetimeoffset(3)");

                // Version is a concurrency token. EF puts its loaded value in the WHERE clause of
                // updates and deletes, and if no row matches it raises a concurrency exception
                // instead of overwriting the row.
                b.Property<long>("Version")
                    .IsConcurrencyToken()
                    .HasColumnType("bigint");

                b.HasKey("Id");

                // A plain, non-unique index, the same one Up creates.
                b.HasIndex("CurrentVersionId");

                b.ToTable("FormRecord", "dbo");
            });

        modelBuilder.Entity("NORRIRA.Forms.Domain.Entities.FormVersion", b =>
            {
                b.Property<Guid>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<DateTimeOffset>("CreatedOn")
                    .HasColumnType("datetimeoffset(3)");

                b.Property<string>("FormJsonId")
                    .IsRequired()
                    .HasMaxLength(150)
                    .HasColumnType("nvarchar(150)");

                // Nullable, so a FormVersion row can exist without an owning FormRecord.
                b.Property<Guid?>("FormRecordId")
                    .HasColumnType("uniqueidentifier");

                b.Property<DateTimeOffset?>("LastModifiedOn")
                    .HasColumnType("datetimeoffset(3)");

                b.Property<long>("Version")
                    .IsConcurrencyToken()
                    .HasColumnType("bigint");

                b.Property<int>("VersionNumber")
                    .HasColumnType("int");

                b.HasKey("Id");

                b.HasIndex("FormRecordId");

                b.ToTable("FormVersion", "dbo");
            });

        modelBuilder.Entity("NORRIRA.Forms.Domain.Entities.FormRecord", b =>
            {
                // WithMany() has no navigation back to FormRecord and allows many records to share
                // one current version, which matches the non-unique index.
                b.HasOne("NORRIRA.Forms.Domain.Entities.FormVersion", "CurrentVersion")
                    .WithMany()
                    .HasForeignKey("CurrentVersionId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("CurrentVersion");
            });

        modelBuilder.Entity("NORRIRA.Forms.Domain.Entities.FormVersion", b =>
            {
                // The inverse navigation is the FormVersions collection on FormRecord, which is
                // declared in the last block.
                b.HasOne("NORRIRA.Forms.Domain.Entities.FormRecord", "FormRecord")
                    .WithMany("FormVersions")
                    .HasForeignKey("FormRecordId")
                    .OnDelete(DeleteBehavior.Cascade);

                b.Navigation("FormRecord");
            });

        modelBuilder.Entity("NORRIRA.Forms.Domain.Entities.FormRecord", b =>
            {
                b.Navigation("FormVersions");
            });
    }
}
