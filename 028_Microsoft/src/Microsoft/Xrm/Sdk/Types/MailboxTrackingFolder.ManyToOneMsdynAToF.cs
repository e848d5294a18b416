/*
 * Gives the MailboxTrackingFolder entity typed navigation properties for many-to-one relationships
 * that all use the same lookup attribute, regardingobjectid, with one property per related entity
 * class. Each getter asks the Entity base class for the related record stored under the
 * relationship schema name with no primary-entity role. Each setter stores a value under that same
 * name, with a changing notice before the store and a changed notice after it. The properties hold
 * no state of their own. Everything lives in the base entity's related-entity data, keyed by
 * relationship name, so properties that share regardingobjectid still read and write separate
 * entries. The schema-name string in each accessor must stay identical to the
 * RelationshipSchemaName attribute above it.
 */
namespace Microsoft.Xrm.Sdk.Types {
    
    
    public partial class MailboxTrackingFolder : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// N:1, &quot;msdyn_agreementsubstatus_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementsubstatus_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus msdyn_agreementsubstatus_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // The getter hands back whatever msdyn_agreementsubstatus record is held under the
                // msdyn_agreementsubstatus_MailboxTrackingFolders key in the base entity's related
                // entities. It raises no notification, so reading it never triggers a change
                // notice.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus>("msdyn_agreementsubstatus_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                // OnPropertyChanging runs before the store, so a listener still sees the old
                // related record. The string passed here is the same one used below as the
                // relationship key.
                this.OnPropertyChanging("msdyn_agreementsubstatus_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus>("msdyn_agreementsubstatus_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_agreementsubstatus_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_approval_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_approval_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_approval msdyn_approval_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // Passing null as the role means the relationship key carries no primary-entity
                // role. A role only separates the two sides of a self-referential relationship,
                // and msdyn_approval is a different class from MailboxTrackingFolder.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_approval>("msdyn_approval_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_approval_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_approval>("msdyn_approval_MailboxTrackingFolders", null, value);
                // OnPropertyChanged comes after SetRelatedEntity, so listeners read the new
                // msdyn_approval value. If the store throws, this line is skipped and only the
                // changing notice will have been raised.
                this.OnPropertyChanged("msdyn_approval_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_batchjob_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_batchjob_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_batchjob msdyn_batchjob_MailboxTrackingFolders {
            // DebuggerNonUserCode marks this accessor as non-user code, so a debugger with Just My
            // Code enabled steps over it instead of into it.
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_batchjob>("msdyn_batchjob_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_batchjob_MailboxTrackingFolders");
                // The setter never compares value with the current one. Assigning the same
                // msdyn_batchjob record again still raises both the changing notice and the
                // changed notice around this store.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_batchjob>("msdyn_batchjob_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_batchjob_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_bookingalert_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingalert_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bookingalert msdyn_bookingalert_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // The type argument sets the class the stored record is returned as. It has to
                // agree with the property type, msdyn_bookingalert, for this return to compile.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("msdyn_bookingalert_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_bookingalert_MailboxTrackingFolders");
                // Assigning null passes null straight through to SetRelatedEntity under the
                // msdyn_bookingalert_MailboxTrackingFolders key. Both notifications still fire, so
                // clearing the link is reported like any other assignment.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("msdyn_bookingalert_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_bookingalert_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_bookingalertstatus_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingalertstatus_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus msdyn_bookingalertstatus_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // msdyn_bookingalertstatus_MailboxTrackingFolders is its own key, separate from
                // the other relationships on regardingobjectid. After an msdyn_bookingalert is set
                // through the previous property, this getter still reads only this key.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_bookingalertstatus_MailboxTrackingFolders");
                // The setter makes no call other than the two notifications and SetRelatedEntity.
                // It does not assign the regardingobjectid attribute directly.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_bookingalertstatus_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_bookingchange_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingchange_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bookingchange msdyn_bookingchange_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // The literal msdyn_bookingchange_MailboxTrackingFolders must match the
                // RelationshipSchemaName attribute character for character. With a typo here, the
                // getter would read an entry that the attribute does not describe.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingchange>("msdyn_bookingchange_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                // One literal appears three times in this setter, once per call. Editing one copy
                // without the others makes listeners hear a name that no longer matches the key
                // being written.
                this.OnPropertyChanging("msdyn_bookingchange_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingchange>("msdyn_bookingchange_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_bookingchange_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_bookingjournal_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingjournal_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal msdyn_bookingjournal_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // When no msdyn_bookingjournal has been attached, the lookup finds no entry under
                // this key and the property yields null instead of throwing.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal>("msdyn_bookingjournal_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_bookingjournal_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal>("msdyn_bookingjournal_MailboxTrackingFolders", null, value);
                // Listeners filtering on the property name receive
                // msdyn_bookingjournal_MailboxTrackingFolders. That text is both the C# property
                // name and the relationship name, so either can be compared against.
                this.OnPropertyChanged("msdyn_bookingjournal_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_bookingrule_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingrule_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bookingrule msdyn_bookingrule_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // The result is fetched from the base entity each time the property is read, and
                // nothing is cached in this class. A later set is therefore seen by the next get.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_bookingrule_MailboxTrackingFolders");
                // SetRelatedEntity receives a null role, matching the getter above. If the two
                // disagreed on the role, they would address different keys, and a stored
                // msdyn_bookingrule would not be read back.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_bookingrule_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_bookingsetupmetadata_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingsetupmetadata_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata msdyn_bookingsetupmetadata_MailboxTrackingFolders {
            // Each accessor carries its own DebuggerNonUserCode attribute, because an attribute on
            // the getter applies only to the getter method. Removing one makes only that accessor
            // steppable.
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata>("msdyn_bookingsetupmetadata_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                // These notices exist only inside the setter. Code that writes the
                // msdyn_bookingsetupmetadata_MailboxTrackingFolders entry through the base class
                // directly bypasses both of them.
                this.OnPropertyChanging("msdyn_bookingsetupmetadata_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata>("msdyn_bookingsetupmetadata_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_bookingsetupmetadata_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_bookingtimestamp_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingtimestamp_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp msdyn_bookingtimestamp_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // Worked read: if an msdyn_bookingtimestamp was stored under
                // msdyn_bookingtimestamp_MailboxTrackingFolders with no role, this call, with the
                // same name and a null role, finds that entry and returns it typed as
                // msdyn_bookingtimestamp.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_bookingtimestamp_MailboxTrackingFolders");
                // The value is handed over as given. This setter does no checks of its own on the
                // record before passing it on.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_bookingtimestamp_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799 msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // The class name and the relationship name carry the same suffix token. The
                // generic argument and the string literal must both keep it exactly, or this
                // getter stops matching the attributed relationship.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799>("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                // The changing notice carries the full relationship name, suffix included, so
                // listeners comparing property names must use this exact string.
                this.OnPropertyChanging("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799>("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // This getter passes only the relationship name and a null role, never the
                // regardingobjectid attribute name. The record returned is whatever is held under
                // msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_MailboxTrackingFolders.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b>("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_MailboxTrackingFolders");
                // The changing notice comes before this line, so a listener handling it can still
                // read the outgoing msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b record through the
                // getter.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b>("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_bpf_665e73aa18c247d886bfc50499c73b82_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82 msdyn_bpf_665e73aa18c247d886bfc50499c73b82_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // No role is supplied here either. The lookup key is the relationship name paired
                // with no role, which is the same pair the setter below writes.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82>("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82>("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_MailboxTrackingFolders", null, value);
                // The changed notice follows the store, so a listener reading the getter from its
                // handler gets the msdyn_bpf_665e73aa18c247d886bfc50499c73b82 value just assigned.
                this.OnPropertyChanged("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_bpf_989e9b1857e24af18787d5143b67523b_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_989e9b1857e24af18787d5143b67523b_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b msdyn_bpf_989e9b1857e24af18787d5143b67523b_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // On a newly constructed MailboxTrackingFolder, before anything is stored under
                // this key, this read gives null.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b>("msdyn_bpf_989e9b1857e24af18787d5143b67523b_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_bpf_989e9b1857e24af18787d5143b67523b_MailboxTrackingFolders");
                // Only the generic argument and the literal differ from the neighbouring setters.
                // The call shape of name, null role and value is the same in every setter here.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b>("msdyn_bpf_989e9b1857e24af18787d5143b67523b_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_bpf_989e9b1857e24af18787d5143b67523b_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3 msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // The getter and setter agree on
                // msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_MailboxTrackingFolders and a null
                // role. That agreement is what lets a value written through the setter be read
                // back through the getter.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3>("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3>("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_MailboxTrackingFolders", null, value);
                // Each completed assignment raises exactly one changed notice, and a read raises
                // none. Counting changed notices for this name therefore counts successful
                // assignments to this property.
                this.OnPropertyChanged("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39 msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // Two reads with nothing set in between look up the same key twice. The accessor
                // holds no field, so there is no stale copy to refresh.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39>("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                // A handler of the changing notice must not expect the new value to be visible
                // yet, because it is stored only on the next line.
                this.OnPropertyChanging("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39>("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d>("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d>("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_characteristicreqforteammember_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_characteristicreqforteammember_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember msdyn_characteristicreqforteammember_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // The property returns the record typed as msdyn_characteristicreqforteammember,
                // so callers need no cast after reading it.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember>("msdyn_characteristicreqforteammember_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                // The notices name the property, not the lookup attribute regardingobjectid. A
                // listener watching for regardingobjectid by name will not see assignments made
                // through this property.
                this.OnPropertyChanging("msdyn_characteristicreqforteammember_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember>("msdyn_characteristicreqforteammember_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_characteristicreqforteammember_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_clientextension_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_clientextension_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_clientextension msdyn_clientextension_MailboxTrackingFolders {
            // With Just My Code debugging, stepping skips this getter because of the attribute.
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_clientextension>("msdyn_clientextension_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_clientextension_MailboxTrackingFolders");
                // Setting msdyn_clientextension_MailboxTrackingFolders does not clear the other
                // relationship properties that share regardingobjectid. Each keeps its own entry
                // until it is assigned separately.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_clientextension>("msdyn_clientextension_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_clientextension_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_configuration_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_configuration_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_Configuration msdyn_configuration_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // The related class is spelled msdyn_Configuration, while the relationship string
                // uses lower-case configuration. The string is the key and keeps its own spelling
                // even though the class name differs in case.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_Configuration>("msdyn_configuration_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                // The notice name matches the property name exactly, including the lower-case
                // configuration, so binding paths must use that spelling.
                this.OnPropertyChanging("msdyn_configuration_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_Configuration>("msdyn_configuration_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_configuration_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_contactpricelist_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contactpricelist_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist msdyn_contactpricelist_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // Only GetRelatedEntity is called on a read, with no notification before or after.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist>("msdyn_contactpricelist_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_contactpricelist_MailboxTrackingFolders");
                // The value comes last, after the relationship name and the null role, which are
                // the same first two arguments the getter passes.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist>("msdyn_contactpricelist_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_contactpricelist_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_contractlineinvoiceschedule_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contractlineinvoiceschedule_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule msdyn_contractlineinvoiceschedule_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // Example: after a record r is assigned to this property, the next read calls
                // GetRelatedEntity with msdyn_contractlineinvoiceschedule_MailboxTrackingFolders
                // and null. That is the pair the setter used, so the read reaches the entry
                // holding r.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule>("msdyn_contractlineinvoiceschedule_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                // The three calls here run in a fixed order: notice, store, notice. Moving the
                // store outside that pair would let listeners see the wrong value in one of the
                // handlers.
                this.OnPropertyChanging("msdyn_contractlineinvoiceschedule_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule>("msdyn_contractlineinvoiceschedule_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_contractlineinvoiceschedule_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_contractlinescheduleofvalue_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contractlinescheduleofvalue_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue msdyn_contractlinescheduleofvalue_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // This literal differs from the previous property's only in its middle part. When
                // editing, check each literal against its own attribute.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue>("msdyn_contractlinescheduleofvalue_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_contractlinescheduleofvalue_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue>("msdyn_contractlinescheduleofvalue_MailboxTrackingFolders", null, value);
                // After this line the getter above returns the value just stored, which is what a
                // changed-notice handler for
                // msdyn_contractlinescheduleofvalue_MailboxTrackingFolders expects to find.
                this.OnPropertyChanged("msdyn_contractlinescheduleofvalue_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_customerasset_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_customerasset_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_customerasset msdyn_customerasset_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // The declared type msdyn_customerasset must also appear as this type argument.
                // Changing the class in the property declaration means changing it here and in the
                // setter as well.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_customerasset_MailboxTrackingFolders");
                // The property type limits value to msdyn_customerasset at compile time, so an
                // assignment of any other entity class is rejected before SetRelatedEntity is
                // reached.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_customerasset_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_dataexport_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_dataexport_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_dataexport msdyn_dataexport_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_dataexport>("msdyn_dataexport_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                // OnPropertyChanging receives only the property name, not the value. A listener
                // learns which relationship is about to change but must read the getter to see the
                // old record.
                this.OnPropertyChanging("msdyn_dataexport_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_dataexport>("msdyn_dataexport_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_dataexport_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_delegation_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_delegation_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_delegation msdyn_delegation_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // The key includes the relationship name, so a stored msdyn_delegation is found
                // only through this property, not through any other regardingobjectid navigation
                // property of this class.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_delegation>("msdyn_delegation_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_delegation_MailboxTrackingFolders");
                // The store sits between the two notices, so each assignment's changing and
                // changed notices bracket exactly one write.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_delegation>("msdyn_delegation_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_delegation_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_estimate_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_estimate_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_estimate msdyn_estimate_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // The compiler does not link this string to the attribute's string. Only matching
                // text ties msdyn_estimate_MailboxTrackingFolders together in both places.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimate>("msdyn_estimate_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_estimate_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimate>("msdyn_estimate_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_estimate_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_estimateline_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_estimateline_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_estimateline msdyn_estimateline_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimateline>("msdyn_estimateline_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                // msdyn_estimateline uses a key separate from msdyn_estimate, so setting an
                // estimate line never changes what the msdyn_estimate property above returns.
                this.OnPropertyChanging("msdyn_estimateline_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimateline>("msdyn_estimateline_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_estimateline_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_expense_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_expense_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_expense msdyn_expense_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // A read made while a changing notice for this property is being handled still
                // sees the previous msdyn_expense record, because the store has not run yet.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expense>("msdyn_expense_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_expense_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expense>("msdyn_expense_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_expense_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_expensecategory_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_expensecategory_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_expensecategory msdyn_expensecategory_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory>("msdyn_expensecategory_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_expensecategory_MailboxTrackingFolders");
                // The null in second position is the role, not the value. The value is the third
                // argument, so a null role and a null value mean different things.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory>("msdyn_expensecategory_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_expensecategory_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_expensereceipt_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_expensereceipt_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt msdyn_expensereceipt_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt>("msdyn_expensereceipt_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                // The notice call takes only the name msdyn_expensereceipt_MailboxTrackingFolders.
                // Listeners get neither the old nor the new record from it.
                this.OnPropertyChanging("msdyn_expensereceipt_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt>("msdyn_expensereceipt_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_expensereceipt_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_fact_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fact_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_fact msdyn_fact_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // The relationship literal, the RelationshipSchemaName attribute and the property
                // name are all the same text here, msdyn_fact_MailboxTrackingFolders.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fact>("msdyn_fact_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_fact_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fact>("msdyn_fact_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_fact_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_fieldcomputation_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fieldcomputation_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation msdyn_fieldcomputation_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation>("msdyn_fieldcomputation_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_fieldcomputation_MailboxTrackingFolders");
                // SetRelatedEntity gets the same generic argument as the getter,
                // msdyn_fieldcomputation, so both accessors are typed alike.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation>("msdyn_fieldcomputation_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_fieldcomputation_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_fieldservicepricelistitem_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fieldservicepricelistitem_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem msdyn_fieldservicepricelistitem_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // Before any msdyn_fieldservicepricelistitem is stored, this read yields null, so
                // callers should check the result before using its members.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem>("msdyn_fieldservicepricelistitem_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_fieldservicepricelistitem_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem>("msdyn_fieldservicepricelistitem_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("msdyn_fieldservicepricelistitem_MailboxTrackingFolders");
            }
        }
        
        /// <summary>
        /// N:1, &quot;msdyn_fieldservicesetting_MailboxTrackingFolders&quot;
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fieldservicesetting_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting msdyn_fieldservicesetting_MailboxTrackingFolders {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // This read works only from related data already held on the entity object. It
                // issues no service request of its own.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_MailboxTrackingFolders", null);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            set {
                this.OnPropertyChanging("msdyn_fieldservicesetting_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_MailboxTrackingFolders", null, value);
                // Any further relationship property of this kind needs the same three-step setter,
                // with its own literal in all three calls, to keep both notices and the store in
                // step.
                this.OnPropertyChanged("msdyn_fieldservicesetting_MailboxTrackingFolders");
            }
        }
    }
}
#pragma warning restore CS1591
