// Stands in for Windows DPAPI (System.Security.Cryptography.ProtectedData), which throws on Linux: AES-GCM with a key
// derived (HKDF-SHA256) from the user name, the scope and the entropy. A wrong entropy, user or scope fails the
// authenticity check with a CryptographicException.
using System.Text;

namespace System.Security.Cryptography
{
    public enum DataProtectionScope
    {
        /// <summary>
        /// Only CurrentUser exists in this stub, while the .NET enum also has LocalMachine, so code
        /// that names LocalMachine will not compile against it.
        /// </summary>
        CurrentUser
    }

    public static class ProtectedData
    {
        private const int NonceSize = 12;
        private const int TagSize = 16;

        public static byte[] Protect(byte[] userData, byte[] optionalEntropy, DataProtectionScope scope)
        {
            ArgumentNullException.ThrowIfNull(userData);
            byte[] nonce = RandomNumberGenerator.GetBytes(NonceSize);
            byte[] tag = new byte[TagSize];
            byte[] cipher = new byte[userData.Length];
            using (var aes = new AesGcm(DeriveKey(optionalEntropy, scope), TagSize))
                aes.Encrypt(nonce, userData, cipher, tag);
            byte[] result = new byte[NonceSize + TagSize + cipher.Length];
            nonce.CopyTo(result, 0);
            tag.CopyTo(result, NonceSize);
            cipher.CopyTo(result, NonceSize + TagSize);
            return result;
        }

        public static byte[] Unprotect(byte[] encryptedData, byte[] optionalEntropy, DataProtectionScope scope)
        {
            ArgumentNullException.ThrowIfNull(encryptedData);
            if (encryptedData.Length < NonceSize + TagSize)
                throw new CryptographicException("The data is not protected data.");
            byte[] plain = new byte[encryptedData.Length - NonceSize - TagSize];
            using (var aes = new AesGcm(DeriveKey(optionalEntropy, scope), TagSize))
                aes.Decrypt(encryptedData.AsSpan(0, NonceSize), encryptedData.AsSpan(NonceSize + TagSize), encryptedData.AsSpan(NonceSize, TagSize), plain);
            return plain;
        }

        private static byte[] DeriveKey(byte[] entropy, DataProtectionScope scope)
        {
            return HKDF.DeriveKey(HashAlgorithmName.SHA256, Encoding.UTF8.GetBytes(Environment.UserName), 32, entropy ?? Array.Empty<byte>(),
                Encoding.UTF8.GetBytes("ProtectedData." + scope));
        }
    }
}
