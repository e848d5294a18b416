/*
 * Extends the diagram persister so data-model views also save and restore their view level,
 * data-type and alias visibility, view options and verbs. It creates DataModelFlowDiagramInfo
 * records and runs the base store or restore first. The base handles scale, position and link
 * settings, and this class then copies its extra fields.
 */
using Selmerel.Transfer.DataModel;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

internal class DataModelFlowDiagramPersister : FlowDiagramPersister
{
    public override FlowDiagramView CreateDiagramInfo()
    {
        return new DataModelFlowDiagramInfo();
    }

    public override void StoreProperties(DiagramViewBaseWPF view, FlowDiagramView dataflowInfo)
    {
        base.StoreProperties(view, dataflowInfo);

        // This cast throws if the view is not a DiagramViewDataModelBaseWpf, while the info object
        // is checked with as and skipped if it is another type.
        var datamodelView = (DiagramViewDataModelBaseWpf)view;

        var dataflowDataModelInfo = dataflowInfo as DataModelFlowDiagramInfo;

        if (dataflowDataModelInfo != null)
        {
            dataflowDataModelInfo.DataModelViewMode = datamodelView.ViewLevel;
            dataflowDataModelInfo.ShowDataTypes = datamodelView.ShowDataTypes;
            dataflowDataModelInfo.ShowAliases = datamodelView.ShowAliases;
            dataflowDataModelInfo.ViewOptions = datamodelView.ViewOptions;
            dataflowDataModelInfo.ShowVerbs = datamodelView.ShowVerbs;
        }
    }

    protected override void RestoreProperties(DiagramViewFlowBaseWpf view, FlowDiagramView diagramInfo)
    {
        base.RestoreProperties(view, diagramInfo);

        var dmView = (DiagramViewDataModelBaseWpf)view;

        var dmInfo = diagramInfo as DataModelFlowDiagramInfo;
        // If the stored info is a plain FlowDiagramView, only the base settings applied above take
        // effect.
        if (dmInfo == null) return;

        // The five assignments go through the view's BatchUpdateProperties call instead of being
        // set one by one.
        dmView.BatchUpdateProperties(() =>
        {
            dmView.ViewLevel = dmInfo.DataModelViewMode;
            dmView.ShowDataTypes = dmInfo.ShowDataTypes;
            dmView.ShowAliases = dmInfo.ShowAliases;
            dmView.ViewOptions = dmInfo.ViewOptions;
            dmView.ShowVerbs = dmInfo.ShowVerbs;
        });
    }
}
