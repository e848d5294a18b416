#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	public partial class DuplicateRecord : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// The two attributes describe the property to the SDK. AttributeLogicalName names the
		/// lookup column on this record, and RelationshipSchemaName names the relationship whose
		/// related entity the getter reads; OrganizationServiceContext.LoadProperty resolves a
		/// property to its relationship through the latter. The string in this attribute and the
		/// one passed to GetRelatedEntity must stay identical, or loading and reading use different
		/// keys.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_timegroup_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroup msdyn_timegroup_DuplicateBaseRecord
		{
			// There is only a getter, so assigning a record through this property does not
			// compile. Reading it raises none of the events the class declares through
			// INotifyPropertyChanging and INotifyPropertyChanged.
			get
			{
				// GetRelatedEntity builds a Relationship key from the schema name and the given
				// role, then looks that key up in the RelatedEntities collection inherited from
				// Entity. When no entry for the key has been attached, the result is null. The
				// null second argument leaves the role unset, which matters only for
				// self-referential relationships where both ends have the same entity type.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_DuplicateBaseRecord", null);
			}
		}
		/// <summary>
		/// This property is bound to duplicaterecordid rather than baserecordid, so it reads the
		/// other end of the pair. When both msdyn_timegroup properties are loaded, the base and
		/// matching getters read two separate entries keyed by different schema names. They can
		/// therefore return two distinct msdyn_timegroup records without clashing.
		/// </summary>
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_timegroup_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroup msdyn_timegroup_DuplicateMatchingRecord
		{
			get
			{
				// Each access repeats the key lookup, and this class caches nothing. If the
				// relationship entry is replaced after a read, the next read returns the new
				// contents.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// baserecordid is reused here with a different target type than the msdyn_timegroup pair
		/// above. Many properties in this class share this one column, each keyed by its own
		/// relationship name. Which of them yields a record depends on which relationship entries
		/// were attached at retrieval, not on the column value alone.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_timegroupdetail_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail msdyn_timegroupdetail_DuplicateBaseRecord
		{
			get
			{
				// The type argument fixes the static type GetRelatedEntity returns. It matches the
				// property's declared type, msdyn_timegroupdetail, so the value can be returned
				// directly.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_DuplicateBaseRecord", null);
			}
		}
		/// <summary>
		/// This follows the same column-to-end mapping as the earlier matching properties, and only
		/// the target prefix of the schema name differs. When a block like this is duplicated for
		/// another type, the attribute, the property type and the string in the call must all
		/// change together.
		/// </summary>
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_timegroupdetail_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail msdyn_timegroupdetail_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// Worked case: a DuplicateRecord is retrieved with
		/// msdyn_timeoffcalendar_DuplicateBaseRecord attached, holding one calendar. This getter
		/// then returns that calendar. msdyn_timeoffrequest_DuplicateBaseRecord, whose key was
		/// never added, returns null, even though both properties are bound to baserecordid.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_timeoffcalendar_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar msdyn_timeoffcalendar_DuplicateBaseRecord
		{
			get
			{
				// Nothing here contacts the server. The related record must be attached
				// beforehand, for example through a RetrieveRequest with RelatedEntitiesQuery or
				// through OrganizationServiceContext.LoadProperty; otherwise this returns null.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar>("msdyn_timeoffcalendar_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_timeoffcalendar_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar msdyn_timeoffcalendar_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar>("msdyn_timeoffcalendar_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// The base getter for msdyn_timeoffrequest reads only the entry named
		/// msdyn_timeoffrequest_DuplicateBaseRecord. A record attached under the matching
		/// relationship is not visible here, because the key uses the full schema name and not the
		/// column.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_timeoffrequest_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest msdyn_timeoffrequest_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_DuplicateBaseRecord", null);
			}
		}
		/// <summary>
		/// This is the matching end for msdyn_timeoffrequest. When both ends of a pair are time-off
		/// requests, each property must be read on its own, since neither getter falls back to the
		/// other when its own entry is missing.
		/// </summary>
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_timeoffrequest_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest msdyn_timeoffrequest_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// msdyn_transactioncategory starts a group: it and the three types whose names extend it
		/// each get a base and matching pair. Every pair uses the same attribute pattern, so the
		/// only data that vary per pair are the target type and the schema name prefix.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_transactioncategory_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory msdyn_transactioncategory_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory>("msdyn_transactioncategory_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_transactioncategory_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory msdyn_transactioncategory_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory>("msdyn_transactioncategory_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// The schema name is passed exactly as written in the attribute, long prefix included, and
		/// the getter does not derive it from the property name. Renaming only the property leaves
		/// the lookup working, while editing only the string breaks it.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_transactioncategoryclassification_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification msdyn_transactioncategoryclassification_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification>("msdyn_transactioncategoryclassification_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_transactioncategoryclassification_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification msdyn_transactioncategoryclassification_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification>("msdyn_transactioncategoryclassification_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// This getter returns null when baserecordid refers to a record of this type but its
		/// relationship entry was not requested. Callers need to test for null before using the
		/// result.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_transactioncategoryhierarchyelement_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement msdyn_transactioncategoryhierarchyelement_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement>("msdyn_transactioncategoryhierarchyelement_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_transactioncategoryhierarchyelement_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement msdyn_transactioncategoryhierarchyelement_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement>("msdyn_transactioncategoryhierarchyelement_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// Like every pair in this class, this one exposes a single related record per end, not a
		/// collection. That is why GetRelatedEntity is used rather than GetRelatedEntities.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_transactioncategorypricelevel_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel msdyn_transactioncategorypricelevel_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel>("msdyn_transactioncategorypricelevel_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_transactioncategorypricelevel_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel msdyn_transactioncategorypricelevel_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel>("msdyn_transactioncategorypricelevel_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// The getter never reads the baserecordid value or its logical name. If that column is
		/// changed after retrieval, this property keeps returning whichever
		/// msdyn_transactionconnection entry was attached earlier, until the related entities are
		/// replaced.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_transactionconnection_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection msdyn_transactionconnection_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection>("msdyn_transactionconnection_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_transactionconnection_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection msdyn_transactionconnection_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection>("msdyn_transactionconnection_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// The lookup key includes the role as well as the name. An entry attached with a
		/// PrimaryEntityRole set would not be found by this call, which asks for the null role.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_transactionorigin_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin msdyn_transactionorigin_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin>("msdyn_transactionorigin_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_transactionorigin_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin msdyn_transactionorigin_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin>("msdyn_transactionorigin_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_transactiontype_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactiontype msdyn_transactiontype_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactiontype>("msdyn_transactiontype_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_transactiontype_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactiontype msdyn_transactiontype_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactiontype>("msdyn_transactiontype_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// msdyn_userworkhistory follows the same rules as the pairs above. Loading one pair's
		/// relationship never fills another's, so reading every property on a record returns
		/// non-null only for the keys that were attached.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_userworkhistory_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory msdyn_userworkhistory_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory>("msdyn_userworkhistory_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_userworkhistory_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory msdyn_userworkhistory_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory>("msdyn_userworkhistory_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_warehouse_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_warehouse msdyn_warehouse_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_warehouse_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_warehouse msdyn_warehouse_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workhourtemplate_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate msdyn_workhourtemplate_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate>("msdyn_workhourtemplate_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workhourtemplate_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate msdyn_workhourtemplate_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate>("msdyn_workhourtemplate_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// msdyn_workorder starts a run of nine target types, ending with msdyn_workordertype, and
		/// each has its own pair. Nothing links one member's pair to another's, so loading the
		/// msdyn_workorder entries does not make the msdyn_workorderincident properties return
		/// anything.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workorder_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorder msdyn_workorder_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workorder_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorder msdyn_workorder_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workordercharacteristic_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic msdyn_workordercharacteristic_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workordercharacteristic_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic msdyn_workordercharacteristic_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// msdyn_workorderdetailsgenerationqueue is used as it stands. Its schema names are among
		/// the longest here and must be copied exactly into both the attribute and the call.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderdetailsgenerationqueue_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue msdyn_workorderdetailsgenerationqueue_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue>("msdyn_workorderdetailsgenerationqueue_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderdetailsgenerationqueue_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue msdyn_workorderdetailsgenerationqueue_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue>("msdyn_workorderdetailsgenerationqueue_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderincident_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderincident msdyn_workorderincident_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderincident_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderincident msdyn_workorderincident_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderresourcerestriction_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction msdyn_workorderresourcerestriction_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderresourcerestriction_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction msdyn_workorderresourcerestriction_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderservice_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservice msdyn_workorderservice_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderservice_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservice msdyn_workorderservice_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderservicetask_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask msdyn_workorderservicetask_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderservicetask_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask msdyn_workorderservicetask_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workordersubstatus_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus msdyn_workordersubstatus_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus>("msdyn_workordersubstatus_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workordersubstatus_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus msdyn_workordersubstatus_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus>("msdyn_workordersubstatus_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workordertype_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordertype msdyn_workordertype_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordertype>("msdyn_workordertype_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("msdyn_workordertype_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordertype msdyn_workordertype_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordertype>("msdyn_workordertype_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// Worked case: the base and matching Opportunity relationships are both attached, each
		/// holding one opportunity. Opportunity_DuplicateBaseRecord and
		/// Opportunity_DuplicateMatchingRecord then return those two records. If only the base
		/// relationship was attached, the matching getter returns null.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("Opportunity_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.Opportunity Opportunity_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("Opportunity_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("Opportunity_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.Opportunity Opportunity_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("Opportunity_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// From here on, the target types no longer carry the msdyn_ prefix. Nothing else in the
		/// pattern changes, and the property name still equals the relationship schema name.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("PhoneCall_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.PhoneCall PhoneCall_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.PhoneCall>("PhoneCall_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("PhoneCall_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.PhoneCall PhoneCall_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.PhoneCall>("PhoneCall_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("Publisher_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.Publisher Publisher_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Publisher>("Publisher_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("Publisher_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.Publisher Publisher_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Publisher>("Publisher_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("Queue_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.Queue Queue_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Queue>("Queue_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("Queue_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.Queue Queue_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Queue>("Queue_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("Quote_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.Quote Quote_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("Quote_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("Quote_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.Quote Quote_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("Quote_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// The property and relationship names start in lower case, while the returned class is
		/// RatingModel. The string must keep the casing given here, because the lookup key is built
		/// from it and not from the class name.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("ratingmodel_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.RatingModel ratingmodel_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingModel>("ratingmodel_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("ratingmodel_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.RatingModel ratingmodel_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingModel>("ratingmodel_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("ratingvalue_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.RatingValue ratingvalue_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingValue>("ratingvalue_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("ratingvalue_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.RatingValue ratingvalue_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingValue>("ratingvalue_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("RecurringAppointmentMaster_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster RecurringAppointmentMaster_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("RecurringAppointmentMaster_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("RecurringAppointmentMaster_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster RecurringAppointmentMaster_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("RecurringAppointmentMaster_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("ResourceGroup_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.ResourceGroup ResourceGroup_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ResourceGroup>("ResourceGroup_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("ResourceGroup_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.ResourceGroup ResourceGroup_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ResourceGroup>("ResourceGroup_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("Service_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.Service Service_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("Service_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("Service_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.Service Service_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("Service_DuplicateMatchingRecord", null);
			}
		}
		/// <summary>
		/// The SharePoint pairs behave like all the others: each returns null when its own entry is
		/// absent, whatever the other SharePoint pair holds.
		/// </summary>
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("SharePointDocumentLocation_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.SharePointDocumentLocation SharePointDocumentLocation_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SharePointDocumentLocation>("SharePointDocumentLocation_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("SharePointDocumentLocation_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.SharePointDocumentLocation SharePointDocumentLocation_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SharePointDocumentLocation>("SharePointDocumentLocation_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("SharePointSite_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.SharePointSite SharePointSite_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SharePointSite>("SharePointSite_DuplicateBaseRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("SharePointSite_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.SharePointSite SharePointSite_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SharePointSite>("SharePointSite_DuplicateMatchingRecord", null);
			}
		}
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("SocialActivity_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.SocialActivity SocialActivity_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SocialActivity>("SocialActivity_DuplicateBaseRecord", null);
			}
		}
	}
}
#pragma warning restore CS1591
