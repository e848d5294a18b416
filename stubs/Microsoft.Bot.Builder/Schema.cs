// Stand-in for the activity schema of Microsoft.Bot.Schema (no registry here serves it): the activity fields this
// product reads, in the Bot Framework's JSON names.
using Newtonsoft.Json;

namespace Microsoft.Bot.Schema
{
    public static class ActivityTypes
    {
        public const string Message = "message";
    }

    public interface IActivity
    {
        string Type { get; set; }
        string Id { get; set; }
        string ServiceUrl { get; set; }
        string ChannelId { get; set; }
        ChannelAccount From { get; set; }
        ConversationAccount Conversation { get; set; }
        ChannelAccount Recipient { get; set; }
        string ReplyToId { get; set; }
        dynamic ChannelData { get; set; }
    }

    public interface IMessageActivity : IActivity
    {
        string Text { get; set; }
    }

    public class Activity : IMessageActivity
    {
        [JsonProperty("type")] public string Type { get; set; }
        [JsonProperty("id")] public string Id { get; set; }
        [JsonProperty("serviceUrl")] public string ServiceUrl { get; set; }
        [JsonProperty("channelId")] public string ChannelId { get; set; }
        [JsonProperty("from")] public ChannelAccount From { get; set; }
        [JsonProperty("conversation")] public ConversationAccount Conversation { get; set; }
        [JsonProperty("recipient")] public ChannelAccount Recipient { get; set; }
        [JsonProperty("replyToId")] public string ReplyToId { get; set; }
        [JsonProperty("text")] public string Text { get; set; }
        [JsonProperty("channelData")] public dynamic ChannelData { get; set; }

        public static Activity CreateMessageActivity() => new Activity { Type = ActivityTypes.Message };
    }

    public class ChannelAccount
    {
        [JsonProperty("id")] public string Id { get; set; }
        [JsonProperty("name")] public string Name { get; set; }
    }

    public class ConversationAccount
    {
        [JsonProperty("id")] public string Id { get; set; }
    }

    public class ResourceResponse
    {
        public ResourceResponse(string id = null)
        {
            Id = id;
        }

        [JsonProperty("id")] public string Id { get; set; }
    }
}

namespace Microsoft.Bot.Schema.Teams
{
    public class TeamsChannelAccount : ChannelAccount
    {
        [JsonProperty("email")] public string Email { get; set; }
    }
}
