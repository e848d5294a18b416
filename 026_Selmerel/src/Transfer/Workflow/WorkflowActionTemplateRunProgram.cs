/*
 * Defines the run-program workflow template, which has one editor page and is hidden in cloud
 * deployments.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateRunProgram : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateRunProgram()
        {
            Description = Localizable.Strings.RunProgramTask;
            // The chained assignment sets both Name and NamePrefix to "RunExe".
            Name = NamePrefix = "RunExe";
            Image = IconManager.GetImage(nameof(Localizable.Images.RunProgram));
        }

        /// <summary>
        /// Ignores base.ShowInToolbox and depends only on whether the deployment is cloud.
        /// </summary>
        public override bool ShowInToolbox => !JaldaLinContext.IsCloudDeployment;

        public override Type[] GetEditorPages()
        {
            return new[] { typeof(WizardPageRunProgramWPF) };
        }
    }
}
