/*
 * Runs one record through an FtpActionProcessor built from the FTP step's settings and catches any
 * failure so the result lands in the record. Success is true when initialization and the task
 * complete; otherwise it is false and ErrorMessage holds the exception's message. The record
 * passed in is the one returned, and the inner processor is disposed on exit.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer; 
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    internal class FtpSingleProcessor : SingleProcessorBase
    {
        private readonly DataflowItemDataFtp ItemData;

        public FtpSingleProcessor(DataflowRuntimeContext context, DataflowItemDataFtp itemData) : base(itemData.Name)
        {
			ItemData = itemData;
			Context = context;
        }

        public override object Process(RecordObject mapped)
        {
            using var processor = new FtpActionProcessor(null, ItemData);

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
