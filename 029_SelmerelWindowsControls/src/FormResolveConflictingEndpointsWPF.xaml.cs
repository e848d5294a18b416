/*
 * Shows a dialog where the user picks one endpoint for a flow whose endpoints conflict. The
 * constructor hands the flow to the embedded conflicts control, which builds its grid. The window
 * is then sized by how many flows that control holds. On OK the form collects the endpoints the
 * control recorded from the user's combo box choices. If none were recorded, it shows a message
 * and stays open; otherwise it closes with an OK result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using System;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for FormResolveConflictingEndpointsWPF.xaml
    /// </summary>
    public partial class FormResolveConflictingEndpointsWPF : OKCancelDialogFormWPF
    {
        public MessageBoxResult MessageBoxResult { get; set; }
        public List<Endpoint> SelectedEndpoints { get; private set; } = new List<Endpoint>();
        private readonly Size DataGridConflictViewSize  = new Size(800, 300);
        private readonly Size EndpointConflictViewSize = new Size(545, 240);

        /// <summary>
        /// Pass a flow with its endpoints and create the form.
        /// </summary>
        /// <param name="endpoints"></param>
        public FormResolveConflictingEndpointsWPF(FlowWithEndpoints endpoints)
        {
            InitializeComponent();
            InitializeControl(endpoints);
        }

        private void InitializeControl(FlowWithEndpoints endpoints)
        {
            conflictsControl.SetupGrid(endpoints);
            ResizeForm();
        }

        private void ResizeForm()
        {
            // Fewer than two conflicting flows gives the smaller single-endpoint size of 545 by
            // 240, and two or more give 800 by 300. With one SetupGrid call on an empty control,
            // the count is 1, so the small size is used.
            Width = conflictsControl.ConflictingEndpoints.Count < 2 ? EndpointConflictViewSize.Width : DataGridConflictViewSize.Width;
            Height = conflictsControl.ConflictingEndpoints.Count < 2 ? EndpointConflictViewSize.Height : DataGridConflictViewSize.Height;
        }

        /// <summary>
        /// get selected endpoint that were selected by the user
        /// </summary>
        private void GetEndpointValues()
        {
            // Values come from a dictionary keyed by flow file name, so there is at most one
            // endpoint per distinct name, and entries whose key is blank or whitespace are
            // dropped.
            SelectedEndpoints = conflictsControl.NonConflictingEndpoints
                    .Where(item => !string.IsNullOrWhiteSpace(item.Key))
                    .Select(item => item.Value)
                    .ToList();
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            GetEndpointValues();

            if (SelectedEndpoints.Any() == false)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseSelectAnEndpoint.Text);
                return;
            }

            MessageBoxResult = MessageBoxResult.OK;
            DialogResult = true;
            Close();
        }

        protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Cancel;
            DialogResult = false;
            Close();
        }
    }
}
