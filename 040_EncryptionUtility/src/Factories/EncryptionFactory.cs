#region using

using EncryptionUtility.Contracts;
using EncryptionUtility.Utilities;
using System.ComponentModel;

#endregion

namespace EncryptionUtility.Factories
{
    /// <summary>
    /// Factory to instantiate the proper encryption utility
    /// </summary>
    public static class EncryptionFactory
    {
        #region public methods

        /// <summary>
        /// Returns the encryption object defined by <paramref name="encryptionType"/>
        /// </summary>
        /// <param name="encryptionType">Required. The encryption type</param>
        /// <returns></returns>
        public static IEncryptionUtil GetEncryptionUtil(EncryptionType encryptionType)
        {
            IEncryptionUtil encryptionUtil = null;
            if (encryptionType == EncryptionType.AES)
            {
                encryptionUtil = AESEncryption.GetInstance();
            }
            else
            {
                throw new InvalidEnumArgumentException($@"{nameof(encryptionType)} is invalid.");
            }

            return encryptionUtil;
        }

        #endregion public methods
    }
}
