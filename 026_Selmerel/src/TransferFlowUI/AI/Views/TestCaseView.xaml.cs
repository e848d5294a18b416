/*
 * Edits a TestMessage, showing its expected response in a text box and the message itself in a
 * Python editor. RefreshView loads both under a flag that stops the text box's change handler from
 * writing the loaded text back.
 */
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.Transfer.PromptBuilder;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI.AI.Views
{
    public partial class TestCaseView : PromptTemplateViewBase, IPromptTemplateView
    {
        public TestCaseView()
        {
            InitializeComponent();
            TestResponse.TextChanged += TestResponse_TextChanged;
        }

        private void TestResponse_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Skips the TextChanged event raised when RefreshView sets TestResponse.Text.
            if (_isModifiedByRefresh)
                return;

            // Writes to the loaded TestMessage; nothing is written when none is loaded.
            if (currentInstance != null)
                currentInstance.ExpectedResponse = TestResponse.Text;
        }

        public TestMessage currentInstance => (TestMessage)CurrentInstance;

        private bool _isModifiedByRefresh;

        public override void RefreshItems(AiTemplateDocumentTransaction adt)
        {
            RefreshView();
        }

        protected override void RefreshView()
        {
            _isModifiedByRefresh = true;
            base.RefreshView();
            PythonEditor.CurrentInstance = currentInstance;
            // With no TestMessage loaded, Text is set to null, which empties the box.
            TestResponse.Text = currentInstance?.ExpectedResponse;
            _isModifiedByRefresh = false;
        }
    }
}
