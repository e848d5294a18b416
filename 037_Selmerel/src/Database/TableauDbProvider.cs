using System.Data;
using Selmerel.Core;

namespace Selmerel.Database
{
    /// <summary>
    /// Tableau extract target: write only. Rows reach the extract file (DatabaseInfo.FilePath) through
    /// the driver's bulk copy, which rebuilds the file on each load; nothing is read back.
    /// </summary>
    public class TableauDbProvider : DbProviderBase
    {
        public TableauDbProvider(IDbProviderDriver driver)
            : base(driver)
        {
            Name = "Tableau";
            _ProviderType = DataProviderType.Tableau;
            CanRead = false;
            CanWrite = true;
            SupportsBulkInsert = true;
            SupportsArrayInsert = false;
        }

        public override int MaxTableNameLength => 255;

        public override int MaxColumnNameLength => 255;

        /// <summary>An extract is a file: there is no server port.</summary>
        public override int DefaultPort => 0;

        public override bool SupportsSequenceObjects => false;

        public override bool SupportsSystemGeneratedKeys => false;

        public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction,
            string table = null, string column = null)
        {
            return null;
        }
    }
}
