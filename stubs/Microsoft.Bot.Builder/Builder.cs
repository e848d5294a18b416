// Stand-in for the bot and turn types of Microsoft.Bot.Builder (no registry here serves it): a turn carries one
// incoming activity; replies go to the conversation at the activity's service URL, as the SDK's connector posts
// them.
using System.Net.Http.Headers;
using System.Text;
using Microsoft.Bot.Schema;
using Newtonsoft.Json;

namespace Microsoft.Bot.Builder
{
    public interface IBot
    {
        Task OnTurnAsync(ITurnContext turnContext, CancellationToken cancellationToken = default);
    }

    public interface ITurnContext
    {
        Activity Activity { get; }

        TurnContextStateCollection TurnState { get; }

        Task<ResourceResponse> SendActivityAsync(IActivity activity, CancellationToken cancellationToken = default);
    }

    public interface ITurnContext<out T> : ITurnContext where T : IActivity
    {
        new T Activity { get; }
    }

    public class TurnContextStateCollection : Dictionary<string, object>
    {
        public T Get<T>(string key) => TryGetValue(key, out var value) && value is T typed ? typed : default;
    }

    public class TurnContext : ITurnContext<IMessageActivity>
    {
        private static readonly HttpClient HttpClient = new HttpClient();

        private readonly string _token;

        /// <summary>
        /// token, when given, authorizes the replies at the channel's service.
        /// </summary>
        public TurnContext(Activity activity, string token = null)
        {
            Activity = activity;
            _token = token;
        }

        public Activity Activity { get; }

        IMessageActivity ITurnContext<IMessageActivity>.Activity => Activity;

        public TurnContextStateCollection TurnState { get; } = new TurnContextStateCollection();

        public async Task<ResourceResponse> SendActivityAsync(IActivity activity, CancellationToken cancellationToken = default)
        {
            activity.Conversation ??= Activity.Conversation;
            activity.From ??= Activity.Recipient;
            activity.Recipient ??= Activity.From;
            activity.ReplyToId ??= Activity.Id;
            if (string.IsNullOrEmpty(Activity.ServiceUrl) || activity.Conversation?.Id == null)
            {
                return new ResourceResponse();
            }

            var url = $"{Activity.ServiceUrl.TrimEnd('/')}/v3/conversations/{Uri.EscapeDataString(activity.Conversation.Id)}/activities";
            using var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = new StringContent(JsonConvert.SerializeObject(activity), Encoding.UTF8, "application/json")
            };
            if (!string.IsNullOrEmpty(_token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _token);
            }

            using var response = await HttpClient.SendAsync(request, cancellationToken);
            response.EnsureSuccessStatusCode();
            var body = await response.Content.ReadAsStringAsync(cancellationToken);
            return string.IsNullOrWhiteSpace(body) ? new ResourceResponse() : JsonConvert.DeserializeObject<ResourceResponse>(body);
        }
    }

    /// <summary>
    /// Hands each message activity to OnMessageActivityAsync; other activity types are left alone.
    /// </summary>
    public class ActivityHandler : IBot
    {
        public virtual Task OnTurnAsync(ITurnContext turnContext, CancellationToken cancellationToken = default)
        {
            if (turnContext.Activity?.Type == ActivityTypes.Message)
            {
                return OnMessageActivityAsync((ITurnContext<IMessageActivity>)turnContext, cancellationToken);
            }

            return Task.CompletedTask;
        }

        protected virtual Task OnMessageActivityAsync(ITurnContext<IMessageActivity> turnContext, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }
    }

    public static class MessageFactory
    {
        public static IMessageActivity Text(string text)
        {
            var activity = Activity.CreateMessageActivity();
            activity.Text = text;
            return activity;
        }
    }
}

namespace Microsoft.Bot.Builder.Teams
{
    using Microsoft.Bot.Schema.Teams;

    public static class TeamsInfo
    {
        /// <summary>
        /// The member roster is Teams' service, which answers only to a bot authenticated by the Bot Framework's
        /// token service; that service cannot be reached from here.
        /// </summary>
        public static Task<TeamsChannelAccount> GetMemberAsync(ITurnContext turnContext, string userId, CancellationToken cancellationToken = default)
        {
            throw new HttpRequestException($"Teams member {userId} cannot be looked up: the Bot Framework token service cannot be reached from here.");
        }
    }
}
