/*
 * Runs one record through a FileSystemActionsProcessor and reports the outcome in the record
 * instead of throwing. Success is true when initialization and the task both finish; otherwise it
 * is false and ErrorMessage holds the exception's message. The same record object is returned, and
 * the inner processor is disposed when Process exits.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    internal class FileSingleProcessor : SingleProcessorBase
    {
        private readonly IFlowItemDataFileSystem ItemData;

        public FileSingleProcessor(DataflowRuntimeContext context, IFlowItemDataFileSystem itemData) : base(itemData.Name)
        {
			ItemData = itemData;
			Context = context;
        }

        public override object Process(RecordObject mapped)
        {
            using var processor = new FileSystemActionsProcessor(null, ItemData);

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
