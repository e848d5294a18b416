/*
 * Works against a TransferServer to register archives as deployments and to write generated test
 * flows for each endpoint in a deployment. GenerateTestFlow loads the deployment by name and turns
 * its catalog artifacts into endpoints. It then asks the server for a test flow per endpoint and
 * saves each one under the destination folder, in a subfolder named after the deployment.
 * _Deployment and _DestinationFolder are set by the public calls and read later by Save, so one
 * instance serves one run at a time. Server calls block on Result.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataSharedRestApiConnection = Selmerel.DataTransfer.REST.DataflowItemDataSharedRestApiConnection;

namespace Selmerel.Transfer
{
	public class TestFlowGeneratorApi
	{
		private TransferServer _Server { get; set; }
		private Deployment? _Deployment;
		private string? _DestinationFolder { get; set; }

		public TestFlowGeneratorApi(TransferServer server)
		{
			_Server = server;
		}

		private string GetUniqueDeploymentName()
		{
			var deployments = _Server.Admin.LoadDeployments().Result;
			// Keeps proposing names based on Deployment until one matches no existing deployment's
			// name.
			return "Deployment".GetUniqueName(proposed => deployments.All(item => proposed != item.Name));
		}

		public Deployment DeployCarFile(string carFilePath, UserInfo userInfo)
		{
			_Deployment = GetNewDeploymentObject(userInfo.UserName);
			_Deployment.Status = EnumProcessor.GetDescription(DeploymentStatus.InProgress);
			// The archive at carFilePath is recorded as both the user and the cluster path. The
			// returned object is the one built here; the saved id is not read.
			_Deployment.UserArchiveFilePath = _Deployment.ClusterArchiveFilePath = carFilePath;
			var id = _Server.Admin.SaveDeployment(_Deployment, userInfo).Result;
			return _Deployment;
		}

		public bool GenerateTestFlow(string deploymentName, string destinationFolder, UserInfo userInfo)
		{
			// Inputs are checked before any server call. A missing deployment or one with no
			// endpoints also throws, so true is returned only after every endpoint was processed.
			if (string.IsNullOrEmpty(deploymentName) || string.IsNullOrEmpty(destinationFolder))
			{
				throw new Exception("Deployment Name or Destination Folder not provided");
			}
			_DestinationFolder = destinationFolder;
			_Deployment = _Server.Admin.LoadDeployment(deploymentName).Result;
			if (_Deployment == null)
			{
				throw new Exception("Deployment with " + deploymentName + " not found.");
			}
			ResourceCatalogArtifactProvider catalogArtifactProvider =
				new ResourceCatalogArtifactProvider(new SingleHostProvider(_Server));
			var catalogArtifacts = catalogArtifactProvider.GetCatalogArtifactsByDeploymentId(userInfo.UserName,
				_Deployment.Id);
			List<Endpoint> deploymentEndpoints = new List<Endpoint>();
			catalogArtifacts.ForEach(resp =>
			{
				// Each artifact's AdditionalInfo text is parsed into one endpoint.
				deploymentEndpoints.Add(StrToEndpointConverter.GetEndpoint(resp.AdditionalInfo));
			});
			if (deploymentEndpoints.Any() == false)
			{
				throw new Exception("No endpoints found in the deployment.");
			}
			deploymentEndpoints.ForEach(GenerateAndSave);

			return true;
		}

		private void GenerateAndSave(Endpoint endpoint)
		{
			var response = _Server.GenerateTestFlow(endpoint, false).Result;
			// Only the first generated test flow and the first connection info are passed on.
			SaveTestFlow(response.Testflows.FirstOrDefault(), response.ConnectionInfo.FirstOrDefault().Value);
		}

		private void SaveTestFlow(TestFlowGenerationResult? result, RestApiConnectInfo restApiConnectInfo)
		{
			Endpoint endpoint = result!.Endpoint;
			var dataflow = (DataflowDocument)XmlConverter.GetObjectFromXml(result.TestflowXml, typeof(DataflowDocument));

			// Any connection info that is present becomes a shared REST connection action added to
			// the flow.
			var action = SaveSharedConnection(restApiConnectInfo);
			// A null connection gives a null action, which is not added; the flow is saved without it.
			if (action != null)
				dataflow.AddAction(action, new FlowDocumentTransaction()
					{ Description = string.Format(Strings.AddP0, restApiConnectInfo.Name) });
			

			// For example, method GET, resource orders/{id}, request type description R and flow
			// path api/get.df give [R]_[GET]_orders_[id]-get with the test flow extension. The
			// slash in the resource becomes an underscore.
			dataflow.Name =
				$"[{endpoint.RequestType.GetDescription()}]_[{endpoint.RestMethod}]_{GetResource(endpoint)}-{Path.GetFileNameWithoutExtension(endpoint.FlowPath.RelativePath)}.{FileType.TestFlow}"
					.Replace("/", "_");

			Save(dataflow);
		}

		private string GetResource(Endpoint endpoint)
		{
			// Braces become brackets, so orders/{id} reads orders/[id].
			if (endpoint.Resource != null)
				return endpoint.Resource.Replace("{", "[").Replace("}", "]");

			return string.Empty;
		}

		private FlowDocumentItemAction SaveSharedConnection(RestApiConnectInfo connectInfo)
		{
			if (connectInfo is null)
			{
				return null;
			}

			// Dots are removed to form the action name, so api.v1 becomes apiv1.
			string connectionName = connectInfo.Name.Replace(".", string.Empty);

			var dataflowCactFile = CreateSharedActionForApiConnection(connectInfo, connectionName);
			return dataflowCactFile;
		}

		private static FlowDocumentItemAction CreateSharedActionForApiConnection(RestApiConnectInfo apiConnectInfo, string actionName)
		{
			var action = new FlowDocumentItemAction("SharedRestApiConnection", actionName);

			// The cast throws unless the template produces item data of the shared REST connection
			// type.
			var item = (DataflowItemDataSharedRestApiConnection)action.ItemData;
			item.ApiConnectInfo = apiConnectInfo;
			action.NodeBounds = new NodeBoundsInfo(new NodeBounds(0, 10, 0, 0));
			action.ActionTemplateName = "SharedRestApiConnection";

			return action;
		}

		protected virtual void Save(DataflowDocument dataflow)
		{
			// Each flow is written to destinationFolder/deploymentName/flowName, with the folder
			// created before the save.
			var dir = new FilePath(FilePath.Combine(_DestinationFolder, _Deployment.Name));
			FilePath.CreateDirectory(dir.UncPath);
			var projectFilePath = new FilePath(FilePath.Combine(dir.UncPath, dataflow.Name));
			dataflow.Save(projectFilePath.UncPath);
		}

		/// <summary>
		/// Both creator fields take the given user name, and the deployment is marked not internal,
		/// unlike those built in ApiFlowDeploymentSupport.
		/// </summary>
		private Deployment GetNewDeploymentObject(string userName)
		{
			var name = GetUniqueDeploymentName();
			return new Deployment
			{
				Name = name,
				CurrentServerUriResolved = JaldaLinContext.Client.Servers.Current.ServerUri,
				CreatedBy = userName,
				UpdatedBy = userName,
				CreateDtTm = DateTime.Now,
				UpdateDtTm = DateTime.Now,
				TraceSessionId = -1,
				IsActive = true,
				IsInternal = false
			};
		}
	}
}
