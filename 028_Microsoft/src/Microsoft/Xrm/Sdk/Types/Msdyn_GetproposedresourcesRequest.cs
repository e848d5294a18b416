#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>Request to load proposed resources for the given requirement or for the requirement specified by the 'Target' parameter.</p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetProposedResources")]
	public partial class msdyn_GetProposedResourcesRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public msdyn_GetProposedResourcesRequest()
		{
			this.RequestName = "msdyn_GetProposedResources";
			this.RequirementId = null;
		}
		
		/// <summary>
		/// The GUID for the Requirement.
		/// </summary>
		public string RequirementId
		{
			get
			{
				if (this.Parameters.Contains("RequirementId"))
				{
					return ((string)(this.Parameters["RequirementId"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["RequirementId"] = value;
			}
		}
	}
}
#pragma warning restore CS1591
