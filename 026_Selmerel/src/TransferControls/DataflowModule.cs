/*
 * Defines the Dataflow module. It registers toolbox and property-browser dock windows, plus one
 * WPF document window that opens both DataflowXml and ApiFlow files. It also adds two document
 * templates built on DocumentTemplateFlowBase, whose GetMessages runs a flow verifier and copies
 * out its messages. The Dataflow template creates, loads and verifies files through
 * DataflowPersister. The RestTest template creates files and can open them only when the current
 * license package is QA or experimental.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Diagram;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Dataflow module definition
    /// </summary>
    public class DataflowModule : DiagramModuleBase, ILicensedModule
    {
        /// <summary>
        /// Gets the command type.
        /// </summary>
        protected override Type CommandType => typeof(DataflowCommandBase);

        /// <summary>
        /// Gets the new command name.
        /// </summary>
        protected override string NewCommandName => "Dataflow.NewDataflow";

        /// <summary>
        /// Gets the module's mru info.
        /// </summary>
        protected override FileMruInfo ModuleMruInfo => new FileMruInfo(
            Localizable.Mru.Dataflow, "Dataflow", "&Dataflow");

        /// <summary>
        /// Virtual, unlike the AI tool flow module's LicenseCode, so a derived module can report
        /// its own license key.
        /// </summary>
        public virtual string LicenseCode => "ModuleDataflow";

        /// <summary>
        /// Adds the tools to the module.
        /// </summary>
        protected override void AddDockableWindows()
        {
            // The first argument is the window's string identifier; the toolbox docks left and the
            // property browser right, both under the transfer submenu in group "All".
            var dockableToolbox = new DockableWindowProperties(
                "WorkflowToolbox",
                Localizable.DockWin.Toolbox,
                DockPosition.Left,
                typeof(FlowToolBoxWPF),
                AKeys.Control | AKeys.Alt | AKeys.X)
            {
                GroupName = "All",
                SubMenuName = Localizable.DockWin.TransferGroup
            };

            var dockablePropertyBrowser = new DockableWindowProperties(
                "PropertiesBrowser",
                Localizable.DockWin.Properties,
                DockPosition.Right,
                typeof(DocumentPropertiesControlWPF),
                AKeys.Control | AKeys.Alt | AKeys.C)
            {
                GroupName = "All",
                SubMenuName = Localizable.DockWin.TransferGroup
            };

            DockableWindows.Add(dockableToolbox);
            DockableWindows.Add(dockablePropertyBrowser);
        }

        /// <summary>
        /// Adds the type of document windows that can be opened by this module.
        /// </summary>
        protected override void AddDocumentWindowTypes()
        {
            var documentWindow = new DocumentWindowProperties(
                typeof(DocumentWindowDataflowWpf),
                FileType.DataflowXml,
                Localizable.DocDesc.Dataflow.NewFilePrefix,
                nameof(DataflowDocument));
   
            // One window class serves both DataflowXml and ApiFlow, so opening either file type
            // shows DocumentWindowDataflowWpf.
            documentWindow.AssociatedFileTypes = new FileType[]
            {
                FileType.DataflowXml,
                FileType.ApiFlow
            };
            DocumentWindowTypes.Add(documentWindow);

            // The Dataflow template names a window class; the RestTest template added next does
            // not set DocumentWindowClass.
            DocumentTemplates.Add(new DocumentTemplateDataflow());
            DocumentTemplates.Add(new DocumentTemplateRestTest());
        }
    }

    /// <summary>
    /// Stateless shared base for flow templates; it adds only the helper that turns a verifier run
    /// into a message list.
    /// </summary>
    internal class DocumentTemplateFlowBase : DocumentTemplateBase
    {
        protected VerificationMessageList GetMessages(FlowDocumentVerifier verifier)
        {
            // Verify has to run before Messages is read; without this call the list would hold
            // only messages gathered earlier.
            verifier.Verify();
            var verificationMessageList = new VerificationMessageList();
            // AllMessages is copied into a fresh list, so the caller receives its own list and not
            // the verifier's collection.
            verificationMessageList.AddRange(verifier.Messages.AllMessages);

            return verificationMessageList;
        }
    }

    internal class DocumentTemplateRestTest : DocumentTemplateFlowBase
    {
        public DocumentTemplateRestTest()
        {
            Name = "RestTest";
            Description = Localizable.DocDesc.RestTest.Description;
            ImageName = "Dataflow16";
            FileType = FileType.TestCaseDocumentRestApi;
            NewFileNamePrefix = Localizable.DocDesc.RestTest.NewFilePrefix;
            TemplateFlags = DocumentTemplateFlags.CanCreateNew | DocumentTemplateFlags.CanVerify;

            // The license package is checked once, when the template is constructed; a later
            // package change does not add or remove CanOpen on an existing template.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                TemplateFlags |= DocumentTemplateFlags.CanOpen;
            }
        }

        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            // CreateAndSaveInstance both builds the new REST test document and writes it to
            // filePath.
            var persister = new RestTestDocumentPersister(null, false);
            persister.CreateAndSaveInstance(filePath);
        }
    }

    internal class DocumentTemplateDataflow : DocumentTemplateFlowBase
    {
        public DocumentTemplateDataflow()
        {
            Name = "Dataflow";
            Description = Localizable.DocDesc.Dataflow.Description;
            ImageName = "Dataflow";
            FileType = FileType.DataflowXml;
            DocumentWindowClass = typeof(DocumentWindowDataflowWpf);
            NewFileNamePrefix = Localizable.DocDesc.Dataflow.NewFilePrefix;
            TemplateFlags = DocumentTemplateFlags.CanCreateNew | DocumentTemplateFlags.CanVerify |
                            DocumentTemplateFlags.CanOpen;
        }

        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            var persister = new DataflowPersister(null);
            persister.CreateAndSaveInstance(filePath);
        }

        public override VerificationMessageList Verify(string filePath)
        {
            var persister = new DataflowPersister(null);
            // Verify reads the file from disk itself, so it checks the saved content and not an
            // open window's unsaved edits.
            var document = persister.LoadXmlFromFile(filePath);
            // The context wraps the loaded document with a fixed label string and null for its
            // remaining arguments; GetMessages then runs the verifier and collects its messages.
            var dataflowVerifier = new DataflowVerifier(new FlowDocumentContext(document, "DataflowModule:92", null, null), null, null);
            return GetMessages(dataflowVerifier);
        }

        public override object Load(string filePath)
        {
            var persister = new DataflowPersister(null);
            // Load returns the parsed document as object without verifying it, so a file that
            // loads here can still report messages from Verify.
            var document = persister.LoadXmlFromFile(filePath);
            return document;
        }
    }
}
