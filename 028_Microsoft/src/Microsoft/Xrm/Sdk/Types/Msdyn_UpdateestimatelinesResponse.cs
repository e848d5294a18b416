#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>Response parameter for the Update Estimate Lines Request.</p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_UpdateEstimateLines")]
	public partial class msdyn_UpdateEstimateLinesResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_UpdateEstimateLinesResponse()
		{
		}
		
		/// <summary>
		/// transaction flag to indicate if the update was true or false
		/// </summary>
		public bool Result
		{
			get
			{
				if (this.Results.Contains("Result"))
				{
					return ((bool)(this.Results["Result"]));
				}
				else
				{
					return default(bool);
				}
			}
		}
	}
}
#pragma warning restore CS1591
