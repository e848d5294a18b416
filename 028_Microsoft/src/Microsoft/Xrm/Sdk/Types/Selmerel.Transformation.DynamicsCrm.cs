/*
 * Extends the partial UserEntityInstanceData entity class with many-to-one navigation properties,
 * each exposing one related record as a generated entity type. All fifteen properties carry the
 * same attribute logical name "objectid" and a distinct relationship schema name, so they describe
 * different relationships that resolve through one lookup column. Each getter reads through the
 * Entity base class's GetRelatedEntity. Each setter calls SetRelatedEntity between
 * OnPropertyChanging and OnPropertyChanged, using the same name for all three calls. The related
 * records sit in the entity's in-memory related-entity collection, so reading one does not query
 * the server.
 */
using System.ComponentModel;

namespace Microsoft.Xrm.Sdk.Types
{
	public partial class UserEntityInstanceData : Entity, INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// N:1, userentityinstancedata_timezonerule
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_timezonerule")]
		public Microsoft.Xrm.Sdk.Types.TimeZoneRule userentityinstancedata_timezonerule
		{
			// Returns the TimeZoneRule already attached under this relationship. The string must
			// match the RelationshipSchemaName attribute above exactly, or the attribute and the
			// lookup would name different relationships.
			get
			{
				// The null second argument passes no entity role. The SDK needs a role only to
				// tell apart the two ends of a self-referencing relationship, and the ends here
				// are different entity types.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TimeZoneRule>("userentityinstancedata_timezonerule", null);
			}
			// OnPropertyChanging comes before the write and OnPropertyChanged after it, so code
			// hooked to them sees the old related record and then the new one.
			set
			{
				// The notification name equals both the property name and the relationship schema
				// name, so renaming means changing the attribute, the property and all four
				// strings together.
				this.OnPropertyChanging("userentityinstancedata_timezonerule");
				// The generic argument fixes the type the getter reads back under this name. What
				// happens when value is null is left to SetRelatedEntity.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TimeZoneRule>("userentityinstancedata_timezonerule", null, value);
				this.OnPropertyChanged("userentityinstancedata_timezonerule");
			}
		}

		/// <summary>
		/// N:1, userentityinstancedata_transactioncurrency
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_transactioncurrency")]
		public Microsoft.Xrm.Sdk.Types.TransactionCurrency userentityinstancedata_transactioncurrency
		{
			// Same pattern as the time zone rule property: it reads the attached
			// TransactionCurrency under its own schema name, with no entity role.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("userentityinstancedata_transactioncurrency", null);
			}
			set
			{
				// Keep this name identical to the one in SetRelatedEntity and OnPropertyChanged
				// below, since listeners match notifications to the property by name.
				this.OnPropertyChanging("userentityinstancedata_transactioncurrency");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("userentityinstancedata_transactioncurrency", null, value);
				this.OnPropertyChanged("userentityinstancedata_transactioncurrency");
			}
		}

		/// <summary>
		/// N:1, userentityinstancedata_transformationmapping
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_transformationmapping")]
		public Microsoft.Xrm.Sdk.Types.TransformationMapping userentityinstancedata_transformationmapping
		{
			// TransformationMapping and TransformationParameterMapping are separate relationships
			// even though both share the "objectid" attribute with every other property here.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransformationMapping>("userentityinstancedata_transformationmapping", null);
			}
			set
			{
				this.OnPropertyChanging("userentityinstancedata_transformationmapping");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransformationMapping>("userentityinstancedata_transformationmapping", null, value);
				this.OnPropertyChanged("userentityinstancedata_transformationmapping");
			}
		}

		/// <summary>
		/// N:1, userentityinstancedata_transformationparametermapping
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_transformationparametermapping")]
		public Microsoft.Xrm.Sdk.Types.TransformationParameterMapping userentityinstancedata_transformationparametermapping
		{
			// A record attached under the transformation mapping relationship is not visible here,
			// because each relationship name is a separate key in the related-entity collection.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransformationParameterMapping>("userentityinstancedata_transformationparametermapping", null);
			}
			set
			{
				this.OnPropertyChanging("userentityinstancedata_transformationparametermapping");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransformationParameterMapping>("userentityinstancedata_transformationparametermapping", null, value);
				this.OnPropertyChanged("userentityinstancedata_transformationparametermapping");
			}
		}

		/// <summary>
		/// N:1, userentityinstancedata_uom
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_uom")]
		public Microsoft.Xrm.Sdk.Types.UoM userentityinstancedata_uom
		{
			// UoM and the UoMSchedule property below use distinct generated types and distinct
			// relationships over the same lookup column.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.UoM>("userentityinstancedata_uom", null);
			}
			set
			{
				this.OnPropertyChanging("userentityinstancedata_uom");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.UoM>("userentityinstancedata_uom", null, value);
				this.OnPropertyChanged("userentityinstancedata_uom");
			}
		}

		/// <summary>
		/// N:1, userentityinstancedata_uomschedule
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_uomschedule")]
		public Microsoft.Xrm.Sdk.Types.UoMSchedule userentityinstancedata_uomschedule
		{
			// Reads the attached UoMSchedule; if nothing is attached under this name, the result
			// comes from GetRelatedEntity's handling of a missing entry.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.UoMSchedule>("userentityinstancedata_uomschedule", null);
			}
			set
			{
				this.OnPropertyChanging("userentityinstancedata_uomschedule");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.UoMSchedule>("userentityinstancedata_uomschedule", null, value);
				this.OnPropertyChanged("userentityinstancedata_uomschedule");
			}
		}

		/// <summary>
		/// N:1, userentityinstancedata_userentityuisettings
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_userentityuisettings")]
		public Microsoft.Xrm.Sdk.Types.UserEntityUISettings userentityinstancedata_userentityuisettings
		{
			// The user settings, form, query and visualization properties that follow each keep
			// their own relationship key, so setting one leaves the others untouched.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.UserEntityUISettings>("userentityinstancedata_userentityuisettings", null);
			}
			set
			{
				this.OnPropertyChanging("userentityinstancedata_userentityuisettings");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.UserEntityUISettings>("userentityinstancedata_userentityuisettings", null, value);
				this.OnPropertyChanged("userentityinstancedata_userentityuisettings");
			}
		}

		/// <summary>
		/// N:1, userentityinstancedata_userform
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_userform")]
		public Microsoft.Xrm.Sdk.Types.UserForm userentityinstancedata_userform
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.UserForm>("userentityinstancedata_userform", null);
			}
			set
			{
				// The changing notification fires before the form relationship is replaced, so a
				// listener can still read the previous form.
				this.OnPropertyChanging("userentityinstancedata_userform");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.UserForm>("userentityinstancedata_userform", null, value);
				this.OnPropertyChanged("userentityinstancedata_userform");
			}
		}

		/// <summary>
		/// N:1, userentityinstancedata_userquery
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_userquery")]
		public Microsoft.Xrm.Sdk.Types.UserQuery userentityinstancedata_userquery
		{
			// Reads the attached UserQuery under its own schema name and passes no entity role.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.UserQuery>("userentityinstancedata_userquery", null);
			}
			set
			{
				this.OnPropertyChanging("userentityinstancedata_userquery");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.UserQuery>("userentityinstancedata_userquery", null, value);
				this.OnPropertyChanged("userentityinstancedata_userquery");
			}
		}

		/// <summary>
		/// N:1, userentityinstancedata_userqueryvisualization
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_userqueryvisualization")]
		public Microsoft.Xrm.Sdk.Types.UserQueryVisualization userentityinstancedata_userqueryvisualization
		{
			// UserQueryVisualization is typed separately from UserQuery, and each getter returns
			// only its own generic type.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.UserQueryVisualization>("userentityinstancedata_userqueryvisualization", null);
			}
			set
			{
				this.OnPropertyChanging("userentityinstancedata_userqueryvisualization");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.UserQueryVisualization>("userentityinstancedata_userqueryvisualization", null, value);
				this.OnPropertyChanged("userentityinstancedata_userqueryvisualization");
			}
		}

		/// <summary>
		/// N:1, userentityinstancedata_webresource
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_webresource")]
		public Microsoft.Xrm.Sdk.Types.WebResource userentityinstancedata_webresource
		{
			// Reads the attached WebResource; the getter only looks up what the caller or a
			// retrieve has already placed on the entity.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.WebResource>("userentityinstancedata_webresource", null);
			}
			set
			{
				this.OnPropertyChanging("userentityinstancedata_webresource");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.WebResource>("userentityinstancedata_webresource", null, value);
				this.OnPropertyChanged("userentityinstancedata_webresource");
			}
		}

		/// <summary>
		/// N:1, userentityinstancedata_workflow
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_workflow")]
		public Microsoft.Xrm.Sdk.Types.Workflow userentityinstancedata_workflow
		{
			// Workflow, WorkflowDependency and WorkflowLog are three independent relationships, so
			// attaching a workflow does not fill in its dependency or log properties.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Workflow>("userentityinstancedata_workflow", null);
			}
			set
			{
				this.OnPropertyChanging("userentityinstancedata_workflow");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Workflow>("userentityinstancedata_workflow", null, value);
				this.OnPropertyChanged("userentityinstancedata_workflow");
			}
		}

		/// <summary>
		/// N:1, userentityinstancedata_workflowdependency
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_workflowdependency")]
		public Microsoft.Xrm.Sdk.Types.WorkflowDependency userentityinstancedata_workflowdependency
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.WorkflowDependency>("userentityinstancedata_workflowdependency", null);
			}
			set
			{
				// Same ordering as the other setters: changing notification, write, changed
				// notification.
				this.OnPropertyChanging("userentityinstancedata_workflowdependency");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.WorkflowDependency>("userentityinstancedata_workflowdependency", null, value);
				this.OnPropertyChanged("userentityinstancedata_workflowdependency");
			}
		}

		/// <summary>
		/// N:1, userentityinstancedata_workflowlog
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_workflowlog")]
		public Microsoft.Xrm.Sdk.Types.WorkflowLog userentityinstancedata_workflowlog
		{
			// Reads the attached WorkflowLog under "userentityinstancedata_workflowlog", passing
			// no entity role.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.WorkflowLog>("userentityinstancedata_workflowlog", null);
			}
			set
			{
				this.OnPropertyChanging("userentityinstancedata_workflowlog");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.WorkflowLog>("userentityinstancedata_workflowlog", null, value);
				this.OnPropertyChanged("userentityinstancedata_workflowlog");
			}
		}

		/// <summary>
		/// N:1, usermapping_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("usermapping_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.UserMapping usermapping_UserEntityInstanceDatas
		{
			// This is the only schema name here with mixed case. The property name carries the
			// same casing, so copy it exactly in the attribute, both calls and both notifications.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.UserMapping>("usermapping_UserEntityInstanceDatas", null);
			}
			set
			{
				// As in every setter above, OnPropertyChanging runs before the related UserMapping
				// is replaced and OnPropertyChanged runs after it.
				this.OnPropertyChanging("usermapping_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.UserMapping>("usermapping_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("usermapping_UserEntityInstanceDatas");
			}
		}
	}
}
