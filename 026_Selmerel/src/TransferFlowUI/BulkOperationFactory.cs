using System;
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI;

/// <summary>
/// Gives the bulk-change strategy that carries out a modification action; the caller sets its Context.
/// </summary>
public static class BulkOperationFactory
{
    public static IDataModelBulkOperationStrategy CreateOperation(ModificationActionType action) =>
        action switch
        {
            ModificationActionType.EntityPrefix => new EntityPrefixOperationStrategy(),
            ModificationActionType.EntitySuffix => new EntitySuffixOperationStrategy(),
            ModificationActionType.EntityRemove => new ReplaceOperationStrategy(),
            ModificationActionType.EntityChangeType => new ChangeEntityTypeOperationStrategy(),
            ModificationActionType.EntitySchema => new SchemaOperationStrategy(),
            ModificationActionType.EntityLetterCase => new LetterCaseOperationStrategy(),
            ModificationActionType.EntityAddField => new AddFieldOperationStrategy(),
            ModificationActionType.FieldSetSCDType => new SetScdTypeOperationStrategy(),
            ModificationActionType.FieldSetActiveRowIdentifier => new SetActiveRowIdentifierOperationStrategy(),
            ModificationActionType.FieldMarkAsTransactionKey => new MarkAsTransactionKeyOperationStrategy(),
            ModificationActionType.FieldMarkAsBusinessKey => new MarkAsBusinessKeyOperationStrategy(),
            ModificationActionType.FieldMarkAsPrimaryKey => new MarkAsPrimaryKeyOperationStrategy(),
            ModificationActionType.FieldAllowsNull => new AllowsNullOperationStrategy(),
            ModificationActionType.FieldSetDefaultValue => new SetDefaultValueOperationStrategy(),
            ModificationActionType.FieldSetScale => new SetScaleOperationStrategy(),
            ModificationActionType.FieldSetLength => new SetLengthOperationStrategy(),
            ModificationActionType.FieldSetDataType => new SetDataTypeOperationStrategy(),
            ModificationActionType.FieldSuffix => new FieldSuffixOperationStrategy(),
            ModificationActionType.FieldPrefix => new FieldPrefixOperationStrategy(),
            _ => throw new ArgumentOutOfRangeException(Localizable.Messages.UnkownControlForAction.Text)
        };
}
