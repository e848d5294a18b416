/*
 * Builds a preview of one analytics card. It generates a dataflow from the card's full query,
 * appends a passthrough action that carries the card's layout fields, and maps the matching
 * outbound fields of the query's last action into that passthrough. Preview shows the output of
 * that last, appended action in the IDE's DataPreview window. GetPreviewData runs the preview
 * engine on the same action and returns its rows as a DataTable.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.QueryEditor;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls;
using Selmerel.Visualization;
using Selmerel.VisualizationDashboard;

namespace Selmerel.AnalyticsWorkbench;

public class AnalyticsCardPreview : IAnalyticsPreview
{
    public AnalyticsCardPreview(AnalyticsCardDetails cardDetails)
    {
        CardDetails = cardDetails;
    }

    private AnalyticsCardDetails CardDetails { get; }

    /// <summary>
    /// The dataflow is rebuilt on every call. The local functions below capture layout and
    /// dataflow, so both must be assigned before AddAction runs.
    /// </summary>
    private DataflowDocument GetDataflow()
    {
        var layout = (CardDetails.ItemData as IHasLayout)?.Layout.CloneWithXmlSerialization();
        var dataflow = CreateDataflow();
        AddAction(out var action);

        try
        {
            // The dataflow is saved under its own name only for QA or experimental packages. Any
            // exception from the license lookup or the save is swallowed, so the dataflow is still
            // returned.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                dataflow.Save(dataflow.Name);
            }
        }
        catch (System.Exception)
        { //nothing to do. empty catch to avoid crashing
        }

        return dataflow;

        DataflowDocument CreateDataflow()
        {
            return new WorkbenchDataflowCreator(
                    CardDetails.FullQuery,
                    null,
                    StatsPreviewType.None
                )
                .GetDataflow();
        }

        void AddAction(out FlowDocumentItemAction newAction)
        {
            newAction = AppendPassthrough();
            // This is read before the Add below, so initAction is the final action of the
            // query-generated dataflow, not the new passthrough.
            var initAction = dataflow.Actions.Last();
            dataflow.Actions.Add(newAction);
            MapFieldsToAction(initAction, newAction);
        }

        FlowDocumentItemAction AppendPassthrough()
        {
            var newAction = new FlowDocumentItemAction { ItemData = new DataflowItemDataPassthrough2() };
            // The action and its item data both take the card's name, which MapFieldsToAction uses
            // as the prefix of each map end. A null card ItemData leaves both names null.
            newAction.Name = newAction.ItemData.Name = CardDetails.ItemData?.Name;
            newAction.ActionTemplateName = newAction.ItemData.GetTemplateName();

            if (newAction.ItemData is IHasLayout hasLayout)
            {
                hasLayout.Layout.Fields.AddRange(layout?.Fields.Cast<BaseField>());
            }

            return newAction;
        }

        void MapFieldsToAction(FlowDocumentItemAction fromAction, FlowDocumentItemAction toAction)
        {
            foreach (IMetaElement element in fromAction.OutboundMeta.Elements)
            {
                // Only outbound elements whose name matches a passthrough field get a map. For
                // example, with last action Q and card C, element Amount yields the map Q.Amount
                // to C.Amount.
                if (((IHasLayout)toAction.ItemData).Layout.Fields.Contains(element.Name))
                {
                    var map = new FlowDocumentItemMap
                    {
                        Start = $"{fromAction.Name}.{element.Name}",
                        End = $"{toAction.Name}.{element.Name}"
                    };
                    dataflow.Maps.Add(map);
                }
            }
        }
    }

    public void Preview()
    {
        var dataflow = GetDataflow();
        RunPreview();

        void RunPreview()
        {
            var dataPreview = ((DataPreviewTabControlWPF)IdeManager
                .Instance.GetDockableWindowInnerControl("DataPreview"))
                .CurrentControl;

            // With no current control in the DataPreview window, nothing is shown and the window
            // is not activated.
            if (dataPreview is null)
            {
                return;
            }

            // The last action is the appended passthrough, so its output is what the preview
            // shows.
            dataPreview.ShowData(dataflow, dataflow.Actions.Last().Name, DataPreviewType.Output);
            IdeManager.Instance.ActivateDockableWindow("DataPreview");
        }
    }

    public DataTable GetPreviewData()
    {
        var dataflow = GetDataflow();
        return DataView(dataflow);
    }

    private static DataTable DataView(DataflowDocument dataflow)
    {
        var viewData = new DataflowPreviewEngine(dataflow, dataflow.Actions.Last().Name, DataPreviewType.Output, false)
        .GetViewData();
        // An empty result comes back as null rather than as an empty table, so callers must check
        // for null.
        return viewData.rows.Count == 0 ? null : viewData.ToDataTable();
    }
}
