using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// WinForms twin of FormReverseEngineeringWpf: picks the tables of a database to
    /// reverse-engineer into a data model.
    /// </summary>
    public class FormReverseEngineering : OKCancelDialogForm
    {
        private ReverseEngineeringControl reverseEngineeringControl;

        public FormReverseEngineering(DataModelDocumentBase model)
        {
            InitializeComponent();

            reverseEngineeringControl.Model = model;
            // As in the WPF twin, the database info is taken from the model at construction.
            reverseEngineeringControl.DbInfo = model.DbInfo;
        }

        public DataModelDocumentBase Model => reverseEngineeringControl.Model;

        public DatabaseInfo DbInfo => reverseEngineeringControl.DbInfo;

        /// <summary>
        /// Read after the dialog closes to learn which tables to reverse-engineer.
        /// </summary>
        public TableInfoList SelectedTables => reverseEngineeringControl.SelectedTables;

        public bool SelectedByDefault
        {
            get => reverseEngineeringControl.SelectAllByDefault;
            set => reverseEngineeringControl.SelectAllByDefault = value;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            Text = Localizable.Strings.ReverseEngineering;
        }

        private void InitializeComponent()
        {
            reverseEngineeringControl = new ReverseEngineeringControl();
            panelBody.SuspendLayout();
            SuspendLayout();
            // 
            // panelBody
            // 
            panelBody.Controls.Add(reverseEngineeringControl);
            // 
            // reverseEngineeringControl
            // 
            reverseEngineeringControl.Dock = DockStyle.Fill;
            reverseEngineeringControl.Name = "reverseEngineeringControl";
            // 
            // FormReverseEngineering
            // 
            ClientSize = new System.Drawing.Size(700, 500);
            Name = "FormReverseEngineering";
            panelBody.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
