/*
 * Lists event subscribers in a grid and edits the selected one in a tabbed panel. Setting
 * ClusterInfo builds the toolbar and the grid columns, and FillGrid adds one row per subscriber
 * with the object kept in the row's Tag. Selecting a row makes that subscriber _CurrentItem, and
 * RefreshEditor copies its fields into the controls while _ModifiedByRfresh is set. Each change
 * handler writes its control's value back into _CurrentItem unless that flag is set or no item is
 * current. Parameter values are kept as XML on the subscriber, merged with the flow document on
 * display and serialised back by SaveParameters.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.ScheduleUI;
using System;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    public class EventSubscriberEditor : BaseListEditor
    {
        EventSubscriber _CurrentItem = null;
        EventListener[] _Listeners = null;
        ClusterInfo _clusterInfo;
        private System.ComponentModel.IContainer components;
        private Label labelFilePath;
        private FilePathTextBoxAndButtonControl filePathTextBoxAndButtonControl;
        private CheckBox checkBoxActive;
        private TextBox textBox1;
        private Label labelResourceName;
        private Label labelSubscriberType;
        private EnumComboBox enumComboBox1;
        private ComboBox comboBoxEventListeners;
        private Label labelEventListener;
        private TabControl tabControl;
        private TabPage tabPageEventSubscribers;
        private GroupBox groupBoxMqInfoEditor;
        private MqInfoEditor mqInfoEditor;
        private Panel panelTop;
        private TabPage tabPageParams;
        private ParameterInfoReplacementControl parameterInfoReplacementControl;
        private Label labelStorageType;
        private EnumComboBox enumComboBoxStorageType;

        void selmerelDataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Index 6 is the seventh column added by BuildGrid, "Error Info"; a row index of -1 is
            // a header click and is ignored.
            if (e.ColumnIndex == 6)
            {
                if (e.RowIndex >= 0)
                {
                    var subscriber = (EventSubscriber)selmerelDataGridView.Rows[e.RowIndex].Tag;

                    InfoBox.ShowError(this, subscriber.ErrorInfo);
                }
            }
        }

        /// <summary>
        /// Each assignment rebuilds the toolbar and then the grid columns through the base class.
        /// </summary>
        public ClusterInfo ClusterInfo
        {
            get
            {
                return _clusterInfo;
            }
            set
            {
                _clusterInfo = value;
                BuildToolbar();
                BuildGrid();
            }
        }

        /// <summary>
        /// Returns null when the base's CurrentInstance is unset or is not an EventSubscriber
        /// array.
        /// </summary>
        EventSubscriber[] CurrentList
        {
            get
            {
                EventSubscriber[] list = CurrentInstance as EventSubscriber[];
                return list;
            }
        }

        internal void ShowEditor()
        {
        }

        void LoadEventListeners()
        {
        }

        internal void SetHeader(string Text)
        {
        }

        /// <summary>
        /// Uses only the first selected row and does nothing when no row is selected; the Tag was
        /// set by FillGrid.
        /// </summary>
        protected override void HandleItemSelection()
        {
            if (selmerelDataGridView.SelectedRows.Count == 0) return;
            var selectedRow = selmerelDataGridView.SelectedRows[0];

            _CurrentItem = selectedRow.Tag as EventSubscriber;

            RefreshEditor();
        }

        protected override void RefreshEditor()
        {
            // With no current item, the editor falls back to the first grid row, but stops if that
            // row carries no subscriber.
            if (_CurrentItem == null && selmerelDataGridView.Rows.Count > 0)
            {
                if (selmerelDataGridView.Rows[0].Tag == null) return;

                _CurrentItem = selmerelDataGridView.Rows[0].Tag as EventSubscriber;
            }

            if (_CurrentItem == null)
                return;

            // While this flag is set the change handlers return early, so the control updates
            // below do not write back into _CurrentItem.
            _ModifiedByRfresh = true;

            tabControl.Enabled = true;

            checkBoxActive.Checked = _CurrentItem.IsActive;
            filePathTextBoxAndButtonControl.FilePath = new FilePath(_CurrentItem.FlowFilePath, true);
            // GetListener returns null for an unknown id, which leaves the combo box with nothing
            // selected.
            comboBoxEventListeners.SelectedItem = GetListener(_CurrentItem.EventListenerId);
            enumComboBoxStorageType.CurrentEnumValue = _CurrentItem.StorageType;
            mqInfoEditor.CurrentInstance = _CurrentItem.MqInfo;

            enumComboBox1.CurrentEnumValue = _CurrentItem.SubscriberType;
            // Stored parameter values are merged with the current flow document, so parameters
            // added or removed in the file since saving show up correctly. If loading fails the
            // error is shown and the control is left without a parameter set.
            try
            {
                // Cleared first so an item without parameter XML, or a failed document load, does
                // not keep showing the previous item's parameters.
                parameterInfoReplacementControl.DocumentParameterInfo = null;
                if (!string.IsNullOrEmpty(_CurrentItem.ParameterInfo))
                {
                    FlowDocumentParameterInfo parameterInfo = FlowDocumentParameterInfo.GetDocumentParametersFromXml(_CurrentItem.ParameterInfo);
                    try
                    {
                        parameterInfo.RefreshFlowDocument(FlowDocument.Load(_CurrentItem.FlowFilePath), false);
                        parameterInfoReplacementControl.DocumentParameterInfo = parameterInfo;
                    }
                    catch (CPException exc)
                    {
                        InfoBox.ShowError(exc);
                    }
                }
            }
            finally
            {
                // Reset in a finally block so an exception above does not leave the change
                // handlers silenced.
                _ModifiedByRfresh = false;
            }
        }

        /// <summary>
        /// Linear scan that returns the first listener whose Id matches, or null if none does.
        /// </summary>
        EventListener GetListener(long id)
        {
            foreach (var item in _Listeners)
                if (item.Id == id)
                    return item;
            return null;
        }

        /// <summary>
        /// Rows are rebuilt from scratch, and the values are passed in the same order as the
        /// columns from BuildGrid. The error cell gets its link text only when ErrorInfo is
        /// non-null, so rows without errors show an empty cell.
        /// </summary>
        protected override void FillGrid()
        {
            selmerelDataGridView.Rows.Clear();
            foreach (var item in CurrentList)
            {
                var rowID = selmerelDataGridView.Rows.Add(item.Id, item.SubscriberType.ToString(), item.EventListenerId, item.FlowFilePath,
                                               item.Status, item.IsActive, (item.ErrorInfo != null) ? "Error Info" : null, item.ToString());
                selmerelDataGridView.Rows[rowID].Tag = item;
            }
        }

        /// <summary>
        /// The column order matters: FillGrid fills cells by position and the click handler looks
        /// for the error link at index 6.
        /// </summary>
        protected override void BuildGrid()
        {
            AddColumn("Id");
            AddColumn("Type");
            AddColumn("Listener Id");
            AddColumn("File Path");
            AddColumn("Status");
            AddBoolColumn("Active");
            AddHyperlinkColumn("Error Info");
            AddColumn("Details");
        }

        /// <summary>
        /// The new subscriber gets an empty MqInfo so mqInfoEditor has an instance to bind. It
        /// defaults to active, in-memory storage and the File type. It is not added to the grid
        /// here, and because _CurrentItem is non-null, RefreshEditor skips the first-row fallback.
        /// </summary>
        public override void AddItem()
        {

            _CurrentItem = new EventSubscriber()
            {
                MqInfo = new MqInfo()
            };

            _CurrentItem.IsActive = true;
            _CurrentItem.StorageType = EventStorateType.InMemory;
            _CurrentItem.SubscriberType = EventSubscriberType.File;
            RefreshEditor();
        }

        /// <summary>
        /// Clears every editor control under the refresh flag and disables the tabs, so
        /// IsCurrentItemNull reports true afterwards.
        /// </summary>
        public override void RemoveItem()
        {
            try
            {
                _ModifiedByRfresh = true;
                _CurrentItem = null;

                tabControl.Enabled = false;

                checkBoxActive.Checked = false;
                filePathTextBoxAndButtonControl.FilePath = null;
                comboBoxEventListeners.SelectedIndex = -1;

                mqInfoEditor.CurrentInstance = null;

                textBox1.Text = "";
                enumComboBox1.SelectedIndex = -1;

                _ModifiedByRfresh = false;
                ShowEditor();
            }
            catch (ServerException e1)
            {
                InfoBox.ShowError(e1);
            }
        }

        public override void SaveItem()
        {
        }

        /// <summary>
        /// Returns without changes when no item is current or no parameter set is loaded, so the
        /// subscriber keeps its earlier XML in those cases.
        /// </summary>
        void SaveParameters()
        {
            lock (this)
            {
                if (_CurrentItem == null)
                    return;

                if (parameterInfoReplacementControl.DocumentParameterInfo == null)
                    return;

                _CurrentItem.ParameterInfo = FlowDocumentParameterInfo.GetDocumentParameterXml(parameterInfoReplacementControl.DocumentParameterInfo);
            }
        }

        /// <summary>
        /// Lets the base class tell whether a subscriber is being edited.
        /// </summary>
        public override bool IsCurrentItemNull
        {
            get
            {
                return _CurrentItem == null;
            }
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRfresh)
                return;
            if (_CurrentItem == null)
                return;
        }

        /// <summary>
        /// Like the other change handlers, this ignores events raised during a refresh or with no
        /// current item, then copies the control's value into the subscriber.
        /// </summary>
        private void enumComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRfresh)
                return;
            if (_CurrentItem == null)
                return;

            _CurrentItem.SubscriberType = (EventSubscriberType)enumComboBox1.CurrentEnumValue;
        }

        private void comboBoxEventListeners_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRfresh)
                return;
            if (_CurrentItem == null)
                return;

            _CurrentItem.EventListenerId = (comboBoxEventListeners.SelectedItem as EventListener).Id;
        }

        private void checkBoxActive_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRfresh)
                return;
            if (_CurrentItem == null)
                return;

            _CurrentItem.IsActive = checkBoxActive.Checked;
        }

        private void filePathTextBoxAndButtonControl_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRfresh)
                return;
            if (_CurrentItem == null)
                return;

            // An empty path is ignored, so clearing the box leaves the stored path unchanged.
            if (string.IsNullOrEmpty(filePathTextBoxAndButtonControl.FilePath.UncPath))
                return;

            // The path is stored before the document is loaded, so a load failure keeps the new
            // path but leaves the previous parameter set on screen.
            _CurrentItem.FlowFilePath = filePathTextBoxAndButtonControl.FilePath.UncPath;
            
            try 
            {
                // Builds a fresh parameter set from the newly chosen document, which replaces any
                // values edited for the old file.
                parameterInfoReplacementControl.DocumentParameterInfo = 
                    new FlowDocumentParameterInfo(FlowDocument.Load(_CurrentItem.FlowFilePath), false, true);
            }
            catch (TransferException exc)
            {
                InfoBox.ShowError(exc);
            }
        }

        private void enumComboBoxStorageType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRfresh)
                return;

            if (_CurrentItem == null)
                return;

            _CurrentItem.StorageType = (EventStorateType)enumComboBoxStorageType.CurrentEnumValue;
        }

        /// <summary>
        /// The base strings are applied first, then this editor's labels, tab titles and parameter
        /// header.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelFilePath.Text = Localizable.Controls.EventSubscriberEditor_labelFilePath_Text;
            checkBoxActive.Text = Localizable.Controls.EventSubscriberEditor_checkBoxActive_Text;
            labelEventListener.Text = Localizable.Controls.EventSubscriberEditor_labelEventListener_Text;
            labelSubscriberType.Text = Localizable.Controls.EventSubscriberEditor_labelSubscriberType_Text;
            labelResourceName.Text = Localizable.Controls.EventSubscriberEditor_labelResourceName_Text;
            tabPageEventSubscribers.Text = Localizable.Controls.EventSubscriberEditor_tabPageEventSubscribers_Text;
            tabPageParams.Text = Localizable.Controls.EventSubscriberEditor_tabPageParams_Text;

            parameterInfoReplacementControl.HeaderText = Localizable.Controls.EventSubscriberEditor_parameterInfoReplacementControl_HeaderText;
            labelStorageType.Text = Localizable.Controls.EventSubscriberEditor_labelStorageType_Text;
        }

        #region Component Designer generated code
        /// <summary>
        /// Disposes the designer's component container only on an explicit dispose, then lets the
        /// base release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the two tab pages: the subscriber fields go in panelTop on the first page and the
        /// parameter control fills the second. The file picker is limited to flow documents. The
        /// combo box, check box and text box change handlers are subscribed here. Layout of the
        /// inherited panels is suspended while the controls are added and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelFilePath = new System.Windows.Forms.Label();
            this.filePathTextBoxAndButtonControl = new Selmerel.WindowsControls.FilePathTextBoxAndButtonControl();
            this.checkBoxActive = new System.Windows.Forms.CheckBox();
            this.labelEventListener = new System.Windows.Forms.Label();
            this.comboBoxEventListeners = new System.Windows.Forms.ComboBox();
            this.enumComboBox1 = new Selmerel.WindowsControls.EnumComboBox();
            this.labelSubscriberType = new System.Windows.Forms.Label();
            this.labelResourceName = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageEventSubscribers = new System.Windows.Forms.TabPage();
            this.groupBoxMqInfoEditor = new System.Windows.Forms.GroupBox();
            this.mqInfoEditor = new MqInfoEditor();
            this.panelTop = new System.Windows.Forms.Panel();
            this.labelStorageType = new System.Windows.Forms.Label();
            this.enumComboBoxStorageType = new Selmerel.WindowsControls.EnumComboBox();
            this.tabPageParams = new System.Windows.Forms.TabPage();
            this.parameterInfoReplacementControl = new Selmerel.WindowsControls.ScheduleUI.ParameterInfoReplacementControl();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).BeginInit();
            this.navigationBarPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panelPlaceHolder.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageEventSubscribers.SuspendLayout();
            this.groupBoxMqInfoEditor.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.tabPageParams.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationBarPanel1
            // 
            this.navigationBarPanel1.Margin = new System.Windows.Forms.Padding(5);
            this.navigationBarPanel1.Size = new System.Drawing.Size(997, 455);
            // 
            // splitContainer1
            // 
            this.splitContainer1.SplitterDistance = 196;
            // 
            // panelPlaceHolder
            // 
            this.panelPlaceHolder.Controls.Add(this.tabControl);
            this.panelPlaceHolder.Margin = new System.Windows.Forms.Padding(5);
            this.panelPlaceHolder.Size = new System.Drawing.Size(997, 410);
            // 
            // labelFilePath
            // 
            this.labelFilePath.BackColor = System.Drawing.SystemColors.Window;
            this.labelFilePath.Location = new System.Drawing.Point(9, 112);
            this.labelFilePath.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelFilePath.Name = "labelFilePath";
            this.labelFilePath.Size = new System.Drawing.Size(160, 21);
            this.labelFilePath.TabIndex = 7;
            this.labelFilePath.Text = "File Path:";
            // 
            // filePathTextBoxAndButtonControl
            // 
            this.filePathTextBoxAndButtonControl.AllowFileEdit = true;
            this.filePathTextBoxAndButtonControl.AllowSkinning = true;
            this.filePathTextBoxAndButtonControl.ApplyControlFormatting = false;
            this.filePathTextBoxAndButtonControl.BackColor = System.Drawing.SystemColors.Window;
            this.filePathTextBoxAndButtonControl.FileTypes = new Selmerel.Core.FileType[] {
        Selmerel.Core.FileType.FlowDocument};
            this.filePathTextBoxAndButtonControl.FileUsage = Selmerel.Core.FileUsage.All;
            this.filePathTextBoxAndButtonControl.IsDirectory = false;
            this.filePathTextBoxAndButtonControl.Location = new System.Drawing.Point(177, 112);
            this.filePathTextBoxAndButtonControl.Margin = new System.Windows.Forms.Padding(5);
            this.filePathTextBoxAndButtonControl.Name = "filePathTextBoxAndButtonControl";
            this.filePathTextBoxAndButtonControl.Size = new System.Drawing.Size(656, 64);
            this.filePathTextBoxAndButtonControl.TabIndex = 6;
            // 
            // checkBoxActive
            // 
            this.checkBoxActive.AutoSize = true;
            this.checkBoxActive.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxActive.Location = new System.Drawing.Point(800, 9);
            this.checkBoxActive.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxActive.Name = "checkBoxActive";
            this.checkBoxActive.Size = new System.Drawing.Size(68, 21);
            this.checkBoxActive.TabIndex = 5;
            this.checkBoxActive.Text = "Active";
            this.checkBoxActive.UseVisualStyleBackColor = false;
            this.checkBoxActive.CheckedChanged += new System.EventHandler(this.checkBoxActive_CheckedChanged);
            // 
            // labelEventListener
            // 
            this.labelEventListener.BackColor = System.Drawing.SystemColors.Window;
            this.labelEventListener.Location = new System.Drawing.Point(9, 10);
            this.labelEventListener.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelEventListener.Name = "labelEventListener";
            this.labelEventListener.Size = new System.Drawing.Size(160, 21);
            this.labelEventListener.TabIndex = 8;
            this.labelEventListener.Text = "Event Listener:";
            // 
            // comboBoxEventListeners
            // 
            this.comboBoxEventListeners.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxEventListeners.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEventListeners.FormattingEnabled = true;
            this.comboBoxEventListeners.Location = new System.Drawing.Point(177, 6);
            this.comboBoxEventListeners.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxEventListeners.Name = "comboBoxEventListeners";
            this.comboBoxEventListeners.Size = new System.Drawing.Size(608, 24);
            this.comboBoxEventListeners.TabIndex = 9;
            this.comboBoxEventListeners.SelectedIndexChanged += new System.EventHandler(this.comboBoxEventListeners_SelectedIndexChanged);
            // 
            // enumComboBox1
            // 
            this.enumComboBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBox1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBox1.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBox1.FormattingEnabled = true;
            this.enumComboBox1.Location = new System.Drawing.Point(177, 44);
            this.enumComboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.enumComboBox1.Name = "enumComboBox1";
            this.enumComboBox1.Size = new System.Drawing.Size(332, 24);
            this.enumComboBox1.TabIndex = 10;
            this.enumComboBox1.SelectedIndexChanged += new System.EventHandler(this.enumComboBox1_SelectedIndexChanged);
            // 
            // labelSubscriberType
            // 
            this.labelSubscriberType.BackColor = System.Drawing.SystemColors.Window;
            this.labelSubscriberType.Location = new System.Drawing.Point(9, 47);
            this.labelSubscriberType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSubscriberType.Name = "labelSubscriberType";
            this.labelSubscriberType.Size = new System.Drawing.Size(160, 21);
            this.labelSubscriberType.TabIndex = 11;
            this.labelSubscriberType.Text = "Subscriber Type:";
            // 
            // labelResourceName
            // 
            this.labelResourceName.BackColor = System.Drawing.SystemColors.Window;
            this.labelResourceName.Location = new System.Drawing.Point(9, 81);
            this.labelResourceName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelResourceName.Name = "labelResourceName";
            this.labelResourceName.Size = new System.Drawing.Size(160, 21);
            this.labelResourceName.TabIndex = 12;
            this.labelResourceName.Text = "Resource Name:";
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.SystemColors.Window;
            this.textBox1.Location = new System.Drawing.Point(177, 81);
            this.textBox1.Margin = new System.Windows.Forms.Padding(4);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(332, 22);
            this.textBox1.TabIndex = 13;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageEventSubscribers);
            this.tabControl.Controls.Add(this.tabPageParams);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Margin = new System.Windows.Forms.Padding(4);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(997, 410);
            this.tabControl.TabIndex = 14;
            // 
            // tabPageEventSubscribers
            // 
            this.tabPageEventSubscribers.BackColor = System.Drawing.SystemColors.Window;
            this.tabPageEventSubscribers.Controls.Add(this.groupBoxMqInfoEditor);
            this.tabPageEventSubscribers.Controls.Add(this.panelTop);
            this.tabPageEventSubscribers.Location = new System.Drawing.Point(4, 25);
            this.tabPageEventSubscribers.Margin = new System.Windows.Forms.Padding(4);
            this.tabPageEventSubscribers.Name = "tabPageEventSubscribers";
            this.tabPageEventSubscribers.Padding = new System.Windows.Forms.Padding(4);
            this.tabPageEventSubscribers.Size = new System.Drawing.Size(989, 381);
            this.tabPageEventSubscribers.TabIndex = 0;
            this.tabPageEventSubscribers.Text = "Event Subscriber";
            // 
            // groupBoxMqInfoEditor
            // 
            this.groupBoxMqInfoEditor.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxMqInfoEditor.Controls.Add(this.mqInfoEditor);
            this.groupBoxMqInfoEditor.Location = new System.Drawing.Point(8, 226);
            this.groupBoxMqInfoEditor.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxMqInfoEditor.Name = "groupBoxMqInfoEditor";
            this.groupBoxMqInfoEditor.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxMqInfoEditor.Size = new System.Drawing.Size(977, 110);
            this.groupBoxMqInfoEditor.TabIndex = 10;
            this.groupBoxMqInfoEditor.TabStop = false;
            // 
            // mqInfoEditor
            // 
            this.mqInfoEditor.AllowSkinning = true;
            this.mqInfoEditor.ApplyControlFormatting = false;
            this.mqInfoEditor.BackColor = System.Drawing.SystemColors.Window;
            this.mqInfoEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mqInfoEditor.Location = new System.Drawing.Point(4, 19);
            this.mqInfoEditor.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.mqInfoEditor.Name = "mqInfoEditor";
            this.mqInfoEditor.Size = new System.Drawing.Size(969, 87);
            this.mqInfoEditor.TabIndex = 9;
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.SystemColors.Window;
            this.panelTop.Controls.Add(this.labelStorageType);
            this.panelTop.Controls.Add(this.enumComboBoxStorageType);
            this.panelTop.Controls.Add(this.textBox1);
            this.panelTop.Controls.Add(this.labelEventListener);
            this.panelTop.Controls.Add(this.labelResourceName);
            this.panelTop.Controls.Add(this.checkBoxActive);
            this.panelTop.Controls.Add(this.labelSubscriberType);
            this.panelTop.Controls.Add(this.filePathTextBoxAndButtonControl);
            this.panelTop.Controls.Add(this.enumComboBox1);
            this.panelTop.Controls.Add(this.labelFilePath);
            this.panelTop.Controls.Add(this.comboBoxEventListeners);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(4, 4);
            this.panelTop.Margin = new System.Windows.Forms.Padding(4);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(981, 214);
            this.panelTop.TabIndex = 7;
            // 
            // labelStorageType
            // 
            this.labelStorageType.BackColor = System.Drawing.SystemColors.Window;
            this.labelStorageType.Location = new System.Drawing.Point(9, 174);
            this.labelStorageType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelStorageType.Name = "labelStorageType";
            this.labelStorageType.Size = new System.Drawing.Size(160, 21);
            this.labelStorageType.TabIndex = 14;
            this.labelStorageType.Text = "Storage Type: ";
            // 
            // enumComboBoxStorageType
            // 
            this.enumComboBoxStorageType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxStorageType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxStorageType.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBoxStorageType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxStorageType.FormattingEnabled = true;
            this.enumComboBoxStorageType.Location = new System.Drawing.Point(177, 174);
            this.enumComboBoxStorageType.Margin = new System.Windows.Forms.Padding(4);
            this.enumComboBoxStorageType.Name = "enumComboBoxStorageType";
            this.enumComboBoxStorageType.Size = new System.Drawing.Size(160, 24);
            this.enumComboBoxStorageType.TabIndex = 15;
            this.enumComboBoxStorageType.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxStorageType_SelectedIndexChanged);
            // 
            // tabPageParams
            // 
            this.tabPageParams.BackColor = System.Drawing.SystemColors.Window;
            this.tabPageParams.Controls.Add(this.parameterInfoReplacementControl);
            this.tabPageParams.Location = new System.Drawing.Point(4, 25);
            this.tabPageParams.Margin = new System.Windows.Forms.Padding(4);
            this.tabPageParams.Name = "tabPageParams";
            this.tabPageParams.Padding = new System.Windows.Forms.Padding(4);
            this.tabPageParams.Size = new System.Drawing.Size(989, 381);
            this.tabPageParams.TabIndex = 1;
            this.tabPageParams.Text = "Parameters";
            // 
            // parameterInfoReplacementControl
            // 
            this.parameterInfoReplacementControl.AllowSkinning = true;
            this.parameterInfoReplacementControl.ApplyControlFormatting = false;
            this.parameterInfoReplacementControl.BackColor = System.Drawing.SystemColors.Window;
            this.parameterInfoReplacementControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parameterInfoReplacementControl.DocumentParameterInfo = null;
            this.parameterInfoReplacementControl.HeaderText = "Edit parameter information";
            this.parameterInfoReplacementControl.Location = new System.Drawing.Point(4, 4);
            this.parameterInfoReplacementControl.Margin = new System.Windows.Forms.Padding(5);
            this.parameterInfoReplacementControl.Name = "parameterInfoReplacementControl";
            this.parameterInfoReplacementControl.Size = new System.Drawing.Size(981, 373);
            this.parameterInfoReplacementControl.TabIndex = 1;
            // 
            // EventSubscriberEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.Name = "EventSubscriberEditor";
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).EndInit();
            this.navigationBarPanel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panelPlaceHolder.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPageEventSubscribers.ResumeLayout(false);
            this.groupBoxMqInfoEditor.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.tabPageParams.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
