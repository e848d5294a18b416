#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>Request to close quote as won.</p>
	///                <p>If there are competitors against the quote then the competitor outcome should be passed along with the quote id</p>
	///                <p>Competitor win status needs to be decided in the client and passed to the API</p>
	///                <p>Once the API is executed, it will set this competitor as won and close the opportunity as won</p>
	///                <p>The other competitors against the opportunity would be lost.</p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_CloseQuoteAsWon")]
	public partial class msdyn_CloseQuoteAsWonRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public msdyn_CloseQuoteAsWonRequest()
		{
			this.RequestName = "msdyn_CloseQuoteAsWon";
			this.Target = null;
		}
		
		/// <summary>
		/// The quote to be modified.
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
