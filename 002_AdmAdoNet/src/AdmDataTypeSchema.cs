/*
 * Describes the data types of the data-model provider. FillTable adds one row per type name to the
 * table the base class lays out: SQL type, .NET type, core type and whether a length is required.
 * GetSchema keeps that table in a static cache. DataTypes builds a type list from those rows on
 * first use and adds default specs that map each generic data type to one of the type names.
 */
using Selmerel.Core;
using Selmerel.Oql.Ado;
using System;
using System.Data;

namespace Adm.Ado.Net
{
    public class AdmDataTypeSchema : BaseDataTypeSchema
    {
        /// <summary>
        /// These names appear as TYPENAME values in the schema rows and as DatabaseTypeName in the
        /// default specs, so both must use the same spelling.
        /// </summary>
        internal const string Boolean = "Boolean";
        internal const string Date = "Date";
        internal const string Decimal = "Decimal";
        internal const string Real = "Real";
        internal const string Integer = "Integer";
        internal const string Int16 = "Int16";
        internal const string String = "String";
        internal const string Guid = "Guid";
        internal const string TimeSpan = "TimeSpan";
        internal const string ByteArray = "ByteArray";
        internal const string Image = "Image";

        /// <summary>
        /// Column names that CreateDbDataType reads from each row. An indexer lookup fails if the
        /// base table uses different names.
        /// </summary>
        private const string TYPENAME = "TYPENAME";
        private const string CORE_DB_TYPE = "CORE_DB_TYPE";
        private const string SQL_TYPE = "SQL_TYPE";
        private const string Base64 = "Base64";
        private const string DateTimeOffset = "DateTimeOffset";
        private const string LENGTH_REQUIRED = "LENGTH_REQUIRED";

        /// <summary>
        /// Shared by every instance. The first GetSchema call fills it, and later calls return the
        /// same table.
        /// </summary>
        private static DataTable _CachedTable;
        private static DbDataTypeList _DataTypes;

        private static readonly object _Locker = new object();

        public static DbDataTypeList DataTypes
        {
            get
            {
                // The list is built lazily on first access.
                if (_DataTypes != null) return _DataTypes;
                LoadTypes();
                return _DataTypes;
            }
        }

        public override DataTable GetSchema()
        {
            // With ??, base.GetSchema runs only while the cache is still empty.
            return _CachedTable ?? (_CachedTable = base.GetSchema());
        }

        protected override void FillTable(DataTable table)
        {
            var rows = table.Rows;

            // DataRowCollection.Add assigns values in column order: type name, SQL type, .NET
            // type, core type, length-required flag. CreateDbDataType later parses the core-type
            // value by enum name and casts the SQL-type value to int.
            rows.Add(Boolean, SqlDbType.Bit, typeof(bool), CoreDbType.Boolean, false);
            rows.Add(Date, SqlDbType.DateTime, typeof(DateTime), CoreDbType.DateTime, false);
            rows.Add(Decimal, SqlDbType.Decimal, typeof(double), CoreDbType.Decimal, false);
            rows.Add(Real, SqlDbType.Float, typeof(double), CoreDbType.Single, false);
            rows.Add(Integer, SqlDbType.Int, typeof(int), CoreDbType.Int32, false);
            rows.Add(Int16, SqlDbType.Int, typeof(int), CoreDbType.Int16, false);
            rows.Add(String, SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar, true);
            rows.Add(Guid, SqlDbType.UniqueIdentifier, typeof(System.Guid), CoreDbType.Guid, false);
            // ByteArray appears in two rows: the Binary row here, which needs a length, and the
            // Image row below. Each becomes its own DbProviderDataType with the same Name.
            rows.Add(ByteArray, SqlDbType.Binary, typeof(byte[]), CoreDbType.Binary, true);
            rows.Add(ByteArray, SqlDbType.Image, typeof(byte[]), CoreDbType.Image, false);
            rows.Add(TimeSpan, SqlDbType.Time, typeof(System.TimeSpan), CoreDbType.Time, false);
            // Base64 uses the same SQL and core types as String but does not need a length.
            rows.Add(Base64, SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar, false);
            rows.Add(DateTimeOffset, SqlDbType.DateTimeOffset, typeof(System.DateTimeOffset), CoreDbType.DateTimeOffset, false);

        }

        private static void LoadTypes()
        {
            // The lock stops two threads from building the list at the same time.
            lock (_Locker)
            {
                var schema = new AdmDataTypeSchema();
                var dt = schema.GetSchema();
                // The field is assigned before the loop, so the DataTypes calls inside the loop
                // and in BuildDefaultTypeSpecs return this new list instead of starting a new
                // load.
                _DataTypes = new DbDataTypeList();

                foreach (DataRow row in dt.Rows)
                {
                    DataTypes.Add(CreateDbDataType(row));
                }

                BuildDefaultTypeSpecs();
            }
        }

        private static DbProviderDataType CreateDbDataType(DataRow row)
        {
            // Enum.Parse throws if the stored core type is not a CoreDbType member name.
            var coreDbType = (CoreDbType)Enum.Parse(typeof(CoreDbType), (string)row[CORE_DB_TYPE]);
            var lengthRequired = (bool)row[LENGTH_REQUIRED];

            // DataType and SystemType follow from the core type.
            var schemaRow = new DbProviderDataType
            {
                Name = (string)row[TYPENAME],
                ProviderEnumName = (string)row[TYPENAME],
                CoreDbType = coreDbType,
                IsSupported = true,
                ProviderEnumValue = (int)row[SQL_TYPE],
                IsLengthOrPrecisionRequired = lengthRequired,
                IsLengthOrPrecisionSupported = true,
                IsScaleSupported = true,
                MaxLengthOrPrecision = 8000
            };

            return schemaRow;
        }

        private static void BuildDefaultTypeSpecs()
        {
            var defaultTypeSpecs = DataTypes.DefaultDbTypes;

            // Maps each generic DataType to the provider type name it uses when no explicit type
            // is given.
            defaultTypeSpecs.Add(new DbTypeSpec
            {
                DataType = DataType.Integer,
                DatabaseTypeName = Integer
            });
            // A generic Decimal defaults to length 16 with 6 decimal places.
            defaultTypeSpecs.Add(new DbTypeSpec
            {
                DataType = DataType.Decimal,
                DatabaseTypeName = Decimal,
                Length = 16,
                DecimalLength = 6
            });
            defaultTypeSpecs.Add(new DbTypeSpec
            {
                DataType = DataType.Real,
                DatabaseTypeName = Real
            });
            defaultTypeSpecs.Add(new DbTypeSpec
            {
                DataType = DataType.Date,
                DatabaseTypeName = Date
            });
            defaultTypeSpecs.Add(new DbTypeSpec
            {
                DataType = DataType.DateTimeWithOffset,
                DatabaseTypeName = DateTimeOffset
            });
            defaultTypeSpecs.Add(new DbTypeSpec
            {
                DataType = DataType.Boolean,
                DatabaseTypeName = Boolean
            });
            // A generic String defaults to length 50.
            defaultTypeSpecs.Add(new DbTypeSpec
            {
                DataType = DataType.String,
                DatabaseTypeName = String,
                Length = 50
            });
            // A value of type Any falls back to String with length 50.
            defaultTypeSpecs.Add(new DbTypeSpec
            {
                DataType = DataType.Any,
                DatabaseTypeName = String,
                Length = 50
            });
            defaultTypeSpecs.Add(new DbTypeSpec
            {
                DataType = DataType.Date,
                DatabaseTypeName = Date
            });
            defaultTypeSpecs.Add(new DbTypeSpec
            {
                DataType = DataType.ByteArray,
                DatabaseTypeName = ByteArray
            });
            defaultTypeSpecs.Add(new DbTypeSpec
            {
                DataType = DataType.TimeSpan,
                DatabaseTypeName = TimeSpan
            });
            defaultTypeSpecs.Add(new DbTypeSpec
            {
                DataType = DataType.Guid,
                DatabaseTypeName = Guid
            });
            // Images use the ByteArray type name.
            defaultTypeSpecs.Add(new DbTypeSpec
            {
                DataType = DataType.Image,
                DatabaseTypeName = ByteArray
            });
            defaultTypeSpecs.Add(new DbTypeSpec
            {
                DataType = DataType.Base64,
                DatabaseTypeName = Base64
            });
        }
    }
}
