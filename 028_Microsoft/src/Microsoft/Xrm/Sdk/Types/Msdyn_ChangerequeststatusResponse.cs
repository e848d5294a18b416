#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// Response of the msdyn_ChangeRequestStatus API that is used to change the status of ongoing Change Requests.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_ChangeRequestStatus")]
	public partial class msdyn_ChangeRequestStatusResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_ChangeRequestStatusResponse()
		{
		}
		
		/// <summary>
		/// String diagnostics that contains all errors while exceuting the action.
		/// </summary>
		public string ProcessErrors
		{
			get
			{
				if (this.Results.Contains("ProcessErrors"))
				{
					return ((string)(this.Results["ProcessErrors"]));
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
