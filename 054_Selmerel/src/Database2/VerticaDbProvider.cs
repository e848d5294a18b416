using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;

namespace Selmerel.Database2
{
    /// <summary>
    /// Vertica provider. Identity and auto-increment columns report the last key assigned on the
    /// session through LAST_INSERT_ID().
    /// </summary>
    public class VerticaDbProvider : DbProviderBase
    {
        private const string VerticaObtainSystemGeneratedKeyStatement = "SELECT LAST_INSERT_ID()";

        public VerticaDbProvider(IDbProviderDriver driver)
            : base(driver)
        {
            Name = "Vertica";
            _ProviderType = DataProviderType.Vertica;
            CanRead = CanWrite = true;

            SupportsDatabaseList = false;
            CurrentDateSql = "SELECT CURRENT_TIMESTAMP";
            CurrentDateFunction = "CURRENT_TIMESTAMP";
            SupportsBulkInsert = false;
            SupportsArrayInsert = false;
            NeedsDatabaseForConnection = true;
        }

        public override int MaxTableNameLength => 128;

        public override int MaxColumnNameLength => 128;

        public override int DefaultPort => ConnectInfoMethods.GetDefaultPort(DataProviderType.Vertica);

        public override bool SupportsSequenceObjects => true;

        public override bool SupportsSystemGeneratedKeys => true;

        public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction,
            string table = null, string column = null)
        {
            try
            {
                // LAST_INSERT_ID() is per session, so it runs on the connection of the insert.
                using (var cmd = CreateCommand(VerticaObtainSystemGeneratedKeyStatement, connection, transaction))
                {
                    return Convert.ToInt64(ExecuteScalar(cmd));
                }
            }
            catch (FormatException ex)
            {
                throw new DbProviderException(Localizable.Messages.ErrorWhileConvertingKeyToInt64.Text, ex);
            }
        }
    }
}
