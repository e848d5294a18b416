/*
 * Runs preview pipelines for a dataflow document on one regression side and profiles the records
 * they return. PreviewRegressionBuilder.Build turns the document into a chain. For each item that
 * is a set processor or follows one, it runs a PreviewRegressionBuilderAction, one at a time. Each
 * action opens a profile file, starts a DataflowPipelinePreview, writes every returned record to
 * the profiler and polls until a completion or error handler sets _Completed. It then builds a
 * preview diff and a run-to-preview diff and stores their paths on that action's entry in the
 * shared results.
 */
using Selmerel.Core;
using System;
using Selmerel.Transfer.Server;
namespace Selmerel.Transfer.Dataflow
{
    class PreviewRegressionBuilder
    {
        readonly DataflowDocument Document;

        readonly RegressionProperties Properties;

        readonly RegressionType RegressionType;

        readonly FieldLevelStatisticsType StatisticsType;

        readonly DataflowRegressionResults Results;

        DataflowChain Chain;

        public PreviewRegressionBuilder(PreviewRegressionBuilderOptionsModel builderOptions)
        {
            Properties = builderOptions.Properties;
            Document = builderOptions.Document;
            RegressionType = builderOptions.RegressionType;
            Results = builderOptions.Results;
            StatisticsType = builderOptions.StatisticsType;
        }

        public void Build()
        {
            var builder = new DataflowChainBuilder(Document, null);

            Chain = builder.Build(false);

            // Items with no set processor, either themselves or preceding them, are skipped and
            // get no preview files.
            foreach (DataflowChainItemBase item in Chain.AllItems)
            {
                if (item.Action.IsSetProcessor || item.PrecedingSetProcessors.Count > 0)
                {
                    BuildActionPreview(item);
                }
            }
        }

        /// <summary>
        /// A fresh action object per item, so each has its own profiler and pipeline; Build returns
        /// only after that action's diffs are written.
        /// </summary>
        void BuildActionPreview(DataflowChainItemBase item)
        {
            var builderOptions = new PreviewRegressionBuilderActionOptionsModel()
            {
                Document = Document,
                Results = Results,
                ActionName = item.Name,
                Properties = Properties,
                RegressionType = RegressionType,
                StatisticsType = StatisticsType
            };
            var action = new PreviewRegressionBuilderAction(builderOptions);

            action.Build();
        }
    }

    class PreviewRegressionBuilderAction : ProcessorBase
    {
        readonly string ActionName;

        readonly DataflowDocument Document;

        readonly RegressionProperties Properties;

        readonly RegressionType RegressionType;

        readonly FieldLevelStatisticsType StatisticsType;

        readonly DataflowActionRegressionResults Results;

        /// <summary>
        /// Set by either pipeline handler to release the polling loop in WaitForCompletion.
        /// </summary>
        bool _Completed;

        readonly object _Locker = new object();

        DataflowPipelinePreview Pipeline;

        RegressionProfileProcessor Profiler;

        public PreviewRegressionBuilderAction(PreviewRegressionBuilderActionOptionsModel builderOptions) : base(builderOptions.ActionName)
        {
            Properties = builderOptions.Properties;
            ActionName = builderOptions.ActionName;
            Document = builderOptions.Document;
            RegressionType = builderOptions.RegressionType;
            StatisticsType = builderOptions.StatisticsType;
            // An entry named after the action must already exist in Results.Actions.
            Results = builderOptions.Results.Actions[builderOptions.ActionName];
        }

        public ErrorInfo ErrorInfo { get; private set; }

        /// <summary>
        /// Prepares the profiler and pipeline that Build starts.
        /// </summary>
        protected override void OnInitialize()
        {
            // The path is stored on the side-specific property so the later diffs can find both
            // the baseline and the current preview file.
            string resultsFile = Properties.GetActionPreviewProfileFilePath(Document.Name, ActionName, RegressionType);

            if (RegressionType == RegressionType.Current)
            {
                Results.CurrentPreviewFilePath = resultsFile;
            }
            else
            {
                Results.BaselinePreviewFilePath = resultsFile;
            }

            Profiler = new RegressionProfileProcessor(ActionName, resultsFile, StatisticsType);

            // The profiler must be ready before the pipeline runs, since every returned record is
            // written to it.
            Profiler.Initialize();

            var job = new Selmerel.Transfer.Server.Job()
            {
                CancellationTokenSource = JaldaLinContext.CreateTaskTokenSource(),
            };
            Pipeline = Pipeline = new DataflowPipelinePreview(Document, ActionName, 0, job);

            // Handlers are attached before Initialize and Start so no event is missed.
            Pipeline.UnhandledException += pipeline_UnhandledException;
            Pipeline.Completed += pipeline_Completed;
            Pipeline.ReturnRecord += pipeline_ReturnRecord;
            Pipeline.Initialize();
        }

        /// <summary>
        /// The order matters: initialize, start, block until done, then diff files that exist only
        /// after the profiler is closed.
        /// </summary>
        public void Build()
        {
            Initialize();

            Pipeline.Start();

            WaitForCompletion();

            var diffBuilder = new RegressionActionDiffBuilder();

            var model = new RegressionBuildDiffProfilerModel
            {
                Results = Results,
                DocumentFilePath = Document.Name,
                Properties = Properties,
                StatisticsType = StatisticsType
            };
            // The diff is built from this action's results entry, and the returned path is kept as
            // PreviewDiffFilePath.
            Results.PreviewDiffFilePath = diffBuilder.BuildDiffProfiler(model);

            string diffBootstrapPath = Properties.GetActionRunToPreviewProfileDiffFilePath(Document.Name, ActionName, RegressionType);

            var actionDiffBuilderModel = new RegressionBuildActionDiffProfilerModel
            {
                Results = Results,
                ActionName = ActionName,
                OutputFilePath = diffBootstrapPath,
                StatisticsType = StatisticsType
            };

            // Compares a side's full-run profile with its own preview profile. On the baseline
            // side, for example, that means BaselineProfilePath against BaselinePreviewFilePath,
            // written to diffBootstrapPath. The stored path is the requested output path, not the
            // builder's return value.
            if (RegressionType == RegressionType.Baseline)
            {
                actionDiffBuilderModel.BaselineFilePath = Results.BaselineProfilePath;
                actionDiffBuilderModel.CurrentFilePath = Results.BaselinePreviewFilePath;

                diffBuilder.BuildDiffProfiler(actionDiffBuilderModel);

                Results.BaselineRunToPreviewDiffFilePath = diffBootstrapPath;
            }
            else
            {
                actionDiffBuilderModel.BaselineFilePath = Results.CurrentProfilePath;
                actionDiffBuilderModel.CurrentFilePath = Results.CurrentPreviewFilePath;
                    
                diffBuilder.BuildDiffProfiler(actionDiffBuilderModel);

                Results.CurrentRunToPreviewDiffFilePath = diffBootstrapPath;
            }
        }

        /// <summary>
        /// Checks every 100 ms with no timeout, so it waits until one of the handlers has run.
        /// </summary>
        void WaitForCompletion()
        {
            while (!_Completed)
            {
                System.Threading.Thread.Sleep(100);
            }

            // Only errors raised while closing the profiler or saving the error file land here. A
            // pipeline error itself is saved to a file and Build goes on to the diffs.
            if (ErrorInfo != null)
                throw ErrorInfo.BuildException();
        }

        void pipeline_ReturnRecord(object sender, ReturnRecordEventArgs e)
        {
            // Processed values that are not already a RecordObject are turned into one through the
            // context cache before profiling.
            var record = e.Processed as RecordObject ?? Context.GetFromCacheOrCreate(e.Processed);
            
            Profiler.Write(record);

        }

        /// <summary>
        /// A failure while closing is kept in ErrorInfo. The finally block releases the waiting
        /// Build in every case.
        /// </summary>
        void pipeline_Completed(object sender, EventArgs e)
        {
            try
            {
                Profiler.Close();
            }
            catch(Exception ex)
            {
                ErrorInfo = new ErrorInfo(ex);
            }
            finally
            {
                _Completed = true;
            }
        }

        /// <summary>
        /// Closes the profiler, saves the pipeline's error to a side-specific error file and
        /// records that path. It runs under _Locker and always marks completion.
        /// </summary>
        void pipeline_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            lock (_Locker)
            {
                try
                {
                    Profiler.Close();

                    string errorFile = Properties.GetActionPreviewErrorFilePath(Document.Name, ActionName, RegressionType);

                    if (RegressionType == RegressionType.Current)
                    {
                        Results.CurrentPreviewErrorFilePath = errorFile;
                    }
                    else
                    {
                        Results.BaselinePreviewErrorFilePath = errorFile;
                    }

                    e.ErrorInfo.Save(errorFile);
                }
                catch (Exception ex)
                {
                    ErrorInfo = new ErrorInfo(ex);
                }
                finally
                {
                    _Completed = true;
                }
            }
        }
    }
}
