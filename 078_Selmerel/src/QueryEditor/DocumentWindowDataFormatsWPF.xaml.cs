/*
 * A document window that edits the one system formats file instead of a file the user picks. The
 * base class finds that file through SystemFilePath and SystemFileName, and gets its persister and
 * blank object from the two factory overrides. Whenever the base raises CurrentInstanceChanged,
 * the constructor's handler passes the new instance to the maintenance control. Each timer tick
 * also refreshes that control's grid.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Persistence;
using Selmerel.WindowsControls;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Interaction logic for DocumentWindowDataFormatsWpF.xaml
    /// </summary>
    public partial class DocumentWindowDataFormatsWPF : DocumentWindowPersistableSystemFileWPF
    {
        #region Construction
        public DocumentWindowDataFormatsWPF(IDocumentWindow holder) : base(holder)
        {
            InitializeComponent();

            FileTypes = new FileType[] { Selmerel.Core.FileType.Format };
            FileType = Localizable.Strings.FormatFile;

            // The hard cast to Formats throws if the base class ever holds an instance of another
            // type.
            CurrentInstanceChanged += (sender, e) => formatsMaintenanceControl.CurrentInstance = (Formats)CurrentInstance;
        }

        #endregion Construction

        #region Properties

        protected override string SystemFilePath
        {
            get
            {
                return UserOptions.Instance.GetSystemFilePath();
            }
        }

        protected override string SystemFileName
        {
            get
            {
                return Localizable.Strings.Formats;
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// The base tick runs first, then the grid is redrawn from the control's current instance.
        /// </summary>
        protected override void OnTimerTick()
        {
            base.OnTimerTick();

            formatsMaintenanceControl.UpdateGrid();
        }

        #endregion Public Methods

        #region Private Methods

        protected override IObjectPersister CreatePersister()
        {
            return new FormatsPersister();
        }

        protected override IPersistable CreateNewObject()
        {
            return new Formats();
        }

        #endregion Private Methods
    }
}
