#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>Message to read estimate lines for a given time phase.</p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_ReadEstimateLines")]
	public partial class msdyn_ReadEstimateLinesRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public msdyn_ReadEstimateLinesRequest()
		{
			this.RequestName = "msdyn_ReadEstimateLines";
		}
		
		/// <summary>
		/// The Id of the estimate header who's lines need to be returned
		/// </summary>
		public string EstimateHeaderId
		{
			get
			{
				if (this.Parameters.Contains("EstimateHeaderId"))
				{
					return ((string)(this.Parameters["EstimateHeaderId"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["EstimateHeaderId"] = value;
			}
		}
		
		/// <summary>
		/// paging info to be passed in case of paging, i.e show obly 20 rows per page
		/// </summary>
		public string PagingInformation
		{
			get
			{
				if (this.Parameters.Contains("PagingInformation"))
				{
					return ((string)(this.Parameters["PagingInformation"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["PagingInformation"] = value;
			}
		}
	}
}
#pragma warning restore CS1591
