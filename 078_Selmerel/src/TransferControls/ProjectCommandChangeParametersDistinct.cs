using System.Windows;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.SchedulerUI;
using Selmerel.Transfer;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class ProjectCommandChangeParametersDistinct : ProjectCommandBase
    {
        public ProjectCommandChangeParametersDistinct()
        {
            Descriptor = Commands.ProjectCommandChangeParameters;
            ToolbarImage = MenuImage = IconManager.GetImage(Images.ProjectExplorerReplaceParameterValue);
        }

        public override bool Enabled => Controller.Project != null;

        /// <summary>
        /// Values are written back to the project only if the dialog returns true.
        /// </summary>
        protected override void Perform()
        {
            try
            {
                var documentReplaceInfo = new DistinctParameterInfoReplace();
                var paramList = GetParameterList(documentReplaceInfo);

                var parameterInfo = new FlowDocumentParameterInfo();
                parameterInfo.ActionParameters.Add(paramList);

                var form = new FormParameterReplacementInfoDistinctWPF
                {
                    Title = Strings.ProjectParameters,
                    DocumentParameterInfo = parameterInfo,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                };
                // The dialog edits paramList.Parameters, and those are the values applied.
                if (form.ShowDialog() ?? false)
                {
                    documentReplaceInfo.ApplyNewValues(Controller.ProjectFilePath, paramList.Parameters);
                }
            }
            catch (CPException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }

        /// <summary>
        /// Override point used by the consolidated variant to reshape the list before it is shown.
        /// </summary>
        protected virtual ActionParameterInfo GetParameterList(DistinctParameterInfoReplace documentReplaceInfo)
        {
            return documentReplaceInfo.BuildDistinctList(Controller.ProjectFilePath);
        }
    }
}
