#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>Response Parameter for the Get Price Requests.</p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetPrice")]
	public partial class msdyn_GetPriceResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_GetPriceResponse()
		{
		}
		
		/// <summary>
		/// The Price information.
		/// </summary>
		public string Price
		{
			get
			{
				if (this.Results.Contains("Price"))
				{
					return ((string)(this.Results["Price"]));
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
