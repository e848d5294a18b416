/*
 * Lists deployments in a two-column ListView and reports the user's pick through the
 * OnItemSelected delegate. RefreshViewAsync loads the deployments from the server into a list,
 * then rebuilds the rows on the UI thread. Each row's Tag holds its Deployment2, so the selection
 * handler can hand back the object itself. A flag set while the rows are rebuilt keeps those
 * programmatic selection changes from reaching the callback.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

using Selmerel.Core;
using Selmerel.Scheduler;

namespace Selmerel.SchedulerUI
{
    public class Deployment2ListControl : WindowsControls.BaseUserControl
    {
        private delegate void NoParamDelegate ();

        public delegate void ItemSelected (Deployment2 deployment);

        private bool _ModifiedByRefresh;
        private List<Deployment2> Deployments;

        /// <summary>
        /// A public delegate field rather than an event, so a single assignment replaces any
        /// earlier subscriber.
        /// </summary>
        public ItemSelected OnItemSelected;

        private System.ComponentModel.IContainer components;
        private ColumnHeader columnHeaderId;
        private ColumnHeader columnHeaderName;
        private ListView listView1;

        public Deployment2ListControl ()
        {
            InitializeComponent ();
        }

        public async Task RefreshViewAsync ()
        {
            // The load must finish before PopulateList runs, because PopulateList reads the
            // Deployments list that the load fills.
            await LoadDeploymentsAsync ();
            PopulateList ();
        }

        private void PopulateList ()
        {
            // When called from a non-UI thread, this re-runs the method synchronously on the UI
            // thread through Invoke and stops here.
            if (InvokeRequired) {

                var d = new NoParamDelegate (PopulateList);
                Invoke (method: d);

                return;
            }

            _ModifiedByRefresh = true;

            // Clearing drops the current selection and can raise SelectedIndexChanged, which the
            // flag set above suppresses.
            listView1.Items.Clear ();

            foreach (var i in Deployments) {

                // The cell order matches the column headers: Id first, then Name.
                ListViewItem lvi = new ListViewItem (items: new string [] { i.Id.ToString (), i.Name });

                lvi.Tag = i;

                listView1.Items.Add (value: lvi);
            }

            _ModifiedByRefresh = false;
        }

        private async Task LoadDeploymentsAsync ()
        {
            var deployments = await ServerAsync.LoadDeployments2Async ();

            Deployments = deployments.ToList ();
        }

        #region Events

        private void listView1_SelectedIndexChanged (object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) {

                return;
            }

            // SelectedIndexChanged also fires when the selection is removed, and with nothing
            // selected there is no deployment to report.
            if (listView1.SelectedItems.Count <= 0) {

                return;
            }

            // MultiSelect is off, so index 0 is the only selected row; its Tag is the Deployment2
            // that PopulateList stored.
            OnItemSelected (deployment: listView1.SelectedItems [index: 0].Tag as Deployment2);
        }

        #endregion

        protected override void Dispose (bool disposing)
        {
            if (disposing && components != null) {

                components.Dispose ();
            }

            base.Dispose (disposing);
        }

        private void InitializeComponent ()
        {
            listView1 = new ListView ();
            columnHeaderId = new ColumnHeader ();
            columnHeaderName = new ColumnHeader ();
            SuspendLayout ();

            listView1.Columns.AddRange (new ColumnHeader [] { columnHeaderId, columnHeaderName });
            listView1.Dock = DockStyle.Fill;
            listView1.FullRowSelect = true;
            listView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            // Keeps the selected row highlighted when the list loses focus.
            listView1.HideSelection = false;
            listView1.Location = new System.Drawing.Point (0, 0);
            listView1.MultiSelect = false;
            listView1.Name = "listView1";
            listView1.Size = new System.Drawing.Size (650, 497);
            listView1.TabIndex = 0;
            listView1.UseCompatibleStateImageBehavior = false;
            listView1.View = View.Details;
            listView1.SelectedIndexChanged += new EventHandler (listView1_SelectedIndexChanged);

            columnHeaderId.Text = "Id";

            columnHeaderName.Text = "Name";
            columnHeaderName.Width = 130;

            AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add (listView1);
            Name = "Deployment2ListControl";
            Size = new System.Drawing.Size (650, 497);
            ResumeLayout (false);
        }
    }
}
