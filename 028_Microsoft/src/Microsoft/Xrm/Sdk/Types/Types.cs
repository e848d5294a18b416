namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// 'msdyn_GetCollectionData'.<br />
	/// Retrieves a paged collection of entities based on the specified type and context.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetCollectionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_GetCollectionDataRequest : OrganizationRequest
	{
		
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
		
		/// <summary>
 /// [Optional] Parameter to specify the page number of results to fetch. Defaults to page 1.
 /// </summary>
		public int Page
		{
			get
			{
				if (this.Parameters.Contains("Page"))
				{
					return ((int)(this.Parameters["Page"]));
				}
				else
				{
					return 0;
				}
			}
			set
			{
				this.Parameters["Page"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Parameter to specify the number of items to return per request.
 /// </summary>
		public int MaxCount
		{
			get
			{
				if (this.Parameters.Contains("MaxCount"))
				{
					return ((int)(this.Parameters["MaxCount"]));
				}
				else
				{
					return 0;
				}
			}
			set
			{
				this.Parameters["MaxCount"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Parameter to specify additional context information in JSON string format. 
 /// </summary>
		public string Context
		{
			get
			{
				if (this.Parameters.Contains("Context"))
				{
					return ((string)(this.Parameters["Context"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["Context"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for new msdyn_GetCollectionDataRequest.
		/// </summary>
		public msdyn_GetCollectionDataRequest()
		{
			this.RequestName = "msdyn_GetCollectionData";
            this.Page = 0;
			this.MaxCount = 0;
			this.Context = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_GetCollectionData'.<br />
	/// Retrieves a paged collection of entities based on the specified type and context.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetCollectionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_GetCollectionDataResponse : OrganizationResponse
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public msdyn_GetCollectionDataResponse()
		{
		}
		
		public string CollectionItems
		{
			get
			{
				if (this.Results.Contains("CollectionItems"))
				{
					return ((string)(this.Results["CollectionItems"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
	
	/// <summary>
	/// 'msdyn_GetTimelineData'.<br />
	/// Gets the timeline.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetTimelineData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_GetTimelineDataRequest : OrganizationRequest
	{
		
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
		
		/// <summary>
 /// [Optional] Timeline period range start date.
 /// </summary>
		public System.DateTime Origin
		{
			get
			{
				if (this.Parameters.Contains("Origin"))
				{
					return ((System.DateTime)(this.Parameters["Origin"]));
				}
				else
				{
					return default(System.DateTime);
				}
			}
			set
			{
				this.Parameters["Origin"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Timeline period range end date.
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
		
		/// <summary>
 /// [Optional] Controls the default granularity of the data that will expands from start and end dates.
 /// </summary>
		public int Timescale
		{
			get
			{
				if (this.Parameters.Contains("Timescale"))
				{
					return ((int)(this.Parameters["Timescale"]));
				}
				else
				{
					return default(int);
				}
			}
			set
			{
				this.Parameters["Timescale"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Additional timeline settings as JSON string.
 /// </summary>
		public string Context
		{
			get
			{
				if (this.Parameters.Contains("Context"))
				{
					return ((string)(this.Parameters["Context"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["Context"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for new msdyn_GetTimelineDataRequest.
		/// </summary>
		public msdyn_GetTimelineDataRequest()
		{
			this.RequestName = "msdyn_GetTimelineData";
			this.Origin = default(System.DateTime);
			this.End = default(System.DateTime);
            this.Timescale = 0;
			this.Context = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_GetTimelineData'.<br />
	/// Gets the timeline.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetTimelineData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_GetTimelineDataResponse : OrganizationResponse
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public msdyn_GetTimelineDataResponse()
		{
		}
		
		public string TimePeriods
		{
			get
			{
				if (this.Results.Contains("TimePeriods"))
				{
					return ((string)(this.Results["TimePeriods"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
	
	/// <summary>
	/// 'msdyn_JoinProjectTeam'.<br />
	/// Joins the loggedInUser into the Project Team for the target WorkOrder, if needed. Will throw if more than 1 warehouse results matches
    ///    the target WorkOrder's Site property.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_JoinProjectTeam")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_JoinProjectTeamRequest : OrganizationRequest
	{
		
		/// <summary>
 /// [Required] Specifies the WorkOrder to proceed with.
 /// </summary>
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
		
		/// <summary>
		/// Constructor for new msdyn_JoinProjectTeamRequest.
		/// </summary>
		public msdyn_JoinProjectTeamRequest()
		{
			this.RequestName = "msdyn_JoinProjectTeam";
			this.Target = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_JoinProjectTeam'.<br />
	/// Joins the loggedInUser into the Project Team for the target WorkOrder, if needed. Will throw if more than 1 warehouse results matches
    ///    the target WorkOrder's Site property.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_JoinProjectTeam")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_JoinProjectTeamResponse : OrganizationResponse
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public msdyn_JoinProjectTeamResponse()
		{
		}
	}
	
	/// <summary>
	/// 'msdyn_PostInvoice'.<br />
	/// Performs the "Mark as Posted" action on the Invoice specified in the Target parameter.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_PostInvoice")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_PostInvoiceRequest : OrganizationRequest
	{
		
		/// <summary>
 /// [Required] The target invoice to update.
 /// </summary>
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
		
		/// <summary>
		/// Constructor for new msdyn_PostInvoiceRequest.
		/// </summary>
		public msdyn_PostInvoiceRequest()
		{
			this.RequestName = "msdyn_PostInvoice";
			this.Target = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_PostInvoice'.<br />
	/// Performs the "Mark as Posted" action on the Invoice specified in the Target parameter.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_PostInvoice")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_PostInvoiceResponse : OrganizationResponse
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public msdyn_PostInvoiceResponse()
		{
		}
	}
	
	/// <summary>
	/// 'msdyn_PostJournal'.<br />
	/// [Post Journal] Posts journal lines
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_PostJournal")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_PostJournalRequest : OrganizationRequest
	{
		
		/// <summary>
 /// [Required] The target journal.
 /// </summary>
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
		
		/// <summary>
		/// Constructor for new msdyn_PostJournalRequest.
		/// </summary>
		public msdyn_PostJournalRequest()
		{
			this.RequestName = "msdyn_PostJournal";
			this.Target = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_PostJournal'.<br />
	/// [Post Journal] Posts journal lines
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_PostJournal")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_PostJournalResponse : OrganizationResponse
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public msdyn_PostJournalResponse()
		{
		}
	}
	
	/// <summary>
	/// 'msdyn_FieldServiceSystemAction'.<br />
	/// Perform system actions.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_FieldServiceSystemAction")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_FieldServiceSystemActionRequest : OrganizationRequest
	{
		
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
		
		/// <summary>
 /// [Optional] Input parameter
 /// </summary>
		public string InputParameter
		{
			get
			{
				if (this.Parameters.Contains("InputParameter"))
				{
					return ((string)(this.Parameters["InputParameter"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["InputParameter"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for new msdyn_FieldServiceSystemActionRequest.
		/// </summary>
		public msdyn_FieldServiceSystemActionRequest()
		{
			this.RequestName = "msdyn_FieldServiceSystemAction";
            this.Type = 0;
		}
	}
	
	/// <summary>
	/// 'msdyn_FieldServiceSystemAction'.<br />
	/// Perform system actions.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_FieldServiceSystemAction")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_FieldServiceSystemActionResponse : OrganizationResponse
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public msdyn_FieldServiceSystemActionResponse()
		{
		}
		
		public string OutputParameter
		{
			get
			{
				if (this.Results.Contains("OutputParameter"))
				{
					return ((string)(this.Results["OutputParameter"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
	
	/// <summary>
	/// 'msdyn_RetrieveDistanceMatrix'.<br />
	/// Retrieve the distance between two locations.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_RetrieveDistanceMatrix")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_RetrieveDistanceMatrixRequest : OrganizationRequest
	{
		
		/// <summary>
 /// [Required] The source location.
 /// </summary>
		public EntityCollection Sources
		{
			get
			{
				if (this.Parameters.Contains("Sources"))
				{
					return ((EntityCollection)(this.Parameters["Sources"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["Sources"] = value;
			}
		}
		
		/// <summary>
 /// [Required] The target location.
 /// </summary>
		public EntityCollection Targets
		{
			get
			{
				if (this.Parameters.Contains("Targets"))
				{
					return ((EntityCollection)(this.Parameters["Targets"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["Targets"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for new msdyn_RetrieveDistanceMatrixRequest.
		/// </summary>
		public msdyn_RetrieveDistanceMatrixRequest()
		{
			this.RequestName = "msdyn_RetrieveDistanceMatrix";
			this.Sources = null;
			this.Targets = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_RetrieveDistanceMatrix'.<br />
	/// Retrieve the distance between two locations.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_RetrieveDistanceMatrix")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_RetrieveDistanceMatrixResponse : OrganizationResponse
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public msdyn_RetrieveDistanceMatrixResponse()
		{
		}
		
		public EntityCollection Result
		{
			get
			{
				if (this.Results.Contains("Result"))
				{
					return ((EntityCollection)(this.Results["Result"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
	
	/// <summary>
	/// 'msdyn_GeocodeAddress'.<br />
	/// Geocode Address.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GeocodeAddress")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_GeocodeAddressRequest : OrganizationRequest
	{
		
		/// <summary>
 /// [Required] The target location.
 /// </summary>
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
		
		/// <summary>
 /// [Required] "First line in the address."
 /// </summary>
		public string Line1
		{
			get
			{
				if (this.Parameters.Contains("Line1"))
				{
					return ((string)(this.Parameters["Line1"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["Line1"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] "Address City."
 /// </summary>
		public string City
		{
			get
			{
				if (this.Parameters.Contains("City"))
				{
					return ((string)(this.Parameters["City"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["City"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] "Address State or Province."
 /// </summary>
		public string StateOrProvince
		{
			get
			{
				if (this.Parameters.Contains("StateOrProvince"))
				{
					return ((string)(this.Parameters["StateOrProvince"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["StateOrProvince"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] "Address postal code / zip code."
 /// </summary>
		public string PostalCode
		{
			get
			{
				if (this.Parameters.Contains("PostalCode"))
				{
					return ((string)(this.Parameters["PostalCode"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["PostalCode"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] "Address country or region."
 /// </summary>
		public string Country
		{
			get
			{
				if (this.Parameters.Contains("Country"))
				{
					return ((string)(this.Parameters["Country"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["Country"] = value;
			}
		}
		
		public int Lcid
		{
			get
			{
				if (this.Parameters.Contains("Lcid"))
				{
					return ((int)(this.Parameters["Lcid"]));
				}
				else
				{
					return default(int);
				}
			}
			set
			{
				this.Parameters["Lcid"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for new msdyn_GeocodeAddressRequest.
		/// </summary>
		public msdyn_GeocodeAddressRequest()
		{
			this.RequestName = "msdyn_GeocodeAddress";
			this.Line1 = null;
			this.City = null;
			this.StateOrProvince = null;
			this.PostalCode = null;
			this.Country = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_GeocodeAddress'.<br />
	/// Geocode Address.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GeocodeAddress")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_GeocodeAddressResponse : OrganizationResponse
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public msdyn_GeocodeAddressResponse()
		{
		}
		
		public double Latitude
		{
			get
			{
				if (this.Results.Contains("Latitude"))
				{
					return ((double)(this.Results["Latitude"]));
				}
				else
				{
					return default(double);
				}
			}
		}
		
		public double Longitude
		{
			get
			{
				if (this.Results.Contains("Longitude"))
				{
					return ((double)(this.Results["Longitude"]));
				}
				else
				{
					return default(double);
				}
			}
		}
	}
	
	/// <summary>
	/// 'msdyn_RetrieveResourceAvailability'.<br />
	/// Retrieve resoruce availability.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_RetrieveResourceAvailability")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_RetrieveResourceAvailabilityRequest : OrganizationRequest
	{
		
		/// <summary>
 /// [Optional] The target work order.
 /// </summary>
		public EntityReference WorkOrder
		{
			get
			{
				if (this.Parameters.Contains("WorkOrder"))
				{
					return ((EntityReference)(this.Parameters["WorkOrder"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["WorkOrder"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Control if the search will be performed in real time.
 /// </summary>
		public bool RealTimeMode
		{
			get
			{
				if (this.Parameters.Contains("RealTimeMode"))
				{
					return ((bool)(this.Parameters["RealTimeMode"]));
				}
				else
				{
					return default(bool);
				}
			}
			set
			{
				this.Parameters["RealTimeMode"] = value;
			}
		}
		
		/// <summary>
 /// [Required] Duration.
 /// </summary>
		public int Duration
		{
			get
			{
				if (this.Parameters.Contains("Duration"))
				{
					return ((int)(this.Parameters["Duration"]));
				}
				else
				{
					return default(int);
				}
			}
			set
			{
				this.Parameters["Duration"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Control if the search will be performed in a fixed date range.
 /// </summary>
		public bool ForceDateRange
		{
			get
			{
				if (this.Parameters.Contains("ForceDateRange"))
				{
					return ((bool)(this.Parameters["ForceDateRange"]));
				}
				else
				{
					return default(bool);
				}
			}
			set
			{
				this.Parameters["ForceDateRange"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Control if the CR should ignore the requested duration to search for open resources.
 /// </summary>
		public bool IgnoreDuration
		{
			get
			{
				if (this.Parameters.Contains("IgnoreDuration"))
				{
					return ((bool)(this.Parameters["IgnoreDuration"]));
				}
				else
				{
					return default(bool);
				}
			}
			set
			{
				this.Parameters["IgnoreDuration"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Control if the CR should ignore the travel time between activities.
 /// </summary>
		public bool IgnoreTravelTime
		{
			get
			{
				if (this.Parameters.Contains("IgnoreTravelTime"))
				{
					return ((bool)(this.Parameters["IgnoreTravelTime"]));
				}
				else
				{
					return default(bool);
				}
			}
			set
			{
				this.Parameters["IgnoreTravelTime"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Control if the work order should allow overlapping activities with others work orders.
 /// </summary>
		public bool AllowOverlapping
		{
			get
			{
				if (this.Parameters.Contains("AllowOverlapping"))
				{
					return ((bool)(this.Parameters["AllowOverlapping"]));
				}
				else
				{
					return default(bool);
				}
			}
			set
			{
				this.Parameters["AllowOverlapping"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Maximum distances in miles between activities.
 /// </summary>
		public int Radius
		{
			get
			{
				if (this.Parameters.Contains("Radius"))
				{
					return ((int)(this.Parameters["Radius"]));
				}
				else
				{
					return default(int);
				}
			}
			set
			{
				this.Parameters["Radius"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Start time to perform the search.
 /// </summary>
		public System.DateTime StartTime
		{
			get
			{
				if (this.Parameters.Contains("StartTime"))
				{
					return ((System.DateTime)(this.Parameters["StartTime"]));
				}
				else
				{
					return default(System.DateTime);
				}
			}
			set
			{
				this.Parameters["StartTime"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] End time to perform the search.
 /// </summary>
		public System.DateTime EndTime
		{
			get
			{
				if (this.Parameters.Contains("EndTime"))
				{
					return ((System.DateTime)(this.Parameters["EndTime"]));
				}
				else
				{
					return default(System.DateTime);
				}
			}
			set
			{
				this.Parameters["EndTime"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Fixed date range time group.
 /// </summary>
		public EntityReference TimeGroup
		{
			get
			{
				if (this.Parameters.Contains("TimeGroup"))
				{
					return ((EntityReference)(this.Parameters["TimeGroup"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["TimeGroup"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Characteristics.
 /// </summary>
		public EntityCollection Characteristics
		{
			get
			{
				if (this.Parameters.Contains("Characteristics"))
				{
					return ((EntityCollection)(this.Parameters["Characteristics"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["Characteristics"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Territories.
 /// </summary>
		public EntityCollection Territories
		{
			get
			{
				if (this.Parameters.Contains("Territories"))
				{
					return ((EntityCollection)(this.Parameters["Territories"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["Territories"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Resource Types.
 /// </summary>
		public EntityCollection ResourceTypes
		{
			get
			{
				if (this.Parameters.Contains("ResourceTypes"))
				{
					return ((EntityCollection)(this.Parameters["ResourceTypes"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["ResourceTypes"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Resources
 /// </summary>
		public EntityCollection Resources
		{
			get
			{
				if (this.Parameters.Contains("Resources"))
				{
					return ((EntityCollection)(this.Parameters["Resources"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["Resources"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Restricted Resource.
 /// </summary>
		public EntityCollection RestrictedResources
		{
			get
			{
				if (this.Parameters.Contains("RestrictedResources"))
				{
					return ((EntityCollection)(this.Parameters["RestrictedResources"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["RestrictedResources"] = value;
			}
		}
		
		/// <summary>
 /// [Required] Latitude.
 /// </summary>
		public double Latitude
		{
			get
			{
				if (this.Parameters.Contains("Latitude"))
				{
					return ((double)(this.Parameters["Latitude"]));
				}
				else
				{
					return default(double);
				}
			}
			set
			{
				this.Parameters["Latitude"] = value;
			}
		}
		
		/// <summary>
 /// [Required] Longitude.
 /// </summary>
		public double Longitude
		{
			get
			{
				if (this.Parameters.Contains("Longitude"))
				{
					return ((double)(this.Parameters["Longitude"]));
				}
				else
				{
					return default(double);
				}
			}
			set
			{
				this.Parameters["Longitude"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Categories.
 /// </summary>
		public EntityCollection Categories
		{
			get
			{
				if (this.Parameters.Contains("Categories"))
				{
					return ((EntityCollection)(this.Parameters["Categories"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["Categories"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Organizational Unit
 /// </summary>
		public EntityCollection OrganizationalUnits
		{
			get
			{
				if (this.Parameters.Contains("OrganizationalUnits"))
				{
					return ((EntityCollection)(this.Parameters["OrganizationalUnits"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["OrganizationalUnits"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Team
 /// </summary>
		public EntityCollection Teams
		{
			get
			{
				if (this.Parameters.Contains("Teams"))
				{
					return ((EntityCollection)(this.Parameters["Teams"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["Teams"] = value;
			}
		}
		
		/// <summary>
 /// [Optional] Business Unit.
 /// </summary>
		public EntityCollection BusinessUnits
		{
			get
			{
				if (this.Parameters.Contains("BusinessUnits"))
				{
					return ((EntityCollection)(this.Parameters["BusinessUnits"]));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.Parameters["BusinessUnits"] = value;
			}
		}
		
		/// <summary>
		/// Constructor for new msdyn_RetrieveResourceAvailabilityRequest.
		/// </summary>
		public msdyn_RetrieveResourceAvailabilityRequest()
		{
			this.RequestName = "msdyn_RetrieveResourceAvailability";
            this.RealTimeMode = false;
			this.Duration = 0;
			this.IgnoreDuration = false;
			this.IgnoreTravelTime = false;
			this.AllowOverlapping = false;
			this.Radius = 0;
			this.StartTime = default(System.DateTime);
			this.EndTime = default(System.DateTime);
		}
	}
	
	/// <summary>
	/// 'msdyn_RetrieveResourceAvailability'.<br />
	/// Retrieve resoruce availability.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_RetrieveResourceAvailability")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_RetrieveResourceAvailabilityResponse : OrganizationResponse
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public msdyn_RetrieveResourceAvailabilityResponse()
		{
		}
		
		public EntityCollection Result
		{
			get
			{
				if (this.Results.Contains("Result"))
				{
					return ((EntityCollection)(this.Results["Result"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
	
	/// <summary>
	/// 'msdyn_GetContractDetailedTransactions'.<br />
	/// Get Detailed Transactions for Contract.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetContractDetailedTransactions")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_GetContractDetailedTransactionsRequest : OrganizationRequest
	{
		
		/// <summary>
 /// [Required] The target contract.
 /// </summary>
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
		
		/// <summary>
		/// Constructor for new msdyn_GetContractDetailedTransactionsRequest.
		/// </summary>
		public msdyn_GetContractDetailedTransactionsRequest()
		{
			this.RequestName = "msdyn_GetContractDetailedTransactions";
			this.Target = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_GetContractDetailedTransactions'.<br />
	/// Get Detailed Transactions for Contract.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetContractDetailedTransactions")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_GetContractDetailedTransactionsResponse : OrganizationResponse
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public msdyn_GetContractDetailedTransactionsResponse()
		{
		}
		
		public string Data
		{
			get
			{
				if (this.Results.Contains("Data"))
				{
					return ((string)(this.Results["Data"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
	
	/// <summary>
	/// 'msdyn_GetContractLines'.<br />
	/// [Get Contract Lines] Gets the data for contract lines
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetContractLines")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_GetContractLinesRequest : OrganizationRequest
	{
		
		/// <summary>
 /// [Required] The target contract.
 /// </summary>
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
		
		/// <summary>
		/// Constructor for new msdyn_GetContractLinesRequest.
		/// </summary>
		public msdyn_GetContractLinesRequest()
		{
			this.RequestName = "msdyn_GetContractLines";
			this.Target = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_GetContractLines'.<br />
	/// [Get Contract Lines] Gets the data for contract lines
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetContractLines")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_GetContractLinesResponse : OrganizationResponse
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public msdyn_GetContractLinesResponse()
		{
		}
		
		public string Data
		{
			get
			{
				if (this.Results.Contains("Data"))
				{
					return ((string)(this.Results["Data"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
	
	/// <summary>
	/// 'msdyn_GetContractBillingRadialGaugeData'.<br />
	/// [Get Contract Billing Radial Gauge Data] Gets the data for populating a radial progress gauge to show invoicing progress and status of contract lines. Billing progress is calculated as the sum of the current month billable data, entered resource requirements and scheduled capacity for the current month for the contract, with 'Transaction Type' equal to 'Time' or 'Material'. The total field can be expressed as the total billable hours for the contract for the current month, based on the sum of the 'Credit', 'On-Hand', and 'Overbooked Quantity' fields from the latest 'Current' month, of the contract.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetContractBillingRadialGaugeData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_GetContractBillingRadialGaugeDataRequest : OrganizationRequest
	{
		
		/// <summary>
 /// [Required] The target contract.
 /// </summary>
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
		
		/// <summary>
		/// Constructor for new msdyn_GetContractBillingRadialGaugeDataRequest.
		/// </summary>
		public msdyn_GetContractBillingRadialGaugeDataRequest()
		{
			this.RequestName = "msdyn_GetContractBillingRadialGaugeData";
			this.Target = null;
		}
	}
	
	/// <summary>
	/// 'msdyn_GetContractBillingRadialGaugeData'.<br />
	/// [Get Contract Billing Radial Gauge Data] Gets the data for populating a radial progress gauge to show invoicing progress and status of contract lines. Billing progress is calculated as the sum of the current month billable data, entered resource requirements and scheduled capacity for the current month for the contract, with 'Transaction Type' equal to 'Time' or 'Material'. The total field can be expressed as the total billable hours for the contract for the current month, based on the sum of the 'Credit', 'On-Hand', and 'Overbooked Quantity' fields from the latest 'Current' month, of the contract.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetContractBillingRadialGaugeData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class msdyn_GetContractBillingRadialGaugeDataResponse : OrganizationResponse
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public msdyn_GetContractBillingRadialGaugeDataResponse()
		{
		}
		
		public string Data
		{
			get
			{
				if (this.Results.Contains("Data"))
				{
					return ((string)(this.Results["Data"]));
				}
				else
				{
					return null;
				}
			}
		}
	}
}
