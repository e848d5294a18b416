#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>Response Parameter for the Get Resource Detail.</p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_ResGetResourceDetail")]
	public partial class msdyn_ResGetResourceDetailResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_ResGetResourceDetailResponse()
		{
		}
		
		/// <summary>
		/// The detail of Resource.
		/// </summary>
		public string resourceDetail
		{
			get
			{
				if (this.Results.Contains("resourceDetail"))
				{
					return ((string)(this.Results["resourceDetail"]));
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
