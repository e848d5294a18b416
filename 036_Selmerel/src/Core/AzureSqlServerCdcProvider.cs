/*
 * Inherits all behaviour from SqlServerCdcProvider and adds nothing beyond forwarding options to
 * it.
 */
namespace Selmerel.Core
{
    /// <inheritdoc />
    public class AzureSqlServerCdcProvider : SqlServerCdcProvider
    {
        public AzureSqlServerCdcProvider(CdcProviderOptions? options)
            : base(options)
        {
        }
    }
}
