using Selmerel.Core;

namespace Selmerel.Core{public enum DwFieldType
{
    /// <summary>
    /// NotUsed is 0, so a field with no role set is treated as insert only.
    /// </summary>
    [EnumDescription("Insert Only")] NotUsed, //Insert Only
    [EnumDescription("Business Key")] BusinessKey, //Natural key for record
    [EnumDescription("SCD1 - Update")] Scd1, //Update on Update
    [EnumDescription("SCD1 - Update Current Record")] Scd1Current, //Update on Update of Current Record only
    /// <summary>
    /// The implicit order matters, because the role is stored by number.
    /// </summary>
    [EnumDescription("SCD2 - Update and Insert")] Scd2, //Conditionally Add another record on update / record changes 

    [EnumDescription("Update Not Allowed")] NoUpdate, //For Fact Table fields which are not used for comparison 

    [EnumDescription("Current Record Designator")]
    WhetherActive, //Passed Directly 

    [EnumDescription("Surrogate Key")] SurrogateKey, //Generated from user

    /// <summary>
    /// The Effective, Expiration and audit date roles follow each other in order.
    /// </summary>
    [EnumDescription("Effective Date")] EffectiveDate, //mostly used for non-current records

    [EnumDescription("Effective Date with Initial Value")]
    EffectiveDateWithDefault,

    [EnumDescription("Expiration Date")] ExpirationDate, //mostly used for non-current records

    //audit fields are generated according to the Data Warehouse mode

    [EnumDescription("Audit - Created")] CreateDtTm,
    [EnumDescription("Audit - Last Changed")] UpdateDtTm,
    [EnumDescription("Audit - SCD1 Change")] Scd1Change,
    [EnumDescription("Audit - SCD2 Change")] Scd2Change,
    [EnumDescription("Version Number")] VersionNumber,
    [EnumDescription("Previous Surrogate Key")] PreviousSurrogateKey,
    //SCD3 - 6 Fields
    [EnumDescription("SCD3 - Current Value")] Scd3Current,
    [EnumDescription("SCD3 - Previous Value")] Scd3Original,

    [EnumDescription("SCD6 - Current Value")] Scd6Current,
    [EnumDescription("SCD6 - Historical Value")] Scd6Previous,
    
    /// <summary>
    /// Unknown comes after the real roles, so it is not the default value.
    /// </summary>
    Unknown,

    [EnumDescription("Placeholder dimension")]PlaceHolderDimension,

    /// <summary>
    /// These load and hash roles were appended after the others and have no description.
    /// </summary>
    LoadDateTime,
    LoadDataSource,
    HashSurrogateKey,
    [EnumDescription("Version Effective Date")]VersionEffectiveDate,
    [EnumDescription("Source Saved Datetime")]SourceSavedDatetime,
    [EnumDescription("Source Change Datetime")]SourceChangeDatetime,
    [EnumDescription("Record Checksum")]RecordChecksum,
    [EnumDescription("Process Task Id")]ProcessTaskId,
    [EnumDescription("Last Updated Datetime")]LastUpdatedDatetime,
    [EnumDescription("Last Check Datetime")]LastCheckDatetime,

}}
