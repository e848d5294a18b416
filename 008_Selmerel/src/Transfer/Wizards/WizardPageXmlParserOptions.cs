/*
 * Wizard page for XML parser options that runs after the base checks pass. It requires a schema
 * file path on the parser item and then has the editor build the XML meta object from it. A
 * CPException from that build is shown to the user and keeps the page from moving on.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Represents a wizard page for configuring XML parser options.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Xml Parser Properties", Tooltip = "Xml Parser Properties")]
    public class WizardPageXmlParserOptions : WizardPageFlowBase
    {
        /// <inheritdoc />
        protected override Type EditorControlType
        {
            get
            {
                return typeof(XmlParserOptionsEditor);
            }
        }

        /// <inheritdoc />
        public override bool CanMoveNext
        {
            get
            {
                //run the original CanMoveNext first
                if (!base.CanMoveNext)
                    return false;

                //get schema file path from page
                try
                {
                    var filePath = ((DataflowItemDataXmlParser)ItemData).XsdFilePath;

                    // Both null and empty paths are rejected before any build is tried.
                    if (string.IsNullOrEmpty(filePath))
                    {
                        InfoBox.ShowValidation(Localization.Localizable.Messages.PlesaeProvideAValidSchemaFile.Text);
                        return false;
                    }

                    // CreateXmlMetaObject rethrows CPException, so it reaches the catch below;
                    // exceptions of other types are not caught here.
                    CreateXmlMetaObject();
                }
                catch (CPException cpException)
                {
                    InfoBox.ShowError(this, cpException);
                    return false;
                }
                return true;

            }
        }

        private void CreateXmlMetaObject()
        {
            try
            {
                ((XmlParserOptionsEditor)editorControl).BuildXmlMetaObject();
            }
            catch (CPException ex)
            {
                // Rethrowing hands the error to CanMoveNext, which turns it into a message and a
                // false result.
                throw ex;
            }
        }
    }
}
