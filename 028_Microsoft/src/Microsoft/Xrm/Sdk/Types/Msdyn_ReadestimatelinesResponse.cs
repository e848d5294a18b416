#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>Response parameter for the Read Estimate Lines Request.</p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_ReadEstimateLines")]
	public partial class msdyn_ReadEstimateLinesResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_ReadEstimateLinesResponse()
		{
		}
		
		/// <summary>
		/// The Estimate Lines by time phase to be returned
		/// </summary>
		public string EstimateLines
		{
			get
			{
				if (this.Results.Contains("EstimateLines"))
				{
					return ((string)(this.Results["EstimateLines"]));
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
