/*
 * Concrete visualization control. It fills the review toolbar through
 * DataVisualizeToolbarBuilderWPF, creates a DataQualityEngine from a TransferSetting, and builds a
 * header from the view type and record count.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.Visualization;

namespace Selmerel.TransferControls;

public class DataVisualizationControlWPF : DataVisualizationControlBaseWPF
{
    public DataVisualizationControlWPF()
    {
        InitializeComponent();

        panelError.Visibility = Visibility.Hidden;

    }


    protected override void BuildToolbar()
    {

        var builder = new DataVisualizeToolbarBuilderWPF();
        builder.BuildVisualizeToolbar(ToolBarDataReview);
    }

    public void BuildToolbox(IFlowItemData itemData)
    {
        // The item must implement ISupportsVisualization; otherwise the cast throws
        // InvalidCastException.
        PlotProperties = ((ISupportsVisualization)itemData).PlotProperties;
        BuildToolbox();
    }

    public override string BuildHeader()
    {
        // The cast assumes the current engine is a DataQualityEngine, as CreateEngine produces,
        // and that the engine is not null.
        return EnumProcessor.GetDescription(typeof(DataViewEngineBase.DataViewType), DataViewEngine.CurrentViewType) + string.Format(Localization.Localizable.Strings.P0Records, ((DataQualityEngine)DataViewEngine).RecordCount.ToString("###,###,###,###"));
    }

    protected override IDataViewEngine CreateEngine(object setting)
    {
        // Also switches MruTag whenever an engine is created.
        MruTag = "ValidationRulesStatsGrid";
        return new DataQualityEngine((TransferSetting)setting);
    }
}
