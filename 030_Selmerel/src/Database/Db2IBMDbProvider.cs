/*
 * Adapts the DB2 provider to a driver whose table restrictions put the database in the first slot
 * and the schema and table name in the next two. Its column restrictions use schema then name. It
 * also names a column-size field for character lengths and rewraps any failure of the inherited
 * identity lookup.
 */
using System;
using System.Data;
using Selmerel.Core;

namespace Selmerel.Database
{
    public class Db2IBMDbProvider : Db2DbProvider
    {
        public Db2IBMDbProvider(IDbProviderDriver driver) : base(driver)
        {
            SupportsArrayInsert = false;
            _ProviderType = DataProviderType.DB2;
        }

        public override DataProviderType SqlProvider => DataProviderType.DB2IBM;

        protected override string DataTypeColumnName => "TYPE_NAME";

        protected override string NumericPrecisionColumnName => "COLUMN_SIZE";

        protected override string NumericScaleColumnName => "DECIMAL_DIGITS";

        protected override string MaxCharacterSizeColumnName => "COLUMN_SIZE";

        /// <summary>
        /// Builds four slots. When tableInfo is given, [1] holds the schema and [2] the table name,
        /// both uppercased. Otherwise only [0] gets the uppercased database name, and info must
        /// then be non-null. This layout differs from the base class's three-slot array.
        /// </summary>
        public override string[] GetTableListRestrictions(DatabaseInfo info, TableInfo tableInfo)

        {
            var result = new string[4];
            if (tableInfo != null)
            {
                if (string.IsNullOrEmpty(tableInfo.Schema))
                    result[1] = null;
                else
                    result[1] = tableInfo.Schema.ToUpper();

                if (!string.IsNullOrEmpty(tableInfo.Name))
                {
                    result[2] = tableInfo.Name.ToUpper();
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(info.Database))
                    result[0] = info.Database.ToUpper();
            }

            return result;
        }

        /// <summary>
        /// Passes only the connection and transaction on. Any exception, including the base's
        /// DbProviderException, is wrapped in a new DbProviderException whose ErrorContext records
        /// the connection and whether it is a repository connection.
        /// </summary>
        public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction, string table = null, string column = null)
        {
            try
            {
                return base.GetSystemGeneratedKey(connection, transaction);
            }
            catch (Exception ex)
            {
                var context = new DbProviderErrorContext(ex, connection, null, IsRepositoryConnection(connection))
                {
                    Message = string.Format(Localization.Localizable.Messages.ErrorWhileObtainingSystemDefinedKey.Text + ex.Message)
                };
                throw new DbProviderException(context.Message, ex) { ErrorContext = context };
            }
        }

        /// <summary>
        /// Slot 0 holds the schema and slot 1 the name, both uppercased, matching what
        /// GetColumnSchema reads; tableInfo must not be null.
        /// </summary>
        public override string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo info, TableInfo tableInfo)
        {
            var result = new string[3];
            if (!string.IsNullOrEmpty(tableInfo.Schema))
                result[0] = tableInfo.Schema.ToUpper();

            if (!string.IsNullOrEmpty(tableInfo.Name))
            {
                result[1] = tableInfo.Name.ToUpper();
            }

            return result;
        }
    }
}
