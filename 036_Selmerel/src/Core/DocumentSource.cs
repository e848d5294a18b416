/*
 * Records where a document came from; each description supplies its text label, mostly lowercase,
 * with Sample and Web Upload capitalised.
 */
namespace Selmerel.Core;

public enum DocumentSource
{
    [EnumDescription("Sample")]Sample,
    [EnumDescription("email")]Email,
    [EnumDescription("drive")]Drive,
    [EnumDescription("folder")]Folder,
    [EnumDescription("api")]Api,
    [EnumDescription("integration")]Integration,
    [EnumDescription("Web Upload")]WebUpload
}
