namespace Microsoft.Xrm.Sdk.Types
{
	
	
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_BookingResource")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_BookingResourceRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		/// <summary>
		/// Get or sets the param NewStartDateTime of type DateTime
		/// </summary>
		public System.DateTime NewStartDateTime
		{
			get
			{
				if (this.Parameters.Contains("NewStartDateTime"))
					return ((System.DateTime)this.Parameters["NewStartDateTime"]);
				else
					return default(System.DateTime);
			}
			set
			{
				this.Parameters["NewStartDateTime"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param NewResourceId of type Guid
		/// </summary>
		public string NewResourceId
		{
			get
			{
				if (this.Parameters.Contains("NewResourceId"))
					return ((string)this.Parameters["NewResourceId"]);
				else
					return null;
			}
			set
			{
				this.Parameters["NewResourceId"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param ResourceId of type Guid
		/// </summary>
		public string ResourceId
		{
			get
			{
				if (this.Parameters.Contains("ResourceId"))
					return ((string)this.Parameters["ResourceId"]);
				else
					return null;
			}
			set
			{
				this.Parameters["ResourceId"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param RequirementId of type Guid
		/// </summary>
		public string RequirementId
		{
			get
			{
				if (this.Parameters.Contains("RequirementId"))
					return ((string)this.Parameters["RequirementId"]);
				else
					return null;
			}
			set
			{
				this.Parameters["RequirementId"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param Work of type EntityReference
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityReference Work
		{
			get
			{
				if (this.Parameters.Contains("Work"))
					return ((Microsoft.Xrm.Sdk.EntityReference)this.Parameters["Work"]);
				else
					return null;
			}
			set
			{
				this.Parameters["Work"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param BookingStatusId of type Guid
		/// </summary>
		public string BookingStatusId
		{
			get
			{
				if (this.Parameters.Contains("BookingStatusId"))
					return ((string)this.Parameters["BookingStatusId"]);
				else
					return null;
			}
			set
			{
				this.Parameters["BookingStatusId"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param BookingMethod of type i:int
		/// </summary>
		public int BookingMethod
		{
			get
			{
				if (this.Parameters.Contains("BookingMethod"))
					return ((int)this.Parameters["BookingMethod"]);
				else
					return ((int)(0));
			}
			set
			{
				this.Parameters["BookingMethod"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param BookingType of type i:int
		/// </summary>
		public int BookingType
		{
			get
			{
				if (this.Parameters.Contains("BookingType"))
					return ((int)this.Parameters["BookingType"]);
				else
					return ((int)(0));
			}
			set
			{
				this.Parameters["BookingType"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param Schedules of type s:string
		/// </summary>
		public string Schedules
		{
			get
			{
				if (this.Parameters.Contains("Schedules"))
					return ((string)this.Parameters["Schedules"]);
				else
					return null;
			}
			set
			{
				this.Parameters["Schedules"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param Timeframe of type i:int
		/// </summary>
		public int Timeframe
		{
			get
			{
				if (this.Parameters.Contains("Timeframe"))
					return ((int)this.Parameters["Timeframe"]);
				else
					return ((int)(0));
			}
			set
			{
				this.Parameters["Timeframe"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param Hours of type b:decimal
		/// </summary>
		public decimal Hours
		{
			get
			{
				if (this.Parameters.Contains("Hours"))
					return ((decimal)this.Parameters["Hours"]);
				else
					return ((decimal)(0));
			}
			set
			{
				this.Parameters["Hours"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param Percentage of type b:decimal
		/// </summary>
		public decimal Percentage
		{
			get
			{
				if (this.Parameters.Contains("Percentage"))
					return ((decimal)this.Parameters["Percentage"]);
				else
					return ((decimal)(0));
			}
			set
			{
				this.Parameters["Percentage"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param DistributeMethod of type i:int
		/// </summary>
		public int DistributeMethod
		{
			get
			{
				if (this.Parameters.Contains("DistributeMethod"))
					return ((int)this.Parameters["DistributeMethod"]);
				else
					return ((int)(0));
			}
			set
			{
				this.Parameters["DistributeMethod"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param BookingIds of type s:string
		/// </summary>
		public string BookingIds
		{
			get
			{
				if (this.Parameters.Contains("BookingIds"))
					return ((string)this.Parameters["BookingIds"]);
				else
					return null;
			}
			set
			{
				this.Parameters["BookingIds"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param DefaultBookingHeader of type Entity
		/// </summary>
		public Microsoft.Xrm.Sdk.Entity DefaultBookingHeader
		{
			get
			{
				if (this.Parameters.Contains("DefaultBookingHeader"))
					return ((Microsoft.Xrm.Sdk.Entity)this.Parameters["DefaultBookingHeader"]);
				else
					return null;
			}
			set
			{
				this.Parameters["DefaultBookingHeader"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param DefaultBookingDetail of type Entity
		/// </summary>
		public Microsoft.Xrm.Sdk.Entity DefaultBookingDetail
		{
			get
			{
				if (this.Parameters.Contains("DefaultBookingDetail"))
					return ((Microsoft.Xrm.Sdk.Entity)this.Parameters["DefaultBookingDetail"]);
				else
					return null;
			}
			set
			{
				this.Parameters["DefaultBookingDetail"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param ReloadStartDate of type DateTime
		/// </summary>
		public System.DateTime ReloadStartDate
		{
			get
			{
				if (this.Parameters.Contains("ReloadStartDate"))
					return ((System.DateTime)this.Parameters["ReloadStartDate"]);
				else
					return default(System.DateTime);
			}
			set
			{
				this.Parameters["ReloadStartDate"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param ReloadEndDate of type DateTime
		/// </summary>
		public System.DateTime ReloadEndDate
		{
			get
			{
				if (this.Parameters.Contains("ReloadEndDate"))
					return ((System.DateTime)this.Parameters["ReloadEndDate"]);
				else
					return default(System.DateTime);
			}
			set
			{
				this.Parameters["ReloadEndDate"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param ReloadDetailBookings of type b:boolean
		/// </summary>
		public bool ReloadDetailBookings
		{
			get
			{
				if (this.Parameters.Contains("ReloadDetailBookings"))
					return ((bool)this.Parameters["ReloadDetailBookings"]);
				else
					return ((bool)(false));
			}
			set
			{
				this.Parameters["ReloadDetailBookings"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param TimeZoneCode of type i:int
		/// </summary>
		public int TimeZoneCode
		{
			get
			{
				if (this.Parameters.Contains("TimeZoneCode"))
					return ((int)this.Parameters["TimeZoneCode"]);
				else
					return ((int)(0));
			}
			set
			{
				this.Parameters["TimeZoneCode"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param SchedulerSettings of type s:string
		/// </summary>
		public string SchedulerSettings
		{
			get
			{
				if (this.Parameters.Contains("SchedulerSettings"))
					return ((string)this.Parameters["SchedulerSettings"]);
				else
					return null;
			}
			set
			{
				this.Parameters["SchedulerSettings"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param PreventPartialFulfillment of type b:boolean
		/// </summary>
		public bool PreventPartialFulfillment
		{
			get
			{
				if (this.Parameters.Contains("PreventPartialFulfillment"))
					return ((bool)this.Parameters["PreventPartialFulfillment"]);
				else
					return ((bool)(false));
			}
			set
			{
				this.Parameters["PreventPartialFulfillment"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param AllowDoubleBooking of type b:boolean
		/// </summary>
		public bool AllowDoubleBooking
		{
			get
			{
				if (this.Parameters.Contains("AllowDoubleBooking"))
					return ((bool)this.Parameters["AllowDoubleBooking"]);
				else
					return ((bool)(false));
			}
			set
			{
				this.Parameters["AllowDoubleBooking"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param CancelExistingBooking of type b:boolean
		/// </summary>
		public bool CancelExistingBooking
		{
			get
			{
				if (this.Parameters.Contains("CancelExistingBooking"))
					return ((bool)this.Parameters["CancelExistingBooking"]);
				else
					return ((bool)(false));
			}
			set
			{
				this.Parameters["CancelExistingBooking"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for the request class
		/// </summary>
		public msdyn_BookingResourceRequest()
		{
			this.RequestName = "msdyn_BookingResource";
			this.ResourceId = null;
			this.BookingStatusId = null;
			this.BookingMethod = 0;
			this.BookingType = 0;
			this.Schedules = null;
			this.Timeframe = 0;
		}
	}
	
	/// <summary>
	/// Additional properties for the response returned by msdyn_BookingResource
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_BookingResource")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_BookingResourceResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		public msdyn_BookingResourceResponse() : 
				base()
		{
		}
		
		/// <summary>
		/// Get the output parameter BookingResult of type OptionSetValue
		/// </summary>
		public string BookingResult
		{
			get
			{
				if (this.Results.Contains("BookingResult"))
					return ((string)this.Results["BookingResult"]);
				else
					return null;
			}
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_applyworktemplateforresources")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_applyworktemplateforresourcesRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		/// <summary>
		/// Get or sets the param calendarIds of type s:string
		/// </summary>
		public string calendarIds
		{
			get
			{
				if (this.Parameters.Contains("calendarIds"))
					return ((string)this.Parameters["calendarIds"]);
				else
					return null;
			}
			set
			{
				this.Parameters["calendarIds"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param templateCalendarId of type Guid
		/// </summary>
		public string templateCalendarId
		{
			get
			{
				if (this.Parameters.Contains("templateCalendarId"))
					return ((string)this.Parameters["templateCalendarId"]);
				else
					return null;
			}
			set
			{
				this.Parameters["templateCalendarId"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for the request class
		/// </summary>
		public msdyn_applyworktemplateforresourcesRequest()
		{
			this.RequestName = "msdyn_applyworktemplateforresources";
			this.calendarIds = null;
		}
	}
	
	/// <summary>
	/// Additional properties for the response returned by msdyn_applyworktemplateforresources
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_applyworktemplateforresources")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_applyworktemplateforresourcesResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		public msdyn_applyworktemplateforresourcesResponse() : 
				base()
		{
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetBookingDetailsByRequirementIds")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetBookingDetailsByRequirementIdsRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		/// <summary>
		/// Get or sets the param RequirementIds of type s:string
		/// </summary>
		public string RequirementIds
		{
			get
			{
				if (this.Parameters.Contains("RequirementIds"))
					return ((string)this.Parameters["RequirementIds"]);
				else
					return null;
			}
			set
			{
				this.Parameters["RequirementIds"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param Timescale of type i:int
		/// </summary>
		public int Timescale
		{
			get
			{
				if (this.Parameters.Contains("Timescale"))
					return ((int)this.Parameters["Timescale"]);
				else
					return ((int)(0));
			}
			set
			{
				this.Parameters["Timescale"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for the request class
		/// </summary>
		public msdyn_GetBookingDetailsByRequirementIdsRequest()
		{
			this.RequestName = "msdyn_GetBookingDetailsByRequirementIds";
			this.RequirementIds = null;
		}
	}
	
	/// <summary>
	/// Additional properties for the response returned by msdyn_GetBookingDetailsByRequirementIds
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetBookingDetailsByRequirementIds")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetBookingDetailsByRequirementIdsResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		public msdyn_GetBookingDetailsByRequirementIdsResponse() : 
				base()
		{
		}
		
		/// <summary>
		/// Get the output parameter RequirementsBookingDetails of type s:string
		/// </summary>
		public string RequirementsBookingDetails
		{
			get
			{
				if (this.Results.Contains("RequirementsBookingDetails"))
					return ((string)this.Results["RequirementsBookingDetails"]);
				else
					return null;
			}
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetAvailabilitySummaryFromDemand")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetAvailabilitySummaryFromDemandRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		/// <summary>
		/// Get or sets the param RequirementIds of type s:string
		/// </summary>
		public string RequirementIds
		{
			get
			{
				if (this.Parameters.Contains("RequirementIds"))
					return ((string)this.Parameters["RequirementIds"]);
				else
					return null;
			}
			set
			{
				this.Parameters["RequirementIds"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param Timescale of type i:int
		/// </summary>
		public int Timescale
		{
			get
			{
				if (this.Parameters.Contains("Timescale"))
					return ((int)this.Parameters["Timescale"]);
				else
					return ((int)(0));
			}
			set
			{
				this.Parameters["Timescale"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param TimeZoneCode of type i:int
		/// </summary>
		public int TimeZoneCode
		{
			get
			{
				if (this.Parameters.Contains("TimeZoneCode"))
					return ((int)this.Parameters["TimeZoneCode"]);
				else
					return ((int)(0));
			}
			set
			{
				this.Parameters["TimeZoneCode"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param ResourceIds of type s:string
		/// </summary>
		public string ResourceIds
		{
			get
			{
				if (this.Parameters.Contains("ResourceIds"))
					return ((string)this.Parameters["ResourceIds"]);
				else
					return null;
			}
			set
			{
				this.Parameters["ResourceIds"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param StartDate of type DateTime
		/// </summary>
		public System.DateTime StartDate
		{
			get
			{
				if (this.Parameters.Contains("StartDate"))
					return ((System.DateTime)this.Parameters["StartDate"]);
				else
					return default(System.DateTime);
			}
			set
			{
				this.Parameters["StartDate"] = value;
			}
		}
		
		/// <summary>
		/// Get or sets the param EndDate of type DateTime
		/// </summary>
		public System.DateTime EndDate
		{
			get
			{
				if (this.Parameters.Contains("EndDate"))
					return ((System.DateTime)this.Parameters["EndDate"]);
				else
					return default(System.DateTime);
			}
			set
			{
				this.Parameters["EndDate"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for the request class
		/// </summary>
		public msdyn_GetAvailabilitySummaryFromDemandRequest()
		{
			this.RequestName = "msdyn_GetAvailabilitySummaryFromDemand";
			this.RequirementIds = null;
			this.Timescale = 0;
			this.TimeZoneCode = 0;
			this.ResourceIds = null;
			this.StartDate = default(System.DateTime);
			this.EndDate = default(System.DateTime);
		}
	}
	
	/// <summary>
	/// Additional properties for the response returned by msdyn_GetAvailabilitySummaryFromDemand
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetAvailabilitySummaryFromDemand")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetAvailabilitySummaryFromDemandResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		public msdyn_GetAvailabilitySummaryFromDemandResponse() : 
				base()
		{
		}
		
		/// <summary>
		/// Get the output parameter ResourceAvailabilitySummary of type s:string
		/// </summary>
		public string ResourceAvailabilitySummary
		{
			get
			{
				if (this.Results.Contains("ResourceAvailabilitySummary"))
					return ((string)this.Results["ResourceAvailabilitySummary"]);
				else
					return null;
			}
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GenerateQuoteLineInvoiceSchedule")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GenerateQuoteLineInvoiceScheduleRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		/// <summary>
		/// Get or sets the param Target of type EntityReference
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
					return ((Microsoft.Xrm.Sdk.EntityReference)this.Parameters["Target"]);
				else
					return null;
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for the request class
		/// </summary>
		public msdyn_GenerateQuoteLineInvoiceScheduleRequest()
		{
			this.RequestName = "msdyn_GenerateQuoteLineInvoiceSchedule";
			this.Target = null;
		}
	}
	
	/// <summary>
	/// Additional properties for the response returned by msdyn_GenerateQuoteLineInvoiceSchedule
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GenerateQuoteLineInvoiceSchedule")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GenerateQuoteLineInvoiceScheduleResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		public msdyn_GenerateQuoteLineInvoiceScheduleResponse() : 
				base()
		{
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GenerateContractLineInvoiceSchedule")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GenerateContractLineInvoiceScheduleRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		/// <summary>
		/// Get or sets the param Target of type EntityReference
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
					return ((Microsoft.Xrm.Sdk.EntityReference)this.Parameters["Target"]);
				else
					return null;
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for the request class
		/// </summary>
		public msdyn_GenerateContractLineInvoiceScheduleRequest()
		{
			this.RequestName = "msdyn_GenerateContractLineInvoiceSchedule";
			this.Target = null;
		}
	}
	
	/// <summary>
	/// Additional properties for the response returned by msdyn_GenerateContractLineInvoiceSchedule
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GenerateContractLineInvoiceSchedule")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GenerateContractLineInvoiceScheduleResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		public msdyn_GenerateContractLineInvoiceScheduleResponse() : 
				base()
		{
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GenerateQuoteLineScheduleOfValues")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GenerateQuoteLineScheduleOfValuesRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		/// <summary>
		/// Get or sets the param Target of type EntityReference
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
					return ((Microsoft.Xrm.Sdk.EntityReference)this.Parameters["Target"]);
				else
					return null;
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for the request class
		/// </summary>
		public msdyn_GenerateQuoteLineScheduleOfValuesRequest()
		{
			this.RequestName = "msdyn_GenerateQuoteLineScheduleOfValues";
			this.Target = null;
		}
	}
	
	/// <summary>
	/// Additional properties for the response returned by msdyn_GenerateQuoteLineScheduleOfValues
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GenerateQuoteLineScheduleOfValues")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GenerateQuoteLineScheduleOfValuesResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		public msdyn_GenerateQuoteLineScheduleOfValuesResponse() : 
				base()
		{
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GenerateContractLineScheduleOfValues")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GenerateContractLineScheduleOfValuesRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		/// <summary>
		/// Get or sets the param Target of type EntityReference
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
					return ((Microsoft.Xrm.Sdk.EntityReference)this.Parameters["Target"]);
				else
					return null;
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for the request class
		/// </summary>
		public msdyn_GenerateContractLineScheduleOfValuesRequest()
		{
			this.RequestName = "msdyn_GenerateContractLineScheduleOfValues";
			this.Target = null;
		}
	}
	
	/// <summary>
	/// Additional properties for the response returned by msdyn_GenerateContractLineScheduleOfValues
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GenerateContractLineScheduleOfValues")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GenerateContractLineScheduleOfValuesResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		public msdyn_GenerateContractLineScheduleOfValuesResponse() : 
				base()
		{
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetProjectsForQuote")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetProjectsForQuoteRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		/// <summary>
		/// Get or sets the param Target of type EntityReference
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
					return ((Microsoft.Xrm.Sdk.EntityReference)this.Parameters["Target"]);
				else
					return null;
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for the request class
		/// </summary>
		public msdyn_GetProjectsForQuoteRequest()
		{
			this.RequestName = "msdyn_GetProjectsForQuote";
			this.Target = null;
		}
	}
	
	/// <summary>
	/// Additional properties for the response returned by msdyn_GetProjectsForQuote
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetProjectsForQuote")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetProjectsForQuoteResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		public msdyn_GetProjectsForQuoteResponse() : 
				base()
		{
		}
		
		/// <summary>
		/// Get the output parameter projects of type EntityCollection
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityCollection projects
		{
			get
			{
				if (this.Results.Contains("projects"))
					return ((Microsoft.Xrm.Sdk.EntityCollection)this.Results["projects"]);
				else
					return null;
			}
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetProjectsForContract")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetProjectsForContractRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		/// <summary>
		/// Get or sets the param Target of type EntityReference
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
					return ((Microsoft.Xrm.Sdk.EntityReference)this.Parameters["Target"]);
				else
					return null;
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for the request class
		/// </summary>
		public msdyn_GetProjectsForContractRequest()
		{
			this.RequestName = "msdyn_GetProjectsForContract";
			this.Target = null;
		}
	}
	
	/// <summary>
	/// Additional properties for the response returned by msdyn_GetProjectsForContract
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetProjectsForContract")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetProjectsForContractResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		public msdyn_GetProjectsForContractResponse() : 
				base()
		{
		}
		
		/// <summary>
		/// Get the output parameter projects of type EntityCollection
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityCollection projects
		{
			get
			{
				if (this.Results.Contains("projects"))
					return ((Microsoft.Xrm.Sdk.EntityCollection)this.Results["projects"]);
				else
					return null;
			}
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetProjectMapForContractLine")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetProjectMapForContractLineRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		/// <summary>
		/// Get or sets the param Target of type EntityReference
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
					return ((Microsoft.Xrm.Sdk.EntityReference)this.Parameters["Target"]);
				else
					return null;
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for the request class
		/// </summary>
		public msdyn_GetProjectMapForContractLineRequest()
		{
			this.RequestName = "msdyn_GetProjectMapForContractLine";
			this.Target = null;
		}
	}
	
	/// <summary>
	/// Additional properties for the response returned by msdyn_GetProjectMapForContractLine
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetProjectMapForContractLine")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetProjectMapForContractLineResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		public msdyn_GetProjectMapForContractLineResponse() : 
				base()
		{
		}
		
		/// <summary>
		/// Get the output parameter projects of type EntityCollection
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityCollection projects
		{
			get
			{
				if (this.Results.Contains("projects"))
					return ((Microsoft.Xrm.Sdk.EntityCollection)this.Results["projects"]);
				else
					return null;
			}
		}
		
		/// <summary>
		/// Get the output parameter transMap of type s:string
		/// </summary>
		public string transMap
		{
			get
			{
				if (this.Results.Contains("transMap"))
					return ((string)this.Results["transMap"]);
				else
					return null;
			}
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetProjectMapForQuoteLine")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetProjectMapForQuoteLineRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		/// <summary>
		/// Get or sets the param Target of type EntityReference
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
					return ((Microsoft.Xrm.Sdk.EntityReference)this.Parameters["Target"]);
				else
					return null;
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for the request class
		/// </summary>
		public msdyn_GetProjectMapForQuoteLineRequest()
		{
			this.RequestName = "msdyn_GetProjectMapForQuoteLine";
			this.Target = null;
		}
	}
	
	/// <summary>
	/// Additional properties for the response returned by msdyn_GetProjectMapForQuoteLine
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetProjectMapForQuoteLine")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_GetProjectMapForQuoteLineResponse : Microsoft.Xrm.Sdk.OrganizationResponse
	{
		public msdyn_GetProjectMapForQuoteLineResponse() : 
				base()
		{
		}
		
		/// <summary>
		/// Get the output parameter projects of type EntityCollection
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityCollection projects
		{
			get
			{
				if (this.Results.Contains("projects"))
					return ((Microsoft.Xrm.Sdk.EntityCollection)this.Results["projects"]);
				else
					return null;
			}
		}
		
		/// <summary>
		/// Get the output parameter transMap of type s:string
		/// </summary>
		public string transMap
		{
			get
			{
				if (this.Results.Contains("transMap"))
					return ((string)this.Results["transMap"]);
				else
					return null;
			}
		}
	}
}
