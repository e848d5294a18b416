#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// Message Validate the estimate header and create relevant estimate cost lines and estimate sales lines
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_CreateEstimateLines")]
	public partial class msdyn_CreateEstimateLinesRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public msdyn_CreateEstimateLinesRequest()
		{
			this.RequestName = "msdyn_CreateEstimateLines";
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
