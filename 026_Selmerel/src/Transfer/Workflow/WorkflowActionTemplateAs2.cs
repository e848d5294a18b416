/*
 * Defines the AS2 workflow task template with one editor page. It appears in the toolbox only
 * under QA or experimental licence packages.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateAs2 : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateAs2()
        {
            Name = "AS2Task";
            Descriptor = Localizable.FlowTemplates.As2Task;
            Image = IconManager.GetImage(nameof(Localizable.Images.AS2Tasks));
        }

        /// <summary>
        /// Both conditions must hold. Because &amp;&amp; short-circuits, the licence package is
        /// read only when base.ShowInToolbox is true.
        /// </summary>
        public override bool ShowInToolbox => base.ShowInToolbox && JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental;

        public override Type[] GetEditorPages()
        {
            return new[] { typeof(WizardPageAs2ActionWPF) };
        }
    }
}
