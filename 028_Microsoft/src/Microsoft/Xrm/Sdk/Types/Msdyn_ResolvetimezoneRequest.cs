#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>'Request handler for the msdyn_ResolveTimezone API that is used to get Address and TimeZone for the list of Requirements. 
	/// If there is a specific result needed for a specific set of requirements, pass the requirement 
	/// Ids with ',' seperator in RequirementIds parameter. 
	/// If no RequirementIds are passed then it will return all existing Requirements.' ,</p><br />
	/// <p>'If the address is not available then it checks, if it is a Bookable Resource booking, it checks out the address of User, 
	/// if not in that case. 
	///  checks on Project address. Priority work by following
	/// 1. Requirement address,
	/// 2. If Bookable Resource booking, checks the default user address
	/// 3. Checks for Project address.
	/// 4. If address is not available in any of the levels, then empty address is returned.','</p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_ResolveTimezone")]
	public partial class msdyn_ResolveTimezoneRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public msdyn_ResolveTimezoneRequest()
		{
			this.RequestName = "msdyn_ResolveTimezone";
			this.RequirementIds = null;
			this.UserId = null;
		}
		
		/// <summary>
		/// 	The set of Requirements. if a Set of Requirement Ids is not passed as a parameter then all
		///  the existing Requirements are processed. NOTE: if UserId not passed and any of the passed requirement is a Bookable Resource Booking, an Exception is thrown.
		/// </summary>
		public string RequirementIds
		{
			get
			{
				if (this.Parameters.Contains("RequirementIds"))
				{
					return ((string)(this.Parameters["RequirementIds"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["RequirementIds"] = value;
			}
		}
		
		/// <summary>
		/// 	The ID of Bookable Resource, two types of Bookable Resources are there: User and Contacts. 
		///  If not passed and the requirement is a Bookable Resource Booking, an Exception is thrown saying Missing UserId.
		/// </summary>
		public string UserId
		{
			get
			{
				if (this.Parameters.Contains("UserId"))
				{
					return ((string)(this.Parameters["UserId"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["UserId"] = value;
			}
		}
	}
}
#pragma warning restore CS1591
