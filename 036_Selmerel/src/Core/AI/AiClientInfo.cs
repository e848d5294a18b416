/*
 * Describes one client for the AI side: its user, the document windows it has open, and its
 * identifier.
 */
using Selmerel.Core.AI;
using System.Text.Json;

namespace Selmerel.Core.AI
{
    public class AiClientInfo
    {
        public UserInfo UserInfo { get; set; }
        public List<AiDocumentWindowInfo> OpenDocumentWindows { get; set; } = new List<AiDocumentWindowInfo>();
        public string ClientId { get; set; }
    }
}
