/*
 * Reuses the DB2 connection control for SAP HANA. It sets the provider type, routes ShowSchema and
 * DbInfo to the inner baseConnectionControl, and fills the schema box on refresh.
 */
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public class SapHanaConnectionControlWPF : DB2ConnectionControlWPF
    {
        public SapHanaConnectionControlWPF() : base()
        {
            ProviderType = DataProviderType.SapHana;
        }

        public override bool ShowSchema
        {
            get
            {
                return this.baseConnectionControl.ShowSchema;
            }
            set
            {
                this.baseConnectionControl.ShowSchema = value;
            }
        }

        public new DatabaseInfo DbInfo
        {
            get
            {
                return this.baseConnectionControl.DbInfo;
            }
            set
            {
                // The inner control stores the value, then this class's RefreshView runs.
                this.baseConnectionControl.DbInfo = value;
                RefreshView();
            }
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            this.baseConnectionControl._ChangingProgrammatically = true;
            if (ShowSchema)
            {
                // An empty Schema falls back to TableSchema. For example, Schema "" and
                // TableSchema "X" show "X", and the next line stores "X" back into Schema.
                this.baseConnectionControl.textBoxSchema.Text = DbInfo.Schema == string.Empty ? DbInfo.TableSchema : DbInfo.Schema;
                DbInfo.Schema = this.baseConnectionControl.textBoxSchema.Text;
            }
            
            this.baseConnectionControl._ChangingProgrammatically = false;
        }
    }
}
