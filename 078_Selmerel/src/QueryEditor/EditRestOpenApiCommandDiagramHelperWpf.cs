/*
 * Opens a WPF action editor for a REST OpenAPI flow item, and on OK adds the edited item's data to
 * the browser tree's API set. MakeDiagram builds the form, wires its events, freezes the diagram,
 * keeps the window on the primary screen and shows it. OK and Cancel both close the form, and the
 * Closing handler then refocuses the IDE, cleans up, saves the editor's position, unfreezes the
 * diagram and drops the form reference.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using IdeForm = Selmerel.IDE.WPF.IdeForm;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Windows;
using System.ComponentModel;

namespace Selmerel.QueryEditor
{
    public class EditRestOpenApiCommandDiagramHelperWpf : DiagramViewFlowBaseWpf
    {
 
        /// <summary>
        /// Part of the window, this many units from its left and top edges, is kept inside the
        /// screen bounds by SetBoundsofScreen.
        /// </summary>
        private const int MaxScreenSize = 100;
        private const int MinScreenSize = 0;
        public EditRestOpenApiCommandDiagramHelperWpf(RestApiSet ApiSet, ApiBrowserTree CurrentTree)
        {
            _ApiSet = ApiSet;
            _CurrentTree = CurrentTree;
        }

        public RestApiSet _ApiSet { get; set; }
        public ApiBrowserTree _CurrentTree { get; set; }
        public void MakeDiagram(FlowDocumentItemAction flowDocumentItem, DiagramViewBaseWPF currentDiagram)
        {
            _EditorFormWPF = new ActionEditorFormWPF(currentDiagram as DiagramViewFlowBaseWpf);
            _EditorFormWPF.ControlAdded += _EditorForm_ControlAdded1;
            _EditorFormWPF.Closing += _EditorForm_FormClosed;
            _EditorFormWPF.Icon = IconManager.MakeIcon((System.Windows.Media.ImageSource)flowDocumentItem.ActionTemplate.Image, 16, true);
            _EditorFormWPF.TaskItem = flowDocumentItem;
            _EditorFormWPF.OKClicked += _EditorForm_OKClicked;
            _EditorFormWPF.CancelClicked += _EditorForm_CancelClicked;
            // The diagram stays frozen while the editor is open, and the Closing handler sets it
            // back to false.
            IsFrozen = true;
            _EditorFormWPF.ShowInTaskbar = false;
            // Only the primary screen is used, with its origin at 0,0.
            var bounds = new Rect(0, 0, SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
            SetBoundsofScreen(bounds);
            _EditorFormWPF.Show();
        }
        private void SetBoundsofScreen(Rect bounds)
        {

            // On a 1920-wide screen, Left 1900 gives 1900 + 100 > 1920, so Left becomes 1820.
            // Negative Left or Top values are set to 0.
            if (_EditorFormWPF.Left + MaxScreenSize > bounds.Width)
            {
                _EditorFormWPF.Left = bounds.Width - MaxScreenSize;
            }
            if (_EditorFormWPF.Top + MaxScreenSize > bounds.Height)
            {
                _EditorFormWPF.Top = bounds.Height - MaxScreenSize;
            }
            if (_EditorFormWPF.Top < MinScreenSize)
            {
                _EditorFormWPF.Top = 0;
            }
            if (_EditorFormWPF.Left < MinScreenSize)
            {
                _EditorFormWPF.Left = 0;
            }
        }

        private void _EditorForm_OKClicked(object sender, EventArgs e)
        {
            _CurrentTree.ApiSet = _ApiSet;
            // The item data is read before the form is closed, because closing runs
            // _EditorForm_FormClosed, which sets _EditorFormWPF to null.
            var action = _EditorFormWPF?.TaskItem?.ItemData as DataflowItemDataRestOpenApi;
            CloseEditorForm();
            _CurrentTree.AddToApiSet(action);
        }
         protected override void _EditorForm_CancelClicked(object sender, EventArgs e)
        {
            CloseEditorForm();
        }
        private void _EditorForm_FormClosed(object sender, CancelEventArgs cancelEventArgs)
        {
            var ideForm = (IdeForm)IdeManager.Instance?.Form;
            ideForm.Focus();
            CleanUpEditorHeldObjects();
            SaveEditorLocationDimensionsWPF();
            IsFrozen = false;
            _EditorFormWPF = null;
        }

        private void CloseEditorForm()
        {
            CloseEditorWPF();
            _EditorFormWPF?.Close();
        }

        void _EditorForm_ControlAdded1(object sender, EventArgs e)
        {
            // The popup is resized each time the editor form reports an added control.
            SizePopupWPF();
        }


    }
}
