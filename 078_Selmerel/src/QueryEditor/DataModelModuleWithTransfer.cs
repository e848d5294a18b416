/*
 * Plugs the data model editor into the diagram module framework, with the overridden members
 * supplying the command base type, the name of the new-document command, a license code and an MRU
 * entry. AddDocumentWindowTypes registers the context-menu window for the data model file type.
 * AddPopupMenus registers the entity and link menus from DataModelPopupMenuBuilder. The nested
 * template lets the IDE create and verify data model files.
 */
using System;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.DataModel.Diagram;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Selmerel.Packaging;

namespace Selmerel.QueryEditor
{
	public class DataModelModuleWithTransfer : DiagramModuleBase, ILicensedModule
	{
		protected override Type CommandType => typeof(DataModelCommandBase);

		protected override string NewCommandName => "DataModel.NewDataModel";

		public string LicenseCode => "ModuleDataModel";

		protected override FileMruInfo ModuleMruInfo => new FileMruInfo(
			Mru.DataModel, "DataModel", "Data &Model");

		protected override void AddDocumentWindowTypes()
		{
			DocumentWindowTypes.Add(new DocumentWindowProperties(
				typeof(DocumentWindowDataModelWithContextMenu), Core.FileTypes.DataModel, "DataModel", "DbDataModel"));
		}

		protected override void AddCommands()
		{
			Commands.Add(new DataModelCommandNew());
			base.AddCommands();
		}

		protected override void AddPopupMenus()
		{
			var builder = new DataModelPopupMenuBuilder();
			PopupMenus.Add(builder.BuildEntityNodeContextMenu());
			PopupMenus.Add(builder.BuildLinkContextMenu());
		}

		#region Document Template

		private class DocumentTemplateDataModel : DocumentTemplateBase
		{
			public DocumentTemplateDataModel()
			{
				Name = "DataModel";
				Description = DocDesc.DataModel.Description;
				FileType = Core.FileTypes.DataModel;
				NewFileNamePrefix = DocDesc.DataModel.NewFilePrefix;
				ImageName = "DataModel";
				DocumentWindowClass = typeof(DocumentWindowDataModelWithContextMenu);
				TemplateFlags = DocumentTemplateFlags.ShowInMenu | DocumentTemplateFlags.ShowInToolbar;
			}

			/// <summary>
			/// Verification loads the file from XML with a fresh ModelPersister and returns only
			/// the messages gathered in the new context; a load failure is not caught here and
			/// reaches the caller.
			/// </summary>
			public override VerificationMessageList Verify(string filePath)
			{
				var persister = new ModelPersister();
				var model = persister.LoadXmlFromFile(filePath);
				var context = new VerificationContext();
				model.Verify(context, -1, null);
				return context.Messages;
			}
		}

		#endregion
	}
}
