/*
 * Catalogs Capi files from a deployment as CapiSet artifacts. AddArtifactToCatalog works out the
 * file's logical deployment path and catalog-relative path and derives a namespace from them. It
 * then reads the archived file as XML into a RestApiSet through LoadRestApiSet and wraps it in a
 * RestApiSetDocument. That document goes, with a new CatalogDocument, to the inherited
 * CreateArtifacts, and the result goes to SaveArtifacts. Failures are written to the deployment's
 * trace session and are not thrown back to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

/// <summary>
/// Manager class for Rest Api files
/// </summary>
internal class ResourceCatalogCapiDetailsManager : ResourceCatalogDetailsManagerBase
{
    public ResourceCatalogCapiDetailsManager(IServerComponentHost host) : base(host)
    {
    }

    protected override IEnumerable<FileType> FileTypes => new List<FileType>
    {
        FileType.Capi
    };

    /// <summary>
    /// Every Capi file maps to CapiSet; neither the path nor the deployment id is consulted.
    /// </summary>
    protected override CatalogArtifactType GetArtifactType(string filePath, long deploymentId) => CatalogArtifactType.CapiSet;

    public override void AddArtifactToCatalog(FilePath filePath,
                                              Deployment deployment,
                                              string projectPath = null)
    {
        // No exception leaves this method. A file not marked for the catalog is traced as a
        // warning. Any other failure is traced as an error and also raised on the host as a
        // catalog-manager error event.
        try
        {
            var fileLogicalPath = _ArtifactPathHandler.GetDeploymentFilePath(filePath.Path, deployment.Name);

            WriteJobTrace(string.Format(Localizable.Messages.CatalogProcessingFileP0.Text, fileLogicalPath), deployment.TraceSessionId);

            var catalogRelativePath = ResourceCatalogPathHandler.GetCatalogFilePath(filePath.Path);

            WriteJobTrace(string.Format(Localizable.Messages.VerifyingFileP0.Text, fileLogicalPath), deployment.TraceSessionId);

            WriteJobTrace(string.Format(Localizable.Messages.CreatingArtifactsFromFile.Text, fileLogicalPath), deployment.TraceSessionId);

            // The same namespace becomes both the Namespace and the Description of the catalog
            // entry built below.
            var nameSpace = _ArtifactPathHandler.GetValidArtifactNamespace(catalogRelativePath, deployment.UserArchiveFilePath);

            // LoadRestApiSet is evaluated before CreateArtifacts runs, so a missing archive or an
            // empty set ends in the error catch and SaveArtifacts is never reached.
            var artifacts = CreateArtifacts(filePath,
                            LoadRestApiSet(filePath.Path, deployment),
                             new CatalogDocument
                             {
                                 Name = FilePath.GetFileNameWithoutExtension(filePath.Path),
                                 Namespace = nameSpace,
                                 Description = nameSpace
                             },
                             deployment);

            SaveArtifacts(artifacts, deployment);
        }
        catch (ArtifactNotMarkedForCatalogException ex)
        {
            // This catch has to stay ahead of the general Exception catch, or unmarked files would
            // be reported as errors instead of warnings.
            WriteJobTrace(ex.Message, deployment.TraceSessionId, TraceSeverity.Warning);
        }
        catch (Exception ex)
        {
            WriteJobTrace(ex.Message, deployment.TraceSessionId, TraceSeverity.Error);
            Host.RaiseErrorEvent(new ErrorInfo(ex), ServerComponentTypes.CatalogManager.ToString());
        }
    }

    /// <summary>
    /// Looks up the deployment's archive by id and deserializes the file's stream as XML into a
    /// RestApiSet. Throws ServerException when either the archive or the deserialized set is null.
    /// </summary>
    private ObservedDocument LoadRestApiSet(string filePath, Deployment deployment)
    {
        var archive = Host.GetArchive(deployment.Id);

        if (archive == null)
        {
            throw new ServerException(Localizable.Strings.CatalogManagerArchiveNotFoundForDeployment);
        }

        var archiveItemReadStream = archive.CreateArchiveItemReadStream(filePath, null);

        var restApiSet = (RestApiSet) XmlConverter.XmlToClassObject(archiveItemReadStream, typeof(RestApiSet));

        if (restApiSet == null)
        {
            throw new ServerException("Rest Api set not found in the archive");
        }

        return new RestApiSetDocument(restApiSet);
    }

    protected override FunctionDefinition BuildAiToolSignature(ObservedDocument document,
                                                string artifactPath,
                                                CatalogDocument catalogInfo)
    {
        // Returns null in place of a FunctionDefinition for Capi sets.
        return null;
    }
}
