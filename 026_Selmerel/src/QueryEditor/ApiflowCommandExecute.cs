/*
 * Runs API flows by reusing Perform from DataflowCommandExecute. Only the command identity and the
 * enabling rule change.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using System.Linq;

namespace Selmerel.QueryEditor
{
    public class ApiflowCommandExecute : DataflowCommandExecute
    {
        public ApiflowCommandExecute()
        {
            Category = "Apiflow";
            Name = "RunApiFlow";
            Descriptor = Localizable.Commands.ApiFlowCommandExecute;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Run16);
        }

        public override bool Enabled
        {
            get
            {
                var document = IdeManager.Instance.SelectedDocument;
                // Unlike the base class, Servers is accessed without null checks. IsEnable adds an
                // extra condition for R dataflow windows.
                return (document is DocumentWindowDataflowWpf || document is DocumentWindowRDataflowWpf) &&
                    IdeManager.Instance.SelectedDocument.IsLoading == false &&
                    IsEnable() &&
                    (string.IsNullOrEmpty(JaldaLinContext.Client.Servers.CurrentServerUri) == false || JaldaLinContext.Client.Servers.Embedded != null);
            }
        }

        /// <summary>
        /// Any document that is not an R dataflow window passes. An R dataflow window passes only
        /// when its current instance has at least one action.
        /// </summary>
        private bool IsEnable()
        {
            if (IdeManager.Instance.SelectedDocument is not DocumentWindowRDataflowWpf window)
            {
                return true;
            }

            return (window.CurrentInstance as Transfer.Dataflow.RDataflowDocument).Actions.Any();
        }
    }
}
