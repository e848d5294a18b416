/*
 * Runs data model deployments as a workflow background task. The constructor rebuilds a
 * DataModelDeploymentContext from the task's XML, StartTask sets the host and starts the context's
 * deployments for its model, and GetTaskResultXml serializes that same context back as the task
 * result.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;

namespace Selmerel.DataTransfer
{
	public class DataModelDeploymentBackgroundTaskProcessor : DataModelBackgroundTask
	{
		private readonly DataModelDeploymentContext _context;
		private DataModelDocument Model => _context.Document;
		/// <summary>
		/// Each read copies the deployments into a new list.
		/// </summary>
		private List<VirtualDataModelInfo> Deployments => _context.Deployments.ToList();

		public DataModelDeploymentBackgroundTaskProcessor(IFlowRuntimeContext context, WorkflowItemDataRunBackgroundTask itemData) : base(context, "Deployment")
		{
			_context = XmlConverter.XmlToClassObject<DataModelDeploymentContext>(itemData.TaskInfo);
		}

		public override void StartTask()
		{
			try
			{
				ModelDeploymentSupport.SetHost(Context.Host);
				ModelDeploymentSupport.StartDeployments(Deployments, Model.Name, Model);
			}
			catch (Exception e)
			{
				// A failure is stored in the context rather than rethrown, so it reaches the
				// caller inside the result XML.
				_context.ErrorMessages.Add(e.Message);
			}
		}

		public override string GetTaskResultXml()
		{
			return XmlConverter.ClassObjectToXml(_context);
		}
	}

	public class DataModelDeploymentContext
	{
		public List<VirtualDataModelInfo> Deployments { get; set; }
		public DataModelDocument Document { get; set; }
		public List<string> ErrorMessages { get; set; }
	}
}
