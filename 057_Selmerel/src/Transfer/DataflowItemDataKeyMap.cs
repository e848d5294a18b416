/*
 * Configures a key-map flow action. Its layout has one generated-key field and at least one lookup
 * field, its key start value is either given directly or read as a column maximum from a database
 * table, and keys can optionally be saved to a file. Verify checks that these settings fit
 * together, GetLastKeyValue supplies the starting value, and CreateProcessor hands runtime work to
 * KeyMapProcessor.
 */
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
// ReSharper disable ConstantConditionalAccessQualifier

namespace Selmerel.Transfer
{
    [FlowTemplateName("KeyMap")]
    public class DataflowItemDataKeyMap : DataflowItemDataExpressionListBaseSingle
    {

        public KeyStartValueType KeyStartValueType { get; set; }
        public GenerationMethod GenerationMethod { get; set; }
        public long KeyStartValue { get; set; }

        [ParameterContainer("DbLocationInfo")]
        public DatabaseInfo DbInfo { get; set; }
        public TableInfo TableInfo { get; set; }
        public string ColumnName { get; set; }

        [Parameterize("FilePath")]
        public FilePath KeyDbFilePath { get; set; } = new FilePath();
        public bool SaveKeysToFile { get; set; }
        public bool IsCaseSensitive { get; set; }
        public bool DeleteKeyDbIfExists { get; set; }

        /// <summary>
        /// The field properties supported for this action's layout; Lookup and GeneratedKey are the
        /// roles that Verify counts.
        /// </summary>
        public override FieldPropertyTypes[] SupportedFieldProperties =>
               new[]
               {
                   FieldPropertyTypes.Name,
                   FieldPropertyTypes.DataType,
                   FieldPropertyTypes.Input,
                   FieldPropertyTypes.Lookup,
                   FieldPropertyTypes.GeneratedKey,
                   FieldPropertyTypes.Output,
                   FieldPropertyTypes.Expression
               };

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // The MaximumValueInTable option needs a table to query, so a missing or blank table
            // name is an error.
            if (KeyStartValueType == KeyStartValueType.MaximumValueInTable)
            {
                if (TableInfo == null || string.IsNullOrWhiteSpace(TableInfo.Name))
                {
                    verifier.AddMessage(name, Localizable.Messages.WhenMaximumValueInTableOptionIsSelectedTableNameMustBeSpecified.Text, MessageType.Error);
                }
            }

            // Exactly one field must carry GeneratedKey; with zero or with two, the error is added
            // and the lookup check and every later check are skipped.
            if (Layout.Fields.Cast<BaseField>().Count(key => key.FieldRoles.HasFlag(FieldRoles.GeneratedKey)) != 1)
            {
                verifier.AddMessage(name, Localizable.Messages.LayoutMustContainExactlyOneGeneratedKeyElement.Text, MessageType.Error);
                return;
            }

            // At least one Lookup field is required; with none, the remaining checks are skipped.
            if (Layout.Fields.Cast<BaseField>().Count(key => key.FieldRoles.HasFlag(FieldRoles.Lookup)) < 1)
            {
                verifier.AddMessage(name, Localizable.Messages.LayoutMustContainAtLeastOneLookupElement.Text, MessageType.Error);
                return;
            }

            var generatedKeyField  = Layout.Fields.Cast<BaseField>().FirstOrDefault(key => key.FieldRoles.HasFlag(FieldRoles.GeneratedKey));

            // When Expression is the generation method, the generated-key field must hold
            // expression text.
            if (generatedKeyField !=null && GenerationMethod == GenerationMethod.Expression && string.IsNullOrWhiteSpace(generatedKeyField.Expression))
                verifier.AddMessage(name, Localizable.Messages.WhenExpressionIsSpecifiedAsAnIdGenerationMethodTheFieldMarkedAsGeneratedKeyMustContainAnExpression.Text, MessageType.Error);

            // Saving keys to a file needs a non-blank UNC path.
            if (SaveKeysToFile)
            {
                if (string.IsNullOrWhiteSpace(KeyDbFilePath?.UncPath))
                {
                    verifier.AddMessage(name, Localizable.Messages.WhenSaveKeysToFileOptionIsCheckedKeyFilePathMustBeProvided.Text, MessageType.Error);
                }
            }
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new KeyMapProcessor(context, this);
        }

        /// <summary>
        /// Returns KeyStartValue when the start is Specified. Otherwise it queries the maximum of
        /// ColumnName in the table through the DbInfo provider, so a column whose maximum is 41
        /// returns 41. A null result gives 0, a value that is not valid as Integer raises
        /// TransferException, and provider failures are rewrapped with Name.
        /// </summary>
        internal long GetLastKeyValue()
        {
            if (KeyStartValueType == KeyStartValueType.Specified) {
                return KeyStartValue;
            }
            try
            {
                var provider = DbInfo.GetProvider();
                var columnSpec =
                    $"SELECT MAX({provider.BuildColumnName(ColumnName)}) FROM {provider.BuildTableName(TableInfo)}";
                var lastValue = provider.ExecuteScalar(columnSpec, DbInfo);
                if (lastValue == null) return 0;
                var type = DataType.Integer.GetSystemType();
                if (!ValueConverter.IsValueValidForType(lastValue, type))
                    throw new TransferException(
                        string.Format(
                            Localizable.Messages.ColumnP0SpecifiedAsStartValueColumnDidNotReturnAnIntegerValue.Text,
                            ColumnName), Name);
                return System.Convert.ToInt64(lastValue);
            }
            catch (DbProviderException x)
            {
                throw new TransferException(x.Message, x, Name);
            }
        }

    }
}
