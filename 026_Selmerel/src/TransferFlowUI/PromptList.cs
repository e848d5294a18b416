/*
 * Holds a static list of ready-made natural-language requests for selecting or filtering entities
 * and fields of a data model. The first entry asks to select entities of one type, and the rest
 * ask to filter. The requests name conditions such as name prefixes, suffixes and contained text,
 * entity types (Dimension, Fact, Hub, Satellite, bridge, link), and field traits (primary,
 * foreign, surrogate and business keys, default values, nullability, data types, effective and
 * expiration dates, version numbers). The entries are plain strings, and nothing here reads or
 * validates them.
 */
using System.Collections.Generic;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Has no instance members, so the list is reached only through the static field.
    /// </summary>
    public class PromptList
    {
        /// <summary>
        /// A static, non-readonly field initialized once per process with a List. Every reader gets
        /// the same list object, so any add, removal or reassignment is seen by all code that uses
        /// Presets afterwards. A List keeps the initializer's order. The early entries state one or
        /// two conditions, and the later ones join several conditions with "and" and "or", for
        /// example type Dimension or Satellite with default values or nullable fields.
        /// </summary>
        public static List<string> Presets = new()
        {
            "Select all entities of type \"Dimension\"",
            "Filter fields that are primary keys.",
            "Filter entities that contain the text 'Customer' in their names.",
            "Filter entities with a 'Prod' prefix and fields that have default values.",
            "Filter entities with a 'Type' suffix and field names prefixed by 'attr_'.",
            "Filter entities with fields that have default values and include an effective date.",
            "Filter entities with an 'Order' prefix and fields suffixed by '_id'.",
            "Filter entities with a current record designator and an expiration date.",
            "Filter entities that contain the text 'Event' in their names and include an effective date.",
            "Filter entities with a 'User' prefix and fields that have default values and an expiration date.",
            "Filter entities with a 'Status' suffix, field names prefixed by 'stat_', and fields that have default values.",
            "Filter entities with a 'Transaction' prefix and fields that include an effective date.",
            "Filter entities with a 'Sale' prefix and fields that include a current record designator.",
            "Filter entities with a 'Report' suffix and fields that contain system-generated fields.",
            "Filter entities with field names containing 'qty' (quantity) and a data type of integer.",
            "Filter entities that have surrogate keys and an attribute count greater than 10.",
            "Filter entities with a 'Log' prefix and fields that allow null values.",
            "Filter entities that contain the text 'Shipping' in their names and fields with a data type of date.",
            "Filter entities with a 'Detail' suffix and fields that are primary keys.",
            "Filter entities with fields having a '_desc' (description) suffix and a text data type.",
            "Filter entities with a 'Config' prefix and fields that are foreign keys.",
            "Filter entities that contain the text 'Account' in their names and include slow-changing dimension type 2 (SCD2).",
            "Filter entities with a 'Metric' suffix and fields that contain default values of zero.",
            "Filter entities with fields named 'created_at' and an effective date.",
            "Filter entities that have business keys and a bridge entity type.",
            "Filter entities with a 'Session' prefix and fields that are transaction date keys.",
            "Filter entities that contain the text 'Review' in their names and have satellite entity types.",
            "Filter entities with a 'Tag' suffix and fields that are active row identifiers.",
            "Filter entities with fields named 'status_code' and a dimension entity type.",
            "Filter entities that contain 'Logistic' in their names and include a version number.",
            "Filter entities with a 'Profile' prefix and fields containing surrogate keys.",
            "Filter entities that have fields with a '_flag' suffix and a boolean data type.",
            "Filter entities with a 'History' suffix and fields that are part of a slowly changing dimension.",
            "Filter entities with fields named 'update_timestamp' and contain system-generated fields.",
            "Filter entities that contain 'Policy' in their names and fields with a scale of 2.",
            "Filter entities with a 'Batch' prefix and fields that are surrogate keys and have default values.",
            "Filter entities that have fields with a '_percent' suffix and a numeric data type.",
            "Filter entities with a 'Service' suffix and fields that have an expiration date.",
            "Filter entities with fields named 'email_address' and a string data type.",
            "Filter entities that contain 'Warehouse' in their names and include an active row identifier of the current record designator.",
            "Filter entities with a 'Task' prefix and fields that are business keys.",
            "Filter entities that have fields with a '_total' suffix and a numeric data type.",
            "Filter entities with a 'LineItem' suffix and fields that are part of a link entity type.",
            "Filter entities with fields named 'last_modified_by' and contain surrogate keys.",
            "Filter entities that contain 'Alert' in their names and include a transaction date key.",
            "Filter entities with a 'Discount' prefix and fields that have default values of '0'.",
            "Filter entities that have fields with a '_url' suffix and a string data type.",
            "Filter entities that are marked as 'Fact' type contain fields with a '_count' suffix and have at least one field that is a business key.",
            "Filter entities with a 'Data' prefix in their names include fields that are system-generated and have a version number as an active row identifier.",
            "Filter entities that are of 'Dimension' type have fields with a data type of 'decimal' and include slow-changing dimension type 3 (SCD3).",
            "Filter entities with a 'Log' suffix in their names have transaction date keys and fields that allow null values but do not contain default values.",
            "Filter entities that are marked as 'Hub' type contain either 'Customer' or 'Product' in their names and include fields marked as surrogate keys.",
            "Filter entities that have either 'Invoice' or 'Receipt' in their names and include fields with a data type of date or datetime.",
            "Filter entities with a prefix of 'Temp' or 'Cache' and fields that are either primary keys or surrogate keys.",
            "Filter entities that are of type 'Dimension' or 'Satellite' and contain fields with default values or allow null values.",
            "Filter entities with names containing 'CustomerData' or 'ClientInfo' and have fields that are transaction date keys or active row identifiers with an effective date."
        };
    }
}
