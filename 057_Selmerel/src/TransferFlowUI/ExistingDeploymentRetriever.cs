/*
 * Finds an existing server deployment or catalog artifact for a flow file. RDF files are loaded as
 * flows, and the REST input item of the flow becomes an Endpoint, from which
 * EndpointResourceCatalogPathHandler derives an alternate key to query by. Other files are looked
 * up by an artifact path built from the catalog document's name and namespace. Every query goes
 * through the current client server, and a missing server yields null instead of an error.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;

namespace Selmerel.TransferFlowUI;

public class ExistingDeploymentRetriever
{
	public ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;
	
	public Deployment Get(string filePath, CatalogDocument catalogDocument)
	{
		// The file type picks the lookup key: RDF files use the endpoint alternate key, and every
		// other type uses the artifact path.
		if (filePath.GetFileType() == FileType.RdfFile)
		{
			return FetchOrCreateDeployment(filePath, catalogDocument);
		}
		
		return GetExistingDeployment(catalogDocument);
	}
	
	private Deployment GetExistingDeployment(CatalogDocument catalogDocument)
	{
		var resourceCatalogPathHandler = new ResourceCatalogPathHandler(null);
		var artifactPath = resourceCatalogPathHandler.GetArtifactPath(catalogDocument.Name, catalogDocument.Namespace);

		return Server?.GetArtifactDeployment(new CatalogArtifactFilter { ArtifactPath = artifactPath }, null);
	}
	
	/// <summary>
	/// Returns null when there is no catalog document, when the loaded file is not an
	/// RDataflowDocument, or when it has no input item.
	/// </summary>
	private Deployment FetchOrCreateDeployment(string filePath, CatalogDocument catalogDocument)
	{
		if (catalogDocument == null)
			return null;

		// The project archive is null when there is no project controller, and it is passed on as
		// it is.
		var document = FlowDocument.Load(filePath, JaldaLinContext.ProjectController?.GetArchive(), null) as RDataflowDocument;
		var requestItem = document?.GetInputItem();

		return requestItem is null ? null : 
			GetExistingDeployment(catalogDocument, requestItem);
	}
	
	public Deployment GetExistingDeployment(CatalogDocument catalogDocument, DataflowItemDataRestRequest requestItem)
	{
		// Namespace and version are null-propagated, so a null catalog document still builds an
		// endpoint from the request item alone.
		var endpoint = new Endpoint
		{
			RequestType = requestItem.RequestProcessingType,
			Resource = requestItem.GetFullResource(catalogDocument?.Namespace.ToDepNamespace(), catalogDocument?.Version),
			RestMethod = requestItem.RestMethod
		};

		var endpointResourceCatalogPathHandler = new EndpointResourceCatalogPathHandler(endpoint, catalogDocument);
		var alternateKey = endpointResourceCatalogPathHandler.GetAlternateKey();

		return Server?.GetArtifactDeployment(new CatalogArtifactFilter { AlternateKey = alternateKey }, null);
	}
	
	/// <summary>
	/// The endpoint counts as existing when at least one catalog artifact shares its alternate key.
	/// </summary>
	public bool EndpointExists(CatalogDocument associatedCatalogDocument, RDataflowDocument associatedApiFlow)
	{
		var existingDeployment =
			GetExistingEndpoint(associatedCatalogDocument, associatedApiFlow.GetInputItem());
		
		return existingDeployment != null;
	}
	
	public ResourceCatalogArtifact GetExistingEndpoint(CatalogDocument associatedCatalogDocument, DataflowItemDataRestRequest requestItem)
	{
		var endpoint = new Endpoint
		{
			RequestType = requestItem.RequestProcessingType,
			Resource = requestItem.GetFullResource(associatedCatalogDocument?.Namespace.ToDepNamespace(), 
				associatedCatalogDocument?.Version),
			RestMethod = requestItem.RestMethod
		};

		var endpointResourceCatalogPathHandler = new EndpointResourceCatalogPathHandler(endpoint, associatedCatalogDocument);
		var alternateKey = endpointResourceCatalogPathHandler.GetAlternateKey();
		var artifacts = Server?.GetArtifacts(new CatalogArtifactFilter { AlternateKey = alternateKey }, null);
		// A missing server and an empty artifact list both come back as null.
		if (artifacts == null)
			return null;
		return artifacts.FirstOrDefault();
	}
}
