#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// This message returns a summary of a set of resources competency, capacity, and availability for a given time range.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetResourceAvailabilitySummary")]
	public partial class msdyn_GetResourceAvailabilitySummaryRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public msdyn_GetResourceAvailabilitySummaryRequest()
		{
			this.RequestName = "msdyn_GetResourceAvailabilitySummary";
			this.ResourceIds = null;
			this.Start = default(System.DateTime);
			this.End = default(System.DateTime);
		}
		
		/// <summary>
		/// The bookable resources for which the availability needs to be fetched.
		/// </summary>
		public string ResourceIds
		{
			get
			{
				if (this.Parameters.Contains("ResourceIds"))
				{
					return ((string)(this.Parameters["ResourceIds"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["ResourceIds"] = value;
			}
		}
		
		/// <summary>
		/// Start Date for Resource Availability.
		/// </summary>
		public System.DateTime Start
		{
			get
			{
				if (this.Parameters.Contains("Start"))
				{
					return ((System.DateTime)(this.Parameters["Start"]));
				}
				else
				{
					return default(System.DateTime);
				}
			}
			set
			{
				this.Parameters["Start"] = value;
			}
		}
		
		/// <summary>
		/// End Date for Resource Availability.
		/// </summary>
		public System.DateTime End
		{
			get
			{
				if (this.Parameters.Contains("End"))
				{
					return ((System.DateTime)(this.Parameters["End"]));
				}
				else
				{
					return default(System.DateTime);
				}
			}
			set
			{
				this.Parameters["End"] = value;
			}
		}
	}
}
#pragma warning restore CS1591
