/*
 * Gives the duplicate-record entity one read-only, typed link per related entity type and side, so
 * code can reach the record on either end of a duplicate pair. Each type gets two properties. The
 * DuplicateBaseRecord property is bound to the baserecordid attribute, and the
 * DuplicateMatchingRecord property is bound to duplicaterecordid. Every getter passes its
 * relationship schema name and a null role to the inherited GetRelatedEntity. That call reads the
 * related-entity collection already loaded on this instance and converts the entry it finds to the
 * requested type. No getter holds state or issues a query, so the results depend only on which
 * relationships were loaded before the read.
 */
namespace Microsoft.Xrm.Sdk.Types
{
    public partial class DuplicateRecord : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// N:1, msdyn_quotelineinvoiceschedule_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_quotelineinvoiceschedule_DuplicateBaseRecord")]
        public msdyn_quotelineinvoiceschedule msdyn_quotelineinvoiceschedule_DuplicateBaseRecord
        {
            // Only a getter is declared, so this link can be read but never assigned through this
            // property. Because it only reads, it raises neither PropertyChanging nor
            // PropertyChanged.
            get
            {
                // The string must equal the RelationshipSchemaName attribute above, so rename both
                // together. The null second argument leaves the entity role unset. That is enough
                // because msdyn_quotelineinvoiceschedule and DuplicateRecord are different entity
                // types, so the name alone identifies the relationship.
                return this.GetRelatedEntity<msdyn_quotelineinvoiceschedule>("msdyn_quotelineinvoiceschedule_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_quotelineinvoiceschedule_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_quotelineinvoiceschedule_DuplicateMatchingRecord")]
        public msdyn_quotelineinvoiceschedule msdyn_quotelineinvoiceschedule_DuplicateMatchingRecord
        {
            // This has the same return type as the property above but is bound to
            // duplicaterecordid. The pair therefore separates the base side of a detected
            // duplicate from the matching side for msdyn_quotelineinvoiceschedule.
            get
            {
                // This uses a different lookup key from the base-side getter, so loading one never
                // fills the other. If only msdyn_quotelineinvoiceschedule_DuplicateBaseRecord was
                // loaded, this returns null while the previous property returns the record.
                return this.GetRelatedEntity<msdyn_quotelineinvoiceschedule>("msdyn_quotelineinvoiceschedule_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_quotelineresourcecategory_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_quotelineresourcecategory_DuplicateBaseRecord")]
        public msdyn_quotelineresourcecategory msdyn_quotelineresourcecategory_DuplicateBaseRecord
        {
            // This reads a relationship for msdyn_quotelineresourcecategory. It makes no server
            // call and only inspects what the instance already holds.
            get
            {
                // When the related-entity collection has no entry under this name, the result is
                // null rather than an exception, for example when the record was retrieved without
                // linked entities. Callers need a null check before using the result.
                return this.GetRelatedEntity<msdyn_quotelineresourcecategory>("msdyn_quotelineresourcecategory_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_quotelineresourcecategory_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_quotelineresourcecategory_DuplicateMatchingRecord")]
        public msdyn_quotelineresourcecategory msdyn_quotelineresourcecategory_DuplicateMatchingRecord
        {
            // The attribute name duplicaterecordid is identical across every Matching property in
            // this class. The type argument on the call below is what gives the result its
            // msdyn_quotelineresourcecategory type.
            get
            {
                // Nothing is cached here, and each read repeats the lookup in the related-entity
                // collection. A relationship added to or removed from the instance after an
                // earlier read is therefore reflected on the next read.
                return this.GetRelatedEntity<msdyn_quotelineresourcecategory>("msdyn_quotelineresourcecategory_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_quotelinescheduleofvalue_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_quotelinescheduleofvalue_DuplicateBaseRecord")]
        public msdyn_quotelinescheduleofvalue msdyn_quotelinescheduleofvalue_DuplicateBaseRecord
        {
            // Dozens of properties in this class carry the same baserecordid attribute. Which one
            // returns a value depends on the relationship name the collection was filled under,
            // not on the attribute's value.
            get
            {
                // The generic argument fixes the return type, and the found entity is converted to
                // msdyn_quotelinescheduleofvalue before it is returned. Callers get typed members
                // instead of a plain attribute collection.
                return this.GetRelatedEntity<msdyn_quotelinescheduleofvalue>("msdyn_quotelinescheduleofvalue_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_quotelinescheduleofvalue_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_quotelinescheduleofvalue_DuplicateMatchingRecord")]
        public msdyn_quotelinescheduleofvalue msdyn_quotelinescheduleofvalue_DuplicateMatchingRecord
        {
            // This is the matching-side link for msdyn_quotelinescheduleofvalue. It holds the same
            // rules as the base-side property above, but its key is specific to duplicaterecordid.
            get
            {
                // To get a value here, the relationship must be requested when the record is
                // retrieved, or added to the instance's RelatedEntities beforehand. Otherwise this
                // returns null.
                return this.GetRelatedEntity<msdyn_quotelinescheduleofvalue>("msdyn_quotelinescheduleofvalue_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_quotelinetransaction_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_quotelinetransaction_DuplicateBaseRecord")]
        public msdyn_quotelinetransaction msdyn_quotelinetransaction_DuplicateBaseRecord
        {
            // This is the base-side link for msdyn_quotelinetransaction. It is read-only, and its
            // value comes from the related-entity collection.
            get
            {
                // Worked case: an instance filled with one msdyn_quotelinetransaction under
                // msdyn_quotelinetransaction_DuplicateBaseRecord returns that record here, typed.
                // If the same record was stored only under the matching-side name, this returns
                // null.
                return this.GetRelatedEntity<msdyn_quotelinetransaction>("msdyn_quotelinetransaction_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_quotelinetransaction_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_quotelinetransaction_DuplicateMatchingRecord")]
        public msdyn_quotelinetransaction msdyn_quotelinetransaction_DuplicateMatchingRecord
        {
            // When both ends of a pair are msdyn_quotelinetransaction records, this property and
            // the base property above can both be non-null at once. Each is filled from its own
            // relationship entry.
            get
            {
                // The relationship name and the type argument are separate inputs. The name
                // chooses the collection entry and the type argument only the conversion target,
                // so the two must be changed together.
                return this.GetRelatedEntity<msdyn_quotelinetransaction>("msdyn_quotelinetransaction_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_quotelinetransactioncategory_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_quotelinetransactioncategory_DuplicateBaseRecord")]
        public msdyn_quotelinetransactioncategory msdyn_quotelinetransactioncategory_DuplicateBaseRecord
        {
            // This is the base-side link for msdyn_quotelinetransactioncategory and is bound to
            // baserecordid.
            get
            {
                // With a null role, the relationship name is the entire lookup key. This string
                // alone decides which loaded entity is returned.
                return this.GetRelatedEntity<msdyn_quotelinetransactioncategory>("msdyn_quotelinetransactioncategory_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_quotelinetransactioncategory_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_quotelinetransactioncategory_DuplicateMatchingRecord")]
        public msdyn_quotelinetransactioncategory msdyn_quotelinetransactioncategory_DuplicateMatchingRecord
        {
            // The duplicaterecordid side for msdyn_quotelinetransactioncategory is filled
            // independently of the base side. Having one loaded says nothing about the other.
            get
            {
                // This returns null when the instance carries nothing under
                // msdyn_quotelinetransactioncategory_DuplicateMatchingRecord, including on a
                // freshly constructed DuplicateRecord whose related-entity collection is empty.
                return this.GetRelatedEntity<msdyn_quotelinetransactioncategory>("msdyn_quotelinetransactioncategory_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_quotelinetransactionclassification_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_quotelinetransactionclassification_DuplicateBaseRecord")]
        public msdyn_quotelinetransactionclassification msdyn_quotelinetransactionclassification_DuplicateBaseRecord
        {
            // This is the base-side link for msdyn_quotelinetransactionclassification. The
            // property name, the RelationshipSchemaName attribute and the string below all spell
            // the same relationship.
            get
            {
                // The inherited GetRelatedEntity is reached through this, so the lookup always
                // runs against this instance's own collection and never against another record.
                return this.GetRelatedEntity<msdyn_quotelinetransactionclassification>("msdyn_quotelinetransactionclassification_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_quotelinetransactionclassification_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_quotelinetransactionclassification_DuplicateMatchingRecord")]
        public msdyn_quotelinetransactionclassification msdyn_quotelinetransactionclassification_DuplicateMatchingRecord
        {
            // This is the matching side for msdyn_quotelinetransactionclassification. Assigning a
            // value is impossible here because only get is declared.
            get
            {
                // If the relationship is loaded, the returned entity is a
                // msdyn_quotelinetransactionclassification carrying whatever attributes were
                // loaded with it. Missing attributes are simply absent, not fetched.
                return this.GetRelatedEntity<msdyn_quotelinetransactionclassification>("msdyn_quotelinetransactionclassification_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_quotepricelist_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_quotepricelist_DuplicateBaseRecord")]
        public msdyn_quotepricelist msdyn_quotepricelist_DuplicateBaseRecord
        {
            // This is the base-side link for msdyn_quotepricelist on baserecordid.
            get
            {
                // Worked case: a DuplicateRecord loaded with its base msdyn_quotepricelist returns
                // it here. The same instance returns null from msdyn_rma_DuplicateBaseRecord,
                // because that name has no entry even though both share baserecordid.
                return this.GetRelatedEntity<msdyn_quotepricelist>("msdyn_quotepricelist_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_quotepricelist_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_quotepricelist_DuplicateMatchingRecord")]
        public msdyn_quotepricelist msdyn_quotepricelist_DuplicateMatchingRecord
        {
            // This is the matching side for msdyn_quotepricelist. It reads only the
            // msdyn_quotepricelist_DuplicateMatchingRecord entry.
            get
            {
                // A misspelled name here would not fail at compile time. It would make this getter
                // return null for every record, because no entry would match.
                return this.GetRelatedEntity<msdyn_quotepricelist>("msdyn_quotepricelist_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_requirementcharacteristic_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_requirementcharacteristic_DuplicateBaseRecord")]
        public msdyn_requirementcharacteristic msdyn_requirementcharacteristic_DuplicateBaseRecord
        {
            // This is the base-side link for msdyn_requirementcharacteristic.
            get
            {
                // The role is left null because only one end of this relationship is
                // DuplicateRecord. A role would matter only if both ends were the same entity
                // type.
                return this.GetRelatedEntity<msdyn_requirementcharacteristic>("msdyn_requirementcharacteristic_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_requirementcharacteristic_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_requirementcharacteristic_DuplicateMatchingRecord")]
        public msdyn_requirementcharacteristic msdyn_requirementcharacteristic_DuplicateMatchingRecord
        {
            // The duplicaterecordid binding marks this as the matching side of a
            // msdyn_requirementcharacteristic pair.
            get
            {
                // Each read performs a fresh lookup and conversion, so repeated reads in a loop
                // repeat that work. Store the result in a local if it is needed several times.
                return this.GetRelatedEntity<msdyn_requirementcharacteristic>("msdyn_requirementcharacteristic_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_requirementorganizationunit_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_requirementorganizationunit_DuplicateBaseRecord")]
        public msdyn_requirementorganizationunit msdyn_requirementorganizationunit_DuplicateBaseRecord
        {
            // This is the base-side link for msdyn_requirementorganizationunit, and it is
            // read-only.
            get
            {
                // The lookup finds only an entry stored under exactly
                // msdyn_requirementorganizationunit_DuplicateBaseRecord with no role. The
                // matching-side entry or any other name is ignored.
                return this.GetRelatedEntity<msdyn_requirementorganizationunit>("msdyn_requirementorganizationunit_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_requirementorganizationunit_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_requirementorganizationunit_DuplicateMatchingRecord")]
        public msdyn_requirementorganizationunit msdyn_requirementorganizationunit_DuplicateMatchingRecord
        {
            get
            {
                // This is null unless the matching-side msdyn_requirementorganizationunit
                // relationship was loaded onto this instance.
                return this.GetRelatedEntity<msdyn_requirementorganizationunit>("msdyn_requirementorganizationunit_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_requirementresourcecategory_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_requirementresourcecategory_DuplicateBaseRecord")]
        public msdyn_requirementresourcecategory msdyn_requirementresourcecategory_DuplicateBaseRecord
        {
            // This is the base-side link for msdyn_requirementresourcecategory on baserecordid.
            get
            {
                // The generic argument and the declared return type are both
                // msdyn_requirementresourcecategory, so no cast is needed by callers.
                return this.GetRelatedEntity<msdyn_requirementresourcecategory>("msdyn_requirementresourcecategory_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_requirementresourcecategory_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_requirementresourcecategory_DuplicateMatchingRecord")]
        public msdyn_requirementresourcecategory msdyn_requirementresourcecategory_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching-side counterpart of the getter above. It is independent of
                // it and may be null while the base side is not.
                return this.GetRelatedEntity<msdyn_requirementresourcecategory>("msdyn_requirementresourcecategory_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_requirementresourcepreference_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_requirementresourcepreference_DuplicateBaseRecord")]
        public msdyn_requirementresourcepreference msdyn_requirementresourcepreference_DuplicateBaseRecord
        {
            get
            {
                // This reads the base-side msdyn_requirementresourcepreference entry. It returns
                // null when the record was loaded without that relationship.
                return this.GetRelatedEntity<msdyn_requirementresourcepreference>("msdyn_requirementresourcepreference_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_requirementresourcepreference_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_requirementresourcepreference_DuplicateMatchingRecord")]
        public msdyn_requirementresourcepreference msdyn_requirementresourcepreference_DuplicateMatchingRecord
        {
            get
            {
                // This reads the matching-side msdyn_requirementresourcepreference entry under its
                // own key.
                return this.GetRelatedEntity<msdyn_requirementresourcepreference>("msdyn_requirementresourcepreference_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_requirementstatus_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_requirementstatus_DuplicateBaseRecord")]
        public msdyn_requirementstatus msdyn_requirementstatus_DuplicateBaseRecord
        {
            get
            {
                // This is the base-side link for msdyn_requirementstatus. Its result reflects the
                // instance's current related-entity collection at the moment of the read.
                return this.GetRelatedEntity<msdyn_requirementstatus>("msdyn_requirementstatus_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_requirementstatus_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_requirementstatus_DuplicateMatchingRecord")]
        public msdyn_requirementstatus msdyn_requirementstatus_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching-side link for msdyn_requirementstatus. A null role keeps
                // the key to the name alone.
                return this.GetRelatedEntity<msdyn_requirementstatus>("msdyn_requirementstatus_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_resourceassignmentdetail_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_resourceassignmentdetail_DuplicateBaseRecord")]
        public msdyn_resourceassignmentdetail msdyn_resourceassignmentdetail_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_resourceassignmentdetail. It returns null if
                // nothing was loaded under this name.
                return this.GetRelatedEntity<msdyn_resourceassignmentdetail>("msdyn_resourceassignmentdetail_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_resourceassignmentdetail_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_resourceassignmentdetail_DuplicateMatchingRecord")]
        public msdyn_resourceassignmentdetail msdyn_resourceassignmentdetail_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_resourceassignmentdetail, read from the
                // duplicaterecordid relationship entry.
                return this.GetRelatedEntity<msdyn_resourceassignmentdetail>("msdyn_resourceassignmentdetail_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_resourcecategorypricelevel_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_resourcecategorypricelevel_DuplicateBaseRecord")]
        public msdyn_resourcecategorypricelevel msdyn_resourcecategorypricelevel_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_resourcecategorypricelevel. The string must stay
                // identical to the attribute above.
                return this.GetRelatedEntity<msdyn_resourcecategorypricelevel>("msdyn_resourcecategorypricelevel_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_resourcecategorypricelevel_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_resourcecategorypricelevel_DuplicateMatchingRecord")]
        public msdyn_resourcecategorypricelevel msdyn_resourcecategorypricelevel_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_resourcecategorypricelevel. It is null
                // unless that relationship was loaded.
                return this.GetRelatedEntity<msdyn_resourcecategorypricelevel>("msdyn_resourcecategorypricelevel_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_resourcerequest_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_resourcerequest_DuplicateBaseRecord")]
        public msdyn_resourcerequest msdyn_resourcerequest_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_resourcerequest and reads its own collection
                // entry only.
                return this.GetRelatedEntity<msdyn_resourcerequest>("msdyn_resourcerequest_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_resourcerequest_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_resourcerequest_DuplicateMatchingRecord")]
        public msdyn_resourcerequest msdyn_resourcerequest_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_resourcerequest. It is filled independently
                // of the base side.
                return this.GetRelatedEntity<msdyn_resourcerequest>("msdyn_resourcerequest_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_resourcerequirement_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_resourcerequirement_DuplicateBaseRecord")]
        public msdyn_resourcerequirement msdyn_resourcerequirement_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_resourcerequirement. The result is converted to
                // that type before it is returned.
                return this.GetRelatedEntity<msdyn_resourcerequirement>("msdyn_resourcerequirement_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_resourcerequirement_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_resourcerequirement_DuplicateMatchingRecord")]
        public msdyn_resourcerequirement msdyn_resourcerequirement_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_resourcerequirement. The lookup key differs
                // from the base getter only in its suffix.
                return this.GetRelatedEntity<msdyn_resourcerequirement>("msdyn_resourcerequirement_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_resourcerequirementdetail_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_resourcerequirementdetail_DuplicateBaseRecord")]
        public msdyn_resourcerequirementdetail msdyn_resourcerequirementdetail_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_resourcerequirementdetail and is null when that
                // relationship is absent.
                return this.GetRelatedEntity<msdyn_resourcerequirementdetail>("msdyn_resourcerequirementdetail_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_resourcerequirementdetail_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_resourcerequirementdetail_DuplicateMatchingRecord")]
        public msdyn_resourcerequirementdetail msdyn_resourcerequirementdetail_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_resourcerequirementdetail. Each read repeats
                // the lookup.
                return this.GetRelatedEntity<msdyn_resourcerequirementdetail>("msdyn_resourcerequirementdetail_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_resourceterritory_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_resourceterritory_DuplicateBaseRecord")]
        public msdyn_resourceterritory msdyn_resourceterritory_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_resourceterritory and performs no server call.
                return this.GetRelatedEntity<msdyn_resourceterritory>("msdyn_resourceterritory_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_resourceterritory_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_resourceterritory_DuplicateMatchingRecord")]
        public msdyn_resourceterritory msdyn_resourceterritory_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_resourceterritory, keyed by name with no
                // role.
                return this.GetRelatedEntity<msdyn_resourceterritory>("msdyn_resourceterritory_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rma_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_rma_DuplicateBaseRecord")]
        public msdyn_rma msdyn_rma_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_rma. A value appears only if
                // msdyn_rma_DuplicateBaseRecord was loaded.
                return this.GetRelatedEntity<msdyn_rma>("msdyn_rma_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rma_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_rma_DuplicateMatchingRecord")]
        public msdyn_rma msdyn_rma_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_rma. It returns null when only the base side
                // is present.
                return this.GetRelatedEntity<msdyn_rma>("msdyn_rma_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rmareceipt_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_rmareceipt_DuplicateBaseRecord")]
        public msdyn_rmareceipt msdyn_rmareceipt_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_rmareceipt. The type argument decides the
                // conversion target.
                return this.GetRelatedEntity<msdyn_rmareceipt>("msdyn_rmareceipt_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rmareceipt_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_rmareceipt_DuplicateMatchingRecord")]
        public msdyn_rmareceipt msdyn_rmareceipt_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_rmareceipt, bound to duplicaterecordid.
                return this.GetRelatedEntity<msdyn_rmareceipt>("msdyn_rmareceipt_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rmareceiptproduct_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_rmareceiptproduct_DuplicateBaseRecord")]
        public msdyn_rmareceiptproduct msdyn_rmareceiptproduct_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_rmareceiptproduct and is read-only.
                return this.GetRelatedEntity<msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rmareceiptproduct_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_rmareceiptproduct_DuplicateMatchingRecord")]
        public msdyn_rmareceiptproduct msdyn_rmareceiptproduct_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_rmareceiptproduct, using its own
                // relationship key.
                return this.GetRelatedEntity<msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rmasubstatus_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_rmasubstatus_DuplicateBaseRecord")]
        public msdyn_rmasubstatus msdyn_rmasubstatus_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_rmasubstatus. Null is the normal result when the
                // relationship is not loaded.
                return this.GetRelatedEntity<msdyn_rmasubstatus>("msdyn_rmasubstatus_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rmasubstatus_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_rmasubstatus_DuplicateMatchingRecord")]
        public msdyn_rmasubstatus msdyn_rmasubstatus_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_rmasubstatus. The name must match the
                // attribute above.
                return this.GetRelatedEntity<msdyn_rmasubstatus>("msdyn_rmasubstatus_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rolecompetencyrequirement_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_rolecompetencyrequirement_DuplicateBaseRecord")]
        public msdyn_rolecompetencyrequirement msdyn_rolecompetencyrequirement_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_rolecompetencyrequirement, read from the loaded
                // collection only.
                return this.GetRelatedEntity<msdyn_rolecompetencyrequirement>("msdyn_rolecompetencyrequirement_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rolecompetencyrequirement_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_rolecompetencyrequirement_DuplicateMatchingRecord")]
        public msdyn_rolecompetencyrequirement msdyn_rolecompetencyrequirement_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_rolecompetencyrequirement. It is independent
                // of the base entry.
                return this.GetRelatedEntity<msdyn_rolecompetencyrequirement>("msdyn_rolecompetencyrequirement_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_roleutilization_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_roleutilization_DuplicateBaseRecord")]
        public msdyn_roleutilization msdyn_roleutilization_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_roleutilization, converted to that type on each
                // read.
                return this.GetRelatedEntity<msdyn_roleutilization>("msdyn_roleutilization_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_roleutilization_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_roleutilization_DuplicateMatchingRecord")]
        public msdyn_roleutilization msdyn_roleutilization_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_roleutilization. It is null unless that
                // relationship was loaded.
                return this.GetRelatedEntity<msdyn_roleutilization>("msdyn_roleutilization_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rtv_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_rtv_DuplicateBaseRecord")]
        public msdyn_rtv msdyn_rtv_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_rtv, keyed by msdyn_rtv_DuplicateBaseRecord
                // alone.
                return this.GetRelatedEntity<msdyn_rtv>("msdyn_rtv_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rtv_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_rtv_DuplicateMatchingRecord")]
        public msdyn_rtv msdyn_rtv_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_rtv. No value is cached between reads.
                return this.GetRelatedEntity<msdyn_rtv>("msdyn_rtv_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rtvproduct_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_rtvproduct_DuplicateBaseRecord")]
        public msdyn_rtvproduct msdyn_rtvproduct_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_rtvproduct and shares the baserecordid attribute
                // with the other base-side properties.
                return this.GetRelatedEntity<msdyn_rtvproduct>("msdyn_rtvproduct_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rtvproduct_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_rtvproduct_DuplicateMatchingRecord")]
        public msdyn_rtvproduct msdyn_rtvproduct_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_rtvproduct, read from its own entry.
                return this.GetRelatedEntity<msdyn_rtvproduct>("msdyn_rtvproduct_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rtvsubstatus_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_rtvsubstatus_DuplicateBaseRecord")]
        public msdyn_rtvsubstatus msdyn_rtvsubstatus_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_rtvsubstatus. It returns null when absent.
                return this.GetRelatedEntity<msdyn_rtvsubstatus>("msdyn_rtvsubstatus_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_rtvsubstatus_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_rtvsubstatus_DuplicateMatchingRecord")]
        public msdyn_rtvsubstatus msdyn_rtvsubstatus_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_rtvsubstatus. The string and the attribute
                // must change together.
                return this.GetRelatedEntity<msdyn_rtvsubstatus>("msdyn_rtvsubstatus_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_scheduleboardsetting_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_scheduleboardsetting_DuplicateBaseRecord")]
        public msdyn_scheduleboardsetting msdyn_scheduleboardsetting_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_scheduleboardsetting and makes no query.
                return this.GetRelatedEntity<msdyn_scheduleboardsetting>("msdyn_scheduleboardsetting_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_scheduleboardsetting_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_scheduleboardsetting_DuplicateMatchingRecord")]
        public msdyn_scheduleboardsetting msdyn_scheduleboardsetting_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_scheduleboardsetting, filled independently
                // of the base side.
                return this.GetRelatedEntity<msdyn_scheduleboardsetting>("msdyn_scheduleboardsetting_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_servicetasktype_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_servicetasktype_DuplicateBaseRecord")]
        public msdyn_servicetasktype msdyn_servicetasktype_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_servicetasktype. The type argument fixes the
                // return type.
                return this.GetRelatedEntity<msdyn_servicetasktype>("msdyn_servicetasktype_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_servicetasktype_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_servicetasktype_DuplicateMatchingRecord")]
        public msdyn_servicetasktype msdyn_servicetasktype_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_servicetasktype. It is null unless that
                // relationship was loaded.
                return this.GetRelatedEntity<msdyn_servicetasktype>("msdyn_servicetasktype_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_shipvia_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_shipvia_DuplicateBaseRecord")]
        public msdyn_shipvia msdyn_shipvia_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_shipvia, read under its own relationship name.
                return this.GetRelatedEntity<msdyn_shipvia>("msdyn_shipvia_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_shipvia_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_shipvia_DuplicateMatchingRecord")]
        public msdyn_shipvia msdyn_shipvia_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_shipvia, bound to duplicaterecordid.
                return this.GetRelatedEntity<msdyn_shipvia>("msdyn_shipvia_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_systemuserschedulersetting_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_systemuserschedulersetting_DuplicateBaseRecord")]
        public msdyn_systemuserschedulersetting msdyn_systemuserschedulersetting_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_systemuserschedulersetting and reflects the
                // collection at the moment of the read.
                return this.GetRelatedEntity<msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_systemuserschedulersetting_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_systemuserschedulersetting_DuplicateMatchingRecord")]
        public msdyn_systemuserschedulersetting msdyn_systemuserschedulersetting_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_systemuserschedulersetting. Its role is
                // null.
                return this.GetRelatedEntity<msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_taxcode_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_taxcode_DuplicateBaseRecord")]
        public msdyn_taxcode msdyn_taxcode_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_taxcode. It returns null when nothing was loaded
                // under this name.
                return this.GetRelatedEntity<msdyn_taxcode>("msdyn_taxcode_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_taxcode_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_taxcode_DuplicateMatchingRecord")]
        public msdyn_taxcode msdyn_taxcode_DuplicateMatchingRecord
        {
            get
            {
                // This is the matching side for msdyn_taxcode, and it is independent of the
                // base-side entry.
                return this.GetRelatedEntity<msdyn_taxcode>("msdyn_taxcode_DuplicateMatchingRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_taxcodedetail_DuplicateBaseRecord
        /// </summary>
        [AttributeLogicalName("baserecordid")]
        [RelationshipSchemaName("msdyn_taxcodedetail_DuplicateBaseRecord")]
        public msdyn_taxcodedetail msdyn_taxcodedetail_DuplicateBaseRecord
        {
            get
            {
                // This is the base side for msdyn_taxcodedetail, converted to that type before it
                // is returned.
                return this.GetRelatedEntity<msdyn_taxcodedetail>("msdyn_taxcodedetail_DuplicateBaseRecord", null);
            }
        }

        /// <summary>
        /// N:1, msdyn_taxcodedetail_DuplicateMatchingRecord
        /// </summary>
        [AttributeLogicalName("duplicaterecordid")]
        [RelationshipSchemaName("msdyn_taxcodedetail_DuplicateMatchingRecord")]
        public msdyn_taxcodedetail msdyn_taxcodedetail_DuplicateMatchingRecord
        {
            // This is the last matching-side link, for msdyn_taxcodedetail. Like every property in
            // this class, it only reads and cannot be assigned.
            get
            {
                // This returns null unless msdyn_taxcodedetail_DuplicateMatchingRecord was loaded
                // onto this instance beforehand.
                return this.GetRelatedEntity<msdyn_taxcodedetail>("msdyn_taxcodedetail_DuplicateMatchingRecord", null);
            }
        }
    }
}
