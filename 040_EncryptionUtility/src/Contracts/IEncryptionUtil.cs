namespace EncryptionUtility.Contracts
{
    public interface IEncryptionUtil : IConfigureEncryptionUtil
    {
        /// <summary>
        /// Encrypts the plain text.
        /// </summary>
        /// <param name="text">Required. The plain text to be encrypted</param>
        /// <returns>Encrypted bytes</returns>
        byte[] Encrypt(string text);

        /// <summary>
        /// Desrypts the encrypted bytes.
        /// </summary>
        /// <param name="encryptedData">Required. The encrypted bytes</param>
        /// <returns></returns>
        string Decrypt(byte[] encryptedData);
    }
}
