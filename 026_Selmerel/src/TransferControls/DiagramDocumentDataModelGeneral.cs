/*
 * Diagram document for the general data model. It exposes its document as a DataModelDocument and
 * lets the user change the database connection through a dialog. It also refreshes the canvas:
 * RefreshDiagram first sets the paper colour, then runs the base refresh. That refresh does its
 * main work on a background task and goes back to the UI dispatcher for auto layout.
 */
using Selmerel.Core;
using System.Windows;
using Selmerel.Transfer;
using Selmerel.BaseControls.IDE.Diagram;
using System.Windows.Media;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

internal class DiagramDocumentDataModelGeneral : DiagramDocumentDataModelBase
{
    public DiagramDocumentDataModelGeneral(Northwoods.GoXam.Diagram diagram) : base(diagram) { }

    public DiagramDocumentDataModelGeneral(IDiagramViewComponent diagramViewComponent) : base(diagramViewComponent) { }

    /// <summary>
    /// Returns null when the base document is not a DataModelDocument.
    /// </summary>
    public DataModelDocument FlowDocument
    {
        get => base.FlowDocument as DataModelDocument;
        set => base.FlowDocument = value;
    }

    /// <summary>
    /// Opens the connection dialog preloaded from the document's DbInfo. Unless the dialog returns
    /// false, the document's database info is replaced with the one chosen.
    /// </summary>
    public void ChangeDbInfo()
    {
         var flowDocument = FlowDocument;
       
        var form = new FormConnectionCollWPF
        {
            AskForDatabaseName = true,
            DataProviderTypeFilter = Common.GetForwardEngineeringSupportedProviders(),
            UseTransaction = true,
            ShowSchema = true
        };
        form.LoadDataSourcesFromRepository();

        form.FileContextProvider = flowDocument.GetDesignerContext();
        form.SharedConnectionName = flowDocument.DbInfo?.SharedConnectionName;
        // Shared mode is on only when the info asks for it and names a connection; a null DbInfo
        // gives false.
        form.SharingConnection = (flowDocument.DbInfo?.UseSharedConnection ?? false) && !string.IsNullOrEmpty(flowDocument.DbInfo?.SharedConnectionName);
        form.ShowSharedConnections = true;
        
        DatabaseInfo dbInfo;
        // Existing settings are reused only when their provider supports forward engineering;
        // otherwise the dialog starts from an empty DatabaseInfo.
        if (flowDocument.DbInfo != null &&
            flowDocument.DbInfo.GetProvider().SupportsForwardEngineering)
        {
            // The dialog is given the result of CloneWithXmlSerialization, not the document's
            // DbInfo object itself.
            dbInfo = flowDocument.DbInfo.CloneWithXmlSerialization();

            if (string.IsNullOrEmpty(dbInfo.DataSource))
            {
                form.CurrentInstance = new Persistence.DataSource(dbInfo);
            }
            else
            {
                try
                {
                    // Selecting a named data source can throw CPException. In that case the
                    // document's stored DataSource is blanked and the dialog falls back to the
                    // cloned settings.
                    form.DataSourceName = dbInfo.DataSource;
                }
                catch (CPException)
                {
                    flowDocument.DbInfo.DataSource = string.Empty;
                    form.CurrentInstance = new Persistence.DataSource(dbInfo);
                }
            }
        }
        else
        {
            form.CurrentInstance = new Persistence.DataSource(new DatabaseInfo());
        }
        form.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
        form.MruTag = BaseControls.Common.DefaultManager.ConnectionMru;

        var result = form.ShowDialog();
        
        // ShowDialog returns bool?; only false stops here, so both true and null apply the
        // dialog's current instance.
        if (result == false)
        {
            return;
        }

        flowDocument.ChangeDbInfo(form.CurrentInstance.DatabaseInfo);
    }

    public override void SetDiagramColor()
    {
        if (!FlowColors.USE_NEW_COLORS)
        {
            DiagramViewComponent.PaperColor =
                new SolidColorBrush(Color.FromRgb(245, 245, 245)); // light grey (245,245,245)
            return;
        }

        // The key includes the IDE's colour scheme type, so each scheme keeps its own saved
        // background.
        string key = $"Data ModelUserBackground{IDE.WPF.IdeForm.VisualColorSchemaType}";
        object theme = Core.JaldaLinContext.UserContext.RetrieveAndDeserialize(key, typeof(int));

        if (theme != null)
        {
            DiagramViewComponent.PaperColor = new SolidColorBrush(ColorHelper.IntToColor((int)theme));
        }
        else
        {
            DiagramViewComponent.PaperColor =
                new SolidColorBrush(FlowColors.GetColor(FlowColors.DiagramSkin.Canvas["DataModel"].BackgroundColor));
        }
        // Both branches above assign a SolidColorBrush, which makes this cast hold; the helper's
        // returned value becomes the final paper colour.
        DiagramViewComponent.PaperColor = new CanvasColorHelper().SetColorsToDocument("Data Model", ((SolidColorBrush)DiagramViewComponent.PaperColor).Color);
    }

    public override void RefreshDiagram(bool needsLayoutRefresh = false)
    {
        SetDiagramColor();
        RefreshBaseDiagram(needsLayoutRefresh);
    }

    public void RefreshBaseDiagram(bool needsLayoutRefresh)
    {
        // When EnsureUIThread returns false, nothing is refreshed.
        if (!EnsureUIThread()) return;

        InitializeRefresh();

        if (IsEmptyDocument())
        {
            CompleteEmptyRefresh();
            return;
        }
         
        // The task is not awaited, so the method returns while ProcessDiagramRefresh runs on the
        // thread pool. AutoLayout is sent back through the control's dispatcher because it works
        // on the UI control.
        Task.Run(() =>
        {
            ProcessDiagramRefresh();

            if (needsLayoutRefresh)
            {
                DiagramControl?.Dispatcher.Invoke(() => {
                    DiagramControl?.AutoLayout(false);
                });
            }
        });
    }
}
