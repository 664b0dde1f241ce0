using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Configuration;
using Serilog;
using System;
using System.IO;

namespace BRIRITOR.Eclipse.SmartHub.Data.Entities
{
    /// <summary>
    /// Provides a factory for creating instances of the ApplicationDbContext for design-time services.
    /// </summary>
    public class ApplicationDbContextFactory : IDesignTimeDbContextFactory<ApplicationDbContext>
    {
        /// <summary>
        /// Null when the parameterless constructor is used, and passed to the context as is.
        /// </summary>
        private IConfiguration configuration;

        // the design-time tools create the factory with no arguments
        public ApplicationDbContextFactory()
        {
        }

        public ApplicationDbContextFactory(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// args from the tools are ignored. The path is fixed so migrations target the same file
        /// the running context opens.
        /// </summary>
        public ApplicationDbContext CreateDbContext(string[] args)
        {
            var optionsBuilder = new DbContextOptionsBuilder<ApplicationDbContext>();

            // Always use CommonApplicationData (ProgramData) folder to ensure consistency
            var programDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var appDataFolder = Path.Combine(programDataFolder, "EclipseSmartHub");
            var dbFilePath = Path.Combine(appDataFolder, "EclipseClientServiceDb.db");
            // Ensure directory exists
            if (!Directory.Exists(appDataFolder))
            {
                Directory.CreateDirectory(appDataFolder);
                Log.Information("Created database directory: {DirectoryPath}", appDataFolder);
            }

            Log.Information("Database path: {DatabasePath}", dbFilePath);

            Log.Information("Normalized database path: {NormalizedPath}", dbFilePath);

            optionsBuilder.UseSqlite(dbFilePath);

            // Set proper file permissions on Windows
            EnsureDatabaseFilePermissions(dbFilePath);

            Log.Debug("DbContext factory created successfully");
            return new ApplicationDbContext(optionsBuilder.Options, configuration);
        }

        /// <summary>
        /// Ensures that the database file has correct permissions for reading and writing,
        /// especially on Windows systems where file permissions may be restricted.
        /// </summary>
        /// <param name="dbPath">Path to the database file</param>
        private static void EnsureDatabaseFilePermissions(string dbPath)
        {
            // Same steps as ApplicationDbContext's copy; change both together.
            try
            {
                // Check if we're on Windows platform
                if (!OperatingSystem.IsWindows())
                {
                    Log.Debug("=== ApplicationDbContextFactory: Skipping permission setup on non-Windows platform ===");
                    return;
                }

                Log.Information("=== ApplicationDbContextFactory: Ensuring database file permissions for: {DbPath} ===", dbPath);
                // At design time before the first migration the file is missing, so this returns
                // without changing anything.
                if (!File.Exists(dbPath))
                {
                    Log.Information("=== ApplicationDbContextFactory: Database file does not exist yet, will set permissions after creation ===");
                    return;
                }

                // On Windows, set permissions that allow the current user to read/write
                var fileInfo = new FileInfo(dbPath);
                var fileSecurity = fileInfo.GetAccessControl();

                // Allow the current user to read and write the database file
                var currentUser = System.Security.Principal.WindowsIdentity.GetCurrent().User;
                // Same rights as in the context: read and write of the data for the current user,
                // replacing that user's earlier Allow rules.
                var accessRule = new System.Security.AccessControl.FileSystemAccessRule(
                    currentUser,
                    System.Security.AccessControl.FileSystemRights.ListDirectory | System.Security.AccessControl.FileSystemRights.CreateFiles | System.Security.AccessControl.FileSystemRights.AppendData
                    | System.Security.AccessControl.FileSystemRights.ReadExtendedAttributes | System.Security.AccessControl.FileSystemRights.WriteExtendedAttributes |
                    System.Security.AccessControl.FileSystemRights.ExecuteFile | System.Security.AccessControl.FileSystemRights.ReadAttributes |
                    System.Security.AccessControl.FileSystemRights.WriteAttributes | System.Security.AccessControl.FileSystemRights.ReadPermissions,
                    System.Security.AccessControl.AccessControlType.Allow);

                fileSecurity.SetAccessRule(accessRule);

                // Apply the new permissions
                fileInfo.SetAccessControl(fileSecurity);

                Log.Information("=== ApplicationDbContextFactory: Database file permissions set successfully ===");
            }
            catch (Exception permissionEx)
            {
                // Failure only logs a warning so design-time tooling carries on.
                Log.Warning(permissionEx, "=== ApplicationDbContextFactory: Failed to set database file permissions: {ExceptionMessage} ===",
                    permissionEx.Message);
                // Don't throw here - database might still work with existing permissions
            }
        }
    }
}
