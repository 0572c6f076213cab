/*
 * Encrypts and decrypts strings with Triple DES, using a key and IV built from fixed strings.
 * Encryption turns UTF-8 bytes into one final transform, then into Base64, and decryption undoes
 * those steps in reverse order. Both methods must build the same key and IV, or decryption fails.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

internal static class TripleDesHelper
{
    internal static string EncryptTripleDes(string connectionString)
    {
        using var tdes = new TripleDESCryptoServiceProvider();
        // Each character is cast to one byte, so 24 characters give a 24-byte key.
        var key = "123456781234567812345678".Select(c => (byte)c).ToArray();
        // Eight characters give an 8-byte IV, which matches the 8-byte Triple DES block size.
        var initVector = "12345678".Select(c => (byte)c).ToArray();
        using var encryptor = tdes.CreateEncryptor(key, initVector);

        var connectionStringBytes = Encoding.UTF8.GetBytes(connectionString);

        // With the provider's default PKCS7 padding, a 10-byte input becomes 16 bytes, which is 24
        // Base64 characters; an 8-byte input gains a full padding block and also becomes 16 bytes.
        var encryptedConnectionString = encryptor.TransformFinalBlock(connectionStringBytes, 0, connectionStringBytes.Length);
        return Convert.ToBase64String(encryptedConnectionString);
    }

    internal static string DecryptTripleDes(string protectedConnectionString)
    {
        using var tdes = new TripleDESCryptoServiceProvider();
        var key = "123456781234567812345678".Select(c => (byte)c).ToArray();
        var initVector = "12345678".Select(c => (byte)c).ToArray();
        using var decryptor = tdes.CreateDecryptor(key, initVector);

        var connectionStringBytes = Convert.FromBase64String(protectedConnectionString);

        var decryptedConnectionString = decryptor.TransformFinalBlock(connectionStringBytes, 0, connectionStringBytes.Length);

        return Encoding.UTF8.GetString(decryptedConnectionString);
    }
}
