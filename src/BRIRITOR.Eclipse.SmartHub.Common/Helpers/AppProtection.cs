/*
 * Creates, stores and loads two random passcodes, one for the database and one for the named pipe.
 * The passcodes are serialized as JSON, encrypted with Windows DPAPI at machine scope and written
 * to a file under the machine-wide program data folder. AppProtectionInitialize makes sure a
 * usable file exists and then loads it. The two getters return the cached values and, if nothing
 * is cached yet, load the file themselves under the same lock. A file of one byte or less is
 * replaced with new passcodes, and the old ones are lost.
 */
using Microsoft.Extensions.Hosting;
using Serilog;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace BRIRITOR.Eclipse.SmartHub.Common.Helpers;

public static class AppProtection
{
    public const string Passwords = "Passwords";
    public const string DBPasscode = "DatabasePasscode";
    public const string NamedPipePasscode = "NamedPipePasscode";
    /// <summary>
    /// Null until the first successful load. The getters read it first without the lock and take
    /// the lock only when it is null or lacks the key.
    /// </summary>
    private static SmartHubPasswords? _smartHubPasswords = null;
    private static readonly object _lock = new object();

    public static void AppProtectionInitialize(this IHostBuilder builder)
    {
        string destPath = GetEclipseSmartHubEncFile();

        lock (_lock)
        {
            // Check if file doesn't exist first
            if (!File.Exists(destPath))
            {
                CreateSmartHubEncFile(destPath);
            }
            // If file exists, check if it's valid
            else 
            {
                var fileContent = File.ReadAllBytes(destPath);
                // A file of zero or one byte is treated as damaged and is overwritten with fresh
                // passcodes before loading.
                if (fileContent.Length <= 1)
                {
                    CreateSmartHubEncFile(destPath);
                }
            }

            //load keys
            if (_smartHubPasswords is null)
            {
                InitializeSmartHubPasswords();
            }
        }
    }

    public static string GetNamedPipeKey()
    {
        string? value;
        if (_smartHubPasswords is not null && _smartHubPasswords.Passwords!.TryGetValue(NamedPipePasscode, out value))
        {
            return value;
        }

        // in case no initialization had occurred yet
        lock (_lock)
        {
            if (_smartHubPasswords is null)
            {
                InitializeSmartHubPasswords();
            }

            // The null-conditional yields a nullable bool, so comparing it with true covers both a
            // null cache and a missing key.
            if ((_smartHubPasswords?.Passwords.TryGetValue(NamedPipePasscode, out value)) == true)
            {
                return value;
            }
        }

        // Reached only when the decrypted dictionary has no named pipe entry, because a failed
        // load throws earlier.
        throw new InvalidOperationException("AppProtection not initialized. Please call AppProtectionInitialize() first.");
    }

    public static string GetDatabaseKey()
    {
        string? value;
        if (_smartHubPasswords is not null && _smartHubPasswords.Passwords!.TryGetValue(DBPasscode, out value))
        {
            return value;
        }

        // in case no initialization had occurred yet
        lock (_lock)
        {
            if (_smartHubPasswords is null)
            {
                InitializeSmartHubPasswords();
            }

            if ((_smartHubPasswords?.Passwords.TryGetValue(DBPasscode, out value)) == true)
            {
                return value;
            }
        }

        throw new InvalidOperationException("AppProtection not initialized. Please call AppProtectionInitialize() first.");
    }

    /// <summary>
    /// Every caller holds _lock around this call. It recreates a missing or damaged file, then
    /// decrypts the file and replaces the cached passcodes.
    /// </summary>
    private static void InitializeSmartHubPasswords()
    {
        string destPath = GetEclipseSmartHubEncFile();

        if (!File.Exists(destPath))
        {
            CreateSmartHubEncFile(destPath);
        }

        // Read existing file
        var fileContent = File.ReadAllBytes(destPath);

        // Check if file is empty or corrupted
        if (fileContent.Length <= 1)
        {
            Log.Warning("Encrypted configuration file is corrupted or empty, recreating file");
            CreateSmartHubEncFile(destPath);
            fileContent = File.ReadAllBytes(destPath);
        }

        // LocalMachine scope lets any account on this machine decrypt the file. Unprotect throws a
        // CryptographicException if the file was protected on another machine or has been altered.
        byte[] unprotectedData = ProtectedData.Unprotect(fileContent, null, DataProtectionScope.LocalMachine);
        //deserialize
        _smartHubPasswords = JsonSerializer.Deserialize<SmartHubPasswords>(Encoding.UTF8.GetString(unprotectedData))
            ?? throw new Exception("Cannot deserialize protected keys");
    }

    public static string GetEclipseSmartHubEncFile()
    {
        // The folder sits under the machine-wide program data location, so every account and
        // service on the machine uses the same file. CreateDirectory does nothing if the folder
        // already exists.
        var appDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EclipseSmartHub");
        Directory.CreateDirectory(appDataFolder);
        return Path.Combine(appDataFolder, "EclipseSmartHub.enc");
    }

    private static void CreateSmartHubEncFile(string destPath)
    {
        // Create new secure keys
        var passwords = new Dictionary<string, string>() {
            {DBPasscode, Guid.NewGuid().ToString().Replace("-", "")},
            {NamedPipePasscode, Guid.NewGuid().ToString().Replace("-", "")},
        };

        var smartHubPasswords = new SmartHubPasswords(passwords);

        //serialize to byte
        var json = JsonSerializer.Serialize(smartHubPasswords);

        if (json is null)
        {
            throw new Exception("Cannot create system file. Please contact BRIRITOR for support");
        }

        //encrypt
        byte[] protectedData = ProtectedData.Protect(Encoding.UTF8.GetBytes(json), null, DataProtectionScope.LocalMachine);

        //save to file
        File.WriteAllBytes(destPath, protectedData);
    }

    /// <summary>
    /// Shape of the JSON payload: one Passwords map from the key names above to their passcode
    /// strings.
    /// </summary>
    class SmartHubPasswords
    {
        public Dictionary<string, string> Passwords { get; set; }

        public SmartHubPasswords(Dictionary<string, string> passwords)
        {
            Passwords = passwords;
        }
    }
}
