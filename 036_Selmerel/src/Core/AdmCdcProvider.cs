/*
 * A change-capture provider that adds nothing to CdcProviderBase beyond passing its options
 * through.
 */
namespace Selmerel.Core
{
    /// <inheritdoc />
    public class AdmCdcProvider : CdcProviderBase
    {
        public AdmCdcProvider(CdcProviderOptions? options)
            : base(options)
        {
        }
    }
}
