/*
 * Binds one text box to the Body of a REST endpoint error-handler item, copying Body in on refresh
 * and writing edits back. The TextChanged handler is tied to the Loaded and Unloaded lifecycle.
 * The refresh flag stops the view's own writes from being stored back on the item.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;

using Selmerel.DataTransfer.REST;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for EndpointBlanketErrorConfigControlWPF.xaml
/// </summary>
public partial class EndpointBlanketErrorConfigControlWPF : BaseDataFlowItemEditorControlWPF
{
    public EndpointBlanketErrorConfigControlWPF()
    {
        InitializeComponent();

        // The XAML attaches TextChanged first; it is removed on Unloaded and attached again on
        // Loaded.
        Unloaded += OnUnloaded;
        Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Removing the handlers first means a repeated Loaded leaves exactly one TextChanged
        // subscription; that call also drops the Unloaded handler, so it is attached again below.
        OnUnloaded(sender, e);
        textBoxBodyPrefix.TextChanged += textBoxBodyPrefix_TextChanged;

        Unloaded += OnUnloaded;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        textBoxBodyPrefix.TextChanged -= textBoxBodyPrefix_TextChanged;

        Unloaded -= OnUnloaded;
    }

    private DataflowItemDataRestEndpointErrorHandler ItemData => Action as DataflowItemDataRestEndpointErrorHandler;
    
    protected override void RefreshView()
    {
        _ModifiedByRefresh = true;
        textBoxBodyPrefix.Text = ItemData?.Body ?? string.Empty;
        _ModifiedByRefresh = false;
    }
    
    private void textBoxBodyPrefix_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh || ItemData == null)
            return;

        ItemData.Body = textBoxBodyPrefix.Text;
    }

}
