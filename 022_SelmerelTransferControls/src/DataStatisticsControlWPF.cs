/*
 * Shows statistics for a transfer in a grid. StatisticsControlMode chooses the engine: data
 * profile uses DataProfileEngine, and any other mode uses DataQualityEngine. The header casts the
 * engine according to the same mode.
 */
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.TransferControls
{
    public class DataStatisticsControlWPF : DataViewControlBaseWPF
    {
        /// <summary>
        /// Must be set before CreateEngine runs and left unchanged afterwards. BuildHeader casts
        /// the engine by this mode, so a mismatch throws an invalid cast.
        /// </summary>
        public StatisticsControlMode StatisticsControlMode = StatisticsControlMode.ValidationRulesStats;


        public DataStatisticsControlWPF() : base()
        {
            dataGridViewPreview.HeadersVisibility = DataGridHeadersVisibility.Column;
        }

        protected override void BuildToolbar()
        {
            var barBuilder = new PreviewToolbarBuilder();
            barBuilder.BuildProfileToolbar(ToolBarDataReview);
        }

        public override string BuildHeader()
        {
            string text = EnumProcessor.GetDescription(typeof(DataViewEngineBase.DataViewType), this.DataViewEngine.CurrentViewType);
            // The record count format adds group separators, so 1234567 becomes 1,234,567, while a
            // count of 0 gives an empty string.
            if (StatisticsControlMode == StatisticsControlMode.DataProfile) text += string.Format(Localizable.Strings.P0Records, ((DataProfileEngine)DataViewEngine).RecordCount.ToString("###,###,###,###"));
            else text += string.Format(Localizable.Strings.P0Records, ((DataQualityEngine)DataViewEngine).RecordCount.ToString("###,###,###,###"));

            return text;
        }

        protected override IDataViewEngine CreateEngine(object setting)
        {
            // MruTag gives each mode its own name, so the two modes do not share remembered grid
            // state.
            if (StatisticsControlMode == StatisticsControlMode.DataProfile)
            {
                MruTag = "RecordStatsGrid";
                return new DataProfileEngine((TransferSetting)setting);
            }
            MruTag = "ValidationRulesStatsGrid";
            return new DataQualityEngine((TransferSetting)setting);
        }
    }
}
