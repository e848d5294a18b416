/*
 * Base for actions that each add steps to a generated CRUD dataflow document. A generator calls
 * AddAction only when IsApplicable is true, which is the default here. The protected helpers
 * configure a REST response step: its processing mode, body cardinality, pagination and body
 * layout.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using RestPaginationPattern = Selmerel.Core.RestPaginationPattern;
using FieldLocation = Selmerel.Core.FieldLocation;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
    public abstract class CrudActionBase : IAddActionToCrudFlow
    {
        public abstract void AddAction(RDataflowDocument document);

        public virtual bool IsApplicable => true;

        /// <summary>
        /// Both flags set gives Both; otherwise any case without sync, both false included, gives
        /// Async, and sync alone gives Sync.
        /// </summary>
        protected RequestProcessingType GetProcessingType(bool isSync, bool isAsync)
        {
            return isSync & isAsync
                ? RequestProcessingType.Both
                : (!isSync ? RequestProcessingType.Async : RequestProcessingType.Sync);
        }

        /// <summary>
        /// With a unique key the response is left unchanged; otherwise the Body.root path under the
        /// RestOutput prefix is made a collection.
        /// </summary>
        protected void ChangeCardinality(DataflowItemDataRestResponse response, bool isKeyUnique)
        {
            if (isKeyUnique) return;

            response.MakeCollection($"{Localizable.FlowTemplates.RestOutput.Prefix}.Body.root");
        }

        protected void AddPagination(DataflowItemDataRestResponse response, bool enablePagination)
        {
            response.ResponseOptions.PaginationPattern = enablePagination ? RestPaginationPattern.PageNumber : RestPaginationPattern.None;
        }

        protected void SetOutputLayout(DataflowItemDataRestResponse response, MetaObject metaObject)
        {
            response.BodyLayout = new RecordLayout(metaObject);
        }
    }
}
