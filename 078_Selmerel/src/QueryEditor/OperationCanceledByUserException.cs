using System;

namespace Selmerel.QueryEditor;

/// <summary>
/// A copy cancelled by the user, with how many of its files were copied before it stopped.
/// </summary>
public class OperationCanceledByUserException : OperationCanceledException
{
    public int CopiedFiles { get; }
    public int TotalFiles { get; }

    public OperationCanceledByUserException(int copiedFiles, int totalFiles)
    {
        CopiedFiles = copiedFiles;
        TotalFiles = totalFiles;
    }
}
