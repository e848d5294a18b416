namespace Microsoft.Xrm.Sdk.Types {
    [System.Runtime.Serialization.DataContractAttribute()]
    [Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("plugintracelog")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public class PluginTraceLog : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public PluginTraceLog() : 
                base(EntityLogicalName) {
        }
        
        public const string EntityLogicalName = "plugintracelog";
        
        public const int EntityTypeCode = 4619;
        
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Occurs when a property value is changing.
        /// </summary>
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
        
        /// <summary>
        /// Called when a property value has changed.
        /// </summary>
        /// <param name="propertyName">
        /// A string containing the name of the property that has changed.
        /// </param>
        private void OnPropertyChanged(string propertyName) {
            if ((this.PropertyChanged != null)) {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Called when a property value is changing.
        /// </summary>
        /// <param name="propertyName">
        /// A string containing the name of the property that is changing.
        /// </param>
        private void OnPropertyChanging(string propertyName) {
            if ((this.PropertyChanging != null)) {
                this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Configuration information set to the plug-in.
        /// </summary>
        [AttributeLogicalNameAttribute("configuration")]
        public string Configuration {
            get {
                return this.GetAttributeValue<string>("configuration");
            }
        }
        
        /// <summary>
        /// Unique identifier of the plug-in trace to which it is correlated.
        /// </summary>
        [AttributeLogicalNameAttribute("correlationid")]
        public System.Nullable<System.Guid> CorrelationId {
            get {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("correlationid");
            }
        }
        
        /// <summary>
        /// Unique identifier of the user who created the plug-in trace.
        /// </summary>
        [AttributeLogicalNameAttribute("createdby")]
        public EntityReference CreatedBy {
            get {
                return this.GetAttributeValue<EntityReference>("createdby");
            }
        }
        
        /// <summary>
        /// Date and time when the plug-in trace was created.
        /// </summary>
        [AttributeLogicalNameAttribute("createdon")]
        public System.Nullable<System.DateTime> CreatedOn {
            get {
                return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
            }
        }
        
        /// <summary>
        /// Unique identifier of the delegate user who created the plug-in trace.
        /// </summary>
        [AttributeLogicalNameAttribute("createdonbehalfby")]
        public EntityReference CreatedOnBehalfBy {
            get {
                return this.GetAttributeValue<EntityReference>("createdonbehalfby");
            }
        }
        
        /// <summary>
        /// Pipeline execution depth of the plug-in when it was executed.
        /// </summary>
        [AttributeLogicalNameAttribute("depth")]
        public System.Nullable<int> Depth {
            get {
                return this.GetAttributeValue<System.Nullable<int>>("depth");
            }
        }
        
        /// <summary>
        /// Exception text reported when plug-in execution failed.
        /// </summary>
        [AttributeLogicalNameAttribute("exceptiondetails")]
        public string ExceptionDetails {
            get {
                return this.GetAttributeValue<string>("exceptiondetails");
            }
        }
        
        /// <summary>
        /// Information about whether the record was created by a system user.
        /// </summary>
        [AttributeLogicalNameAttribute("issystemcreated")]
        public System.Nullable<bool> IsSystemCreated {
            get {
                return this.GetAttributeValue<System.Nullable<bool>>("issystemcreated");
            }
        }
        
        /// <summary>
        /// Message information that includes type of the executed SDK message.
        /// </summary>
        [AttributeLogicalNameAttribute("messageblock")]
        public string MessageBlock {
            get {
                return this.GetAttributeValue<string>("messageblock");
            }
        }
        
        /// <summary>
        /// Name of the executed SDK message.
        /// </summary>
        [AttributeLogicalNameAttribute("messagename")]
        public string MessageName {
            get {
                return this.GetAttributeValue<string>("messagename");
            }
        }
        
        /// <summary>
        /// Execution mode of the plug-in being executed.
        /// </summary>
        [AttributeLogicalNameAttribute("mode")]
        public OptionSetValue Mode {
            get {
                return this.GetAttributeValue<OptionSetValue>("mode");
            }
        }
        
        /// <summary>
        /// Type of operation the plug-in was in progress of being executed.
        /// </summary>
        [AttributeLogicalNameAttribute("operationtype")]
        public OptionSetValue OperationType {
            get {
                return this.GetAttributeValue<OptionSetValue>("operationtype");
            }
        }
        
        /// <summary>
        /// Unique identifier of the organization to which the record belongs.
        /// </summary>
        [AttributeLogicalNameAttribute("organizationid")]
        public System.Nullable<System.Guid> OrganizationId {
            get {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("organizationid");
            }
        }
        
        /// <summary>
        /// Performance duration of the class constructor method.
        /// </summary>
        [AttributeLogicalNameAttribute("performanceconstructorduration")]
        public System.Nullable<int> PerformanceConstructorDuration {
            get {
                return this.GetAttributeValue<System.Nullable<int>>("performanceconstructorduration");
            }
        }
        
        /// <summary>
        /// Performance start time of the class constructor method.
        /// </summary>
        [AttributeLogicalNameAttribute("performanceconstructorstarttime")]
        public System.Nullable<System.DateTime> PerformanceConstructorStartTime {
            get {
                return this.GetAttributeValue<System.Nullable<System.DateTime>>("performanceconstructorstarttime");
            }
        }
        
        /// <summary>
        /// Plug-in execution duration in milliseconds.
        /// </summary>
        [AttributeLogicalNameAttribute("performanceexecutionduration")]
        public System.Nullable<int> PerformanceExecutionDuration {
            get {
                return this.GetAttributeValue<System.Nullable<int>>("performanceexecutionduration");
            }
        }
        
        /// <summary>
        /// Plug-in execution start time in UTC.
        /// </summary>
        [AttributeLogicalNameAttribute("performanceexecutionstarttime")]
        public System.Nullable<System.DateTime> PerformanceExecutionStartTime {
            get {
                return this.GetAttributeValue<System.Nullable<System.DateTime>>("performanceexecutionstarttime");
            }
        }
        
        /// <summary>
        /// Unique identifier for use in persisting the values from a pre operation plug-in to a post operation plug-in execution.
        /// </summary>
        [AttributeLogicalNameAttribute("persistencekey")]
        public System.Nullable<System.Guid> PersistenceKey {
            get {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("persistencekey");
            }
        }
        
        /// <summary>
        /// Unique identifier of the plug-in step in which the plug-in was executed.
        /// </summary>
        [AttributeLogicalNameAttribute("pluginstepid")]
        public System.Nullable<System.Guid> PluginStepId {
            get {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("pluginstepid");
            }
        }
        
        /// <summary>
        /// Unique identifier for Plugin Trace Log.
        /// </summary>
        [AttributeLogicalNameAttribute("plugintracelogid")]
        public System.Nullable<System.Guid> PluginTraceLogId {
            get {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("plugintracelogid");
            }
        }
        
        /// <summary>
        /// Unique identifier for entity instances
        /// </summary>
        [AttributeLogicalNameAttribute("plugintracelogid")]
        public override System.Guid Id {
            get {
                return base.Id;
            }
            set {
                base.Id = value;
            }
        }
        
        /// <summary>
        /// Name of the entity with which the plug-in is associated.
        /// </summary>
        [AttributeLogicalNameAttribute("primaryentity")]
        public string PrimaryEntity {
            get {
                return this.GetAttributeValue<string>("primaryentity");
            }
        }
        
        /// <summary>
        /// Profile of the plug-in set during execution.
        /// </summary>
        [AttributeLogicalNameAttribute("profile")]
        public string Profile {
            get {
                return this.GetAttributeValue<string>("profile");
            }
        }
        
        /// <summary>
        /// Unique identifier of the associated request.
        /// </summary>
        [AttributeLogicalNameAttribute("requestid")]
        public System.Nullable<System.Guid> RequestId {
            get {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("requestid");
            }
        }
        
        /// <summary>
        /// Secure configuration information set to the plug-in.
        /// </summary>
        [AttributeLogicalNameAttribute("secureconfiguration")]
        public string SecureConfiguration {
            get {
                return this.GetAttributeValue<string>("secureconfiguration");
            }
        }
        
        /// <summary>
        /// Fully qualified class name of the object.
        /// </summary>
        [AttributeLogicalNameAttribute("typename")]
        public string TypeName {
            get {
                return this.GetAttributeValue<string>("typename");
            }
        }
        
        [AttributeLogicalNameAttribute("createdby")]
        [RelationshipSchemaNameAttribute("createdby_plugintracelog")]
        public Microsoft.Xrm.Sdk.Types.SystemUser createdby_plugintracelog {
            get {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("createdby_plugintracelog", null);
            }
        }
        
        [AttributeLogicalNameAttribute("createdonbehalfby")]
        [RelationshipSchemaNameAttribute("lk_plugintracelogbase_createdonbehalfby")]
        public Microsoft.Xrm.Sdk.Types.SystemUser lk_plugintracelogbase_createdonbehalfby {
            get {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_plugintracelogbase_createdonbehalfby", null);
            }
        }
    }
}
