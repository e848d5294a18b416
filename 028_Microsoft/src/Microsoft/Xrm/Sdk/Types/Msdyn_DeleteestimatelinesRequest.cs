#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// Message to reverse the effects of msdyn_CreateEstimateLines and undo the fullfilement actions
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_DeleteEstimateLines")]
	public partial class msdyn_DeleteEstimateLinesRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public msdyn_DeleteEstimateLinesRequest()
		{
			this.RequestName = "msdyn_DeleteEstimateLines";
		}
		
		/// <summary>
		/// the transaction identifier of the transaction to be undone
		/// </summary>
		public string TransactionConnectionId
		{
			get
			{
				if (this.Parameters.Contains("TransactionConnectionId"))
				{
					return ((string)(this.Parameters["TransactionConnectionId"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["TransactionConnectionId"] = value;
			}
		}
		
		/// <summary>
		/// Estimate reference
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((Microsoft.Xrm.Sdk.EntityReference)(this.Parameters["Target"]));
				}
				else
				{
					return default(Microsoft.Xrm.Sdk.EntityReference);
				}
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
	}
}
#pragma warning restore CS1591
