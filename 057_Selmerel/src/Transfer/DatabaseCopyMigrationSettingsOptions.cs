/*
 * Holds migration options: whether key mapping is on, a source system id and a field mapping file
 * path.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class DatabaseCopyMigrationSettingsOptions
{
    [Parameterize(parameterOrder: 7)]
    public bool MigrationWithKeyMapping { get; set; }

    [Parameterize(parameterOrder: 8)]
    public string SourceSystemId { get; set; } = string.Empty;

    public FilePath FieldMappingFilePath { get; set; } = new();
}
