namespace Microsoft.Xrm.Sdk.Types
{
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bookableresourcebooking")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class BookableResourceBooking : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		public const string EntityLogicalName = "bookableresourcebooking";

		public const int EntityTypeCode = 1145;
		
		public BookableResourceBooking() : 
				base(EntityLogicalName)
		{
		}
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		private void OnPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void OnPropertyChanging(string propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Unique identifier for Bookable Resource Booking entity.
		/// </summary>
		[AttributeLogicalNameAttribute("bookableresourcebookingid")]
		public System.Nullable<System.Guid> BookableResourceBookingId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("bookableresourcebookingid");
			}
			set
			{
				this.OnPropertyChanging("BookableResourceBookingId");
				this.SetAttributeValue("bookableresourcebookingid", value);
				if (value.HasValue)
				{
					base.Id = value.Value;
				}
				else
				{
					base.Id = System.Guid.Empty;
				}
				this.OnPropertyChanged("BookableResourceBookingId");
			}
		}
		
		[AttributeLogicalNameAttribute("bookableresourcebookingid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.BookableResourceBookingId = value;
			}
		}
		
		/// <summary>
		/// Choose the booking status of the booking.
		/// </summary>
		[AttributeLogicalNameAttribute("bookingstatus")]
		public Microsoft.Xrm.Sdk.EntityReference BookingStatus
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("bookingstatus");
			}
			set
			{
				this.OnPropertyChanging("BookingStatus");
				this.SetAttributeValue("bookingstatus", value);
				this.OnPropertyChanged("BookingStatus");
			}
		}
		
		/// <summary>
		/// Select the booking type to identify the booking as single or recurring.
		/// </summary>
		[AttributeLogicalNameAttribute("bookingtype")]
		public Microsoft.Xrm.Sdk.OptionSetValue BookingType
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("bookingtype");
			}
			set
			{
				this.OnPropertyChanging("BookingType");
				this.SetAttributeValue("bookingtype", value);
				this.OnPropertyChanged("BookingType");
			}
		}
		
		/// <summary>
		/// Shows who created the record.
		/// </summary>
		[AttributeLogicalNameAttribute("createdby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdby");
			}
		}
		
		/// <summary>
		/// Shows the date and time when the record was created. The date and time are displayed in the time zone selected in Microsoft Dynamics 365 options.
		/// </summary>
		[AttributeLogicalNameAttribute("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}
		
		/// <summary>
		/// Shows who created the record on behalf of another user.
		/// </summary>
		[AttributeLogicalNameAttribute("createdonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedOnBehalfBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby");
			}
		}
		
		/// <summary>
		/// Duration in minutes.
		/// </summary>
		[AttributeLogicalNameAttribute("duration")]
		public System.Nullable<int> Duration
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("duration");
			}
			set
			{
				this.OnPropertyChanging("Duration");
				this.SetAttributeValue("duration", value);
				this.OnPropertyChanged("Duration");
			}
		}
		
		/// <summary>
		/// Choose the end time for the booking.
		/// </summary>
		[AttributeLogicalNameAttribute("endtime")]
		public System.Nullable<System.DateTime> EndTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("endtime");
			}
			set
			{
				this.OnPropertyChanging("EndTime");
				this.SetAttributeValue("endtime", value);
				this.OnPropertyChanged("EndTime");
			}
		}
		
		/// <summary>
		/// Shows the conversion rate of the record's currency. The exchange rate is used to convert all money fields in the record from the local currency to the system's default currency.
		/// </summary>
		[AttributeLogicalNameAttribute("exchangerate")]
		public System.Nullable<decimal> ExchangeRate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("exchangerate");
			}
		}
		
		/// <summary>
		/// Booking header record associated with this booking.
		/// </summary>
		[AttributeLogicalNameAttribute("header")]
		public Microsoft.Xrm.Sdk.EntityReference Header
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("header");
			}
			set
			{
				this.OnPropertyChanging("Header");
				this.SetAttributeValue("header", value);
				this.OnPropertyChanged("Header");
			}
		}
		
		/// <summary>
		/// Sequence number of the import that created this record.
		/// </summary>
		[AttributeLogicalNameAttribute("importsequencenumber")]
		public System.Nullable<int> ImportSequenceNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("importsequencenumber");
			}
			set
			{
				this.OnPropertyChanging("ImportSequenceNumber");
				this.SetAttributeValue("importsequencenumber", value);
				this.OnPropertyChanged("ImportSequenceNumber");
			}
		}
		
		/// <summary>
		/// Shows who last updated the record.
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedby");
			}
		}
		
		/// <summary>
		/// Shows the date and time when the record was last updated. The date and time are displayed in the time zone selected in Microsoft Dynamics 365 options.
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}
		
		/// <summary>
		/// Shows who last updated the record on behalf of another user.
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedOnBehalfBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby");
			}
		}
		
		/// <summary>
		/// Actual arrival time.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_actualarrivaltime")]
		public System.Nullable<System.DateTime> msdyn_ActualArrivalTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("msdyn_actualarrivaltime");
			}
			set
			{
				this.OnPropertyChanging("msdyn_ActualArrivalTime");
				this.SetAttributeValue("msdyn_actualarrivaltime", value);
				this.OnPropertyChanged("msdyn_ActualArrivalTime");
			}
		}
		
		/// <summary>
		/// Actual travel time.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_actualtravelduration")]
		public System.Nullable<int> msdyn_ActualTravelDuration
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("msdyn_actualtravelduration");
			}
			set
			{
				this.OnPropertyChanging("msdyn_ActualTravelDuration");
				this.SetAttributeValue("msdyn_actualtravelduration", value);
				this.OnPropertyChanged("msdyn_ActualTravelDuration");
			}
		}
		
		/// <summary>
		/// Booking date of the agreement.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_agreementbookingdate")]
		public Microsoft.Xrm.Sdk.EntityReference msdyn_AgreementBookingDate
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("msdyn_agreementbookingdate");
			}
			set
			{
				this.OnPropertyChanging("msdyn_AgreementBookingDate");
				this.SetAttributeValue("msdyn_agreementbookingdate", value);
				this.OnPropertyChanged("msdyn_AgreementBookingDate");
			}
		}
		
		/// <summary>
		/// Indicates whether overlapping bookings are allowed.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_allowoverlapping")]
		public System.Nullable<bool> msdyn_AllowOverlapping
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("msdyn_allowoverlapping");
			}
			set
			{
				this.OnPropertyChanging("msdyn_AllowOverlapping");
				this.SetAttributeValue("msdyn_allowoverlapping", value);
				this.OnPropertyChanged("msdyn_AllowOverlapping");
			}
		}
		
		/// <summary>
		/// Method used to create the booking.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_bookingmethod")]
		public Microsoft.Xrm.Sdk.OptionSetValue msdyn_BookingMethod
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("msdyn_bookingmethod");
			}
			set
			{
				this.OnPropertyChanging("msdyn_BookingMethod");
				this.SetAttributeValue("msdyn_bookingmethod", value);
				this.OnPropertyChanged("msdyn_BookingMethod");
			}
		}
		
		/// <summary>
		/// Associated booking type.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_bookingsetupmetadataid")]
		public Microsoft.Xrm.Sdk.EntityReference msdyn_BookingSetupMetadataId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("msdyn_bookingsetupmetadataid");
			}
			set
			{
				this.OnPropertyChanging("msdyn_BookingSetupMetadataId");
				this.SetAttributeValue("msdyn_bookingsetupmetadataid", value);
				this.OnPropertyChanged("msdyn_BookingSetupMetadataId");
			}
		}
		
		/// <summary>
		/// Indicates whether the crew resource cascade is enabled.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_cascadecrewchanges")]
		public System.Nullable<bool> msdyn_CascadeCrewChanges
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("msdyn_cascadecrewchanges");
			}
			set
			{
				this.OnPropertyChanging("msdyn_CascadeCrewChanges");
				this.SetAttributeValue("msdyn_cascadecrewchanges", value);
				this.OnPropertyChanged("msdyn_CascadeCrewChanges");
			}
		}
		
		/// <summary>
		/// Estimated arrival time.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_estimatedarrivaltime")]
		public System.Nullable<System.DateTime> msdyn_EstimatedArrivalTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("msdyn_estimatedarrivaltime");
			}
			set
			{
				this.OnPropertyChanging("msdyn_EstimatedArrivalTime");
				this.SetAttributeValue("msdyn_estimatedarrivaltime", value);
				this.OnPropertyChanged("msdyn_EstimatedArrivalTime");
			}
		}
		
		/// <summary>
		/// Estimated travel time.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_estimatedtravelduration")]
		public System.Nullable<int> msdyn_EstimatedTravelDuration
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("msdyn_estimatedtravelduration");
			}
			set
			{
				this.OnPropertyChanging("msdyn_EstimatedTravelDuration");
				this.SetAttributeValue("msdyn_estimatedtravelduration", value);
				this.OnPropertyChanged("msdyn_EstimatedTravelDuration");
			}
		}
		
		/// <summary>
		/// Flags of the booking.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_internalflags")]
		public string msdyn_InternalFlags
		{
			get
			{
				return this.GetAttributeValue<string>("msdyn_internalflags");
			}
			set
			{
				this.OnPropertyChanging("msdyn_InternalFlags");
				this.SetAttributeValue("msdyn_internalflags", value);
				this.OnPropertyChanged("msdyn_InternalFlags");
			}
		}
		
		/// <summary>
		/// Latitude of the mobile user when creating the booking.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_latitude")]
		public System.Nullable<double> msdyn_Latitude
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<double>>("msdyn_latitude");
			}
			set
			{
				this.OnPropertyChanging("msdyn_Latitude");
				this.SetAttributeValue("msdyn_latitude", value);
				this.OnPropertyChanged("msdyn_Latitude");
			}
		}
		
		/// <summary>
		/// Longitude of the mobile user when creating the booking.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_longitude")]
		public System.Nullable<double> msdyn_Longitude
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<double>>("msdyn_longitude");
			}
			set
			{
				this.OnPropertyChanging("msdyn_Longitude");
				this.SetAttributeValue("msdyn_longitude", value);
				this.OnPropertyChanged("msdyn_Longitude");
			}
		}
		
		/// <summary>
		/// Miles traveled.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_milestraveled")]
		public System.Nullable<double> msdyn_MilesTraveled
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<double>>("msdyn_milestraveled");
			}
			set
			{
				this.OnPropertyChanging("msdyn_MilesTraveled");
				this.SetAttributeValue("msdyn_milestraveled", value);
				this.OnPropertyChanged("msdyn_MilesTraveled");
			}
		}
		
		/// <summary>
		/// Specify the time when the booking was created while the resource is offline.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_offlinetimestamp")]
		public System.Nullable<System.DateTime> msdyn_OfflineTimestamp
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("msdyn_offlinetimestamp");
			}
			set
			{
				this.OnPropertyChanging("msdyn_OfflineTimestamp");
				this.SetAttributeValue("msdyn_offlinetimestamp", value);
				this.OnPropertyChanged("msdyn_OfflineTimestamp");
			}
		}
		
		/// <summary>
		/// Indicates whether the creation of booking timestamp should be prevented for the booking.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_preventtimestampcreation")]
		public System.Nullable<bool> msdyn_PreventTimestampCreation
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("msdyn_preventtimestampcreation");
			}
			set
			{
				this.OnPropertyChanging("msdyn_PreventTimestampCreation");
				this.SetAttributeValue("msdyn_preventtimestampcreation", value);
				this.OnPropertyChanged("msdyn_PreventTimestampCreation");
			}
		}
		
		/// <summary>
		/// Unique identifier for Project associated with Bookable Resource Booking.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_projectid")]
		public Microsoft.Xrm.Sdk.EntityReference msdyn_projectid
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("msdyn_projectid");
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectid");
				this.SetAttributeValue("msdyn_projectid", value);
				this.OnPropertyChanged("msdyn_projectid");
			}
		}
		
		/// <summary>
		/// Unique identifier for Project team associated with Bookable Resource Booking.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_projectteamid")]
		public Microsoft.Xrm.Sdk.EntityReference msdyn_projectteamid
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("msdyn_projectteamid");
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectteamid");
				this.SetAttributeValue("msdyn_projectteamid", value);
				this.OnPropertyChanged("msdyn_projectteamid");
			}
		}
		
		/// <summary>
		/// Unique identifier for  Bookable resource Category associated with Bookable Resource Booking.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_resourcecategoryid")]
		public Microsoft.Xrm.Sdk.EntityReference msdyn_resourcecategoryid
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("msdyn_resourcecategoryid");
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourcecategoryid");
				this.SetAttributeValue("msdyn_resourcecategoryid", value);
				this.OnPropertyChanged("msdyn_resourcecategoryid");
			}
		}
		
		/// <summary>
		/// Resource group of this booking.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_resourcegroup")]
		public Microsoft.Xrm.Sdk.EntityReference msdyn_ResourceGroup
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("msdyn_resourcegroup");
			}
			set
			{
				this.OnPropertyChanging("msdyn_ResourceGroup");
				this.SetAttributeValue("msdyn_resourcegroup", value);
				this.OnPropertyChanged("msdyn_ResourceGroup");
			}
		}
		
		/// <summary>
		/// Resource requirement that caused the booking to be created.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_resourcerequirement")]
		public Microsoft.Xrm.Sdk.EntityReference msdyn_ResourceRequirement
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("msdyn_resourcerequirement");
			}
			set
			{
				this.OnPropertyChanging("msdyn_ResourceRequirement");
				this.SetAttributeValue("msdyn_resourcerequirement", value);
				this.OnPropertyChanged("msdyn_ResourceRequirement");
			}
		}
		
		/// <summary>
		/// Signature captured for the booking.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_signature")]
		public string msdyn_Signature
		{
			get
			{
				return this.GetAttributeValue<string>("msdyn_signature");
			}
			set
			{
				this.OnPropertyChanging("msdyn_Signature");
				this.SetAttributeValue("msdyn_signature", value);
				this.OnPropertyChanged("msdyn_Signature");
			}
		}
		
		/// <summary>
		/// Booking time range information in text form.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_slottext")]
		public string msdyn_SlotText
		{
			get
			{
				return this.GetAttributeValue<string>("msdyn_slottext");
			}
			set
			{
				this.OnPropertyChanging("msdyn_SlotText");
				this.SetAttributeValue("msdyn_slottext", value);
				this.OnPropertyChanged("msdyn_SlotText");
			}
		}
		
		/// <summary>
		/// Selected time group detail of the booking.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_timegroupdetailselected")]
		public Microsoft.Xrm.Sdk.EntityReference msdyn_TimeGroupDetailSelected
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("msdyn_timegroupdetailselected");
			}
			set
			{
				this.OnPropertyChanging("msdyn_TimeGroupDetailSelected");
				this.SetAttributeValue("msdyn_timegroupdetailselected", value);
				this.OnPropertyChanged("msdyn_TimeGroupDetailSelected");
			}
		}
		
		/// <summary>
		/// Total billable duration.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_totalbillableduration")]
		public System.Nullable<int> msdyn_TotalBillableDuration
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("msdyn_totalbillableduration");
			}
			set
			{
				this.OnPropertyChanging("msdyn_TotalBillableDuration");
				this.SetAttributeValue("msdyn_totalbillableduration", value);
				this.OnPropertyChanged("msdyn_TotalBillableDuration");
			}
		}
		
		/// <summary>
		/// Total of all break booking statuses.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_totalbreakduration")]
		public System.Nullable<int> msdyn_TotalBreakDuration
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("msdyn_totalbreakduration");
			}
			set
			{
				this.OnPropertyChanging("msdyn_TotalBreakDuration");
				this.SetAttributeValue("msdyn_totalbreakduration", value);
				this.OnPropertyChanged("msdyn_TotalBreakDuration");
			}
		}
		
		/// <summary>
		/// Shows the total cost of the booking.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_totalcost")]
		public Microsoft.Xrm.Sdk.Money msdyn_TotalCost
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.Money>("msdyn_totalcost");
			}
			set
			{
				this.OnPropertyChanging("msdyn_TotalCost");
				this.SetAttributeValue("msdyn_totalcost", value);
				this.OnPropertyChanged("msdyn_TotalCost");
			}
		}
		
		/// <summary>
		/// Shows the total cost of the booking in the base currency.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_totalcost_base")]
		public Microsoft.Xrm.Sdk.Money msdyn_totalcost_Base
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.Money>("msdyn_totalcost_base");
			}
		}
		
		/// <summary>
		/// Total of all In Progress booking statuses.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_totaldurationinprogress")]
		public System.Nullable<int> msdyn_TotalDurationInProgress
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("msdyn_totaldurationinprogress");
			}
			set
			{
				this.OnPropertyChanging("msdyn_TotalDurationInProgress");
				this.SetAttributeValue("msdyn_totaldurationinprogress", value);
				this.OnPropertyChanged("msdyn_TotalDurationInProgress");
			}
		}
		
		/// <summary>
		/// Travel time rescheduling setting of the booking.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_traveltimerescheduling")]
		public System.Nullable<bool> msdyn_TravelTimeRescheduling
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("msdyn_traveltimerescheduling");
			}
			set
			{
				this.OnPropertyChanging("msdyn_TravelTimeRescheduling");
				this.SetAttributeValue("msdyn_traveltimerescheduling", value);
				this.OnPropertyChanged("msdyn_TravelTimeRescheduling");
			}
		}
		
		/// <summary>
		/// Choose the work order associated to the bookable resource booking.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_workorder")]
		public Microsoft.Xrm.Sdk.EntityReference msdyn_WorkOrder
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("msdyn_workorder");
			}
			set
			{
				this.OnPropertyChanging("msdyn_WorkOrder");
				this.SetAttributeValue("msdyn_workorder", value);
				this.OnPropertyChanged("msdyn_WorkOrder");
			}
		}
		
		/// <summary>
		/// Type the primary name of the booking.
		/// </summary>
		[AttributeLogicalNameAttribute("name")]
		public string Name
		{
			get
			{
				return this.GetAttributeValue<string>("name");
			}
			set
			{
				this.OnPropertyChanging("Name");
				this.SetAttributeValue("name", value);
				this.OnPropertyChanged("Name");
			}
		}
		
		/// <summary>
		/// Date and time that the record was migrated.
		/// </summary>
		[AttributeLogicalNameAttribute("overriddencreatedon")]
		public System.Nullable<System.DateTime> OverriddenCreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("overriddencreatedon");
			}
			set
			{
				this.OnPropertyChanging("OverriddenCreatedOn");
				this.SetAttributeValue("overriddencreatedon", value);
				this.OnPropertyChanged("OverriddenCreatedOn");
			}
		}
		
		/// <summary>
		/// Owner Id
		/// </summary>
		[AttributeLogicalNameAttribute("ownerid")]
		public Microsoft.Xrm.Sdk.EntityReference OwnerId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ownerid");
			}
			set
			{
				this.OnPropertyChanging("OwnerId");
				this.SetAttributeValue("ownerid", value);
				this.OnPropertyChanged("OwnerId");
			}
		}
		
		/// <summary>
		/// Unique identifier for the business unit that owns the record
		/// </summary>
		[AttributeLogicalNameAttribute("owningbusinessunit")]
		public Microsoft.Xrm.Sdk.EntityReference OwningBusinessUnit
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningbusinessunit");
			}
		}
		
		/// <summary>
		/// Unique identifier for the team that owns the record.
		/// </summary>
		[AttributeLogicalNameAttribute("owningteam")]
		public Microsoft.Xrm.Sdk.EntityReference OwningTeam
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningteam");
			}
		}
		
		/// <summary>
		/// Unique identifier for the user that owns the record.
		/// </summary>
		[AttributeLogicalNameAttribute("owninguser")]
		public Microsoft.Xrm.Sdk.EntityReference OwningUser
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owninguser");
			}
		}
		
		[AttributeLogicalNameAttribute("processid")]
		public System.Nullable<System.Guid> ProcessId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("processid");
			}
			set
			{
				this.OnPropertyChanging("ProcessId");
				this.SetAttributeValue("processid", value);
				this.OnPropertyChanged("ProcessId");
			}
		}
		
		/// <summary>
		/// Choose the booking resource to book against a work order.
		/// </summary>
		[AttributeLogicalNameAttribute("resource")]
		public Microsoft.Xrm.Sdk.EntityReference Resource
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("resource");
			}
			set
			{
				this.OnPropertyChanging("Resource");
				this.SetAttributeValue("resource", value);
				this.OnPropertyChanged("Resource");
			}
		}
		
		[AttributeLogicalNameAttribute("stageid")]
		public System.Nullable<System.Guid> StageId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("stageid");
			}
			set
			{
				this.OnPropertyChanging("StageId");
				this.SetAttributeValue("stageid", value);
				this.OnPropertyChanged("StageId");
			}
		}
		
		/// <summary>
		/// Choose a start time for the booking.
		/// </summary>
		[AttributeLogicalNameAttribute("starttime")]
		public System.Nullable<System.DateTime> StartTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("starttime");
			}
			set
			{
				this.OnPropertyChanging("StartTime");
				this.SetAttributeValue("starttime", value);
				this.OnPropertyChanged("StartTime");
			}
		}
		
		/// <summary>
		/// Status of the Bookable resource booking.
		/// </summary>
		[AttributeLogicalNameAttribute("statecode")]
		public System.Nullable<BookableResourceBookingState> StateCode
		{
			get
			{
				Microsoft.Xrm.Sdk.OptionSetValue optionSet = this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("statecode");
				if ((optionSet != null))
				{
					return ((BookableResourceBookingState)(System.Enum.ToObject(typeof(BookableResourceBookingState), optionSet.Value)));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("StateCode");
				if ((value == null))
				{
					this.SetAttributeValue("statecode", null);
				}
				else
				{
					this.SetAttributeValue("statecode", new Microsoft.Xrm.Sdk.OptionSetValue((int)value));
				}
				this.OnPropertyChanged("StateCode");
			}
		}
		
		/// <summary>
		/// Reason for the status of the Bookable resource booking.
		/// </summary>
		[AttributeLogicalNameAttribute("statuscode")]
		public Microsoft.Xrm.Sdk.OptionSetValue StatusCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("statuscode");
			}
			set
			{
				this.OnPropertyChanging("StatusCode");
				this.SetAttributeValue("statuscode", value);
				this.OnPropertyChanged("StatusCode");
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalNameAttribute("timezoneruleversionnumber")]
		public System.Nullable<int> TimeZoneRuleVersionNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("timezoneruleversionnumber");
			}
			set
			{
				this.OnPropertyChanging("TimeZoneRuleVersionNumber");
				this.SetAttributeValue("timezoneruleversionnumber", value);
				this.OnPropertyChanged("TimeZoneRuleVersionNumber");
			}
		}
		
		/// <summary>
		/// Unique identifier of the currency associated with the entity.
		/// </summary>
		[AttributeLogicalNameAttribute("transactioncurrencyid")]
		public Microsoft.Xrm.Sdk.EntityReference TransactionCurrencyId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("transactioncurrencyid");
			}
			set
			{
				this.OnPropertyChanging("TransactionCurrencyId");
				this.SetAttributeValue("transactioncurrencyid", value);
				this.OnPropertyChanged("TransactionCurrencyId");
			}
		}
		
		[AttributeLogicalNameAttribute("traversedpath")]
		public string TraversedPath
		{
			get
			{
				return this.GetAttributeValue<string>("traversedpath");
			}
			set
			{
				this.OnPropertyChanging("TraversedPath");
				this.SetAttributeValue("traversedpath", value);
				this.OnPropertyChanged("TraversedPath");
			}
		}
		
		/// <summary>
		/// Time zone code that was in use when the record was created.
		/// </summary>
		[AttributeLogicalNameAttribute("utcconversiontimezonecode")]
		public System.Nullable<int> UTCConversionTimeZoneCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("utcconversiontimezonecode");
			}
			set
			{
				this.OnPropertyChanging("UTCConversionTimeZoneCode");
				this.SetAttributeValue("utcconversiontimezonecode", value);
				this.OnPropertyChanged("UTCConversionTimeZoneCode");
			}
		}
		
		/// <summary>
		/// Version Number
		/// </summary>
		[AttributeLogicalNameAttribute("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}
		
		/// <summary>
		/// N:N, 'bookableresourcebooking_ActivityPointers'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_ActivityPointers")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityPointer> bookableresourcebooking_ActivityPointers
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityPointer>("bookableresourcebooking_ActivityPointers", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_ActivityPointers");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityPointer>("bookableresourcebooking_ActivityPointers", null, value);
				this.OnPropertyChanged("bookableresourcebooking_ActivityPointers");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_Annotations'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_Annotations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Annotation> bookableresourcebooking_Annotations
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("bookableresourcebooking_Annotations", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_Annotations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("bookableresourcebooking_Annotations", null, value);
				this.OnPropertyChanged("bookableresourcebooking_Annotations");
			}
		}
		
		/// <summary>
		/// N:N, 'bookableresourcebooking_Appointments'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_Appointments")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Appointment> bookableresourcebooking_Appointments
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Appointment>("bookableresourcebooking_Appointments", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_Appointments");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Appointment>("bookableresourcebooking_Appointments", null, value);
				this.OnPropertyChanged("bookableresourcebooking_Appointments");
			}
		}
		
		/// <summary>
		/// N:N, 'bookableresourcebooking_AsyncOperations'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AsyncOperation> bookableresourcebooking_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("bookableresourcebooking_AsyncOperations", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_AsyncOperations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("bookableresourcebooking_AsyncOperations", null, value);
				this.OnPropertyChanged("bookableresourcebooking_AsyncOperations");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_BulkDeleteFailures'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure> bookableresourcebooking_BulkDeleteFailures
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("bookableresourcebooking_BulkDeleteFailures", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_BulkDeleteFailures");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("bookableresourcebooking_BulkDeleteFailures", null, value);
				this.OnPropertyChanged("bookableresourcebooking_BulkDeleteFailures");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_BulkOperations'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_BulkOperations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BulkOperation> bookableresourcebooking_BulkOperations
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkOperation>("bookableresourcebooking_BulkOperations", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_BulkOperations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkOperation>("bookableresourcebooking_BulkOperations", null, value);
				this.OnPropertyChanged("bookableresourcebooking_BulkOperations");
			}
		}
		
		/// <summary>
		/// N:N, 'bookableresourcebooking_CampaignActivities'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_CampaignActivities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CampaignActivity> bookableresourcebooking_CampaignActivities
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignActivity>("bookableresourcebooking_CampaignActivities", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_CampaignActivities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignActivity>("bookableresourcebooking_CampaignActivities", null, value);
				this.OnPropertyChanged("bookableresourcebooking_CampaignActivities");
			}
		}
		
		/// <summary>
		/// N:N, 'bookableresourcebooking_CampaignResponses'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_CampaignResponses")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CampaignResponse> bookableresourcebooking_CampaignResponses
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("bookableresourcebooking_CampaignResponses", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_CampaignResponses");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("bookableresourcebooking_CampaignResponses", null, value);
				this.OnPropertyChanged("bookableresourcebooking_CampaignResponses");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_DuplicateBaseRecord'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_DuplicateBaseRecord")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DuplicateRecord> bookableresourcebooking_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("bookableresourcebooking_DuplicateBaseRecord", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_DuplicateBaseRecord");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("bookableresourcebooking_DuplicateBaseRecord", null, value);
				this.OnPropertyChanged("bookableresourcebooking_DuplicateBaseRecord");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_DuplicateMatchingRecord'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_DuplicateMatchingRecord")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DuplicateRecord> bookableresourcebooking_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("bookableresourcebooking_DuplicateMatchingRecord", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_DuplicateMatchingRecord");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("bookableresourcebooking_DuplicateMatchingRecord", null, value);
				this.OnPropertyChanged("bookableresourcebooking_DuplicateMatchingRecord");
			}
		}
		
		/// <summary>
		/// N:N, 'bookableresourcebooking_Emails'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_Emails")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Email> bookableresourcebooking_Emails
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Email>("bookableresourcebooking_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_Emails");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Email>("bookableresourcebooking_Emails", null, value);
				this.OnPropertyChanged("bookableresourcebooking_Emails");
			}
		}
		
		/// <summary>
		/// N:N, 'bookableresourcebooking_Faxes'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_Faxes")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Fax> bookableresourcebooking_Faxes
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Fax>("bookableresourcebooking_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_Faxes");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Fax>("bookableresourcebooking_Faxes", null, value);
				this.OnPropertyChanged("bookableresourcebooking_Faxes");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_IncidentResolutions'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_IncidentResolutions")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.IncidentResolution> bookableresourcebooking_IncidentResolutions
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.IncidentResolution>("bookableresourcebooking_IncidentResolutions", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_IncidentResolutions");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.IncidentResolution>("bookableresourcebooking_IncidentResolutions", null, value);
				this.OnPropertyChanged("bookableresourcebooking_IncidentResolutions");
			}
		}
		
		/// <summary>
		/// N:N, 'bookableresourcebooking_Letters'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_Letters")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Letter> bookableresourcebooking_Letters
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Letter>("bookableresourcebooking_Letters", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_Letters");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Letter>("bookableresourcebooking_Letters", null, value);
				this.OnPropertyChanged("bookableresourcebooking_Letters");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_MailboxTrackingFolders'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_MailboxTrackingFolders")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.MailboxTrackingFolder> bookableresourcebooking_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.MailboxTrackingFolder>("bookableresourcebooking_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_MailboxTrackingFolders");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.MailboxTrackingFolder>("bookableresourcebooking_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("bookableresourcebooking_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_msdyn_approvals'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_msdyn_approvals")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_approval> bookableresourcebooking_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_approval>("bookableresourcebooking_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_msdyn_approvals");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_approval>("bookableresourcebooking_msdyn_approvals", null, value);
				this.OnPropertyChanged("bookableresourcebooking_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_msdyn_bookingalerts'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_msdyn_bookingalerts")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert> bookableresourcebooking_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("bookableresourcebooking_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_msdyn_bookingalerts");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("bookableresourcebooking_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("bookableresourcebooking_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_OpportunityCloses'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_OpportunityCloses")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OpportunityClose> bookableresourcebooking_OpportunityCloses
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.OpportunityClose>("bookableresourcebooking_OpportunityCloses", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_OpportunityCloses");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.OpportunityClose>("bookableresourcebooking_OpportunityCloses", null, value);
				this.OnPropertyChanged("bookableresourcebooking_OpportunityCloses");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_OrderCloses'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_OrderCloses")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OrderClose> bookableresourcebooking_OrderCloses
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.OrderClose>("bookableresourcebooking_OrderCloses", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_OrderCloses");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.OrderClose>("bookableresourcebooking_OrderCloses", null, value);
				this.OnPropertyChanged("bookableresourcebooking_OrderCloses");
			}
		}
		
		/// <summary>
		/// N:N, 'bookableresourcebooking_PhoneCalls'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_PhoneCalls")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PhoneCall> bookableresourcebooking_PhoneCalls
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PhoneCall>("bookableresourcebooking_PhoneCalls", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_PhoneCalls");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PhoneCall>("bookableresourcebooking_PhoneCalls", null, value);
				this.OnPropertyChanged("bookableresourcebooking_PhoneCalls");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_PrincipalObjectAttributeAccess'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_PrincipalObjectAttributeAccess")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess> bookableresourcebooking_PrincipalObjectAttributeAccess
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("bookableresourcebooking_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_PrincipalObjectAttributeAccess");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("bookableresourcebooking_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("bookableresourcebooking_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_ProcessSession'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_ProcessSession")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ProcessSession> bookableresourcebooking_ProcessSession
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProcessSession>("bookableresourcebooking_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_ProcessSession");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProcessSession>("bookableresourcebooking_ProcessSession", null, value);
				this.OnPropertyChanged("bookableresourcebooking_ProcessSession");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_QuoteCloses'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_QuoteCloses")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.QuoteClose> bookableresourcebooking_QuoteCloses
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.QuoteClose>("bookableresourcebooking_QuoteCloses", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_QuoteCloses");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.QuoteClose>("bookableresourcebooking_QuoteCloses", null, value);
				this.OnPropertyChanged("bookableresourcebooking_QuoteCloses");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_RecurringAppointmentMasters'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_RecurringAppointmentMasters")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster> bookableresourcebooking_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("bookableresourcebooking_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_RecurringAppointmentMasters");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("bookableresourcebooking_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("bookableresourcebooking_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_ServiceAppointments'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_ServiceAppointments")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ServiceAppointment> bookableresourcebooking_ServiceAppointments
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ServiceAppointment>("bookableresourcebooking_ServiceAppointments", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_ServiceAppointments");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ServiceAppointment>("bookableresourcebooking_ServiceAppointments", null, value);
				this.OnPropertyChanged("bookableresourcebooking_ServiceAppointments");
			}
		}
		
		/// <summary>
		/// N:N, 'bookableresourcebooking_SocialActivities'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_SocialActivities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SocialActivity> bookableresourcebooking_SocialActivities
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SocialActivity>("bookableresourcebooking_SocialActivities", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_SocialActivities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SocialActivity>("bookableresourcebooking_SocialActivities", null, value);
				this.OnPropertyChanged("bookableresourcebooking_SocialActivities");
			}
		}
		
		/// <summary>
		/// 1:N, 'BookableResourceBooking_SyncErrors'
		/// </summary>
		[RelationshipSchemaNameAttribute("BookableResourceBooking_SyncErrors")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SyncError> BookableResourceBooking_SyncErrors
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("BookableResourceBooking_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("BookableResourceBooking_SyncErrors");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("BookableResourceBooking_SyncErrors", null, value);
				this.OnPropertyChanged("BookableResourceBooking_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:N, 'bookableresourcebooking_Tasks'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_Tasks")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Task> bookableresourcebooking_Tasks
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Task>("bookableresourcebooking_Tasks", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_Tasks");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Task>("bookableresourcebooking_Tasks", null, value);
				this.OnPropertyChanged("bookableresourcebooking_Tasks");
			}
		}
		
		/// <summary>
		/// 1:N, 'bookableresourcebooking_UserEntityInstanceDatas'
		/// </summary>
		[RelationshipSchemaNameAttribute("bookableresourcebooking_UserEntityInstanceDatas")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData> bookableresourcebooking_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("bookableresourcebooking_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_UserEntityInstanceDatas");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("bookableresourcebooking_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("bookableresourcebooking_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookableresourcebooking_msdyn_bookingjournal_Booking'
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_bookableresourcebooking_msdyn_bookingjournal_Booking")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal> msdyn_bookableresourcebooking_msdyn_bookingjournal_Booking
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal>("msdyn_bookableresourcebooking_msdyn_bookingjournal_Booking", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookableresourcebooking_msdyn_bookingjournal_Booking");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal>("msdyn_bookableresourcebooking_msdyn_bookingjournal_Booking", null, value);
				this.OnPropertyChanged("msdyn_bookableresourcebooking_msdyn_bookingjournal_Booking");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookableresourcebooking_msdyn_bookingtimestamp_Booking'
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_bookableresourcebooking_msdyn_bookingtimestamp_Booking")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp> msdyn_bookableresourcebooking_msdyn_bookingtimestamp_Booking
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookableresourcebooking_msdyn_bookingtimestamp_Booking", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookableresourcebooking_msdyn_bookingtimestamp_Booking");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookableresourcebooking_msdyn_bookingtimestamp_Booking", null, value);
				this.OnPropertyChanged("msdyn_bookableresourcebooking_msdyn_bookingtimestamp_Booking");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookableresourcebooking_msdyn_purchaseorder_Booking'
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_bookableresourcebooking_msdyn_purchaseorder_Booking")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder> msdyn_bookableresourcebooking_msdyn_purchaseorder_Booking
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_bookableresourcebooking_msdyn_purchaseorder_Booking", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookableresourcebooking_msdyn_purchaseorder_Booking");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_bookableresourcebooking_msdyn_purchaseorder_Booking", null, value);
				this.OnPropertyChanged("msdyn_bookableresourcebooking_msdyn_purchaseorder_Booking");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookableresourcebooking_msdyn_purchaseorderproduct_AssociateToBooking'
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_bookableresourcebooking_msdyn_purchaseorderproduct_AssociateToBooking")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct> msdyn_bookableresourcebooking_msdyn_purchaseorderproduct_AssociateToBooking
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_bookableresourcebooking_msdyn_purchaseorderproduct_AssociateToBooking", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookableresourcebooking_msdyn_purchaseorderproduct_AssociateToBooking");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_bookableresourcebooking_msdyn_purchaseorderproduct_AssociateToBooking", null, value);
				this.OnPropertyChanged("msdyn_bookableresourcebooking_msdyn_purchaseorderproduct_AssociateToBooking");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookableresourcebooking_msdyn_purchaseorderreceiptproduct_AssociateToBooking'
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_bookableresourcebooking_msdyn_purchaseorderreceiptproduct_AssociateToBooking")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct> msdyn_bookableresourcebooking_msdyn_purchaseorderreceiptproduct_AssociateToBooking
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_bookableresourcebooking_msdyn_purchaseorderreceiptproduct_AssociateToBooking", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookableresourcebooking_msdyn_purchaseorderreceiptproduct_AssociateToBooking");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_bookableresourcebooking_msdyn_purchaseorderreceiptproduct_AssociateToBooking", null, value);
				this.OnPropertyChanged("msdyn_bookableresourcebooking_msdyn_purchaseorderreceiptproduct_AssociateToBooking");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookableresourcebooking_msdyn_rtv_Booking'
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_bookableresourcebooking_msdyn_rtv_Booking")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_rtv> msdyn_bookableresourcebooking_msdyn_rtv_Booking
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_bookableresourcebooking_msdyn_rtv_Booking", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookableresourcebooking_msdyn_rtv_Booking");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_bookableresourcebooking_msdyn_rtv_Booking", null, value);
				this.OnPropertyChanged("msdyn_bookableresourcebooking_msdyn_rtv_Booking");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookableresourcebooking_msdyn_workorderproduct_Booking'
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_bookableresourcebooking_msdyn_workorderproduct_Booking")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct> msdyn_bookableresourcebooking_msdyn_workorderproduct_Booking
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_bookableresourcebooking_msdyn_workorderproduct_Booking", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookableresourcebooking_msdyn_workorderproduct_Booking");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_bookableresourcebooking_msdyn_workorderproduct_Booking", null, value);
				this.OnPropertyChanged("msdyn_bookableresourcebooking_msdyn_workorderproduct_Booking");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookableresourcebooking_msdyn_workorderservice_Booking'
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_bookableresourcebooking_msdyn_workorderservice_Booking")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice> msdyn_bookableresourcebooking_msdyn_workorderservice_Booking
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_bookableresourcebooking_msdyn_workorderservice_Booking", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookableresourcebooking_msdyn_workorderservice_Booking");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_bookableresourcebooking_msdyn_workorderservice_Booking", null, value);
				this.OnPropertyChanged("msdyn_bookableresourcebooking_msdyn_workorderservice_Booking");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookableresourcebooking_msdyn_workorderservicetask_Booking'
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_bookableresourcebooking_msdyn_workorderservicetask_Booking")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask> msdyn_bookableresourcebooking_msdyn_workorderservicetask_Booking
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_bookableresourcebooking_msdyn_workorderservicetask_Booking", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookableresourcebooking_msdyn_workorderservicetask_Booking");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_bookableresourcebooking_msdyn_workorderservicetask_Booking", null, value);
				this.OnPropertyChanged("msdyn_bookableresourcebooking_msdyn_workorderservicetask_Booking");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresource_bookableresourcebooking_Resource'
		/// </summary>
		[AttributeLogicalNameAttribute("resource")]
		[RelationshipSchemaNameAttribute("bookableresource_bookableresourcebooking_Resource")]
		public Microsoft.Xrm.Sdk.Types.BookableResource bookableresource_bookableresourcebooking_Resource
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResource>("bookableresource_bookableresourcebooking_Resource", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresource_bookableresourcebooking_Resource");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResource>("bookableresource_bookableresourcebooking_Resource", null, value);
				this.OnPropertyChanged("bookableresource_bookableresourcebooking_Resource");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcebookingheader_bookableresourcebooking_Header'
		/// </summary>
		[AttributeLogicalNameAttribute("header")]
		[RelationshipSchemaNameAttribute("bookableresourcebookingheader_bookableresourcebooking_Header")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader bookableresourcebookingheader_bookableresourcebooking_Header
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_bookableresourcebooking_Header", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebookingheader_bookableresourcebooking_Header");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_bookableresourcebooking_Header", null, value);
				this.OnPropertyChanged("bookableresourcebookingheader_bookableresourcebooking_Header");
			}
		}
		
		/// <summary>
		/// N:1, 'bookingstatus_bookableresourcebooking_BookingStatus'
		/// </summary>
		[AttributeLogicalNameAttribute("bookingstatus")]
		[RelationshipSchemaNameAttribute("bookingstatus_bookableresourcebooking_BookingStatus")]
		public Microsoft.Xrm.Sdk.Types.BookingStatus bookingstatus_bookableresourcebooking_BookingStatus
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookingStatus>("bookingstatus_bookableresourcebooking_BookingStatus", null);
			}
			set
			{
				this.OnPropertyChanging("bookingstatus_bookableresourcebooking_BookingStatus");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookingStatus>("bookingstatus_bookableresourcebooking_BookingStatus", null, value);
				this.OnPropertyChanged("bookingstatus_bookableresourcebooking_BookingStatus");
			}
		}
		
		/// <summary>
		/// N:1, 'business_unit_bookableresourcebooking'
		/// </summary>
		[AttributeLogicalNameAttribute("owningbusinessunit")]
		[RelationshipSchemaNameAttribute("business_unit_bookableresourcebooking")]
		public Microsoft.Xrm.Sdk.Types.BusinessUnit business_unit_bookableresourcebooking
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BusinessUnit>("business_unit_bookableresourcebooking", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_bookableresourcebooking_createdby'
		/// </summary>
		[AttributeLogicalNameAttribute("createdby")]
		[RelationshipSchemaNameAttribute("lk_bookableresourcebooking_createdby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_bookableresourcebooking_createdby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_bookableresourcebooking_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_bookableresourcebooking_createdonbehalfby'
		/// </summary>
		[AttributeLogicalNameAttribute("createdonbehalfby")]
		[RelationshipSchemaNameAttribute("lk_bookableresourcebooking_createdonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_bookableresourcebooking_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_bookableresourcebooking_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_bookableresourcebooking_modifiedby'
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedby")]
		[RelationshipSchemaNameAttribute("lk_bookableresourcebooking_modifiedby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_bookableresourcebooking_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_bookableresourcebooking_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_bookableresourcebooking_modifiedonbehalfby'
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedonbehalfby")]
		[RelationshipSchemaNameAttribute("lk_bookableresourcebooking_modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_bookableresourcebooking_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_bookableresourcebooking_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookableresource_bookableresourcebooking_ResourceGroup'
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_resourcegroup")]
		[RelationshipSchemaNameAttribute("msdyn_bookableresource_bookableresourcebooking_ResourceGroup")]
		public Microsoft.Xrm.Sdk.Types.BookableResource msdyn_bookableresource_bookableresourcebooking_ResourceGroup
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResource>("msdyn_bookableresource_bookableresourcebooking_ResourceGroup", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookableresource_bookableresourcebooking_ResourceGroup");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResource>("msdyn_bookableresource_bookableresourcebooking_ResourceGroup", null, value);
				this.OnPropertyChanged("msdyn_bookableresource_bookableresourcebooking_ResourceGroup");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookableresourcecategory_bookableresourcebooking_resourcecategoryid'
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_resourcecategoryid")]
		[RelationshipSchemaNameAttribute("msdyn_bookableresourcecategory_bookableresourcebooking_resourcecategoryid")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceCategory msdyn_bookableresourcecategory_bookableresourcebooking_resourcecategoryid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCategory>("msdyn_bookableresourcecategory_bookableresourcebooking_resourcecategoryid", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookableresourcecategory_bookableresourcebooking_resourcecategoryid");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCategory>("msdyn_bookableresourcecategory_bookableresourcebooking_resourcecategoryid", null, value);
				this.OnPropertyChanged("msdyn_bookableresourcecategory_bookableresourcebooking_resourcecategoryid");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_msdyn_agreementbookingdate_bookableresourcebooking_AgreementBookingDate'
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_agreementbookingdate")]
		[RelationshipSchemaNameAttribute("msdyn_msdyn_agreementbookingdate_bookableresourcebooking_AgreementBookingDate")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate msdyn_msdyn_agreementbookingdate_bookableresourcebooking_AgreementBookingDate
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_msdyn_agreementbookingdate_bookableresourcebooking_AgreementBookingDate", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_msdyn_agreementbookingdate_bookableresourcebooking_AgreementBookingDate");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_msdyn_agreementbookingdate_bookableresourcebooking_AgreementBookingDate", null, value);
				this.OnPropertyChanged("msdyn_msdyn_agreementbookingdate_bookableresourcebooking_AgreementBookingDate");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_msdyn_bookingsetupmetadata_bookableresourcebooking'
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_bookingsetupmetadataid")]
		[RelationshipSchemaNameAttribute("msdyn_msdyn_bookingsetupmetadata_bookableresourcebooking")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata msdyn_msdyn_bookingsetupmetadata_bookableresourcebooking
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata>("msdyn_msdyn_bookingsetupmetadata_bookableresourcebooking", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_msdyn_bookingsetupmetadata_bookableresourcebooking");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata>("msdyn_msdyn_bookingsetupmetadata_bookableresourcebooking", null, value);
				this.OnPropertyChanged("msdyn_msdyn_bookingsetupmetadata_bookableresourcebooking");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_msdyn_project_bookableresourcebooking_projectid'
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_projectid")]
		[RelationshipSchemaNameAttribute("msdyn_msdyn_project_bookableresourcebooking_projectid")]
		public Microsoft.Xrm.Sdk.Types.msdyn_project msdyn_msdyn_project_bookableresourcebooking_projectid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_project>("msdyn_msdyn_project_bookableresourcebooking_projectid", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_msdyn_project_bookableresourcebooking_projectid");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_project>("msdyn_msdyn_project_bookableresourcebooking_projectid", null, value);
				this.OnPropertyChanged("msdyn_msdyn_project_bookableresourcebooking_projectid");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_msdyn_projectteam_bookableresourcebooking_projectteamid'
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_projectteamid")]
		[RelationshipSchemaNameAttribute("msdyn_msdyn_projectteam_bookableresourcebooking_projectteamid")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteam msdyn_msdyn_projectteam_bookableresourcebooking_projectteamid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_msdyn_projectteam_bookableresourcebooking_projectteamid", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_msdyn_projectteam_bookableresourcebooking_projectteamid");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_msdyn_projectteam_bookableresourcebooking_projectteamid", null, value);
				this.OnPropertyChanged("msdyn_msdyn_projectteam_bookableresourcebooking_projectteamid");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_msdyn_timegroupdetail_bookableresourcebooking_TimeGroupDetailSelected'
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_timegroupdetailselected")]
		[RelationshipSchemaNameAttribute("msdyn_msdyn_timegroupdetail_bookableresourcebooking_TimeGroupDetailSelected")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail msdyn_msdyn_timegroupdetail_bookableresourcebooking_TimeGroupDetailSelected
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_msdyn_timegroupdetail_bookableresourcebooking_TimeGroupDetailSelected", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_msdyn_timegroupdetail_bookableresourcebooking_TimeGroupDetailSelected");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_msdyn_timegroupdetail_bookableresourcebooking_TimeGroupDetailSelected", null, value);
				this.OnPropertyChanged("msdyn_msdyn_timegroupdetail_bookableresourcebooking_TimeGroupDetailSelected");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_msdyn_workorder_bookableresourcebooking_WorkOrder'
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_workorder")]
		[RelationshipSchemaNameAttribute("msdyn_msdyn_workorder_bookableresourcebooking_WorkOrder")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorder msdyn_msdyn_workorder_bookableresourcebooking_WorkOrder
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_msdyn_workorder_bookableresourcebooking_WorkOrder", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_msdyn_workorder_bookableresourcebooking_WorkOrder");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_msdyn_workorder_bookableresourcebooking_WorkOrder", null, value);
				this.OnPropertyChanged("msdyn_msdyn_workorder_bookableresourcebooking_WorkOrder");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_resourcerequirement_bookableresourcebooking_ResourceRequirement'
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_resourcerequirement")]
		[RelationshipSchemaNameAttribute("msdyn_resourcerequirement_bookableresourcebooking_ResourceRequirement")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement msdyn_resourcerequirement_bookableresourcebooking_ResourceRequirement
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement>("msdyn_resourcerequirement_bookableresourcebooking_ResourceRequirement", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourcerequirement_bookableresourcebooking_ResourceRequirement");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement>("msdyn_resourcerequirement_bookableresourcebooking_ResourceRequirement", null, value);
				this.OnPropertyChanged("msdyn_resourcerequirement_bookableresourcebooking_ResourceRequirement");
			}
		}
		
		/// <summary>
		/// N:1, 'processstage_BookableResourceBooking'
		/// </summary>
		[AttributeLogicalNameAttribute("stageid")]
		[RelationshipSchemaNameAttribute("processstage_BookableResourceBooking")]
		public Microsoft.Xrm.Sdk.Types.ProcessStage processstage_BookableResourceBooking
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessStage>("processstage_BookableResourceBooking", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_BookableResourceBooking");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessStage>("processstage_BookableResourceBooking", null, value);
				this.OnPropertyChanged("processstage_BookableResourceBooking");
			}
		}
		
		/// <summary>
		/// N:1, 'team_bookableresourcebooking'
		/// </summary>
		[AttributeLogicalNameAttribute("owningteam")]
		[RelationshipSchemaNameAttribute("team_bookableresourcebooking")]
		public Microsoft.Xrm.Sdk.Types.Team team_bookableresourcebooking
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Team>("team_bookableresourcebooking", null);
			}
		}
		
		/// <summary>
		/// N:1, 'TransactionCurrency_bookableresourcebooking'
		/// </summary>
		[AttributeLogicalNameAttribute("transactioncurrencyid")]
		[RelationshipSchemaNameAttribute("TransactionCurrency_bookableresourcebooking")]
		public Microsoft.Xrm.Sdk.Types.TransactionCurrency TransactionCurrency_bookableresourcebooking
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("TransactionCurrency_bookableresourcebooking", null);
			}
			set
			{
				this.OnPropertyChanging("TransactionCurrency_bookableresourcebooking");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("TransactionCurrency_bookableresourcebooking", null, value);
				this.OnPropertyChanged("TransactionCurrency_bookableresourcebooking");
			}
		}
		
		/// <summary>
		/// N:1, 'user_bookableresourcebooking'
		/// </summary>
		[AttributeLogicalNameAttribute("owninguser")]
		[RelationshipSchemaNameAttribute("user_bookableresourcebooking")]
		public Microsoft.Xrm.Sdk.Types.SystemUser user_bookableresourcebooking
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("user_bookableresourcebooking", null);
			}
		}
	}
}
