using Selmerel.DataContracts;
using System.Text.Json.Serialization;
using SourceType = Selmerel.DataContracts.SourceType;
using System.Text.Json;

namespace Selmerel.Core;

/// <summary>
/// Describes a file shared between artifacts. The file name and file path use init, so they are
/// fixed once the object is created. The other members stay settable.
/// </summary>
public interface ISharedItemInfo
{
    /// <summary>
    /// Name of the file. It can be set only when the object is created.
    /// </summary>
    string FileName { get; init; }
    
    /// <summary>
    /// Action that applies to the shared item.
    /// </summary>
    string SharedAction { get; set; }
    
    /// <summary>
    /// Path of the shared file.
    /// </summary>
    string SharedFilePath { get; set; }
    
    /// <summary>
    /// Name of the action template.
    /// </summary>
    string ActionTemplateName { get; set; }
    
    /// <summary>
    /// Full path of the file. It can be set only when the object is created.
    /// </summary>
    string FilePath { get; init; }
    
    /// <summary>
    /// Read-only path of the file, relative to a location the implementation chooses.
    /// </summary>
    string RelativeFilePath { get; }
    
    /// <summary>
    /// Type of the file.
    /// </summary>
    FileType FileType { get; set; }
    
    /// <summary>
    /// Type of the source.
    /// </summary>
    SourceType SourceType { get; set; }
    
    /// <summary>
    /// Where the shared source is located.
    /// </summary>
    SharedSourceLocation Location { get; set; }
    
    /// <summary>
    /// Whether the item is detached from its source.
    /// </summary>
    bool IsDetached { get; set; }
    
    /// <summary>
    /// CatalogName of Source artifact from which source is shared if it is catalog shared item.
    /// </summary>
    string CatalogName { get; set; }
    
    /// <summary>
    /// CatalogNamespace of Source artifact from which source is shared if it is catalog shared item.
    /// </summary>
    string CatalogNamespace { get; set; }
    
    /// <summary>
    /// SharedItemType
    /// </summary>
    SharedItemType ItemType { get; set; }
    
    /// <summary>
    /// Information about the last error for this item.
    /// </summary>
    ErrorInfo ErrorInfo { get; set; }
    
    /// <summary>
    /// Whether this item is a shared item.
    /// </summary>
    bool IsSharedItem { get; }

    /// <summary>
    /// Whether the item is shown in the source browser.
    /// </summary>
    bool ShowInSourceBrowser { get; }
    
    /// <summary>
    /// Name used for display.
    /// </summary>
    string ItemName { get; }

    /// <summary>
    /// Builds the source info, recording dependencies in the tracker.
    /// </summary>
    SourceInfo GetSourceInfo(DependencyTracker tracker);
    
    /// <summary>
    /// Database info for the item, if it has one.
    /// </summary>
    DatabaseInfo DbInfo { get; }
}
