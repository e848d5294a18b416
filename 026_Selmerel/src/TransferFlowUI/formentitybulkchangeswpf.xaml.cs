/*
 * Hosts a DataModelBulkChangesTabControl for the given document as the whole content of an
 * OK/Cancel dialog, without a scroll viewer and stretched to the dialog's full width.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI;

public partial class FormEntityBulkChangesWPF : OKCancelDialogFormWPF
{
    public FormEntityBulkChangesWPF(DataModelDocument document)
    {
        InitializeComponent();
        UseScrollViewer = false;
        Content = new DataModelBulkChangesTabControl(document);
        HorizontalContentAlignment = HorizontalAlignment.Stretch;

        HorizontalAlignment = HorizontalAlignment.Stretch;

        Title = "Data Model Bulk Operations";
    }
}
