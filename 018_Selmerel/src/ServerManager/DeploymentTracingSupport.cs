/*
 * Adds trace logging around each DeploymentSupport step, writing items to the current server under
 * one TraceSessionId. StartDeployment chooses that id first, reusing the deployment's own when
 * positive and otherwise creating a new trace session. Deploy copies it onto the deployment before
 * saving, so the stored record points at its log. Errors are traced with details, then shown by
 * the base handler.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using System;

namespace Selmerel.ServerManager
{
	public class DeploymentTracingSupport : DeploymentSupport, ISupportsTraceSession
	{
		public long TraceSessionId { get; set; }
		public int GetSessionId() => -1;

		private static void AddTrace(TraceItem item)
		{
			// Without a current server, ServerName becomes null and nothing is written.
			item.ServerName = Server?.ServerInfo.ServerName;
			Server?.WriteTrace(item);
		}

		protected override async Task AddDeployment(Deployment deployment)
		{
			// Only a deployment that already has an id gets the updating trace; Id 0 or less
			// starts without it.
			if (deployment.Id > 0)
			{
				AddTrace(new TraceItem(Messages.UpdatingDeployment.Text) { TraceSessionId = TraceSessionId });
			}

			await base.AddDeployment(deployment);
		}

		protected override void RaiseException(Exception ex)
		{
			AddTrace(new TraceItem(string.Format(Messages.DeploymentError.Text, ex.Message))
			{
				TraceSessionId = TraceSessionId,
				Severity = TraceSeverity.Error,
				ErrorInfo = new ErrorInfo(ex)
			});
			base.RaiseException(ex);
		}

		protected override void PostDeployment(Deployment deployment, bool deleteCarAfterDeployment, string cprj)
		{
			if (deleteCarAfterDeployment)
			{
				AddTrace(new TraceItem(Messages.CleaningUpAfterDeployment.Text)
				{
					TraceSessionId = TraceSessionId
				});
			}

			base.PostDeployment(deployment, deleteCarAfterDeployment, cprj);
		}

		protected override async Task CopyFiles(Deployment deployment, ClusterSettings settings)
		{
			AddTrace(new TraceItem(string.Format(Messages.CheckingAndCOpyingFilesToDeploymentDir.Text, settings.DeploymentDirectory))
			{
				TraceSessionId = TraceSessionId
			});

			await base.CopyFiles(deployment, settings);

			AddTrace(new TraceItem(Messages.SavingDeploymentInRepository.Text)
			{
				TraceSessionId = TraceSessionId
			});
		}

		/// <summary>
		/// Name and description are both "Deployment for" plus the deployment name; the server
		/// returns the new id.
		/// </summary>
		private static long GetSessionId(Deployment deployment, string documentPath)
		{
			var session = new TraceSession()
			{
				Document = documentPath,
				SessionName = BuildSessionName(deployment),
				Description = GetDescription(deployment),
			};

			return Server.CreateNewTraceSession(session);
		}

		private static string GetDescription(Deployment deployment)
		{
			return "Deployment for " + deployment.Name;
		}

		private static string BuildSessionName(Deployment deployment)
		{
			return GetDescription(deployment);
		}

		protected override async Task Deploy(Deployment deployment)
		{
			deployment.TraceSessionId = TraceSessionId;
			await base.Deploy(deployment);
		}

		public override async Task StartDeployment(Deployment deployment)
		{
			// Must happen before base.StartDeployment, because every trace and the Deploy override
			// read TraceSessionId.
			TraceSessionId = deployment.TraceSessionId > 0 ? deployment.TraceSessionId : GetSessionId(deployment, string.Empty);
			await base.StartDeployment(deployment);
		}
	}
}
