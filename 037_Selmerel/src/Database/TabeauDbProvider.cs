/*
 * Writes bulk-inserted rows into a Tableau extract file and maps .NET types to Tableau column
 * types. The driver's bulk copy reads the source through GetDataReader and defines one column per
 * schema row using DataTypeHelper. It then converts each value by its runtime type code into a
 * Row, which is inserted into a single table. The extract path comes from the DatabaseInfo's
 * FilePath.
 */
using System;
using Tableau;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using Selmerel.Packaging;
using Tableau.Ado.Net;
using System.Linq;
using Selmerel.Core.Files;
using Selmerel.Localization;
using TableauType = Tableau.Type;

namespace Selmerel.Database
{
    [DbProvider(FactoryName: "Tableau", DataProviderType: DataProviderType.Tableau, DisplayName: "Tableau", FactoryLocationType = DbProviderFactoryLocationType.ModuleFolder, IsRemotable = false)]
    public  class TableauDbProviderDriver : DbProviderDriverBase
    {
        /// <summary>
        /// Name of the only table each bulk copy adds to the extract.
        /// </summary>
        private const string DefaultExtractName = "Extract";

        public TableauDbProviderDriver() : base(LoadTableauTypes(), new TableauDbProviderFactory())
        {
            LoadTableauTypes();
        }

        /// <summary>
        /// Reads this library's DataTypeSchema table and turns each row into a DbProviderDataType
        /// through LINQ; an unknown CORE_DB_TYPE name throws.
        /// </summary>
        private static DbDataTypeList LoadTableauTypes()
        {            
           DataTable dataTypesSchema = DataTypeSchema.GetSchema();
           DbDataTypeList list = new DbDataTypeList();

           list.AddRange(dataTypesSchema.Rows.Cast<DataRow>().Select(row => CreateDbDataType(row)));

           return list;
        }

		private static DbProviderDataType CreateDbDataType(DataRow row)
		{
			return new DbProviderDataType()
			{
				Name = (string)row["TypeName"],
				ProviderEnumName = (string)row["TypeName"],
				CoreDbType = (CoreDbType)Enum.Parse(typeof(CoreDbType), (string)row["CORE_DB_TYPE"]),
				IsSupported = true,
				ProviderEnumValue = (int)row["SQL_TYPE"],
			};
		}

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new TableauConnectionStringBuilder();
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new TableauDbProvider(this);
        }

        /// <summary>
        /// Returns an empty array for any rowCount without using the command.
        /// </summary>
        public override RowStatus[] ExecuteArrayBindCommand(System.Data.IDbCommand command, int rowCount)
        {
            return new RowStatus[0];
        }


        public override void ExecuteBulkCopyCommand(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options)
        {
            try
            {
                // A file already at FilePath is deleted before the extract is created there, so
                // the new file holds only the rows from this reader.
                var extractFileName = options.DbInfo.FilePath;

				FSItem extractFileInfo = FilePath.GetFileInfo(extractFileName);
                if (extractFileInfo.Exists)
					FilePath.DeleteFile(extractFileInfo.FullName, null);

                // When the using blocks close, including on failure, the reader, table definition
                // and extract are disposed in reverse order of creation.
                using (Extract extract = new Extract(extractFileName))
                {
                    using (TableDefinition tableDefinition = new TableDefinition())
                    {
                        using (IDataReader dataReader = GetDataReader(options))
                        {
                            // Columns are defined in schema-row order, which follows the reader's
                            // ordinals, so the columnIndex passed to the Row setters below matches
                            // the definition.
                            DataTable schemaTable = dataReader.GetSchemaTable();
                            
                            foreach (DataRow schemaRow in schemaTable.Rows)
                            {
                                // Schema column 0 is taken as the name and the DataType column
                                // gives the type name, for example "Int64".
                                tableDefinition.AddColumn(schemaRow[0] as string, DataTypeHelper.GetTableauType(((System.Type)schemaRow["DataType"]).Name));
                            }

                            var table = extract.AddTable(DefaultExtractName, tableDefinition);

                            var columnCount = tableDefinition.GetColumnCount();

                            while (dataReader.Read())
                            {
                                // A new Row is made for each record. Cells whose value is DBNull
                                // are never set.
                                var row = new Row(tableDefinition);

                                for (int columnIndex = 0; columnIndex < dataReader.FieldCount; columnIndex++)
                                {
                                    var type = dataReader[columnIndex].GetType();
                                    // Nulls are detected by type name. Every other value is
                                    // written according to its own runtime TypeCode, not the
                                    // schema's DataType.
                                    if (type.Name != "DBNull")
                                        switch (System.Type.GetTypeCode(type))
                                        {
                                            case TypeCode.Int32:
                                                row.SetInteger(columnIndex, Convert.ToInt32(dataReader[columnIndex]));
                                                break;
                                            case TypeCode.Int64:
                                                // Int64 is written as a long integer.
                                                row.SetLongInteger(columnIndex, Convert.ToInt64(dataReader[columnIndex]));
                                                break;
                                            case TypeCode.String:
                                                row.SetString(columnIndex, dataReader[columnIndex] + "");
                                                break;
                                            // DateTime is stored as text from its default
                                            // ToString, which uses the current culture. This
                                            // matches the UnicodeString column that DataTypeHelper
                                            // defines for it.
                                            case TypeCode.DateTime:
                                                row.SetString(columnIndex, dataReader[columnIndex] + "");
                                                break;
                                            case TypeCode.Boolean:
                                                row.SetBoolean(columnIndex, Convert.ToBoolean(dataReader[columnIndex]));
                                                break;
                                            case TypeCode.Double:
                                                row.SetDouble(columnIndex, Convert.ToDouble(dataReader[columnIndex]));
                                                break;
                                            // Decimal is converted to double, so digits beyond
                                            // double precision are lost; for example, 12.5m is
                                            // stored as 12.5.
                                            case TypeCode.Decimal:
                                                row.SetDouble(columnIndex, Convert.ToDouble(dataReader[columnIndex]));
                                                break;
                                            // Other type codes fall back to text. A float
                                            // (System.Single) value is written with SetString, and
                                            // its column, named "Single", falls to
                                            // DataTypeHelper's default UnicodeString as well.
                                            default:
                                                row.SetString(columnIndex, dataReader[columnIndex] + "");
                                                break;
                                        }
                                }

                                table.Insert(row);
                            }
                        }

                    }

                    
                }
            }
            catch (Exception ex)
            {
                // Every exception in the copy is rewrapped. The localized message is formatted
                // with options.TableName first, then the original message.
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorExecutingBulkInsertIntoTableP0_P1.Text, options.TableName, ex.Message), ex);
            }
        }


    }

    /// <summary>
    /// Maps the Name of a .NET type, as found in a reader schema's DataType column, to a Tableau
    /// column type.
    /// </summary>
    internal class DataTypeHelper
    {

        /// <summary>
        /// Both Int32 and Int64 become Integer, DateTime becomes UnicodeString, and Decimal,
        /// Double, "Real" and "Float" become Double. Char maps to CharString, and any unlisted name
        /// such as "Int16" or "Guid" maps to UnicodeString.
        /// </summary>
        public static TableauType GetTableauType(string type)
        {
            TableauType returnType;
            switch (type)
            {

                case "Int32":
                    returnType = TableauType.Integer;
                    break;
                case "Int64":
                    returnType = TableauType.Integer;
                    break;
                case "String":
                    returnType = TableauType.UnicodeString;
                    break;
                case "Boolean":
                    returnType = TableauType.Boolean;
                    break;
                case "DateTime":
                    returnType = TableauType.UnicodeString;
                    break;
                case "Double":
                    returnType = TableauType.Double;
                    break;
                case "Decimal":
                    returnType = TableauType.Double;
                    break;
                case "Real":
                    returnType = TableauType.Double;
                    break;
                case "Float":
                    returnType = TableauType.Double;
                    break;
                case "Char":
                    returnType = TableauType.CharString;
                    break;
                default:
                    returnType = TableauType.UnicodeString;
                    break;
            }

            return returnType;
        }
    }
}
