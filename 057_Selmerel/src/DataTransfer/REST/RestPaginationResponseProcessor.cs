/*
 * Collects response records into pages and hands each full page to subscribers, then blocks the
 * processing thread until paging is resumed. After the base class processes a task, Process checks
 * whether a cursor exists and the bag holds one page plus one extra record. If so, it builds a
 * page record, raises PageProcessed, clears the released records and waits for Resume. OnStarting
 * creates the cursor from the runtime context, and Resume and OnReset drop it so that the next
 * OnStarting builds a fresh one. At end of input, a final record marked as the last page is raised
 * through RaiseTaskCompleted.
 */
using System;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer.REST
{
    internal class RestPaginationResponseProcessor(DataflowItemDataRestResponse output, IFlowRuntimeContext context)
        : RestResponseProcessor(output, context), IRequiresStartofInputNotification, IReleasePagedRecords
    {
        /// <summary>
        /// A page is released when the bag reaches PageSize plus this value, so a page size of 50
        /// releases at 51 records.
        /// </summary>
        private readonly int PeekToEof = 1; // Extra data record to check for EOF
        private readonly MetaObject MetaObjectWithCursor = new RestPublishingLayoutHandler(output).BodyMetaWithCursor();
        private CursorInfo CursorInfo = null;
        public bool CanContinuePaging;

        public event EventHandler<EventArgsPagedProcessor> PageProcessed;

        /// <summary>
        /// Called from outside the processing thread to unblock WaitForPagination for one page.
        /// </summary>
        public void Resume()
        {
            CanContinuePaging = true;
            CursorInfo = null;              // We need to refresh cursor before we continue fetching new page so it can save us from going out of sync
        }
        public void OnStarting(ApiRuntimeContext runtimeContext)
        {
            // Keeps an existing cursor, so repeated calls within a page do not replace it. A null
            // context leaves the cursor null, which keeps IsPageLimit false and turns paging off.
            if (CursorInfo == null && runtimeContext is not null)
            {
                CursorInfo = new CursorInfo(runtimeContext, RestResponse.ResponseOptions.PageSize);
            }
        }
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The bag is sized by the same PageSize that the cursor uses.
            ResponseHandler = new PaginatedResponseBag(RestResponse.ResponseOptions.PageSize);
        }
        protected override void OnReset()
        {
            base.OnReset();
            CursorInfo = null;
        }

        public override void Process(IDataflowTask task)
        {
            base.Process(task);
            // Checked after every task, so the release happens on the exact task that fills the
            // page.
            if (IsPageLimit())
                StartReleasing();
        }

        private void StartReleasing()
        {
            // The page is built from the buffered records first; ClearReleased then drops them
            // before the thread blocks.
            ReleasePage();
            ResponseHandler.ClearReleased();
            WaitForPagination();
        }
        private void WaitForPagination()
        {
            // Polls every 10 ms. Resetting the flag afterwards means each Resume unblocks exactly
            // one page.
            while (!CanContinuePaging)
            {
                Thread.Sleep(10);
            }
            CanContinuePaging = false;
        }
        /// <summary>
        /// Uses equality rather than "at least", so it fires once, when the count reaches PageSize
        /// + 1.
        /// </summary>
        private bool IsPageLimit() =>
            CursorInfo?.Cursor is not null  // Client can disable paging so we need to check if cursor is null
            && ResponseHandler.RecordCount == (CursorInfo.PageSize + PeekToEof);

        private void ReleasePage()
        {
            var record = (RecordObject)BuildResponseRecord(Context.Host);
            InvokeRelease(record);
        }

        protected override void AddResponseInfo(IServerComponentHost host, RecordObject[] input, RecordObject output, bool isLastPage)
        {
            var responseBuilder = new ResponseInfoBuilder(Context.Host, input, this);
            var pageResponse = responseBuilder.BuildPageResponseInfo(output, NodeResponseInfoIndex);
            pageResponse.SetValueSafe("Content", GetPageContent(input, isLastPage));
        }

        private string GetPageContent(RecordObject[] input, bool isLastPage)
        {
            var arrayWrapper = new RecordObject(MetaObjectWithCursor);

            // The wrapper's first referenced meta is the root. The root holds the cursor, and its
            // first child collection receives every item found in the input records.
            var root = new RecordObject(MetaObjectWithCursor.Referenced[0]);
            arrayWrapper.SetReferenced(root, 0);
            root.SetValueSafe("Cursor", GetCursor(isLastPage));

            input
                .SelectMany(FindInputItems)
                .ForEach(obj => root.Children[0].Add(obj));

            return arrayWrapper.ToJson();
        }

        /// <summary>
        /// The last page carries an empty cursor, which tells the client there is no further page.
        /// </summary>
        private string GetCursor(bool isLastPage) =>
            isLastPage ? string.Empty : CursorInfo.Cursor.E;

        private void InvokeRelease(RecordObject record, bool isLastPage = false) =>
            PageProcessed?.Invoke(this, new EventArgsPagedProcessor()
            {
                Record = record,
                IsLastPage = isLastPage
            });

        #region end of input
        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Nothing is emitted until end of input is complete.
            if (!endOfInputComplete)
                return;

            // Unlike intermediate pages, the final record goes out through RaiseTaskCompleted, not
            // PageProcessed.
            var subresponse = (RecordObject)BuildResponseRecord(Context.Host, isLastPage: true);

            RaiseTaskCompleted(subresponse);
        }
        #endregion
    }
}
