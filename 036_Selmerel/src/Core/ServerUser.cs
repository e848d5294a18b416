namespace Selmerel.Core
{
    /// <summary>
    /// A user (or, with IsGroup, a group) of the domain that the server lets in, with its
    /// permissions. Names are kept encrypted when the settings are stored.
    /// </summary>
    [Serializable]
    public class ServerUser : ServerPermission
    {
        public EncryptedString DomainName { get; set; } = new EncryptedString();

        public EncryptedString Name { get; set; } = new EncryptedString();

        public bool IsGroup { get; set; }
    }
}
