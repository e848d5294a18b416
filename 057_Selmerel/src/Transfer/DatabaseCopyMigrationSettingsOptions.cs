using Selmerel.Core;

namespace Selmerel.Transfer;

public class DatabaseCopyMigrationSettingsOptions
{
    /// <summary>
    /// Needs both data models and table creation set to Never. Verify checks this.
    /// </summary>
    [Parameterize(Order = 7)]
    public bool MigrationWithKeyMapping { get; set; }

    [Parameterize(Order = 8)]
    public string SourceSystemId { get; set; } = string.Empty;

    public FilePath FieldMappingFilePath { get; set; } = new();
}
