using EncryptionUtility.Configs;

namespace EncryptionUtility.Contracts
{
    public interface IConfigureEncryptionUtil
    {
        /// <summary>
        /// Returns the value indicates whether the AESEncryption is configued.
        /// </summary>
        bool IsConfigured { get; }

        /// <summary>
        /// Returns the current configuration
        /// </summary>
        EncryptionConfigBase Configuration { get; }

        /// <summary>
        /// Configures the util.
        /// </summary>
        /// <param name="configuration">Required. AES encryption configuration</param>
        void Configure(EncryptionConfigBase configuration);
    }
}
