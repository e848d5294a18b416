/*
 * Registers the API flow document type with the IDE. The module supplies the new-document command
 * name, the MRU entry, the command base type and its license code. AddDocumentWindowTypes maps the
 * realtime dataflow file type to its WPF window and adds the nested template. The template creates
 * new files with default actions already in place, loads them with RDataflowPersister, and
 * verifies them with RtDataflowVerifier.
 */
using System;
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.Interfaces;

namespace Selmerel.TransferControls
{
    public class RDataflowModule : DiagramModuleBase, ILicensedModule
    {
        protected override string NewCommandName { get => "ApiFlow.NewRDataflow"; }
        protected override FileMruInfo ModuleMruInfo => new FileMruInfo(Localizable.Mru.RestApi,
                                                                        Localizable.Images.ApiIcon2,
                                                                        Localizable.Mru.RestApi);

        protected override Type CommandType => typeof(RDataflowCommandBase);

        [DefaultValue(null)]
        public string LicenseCode => "Data Services";

        /// <summary>
        /// Links FileType.RealtimeDataflowFile to DocumentWindowRDataflowWpf and its new-file
        /// prefix, then registers the template that creates and checks such files.
        /// </summary>
        protected override void AddDocumentWindowTypes()
        {
            base.DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowRDataflowWpf),
                                                                      FileType.RealtimeDataflowFile,
                                                                      Localizable.DocDesc.RealTimeDataflow.NewFilePrefix,
                                                                      "RDataflowDocument"));

            DocumentTemplates.Add(new DocumentTemplateRDataflow());
        }

        private class DocumentTemplateRDataflow : DocumentTemplateFlowBase
        {
            public DocumentTemplateRDataflow()
            {
                Name = "API Flow";
                Description = Localizable.DocDesc.RealTimeDataflow.Description;
                ImageName = Localizable.Images.ApiIcon2;
                FileType = FileType.RealtimeDataflowFile;
                DocumentWindowClass = typeof(DocumentWindowRDataflowWpf);
                NewFileNamePrefix = Localizable.DocDesc.RealTimeDataflow.NewFilePrefix;
                // The combined flags make this template appear in the add-or-open menu, the
                // add-to-project menu, the title's new list and the new-document dialog.
                TemplateFlags = DocumentTemplateFlags.ShowInAddOrOpenMenu |
                                DocumentTemplateFlags.ShowInAddToProjectMenu |
                                DocumentTemplateFlags.ShowNewInTitle |
                                DocumentTemplateFlags.ShowInNewDocumentDialog;
            }

           /// <summary>
           /// AddDefaultActions returns the document that SaveXmlToFile then writes, so a new file
           /// contains the default actions rather than an empty RDataflowDocument.
           /// </summary>
           public override void CreateAndSaveEmptyDocument(string filePath)
            {
                var document = new RDataflowDocument();
                var defaultActionsAddition = new RDataflowPersister(null);
                defaultActionsAddition.SaveXmlToFile(defaultActionsAddition.AddDefaultActions(document), filePath);
            }

            /// <summary>
            /// Verification loads the file first. The list created on the first line is then
            /// replaced by the messages the realtime verifier reports for that document.
            /// </summary>
            public override VerificationMessageList Verify(string filePath)
            {
                VerificationMessageList messages = new();

                var temp = new RDataflowPersister(null);
                var dataflow = temp.LoadXmlFromFile(filePath);

                var r = new RtDataflowVerifier(new FlowDocumentContext(dataflow, "RDataflowModule:88"));

                messages = GetMessages(r);
                return messages;
            }

            /// <summary>
            /// Returns the deserialized document as object; callers must cast it to use it.
            /// </summary>
            public override object Load(string filePath)
            {
                return new RDataflowPersister(null).LoadXmlFromFile(filePath);
            }
        }
    }
}
