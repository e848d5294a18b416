/*
 * XML serializer options page that reuses the parser editor and the parser item type. It requires
 * a schema path and then builds the XML meta object. Build errors are reported, but they do not
 * stop navigation.
 */
using System;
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
    [PageProperties(ImageName = "MapPage", Title = "Xml Serializer Properties", Tooltip = "Xml Serializer Properties")]
    public class WizardPageXmlSerializerOptionsWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(XmlParserOptionsEditorWPF);

        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                    return false;

                // A missing XSD path blocks navigation with a validation message.
                if (string.IsNullOrEmpty((ItemData as DataflowItemDataXmlParser).XsdFilePath))
                {
                    InfoBoxWPF.ShowValidation(Localizable.Messages.PlesaeProvideAValidSchemaFile.Text);
                    return false;
                }

                // Any CPException is handled inside this call, so the getter still returns true
                // after a failed build.
                CreateXmlMetaObject();

                return true;
            }
        }

        /// <summary>
        /// Shows a CPException in an error box and returns normally. Other exception types
        /// propagate to the caller.
        /// </summary>
        private void CreateXmlMetaObject()
        {
            try
            {
                ((XmlParserOptionsEditorWPF)editorControl).BuildXmlMetaObject();
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(this, ex);
            }
        }
    }
}
