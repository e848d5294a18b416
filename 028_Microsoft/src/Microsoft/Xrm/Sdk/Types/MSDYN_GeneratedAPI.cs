namespace Microsoft.Xrm.Sdk.Types
{
	#region Messages

	#region msdyn_CopyRelatedProjectEntitiesFromTemplateRequest

	/// <summary>
	/// 'msdyn_CopyRelatedProjectEntitiesFromTemplate'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_CopyRelatedProjectEntitiesFromTemplate")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_CopyRelatedProjectEntitiesFromTemplateRequest : OrganizationRequest
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference ProjectTemplate
		{
			get
			{
				if (this.Parameters.Contains("ProjectTemplate"))
				{
					return ((EntityReference)(this.Parameters["ProjectTemplate"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["ProjectTemplate"] = value;
			}
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((EntityReference)(this.Parameters["Target"]));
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
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_CopyRelatedProjectEntitiesFromTemplateRequest()
		{
			this.RequestName = "msdyn_CopyRelatedProjectEntitiesFromTemplate";
			this.Target = null;
		}
	}
	#endregion msdyn_CopyRelatedProjectEntitiesFromTemplateRequest

	#region msdyn_CopyWbsToProjectRequest

	/// <summary>
	/// 'msdyn_CopyWbsToProject'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_CopyWbsToProject")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_CopyWbsToProjectRequest : OrganizationRequest
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public string id
		{
			get
			{
				if (this.Parameters.Contains("id"))
				{
					return ((string)(this.Parameters["id"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["id"] = value;
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public int status
		{
			get
			{
				if (this.Parameters.Contains("status"))
				{
					return ((int)(this.Parameters["status"]));
				}
				else
				{
					return default(int);
				}
			}
			set
			{
				this.Parameters["status"] = value;
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public string jobname
		{
			get
			{
				if (this.Parameters.Contains("jobname"))
				{
					return ((string)(this.Parameters["jobname"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["jobname"] = value;
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public string jobdata
		{
			get
			{
				if (this.Parameters.Contains("jobdata"))
				{
					return ((string)(this.Parameters["jobdata"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["jobdata"] = value;
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public bool isfirst
		{
			get
			{
				if (this.Parameters.Contains("isfirst"))
				{
					return ((bool)(this.Parameters["isfirst"]));
				}
				else
				{
					return default(bool);
				}
			}
			set
			{
				this.Parameters["isfirst"] = value;
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference FromProject
		{
			get
			{
				if (this.Parameters.Contains("FromProject"))
				{
					return ((EntityReference)(this.Parameters["FromProject"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["FromProject"] = value;
			}
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((EntityReference)(this.Parameters["Target"]));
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
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_CopyWbsToProjectRequest()
		{
			this.RequestName = "msdyn_CopyWbsToProject";
			this.FromProject = null;
			this.Target = null;
		}
	}
	#endregion msdyn_CopyWbsToProjectRequest

	#region msdyn_CreateTaskBasedEstimatesForProjectRequest

	/// <summary>
	/// 'msdyn_CreateTaskBasedEstimatesForProject'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_CreateTaskBasedEstimatesForProject")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_CreateTaskBasedEstimatesForProjectRequest : OrganizationRequest
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((EntityReference)(this.Parameters["Target"]));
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
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_CreateTaskBasedEstimatesForProjectRequest()
		{
			this.RequestName = "msdyn_CreateTaskBasedEstimatesForProject";
			this.Target = null;
		}
	}
	#endregion msdyn_CreateTaskBasedEstimatesForProjectRequest

	#region msdyn_IsProjectTemplatesViewRequest

	/// <summary>
	/// 'msdyn_IsProjectTemplatesView'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_IsProjectTemplatesView")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_IsProjectTemplatesViewRequest : OrganizationRequest
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((EntityReference)(this.Parameters["Target"]));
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
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_IsProjectTemplatesViewRequest()
		{
			this.RequestName = "msdyn_IsProjectTemplatesView";
			this.Target = null;
		}
	}
	#endregion msdyn_IsProjectTemplatesViewRequest

	#region msdyn_IsProjectTemplatesViewResponse

	/// <summary>
	/// 'msdyn_IsProjectTemplatesView'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_IsProjectTemplatesView")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_IsProjectTemplatesViewResponse : OrganizationResponse
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_IsProjectTemplatesViewResponse()
		{
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		public bool IsProjectTemplatesView
		{
			get
			{
				if (this.Results.Contains("IsProjectTemplatesView"))
				{
					return ((bool)(this.Results["IsProjectTemplatesView"]));
				}
				else
				{
					return default(bool);
				}
			}
		}
	}
	#endregion msdyn_IsProjectTemplatesViewResponse

	#region msdyn_MSProject_PublishToExistingProjectRequest

	/// <summary>
	/// 'msdyn_MSProject_PublishToExistingProject'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_MSProject_PublishToExistingProject")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_MSProject_PublishToExistingProjectRequest : OrganizationRequest
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public int SequenceNumber
		{
			get
			{
				if (this.Parameters.Contains("SequenceNumber"))
				{
					return ((int)(this.Parameters["SequenceNumber"]));
				}
				else
				{
					return default(int);
				}
			}
			set
			{
				this.Parameters["SequenceNumber"] = value;
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference IntegrationJobReference
		{
			get
			{
				if (this.Parameters.Contains("IntegrationJobReference"))
				{
					return ((EntityReference)(this.Parameters["IntegrationJobReference"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["IntegrationJobReference"] = value;
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public string ProjectClientJSON
		{
			get
			{
				if (this.Parameters.Contains("ProjectClientJSON"))
				{
					return ((string)(this.Parameters["ProjectClientJSON"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["ProjectClientJSON"] = value;
			}
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((EntityReference)(this.Parameters["Target"]));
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
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_MSProject_PublishToExistingProjectRequest()
		{
			this.RequestName = "msdyn_MSProject_PublishToExistingProject";
			this.SequenceNumber = default(int);
			this.IntegrationJobReference = null;
			this.ProjectClientJSON = null;
			this.Target = null;
		}
	}
	#endregion msdyn_MSProject_PublishToExistingProjectRequest

	#region msdyn_MSProject_ExportToProjectRequest

	/// <summary>
	/// 'msdyn_MSProject_ExportToProject'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_MSProject_ExportToProject")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_MSProject_ExportToProjectRequest : OrganizationRequest
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public int SequenceNumber
		{
			get
			{
				if (this.Parameters.Contains("SequenceNumber"))
				{
					return ((int)(this.Parameters["SequenceNumber"]));
				}
				else
				{
					return default(int);
				}
			}
			set
			{
				this.Parameters["SequenceNumber"] = value;
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public string ProjectClientJSON
		{
			get
			{
				if (this.Parameters.Contains("ProjectClientJSON"))
				{
					return ((string)(this.Parameters["ProjectClientJSON"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["ProjectClientJSON"] = value;
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference IntegrationJobReference
		{
			get
			{
				if (this.Parameters.Contains("IntegrationJobReference"))
				{
					return ((EntityReference)(this.Parameters["IntegrationJobReference"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["IntegrationJobReference"] = value;
			}
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((EntityReference)(this.Parameters["Target"]));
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
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_MSProject_ExportToProjectRequest()
		{
			this.RequestName = "msdyn_MSProject_ExportToProject";
			this.SequenceNumber = default(int);
			this.ProjectClientJSON = null;
			this.IntegrationJobReference = null;
			this.Target = null;
		}
	}
	#endregion msdyn_MSProject_ExportToProjectRequest

	#region msdyn_MSProject_LinkToProjectRequest

	/// <summary>
	/// 'msdyn_MSProject_LinkToProject'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_MSProject_LinkToProject")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_MSProject_LinkToProjectRequest : OrganizationRequest
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public string PSA_MSP_LinksJSON
		{
			get
			{
				if (this.Parameters.Contains("PSA_MSP_LinksJSON"))
				{
					return ((string)(this.Parameters["PSA_MSP_LinksJSON"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["PSA_MSP_LinksJSON"] = value;
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public string LinkedDocumentUrl
		{
			get
			{
				if (this.Parameters.Contains("LinkedDocumentUrl"))
				{
					return ((string)(this.Parameters["LinkedDocumentUrl"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["LinkedDocumentUrl"] = value;
			}
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((EntityReference)(this.Parameters["Target"]));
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
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_MSProject_LinkToProjectRequest()
		{
			this.RequestName = "msdyn_MSProject_LinkToProject";
			this.Target = null;
		}
	}
	#endregion msdyn_MSProject_LinkToProjectRequest

	#region msdyn_MSProject_UnlinkFromProjectRequest

	/// <summary>
	/// 'msdyn_MSProject_UnlinkFromProject'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_MSProject_UnlinkFromProject")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_MSProject_UnlinkFromProjectRequest : OrganizationRequest
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((EntityReference)(this.Parameters["Target"]));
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
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_MSProject_UnlinkFromProjectRequest()
		{
			this.RequestName = "msdyn_MSProject_UnlinkFromProject";
			this.Target = null;
		}
	}
	#endregion msdyn_MSProject_UnlinkFromProjectRequest

	#region msdyn_GetUserTimeZoneNameResponse

	/// <summary>
	/// 'msdyn_GetUserTimeZoneName'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetUserTimeZoneName")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetUserTimeZoneNameResponse : OrganizationResponse
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_GetUserTimeZoneNameResponse()
		{
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public string TimeZoneName
		{
			get
			{
				if (this.Results.Contains("TimeZoneName"))
				{
					return ((string)(this.Results["TimeZoneName"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
	#endregion msdyn_GetUserTimeZoneNameResponse

	#region msdyn_MarkIntegrationJobAsFailedAsyncRequest

	/// <summary>
	/// 'msdyn_MarkIntegrationJobAsFailedAsync'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_MarkIntegrationJobAsFailedAsync")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_MarkIntegrationJobAsFailedAsyncRequest : OrganizationRequest
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public string Error
		{
			get
			{
				if (this.Parameters.Contains("Error"))
				{
					return ((string)(this.Parameters["Error"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["Error"] = value;
			}
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((EntityReference)(this.Parameters["Target"]));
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
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_MarkIntegrationJobAsFailedAsyncRequest()
		{
			this.RequestName = "msdyn_MarkIntegrationJobAsFailedAsync";
			this.Target = null;
		}
	}
	#endregion msdyn_MarkIntegrationJobAsFailedAsyncRequest

	#region msdyn_MoveProjectRequest

	/// <summary>
	/// 'msdyn_MoveProject'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_MoveProject")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_MoveProjectRequest : OrganizationRequest
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public System.DateTime NewStartDate
		{
			get
			{
				if (this.Parameters.Contains("NewStartDate"))
				{
					return ((System.DateTime)(this.Parameters["NewStartDate"]));
				}
				else
				{
					return default(System.DateTime);
				}
			}
			set
			{
				this.Parameters["NewStartDate"] = value;
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public bool MoveBookings
		{
			get
			{
				if (this.Parameters.Contains("MoveBookings"))
				{
					return ((bool)(this.Parameters["MoveBookings"]));
				}
				else
				{
					return default(bool);
				}
			}
			set
			{
				this.Parameters["MoveBookings"] = value;
			}
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((EntityReference)(this.Parameters["Target"]));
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
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_MoveProjectRequest()
		{
			this.RequestName = "msdyn_MoveProject";
			this.NewStartDate = default(System.DateTime);
			this.MoveBookings = default(bool);
			this.Target = null;
		}
	}
	#endregion msdyn_MoveProjectRequest

	#region msdyn_GetEstimatesforProjectRequest

	/// <summary>
	/// 'msdyn_GetEstimatesforProject'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetEstimatesforProject")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetEstimatesforProjectRequest : OrganizationRequest
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public bool IncludeExpenseLines
		{
			get
			{
				if (this.Parameters.Contains("IncludeExpenseLines"))
				{
					return ((bool)(this.Parameters["IncludeExpenseLines"]));
				}
				else
				{
					return default(bool);
				}
			}
			set
			{
				this.Parameters["IncludeExpenseLines"] = value;
			}
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((EntityReference)(this.Parameters["Target"]));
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
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_GetEstimatesforProjectRequest()
		{
			this.RequestName = "msdyn_GetEstimatesforProject";
			this.Target = null;
		}
	}
	#endregion msdyn_GetEstimatesforProjectRequest

	#region msdyn_GetEstimatesforProjectResponse

	/// <summary>
	/// 'msdyn_GetEstimatesforProject'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetEstimatesforProject")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetEstimatesforProjectResponse : OrganizationResponse
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_GetEstimatesforProjectResponse()
		{
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityCollection EstimateLines
		{
			get
			{
				if (this.Results.Contains("EstimateLines"))
				{
					return ((EntityCollection)(this.Results["EstimateLines"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
	#endregion msdyn_GetEstimatesforProjectResponse

	#region msdyn_UpdateEffortContourRequest

	/// <summary>
	/// 'msdyn_UpdateEffortContour'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_UpdateEffortContour")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_UpdateEffortContourRequest : OrganizationRequest
	{
		[System.Diagnostics.DebuggerNonUserCode()]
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
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((EntityReference)(this.Parameters["Target"]));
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
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_UpdateEffortContourRequest()
		{
			this.RequestName = "msdyn_UpdateEffortContour";
			this.UpdatedTimePhaseDistribution = null;
			this.Target = null;
		}
	}
	#endregion msdyn_UpdateEffortContourRequest

	#region msdyn_IoTSendTestAlertRequest

	/// <summary>
	/// 'msdyn_IoTSendTestAlert'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_IoTSendTestAlert")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_IoTSendTestAlertRequest : OrganizationRequest
	{
		[System.Diagnostics.DebuggerNonUserCode()]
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
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_IoTSendTestAlertRequest()
		{
			this.RequestName = "msdyn_IoTSendTestAlert";
			this.IoTDeviceIds = null;
		}
	}
	#endregion msdyn_IoTSendTestAlertRequest
	#region msdyn_GetContractLineChargeabilityRequest

	/// <summary>
	/// 'msdyn_GetContractLineChargeability'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetContractLineChargeability")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetContractLineChargeabilityRequest : OrganizationRequest
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((EntityReference)(this.Parameters["Target"]));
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
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_GetContractLineChargeabilityRequest()
		{
			this.RequestName = "msdyn_GetContractLineChargeability";
			this.Target = null;
		}
	}
	#endregion msdyn_GetContractLineChargeabilityRequest

	#region msdyn_GetContractLineChargeabilityResponse

	/// <summary>
	/// 'msdyn_GetContractLineChargeability'.<br />
	/// 
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetContractLineChargeability")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetContractLineChargeabilityResponse : OrganizationResponse
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public msdyn_GetContractLineChargeabilityResponse()
		{
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public string ChargeabilityLines
		{
			get
			{
				if (this.Results.Contains("ChargeabilityLines"))
				{
					return ((string)(this.Results["ChargeabilityLines"]));
				}
				else
				{
					return null;
				}
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityCollection OrganizationalUnits
		{
			get
			{
				if (this.Results.Contains("OrganizationalUnits"))
				{
					return ((EntityCollection)(this.Results["OrganizationalUnits"]));
				}
				else
				{
					return null;
				}
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		public EntityCollection PriceLists
		{
			get
			{
				if (this.Results.Contains("PriceLists"))
				{
					return ((EntityCollection)(this.Results["PriceLists"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
	#endregion msdyn_GetContractLineChargeabilityResponse

	#endregion Messages
}

#pragma warning restore CS1591
