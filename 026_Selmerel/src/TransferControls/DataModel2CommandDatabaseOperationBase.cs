/*
 * Template for data model commands that run a database operation through the action editor.
 * Perform asks the subclass for a hidden workflow action, adds it to the flow document while the
 * editor dialog is open, and removes it again on either outcome. Only on OK does it pass the
 * edited task item to the subclass's PerformAction. Exceptions from any step are shown in an error
 * box.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.WindowsControls;
using System;
using System.Windows;

namespace Selmerel.TransferControls
{
    public abstract class DataModel2CommandDatabaseOperationBase : DataModelGeneralCommandBase
    {


        #region Methods

        protected abstract void PerformAction(FlowDocumentItemAction itemAction);
        protected abstract FlowDocumentItemAction CreateItemAction();

        #endregion

        #region Properties

        /// <summary>
        /// When Document is not a data model document, the null-conditional gives null, which is
        /// not a flow diagram, so this is true. It is false only for a data model currently shown
        /// as a flow diagram.
        /// </summary>
        public override bool Enabled => (Document as DataModelDocument)?.CurrentView is not DataModelFlowDiagramInfo;

        public bool SelectAllByDefault { get; set; }

        #endregion

        #region Overriden Methods

        protected override void Perform()
        {
            try
            {
                // A null result means the editor was cancelled, so nothing is performed.
                var itemData = ConfigureDocumentItemAction();

                if (itemData == null)
                {
                    return;
                }

                PerformAction(itemData);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        #endregion

        /// <summary>
        /// The action is added to the flow document's actions before the dialog opens. It is
        /// removed again whether the dialog is confirmed or cancelled, so it does not stay in the
        /// document after a normal close.
        /// </summary>
        private FlowDocumentItemAction ConfigureDocumentItemAction()
        {
            var itemAction = CreateItemAction();
            var editorForm = CreateEditorForm();
            DataFlowView.DataModel.FlowDocument.Actions.Add(itemAction);

            editorForm.TaskItem = itemAction;

            // ShowDialog returns a nullable bool, so both false and null count as cancel.
            if (editorForm.ShowDialog() != true)
            {
                DataFlowView.DataModel.FlowDocument.Actions.Remove(itemAction);
                return null;
            }

            DataFlowView.DataModel.FlowDocument.Actions.Remove(itemAction);

            // This returns the editor's TaskItem rather than the local action, because
            // PerformAction works on what the editor holds.
            return editorForm.TaskItem;
        }

        private ActionEditorFormWPF CreateEditorForm()
        {
            // The editor opens at a fixed size of 760 by 630, centred on its owner.
            var formSize = new Size(760, 630);
            var editorForm = new ActionEditorFormWPF((DiagramViewFlowBaseWpf)DiagramView)
            {
                Height = formSize.Height,
                Width = formSize.Width,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            // The OK and Cancel events close the dialog with the matching result, which becomes
            // ShowDialog's return value above.
            editorForm.OKClicked += EditorFormWPF_OKClicked;
            editorForm.CancelClicked += EditorFormWPF_CancelClicked;

            return editorForm;
        }

        private void EditorFormWPF_OKClicked(object sender, EventArgs e)
        {
            CloseEditorForm(sender, true);
        }

        private void EditorFormWPF_CancelClicked(object sender, EventArgs e)
        {
            CloseEditorForm(sender, false);
        }

        /// <summary>
        /// Senders other than an action editor form are ignored. For an editor, the result is set
        /// and the form is closed.
        /// </summary>
        private static void CloseEditorForm(object sender, bool isOkClicked)
        {
            if (sender is not ActionEditorFormWPF editorForm)
            {
                return;
            }

            editorForm.DialogResult = isOkClicked;
            editorForm.Close();
        }
    }
}
