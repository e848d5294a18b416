#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// 'msdyn_SubmitRolesAndPriceLists'.<br />
	/// Submits roles and price lists for quotation.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_SubmitRolesAndPriceLists")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_SubmitRolesAndPriceListsRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public Microsoft.Xrm.Sdk.EntityReference salesDocumentId
		{
			get
			{
				if (this.Parameters.Contains("salesDocumentId"))
				{
					return ((Microsoft.Xrm.Sdk.EntityReference)(this.Parameters["salesDocumentId"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["salesDocumentId"] = value;
			}
		}
		
		public Microsoft.Xrm.Sdk.EntityCollection resourceCategories
		{
			get
			{
				if (this.Parameters.Contains("resourceCategories"))
				{
					return ((Microsoft.Xrm.Sdk.EntityCollection)(this.Parameters["resourceCategories"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["resourceCategories"] = value;
			}
		}
		
		public Microsoft.Xrm.Sdk.EntityCollection resourcePriceLists
		{
			get
			{
				if (this.Parameters.Contains("resourcePriceLists"))
				{
					return ((Microsoft.Xrm.Sdk.EntityCollection)(this.Parameters["resourcePriceLists"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["resourcePriceLists"] = value;
			}
		}
		
		public msdyn_SubmitRolesAndPriceListsRequest()
		{
			this.RequestName = "msdyn_SubmitRolesAndPriceLists";
			this.salesDocumentId = null;
			this.resourceCategories = null;
			this.resourcePriceLists = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_SubmitCategoriesAndPriceLists'.<br />
	/// Submits categories and price lists for quotations, orders, and invoices.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_SubmitCategoriesAndPriceLists")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_SubmitCategoriesAndPriceListsRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public Microsoft.Xrm.Sdk.EntityReference salesDocumentLineId
		{
			get
			{
				if (this.Parameters.Contains("salesDocumentLineId"))
				{
					return ((Microsoft.Xrm.Sdk.EntityReference)(this.Parameters["salesDocumentLineId"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["salesDocumentLineId"] = value;
			}
		}
		
		public Microsoft.Xrm.Sdk.EntityCollection categoryPriceLists
		{
			get
			{
				if (this.Parameters.Contains("categoryPriceLists"))
				{
					return ((Microsoft.Xrm.Sdk.EntityCollection)(this.Parameters["categoryPriceLists"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["categoryPriceLists"] = value;
			}
		}
		
		public Microsoft.Xrm.Sdk.EntityCollection transactionCategories
		{
			get
			{
				if (this.Parameters.Contains("transactionCategories"))
				{
					return ((Microsoft.Xrm.Sdk.EntityCollection)(this.Parameters["transactionCategories"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["transactionCategories"] = value;
			}
		}
		
		public msdyn_SubmitCategoriesAndPriceListsRequest()
		{
			this.RequestName = "msdyn_SubmitCategoriesAndPriceLists";
			this.salesDocumentLineId = null;
			this.categoryPriceLists = null;
			this.transactionCategories = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_MSProject_ReadProjectTeamMembers'.<br />
	/// Read Project Team Members
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_MSProject_ReadProjectTeamMembers")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_MSProject_ReadProjectTeamMembersRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public Microsoft.Xrm.Sdk.EntityCollection ProjectTeamMembers
		{
			get
			{
				if (this.Parameters.Contains("ProjectTeamMembers"))
				{
					return ((Microsoft.Xrm.Sdk.EntityCollection)(this.Parameters["ProjectTeamMembers"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["ProjectTeamMembers"] = value;
			}
		}
		
		public msdyn_MSProject_ReadProjectTeamMembersRequest()
		{
			this.RequestName = "msdyn_MSProject_ReadProjectTeamMembers";
			this.ProjectTeamMembers = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_MSProject_ReadProjectTeamMembers'.<br />
	/// Read Project Team Members
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_MSProject_ReadProjectTeamMembers")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_MSProject_ReadProjectTeamMembersResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_MSProject_ReadProjectTeamMembersResponse() : 
				base()
		{
		}
		
		/// <summary>
		/// [Output] ProjectTeamMembers List in Json
		/// </summary>
		public string ProjectClientJSON
		{
			get
			{
				if (this.Results.Contains("ProjectClientJSON"))
				{
					return ((string)(this.Results["ProjectClientJSON"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
	
	/// <summary>
	/// 'msdyn_AcceptTeamRecommendation'.<br />
	/// AcceptTeamRecommendation action
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_AcceptTeamRecommendation")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_AcceptTeamRecommendationRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public string users
		{
			get
			{
				if (this.Parameters.Contains("users"))
				{
					return ((string)(this.Parameters["users"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["users"] = value;
			}
		}
		
		public string projectteammembers
		{
			get
			{
				if (this.Parameters.Contains("projectteammembers"))
				{
					return ((string)(this.Parameters["projectteammembers"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["projectteammembers"] = value;
			}
		}
		
		public msdyn_AcceptTeamRecommendationRequest()
		{
			this.RequestName = "msdyn_AcceptTeamRecommendation";
			this.users = null;
			this.projectteammembers = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_GetProjectCoparticipation'.<br />
	/// Generates a csv that contains the jaccard co-participation score of a list of users for projects.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetProjectCoparticipation")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetProjectCoparticipationRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public string users
		{
			get
			{
				if (this.Parameters.Contains("users"))
				{
					return ((string)(this.Parameters["users"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["users"] = value;
			}
		}
		
		public msdyn_GetProjectCoparticipationRequest()
		{
			this.RequestName = "msdyn_GetProjectCoparticipation";
			this.users = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_GetProjectCoparticipation'.<br />
	/// Generates a csv that contains the jaccard co-participation score of a list of users for projects.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetProjectCoparticipation")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetProjectCoparticipationResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_GetProjectCoparticipationResponse() : 
				base()
		{
		}
		
		/// <summary>
		/// [Output] Csv string of user co-participation scores
		/// </summary>
		public string coparticipationmatrix
		{
			get
			{
				if (this.Results.Contains("coparticipationmatrix"))
				{
					return ((string)(this.Results["coparticipationmatrix"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
	
	/// <summary>
	/// 'msdyn_GetProjects'.<br />
	/// GetProjects Action which fetches all the projects based on the user’s permissions along with the provided filter.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetProjects")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetProjectsResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_GetProjectsResponse() : 
				base()
		{
		}
		
		/// <summary>
		/// [Output] Result of the action in JSON format.
		/// </summary>
		public string Result
		{
			get
			{
				if (this.Results.Contains("Result"))
				{
					return ((string)(this.Results["Result"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
	
	/// <summary>
	/// 'msdyn_AssignGenericResource'.<br />
	/// Assigns a generic project team member to an actual resource.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_AssignGenericResource")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_AssignGenericResourceRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public string ProjectTeamMemberId
		{
			get
			{
				if (this.Parameters.Contains("ProjectTeamMemberId"))
				{
					return ((string)(this.Parameters["ProjectTeamMemberId"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["ProjectTeamMemberId"] = value;
			}
		}
		
		public string UserResourceId
		{
			get
			{
				if (this.Parameters.Contains("UserResourceId"))
				{
					return ((string)(this.Parameters["UserResourceId"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["UserResourceId"] = value;
			}
		}
		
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
					return null;
				}
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
		
		public msdyn_AssignGenericResourceRequest()
		{
			this.RequestName = "msdyn_AssignGenericResource";
			this.ProjectTeamMemberId = null;
			this.UserResourceId = null;
			this.Target = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_AssignGenericResource'.<br />
	/// Assigns a generic project team member to an actual resource.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_AssignGenericResource")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_AssignGenericResourceResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_AssignGenericResourceResponse() : 
				base()
		{
		}
		
		public string Result
		{
			get
			{
				if (this.Results.Contains("Result"))
				{
					return ((string)(this.Results["Result"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
	
	/// <summary>
	/// 'msdyn_LogFindWorkEvent'.<br />
	/// Logs the response to the Find Work event for a Work.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_LogFindWorkEvent")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_LogFindWorkEventRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public Microsoft.Xrm.Sdk.EntityReference WorkId
		{
			get
			{
				if (this.Parameters.Contains("WorkId"))
				{
					return ((Microsoft.Xrm.Sdk.EntityReference)(this.Parameters["WorkId"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["WorkId"] = value;
			}
		}
		
		public int Type
		{
			get
			{
				if (this.Parameters.Contains("Type"))
				{
					return ((int)(this.Parameters["Type"]));
				}
				else
				{
					return default(int);
				}
			}
			set
			{
				this.Parameters["Type"] = value;
			}
		}
		
		public string Value
		{
			get
			{
				if (this.Parameters.Contains("Value"))
				{
					return ((string)(this.Parameters["Value"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["Value"] = value;
			}
		}
		
		public System.DateTime Timestamp
		{
			get
			{
				if (this.Parameters.Contains("Timestamp"))
				{
					return ((System.DateTime)(this.Parameters["Timestamp"]));
				}
				else
				{
					return default(System.DateTime);
				}
			}
			set
			{
				this.Parameters["Timestamp"] = value;
			}
		}
		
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
					return null;
				}
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
		
		public msdyn_LogFindWorkEventRequest()
		{
			this.RequestName = "msdyn_LogFindWorkEvent";
			this.WorkId = null;
			this.Type = default(int);
			this.Value = null;
			this.Timestamp = default(System.DateTime);
			this.Target = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_LogFindWorkEvent'.<br />
	/// Logs the response to the Find Work event for a Work.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_LogFindWorkEvent")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_LogFindWorkEventResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_LogFindWorkEventResponse() : 
				base()
		{
		}
		
		/// <summary>
		/// [Output] Is the commit successful
		/// </summary>
		public bool Result
		{
			get
			{
				return ((bool)(this.Results.Contains("Result") && ((bool)(this.Results["Result"]))));
			}
		}
	}
	
	/// <summary>
	/// 'msdyn_GetBookingDetailsByResource'.<br />
	/// Gets the commitments by a resource for the given time period and commitment type.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetBookingDetailsByResource")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetBookingDetailsByResourceRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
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
		
		public int CommitType
		{
			get
			{
				if (this.Parameters.Contains("CommitType"))
				{
					return ((int)(this.Parameters["CommitType"]));
				}
				else
				{
					return default(int);
				}
			}
			set
			{
				this.Parameters["CommitType"] = value;
			}
		}
		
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
					return null;
				}
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
		
		public msdyn_GetBookingDetailsByResourceRequest()
		{
			this.RequestName = "msdyn_GetBookingDetailsByResource";
			this.Start = default(System.DateTime);
			this.End = default(System.DateTime);
			this.CommitType = default(int);
			this.Target = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_GetBookingDetailsByResource'.<br />
	/// Gets the commitments by a resource for the given time period and commitment type.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetBookingDetailsByResource")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetBookingDetailsByResourceResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		
		public msdyn_GetBookingDetailsByResourceResponse() : 
				base()
		{
		}
		
		public Microsoft.Xrm.Sdk.EntityCollection BookingDetails
		{
			get
			{
				if (this.Results.Contains("BookingDetails"))
				{
					return ((Microsoft.Xrm.Sdk.EntityCollection)(this.Results["BookingDetails"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
	
	/// <summary>
	/// 'msdyn_SetDefaultRole'.<br />
	/// Set default role for selected resources
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_SetDefaultRole")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_SetDefaultRoleRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public string BookableResourceIds
		{
			get
			{
				if (this.Parameters.Contains("BookableResourceIds"))
				{
					return ((string)(this.Parameters["BookableResourceIds"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["BookableResourceIds"] = value;
			}
		}
		
		public string DefaultRoleId
		{
			get
			{
				if (this.Parameters.Contains("DefaultRoleId"))
				{
					return ((string)(this.Parameters["DefaultRoleId"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["DefaultRoleId"] = value;
			}
		}
		
		public msdyn_SetDefaultRoleRequest()
		{
			this.RequestName = "msdyn_SetDefaultRole";
			this.BookableResourceIds = null;
			this.DefaultRoleId = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_RegisterIoTDevice'.<br />
	/// Register to use IoT Device Entity
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_RegisterIoTDevice")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_RegisterIoTDeviceRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public string IoTDeviceIds
		{
			get
			{
				if (this.Parameters.Contains("IoTDeviceIds"))
				{
					return ((string)(this.Parameters["IoTDeviceIds"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["IoTDeviceIds"] = value;
			}
		}
		
		public msdyn_RegisterIoTDeviceRequest()
		{
			this.RequestName = "msdyn_RegisterIoTDevice";
			this.IoTDeviceIds = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_ParentIoTAlerts'.<br />
	/// Converts the I.O.T alerts of entity to work order
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_ParentIoTAlerts")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_ParentIoTAlertsRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public int TimespanSeconds
		{
			get
			{
				if (this.Parameters.Contains("TimespanSeconds"))
				{
					return ((int)(this.Parameters["TimespanSeconds"]));
				}
				else
				{
					return default(int);
				}
			}
			set
			{
				this.Parameters["TimespanSeconds"] = value;
			}
		}
		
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
					return null;
				}
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
		
		public msdyn_ParentIoTAlertsRequest()
		{
			this.RequestName = "msdyn_ParentIoTAlerts";
			this.TimespanSeconds = default(int);
			this.Target = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_RegisterCustomEntity'.<br />
	/// Register to process custom entity data other than IoT Device
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_RegisterCustomEntity")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_RegisterCustomEntityRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public string EntityIds
		{
			get
			{
				if (this.Parameters.Contains("EntityIds"))
				{
					return ((string)(this.Parameters["EntityIds"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["EntityIds"] = value;
			}
		}
		
		public string EntityLogicalName
		{
			get
			{
				if (this.Parameters.Contains("EntityLogicalName"))
				{
					return ((string)(this.Parameters["EntityLogicalName"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["EntityLogicalName"] = value;
			}
		}
		
		public string DeviceIds
		{
			get
			{
				if (this.Parameters.Contains("DeviceIds"))
				{
					return ((string)(this.Parameters["DeviceIds"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["DeviceIds"] = value;
			}
		}
		
		public string Names
		{
			get
			{
				if (this.Parameters.Contains("Names"))
				{
					return ((string)(this.Parameters["Names"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["Names"] = value;
			}
		}
		
		public msdyn_RegisterCustomEntityRequest()
		{
			this.RequestName = "msdyn_RegisterCustomEntity";
			this.EntityIds = null;
			this.EntityLogicalName = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_ExpenseEntriesRecall'.<br />
	/// Expense Entries Recall Action
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_ExpenseEntriesRecall")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_ExpenseEntriesRecallRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public string CorrelationId
		{
			get
			{
				if (this.Parameters.Contains("CorrelationId"))
				{
					return ((string)(this.Parameters["CorrelationId"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["CorrelationId"] = value;
			}
		}
		
		public string NoteText
		{
			get
			{
				if (this.Parameters.Contains("NoteText"))
				{
					return ((string)(this.Parameters["NoteText"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["NoteText"] = value;
			}
		}
		
		public string ExpenseEntryIds
		{
			get
			{
				if (this.Parameters.Contains("ExpenseEntryIds"))
				{
					return ((string)(this.Parameters["ExpenseEntryIds"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["ExpenseEntryIds"] = value;
			}
		}
		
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
					return null;
				}
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
		
		public msdyn_ExpenseEntriesRecallRequest()
		{
			this.RequestName = "msdyn_ExpenseEntriesRecall";
			this.CorrelationId = null;
			this.ExpenseEntryIds = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_UpdateEstimateLineDetails'.<br />
	/// Update estimate line details Action
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_UpdateEstimateLineDetails")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_UpdateEstimateLineDetailsRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public string UpdatedTimePhaseDistribution
		{
			get
			{
				if (this.Parameters.Contains("UpdatedTimePhaseDistribution"))
				{
					return ((string)(this.Parameters["UpdatedTimePhaseDistribution"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["UpdatedTimePhaseDistribution"] = value;
			}
		}
		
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
					return null;
				}
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
		
		public msdyn_UpdateEstimateLineDetailsRequest()
		{
			this.RequestName = "msdyn_UpdateEstimateLineDetails";
			this.UpdatedTimePhaseDistribution = null;
			this.Target = null;
		}
	}
}

#pragma warning restore CS1591
