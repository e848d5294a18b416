#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// Response for Proposed Resources request.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetProposedResources")]
	public partial class msdyn_GetProposedResourcesResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_GetProposedResourcesResponse()
		{
		}
		
		/// <summary>
		/// Stringified JSON response of Proposed Resource Result Set.
		/// </summary>
		public string ProposedResources
		{
			get
			{
				if (this.Results.Contains("ProposedResources"))
				{
					return ((string)(this.Results["ProposedResources"]));
				}
				else
				{
					return default(string);
				}
			}
		}
	}
}
#pragma warning restore CS1591
