/*
 * A filter editor whose only added behavior is its interpreter, the single-field interpreter that
 * an apply-to-all dataflow item creates.
 */
using System.Windows.Forms;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls
{
    public partial class ApplyToAllControl : FilterControl
    {
        public ApplyToAllControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If Action is not a DataflowItemDataApplyToAll, the as-cast and null-conditional call
        /// leave Interpreter null instead of throwing.
        /// </summary>
        protected override void SetInterpreter()
        {
            Interpreter = (Action as DataflowItemDataApplyToAll)?.CreateSingleFieldInterpreter(DesignerContext);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
