/*
 * Wraps a relationship key conflict control in an OK/Cancel dialog. Pressing OK validates the
 * collision info, and the result is true when it is valid; a TransferException is shown as a
 * message instead.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

public partial class FormRelationshipKeyConflictWPF : OKCancelDialogFormWPF
{
    /// <summary>
    /// No copy is kept here; reads and writes go straight to the embedded control.
    /// </summary>
    public ForeignKeyCollisionInfo ForeignKeyCollisionInfo
    {
        get => relationshipKeyConflictControl.ForeignKeyCollisionInfo;
        set => relationshipKeyConflictControl.ForeignKeyCollisionInfo = value;
    }

    public FormRelationshipKeyConflictWPF()
    {
        InitializeComponent();
    }

    public void Init()
    {
        relationshipKeyConflictControl.Init();
    }

    protected override void bitmapButtonOK_Click(object sender, EventArgs e)
    {
        try
        {
            ForeignKeyCollisionInfo.Validate();
            // Setting DialogResult closes a dialog shown with ShowDialog, so both the valid and
            // the failed branch end the dialog.
            DialogResult = true;
        }
        catch (TransferException ex)
        {
            InfoBoxWPF.ShowMessage(ex.Message);
            DialogResult = false;
        }
    }
}
