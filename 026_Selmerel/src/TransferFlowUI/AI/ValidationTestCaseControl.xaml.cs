/*
 * Edits one validation test case. The control starts disabled. On each refresh it binds the case
 * as DataContext, passes the case's model to the Python editor, and enables itself only when a
 * case is present.
 */
using Selmerel.BaseControls;

namespace Selmerel.TransferFlowUI.AI
{
    public partial class ValidationTestCaseControl: BaseUserControlWPF
    {
        private ValidationTestCaseViewModel ValidationTestCase => (ValidationTestCaseViewModel)CurrentInstance;
        public ValidationTestCaseControl()
        {
            InitializeComponent();
            IsEnabled = false;
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            // The null-conditional passes null to the editor when no case is set.
            this.PythonEditor.CurrentInstance = ValidationTestCase?.Model;
            DataContext = ValidationTestCase;
            IsEnabled = ValidationTestCase != null;
        }
    }
}
