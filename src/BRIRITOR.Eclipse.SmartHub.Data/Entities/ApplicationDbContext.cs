using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Serilog;
using System;
using System.IO;

namespace BRIRITOR.Eclipse.SmartHub.Data.Entities
{
    /// <summary>
    /// Represents the application's database context.
    /// </summary>
    /// <remarks>ApplicationDbContext serves as the primary interface for accessing and managing application
    /// data using Entity Framework Core. It provides properties for querying and saving entities such as server
    /// connections and authentication tokens. Dependency injection is typically used to provide an instance of
    /// ApplicationDbContext to application components. Use this class to perform database operations in a
    /// convention-based manner, benefiting from change tracking, migrations, and querying capabilities provided by
    /// EF Core.</remarks>
    public class ApplicationDbContext : DbContext
    {
        private readonly IConfiguration configuration;

        /// <summary>
        /// Gets or sets the collection of server connection entities associated with the application.
        /// </summary>
        public DbSet<ServerConnection> ServerConnections
        {
            get; set;
        }
        /// <summary>
        /// Gets or sets the collection of authentication tokens managed by the application.
        /// </summary>
        public DbSet<AuthToken> AuthTokens { get; set; }

        /// <summary>
        /// Initializes a new instance of the ApplicationDbContext class with the specified options and configuration.
        /// </summary>
        /// <param name="options">The options to use for configuring the DbContext, such as connection strings and provider-specific
        /// settings.</param>
        /// <param name="configuration">The application configuration used to access settings required by the context, such as connection
        /// details.</param>
        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options,
                                    IConfiguration configuration) : base(options)
        {
            this.configuration = configuration;

        }

        /// <summary>
        /// Configures the database context options for SQLite with a database file in the common application data folder.
        /// </summary>
        /// <remarks>This method ensures the database directory exists, builds a SQLite connection string that
        /// opens the file for reading and writing and creates it when missing, and then adjusts the database file
        /// permissions on Windows. This method is typically called internally by the Entity Framework
        /// Core framework during context initialization and should not be called directly.</remarks>
        /// <param name="optionsBuilder">The builder used to configure the database context. Must not be null.</param>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Runs for every context instance, so the directory and permission work repeats each
            // time a context is built.
            try
            {
                Log.Information("=== ApplicationDbContext: Starting database configuration ===");

                // Always use CommonApplicationData (ProgramData) folder to avoid permission issues
                var programDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                Log.Information("=== ApplicationDbContext: ProgramData path: {ProgramDataPath} ===", programDataFolder);

                // Same folder as AppProtection's encrypted key file and the design-time factory's
                // database path.
                var appDataFolder = Path.Combine(programDataFolder, "EclipseSmartHub");
                Log.Information("=== ApplicationDbContext: Application data folder: {AppDataFolder} ===", appDataFolder);

                string dbPath = Path.Combine(appDataFolder, "EclipseClientServiceDb.db");
                Log.Information("=== ApplicationDbContext: Database path: {DbPath} ===", dbPath);

                string directoryPath = appDataFolder;
                Log.Information("=== ApplicationDbContext: Directory path: {DirectoryPath} ===", directoryPath);

                // Always ensure directory exists with proper error handling
                if (!Directory.Exists(directoryPath))
                {
                    Log.Information("=== ApplicationDbContext: Directory does not exist, creating: {DirectoryPath} ===", directoryPath);
                    // CreateDirectory does nothing when the folder exists; the check only picks
                    // which message is logged.
                    Directory.CreateDirectory(directoryPath);
                    Log.Information("=== ApplicationDbContext: Created database directory: {DirectoryPath} ===", directoryPath);
                }
                else
                {
                    Log.Information("=== ApplicationDbContext: Directory already exists: {DirectoryPath} ===", directoryPath);
                }

                // Check if database file exists and log its state
                if (File.Exists(dbPath))
                {
                    var fileInfo = new FileInfo(dbPath);
                    Log.Information("=== ApplicationDbContext: Database file exists. Size: {FileSize} bytes, Last modified: {LastModified} ===",
                        fileInfo.Length, fileInfo.LastWriteTime);
                }
                else
                {
                    Log.Information("=== ApplicationDbContext: Database file does not exist. Will be created. ===");
                }

                Log.Information("=== ApplicationDbContext: Creating SQLite connection string ===");
                // ReadWriteCreate makes SQLite create the file on first open, not at this point.
                string conString = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder
                {
                    DataSource = dbPath,
                    Mode = Microsoft.Data.Sqlite.SqliteOpenMode.ReadWriteCreate
                }.ToString();

                Log.Information("=== ApplicationDbContext: Connection string configured: {ConnectionString} ===", conString);

                Log.Information("=== ApplicationDbContext: Configuring SQLite with connection string ===");
                optionsBuilder.UseSqlite(conString);
                Log.Information("=== ApplicationDbContext: SQLite connection configured successfully ===");
                Log.Information("=== ApplicationDbContext: Setting up database file permissions ===");
                // On a first run the file does not exist yet, so permissions are only applied by a
                // later context once it does.
                EnsureDatabaseFilePermissions(dbPath);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "=== ApplicationDbContext: CRITICAL ERROR - Failed to configure database context ===");
                Log.Error(ex, "=== ApplicationDbContext: Exception details: {ExceptionDetails} ===", ex.ToString());
                // Rethrown after logging so a configuration failure still stops context creation.
                throw;
            }
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Table name and required columns must match the migrations. Changing them without a
            // new migration makes the model and snapshot disagree.
            modelBuilder.Entity<ServerConnection>().ToTable("ServerConnections");
            // as the migrations' model snapshot has them
            modelBuilder.Entity<ServerConnection>().Property(s => s.ServerName).IsRequired();
            modelBuilder.Entity<ServerConnection>().Property(s => s.ServerUrl).IsRequired();
            Log.Debug("Database model configured");
        }

        /// <summary>
        /// Ensures that the database file has correct permissions for reading and writing,
        /// especially on Windows systems where file permissions may be restricted.
        /// </summary>
        /// <param name="dbPath">Path to the database file</param>
        private void EnsureDatabaseFilePermissions(string dbPath)
        {
            try
            {
                // Check if we're on Windows platform
                if (!OperatingSystem.IsWindows())
                {
                    Log.Debug("=== ApplicationDbContext: Skipping permission setup on non-Windows platform ===");
                    return;
                }

                Log.Information("=== ApplicationDbContext: Ensuring database file permissions for: {DbPath} ===", dbPath);
                if (!File.Exists(dbPath))
                {
                    Log.Information("=== ApplicationDbContext: Database file does not exist yet, will set permissions after creation ===");
                    return;
                }

                // On Windows, set permissions that allow the current user to read/write
                var fileInfo = new FileInfo(dbPath);
                var fileSecurity = fileInfo.GetAccessControl();

                // Allow the current user to read and write the database file
                var currentUser = System.Security.Principal.WindowsIdentity.GetCurrent().User;
                // For files, ListDirectory, CreateFiles and ExecuteFile share bits with ReadData,
                // WriteData and Traverse. The rule therefore grants reading and writing data, but
                // not Delete.
                var accessRule = new System.Security.AccessControl.FileSystemAccessRule(
                        currentUser,
                        System.Security.AccessControl.FileSystemRights.ListDirectory | System.Security.AccessControl.FileSystemRights.CreateFiles | System.Security.AccessControl.FileSystemRights.AppendData
                        | System.Security.AccessControl.FileSystemRights.ReadExtendedAttributes | System.Security.AccessControl.FileSystemRights.WriteExtendedAttributes |
                        System.Security.AccessControl.FileSystemRights.ExecuteFile | System.Security.AccessControl.FileSystemRights.ReadAttributes |
                        System.Security.AccessControl.FileSystemRights.WriteAttributes | System.Security.AccessControl.FileSystemRights.ReadPermissions,
                        System.Security.AccessControl.AccessControlType.Allow);

                // SetAccessRule replaces this user's existing Allow rules with this one rather
                // than merging them.
                fileSecurity.SetAccessRule(accessRule);

                // Apply the new permissions
                fileInfo.SetAccessControl(fileSecurity);

                Log.Information("=== ApplicationDbContext: Database file permissions set successfully ===");
            }
            catch (Exception permissionEx)
            {
                Log.Warning(permissionEx, "=== ApplicationDbContext: Failed to set database file permissions: {ExceptionMessage} ===",
                    permissionEx.Message);
                // Don't throw here - database might still work with existing permissions
            }
        }
    }
}
