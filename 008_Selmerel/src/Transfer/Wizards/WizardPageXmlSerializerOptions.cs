/*
 * Wizard page for XML serializer options that works with the XmlParserOptionsEditor and the XML
 * parser item data. After the base checks pass, it requires a schema file path and asks the editor
 * to build the XML meta object. Errors from that build are shown to the user inside
 * CreateXmlMetaObject and are not passed back to the caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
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
    /// Represents a wizard page for configuring XML serializer options.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Xml Serializer Properties", Tooltip = "Xml Serializer Properties")]
    public class WizardPageXmlSerializerOptions : WizardPageFlowBase
    {
        /// <summary>
        /// Assigned by InitializeComponent and released by Dispose when it is not null.
        /// </summary>
        private IContainer components;

        /// <inheritdoc />
        protected override Type EditorControlType
        {
            get
            {
                return typeof(XmlParserOptionsEditor);
            }
        }

        /// <inheritdoc/>
        public override bool CanMoveNext
        {
            get
            {
                //run the original CanMoveNext first
                if (!base.CanMoveNext)
                    return false;

                //get schema file path from page
                var filePath = ((DataflowItemDataXmlParser)ItemData).XsdFilePath;

                if (string.IsNullOrEmpty(filePath))
                {
                    InfoBox.ShowValidation(Localization.Localizable.Messages.PlesaeProvideAValidSchemaFile.Text);
                    return false;
                }

                // A CPException is reported inside CreateXmlMetaObject and not rethrown, so the
                // getter still returns true afterwards.
                CreateXmlMetaObject();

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
                InfoBox.ShowError(this, ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the components container that Dispose later releases and turns on font-based
        /// autoscaling.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
