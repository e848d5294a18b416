/*
 * Describes one shared project file of type DataPrepFlowTemplate, Rmd or SharedTransformation, and
 * loads what it defines on demand. Create builds an instance from a project item's stored file
 * properties. File type, source type and item type are derived on first read and cached: item type
 * depends on source type, and source type depends on file type and action template name. The
 * document action, dataprep document, report model and source info are loaded when asked for and
 * kept. Load failures are stored in ErrorInfo and the method returns null.
 */
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;
using Selmerel.Versioning;

namespace Selmerel.Transfer;

[DebuggerDisplay("{GetType().Name} {ItemName}")]
public class SharedItemInfo : ISharedItemFlowInfo, ISharedItemInfo
{
    /// <summary>
    /// Keys into the file info's property bag, read by Create.
    /// </summary>
    public const string FlowTemplateName = "FlowTemplateName";
    public const string SharedActionName = "SharedActionName";
    public const string IsDetachedTransformation = "IsDetached";
    public const string SharedActionFilePath = "SharedActionFilePath";
    public const string CatalogItemName = "CatalogItemName";
    public const string CatalogItemNamespace = "CatalogItemNamespace";

    private DataprepDocument _dataprepDocument;
    private FlowDocumentItemAction _DocumentAction;
    private FileType? _fileType;
    private SourceType? _sourceType;
    private SharedItemType? _itemType;
    private UdDocument _ReportModel;
    private const string Variables = "Variables";
    private SourceInfo _sourceInfo;

    public string FilePath { get; init; } = string.Empty;

    public SharedItemInfo(IProjectContext context)
    {
        ProjectContext = context ?? JaldaLinContext.ProjectController.GetProjectContext();
    }

    public string FileName { get; init; }
    public string SharedAction { get; set; }
    public string SharedFilePath { get; set; }
    public string ActionTemplateName { get; set; }
    
    public FileType FileType
    {
        get => _fileType ??= FilePath.GetFileType();
        set => _fileType = value;
    }
    
    public SourceType SourceType
    {
        // Derived from FileType and ActionTemplateName on first read; changing those afterwards
        // does not update the cached value unless SourceType is set again.
        get => _sourceType ??= GetSourceType();
        set => _sourceType = value;
    }
    
    public SharedSourceLocation Location { get; set; }
    public bool IsDetached { get; set; }
    public string CatalogName { get; set; }
    public string CatalogNamespace { get; set; }

    public SharedItemType ItemType
    {
        // Reads SourceType when the template name matches no connection or lookup name, so
        // SourceType must be settled first.
        get => _itemType ??= GetSharedItemType();
        set => _itemType = value;
    }

    private IProjectContext ProjectContext { get; init; }

    public ErrorInfo ErrorInfo { get; set; }

    /// <summary>
    /// For example, a SharedTransformation with template SharedErpConnection has SourceType None
    /// but ItemType Connection, so it counts as shared yet stays out of the source browser.
    /// </summary>
    public bool IsSharedItem => SourceType != SourceType.None || ItemType == SharedItemType.Connection;
    public bool ShowInSourceBrowser => SourceType != SourceType.None;

    public string ItemName => Path.GetFileNameWithoutExtension(FilePath);

    public string RelativeFilePath
    {
        get
        {
            var rootProjectDirectory = SharedItemsManager.GetProjectRootDirectory(ProjectContext);
            return FilePath.GetFormattedRelativePath(rootProjectDirectory);
        }
    }

    public FlowDocumentItemAction GetDocumentAction(IFileContext fileContext = null)
    {
        // Only a non-null result is cached, so a null load is retried, and the file context
        // matters only for the call that first succeeds.
        return _DocumentAction ??= DocumentActionLoader.GetDocumentAction(FilePath, this, ProjectContext, fileContext);
    }

    /// <summary>
    /// This would operate only if the item has connection to database and will return its <see cref="DatabaseInfo"/> 
    /// </summary>
    public DatabaseInfo DbInfo
    {
        get
        {
            // Connection templates other than SharedConnection, such as SharedVMConnection, yield
            // null here, since only SharedConnection maps to SourceType.Connection.
            if (SourceType != SourceType.Connection) return null;

            var action = GetDocumentAction();
            return (action?.ItemData as DataflowItemDataSharedConnection)?.DbInfo;
        }
    }

    public FlowDocumentItemAction GetSharedAction()
    {
        // Wraps GetDocumentAction so loader exceptions become ErrorInfo and a null result instead
        // of propagating.
        try
        {
            return GetDocumentAction();
        }
        catch (Exception e)
        {
            ErrorInfo = new ErrorInfo(e);
        }

        return null;
    }

    public DataprepDocument GetDataprepDocument(DependencyTracker tracker)
    {
        try
        {
            var document = _dataprepDocument ??= DataprepDocument.Load(FilePath, ProjectContext);
            // A cached document is returned again, and BuildScriptInfo runs with the given tracker
            // on every call unless the document already carries an error.
            document.SharedItemInfo = this;

            if (document.ErrorInfo != null)
            {
                ErrorInfo = document.ErrorInfo;
                // A document with an error is still returned, so callers must check ErrorInfo
                // rather than rely on a null result.
                return document;
            }
            
            document.BuildScriptInfo(tracker);
            
            if (document.ErrorInfo != null)
            {
                ErrorInfo = document.ErrorInfo;
                return document;
            }

            return document;
        }
        catch (Exception e)
        {
            ErrorInfo = new ErrorInfo(e);
        }

        return null;
    }

    public static SharedItemInfo Create(ProjectItemFile itemFile, IProjectContext context = null)
    {
        // Shared-item info is refreshed only when it is missing and a context is available;
        // without one, a missing FileInfo makes the method return null.
        if (itemFile.FileInfo == null && context != null)
        {
            itemFile.UpdateSharedItemInfo(context);
        }

        var fileInfo = itemFile.FileInfo;
        if (fileInfo?.FileType is not
            (FileType.DataPrepFlowTemplate or FileType.Rmd or FileType.SharedTransformation))
        {
            return null;
        }
        
        // The path comes from Project.Current, not from the supplied context.
        var itemFilePath = Project.Current.GetPath(itemFile);

        // IsDetached is true only for the exact property value "1"; Location is always Server, and
        // ProjectContext uses the same fallback as the constructor.
        var item = new SharedItemInfo(context)
        {
            FileName = itemFile.Name,
            FilePath = itemFilePath,
            FileType = itemFile.Name.GetFileType(),
            ActionTemplateName = fileInfo.Properties.GetValueOrDefault(FlowTemplateName),
            SharedAction = fileInfo.Properties.GetValueOrDefault(SharedActionName),
            CatalogName = fileInfo.Properties.GetValueOrDefault(CatalogItemName),
            CatalogNamespace = fileInfo.Properties.GetValueOrDefault(CatalogItemNamespace),
            IsDetached = fileInfo.Properties.GetValueOrDefault(IsDetachedTransformation) == "1",
            Location = SharedSourceLocation.Server,
            ProjectContext = context ?? JaldaLinContext.ProjectController.GetProjectContext(),
            ErrorInfo = fileInfo.ErrorInfo
        };

        // Both are recomputed after the initializer so they reflect the final FileType and
        // template name, in this order because item type reads source type.
        item.SourceType = item.GetSourceType();
        item.ItemType = item.GetSharedItemType();
        
        return item;
    }

    private IMetaObject BuildParameterMeta(IEnumerable<ParameterInfoBase> parameters)
    {
        // Builds one element per parameter, carrying its name and data type, inside a meta object
        // named Variables.
        return new AtlMetaObject(parameters.Select(item => new AtlMetaElement(item.Name, item.DataType)))
            { Name = Variables };
    }

    public SourceInfo GetSourceInfo(DependencyTracker tracker)
    {
        if (SourceType == SourceType.None)
        {
            return null;
        }

        // Only a successful result is cached; the null returns below are retried on the next call.
        if (_sourceInfo is not null)
        {
            return _sourceInfo;
        }

        switch (FileType)
        {
            case FileType.DataPrepFlowTemplate:
            {
                var document = GetDataprepDocument(tracker);

                if (document?.Meta is null)
                {
                    return null;
                }

                _sourceInfo =
                    new SourceInfo(document.Meta, this, BuildParameterMeta(document.Variables));
                break;
            }
            case FileType.SharedTransformation:
            {
                // The item data must implement ISupportsParameters2, otherwise the direct cast
                // throws InvalidCastException.
                var action = GetSharedAction();
                if (action is null)
                {
                    return null;
                }

                _sourceInfo = new SourceInfo(action.OutboundMeta, this,
                    ((ISupportsParameters2)action.ItemData).ParameterMeta);
                break;
            }
            case FileType.Rmd:
            {
                // The report model is loaded once, and its layout is used as the outbound meta
                // with an empty parameter meta.
                _ReportModel ??= new UdDocumentPersister(ProjectContext).LoadXmlFromFile(FilePath);
                _sourceInfo = new SourceInfo(_ReportModel.ReportLayout, this, new AtlMetaObject());
                break;
            }
        }

        // Any other file type leaves the cache empty and returns null.
        return _sourceInfo;
    }

    private SharedItemType GetSharedItemType()
    {
        // Connection names are checked before lookup names, then SourceType decides: None gives
        // SharedTransformation and anything else gives Source, so an Rmd file with an unrelated
        // template name is a Source.
        return ActionTemplateName switch
        {
            "SharedErpConnection" or "SharedLLMConnection" or
                "SharedWebConnection" or "SharedRestEndPointConnection" or
                "SharedRestApiConnection" or "SharedEmailConnection" or
                "SharedNoSqlConnection" or "SharedConnection" or
                "SharedVMConnection"
                => SharedItemType.Connection,

            "DBLookup" or "FileLookup" or "SQLLookup2" or
                "ListLookup" or "SQLLookup"
                => SharedItemType.Lookup,

            _ when SourceType == SourceType.None => SharedItemType.SharedTransformation,
            _ => SharedItemType.Source
        };
    }

    /// <summary>
    /// Only SharedTransformation files look at the template name; any unlisted name, like every
    /// other file type, gives None.
    /// </summary>
    private SourceType GetSourceType() => FileType switch
    {
        FileType.Rmd => SourceType.ReportModel,
        FileType.DataPrepFlowTemplate => SourceType.Dataprep,
        FileType.SharedTransformation => ActionTemplateName switch
        {
            "DelimitedSource" => SourceType.Delimited,
            "ExcelSource" => SourceType.Excel,
            "DatabaseSource" => SourceType.Database,
            "ReportMining" => SourceType.ReportModel,
            "Dataprep" => SourceType.Dataprep,
            "SharedConnection" => SourceType.Connection,
            "DBLookup" => SourceType.Lookup,
            "FileLookup" => SourceType.Lookup,
            "SQLLookup" => SourceType.Lookup,
            "SQLLookup2" => SourceType.Lookup,
            "ListLookup" => SourceType.Lookup,
            "SharedVMConnection" => SourceType.SharedVMConnection,
            "OpenApiClient" => SourceType.OpenApiClient,
            "JsonSource" => SourceType.Json,
            _ => SourceType.None,
        },
        _ => SourceType.None,
    };
}
