// Stand-in for CloudAdapter of Microsoft.Bot.Builder.Integration.AspNet.Core (no registry here serves it): reads the
// posted activity and runs the bot on it. A bot with an app id accepts only requests whose token the Bot Framework's
// token service signed; that service cannot be reached from here, so such requests get 401. A bot without an app id
// runs anonymously, as the SDK does for the Bot Framework Emulator.
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Bot.Connector.Authentication;
using Microsoft.Bot.Schema;
using Newtonsoft.Json;

namespace Microsoft.Bot.Builder.Integration.AspNet.Core
{
    public interface IBotFrameworkHttpAdapter
    {
        Task ProcessAsync(HttpRequest httpRequest, HttpResponse httpResponse, IBot bot, CancellationToken cancellationToken = default);
    }

    public class CloudAdapter : IBotFrameworkHttpAdapter
    {
        private readonly BotFrameworkAuthentication _authentication;

        public CloudAdapter(BotFrameworkAuthentication botFrameworkAuthentication)
        {
            _authentication = botFrameworkAuthentication;
        }

        public async Task ProcessAsync(HttpRequest httpRequest, HttpResponse httpResponse, IBot bot, CancellationToken cancellationToken = default)
        {
            if (!HttpMethods.IsPost(httpRequest.Method))
            {
                httpResponse.StatusCode = StatusCodes.Status405MethodNotAllowed;
                return;
            }

            if (!string.IsNullOrEmpty(_authentication?.AppId))
            {
                httpResponse.StatusCode = StatusCodes.Status401Unauthorized;
                return;
            }

            Activity activity;
            using (var reader = new StreamReader(httpRequest.Body))
            {
                activity = JsonConvert.DeserializeObject<Activity>(await reader.ReadToEndAsync(cancellationToken));
            }

            if (activity?.Type == null)
            {
                httpResponse.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }

            var turnContext = new TurnContext(activity);
            turnContext.TurnState["BotIdentity"] = new ClaimsIdentity();
            await bot.OnTurnAsync(turnContext, cancellationToken);
            httpResponse.StatusCode = StatusCodes.Status200OK;
        }
    }
}
