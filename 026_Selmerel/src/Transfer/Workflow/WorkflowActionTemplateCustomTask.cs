/*
 * Defines the background task workflow template. It has no editor pages and is offered only under
 * QA or experimental packages.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateCustomTask : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateCustomTask()
        {
            // No image is set, so the FileStack32 icon from WorkflowActionTemplateBase remains.
            Name = "BackgroundTask";
            Descriptor = Localizable.FlowTemplates.BackgroundTask;
        }

        public override bool ShowInToolbox => base.ShowInToolbox && JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental;

        public override Type[] GetEditorPages()
        {
            // A shared empty array, so zero editor pages.
            return Array.Empty<Type>();
        }
    }


}
