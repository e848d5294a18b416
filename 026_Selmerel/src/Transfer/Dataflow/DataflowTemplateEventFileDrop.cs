/*
 * Declares the file drop template on the source base rather than the event base, so it takes the
 * source base's defaults. It sets its name, descriptor and icon, and its editor is a single
 * file-drop event page.
 */
using System;
using Selmerel.Transfer.Wizards;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateEventFileDrop : DataflowTemplateSource
    {
        public DataflowTemplateEventFileDrop()
        {
            Name = "FileDrop";
            Descriptor = Localizable.FlowTemplates.FileDrop;
            Image = IconManager.GetImage("FileDrop");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[]
                   {
                       typeof (WizardPageFileDropEvent)
                   };
        }
    }
}
