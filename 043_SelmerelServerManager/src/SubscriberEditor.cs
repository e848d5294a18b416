/*
 * Edits an EventSubscriber held by the SubscriberDocument in CurrentInstance: whether it is
 * active, its flow file path, the document's listener path, and the flow's parameter values.
 * RefreshView copies the subscriber into the controls while _ModifiedByRfresh is set, so the
 * change handlers do not write those same values straight back. User edits go to the subscriber or
 * document through the handlers. Parameter values live in the control until SaveParameters turns
 * them into XML on the subscriber.
 */
using System;
using Selmerel.Localization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.ScheduleUI;
using Selmerel.Transfer;
using Selmerel.Core;

namespace Selmerel.ServerManager{
    public class SubscriberEditor : BaseControl
    {
    /// <summary>
    /// True only while RefreshView fills the controls; the change handlers return early while it is
    /// set.
    /// </summary>
    private bool _ModifiedByRfresh;
    private IContainer components;
    private CheckBox checkBoxActive;
    private FilePathTextBoxAndButtonControl filePathTextBoxAndButtonControlFlowpath;
    private FilePathTextBoxAndButtonControl filePathTextBoxAndButtonControlListenerPath;
    private Label label1;
    private Label labelFilePath;
    private Panel panelTop;
    private ParameterInfoReplacementControl parameterInfoReplacementControl;
    private TabControl tabControl;
    private TabPage tabPageEventSubscribers;
    private TabPage tabPageParams;

    #region Constructors

    #endregion

    #region Properties

    /// <summary>
    /// Looked up from CurrentInstance on every access rather than cached, so it always follows the
    /// document the base control currently holds.
    /// </summary>
    EventSubscriber Subscriber
    {
        get
        {
            return (CurrentInstance as SubscriberDocument).Subscriber;
        }
    }
    #endregion

    #region Operations

    protected override void RefreshView()
    {
        if (Subscriber == null)
            return;

        _ModifiedByRfresh = true;

        // Turned on here but never off in this class, so after a refresh with a subscriber the
        // tabs stay enabled.
        tabControl.Enabled = true;    
        checkBoxActive.Checked = Subscriber.IsActive;
        filePathTextBoxAndButtonControlFlowpath.FilePath = new FilePath(Subscriber.FlowFilePath, true);
        // The listener path is the document's own file path, not a field of the subscriber.
        filePathTextBoxAndButtonControlListenerPath.FilePath = (CurrentInstance as SubscriberDocument).FilePath;

        // The parameter control is cleared first, so with no saved parameter XML or a flow file
        // that fails to load it shows nothing of the previous subscriber.
        parameterInfoReplacementControl.DocumentParameterInfo = null;
        if (!(string.IsNullOrEmpty(Subscriber.ParameterInfo)))
        {
            var val = FlowDocumentParameterInfo.GetDocumentParametersFromXml(Subscriber.ParameterInfo);
            try
            {
                // Saved values are reconciled against the flow file as it is now; a load failure
                // shows an error and leaves the parameter control empty.
                val.RefreshFlowDocument(FlowDocument.Load(Subscriber.FlowFilePath, null, null), false);
                parameterInfoReplacementControl.DocumentParameterInfo = val;
            }
            catch (CPException cpException)
            {
                InfoBox.ShowError(cpException);
            }
        }

        _ModifiedByRfresh = false;
    }

    /// <summary>
    /// Runs under a lock on the control, so concurrent callers write the parameter XML one at a
    /// time.
    /// </summary>
    internal void SaveParameters()
    {
        lock (this)
        {
            if (Subscriber == null) return;

            // skip save params when there is no parameter info
            if (parameterInfoReplacementControl.DocumentParameterInfo == null) return;

            // update subscriber params
            Subscriber.ParameterInfo = FlowDocumentParameterInfo.GetDocumentParameterXml(parameterInfoReplacementControl.DocumentParameterInfo);
        }
    }
    #endregion


    #region CommandHanlders
    #endregion


    private void textBox1_TextChanged(object sender, System.EventArgs e)
    {
        if (!_ModifiedByRfresh)
        {
            if (Subscriber == null)
                return;
        }
    }

    private void checkBoxActive_CheckedChanged(object sender, System.EventArgs e)
    {
        if (_ModifiedByRfresh || Subscriber == null)
            return;

        Subscriber.IsActive=checkBoxActive.Checked;
    }

    private void filePathTextBoxAndButtonControl_FilePathChanged(object sender, System.EventArgs e)
    {
        // An empty UNC path is ignored, so clearing the box keeps the previous flow path and
        // parameters.
        if (_ModifiedByRfresh || Subscriber == null || string.IsNullOrEmpty(filePathTextBoxAndButtonControlFlowpath.FilePath.UncPath))
            return;

        // The subscriber's flow path changes before the load is tried, so it keeps the new path
        // even when the load fails.
        Subscriber.FlowFilePath = filePathTextBoxAndButtonControlFlowpath.FilePath.UncPath;

        try
        {
            // A new flow file replaces any edited parameter values with a fresh set built from
            // that file; if loading throws a TransferException, an error is shown and the control
            // keeps its previous parameters.
            parameterInfoReplacementControl.DocumentParameterInfo = new FlowDocumentParameterInfo(FlowDocument.Load(Subscriber.FlowFilePath, null, null), false, true);
        }
        catch (TransferException transferException)
        {
            InfoBox.ShowError(transferException);
        }
    }

    private void filePathTextBoxAndButtonControlListenerPath_FilePathChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRfresh || Subscriber == null)
            return;

        (CurrentInstance as SubscriberDocument).FilePath = filePathTextBoxAndButtonControlListenerPath.FilePath;
    }

        /// <summary>
        /// Replaces the designer's fixed texts with localized strings, including the parameter
        /// editor's header.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            this.labelFilePath.Text = Localizable.Controls.SubscriberEditor_labelFilePath_Text; 
            this.checkBoxActive.Text = Localizable.Controls.SubscriberEditor_checkBoxActive_Text;
            this.tabPageEventSubscribers.Text = Localizable.Controls.SubscriberEditor_tabPageEventSubscribers_Text;
            this.label1.Text = Localizable.Controls.SubscriberEditor_label1_Text;
            this.tabPageParams.Text = Localizable.Controls.SubscriberEditor_tabPageParams_Text;
            parameterInfoReplacementControl.HeaderText = Localizable.Controls.SubscriberEditor_parameterInfoReplacementControl_HeaderText;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Lays out two tabs: General holds the listener path, flow path and active checkbox, and
        /// Parameters holds the editor that RefreshView and the flow path handler fill.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelFilePath = new Label();
            this.filePathTextBoxAndButtonControlFlowpath = new FilePathTextBoxAndButtonControl();
            this.checkBoxActive = new CheckBox();
            this.tabControl = new TabControl();
            this.tabPageEventSubscribers = new TabPage();
            this.panelTop = new Panel();
            this.filePathTextBoxAndButtonControlListenerPath = new FilePathTextBoxAndButtonControl();
            this.label1 = new Label();
            this.tabPageParams = new TabPage();
            this.parameterInfoReplacementControl = new ParameterInfoReplacementControl();
            this.tabControl.SuspendLayout();
            this.tabPageEventSubscribers.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.tabPageParams.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelFilePath
            // 
            this.labelFilePath.AutoEllipsis = true;
            this.labelFilePath.BackColor = SystemColors.Window;
            this.labelFilePath.Location = new Point(14, 94);
            this.labelFilePath.Margin = new Padding(4, 0, 4, 0);
            this.labelFilePath.Name = "labelFilePath";
            this.labelFilePath.Size = new Size(223, 26);
            this.labelFilePath.TabIndex = 7;
            this.labelFilePath.Text = "Flow File Path:";
            // 
            // filePathTextBoxAndButtonControlFlowpath
            // 
            this.filePathTextBoxAndButtonControlFlowpath.AllowFileEdit = true;
            this.filePathTextBoxAndButtonControlFlowpath.AllowSkinning = true;
            this.filePathTextBoxAndButtonControlFlowpath.ApplyControlFormatting = false;
            this.filePathTextBoxAndButtonControlFlowpath.BackColor = Color.White;
            this.filePathTextBoxAndButtonControlFlowpath.DesignerContext = null;
            this.filePathTextBoxAndButtonControlFlowpath.FileContext = null;
            this.filePathTextBoxAndButtonControlFlowpath.FileTypes = new FileType[] { FileType.Flow };
            this.filePathTextBoxAndButtonControlFlowpath.FileUsage = FileUsage.Read;
            this.filePathTextBoxAndButtonControlFlowpath.ForeColor = Color.FromArgb(48, 48, 48);
            this.filePathTextBoxAndButtonControlFlowpath.IsDirectory = false;
            this.filePathTextBoxAndButtonControlFlowpath.Location = new Point(246, 94);
            this.filePathTextBoxAndButtonControlFlowpath.Margin = new Padding(6, 6, 6, 6);
            this.filePathTextBoxAndButtonControlFlowpath.Name = "filePathTextBoxAndButtonControlFlowpath";
            this.filePathTextBoxAndButtonControlFlowpath.Size = new Size(700, 80);
            this.filePathTextBoxAndButtonControlFlowpath.TabIndex = 6;
            // 
            // checkBoxActive
            // 
            this.checkBoxActive.AutoSize = true;
            this.checkBoxActive.BackColor = SystemColors.Window;
            this.checkBoxActive.Location = new Point(960, 11);
            this.checkBoxActive.Margin = new Padding(4, 5, 4, 5);
            this.checkBoxActive.Name = "checkBoxActive";
            this.checkBoxActive.Size = new Size(78, 24);
            this.checkBoxActive.TabIndex = 5;
            this.checkBoxActive.Text = "Active";
            this.checkBoxActive.UseVisualStyleBackColor = false;
            this.checkBoxActive.CheckedChanged += new EventHandler(this.checkBoxActive_CheckedChanged);
            // 
            // tabControl
            // 
            this.tabControl.Appearance = TabAppearance.FlatButtons;
            this.tabControl.Controls.Add(this.tabPageEventSubscribers);
            this.tabControl.Controls.Add(this.tabPageParams);
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Location = new Point(0, 0);
            this.tabControl.Margin = new Padding(4, 5, 4, 5);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(1068, 1005);
            this.tabControl.TabIndex = 14;
            // 
            // tabPageEventSubscribers
            // 
            this.tabPageEventSubscribers.BackColor = SystemColors.Window;
            this.tabPageEventSubscribers.Controls.Add(this.panelTop);
            this.tabPageEventSubscribers.Location = new Point(4, 32);
            this.tabPageEventSubscribers.Margin = new Padding(4, 5, 4, 5);
            this.tabPageEventSubscribers.Name = "tabPageEventSubscribers";
            this.tabPageEventSubscribers.Padding = new Padding(4, 5, 4, 5);
            this.tabPageEventSubscribers.Size = new Size(1060, 969);
            this.tabPageEventSubscribers.TabIndex = 0;
            this.tabPageEventSubscribers.Text = "General";
            // 
            // panelTop
            // 
            this.panelTop.BackColor = SystemColors.Window;
            this.panelTop.Controls.Add(this.filePathTextBoxAndButtonControlListenerPath);
            this.panelTop.Controls.Add(this.label1);
            this.panelTop.Controls.Add(this.checkBoxActive);
            this.panelTop.Controls.Add(this.filePathTextBoxAndButtonControlFlowpath);
            this.panelTop.Controls.Add(this.labelFilePath);
            this.panelTop.Dock = DockStyle.Fill;
            this.panelTop.Location = new Point(4, 5);
            this.panelTop.Margin = new Padding(4, 5, 4, 5);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new Size(1052, 959);
            this.panelTop.TabIndex = 7;
            // 
            // filePathTextBoxAndButtonControlListenerPath
            // 
            this.filePathTextBoxAndButtonControlListenerPath.AllowFileEdit = true;
            this.filePathTextBoxAndButtonControlListenerPath.AllowSkinning = true;
            this.filePathTextBoxAndButtonControlListenerPath.ApplyControlFormatting = false;
            this.filePathTextBoxAndButtonControlListenerPath.BackColor = Color.White;
            this.filePathTextBoxAndButtonControlListenerPath.DesignerContext = null;
            this.filePathTextBoxAndButtonControlListenerPath.FileContext = null;
            this.filePathTextBoxAndButtonControlListenerPath.FileTypes = new FileType[] { FileType.Flow };
            this.filePathTextBoxAndButtonControlListenerPath.FileUsage = FileUsage.Read;
            this.filePathTextBoxAndButtonControlListenerPath.ForeColor = Color.FromArgb(48, 48, 48);
            this.filePathTextBoxAndButtonControlListenerPath.IsDirectory = false;
            this.filePathTextBoxAndButtonControlListenerPath.Location = new Point(246, 11);
            this.filePathTextBoxAndButtonControlListenerPath.Margin = new Padding(6, 6, 6, 6);
            this.filePathTextBoxAndButtonControlListenerPath.Name = "filePathTextBoxAndButtonControlListenerPath";
            this.filePathTextBoxAndButtonControlListenerPath.Size = new Size(703, 80);
            this.filePathTextBoxAndButtonControlListenerPath.TabIndex = 10;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = SystemColors.Window;
            this.label1.Location = new Point(14, 11);
            this.label1.Margin = new Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(223, 26);
            this.label1.TabIndex = 11;
            this.label1.Text = "Listener Path:";
            // 
            // tabPageParams
            // 
            this.tabPageParams.BackColor = SystemColors.Window;
            this.tabPageParams.Controls.Add(this.parameterInfoReplacementControl);
            this.tabPageParams.Location = new Point(4, 32);
            this.tabPageParams.Margin = new Padding(4, 5, 4, 5);
            this.tabPageParams.Name = "tabPageParams";
            this.tabPageParams.Padding = new Padding(4, 5, 4, 5);
            this.tabPageParams.Size = new Size(1060, 969);
            this.tabPageParams.TabIndex = 1;
            this.tabPageParams.Text = "Parameters";
            // 
            // parameterInfoReplacementControl
            // 
            this.parameterInfoReplacementControl.AllowSkinning = true;
            this.parameterInfoReplacementControl.ApplyControlFormatting = false;
            this.parameterInfoReplacementControl.AutoScroll = true;
            this.parameterInfoReplacementControl.BackColor = Color.White;
            this.parameterInfoReplacementControl.Dock = DockStyle.Fill;
            this.parameterInfoReplacementControl.DocumentParameterInfo = null;
            this.parameterInfoReplacementControl.ForeColor = Color.FromArgb(48, 48, 48);
            this.parameterInfoReplacementControl.HeaderText = "Edit parameter information";
            this.parameterInfoReplacementControl.Location = new Point(4, 5);
            this.parameterInfoReplacementControl.Margin = new Padding(6, 6, 6, 6);
            this.parameterInfoReplacementControl.Name = "parameterInfoReplacementControl";
            this.parameterInfoReplacementControl.Size = new Size(1052, 959);
            this.parameterInfoReplacementControl.TabIndex = 1;
            // 
            // SubscriberEditor
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.ForeColor = Color.FromArgb(48, 48, 48);
            this.Margin = new Padding(6, 6, 6, 6);
            this.Name = "SubscriberEditor";
            this.Size = new Size(1068, 1005);
            this.tabControl.ResumeLayout(false);
            this.tabPageEventSubscribers.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.tabPageParams.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
