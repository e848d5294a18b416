/*
 * Wizard page that shows the annotation (comment) options editor, leaving all navigation rules to
 * the base flow page.
 */
using System;
using System.Windows.Controls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Comment", Tooltip = "Comment")]
    public class WizardPageAnnotationWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(AnnotationOptionsControlWPF);

    }
}
