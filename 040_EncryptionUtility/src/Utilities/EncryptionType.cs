namespace EncryptionUtility.Utilities
{
    /// <summary>
    /// Supported Encryption Types
    /// </summary>
    public enum EncryptionType
    {
        AES = 1
    }
}
