using System;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.SchedulerUI;

/// <summary>
/// WPF twin of FormParameterInfoReplacement: edits the parameters of one flow document, grouped
/// by action, and applies them on OK.
/// </summary>
public partial class FormParameterInfoReplacementWPF : OKCancelDialogFormWPF
{
    public FormParameterInfoReplacementWPF()
    {
        InitializeComponent();
    }

    public FlowDocumentParameterInfo DocumentParameterInfo
    {
        get => parameterInfoReplacementControl.DocumentParameterInfo;
        set => parameterInfoReplacementControl.DocumentParameterInfo = value;
    }

    public string HeaderText
    {
        get => parameterInfoReplacementControl.HeaderText;
        set => parameterInfoReplacementControl.HeaderText = value;
    }

    protected override void bitmapButtonOK_Click(object sender, EventArgs e)
    {
        try
        {
            // A null DocumentParameterInfo skips the update, so OK just closes the dialog.
            DocumentParameterInfo?.Update();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
        finally
        {
            Close();
        }
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        Title = Localizable.Controls.FormParameterInfoReplacement_Text;
    }
}
