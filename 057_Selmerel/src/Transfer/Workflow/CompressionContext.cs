/*
 * Holds the settings for one compression step: whether to compress or decompress, the archive
 * paths, the source files, the target directory and the password. The Parameterize attributes
 * expose each property to the parameter editor, ordered by DisplayIndex. Verify reports errors to
 * the given FlowDocumentVerifier only for the fields the chosen Action uses. Decompression needs a
 * source archive and a target directory. Compression needs a target archive and either file names
 * or a directory in ImportContext.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

public class CompressionContext
{
    [Parameterize(DisplayIndex = 27)]
    public CompressionAction Action { get; set; }

    [Parameterize(ValueType = ParameterValueType.Password, DisplayIndex = 36)]
    public string Password
    {
        // Password is a plain-text view over EncryptedPassword, which is what is serialized; Password
        // itself is only read, from files that stored it in plain text.
        get => EncryptedPassword?.Value ?? string.Empty;
        set
        {
            // EncryptedPassword has a public setter and can be null, so it is created on demand
            // before the value is stored.
            if (EncryptedPassword == null)
            {
                EncryptedPassword = new EncryptedString();
            }

            EncryptedPassword.Value = value;
        }
    }

    public bool ShouldSerializePassword() => false;

    [Parameterize(ValueType = ParameterValueType.SourceFile, DisplayIndex = 21)]
    public FilePath SourceArchiveFilePath { get; set; } = new FilePath();

    [Parameterize(ValueType = ParameterValueType.TargetFile, DisplayIndex = 24)]
    public FilePath TargetArchivePath { get; set; } = new FilePath();

    [ParameterContainer(DisplayIndex = 28, NoLabel = true)]
    public ImportDataFromFilesContext ImportContext { get; set; } = new ImportDataFromFilesContext();

    [Parameterize(ValueType = ParameterValueType.Directory, DisplayIndex = 31)]
    public FilePath TargetDirectory { get; set; } = new FilePath();

    public EncryptedString EncryptedPassword { get; set; } = new EncryptedString();

    public void Verify(string name, FlowDocumentVerifier verifier)
    {
        if (Action == CompressionAction.Decompress)
        {
            if (string.IsNullOrWhiteSpace(SourceArchiveFilePath?.UncPath))
            {
                verifier.AddError(name, "File path is required for decompression.");
            }
        }

        if (Action == CompressionAction.Decompress && string.IsNullOrWhiteSpace(TargetDirectory.UncPath))
        {
            verifier.AddError(name, "Target directory is required for decompression.");
        }

        // File names take precedence: the directory is checked only when FileNames is blank, so
        // either one satisfies compression.
        if (Action == CompressionAction.Compress && string.IsNullOrWhiteSpace(ImportContext.FileNames))
        {
            if (string.IsNullOrWhiteSpace(ImportContext.Directory?.UncPath))
            {
                verifier.AddError(name, "Source files or directory must be specified.");
            }
        }

        if (Action == CompressionAction.Compress)
        {
            if (string.IsNullOrWhiteSpace(TargetArchivePath?.UncPath))
            {
                verifier.AddError(name, "Target archive path is required for compression.");
            }
        }
    }
}
