using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Deploys the generated function API flows as one deployment, named after the project, on
	/// the given server.
	/// </summary>
	public class FunctionApiDeployer : ApiFlowDeploymentSupport
	{
		public FunctionApiDeployer(string name, IServerComponentHost host) : base(name, host)
		{
		}

		/// <summary>
		/// Saves each flow under the temporary deployment project and deploys them together. With
		/// no documents, nothing is deployed.
		/// </summary>
		public void Deploy(IEnumerable<RDataflowDocument> documents)
		{
			var documentsToDeploy = documents.Where(document => document is not null).ToList();
			if (documentsToDeploy.Count == 0) return;

			foreach (var document in documentsToDeploy)
			{
				// A random suffix keeps flows of functions in the same category from sharing a file.
				var path = GetPathInProject(document.Name + Path.GetRandomFileName(), FileType.Df.GetDescription());

				document.Save(path);
				AddForDeployment(path, document);
			}

			Deploy();
		}
	}
}
