using System.Security.Cryptography;
using Microsoft.Extensions.Configuration;

namespace BRIRITOR.Eclipse.Shared.Providers
{
    /// <summary>
    /// Configuration source for an encrypted settings file: JSON protected with DPAPI for the local machine
    /// (the .enc format AppProtection writes). Its keys read like those of a JSON file, e.g. Passwords:NamedPipePasscode.
    /// </summary>
    public class EncFileConfigurationSource : FileConfigurationSource
    {
        public EncFileConfigurationSource(string filePath, bool reloadOnChange)
        {
            Path = filePath;
            ReloadOnChange = reloadOnChange;
            // With an absolute path, this points FileProvider at the file's folder and trims Path
            // to the file name, which reload watching relies on.
            ResolveFileProvider();
        }

        public override IConfigurationProvider Build(IConfigurationBuilder builder)
        {
            // Fills in a missing file provider and load-exception handler from the builder before
            // the provider is made.
            EnsureDefaults(builder);
            return new EncFileConfigurationProvider(this);
        }
    }

    /// <summary>
    /// Reads the file of an <see cref="EncFileConfigurationSource"/>: unprotects it, then reads it as JSON.
    /// </summary>
    public class EncFileConfigurationProvider : FileConfigurationProvider
    {
        public EncFileConfigurationProvider(EncFileConfigurationSource source) : base(source)
        {
        }

        public override void Load(Stream stream)
        {
            using var buffer = new MemoryStream();
            // Unprotect takes a whole byte array, so the stream is buffered first.
            stream.CopyTo(buffer);
            var json = ProtectedData.Unprotect(buffer.ToArray(), null, DataProtectionScope.LocalMachine);

            var configuration = new ConfigurationBuilder().AddJsonStream(new MemoryStream(json)).Build();
            // Section entries such as Passwords have null values and are dropped. Keys compare
            // case-insensitively, like other configuration providers.
            Data = configuration.AsEnumerable()
                .Where(pair => pair.Value is not null)
                .ToDictionary(pair => pair.Key, pair => pair.Value, StringComparer.OrdinalIgnoreCase);
        }
    }
}
