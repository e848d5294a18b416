/*
 * Maps a source value to a destination field by reading one column of a database table from the
 * row where another column equals that value. Verification reads the table's schema with short
 * timeouts, checks that both columns exist and that their types convert from the source and to the
 * destination, and records the column types, which then type the query parameter. Process hands
 * each non-null source value to the base class's retrieval and converts the result for the
 * destination. The SQL builders here supply a parameterized command, an inline query for one value
 * and a query that reads the whole table.
 */
using Selmerel.Core;
using System.Data;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using System.Xml.Serialization;
using Common = Selmerel.Core.Common;

namespace Selmerel.Transfer
{
    [Serializable]
    public class TableLookupMapper : DbLookupMapperBase, IDirectMapper, IFieldMap
    {
        public TableLookupMapper() { }

        [XmlAttribute]
        public string AdditionalWhereClause;

        /// <summary>
        /// Saved under the attribute name TheirValueFieldName; this is the column matched against
        /// the source value.
        /// </summary>
        [XmlAttribute("TheirValueFieldName")]
        public string LookupValueFieldName;
        /// <summary>
        /// Saved under the attribute name OurValueFieldName; this is the column whose value is
        /// written to the destination.
        /// </summary>
        [XmlAttribute("OurValueFieldName")]
        public string ResultValueFieldName;

        [XmlAttribute]
        public string Schema;
        [XmlAttribute]
        public string TableName;

        /// <summary>
        /// Also copies the column data types. These internal properties are not written by XML
        /// serialization, so a mapper loaded from XML keeps their defaults until VerifyLookupTable
        /// sets them.
        /// </summary>
        public TableLookupMapper(TableLookupMapper source)
            : base(source)
        {
            Schema = source.Schema;
            TableName = source.TableName;
            ResultValueFieldName = source.ResultValueFieldName;
            LookupValueFieldName = source.LookupValueFieldName;
            AdditionalWhereClause = source.AdditionalWhereClause;
            LookupValueDataType = source.LookupValueDataType;
            ResultValueDataType = source.ResultValueDataType;
        }

        [XmlIgnore]
        public string FullTableName
        {
            get
            {
                if (!string.IsNullOrEmpty(Schema))
                    return Schema + "." + TableName;
                return TableName;
            }
        }

        internal DataType ResultValueDataType { get; set; }
        internal DataType LookupValueDataType { get; set; }
        /// <summary>
        /// The lookup is keyed by a single value, the source value.
        /// </summary>
        internal override int NumberOfFields => 1;

        public override void MakePathsRelativeTo(NetInterpreter interpreter, ObjectPath[] relativePaths)
        {
            base.MakePathsRelativeTo(interpreter, relativePaths);

            var path = ObjectPath.BuildRelativeTo(SourcePath, relativePaths);
            SetSourcePath(path, path.ToString());
        }

        /// <summary>
        /// Builds "Select &lt;result&gt; from &lt;table&gt; where &lt;lookup&gt; = &lt;marker&gt;"
        /// with the provider's quoting and one parameter named paramValue, typed from the lookup
        /// column type found during verification.
        /// </summary>
        internal override IDbCommand BuildCommand(IDbProvider provider)
        {
            var cmd = $"Select {provider.BuildColumnName(ResultValueFieldName)}";

            cmd += $" from {provider.BuildTableName(Schema, TableName)}";

            cmd += $" where {provider.BuildColumnName(LookupValueFieldName)} = ";

            cmd += provider.GetParameterMarker("paramValue");

            var command = GetProvider().CreateCommand(cmd);
            provider.AddParameterType(command, provider.GetParameterName("paramValue"), LookupValueDataType);

            return command;
        }

        /// <summary>
        /// Lists the result column first, then the lookup column.
        /// </summary>
        protected override string BuildRetrieveAllSql(IDbProvider provider)
        {
            return
                $"SELECT {provider.BuildColumnName(ResultValueFieldName)}, {provider.BuildColumnName(LookupValueFieldName)} FROM {provider.BuildTableName(Schema, TableName)}";
        }

        internal override IDbCommand BuildAccessCommand(IDbProvider provider)
        {
            return provider.CreateCommand();
        }

        /// <summary>
        /// Writes the first parameter value into the text as a database string literal through
        /// Common.GetDatabaseString instead of binding a parameter; only paramValues[0] is read.
        /// </summary>
        internal override string BuildAccessQuery(IDbProvider provider, object[] paramValues)
        {
            return
            $"SELECT  {provider.BuildColumnName(ResultValueFieldName)} FROM {provider.BuildTableName(Schema, TableName)} WHERE {provider.BuildColumnName(LookupValueFieldName)} = {Common.GetDatabaseString(paramValues[0])}";
        }

        /// <summary>
        /// The single parameter name is paired with the given values by position.
        /// </summary>
        internal override void SetCommandParameters(IDbProvider provider, IDbCommand command, object[] paramValues)
        {
            GetProvider().SetParameterValues(command, new[] {provider.GetParameterName("paramValue")}, paramValues );
        }

        /// <summary>
        /// Stops at the first problem that makes later checks meaningless: no table name, an
        /// unreadable table, a missing result column name, an unsupported result type, a missing
        /// lookup column name or column, or an unsupported lookup type. A result column absent from
        /// the table, or a result type that cannot convert, is reported, but the lookup column is
        /// still checked.
        /// </summary>
        internal void VerifyLookupTable(MapperVerificationContext svc, int contextIndex, object contextType)
        {
            if (string.IsNullOrWhiteSpace(TableName))
            {
                var vm=
                        new VerificationMessage(string.Format(Localizable.Messages.LookupTableNameNotSpecifiedInMapForFieldP0_PleaseSelectALookupTable.Text,
                            DestinationFieldPath),
                            DestinationFieldPath, contextIndex, ContextType.Mapper);
                svc.Errors.Add(vm);
                return;
            }

            Table tableSchema = null;
            // The current timeouts are saved so the finally block can restore them, which also
            // happens when reading the schema fails and the catch returns.
            var prevConnectionTimeOut = DbInfo.ConnectionTimeOut;
            var prevCommandTimeOut = DbInfo.CommandTimeOut;
            try
            {
                var tableInfo = new TableInfo(TableName, Schema);
                // Short timeouts of 15s to connect and 5s per command keep verification from
                // hanging on a database that cannot be reached; they are set on the shared DbInfo,
                // and the previous values are restored afterwards.
                DbInfo.ConnectionTimeOut = 15;
                DbInfo.CommandTimeOut = 5;
                tableSchema = GetProvider().GetTableSchema(tableInfo, DbInfo);
            }
            catch (DbProviderException dbe)
            {
                var vm = new VerificationMessage(string.Format(Localizable.Messages.UnableToAccessLookupTableP0ForVerification_P1.Text, TableName,  dbe.Message),
                    DestinationFieldPath,
                    contextIndex, contextType)
                { ErrorInfo = new ErrorInfo(dbe) };
                svc.Errors.Add(vm);
                return;
            }
            finally
            {
                DbInfo.ConnectionTimeOut = prevConnectionTimeOut;
                DbInfo.CommandTimeOut = prevCommandTimeOut;
            }

            if (string.IsNullOrEmpty(ResultValueFieldName))
            {
                var vm = new VerificationMessage(string.Format(Localizable.Messages.OutputFieldCannotBeNull.Text),
                    DestinationFieldPath, contextIndex, contextType);
                svc.Errors.Add(vm);
                return;
            }

            if (tableSchema.Columns.IndexOf(ResultValueFieldName) < 0)
            {
                var vm = new VerificationMessage(string.Format(Localizable.Messages.ColumnP0DoesNotExistInLookupTableP1.Text, 
                    ResultValueFieldName, TableName),
                    DestinationFieldPath, contextIndex, contextType);
                svc.Errors.Add(vm);
            }
            else
            {
                // Records the result column's database type even if the conversion check that
                // follows fails; its system type must convert to the destination field type.
                var resultType = ResultValueDataType = tableSchema.Columns[ResultValueFieldName].DataType;
                var providerResultType = resultType;
                Type resultSystemType = null;
                try
                {
                    resultSystemType = providerResultType.GetSystemType();

                }
                catch (TransferException te)
                {
                    var vm = new VerificationMessage(string.Format(Localizable.Messages.UnsupportedDataTypeP0InLookupTableResultColumnP1.Text,
                        resultType, ResultValueFieldName),
                        DestinationFieldPath, contextIndex, contextType)
                    { ErrorInfo = new ErrorInfo(te) };
                    svc.Errors.Add(vm);
                    return;
                }

                if (!ValueConverter.IsConversionAllowed(resultSystemType, FieldType))
                {
                    var vm = new VerificationMessage(string.Format(Localizable.Messages.LookupMappingForTheDestinationFieldP0ConversionBetweenDataTypesP1AndP2IsNotAllowed.Text, 
                        DestinationFieldPath, resultSystemType.Name, FieldType.Name),
                        DestinationFieldPath, contextIndex, contextType);
                    svc.Errors.Add(vm);
                }
            }

            if (string.IsNullOrEmpty(LookupValueFieldName))
            {
                var vm = new VerificationMessage(string.Format(Localizable.Messages.LookupFieldCannotBeNull.Text),
                    DestinationFieldPath, contextIndex, contextType);
                svc.Errors.Add(vm);
                return;
            }

            if (tableSchema.Columns.IndexOf(LookupValueFieldName) < 0)
            {
                var vm = new VerificationMessage(string.Format(Localizable.Messages.ColumnP0DoesNotExistInLookupTableP1.Text, LookupValueFieldName, TableName),
                    DestinationFieldPath, contextIndex, contextType);

                svc.Errors.Add(vm);
                return;
            }

            // Source values are compared against this column, so the conversion checked runs from
            // the source type to the column's system type; the recorded type also types the
            // parameter in BuildCommand.
            var lookupType = LookupValueDataType = tableSchema.Columns[LookupValueFieldName].DataType;
            var providerLookupType = lookupType;
            Type lookupSystemType = null;
            try
            {
                lookupSystemType = providerLookupType.GetSystemType();
            }
            catch (TransferException te)
            {
                var vm = new VerificationMessage(string.Format(Localizable.Messages.UnsupportedDataTypeP0InLookupTableColumnP0.Text,
                    lookupType, LookupValueFieldName), DestinationFieldPath, contextIndex, contextType)
                { ErrorInfo = new ErrorInfo(te) };
                svc.Errors.Add(vm);
                return;
            }
            if (!ValueConverter.IsConversionAllowed(SourceType, lookupSystemType))
            {
                var vm = new VerificationMessage(string.Format(Localizable.Messages.LookupMapperForColumP0_ConversionBetweenDataTypesP1AndP2NotAllowed.Text, DestinationFieldPath,
                    SourceType.Name, lookupSystemType.Name),
                    DestinationFieldPath, contextIndex, contextType);
                svc.Errors.Add(vm);
            }
        }

        /// <summary>
        /// A null source writes null without a query; otherwise the retrieved value goes through
        /// ChangeType before being stored.
        /// </summary>
        public override void Process(IDataflowTask args, IDataObject obj = null)
        {
            var currSourceValue = GetSourceValue(args);
            if (currSourceValue == null)
            {
                args.Destination[DestinationFieldIndex] = null;
                return;
            }

            var value = RetrieveValue(currSourceValue, args);
            args.Destination[DestinationFieldIndex] = ChangeType(args.Source, value, args.Destination);
        }

        public override object Clone()
        {
            return new TableLookupMapper(this);
        }

        /// <summary>
        /// Clears cached results first so values read under earlier settings are not reused.
        /// IsValidated depends only on base verification, and the table is checked only when that
        /// added no errors.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex, object contextType)
        {
            LookupCache?.Clear();

            int prevErrors = context.Errors.Count;
            base.Verify(context, contextIndex, contextType);
            if (prevErrors == context.Errors.Count)
            {
                IsValidated = true;
                VerifyLookupTable(context as MapperVerificationContext, contextIndex, contextType);
            }
        }

        [XmlIgnore]
        public override string Detail => string.Format(Localizable.Strings.SourceFieldP0TableP1LookupColumnP2ResultColumnP3, SourceFieldPath, FullTableName, LookupValueFieldName, ResultValueFieldName);

        [XmlIgnore]
        public override string MapperType => Localizable.Strings.TableLookup;
    }
}
