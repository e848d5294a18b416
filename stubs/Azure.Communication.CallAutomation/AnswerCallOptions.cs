// Stand-in for AnswerCallOptions and AnswerCallResult of Azure.Communication.CallAutomation (no registry here
// serves it): what a call is answered with, and what answering it returns.
namespace Azure.Communication.CallAutomation
{
    public class AnswerCallOptions
    {
        public AnswerCallOptions(string incomingCallContext, Uri callbackUri)
        {
            IncomingCallContext = incomingCallContext;
            CallbackUri = callbackUri;
        }

        public string IncomingCallContext { get; }

        public Uri CallbackUri { get; }

        public MediaStreamingOptions MediaStreamingOptions { get; set; }
    }

    public class AnswerCallResult
    {
        protected AnswerCallResult()
        {
        }
    }
}
