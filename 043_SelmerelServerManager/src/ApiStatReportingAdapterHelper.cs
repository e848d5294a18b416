/*
 * Builds the figures for a REST monitoring screen from the events a transfer-server proxy returns
 * for one subscriber and date range. TestAdapterValues.FillDataSet drives the whole process. It
 * settles the range and title and fetches the events once. It then fills the dashboard totals,
 * three chart series (built on separate threads that are joined before it goes on), the export
 * list and the most-recent grid, writing all of them into the ApiStatReportingAdapter assigned to
 * its Adapter property. ApiStatReportingAdapterHelper does the arithmetic: fixed-order aggregates,
 * per-status counts, and time buckets one fifth of the event span wide. The serializable row
 * classes carry the results, and their ToMeasureTimed methods turn them into chart points for the
 * adapter's Get...DataSet methods.
 */
using Selmerel.Core;
using System;
using TimeZone = System.TimeZone;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Holds the state the monitoring screen reads. Each fill assigns fresh list instances rather
    /// than clearing the old ones, so a list reference taken before a fill keeps showing the
    /// earlier data.
    /// </summary>
    public class ApiStatReportingAdapter
    {
        /// <summary>
        /// Title shown until ShowDateRange writes the range description.
        /// </summary>
        public string Name { get; set; } = "Loading...";
        /// <summary>
        /// Set to "Per Minute" or "Per Second" by CalculateRequestPerMinuteOrSecond. It keeps its
        /// previous text when the window length is zero, because only requestPerSecond is reset in
        /// that case.
        /// </summary>
        public string UnitOfReqPerSeconds { get; set; } = "";
        /// <summary>
        /// Request rate in the unit named by UnitOfReqPerSeconds, rounded to four decimals. Despite
        /// the name, it may be a per-minute figure.
        /// </summary>
        public decimal requestPerSecond { get; set; }
        /// <summary>
        /// Mean duration per request, rounded to a whole number; 0 when there are no events.
        /// </summary>
        public double avgResponseTime { get; set; }
        /// <summary>
        /// Number of events in the fetched set, copied from aggregate entry 0.
        /// </summary>
        public float total { get; set; }
        /// <summary>
        /// Cap on rows in MostRecentData. With the default 10 and 25 events, the grid gets the 10
        /// newest.
        /// </summary>
        public int MostRecentCount { get; set; } = 10;
        public List<ApiStatReportingData> DataForExport { get; set; } = new List<ApiStatReportingData>();
        public List<ApiStatReportingDataforGrid> MostRecentData { get; set; } = new List<ApiStatReportingDataforGrid>();
        public List<ApiStatReportingRequestData> RequestData { get; set; } = new List<ApiStatReportingRequestData>();
        public List<ApiStatReportingCodeData> CodeData { get; set; } = new List<ApiStatReportingCodeData>();
        public List<ApiStatReportingResponseData> ResponseData { get; set; } = new List<ApiStatReportingResponseData>();
        private ITransferServerProxyAsync ServerAsync { get; set; }
        public ApiStatReportingAdapter(ITransferServerProxyAsync proxy)
        {
            ServerAsync = proxy;
        }

        /// <summary>
        /// Turns each request bucket into a chart point via ToMeasureTimed. A null RequestData
        /// gives the set a null list rather than an empty one.
        /// </summary>
        public MeasureTimedDataSet GetRequestDataSet()
        {
            var lst = RequestData?.Select(i => i.ToMeasureTimed()).ToList();
            return new MeasureTimedDataSet("Recent Data", lst);
        }

        /// <summary>
        /// Per-status counts, including any zero-count padding rows added by RequestByStatusGraph.
        /// </summary>
        public MeasureValueDataSet GetCodeDataSet()
        {
            var lst = CodeData.Select(i => i.ToMeasureTimed()).ToList();
            return new MeasureValueDataSet("Code Data", lst);
        }

        /// <summary>
        /// Average-duration buckets. The set carries the same "Recent Data" title as the request
        /// series.
        /// </summary>
        public MeasureTimedDataSet GetResponseDataSet()
        {
            var lst = ResponseData?.Select(i => i.ToMeasureTimed()).ToList();
            return new MeasureTimedDataSet("Recent Data", lst);
        }

        /// <summary>
        /// Fills an ApiStatReportingAdapter from server events. Adapter must be assigned before
        /// FillDataSet runs, because every step writes into it.
        /// </summary>
        public class TestAdapterValues
        {
            public ApiStatReportingAdapter Adapter { get; set; }
            /// <summary>
            /// Proxy this class fetches through; it is held separately from the adapter's own
            /// ServerAsync.
            /// </summary>
            private ITransferServerProxyAsync proxy;

            public TestAdapterValues(ITransferServerProxyAsync proxy)
            {
                this.proxy = proxy;
            }

            /// <summary>
            /// The steps run in a fixed order. The date range is settled first so the title and the
            /// filter agree. The dashboard and the charts then use the events in the order the
            /// proxy returned them, and only the export list and the grid use the newest-first
            /// copy. Any exception from the fetch or the steps is shown in an error box, and the
            /// adapter keeps whatever was written before it.
            /// </summary>
            public async Task FillDataSet(long subscriberId, DateTime? fromDate = null, DateTime? toDate = null, DateRangeType rangeType = DateRangeType.All)
            {
                var filter = new RtEventInfoFilter();
                filter.Subscriber = subscriberId;
                filter.RangeType = rangeType;
                try
                {
                    // For a custom range ending today, the end moves to the current moment so
                    // events up to now are counted.
                    toDate = RefreshToDateIfTodayInCustom(toDate, rangeType);

                    // Also copies the dates into the filter before the fetch uses it.
                    ShowDateRange(filter, fromDate, toDate, rangeType);

                    //called once whenever new filter is applied
                    var DatasetForGraphs = await proxy.GetRtEventsAsync(filter);
                    // Receives the refreshed toDate, so a custom range ending today is measured up
                    // to now.
                    await PopulateDashboard(DatasetForGraphs, filter, fromDate, toDate);

                    filter.SortOrder = SortOrder.Descending;
                    await PopulateGraphs(DatasetForGraphs);

                    var DatasetForGridandExport = new List<RtEventInfo>();

                    // Newest first by DateForGraphs. Export numbering therefore starts at the
                    // latest event, and the grid's first MostRecentCount rows are the most recent.
                    DatasetForGridandExport = DatasetForGraphs.OrderByDescending(x => x.DateForGraphs).ToList();

                    await FillDataForExport(DatasetForGridandExport);
                    filter.MaxCount = Adapter.MostRecentCount;

                    await PopulateMostRecentLogsGrid(DatasetForGridandExport);
                }
                catch (Exception e)
                {
                    InfoBox.ShowError(e);
                }
            }

            /// <summary>
            /// Returns DateTime.Now when the range is CustomRange and toDate falls on today's date;
            /// otherwise it returns toDate unchanged. A null toDate is checked as
            /// DateTime.MinValue, which never matches today, so null passes through. Example: a
            /// custom range ending today at 00:00 becomes one ending at the current time.
            /// </summary>
            private DateTime? RefreshToDateIfTodayInCustom(DateTime? toDate, DateRangeType rangeType)
            {
                var minDate = DateTime.MinValue;
                if (toDate.HasValue)
                    minDate = toDate.Value;

                return minDate.Date == DateTime.Today.Date && rangeType == DateRangeType.CustomRange ? DateTime.Now : toDate;
            }

            /// <summary>
            /// Copies the dates into the filter and sets the adapter title; each range type formats
            /// the title differently. Preset ranges show From as given and To shifted by
            /// TimeZone.ToLocalTime. AfterPublishing shifts both ends. CustomRange shows both ends
            /// as given. All ignores the passed dates, sets both ends to now and uses the localized
            /// all-time title.
            /// </summary>
            private void ShowDateRange(RtEventInfoFilter filter, DateTime? fromDate, DateTime? toDate, DateRangeType rangeType)
            {
                // Preset ranges such as Today, Yesterday or LastWeek; filter.To.Value here needs a
                // non-null toDate.
                if (rangeType != DateRangeType.All && rangeType != DateRangeType.CustomRange && rangeType != DateRangeType.AfterPublishing)
                {
                    filter.From = fromDate;
                    filter.To = toDate;
                    Adapter.Name = string.Format("REST Monitoring Details for {0} - {1}", filter.From.ToString(), TimeZone.CurrentTimeZone.ToLocalTime(filter.To.Value));
                    return;
                }

                if (rangeType == DateRangeType.AfterPublishing)
                {
                    filter.From = fromDate;
                    filter.To = toDate;
                    Adapter.Name = string.Format("REST Monitoring Details for {0} - {1}", TimeZone.CurrentTimeZone.ToLocalTime(filter.From.Value), TimeZone.CurrentTimeZone.ToLocalTime(filter.To.Value));
                    return;
                }

                if (rangeType == DateRangeType.CustomRange)
                {
                    filter.From = fromDate;
                    filter.To = toDate;
                    Adapter.Name = string.Format("REST Monitoring Details for {0} - {1}", filter.From.ToString(), filter.To.ToString());
                    return;
                }

                // Reached only for DateRangeType.All.
                filter.From = DateTime.Now;
                filter.To = DateTime.Now;
                Adapter.Name = Selmerel.Localization.Localizable.Strings.RESTRecordsForAllTime;

            }

            /// <summary>
            /// Builds the full export list from the newest-first events, numbering rows from 1.
            /// Null error text is replaced on the event object itself, so the later grid pass sees
            /// the localized text too. The method runs synchronously and returns an already
            /// completed task.
            /// </summary>
            private Task FillDataForExport(List<RtEventInfo> datasetForGridandExport)
            {
                Adapter.DataForExport = new List<ApiStatReportingData>();
                int exportCounter = 1;
                for (var i = 0; i < datasetForGridandExport.Count; i++)
                {
                    var EventInfo = datasetForGridandExport[i];
                    if (EventInfo.ErrorAsAstring == null)
                    {
                        EventInfo.ErrorAsAstring = Selmerel.Localization.Localizable.Strings.NoError;
                    }
                    var GridData = new ApiStatReportingData()
                    {
                        SNo = exportCounter++,
                        IP = EventInfo.IP,
                        Server = EventInfo.AssignedServer,
                        ResponseTime = TimeZone.CurrentTimeZone.ToLocalTime(EventInfo.DateForGraphs).ToString(),
                        DurationMilliSeconds = EventInfo.Duration,
                        Method = EventInfo.Method,
                        Status = GetStatusCodeWithValue(EventInfo.Status),
                        ErrorInfo = EventInfo.ErrorAsAstring,
                        ResponseContentType = EventInfo.ContentType,
                        EndPoint = EventInfo.Url,
                    };
                    Adapter.DataForExport.Add(GridData);
                }
                return Task.CompletedTask;
            }

            /// <summary>
            /// Builds the three chart series in parallel, one thread each. Each thread writes a
            /// different adapter list, and they only read the shared input array. The finally block
            /// joins all three, so the method blocks until every series is built and then returns
            /// an already completed task.
            /// </summary>
            private Task PopulateGraphs(RtEventInfo[] datasetForGraphs)
            {
                Thread requestByDateGraphThread = null;
                Thread avgResponseTimeByDateGraphThread = null;
                Thread requestByStatusGraphThread = null;
                try
                {
                    requestByDateGraphThread = new Thread(() =>
                    {
                        RequestByDateGraph(datasetForGraphs);
                    });
                    requestByDateGraphThread.Start();
                    avgResponseTimeByDateGraphThread = new Thread(() =>
                    {
                        AvgResponseTimeByDateGraph(datasetForGraphs);
                    });
                    avgResponseTimeByDateGraphThread.Start();
                    requestByStatusGraphThread = new Thread(() =>
                    {
                        RequestByStatusGraph(datasetForGraphs);
                    });
                    requestByStatusGraphThread.Start();
                }
                catch (Exception e)
                {
                    InfoBox.ShowError(e);
                }
                finally
                {
                    requestByDateGraphThread.Join();
                    avgResponseTimeByDateGraphThread.Join();
                    requestByStatusGraphThread.Join();
                }

                return Task.CompletedTask;
            }

            /// <summary>
            /// Request counts per time bucket, each dated at its bucket's end and shifted to local
            /// time. RequestData is replaced only when the helper produced Data; otherwise the
            /// earlier list stays.
            /// </summary>
            private void RequestByDateGraph(RtEventInfo[] datasetForGraphs)
            {
                var graph = new ApiStatReportingAdapterHelper();
                var requestByDateGraph = graph.ConvertToTimeSeries(datasetForGraphs);
                if (requestByDateGraph.Data != null)
                {
                    Adapter.RequestData = new List<ApiStatReportingRequestData>();
                    for (var i = 0; i < requestByDateGraph.Data.Length; i++)
                    {
                        Adapter.RequestData.Add(new ApiStatReportingRequestData(requestByDateGraph.Data[i].Value, TimeZone.CurrentTimeZone.ToLocalTime(requestByDateGraph.Data[i].Date)));
                    }
                }
            }

            /// <summary>
            /// Average duration per bucket. The average is passed into
            /// ApiStatReportingResponseData's requests slot, so Requests there holds a duration,
            /// not a count.
            /// </summary>
            private void AvgResponseTimeByDateGraph(RtEventInfo[] datasetForGraphs)
            {
                var graph = new ApiStatReportingAdapterHelper();
                var avgResponseTImeByDateGraph = graph.ConvertToResponseAggregates(datasetForGraphs);
                if (avgResponseTImeByDateGraph.Data != null)
                {
                    Adapter.ResponseData = new List<ApiStatReportingResponseData>();
                    for (var i = 0; i < avgResponseTImeByDateGraph.Data.Length; i++)
                    {
                        Adapter.ResponseData.Add(new ApiStatReportingResponseData(avgResponseTImeByDateGraph.Data[i].Value, TimeZone.CurrentTimeZone.ToLocalTime(avgResponseTImeByDateGraph.Data[i].Date)));
                    }
                }
            }

            /// <summary>
            /// Counts per status name, labelled as code plus description. When there are one to
            /// three distinct statuses, zero-count rows are appended from a fixed list of names so
            /// the chart has four entries. With no events, Data is an empty array and CodeData
            /// becomes an empty list.
            /// </summary>
            private void RequestByStatusGraph(RtEventInfo[] datasetForGraphs)
            {
                var graph = new ApiStatReportingAdapterHelper();
                var reqByStatusGraph = graph.ConvertToNameSeries(datasetForGraphs);

                if (reqByStatusGraph.Data != null)
                {
                    Adapter.CodeData = new List<ApiStatReportingCodeData>();
                    for (var i = 0; i < reqByStatusGraph.Data.Length; i++)
                    {
                        //code that while shows whenever request is in particular codes (200,201...)
                        Adapter.CodeData.Add(new ApiStatReportingCodeData(GetStatusCodeWithValue(reqByStatusGraph.Data[i].Name), reqByStatusGraph.Data[i].Value));
                    }

                    // gap is how many padding rows are needed to reach four: 3 for one status, 2
                    // for two, 1 for three.
                    if (reqByStatusGraph.Data != null && reqByStatusGraph.Data.Length != 0 && reqByStatusGraph.Data.Length < 4)
                    {
                        List<string> lstOfStatusCodes = new List<string> { "NotFound", "BadGateway", "ServiceUnavailable", "NotImplemented", "Gone", "Conflict", "Moved" };
                        var count = 0;
                        var gap = 3;
                        if (reqByStatusGraph.Data.Length == 2)
                        {
                            gap = 2;
                        }

                        else if (reqByStatusGraph.Data.Length == 3)
                        {
                            gap = 1;
                        }

                        // Names already present are skipped. With only "OK" present, gap is 3, and
                        // the first pass adds NotFound, BadGateway and ServiceUnavailable at zero
                        // before count reaches 3 and both loops stop. The list holds seven names
                        // and at most three can be present, so the first outer pass always finds
                        // enough.
                        for (var i = 0; i < reqByStatusGraph.Data.Length; i++)
                        {
                            foreach (var lstStatusCode in lstOfStatusCodes)
                            {
                                if (reqByStatusGraph.Data[i].Name != lstStatusCode.ToString())
                                {
                                    if (!reqByStatusGraph.Data.Select(x => x.Name).Contains(lstStatusCode.ToString()))
                                    {
                                        count++;
                                        Adapter.CodeData.Add(new ApiStatReportingCodeData(GetStatusCodeWithValue(lstStatusCode.ToString()), 0));
                                    }
                                }
                                if (count == gap)
                                {
                                    break;
                                }
                            }
                            if (count == gap)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Finds the HttpStatusCode member whose name equals Code and returns its number
            /// followed by a description built by BuildDescriptionFromCamelCase. OK is the
            /// exception and is returned as "200 OK". Matching is exact and case-sensitive, so any
            /// other text, including null, gives null.
            /// </summary>
            private string GetStatusCodeWithValue(string Code)
            {
                foreach (HttpStatusCode code in Enum.GetValues(typeof(HttpStatusCode)))
                {
                    //name equal. adding numbers to it
                    if (Code == code.ToString())
                    {
                        return code != HttpStatusCode.OK ? (int)code + " " + code.ToString().BuildDescriptionFromCamelCase(false) : (int)code + " " + code.ToString();
                    }
                }
                return null;
            }

            /// <summary>
            /// Fills the grid from the newest-first list, stopping at MostRecentCount or at the end
            /// of the list, whichever comes first. With the default 10, 25 events give 10 rows and
            /// 4 events give 4.
            /// </summary>
            private Task PopulateMostRecentLogsGrid(List<RtEventInfo> datasetForGridandExport)
            {
                Adapter.MostRecentData = new List<ApiStatReportingDataforGrid>();
                for (var i = 0; i < datasetForGridandExport.Count && i < Adapter.MostRecentCount; i++)
                {
                    var EventInfo = datasetForGridandExport[i];
                    if (EventInfo.ErrorAsAstring == null)
                    {
                        EventInfo.ErrorAsAstring = Selmerel.Localization.Localizable.Strings.NoError;
                    }
                    var GridData = new ApiStatReportingDataforGrid(EventInfo.IP, EventInfo.Url, GetStatusCodeWithValue(EventInfo.Status), EventInfo.ErrorAsAstring, TimeZone.CurrentTimeZone.ToLocalTime(EventInfo.DateForGraphs).ToString(), EventInfo.Duration, EventInfo.AssignedServer);
                    Adapter.MostRecentData.Add(GridData);
                }
                return Task.CompletedTask;
            }

            /// <summary>
            /// Works out the dashboard figures. The helper's aggregates are read by index: 0 is the
            /// event count, 1 the summed duration, and 2 the milliseconds from the first event to
            /// now. numerator is the length of the reporting window in milliseconds, and both the
            /// rate and its unit come from it.
            /// </summary>
            private Task PopulateDashboard(RtEventInfo[] DatasetForDashBoard, RtEventInfoFilter filter, DateTime? fromDate, DateTime? toDate)
            {
                var graph = new ApiStatReportingAdapterHelper();
                var dashboard = graph.ConvertToAggregates(DatasetForDashBoard);
                // With either end missing, both become DateTime.MinValue, so toDate.Value below
                // has a value. The elapsed-time branch then spans from the earliest DateTime to
                // now, and the fixed-span branch gets zero.
                if(!fromDate.HasValue || !toDate.HasValue)
                {
                    fromDate = toDate = DateTime.MinValue;
                }

                var date = toDate.Value;

                // Ranges measured from their start up to now: Today, ThisWeek, AfterPublishing and
                // Yesterday.
                var boll1 = filter.RangeType == DateRangeType.Today ||
                           filter.RangeType == DateRangeType.ThisWeek ||
                           filter.RangeType == DateRangeType.AfterPublishing ||
                           filter.RangeType == DateRangeType.Today ||
                           filter.RangeType == DateRangeType.Yesterday;
                // Ranges measured as the fixed span between their two dates: Previous24hrs and
                // LastWeek.
                var boll2 = filter.RangeType == DateRangeType.Previous24hrs ||
                            filter.RangeType == DateRangeType.LastWeek ||
                            filter.RangeType == DateRangeType.LastWeek;
                // A custom range that ended before today is measured between its two dates. One
                // ending today had its end moved to now, so it is measured up to now instead.
                var boll4 = filter.RangeType == DateRangeType.CustomRange && date.Date != DateTime.Today.Date;
                double numerator = 0;
                // For All, the window runs from the first event in the array, as ordered by the
                // proxy, to now.
                if (filter.RangeType == DateRangeType.All)
                {
                    numerator = dashboard.Data[2].Value;
                }
                else if (boll1 || (!boll2 && !boll4))
                {
                    numerator = (DateTime.UtcNow - fromDate.Value).TotalMilliseconds;
                }
                else if(boll2 || boll4)
                {
                    numerator = (toDate.Value-fromDate.Value).TotalMilliseconds;
                }

                // A zero window, such as an empty set under All, leaves the rate at 0 and avoids
                // dividing by zero.
                if (numerator == 0.0)
                {
                    Adapter.requestPerSecond = 0;
                }
                else
                {
                    CalculateRequestPerMinuteOrSecond(numerator, dashboard);
                }
                // The average is computed whatever the window, from the aggregates alone.
                CalculateAvgRespTime(numerator, dashboard);

                return Task.CompletedTask;
            }

            /// <summary>
            /// Average = summed duration / event count, rounded with Math.Round's default banker's
            /// rounding: 651 ms over 3 events gives 217, and 2.5 would give 2. An empty set gives
            /// 0/0, which is NaN and is replaced by 0.
            /// </summary>
            private void CalculateAvgRespTime(double numerator, MeasureValueDataSet aggregates)
            {
                Adapter.avgResponseTime = Math.Round(aggregates.Data[1].Value / (double)aggregates.Data[0].Value);
                Adapter.total = aggregates.Data[0].Value;
                if (double.IsNaN(Adapter.avgResponseTime))
                {
                    Adapter.avgResponseTime = 0;
                }
            }

            /// <summary>
            /// Chooses the unit. Windows over 6,000,000 ms (100 minutes), or sets under 100
            /// requests, are reported per minute; all others are reported per second, rounded to
            /// four decimals. Example: 50 requests over 3,600,000 ms is under 100 requests, so 50 /
            /// 3,600,000 × 60,000 = 0.8333 per minute. 12,000 requests over 1,200,000 ms gives
            /// 12,000 / 1,200,000 × 1,000 = 10 per second.
            /// </summary>
            private void CalculateRequestPerMinuteOrSecond(double numerator, MeasureValueDataSet aggregates)
            {
                if (numerator > 6000000 || aggregates.Data[0].Value < 100) //cal per min
                {
                    Adapter.requestPerSecond = (aggregates.Data[0].Value / (decimal)numerator) * 60 * 1000;
                    Adapter.requestPerSecond = Math.Round(Adapter.requestPerSecond, 4);
                    var newReqPerS = decimal.Parse(Adapter.requestPerSecond.ToString(), NumberStyles.Float);
                    Adapter.requestPerSecond = newReqPerS;
                    Adapter.UnitOfReqPerSeconds = "Per Minute";
                    return;
                }
                else
                {
                    Adapter.requestPerSecond = (aggregates.Data[0].Value / (decimal)numerator) * 1000;
                    Adapter.requestPerSecond = Math.Round(Adapter.requestPerSecond, 4);
                    var newReqPerS = decimal.Parse(Adapter.requestPerSecond.ToString(), NumberStyles.Float);
                    Adapter.requestPerSecond = newReqPerS;
                    Adapter.UnitOfReqPerSeconds = "Per Second";
                }
            }
        }

    }
    /// <summary>
    /// Export row: the grid columns plus a serial number, HTTP method and content type. Each
    /// property carries its caption in a PropertyDescription attribute.
    /// </summary>
    [Serializable]
    public class ApiStatReportingData : ApiStatReportingDataforGrid
    {
        [PropertyDescription("S.No")]
        public long SNo { get; set; }

        [PropertyDescription("Method")]
        public string Method { get; set; }

        [PropertyDescription("Response Content Type")]
        public string ResponseContentType { get; set; }

        public ApiStatReportingData()
        {

        }
        public ApiStatReportingData(long sNo, string iP, string method, string endPoint, string status, string errorInfo, string responceTime, double durationMilliSeconds, string contentType, string server)
        {
            SNo = sNo;
            IP = iP;
            Method = method;
            EndPoint = endPoint;
            Status = status;
            ErrorInfo = errorInfo;
            ResponseTime = responceTime;
            DurationMilliSeconds = durationMilliSeconds;
            ResponseContentType = contentType;
            Server = server;
        }
    }
    /// <summary>
    /// Row of the most-recent grid; every value is pre-formatted text except the duration.
    /// </summary>
    [Serializable]
    public class ApiStatReportingDataforGrid
    {
        [PropertyDescription("IP Address")]
        public string IP { get; set; }

        [PropertyDescription("Endpoint")]
        public string EndPoint { get; set; }

        [PropertyDescription("HTTP Status")]
        public string Status { get; set; }

        [PropertyDescription("Error Info")]
        public string ErrorInfo { get; set; }

        [PropertyDescription("Response Time")]
        public string ResponseTime { get; set; }

        [PropertyDescription("Duration (ms)")]
        public double DurationMilliSeconds { get; set; }

        [PropertyDescription("Server")]
        public string Server { get; set; }

        public ApiStatReportingDataforGrid()
        {

        }
        public ApiStatReportingDataforGrid(string iP, string endPoint, string status, string errorInfo, string responceTime, double durationMilliSeconds, string server)
        {
            IP = iP;
            EndPoint = endPoint;
            Status = status;
            ErrorInfo = errorInfo;
            ResponseTime = responceTime;
            DurationMilliSeconds = durationMilliSeconds;
            Server = server;
        }
    }
    /// <summary>
    /// One bucket of the request-count chart; Time is the bucket end in local time.
    /// </summary>
    [Serializable]
    public class ApiStatReportingRequestData
    {
        public long Requests { get; set; }

        public DateTime Time { get; set; }
        public ApiStatReportingRequestData()
        {

        }

        public ApiStatReportingRequestData(long requests, DateTime time)
        {
            Requests = requests;
            Time = time;
        }

        /// <summary>
        /// Label is the bucket time as text, the value is the count, and the date is the bucket
        /// time.
        /// </summary>
        public MeasureTimedData ToMeasureTimed()
        {
            return new MeasureTimedData(Time.ToString(), Requests, Time);
        }
    }
    /// <summary>
    /// One bar of the status chart. StatusCode holds the "code description" label, which is null
    /// for a name that matches no HttpStatusCode member.
    /// </summary>
    [Serializable]
    public class ApiStatReportingCodeData
    {
        public string StatusCode { get; set; }
        public long Value { get; set; }

        public ApiStatReportingCodeData()
        {

        }

        public ApiStatReportingCodeData(string statusCode, long value)
        {
            StatusCode = statusCode;
            Value = value;
        }

        /// <summary>
        /// Name and value only; status bars carry no date.
        /// </summary>
        public MeasureTimedData ToMeasureTimed()
        {
            return new MeasureTimedData(StatusCode, Value);
        }
    }
    /// <summary>
    /// One bucket of the response-time chart. Despite its name, Requests holds the bucket's average
    /// duration, as passed by AvgResponseTimeByDateGraph.
    /// </summary>
    [Serializable]
    public class ApiStatReportingResponseData
    {
        public long Requests { get; set; }
        public DateTime Time { get; set; }

        public ApiStatReportingResponseData()
        {

        }

        public ApiStatReportingResponseData(long requests, DateTime time)
        {
            Requests = requests;
            Time = time;
        }

        public MeasureTimedData ToMeasureTimed()
        {
            return new MeasureTimedData(Time.ToString(), Requests, Time);
        }
    }

    /// <summary>
    /// Holds no state. Each graph method creates its own instance, so the chart threads share
    /// nothing through it.
    /// </summary>
    public class ApiStatReportingAdapterHelper
    {
        public ApiStatReportingAdapterHelper()
        {

        }
        /// <summary>
        /// Returns exactly three entries in fixed order (Total, Total Duration, All Filter),
        /// because PopulateDashboard and CalculateAvgRespTime read them by index. The third is the
        /// time from events[0], taken in array order, to now in UTC. An empty array gives three
        /// zero entries without names. An exception is shown in an error box, and the partly filled
        /// entries are still returned.
        /// </summary>
        public MeasureValueDataSet ConvertToAggregates(RtEventInfo[] events)
        {
            var mv = new MeasureValueDataSet();
            var MeasureTimedData1 = new MeasureTimedData();
            var MeasureTimedData2 = new MeasureTimedData();
            var MeasureTimedData3 = new MeasureTimedData();
            if (events.Length != 0)
            {
                try
                {
                    MeasureTimedData1.Name = "Total";
                    MeasureTimedData1.Value = events.Count();

                    MeasureTimedData2.Name = "Total Duration";
                    MeasureTimedData2.Value = events.Sum(x => x.Duration);

                    MeasureTimedData3.Name = "All Filter";
                    var timespan = (DateTime.UtcNow - events[0].DateForGraphs);
                    MeasureTimedData3.Value = (long)timespan.TotalMilliseconds;
                }
                catch (Exception e)
                {
                    InfoBox.ShowError(e);
                }
            }
            else
            {
                MeasureTimedData1.Value = 0;
                MeasureTimedData2.Value = 0;
                MeasureTimedData3.Value = 0;
            }
            mv.Data = new[] { MeasureTimedData1, MeasureTimedData2, MeasureTimedData3 };
            return mv;
        }

        /// <summary>
        /// One entry per distinct Status, in order of first appearance, valued by GetCount on its
        /// group. An empty array gives an empty, non-null Data.
        /// </summary>
        public MeasureValueDataSet ConvertToNameSeries(RtEventInfo[] events)
        {
            var groups = events.GroupBy(x => x.Status);
            var mv = new MeasureValueDataSet();

            List<MeasureTimedData> calculatedgroup = new List<MeasureTimedData>();
            foreach (var group in groups)
            {
                calculatedgroup.Add(new MeasureTimedData(group.Key.ToString(), group.GetCount()));
            }

            mv.Data = calculatedgroup.ToArray();
            return mv;
        }

        /// <summary>
        /// Splits the time-sorted events into consecutive windows of diff ms and stores the mean
        /// duration of each window's events in a slot dated at the window end. Both ends are
        /// inclusive, so an event exactly on a boundary joins the earlier window. Because diff is a
        /// fifth of the span rounded up, there are at most five windows. Empty input returns the
        /// set without Data.
        /// </summary>
        public MeasureValueDataSet ConvertToResponseAggregates(RtEventInfo[] events)
        {
            var mv = new MeasureValueDataSet();
            if (events.Length == 0)
            {
                return mv;
            }

            List<MeasureTimedData> calculatedgroup = new List<MeasureTimedData>();
            var sortedEvents = events.OrderBy(x => x.DateForGraphs);
            var newStart = GetStartDate(sortedEvents); //start

            var end = GetEndDate(sortedEvents); //end

            int divider = 0;
            var diff = GetDifference(newStart, end);

            var startDate = newStart;
            var newEndDate = startDate.AddMilliseconds(diff);

            var slot = GetSlot(newEndDate);
            calculatedgroup.Add(slot);
            slot.Value = 0;
            // When an event falls past the current window, the slot is closed, a new window starts
            // at the old end, and i-- retries the same event. Windows with no events are therefore
            // added as zero slots until one fits.
            for (int i = 0; i < sortedEvents.Count(); i++)
            {
                if (sortedEvents.GetAt(i).DateForGraphs >= startDate && sortedEvents.GetAt(i).DateForGraphs <= newEndDate)
                {
                    slot.Value += sortedEvents.GetAt(i).Duration;
                    divider++;
                }
                else
                {
                    // Skipped when the sum is 0: either the window was empty, in which case
                    // divider is 0, or the average is 0 anyway.
                    if (slot.Value != 0)
                    {
                        slot.Value /= divider;
                    }

                    startDate = newEndDate;
                    newEndDate = startDate.AddMilliseconds(diff);

                    slot = GetSlot(newEndDate);
                    calculatedgroup.Add(slot);
                    slot.Value = 0;

                    divider = 0;
                    i--;
                }
            }

            // The last window always holds the last event, so divider is at least 1 here.
            slot.Value /= divider;

            mv.Data = calculatedgroup.ToArray();
            return mv;

        }

        /// <summary>
        /// Uses the same windowing as ConvertToResponseAggregates, but each slot counts its events.
        /// Example: events spanning 50,000 ms give a diff of 10,000, so up to five slots ending at
        /// start+10,000, start+20,000 and so on, each holding its event count.
        /// </summary>
        public MeasureValueDataSet ConvertToTimeSeries(RtEventInfo[] events)
        {
            var mv = new MeasureValueDataSet();
            if (events.Length == 0)
            {
                return mv;
            }

            List<MeasureTimedData> calculatedgroup = new List<MeasureTimedData>();
            var sortedEvents = events.OrderBy(x => x.DateForGraphs);
            var newStart = GetStartDate(sortedEvents); //start
            var end = GetEndDate(sortedEvents); //end

            var diff = GetDifference(newStart, end);

            var startDate = newStart;
            var newEndDate = startDate.AddMilliseconds(diff);

            var slot = GetSlot(newEndDate);
            calculatedgroup.Add(slot);
            slot.Value = 0;
            for (int i = 0; i < sortedEvents.Count(); i++)
            {
                if (sortedEvents.GetAt(i).DateForGraphs >= startDate && sortedEvents.GetAt(i).DateForGraphs <= newEndDate)
                {
                    slot.Value++;
                }
                else
                {
                    startDate = newEndDate;
                    newEndDate = startDate.AddMilliseconds(diff);
                    slot = GetSlot(newEndDate);
                    calculatedgroup.Add(slot);
                    slot.Value = 0;

                    i--;
                }
            }

            mv.Data = calculatedgroup.ToArray();
            return mv;
        }

        /// <summary>
        /// Creates an empty point dated at the given time. Callers pass the window end, so chart
        /// points sit at the end of their window.
        /// </summary>
        private MeasureTimedData GetSlot(DateTime newStart)
        {
            return new MeasureTimedData()
            {
                Date = newStart,
            };
        }

        /// <summary>
        /// One fifth of the span in ms, rounded up to a whole ms: a span of 1,000,003 ms gives
        /// 200,000.6, raised to 200,001, and 3 ms gives 1. A zero span gives 0; every event then
        /// shares one instant and fits the first window.
        /// </summary>
        private double GetDifference(DateTime start, DateTime end)
        {
            var timespan = end - start;
            var diff = timespan.TotalMilliseconds / 5;
            if (diff % 1 != 0)
            {
                diff += 1 - diff % 1;
            }

            return diff;
        }

        /// <summary>
        /// Last event time; callers have already returned on empty input.
        /// </summary>
        private DateTime GetEndDate(IOrderedEnumerable<RtEventInfo> sortedEvents)
        {
            return sortedEvents.GetAt(sortedEvents.Count() - 1).DateForGraphs;
        }

        /// <summary>
        /// Earliest event time. FirstOrDefault on an empty sequence would give null, which the
        /// callers' empty checks rule out.
        /// </summary>
        private DateTime GetStartDate(IOrderedEnumerable<RtEventInfo> sortedEvents)
        {
            return sortedEvents.FirstOrDefault().DateForGraphs;
        }
    }
}
