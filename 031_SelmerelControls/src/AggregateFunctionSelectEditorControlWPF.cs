/*
 * Hosts an inner aggregateFunctionEditorControl and forwards to it. RefreshView passes on its own
 * DesignerContext and Action, and the verification and UpdateCurrentInstance calls go straight to
 * the inner control.
 */
using System.Linq;
using Selmerel.Transfer;
using Selmerel.Transfer.Wizards;
using Selmerel.BaseControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for AggregateFunctionSelectEditorControlWPF.xaml
    /// </summary>
    public partial class AggregateFunctionSelectEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public DataModelItemAggregateWizard CurrentInstance => (DataModelItemAggregateWizard)Action;

        public AggregateFunctionSelectEditorControlWPF()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh       = true;

            base.RefreshView();

            aggregateFunctionEditorControl.DesignerContext = DesignerContext;
            aggregateFunctionEditorControl.Action          = Action;

            _ModifiedByRefresh       = false;
        }

        public bool RightFunctionsApplied()
        {
            return aggregateFunctionEditorControl.VerifyFunctionTypes();
        }

        /// <summary>
        /// Reads the wizard directly, so rows added in the grid count only after
        /// UpdateCurrentInstance has run.
        /// </summary>
        public bool IsAggregateFieldSelected()
        {
            return CurrentInstance.AggregateFunctions.Any();
        }

        public void UpdateCurrentInstance()
        {
            aggregateFunctionEditorControl.UpdateCurrentInstance();
        }
    }
}
