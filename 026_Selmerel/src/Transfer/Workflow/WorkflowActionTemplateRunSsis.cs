/*
 * Defines the run-SSIS-package workflow template, which has one editor page and is hidden in cloud
 * deployments.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateRunSSIS : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateRunSSIS()
        {
            Description = Localizable.Strings.RunSSISTask;
            // The chained assignment sets both Name and NamePrefix to "RunSSISPackage".
            Name = NamePrefix = "RunSSISPackage";
            Image = IconManager.GetImage(nameof(Localizable.Images.RunSSIS));
        }

        /// <summary>
        /// Ignores base.ShowInToolbox and depends only on whether the deployment is cloud.
        /// </summary>
        public override bool ShowInToolbox => !JaldaLinContext.IsCloudDeployment;

        public override Type[] GetEditorPages()
        {
            return new[] { typeof(WizardPageRunSSISWPF) };
        }
    }
}
