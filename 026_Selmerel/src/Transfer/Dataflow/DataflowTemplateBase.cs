/*
 * Common base for the built-in dataflow templates. It supplies the default tree renderer, opens a
 * browser document with help for the template's Name, and exposes the inherited IsStateless value
 * through IDataflowActionTemplate.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.IDE;

namespace Selmerel.Transfer.Dataflow;

public abstract class DataflowTemplateBase : FlowActionTemplateBaseBuiltIn, IDataflowActionTemplate, ISupportsHelp
{
    /// <summary>
    /// The itemData argument is not used; every item gets the same default renderer.
    /// </summary>
    public override ITreeRenderer GetRenderer(IFlowItemData itemData)
    {
        return TreeRenderer.DefaultRenderer;
    }

    public void ShowHelp()
    {
        // The help map is keyed by Name, so each subclass's Name chooses its help entry.
        var helpTagMap = HelpTagManager.Instance.HelpTagMaps[Name];
        // Falls back to the default help URL when no map is found; the next check also covers a
        // map whose ReadMoreUrl is null or empty.
        var readMoreUrl = helpTagMap != null ? helpTagMap.ReadMoreUrl : DMOptions.DefaultHelpUrl;
        if (helpTagMap != null && string.IsNullOrEmpty(helpTagMap.ReadMoreUrl))
        {
            readMoreUrl = DMOptions.DefaultHelpUrl;
        }

        // The cast throws InvalidCastException if CreateDocument returns anything other than
        // DocumentWindowBrowserBaseWPF.
        var document = (DocumentWindowBrowserBaseWPF)IdeManager.Instance.CreateDocument(nameof(DocumentWindowBrowserBaseWPF), true);
        // UriKind.Absolute makes this constructor throw UriFormatException if the chosen URL is
        // relative or malformed.
        document.HomeUri = new Uri(readMoreUrl, UriKind.Absolute);
        // For example, Name "Aggregate" gives the title "Data Pipeline Builder Help : Aggregate".
        document.Text = string.Format("Data Pipeline Builder Help : {0}", Name);
    }

    bool IDataflowActionTemplate.IsStateless => IsStateless;
}
