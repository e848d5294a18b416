using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.Dataflow
{
	/// <summary>
	/// Implements stats processing that runs a Python script over the collected records.
	/// </summary>

	class PyScriptProcessor : StatsProcessor
	{
		/// <summary>
		/// Stores the path of the file the records are written to.
		/// </summary>
		public readonly string sourceFilePath;

		public PyExecuterBase PyExecuter;

		public DelimitedWriter Writer;

		public DataflowItemDataAnalytics AnalyticsModel;

		/// <summary>
		/// Initializes a new instance of the <see cref="PyScriptProcessor"/> class.
		/// </summary>
		/// <param name="context">The runtime context of this processor.</param>
		public PyScriptProcessor(DataflowRuntimeContext context, DataflowItemDataAnalytics analyticsModel) :
			base(context, analyticsModel)
		{
		}

		public PyScriptProcessor(DataflowRuntimeContext context, DataflowItemDataAnalytics analyticsModel, string sourcefileName) :
			base(context, analyticsModel)
		{
			AnalyticsModel = analyticsModel;
			sourceFilePath = sourcefileName;
			// The file is created and opened here, before any record arrives, so every Process
			// call can write to it straight away.
			Writer = new DelimitedWriter(((ISupportsAnalytics)AnalyticsModel).GetModifiedLayout(AnalyticsModel.Layout), sourceFilePath, new DelimitedWriterOptions(), context);
			Writer.UnhandledException += Writer_UnhandledException;
			Writer.Open();
			// Only subclasses implementing IChecksForSameValues get these starting values, set
			// before the first record is seen.
			if (this is IChecksForSameValues instance)
			{
				instance.SameValues = true;
				instance.AllZeros = true;
				instance.PreviousValue = null;
			}
		}

		private void Writer_UnhandledException(object sender, UnhandledErrorEventArgs e)
		{
			RaiseUnhandledException(e);
		}

		/// <summary>
		/// Processes the specified record.
		/// </summary>
		/// <param name="task">The task object to process with this instance.</param>
		public override void Process(IDataflowTask task)
		{
			base.Process(task);

			var obj = Processor.Process((RecordObject)task.Mapped.Referenced[task.MapGroupIndex]);
			AssignDefaultValues(obj);

			// Values are captured before PreProcessing, so PostProcessing receives the record as
			// it was before pre-processing.
			var initial = obj.GetValues().ToArray();
			var processed = PreProcessing(obj, out bool valid);
			// An invalid record is dropped: it is neither written nor counted in RecordCount.
			if (!valid)
			{
				return;
			}

			processed = PostProcessing(initial, processed);

			Writer.Process(processed);

			RecordCount++;
		}

		/// <summary>
		/// Processes the last record from the source stream.  This method is called automatically after
		/// <b>Process</b> returns <b>False</b>.
		/// </summary>
		public void EndOfInput(PyArgumentsBase args)
		{
			// When EndOfInput() returns false, one aggregate record is written as the final row.
			if (!EndOfInput())
			{
				var record = GetAggregateObject();
				var initial = record.GetValues().ToArray();
				var processed = PostProcessing(initial, record);

				Writer.Process(processed);
				RecordCount++;
			}

			// The writer is closed before the script runs, so the script works on the finished
			// file.
			Writer.Close();

			// The script runs only if Process was invoked; RaiseCompleted fires either way.
			if (ProcessInvoked)
			{
				args.CreateArguments(AnalyticsModel);
				PyExecuter.RunPyScript(args);
				AssignOutput();
			}

			RaiseCompleted();
		}

		protected virtual void AssignOutput()
		{
		}

		protected virtual void AssignOutput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
		}

		public virtual RecordObject PostProcessing(object[] obj, RecordObject processed)
		{
			return processed;
		}

		protected override void OnTerminate()
		{
			// On terminate this stage closes the writer, then removes the source file.
			Writer?.Close();
			DeleteFiles();
			base.OnTerminate();
		}

		protected virtual void DeleteFiles()
		{
			if (File.Exists(sourceFilePath))
			{
				FilePath.DeleteFile(sourceFilePath);
			}
		}

		protected virtual bool AllowsNulls => false;
	}
}
