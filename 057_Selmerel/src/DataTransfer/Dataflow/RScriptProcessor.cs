/*
 * Writes each mapped record as a row of a delimited file at sourceFilePath, then runs an R script
 * over that file through RExecuter. The longer constructor builds and opens the writer, and
 * Process writes into it. Process rejects empty or missing values, runs the PreProcessing and
 * PostProcessing hooks, unescapes values and writes the row. EndOfInput can add an aggregate row,
 * closes the writer, then builds the arguments and runs the script. Terminating or closing the
 * stage deletes the source file and any listed temp files.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.Dataflow
{
	class RScriptProcessor : StatsProcessor
	{
		/// <summary>
		/// Counts the rows passed to Writer, including the aggregate row from EndOfInput. Records
		/// that PreProcessing marks invalid are not counted.
		/// </summary>
		public int RecordCount = 0;

		/// <summary>
		/// Stores the path of the file the records are written to.
		/// </summary>
		public readonly string sourceFilePath;
		public RExecuterBase RExecuter;
		public DelimitedWriter Writer;
		public DataflowItemDataMultiGroupTransformation AnalyticsModel;

		public RScriptProcessor(DataflowRuntimeContext context,
			DataflowItemDataMultiGroupTransformation analyticsModel) :
			base(context, analyticsModel)
		{
		}

		public RScriptProcessor(DataflowRuntimeContext context,
			DataflowItemDataMultiGroupTransformation analyticsModel,
			string sourcefileName) :
			base(context, analyticsModel)
		{
			AnalyticsModel = analyticsModel;
			// The path is unescaped once here, so the writer and the later deletion use the same
			// path.
			sourceFilePath = sourcefileName.UnEscapeString();

			// The model must implement ISupportsAnalytics, or this cast throws. Trace entries are
			// written only when the QA, debug or instrumentation flag is on.
			Writer = new DelimitedWriter(((ISupportsAnalytics)AnalyticsModel).GetModifiedLayout(AnalyticsModel.Layout), sourceFilePath, new DelimitedWriterOptions { WriteTraceEntries = JaldaLinContext.IsQaOrDebugOrInstrumentationOn }, context);

			Writer.UnhandledException += Writer_UnhandledException;
			// The shorter constructor never sets Writer, so Process and EndOfInput depend on this
			// one.
			Writer.Open();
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

			var initial = obj.GetValues().ToArray();

			// && binds tighter than ||. The check runs whenever AllowsNulls is false, which is the
			// default. When a subclass returns true, it runs only for correlation analysis that
			// assumes no missing value.
			if (!AllowsNulls || AnalyticsModel is DataflowItemDataCorrelationAnalysis correlationAnalysis && correlationAnalysis.TreatmentOfNull == TreatmentOfNull.MissingValue)
			{
				// i walks Layout.Fields in step with the values, so both must keep the same order.
				int i = 0;
				foreach (var val in initial)
				{
					string fieldname = AnalyticsModel.Layout.Fields[i].Name;

					try
					{
						if (val == null)
						{
							throw new CPException(string.Format(Localizable.Messages.InvalidOrNullValues.Text, AnalyticsModel.Name, fieldname));
						}

						// A value of "  " fails here, while "0" passes.
						if (string.IsNullOrEmpty(val.ToString()) || string.IsNullOrWhiteSpace(val.ToString()))
						{
							throw new CPException(string.Format(Localizable.Messages.InvalidOrNullValues.Text, AnalyticsModel.Name, fieldname));
						}

						// These are exact, case-sensitive matches: "NA" is rejected, but "na"
						// passes.
						if (val.ToString().Equals("NA") || val.ToString().Equals("NaN"))
						{
							throw new CPException(String.Format(Localizable.Messages.InvalidOrNullValues.Text, AnalyticsModel.Name, fieldname));
						}
					}
					catch (Exception e)
					{
						throw new CPException(String.Format(Localizable.Messages.InvalidOrNullValues.Text, AnalyticsModel.Name, fieldname), e.InnerException);
					}

					i++;
				}
			}

			var processed = PreProcessing(obj, out bool valid);
			if (!valid)
			{
				return;
			}

			// Refreshed so that PostProcessing gets the values left by PreProcessing, not the raw
			// ones.
			initial = processed.GetValues().ToArray();
			processed = PostProcessing(initial, processed);

			initial = processed.GetValues().ToArray();

			// Non-null values become unescaped strings, and nulls stay null.
			processed.SetValues(initial.Select(x =>
			{
				if (x == null) return null;
				return x.ToString().UnEscapeString();
			}).ToArray());


			Writer.Process(processed);

			RecordCount++;
		}

		/// <summary>
		/// Processes the last record from the source stream.  This method is called automatically after
		/// <b>Process</b> returns <b>False</b>.
		/// </summary>
		public void EndOfInput(RArgumentsBase args)
		{
			// When the base EndOfInput returns false, the aggregate record is written as a final
			// row. It skips the null checks and the unescaping.
			if (!EndOfInput())
			{
				var record = GetAggregateObject();
				var initial = record.GetValues().ToArray();
				var processed = PostProcessing(initial, record);

				Writer.Process(processed);
				RecordCount++;
			}

			// Closed before the script runs, so the script reads a complete file.
			Writer.Close();

			if (ProcessInvoked)
			{
				args.CreateArguments(AnalyticsModel);
				RExecuter.RunRScript(args);

				// The argument temp file is removed right after the script returns, before
				// AssignOutput runs.
				args.DeleteTempFile();

				AssignOutput();
			}

			RaiseCompleted();
		}

		public void CallRaiseTaskCompleted(RecordObject record)
		{
			RaiseTaskCompleted(record, false);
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
			// Terminating and closing both delete the files.
			DeleteFiles();
			base.OnTerminate();
		}

		protected override void OnClose()
		{
			DeleteFiles();
			base.OnClose();
		}

		protected virtual void DeleteFiles()
		{
			DeleteTempFiles();

			if (FilePath.FileExists(sourceFilePath, null))
			{
				FilePath.DeleteFile(sourceFilePath, null);
			}
		}

		private void DeleteTempFiles()
		{
			// Subclasses supply the paths, and only paths that exist are deleted.
			var filesToDelete = FilesToDelete;
			foreach (var file in filesToDelete)
			{
				if (FilePath.FileExists(file, null))
				{
					FilePath.DeleteFile(file, null);
				}
			}
		}

		protected virtual bool AllowsNulls => false;

		protected virtual string[] FilesToDelete => new string[1];
	}
}
