/*
 * Produces an array of cryptographically random bytes of the requested length, which Configure
 * uses to create a 16-byte IV when AutoGenerateIV is set.
 */
#region References

using System;
using System.Security.Cryptography;

#endregion

namespace EncryptionUtility.Utilities
{
    public static class HelperFunctions
    {
        #region public methods

        /// <summary>
        /// Creates random bytes based on the <paramref name="byteCount"/>
        /// </summary>
        /// <param name="byteCount"></param>
        /// <returns>Random bytes</returns>
        public static byte[] GenerateRandomBytes(int byteCount)
        {
            // Zero or negative counts throw instead of returning an empty array.
            if (byteCount <= 0)
            {
                throw new ArgumentException(nameof(byteCount), $@"{nameof(byteCount)} must be greater than zero.");
            }
            var bytes = new byte[byteCount];
            using (var provider = new RNGCryptoServiceProvider())
            {
                provider.GetBytes(bytes);
            }
            return bytes;
        }

        #endregion public methods
    }
}
