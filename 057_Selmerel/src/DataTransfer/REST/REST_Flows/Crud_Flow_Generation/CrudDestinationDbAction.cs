/*
 * Adds a database destination for write operations, those whose Crudtype ranks above GetById. It
 * copies the endpoint's connection and table info, sets key fields and the write port, then builds
 * the layout from the document's designer context.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	internal class CrudDestinationDbAction : CrudActionDbBase
	{
		public CrudDestinationDbAction(DbEndpointCrudInfo endpointInfo) : base(endpointInfo)
		{
		}

		public override bool IsApplicable => CrudEndpointInfo.Crudtype > CrudOperationType.GetById;

		public override void AddAction(RDataflowDocument document)
		{
			var destination = new DataflowItemDataDestinationDatabase
			{
				Name = Localizable.FlowTemplates.DatabaseDest.Prefix,
				DbInfo = CrudEndpointInfo.DbInfo,
				TableInfo = CrudEndpointInfo.TableInfo
			};

			// The table info is also set on the DbInfo object, so that object carries the same
			// table as the destination.
			destination.DbInfo.TableInfo = CrudEndpointInfo.TableInfo;

			AddKeyFields(destination);

			destination.BuildLayout(document.GetDesignerContext());

			var item = new FlowDocumentItemAction("DatabaseDest", Localizable.FlowTemplates.DatabaseDest.Prefix)
			{
				ItemData = destination
			};
			document.Actions.Add(item);
		}

		private void AddKeyFields(DataflowItemDataDestinationDatabase dbDestination)
		{
			if (Assets.IsPost(CrudEndpointInfo))
			{
				return;
			}

			// Falls back to the first table column when no key column is set; First throws on a
			// table with no columns.
			var keyName = CrudEndpointInfo.KeyColumn?.Name ?? CrudEndpointInfo.Table.Columns.First().Name;
			dbDestination.KeyFields.Add(keyName);
			dbDestination.DbWriterOptions.KeyFields.Add(keyName);

			if (Assets.IsDelete(CrudEndpointInfo))
			{
				dbDestination.WritePorts = WritePorts.Delete;
				return;
			}

			dbDestination.WritePorts = WritePorts.Update;
		}
	}
}
