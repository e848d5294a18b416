/*
 * Adds an apply-query-parameters action when the endpoint enables filtering or sorting. The action
 * carries those two flags and a record layout made from the endpoint's table.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	internal class CrudQueryAction : CrudActionDbBase
	{
		public CrudQueryAction(DbEndpointCrudInfo endpointInfo):base(endpointInfo)
		{
		}
		
		public override bool IsApplicable => CrudEndpointInfo.EnableFilter || CrudEndpointInfo.EnableSort;

		public override void AddAction(RDataflowDocument document)
		{
			var queryAction = new DataflowItemDataApplyQueryParams
			{
				Name = Localizable.FlowTemplates.ApplyQueryParams.Prefix,
				ApplyFilter = CrudEndpointInfo.EnableFilter,
				ApplySort = CrudEndpointInfo.EnableSort,
				Layout = Assets.ToRecordLayout(CrudEndpointInfo.Table)
			};
			// The layout is built from the designer context only after the flags and the table
			// layout are assigned.
			queryAction.BuildLayout(document.GetDesignerContext());

			var item = new FlowDocumentItemAction("ApplyQueryParams", Localizable.FlowTemplates.ApplyQueryParams.Prefix)
			{
				ItemData = queryAction
			};
			document.Actions.Add(item);
		}
	}
}
