/*
 * Starts reverse engineering into the data model from the dataflow view, optionally preselecting
 * all objects. The command is disabled while the current view is a flow diagram. Perform first
 * requires a dataflow view and a provider that supports reverse engineering; errors are shown in a
 * message box rather than thrown.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModel2CommandReverseEngineer : DataModelGeneralCommandBase
    {
        public DataModel2CommandReverseEngineer()
        {
            Descriptor = Commands.DataModelCommandReverseEngineer;
            MenuImage = ToolbarImage = IconManager.GetImage(Images.ReverseEngineer);
            ShortcutKeys.Add(AKeys.Control | AKeys.Shift | AKeys.E);
        }

        /// <summary>
        /// The flag is passed on to ReverseEngineerDataModel when Perform runs.
        /// </summary>
        public DataModel2CommandReverseEngineer(bool selectAllByDefault) : this()
        {
            SelectAllByDefault = selectAllByDefault;
        }

        public override bool Enabled => !((Document as DataModelDocument)?.CurrentView is DataModelFlowDiagramInfo);

        public bool SelectAllByDefault { get; set; }

        private bool VerifyDataflowAndProject()
        {
            var flowDocument = DataFlowView?.DataModel?.FlowDocument;

            if (DataFlowViewBase == null)
            {
                return false;
            }

            // The provider comes from the flow document's DbInfo. An unsupported provider shows a
            // message and stops the command before any reverse engineering starts.
            if (!flowDocument.DbInfo.GetProvider().SupportsReverseEngineering)
            {
                InfoBoxWPF.ShowError(Messages.TheSelectedDataProviderIsNotSupported.Text);
                return false;
            }

            return true;
        }

        protected override void Perform()
        {
            try
            {
                if (!VerifyDataflowAndProject())
                {
                    return;
                }

                DataFlowViewBase.ReverseEngineerDataModel(SelectAllByDefault);
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }
}
