/*
 * Holds the logging settings for a transfer run: where the log and rejected records go, how much
 * is logged, and after how many errors to stop. LogFilePath is the XML-serialized form of
 * FilePath, so both read and write one object. The static helpers build a ".Prof" log file name
 * from a document name and a preferred path, falling back to the temp folder. The private helpers
 * keep a per-user "TransferLogFilePath" default in the client's user context.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Outlines the sensitivity of logging for the profiling task.
/// </summary>
[Serializable]
public class LogOptions
{

    /// <summary>
    /// Reads and writes the UncPath of the current FilePath object, so replacing FilePath changes
    /// what this returns.
    /// </summary>
    [XmlAttribute]
    public string LogFilePath
    {
        get => FilePath.UncPath;
        set => FilePath.UncPath = value;
    }

    private FilePath _FilePath = new FilePath();
    public FilePath FilePath
    {
        get => _FilePath;
        set => _FilePath = value;
    }

    private FilePath _RejectFilePath = new();
    public FilePath RejectFilePath
    {
        get => _RejectFilePath;
        set => _RejectFilePath = value;
    }

    /// <summary>
    /// Whether attempt should be made to save the log file at the
    /// location shown by <see cref="FilePath"/>, or that the object
    /// can override that location as required.
    /// </summary>
    public bool UseFilePathProvided { get; set; }

    public RecordErrorOption RecordErrorOption { get; set; }

    public int StopAfterErrorCount = 100;

    public bool MaintainOriginalSequenceForWriting { get; set; }

    private LogLevelType _LogLevel = LogLevelType.Error;
    public LogLevelType LogLevel
    {
        get => _LogLevel;
        set => _LogLevel = value;
    }

    public FieldLevelStatisticsType FieldLevelStatistics { get; set; }

    public LogOptions()
    {
        FieldLevelStatistics = FieldLevelStatisticsType.BasicStatistics;
    }

    /// <summary>
    /// Copies the log path, level, statistics setting and UseFilePathProvided; other members keep
    /// their initial values.
    /// </summary>
    public LogOptions(LogOptions options)
    {
        LogFilePath = options.LogFilePath;
        LogLevel = options.LogLevel;
        FieldLevelStatistics = options.FieldLevelStatistics;
        UseFilePathProvided = options.UseFilePathProvided;
    }

    /// <summary>
    /// An empty or invalid path falls back to the temp folder, otherwise its directory part is
    /// used. Example: document "a/b" with an empty path gives "ab.Prof" in the temp folder, if '/'
    /// is among FilePath's invalid characters.
    /// </summary>
    internal static string GenerateLogFilePath(string documentName, string logFilePath)
    {
        string directory = logFilePath;

        if (string.IsNullOrEmpty(directory) ||
            IsValidPath(directory) == false)
        {
            directory = TempFileManager.GetTempPath();
        }
        else
        {
            directory = FilePath.GetDirectoryName(directory, true);
        }

        documentName = RemoveInvalidFileNameChars(documentName);
        string logFile = FilePath.Combine(directory, documentName + ".Prof");
        return logFile;
    }

    internal static string RemoveInvalidFileNameChars(string fileName)
    {
        var fileNameReplaced = fileName;
        var invalidChars = FilePath.GetInvalidFileNameChars();
        foreach (var invalidChar in invalidChars)
        {
            // Replace removes every occurrence, so the IndexOf check only skips characters that
            // are absent.
            var indexOf = fileNameReplaced.IndexOf(invalidChar);
            if (indexOf >= 0)
            {
                var str = new string(invalidChar, 1);
                fileNameReplaced = fileNameReplaced
                    .Replace(str, string.Empty);
            }
        }

        return fileNameReplaced;
    }

    /// <summary>
    /// Adds a "TransferLogFilePath" default seeded with the temp folder when the user context has
    /// none, and replaces an existing entry whose value is null or empty.
    /// </summary>
    private NextTimeDefault GetDefaultPath()
    {
        UserContext uc = JaldaLinContext.Client.UserContext;
        if (uc.IndexOfDefault("TransferLogFilePath") == -1)
        {
            NextTimeDefault defaultPath = new NextTimeDefault("TransferLogFilePath", TempFileManager.GetTempPath());
            uc.AddDefault(defaultPath);
        }

        var tempPath = uc["TransferLogFilePath"];
        if (tempPath == null || tempPath.Value == null || tempPath.Value == string.Empty)
        {
            uc["TransferLogFilePath"] = new NextTimeDefault("TransferLogFilePath", TempFileManager.GetTempPath());
        }

        return tempPath;
    }

    private void SetDefaultLogFilePath(string filePath)
    {
        // Invalid paths leave the stored default unchanged; valid ones store their directory part.
        if (!IsValidPath(filePath))
        {
            return;
        }
        GetDefaultPath().Value = FilePath.GetDirectoryName(filePath, true);
    }

    /// <summary>
    /// A path is valid when its directory name can be taken and is not null; ArgumentException and
    /// PathTooLongException count as invalid, while other exceptions propagate.
    /// </summary>
    private static bool IsValidPath(string filePath)
    {
        try
        {
            var directoryName = FilePath.GetDirectoryName(filePath, true);
            if (directoryName != null)
            {
                return true;
            }
        }
        catch (ArgumentException)
        {
            return false;
        }
        catch (PathTooLongException)
        {
            return false;
        }

        return false;
    }
}
