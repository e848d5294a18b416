#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>Request to get price.</p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetPrice")]
	public partial class msdyn_GetPriceRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public msdyn_GetPriceRequest()
		{
			this.RequestName = "msdyn_GetPrice";
			this.ResourceId = null;
		}
		
		/// <summary>
		/// The GUID for the Resource.
		/// </summary>
		public string ResourceId
		{
			get
			{
				if (this.Parameters.Contains("ResourceId"))
				{
					return ((string)(this.Parameters["ResourceId"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["ResourceId"] = value;
			}
		}
		
		/// <summary>
		/// The GUID for the Category.
		/// </summary>
		public string CategoryId
		{
			get
			{
				if (this.Parameters.Contains("CategoryId"))
				{
					return ((string)(this.Parameters["CategoryId"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["CategoryId"] = value;
			}
		}
		
		/// <summary>
		/// The GUID for the Project.
		/// </summary>
		public string ProjectId
		{
			get
			{
				if (this.Parameters.Contains("ProjectId"))
				{
					return ((string)(this.Parameters["ProjectId"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["ProjectId"] = value;
			}
		}
		
		/// <summary>
		/// The datetime for price calculation.
		/// </summary>
		public System.DateTime Date
		{
			get
			{
				if (this.Parameters.Contains("Date"))
				{
					return ((System.DateTime)(this.Parameters["Date"]));
				}
				else
				{
					return default(System.DateTime);
				}
			}
			set
			{
				this.Parameters["Date"] = value;
			}
		}
	}
}
#pragma warning restore CS1591
