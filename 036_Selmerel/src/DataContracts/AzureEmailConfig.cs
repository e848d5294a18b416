/*
 * Holds email sending settings. ApiKey is init-only and is kept inside an EncryptedString set
 * through E; the getter returns its Value, or null if it was never set.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public class AzureEmailConfig
{
    private readonly EncryptedString _apiKey;

    public string ApiKey
    {
        get { return _apiKey?.Value; }
        init
        {
            try
            {
                _apiKey = new EncryptedString { E = value };
            }
            catch
            {
                if (_apiKey != null) _apiKey.Value = value;
            }
        }
    }

    public string SenderEmailAddress { get; set; }
}
