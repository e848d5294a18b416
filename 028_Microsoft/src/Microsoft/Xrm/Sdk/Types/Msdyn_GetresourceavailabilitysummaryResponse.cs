#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// Returns the availability of requested resources for the specified competency, start time and end time.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetResourceAvailabilitySummary")]
	public partial class msdyn_GetResourceAvailabilitySummaryResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_GetResourceAvailabilitySummaryResponse()
		{
		}
		
		/// <summary>
		/// List of available resources along with their availability details.
		/// </summary>
		public string ResourceAvailabilitySummary
		{
			get
			{
				if (this.Results.Contains("ResourceAvailabilitySummary"))
				{
					return ((string)(this.Results["ResourceAvailabilitySummary"]));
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
