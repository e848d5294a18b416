/*
 * Hosts the meta-filter control in an OK/Cancel dialog. Callers pass in a designer context and a
 * flow item, and both are forwarded to the embedded control. A path can be preselected before the
 * dialog is shown.
 */
using Selmerel.Localization;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.Controls;

public partial class FormMetaFilterWPF : OKCancelDialogFormWPF
{
    public FormMetaFilterWPF()
    {
        InitializeComponent();
    }

    public DesignerContext DesignerContext
    {
        set { metaFilterControl.DesignerContext = value; }
    }

    private IFlowItemData _ItemData = null;

    public IFlowItemData ItemData
    {
        get
        {
            return _ItemData;
        }
        set
        {
            // A null item is ignored, so the previously assigned item and the control's state stay
            // unchanged.
            if (value == null)
                return;

            _ItemData = value;

            // The control is told whether the item supports inbound meta transforms before the
            // item is handed to it as its Action.
            metaFilterControl.IsInbound = _ItemData is ISupportsInboundMetaTransform;
            metaFilterControl.Action = _ItemData;
        }
    }

    public void SelectPath(string path)
    {
        metaFilterControl.SelectPath(path);
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        Title = Localizable.Controls.TransformLayout;
    }
}
