/*
 * Shows the data model's file name and its database connection details (provider description,
 * server, database, user) in text boxes, and hands a connect-button click to the diagram document.
 * Setting Document, or calling SetAndShow once a document is set, redraws the panel on the UI
 * thread. While the redraw fills the boxes, a flag makes the button handler ignore clicks.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public partial class DataModelPropertiesSideControl : BaseUserControlWPF, IDataModelSideViewControl
    {
        #region [Fields]

        /// <summary>
        /// True only while RefreshView writes into the controls; DbConnectionButtonOnClick checks
        /// it so that a click during repopulation does not start a connection change.
        /// </summary>
        private bool _modifiedByRefresh;
        private DatabaseInfo _dbInfo;
        private DataModelDocument _dataModelDocument;

        #endregion [Fields]

        public DataModelPropertiesSideControl()
        {
            InitializeComponent();
            AddDelegates();
        }

        #region [Methods]

        #region [Private Instance Methods]

        private void AddDelegates()
        {
            dbConnectBtn.Click += DbConnectionButtonOnClick;
        }

        #endregion [Private Instance Methods]

        #region [Overridden Methods]

        protected override void RefreshView()
        {
            _modifiedByRefresh = true;

            // Kept in a field so the null-conditional reads below all use the same DbInfo; a
            // document without DbInfo leaves all four connection boxes empty.
            _dbInfo = _dataModelDocument.DbInfo;

            // Drops any directory part, so a Name of "models\sales.dm" shows "sales.dm".
            dataModelNameTextBox.Text = Path.GetFileNameWithoutExtension(_dataModelDocument.Name) +
                                        Path.GetExtension(_dataModelDocument.Name);
            // An empty or null Name produces empty text here, so the placeholder marks a model
            // that has no file name yet.
            if (string.IsNullOrEmpty(dataModelNameTextBox.Text))
            {
                dataModelNameTextBox.Text = "<Unsaved Model>";
            }

            providertextBox.Text = _dbInfo?.DataProvider.GetDescription() ?? string.Empty;
            serverTextBox.Text = _dbInfo?.Server ?? string.Empty;
            dbTextBox.Text = _dbInfo?.Database ?? string.Empty;
            userTextBox.Text = _dbInfo?.User ?? string.Empty;

            _modifiedByRefresh = false;
        }

        #endregion [Overridden Methods]



        #endregion [Methods]

        #region [Properties]

        public DataModelDocument Document
        {
            get => _dataModelDocument;
            set
            {
                _dataModelDocument = value;

                // Each assignment redraws the panel, so callers need not also call SetAndShow.
                RefreshDispatcher();
            }
        }

        #endregion [Properties]

        #region [ IDataModelSideViewControl ]

        public DocumentWindowDataModelGeneralWpf CurrentDocumentWindow { get; set; }

        public void SetAndShow()
        {
            if (_dataModelDocument == null)
            {
                return;
            }

            RefreshDispatcher();
        }

        /// <summary>
        /// RefreshView of DataModelPropertiesSideControl is sometimes called from Server manager which is STA thread.
        /// The UI update operations in RefreshView need to be executed on UI thread.
        /// </summary>
        private void RefreshDispatcher()
        {
            // BeginInvoke only queues the work, so a caller on another thread returns before the
            // controls change.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(RefreshView));
                return;
            }
            RefreshView();
        }

        public DataModelSideViewType CurrentDataModelSideViewType => CurrentDocumentWindow.CurrentSideControlViewType;
        #endregion [ IDataModelSideViewControl ]

        #region Events

        private void DbConnectionButtonOnClick(object sender, EventArgs e)
        {
            // The click reaches ChangeDbInfo only when the window's diagram document is a
            // DiagramDocumentDataModelGeneral; otherwise nothing happens.
            if (_modifiedByRefresh) return;
            (CurrentDocumentWindow?.DiagramView.DiagramDocument as DiagramDocumentDataModelGeneral)?.ChangeDbInfo();
        }

        #endregion Events
    }
}
