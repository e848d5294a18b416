using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.Serialization;
using Microsoft.Xrm.Sdk.Client;

namespace Microsoft.Xrm.Sdk.Types;

[DataContract]
[EntityLogicalName("actioncardusersettings")]
[GeneratedCode("CrmSvcUtil", "9.0.0.9146")]
public class ActionCardUserSettings : Entity, INotifyPropertyChanging, INotifyPropertyChanged
{
    public const string EntityLogicalName = "actioncardusersettings";
    public const int EntityTypeCode = 9973;

    public ActionCardUserSettings() : base("actioncardusersettings")
    {
    }

    public event PropertyChangedEventHandler PropertyChanged;
    public event PropertyChangingEventHandler PropertyChanging;

    private void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    private void OnPropertyChanging(string propertyName)
    {
        if (PropertyChanging != null)
        {
            PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
        }
    }

    [AttributeLogicalName("actioncardusersettingsid")]
    public Guid? ActionCardUserSettingsId
    {
        get => GetAttributeValue<Guid?>("actioncardusersettingsid");
        set
        {
            OnPropertyChanging("ActionCardUserSettingsId");
            SetAttributeValue("actioncardusersettingsid", value);
            if (value.HasValue)
            {
                base.Id = value.Value;
            }
            else
            {
                base.Id = Guid.Empty;
            }
            OnPropertyChanged("ActionCardUserSettingsId");
        }
    }

    [AttributeLogicalName("actioncardusersettingsid")]
    public override Guid Id
    {
        get => base.Id;
        set => ActionCardUserSettingsId = value;
    }

    [AttributeLogicalName("boolcardoption")]
    public bool? BoolCardOption
    {
        get => GetAttributeValue<bool?>("boolcardoption");
        set
        {
            OnPropertyChanging("BoolCardOption");
            SetAttributeValue("boolcardoption", value);
            OnPropertyChanged("BoolCardOption");
        }
    }

    [AttributeLogicalName("cardtype")]
    public int? CardType
    {
        get => GetAttributeValue<int?>("cardtype");
        set
        {
            OnPropertyChanging("CardType");
            SetAttributeValue("cardtype", value);
            OnPropertyChanged("CardType");
        }
    }

    [AttributeLogicalName("cardtypeid")]
    public EntityReference CardTypeId
    {
        get => GetAttributeValue<EntityReference>("cardtypeid");
        set
        {
            OnPropertyChanging("CardTypeId");
            SetAttributeValue("cardtypeid", value);
            OnPropertyChanged("CardTypeId");
        }
    }

    [AttributeLogicalName("intcardoption")]
    public int? IntCardOption
    {
        get => GetAttributeValue<int?>("intcardoption");
        set
        {
            OnPropertyChanging("IntCardOption");
            SetAttributeValue("intcardoption", value);
            OnPropertyChanged("IntCardOption");
        }
    }

    [AttributeLogicalName("isenabled")]
    public bool? IsEnabled
    {
        get => GetAttributeValue<bool?>("isenabled");
        set
        {
            OnPropertyChanging("IsEnabled");
            SetAttributeValue("isenabled", value);
            OnPropertyChanged("IsEnabled");
        }
    }

    [AttributeLogicalName("ownerid")]
    public EntityReference OwnerId
    {
        get => GetAttributeValue<EntityReference>("ownerid");
        set
        {
            OnPropertyChanging("OwnerId");
            SetAttributeValue("ownerid", value);
            OnPropertyChanged("OwnerId");
        }
    }

    [AttributeLogicalName("owningbusinessunit")]
    public EntityReference OwningBusinessUnit => GetAttributeValue<EntityReference>("owningbusinessunit");

    [AttributeLogicalName("owningteam")]
    public EntityReference OwningTeam => GetAttributeValue<EntityReference>("owningteam");

    [AttributeLogicalName("owninguser")]
    public EntityReference OwningUser => GetAttributeValue<EntityReference>("owninguser");

    [AttributeLogicalName("stringcardoption")]
    public string StringCardOption
    {
        get => GetAttributeValue<string>("stringcardoption");
        set
        {
            OnPropertyChanging("StringCardOption");
            SetAttributeValue("stringcardoption", value);
            OnPropertyChanged("StringCardOption");
        }
    }

    [AttributeLogicalName("versionnumber")]
    public long? VersionNumber => GetAttributeValue<long?>("versionnumber");

    [AttributeLogicalName("owningbusinessunit")]
    [RelationshipSchemaName("actioncardusersettings_businessunit")]
    public BusinessUnit actioncardusersettings_businessunit =>
        GetRelatedEntity<BusinessUnit>("actioncardusersettings_businessunit", null);

    [AttributeLogicalName("owninguser")]
    [RelationshipSchemaName("actioncardusersettings_owning_user")]
    public SystemUser actioncardusersettings_owning_user =>
        GetRelatedEntity<SystemUser>("actioncardusersettings_owning_user", null);

    [AttributeLogicalName("cardtypeid")]
    [RelationshipSchemaName("cardtype_actioncardusersettings")]
    public Microsoft.Xrm.Sdk.Types.CardType cardtype_actioncardusersettings
    {
        get => GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CardType>("cardtype_actioncardusersettings", null);
        set
        {
            OnPropertyChanging("cardtype_actioncardusersettings");
            SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CardType>("cardtype_actioncardusersettings", null, value);
            OnPropertyChanged("cardtype_actioncardusersettings");
        }
    }

    [AttributeLogicalName("owningteam")]
    [RelationshipSchemaName("team_actioncardusersettings")]
    public Team team_actioncardusersettings =>
        GetRelatedEntity<Team>("team_actioncardusersettings", null);
}
