/*
 * Runs one record through a RunProgramProcessor and copies the program's standard output and error
 * into the record whether the run succeeds or throws. Success records whether the exit code equals
 * the step's SuccessValue; on an exception Success is false and ErrorMessage holds the message.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    internal class RunProgramSingleProcessor : SingleProcessorBase
    {
        private readonly DataflowItemDataRunProgram ItemData;

        public RunProgramSingleProcessor(DataflowRuntimeContext context, DataflowItemDataRunProgram itemData) : base(itemData.Name)
        {
			ItemData = itemData;
			Context = context;
        }

        public override object Process(RecordObject mapped)
        {
            using var processor = new RunProgramProcessor(Context, ItemData);

            try
            {
                processor.Initialize();
				processor.StartTask(mapped);
                SetProgramOutput(mapped, processor);

				mapped.SetValue("Success", processor.ExitCode == ItemData.SuccessValue);
            }
            catch (Exception e)
            {
                // Output captured before the failure is still written, so partial output is kept
                // alongside the error.
                SetProgramOutput(mapped, processor);
                mapped.SetValue("Success", false);
                mapped.SetValue("ErrorMessage", e.Message);
            }

            return mapped;
        }

        private static void SetProgramOutput(RecordObject mapped, RunProgramProcessor processor)
        {
            mapped.SetValue("StandardError", processor.StandardError.ToString());
            mapped.SetValue("StandardOutput", processor.StandardOut.ToString());
        }
    }
}
