#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>Request to update status of all quotes associated with an Opportunity.</p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_CloseAllOpportunityQuotes")]
	public partial class msdyn_CloseAllOpportunityQuotesRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public msdyn_CloseAllOpportunityQuotesRequest()
		{
			this.RequestName = "msdyn_CloseAllOpportunityQuotes";
			this.Target = null;
		}
		
		/// <summary>
		/// State of the all quotes of the opportunity to be changed. Quote statecode to be set as per quote statecode.
		/// </summary>
		public int quoteStatus
		{
			get
			{
				if (this.Parameters.Contains("quoteStatus"))
				{
					return ((int)(this.Parameters["quoteStatus"]));
				}
				else
				{
					return default(int);
				}
			}
			set
			{
				this.Parameters["quoteStatus"] = value;
			}
		}
		
		/// <summary>
		/// The opportunity whose quotes need to be modified.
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
