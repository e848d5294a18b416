/*
 * Names groups of file types, with FlowDocuments as zero.
 */
namespace Selmerel.Core;

public enum FileTypeGroupType
{
    FlowDocuments,
    ExcelFiles,
    DelimitedFiles,
    DataModels,
    TextFiles,
    XmlFiles,
    ProjectFiles,
    OracleConfigurationFiles,
    All,
    RecordLevelLogFile,
    CatalogFile,
}
