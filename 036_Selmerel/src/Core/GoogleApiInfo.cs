/*
 * Holds Google sign-in settings. The copy constructor creates a new EncryptedString from the
 * source secret's value rather than sharing the source's object.
 */
namespace Selmerel.Core;

[Serializable]
public class GoogleApiInfo : IExternalAuthInfo
{
    public string ApiKey;
    public EncryptedString ApiSecret = new();

    public GoogleApiInfo() { }
    
    public GoogleApiInfo(GoogleApiInfo source)
    {
        Enabled = source.Enabled;
        ApiKey = source.ApiKey;
        ApiSecret = new EncryptedString { Value = source.ApiSecret.Value };
    }

    public bool Enabled { get; set; }
}
