#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>Response Parameter for the Get Transaction Category Prices Requests.</p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetTransactionUnitPrices")]
	public partial class msdyn_GetTransactionUnitPricesResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_GetTransactionUnitPricesResponse()
		{
		}
		
		/// <summary>
		/// The prices of transaction Category.
		/// </summary>
		public string TransactionPrices
		{
			get
			{
				if (this.Results.Contains("TransactionPrices"))
				{
					return ((string)(this.Results["TransactionPrices"]));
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
