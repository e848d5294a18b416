/*
 * Describes the OData primitive types as a schema table that maps each type name to a SqlDbType, a
 * CLR type and a CoreDbType, and turns those rows into a DbDataTypeList. The table is built once
 * per process by the base GetSchema calling FillTable. DataTypes builds its list from that same
 * cached table on first access.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Oql.Ado;

namespace Selmerel.OData.Ado
{
    public class ODataDataTypeSchema: BaseDataTypeSchema
    {
        private static readonly object _Locker = new object();
        /// <summary>
        /// These constants are the type-name strings stored in the first column of each row and
        /// later used as both Name and ProviderEnumName.
        /// </summary>
        internal const string Boolean = "Boolean";
        internal const string Byte = "Byte";
        internal const string Binary = "Binary";
        internal const string TimeOfDay = "TimeOfDay";
        internal const string Stream = "Stream";
        internal const string GeographyPoint = "GeographyPoint";
        internal const string DateTime = "DateTime";
        internal const string Double = "Double";
        internal const string Decimal = "Decimal";
        internal const string Guid = "Guid";
        internal const string Single = "Single";
        internal const string Int16 = "Int16";
        internal const string Int32 = "Int32";
        internal const string Int64 = "Int64";
        internal const string SByte = "SByte";
        internal const string String = "String";
        internal const string Date = "Date";
        internal const string Time = "Time";
        internal const string DateTimeOffset = "DateTimeOffset";
        internal const string Duration = "Duration";
        internal const string Image = "Image";

        /// <summary>
        /// Static, so one DataTable instance is returned to every caller of GetSchema on any
        /// instance.
        /// </summary>
        private static DataTable _CachedTable;
        private static DbDataTypeList _DataTypes;

        public static DbDataTypeList DataTypes
        {
            get
            {
                // After the first build, the list is returned without taking the lock.
                if (_DataTypes != null) return _DataTypes;
                LoadTypes();
                return _DataTypes;
            }
        }

        public override DataTable GetSchema()
        {
            return _CachedTable ??= base.GetSchema();
        }

        /// <summary>
        /// Each row's values are, in order, the type name, SqlDbType, CLR type and CoreDbType, and
        /// they must line up with the columns the base table defines.
        /// </summary>
        protected override void FillTable(DataTable table)
        {
            // "ImageThumbnail" is not built-in primitive type.
            // it is attribute over the above primitive type.
            table.Rows.Add(new object[] {Binary, SqlDbType.Binary, typeof(byte[]), CoreDbType.Binary});
            table.Rows.Add(new object[] { Stream, SqlDbType.Binary, typeof(byte[]), CoreDbType.Binary });
            table.Rows.Add(new object[] {Boolean, SqlDbType.Bit, typeof(bool), CoreDbType.Boolean});
            // Byte and SByte both map to SqlDbType.Char, CLR byte and CoreDbType.Char.
            table.Rows.Add(new object[] {Byte, SqlDbType.Char, typeof(byte), CoreDbType.Char});
            table.Rows.Add(new object[] { DateTime, SqlDbType.DateTime, typeof(DateTime), CoreDbType.DateTime });
            // Double keeps CLR double and CoreDbType.Double, while its SqlDbType is Decimal.
            table.Rows.Add(new object[] { Double, SqlDbType.Decimal, typeof(double), CoreDbType.Double });
            table.Rows.Add(new object[] { Decimal, SqlDbType.Decimal, typeof(decimal), CoreDbType.Decimal });
            table.Rows.Add(new object[] {Single, SqlDbType.Float, typeof(Single), CoreDbType.Single});
            table.Rows.Add(new object[] { Guid, SqlDbType.UniqueIdentifier, typeof(Guid), CoreDbType.Guid });
            table.Rows.Add(new object[] {Int16, SqlDbType.SmallInt, typeof(Int16), CoreDbType.Int16});
            table.Rows.Add(new object[] {Int32, SqlDbType.Int, typeof(int), CoreDbType.Int32});
            table.Rows.Add(new object[] {Int64, SqlDbType.BigInt, typeof(long), CoreDbType.Int64});
            table.Rows.Add(new object[] {SByte, SqlDbType.Char, typeof(byte), CoreDbType.Char});
            table.Rows.Add(new object[] {String, SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar});
            table.Rows.Add(new object[] { GeographyPoint, SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar });
            table.Rows.Add(new object[] {Date, SqlDbType.Date, typeof(DateTime), CoreDbType.Date});
            // Time and TimeOfDay carry TimeSpan values but use SqlDbType.VarChar, unlike Duration,
            // which uses SqlDbType.Time.
            table.Rows.Add(new object[] { Time, SqlDbType.VarChar, typeof(TimeSpan), CoreDbType.Time });
            table.Rows.Add(new object[] { TimeOfDay, SqlDbType.VarChar, typeof(TimeSpan), CoreDbType.Time });
            table.Rows.Add(new object[] {Duration, SqlDbType.Time, typeof(TimeSpan), CoreDbType.Time});
            table.Rows.Add(new object[] {DateTimeOffset, SqlDbType.DateTimeOffset, typeof(DateTimeOffset), CoreDbType.DateTimeOffset});
            table.Rows.Add(new object[] {Image, SqlDbType.Image, typeof(byte[]), CoreDbType.Blob});
        }

        private static void LoadTypes()
        {
            lock (_Locker)
            {
                // Runs under the static lock, and GetSchema here fills or reuses the shared cached
                // table.
                var schema = new ODataDataTypeSchema().GetSchema();
                var list = new DbDataTypeList();
                foreach(DataRow row in schema.Rows)
                    list.Add(CreateDbDataType(row));

                _DataTypes = list;

                BuildDefaultTypeSpecs();
            }
        }

        private static DbProviderDataType CreateDbDataType(DataRow row)
        {
            // The casts require the SQL_TYPE column to hold an int and CORE_DB_TYPE a string
            // matching a CoreDbType member name; Enum.Parse throws on any other name, and every
            // type is marked supported.
            var type = new DbProviderDataType {   Name = (string) row["TypeName"],
                                                  ProviderEnumName = (string) row["TypeName"],
                                                  CoreDbType = (CoreDbType) Enum.Parse(typeof(CoreDbType), (string) row["CORE_DB_TYPE"]),
                                                  IsSupported = true,
                                                  ProviderEnumValue = (int) row["SQL_TYPE"] };
            return type;
        }

        private static void BuildDefaultTypeSpecs()
        {
        }
    }
}
