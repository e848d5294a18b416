/*
 * Creates new documents. One command opens a data model preset for SQL Server in the general
 * data-model window and brings up the data model browser. The other opens an empty mapping
 * document in the mapping window. Both commands are always enabled.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
	public class DataModel2CommandNew : DataModel2CommandBase
	{
		public DataModel2CommandNew()
		{
			this.Name = "NewDatamodel2";
			this.Descriptor = Localizable.Commands.DatamodelCommandNew;
			var image = IconManager.GetImage(Localizable.Images.DataModel16, ImageMode.Original);
			ToolbarImage = image;
			MenuImage = image;
			ShortcutKeys.Add(AKeys.M | AKeys.Control | AKeys.Shift);
		}

		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		protected override void Perform()
		{
			// The instance from CreateFlowDocumentInstance is cast to DataModelDocument, and
			// DbInfo is filled in before the IDE receives it, so the new window starts with SQL
			// Server as its provider.
			var datamodelDocument = (DataModelDocument) CreateFlowDocumentInstance();
			datamodelDocument.DbInfo = new DatabaseInfo
			{
				DataProvider = DataProviderType.SqlServer
			};

			IdeManager.Instance.CreateNewFileDocument("DocumentWindowDataModelGeneralWpf", datamodelDocument);
			// The browser is activated after the document window is created.
			IdeManager.Instance.ActivateDockableWindow("DatamodelBrowser", false);
		}
	}

	public class DataModelMappingCommandNew : DataModel2CommandBase
	{
		public DataModelMappingCommandNew()
		{
			this.Name = "NewDatamodelMapping";
			this.Descriptor = Localizable.Commands.DatamodelMappingCommandNew;
			var image = IconManager.GetImage(Localizable.Images.DataModelMappings16, ImageMode.Original);
			ToolbarImage = image;
			MenuImage = image;
		}

		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		protected override void Perform()
		{
			// No DbInfo is set here, unlike the data-model command above.
			IdeManager.Instance.CreateNewFileDocument("DocumentWindowMapping", new DataModelMappingDocument());
		}
	}
}
