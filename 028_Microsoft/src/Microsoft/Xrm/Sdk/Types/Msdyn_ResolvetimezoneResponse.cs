#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// Response of msdyn_ResolveTimezone API.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_ResolveTimezone")]
	public partial class msdyn_ResolveTimezoneResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_ResolveTimezoneResponse()
		{
		}
		
		/// <summary>
		/// Stringified JSON response that contains Address and Timezone.
		/// </summary>
		public string TimezoneData
		{
			get
			{
				if (this.Results.Contains("TimezoneData"))
				{
					return ((string)(this.Results["TimezoneData"]));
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
