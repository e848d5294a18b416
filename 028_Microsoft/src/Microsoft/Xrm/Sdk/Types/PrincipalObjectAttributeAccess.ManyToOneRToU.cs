/*
 * Exposes each many-to-one relationship of a PrincipalObjectAttributeAccess record as a typed
 * navigation property, so callers can read or attach the record on the other side without handling
 * relationship keys by hand. Every getter reads through the Entity base class's GetRelatedEntity,
 * keyed by the relationship schema name, and every setter writes through SetRelatedEntity with the
 * same key. Each setter places its write between an OnPropertyChanging call and an
 * OnPropertyChanged call, both given the property name. Two properties go through the principalid
 * column; all others go through objectid, so the relationship name alone tells those targets
 * apart.
 */
using System.ComponentModel;
using Microsoft.Xrm.Sdk;

namespace Microsoft.Xrm.Sdk.Types;

public partial class PrincipalObjectAttributeAccess : Entity, INotifyPropertyChanging, INotifyPropertyChanged
{
	/// <summary>
	/// The AttributeLogicalName names the lookup column on this record that the relationship uses,
	/// and RelationshipSchemaName is the key that the getter and setter pass to the base class.
	/// Both string literals in the accessors must match the RelationshipSchemaName exactly, or
	/// reads and writes target a different slot.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("resourcegroup_PrincipalObjectAttributeAccesses")]
	public ResourceGroup resourcegroup_PrincipalObjectAttributeAccesses
	{
		// The null second argument is the entity role. The SDK uses a role only for
		// self-referencing relationships, and this relationship links two different entity types.
		get => GetRelatedEntity<ResourceGroup>("resourcegroup_PrincipalObjectAttributeAccesses", null);
		// The order here matters: the changing call runs before the stored related entity is
		// replaced, and the changed call runs after it. A handler that reads the property
		// therefore sees the old value in the first call and the new value in the second.
		set
		{
			OnPropertyChanging("resourcegroup_PrincipalObjectAttributeAccesses");
			SetRelatedEntity("resourcegroup_PrincipalObjectAttributeAccesses", null, value);
			OnPropertyChanged("resourcegroup_PrincipalObjectAttributeAccesses");
		}
	}

	/// <summary>
	/// The resource spec link shares the objectid column with most other properties in this class,
	/// so only its relationship name separates it from them.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("resourcespec_PrincipalObjectAttributeAccesses")]
	public ResourceSpec resourcespec_PrincipalObjectAttributeAccesses
	{
		get => GetRelatedEntity<ResourceSpec>("resourcespec_PrincipalObjectAttributeAccesses", null);
		// The setter follows the same changing, write, changed order as every other setter in this
		// class.
		set
		{
			OnPropertyChanging("resourcespec_PrincipalObjectAttributeAccesses");
			SetRelatedEntity("resourcespec_PrincipalObjectAttributeAccesses", null, value);
			OnPropertyChanged("resourcespec_PrincipalObjectAttributeAccesses");
		}
	}

	/// <summary>
	/// The relationship key here is lower-case and singular ("principalobjectattributeaccess"),
	/// unlike the plural, mixed-case keys on the resource properties above. Copy it exactly when
	/// you add or rename a property.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("salesliterature_principalobjectattributeaccess")]
	public SalesLiterature salesliterature_principalobjectattributeaccess
	{
		get => GetRelatedEntity<SalesLiterature>("salesliterature_principalobjectattributeaccess", null);
		set
		{
			OnPropertyChanging("salesliterature_principalobjectattributeaccess");
			SetRelatedEntity("salesliterature_principalobjectattributeaccess", null, value);
			OnPropertyChanged("salesliterature_principalobjectattributeaccess");
		}
	}

	/// <summary>
	/// The sales literature item link goes through objectid under its own relationship name.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("salesliteratureitem_PrincipalObjectAttributeAccesses")]
	public SalesLiteratureItem salesliteratureitem_PrincipalObjectAttributeAccesses
	{
		get => GetRelatedEntity<SalesLiteratureItem>("salesliteratureitem_PrincipalObjectAttributeAccesses", null);
		set
		{
			OnPropertyChanging("salesliteratureitem_PrincipalObjectAttributeAccesses");
			SetRelatedEntity("salesliteratureitem_PrincipalObjectAttributeAccesses", null, value);
			OnPropertyChanged("salesliteratureitem_PrincipalObjectAttributeAccesses");
		}
	}

	/// <summary>
	/// The sales order link is keyed "salesorder_principalobjectattributeaccess" and goes through
	/// objectid.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("salesorder_principalobjectattributeaccess")]
	public SalesOrder salesorder_principalobjectattributeaccess
	{
		get => GetRelatedEntity<SalesOrder>("salesorder_principalobjectattributeaccess", null);
		set
		{
			OnPropertyChanging("salesorder_principalobjectattributeaccess");
			SetRelatedEntity("salesorder_principalobjectattributeaccess", null, value);
			OnPropertyChanged("salesorder_principalobjectattributeaccess");
		}
	}

	/// <summary>
	/// The order line link is separate from the sales order link above. Both use objectid and
	/// differ only in relationship name and target type.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("salesorderdetail_principalobjectattributeaccess")]
	public SalesOrderDetail salesorderdetail_principalobjectattributeaccess
	{
		get => GetRelatedEntity<SalesOrderDetail>("salesorderdetail_principalobjectattributeaccess", null);
		set
		{
			OnPropertyChanging("salesorderdetail_principalobjectattributeaccess");
			SetRelatedEntity("salesorderdetail_principalobjectattributeaccess", null, value);
			OnPropertyChanged("salesorderdetail_principalobjectattributeaccess");
		}
	}

	/// <summary>
	/// The service link uses a mixed-case plural relationship key, so a lower-case copy of the
	/// string would not find the same entry.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("service_PrincipalObjectAttributeAccesses")]
	public Service service_PrincipalObjectAttributeAccesses
	{
		get => GetRelatedEntity<Service>("service_PrincipalObjectAttributeAccesses", null);
		set
		{
			OnPropertyChanging("service_PrincipalObjectAttributeAccesses");
			SetRelatedEntity("service_PrincipalObjectAttributeAccesses", null, value);
			OnPropertyChanged("service_PrincipalObjectAttributeAccesses");
		}
	}

	/// <summary>
	/// The service appointment link goes through objectid with a lower-case singular key.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("serviceappointment_principalobjectattributeaccess")]
	public ServiceAppointment serviceappointment_principalobjectattributeaccess
	{
		get => GetRelatedEntity<ServiceAppointment>("serviceappointment_principalobjectattributeaccess", null);
		set
		{
			OnPropertyChanging("serviceappointment_principalobjectattributeaccess");
			SetRelatedEntity("serviceappointment_principalobjectattributeaccess", null, value);
			OnPropertyChanged("serviceappointment_principalobjectattributeaccess");
		}
	}

	/// <summary>
	/// The service contract contacts link goes through objectid.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("servicecontractcontacts_PrincipalObjectAttributeAccesses")]
	public ServiceContractContacts servicecontractcontacts_PrincipalObjectAttributeAccesses
	{
		get => GetRelatedEntity<ServiceContractContacts>("servicecontractcontacts_PrincipalObjectAttributeAccesses", null);
		set
		{
			OnPropertyChanging("servicecontractcontacts_PrincipalObjectAttributeAccesses");
			SetRelatedEntity("servicecontractcontacts_PrincipalObjectAttributeAccesses", null, value);
			OnPropertyChanged("servicecontractcontacts_PrincipalObjectAttributeAccesses");
		}
	}

	/// <summary>
	/// The SharePoint document location link and the SharePoint site link that follows have
	/// different relationship keys, even though both refer to SharePoint records.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("sharepointdocumentlocation_principalobjectattributeaccess")]
	public SharePointDocumentLocation sharepointdocumentlocation_principalobjectattributeaccess
	{
		get => GetRelatedEntity<SharePointDocumentLocation>("sharepointdocumentlocation_principalobjectattributeaccess", null);
		set
		{
			OnPropertyChanging("sharepointdocumentlocation_principalobjectattributeaccess");
			SetRelatedEntity("sharepointdocumentlocation_principalobjectattributeaccess", null, value);
			OnPropertyChanged("sharepointdocumentlocation_principalobjectattributeaccess");
		}
	}

	/// <summary>
	/// The SharePoint site link goes through objectid.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("sharepointsite_principalobjectattributeaccess")]
	public SharePointSite sharepointsite_principalobjectattributeaccess
	{
		get => GetRelatedEntity<SharePointSite>("sharepointsite_principalobjectattributeaccess", null);
		set
		{
			OnPropertyChanging("sharepointsite_principalobjectattributeaccess");
			SetRelatedEntity("sharepointsite_principalobjectattributeaccess", null, value);
			OnPropertyChanged("sharepointsite_principalobjectattributeaccess");
		}
	}

	/// <summary>
	/// The site link goes through objectid and is keyed "site_PrincipalObjectAttributeAccesses".
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("site_PrincipalObjectAttributeAccesses")]
	public Site site_PrincipalObjectAttributeAccesses
	{
		get => GetRelatedEntity<Site>("site_PrincipalObjectAttributeAccesses", null);
		set
		{
			OnPropertyChanging("site_PrincipalObjectAttributeAccesses");
			SetRelatedEntity("site_PrincipalObjectAttributeAccesses", null, value);
			OnPropertyChanged("site_PrincipalObjectAttributeAccesses");
		}
	}

	/// <summary>
	/// The social activity link goes through objectid with a lower-case singular key.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("socialactivity_principalobjectattributeaccess")]
	public SocialActivity socialactivity_principalobjectattributeaccess
	{
		get => GetRelatedEntity<SocialActivity>("socialactivity_principalobjectattributeaccess", null);
		set
		{
			OnPropertyChanging("socialactivity_principalobjectattributeaccess");
			SetRelatedEntity("socialactivity_principalobjectattributeaccess", null, value);
			OnPropertyChanged("socialactivity_principalobjectattributeaccess");
		}
	}

	/// <summary>
	/// The social profile link goes through objectid.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("socialprofile_principalobjectattributeaccess")]
	public SocialProfile socialprofile_principalobjectattributeaccess
	{
		get => GetRelatedEntity<SocialProfile>("socialprofile_principalobjectattributeaccess", null);
		set
		{
			OnPropertyChanging("socialprofile_principalobjectattributeaccess");
			SetRelatedEntity("socialprofile_principalobjectattributeaccess", null, value);
			OnPropertyChanged("socialprofile_principalobjectattributeaccess");
		}
	}

	/// <summary>
	/// This SystemUser property goes through objectid, so the user is the record the access row
	/// applies to. Compare the next property, which has the same type but a different column.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("systemuser_principalobjectattributeaccess")]
	public SystemUser systemuser_principalobjectattributeaccess
	{
		get => GetRelatedEntity<SystemUser>("systemuser_principalobjectattributeaccess", null);
		set
		{
			OnPropertyChanging("systemuser_principalobjectattributeaccess");
			SetRelatedEntity("systemuser_principalobjectattributeaccess", null, value);
			OnPropertyChanged("systemuser_principalobjectattributeaccess");
		}
	}

	/// <summary>
	/// The principalid column makes this user the principal rather than the object. For example,
	/// reading this property looks up "systemuser_principalobjectattributeaccess_principalid",
	/// while the previous property looks up "systemuser_principalobjectattributeaccess". Both
	/// return a SystemUser but fill separate slots, so setting one leaves the other unchanged.
	/// </summary>
	[AttributeLogicalName("principalid")]
	[RelationshipSchemaName("systemuser_principalobjectattributeaccess_principalid")]
	public SystemUser systemuser_principalobjectattributeaccess_principalid
	{
		get => GetRelatedEntity<SystemUser>("systemuser_principalobjectattributeaccess_principalid", null);
		set
		{
			OnPropertyChanging("systemuser_principalobjectattributeaccess_principalid");
			SetRelatedEntity("systemuser_principalobjectattributeaccess_principalid", null, value);
			OnPropertyChanged("systemuser_principalobjectattributeaccess_principalid");
		}
	}

	/// <summary>
	/// Task here is the entity class named Task, not a threading type. The getter's type argument
	/// and the property type must both stay this entity class.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("task_principalobjectattributeaccess")]
	public Task task_principalobjectattributeaccess
	{
		get => GetRelatedEntity<Task>("task_principalobjectattributeaccess", null);
		set
		{
			OnPropertyChanging("task_principalobjectattributeaccess");
			SetRelatedEntity("task_principalobjectattributeaccess", null, value);
			OnPropertyChanged("task_principalobjectattributeaccess");
		}
	}

	/// <summary>
	/// This Team property goes through objectid, so the team is the target of the access row.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("team_principalobjectattributeaccess")]
	public Team team_principalobjectattributeaccess
	{
		get => GetRelatedEntity<Team>("team_principalobjectattributeaccess", null);
		set
		{
			OnPropertyChanging("team_principalobjectattributeaccess");
			SetRelatedEntity("team_principalobjectattributeaccess", null, value);
			OnPropertyChanged("team_principalobjectattributeaccess");
		}
	}

	/// <summary>
	/// This property pairs with the previous Team property the same way the two SystemUser
	/// properties pair. It goes through principalid under a key that ends in "_principalid", so the
	/// team acts as the principal.
	/// </summary>
	[AttributeLogicalName("principalid")]
	[RelationshipSchemaName("team_principalobjectattributeaccess_principalid")]
	public Team team_principalobjectattributeaccess_principalid
	{
		get => GetRelatedEntity<Team>("team_principalobjectattributeaccess_principalid", null);
		set
		{
			OnPropertyChanging("team_principalobjectattributeaccess_principalid");
			SetRelatedEntity("team_principalobjectattributeaccess_principalid", null, value);
			OnPropertyChanged("team_principalobjectattributeaccess_principalid");
		}
	}

	/// <summary>
	/// The territory link goes through objectid.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("territory_principalobjectattributeaccess")]
	public Territory territory_principalobjectattributeaccess
	{
		get => GetRelatedEntity<Territory>("territory_principalobjectattributeaccess", null);
		set
		{
			OnPropertyChanging("territory_principalobjectattributeaccess");
			SetRelatedEntity("territory_principalobjectattributeaccess", null, value);
			OnPropertyChanged("territory_principalobjectattributeaccess");
		}
	}

	/// <summary>
	/// The topic-family links below all go through objectid with plural, mixed-case keys, and each
	/// has its own target type.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("topic_PrincipalObjectAttributeAccesses")]
	public Topic topic_PrincipalObjectAttributeAccesses
	{
		get => GetRelatedEntity<Topic>("topic_PrincipalObjectAttributeAccesses", null);
		set
		{
			OnPropertyChanging("topic_PrincipalObjectAttributeAccesses");
			SetRelatedEntity("topic_PrincipalObjectAttributeAccesses", null, value);
			OnPropertyChanged("topic_PrincipalObjectAttributeAccesses");
		}
	}

	/// <summary>
	/// The topic history link is keyed "topichistory_PrincipalObjectAttributeAccesses".
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("topichistory_PrincipalObjectAttributeAccesses")]
	public TopicHistory topichistory_PrincipalObjectAttributeAccesses
	{
		get => GetRelatedEntity<TopicHistory>("topichistory_PrincipalObjectAttributeAccesses", null);
		set
		{
			OnPropertyChanging("topichistory_PrincipalObjectAttributeAccesses");
			SetRelatedEntity("topichistory_PrincipalObjectAttributeAccesses", null, value);
			OnPropertyChanged("topichistory_PrincipalObjectAttributeAccesses");
		}
	}

	/// <summary>
	/// The topic model link goes through objectid.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("topicmodel_PrincipalObjectAttributeAccesses")]
	public TopicModel topicmodel_PrincipalObjectAttributeAccesses
	{
		get => GetRelatedEntity<TopicModel>("topicmodel_PrincipalObjectAttributeAccesses", null);
		set
		{
			OnPropertyChanging("topicmodel_PrincipalObjectAttributeAccesses");
			SetRelatedEntity("topicmodel_PrincipalObjectAttributeAccesses", null, value);
			OnPropertyChanged("topicmodel_PrincipalObjectAttributeAccesses");
		}
	}

	/// <summary>
	/// The topic model configuration link goes through objectid.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("topicmodelconfiguration_PrincipalObjectAttributeAccesses")]
	public TopicModelConfiguration topicmodelconfiguration_PrincipalObjectAttributeAccesses
	{
		get => GetRelatedEntity<TopicModelConfiguration>("topicmodelconfiguration_PrincipalObjectAttributeAccesses", null);
		set
		{
			OnPropertyChanging("topicmodelconfiguration_PrincipalObjectAttributeAccesses");
			SetRelatedEntity("topicmodelconfiguration_PrincipalObjectAttributeAccesses", null, value);
			OnPropertyChanged("topicmodelconfiguration_PrincipalObjectAttributeAccesses");
		}
	}

	/// <summary>
	/// The topic model execution history link goes through objectid.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("topicmodelexecutionhistory_PrincipalObjectAttributeAccesses")]
	public TopicModelExecutionHistory topicmodelexecutionhistory_PrincipalObjectAttributeAccesses
	{
		get => GetRelatedEntity<TopicModelExecutionHistory>("topicmodelexecutionhistory_PrincipalObjectAttributeAccesses", null);
		set
		{
			OnPropertyChanging("topicmodelexecutionhistory_PrincipalObjectAttributeAccesses");
			SetRelatedEntity("topicmodelexecutionhistory_PrincipalObjectAttributeAccesses", null, value);
			OnPropertyChanged("topicmodelexecutionhistory_PrincipalObjectAttributeAccesses");
		}
	}

	/// <summary>
	/// The unit link's type is UoM, and its relationship key begins with the lower-case "uom".
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("uom_PrincipalObjectAttributeAccesses")]
	public UoM uom_PrincipalObjectAttributeAccesses
	{
		get => GetRelatedEntity<UoM>("uom_PrincipalObjectAttributeAccesses", null);
		set
		{
			OnPropertyChanging("uom_PrincipalObjectAttributeAccesses");
			SetRelatedEntity("uom_PrincipalObjectAttributeAccesses", null, value);
			OnPropertyChanged("uom_PrincipalObjectAttributeAccesses");
		}
	}

	/// <summary>
	/// The unit schedule link is the last objectid relationship in this class. It follows the same
	/// getter and setter pattern as the others, with the key repeated in all four string literals.
	/// </summary>
	[AttributeLogicalName("objectid")]
	[RelationshipSchemaName("uomschedule_PrincipalObjectAttributeAccesses")]
	public UoMSchedule uomschedule_PrincipalObjectAttributeAccesses
	{
		get => GetRelatedEntity<UoMSchedule>("uomschedule_PrincipalObjectAttributeAccesses", null);
		set
		{
			OnPropertyChanging("uomschedule_PrincipalObjectAttributeAccesses");
			SetRelatedEntity("uomschedule_PrincipalObjectAttributeAccesses", null, value);
			OnPropertyChanged("uomschedule_PrincipalObjectAttributeAccesses");
		}
	}
}
