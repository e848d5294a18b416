/*
 * Carries a fixed set of credential strings, each kept in its own private field and exposed
 * through an init-only property. Every init accessor hands a non-null value to EncryptedString as
 * E and stores the resulting Value. If that throws, the value given is stored unchanged, and null
 * passes through as null. Getters return whatever was stored, so readers cannot tell which path a
 * value took.
 */
using System.Text.Json.Serialization;

namespace Selmerel.Core;

/// <summary>
/// Each property can be assigned only while the object is being initialized, so the stored strings
/// are fixed once construction finishes.
/// </summary>
public class AzureKeyVaultSecretNames
{
    /// <summary>
    /// Each backing field holds either the decrypted text or the raw input when decryption failed,
    /// and is written only by the matching init accessor.
    /// </summary>
    private string _openAiOrgId;
    private string _openAiKey;
    private string _azureOpenAiKey;
    private string _anthropicKey;
    private string _llamaKey;
    private string _togetherKey;
    private string _gitBookOrgId;
    private string _gitBookKey;
    private string _selmerelBotAppkey;

	private string _selmerelBotAppSecret;
	private string _selmerelBotWebChatSecret;

	public string OpenAiOrgId
    {
        get =>
            _openAiOrgId;
        init
        {
            try
            {
                // Null short-circuits, so no EncryptedString is built for it; any other input is
                // treated as encrypted, and its Value is what gets stored.
                _openAiOrgId = value == null ? value : new EncryptedString { E = value }.Value;
            }
            catch
            {
                // Any exception from the decryption lands here. An input that EncryptedString
                // cannot turn into a Value is kept verbatim, and building the object does not fail
                // because of it.
                _openAiOrgId = value;
            }
        }
    }

    public string OpenAiKey
    {
        get =>
            _openAiKey;
        init
        {
            try
            {
                _openAiKey = value == null ? value : new EncryptedString { E = value }.Value;
            }
            catch
            {
                _openAiKey = value;
            }
        }
    }

    public string AzureOpenAiKey
    {
        get =>
            _azureOpenAiKey;
        init
        {
            try
            {
                _azureOpenAiKey = value == null ? value : new EncryptedString { E = value }.Value;
            }
            catch
            {
                _azureOpenAiKey = value;
            }
        }
    }

    public string AnthropicKey
    {
        get =>
            _anthropicKey;
        init
        {
            try
            {
                _anthropicKey = value == null ? value : new EncryptedString { E = value }.Value;
            }
            catch
            {
                _anthropicKey = value;
            }
        }
    }

    public string LlamaKey
    {
        get =>
            _llamaKey;
        init
        {
            try
            {
                _llamaKey = value == null ? value : new EncryptedString { E = value }.Value;
            }
            catch
            {
                _llamaKey = value;
            }
        }
    }

    public string TogetherKey
    {
        get =>
            _togetherKey;
        init
        {
            try
            {
                _togetherKey = value == null ? value : new EncryptedString { E = value }.Value;
            }
            catch
            {
                _togetherKey = value;
            }
        }
    }

    public string GitBookOrgId
    {
        get =>
            _gitBookOrgId;
        init
        {
            try
            {
                _gitBookOrgId = value == null ? value : new EncryptedString { E = value }.Value;
            }
            catch
            {
                _gitBookOrgId = value;
            }
        }
    }

    public string GitBookKey
    {
        get =>
            _gitBookKey;
        init
        {
            try
            {
                _gitBookKey = value == null ? value : new EncryptedString { E = value }.Value;
            }
            catch
            {
                _gitBookKey = value;
            }
        }
    }

    /// <summary>
    /// This property is backed by _selmerelBotAppkey. It uses the same decrypt-or-keep pattern as
    /// the others; because no accessor shares a helper, a change to the pattern must be repeated in
    /// each one.
    /// </summary>
    public string SelmerelBotAppKey
    {
        get =>
            _selmerelBotAppkey;
        init
        {
            try
            {
                _selmerelBotAppkey = value == null ? value : new EncryptedString { E = value }.Value;
            }
            catch
            {
                _selmerelBotAppkey = value;
            }
        }
    }

    public string SelmerelBotAppSecret
    {
        get =>
            _selmerelBotAppSecret;
        init
        {
            try
            {
                _selmerelBotAppSecret = value == null ? value : new EncryptedString { E = value }.Value;
            }
            catch
            {
                _selmerelBotAppSecret = value;
            }
        }
    }

    public string SelmerelBotWebChatSecret
    {
        get =>
            _selmerelBotWebChatSecret;
        init
        {
            try
            {
                // This is the last of the identical accessors; the catch below gives it the same
                // fallback to the raw value.
                _selmerelBotWebChatSecret = value == null ? value : new EncryptedString { E = value }.Value;
            }
            catch
            {
                _selmerelBotWebChatSecret = value;
            }
        }
    }
}
