/*
 * Exposes typed many-to-one navigation properties from a UserEntityInstanceData record to msdyn_
 * records of many kinds, all mapped to the single objectid lookup attribute. Each getter reads the
 * related record through the inherited GetRelatedEntity using the property's relationship schema
 * name. Each setter stores the value through SetRelatedEntity, with an OnPropertyChanging call
 * before it and an OnPropertyChanged call after it, both carrying that same name. The relationship
 * name is the only key shared by get and set, so the string in the attribute, the getter, the
 * setter and both notifications must stay identical. No property keeps a field of its own; all
 * state lives in the base Entity.
 */
using Microsoft.Xrm.Sdk.Types;
using Microsoft.Xrm.Sdk;
using System.CodeDom.Compiler;
using Microsoft.Xrm.Sdk.Client;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using Microsoft.Crm.Sdk.Messages;

namespace Microsoft.Xrm.Sdk.Types
{
    public partial class UserEntityInstanceData : Entity, INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Navigation to an msdyn_invoicefrequencydetail record. RelationshipSchemaName gives the
        /// key under which the related record is kept on this entity. AttributeLogicalName names
        /// objectid as the lookup column behind the relationship, which the SDK's early-bound
        /// mapping reads.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_invoicefrequencydetail_UserEntityInstanceDatas")]
        public msdyn_invoicefrequencydetail msdyn_invoicefrequencydetail_UserEntityInstanceDatas
        {
            get
            {
                // Reads related-entity data already held on this instance rather than issuing a
                // request, so nothing is found unless the record was loaded or assigned earlier.
                // The null argument leaves the relationship role unset, since the related type is
                // not UserEntityInstanceData itself.
                return GetRelatedEntity<msdyn_invoicefrequencydetail>("msdyn_invoicefrequencydetail_UserEntityInstanceDatas", null);
            }
            set
            {
                // Runs before the store so listeners are told of the change while the old value is
                // still in place; moving it after SetRelatedEntity would announce the change too
                // late.
                OnPropertyChanging("msdyn_invoicefrequencydetail_UserEntityInstanceDatas");
                // Stores the record in the entity's related-entity collection under this
                // relationship key; the objectid attribute value itself is not written by this
                // call.
                SetRelatedEntity<msdyn_invoicefrequencydetail>("msdyn_invoicefrequencydetail_UserEntityInstanceDatas", null, value);
                // Runs only after the store, so a handler that reads the property back gets the
                // new record.
                OnPropertyChanged("msdyn_invoicefrequencydetail_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Many-to-one link to msdyn_invoicelinetransaction through the shared objectid lookup. The
        /// schema name here and the four string literals below must match character for character,
        /// or get and set would use different keys.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_invoicelinetransaction_UserEntityInstanceDatas")]
        public msdyn_invoicelinetransaction msdyn_invoicelinetransaction_UserEntityInstanceDatas
        {
            get
            {
                // The type argument fixes the returned class and must stay
                // msdyn_invoicelinetransaction to match the property type, or the getter would not
                // compile.
                return GetRelatedEntity<msdyn_invoicelinetransaction>("msdyn_invoicelinetransaction_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_invoicelinetransaction_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_invoicelinetransaction>("msdyn_invoicelinetransaction_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_invoicelinetransaction_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_iotalert. With no backing field, two reads in a row return whatever the
        /// base entity holds at each moment, including changes made through SetRelatedEntity from
        /// elsewhere.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_iotalert_UserEntityInstanceDatas")]
        public msdyn_iotalert msdyn_iotalert_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_iotalert>("msdyn_iotalert_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_iotalert_UserEntityInstanceDatas");
                // Assigning null hands null straight to SetRelatedEntity. The setter makes no
                // check of its own, so any handling of a null or mismatched record is left to the
                // base class.
                SetRelatedEntity<msdyn_iotalert>("msdyn_iotalert_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_iotalert_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_iotdevice. The notification strings double as the property name reported
        /// to listeners, so they must equal the C# property name as well as the relationship name;
        /// here the two coincide.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_iotdevice_UserEntityInstanceDatas")]
        public msdyn_iotdevice msdyn_iotdevice_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_iotdevice>("msdyn_iotdevice_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_iotdevice_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_iotdevice>("msdyn_iotdevice_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_iotdevice_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_iotdevicecategory. Setting it raises both notifications even when the new
        /// value is the same record, since no comparison is made before storing.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_iotdevicecategory_UserEntityInstanceDatas")]
        public msdyn_iotdevicecategory msdyn_iotdevicecategory_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_iotdevicecategory>("msdyn_iotdevicecategory_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_iotdevicecategory_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_iotdevicecategory>("msdyn_iotdevicecategory_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_iotdevicecategory_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_iotdevicecommand via objectid. Its getter and setter follow the same read,
        /// then notify-store-notify sequence as the rest of the file, with only the type and the
        /// name string changing.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_iotdevicecommand_UserEntityInstanceDatas")]
        public msdyn_iotdevicecommand msdyn_iotdevicecommand_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_iotdevicecommand>("msdyn_iotdevicecommand_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_iotdevicecommand_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_iotdevicecommand>("msdyn_iotdevicecommand_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_iotdevicecommand_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_iotdeviceregistrationhistory. The long relationship name is used verbatim
        /// as a key, so shortening it in one place would break lookups made with the other copies.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_iotdeviceregistrationhistory_UserEntityInstanceDatas")]
        public msdyn_iotdeviceregistrationhistory msdyn_iotdeviceregistrationhistory_UserEntityInstanceDatas
        {
            get
            {
                // Returns the stored related record converted to
                // msdyn_iotdeviceregistrationhistory by the base call; the getter does no
                // conversion itself.
                return GetRelatedEntity<msdyn_iotdeviceregistrationhistory>("msdyn_iotdeviceregistrationhistory_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_iotdeviceregistrationhistory_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_iotdeviceregistrationhistory>("msdyn_iotdeviceregistrationhistory_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_iotdeviceregistrationhistory_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_journal through objectid. The same relationship string is repeated in the
        /// attribute, getter, setter and both notifications.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_journal_UserEntityInstanceDatas")]
        public msdyn_journal msdyn_journal_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_journal>("msdyn_journal_UserEntityInstanceDatas", null);
            }
            set
            {
                // The name passed here must equal the property name so that bindings listening for
                // msdyn_journal_UserEntityInstanceDatas pick up the change.
                OnPropertyChanging("msdyn_journal_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_journal>("msdyn_journal_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_journal_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_journalline. It is independent of the msdyn_journal property above: each
        /// uses its own relationship key, so setting one leaves the other untouched.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_journalline_UserEntityInstanceDatas")]
        public msdyn_journalline msdyn_journalline_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_journalline>("msdyn_journalline_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_journalline_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_journalline>("msdyn_journalline_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_journalline_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_mlresultcache through objectid. The getter and setter share only the
        /// relationship key and hold no state between calls.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_mlresultcache_UserEntityInstanceDatas")]
        public msdyn_mlresultcache msdyn_mlresultcache_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_mlresultcache>("msdyn_mlresultcache_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_mlresultcache_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_mlresultcache>("msdyn_mlresultcache_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_mlresultcache_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_opportunitylineresourcecategory. The relationship name includes the full
        /// target type name followed by _UserEntityInstanceDatas, like every other key in this
        /// file.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_opportunitylineresourcecategory_UserEntityInstanceDatas")]
        public msdyn_opportunitylineresourcecategory msdyn_opportunitylineresourcecategory_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_opportunitylineresourcecategory>("msdyn_opportunitylineresourcecategory_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_opportunitylineresourcecategory_UserEntityInstanceDatas");
                // The generic argument passed to SetRelatedEntity must match the property type, so
                // a value of a different entity class cannot be assigned here without a compile
                // error.
                SetRelatedEntity<msdyn_opportunitylineresourcecategory>("msdyn_opportunitylineresourcecategory_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_opportunitylineresourcecategory_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_opportunitylinetransaction. It is kept separately from the category and
        /// classification links that follow, each under its own relationship key.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_opportunitylinetransaction_UserEntityInstanceDatas")]
        public msdyn_opportunitylinetransaction msdyn_opportunitylinetransaction_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_opportunitylinetransaction>("msdyn_opportunitylinetransaction_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_opportunitylinetransaction_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_opportunitylinetransaction>("msdyn_opportunitylinetransaction_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_opportunitylinetransaction_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_opportunitylinetransactioncategory through objectid, stored and read under
        /// its own relationship schema name.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_opportunitylinetransactioncategory_UserEntityInstanceDatas")]
        public msdyn_opportunitylinetransactioncategory msdyn_opportunitylinetransactioncategory_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_opportunitylinetransactioncategory>("msdyn_opportunitylinetransactioncategory_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_opportunitylinetransactioncategory_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_opportunitylinetransactioncategory>("msdyn_opportunitylinetransactioncategory_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_opportunitylinetransactioncategory_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_opportunitylinetransactionclassificatio. Keep this spelling exactly as
        /// written in the type and in all four strings, because it is the key the base entity
        /// matches on.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_opportunitylinetransactionclassificatio_UserEntityInstanceDatas")]
        public msdyn_opportunitylinetransactionclassificatio msdyn_opportunitylinetransactionclassificatio_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_opportunitylinetransactionclassificatio>("msdyn_opportunitylinetransactionclassificatio_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_opportunitylinetransactionclassificatio_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_opportunitylinetransactionclassificatio>("msdyn_opportunitylinetransactionclassificatio_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_opportunitylinetransactionclassificatio_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_opportunitypricelist. As with the other setters, both notifications fire
        /// even if SetRelatedEntity is given the record already stored.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_opportunitypricelist_UserEntityInstanceDatas")]
        public msdyn_opportunitypricelist msdyn_opportunitypricelist_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_opportunitypricelist>("msdyn_opportunitypricelist_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_opportunitypricelist_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_opportunitypricelist>("msdyn_opportunitypricelist_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_opportunitypricelist_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_orderinvoicingdate through the shared objectid lookup, keyed by its own
        /// relationship schema name.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_orderinvoicingdate_UserEntityInstanceDatas")]
        public msdyn_orderinvoicingdate msdyn_orderinvoicingdate_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_orderinvoicingdate>("msdyn_orderinvoicingdate_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_orderinvoicingdate_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_orderinvoicingdate>("msdyn_orderinvoicingdate_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_orderinvoicingdate_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_orderinvoicingproduct. A read before any load or assignment finds nothing
        /// under this key.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_orderinvoicingproduct_UserEntityInstanceDatas")]
        public msdyn_orderinvoicingproduct msdyn_orderinvoicingproduct_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_orderinvoicingproduct>("msdyn_orderinvoicingproduct_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_orderinvoicingproduct_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_orderinvoicingproduct>("msdyn_orderinvoicingproduct_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_orderinvoicingproduct_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_orderinvoicingsetup. It is separate from msdyn_orderinvoicingsetupdate
        /// below, and the two relationship keys must not be swapped.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_orderinvoicingsetup_UserEntityInstanceDatas")]
        public msdyn_orderinvoicingsetup msdyn_orderinvoicingsetup_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_orderinvoicingsetup>("msdyn_orderinvoicingsetup_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_orderinvoicingsetup_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_orderinvoicingsetup>("msdyn_orderinvoicingsetup_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_orderinvoicingsetup_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_orderinvoicingsetupdate, read and written under its own relationship key.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_orderinvoicingsetupdate_UserEntityInstanceDatas")]
        public msdyn_orderinvoicingsetupdate msdyn_orderinvoicingsetupdate_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_orderinvoicingsetupdate>("msdyn_orderinvoicingsetupdate_UserEntityInstanceDatas", null);
            }
            set
            {
                // Notifies under the exact property name before the stored record is replaced.
                OnPropertyChanging("msdyn_orderinvoicingsetupdate_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_orderinvoicingsetupdate>("msdyn_orderinvoicingsetupdate_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_orderinvoicingsetupdate_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_orderlineresourcecategory through objectid. It follows the same pattern as
        /// the opportunity-line counterpart above, with a different key and type.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_orderlineresourcecategory_UserEntityInstanceDatas")]
        public msdyn_orderlineresourcecategory msdyn_orderlineresourcecategory_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_orderlineresourcecategory>("msdyn_orderlineresourcecategory_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_orderlineresourcecategory_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_orderlineresourcecategory>("msdyn_orderlineresourcecategory_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_orderlineresourcecategory_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_orderlinetransaction. Get and set both pass null as the role, so a record
        /// stored with a different role would not be found by this property.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_orderlinetransaction_UserEntityInstanceDatas")]
        public msdyn_orderlinetransaction msdyn_orderlinetransaction_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_orderlinetransaction>("msdyn_orderlinetransaction_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_orderlinetransaction_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_orderlinetransaction>("msdyn_orderlinetransaction_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_orderlinetransaction_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_orderlinetransactioncategory, stored under its own relationship schema
        /// name.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_orderlinetransactioncategory_UserEntityInstanceDatas")]
        public msdyn_orderlinetransactioncategory msdyn_orderlinetransactioncategory_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_orderlinetransactioncategory>("msdyn_orderlinetransactioncategory_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_orderlinetransactioncategory_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_orderlinetransactioncategory>("msdyn_orderlinetransactioncategory_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_orderlinetransactioncategory_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_orderlinetransactionclassification through the shared objectid lookup.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_orderlinetransactionclassification_UserEntityInstanceDatas")]
        public msdyn_orderlinetransactionclassification msdyn_orderlinetransactionclassification_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_orderlinetransactionclassification>("msdyn_orderlinetransactionclassification_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_orderlinetransactionclassification_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_orderlinetransactionclassification>("msdyn_orderlinetransactionclassification_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_orderlinetransactionclassification_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_orderpricelist. As elsewhere, the attribute string, both base calls and
        /// both notifications carry one name.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_orderpricelist_UserEntityInstanceDatas")]
        public msdyn_orderpricelist msdyn_orderpricelist_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_orderpricelist>("msdyn_orderpricelist_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_orderpricelist_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_orderpricelist>("msdyn_orderpricelist_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_orderpricelist_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_organizationalunit through objectid, with no validation in the getter or
        /// setter.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_organizationalunit_UserEntityInstanceDatas")]
        public msdyn_organizationalunit msdyn_organizationalunit_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_organizationalunit>("msdyn_organizationalunit_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_organizationalunit_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_organizationalunit>("msdyn_organizationalunit_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_organizationalunit_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_payment. It is separate from the payment detail, method and term links
        /// that follow, each with its own key.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_payment_UserEntityInstanceDatas")]
        public msdyn_payment msdyn_payment_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_payment>("msdyn_payment_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_payment_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_payment>("msdyn_payment_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_payment_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_paymentdetail, read and stored under its own relationship key.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_paymentdetail_UserEntityInstanceDatas")]
        public msdyn_paymentdetail msdyn_paymentdetail_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_paymentdetail>("msdyn_paymentdetail_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_paymentdetail_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_paymentdetail>("msdyn_paymentdetail_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_paymentdetail_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_paymentmethod through the shared objectid lookup.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_paymentmethod_UserEntityInstanceDatas")]
        public msdyn_paymentmethod msdyn_paymentmethod_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_paymentmethod>("msdyn_paymentmethod_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_paymentmethod_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_paymentmethod>("msdyn_paymentmethod_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_paymentmethod_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_paymentterm. The setter's three calls must stay in this order: announce,
        /// store, announce.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_paymentterm_UserEntityInstanceDatas")]
        public msdyn_paymentterm msdyn_paymentterm_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_paymentterm>("msdyn_paymentterm_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_paymentterm_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_paymentterm>("msdyn_paymentterm_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_paymentterm_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// The class is msdyn_PostAlbum while the relationship key and notification strings are
        /// lower case. Only the strings locate the stored record and name the property to
        /// listeners, so they do not follow the class name's casing.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_postalbum_UserEntityInstanceDatas")]
        public msdyn_PostAlbum msdyn_postalbum_UserEntityInstanceDatas
        {
            get
            {
                // The type argument uses the mixed-case class name, but the key string stays lower
                // case to match the attribute.
                return GetRelatedEntity<msdyn_PostAlbum>("msdyn_postalbum_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_postalbum_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_PostAlbum>("msdyn_postalbum_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_postalbum_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_postalcode, whose class name and key share the same lower-case spelling.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_postalcode_UserEntityInstanceDatas")]
        public msdyn_postalcode msdyn_postalcode_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_postalcode>("msdyn_postalcode_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_postalcode_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_postalcode>("msdyn_postalcode_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_postalcode_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to the msdyn_PostConfig class under a lower-case relationship key, the same split
        /// as the post album property.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_postconfig_UserEntityInstanceDatas")]
        public msdyn_PostConfig msdyn_postconfig_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_PostConfig>("msdyn_postconfig_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_postconfig_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_PostConfig>("msdyn_postconfig_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_postconfig_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to the msdyn_PostRuleConfig class. Here too the key is lower case and the class
        /// name mixed case.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_postruleconfig_UserEntityInstanceDatas")]
        public msdyn_PostRuleConfig msdyn_postruleconfig_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_PostRuleConfig>("msdyn_postruleconfig_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_postruleconfig_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_PostRuleConfig>("msdyn_postruleconfig_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_postruleconfig_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_priority through objectid, with a matching lower-case type and key.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_priority_UserEntityInstanceDatas")]
        public msdyn_priority msdyn_priority_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_priority>("msdyn_priority_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_priority_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_priority>("msdyn_priority_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_priority_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_processnotes. The plural-looking type name is used as it stands in the
        /// generic arguments and the key.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_processnotes_UserEntityInstanceDatas")]
        public msdyn_processnotes msdyn_processnotes_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_processnotes>("msdyn_processnotes_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_processnotes_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_processnotes>("msdyn_processnotes_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_processnotes_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_productinventory through the shared objectid lookup, keyed by its own
        /// relationship schema name.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_productinventory_UserEntityInstanceDatas")]
        public msdyn_productinventory msdyn_productinventory_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_productinventory>("msdyn_productinventory_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_productinventory_UserEntityInstanceDatas");
                SetRelatedEntity<msdyn_productinventory>("msdyn_productinventory_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_productinventory_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// Link to msdyn_project. Like every property above, it reads and writes only the base
        /// entity's related-entity data under this relationship name.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_project_UserEntityInstanceDatas")]
        public msdyn_project msdyn_project_UserEntityInstanceDatas
        {
            get
            {
                return GetRelatedEntity<msdyn_project>("msdyn_project_UserEntityInstanceDatas", null);
            }
            set
            {
                OnPropertyChanging("msdyn_project_UserEntityInstanceDatas");
                // Stores the project record, or null, under the relationship key between the two
                // notifications.
                SetRelatedEntity<msdyn_project>("msdyn_project_UserEntityInstanceDatas", null, value);
                OnPropertyChanged("msdyn_project_UserEntityInstanceDatas");
            }
        }
    }
}
