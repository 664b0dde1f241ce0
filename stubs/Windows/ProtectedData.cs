// Stand-in for DPAPI (System.Security.Cryptography.ProtectedData) on non-Windows builds: AES-GCM with a key
// derived from this machine's /etc/machine-id, the scope and the entropy, so data is bound to this machine.
using System.Text;

namespace System.Security.Cryptography;

public enum DataProtectionScope
{
    CurrentUser = 0,
    LocalMachine = 1,
}

public static class ProtectedData
{
    private const int NonceSize = 12;
    private const int TagSize = 16;

    public static byte[] Protect(byte[] userData, byte[]? optionalEntropy, DataProtectionScope scope)
    {
        var nonce = RandomNumberGenerator.GetBytes(NonceSize);
        var result = new byte[NonceSize + TagSize + userData.Length];
        using var aes = new AesGcm(Key(optionalEntropy, scope), TagSize);
        aes.Encrypt(nonce, userData, result.AsSpan(NonceSize + TagSize), result.AsSpan(NonceSize, TagSize));
        nonce.CopyTo(result, 0);
        return result;
    }

    public static byte[] Unprotect(byte[] encryptedData, byte[]? optionalEntropy, DataProtectionScope scope)
    {
        if (encryptedData.Length < NonceSize + TagSize)
            throw new CryptographicException("The data is invalid.");
        var plain = new byte[encryptedData.Length - NonceSize - TagSize];
        using var aes = new AesGcm(Key(optionalEntropy, scope), TagSize);
        aes.Decrypt(encryptedData.AsSpan(0, NonceSize), encryptedData.AsSpan(NonceSize + TagSize),
            encryptedData.AsSpan(NonceSize, TagSize), plain);
        return plain;
    }

    private static byte[] Key(byte[]? entropy, DataProtectionScope scope)
    {
        var machineId = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
        // The scope only changes the hashed text, so the key comes from the machine id and user
        // name alone, whereas Windows DPAPI draws on a secret tied to the user's or machine's
        // credentials.
        var scopeOwner = scope == DataProtectionScope.CurrentUser ? Environment.UserName : string.Empty;
        return SHA256.HashData([.. Encoding.UTF8.GetBytes($"{machineId}|{scope}|{scopeOwner}|"), .. entropy ?? []]);
    }
}
