/*
 * Encrypts strings to bytes and back with AES in CBC mode and PKCS7 padding, through one
 * process-wide instance created by the static constructor. Configure must succeed before Encrypt,
 * Decrypt or Configuration can be used. It validates the key and IV, may fill in a random IV, and
 * then sets the flag that the other members check. Each Encrypt or Decrypt call builds a fresh AES
 * object from the stored configuration, so both directions use the same key and IV, and the IV is
 * not written into the ciphertext.
 */
#region References

using System;
using System.IO;
using System.Security.Cryptography;
using EncryptionUtility.Configs;
using EncryptionUtility.Contracts;

#endregion

namespace EncryptionUtility.Utilities
{
    /// <summary>
    /// A helper class to provides AES encryption functionalities
    /// </summary>
    public class AESEncryption : IEncryptionUtil
    {
        #region member fields

        /// <summary>
        /// Every caller of GetInstance, including the factory, shares this object, so a Configure
        /// call from one caller replaces the key and IV for all of them.
        /// </summary>
        private static readonly AESEncryption _singletonInstance;

        private AESEncryptionConfig _configuration;

        /// <summary>
        /// Stays false until a configuration has passed validation; while it is false, Encrypt,
        /// Decrypt and the Configuration getter throw.
        /// </summary>
        private bool _isConfigured;

        #endregion member fields

        #region constructor / destructor

        //static constructor for singleton class instantiation
        static AESEncryption()
        {
            _singletonInstance = new AESEncryption();
        }

        // private constructor for singleton class
        private AESEncryption()
        {
        }

        /// <summary>
        /// Creates and returns the instance of the singlton AESEncryption class
        /// </summary>
        /// <returns></returns>
        public static AESEncryption GetInstance()
        {
            return _singletonInstance;
        }

        #endregion constructor / destructor

        #region IEncryptionUtil implementation

        /// <summary>
        /// Returns the value indicates whether the AESEncryption is configued.
        /// </summary>
        public bool IsConfigured
        {
            get => _isConfigured;
        }

        /// <summary>
        /// Returns the current configuration
        /// </summary>
        public EncryptionConfigBase Configuration
        {
            get
            {
                if (!_isConfigured)
                {
                    throw new InvalidOperationException($@"{nameof(Configure)} method must be called before accessing {nameof(Configuration)}.");
                }

                return _configuration;
            }
        }

        /// <summary>
        /// Configures the AESEncryption.
        /// </summary>
        /// <param name="configuration">Required. AES encryption configuration</param>
        public void Configure(EncryptionConfigBase configuration)
        {
            // Cleared first so that if validation throws, the utility is left unconfigured rather
            // than running on the previous settings.
            _isConfigured = false;
            if (ValidateConfiguration(configuration))
            {
                _configuration = configuration as AESEncryptionConfig;
                if (_configuration != null)
                {
                    // A new random 16-byte IV replaces any IV that was supplied and is stored on
                    // the config object, so a caller who needs to decrypt later must read it back
                    // through Configuration.
                    if (_configuration.AutoGenerateIV)
                    {
                        _configuration.IV = HelperFunctions.GenerateRandomBytes(AESEncryptionConfig.IV_SizeInBytes);
                    }
                    _isConfigured = true;
                }
            }
        }

        /// <summary>
        /// Desrypts the encrypted bytes.
        /// </summary>
        /// <param name="encryptedData">Required. The encrypted bytes</param>
        /// <returns></returns>
        public string Decrypt(byte[] encryptedData)
        {
            if (!_isConfigured)
            {
                throw new InvalidOperationException($@"{nameof(Configure)} method must be called before {nameof(Decrypt)} method.");
            }

            if (encryptedData == null || encryptedData.Length == 0)
            {
                throw new ArgumentNullException($@"{nameof(encryptedData)}", $@"{nameof(encryptedData)} can not be null or empty");
            }

            string decryptedText;
            // The data must have been produced with the same key and IV, since only raw cipher
            // blocks are stored. Its length must be a whole number of 16-byte blocks for CBC with
            // PKCS7 padding to decrypt it.
            using (Aes aes = GetAESManagedWithInitialValues())
            {
                ICryptoTransform cryptoTransform = aes.CreateDecryptor(aes.Key, aes.IV);
                using (MemoryStream memoryStream = new MemoryStream(encryptedData))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read))
                    {
                        using (StreamReader streamReader = new StreamReader(cryptoStream))
                        {
                            // StreamReader decodes as UTF-8 by default, matching what StreamWriter
                            // writes in Encrypt.
                            decryptedText = streamReader.ReadToEnd();
                        }
                    }
                }
            }
            return decryptedText;
        }

        /// <summary>
        /// Encrypts the plain text.
        /// </summary>
        /// <param name="text">Required. The plain text to be encrypted</param>
        /// <returns></returns>
        public byte[] Encrypt(string text)
        {
            if (!_isConfigured)
            {
                throw new InvalidOperationException($@"{nameof(Configure)} method must be called before {nameof(Encrypt)} method.");
            }

            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException($@"{nameof(text)}", $@"{nameof(text)} can not be empty.");
            }

            byte[] encrypted = null;
            using (Aes aes = GetAESManagedWithInitialValues())
            {
                ICryptoTransform cryptoTransform = aes.CreateEncryptor(aes.Key, aes.IV);
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                    {
                        using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
                        {
                            // PKCS7 always adds padding, so the output is the UTF-8 length rounded
                            // up to the next multiple of 16: "hello" is 5 bytes and gives 16,
                            // while a 16-byte text gives 32.
                            streamWriter.Write(text);
                        }
                    }
                    // Read only after the CryptoStream has been disposed, because disposing it
                    // writes the final padded block; ToArray still works on the MemoryStream that
                    // was closed with it.
                    encrypted = memoryStream.ToArray();
                }
            }
            return encrypted;
        }

        #endregion IEncryptionUtil implementation

        #region private methods

        /// <summary>
        /// Returns an AES object with key and IV initiated.
        /// </summary>
        /// <returns></returns>
        private Aes GetAESManagedWithInitialValues()
        {
            // A new object is made per call and disposed by the caller's using block; a 16-byte
            // key selects AES-128 and a 32-byte key selects AES-256.
            return new AesManaged
            {
                Key = _configuration.Key,
                IV = _configuration.IV,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7
            };
        }

        /// <summary>
        /// Validates the provided AES configuration
        /// </summary>
        /// <param name="configuration"></param>
        private bool ValidateConfiguration(EncryptionConfigBase configuration)
        {
            // A null argument and a configuration of another type both end here, since the as cast
            // yields null for either.
            var aesEncryptionConfig = configuration as AESEncryptionConfig;
            if (aesEncryptionConfig == null)
            {
                throw new ArgumentNullException(nameof(configuration), $@"{nameof(configuration)} can not be null.");
            }
            if (aesEncryptionConfig.Key == null)
            {
                throw new ArgumentException(nameof(aesEncryptionConfig.Key), $@"{nameof(aesEncryptionConfig.Key)} can not be null or empty");
            }
            int keyByteLength = aesEncryptionConfig.Key.Length;
            // Only 16- or 32-byte keys pass; a 24-byte key is rejected here.
            if (keyByteLength != 16 && keyByteLength != 32)
            {
                throw new ArgumentException(nameof(aesEncryptionConfig.Key), $@"{nameof(aesEncryptionConfig.Key)} has invalid length ({aesEncryptionConfig.Key.Length}). Key with length of 16 or 32 is valid.");
            }
            // A missing IV is accepted only when AutoGenerateIV is set.
            if (aesEncryptionConfig.IV == null || aesEncryptionConfig.IV.Length == 0)
            {
                if (!aesEncryptionConfig.AutoGenerateIV)
                {
                    throw new ArgumentException(nameof(aesEncryptionConfig.IV), $@"{nameof(aesEncryptionConfig.IV)} can not be null or empty, either set {nameof(aesEncryptionConfig.AutoGenerateIV)} to true or provide valid value for IV.");
                }
            }
            // Any non-null IV must be exactly 16 bytes, even when AutoGenerateIV will replace it,
            // so an empty array fails here while null passes.
            if (aesEncryptionConfig.IV != null)
            {
                keyByteLength = aesEncryptionConfig.IV.Length;
                if (keyByteLength != AESEncryptionConfig.IV_SizeInBytes)
                {
                    throw new ArgumentException(nameof(aesEncryptionConfig.IV), $@"{nameof(aesEncryptionConfig.IV)} has invalid length ({aesEncryptionConfig.IV.Length}). IV with length of {AESEncryptionConfig.IV_SizeInBytes} is valid.");
                }
            }

            // Every failed check throws, so reaching here means the configuration is usable.
            return true;
        }

        #endregion private methods
    }
}
