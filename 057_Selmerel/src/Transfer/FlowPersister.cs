/*
 * Loads and saves flow documents as XML through the base persister's post-load and pre-save hooks.
 * After a load, it connects the document to the host, user info and archive project context, and
 * gives layouts that need one a file context. It then switches paths to server form at runtime,
 * makes paths absolute, refreshes shared actions, removes invalid items and converts legacy
 * parameters. Before a save, it stamps the running product version, which GetVersion and
 * GetCompatibility later read back, and turns paths into relative ones.
 */
using System.Xml;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

public class FlowPersister<T> : ObjectPersister<T>, ISupportVersioning where T : FlowDocument
{
    protected readonly IServerComponentHost Host;

    public FlowPersister(IServerComponentHost host, string objectName, string cpObjectName, IProjectContext archive) :
        base(objectName, cpObjectName)
    {
        ProjectContext = archive;
        Host           = host;
    }

    protected IProjectContext ProjectContext
    {
        get => (IProjectContext)base.Archive;
        private init => base.Archive = value;
    }

    public string GetVersion(string filePath)
    {
        // MoveToContent skips the XML declaration and comments to reach the root element.
        // GetAttribute returns null when ProductVersion is missing.
        using var reader = XmlReader.Create(filePath);
        reader.MoveToContent();
        return reader.GetAttribute("ProductVersion");
    }

    /// <summary>
    /// Cloud paths and missing versions count as compatible. A file written by a newer version, for
    /// example "6.1" read by "6.0", gives Maybe. Version strings that cannot be parsed make the
    /// Version constructor throw.
    /// </summary>
    public Compatibility GetCompatibility(string filePath)
    {
        if (filePath.IsCloudPath())
            return Compatibility.Compatible;

        var documentProduceVersion = GetVersion(filePath);
        if (string.IsNullOrEmpty(documentProduceVersion) || string.IsNullOrEmpty(JaldaLinContext.Version))
            return Compatibility.Compatible;

        var fileProduceVersion  = new Version(documentProduceVersion);
        var systemProduceVersion = new Version(JaldaLinContext.Version);
        if (fileProduceVersion > systemProduceVersion)
            return Compatibility.Maybe;

        return Compatibility.Compatible;
    }

    protected override void PerformPostLoad(T obj, string filePath)
    {
        base.PerformPostLoad(obj, filePath);

        obj.UserInfo = UserInfo;
        obj.Host     = Host;
        obj.Archive  = Archive?.GetProjectContext();

        if (obj.Archive != null)
        {
            obj.Archive.Host = Host;

            if (obj.Archive is LorlaviaArchive cpArchive
                && Archive is LorlaviaArchive originalArchive
                && JaldaLinContext.IsServer)
            {
                // backward-compatibility fix for old server archives that did not store this info
                // in config file property as this property is needed in Verify() for LorlaviaTask
                cpArchive.ConfigFile = originalArchive.ConfigFile;
            }
        }

        obj.ArchivePath = ArchivePath;

        obj.ConvertMaps();

        // pass the context containing custom functions to load method for layouts
        foreach (var fileDataAction in obj.Actions.OfType<FlowDocumentItemAction>())
        {
            if (fileDataAction.ItemData is IRequiresContextForMeta layout)
            {
                // The archive's project context is preferred; without an archive, the designer's
                // document context is used, and null results when neither exists.
                layout.FileContext = (IFileContext)obj.Archive?.GetProjectContext() ?? obj.GetDesignerContext()?.DocumentContext;
            }
        }

        // Server path conversion runs only at runtime, before SetAbsolutePaths resolves paths
        // against the project context.
        if (IsRuntime)
        {
            ArchivePath = FilePath.ToServer(Host, ArchivePath);
            obj.PathsToServer(Host);
        }

        obj.SetAbsolutePaths(filePath, ProjectContext);

        var fileType = filePath.GetFileType();

        // Mdl files skip the shared action refresh.
        if (fileType != FileType.Mdl)
        {
            obj.RefreshSharedActions(ProjectContext);
        }

        obj.RemoveInvalidActions();
        obj.RemoveInvalidLayoutTransformations();
        ConvertLegacyParameters(obj, obj.UserInfo);
    }    
    
    /// <summary>
    /// A TransferException is rethrown at runtime; otherwise it is logged and the load goes on.
    /// Other exception types always propagate.
    /// </summary>
    private void ConvertLegacyParameters(FlowDocument document, UserInfo userInfo)
    {
        try
        {
            var converter = new LegacyParameterConverter(document, userInfo);
            converter.Convert();
        }
        catch (TransferException ex)
        {
            if (IsRuntime)
                throw;

            JaldaLinContext.LogErrorEvent(new ErrorInfo(ex), false);
        }
    }

    protected override void PerformPreSave(T obj, string filePath)
    {
        base.PerformPreSave(obj, filePath);

        obj.ProductVersion = JaldaLinContext.Version;

        // A mapped drive path is turned into its UNC form first, so relative paths are computed
        // against the UNC location.
        var pathToSave = FilePath.IsMappedNetworkDrive(filePath)
                             ? FilePath.ConvertMappedPathToUnc(filePath)
                             : filePath;

        obj.SetRelativePaths(pathToSave);
    }

    /// <summary>
    /// Creating a document from a CPTopObject always throws.
    /// </summary>
    protected override T CreateObject(CPTopObject cpo)
    {
        throw new NotSupportedException();
    }
}
