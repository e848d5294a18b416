/*
 * Looks up one value in a database table by matching several table columns against values taken
 * from the source record, and writes it into the destination field. Verification reads the lookup
 * table's schema and stores each input column's data type and .NET type on its LookupInputColumn
 * entry. Processing converts source values with those stored types, so Verify has to run before
 * Process. Process gathers the values in Columns order and passes them to the inherited
 * RetrieveValue. The query builders produce literal-value SQL, a parameterized command whose
 * parameters are named after the columns, or an unfiltered select of the output and key columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using System.Xml.Serialization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Data.Common;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Maps data from a database table, using multiple source to multiple destination columns
    /// By constructing a where clause from all the maps, and picking up the value of one column from the result
    /// </summary>
    [Serializable]
    public class MultiColumnLookupMapper : DbLookupMapperBase
    {
        /// <summary>
        /// Parameterless constructor, which XmlSerializer needs to create the mapper when it reads
        /// the attributes back.
        /// </summary>
        public MultiColumnLookupMapper()
        {
        }

        /// <summary>
        /// Clone constructor
        /// </summary>
        /// <param name="source"></param>
        public MultiColumnLookupMapper(MultiColumnLookupMapper source) : base(source)
        {
            Schema = source.Schema;
            TableName = source.TableName;
            OutputColumnName = source.OutputColumnName;
            // Each input column is copied through its own clone constructor, so the clone's list
            // can be edited without touching the source. The copies carry only Name and
            // LookupFieldName, and VerifyInputColumn fills in their types again.
            foreach (var column in source.Columns)
            {
                Columns.Add(new LookupInputColumn(column));
            }
        }

        /// <summary>
        /// Schema of the lookup table
        /// </summary>
        [XmlAttribute]
        public string Schema;

        /// <summary>
        /// Name of the lookup table
        /// </summary>
        [XmlAttribute]
        public string TableName;

        /// <summary>
        /// Schema.Table 
        /// </summary>
        public string FullTableName
        {
            get
            {
                // For example, Schema "sales" and TableName "Orders" give "sales.Orders", while a
                // null or empty Schema gives just "Orders".
                if(!string.IsNullOrEmpty(Schema))
                    return Schema + "." + TableName;

                return TableName;
            }
        }

        private string _OutputColumnName;

        /// <summary>
        /// Output column name for the value to map to DestinationFieldName field
        /// </summary>
        [XmlAttribute]
        public string OutputColumnName
        {
            get { return _OutputColumnName; }
            set 
            {
                _OutputColumnName = value; 
            }
        }

        /// <summary>
        /// Starts as an empty list, so a newly built mapper has a non-null Columns.
        /// </summary>
        private LookupInputColumnList _Columns = new LookupInputColumnList();

        /// <summary>
        /// List of fields to perform the lookup on
        /// </summary>
        public LookupInputColumnList Columns
        {
            get { return _Columns; }
            set { _Columns = value; }
        }

        internal override int NumberOfFields
        {
            get
            {
                // Never reports fewer than one field, so an empty Columns list still counts as 1.
                if(Columns.Count == 0)
                    return 1;

                return Columns.Count;
            }
        }

        /// <summary>
        /// Detail of mapper for UI
        /// </summary>
        [XmlIgnore]
        public override string Detail
        {
            get
            {
                // After the table and output column text, each input column is listed as "Name :
                // LookupFieldName", comma separated. For columns Code from Src.Code and Region
                // from Src.Region the list reads "Code : Src.Code, Region : Src.Region", followed
                // by a literal closing brace.
                var result = string.Format(Strings.TableP0_OutputColumnP1, TableName, OutputColumnName);

                result += Strings.Columns;

                var columns = string.Empty;
                foreach (var column in Columns)
                {
                    if (columns != string.Empty)
                        columns += ", ";

                    columns += column.Name + " : " + column.LookupFieldName;
                }


                result += columns;

                result += "}";

                return result;
            }
        }

        /// <summary>
        /// Mapper type for UI
        /// </summary>
        [XmlIgnore]
        public override string MapperType => Strings.MultipleColumnLookup;

        public override object Clone()
        {
            return new MultiColumnLookupMapper(this);
        }

        internal override string BuildAccessQuery(IDbProvider provider, object[] parameterValues)
        {
            // Embeds the values as literal SQL text rather than as parameters. parameterValues is
            // read by the same index as Columns, so it must hold at least Columns.Count values in
            // the order GetFieldValues produces them. For columns A and B the condition reads A =
            // <text of value 0> AND B = <text of value 1>, with names formatted by the provider
            // and values rendered by Common.GetDatabaseString.
            var result = $"SELECT {provider.BuildColumnName(OutputColumnName)} FROM {provider.BuildTableName(Schema, TableName)} WHERE ";
            var first = true;
            for (var idx = 0; idx < Columns.Count; idx++)
            {
                var column = Columns[idx];
                if(first)
                    first = false;
                else
                    result += " AND ";

                result += provider.BuildColumnName(column.Name) + " = " + Common.GetDatabaseString(parameterValues[idx]);
            }

            return result;
        }

        private object[] GetFieldValues(IDataflowTask args)
        {
            // Builds one value per input column in Columns order. BuildAccessQuery and
            // SetCommandParameters both rely on that order to pair values with column names.
            var values = new object[Columns.Count];
            for (var i = 0; i < Columns.Count; i++)
            {
                try
                {
                    // Takes the segment after the first dot, so "Source.CustomerId" reads the
                    // source field "CustomerId". A name with no dot raises
                    // IndexOutOfRangeException, which the catch below reports like any other read
                    // failure.
                    var fieldName = Columns[i].LookupFieldName.Split('.')[1];
                    // Converts to the Type that VerifyInputColumn stored. If verification has not
                    // set it, Convert.ChangeType throws for the null type and the record fails
                    // here.
                    values[i] = Convert.ChangeType(args.Source.GetValue(fieldName), Columns[i].Type);
                }
                catch (Exception e)
                {
                    // The first failing column logs a mapping message against the destination
                    // field, marks the record as Error and aborts with a MapperRecordException
                    // wrapping the cause, so later columns are not read.
                    var message = string.Format(Messages.ErrorInGettingFieldValueForTheLookupP0_P1.Text, e.Message, Columns[i].LookupFieldName);
                    args.Destination.Messages.Add(new LogMessageInfo(DestinationFieldIndex, DestinationFieldPath, message, ProcessingStep.Mapping));
                    args.Destination.RecordStatus = RecordStatus.Error;

                    throw new MapperRecordException(args.Destination, e);
                }
            }
            return values;
        }

        internal override void SetCommandParameters(IDbProvider provider, IDbCommand command, object[] paramValues)
        {
            // Parameter names are the lookup column names in list order, the same names
            // BuildCommand uses for its markers, and they are paired by position with paramValues.
            var names = new string[Columns.Count];
            for (var i = 0; i < Columns.Count; i++)
            {
                names[i] = Columns[i].Name;
            }

            provider.SetParameterValues(command, names, paramValues);
        }

        /// <summary>
        /// Lookup and map value
        /// </summary>
        /// <param name="args"></param>
        /// <param name="obj"></param>
        public override void Process(IDataflowTask args, IDataObject obj = null)
        {
            // GetFieldValues throws rather than returning partial values, so one bad source value
            // stops this mapper for the whole record.
            var values = GetFieldValues(args);

            if (values == null)
                return;

            // RetrieveValue is inherited and receives the values in Columns order.
            var recordValue = RetrieveValue(values, args);

            // A null lookup result leaves the destination field as it was; any other result goes
            // through ChangeType before it is assigned at DestinationFieldIndex.
            if (recordValue != null)
                args.Destination[DestinationFieldIndex] = ChangeType(args.Source, recordValue, args.Destination);
        }


        /// <summary>
        /// Verify Multi Lookup including the table defined
        /// </summary>
        /// <param name="context"></param>
        /// <param name="contextIndex"></param>
        /// <param name="contextType"></param>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Drops any cached lookup results before the settings are checked, so values found
            // under an earlier configuration are not served afterwards.
            LookupCache?.Clear();
            base.Verify(context, contextIndex, contextType);

            //Do not proceed if other verifications already have errors
            if (context.Errors.Count > 0)
                return;

            // Besides reporting errors, this step fills in each input column's DataType and Type,
            // which Process and BuildCommand read later.
            VerifyLookupTable(context, contextIndex);
        }

        internal void VerifyLookupTable(VerificationContext svc, int contextIndex)
        {
            //verify other values
            if (string.IsNullOrWhiteSpace(TableName))
            {
                // A missing table name ends the check here, because no schema can be read without
                // it.
                var errorMessage = new VerificationMessage(
                    string.Format(Messages.LookupTableNameNotSpecifiedInMapForFieldP0_PleaseSelectALookupTable.Text, DestinationFieldPath), DestinationFieldPath, contextIndex, ContextType.Mapper);
                svc.Errors.Add(errorMessage);
                return;
            }

            Table table = null;
            try
            {
                var tableInfo = new TableInfo(TableName, Schema);
                // Only a DbProviderException becomes a verification error; any other exception
                // from reading the schema propagates out of Verify.
                table = GetProvider().GetTableSchema(tableInfo, DbInfo);
            }
            catch (DbProviderException dbe)
            {
                var errorMessage = new VerificationMessage(
                    string.Format(Messages.UnableToAccessLookupTableP0ForVerification_P1.Text, TableName, dbe.Message), DestinationFieldPath, contextIndex, ContextType.Mapper) { ErrorInfo = new ErrorInfo(dbe) };
                svc.Errors.Add(errorMessage);
                return;
            }

            // Each input column is checked against the fetched schema, then the output column, and
            // errors accumulate rather than stopping at the first one.
            foreach (var column in Columns)
            {
                if (table.Columns.IndexOf(column.Name) < 0)
                {
                    var errorMessage = new VerificationMessage(
                        string.Format(Messages.ColumnP0DoesNotExistInLookupTableP1.Text, column.Name, TableName), DestinationFieldPath, contextIndex, ContextType.Mapper);
                    svc.Errors.Add(errorMessage);
                }

                VerifyInputColumn(svc, contextIndex, table, column);
            }

            VerifyResultColumn(svc, contextIndex, table, OutputColumnName);
        }

        // Validates the result column of a lookup mapper.
        // Verifies the data type compatibility between the result column and the table column,
        // Ensures the result column exists in the table columns,
        // Checks if data type conversion between Result column data type and FieldType is possible.
        // If any compatibilty issue arises, then we logs respective message in VerificationContext.
        private void VerifyResultColumn(VerificationContext svc, int contextIndex, Table table, string columnName)
        {
            if (String.IsNullOrEmpty(columnName))
            {
                var resultColIsNull = new VerificationMessage(Messages.ResultColumnCannotBeNull.Text, DestinationFieldPath, contextIndex, ContextType.Mapper);
                svc.Errors.Add(resultColIsNull);
                return;
            }
            
            if (table.Columns.IndexOf(columnName) < 0)
            {
                var resultColNotInTable = new VerificationMessage(
                    string.Format(Messages.ColumnP0DoesNotExistInLookupTableP1.Text, columnName, TableName), 
                    DestinationFieldPath, contextIndex, ContextType.Mapper);
                svc.Errors.Add(resultColNotInTable);
                return;
            }

            // At this point the column is known to exist, so its schema DataType can be mapped to
            // a .NET type for the conversion check.
            var tableDataType = table.Columns[columnName].DataType;
            var tableColDataType = tableDataType;

            Type tableColSystemType = null;
            try
            {
                tableColSystemType = tableColDataType.GetSystemType();
            }
            catch (TransferException e)
            {
                var tCore = new VerificationMessage(
                    string.Format(Messages.UnsupportedDataTypeP0InLookupTableFieldP0ForTableP1.Text, tableDataType, columnName, TableName), 
                    DestinationFieldPath, contextIndex, ContextType.Mapper
                ) 
                { ErrorInfo = new ErrorInfo(e) };
                
                svc.Errors.Add(tCore);
                
                return;
            }

            // FieldType is the destination field's type, inherited from the base class. An
            // incompatible pair records an error and is the last check for this column.
            if (!ValueConverter.IsConversionAllowed(tableColSystemType, FieldType))
            {
                var incompatibleDataTypes = new VerificationMessage(
                    string.Format(Messages.LookupMapperForColumnP0InTableP1_ConversionBetweenDataTypesP2AndP3NotAllowed.Text, DestinationFieldPath, columnName, 
                        tableColSystemType.Name, FieldType.Name), DestinationFieldPath, contextIndex, ContextType.Mapper);
                svc.Errors.Add(incompatibleDataTypes);
            }
        }

        // Validates the input column of a lookup mapper.
        // Verifies that the input column name and source column are not empty,
        // Ensures the input column exists in the table,
        // Checks data type conversion between table column and input column data type.
        private void VerifyInputColumn(VerificationContext svc, int contextIndex, Table table, LookupInputColumn column)
        {
            // The checks run in order and each failure returns, so a column gets at most one of
            // the first three errors.
            if (String.IsNullOrEmpty(column.Name))
            {
                var iCNull = new VerificationMessage(
                    string.Format(Messages.InputColumnCannotBeNullInMulticolumnLookupForFieldPo.Text, DestinationFieldPath), DestinationFieldPath, contextIndex, ContextType.Mapper);
                svc.Errors.Add(iCNull);
                return;
            }
            
            if (String.IsNullOrEmpty(column.LookupFieldName))
            {
                var iCVNull = new VerificationMessage(
                    string.Format(Messages.InputValueCannotBeNullForP0InMulticolumnLookupForFieldP1.Text, column.Name, DestinationFieldPath), DestinationFieldPath, contextIndex, ContextType.Mapper);
                svc.Errors.Add(iCVNull);
                return;
            }

            if (table.Columns.IndexOf(column.Name) < 0)
            {
                var errorMessage = new VerificationMessage(
                    string.Format(Messages.ColumnP0DoesNotExistInLookupTableP1.Text, column.Name, TableName), DestinationFieldPath, contextIndex, ContextType.Mapper);
                svc.Errors.Add(errorMessage);
                return;
            }

            var tableColDataType = table.Columns[column.Name].DataType;
            // Stores the schema type on the column. BuildCommand declares parameter types from it,
            // and GetFieldValues converts with the Type set next.
            column.DataType = tableColDataType;

            try
            {
                // If the table type has no .NET equivalent, DataType keeps the value just assigned
                // and Type keeps whatever it held before.
                column.Type = column.DataType.GetSystemType();
            }
            catch (TransferException e)
            {
                var errorMessage = new VerificationMessage(
                    string.Format(Messages.UnsupportedDataTypeP0InLookupTableColumnP1.Text, tableColDataType, column.Name), DestinationFieldPath, contextIndex, ContextType.Mapper) { ErrorInfo = new ErrorInfo(e) };
                svc.Errors.Add(errorMessage);
            }
        }

        internal override IDbCommand BuildAccessCommand(IDbProvider provider)
        {
            // Returns the provider's command as created, with no SQL or parameters added here.
            var command = provider.CreateCommand();

            return command;
        }

        protected override string BuildRetrieveAllSql(IDbProvider provider)
        {
            // Selects the output column first, then every lookup column in list order, with no
            // WHERE clause. For output Id and columns Code and Region the text is "SELECT Id ,
            // Code, Region", then a newline and FROM the schema-qualified table, with each name
            // formatted by the provider.
            var sqlToFetchAllPrimaryKeyValues = $"SELECT {provider.BuildColumnName(OutputColumnName)} ";

            foreach (var column in Columns)
            {                
                sqlToFetchAllPrimaryKeyValues += ", " + provider.BuildColumnName(column.Name);
            }

            sqlToFetchAllPrimaryKeyValues += $"\nFROM {provider.BuildTableName(Schema, TableName)} ";
            
            return sqlToFetchAllPrimaryKeyValues;
        }

        internal override IDbCommand BuildCommand(IDbProvider provider)
        {
            // Parameterized counterpart of BuildAccessQuery. Each lookup column is compared to a
            // marker named after that column, and the comparisons are joined with "and", so
            // SetCommandParameters can supply values under the same names.
            var builder = "Select " + provider.BuildColumnName(OutputColumnName);
            builder += " from " + provider.BuildTableName(Schema, TableName) + " where ";
            var first = true;
            foreach (var column in Columns)
            {
                if (first)
                    first = false;
                else
                    builder += " and ";

                builder += provider.BuildColumnName(column.Name) + " = " + provider.GetParameterMarker(column.Name);
            }

            var command = provider.CreateCommand(builder);
            // Declares each parameter's type from the column's DataType, which stays
            // DataType.Unknown until verification has read the schema.
            foreach (var column in Columns)
            {
                provider.AddParameterType(command, provider.GetParameterName(column.Name), column.DataType);
            }

            return command;
        }
    }

    /// <summary>
    /// Input column maps a destination column to the lookup field
    /// </summary>
    [Serializable]
    public class LookupInputColumn
    {
        /// <summary>
        /// Parameterless constructor used when XmlSerializer reads the column list back.
        /// </summary>
        public LookupInputColumn()
        {
        }

        /// <summary>
        /// Clone constructor
        /// </summary>
        /// <param name="source"></param>
        public LookupInputColumn(LookupInputColumn source)
        {
            // Copies only the serialized settings, so Type and DataType start unset on the copy.
            Name = source.Name;
            LookupFieldName = source.LookupFieldName;
        }

        /// <summary>
        /// Destination field name to map to the LookupField
        /// </summary>
        [XmlAttribute]
        public string Name;

        private string _LookupFieldName;

        /// <summary>
        /// Field to lookup on
        /// </summary>
        [XmlAttribute]
        public string LookupFieldName
        {
            get { return _LookupFieldName; }
            set { _LookupFieldName = value; }
        }

        /// <summary>
        /// Type is excluded from XML and JSON and DataType from XML, so after loading both stay
        /// empty until VerifyInputColumn sets them from the lookup table schema.
        /// </summary>
        private Type _Type;
        private DataType _DataType = DataType.Unknown;

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public Type Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        [XmlIgnore]
        public DataType DataType
        {
            get
            {
                // Once Type is set, every read recalculates DataType from it and caches the
                // result, overriding any value given to the setter. Without a Type, the stored
                // value is returned, initially Unknown.
                if (_Type != null)
                {
                    _DataType = _Type.GetDataTypeForNetType();
                }
                return _DataType;
            }
            set { _DataType = value; }
        }

    }

    /// <summary>
    /// Named list type for the Columns property, marked serializable like its items.
    /// </summary>
    [Serializable]
    public class LookupInputColumnList : List<LookupInputColumn>
    {
    }
}
