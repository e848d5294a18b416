/*
 * Runs one record through an EdiAckProcessor built from the step's settings and turns any
 * exception into record values. Success is true when the task completes; otherwise it is false and
 * ErrorMessage holds the message. The same record is returned, and the inner processor is disposed
 * on exit.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    internal class RunEdiAckSingleProcessor : SingleProcessorBase
    {
        private readonly IFlowItemDataEdiAck ItemData;

        public RunEdiAckSingleProcessor(DataflowRuntimeContext context, IFlowItemDataEdiAck itemData) : base(itemData.Name)
        {
			ItemData = itemData;
			Context = context;
        }

        public override object Process(RecordObject mapped)
        {
            using var processor = new EdiAckProcessor(null, ItemData);

            try
            {
                processor.Initialize();
				processor.StartTask(mapped);

				mapped.SetValue("Success", true);
            }
            catch (Exception e)
            {
                mapped.SetValue("Success", false);
                mapped.SetValue("ErrorMessage", e.Message);
            }

            return mapped;
        }
    }
}
