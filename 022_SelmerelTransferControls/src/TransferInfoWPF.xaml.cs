/*
 * Shows a transfer log's properties and run information in two grids read from a
 * TransferLogReader. ShowData stores the reader's profile and document info and rebuilds each
 * grid's columns with the current localized headers. It fills each grid with a new collection of
 * the reader's name-value pairs and then adjusts the splitter area. When DontShowTransferInfo is
 * set, the properties grid is neither filled nor shown. Header texts are kept in fields so
 * LocalizeStrings can update them before the next rebuild.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Log;
using Selmerel.WindowsControls;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.TransferControls
{
    public partial class TransferInfoWPF : BaseUserControlWPF, ICleanable
    {
        #region Constructor

        public TransferInfoWPF()
        {
            InitializeComponent();

            // Skipped in the designer; at run time each grid's MRUTag is set to the grid's own
            // name.
            if (DesignMode)
                return;

            gridTransferRunInfo.MRUTag = gridTransferRunInfo.Name;
            gridTransferProperties.MRUTag = gridTransferProperties.Name;

        }
        #endregion

        #region Properties

        /// <summary>
        /// Read by ShowData and SetSplitterHeight, so it must be set before ShowData is called to
        /// affect that call.
        /// </summary>
        public bool DontShowTransferInfo { get; set; }

        #endregion

        #region Methods

        public void Clean()
        {
            CleanAll(this);
        }

        /// <summary>
        /// Used as the key passed to DefaultManager.GetDefault.
        /// </summary>
        private readonly string _SplitterHeight = Localizable.Strings.TransferInfoSplitterHeight;

        private bool _ModifiedByRefresh;

        private void SetSplitterHeight()
        {
            // Hiding transfer info collapses both the properties area and the splitter.
            if (DontShowTransferInfo)
            {
                uiGridForProperties.Visibility = Visibility.Collapsed;
                GridSplitter.Visibility = Visibility.Collapsed;
                return;
            }

            if (string.IsNullOrEmpty(DefaultManager.GetDefault(_SplitterHeight)))
                return;

            _ModifiedByRefresh = false;
        }

        public DataProfile Profile { get; set; }
        public DocumentInfo Info { get; set; }

        /// <summary>
        /// Profile and Info are replaced on every call. The properties grid is skipped when
        /// DontShowTransferInfo is set, but run info is always refreshed, and the splitter step
        /// runs last.
        /// </summary>
        internal void ShowData(TransferLogReader reader)
        {
            Profile = reader.Profile;
            Info = reader.DocumentInfo;

            if (!DontShowTransferInfo)
                GetPropertiesInfo(reader);

            GetTransferRunInfo(reader);

            SetSplitterHeight();
        }
        
        static private void FillGrid(LogNameValue[] values, SelmerelDataGridWpf grid)
        {
            // The source is cleared and then replaced by a new ObservableCollection made from the
            // array on each call.
            grid.ItemsSource = null;
            grid.ItemsSource = new ObservableCollection<LogNameValue>(values);
        }

        private string gridPropertiesDescriptionHeaderText = Localizable.Controls.TransferInfo_Description_HeaderText;
        private string gridPropertiesValueHeaderText = Localizable.Controls.TransferInfo_Value_HeaderText;

        private string gridRunInfoDescriptionHeaderText = Localizable.Controls.TransferInfo_TeiDescription_HeaderText;
        private string gridRunInfoValueHeaderText = Localizable.Controls.TransferInfo_TeiValue_HeaderText;
        private void GetTransferRunInfo(TransferLogReader reader)
        {
            // Columns are cleared first so repeated ShowData calls do not add duplicate columns.
            // Headers are read from fields, so a language change shows on the next call.
            void BuildTransferRunInfoGrid()
            {
                gridTransferRunInfo.Columns.Clear();
                gridTransferRunInfo.Columns.Add(
                    new DataGridTextColumn {Header = gridRunInfoDescriptionHeaderText, Binding = new System.Windows.Data.Binding("Description"), Width = 200});
                gridTransferRunInfo.Columns.Add(
                    new DataGridTextColumn {Header = gridRunInfoValueHeaderText, Binding = new System.Windows.Data.Binding("Value"), Width = 200});
            }

            BuildTransferRunInfoGrid();
            FillGrid(reader.GetTransferRunInfo(), gridTransferRunInfo);
        }

        private string propertiesTitle = Localizable.Controls.TransferInfo_nbTransferInfo_Text;
        private string runInfoTitle = Localizable.Controls.TransferInfo_nbRunInfo_Text;
        private void GetPropertiesInfo(TransferLogReader reader)
        {
            // Built the same way as the run-info grid, with a wider value column of 400.
            void BuildTransferPropertiesGrid()
            {
                gridTransferProperties.Columns.Clear();
                gridTransferProperties.Columns.Add(new DataGridTextColumn
                {
                    Header = gridPropertiesDescriptionHeaderText,
                    Binding = new System.Windows.Data.Binding("Description"),
                    Width = 200
                });
                gridTransferProperties.Columns.Add(new DataGridTextColumn
                {
                    Header = gridPropertiesValueHeaderText,
                    Binding = new System.Windows.Data.Binding("Value"),
                    Width = 400
                });
            }

            BuildTransferPropertiesGrid();
            FillGrid(reader.GetTransferInfo(), gridTransferProperties);
        }
        #endregion

        #region Localization

        /// <summary>
        /// Besides the two titles, this refreshes the header fields. Columns already in the grids
        /// keep their old headers until the next ShowData rebuilds them.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            txtBlockProperties.Text = propertiesTitle = Localizable.Controls.TransferInfo_nbTransferInfo_Text;
            gridPropertiesDescriptionHeaderText = Localizable.Controls.TransferInfo_Description_HeaderText;
            gridPropertiesValueHeaderText = Localizable.Controls.TransferInfo_Value_HeaderText;

            textBlockRunInfo.Text = runInfoTitle = Localizable.Controls.TransferInfo_nbRunInfo_Text;
            gridRunInfoDescriptionHeaderText = Localizable.Controls.TransferInfo_TeiDescription_HeaderText;
            gridRunInfoValueHeaderText = Localizable.Controls.TransferInfo_TeiValue_HeaderText;
        }

        #endregion
    }
}
