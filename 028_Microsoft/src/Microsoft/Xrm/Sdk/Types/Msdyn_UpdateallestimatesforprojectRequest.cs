#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>Request to process job to update all estimates for a project upon a transaction creation/modification/deletion.</p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_UpdateAllEstimatesForProject")]
	public partial class msdyn_UpdateAllEstimatesForProjectRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public msdyn_UpdateAllEstimatesForProjectRequest()
		{
			this.RequestName = "msdyn_UpdateAllEstimatesForProject";
			this.Target = null;
		}
		
		/// <summary>
		/// The id of the job.
		/// </summary>
		public string id
		{
			get
			{
				if (this.Parameters.Contains("id"))
				{
					return ((string)(this.Parameters["id"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["id"] = value;
			}
		}
		
		/// <summary>
		/// Job processing status: 1=Piped, 2=Processing, 3=Succeeded, 4=Failed, 5=Canceling , 6=Canceled.
		/// </summary>
		public int status
		{
			get
			{
				if (this.Parameters.Contains("status"))
				{
					return ((int)(this.Parameters["status"]));
				}
				else
				{
					return default(int);
				}
			}
			set
			{
				this.Parameters["status"] = value;
			}
		}
		
		/// <summary>
		/// Job Name.
		/// </summary>
		public string jobname
		{
			get
			{
				if (this.Parameters.Contains("jobname"))
				{
					return ((string)(this.Parameters["jobname"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["jobname"] = value;
			}
		}
		
		/// <summary>
		/// data of the job.
		/// </summary>
		public string jobdata
		{
			get
			{
				if (this.Parameters.Contains("jobdata"))
				{
					return ((string)(this.Parameters["jobdata"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["jobdata"] = value;
			}
		}
		
		/// <summary>
		/// Flag to if the job is running for the first time.
		/// </summary>
		public bool isfirst
		{
			get
			{
				if (this.Parameters.Contains("isfirst"))
				{
					return ((bool)(this.Parameters["isfirst"]));
				}
				else
				{
					return default(bool);
				}
			}
			set
			{
				this.Parameters["isfirst"] = value;
			}
		}
		
		/// <summary>
		/// The project in which the estimates must be updated.
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((Microsoft.Xrm.Sdk.EntityReference)(this.Parameters["Target"]));
				}
				else
				{
					return default(Microsoft.Xrm.Sdk.EntityReference);
				}
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
	}
}
#pragma warning restore CS1591
