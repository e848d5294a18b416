using System.Data;
using Selmerel.Core;
using Selmerel.Database;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Stands for a database provider that could not be loaded: it has no driver, so every use of
    /// the driver fails with the error that stopped the provider from loading.
    /// </summary>
    internal class NullDbProvider : DbProviderBase
    {
        public NullDbProvider(ErrorInfo errorInfo, DataProviderType providerType) : base(null)
        {
            ErrorInfo = errorInfo;
            _ProviderType = providerType;
        }

        /// <summary>
        /// The error that stopped the provider from loading; null when none was recorded yet.
        /// </summary>
        public ErrorInfo ErrorInfo { get; }

        protected override IDbProviderDriver Driver =>
            ErrorInfo == null ? base.Driver : throw new DbProviderException(ErrorInfo.Message);

        public override int MaxTableNameLength => 0;

        public override int MaxColumnNameLength => 0;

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
