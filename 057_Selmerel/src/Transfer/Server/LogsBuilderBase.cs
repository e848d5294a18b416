/*
 * Holds the shared state of log builders, namely request and response times, duration and host. It
 * also has helpers that turn sizes, status codes, header lists and the local address into the
 * strings stored on a log item. Subclasses implement BuildObject, and SaveApiLogData hands the
 * builder to a queue created for Host.
 */
using System;
using System.Net;
using Selmerel.Core;
using Newtonsoft.Json;
using RestSharp;
using Parameter = RestSharp.Parameter;
using HttpMethod = RestSharp.Method;

namespace Selmerel.Transfer.Server
{

    public abstract class LogsBuilderBase : DisposableBase, ILogBuilder
    {
        protected IServerComponentHost Host { get; }

        public abstract ApiClientLogItem BuildObject();
        public DateTime RequestTime { get; set; }
        public DateTime ResponseTime { get; set; }

        public double? DurationMs { get; set; }

        /// <summary>
        /// The response time defaults to the moment of construction; the other constructor also
        /// turns a null request time into now.
        /// </summary>
        protected LogsBuilderBase(IServerComponentHost host, DateTime? requestTime, double? durationMs) : this(host, requestTime, DateTime.Now, durationMs)
        {
        }

        protected LogsBuilderBase(IServerComponentHost host, DateTime? requestTime, DateTime responseTime, double? durationMs)
        {
            Host = host;
            RequestTime = requestTime ?? DateTime.Now;
            ResponseTime = responseTime;
            DurationMs = durationMs;
        }
        public void SaveApiLogData()
        {
            SaveApiLogData(this);
        }

        public void SaveApiLogData(ILogBuilder apiLogData)
        {
            var apiClientLogsQueue = ApiClientLogsFactory.CreateQueue(Host);
            apiClientLogsQueue.EnqueueLogs(this);
        }

        protected string SerializeHeaders(System.Collections.Generic.List<Parameter> responseHeaders)
        {
            var json = JsonConvert.SerializeObject(responseHeaders, Formatting.None);
            return json;
        }

        protected string GetStatusDescriptionWithCode(HttpStatusCode? statusCode)
        {
            // Zero or negative codes give null. A null code makes the comparison false and ends as
            // a lone space, because both concatenated parts are null. Otherwise the result is the
            // value from GetValueForDescription, a space, then the description.
            if (statusCode <= default(HttpStatusCode))
                return null;
            var code = statusCode is not null ? statusCode.GetValueOrDefault().GetDescription() : null;
            return (statusCode is not null ? statusCode.GetValueOrDefault().GetValueForDescription(code).ToString() : null)
                + " " + code;
        }
        protected string GetClientIp()
        {
            string hostName = System.Net.Dns.GetHostName();
            try
            {
                // Takes the second resolved address. A host with only one address throws
                // IndexOutOfRangeException, and the catch then returns loopback.
                return System.Net.Dns.GetHostByName(hostName)?.AddressList[1]?.ToString(); // host address
            }
            catch (Exception)
            {
                return "127.0.0.1";
            }
        }

        protected  string SizeWithChar(int? size)
        {
            // Null counts as 0 and the count is doubled, so 15 characters give "30".
            size ??= 0;
            return (size * 2).ToString();
        }

        protected  string GetStatusCode(string responseCode)
        {
            // Accepts enum names or numeric text such as "404" or "NotFound"; any text that fails
            // to parse is treated as BadRequest.
            var success = HttpStatusCode.TryParse(responseCode, out HttpStatusCode status);
            var statusCode = success ? status : HttpStatusCode.BadRequest;
            return GetStatusDescriptionWithCode(statusCode);
        }
    }
    }
