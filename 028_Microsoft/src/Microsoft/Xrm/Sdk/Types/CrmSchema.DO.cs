/*
 * Gives the typed DuplicateRecord entity read-only navigation properties. Each property returns
 * the record on the far side of a many-to-one relationship to one msdyn_ entity type. For every
 * target type there is a pair of properties. One is bound to the baserecordid column and the other
 * to the duplicaterecordid column. The pair shares the same target type and differs only in its
 * relationship schema name. Each getter passes its schema name and a null role to the inherited
 * GetRelatedEntity. That method reads related entities already attached to this instance rather
 * than querying the server, so a property returns null until its relationship has been loaded.
 * Nothing here changes state or raises the change notifications that the class declares.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// 'DuplicateRecord'.<br />
	/// 
	/// </summary>
	public partial class DuplicateRecord : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// N:1, 'msdyn_actual_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_actual_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_actual msdyn_actual_DuplicateBaseRecord
		{
			get
			{
				// Looks up the related-entities entry keyed by this schema name with no role. If a
				// retrieve or load left no such entry on this instance, the result is null; no
				// server query is made.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_actual>("msdyn_actual_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_actual_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_actual_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_actual msdyn_actual_DuplicateMatchingRecord
		{
			// Shares the target type msdyn_actual with the property above but is bound to
			// duplicaterecordid. The two can therefore return different records, and only the
			// schema name below decides which entry is read.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_actual>("msdyn_actual_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreement_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreement_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreement msdyn_agreement_DuplicateBaseRecord
		{
			get
			{
				// Worked trace: the record is retrieved with msdyn_agreement_DuplicateBaseRecord
				// included and one agreement attached. That agreement comes back typed as
				// msdyn_agreement. The matching-side property stays null unless its own
				// relationship was also included.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreement_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreement_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreement msdyn_agreement_DuplicateMatchingRecord
		{
			// The string passed below must stay identical to the RelationshipSchemaName attribute
			// on this property. The attribute is metadata, while the string is the key actually
			// looked up at run time, so a mismatch makes the getter return null.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementbookingdate_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingdate_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate msdyn_agreementbookingdate_DuplicateBaseRecord
		{
			// There is no setter, so this navigation cannot be assigned through the typed class.
			// Reading it raises neither PropertyChanging nor PropertyChanged.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementbookingdate_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingdate_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate msdyn_agreementbookingdate_DuplicateMatchingRecord
		{
			get
			{
				// A null role leaves the relationship key without a primary-entity role. The two
				// ends here, DuplicateRecord and msdyn_agreementbookingdate, are different types,
				// so no role is needed to tell them apart.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementbookingincident_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingincident_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident msdyn_agreementbookingincident_DuplicateBaseRecord
		{
			// Base side for msdyn_agreementbookingincident, tied to baserecordid. The generic
			// argument fixes the returned type, and callers get that typed class rather than a
			// plain Entity.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementbookingincident_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingincident_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident msdyn_agreementbookingincident_DuplicateMatchingRecord
		{
			get
			{
				// Reads only the matching-side entry. A record loaded with just the base-side
				// relationship yields null here even though both relationships point at
				// msdyn_agreementbookingincident.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementbookingproduct_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingproduct_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct msdyn_agreementbookingproduct_DuplicateBaseRecord
		{
			// Each call repeats the lookup in the related-entities collection. Nothing is cached
			// in this class, so entries added to or removed from that collection show up on the
			// next read.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementbookingproduct_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingproduct_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct msdyn_agreementbookingproduct_DuplicateMatchingRecord
		{
			get
			{
				// Matching side for msdyn_agreementbookingproduct. The result reflects whatever
				// the caller attached under this exact schema name, not the current value of the
				// duplicaterecordid column.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementbookingservice_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingservice_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice msdyn_agreementbookingservice_DuplicateBaseRecord
		{
			// Paired with the next property. Both navigate to msdyn_agreementbookingservice, and
			// this one follows the baserecordid column.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementbookingservice_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingservice_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice msdyn_agreementbookingservice_DuplicateMatchingRecord
		{
			get
			{
				// Returns null both when the relationship was never loaded and when it was loaded
				// with no related record. The caller cannot tell these two cases apart from this
				// value alone.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementbookingservicetask_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingservicetask_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask msdyn_agreementbookingservicetask_DuplicateBaseRecord
		{
			// Base side for msdyn_agreementbookingservicetask. As with every getter in this class,
			// the role argument is null and the schema name alone identifies the entry.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementbookingservicetask_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingservicetask_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask msdyn_agreementbookingservicetask_DuplicateMatchingRecord
		{
			get
			{
				// Matching counterpart of the property above. Renaming the relationship in the
				// schema means updating both the attribute and this string together; otherwise
				// lookups silently return null.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementbookingsetup_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingsetup_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup msdyn_agreementbookingsetup_DuplicateBaseRecord
		{
			// Follows baserecordid to msdyn_agreementbookingsetup through the relationship-name
			// key. Changes to this instance's Attributes do not affect what is returned here.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementbookingsetup_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingsetup_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup msdyn_agreementbookingsetup_DuplicateMatchingRecord
		{
			get
			{
				// Worked trace: related entities hold only
				// msdyn_agreementbookingsetup_DuplicateBaseRecord. This lookup then misses its own
				// key and returns null, while the base-side property above returns the attached
				// setup record.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementinvoicedate_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoicedate_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate msdyn_agreementinvoicedate_DuplicateBaseRecord
		{
			// Base side for msdyn_agreementinvoicedate, bound to baserecordid. A property that
			// only reads adds no tracking or dirty state to this entity.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementinvoicedate_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoicedate_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate msdyn_agreementinvoicedate_DuplicateMatchingRecord
		{
			get
			{
				// Matching side for msdyn_agreementinvoicedate. The lookup key is the schema name
				// plus a null role, and both must match how the related entity was attached for it
				// to be found.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementinvoiceproduct_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoiceproduct_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct msdyn_agreementinvoiceproduct_DuplicateBaseRecord
		{
			// Navigates baserecordid to msdyn_agreementinvoiceproduct. The result depends entirely
			// on entries placed in the related-entities collection before this read.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementinvoiceproduct_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoiceproduct_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct msdyn_agreementinvoiceproduct_DuplicateMatchingRecord
		{
			get
			{
				// Matching counterpart for msdyn_agreementinvoiceproduct, bound to
				// duplicaterecordid. It is independent of the base-side property, and either, both
				// or neither may return a record.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementinvoicesetup_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoicesetup_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_DuplicateBaseRecord
		{
			// Base side for msdyn_agreementinvoicesetup. The AttributeLogicalName attribute names
			// baserecordid as the column this navigation is bound to.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementinvoicesetup_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoicesetup_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_DuplicateMatchingRecord
		{
			get
			{
				// Matching side for msdyn_agreementinvoicesetup. A null result here does not mean
				// the duplicaterecordid column is empty; it may simply not have been loaded as a
				// related entity.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementsubstatus_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementsubstatus_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus msdyn_agreementsubstatus_DuplicateBaseRecord
		{
			// Base-side navigation to msdyn_agreementsubstatus. Its getter has no parameters or
			// side effects, so reading it repeatedly is harmless and returns the same attached
			// entry.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus>("msdyn_agreementsubstatus_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_agreementsubstatus_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementsubstatus_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus msdyn_agreementsubstatus_DuplicateMatchingRecord
		{
			get
			{
				// Reads the msdyn_agreementsubstatus_DuplicateMatchingRecord entry. Its base-side
				// sibling above uses a different key, so loading one does not populate the other.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus>("msdyn_agreementsubstatus_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_approval_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_approval_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_approval msdyn_approval_DuplicateBaseRecord
		{
			// Base side for msdyn_approval. The generic type parameter must be the typed class for
			// this relationship's target, so that the returned record exposes msdyn_approval's
			// members.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_approval>("msdyn_approval_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_approval_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_approval_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_approval msdyn_approval_DuplicateMatchingRecord
		{
			get
			{
				// Matching side for msdyn_approval, bound to duplicaterecordid. As with each pair
				// here, this pair is told apart only by the Base or Matching part of the schema
				// name string.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_approval>("msdyn_approval_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_batchjob_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_batchjob_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_batchjob msdyn_batchjob_DuplicateBaseRecord
		{
			// Follows baserecordid to msdyn_batchjob. If this DuplicateRecord was built locally
			// and never retrieved, the collection has no entry and the getter yields null.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_batchjob>("msdyn_batchjob_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_batchjob_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_batchjob_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_batchjob msdyn_batchjob_DuplicateMatchingRecord
		{
			get
			{
				// Matching counterpart for msdyn_batchjob. Reading this property does not load the
				// relationship; any loading must happen before the read for a record to appear.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_batchjob>("msdyn_batchjob_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_bookingalert_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingalert_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalert msdyn_bookingalert_DuplicateBaseRecord
		{
			// Base side for msdyn_bookingalert, keyed by msdyn_bookingalert_DuplicateBaseRecord
			// with a null role.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("msdyn_bookingalert_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_bookingalert_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingalert_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalert msdyn_bookingalert_DuplicateMatchingRecord
		{
			get
			{
				// Matching side for msdyn_bookingalert. It shares baserecordid's sibling structure
				// but reads duplicaterecordid's relationship, so the two results can differ for
				// the same instance.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("msdyn_bookingalert_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_bookingalertstatus_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingalertstatus_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus msdyn_bookingalertstatus_DuplicateBaseRecord
		{
			// Navigates baserecordid to msdyn_bookingalertstatus. The lookup is purely in memory,
			// so it adds no round trip to the server.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_bookingalertstatus_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingalertstatus_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus msdyn_bookingalertstatus_DuplicateMatchingRecord
		{
			get
			{
				// Matching side for msdyn_bookingalertstatus. Callers should check for null before
				// using the result, because an absent entry is returned as null rather than
				// raising an error.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_bookingrule_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingrule_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingrule msdyn_bookingrule_DuplicateBaseRecord
		{
			// Base side for msdyn_bookingrule, bound to baserecordid. The schema name string and
			// the RelationshipSchemaName attribute carry the same value and must change together.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_bookingrule_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingrule_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingrule msdyn_bookingrule_DuplicateMatchingRecord
		{
			get
			{
				// Matching counterpart for msdyn_bookingrule. Loading the base-side relationship
				// alone leaves this lookup empty.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_bookingtimestamp_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingtimestamp_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp msdyn_bookingtimestamp_DuplicateBaseRecord
		{
			// Base-side navigation to msdyn_bookingtimestamp, resolved through the
			// related-entities collection by relationship name.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_bookingtimestamp_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingtimestamp_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp msdyn_bookingtimestamp_DuplicateMatchingRecord
		{
			get
			{
				// Matching side for msdyn_bookingtimestamp, bound to duplicaterecordid. A null
				// role is enough here because the relationship links two distinct entity types.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_characteristicreqforteammember_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_characteristicreqforteammember_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember msdyn_characteristicreqforteammember_DuplicateBaseRecord
		{
			// Base side for msdyn_characteristicreqforteammember. The property name, attribute and
			// lookup string all repeat the same schema name, and all three should stay in step.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember>("msdyn_characteristicreqforteammember_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_characteristicreqforteammember_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_characteristicreqforteammember_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember msdyn_characteristicreqforteammember_DuplicateMatchingRecord
		{
			get
			{
				// Matching side for msdyn_characteristicreqforteammember. The returned object is
				// typed, so its fields can be read without casting from Entity.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember>("msdyn_characteristicreqforteammember_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_clientextension_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_clientextension_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_clientextension msdyn_clientextension_DuplicateBaseRecord
		{
			// Follows baserecordid to msdyn_clientextension. Nothing here validates that
			// baserecordid actually refers to this entity type; the lookup just reads the named
			// entry.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_clientextension>("msdyn_clientextension_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_clientextension_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_clientextension_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_clientextension msdyn_clientextension_DuplicateMatchingRecord
		{
			get
			{
				// Matching counterpart for msdyn_clientextension. Its result is separate from the
				// base side, since each relationship name is a different key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_clientextension>("msdyn_clientextension_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_contactpricelist_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contactpricelist_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist msdyn_contactpricelist_DuplicateBaseRecord
		{
			// Base side for msdyn_contactpricelist, keyed by
			// msdyn_contactpricelist_DuplicateBaseRecord.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist>("msdyn_contactpricelist_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_contactpricelist_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contactpricelist_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist msdyn_contactpricelist_DuplicateMatchingRecord
		{
			get
			{
				// Matching side for msdyn_contactpricelist. Worked trace: if both relationships
				// were loaded with records A and B, this returns B and the property above returns
				// A.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist>("msdyn_contactpricelist_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_contractlineinvoiceschedule_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contractlineinvoiceschedule_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule msdyn_contractlineinvoiceschedule_DuplicateBaseRecord
		{
			// Base-side navigation to msdyn_contractlineinvoiceschedule, bound to baserecordid. It
			// is read-only and raises no change events.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule>("msdyn_contractlineinvoiceschedule_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_contractlineinvoiceschedule_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contractlineinvoiceschedule_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule msdyn_contractlineinvoiceschedule_DuplicateMatchingRecord
		{
			get
			{
				// Matching counterpart for msdyn_contractlineinvoiceschedule. An exact copy of the
				// schema name is required for the lookup to find the entry.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule>("msdyn_contractlineinvoiceschedule_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_contractlinescheduleofvalue_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contractlinescheduleofvalue_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue msdyn_contractlinescheduleofvalue_DuplicateBaseRecord
		{
			// Base side for msdyn_contractlinescheduleofvalue. The result is null until this
			// relationship has been attached to the instance.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue>("msdyn_contractlinescheduleofvalue_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_contractlinescheduleofvalue_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contractlinescheduleofvalue_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue msdyn_contractlinescheduleofvalue_DuplicateMatchingRecord
		{
			get
			{
				// Matching side for msdyn_contractlinescheduleofvalue, bound to duplicaterecordid
				// and independent of the base-side lookup above.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue>("msdyn_contractlinescheduleofvalue_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_customerasset_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_customerasset_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_customerasset msdyn_customerasset_DuplicateBaseRecord
		{
			// Follows baserecordid to msdyn_customerasset through the named relationship, with no
			// role.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_customerasset_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_customerasset_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_customerasset msdyn_customerasset_DuplicateMatchingRecord
		{
			get
			{
				// Matching counterpart for msdyn_customerasset. The two sides of this pair may
				// point at the same customer asset or at different ones; each reads only its own
				// entry.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_dataexport_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_dataexport_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_dataexport msdyn_dataexport_DuplicateBaseRecord
		{
			// Base side for msdyn_dataexport. Like every getter here, it neither queries the
			// server nor mutates the entity.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_dataexport>("msdyn_dataexport_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_dataexport_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_dataexport_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_dataexport msdyn_dataexport_DuplicateMatchingRecord
		{
			get
			{
				// Matching side for msdyn_dataexport, bound to duplicaterecordid and looked up
				// under its own relationship name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_dataexport>("msdyn_dataexport_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_delegation_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_delegation_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_delegation msdyn_delegation_DuplicateBaseRecord
		{
			// Base-side navigation to msdyn_delegation through baserecordid. The generic argument
			// sets the type of the returned object.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_delegation>("msdyn_delegation_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_delegation_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_delegation_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_delegation msdyn_delegation_DuplicateMatchingRecord
		{
			get
			{
				// Matching counterpart for msdyn_delegation. It returns null when the matching
				// relationship has not been loaded, whatever the base side holds.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_delegation>("msdyn_delegation_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_estimate_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_estimate_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_estimate msdyn_estimate_DuplicateBaseRecord
		{
			// Base side for msdyn_estimate, keyed by relationship name with a null role.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimate>("msdyn_estimate_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_estimate_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_estimate_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_estimate msdyn_estimate_DuplicateMatchingRecord
		{
			get
			{
				// Matching side for msdyn_estimate, bound to duplicaterecordid. Keep the string in
				// step with the RelationshipSchemaName attribute on this property.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimate>("msdyn_estimate_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_estimateline_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_estimateline_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_estimateline msdyn_estimateline_DuplicateBaseRecord
		{
			// Follows baserecordid to msdyn_estimateline. Read-only access means that linking a
			// line record must be done outside this property.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimateline>("msdyn_estimateline_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_estimateline_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_estimateline_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_estimateline msdyn_estimateline_DuplicateMatchingRecord
		{
			get
			{
				// Matching counterpart for msdyn_estimateline. The lookup is separate from its
				// base-side sibling despite the shared target type.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimateline>("msdyn_estimateline_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_expense_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_expense_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_expense msdyn_expense_DuplicateBaseRecord
		{
			// Base side for msdyn_expense, resolved in memory from the related-entities
			// collection.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expense>("msdyn_expense_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_expense_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_expense_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_expense msdyn_expense_DuplicateMatchingRecord
		{
			get
			{
				// Matching side for msdyn_expense. A null result covers both a relationship that
				// was never loaded and one loaded without a record.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expense>("msdyn_expense_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_expensecategory_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_expensecategory_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_expensecategory msdyn_expensecategory_DuplicateBaseRecord
		{
			// Base-side navigation to msdyn_expensecategory, bound to baserecordid.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory>("msdyn_expensecategory_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_expensecategory_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_expensecategory_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_expensecategory msdyn_expensecategory_DuplicateMatchingRecord
		{
			get
			{
				// Matching counterpart for msdyn_expensecategory, read from the duplicaterecordid
				// relationship entry only.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory>("msdyn_expensecategory_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_fact_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fact_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fact msdyn_fact_DuplicateBaseRecord
		{
			// Base side for msdyn_fact. Calling it repeatedly repeats the same lookup and gives
			// the same result while the collection is unchanged.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fact>("msdyn_fact_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_fact_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fact_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fact msdyn_fact_DuplicateMatchingRecord
		{
			get
			{
				// Matching side for msdyn_fact, keyed by msdyn_fact_DuplicateMatchingRecord with
				// no role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fact>("msdyn_fact_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_fieldcomputation_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fieldcomputation_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation msdyn_fieldcomputation_DuplicateBaseRecord
		{
			// Follows baserecordid to msdyn_fieldcomputation through the named relationship.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation>("msdyn_fieldcomputation_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_fieldcomputation_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fieldcomputation_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation msdyn_fieldcomputation_DuplicateMatchingRecord
		{
			get
			{
				// Matching counterpart for msdyn_fieldcomputation. This result is independent of
				// the base-side property.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation>("msdyn_fieldcomputation_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_fieldservicepricelistitem_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fieldservicepricelistitem_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem msdyn_fieldservicepricelistitem_DuplicateBaseRecord
		{
			// Base side for msdyn_fieldservicepricelistitem, bound to baserecordid and returned as
			// that typed class.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem>("msdyn_fieldservicepricelistitem_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_fieldservicepricelistitem_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fieldservicepricelistitem_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem msdyn_fieldservicepricelistitem_DuplicateMatchingRecord
		{
			get
			{
				// Matching side for msdyn_fieldservicepricelistitem. It returns null unless this
				// exact relationship was attached to the instance.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem>("msdyn_fieldservicepricelistitem_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_findworkevent_DuplicateBaseRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("baserecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_findworkevent_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_findworkevent msdyn_findworkevent_DuplicateBaseRecord
		{
			// Base-side navigation to msdyn_findworkevent, the last target type in this class,
			// bound to baserecordid.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_findworkevent>("msdyn_findworkevent_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_findworkevent_DuplicateMatchingRecord'.<br />
		/// 
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("duplicaterecordid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_findworkevent_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_findworkevent msdyn_findworkevent_DuplicateMatchingRecord
		{
			get
			{
				// Matching counterpart for msdyn_findworkevent, read from the duplicaterecordid
				// relationship entry. Like every getter here, it is read-only and returns null
				// when nothing was loaded.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_findworkevent>("msdyn_findworkevent_DuplicateMatchingRecord", null);
			}
		}
	}
}
