/*
 * Exposes an organization record's fields as typed C# properties over the generic attribute store
 * of an SDK Entity, and exposes its one-to-many relationships as typed record sequences. Each
 * scalar property reads its value by a lowercase logical-name key through GetAttributeValue. Where
 * a setter exists, it writes under the same key through SetAttributeValue. Every setter wraps its
 * write in OnPropertyChanging and OnPropertyChanged calls that carry the property's own name,
 * which matches the two notification interfaces the class declares. Relationship properties follow
 * the same pattern with GetRelatedEntities and SetRelatedEntities, keyed by relationship schema
 * name. The properties keep no fields of their own, so every read and write goes straight to the
 * inherited entity storage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
namespace Microsoft.Xrm.Sdk.Types
{
	#region Entities

	#region Organization

	public partial class Organization : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{

		/// <summary>
		/// The logical name "unresolveemailaddressifmultiplematch" appears in the attribute tag,
		/// the getter and the setter. All three must stay identical. Otherwise the property would
		/// read or write a different key from the one the tag advertises to code that maps
		/// properties to attributes by reflection.
		/// </summary>
		[AttributeLogicalName("unresolveemailaddressifmultiplematch")]
		public System.Nullable<bool> UnresolveEmailAddressIfMultipleMatch
		{
			// DebuggerNonUserCode marks the accessor as non-user code, so the debugger steps over
			// it rather than into it. It has no effect on run-time behaviour.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Returns null rather than false when the attribute is absent from this instance,
				// because GetAttributeValue falls back to default(bool?). Callers that need a
				// plain bool must decide how to treat null, for example with GetValueOrDefault().
				return this.GetAttributeValue<System.Nullable<bool>>("unresolveemailaddressifmultiplematch");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// The changing notice is sent before the store, so a handler that reads this
				// property still sees the old value. The changed notice follows the store, so a
				// handler then sees the new value. Reordering these three lines would give
				// listeners the wrong value.
				this.OnPropertyChanging("UnresolveEmailAddressIfMultipleMatch");
				this.SetAttributeValue("unresolveemailaddressifmultiplematch", value);
				this.OnPropertyChanged("UnresolveEmailAddressIfMultipleMatch");
			}
		}

		/// <summary>
		/// Worked example: assigning true calls
		/// OnPropertyChanging("UseInbuiltRuleForDefaultPricelistSelection"), stores true under
		/// "useinbuiltrulefordefaultpricelistselection", and then calls OnPropertyChanged with the
		/// same property name.
		/// </summary>
		[AttributeLogicalName("useinbuiltrulefordefaultpricelistselection")]
		public System.Nullable<bool> UseInbuiltRuleForDefaultPricelistSelection
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("useinbuiltrulefordefaultpricelistselection");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// The notifications carry the C# property name, not the lowercase logical name.
				// Listeners that match on the property name depend on this, so renaming the
				// property means updating both string literals in the setter.
				this.OnPropertyChanging("UseInbuiltRuleForDefaultPricelistSelection");
				this.SetAttributeValue("useinbuiltrulefordefaultpricelistselection", value);
				this.OnPropertyChanged("UseInbuiltRuleForDefaultPricelistSelection");
			}
		}

		/// <summary>
		/// A nullable flag with the same three-state behaviour as the flags above: true, false, or
		/// null when the key is absent.
		/// </summary>
		[AttributeLogicalName("uselegacyrendering")]
		public System.Nullable<bool> UseLegacyRendering
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("uselegacyrendering");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Assigning null is passed to SetAttributeValue unchanged. No default value is
				// substituted.
				this.OnPropertyChanging("UseLegacyRendering");
				this.SetAttributeValue("uselegacyrendering", value);
				this.OnPropertyChanged("UseLegacyRendering");
			}
		}

		/// <summary>
		/// The setter does no validation. Any bool? value, including null, goes straight to
		/// SetAttributeValue under "usepositionhierarchy".
		/// </summary>
		[AttributeLogicalName("usepositionhierarchy")]
		public System.Nullable<bool> UsePositionHierarchy
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("usepositionhierarchy");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// The property name passed here must match the declared property name exactly. A
				// listener filtering on "UsePositionHierarchy" would miss a change announced under
				// any other spelling.
				this.OnPropertyChanging("UsePositionHierarchy");
				this.SetAttributeValue("usepositionhierarchy", value);
				this.OnPropertyChanged("UsePositionHierarchy");
			}
		}

		/// <summary>
		/// Typed as int?. The setter does no range check, so zero, negative or very large values
		/// are stored as given. Arithmetic on the getter's result needs a null check first, because
		/// an absent key yields null.
		/// </summary>
		[AttributeLogicalName("useraccessauditinginterval")]
		public System.Nullable<int> UserAccessAuditingInterval
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Example: if the key is absent, this returns null. If 30 was stored earlier
				// through the setter, it returns 30.
				return this.GetAttributeValue<System.Nullable<int>>("useraccessauditinginterval");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("UserAccessAuditingInterval");
				this.SetAttributeValue("useraccessauditinginterval", value);
				this.OnPropertyChanged("UserAccessAuditingInterval");
			}
		}

		/// <summary>
		/// Another nullable flag. Reads and writes go through the key "usereadform", and the setter
		/// sends notifications under "UseReadForm".
		/// </summary>
		[AttributeLogicalName("usereadform")]
		public System.Nullable<bool> UseReadForm
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("usereadform");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("UseReadForm");
				this.SetAttributeValue("usereadform", value);
				this.OnPropertyChanged("UseReadForm");
			}
		}

		/// <summary>
		/// Typed as a plain Guid? rather than an EntityReference, so the value carries only an
		/// identifier. There is no logical name naming a target record type.
		/// </summary>
		[AttributeLogicalName("usergroupid")]
		public System.Nullable<System.Guid> UserGroupId
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// An absent key yields null, not a zero Guid. Code that compares against a
				// specific identifier should check HasValue first.
				return this.GetAttributeValue<System.Nullable<System.Guid>>("usergroupid");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("UserGroupId");
				this.SetAttributeValue("usergroupid", value);
				this.OnPropertyChanged("UserGroupId");
			}
		}

		/// <summary>
		/// A nullable flag keyed by "useskypeprotocol". It follows the same get/set and
		/// notification pattern as the other flags in this class.
		/// </summary>
		[AttributeLogicalName("useskypeprotocol")]
		public System.Nullable<bool> UseSkypeProtocol
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("useskypeprotocol");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("UseSkypeProtocol");
				this.SetAttributeValue("useskypeprotocol", value);
				this.OnPropertyChanged("UseSkypeProtocol");
			}
		}

		/// <summary>
		/// Exposed as a raw int? code rather than a time-zone object. Converting the code into an
		/// actual zone is not done here.
		/// </summary>
		[AttributeLogicalName("utcconversiontimezonecode")]
		public System.Nullable<int> UTCConversionTimeZoneCode
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("utcconversiontimezonecode");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// The notification uses the property's mixed-case name
				// "UTCConversionTimeZoneCode", which differs in casing from the lowercase logical
				// key used for storage.
				this.OnPropertyChanging("UTCConversionTimeZoneCode");
				this.SetAttributeValue("utcconversiontimezonecode", value);
				this.OnPropertyChanged("UTCConversionTimeZoneCode");
			}
		}

		/// <summary>
		/// This property has only a getter, so assigning to it does not compile and it raises no
		/// change notifications. Its value can reach the attribute store only by some path other
		/// than this property.
		/// </summary>
		[AttributeLogicalName("v3calloutconfighash")]
		public string V3CalloutConfigHash
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Returns null when the key is absent. A string value is returned exactly as
				// stored.
				return this.GetAttributeValue<string>("v3calloutconfighash");
			}
		}

		/// <summary>
		/// Read-only and typed as long?, unlike the int? codes elsewhere in this class. Callers
		/// must not narrow it to int without considering overflow.
		/// </summary>
		[AttributeLogicalName("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// An absent key yields null rather than 0, so "no value" and zero stay
				// distinguishable.
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}

		/// <summary>
		/// A string-typed property. Null (key absent, or null assigned) and an empty string are
		/// different values to any code that compares them.
		/// </summary>
		[AttributeLogicalName("webresourcehash")]
		public string WebResourceHash
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<string>("webresourcehash");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("WebResourceHash");
				this.SetAttributeValue("webresourcehash", value);
				this.OnPropertyChanged("WebResourceHash");
			}
		}

		/// <summary>
		/// Typed as OptionSetValue, a reference wrapper around an integer option. The getter
		/// returns null when the key is absent, so reading .Value without a null check would throw.
		/// To write, assign a new OptionSetValue(n).
		/// </summary>
		[AttributeLogicalName("weekstartdaycode")]
		public Microsoft.Xrm.Sdk.OptionSetValue WeekStartDayCode
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("weekstartdaycode");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("WeekStartDayCode");
				// The wrapper object is passed to SetAttributeValue exactly as given. Whether it
				// is copied depends on SetAttributeValue, so avoid mutating an assigned instance
				// afterwards.
				this.SetAttributeValue("weekstartdaycode", value);
				this.OnPropertyChanged("WeekStartDayCode");
			}
		}

		/// <summary>
		/// A free-form string attribute. Nothing here parses or validates its contents.
		/// </summary>
		[AttributeLogicalName("widgetproperties")]
		public string WidgetProperties
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<string>("widgetproperties");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// The notification order is the same as for the typed properties: changing, then
				// the store, then changed.
				this.OnPropertyChanging("WidgetProperties");
				this.SetAttributeValue("widgetproperties", value);
				this.OnPropertyChanged("WidgetProperties");
			}
		}

		/// <summary>
		/// Typed as int? even though its name ends in Id. It is neither a Guid nor an
		/// EntityReference, so it cannot be compared directly with record identifiers.
		/// </summary>
		[AttributeLogicalName("yammergroupid")]
		public System.Nullable<int> YammerGroupId
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("yammergroupid");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("YammerGroupId");
				this.SetAttributeValue("yammergroupid", value);
				this.OnPropertyChanged("YammerGroupId");
			}
		}

		/// <summary>
		/// A string attribute stored and returned unchanged. Nothing here checks that it is a
		/// well-formed link.
		/// </summary>
		[AttributeLogicalName("yammernetworkpermalink")]
		public string YammerNetworkPermalink
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<string>("yammernetworkpermalink");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("YammerNetworkPermalink");
				this.SetAttributeValue("yammernetworkpermalink", value);
				this.OnPropertyChanged("YammerNetworkPermalink");
			}
		}

		/// <summary>
		/// A nullable flag. Null means only that the key is absent on this instance. It says
		/// nothing about whether the condition the name describes is true.
		/// </summary>
		[AttributeLogicalName("yammeroauthaccesstokenexpired")]
		public System.Nullable<bool> YammerOAuthAccessTokenExpired
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Example: if false was assigned earlier, this returns false. If the key was never
				// set, it returns null.
				return this.GetAttributeValue<System.Nullable<bool>>("yammeroauthaccesstokenexpired");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("YammerOAuthAccessTokenExpired");
				this.SetAttributeValue("yammeroauthaccesstokenexpired", value);
				this.OnPropertyChanged("YammerOAuthAccessTokenExpired");
			}
		}

		/// <summary>
		/// Another OptionSetValue property. As with WeekStartDayCode, the getter can return null,
		/// so read .Value only after a null check.
		/// </summary>
		[AttributeLogicalName("yammerpostmethod")]
		public Microsoft.Xrm.Sdk.OptionSetValue YammerPostMethod
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("yammerpostmethod");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("YammerPostMethod");
				this.SetAttributeValue("yammerpostmethod", value);
				this.OnPropertyChanged("YammerPostMethod");
			}
		}

		/// <summary>
		/// Despite ending in Code, this is a plain int?, not an OptionSetValue like
		/// WeekStartDayCode. Assigning an OptionSetValue here does not compile, and the stored
		/// value is a bare integer.
		/// </summary>
		[AttributeLogicalName("yearstartweekcode")]
		public System.Nullable<int> YearStartWeekCode
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("yearstartweekcode");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// This is the last scalar setter in this part of the class. The relationship
				// properties that follow use the same changing, store, changed order.
				this.OnPropertyChanging("YearStartWeekCode");
				this.SetAttributeValue("yearstartweekcode", value);
				this.OnPropertyChanged("YearStartWeekCode");
			}
		}

		/// <summary>
		/// Relationship properties are tagged with RelationshipSchemaName instead of
		/// AttributeLogicalName. The property name repeats the schema name verbatim, so the one
		/// string serves as the storage key and as the change-notification name.
		/// </summary>
		[RelationshipSchemaName("channelproperty_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ChannelProperty> channelproperty_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads the related records this instance holds under
				// "channelproperty_organization" and types them as ChannelProperty. The null
				// second argument supplies no entity role, which is used only to distinguish the
				// two ends of a relationship whose ends are the same entity type.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ChannelProperty>("channelproperty_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("channelproperty_organization");
				// Writes the sequence under the same schema name and the same null role that the
				// getter uses, so a sequence assigned here is exactly what the getter looks up. A
				// mismatch in either would make the write invisible to the getter.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ChannelProperty>("channelproperty_organization", null, value);
				this.OnPropertyChanged("channelproperty_organization");
			}
		}

		/// <summary>
		/// The generic type argument in both accessors must match the class of the records in the
		/// relationship. Here that is ChannelPropertyGroup for both the read and the write.
		/// </summary>
		[RelationshipSchemaName("channelpropertygroup_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ChannelPropertyGroup> channelpropertygroup_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ChannelPropertyGroup>("channelpropertygroup_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("channelpropertygroup_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ChannelPropertyGroup>("channelpropertygroup_organization", null, value);
				this.OnPropertyChanged("channelpropertygroup_organization");
			}
		}

		/// <summary>
		/// Same pattern for CustomControl records. The schema name string appears in the tag, the
		/// getter, the setter and both notifications, and all five must agree.
		/// </summary>
		[RelationshipSchemaName("customcontrol_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CustomControl> customcontrol_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CustomControl>("customcontrol_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("customcontrol_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CustomControl>("customcontrol_organization", null, value);
				this.OnPropertyChanged("customcontrol_organization");
			}
		}

		/// <summary>
		/// Holds CustomControlDefaultConfig records under
		/// "customcontroldefaultconfig_organization", with a null role as for every relationship
		/// shown in this class.
		/// </summary>
		[RelationshipSchemaName("customcontroldefaultconfig_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CustomControlDefaultConfig> customcontroldefaultconfig_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CustomControlDefaultConfig>("customcontroldefaultconfig_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("customcontroldefaultconfig_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CustomControlDefaultConfig>("customcontroldefaultconfig_organization", null, value);
				this.OnPropertyChanged("customcontroldefaultconfig_organization");
			}
		}

		/// <summary>
		/// Related CustomControlResource records. The getter and setter pass the same string key
		/// and the same null role.
		/// </summary>
		[RelationshipSchemaName("customcontrolresource_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CustomControlResource> customcontrolresource_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CustomControlResource>("customcontrolresource_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("customcontrolresource_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CustomControlResource>("customcontrolresource_organization", null, value);
				this.OnPropertyChanged("customcontrolresource_organization");
			}
		}

		/// <summary>
		/// Related DynamicProperty records under "dynamicproperty_organization".
		/// </summary>
		[RelationshipSchemaName("dynamicproperty_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DynamicProperty> dynamicproperty_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DynamicProperty>("dynamicproperty_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("dynamicproperty_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DynamicProperty>("dynamicproperty_organization", null, value);
				this.OnPropertyChanged("dynamicproperty_organization");
			}
		}

		/// <summary>
		/// This schema name begins with an uppercase letter. It must be passed exactly as written,
		/// so do not normalise it to lowercase to match the other relationships.
		/// </summary>
		[RelationshipSchemaName("DynamicPropertyAssociation_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DynamicPropertyAssociation> DynamicPropertyAssociation_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DynamicPropertyAssociation>("DynamicPropertyAssociation_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("DynamicPropertyAssociation_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DynamicPropertyAssociation>("DynamicPropertyAssociation_organization", null, value);
				this.OnPropertyChanged("DynamicPropertyAssociation_organization");
			}
		}

		/// <summary>
		/// Another mixed-case schema name, "DynamicPropertyOptionSetItem_organization". The
		/// notification name reuses it unchanged, so listeners see this exact casing.
		/// </summary>
		[RelationshipSchemaName("DynamicPropertyOptionSetItem_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DynamicPropertyOptionSetItem> DynamicPropertyOptionSetItem_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DynamicPropertyOptionSetItem>("DynamicPropertyOptionSetItem_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("DynamicPropertyOptionSetItem_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DynamicPropertyOptionSetItem>("DynamicPropertyOptionSetItem_organization", null, value);
				this.OnPropertyChanged("DynamicPropertyOptionSetItem_organization");
			}
		}

		/// <summary>
		/// Related EntitlementChannel records, stored and read under
		/// "entitlementchannel_organization".
		/// </summary>
		[RelationshipSchemaName("entitlementchannel_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.EntitlementChannel> entitlementchannel_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.EntitlementChannel>("entitlementchannel_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("entitlementchannel_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.EntitlementChannel>("entitlementchannel_organization", null, value);
				this.OnPropertyChanged("entitlementchannel_organization");
			}
		}

		/// <summary>
		/// Related EntitlementTemplate records. The setter raises both notifications even when the
		/// assigned sequence is identical to the current one, because no comparison is made first.
		/// </summary>
		[RelationshipSchemaName("entitlementtemplate_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.EntitlementTemplate> entitlementtemplate_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("entitlementtemplate_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_organization", null, value);
				this.OnPropertyChanged("entitlementtemplate_organization");
			}
		}

		/// <summary>
		/// Related EntitlementTemplateChannel records. The key and type argument in the getter and
		/// setter must stay in step.
		/// </summary>
		[RelationshipSchemaName("entitlementtemplatechannel_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.EntitlementTemplateChannel> entitlementtemplatechannel_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.EntitlementTemplateChannel>("entitlementtemplatechannel_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("entitlementtemplatechannel_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.EntitlementTemplateChannel>("entitlementtemplatechannel_organization", null, value);
				this.OnPropertyChanged("entitlementtemplatechannel_organization");
			}
		}

		/// <summary>
		/// Related LanguageLocale records under "languagelocale_organization".
		/// </summary>
		[RelationshipSchemaName("languagelocale_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.LanguageLocale> languagelocale_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.LanguageLocale>("languagelocale_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("languagelocale_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.LanguageLocale>("languagelocale_organization", null, value);
				this.OnPropertyChanged("languagelocale_organization");
			}
		}

		/// <summary>
		/// The lk_ prefix is part of the schema name, and the property name copies it as-is.
		/// Renaming the property without changing the string keys would leave the notifications out
		/// of step with the property name.
		/// </summary>
		[RelationshipSchemaName("lk_dataperformance_organizationid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DataPerformance> lk_dataperformance_organizationid
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DataPerformance>("lk_dataperformance_organizationid", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("lk_dataperformance_organizationid");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DataPerformance>("lk_dataperformance_organizationid", null, value);
				this.OnPropertyChanged("lk_dataperformance_organizationid");
			}
		}

		/// <summary>
		/// Typed as DocumentTemplate even though the schema name contains "documenttemplatebase".
		/// The type argument, not the key, determines the class the records are returned as.
		/// </summary>
		[RelationshipSchemaName("lk_documenttemplatebase_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DocumentTemplate> lk_documenttemplatebase_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DocumentTemplate>("lk_documenttemplatebase_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("lk_documenttemplatebase_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DocumentTemplate>("lk_documenttemplatebase_organization", null, value);
				this.OnPropertyChanged("lk_documenttemplatebase_organization");
			}
		}

		/// <summary>
		/// Related FieldSecurityProfile records under the lk_ schema name
		/// "lk_fieldsecurityprofile_organizationid".
		/// </summary>
		[RelationshipSchemaName("lk_fieldsecurityprofile_organizationid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.FieldSecurityProfile> lk_fieldsecurityprofile_organizationid
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.FieldSecurityProfile>("lk_fieldsecurityprofile_organizationid", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("lk_fieldsecurityprofile_organizationid");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.FieldSecurityProfile>("lk_fieldsecurityprofile_organizationid", null, value);
				this.OnPropertyChanged("lk_fieldsecurityprofile_organizationid");
			}
		}

		/// <summary>
		/// Related OrganizationUI records. Both accessors use the same key and a null role.
		/// </summary>
		[RelationshipSchemaName("lk_organizationui_organizationid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OrganizationUI> lk_organizationui_organizationid
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.OrganizationUI>("lk_organizationui_organizationid", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("lk_organizationui_organizationid");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.OrganizationUI>("lk_organizationui_organizationid", null, value);
				this.OnPropertyChanged("lk_organizationui_organizationid");
			}
		}

		/// <summary>
		/// Related PrincipalObjectAttributeAccess records, keyed by
		/// "lk_principalobjectattributeaccess_organizationid".
		/// </summary>
		[RelationshipSchemaName("lk_principalobjectattributeaccess_organizationid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess> lk_principalobjectattributeaccess_organizationid
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("lk_principalobjectattributeaccess_organizationid", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("lk_principalobjectattributeaccess_organizationid");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("lk_principalobjectattributeaccess_organizationid", null, value);
				this.OnPropertyChanged("lk_principalobjectattributeaccess_organizationid");
			}
		}

		/// <summary>
		/// A mixed-case schema name starting with "MobileOfflineProfile". The next two properties
		/// share that prefix but are separate relationships with their own keys and element types.
		/// </summary>
		[RelationshipSchemaName("MobileOfflineProfile_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.MobileOfflineProfile> MobileOfflineProfile_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.MobileOfflineProfile>("MobileOfflineProfile_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("MobileOfflineProfile_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.MobileOfflineProfile>("MobileOfflineProfile_organization", null, value);
				this.OnPropertyChanged("MobileOfflineProfile_organization");
			}
		}

		/// <summary>
		/// Holds MobileOfflineProfileItem records. Its key differs from the previous property's
		/// only by "Item", so a typo between them would silently address the wrong relationship.
		/// </summary>
		[RelationshipSchemaName("MobileOfflineProfileItem_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.MobileOfflineProfileItem> MobileOfflineProfileItem_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.MobileOfflineProfileItem>("MobileOfflineProfileItem_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("MobileOfflineProfileItem_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.MobileOfflineProfileItem>("MobileOfflineProfileItem_organization", null, value);
				this.OnPropertyChanged("MobileOfflineProfileItem_organization");
			}
		}

		/// <summary>
		/// Holds MobileOfflineProfileItemAssociation records under the longest of the three related
		/// keys.
		/// </summary>
		[RelationshipSchemaName("MobileOfflineProfileItemAssociation_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.MobileOfflineProfileItemAssociation> MobileOfflineProfileItemAssociation_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.MobileOfflineProfileItemAssociation>("MobileOfflineProfileItemAssociation_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("MobileOfflineProfileItemAssociation_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.MobileOfflineProfileItemAssociation>("MobileOfflineProfileItemAssociation_organization", null, value);
				this.OnPropertyChanged("MobileOfflineProfileItemAssociation_organization");
			}
		}

		/// <summary>
		/// Related OfflineCommandDefinition records under "offlinecommanddefinition_organization".
		/// </summary>
		[RelationshipSchemaName("offlinecommanddefinition_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OfflineCommandDefinition> offlinecommanddefinition_organization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.OfflineCommandDefinition>("offlinecommanddefinition_organization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("offlinecommanddefinition_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.OfflineCommandDefinition>("offlinecommanddefinition_organization", null, value);
				this.OnPropertyChanged("offlinecommanddefinition_organization");
			}
		}

		/// <summary>
		/// From here on, schema names put "organization" first. The getter and setter still pass
		/// the name exactly as tagged, with the ACIViewMapper type argument.
		/// </summary>
		[RelationshipSchemaName("organization_aciviewmapper")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ACIViewMapper> organization_aciviewmapper
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ACIViewMapper>("organization_aciviewmapper", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_aciviewmapper");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ACIViewMapper>("organization_aciviewmapper", null, value);
				this.OnPropertyChanged("organization_aciviewmapper");
			}
		}

		/// <summary>
		/// Related AdvancedSimilarityRule records under "organization_advancedsimilarityrule".
		/// </summary>
		[RelationshipSchemaName("organization_advancedsimilarityrule")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AdvancedSimilarityRule> organization_advancedsimilarityrule
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AdvancedSimilarityRule>("organization_advancedsimilarityrule", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_advancedsimilarityrule");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AdvancedSimilarityRule>("organization_advancedsimilarityrule", null, value);
				this.OnPropertyChanged("organization_advancedsimilarityrule");
			}
		}

		/// <summary>
		/// This is the first of three AppConfig-related relationships. Each has its own key and
		/// element type: AppConfig here, then AppConfigInstance, then AppConfigMaster.
		/// </summary>
		[RelationshipSchemaName("organization_appconfig")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AppConfig> organization_appconfig
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AppConfig>("organization_appconfig", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_appconfig");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AppConfig>("organization_appconfig", null, value);
				this.OnPropertyChanged("organization_appconfig");
			}
		}

		/// <summary>
		/// Related AppConfigInstance records. Its key differs from the AppConfig relationship by
		/// the "instance" suffix.
		/// </summary>
		[RelationshipSchemaName("organization_appconfiginstance")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AppConfigInstance> organization_appconfiginstance
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AppConfigInstance>("organization_appconfiginstance", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_appconfiginstance");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AppConfigInstance>("organization_appconfiginstance", null, value);
				this.OnPropertyChanged("organization_appconfiginstance");
			}
		}

		/// <summary>
		/// Related AppConfigMaster records under "organization_appconfigmaster".
		/// </summary>
		[RelationshipSchemaName("organization_appconfigmaster")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AppConfigMaster> organization_appconfigmaster
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AppConfigMaster>("organization_appconfigmaster", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_appconfigmaster");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AppConfigMaster>("organization_appconfigmaster", null, value);
				this.OnPropertyChanged("organization_appconfigmaster");
			}
		}

		/// <summary>
		/// Related AppModule records, using the same null role and five-fold repetition of the
		/// schema name as the others.
		/// </summary>
		[RelationshipSchemaName("organization_appmodule")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AppModule> organization_appmodule
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AppModule>("organization_appmodule", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_appmodule");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AppModule>("organization_appmodule", null, value);
				this.OnPropertyChanged("organization_appmodule");
			}
		}

		/// <summary>
		/// A capitalised, plural schema name, "Organization_AsyncOperations". The property name
		/// carries the same casing, and so does the notification string.
		/// </summary>
		[RelationshipSchemaName("Organization_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AsyncOperation> Organization_AsyncOperations
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("Organization_AsyncOperations", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("Organization_AsyncOperations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("Organization_AsyncOperations", null, value);
				this.OnPropertyChanged("Organization_AsyncOperations");
			}
		}

		/// <summary>
		/// Related AttributeMap records under "organization_attributemap".
		/// </summary>
		[RelationshipSchemaName("organization_attributemap")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AttributeMap> organization_attributemap
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AttributeMap>("organization_attributemap", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_attributemap");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AttributeMap>("organization_attributemap", null, value);
				this.OnPropertyChanged("organization_attributemap");
			}
		}

		/// <summary>
		/// Related AzureServiceConnection records. As elsewhere, the setter passes the caller's
		/// sequence straight to SetRelatedEntities without filtering or checking it.
		/// </summary>
		[RelationshipSchemaName("organization_azureserviceconnection")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AzureServiceConnection> organization_azureserviceconnection
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AzureServiceConnection>("organization_azureserviceconnection", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_azureserviceconnection");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AzureServiceConnection>("organization_azureserviceconnection", null, value);
				this.OnPropertyChanged("organization_azureserviceconnection");
			}
		}

		/// <summary>
		/// Another capitalised schema name, "Organization_BulkDeleteFailures", typed as
		/// BulkDeleteFailure. The plural key and singular type are intended to differ.
		/// </summary>
		[RelationshipSchemaName("Organization_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure> Organization_BulkDeleteFailures
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("Organization_BulkDeleteFailures", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("Organization_BulkDeleteFailures");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("Organization_BulkDeleteFailures", null, value);
				this.OnPropertyChanged("Organization_BulkDeleteFailures");
			}
		}

		/// <summary>
		/// Related BusinessUnitNewsArticle records under a schema name containing several
		/// underscores. It must be copied exactly wherever it is used.
		/// </summary>
		[RelationshipSchemaName("organization_business_unit_news_articles")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BusinessUnitNewsArticle> organization_business_unit_news_articles
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BusinessUnitNewsArticle>("organization_business_unit_news_articles", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_business_unit_news_articles");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BusinessUnitNewsArticle>("organization_business_unit_news_articles", null, value);
				this.OnPropertyChanged("organization_business_unit_news_articles");
			}
		}

		/// <summary>
		/// Related BusinessUnit records under "organization_business_units".
		/// </summary>
		[RelationshipSchemaName("organization_business_units")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BusinessUnit> organization_business_units
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BusinessUnit>("organization_business_units", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_business_units");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BusinessUnit>("organization_business_units", null, value);
				this.OnPropertyChanged("organization_business_units");
			}
		}

		/// <summary>
		/// Related Calendar records under "organization_calendars".
		/// </summary>
		[RelationshipSchemaName("organization_calendars")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Calendar> organization_calendars
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Calendar>("organization_calendars", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_calendars");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Calendar>("organization_calendars", null, value);
				this.OnPropertyChanged("organization_calendars");
			}
		}

		/// <summary>
		/// Related Competitor records. The getter and setter agree on the key and the null role.
		/// </summary>
		[RelationshipSchemaName("organization_competitors")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Competitor> organization_competitors
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Competitor>("organization_competitors", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_competitors");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Competitor>("organization_competitors", null, value);
				this.OnPropertyChanged("organization_competitors");
			}
		}

		/// <summary>
		/// Related ConnectionRole records under "organization_connection_roles".
		/// </summary>
		[RelationshipSchemaName("organization_connection_roles")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ConnectionRole> organization_connection_roles
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ConnectionRole>("organization_connection_roles", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_connection_roles");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ConnectionRole>("organization_connection_roles", null, value);
				this.OnPropertyChanged("organization_connection_roles");
			}
		}

		/// <summary>
		/// Related ConstraintBasedGroup records under "organization_constraint_based_groups".
		/// </summary>
		[RelationshipSchemaName("organization_constraint_based_groups")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ConstraintBasedGroup> organization_constraint_based_groups
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ConstraintBasedGroup>("organization_constraint_based_groups", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_constraint_based_groups");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ConstraintBasedGroup>("organization_constraint_based_groups", null, value);
				this.OnPropertyChanged("organization_constraint_based_groups");
			}
		}

		/// <summary>
		/// Related ContractTemplate records under "organization_contract_templates".
		/// </summary>
		[RelationshipSchemaName("organization_contract_templates")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ContractTemplate> organization_contract_templates
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ContractTemplate>("organization_contract_templates", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_contract_templates");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ContractTemplate>("organization_contract_templates", null, value);
				this.OnPropertyChanged("organization_contract_templates");
			}
		}

		/// <summary>
		/// Typed as DisplayString, although the key reads "custom_displaystrings". This is the last
		/// relationship in this part of the class, and it follows the same get/set and notification
		/// pattern as all the others.
		/// </summary>
		[RelationshipSchemaName("organization_custom_displaystrings")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DisplayString> organization_custom_displaystrings
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DisplayString>("organization_custom_displaystrings", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("organization_custom_displaystrings");
				// Stores the sequence under the same key and null role that the getter reads,
				// between the changing and changed notices raised with the same name.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DisplayString>("organization_custom_displaystrings", null, value);
				this.OnPropertyChanged("organization_custom_displaystrings");
			}
		}
	}

	#endregion
	#endregion

}
