using Microsoft.Extensions.Configuration;
using BRIRITOR.Eclipse.Shared.Providers;

namespace BRIRITOR.Eclipse.Shared.Extensions
{
    /// <summary>
    /// Provides extension methods for configuration management.
    /// </summary>
    public static class ConfigurationManagerExtensions
    {
        /// <summary>
        /// Adds an encrypted configuration file to the <see cref="IConfigurationBuilder"/>.
        /// </summary>
        /// <param name="manager">The <see cref="IConfigurationBuilder"/> to add the configuration file to.</param>
        /// <param name="filePath">The path to the configuration file.</param>
        /// <param name="reloadOnChange">Whether to reload the configuration file when it changes.</param>
        public static IConfigurationBuilder AddEncFile(this IConfigurationBuilder manager, string filePath, bool reloadOnChange = false)
        {
            // Only registers the source; the file is read when Build runs, and sources added later
            // override earlier ones on duplicate keys.
            manager.Add(new EncFileConfigurationSource(filePath, reloadOnChange));

            // Returns the same builder so calls can be chained.
            return manager;
        }
    }
}
