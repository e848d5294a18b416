/*
 * Links the dockable data-prep visualization control to the selected document's visualization
 * settings. When the document changes, a copy of its settings is pushed into the control. After a
 * preview completes, the control's HTML paths, counts and plot type are copied back into that
 * copy, and the copy is assigned to the document. The control, window and document are looked up
 * through IdeManager on every access, so they follow whichever document is currently selected.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls.Data_Preview;
using System;

namespace Selmerel.TransferFlowUI;

public class DataPrepVisualizationBrowser
{
    /// <summary>
    /// Set from the current document on each document change; null until the first change with a
    /// document selected.
    /// </summary>
    public VisualizationSettings CurrentSettings;

    public DataPrepVisualizationControlWPF VisualizationControl => (DataPrepVisualizationControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("DataPrepVisualization");
    public global::Selmerel.TransferFlowUI.Atl.DocumentWindowDataprepWPF CurrentDocumentWindow => IdeManager.Instance.SelectedDocument as global::Selmerel.TransferFlowUI.Atl.DocumentWindowDataprepWPF;
    public DataprepDocument CurrentDocument => CurrentDocumentWindow?.CurrentInstance as DataprepDocument;

    /// <summary>
    /// Requires the dockable window "DataPrepVisualization" to exist and be a
    /// DataPrepVisualizationControlWPF; otherwise the cast or event access throws here.
    /// </summary>
    public DataPrepVisualizationBrowser()
    {
        VisualizationControl.PreviewCompleted -= VisualizationControlBase_PreviewCompleted;
        VisualizationControl.PreviewCompleted += VisualizationControlBase_PreviewCompleted;
        VisualizationControl.CurrentDocumentChanged -= VisualizationControl_CurrentDocumentChanged;
        VisualizationControl.CurrentDocumentChanged += VisualizationControl_CurrentDocumentChanged;
    }

    private void VisualizationControl_CurrentDocumentChanged(object sender, System.EventArgs e)
    {
        if (CurrentDocument == null)
        {
            return;
        }

        CurrentSettings = XmlConverter.CloneWithXmlSerialization<VisualizationSettings>(CurrentDocument.VisualizationSettings, false);
        AssignVisualizationOptions();
    }

    private void VisualizationControlBase_PreviewCompleted(object sender, EventArgs e)
    {

        UpdateVisulizationProperties();
    }

    public void ShowVisualization(AObject previewData)
    {
        // A null or empty row collection clears the control's HTML path instead of showing data.
        if (previewData.rows?.Count > 0)
        {
            VisualizationControl.ShowData(previewData.rows);
        }
        else
        {
            DisableVisualizationOptions();
        }
    }

    private void UpdateVisulizationProperties()
    {
        // Does nothing until settings have been loaded for a document, so a preview completed
        // before that is not saved.
        if (VisualizationControl.DataPrepVisualization == null || CurrentSettings == null || CurrentDocument == null)
        {
            return;
        }

        CurrentSettings.HTMLFile = VisualizationControl.CurrentHtmlPath;
        CurrentSettings.healthyCount = VisualizationControl.healthyCount;
        CurrentSettings.invalidCount = VisualizationControl.invalidCount;
        CurrentSettings.missingCount = VisualizationControl.missingCount;
        CurrentSettings.GlobalHTMLFile = VisualizationControl.GlobalHTMLFilePath;
        CurrentSettings.PlotType = VisualizationControl.PlotType;
        CurrentDocument.VisualizationSettings = CurrentSettings;
    }

    public void AssignVisualizationOptions()
    {
        if (VisualizationControl.DataPrepVisualization == null || CurrentDocument == null)
        {
            return;
        }

        // If no settings are loaded, nulls are pushed, clearing the control's counts, paths and
        // plot type.
        VisualizationControl.healthyCount = CurrentSettings?.healthyCount;
        VisualizationControl.missingCount = CurrentSettings?.missingCount;
        VisualizationControl.invalidCount = CurrentSettings?.invalidCount;

        VisualizationControl.CurrentHtmlPath = CurrentSettings?.HTMLFile;
        VisualizationControl.GlobalHTMLFilePath = CurrentSettings?.GlobalHTMLFile;
        VisualizationControl.PlotType = CurrentSettings?.PlotType;

        // With no saved HTML path the browser starts blank; otherwise the saved page is reloaded.
        if (string.IsNullOrEmpty(VisualizationControl.CurrentHtmlPath))
        {
            VisualizationControl.InitiateBlankBrowser();
        }
        else
        {
            VisualizationControl.LoadHtml(VisualizationControl.CurrentHtmlPath);
        }
    }

    public void DisableVisualizationOptions()
    {
        VisualizationControl.PerformSetHTMLFilePath(null);
    }
}
