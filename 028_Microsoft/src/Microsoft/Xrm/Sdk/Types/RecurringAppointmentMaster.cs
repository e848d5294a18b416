using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// 'RecurringAppointmentMaster'.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("recurringappointmentmaster")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class RecurringAppointmentMaster : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public RecurringAppointmentMaster() : 
				base(EntityLogicalName)
		{
		}
		
		public const string EntityLogicalName = "recurringappointmentmaster";
		
		public const int EntityTypeCode = 4251;

		#region Event Handlers
		/// <summary>
		/// Occurs when the value of any property changes.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Occurs when the value for any property is changing.
		/// </summary>
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

		/// <summary>
		/// Called when the value of a property has changed.
		/// </summary>
		/// <param name="propertyName">Name of the property that changed.</param>
		private void OnPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Called when the value of a property is changing.
		/// </summary>
		/// <param name="propertyName">Name of the property that changed.</param>
		private void OnPropertyChanging(string propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
			}
		}
		#endregion

		#region Attributes

		/// <summary>
		/// Unique identifier for Appointment.
		/// </summary>
		[AttributeLogicalName("activityid")]
		public System.Nullable<System.Guid> ActivityId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("activityid");
			}
			set
			{
				this.OnPropertyChanging("ActivityId");
				this.SetAttributeValue("activityid", value);
				if (value.HasValue)
				{
					base.Id = value.Value;
				}
				else
				{
					base.Id = System.Guid.Empty;
				}
				this.OnPropertyChanged("ActivityId");
			}
		}

		[AttributeLogicalName("activityid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.ActivityId = value;
			}
		}
		
		[AttributeLogicalName("activitytypecode")]
		public string ActivityTypeCode
		{
			get
			{
				return this.GetAttributeValue<string>("activitytypecode");
			}
		}
		
		[AttributeLogicalName("category")]
		public string Category
		{
			get
			{
				return this.GetAttributeValue<string>("category");
			}
			set
			{
				this.OnPropertyChanging("Category");
				this.SetAttributeValue("category", value);
				this.OnPropertyChanged("Category");
			}
		}
		
		/// <summary>
		/// Unique identifier of the user who created the record.
		/// </summary>
		[AttributeLogicalName("createdby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdby");
			}
		}
		
		/// <summary>
		/// Date and time when the record was created.
		/// </summary>
		[AttributeLogicalName("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}
		
		/// <summary>
		/// Unique identifier of the delegate user who created the record.
		/// </summary>
		[AttributeLogicalName("createdonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedOnBehalfBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby");
			}
		}
		
		[AttributeLogicalName("dayofmonth")]
		public System.Nullable<int> DayOfMonth
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("dayofmonth");
			}
			set
			{
				this.OnPropertyChanging("DayOfMonth");
				this.SetAttributeValue("dayofmonth", value);
				this.OnPropertyChanged("DayOfMonth");
			}
		}
		
		[AttributeLogicalName("daysofweekmask")]
		public System.Nullable<int> DaysOfWeekMask
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("daysofweekmask");
			}
			set
			{
				this.OnPropertyChanging("DaysOfWeekMask");
				this.SetAttributeValue("daysofweekmask", value);
				this.OnPropertyChanged("DaysOfWeekMask");
			}
		}
		
		/// <summary>
		/// List of ID's of the deleted exceptions in the recurring series of activities.
		/// </summary>
		[AttributeLogicalName("deletedexceptionslist")]
		public string DeletedExceptionsList
		{
			get
			{
				return this.GetAttributeValue<string>("deletedexceptionslist");
			}
		}
		
		/// <summary>
		/// Type additional information to describe the appointment, such as an agenda.
		/// </summary>
		[AttributeLogicalName("description")]
		public string Description
		{
			get
			{
				return this.GetAttributeValue<string>("description");
			}
			set
			{
				this.OnPropertyChanging("Description");
				this.SetAttributeValue("description", value);
				this.OnPropertyChanged("Description");
			}
		}
		
		/// <summary>
		/// Shows the amount of time that is spent on this appointment for reporting purposes.
		/// </summary>
		[AttributeLogicalName("duration")]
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
		/// Shows the end date of the recurring series.
		/// </summary>
		[AttributeLogicalName("effectiveenddate")]
		public System.Nullable<System.DateTime> EffectiveEndDate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("effectiveenddate");
			}
			set
			{
				this.OnPropertyChanging("EffectiveEndDate");
				this.SetAttributeValue("effectiveenddate", value);
				this.OnPropertyChanged("EffectiveEndDate");
			}
		}
		
		/// <summary>
		/// Shows the start date of the recurring series.
		/// </summary>
		[AttributeLogicalName("effectivestartdate")]
		public System.Nullable<System.DateTime> EffectiveStartDate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("effectivestartdate");
			}
			set
			{
				this.OnPropertyChanging("EffectiveStartDate");
				this.SetAttributeValue("effectivestartdate", value);
				this.OnPropertyChanged("EffectiveStartDate");
			}
		}
		
		/// <summary>
		/// Shows the actual end time of the appointment or actual end time of the recurring series.
		/// </summary>
		[AttributeLogicalName("endtime")]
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
		[AttributeLogicalName("exchangerate")]
		public System.Nullable<decimal> ExchangeRate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("exchangerate");
			}
		}
		
		/// <summary>
		/// Expansion state of the master activities.
		/// </summary>
		[AttributeLogicalName("expansionstatecode")]
		public Microsoft.Xrm.Sdk.OptionSetValue ExpansionStateCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("expansionstatecode");
			}
		}
		
		[AttributeLogicalName("firstdayofweek")]
		public System.Nullable<int> FirstDayOfWeek
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("firstdayofweek");
			}
			set
			{
				this.OnPropertyChanging("FirstDayOfWeek");
				this.SetAttributeValue("firstdayofweek", value);
				this.OnPropertyChanged("FirstDayOfWeek");
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("globalobjectid")]
		public string GlobalObjectId
		{
			get
			{
				return this.GetAttributeValue<string>("globalobjectid");
			}
			set
			{
				this.OnPropertyChanging("GlobalObjectId");
				this.SetAttributeValue("globalobjectid", value);
				this.OnPropertyChanged("GlobalObjectId");
			}
		}
		
		/// <summary>
		/// Unique identifier of the recurring appointment group.
		/// </summary>
		[AttributeLogicalName("groupid")]
		public Microsoft.Xrm.Sdk.EntityReference GroupId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("groupid");
			}
		}
		
		/// <summary>
		/// Sequence number of the import that created this record.
		/// </summary>
		[AttributeLogicalName("importsequencenumber")]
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
		/// Indicates the type of appointment instance.
		/// </summary>
		[AttributeLogicalName("instance")]
		public Microsoft.Xrm.Sdk.OptionSetValue Instance
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("instance");
			}
			set
			{
				this.OnPropertyChanging("Instance");
				this.SetAttributeValue("instance", value);
				this.OnPropertyChanged("Instance");
			}
		}
		
		/// <summary>
		/// Indicates the type of appointment instance.
		/// </summary>
		[AttributeLogicalName("instancetypecode")]
		public Microsoft.Xrm.Sdk.OptionSetValue InstanceTypeCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("instancetypecode");
			}
		}
		
		[AttributeLogicalName("interval")]
		public System.Nullable<int> Interval
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("interval");
			}
			set
			{
				this.OnPropertyChanging("Interval");
				this.SetAttributeValue("interval", value);
				this.OnPropertyChanged("Interval");
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("isalldayevent")]
		public System.Nullable<bool> IsAllDayEvent
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isalldayevent");
			}
			set
			{
				this.OnPropertyChanging("IsAllDayEvent");
				this.SetAttributeValue("isalldayevent", value);
				this.OnPropertyChanged("IsAllDayEvent");
			}
		}
		
		/// <summary>
		/// Check whether this appointment is for billing.
		/// </summary>
		[AttributeLogicalName("isbilled")]
		public System.Nullable<bool> IsBilled
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isbilled");
			}
			set
			{
				this.OnPropertyChanging("IsBilled");
				this.SetAttributeValue("isbilled", value);
				this.OnPropertyChanged("IsBilled");
			}
		}
		
		/// <summary>
		/// Shows whether the appointment is set to private. Private appointments appear only on the Microsoft Dynamics CRM calendar of the user who created the appointment.
		/// </summary>
		[AttributeLogicalName("ismapiprivate")]
		public System.Nullable<bool> IsMapiPrivate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("ismapiprivate");
			}
			set
			{
				this.OnPropertyChanging("IsMapiPrivate");
				this.SetAttributeValue("ismapiprivate", value);
				this.OnPropertyChanged("IsMapiPrivate");
			}
		}
		
		[AttributeLogicalName("isnthmonthly")]
		public System.Nullable<bool> IsNthMonthly
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isnthmonthly");
			}
			set
			{
				this.OnPropertyChanging("IsNthMonthly");
				this.SetAttributeValue("isnthmonthly", value);
				this.OnPropertyChanged("IsNthMonthly");
			}
		}
		
		[AttributeLogicalName("isnthyearly")]
		public System.Nullable<bool> IsNthYearly
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isnthyearly");
			}
			set
			{
				this.OnPropertyChanging("IsNthYearly");
				this.SetAttributeValue("isnthyearly", value);
				this.OnPropertyChanged("IsNthYearly");
			}
		}
		
		/// <summary>
		/// Whether the recurrence pattern needs to be regenerated.
		/// </summary>
		[AttributeLogicalName("isregenerate")]
		public System.Nullable<bool> IsRegenerate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isregenerate");
			}
			set
			{
				this.OnPropertyChanging("IsRegenerate");
				this.SetAttributeValue("isregenerate", value);
				this.OnPropertyChanged("IsRegenerate");
			}
		}
		
		[AttributeLogicalName("isregularactivity")]
		public System.Nullable<bool> IsRegularActivity
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isregularactivity");
			}
		}
		
		[AttributeLogicalName("isweekdaypattern")]
		public System.Nullable<bool> IsWeekDayPattern
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isweekdaypattern");
			}
			set
			{
				this.OnPropertyChanging("IsWeekDayPattern");
				this.SetAttributeValue("isweekdaypattern", value);
				this.OnPropertyChanged("IsWeekDayPattern");
			}
		}
		
		[AttributeLogicalName("isworkflowcreated")]
		public System.Nullable<bool> IsWorkflowCreated
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isworkflowcreated");
			}
			set
			{
				this.OnPropertyChanging("IsWorkflowCreated");
				this.SetAttributeValue("isworkflowcreated", value);
				this.OnPropertyChanged("IsWorkflowCreated");
			}
		}
		
		/// <summary>
		/// Shows when the recurring appointment masters should be expanded to include new instances.
		/// </summary>
		[AttributeLogicalName("lastexpandedinstancedate")]
		public System.Nullable<System.DateTime> LastExpandedInstanceDate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("lastexpandedinstancedate");
			}
		}
		
		/// <summary>
		/// Type the location where the appointment will take place.
		/// </summary>
		[AttributeLogicalName("location")]
		public string Location
		{
			get
			{
				return this.GetAttributeValue<string>("location");
			}
			set
			{
				this.OnPropertyChanging("Location");
				this.SetAttributeValue("location", value);
				this.OnPropertyChanged("Location");
			}
		}
		
		/// <summary>
		/// Unique identifier of the user who modified the record.
		/// </summary>
		[AttributeLogicalName("modifiedby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedby");
			}
		}
		
		/// <summary>
		/// Date and time when the record was modified. The date and time are displayed in the time zone selected in Microsoft Dynamics CRM options.
		/// </summary>
		[AttributeLogicalName("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}
		
		/// <summary>
		/// Unique identifier of the delegate user who modified the record.
		/// </summary>
		[AttributeLogicalName("modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedOnBehalfBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby");
			}
		}
		
		[AttributeLogicalName("monthofyear")]
		public Microsoft.Xrm.Sdk.OptionSetValue MonthOfYear
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("monthofyear");
			}
			set
			{
				this.OnPropertyChanging("MonthOfYear");
				this.SetAttributeValue("monthofyear", value);
				this.OnPropertyChanged("MonthOfYear");
			}
		}
		
		/// <summary>
		/// Shows next date the recurring appointment masters should be expanded to include new instances.
		/// </summary>
		[AttributeLogicalName("nextexpansioninstancedate")]
		public System.Nullable<System.DateTime> NextExpansionInstanceDate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("nextexpansioninstancedate");
			}
		}
		
		[AttributeLogicalName("occurrences")]
		public System.Nullable<int> Occurrences
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("occurrences");
			}
			set
			{
				this.OnPropertyChanging("Occurrences");
				this.SetAttributeValue("occurrences", value);
				this.OnPropertyChanged("Occurrences");
			}
		}
		
		/// <summary>
		/// Enter optional attendees for the appointment.
		/// </summary>
		[AttributeLogicalName("optionalattendees")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty> OptionalAttendees
		{
			get
			{
				Microsoft.Xrm.Sdk.EntityCollection collection = this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityCollection>("optionalattendees");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<ActivityParty>();
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("OptionalAttendees");
				if ((value == null))
				{
					this.SetAttributeValue("optionalattendees", value);
				}
				else
				{
					this.SetAttributeValue("optionalattendees", new Microsoft.Xrm.Sdk.EntityCollection(value.ToList<Entity>()));
				}
				this.OnPropertyChanged("OptionalAttendees");
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("organizer")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty> Organizer
		{
			get
			{
				Microsoft.Xrm.Sdk.EntityCollection collection = this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityCollection>("organizer");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<ActivityParty>();
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("Organizer");
				if ((value == null))
				{
					this.SetAttributeValue("organizer", value);
				}
				else
				{
					this.SetAttributeValue("organizer", new Microsoft.Xrm.Sdk.EntityCollection(value.ToList<Entity>()));
				}
				this.OnPropertyChanged("Organizer");
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("outlookownerapptid")]
		public System.Nullable<int> OutlookOwnerApptId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("outlookownerapptid");
			}
			set
			{
				this.OnPropertyChanging("OutlookOwnerApptId");
				this.SetAttributeValue("outlookownerapptid", value);
				this.OnPropertyChanged("OutlookOwnerApptId");
			}
		}
		
		/// <summary>
		/// Date and time that the record was migrated.
		/// </summary>
		[AttributeLogicalName("overriddencreatedon")]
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
		[AttributeLogicalName("ownerid")]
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
		[AttributeLogicalName("owningbusinessunit")]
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
		[AttributeLogicalName("owningteam")]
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
		[AttributeLogicalName("owninguser")]
		public Microsoft.Xrm.Sdk.EntityReference OwningUser
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owninguser");
			}
		}
		
		/// <summary>
		/// Date when the recurring series ends.
		/// </summary>
		[AttributeLogicalName("patternenddate")]
		public System.Nullable<System.DateTime> PatternEndDate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("patternenddate");
			}
			set
			{
				this.OnPropertyChanging("PatternEndDate");
				this.SetAttributeValue("patternenddate", value);
				this.OnPropertyChanged("PatternEndDate");
			}
		}
		
		/// <summary>
		/// Selection for how the recurring series ends.
		/// </summary>
		[AttributeLogicalName("patternendtype")]
		public Microsoft.Xrm.Sdk.OptionSetValue PatternEndType
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("patternendtype");
			}
			set
			{
				this.OnPropertyChanging("PatternEndType");
				this.SetAttributeValue("patternendtype", value);
				this.OnPropertyChanged("PatternEndType");
			}
		}
		
		/// <summary>
		/// Select the date the recurrence pattern begins.
		/// </summary>
		[AttributeLogicalName("patternstartdate")]
		public System.Nullable<System.DateTime> PatternStartDate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("patternstartdate");
			}
			set
			{
				this.OnPropertyChanging("PatternStartDate");
				this.SetAttributeValue("patternstartdate", value);
				this.OnPropertyChanged("PatternStartDate");
			}
		}
		
		/// <summary>
		/// Select the priority so that preferred appointments can be handled first.
		/// </summary>
		[AttributeLogicalName("prioritycode")]
		public Microsoft.Xrm.Sdk.OptionSetValue PriorityCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("prioritycode");
			}
			set
			{
				this.OnPropertyChanging("PriorityCode");
				this.SetAttributeValue("prioritycode", value);
				this.OnPropertyChanged("PriorityCode");
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("processid")]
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
		/// Select the recurrence type for the recurring series.
		/// </summary>
		[AttributeLogicalName("recurrencepatterntype")]
		public Microsoft.Xrm.Sdk.OptionSetValue RecurrencePatternType
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("recurrencepatterntype");
			}
			set
			{
				this.OnPropertyChanging("RecurrencePatternType");
				this.SetAttributeValue("recurrencepatterntype", value);
				this.OnPropertyChanged("RecurrencePatternType");
			}
		}
		
		/// <summary>
		/// Select a record to associate with this appointment.
		/// </summary>
		[AttributeLogicalName("regardingobjectid")]
		public Microsoft.Xrm.Sdk.EntityReference RegardingObjectId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("regardingobjectid");
			}
			set
			{
				this.OnPropertyChanging("RegardingObjectId");
				this.SetAttributeValue("regardingobjectid", value);
				this.OnPropertyChanged("RegardingObjectId");
			}
		}
		
		/// <summary>
		/// Type the email addresses for required attendees.
		/// </summary>
		[AttributeLogicalName("requiredattendees")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty> RequiredAttendees
		{
			get
			{
				Microsoft.Xrm.Sdk.EntityCollection collection = this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityCollection>("requiredattendees");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<ActivityParty>();
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("RequiredAttendees");
				if ((value == null))
				{
					this.SetAttributeValue("requiredattendees", value);
				}
				else
				{
					this.SetAttributeValue("requiredattendees", new Microsoft.Xrm.Sdk.EntityCollection(value.ToList<Entity>()));
				}
				this.OnPropertyChanged("RequiredAttendees");
			}
		}
		
		/// <summary>
		/// ID of the rule in effect.
		/// </summary>
		[AttributeLogicalName("ruleid")]
		public Microsoft.Xrm.Sdk.EntityReference RuleId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ruleid");
			}
		}
		
		/// <summary>
		/// Scheduled end time of the appointment. Required for user and resource scheduling.
		/// </summary>
		[AttributeLogicalName("scheduledend")]
		public System.Nullable<System.DateTime> ScheduledEnd
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("scheduledend");
			}
		}
		
		/// <summary>
		/// Scheduled start time of the appointment. Required for user and resource scheduling.
		/// </summary>
		[AttributeLogicalName("scheduledstart")]
		public System.Nullable<System.DateTime> ScheduledStart
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("scheduledstart");
			}
		}
		
		/// <summary>
		/// Shows that the series is active.
		/// </summary>
		[AttributeLogicalName("seriesstatus")]
		public System.Nullable<bool> SeriesStatus
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("seriesstatus");
			}
			set
			{
				this.OnPropertyChanging("SeriesStatus");
				this.SetAttributeValue("seriesstatus", value);
				this.OnPropertyChanged("SeriesStatus");
			}
		}
		
		/// <summary>
		/// Select a service that must be scheduled for the appointment.
		/// </summary>
		[AttributeLogicalName("serviceid")]
		public Microsoft.Xrm.Sdk.EntityReference ServiceId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("serviceid");
			}
			set
			{
				this.OnPropertyChanging("ServiceId");
				this.SetAttributeValue("serviceid", value);
				this.OnPropertyChanged("ServiceId");
			}
		}
		
		[AttributeLogicalName("sortdate")]
		public System.Nullable<System.DateTime> SortDate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("sortdate");
			}
			set
			{
				this.OnPropertyChanging("SortDate");
				this.SetAttributeValue("sortdate", value);
				this.OnPropertyChanged("SortDate");
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("stageid")]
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
		/// Shows the actual start time of the appointment or the recurring series.
		/// </summary>
		[AttributeLogicalName("starttime")]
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
		/// Type the status of the recurring appointment.
		/// </summary>
		[AttributeLogicalName("statecode")]
		public RecurringAppointmentMasterState? StateCode
		{
			get
			{
				Microsoft.Xrm.Sdk.OptionSetValue attributeValue = this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("statecode");
				if ((attributeValue != null))
				{
					return ((RecurringAppointmentMasterState)(System.Enum.ToObject(typeof(RecurringAppointmentMasterState), attributeValue.Value)));
				}
				else
				{
					return default(RecurringAppointmentMasterState?);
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
		/// Reason for the status of the appointment.
		/// </summary>
		[AttributeLogicalName("statuscode")]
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
		/// Subcategory of appointment for filtering and reporting purposes.
		/// </summary>
		[AttributeLogicalName("subcategory")]
		public string Subcategory
		{
			get
			{
				return this.GetAttributeValue<string>("subcategory");
			}
			set
			{
				this.OnPropertyChanging("Subcategory");
				this.SetAttributeValue("subcategory", value);
				this.OnPropertyChanged("Subcategory");
			}
		}
		
		/// <summary>
		/// Type a short description of the appointment, and specify whether its purpose is to collect information or make a decision, and who will attend.
		/// </summary>
		[AttributeLogicalName("subject")]
		public string Subject
		{
			get
			{
				return this.GetAttributeValue<string>("subject");
			}
			set
			{
				this.OnPropertyChanging("Subject");
				this.SetAttributeValue("subject", value);
				this.OnPropertyChanged("Subject");
			}
		}
		
		/// <summary>
		/// Unique identifier of the data maps subscription object with which the record is associated.
		/// </summary>
		[AttributeLogicalName("subscriptionid")]
		public System.Nullable<System.Guid> SubscriptionId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("subscriptionid");
			}
			set
			{
				this.OnPropertyChanging("SubscriptionId");
				this.SetAttributeValue("subscriptionid", value);
				this.OnPropertyChanged("SubscriptionId");
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("timezoneruleversionnumber")]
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
		[AttributeLogicalName("transactioncurrencyid")]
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
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("traversedpath")]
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
		[AttributeLogicalName("utcconversiontimezonecode")]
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
		[AttributeLogicalName("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}
		#endregion
		
		#region Relationships

		/// <summary>
		/// 1:N, 'recurringappointmentmaster_actioncard'
		/// </summary>
		[RelationshipSchemaName("recurringappointmentmaster_actioncard")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActionCard> recurringappointmentmaster_actioncard
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActionCard>("recurringappointmentmaster_actioncard", null);
			}
			set
			{
				this.OnPropertyChanging("recurringappointmentmaster_actioncard");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActionCard>("recurringappointmentmaster_actioncard", null, value);
				this.OnPropertyChanged("recurringappointmentmaster_actioncard");
			}
		}
		
		/// <summary>
		/// 1:N, 'recurringappointmentmaster_activity_parties'
		/// </summary>
		[RelationshipSchemaName("recurringappointmentmaster_activity_parties")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty> recurringappointmentmaster_activity_parties
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityParty>("recurringappointmentmaster_activity_parties", null);
			}
			set
			{
				this.OnPropertyChanging("recurringappointmentmaster_activity_parties");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityParty>("recurringappointmentmaster_activity_parties", null, value);
				this.OnPropertyChanged("recurringappointmentmaster_activity_parties");
			}
		}
		
		/// <summary>
		/// 1:N, 'RecurringAppointmentMaster_Annotation'
		/// </summary>
		[RelationshipSchemaName("RecurringAppointmentMaster_Annotation")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Annotation> RecurringAppointmentMaster_Annotation
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("RecurringAppointmentMaster_Annotation", null);
			}
			set
			{
				this.OnPropertyChanging("RecurringAppointmentMaster_Annotation");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("RecurringAppointmentMaster_Annotation", null, value);
				this.OnPropertyChanged("RecurringAppointmentMaster_Annotation");
			}
		}
		
		/// <summary>
		/// 1:N, 'recurringappointmentmaster_appointment'
		/// </summary>
		[RelationshipSchemaName("recurringappointmentmaster_appointment")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Appointment> recurringappointmentmaster_appointment
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Appointment>("recurringappointmentmaster_appointment", null);
			}
			set
			{
				this.OnPropertyChanging("recurringappointmentmaster_appointment");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Appointment>("recurringappointmentmaster_appointment", null, value);
				this.OnPropertyChanged("recurringappointmentmaster_appointment");
			}
		}
		
		/// <summary>
		/// 1:N, 'RecurringAppointmentMaster_AsyncOperations'
		/// </summary>
		[RelationshipSchemaName("RecurringAppointmentMaster_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AsyncOperation> RecurringAppointmentMaster_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("RecurringAppointmentMaster_AsyncOperations", null);
			}
			set
			{
				this.OnPropertyChanging("RecurringAppointmentMaster_AsyncOperations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("RecurringAppointmentMaster_AsyncOperations", null, value);
				this.OnPropertyChanged("RecurringAppointmentMaster_AsyncOperations");
			}
		}
		
		/// <summary>
		/// 1:N, 'RecurringAppointmentMaster_BulkDeleteFailures'
		/// </summary>
		[RelationshipSchemaName("RecurringAppointmentMaster_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure> RecurringAppointmentMaster_BulkDeleteFailures
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("RecurringAppointmentMaster_BulkDeleteFailures", null);
			}
			set
			{
				this.OnPropertyChanging("RecurringAppointmentMaster_BulkDeleteFailures");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("RecurringAppointmentMaster_BulkDeleteFailures", null, value);
				this.OnPropertyChanged("RecurringAppointmentMaster_BulkDeleteFailures");
			}
		}
		
		/// <summary>
		/// 1:N, 'recurringappointmentmaster_campaignresponse'
		/// </summary>
		[RelationshipSchemaName("recurringappointmentmaster_campaignresponse")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CampaignResponse> recurringappointmentmaster_campaignresponse
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("recurringappointmentmaster_campaignresponse", null);
			}
			set
			{
				this.OnPropertyChanging("recurringappointmentmaster_campaignresponse");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("recurringappointmentmaster_campaignresponse", null, value);
				this.OnPropertyChanged("recurringappointmentmaster_campaignresponse");
			}
		}
		
		/// <summary>
		/// 1:N, 'recurringappointmentmaster_connections1'
		/// </summary>
		[RelationshipSchemaName("recurringappointmentmaster_connections1")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Connection> recurringappointmentmaster_connections1
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("recurringappointmentmaster_connections1", null);
			}
			set
			{
				this.OnPropertyChanging("recurringappointmentmaster_connections1");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("recurringappointmentmaster_connections1", null, value);
				this.OnPropertyChanged("recurringappointmentmaster_connections1");
			}
		}
		
		/// <summary>
		/// 1:N, 'recurringappointmentmaster_connections2'
		/// </summary>
		[RelationshipSchemaName("recurringappointmentmaster_connections2")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Connection> recurringappointmentmaster_connections2
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("recurringappointmentmaster_connections2", null);
			}
			set
			{
				this.OnPropertyChanging("recurringappointmentmaster_connections2");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("recurringappointmentmaster_connections2", null, value);
				this.OnPropertyChanged("recurringappointmentmaster_connections2");
			}
		}
		
		/// <summary>
		/// 1:N, 'RecurringAppointmentMaster_DuplicateBaseRecord'
		/// </summary>
		[RelationshipSchemaName("RecurringAppointmentMaster_DuplicateBaseRecord")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DuplicateRecord> RecurringAppointmentMaster_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("RecurringAppointmentMaster_DuplicateBaseRecord", null);
			}
			set
			{
				this.OnPropertyChanging("RecurringAppointmentMaster_DuplicateBaseRecord");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("RecurringAppointmentMaster_DuplicateBaseRecord", null, value);
				this.OnPropertyChanged("RecurringAppointmentMaster_DuplicateBaseRecord");
			}
		}
		
		/// <summary>
		/// 1:N, 'RecurringAppointmentMaster_DuplicateMatchingRecord'
		/// </summary>
		[RelationshipSchemaName("RecurringAppointmentMaster_DuplicateMatchingRecord")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DuplicateRecord> RecurringAppointmentMaster_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("RecurringAppointmentMaster_DuplicateMatchingRecord", null);
			}
			set
			{
				this.OnPropertyChanging("RecurringAppointmentMaster_DuplicateMatchingRecord");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("RecurringAppointmentMaster_DuplicateMatchingRecord", null, value);
				this.OnPropertyChanged("RecurringAppointmentMaster_DuplicateMatchingRecord");
			}
		}
		
		/// <summary>
		/// 1:N, 'recurringappointmentmaster_PostFollows'
		/// </summary>
		[RelationshipSchemaName("recurringappointmentmaster_PostFollows")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PostFollow> recurringappointmentmaster_PostFollows
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PostFollow>("recurringappointmentmaster_PostFollows", null);
			}
			set
			{
				this.OnPropertyChanging("recurringappointmentmaster_PostFollows");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PostFollow>("recurringappointmentmaster_PostFollows", null, value);
				this.OnPropertyChanged("recurringappointmentmaster_PostFollows");
			}
		}
		
		/// <summary>
		/// 1:N, 'recurringappointmentmaster_principalobjectattributeaccess'
		/// </summary>
		[RelationshipSchemaName("recurringappointmentmaster_principalobjectattributeaccess")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess> recurringappointmentmaster_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("recurringappointmentmaster_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("recurringappointmentmaster_principalobjectattributeaccess");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("recurringappointmentmaster_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("recurringappointmentmaster_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// 1:N, 'RecurringAppointmentMaster_ProcessSessions'
		/// </summary>
		[RelationshipSchemaName("RecurringAppointmentMaster_ProcessSessions")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ProcessSession> RecurringAppointmentMaster_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProcessSession>("RecurringAppointmentMaster_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("RecurringAppointmentMaster_ProcessSessions");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProcessSession>("RecurringAppointmentMaster_ProcessSessions", null, value);
				this.OnPropertyChanged("RecurringAppointmentMaster_ProcessSessions");
			}
		}
		
		/// <summary>
		/// 1:N, 'RecurringAppointmentMaster_QueueItem'
		/// </summary>
		[RelationshipSchemaName("RecurringAppointmentMaster_QueueItem")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.QueueItem> RecurringAppointmentMaster_QueueItem
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.QueueItem>("RecurringAppointmentMaster_QueueItem", null);
			}
			set
			{
				this.OnPropertyChanging("RecurringAppointmentMaster_QueueItem");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.QueueItem>("RecurringAppointmentMaster_QueueItem", null, value);
				this.OnPropertyChanged("RecurringAppointmentMaster_QueueItem");
			}
		}
		
		/// <summary>
		/// 1:N, 'RecurringAppointmentMaster_SyncErrors'
		/// </summary>
		[RelationshipSchemaName("RecurringAppointmentMaster_SyncErrors")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SyncError> RecurringAppointmentMaster_SyncErrors
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("RecurringAppointmentMaster_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("RecurringAppointmentMaster_SyncErrors");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("RecurringAppointmentMaster_SyncErrors", null, value);
				this.OnPropertyChanged("RecurringAppointmentMaster_SyncErrors");
			}
		}
		
		/// <summary>
		/// 1:N, 'userentityinstancedata_recurringappointmentmaster'
		/// </summary>
		[RelationshipSchemaName("userentityinstancedata_recurringappointmentmaster")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData> userentityinstancedata_recurringappointmentmaster
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("userentityinstancedata_recurringappointmentmaster", null);
			}
			set
			{
				this.OnPropertyChanging("userentityinstancedata_recurringappointmentmaster");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("userentityinstancedata_recurringappointmentmaster", null, value);
				this.OnPropertyChanged("userentityinstancedata_recurringappointmentmaster");
			}
		}
		
		/// <summary>
		/// N:1, 'Account_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Account_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.Account Account_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("Account_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("Account_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("Account_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("Account_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'activity_pointer_recurringappointmentmaster'
		/// </summary>
		[AttributeLogicalName("activityid"), RelationshipSchemaName("activity_pointer_recurringappointmentmaster")]
		public Microsoft.Xrm.Sdk.Types.ActivityPointer activity_pointer_recurringappointmentmaster
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ActivityPointer>("activity_pointer_recurringappointmentmaster", null);
			}
			set
			{
				this.OnPropertyChanging("activity_pointer_recurringappointmentmaster");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ActivityPointer>("activity_pointer_recurringappointmentmaster", null, value);
				this.OnPropertyChanged("activity_pointer_recurringappointmentmaster");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcebooking_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("bookableresourcebooking_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBooking bookableresourcebooking_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("bookableresourcebooking_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcebookingheader_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("bookableresourcebookingheader_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader bookableresourcebookingheader_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebookingheader_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("bookableresourcebookingheader_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'BulkOperation_RecurringAppointmentMaster'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("BulkOperation_RecurringAppointmentMaster")]
		public Microsoft.Xrm.Sdk.Types.BulkOperation BulkOperation_RecurringAppointmentMaster
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperation>("BulkOperation_RecurringAppointmentMaster", null);
			}
			set
			{
				this.OnPropertyChanging("BulkOperation_RecurringAppointmentMaster");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperation>("BulkOperation_RecurringAppointmentMaster", null, value);
				this.OnPropertyChanged("BulkOperation_RecurringAppointmentMaster");
			}
		}
		
		/// <summary>
		/// N:1, 'business_unit_recurringappointmentmaster_activities'
		/// </summary>
		[AttributeLogicalName("owningbusinessunit"), RelationshipSchemaName("business_unit_recurringappointmentmaster_activities")]
		public Microsoft.Xrm.Sdk.Types.BusinessUnit business_unit_recurringappointmentmaster_activities
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BusinessUnit>("business_unit_recurringappointmentmaster_activities", null);
			}
		}
		
		/// <summary>
		/// N:1, 'Campaign_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Campaign_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.Campaign Campaign_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Campaign>("Campaign_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("Campaign_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Campaign>("Campaign_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("Campaign_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'CampaignActivity_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("CampaignActivity_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.CampaignActivity CampaignActivity_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivity>("CampaignActivity_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("CampaignActivity_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivity>("CampaignActivity_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("CampaignActivity_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'Contact_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Contact_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.Contact Contact_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("Contact_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("Contact_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("Contact_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("Contact_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'Contract_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Contract_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.Contract Contract_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("Contract_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("Contract_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("Contract_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("Contract_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'entitlement_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("entitlement_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.Entitlement entitlement_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("entitlement_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("entitlement_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'entitlementtemplate_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("entitlementtemplate_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplate entitlementtemplate_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementtemplate_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("entitlementtemplate_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'Incident_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Incident_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.Incident Incident_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("Incident_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("Incident_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("Incident_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("Incident_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'Invoice_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Invoice_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.Invoice Invoice_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("Invoice_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("Invoice_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("Invoice_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("Invoice_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'KnowledgeArticle_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("KnowledgeArticle_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticle KnowledgeArticle_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("KnowledgeArticle_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("KnowledgeArticle_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("KnowledgeArticle_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("KnowledgeArticle_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'KnowledgeBaseRecord_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("KnowledgeBaseRecord_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord KnowledgeBaseRecord_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("KnowledgeBaseRecord_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("KnowledgeBaseRecord_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'Lead_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Lead_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.Lead Lead_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("Lead_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("Lead_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("Lead_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("Lead_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'lk_recurringappointmentmaster_createdby'
		/// </summary>
		[AttributeLogicalName("createdby"), RelationshipSchemaName("lk_recurringappointmentmaster_createdby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_recurringappointmentmaster_createdby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_recurringappointmentmaster_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_recurringappointmentmaster_createdonbehalfby'
		/// </summary>
		[AttributeLogicalName("createdonbehalfby"), RelationshipSchemaName("lk_recurringappointmentmaster_createdonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_recurringappointmentmaster_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_recurringappointmentmaster_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_recurringappointmentmaster_modifiedby'
		/// </summary>
		[AttributeLogicalName("modifiedby"), RelationshipSchemaName("lk_recurringappointmentmaster_modifiedby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_recurringappointmentmaster_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_recurringappointmentmaster_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_recurringappointmentmaster_modifiedonbehalfby'
		/// </summary>
		[AttributeLogicalName("modifiedonbehalfby"), RelationshipSchemaName("lk_recurringappointmentmaster_modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_recurringappointmentmaster_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_recurringappointmentmaster_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreement_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreement_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreement msdyn_agreement_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreement_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_agreement_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementbookingdate_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementbookingdate_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate msdyn_agreementbookingdate_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingdate_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingdate_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementbookingincident_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementbookingincident_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident msdyn_agreementbookingincident_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingincident_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingincident_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementbookingproduct_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementbookingproduct_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct msdyn_agreementbookingproduct_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingproduct_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingproduct_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementbookingservice_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementbookingservice_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice msdyn_agreementbookingservice_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingservice_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservice_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementbookingservicetask_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementbookingservicetask_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask msdyn_agreementbookingservicetask_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingservicetask_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservicetask_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementbookingsetup_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementbookingsetup_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup msdyn_agreementbookingsetup_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingsetup_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingsetup_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementinvoicedate_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementinvoicedate_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate msdyn_agreementinvoicedate_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicedate_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicedate_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementinvoiceproduct_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementinvoiceproduct_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct msdyn_agreementinvoiceproduct_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoiceproduct_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoiceproduct_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementinvoicesetup_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementinvoicesetup_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicesetup_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicesetup_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingalertstatus_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_bookingalertstatus_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus msdyn_bookingalertstatus_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalertstatus_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_bookingalertstatus_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingrule_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_bookingrule_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingrule msdyn_bookingrule_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingrule_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_bookingrule_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingtimestamp_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_bookingtimestamp_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp msdyn_bookingtimestamp_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingtimestamp_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_bookingtimestamp_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_customerasset_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_customerasset_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_customerasset msdyn_customerasset_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_customerasset_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_customerasset_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_fieldservicesetting_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_fieldservicesetting_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting msdyn_fieldservicesetting_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_fieldservicesetting_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_fieldservicesetting_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypecharacteristic_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_incidenttypecharacteristic_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic msdyn_incidenttypecharacteristic_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypecharacteristic_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_incidenttypecharacteristic_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypeproduct_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_incidenttypeproduct_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct msdyn_incidenttypeproduct_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeproduct_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeproduct_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypeservice_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_incidenttypeservice_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice msdyn_incidenttypeservice_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeservice_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeservice_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryadjustment_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_inventoryadjustment_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment msdyn_inventoryadjustment_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustment_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustment_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryadjustmentproduct_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_inventoryadjustmentproduct_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustmentproduct_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustmentproduct_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryjournal_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_inventoryjournal_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal msdyn_inventoryjournal_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryjournal_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_inventoryjournal_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventorytransfer_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_inventorytransfer_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer msdyn_inventorytransfer_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventorytransfer_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_inventorytransfer_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_payment_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_payment_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_payment msdyn_payment_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_payment_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_payment_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_paymentdetail_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_paymentdetail_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail msdyn_paymentdetail_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentdetail_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_paymentdetail_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_paymentmethod_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_paymentmethod_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod msdyn_paymentmethod_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentmethod_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_paymentmethod_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_paymentterm_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_paymentterm_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentterm msdyn_paymentterm_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentterm_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_paymentterm_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_postalbum_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_postalbum_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum msdyn_postalbum_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postalbum_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_postalbum_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_postalcode_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_postalcode_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_postalcode msdyn_postalcode_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postalcode_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_postalcode_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_processnotes_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_processnotes_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_processnotes msdyn_processnotes_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_processnotes_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_processnotes_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_productinventory_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_productinventory_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_productinventory msdyn_productinventory_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_productinventory_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_productinventory_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_projectteam_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_projectteam_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteam msdyn_projectteam_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectteam_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_projectteam_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseorder_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseorder_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder msdyn_purchaseorder_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorder_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_purchaseorder_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseorderbill_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseorderbill_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill msdyn_purchaseorderbill_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderbill_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderbill_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseorderproduct_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseorderproduct_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct msdyn_purchaseorderproduct_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderproduct_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderproduct_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseorderreceipt_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseorderreceipt_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceipt_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceipt_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseorderreceiptproduct_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseorderreceiptproduct_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct msdyn_purchaseorderreceiptproduct_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceiptproduct_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceiptproduct_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseordersubstatus_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseordersubstatus_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus msdyn_purchaseordersubstatus_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseordersubstatus_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_purchaseordersubstatus_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_quotebookingincident_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotebookingincident_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident msdyn_quotebookingincident_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingincident_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_quotebookingincident_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_quotebookingproduct_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotebookingproduct_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct msdyn_quotebookingproduct_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingproduct_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_quotebookingproduct_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_quotebookingservice_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotebookingservice_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice msdyn_quotebookingservice_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservice_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservice_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_quotebookingservicetask_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotebookingservicetask_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask msdyn_quotebookingservicetask_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservicetask_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservicetask_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_resourceterritory_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_resourceterritory_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory msdyn_resourceterritory_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourceterritory_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_resourceterritory_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rma_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rma_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rma msdyn_rma_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rma_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_rma_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rmaproduct_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rmaproduct_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct msdyn_rmaproduct_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmaproduct_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_rmaproduct_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rmareceipt_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rmareceipt_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt msdyn_rmareceipt_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmareceipt_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_rmareceipt_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rmareceiptproduct_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rmareceiptproduct_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct msdyn_rmareceiptproduct_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmareceiptproduct_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_rmareceiptproduct_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rmasubstatus_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rmasubstatus_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus msdyn_rmasubstatus_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmasubstatus_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_rmasubstatus_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rtv_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rtv_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtv msdyn_rtv_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtv_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_rtv_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rtvproduct_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rtvproduct_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct msdyn_rtvproduct_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtvproduct_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_rtvproduct_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rtvsubstatus_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rtvsubstatus_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus msdyn_rtvsubstatus_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtvsubstatus_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_rtvsubstatus_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_shipvia_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_shipvia_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_shipvia msdyn_shipvia_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_shipvia_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_shipvia_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_systemuserschedulersetting_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_systemuserschedulersetting_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting msdyn_systemuserschedulersetting_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_systemuserschedulersetting_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_systemuserschedulersetting_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_timegroup_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_timegroup_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroup msdyn_timegroup_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timegroup_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_timegroup_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_timegroupdetail_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_timegroupdetail_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail msdyn_timegroupdetail_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timegroupdetail_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_timegroupdetail_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_timeoffrequest_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_timeoffrequest_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest msdyn_timeoffrequest_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timeoffrequest_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_timeoffrequest_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_warehouse_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_warehouse_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_warehouse msdyn_warehouse_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_warehouse_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_warehouse_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorder_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorder_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorder msdyn_workorder_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorder_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_workorder_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workordercharacteristic_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workordercharacteristic_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic msdyn_workordercharacteristic_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workordercharacteristic_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_workordercharacteristic_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderincident_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderincident_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderincident msdyn_workorderincident_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderincident_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_workorderincident_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderproduct_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderproduct_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct msdyn_workorderproduct_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderproduct_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_workorderproduct_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderresourcerestriction_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderresourcerestriction_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction msdyn_workorderresourcerestriction_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderresourcerestriction_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_workorderresourcerestriction_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderservice_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderservice_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservice msdyn_workorderservice_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderservice_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_workorderservice_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderservicetask_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderservicetask_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask msdyn_workorderservicetask_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderservicetask_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("msdyn_workorderservicetask_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'Opportunity_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Opportunity_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.Opportunity Opportunity_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("Opportunity_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("Opportunity_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("Opportunity_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("Opportunity_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'processstage_recurringappointmentmasters'
		/// </summary>
		[AttributeLogicalName("stageid"), RelationshipSchemaName("processstage_recurringappointmentmasters")]
		public Microsoft.Xrm.Sdk.Types.ProcessStage processstage_recurringappointmentmasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessStage>("processstage_recurringappointmentmasters", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_recurringappointmentmasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessStage>("processstage_recurringappointmentmasters", null, value);
				this.OnPropertyChanged("processstage_recurringappointmentmasters");
			}
		}
		
		/// <summary>
		/// N:1, 'Quote_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Quote_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.Quote Quote_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("Quote_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("Quote_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("Quote_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("Quote_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'recurrencerule_recurringappointmentmaster'
		/// </summary>
		[AttributeLogicalName("activityid"), RelationshipSchemaName("recurrencerule_recurringappointmentmaster")]
		public Microsoft.Xrm.Sdk.Types.RecurrenceRule recurrencerule_recurringappointmentmaster
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RecurrenceRule>("recurrencerule_recurringappointmentmaster", null);
			}
			set
			{
				this.OnPropertyChanging("recurrencerule_recurringappointmentmaster");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RecurrenceRule>("recurrencerule_recurringappointmentmaster", null, value);
				this.OnPropertyChanged("recurrencerule_recurringappointmentmaster");
			}
		}
		
		/// <summary>
		/// N:1, 'SalesOrder_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("SalesOrder_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.SalesOrder SalesOrder_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("SalesOrder_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("SalesOrder_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("SalesOrder_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("SalesOrder_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'service_recurringappointmentmasters'
		/// </summary>
		[AttributeLogicalName("serviceid"), RelationshipSchemaName("service_recurringappointmentmasters")]
		public Microsoft.Xrm.Sdk.Types.Service service_recurringappointmentmasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("service_recurringappointmentmasters", null);
			}
			set
			{
				this.OnPropertyChanging("service_recurringappointmentmasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("service_recurringappointmentmasters", null, value);
				this.OnPropertyChanged("service_recurringappointmentmasters");
			}
		}
		
		/// <summary>
		/// N:1, 'site_RecurringAppointmentMasters'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("site_RecurringAppointmentMasters")]
		public Microsoft.Xrm.Sdk.Types.Site site_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("site_RecurringAppointmentMasters", null);
			}
			set
			{
				this.OnPropertyChanging("site_RecurringAppointmentMasters");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("site_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("site_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// N:1, 'team_recurringappointmentmaster'
		/// </summary>
		[AttributeLogicalName("owningteam"), RelationshipSchemaName("team_recurringappointmentmaster")]
		public Microsoft.Xrm.Sdk.Types.Team team_recurringappointmentmaster
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Team>("team_recurringappointmentmaster", null);
			}
		}
		
		/// <summary>
		/// N:1, 'TransactionCurrency_RecurringAppointmentMaster'
		/// </summary>
		[AttributeLogicalName("transactioncurrencyid"), RelationshipSchemaName("TransactionCurrency_RecurringAppointmentMaster")]
		public Microsoft.Xrm.Sdk.Types.TransactionCurrency TransactionCurrency_RecurringAppointmentMaster
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("TransactionCurrency_RecurringAppointmentMaster", null);
			}
			set
			{
				this.OnPropertyChanging("TransactionCurrency_RecurringAppointmentMaster");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("TransactionCurrency_RecurringAppointmentMaster", null, value);
				this.OnPropertyChanged("TransactionCurrency_RecurringAppointmentMaster");
			}
		}
		
		/// <summary>
		/// N:1, 'user_recurringappointmentmaster'
		/// </summary>
		[AttributeLogicalName("owninguser"), RelationshipSchemaName("user_recurringappointmentmaster")]
		public Microsoft.Xrm.Sdk.Types.SystemUser user_recurringappointmentmaster
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("user_recurringappointmentmaster", null);
			}
		}
		#endregion
	}
}
