/*
 * Adds read-only navigation properties to DuplicateRecord, each returning the one record of a
 * given entity type linked by a many-to-one relationship. Properties ending in DuplicateBaseRecord
 * are tagged with the baserecordid column, and those ending in DuplicateMatchingRecord with
 * duplicaterecordid. Every getter passes its schema name and a null role to GetRelatedEntity. That
 * call reads the related records already held by this instance and does not query the service. So
 * a value shows up only when the record was loaded or built with that relationship filled in.
 */
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
namespace Microsoft.Xrm.Sdk.Types
{
	#region Entities

	#region DuplicateRecord

	/// <summary>
	/// 'DuplicateRecord'.<br />
	/// Duplicate detection job results can contain many duplicate records. Use DuplicateRecord entity to record one of, perhaps, many duplicate records detected during a duplicate detection job.
	/// </summary>
	public partial class DuplicateRecord : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// The column tag names duplicaterecordid as the lookup behind this link. The getter finds
		/// the related record by the literal string it passes, so changing that string without the
		/// schema name tag stops it finding a record attached under the old name.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("SocialActivity_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.SocialActivity SocialActivity_DuplicateMatchingRecord
		{
			// DebuggerNonUserCode makes the debugger step over this getter by default.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// A null role asks for the relationship with no primary entity role, which fits a
				// link between two different entity types. The result is null when no
				// SocialActivity is attached under this schema name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SocialActivity>("SocialActivity_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// For the base side the column is baserecordid, here pointing at a SocialProfile.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("SocialProfile_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.SocialProfile SocialProfile_DuplicateBaseRecord
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SocialProfile>("SocialProfile_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// Several properties share duplicaterecordid and differ only in schema name and type. Each
		/// returns a value only when the attached record was stored under its own relationship
		/// name.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("SocialProfile_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.SocialProfile SocialProfile_DuplicateMatchingRecord
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SocialProfile>("SocialProfile_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// SystemUser base link, following the same column and null-role pattern as the other base
		/// properties.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("SystemUser_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.SystemUser SystemUser_DuplicateBaseRecord
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Returns null unless a SystemUser was attached under
				// SystemUser_DuplicateBaseRecord.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("SystemUser_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// SystemUser matching link, read through the duplicaterecordid column.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("SystemUser_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.SystemUser SystemUser_DuplicateMatchingRecord
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("SystemUser_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// The fully qualified Types.Task here is the entity class, not a threading task.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("Task_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.Task Task_DuplicateBaseRecord
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Task>("Task_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// Matching-side Task link. It mirrors the base-side property above and changes only the
		/// column tag and the schema name.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("Task_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.Task Task_DuplicateMatchingRecord
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Task>("Task_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// Team base link. There is no setter, so the relationship can only be filled through the
		/// entity's related-entity collection.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("Team_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.Team Team_DuplicateBaseRecord
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Team>("Team_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// Team matching link, tagged with duplicaterecordid.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("Team_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.Team Team_DuplicateMatchingRecord
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Team>("Team_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// Territory base link, read from the baserecordid side.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("Territory_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.Territory Territory_DuplicateBaseRecord
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Territory>("Territory_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// Territory matching link, read from the duplicaterecordid side.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("Territory_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.Territory Territory_DuplicateMatchingRecord
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Territory>("Territory_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// TransactionCurrency base link. Like every property here, it is resolved only from data
		/// already attached to this instance.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[AttributeLogicalNameAttribute("baserecordid")]
		[RelationshipSchemaNameAttribute("TransactionCurrency_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.TransactionCurrency TransactionCurrency_DuplicateBaseRecord
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("TransactionCurrency_DuplicateBaseRecord", null);
			}
		}

		/// <summary>
		/// TransactionCurrency matching link, the last of the duplicaterecordid properties in this
		/// file.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[AttributeLogicalNameAttribute("duplicaterecordid")]
		[RelationshipSchemaNameAttribute("TransactionCurrency_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.TransactionCurrency TransactionCurrency_DuplicateMatchingRecord
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Yields null when nothing is attached under
				// TransactionCurrency_DuplicateMatchingRecord, so callers should check for null
				// before using the result.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("TransactionCurrency_DuplicateMatchingRecord", null);
			}
		}
	}
	#endregion
	#endregion
}
