using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Despite the Flags attribute, the values after Scd2 are numbered one after another, not as
    /// powers of two. As a result, numbers overlap as bit patterns: Scd1Current (3) has the same
    /// bits as BusinessKey | Scd1, and NoUpdate (5) has the same bits as BusinessKey | Scd2.
    /// HasFlag(Scd1) therefore returns true for Scd1Current, and HasFlag(BusinessKey) returns true
    /// for every odd value. To find a field's role, compare for equality, e.g. type ==
    /// ScdFieldType.Scd1Current. NotUsed (0) is shown as "Insert Only". HasFlag(NotUsed) is true
    /// for every value, because it has no bits set. When a new role is added, give it the next free
    /// number and an EnumDescription so it has a display text.
    /// </summary>
    [Flags]
    public enum ScdFieldType
    {
        /// <summary>
        /// No type of SCD is set.
        /// </summary>
        [EnumDescription("Insert Only")]
        NotUsed = 0,

        /// <summary>
        /// Managing duplicates.
        /// </summary>
        [EnumDescription("Business Key")]
        BusinessKey = 1,

        /// <summary>
        /// Type 1 changes occur when a source attribute value is different than the current target value. The
        /// current value is overwritten and history is not stored.  (fields defined to use type 1 SCD are at risk
        /// for using more space and causing more retrieval time if size constraints are not adhered to)
        /// </summary>
        [EnumDescription("SCD1 - Update")]
        Scd1 = 2,

        /// <summary>
        /// Type 1 changes occur when a source attribute value is different than the current target value. The
        /// current value is overwritten and history is not stored. Only updates fields on the current dimension
        /// record.
        /// </summary>
        [EnumDescription("SCD1 - Update Current Record")]
        Scd1Current = 3,

        /// <summary>
        /// Type 2 changes occur when a source attribute value is different than the current target dimension
        /// record’s attribute value. A new dimension record is inserted for the changed record.  If the current
        /// target dimension record is unchanged, the most recent dimension record is updated. (fields defined to
        /// use type 2 SCD are at risk for using more space and causing more retrieval time if size constraints are
        /// not adhered to)
        /// </summary>
        [EnumDescription("SCD2 - Update and Insert")]
        Scd2 = 4,

        /// <summary>
        /// Update not allowed. Type of field is not used for updates.
        /// </summary>
        [EnumDescription("Update Not Allowed")]
        NoUpdate = 5,

        /// <summary>
        /// Indicates whether value in this field makes current record. Tags record if it is current as opposed
        /// to an old version of that row. Mandatory.
        /// </summary>
        [EnumDescription("Current Record Designator")]
        WhetherActive = 6,

        /// <summary>
        /// Primary key value of dimension record. Mandatory.
        /// </summary>	
        [EnumDescription("Surrogate Key")]
        SurrogateKey = 7,

        /// <summary>
        /// Date of the dimension record being inserted. Field is only used in conjunction with SCD2. Mandatory.
        /// Available Options:
        /// 1)  Load Date – Date the record is Inserted
        /// 2)  Source Modified Date – Date the source record was changed. Mandatory.
        /// </summary>	
        [EnumDescription("SCD2 or SCD6 Effective Date")]
        EffectiveDate = 8,

        /// <summary>
        /// Used for handling initial insertion of a row with no effective date.
        /// </summary>
        [EnumDescription("SCD2 or SCD6 Effective Date with Initial Value")]
        EffectiveDateWithDefault = 9,

        /// <summary>
        /// Date of the dimension record being inserted. Field is only used in conjunction with SCD2. Mandatory.
        /// Available Options:
        /// 1)  Load Date – Date the record is Inserted. Mandatory.
        /// 2)  Source Modified Date – Date the source record was changed.
        /// </summary>	
        [EnumDescription("SCD2 or SCD6 Expiration Date")]
        ExpirationDate = 10,

        /// <summary>
        /// Contains the point in time the record was initially inserted.
        /// </summary> 
        [EnumDescription("Audit - Created")]
        CreateDtTm = 11,

        /// <summary>
        /// Contains the point in time the record was last changed.
        /// </summary> 
        [EnumDescription("Audit - Last Changed")]
        UpdateDtTm = 12,

        /// <summary>
        /// Contains the point in time a SCD1 attribute for the record was last changed.
        /// </summary> 
        [EnumDescription("Audit - SCD1 Change")]
        Scd1Change = 13,

        /// <summary>
        /// Contains the point in time a SCD2 attribute for the record was last changed.
        /// </summary>
        [EnumDescription("Audit - SCD2 Change")]
        Scd2Change = 14,

        /// <summary>
        /// Version Number. Mandatory.
        /// </summary>		
        [EnumDescription("Version Number")]
        VersionNumber = 15,

        /// <summary>
        /// Previous value of SurrogateKey. Not needed for new rows. Mandatory.
        /// </summary>
        [EnumDescription("Previous Surrogate Key")]
        PreviousSurrogateKey = 16,

        /// <summary>
        /// Used to update the current value field of SCD3 field.
        /// </summary>
        [EnumDescription("SCD3 - Current Value")]
        Scd3Current = 17,

        /// <summary>
        /// Used to update the original value field of SCD3 field. It preserves the original value in SCD3 field.
        /// </summary>
        [EnumDescription("SCD3 - Original Value")]
        Scd3Original = 18,

        /// <summary>
        /// Type 6 can be thought of as one of SCD2 attributes that get extra updates (hybrid of SCD types 1,2,3).
        /// When a change is found in a source attribute, the values for that attribute in both the current
        /// dimension row and the new current row are updated.
        /// </summary>
        [EnumDescription("SCD6 - Current Value")]
        Scd6Current = 19,

        /// <summary>
        /// Similar to Scd6Current, but updates the previous version instead.
        /// </summary>
        [EnumDescription("SCD6 - Previous Value")]
        Scd6Previous = 20,

        /// <summary>
        /// Has no EnumDescription, unlike the other members, so it has no display text.
        /// </summary>
        Unknown = 21,

        /// <summary>
        /// Placeholder values are used for initialization in mappings.
        /// </summary>
        [EnumDescription("Placeholder dimension")]
        PlaceHolderDimension = 22,
        Audit = 32,
    }
}
