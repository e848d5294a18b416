/*
 * Adds a database source action for read operations, those whose Crudtype is at or below GetById.
 * It names the source, marks it as a transformation and copies connection and table info. It then
 * builds the layout from the designer context and sets a where clause on the layout's reader
 * options.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	internal class CrudSourceDbAction : CrudActionDbBase
	{
		public CrudSourceDbAction(DbEndpointCrudInfo endpointInfo) : base(endpointInfo)
		{
		}

		public override bool IsApplicable => CrudEndpointInfo.Crudtype <= CrudOperationType.GetById;

		public override void AddAction(RDataflowDocument document)
		{
			var source = new DataflowItemDataSourceDatabase();
			SetLayoutInfo(source);

			source.BuildLayout(document.GetDesignerContext());

			AddWhereClause(source);

			var item = new FlowDocumentItemAction("DatabaseSource", Localizable.FlowTemplates.DatabaseSource.Prefix)
			{
				ItemData = source
			};
			document.Actions.Add(item);
		}

		private void AddWhereClause(DataflowItemDataSourceDatabase dbSource)
		{
			// GetById returns here, so only the other read types get the key filter.
			if (CrudEndpointInfo.Crudtype == CrudOperationType.GetById)
			{
				return;
			}

			var key = CrudEndpointInfo.KeyColumn;
			var source = $"{"RestRequestContext"}.{"Parameters"}.{key.Name}";
			var op = Assets.GetSqlBinaryOperatorType(key.DataType, "=").GetSqlText();

			// The clause refers to the request parameter by placeholder: for a quoted key type Id
			// the text is Id <op> '{RestRequestContext.Parameters.Id}', and other types drop the
			// quotes.
			dbSource.DbLayout.ReaderOptions.WhereClause = Assets.RequireQuotes(key.DataType)
				? $"{key.Name} {op} " + "'{" + $"{source}" + "}'"
				: $"{key.Name} {op} " + "{" + $"{source}" + "}";
		}

		private void SetLayoutInfo(DataflowItemDataSourceDatabase sourceLookup)
		{
			sourceLookup.Name = Localizable.FlowTemplates.DatabaseSource.Prefix;
			sourceLookup.ActionRole = FlowActionRole.Transformation;
			sourceLookup.DbInfo = CrudEndpointInfo.DbInfo;
			sourceLookup.TableInfo = CrudEndpointInfo.TableInfo;
		}
	}
}
