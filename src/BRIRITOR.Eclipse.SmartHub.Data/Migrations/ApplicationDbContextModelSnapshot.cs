/*
 * Records the EF Core model for ApplicationDbContext: an AuthTokens table and a ServerConnections
 * table, with a one-to-one link between them. EF Core migrations compare the current model against
 * this snapshot to work out the schema changes for the next migration. The first block declares
 * each entity's columns and keys. The later blocks add the relationship and the navigations on
 * both sides. Column settings here have to match the entity attributes and OnModelCreating, or the
 * next migration will contain unintended changes.
 */
#pragma warning disable
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;

#nullable disable

namespace BRIRITOR.Eclipse.SmartHub.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    internal class ApplicationDbContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "8.0.12");

            modelBuilder.Entity("BRIRITOR.Eclipse.SmartHub.Data.Entities.AuthToken", b =>
                {
                    b.Property<int>("ServerConnectionId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("CompanyId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("CreatedAt")
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("ExpiredAt")
                        .HasColumnType("TEXT");

                    b.Property<string>("RefreshToken")
                        .HasColumnType("TEXT");

                    // TokenType is required because the entity declares it as a non-nullable
                    // string, and it is capped at 50 characters by its MaxLength attribute.
                    b.Property<string>("TokenType")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TEXT");

                    b.Property<int>("Version")
                        .HasMaxLength(10)
                        .HasColumnType("INTEGER");

                    // The key is ServerConnectionId and is not generated, so each token row reuses
                    // its connection's id and a connection can have at most one token.
                    b.HasKey("ServerConnectionId");

                    b.ToTable("AuthTokens");
                });

            modelBuilder.Entity("BRIRITOR.Eclipse.SmartHub.Data.Entities.ServerConnection", b =>
                {
                    // SQLite assigns Id on insert, so new ServerConnection rows are added with Id
                    // left at 0.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Company")
                        .HasColumnType("TEXT");

                    b.Property<string>("Message")
                        .HasColumnType("TEXT");

                    // ServerName and ServerUrl are required because OnModelCreating marks them
                    // with IsRequired.
                    b.Property<string>("ServerName")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("ServerUrl")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("Status")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("UpdatedAt")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    // The table name is set explicitly in OnModelCreating; the schema is null
                    // because SQLite does not use schemas.
                    b.ToTable("ServerConnections", (string)null);
                });

            modelBuilder.Entity("BRIRITOR.Eclipse.SmartHub.Data.Entities.AuthToken", b =>
                {
                    // Deleting a ServerConnection also deletes its AuthToken, and IsRequired means
                    // a token row must point at an existing connection.
                    b.HasOne("BRIRITOR.Eclipse.SmartHub.Data.Entities.ServerConnection", "ServerConnection")
                        .WithOne("AuthToken")
                        .HasForeignKey("BRIRITOR.Eclipse.SmartHub.Data.Entities.AuthToken", "ServerConnectionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ServerConnection");
                });

            modelBuilder.Entity("BRIRITOR.Eclipse.SmartHub.Data.Entities.ServerConnection", b =>
                {
                    // Inverse side of the one-to-one link, which backs ServerConnection.AuthToken.
                    b.Navigation("AuthToken");
                });
#pragma warning restore 612, 618
        }
    }
}
