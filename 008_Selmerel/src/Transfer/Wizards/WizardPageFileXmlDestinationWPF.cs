/*
 * Wizard page for choosing a destination XML/JSON file. Moving forward requires a usable schema,
 * and the editor's defaults are then saved.
 */
using System;

using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Source_and_Destination.Xml;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "XmlPage", Title = "Destination XML/JSON File", Tooltip = "Specify your destination file. Either pick an existing file to override by clicking on the “Open” button to locate an XML file you want to use as your destination file or write down the path of a new file.")]
    public class WizardPageFileXmlDestinationWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType
        {
            get { return typeof(PageFileXmlDestinationControlWPF); }
        }

        public override bool CanMoveNext
        {
            get
            {
                // The base checks run first, and a failure there stops before any schema work.
                if (!base.CanMoveNext)
                    return false;
                PageFileXmlDestinationControlWPF xmlDestinationControl = this.editorControl as PageFileXmlDestinationControlWPF;
                DataflowItemDataDestinationXml xmlDestination = this.ItemData as DataflowItemDataDestinationXml;
                // When the control flags the schema as stale, the result of rebuilding decides the
                // step. The schema text and Meta check and SaveDefaults below are then skipped.
                if (xmlDestinationControl.SchemaNeddsRebuilding)
                    return xmlDestinationControl.BuildSchema();
                XmlLayout layout = xmlDestination.Layout as XmlLayout;
                // Both the schema text and the built Meta object are needed; if either is missing,
                // the step is blocked with a message.
                if (string.IsNullOrEmpty(layout.XmlSchemaText) || layout.Meta == null)
                {
                    InfoBoxWPF.Show(Localizable.Messages.XMLSchemaMustBeProvided.Text);
                    return false;
                }
                // Defaults are saved only after every check has passed.
                xmlDestinationControl.SaveDefaults();
                return true;
            }
        }
    }
}
