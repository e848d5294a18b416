#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// Response for msdyn_DeleteEstimateLines request. returns tranaction delete if the transaction is successful
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_DeleteEstimateLines")]
	public partial class msdyn_DeleteEstimateLinesResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_DeleteEstimateLinesResponse()
		{
		}
		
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
