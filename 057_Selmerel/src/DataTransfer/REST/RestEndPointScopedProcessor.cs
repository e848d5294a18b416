/*
 * Supplies the reader for a REST endpoint dataflow item. The base processor calls CreateReader,
 * which returns a RestEndPointReader bound to the item's HTTP context.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Rest;

namespace Selmerel.DataTransfer.REST
{
   internal class RestEndPointScopedProcessor: ReaderSetProcessorBase
   {
      private DataflowRuntimeContext _FlowRuntimeContext;
      private DataflowItemDataRestRequest _ItemData;

      public RestEndPointScopedProcessor(DataflowRuntimeContext context, DataflowItemDataRestRequest itemData) : base(context, itemData)
      {
         _ItemData = itemData;
         _FlowRuntimeContext = context;
      }

      /// <summary>
      /// Each call builds a new reader from the runtime context and the item's HttpContext, both
      /// kept by the constructor.
      /// </summary>
      protected override IReader CreateReader(IDataflowTask task)
      {
         var restRequest = MetaBuilderRestFactory.CreateInstance(_ItemData.RequestFormat).Build(_ItemData.HttpContext.Request.Body);

         return new RestEndPointReader(_FlowRuntimeContext, _ItemData.HttpContext);
      }

   }
}
