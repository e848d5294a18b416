/*
 * Provides the profile view engine. Built from a transfer setting, it restores its view type from
 * the "ProfileViewType" custom property or defaults to SourceProfile, and its caption reports
 * RecordCount and the last run's duration.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.UiSupport
{
    using static Selmerel.Localization.Localizable;

    public class DataProfileEngine : DataViewEngineBase
    {
        public int RecordCount;

        public DataProfileEngine(TransferSetting setting) : base(setting)
        {
            if (this.CurrentViewType == DataViewType.Unknown)
            {
                this.CurrentViewType = DataViewType.SourceProfile;
            }
        }

        protected override string CustomPropertyName => "ProfileViewType";

        public override string Caption
        {
            get
            {
                return string.Format(Messages.QuickProfileP0Records_DurationP1.Text, RecordCount.ToString("###,###,###,###"), Duration);
            }
        }

        /// <summary>
        /// Returns null here, so this class produces no profile data of its own.
        /// </summary>
        protected override AObject GetData()
        {
            return null;
        }

        protected override string GetVisualizeData() => throw new NotSupportedException();
    }
}
