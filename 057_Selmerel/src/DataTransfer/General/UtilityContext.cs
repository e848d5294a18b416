/*
 * Encrypts strings to bytes and decrypts bytes back to strings with AES. The key, IV and
 * auto-generate-IV flag are read from JaldaLinContext.Settings. The static constructor loads this
 * shared configuration once. Each call then gets a new utility from EncryptionFactory, reloads the
 * configuration if no key is loaded, configures the utility and hands the work to it.
 */
using System;
using EncryptionUtility.Configs;
using EncryptionUtility.Factories;
using EncryptionUtility.Utilities;
using Selmerel.Core;


namespace Selmerel.DataTransfer.General
{
    public static class UtilityContext
    {
        private static AESEncryptionConfig _encryptionConfig;
		static UtilityContext() 
        {
            LoadEncryptionConfig();
        }

        public static byte[] Encrypt(string text) 
        {
            var util = EncryptionFactory.GetEncryptionUtil(EncryptionType.AES);
            // A null key means the key setting was empty at the last load. The settings are read
            // again here, so a key that became available later takes effect.
            if (_encryptionConfig.Key == null)
            {
                LoadEncryptionConfig();
            }
            util.Configure(_encryptionConfig);
            return util.Encrypt(text);
        }

        public static string Decrypt(byte[] encryptedData) 
        {
            var util = EncryptionFactory.GetEncryptionUtil(EncryptionType.AES);
            if (_encryptionConfig.Key == null)
            {
                LoadEncryptionConfig();
            }
            util.Configure(_encryptionConfig);
            return util.Decrypt(encryptedData);
        }

        private static void LoadEncryptionConfig() {
            _encryptionConfig = new AESEncryptionConfig();
            var appSettings = JaldaLinContext.Settings;
            // The settings hold Base64 text. An empty value becomes null rather than an empty
            // array, and text that is not valid Base64 throws FormatException.
            _encryptionConfig.Key = string.IsNullOrEmpty(appSettings.Key_EncryptionSetting) ? null : Convert.FromBase64String(appSettings.Key_EncryptionSetting);
            _encryptionConfig.IV = string.IsNullOrEmpty(appSettings.IV_EncryptionSetting) ? null : Convert.FromBase64String(appSettings.IV_EncryptionSetting);
            _encryptionConfig.AutoGenerateIV = appSettings.AutoGenerateIV_EncryptionSetting;        
        }
    }
}
