/*
 * Dialog for editing a shared action of a flow document: the user picks the file of the shared
 * item, and for some item types a shared connection and whether one connection instance is shared
 * among destinations. Setting Action stores a clone and fills the controls through RefreshView.
 * Control events then write the user's choices back into that clone, and callers read the result
 * from Action. A _refresh flag stops these handlers from writing back while RefreshView is filling
 * the controls. OK and Cancel are passed on to callers through the OKClicked and CancelClicked
 * events.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Localization;
using UiDataflowItemDataSharedConnection = Selmerel.Transfer.DataflowItemDataSharedConnection;

namespace Selmerel.TransferControls
{
    public partial class FormSharedActionWPF : OKCancelDialogFormWPF
    {
        FlowDocumentItemAction _Action;

        /// <summary>
        /// True while RefreshView is pushing Action values into the controls, so that change events
        /// raised by that filling are ignored.
        /// </summary>
        bool _refresh;

        public FormSharedActionWPF(FlowDocument flowDocument)
        {
            InitializeComponent();
            // Document has to be assigned before InitializeFileTextBoxControl, because the file
            // context built there reads it.
            Document = flowDocument;
            FileTextBoxWithButtonControlWpf.FilePathChanged += fileTextBoxWithButtonControl_FilePathChanged;
            FileTextBoxWithButtonControlWpf.LostFocus += FileTextBoxWithButtonControl_LostFocus;
            InitializeFileTextBoxControl();
            ComboBoxSharedConnectionWpf.SelectionChanged += comboBoxSharedConnection_SelectedIndexChanged;
            CheckBoxShareConnectionWpf.Checked += checkBoxShareConnection_CheckedChanged;
            CheckBoxShareConnectionWpf.Unchecked += checkBoxShareConnection_CheckedChanged;
            GroupBoxAlertWpf.Visibility = Visibility.Collapsed;

            GroupBoxConfigParametersWpf.Visibility = Visibility.Collapsed;
        }

        private void InitializeFileTextBoxControl()
        {
            FileTextBoxWithButtonControlWpf.OverrideLocalRestriction = true;
            FileTextBoxWithButtonControlWpf.FileTypes = [FileType.All];
            FileTextBoxWithButtonControlWpf.FileUsage = FileUsage.DataFlow;
            FileTextBoxWithButtonControlWpf.IsDirectory = false;
            // The file context pairs the current server of the client with this document, so
            // browsing resolves paths against that server.
            FileTextBoxWithButtonControlWpf.FileContext = new Transfer.Dataflow.FileContext(JaldaLinContext.Client.Servers.Current, Document);
        }

        public FlowDocumentItemAction Action
        {
            get { return _Action; }
            set
            {
                if (value != null)
                {
                    // Edits go to a clone, so the caller's action stays unchanged until it reads
                    // this property back; assigning null clears it.
                    _Action = value.Clone();
                }
                else
                {
                    _Action = null;
                }

                RefreshView();
            }
        }

        public FlowDocument Document { get; set; }

        public event EventHandler OKClicked;

        public event EventHandler CancelClicked;

        void checkBoxShareConnection_CheckedChanged(object sender, EventArgs e)
        {
            if (_refresh)
                return;
            // A null IsChecked, the indeterminate state, is stored as false.
            Action.DocumentItemData.ShareConnectionInstanceAmongDestinations = CheckBoxShareConnectionWpf.IsChecked.GetValueOrDefault(false);
        }

        void comboBoxSharedConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_refresh)
                return;
            Action.DocumentItemData.SharedConnectionName = ComboBoxSharedConnectionWpf.SelectedItem.ToString();
        }

        /// <summary>
        /// Set when the path changes and cleared on lost focus, so leaving the box runs
        /// UpdateAction once more only after a real change.
        /// </summary>
        bool _isFilePathChanged;

        void fileTextBoxWithButtonControl_FilePathChanged(object sender, EventArgs e)
        {
            if (_refresh) return;
            FilePath = FileTextBoxWithButtonControlWpf.FilePath;
            _isFilePathChanged = true;

            UpdateAction();
        }

        private void FileTextBoxWithButtonControl_LostFocus(object sender, EventArgs e)
        {
            if (_isFilePathChanged)
            {
                UpdateAction();
            }

            _isFilePathChanged = false;
        }

        public FilePath FilePath { get; set; }

        private void UpdateAction()
        {
            // Points the action at the UNC form of the chosen path, then lets the action reload
            // itself from it before the controls are refreshed.
            Action.SharedItemPath.SetPath(FilePath.UncPath);

            Action.RefreshSharedAction(null);

            RefreshView();
        }

        void RefreshView()
        {
            _refresh = true;

            if (Action == null)
            {
                return;
            }

            // Writing the path back into the control can raise FilePathChanged; the _refresh flag
            // set above keeps that from calling UpdateAction again.
            FileTextBoxWithButtonControlWpf.FilePath = Action.SharedItemPath;
            FilePath = FileTextBoxWithButtonControlWpf.FilePath;

            // The connection group is filled only for item data that can refer to another action;
            // otherwise the whole group is hidden.
            if (Action.ItemData is IContainsReferenceToAction)
            {
                FillCombo();

                ComboBoxSharedConnectionWpf.SelectedItem = Action.DocumentItemData.SharedConnectionName;
            }
            else
            {
                GroupBoxSharedWpf.Visibility = Visibility.Collapsed;
            }

            // The share checkbox appears only when the item itself is a shared connection.
            if (Action.ItemData is UiDataflowItemDataSharedConnection)
            {
                CheckBoxShareConnectionWpf.IsChecked = Action.DocumentItemData.ShareConnectionInstanceAmongDestinations;
            }
            else
            {
                CheckBoxShareConnectionWpf.Visibility = Visibility.Collapsed;
            }

            _refresh = false;
        }

        /// <summary>
        /// Lists the names of every action in the document whose item data is a shared connection.
        /// The items are cleared first, so repeated refreshes do not add duplicates. With no
        /// document, the combo keeps whatever it held.
        /// </summary>
        void FillCombo()
        {
            if (Document == null) return;
            ComboBoxSharedConnectionWpf.Items.Clear();
            foreach (var flowDocumentItemAction in Document.Actions)
            {
                if (flowDocumentItemAction.ItemData is UiDataflowItemDataSharedConnection)
                {
                    ComboBoxSharedConnectionWpf.Items.Add(flowDocumentItemAction.ItemData.Name);
                }
            }
        }

        /// <summary>
        /// Only the OKClicked event is raised here, and the base handler is not called.
        /// </summary>
        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            OnOKClicked(e);
        }

        protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
        {
            OnCancelClicked(e);
        }

        protected virtual void OnCancelClicked(EventArgs e)
        {
            if (CancelClicked != null)
                CancelClicked(this, e);
        }

        protected virtual void OnOKClicked(EventArgs e)
        {
            if (OKClicked != null)
                OKClicked(this, e);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            FileTextBoxWithButtonControlWpf.Description = Localizable.Controls.FormSharedAction_fileTextBoxWithButtonControl_Description;
            FileTextBoxWithButtonControlWpf.DirectoryDefaultTag = Localizable.Controls.FormSharedAction_fileTextBoxWithButtonControl_DirectoryDefaultTag;
            FileTextBoxWithButtonControlWpf.FilePathLabelText = Localizable.Controls.FormSharedAction_fileTextBoxWithButtonControl_FilePathLabelText;

            GroupBoxSharedWpf.Header = Localizable.Controls.FormSharedAction_groupBoxShared_Text;

            LabelUseSharedConnection.Content = Localizable.Controls.FormSharedAction_label1_Text;

            CheckBoxShareConnectionWpf.Content = Localizable.Controls.FormSharedAction_checkBoxShareConnection_Text;
            Title = Localizable.Controls.FormSharedAction_Text;
        }
    }
}
