/*
 * Dialog that hosts the Cassandra additional-info control and passes CurrentInstance straight
 * through to it. OK tells the control to copy its edited clone back to the original and then
 * closes. Cancel only closes, so the original object keeps its values.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System;

namespace Selmerel.WindowsControls
{
    public partial class CassandraFormAdditionalInfoWPF : OKCancelDialogFormWPF
    {
        private DatabaseInfo _CurrentInstance;

        public CassandraFormAdditionalInfoWPF()
        {
            InitializeComponent();
        }

        public DatabaseInfo CurrentInstance
        {
            get
            {
                return MyCassandraAdditionalInfoControlWpf.CurrentInstance;
            }
            set
            {
                MyCassandraAdditionalInfoControlWpf.CurrentInstance = value;
            }
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // Must run before Close so that the edits reach the caller's DatabaseInfo.
            MyCassandraAdditionalInfoControlWpf.OkButtonClicked(sender, e);
            Close();
        }

        protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
