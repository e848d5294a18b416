namespace Selmerel.DataContracts.AI;

/// <summary>
/// Defines operations related to managing files used for large language models (LLMs).
/// </summary>
public interface ILLMFileService
{
    /// <summary>
    /// Uploads raw file bytes to the provider and returns the provider's file record.
    /// </summary>
    Task<LLMFile> UploadFileAsync(byte[] fileData, string fileName, ILLMConnection connection,
        CancellationToken token, AiSdkOptions options = null);

    /// <summary>
    /// Looks up a file by the provider's own file ID.
    /// </summary>
    Task<LLMFile> GetFileAsync(string fileId, ILLMConnection connection, CancellationToken token, AiSdkOptions options = null);

    Task<List<LLMFile>> ListFilesAsync(ILLMConnection connection, CancellationToken token, AiSdkOptions options = null);
    
    Task DeleteFileAsync(string fileId, ILLMConnection connection, CancellationToken token, AiSdkOptions options = null);
}
