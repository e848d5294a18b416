/*
 * Dialog for editing a REST API connection description. The constructor wraps a blank connect info
 * in a shared-connection dataflow item and hands it to the embedded Editor. Callers read and write
 * the info through CurrentInstance, which goes through the Editor's controls. When the dialog
 * closes with OK, the info is validated, and closing is cancelled with a warning if validation
 * fails. The Closing handler is detached when the window unloads.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for FormRestApiConnectionEditorWPF.xaml
    /// </summary>
    public partial class FormRestApiConnectionEditorWPF : OKCancelDialogFormWPF
    {
        private DataflowItemDataSharedRestApiConnection _ItemData;
        public FormRestApiConnectionEditorWPF()
        {
            InitializeComponent();

            Closing += FormRestApiConnectionEditor_Closing;
            Unloaded += FormRestApiConnectionEditorWPF_Unloaded;

            // Giving the Editor a blank connect info means it has an item to bind before any
            // caller assigns CurrentInstance.
            _ItemData = new DataflowItemDataSharedRestApiConnection
            {
                ApiConnectInfo = new RestApiConnectInfo()
            };

            Editor.Action = _ItemData;
        }

        private void FormRestApiConnectionEditorWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            Closing -= FormRestApiConnectionEditor_Closing;
        }

        public RestApiConnectInfo CurrentInstance
        {
            // Reads the current values from the Editor's controls, so the result reflects the
            // user's edits rather than the object last assigned.
            get => Editor.GetApiConnectInfo();

            set
            {
                // A null value is ignored, and the previous connection info stays in place.
                if (value != null)
                {
                    _ItemData.ApiConnectInfo = value;
                    Editor.AssignApiConnectInfoToControls(value);
                }
            }
        }

        private void FormRestApiConnectionEditor_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only an OK close is validated, so Cancel always closes. Validate returns a pair:
            // Item1 is the valid flag and Item2 is the message to show.
            if (sender is FormRestApiConnectionEditorWPF { DialogResult : true })
            {
                var result = CurrentInstance.Validate();
                if (!result.Item1)
                {
                    Editor.ApplyValidation();
                    InfoBoxWPF.ShowWarning(result.Item2);
                    // Cancelling the close keeps the dialog open so the highlighted fields can be
                    // corrected.
                    e.Cancel = true;
                }
            }
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a WPF dialog closes it, which raises Closing and runs the
            // validation above.
            DialogResult = true;
        }

        protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = false;
        }
    }
}
