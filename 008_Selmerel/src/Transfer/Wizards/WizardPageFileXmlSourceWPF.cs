/*
 * Wizard page for an XML source file. Moving forward runs the base checks, builds the layout's
 * metadata when enough input exists, and verifies schema and paths. All problems are gathered in
 * one verification context, and only the first is shown.
 */
using System;

using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Source_and_Destination.Xml;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "XmlPage", Title = "Source XML File", Tooltip = "Specify XML Source Information")]
    public class WizardPageFileXmlSourceWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType
        {
            get { return typeof(PageFileXmlSourceControlWPF); }
        }

        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                    return false;

                return IsLayoutOK();
            }
        }

        private bool IsLayoutOK()
        {
            // This is a direct cast: the page expects ItemData to be a DataflowItemDataSourceXml
            // and throws InvalidCastException otherwise.
            DataflowItemDataSourceXml xmlSource = (DataflowItemDataSourceXml)this.ItemData;
            XmlLayout layout = xmlSource.Layout as XmlLayout;
            LayoutVerificationContext context = new LayoutVerificationContext(layout);

            try
            {
                var options = layout.ReaderOptions;
                // Metadata is built only when a file path is set and a schema is available: inline
                // template text, a layout object, or a non-empty resolved schema file path. A file
                // path with some other schema source and an empty resolved path skips the build.
                var canBuildXmlMeta =
                    !string.IsNullOrEmpty(options.FilePath) &&
                    (options.SchemaSource is SchemaSource.XmlTemplateText or SchemaSource.LayoutObject ||
                    !string.IsNullOrEmpty(options.SchemaFilePathResolved.Path));

                if (canBuildXmlMeta)
                {
                    CreateXmlMetaObject(layout);
                }
            }
            catch (TransferException ex)
            {
                // Build failures become error messages instead of leaving the getter; the
                // TransferException case also keeps its ErrorInfo.
                var message = new VerificationMessage { Message = ex.Message, MessageType = MessageType.Error, ErrorInfo = new ErrorInfo(ex) };
                context.Errors.Add(message);
            }
            catch (Exception ex)
            {
                var message = new VerificationMessage { Message = ex.Message, MessageType = MessageType.Error };
                context.Errors.Add(message);
            }

            // This runs even after a build error, so its findings join the same error list.
            layout.VerifySchemaAndPaths(context);

            if (context.Errors.Count > 0)
            {
                // Only the first collected error is shown, so a build error hides any later
                // verification messages.
                InfoBoxWPF.Show(context.Errors[0].Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds metadata only when the control flags it or none exists yet; failures are passed
        /// on to the caller.
        /// </summary>
        private void CreateXmlMetaObject(XmlLayout XmlLayout)
        {
            PageFileXmlSourceControlWPF xmlSourceControl = this.editorControl as PageFileXmlSourceControlWPF;

            if (xmlSourceControl._MetaNeedsRebuild || XmlLayout.Meta == null)
                XmlLayout.BuildMetaObject(xmlSourceControl.DesignerContext.DocumentContext);
        }
    }
}
