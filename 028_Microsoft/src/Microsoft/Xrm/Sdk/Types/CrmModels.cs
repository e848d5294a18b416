using System;
using System.Collections.Generic;
using Microsoft.Xrm.Sdk;

namespace Microsoft.Xrm.Sdk.Types
{
    #region Entity: msdyn_resourcerequirement_bookableresource (InstanceName::msdyn_resourcerequirementsBookableResources, Id::msdyn_resourcerequirement_bookableresourceId)

    [System.Runtime.Serialization.DataContractAttribute()]
    [Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_resourcerequirement_bookableresource")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public class msdyn_resourcerequirement_bookableresource : Entity, global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
    {
        public msdyn_resourcerequirement_bookableresource() : 
                base(EntityLogicalName)
        {
        }

        public const string EntityLogicalName = "msdyn_resourcerequirement_bookableresource";
        public const int EntityTypeCode = 10104;
        #region Attributes

        [AttributeLogicalNameAttribute("bookableresourceid")]
        public System.Nullable<System.Guid> bookableresourceid
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("bookableresourceid");
            }
        }

        [AttributeLogicalNameAttribute("msdyn_resourcerequirement_bookableresourceid")]
        public System.Nullable<System.Guid> msdyn_resourcerequirement_bookableresourceId
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("msdyn_resourcerequirement_bookableresourceid");
            }
        }

        [AttributeLogicalNameAttribute("msdyn_resourcerequirement_bookableresourceid")]
        public override System.Guid Id
        {
            get
            {
                return base.Id;
            }
            set
            {
                base.Id = value;
            }
        }

        [AttributeLogicalNameAttribute("msdyn_resourcerequirementid")]
        public System.Nullable<System.Guid> msdyn_resourcerequirementid
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("msdyn_resourcerequirementid");
            }
        }

        [AttributeLogicalNameAttribute("versionnumber")]
        public System.Nullable<long> VersionNumber
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
            }
        }

        #endregion

        #region Relationships

        [RelationshipSchemaNameAttribute("msdyn_resourcerequirement_bookableresource")]
        public System.Collections.Generic.IEnumerable<msdyn_resourcerequirement> msdyn_resourcerequirement_bookableresource1
        {
            get
            {
                return this.GetRelatedEntities<msdyn_resourcerequirement> ("msdyn_resourcerequirement_bookableresource", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_resourcerequirement_bookableresource1");
                this.SetRelatedEntities<msdyn_resourcerequirement> ("msdyn_resourcerequirement_bookableresource", null, value);
                this.OnPropertyChanged("msdyn_resourcerequirement_bookableresource1");
            }
        }

        #endregion

        [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
        private void OnPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
        private void OnPropertyChanging(string propertyName)
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
            }
        }
    }

    #endregion Entity: msdyn_resourcerequirement_bookableresource


    #region Entity: msdyn_resourcerequirement_bookingheader (InstanceName::msdyn_resourcerequirementsBookingHeaders, Id::msdyn_resourcerequirement_bookingheaderId)

    [System.Runtime.Serialization.DataContractAttribute()]
    [Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_resourcerequirement_bookingheader")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public class msdyn_resourcerequirement_bookingheader : Entity, global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
    {
        public msdyn_resourcerequirement_bookingheader() : 
                base(EntityLogicalName)
        {
        }

        public const string EntityLogicalName = "msdyn_resourcerequirement_bookingheader";
        public const int EntityTypeCode = 10105;
        #region Attributes

        [AttributeLogicalNameAttribute("bookableresourcebookingheaderid")]
        public System.Nullable<System.Guid> bookableresourcebookingheaderid
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("bookableresourcebookingheaderid");
            }
        }

        [AttributeLogicalNameAttribute("msdyn_resourcerequirement_bookingheaderid")]
        public System.Nullable<System.Guid> msdyn_resourcerequirement_bookingheaderId
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("msdyn_resourcerequirement_bookingheaderid");
            }
        }

        [AttributeLogicalNameAttribute("msdyn_resourcerequirement_bookingheaderid")]
        public override System.Guid Id
        {
            get
            {
                return base.Id;
            }
            set
            {
                base.Id = value;
            }
        }

        [AttributeLogicalNameAttribute("msdyn_resourcerequirementid")]
        public System.Nullable<System.Guid> msdyn_resourcerequirementid
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("msdyn_resourcerequirementid");
            }
        }

        [AttributeLogicalNameAttribute("versionnumber")]
        public System.Nullable<long> VersionNumber
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
            }
        }

        #endregion

        #region Relationships

        [RelationshipSchemaNameAttribute("msdyn_resourcerequirement_bookingheader")]
        public System.Collections.Generic.IEnumerable<msdyn_resourcerequirement> msdyn_resourcerequirement_bookingheader1
        {
            get
            {
                return this.GetRelatedEntities<msdyn_resourcerequirement> ("msdyn_resourcerequirement_bookingheader", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_resourcerequirement_bookingheader1");
                this.SetRelatedEntities<msdyn_resourcerequirement> ("msdyn_resourcerequirement_bookingheader", null, value);
                this.OnPropertyChanged("msdyn_resourcerequirement_bookingheader1");
            }
        }

        #endregion

        [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
        private void OnPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
        private void OnPropertyChanging(string propertyName)
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
            }
        }
    }

    #endregion Entity: msdyn_resourcerequirement_bookingheader


    #region Entity: msdyn_resourcerequirement_systemuser (InstanceName::msdyn_resourcerequirementsUsers, Id::msdyn_resourcerequirement_systemuserId)

    [System.Runtime.Serialization.DataContractAttribute()]
    [Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_resourcerequirement_systemuser")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public class msdyn_resourcerequirement_systemuser : Entity, global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
    {
        public msdyn_resourcerequirement_systemuser() : 
                base(EntityLogicalName)
        {
        }

        public const string EntityLogicalName = "msdyn_resourcerequirement_systemuser";
        public const int EntityTypeCode = 10106;
        #region Attributes

        [AttributeLogicalNameAttribute("msdyn_resourcerequirement_systemuserid")]
        public System.Nullable<System.Guid> msdyn_resourcerequirement_systemuserId
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("msdyn_resourcerequirement_systemuserid");
            }
        }

        [AttributeLogicalNameAttribute("msdyn_resourcerequirement_systemuserid")]
        public override System.Guid Id
        {
            get
            {
                return base.Id;
            }
            set
            {
                base.Id = value;
            }
        }

        [AttributeLogicalNameAttribute("msdyn_resourcerequirementid")]
        public System.Nullable<System.Guid> msdyn_resourcerequirementid
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("msdyn_resourcerequirementid");
            }
        }

        [AttributeLogicalNameAttribute("systemuserid")]
        public System.Nullable<System.Guid> systemuserid
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("systemuserid");
            }
        }

        [AttributeLogicalNameAttribute("versionnumber")]
        public System.Nullable<long> VersionNumber
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
            }
        }

        #endregion

        #region Relationships

        [RelationshipSchemaNameAttribute("msdyn_resourcerequirement_systemuser")]
        public System.Collections.Generic.IEnumerable<msdyn_resourcerequirement> msdyn_resourcerequirement_systemuser1
        {
            get
            {
                return this.GetRelatedEntities<msdyn_resourcerequirement> ("msdyn_resourcerequirement_systemuser", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_resourcerequirement_systemuser1");
                this.SetRelatedEntities<msdyn_resourcerequirement> ("msdyn_resourcerequirement_systemuser", null, value);
                this.OnPropertyChanged("msdyn_resourcerequirement_systemuser1");
            }
        }

        #endregion

        [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
        private void OnPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
        private void OnPropertyChanging(string propertyName)
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
            }
        }
    }

    #endregion Entity: msdyn_resourcerequirement_systemuser
}
