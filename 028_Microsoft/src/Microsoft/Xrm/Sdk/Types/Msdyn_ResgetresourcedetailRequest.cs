#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>Request to get resourcedetail.</p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_ResGetResourceDetail")]
	public partial class msdyn_ResGetResourceDetailRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public msdyn_ResGetResourceDetailRequest()
		{
			this.RequestName = "msdyn_ResGetResourceDetail";
			this.resourceId = null;
			this.entityName = null;
		}
		
		/// <summary>
		/// The Guid for the Resource Id.
		/// </summary>
		public string resourceId
		{
			get
			{
				if (this.Parameters.Contains("resourceId"))
				{
					return ((string)(this.Parameters["resourceId"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["resourceId"] = value;
			}
		}
		
		/// <summary>
		/// Entity Name for the resource like contact/account/systemuser for Scheduling.
		/// </summary>
		public string entityName
		{
			get
			{
				if (this.Parameters.Contains("entityName"))
				{
					return ((string)(this.Parameters["entityName"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["entityName"] = value;
			}
		}
	}
}
#pragma warning restore CS1591
