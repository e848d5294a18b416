/*
 * Provides the data quality statistics view engine. It restores its view type from
 * "DataQualityViewType" or defaults to SourceDataQuality; GetData returns null and visualization
 * is unsupported.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.UiSupport
{
    public class DataQualityEngine : DataViewEngineBase
    {
        public int RecordCount;

        public DataQualityEngine(TransferSetting setting) : base(setting)
        {
            if (CurrentViewType == DataViewType.Unknown)
            {
                CurrentViewType = DataViewType.SourceDataQuality;
            }
        }

        protected override string CustomPropertyName => "DataQualityViewType";

        public override string Caption
        {
            get
            {
                // Every type other than SourceDataQuality is labelled Destination, including a
                // preview type restored from the setting.
                string target = CurrentViewType == DataViewType.SourceDataQuality ? "Source" : "Destination";

                return $"{target} Data Quality Rules Statistics: {RecordCount:###,###,###,###} records. Duration {Duration}";
            }
        }

        protected override AObject GetData()
        {
            return null;
        }

        protected override string GetVisualizeData() => throw new NotSupportedException();
    }
}
