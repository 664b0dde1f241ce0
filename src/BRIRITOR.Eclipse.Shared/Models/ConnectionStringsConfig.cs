/*
 * Maps connection string names to their values, starting empty.
 */
namespace BRIRITOR.Eclipse.Shared.Models;

public class ConnectionStringsConfig
{
    public Dictionary<string, string> ConnectionStrings { get; set; } = [];
}
