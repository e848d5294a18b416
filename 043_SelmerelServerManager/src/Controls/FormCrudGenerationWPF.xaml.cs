/*
 * Dialog that lets the user choose CRUD endpoints to generate for tables of a database. The
 * outcome is exposed through MessageBoxResult and Endpoints. OK with at least one endpoint closes
 * with OK. An empty selection shows a message, sets Cancel and keeps the dialog open. Cancel
 * closes with Cancel.
 */
using System;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Controls
{
    public partial class FormCrudGenerationWPF
    {
        private readonly DatabaseInfo DbInfo;
        public MessageBoxResult MessageBoxResult { get; set; }

        public FormCrudGenerationWPF(DatabaseInfo dbInfo, TableInfoList tableInfos)
        {
            DbInfo = dbInfo;
            InitializeComponent();
            CrudGenerationControl.Build(DbInfo, tableInfos);
            Loaded += FormCrudGenerationWPF_Loaded;
        }

        private void FormCrudGenerationWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // The OK button is relabelled as Generate once the window has loaded.
            OKButtonText = Localizable.Controls.Generate;
        }

        /// <summary>
        /// Null until OK is pressed, and set even when the selection turns out to be empty.
        /// </summary>
        public CrudEndpointsDictionary Endpoints { get; private set; }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            Title = Localizable.Controls.CRUD;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            MessageBoxResult = MessageBoxResult.OK;
            Endpoints = CrudGenerationControl.GetCrudEndpoints();
            if (!Endpoints.Any())
            {
                InfoBoxWPF.ShowMessage(Localizable.Strings.NoEndpointsSelectedForCrud);
                MessageBoxResult = MessageBoxResult.Cancel;
                return;
            }

            Close();
        }

        protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Cancel;
            Close();
        }
    }
}
