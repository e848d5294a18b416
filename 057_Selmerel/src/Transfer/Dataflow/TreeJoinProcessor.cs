/*
 * Joins a left input against a right input in tree form. Left records are spooled to a temporary
 * binary file while right records go into a searchable index built with the right-side comparer.
 * Whichever input ends second starts a long-running task that reads the spooled left records back,
 * joins each against the index, raises a completion per record and then signals overall
 * completion. OnClose waits for that task, closes and disposes the index and deletes the temporary
 * file; OnTerminate marks the release as ended so that this wait cannot block.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
    class TreeJoinProcessor : TreeJoinProcessorBase, INotifiesCompletion
    {
        /// <summary>
        /// Serialises ReleaseRecords; both end-of-input handlers and the release task touch the
        /// flags below.
        /// </summary>
        private readonly object _Locker = new object();

        private bool _IsLeftClosed;

        private bool _IsRightClosed;

        private bool _ReleaseEnded;

        private bool _ReleaseStarted;
        private string LeftFilePath;

        private BinaryRecordWriter LeftWriter;

        private SearchableIndexedFile SearchableIndex;

        public TreeJoinProcessor(DataflowRuntimeContext context, DataflowItemDataTreeJoin join) : base(context, join)
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            InitializeParentandChildWriters();
        }

        private void InitializeParentandChildWriters()
        {
            // Right records are stored here, keyed by the right comparer, so each left record can
            // be looked up once all right input has arrived.
            SearchableIndex = new SearchableIndexedFile(Context, BuildRightComparer(), RightStartingPoint.Meta, JoinMerge.Name)
            {
                IsFindFirst = false,
                CommandPoolSize = 1
            };

            // Index failures are forwarded as this processor's own unhandled exceptions.
            SearchableIndex.UnhandledException += (_, info) => RaiseUnhandledException(info);
            SearchableIndex.Initialize();

            InitializeLeftWriter();
        }

        private void InitializeLeftWriter()
        {
            // Left records are spooled to a temporary file, which OnClose deletes.
            LeftFilePath = GetTempFileName(nameof(TreeJoinProcessor));
            LeftWriter = new BinaryRecordWriter(LeftFilePath);
            LeftWriter.Initialize();
        }

        protected override void RightEndOfInput()
        {
            SearchableIndex?.EndOfInput();

            _IsRightClosed = true;
            // Whichever side ends second starts the release; both handlers can reach this point,
            // and the _ReleaseStarted check in ReleaseRecords limits it to one run.
            if (_IsLeftClosed)
            {
                Task.Factory.StartNew(_ => ReleaseRecords(), TaskCreationOptions.LongRunning, Context.CancellationToken);
            }
        }

        private void ReleaseRecords()
        {
            lock (_Locker)
            {
                try
                {
                    // A second start, for example when both sides end close together, returns here
                    // without rereading the file.
                    if (_ReleaseStarted)
                    {
                        return;
                    }

                    _ReleaseStarted = true;

                    // Reads the spooled left records back against the processor's inbound layout.
                    using (var reader = new BinaryRecordReader(LeftFilePath, TreeJoin.InboundMeta, true, Context))
                    {
                        reader.Open();

                        // The Where filter stops reading once cancellation is requested or the
                        // processor is terminating.
                        foreach (var curLeft in reader.Where(_ => !Context.CancellationTokenSource.IsCancellationRequested && !IsTerminating))
                        {
                            // Each left record is placed at the left path under this instance
                            // before it is joined and emitted.
                            curLeft.Path = LeftPath;
                            curLeft.Parent = Instance;

                            BuildJoin(curLeft, SearchableIndex);

                            RaiseTaskCompleted(curLeft);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _ReleaseEnded = true;
                    RaiseUnhandledException(ex);
                }
                finally
                {
                    _ReleaseEnded = true;
                    // The finally block always marks the release ended and raises completion, so
                    // OnClose stops waiting even after a failure.
                    RaiseCompleted();
                }
            }
        }

        protected override void OnClose()
        {
            //wait to finish
            while (!_ReleaseEnded && _ReleaseStarted)
            {
                Thread.Sleep(10);
            }

            SearchableIndex?.Close();
            SearchableIndex?.Dispose();

            if (LeftWriter != null)
            {
                LeftWriter.Close();
                if (FilePath.FileExists(LeftFilePath))
                {
                    FilePath.DeleteFile(LeftFilePath);
                }
            }

            base.OnClose();
        }

        protected override void OnTerminate()
        {
            // Marking the release ended first keeps Close from waiting on a release task that may
            // still be running.
            _ReleaseEnded = true;

            Close();
            
            base.OnTerminate();
        }

        protected override void Dispose(bool disposing)
        {
            // Closes only when the index exists, which means OnInitialize has run.
            if (disposing && SearchableIndex != null)
            {
                Close();
            }
            base.Dispose(disposing);
        }

        protected override void LeftEndOfInput()
        {
            // The writer is closed before any release can start reading the file.
            LeftWriter?.Close();

            _IsLeftClosed = true;
            if (_IsRightClosed)
            {
                Task.Factory.StartNew(_ => ReleaseRecords(), TaskCreationOptions.LongRunning, Context.CancellationToken);
            }
        }

        protected override void ProcessRight(IDataflowTask task)
        {
            // Right records are dropped when the index was never created.
            if (SearchableIndex == null)
            {
                return;
            }
            // Every record under the right starting point in the mapped task is indexed, not just
            // the task's top record.
            foreach (RecordObject child in RightStartingPoint.GetObjects(task.Mapped))
            {
                SearchableIndex.Add(child);
            }
        }

        protected override void ProcessLeft(IDataflowTask task)
        {
            LeftWriter?.Process(task.Mapped);
        }
    }
}
