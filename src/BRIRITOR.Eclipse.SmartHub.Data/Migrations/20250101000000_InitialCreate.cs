using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;

#nullable disable

namespace BRIRITOR.Eclipse.SmartHub.Data.Migrations
{
    /// <summary>
    /// The schema that ApplicationDbContextModelSnapshot describes.
    /// </summary>
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250101000000_InitialCreate")]
    public partial class InitialCreate : Migration
    {
        /// <summary>
        /// ServerConnections is created first because AuthTokens holds a foreign key to it.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite has no date type, so DateTime columns are declared as TEXT.
            migrationBuilder.CreateTable(
                name: "ServerConnections",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ServerName = table.Column<string>(type: "TEXT", nullable: false),
                    ServerUrl = table.Column<string>(type: "TEXT", nullable: false),
                    Status = table.Column<string>(type: "TEXT", nullable: true),
                    UpdatedAt = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Message = table.Column<string>(type: "TEXT", nullable: true),
                    Company = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ServerConnections", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "AuthTokens",
                columns: table => new
                {
                    ServerConnectionId = table.Column<int>(type: "INTEGER", nullable: false),
                    CreatedAt = table.Column<DateTime>(type: "TEXT", maxLength: 200, nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ExpiredAt = table.Column<DateTime>(type: "TEXT", nullable: true),
                    TokenType = table.Column<string>(type: "TEXT", maxLength: 50, nullable: false),
                    RefreshToken = table.Column<string>(type: "TEXT", nullable: true),
                    CompanyId = table.Column<string>(type: "TEXT", nullable: true),
                    Version = table.Column<int>(type: "INTEGER", maxLength: 10, nullable: false)
                },
                constraints: table =>
                {
                    // ServerConnectionId is both the primary key and the foreign key, so each
                    // connection has at most one token row. AuthTokenRepository.AddOrUpdate relies
                    // on this.
                    table.PrimaryKey("PK_AuthTokens", x => x.ServerConnectionId);
                    // Deleting a connection also deletes its token row.
                    table.ForeignKey(
                        name: "FK_AuthTokens_ServerConnections_ServerConnectionId",
                        column: x => x.ServerConnectionId,
                        principalTable: "ServerConnections",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // AuthTokens is dropped first because it references ServerConnections.
            migrationBuilder.DropTable(name: "AuthTokens");
            migrationBuilder.DropTable(name: "ServerConnections");
        }
    }
}
