/*
 * Encrypts and decrypts short strings with AES in ECB mode with PKCS7 padding through
 * BouncyCastle, producing and accepting Base64 text. Both directions derive the same 32-byte key
 * from the key string. A value therefore decrypts only with a key whose first 32 UTF-8 bytes match
 * the key used to encrypt it.
 */
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Serilog;
using System.Text;

namespace BRIRITOR.Eclipse.SmartHub.Common.Helpers;

public static class EncryptionService
{
    public static string EncryptResourceObjectId(string message, string encryptionKey)
    {
        if (string.IsNullOrWhiteSpace(message))
            throw new ArgumentNullException(nameof(message));
        if (string.IsNullOrWhiteSpace(encryptionKey))
            throw new ArgumentNullException("Secret key");

        var keyBytes = ConvertGuidToAesKey(encryptionKey);
        var keyParameter = ParameterUtilities.CreateKeyParameter("AES", keyBytes);

        var cipher = CipherUtilities.GetCipher("AES/ECB/PKCS7Padding");
        cipher.Init(forEncryption: true, keyParameter);

        byte[] messageBytes = Encoding.UTF8.GetBytes(message);
        return Convert.ToBase64String(cipher.DoFinal(messageBytes));
    }

    public static string DecryptResourceObjectId(string message, string encryptionKey)
    {
        if (string.IsNullOrWhiteSpace(message))
            throw new ArgumentNullException(nameof(message));
        if (string.IsNullOrWhiteSpace(encryptionKey))
            throw new ArgumentNullException("Secret key");

        var keyBytes = ConvertGuidToAesKey(encryptionKey);
        var keyParameter = ParameterUtilities.CreateKeyParameter("AES", keyBytes);
        
        var cipher = CipherUtilities.GetCipher("AES/ECB/PKCS7Padding");
        cipher.Init(forEncryption: false, keyParameter);

        try
        {
            // Invalid Base64 becomes a generic exception. Other decryption failures, such as bad
            // padding from a wrong key, come from the cipher unchanged.
            var plaintextBytes = cipher.DoFinal(Convert.FromBase64String(message));
            return Encoding.UTF8.GetString(plaintextBytes);
        }
        catch (FormatException)
        {
            throw new Exception("Invalid request");
        }
    
    }

    /// <summary>
    /// Takes the key's UTF-8 bytes, cut or zero-padded to 32 bytes for AES-256. A 36-character GUID
    /// with dashes keeps its first 32 characters, while a 10-character key is followed by 22 zero
    /// bytes.
    /// </summary>
    private static byte[] ConvertGuidToAesKey(string guidString)
    {
        byte[] guidBytes = Encoding.UTF8.GetBytes(guidString);
        byte[] keyBytes = new byte[32];
        Array.Copy(guidBytes, keyBytes, Math.Min(guidBytes.Length, 32));
        return keyBytes;
    }
}
