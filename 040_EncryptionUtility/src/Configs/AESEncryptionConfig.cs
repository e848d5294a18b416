#region References


#endregion References

namespace EncryptionUtility.Configs
{
    /// <summary>
    /// Holds AES encryption configurations
    /// </summary>
    public class AESEncryptionConfig : EncryptionConfigBase
    {
        /// <summary>
        /// Returns the size of IV for AES encryption in terms of byte
        /// </summary>
        public const int IV_SizeInBytes = 16;
        #region public properties

        /// <summary>
        /// Gets or sets the key for AES encryption.
        /// Valid sizes = 16 or 32 bytes.
        /// </summary>
        public byte[] Key { get; set; }

        /// <summary>
        /// Gets or sets the Iv for AES encryption.
        /// Valid sizes = 16 bytes.
        /// </summary>
        public byte[] IV { get; set; }

        /// <summary>
        /// Gets or sets whether an IV should be created automatically.
        /// The default is false.
        /// </summary>
        public bool AutoGenerateIV { get; set; }
        #endregion public properties
    }
}
