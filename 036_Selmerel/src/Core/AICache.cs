/*
 * Holds a cached AI result alongside a hashed form of its input data, and keeps the prompt only in
 * encrypted form. Assigning ParameterizedPrompt, or passing a prompt to the three-argument
 * constructor, runs it through Encrypt.DoEncrypt. Reading the property returns the stored
 * ciphertext, and GetDecryptedParameterziedPrompt turns it back into plain text.
 * AiCacheResponseModel pairs a cache row with a flag saying whether it came from a hit.
 */
using Selmerel.Core;

namespace Selmerel.Core;

[Serializable]
[PersistableTable(TableName = "AiCache")]
public class AiCache
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
    public long CacheId { get; set; }

    /// <summary>
    /// Backing store for the ciphertext, excluded from persistence so that only the public column
    /// is mapped.
    /// </summary>
    [property: PersistableColumnIgnore]
    private string _parameterizedPrompt { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string ParameterizedPrompt
    {
        get => _parameterizedPrompt;
        // Every assignment encrypts the incoming value, so the getter returns ciphertext rather
        // than what was assigned.
        set => SetEncryptedParameterziedPrompt(value);
    }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string HashedData { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string Result { get; set; }

    public AiCache() {}

    public AiCache(string parameterizedPrompt, string hashedData, string result)
    {
        HashedData = hashedData;
        Result = result;

        SetEncryptedParameterziedPrompt(parameterizedPrompt);
    }

    public AiCache(AiCache other)
    {
        HashedData = other.HashedData;
        Result = other.Result;

        // The copy takes the source's already encrypted prompt as it is.
        // Decrypting the copy therefore yields the plain prompt.
        _parameterizedPrompt = other._parameterizedPrompt;
    }

    public string GetDecryptedParameterziedPrompt()
    {
        return Encrypt.Decrypt(_parameterizedPrompt);
    }

    public void SetEncryptedParameterziedPrompt(string parameterizedPrompt)
    {
        _parameterizedPrompt = Encrypt.DoEncrypt(parameterizedPrompt);
    }
}

public class AiCacheResponseModel
{
    public AiCache CacheObject { get; private set; }

    public bool IsCacheHit { get; private set; }

    public AiCacheResponseModel(AiCache cacheObject, bool isCacheHit)
    {
        CacheObject = cacheObject;
        IsCacheHit = isCacheHit;
    }
}
