/*
 * Registers the two workflow modules with the IDE, each adding a document window type and a
 * document template that creates, verifies and loads workflow files. Both modules share the
 * command base type and the recent-files entry. They differ in license code, new-document command
 * name, file type and window class. Every template call creates a new persister with no
 * repository, and Verify loads the file and then runs the workflow verifier over it.
 */
using System;
using Selmerel.Packaging;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer.Workflow;

namespace Selmerel.TransferControls
{
	public class WorkflowModule : DiagramModuleBase, ILicensedModule, ILicensedItem
	{
		protected override Type CommandType => typeof(WorkflowCommandBase);

		/// <summary>
		/// Matches the Category "Workflow" and Name "NewWorkflow" that WorkflowCommandNew sets.
		/// </summary>
		protected override string NewCommandName => "Workflow.NewWorkflow";

		protected override FileMruInfo ModuleMruInfo => new FileMruInfo(global::Selmerel.Localization.Localizable.Mru.Workflow, "Workflow", "&Workflow");

		public string LicenseCode => "ModuleWorkflow";

		protected override void AddDocumentWindowTypes()
		{
			DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowWorkflowWpf), FileType.Wf, global::Selmerel.Localization.Localizable.DocDesc.Workflow.NewFilePrefix, "WorkflowDocument"));
			DocumentTemplateWorkflow documentTemplateWorkflow = new DocumentTemplateWorkflow();
			// The window type above is registered either way, and only CanCreateNew is cleared
			// when the option is off, so CanCreateNew | CanOpen | History becomes CanOpen |
			// History.
			if (!UserOptions.Instance.EnableCreatingLegacyFlows)
			{
				DocumentTemplateWorkflow documentTemplateWorkflow2 = documentTemplateWorkflow;
				documentTemplateWorkflow2.TemplateFlags &= ~DocumentTemplateFlags.CanCreateNew;
			}
			DocumentTemplates.Add(documentTemplateWorkflow);
		}
	}
	public class WorkflowModule2 : DiagramModuleBase, ILicensedModule, ILicensedItem
	{
		protected override Type CommandType => typeof(WorkflowCommandBase);

		/// <summary>
		/// Matches the Name "NewWorkflow2" that Workflow2CommandNew sets under the shared Workflow
		/// category.
		/// </summary>
		protected override string NewCommandName => "Workflow.NewWorkflow2";

		protected override FileMruInfo ModuleMruInfo => new FileMruInfo(global::Selmerel.Localization.Localizable.Mru.Workflow, "Workflow", "&Workflow");

		public string LicenseCode => "ModuleWorkflow2";

		protected override void AddDocumentWindowTypes()
		{
			DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowWorkflow2Wpf), FileType.Workflow2, global::Selmerel.Localization.Localizable.DocDesc.Workflow2.NewFilePrefix, "WorkflowDocument2"));
			DocumentTemplates.Add(new DocumentTemplateWorkflow2());
		}
	}
	/// <summary>
	/// Template for the legacy file type; its flags allow creating, opening and history, and
	/// WorkflowModule may remove the create flag.
	/// </summary>
	internal class DocumentTemplateWorkflow : DocumentTemplateFlowBase
	{
		public DocumentTemplateWorkflow()
		{
			Name = "Workflow (Legacy)";
			base.Description = global::Selmerel.Localization.Localizable.DocDesc.Workflow.Description;
			base.ImageName = "Workflow";
			base.FileType = FileType.Wf;
			base.DocumentWindowClass = typeof(DocumentWindowWorkflowWpf);
			base.NewFileNamePrefix = global::Selmerel.Localization.Localizable.DocDesc.Workflow.NewFilePrefix;
			base.TemplateFlags = (DocumentTemplateFlags.CanCreateNew | DocumentTemplateFlags.CanOpen | DocumentTemplateFlags.History);
		}

		public override void CreateAndSaveEmptyDocument(string filePath)
		{
			new WorkflowPersister(repository: null).CreateAndSaveInstance(filePath);
		}

		public override VerificationMessageList Verify(string filePath)
		{
			// The file is loaded again from disk, apart from any open window, and wrapped in a
			// flow context for the verifier, whose findings GetMessages returns.
			FlowDocument document = new WorkflowPersister(repository: null).LoadXmlFromFile(filePath);
			WorkflowDocumentVerifier workflowDocumentVerifier = new WorkflowDocumentVerifier(new Transfer.Dataflow.FlowDocumentContext(document, "WorkflowModule:69", null, null));
			return GetMessages(workflowDocumentVerifier);
		}

		public override object Load(string filePath)
		{
			return new WorkflowPersister(repository: null).LoadXmlFromFile(filePath);
		}
	}
	/// <summary>
	/// Same as the legacy template except for name, description, file type, window class and
	/// prefix; it also uses WorkflowPersister, and no module clears its create flag.
	/// </summary>
	internal class DocumentTemplateWorkflow2 : DocumentTemplateFlowBase
	{
		public DocumentTemplateWorkflow2()
		{
			Name = "Workflow";
			base.Description = global::Selmerel.Localization.Localizable.DocDesc.Workflow2.Description;
			base.ImageName = "Workflow";
			base.FileType = FileType.Workflow2;
			base.DocumentWindowClass = typeof(DocumentWindowWorkflow2Wpf);
			base.NewFileNamePrefix = global::Selmerel.Localization.Localizable.DocDesc.Workflow2.NewFilePrefix;
			base.TemplateFlags = (DocumentTemplateFlags.CanCreateNew | DocumentTemplateFlags.CanOpen | DocumentTemplateFlags.History);
		}

		public override void CreateAndSaveEmptyDocument(string filePath)
		{
			new WorkflowPersister(repository: null).CreateAndSaveInstance(filePath);
		}

		public override VerificationMessageList Verify(string filePath)
		{
			FlowDocument document = new WorkflowPersister(repository: null).LoadXmlFromFile(filePath);
			WorkflowDocumentVerifier workflowDocumentVerifier = new WorkflowDocumentVerifier(new Transfer.Dataflow.FlowDocumentContext(document, "WorkflowModule:69", null, null));
			return GetMessages(workflowDocumentVerifier);
		}

		public override object Load(string filePath)
		{
			return new WorkflowPersister(repository: null).LoadXmlFromFile(filePath);
		}
	}
}
