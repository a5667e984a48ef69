using System;
using System.Security.Cryptography;

namespace Obvodex.Epic.Net
{
    /// <summary>
    /// TripleDES transforms that also take the keys TripleDES calls weak, CBC with PKCS7 padding.
    /// </summary>
    internal static class TripleDESExtensions
    {
        public static ICryptoTransform CreateWeakEncryptor(this TripleDESCryptoServiceProvider provider, byte[] key, byte[] iv)
        {
            return Create(provider, key, iv, true);
        }

        public static ICryptoTransform CreateWeakDecryptor(this TripleDESCryptoServiceProvider provider, byte[] key, byte[] iv)
        {
            return Create(provider, key, iv, false);
        }

        /// <summary>
        /// A key is weak when its first and second, or second and third, 8-byte parts are equal.
        /// Encrypt-decrypt-encrypt then cancels out to single DES with the part left over: the
        /// third when the first two match, the first when the last two do.
        /// </summary>
        private static ICryptoTransform Create(TripleDESCryptoServiceProvider provider, byte[] key, byte[] iv, bool encrypt)
        {
            SymmetricAlgorithm algorithm = provider;
            if (TripleDES.IsWeakKey(key))
            {
                bool firstTwoMatch = true;
                for (int i = 0; i < 8; i++)
                {
                    firstTwoMatch &= key[i] == key[i + 8];
                }
                byte[] single = new byte[8];
                Array.Copy(key, firstTwoMatch ? 16 : 0, single, 0, 8);
                key = single;
                algorithm = new DESCryptoServiceProvider();
            }
            algorithm.Mode = CipherMode.CBC;
            algorithm.Padding = PaddingMode.PKCS7;
            return encrypt ? algorithm.CreateEncryptor(key, iv) : algorithm.CreateDecryptor(key, iv);
        }
    }
}
