/*
 * Dialog that hosts one replacement control filling its body panel, passing parameter info and
 * header text straight through to it. On OK it applies the edits, shows any exception as an error
 * and closes either way.
 */
using Selmerel.Localization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls.ScheduleUI;

public class FormParameterInfoReplacement : OKCancelDialogForm
{
    protected ParameterInfoReplacementControl parameterInfoReplacementControl;

    /// <summary>
    /// The hosted control is created inside InitializeComponent, so the pass-through properties
    /// work only after construction.
    /// </summary>
    public FormParameterInfoReplacement()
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
            // With no parameter info set, nothing is updated and the dialog just closes.
            DocumentParameterInfo?.Update();
        }
        catch (Exception ex)
        {
            InfoBox.ShowError(ex);
        }
        finally
        {
            Close();
        }
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        Text = Localizable.Controls.FormParameterInfoReplacement_Text;
    }

    private void InitializeComponent()
    {
        CreateNewControl();
        panelBotom.SuspendLayout();
        panelBody.SuspendLayout();
        SuspendLayout();
        bitmapButtonOK.Location = new Point(450, 0);
        bitmapButtonOK.Width = 85;
        bitmapButtonCancel.Location = new Point(520, 0);
        bitmapButtonCancel.Width = 85;
        panelBotom.Location = new Point(0, 467);
        panelBotom.Size = new Size(590, 23);
        panelBody.Controls.Add(parameterInfoReplacementControl);
        panelBody.Size = new Size(590, 467);
        parameterInfoReplacementControl.BackColor = SystemColors.Window;
        parameterInfoReplacementControl.Dock = DockStyle.Fill;
        parameterInfoReplacementControl.Location = new Point(0, 0);
        parameterInfoReplacementControl.Name = "pathInfoReplcementControl";
        parameterInfoReplacementControl.Size = new Size(590, 467);
        parameterInfoReplacementControl.TabIndex = 0;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(790, 530);
        helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
        Name = "FormPathInfoReplacement";
        helpProvider.SetShowHelp(this, true);
        Text = "Parameter Information Replacement";
        panelBotom.ResumeLayout(false);
        panelBody.ResumeLayout(false);
        ResumeLayout(false);
    }

    /// <summary>
    /// Runs first in InitializeComponent, so an override's control is the one docked and laid out.
    /// </summary>
    protected virtual void CreateNewControl()
    {
        parameterInfoReplacementControl = new ParameterInfoReplacementControl();
    }
}
