#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>Message to update an existing estimate line.</p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_UpdateEstimateLines")]
	public partial class msdyn_UpdateEstimateLinesRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public msdyn_UpdateEstimateLinesRequest()
		{
			this.RequestName = "msdyn_UpdateEstimateLines";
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
		/// The Estimate Cost Lines data to be created
		/// </summary>
		public string EstimateCostLine
		{
			get
			{
				if (this.Parameters.Contains("EstimateCostLine"))
				{
					return ((string)(this.Parameters["EstimateCostLine"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["EstimateCostLine"] = value;
			}
		}
		
		/// <summary>
		/// The Estimate Sales Lines data to be created
		/// </summary>
		public string EstimateSalesLine
		{
			get
			{
				if (this.Parameters.Contains("EstimateSalesLine"))
				{
					return ((string)(this.Parameters["EstimateSalesLine"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["EstimateSalesLine"] = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the Estimate reference.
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
