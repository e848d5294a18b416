/*
 * A WinForms editor shows one event listener from the current ListenerDocument and writes each
 * user edit straight back to it. RefreshView copies the listener's fields into the controls while
 * _ModifiedByRfresh is set, so the change handlers that fire during that copy return without
 * writing anything. Choosing a flow file loads it to build fresh parameter info. Edited parameters
 * reach the listener's ParameterData only when SaveParameters is called. The tab control starts
 * disabled and is enabled by the first refresh that has an instance.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.ScheduleUI;

namespace Selmerel.ServerManager
{
    public class ListenerEditor : BaseControl
    {
        /// <summary>
        /// Set for the whole of RefreshView. Every change handler checks it first, so filling the
        /// controls from code is not echoed back into the listener.
        /// </summary>
        bool _ModifiedByRfresh;
        /// <summary>
        /// Reads the listener from the current instance, which is cast to ListenerDocument.
        /// </summary>
        EventListener Listener => (CurrentInstance as ListenerDocument).Listener; 
        public ListenerEditor()
        {
            InitializeComponent();

            filePathTextBoxAndButtonControl.FilePathChanged += filePathTextBoxAndButtonControl_FilePathChanged;
            // Runs after InitializeComponent, so it replaces the designer's file type list and the
            // picker offers TransferMap files.
            filePathTextBoxAndButtonControl.FileTypes = new Selmerel.Core.FileType[]
                                   {
                                       Selmerel.Core.FileType.TransferMap
                                   };
            enumComboBox1.EnumType = typeof(EventListenerType);
            enumComboBoxRestMethod.EnumType = typeof(RestMethod);
            // Stays disabled until RefreshView receives an instance.
            tabControl.Enabled = false;
        }

        protected override void RefreshView()
        {
            // With no instance, the controls keep whatever they last showed.
            if (_CurrentInstance == null)
            {
                return;
            }

            _ModifiedByRfresh = true;
            tabControl.Enabled = true;
            checkBoxActive.Checked = Listener.IsActive;
            enumComboBox1.CurrentEnumValue = Listener.EventType;
            filePathTextBoxAndButtonControl.FilePath = new FilePath(Listener.ActionFilePath, true);
            comboBoxServer.SelectedItem = Listener.ServerName;
            enumComboBoxRestMethod.CurrentEnumValue = Listener.Method;
            textBoxResource.Text = Listener.Resource;
            checkBoxReturnsNothing.Checked = Listener.ReturnsNothing;
            // Cleared first, so a listener with no saved parameter data does not keep showing the
            // previous listener's parameters.
            parameterInfoReplacementControl.DocumentParameterInfo = null;

            if (!string.IsNullOrEmpty(Listener.ParameterData))
            {
                // Parsing happens outside the try, so an exception thrown here is not handled by
                // the CPException catch below.
                var fpi = FlowDocumentParameterInfo.GetDocumentParametersFromXml(Listener.ParameterData);
                try
                {
                    // Saved parameter values are reconciled with the flow file as it is now, so
                    // parameters added or removed in the file since saving show up. If loading
                    // fails, the error is shown and the parameter control stays empty.
                    fpi.RefreshFlowDocument(FlowDocument.Load(Listener.ActionFilePath, null, null), false);
                    parameterInfoReplacementControl.DocumentParameterInfo = fpi;
                }
                catch (CPException ex)
                {
                    InfoBox.ShowError(ex);
                }
            }

            // Called while the flag is still set, so the web service group matches the loaded
            // event type before user edits are tracked again.
            HandleEventTypesChange();
            _ModifiedByRfresh = false;
        }

        private void enumComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRfresh || Listener == null)
            {
                return;
            }

            Listener.EventType = (EventListenerType)enumComboBox1.CurrentEnumValue;

            HandleEventTypesChange();
        }

        /// <summary>
        /// Only ever enables the web service group, when the event type is RestInput. Nothing here
        /// disables it, so it stays enabled after switching to another type.
        /// </summary>
        void HandleEventTypesChange()
        {
            if (groupBoxWebServiceOptions.Enabled == false && Listener.EventType == EventListenerType.RestInput)
            {
                groupBoxWebServiceOptions.Enabled = true;
            }
        }

        private void checkBoxActive_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRfresh || Listener == null)
            {
                return;
            }

            Listener.IsActive = checkBoxActive.Checked;
        }

        private void comboBoxServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRfresh || Listener == null)
            {
                return;
            }

            // Stores the string form of the selected item as the server name.
            Listener.ServerName = comboBoxServer.SelectedItem.ToString();
        }

        void filePathTextBoxAndButtonControl_FilePathChanged(object sender, EventArgs e)
        {
            // A blank UNC path returns early, so clearing the box leaves the listener's stored
            // path as it was.
            if (_ModifiedByRfresh || Listener == null || string.IsNullOrWhiteSpace(filePathTextBoxAndButtonControl.FilePath.UncPath))
            {
                return;
            }

            Listener.ActionFilePath = filePathTextBoxAndButtonControl.FilePath.UncPath;
            try
            {
                // Builds parameter info fresh from the newly chosen flow document, replacing what
                // the control showed. The listener's ParameterData stays unchanged until
                // SaveParameters runs. This path catches TransferException, while RefreshView
                // catches CPException.
                parameterInfoReplacementControl.DocumentParameterInfo = new FlowDocumentParameterInfo(FlowDocument.Load(Listener.ActionFilePath, null, null), false, true);
            }
            catch (TransferException ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        /// <summary>
        /// Serialises the parameter control's current info into the listener's ParameterData. With
        /// no listener or no info it returns early, and any earlier saved value is kept.
        /// </summary>
        internal void SaveParameters()
        {
            // Locking on this instance keeps two concurrent calls from interleaving their reads
            // and writes.
            lock (this)
            {
                if (Listener == null)
                {
                    return;
                }

                if (parameterInfoReplacementControl.DocumentParameterInfo == null)
                {
                    return;
                }

                Listener.ParameterData = FlowDocumentParameterInfo.GetDocumentParameterXml(parameterInfoReplacementControl.DocumentParameterInfo);
            }
        }

        private void enumComboBoxRestMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRfresh)
            {
                return;
            }

            Listener.Method = (RestMethod)enumComboBoxRestMethod.CurrentEnumValue;
        }

        private void textBoxResource_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRfresh)
            {
                return;
            }

            // Writes on every text change, so Resource always matches what the box shows.
            Listener.Resource = textBoxResource.Text;

        }

        private void checkBoxReturnsNothing_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRfresh)
            {
                return;
            }

            // Copies the check state to ReturnsNothing whenever the user toggles it outside a
            // refresh.
            Listener.ReturnsNothing = checkBoxReturnsNothing.Checked;

        }

        protected override void LocalizeStrings()
        {
            // The base call runs first, then the designer's default English texts are replaced
            // with localized strings.
            base.LocalizeStrings();
            tabPageEventListeners.Text = Localizable.Controls.ListenerEditor_tabPageEventListeners_Text;
            groupBoxWebServiceOptions.Text = Localizable.Controls.ListenerEditor_groupBoxWebServiceOptions_Text;
            checkBoxReturnsNothing.Text = Localizable.Controls.ListenerEditor_checkBoxReturnsNothing_Text;
            label1Resource.Text = Localizable.Controls.ListenerEditor_label1Resource_Text;
            labelrestMethod.Text = Localizable.Controls.ListenerEditor_labelrestMethod_Text;
            labelEventType.Text = Localizable.Controls.ListenerEditor_labelEventType_Text;
            labelServer.Text = Localizable.Controls.ListenerEditor_labelServer_Text;
            checkBoxActive.Text = Localizable.Controls.ListenerEditor_checkBoxActive_Text;
            labelFilePath.Text = Localizable.Controls.ListenerEditor_labelFilePath_Text;
            tabPageParams.Text = Localizable.Controls.ListenerEditor_tabPageParams_Text;
            parameterInfoReplacementControl.HeaderText = Localizable.Controls.ListenerEditor_parameterInfoReplacementControl_HeaderText;

        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the components container only when called from Dispose, not from a
            // finalizer, before the base class releases its own resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private TabControl tabControl;
        private ComboBox comboBoxServer;
        private CheckBox checkBoxActive;
        private Panel panelTop;
        private EnumComboBox enumComboBox1;
        private TabPage tabPageEventListeners;
        private TabPage tabPageParams;
        private Label labelServer;
        private Label labelEventType;
        private Label labelFilePath;
        private FilePathTextBoxAndButtonControl filePathTextBoxAndButtonControl;
        private GroupBox groupBoxWebServiceOptions;
        private Label labelrestMethod;
        private EnumComboBox enumComboBoxRestMethod;
        private Label label1Resource;
        private ParameterInfoReplacementControl parameterInfoReplacementControl;
        private TextBox textBoxResource;
        private CheckBox checkBoxReturnsNothing;
        IContainer components;

        /// <summary>
        /// Builds the layout. The General tab holds the top panel (event type, active, file path,
        /// server) above the web service group, and the Parameters tab holds the parameter control
        /// filling its page. Handlers for the combo boxes, check boxes and resource box are wired
        /// here, and the file path handler is wired in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageEventListeners = new System.Windows.Forms.TabPage();
            this.groupBoxWebServiceOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxReturnsNothing = new System.Windows.Forms.CheckBox();
            this.textBoxResource = new System.Windows.Forms.TextBox();
            this.label1Resource = new System.Windows.Forms.Label();
            this.labelrestMethod = new System.Windows.Forms.Label();
            this.enumComboBoxRestMethod = new Selmerel.WindowsControls.EnumComboBox();
            this.panelTop = new System.Windows.Forms.Panel();
            this.labelEventType = new System.Windows.Forms.Label();
            this.comboBoxServer = new System.Windows.Forms.ComboBox();
            this.enumComboBox1 = new Selmerel.WindowsControls.EnumComboBox();
            this.labelServer = new System.Windows.Forms.Label();
            this.checkBoxActive = new System.Windows.Forms.CheckBox();
            this.labelFilePath = new System.Windows.Forms.Label();
            this.filePathTextBoxAndButtonControl = new Selmerel.WindowsControls.FilePathTextBoxAndButtonControl();
            this.tabPageParams = new System.Windows.Forms.TabPage();
            this.parameterInfoReplacementControl = new Selmerel.WindowsControls.ScheduleUI.ParameterInfoReplacementControl();
            this.tabControl.SuspendLayout();
            this.tabPageEventListeners.SuspendLayout();
            this.groupBoxWebServiceOptions.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.tabPageParams.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabControl.Controls.Add(this.tabPageEventListeners);
            this.tabControl.Controls.Add(this.tabPageParams);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(1122, 909);
            this.tabControl.TabIndex = 0;
            // 
            // tabPageEventListeners
            // 
            this.tabPageEventListeners.BackColor = System.Drawing.SystemColors.Window;
            this.tabPageEventListeners.Controls.Add(this.groupBoxWebServiceOptions);
            this.tabPageEventListeners.Controls.Add(this.panelTop);
            this.tabPageEventListeners.Location = new System.Drawing.Point(4, 32);
            this.tabPageEventListeners.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tabPageEventListeners.Name = "tabPageEventListeners";
            this.tabPageEventListeners.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tabPageEventListeners.Size = new System.Drawing.Size(1114, 873);
            this.tabPageEventListeners.TabIndex = 0;
            this.tabPageEventListeners.Text = "General";
            // 
            // groupBoxWebServiceOptions
            // 
            this.groupBoxWebServiceOptions.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxWebServiceOptions.Controls.Add(this.checkBoxReturnsNothing);
            this.groupBoxWebServiceOptions.Controls.Add(this.textBoxResource);
            this.groupBoxWebServiceOptions.Controls.Add(this.label1Resource);
            this.groupBoxWebServiceOptions.Controls.Add(this.labelrestMethod);
            this.groupBoxWebServiceOptions.Controls.Add(this.enumComboBoxRestMethod);
            this.groupBoxWebServiceOptions.Location = new System.Drawing.Point(9, 171);
            this.groupBoxWebServiceOptions.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxWebServiceOptions.Name = "groupBoxWebServiceOptions";
            this.groupBoxWebServiceOptions.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxWebServiceOptions.Size = new System.Drawing.Size(846, 141);
            this.groupBoxWebServiceOptions.TabIndex = 8;
            this.groupBoxWebServiceOptions.TabStop = false;
            this.groupBoxWebServiceOptions.Text = "Web Services Properties";
            // 
            // checkBoxReturnsNothing
            // 
            this.checkBoxReturnsNothing.AutoSize = true;
            this.checkBoxReturnsNothing.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxReturnsNothing.Location = new System.Drawing.Point(631, 40);
            this.checkBoxReturnsNothing.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.checkBoxReturnsNothing.Name = "checkBoxReturnsNothing";
            this.checkBoxReturnsNothing.Size = new System.Drawing.Size(151, 24);
            this.checkBoxReturnsNothing.TabIndex = 6;
            this.checkBoxReturnsNothing.Text = "Returns Nothing";
            this.checkBoxReturnsNothing.UseVisualStyleBackColor = false;
            this.checkBoxReturnsNothing.CheckedChanged += new System.EventHandler(this.checkBoxReturnsNothing_CheckedChanged);
            // 
            // textBoxResource
            // 
            this.textBoxResource.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxResource.Location = new System.Drawing.Point(156, 84);
            this.textBoxResource.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textBoxResource.Name = "textBoxResource";
            this.textBoxResource.Size = new System.Drawing.Size(180, 26);
            this.textBoxResource.TabIndex = 5;
            this.textBoxResource.TextChanged += new System.EventHandler(this.textBoxResource_TextChanged);
            // 
            // label1Resource
            // 
            this.label1Resource.AutoEllipsis = true;
            this.label1Resource.BackColor = System.Drawing.SystemColors.Window;
            this.label1Resource.Location = new System.Drawing.Point(14, 88);
            this.label1Resource.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1Resource.Name = "label1Resource";
            this.label1Resource.Size = new System.Drawing.Size(140, 26);
            this.label1Resource.TabIndex = 4;
            this.label1Resource.Text = "Resource:";
            // 
            // labelrestMethod
            // 
            this.labelrestMethod.AutoEllipsis = true;
            this.labelrestMethod.BackColor = System.Drawing.SystemColors.Window;
            this.labelrestMethod.Location = new System.Drawing.Point(9, 41);
            this.labelrestMethod.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelrestMethod.Name = "labelrestMethod";
            this.labelrestMethod.Size = new System.Drawing.Size(144, 26);
            this.labelrestMethod.TabIndex = 2;
            this.labelrestMethod.Text = "Rest Method: ";
            // 
            // enumComboBoxRestMethod
            // 
            this.enumComboBoxRestMethod.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxRestMethod.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxRestMethod.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBoxRestMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxRestMethod.FormattingEnabled = true;
            this.enumComboBoxRestMethod.Location = new System.Drawing.Point(156, 38);
            this.enumComboBoxRestMethod.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.enumComboBoxRestMethod.Name = "enumComboBoxRestMethod";
            this.enumComboBoxRestMethod.Size = new System.Drawing.Size(180, 28);
            this.enumComboBoxRestMethod.TabIndex = 3;
            this.enumComboBoxRestMethod.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxRestMethod_SelectedIndexChanged);
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.SystemColors.Window;
            this.panelTop.Controls.Add(this.labelEventType);
            this.panelTop.Controls.Add(this.comboBoxServer);
            this.panelTop.Controls.Add(this.enumComboBox1);
            this.panelTop.Controls.Add(this.labelServer);
            this.panelTop.Controls.Add(this.checkBoxActive);
            this.panelTop.Controls.Add(this.labelFilePath);
            this.panelTop.Controls.Add(this.filePathTextBoxAndButtonControl);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(4, 5);
            this.panelTop.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(1106, 158);
            this.panelTop.TabIndex = 7;
            // 
            // labelEventType
            // 
            this.labelEventType.AutoEllipsis = true;
            this.labelEventType.BackColor = System.Drawing.SystemColors.Window;
            this.labelEventType.Location = new System.Drawing.Point(19, 18);
            this.labelEventType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelEventType.Name = "labelEventType";
            this.labelEventType.Size = new System.Drawing.Size(138, 26);
            this.labelEventType.TabIndex = 0;
            this.labelEventType.Text = "Event Type: ";
            // 
            // comboBoxServer
            // 
            this.comboBoxServer.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxServer.FormattingEnabled = true;
            this.comboBoxServer.Location = new System.Drawing.Point(161, 116);
            this.comboBoxServer.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.comboBoxServer.Name = "comboBoxServer";
            this.comboBoxServer.Size = new System.Drawing.Size(180, 28);
            this.comboBoxServer.TabIndex = 6;
            this.comboBoxServer.SelectedIndexChanged += new System.EventHandler(this.comboBoxServer_SelectedIndexChanged);
            // 
            // enumComboBox1
            // 
            this.enumComboBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBox1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBox1.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBox1.FormattingEnabled = true;
            this.enumComboBox1.Location = new System.Drawing.Point(161, 11);
            this.enumComboBox1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.enumComboBox1.Name = "enumComboBox1";
            this.enumComboBox1.Size = new System.Drawing.Size(180, 28);
            this.enumComboBox1.TabIndex = 1;
            this.enumComboBox1.SelectedIndexChanged += new System.EventHandler(this.enumComboBox1_SelectedIndexChanged);
            // 
            // labelServer
            // 
            this.labelServer.AutoEllipsis = true;
            this.labelServer.BackColor = System.Drawing.SystemColors.Window;
            this.labelServer.Location = new System.Drawing.Point(19, 120);
            this.labelServer.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelServer.Name = "labelServer";
            this.labelServer.Size = new System.Drawing.Size(138, 26);
            this.labelServer.TabIndex = 5;
            this.labelServer.Text = "Server:";
            // 
            // checkBoxActive
            // 
            this.checkBoxActive.AutoSize = true;
            this.checkBoxActive.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxActive.Location = new System.Drawing.Point(636, 16);
            this.checkBoxActive.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.checkBoxActive.Name = "checkBoxActive";
            this.checkBoxActive.Size = new System.Drawing.Size(78, 24);
            this.checkBoxActive.TabIndex = 2;
            this.checkBoxActive.Text = "Active";
            this.checkBoxActive.UseVisualStyleBackColor = false;
            this.checkBoxActive.CheckedChanged += new System.EventHandler(this.checkBoxActive_CheckedChanged);
            // 
            // labelFilePath
            // 
            this.labelFilePath.AutoEllipsis = true;
            this.labelFilePath.BackColor = System.Drawing.SystemColors.Window;
            this.labelFilePath.Location = new System.Drawing.Point(19, 60);
            this.labelFilePath.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelFilePath.Name = "labelFilePath";
            this.labelFilePath.Size = new System.Drawing.Size(138, 26);
            this.labelFilePath.TabIndex = 4;
            this.labelFilePath.Text = "File Path:";
            // 
            // filePathTextBoxAndButtonControl
            // 
            this.filePathTextBoxAndButtonControl.AllowFileEdit = true;
            this.filePathTextBoxAndButtonControl.AllowSkinning = true;
            this.filePathTextBoxAndButtonControl.ApplyControlFormatting = false;
            this.filePathTextBoxAndButtonControl.BackColor = System.Drawing.Color.White;
            this.filePathTextBoxAndButtonControl.DesignerContext = null;
            this.filePathTextBoxAndButtonControl.FileContext = null;
            this.filePathTextBoxAndButtonControl.FileTypes = new Selmerel.Core.FileType[] {
        Selmerel.Core.FileType.Df};
            this.filePathTextBoxAndButtonControl.FileUsage = Selmerel.Core.FileUsage.BI;
            this.filePathTextBoxAndButtonControl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.filePathTextBoxAndButtonControl.IsDirectory = false;
            this.filePathTextBoxAndButtonControl.Location = new System.Drawing.Point(161, 60);
            this.filePathTextBoxAndButtonControl.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.filePathTextBoxAndButtonControl.Name = "filePathTextBoxAndButtonControl";
            this.filePathTextBoxAndButtonControl.Size = new System.Drawing.Size(738, 80);
            this.filePathTextBoxAndButtonControl.TabIndex = 3;
            // 
            // tabPageParams
            // 
            this.tabPageParams.BackColor = System.Drawing.SystemColors.Window;
            this.tabPageParams.Controls.Add(this.parameterInfoReplacementControl);
            this.tabPageParams.Location = new System.Drawing.Point(4, 32);
            this.tabPageParams.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tabPageParams.Name = "tabPageParams";
            this.tabPageParams.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tabPageParams.Size = new System.Drawing.Size(1114, 873);
            this.tabPageParams.TabIndex = 1;
            this.tabPageParams.Text = "Parameters";
            // 
            // parameterInfoReplacementControl
            // 
            this.parameterInfoReplacementControl.AllowSkinning = true;
            this.parameterInfoReplacementControl.ApplyControlFormatting = false;
            this.parameterInfoReplacementControl.AutoScroll = true;
            this.parameterInfoReplacementControl.BackColor = System.Drawing.Color.White;
            this.parameterInfoReplacementControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parameterInfoReplacementControl.DocumentParameterInfo = null;
            this.parameterInfoReplacementControl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.parameterInfoReplacementControl.HeaderText = "Edit parameter information";
            this.parameterInfoReplacementControl.Location = new System.Drawing.Point(4, 5);
            this.parameterInfoReplacementControl.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.parameterInfoReplacementControl.Name = "parameterInfoReplacementControl";
            this.parameterInfoReplacementControl.Size = new System.Drawing.Size(1106, 863);
            this.parameterInfoReplacementControl.TabIndex = 1;
            // 
            // ListenerEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.Controls.Add(this.tabControl);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.Name = "ListenerEditor";
            this.Size = new System.Drawing.Size(1122, 909);
            this.tabControl.ResumeLayout(false);
            this.tabPageEventListeners.ResumeLayout(false);
            this.groupBoxWebServiceOptions.ResumeLayout(false);
            this.groupBoxWebServiceOptions.PerformLayout();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.tabPageParams.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
