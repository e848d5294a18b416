#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// Empty response.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_createinvoicefrominvoiceschedule")]
	public partial class msdyn_createinvoicefrominvoicescheduleResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_createinvoicefrominvoicescheduleResponse()
		{
		}
	}
}
#pragma warning restore CS1591
