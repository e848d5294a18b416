/*
 * Executes a REST request, stores the wrapped response on the API context and then writes an API
 * log entry in the background. The entry records wall-clock request and response times and the
 * milliseconds a Stopwatch measured around the execution call alone.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using RestSharp;
using RestResponse = RestSharp.RestResponse;

namespace Selmerel.DataTransfer.REST
{
    public class RequestExecuterWithLogs : RestRequestExecuterBase
    {
        public RequestExecuterWithLogs(RestApiContext apiContext) : base(apiContext)
        {
        }
        public override void ExecuteRequest(RestRequest request)
        {
            // Local wall-clock times bracket the call for the log. The Stopwatch gives the elapsed
            // duration, which does not depend on clock changes.
            var requestTime = DateTime.Now;
            var timer = new Stopwatch();
            var response = ExecuteReqWithTimer(request, timer);
            var responseTime = DateTime.Now;

            // The response is stored before logging starts, so the caller sees it whether or not
            // logging succeeds.
            _ApiContext.ResponseContent = new ResponseContent(_ApiContext.ItemData, response);
            
            WriteApiLogs(_ApiContext, request, requestTime, responseTime, timer);
        }
        
        private RestResponse ExecuteReqWithTimer(RestRequest request, Stopwatch timer)
        {
            timer.Start();
            var response = _ApiContext.ExecuteRequestGetResponse(request);
            timer.Stop();
            return response;
        }
        
        private void WriteApiLogs(RestApiContext restApiContext, RestRequest request, DateTime requestTime, DateTime responseTime, Stopwatch timer)
        {
            // Task.Run returns without waiting, so ExecuteRequest does not block on writing logs.
            // Errors raised while starting the task are passed to the host's error event.
            try
            {
                Task.Run(() => { WriteLogObject(restApiContext, request, requestTime, responseTime, timer); });
            }
            catch (Exception e)
            {
                restApiContext.Host.RaiseErrorEvent(new ErrorInfo(e));
            }
        }
        
        private void WriteLogObject(RestApiContext restApiContext, RestRequest request, DateTime requestTime, DateTime responseTime, Stopwatch timer)
        {
            // The timer has already stopped, so Elapsed is fixed when it is read. The builder is
            // disposed once the logs are saved.
            using var apiClientLogsBuilder = new ApiClientLogsBuilder(restApiContext.Host, requestTime, responseTime, timer?.Elapsed.TotalMilliseconds);
            apiClientLogsBuilder.SaveApiLogs(restApiContext, request);
        }
    }
}
