/*
 * Describes how to work with a generic ODBC driver: options for forming SQL, positions used when
 * reading table schema, and the names of fields in schema results. The System.ComponentModel
 * attributes give each property a display name, category and description, which property-grid
 * style editors show. The copy constructor copies one set of these settings into a new instance.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Core
{
    [Serializable]
    public class OdbcDriverAttributes
    {
        /// <summary>
        /// Leaves every member at its initializer: ODBC syntax, no table-name treatment, schema
        /// position 1, table position 2, file path position 0, and the three default field names.
        /// </summary>
        public OdbcDriverAttributes()
        {
        }

        /// <summary>
        /// Copies eleven members one by one. DataProviderForSqlSyntax and DateTimeConstantFormat
        /// are not copied, so the new object holds ODBC and null for them. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public OdbcDriverAttributes(OdbcDriverAttributes odbcDriverAttributes)
        {
            this.DriverName = odbcDriverAttributes.DriverName;
            this.ProviderName = odbcDriverAttributes.ProviderName;
            this.TableNameTreatment = odbcDriverAttributes.TableNameTreatment;
            this.StringQualifierForInsertAndUpdateStatements = odbcDriverAttributes.StringQualifierForInsertAndUpdateStatements;
            this.SupportsParameterizedQuery = odbcDriverAttributes.SupportsParameterizedQuery;
            this.TableSchemaFieldName = odbcDriverAttributes.TableSchemaFieldName;
            this.ColumnLengthFieldName = odbcDriverAttributes.ColumnLengthFieldName;
            this.DecimalDigitsFieldName = odbcDriverAttributes.DecimalDigitsFieldName;
            this.TableNamePositionForRestrictions = odbcDriverAttributes.TableNamePositionForRestrictions;
            FilePathPositionForRestrictions = odbcDriverAttributes.FilePathPositionForRestrictions;
            this.SchemaNamePositionForRestrictions = odbcDriverAttributes.SchemaNamePositionForRestrictions;
        }

        /// <summary>
        /// These two are public fields, not properties, so TypeDescriptor-based editors do not list
        /// them; both start as empty strings rather than null.
        /// </summary>
        public string DriverName = string.Empty;

        public string ProviderName = string.Empty;

        [System.ComponentModel.DisplayName("Data Provider to Use for SQL Generation")]
        [System.ComponentModel.Category("Query Formation")]
        [System.ComponentModel.Description("Data Provider that will be used to build SQL statements")]
        public DataProviderType DataProviderForSqlSyntax { get; set; } = DataProviderType.ODBC;

        [System.ComponentModel.DisplayName("Table Name Treatment")]
        [System.ComponentModel.Category("Query Formation")]
        [System.ComponentModel.Description("Text qualifier that makes a table name valid")]
        public TableNameTreatment TableNameTreatment { get; set; } = TableNameTreatment.None;

        [System.ComponentModel.DisplayName("String Column Name Treatment")]
        [System.ComponentModel.Category("Query Formation")]
        [System.ComponentModel.Description("Text qualifier makes the string a valid attribute")]
        public StringQualifierForInsertAndUpdateStatements StringQualifierForInsertAndUpdateStatements { get; set; }

        [System.ComponentModel.DisplayName("Parameterized Query Allowed")]
        [System.ComponentModel.Category("Query Formation")]
        [System.ComponentModel.Description("Indicates if the driver supports parameterized queries")]
        public bool SupportsParameterizedQuery { get; set; }

        [System.ComponentModel.DisplayName("Date time constant format")]
        [System.ComponentModel.Category("Query Formation")]
        [System.ComponentModel.Description("Format for date time constant")]
        public string DateTimeConstantFormat { get; set; }

        /// <summary>
        /// The three position settings give places in the restriction list. Schema defaults to 1
        /// and table to 2, while file path has no initializer and stays 0.
        /// </summary>
        [System.ComponentModel.DisplayName("Position of the Schema Name")]
        [System.ComponentModel.Category("Reading Table Schema")]
        [System.ComponentModel.Description(
             "Position of the Schema Name Attribute in the restrictions list while reading the table schema using the driver")]
        public int SchemaNamePositionForRestrictions { get; set; } = 1;

        [System.ComponentModel.DisplayName("Position of the Table Name")]
        [System.ComponentModel.Category("Reading Table Schema")]
        [System.ComponentModel.Description(
             "Position of the Table Name Attribute in the restrictions list while reading the table schema using the driver")]
        public int TableNamePositionForRestrictions { get; set; } = 2;

        [System.ComponentModel.DisplayName("Position of the File Path")]
        [System.ComponentModel.Category("Reading Table Schema")]
        [System.ComponentModel.Description(
             "Position of the File Path Attribute in the restrictions list while reading the table schema using the driver")]
        public int FilePathPositionForRestrictions { get; set; }

        /// <summary>
        /// These three name columns in the driver's schema result. They default to COLUMN_SIZE,
        /// DECIMAL_DIGITS and TABLE_SCHEMA and can be changed for drivers that use other names.
        /// </summary>
        [System.ComponentModel.DisplayName("Column Length Field Name")]
        [System.ComponentModel.Category("Interpreting Schema")]
        [System.ComponentModel.Description(
             "Name of the column (in the table schema obtained by the driver) that contains information about the table column name")]
        public string ColumnLengthFieldName { get; set; } = "COLUMN_SIZE";

        [System.ComponentModel.DisplayName("Decimal Digits Field Name")]
        [System.ComponentModel.Category("Interpreting Schema")]
        [System.ComponentModel.Description(
             "Name of the column (in the table schema obtained by the driver) that contains information about the decimal digits")]
        public string DecimalDigitsFieldName { get; set; } = "DECIMAL_DIGITS";

        [System.ComponentModel.DisplayName("Table Schema Field Name")]
        [System.ComponentModel.Category("Interpreting Schema")]
        [System.ComponentModel.Description(
             "Name of the column (in the table schema obtained by the driver) that contains information about the table schema or owner name")]
        public string TableSchemaFieldName { get; set; } = "TABLE_SCHEMA";
    }
}
