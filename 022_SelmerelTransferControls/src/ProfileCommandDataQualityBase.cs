/*
 * Abstract profile command base that also carries a data quality viewer.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal abstract class ProfileCommandDataQualityBase : ProfileCommandBase
    {
        public DataQualityProfileWPF DataQualityViewer { get; set; }
    }
}
