/*
 * Adds a schema box to the DB2 connection control for SAP HANA. Refreshes fill it under the
 * _ChangingProgrammatically guard, and user edits are stored trimmed in DbInfo.Schema.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
    internal partial class SapHanaConnectionControl : DB2ConnectionControl
    {
        public SapHanaConnectionControl()
        {
            ProviderType = DataProviderType.SapHana;
            InitializeComponent();
        }

        /// <summary>
        /// The schema setting is the box's Enabled state, so hiding the schema only disables the
        /// box.
        /// </summary>
        public override bool ShowSchema
        {
            get { return textBoxSchema.Enabled; }
            set { textBoxSchema.Enabled = value; }
        }

        protected override void RefreshView()
        {

            base.RefreshView();

            _ChangingProgrammatically = true;
            if (ShowSchema)
            {
                // An empty Schema falls back to TableSchema, and the result is written back. For
                // example, Schema "" with TableSchema "SALES" shows and stores "SALES".
                textBoxSchema.Text = DbInfo.Schema == string.Empty ? DbInfo.TableSchema : DbInfo.Schema;
                DbInfo.Schema = textBoxSchema.Text;
            }
            _ChangingProgrammatically = false;
        }

        private void textBoxSchema_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }
            DbInfo.Schema = textBoxSchema.Text.Trim();
        }
    }
}
