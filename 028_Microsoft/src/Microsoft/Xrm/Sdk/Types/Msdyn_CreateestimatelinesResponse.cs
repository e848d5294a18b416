#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// Response for msdyn_CreateEstimateLines request. returns the transactionConnectionId to use in undo
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_CreateEstimateLines")]
	public partial class msdyn_CreateEstimateLinesResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_CreateEstimateLinesResponse()
		{
		}
		
		/// <summary>
		/// The transactionConnectionId uniquely identifies the transaction
		/// </summary>
		public string TransactionConnectionId
		{
			get
			{
				if (this.Results.Contains("TransactionConnectionId"))
				{
					return ((string)(this.Results["TransactionConnectionId"]));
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
