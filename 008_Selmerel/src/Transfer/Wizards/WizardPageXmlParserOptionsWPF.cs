/*
 * XML parser options page. It requires a schema file path, then has the editor build the XML meta
 * object. Schema or build errors of type CPException keep the user on the page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Parser_Editors;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Xml Parser Properties", Tooltip = "Xml Parser Properties")]
    public class WizardPageXmlParserOptionsWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(XmlParserOptionsEditorWPF);

        public override bool CanMoveNext
        {
            get
            {
                // The base page's rule runs first, so schema checks are skipped when it refuses.
                if (!base.CanMoveNext)
                    return false;

                try
                {
                    // An empty or missing XSD path stops navigation with a validation message.
                    if (string.IsNullOrEmpty((ItemData as DataflowItemDataXmlParser).XsdFilePath))
                    {
                        InfoBoxWPF.ShowValidation(Localizable.Messages.PlesaeProvideAValidSchemaFile.Text);
                        return false;
                    }

                    // Runs only once a schema path is present. Its CPException is caught below.
                    CreateXmlMetaObject();
                }
                catch (CPException ex)
                {
                    // Only CPException is caught; any other exception from the build propagates
                    // out of the getter.
                    InfoBoxWPF.ShowError(this, ex);
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Delegates to the editor, which must be an XmlParserOptionsEditorWPF.
        /// </summary>
        private void CreateXmlMetaObject()
        {
            ((XmlParserOptionsEditorWPF)editorControl).BuildXmlMetaObject();
        }
    }
}
