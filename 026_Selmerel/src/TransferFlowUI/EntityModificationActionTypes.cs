/*
 * Lists the bulk modification actions for data model entities and their fields, plus the letter
 * case choices. Entity actions come first and start at zero, and field actions follow them. Each
 * action carries EnumDescription text.
 */
using Selmerel.Core;

namespace Selmerel.TransferFlowUI
{
    public enum ModificationActionType
    {
        [EnumDescription("Prefix")]
        EntityPrefix = 0,

        [EnumDescription("Suffix")]
        EntitySuffix,

        [EnumDescription("Remove")]
        EntityRemove,

        [EnumDescription("Type")]
        EntityChangeType,

        [EnumDescription("Schema")]
        EntitySchema,

        [EnumDescription("Letter Case")]
        EntityLetterCase,
        [EnumDescription("Add Field")]
        EntityAddField,

        // entity child field action type

        [EnumDescription("Set SCD Type")]
        FieldSetSCDType,

        [EnumDescription("Set Active Row Identifier")]
        FieldSetActiveRowIdentifier,

        [EnumDescription("Mark as Transaction Key")]
        FieldMarkAsTransactionKey,

        [EnumDescription("Mark as Business Key")]
        FieldMarkAsBusinessKey,

        [EnumDescription("Mark as Primary Key")]
        FieldMarkAsPrimaryKey,

        [EnumDescription("Allows Null")]
        FieldAllowsNull,

        [EnumDescription("Set Default Value")]
        FieldSetDefaultValue,

        [EnumDescription("Scale")]
        FieldSetScale,

        [EnumDescription("Length")]
        FieldSetLength,

        [EnumDescription("Data Type")]
        FieldSetDataType,

        /// <summary>
        /// FieldSuffix and FieldPrefix use the same descriptions as EntitySuffix and EntityPrefix,
        /// so a description alone does not identify the member.
        /// </summary>
        [EnumDescription("Suffix")]
        FieldSuffix,

        [EnumDescription("Prefix")]
        FieldPrefix

    }

    /// <summary>
    /// Internal, so only code in this assembly can use it.
    /// </summary>
    internal enum LetterCaseType
    {
        UpperCase,
        LowerCase
    }
}
